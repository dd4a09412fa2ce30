namespace PriviZo.Devices
{
    /// <summary>
    /// Android驱动安装工具
    /// </summary>
    public interface IAndroidDriver
    {
        /// <summary>
        /// 按系统版本安装驱动
        /// </summary>
        /// <param name="driverKey">驱动的关键字(websystem)</param>
        /// <param name="zipFile">驱动的文件名</param>
        /// <returns>是否成功</returns>
        bool InstallDriver(string driverKey, string zipFile);
        /// <summary>
        /// 检查手机驱动是否需要安装
        /// </summary>
        /// <returns>是否已经安装</returns>
        bool CheckDriverInstalled();
        /// <summary>
        /// 驱动安装完成
        /// </summary>
        void InstallCompelted();
        /// <summary>
        /// 驱动安装过程异步消息
        /// </summary>
        event System.EventHandler DriverInstalling;
        /// <summary>
        /// 需要下载的驱动的网址
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        string NeedDownLoadDrver(out string url);
        /// <summary>
        /// 识别ADB设备助手传回的取消请求，USB未开启调试功能
        /// </summary>
        /// <returns></returns>
        bool CheckAndroidNoAdb();


    }
}
