namespace PriviZo.Devices
{
    /// <summary>
    ///设备磁盘信息
    /// </summary>
    public interface IDeviceDriveInfo
    {
        /// <summary>
        ///获取磁盘是否频闭
        /// </summary>
        bool Mount { get; }

        /// <summary>
        ///磁盘名称
        /// </summary>
        string DriveName { get; }
    }
}
