using System;
using System.Collections.Generic;

namespace PriviZo.Devices
{
    /// <summary>
    /// Android文件管理接口
    /// </summary>
    public interface IFileManager : IDisposable
    {
        /// <summary>
        /// 获取SD卡路径
        /// </summary>
        string SDCardPath { get; }

        /// <summary>
        /// 判断文件是否存在
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns>是否存在</returns>
        bool Exists(string path);

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="local">本地文件</param>
        /// <param name="remote">远程目录</param>
        /// <returns>操作结果</returns>
        TransferResult UploadFile(string local, string remote);

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="remote">远程文件</param>
        /// <param name="local">本地目录</param>
        /// <returns>操作结果</returns>
        TransferResult DownloadFile(string remote, string local);

        /// <summary>
        /// 开始上传文件到手机端
        /// </summary>
        /// <param name="local">源文件</param>
        /// <param name="remote">目标文件</param>
        /// <param name="progressCallback">传输进度委托</param>
        /// <param name="completedCallback">传输完成通知</param>
        /// <returns>操作结果</returns>
        TransferResult UploadFile(string local, string remote, DataTransferDelegate progressCallback, DataTransferCompletedDelegate completedCallback);

        /// <summary>
        ///开始下载手机文件到电脑
        /// </summary>
        /// <param name="remote">源文件</param>
        /// <param name="local">目标路径或文件名</param> 
        /// <param name="progressCallback">传输进度委托</param>
        /// <param name="completedCallback">传输完成通知</param>
        /// <returns>操作结果</returns>
        TransferResult DownloadFile(string remote, string local, DataTransferDelegate progressCallback, DataTransferCompletedDelegate completedCallback);

        /// <summary>
        /// 获取指定目录的子文件
        /// </summary>
        /// <param name="path">目录</param>
        /// <returns>文件信息</returns>
        AndroidFileInfo[] GetFiles(string path);

        /// <summary>
        /// 转移文件
        /// </summary>
        /// <param name="remotePath1">原文件路径</param>
        /// <param name="remotePath2">新文件路径</param>
        /// <returns>是否成功</returns>
        bool Move(string remotePath1, string remotePath2);

        /// <summary>
        /// 拷贝文件
        /// </summary>
        /// <param name="remotePath1">源文件</param>
        /// <param name="remotePath2">目标文件</param>
        /// <param name="overwrite">如存在是否覆盖</param>
        /// <returns>是否成功</returns>
        bool CopyFile(string remotePath1, string remotePath2, bool overwrite);

        /// <summary>
        /// 重命名文件
        /// </summary>
        /// <param name="remotePath">原文件</param>
        /// <param name="name">新文件名</param>
        /// <returns>是否成功</returns>
        bool Rename(string remotePath, string name);

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="remoteFile">远程文件</param>
        /// <returns>是否成功</returns>
        bool Delete(string remoteFile);

        /// <summary>
        /// 删除文件夹
        /// </summary>
        /// <param name="remoteFolder">远程目录</param>
        /// <returns>是否成功</returns>
        bool RemoveDirectory(string remoteFolder);

        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="remoteFolder">目录</param>
        /// <returns>是否成功</returns>
        bool CreateDirectory(string remoteFolder);

        /// <summary>
        /// 获取所有磁盘扩展信息信息
        /// </summary>
        /// <returns>磁盘扩展信息列表</returns>
        List<AndroidSpaceInfo> GetSpace();

        /// <summary>
        /// 获取磁盘扩展信息信息
        /// </summary>
        /// <param name="path">磁盘路径</param>
        /// <returns>磁盘扩展信息 </returns>
        AndroidSpaceInfo GetSpace(string path);

        /// <summary>
        /// 修改文件或目录权限
        /// </summary>
        /// <param name="remoteFile">远程文件或目录</param>
        /// <param name="power">权限</param>
        /// <returns>操作是否成功</returns>
        bool Chmod(string remoteFile, string power);

        /// <summary>
        /// 获取文件或目录的信息
        /// </summary>
        /// <param name="fileName">远程文件或目录</param>
        /// <returns>文件或目录的信息</returns>
        AndroidFileInfo GetFileInfo(string fileName);

        /// <summary>
        /// 替换路径中的链接
        /// </summary>
        /// <param name="path">要替换的路径</param>
        /// <returns>替换的结果</returns>
        string ReplaceLinks(string path);
    }
}
