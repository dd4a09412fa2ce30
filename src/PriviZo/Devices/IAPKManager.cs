using System;
using System.Collections.Generic;

namespace PriviZo.Devices
{
    /// <summary>
    /// 包安装状态枚举
    /// </summary>
    public enum InstallResultEnum
    {
        /// <summary>
        /// 安装失败.
        /// </summary>
        InstallFail = -1,
        /// <summary>
        /// 成功.
        /// </summary>
        InstallSucess = 0,

        /// <summary>
        /// 上传NPK到手机内存失败.
        /// </summary>
        UpLoadAPKFail = 1,

        /// <summary>
        /// 上传来的安装包解压后文件的大小，超过了装机容量.
        /// </summary>
        Insufficient_storage = 2,

        /// <summary>
        /// 本机无此文件
        /// </summary>
        LoaclAPKFileNoExist = 3,

        /// <summary>
        /// 没有系统签名
        /// </summary>
        NoCertificates = 4,

        /// <summary>
        /// 已经存在指定的相应的版本
        /// </summary>
        Already_Exists = 5,

        /// <summary>
        /// 更新与现有的包不兼容
        /// </summary>
        Update_Incompatible = 6,

        /// <summary>
        /// 版本太老，支持太老的SDK
        /// </summary>
        Older_SDK = 7,

        /// <summary>
        /// 等待确认.
        /// </summary>
        WaitForConfirm = 8,
        /// <summary>
        /// 上传文件到手机失败.
        /// </summary>
        UpLoadNPKDataFail = 9,
        /// <summary>
        /// 正在安装.
        /// </summary>
        Installing = 10,
        /// <summary>
        /// Wifi连接且无SD卡时上传apk失败
        /// </summary>
        WifiNoSDCard_UpLoadAPKFail=11
    }

    /// <summary>
    /// 安装位置枚举.
    /// </summary>
    public enum InstallLocation
    {
        /// <summary>
        /// 自动.
        /// </summary>
        Auto = 0,
        /// <summary>
        /// 手机内存.
        /// </summary>
        Internal = 1,
        /// <summary>
        /// SD卡.
        /// </summary>
        External = 2
    }

    /// <summary>
    /// 包安装/卸载管理接口.
    /// </summary>
    public interface IAPKManager : IDisposable
    {
        /// <summary>
        /// Occurs when installed.
        /// </summary>
        event EventHandler<PackageChangedEventArgs> Installed;

        /// <summary>
        /// Occurs when uninstalled.
        /// </summary>
        event EventHandler<PackageChangedEventArgs> Uninstalled;

        /// <summary>
        /// 安装指定的NPK包.
        /// </summary>
        /// <returns>The app.</returns>
        /// <param name="package">安装包名称.</param>
        InstallResultEnum InstallApp(string package);

        /// <summary>
        /// 安装指定的NPK包.
        /// </summary>
        /// <returns>The app.</returns>
        /// <param name="package">安装包名称.</param>
        /// <param name="isOnSDCard">If set to <c>true</c> is on sd card.is on SD card.</param>
        InstallResultEnum InstallApp(string package, bool? isOnSDCard);

        /// <summary>
        /// 安装指定的NPK包.
        /// </summary>
        /// <returns>The app.</returns>
        /// <param name="package">安装包名称.</param>
        /// <param name="isLockApp">If set to <c>true</c> is lock app.</param>
        /// <param name="isKeepData">If set to <c>true</c> is keep data.</param>
        InstallResultEnum InstallApp(string package, bool isLockApp, bool isKeepData);

        /// <summary>
        /// 安装指定的NPK包.
        /// </summary>
        /// <returns>The app.</returns>
        /// <param name="package">安装包名称.</param>
        /// <param name="isLockApp">If set to <c>true</c> is lock app.</param>
        /// <param name="isKeepData">If set to <c>true</c> is keep data.</param>
        /// <param name="isOnSDCard">If set to <c>true</c> is on sd card.</param>
        InstallResultEnum InstallApp(string package, bool isLockApp, bool isKeepData, bool? isOnSDCard);

        /// <summary>
        /// The nullable result allows a third outcome besides true and false. Callers must handle
        /// null as well as the two boolean results.
        /// </summary>
        bool? UninstallApp(string packageName);
        /// <summary>
        /// isKeepData is passed through to the uninstall. This overload shares the same three-way
        /// nullable result.
        /// </summary>
        bool? UninstallApp(string packageName, bool isKeepData);
        /// <summary>
        /// This reads package metadata (name, version, install location) from the given package
        /// without installing it.
        /// </summary>
        IPackageInfo AnalyzePackage(string package);
        /// <summary>
        /// Returns the packages found on the phone as RemotePackage entries.
        /// </summary>
        List<RemotePackage> ListPackages();

        /// <summary>
        /// 获取安装的位置.
        /// </summary>
        /// <returns>The install location.</returns>
        InstallLocation GetInstallLocation();

        /// <summary>
        /// 返回安装位置设置是否成功
        /// </summary>
        /// <returns><c>true</c>, if install location was set, <c>false</c> otherwise.</returns>
        /// <param name="location">Location.</param>
        bool SetInstallLocation(InstallLocation location);

    }
}
