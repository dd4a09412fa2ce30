namespace PriviZo.Devices
{
    /// <summary>
    /// 包的消息enum
    /// </summary>
    public enum PackageAction
    {
        /// <summary>
        /// 安装中.
        /// </summary>
        ACTION_PACKAGE_INSTALL = 0x01,
        /// <summary>
        /// 已安装.
        /// </summary>
        ACTION_PACKAGE_ADDED = 0x02,
        /// <summary>
        /// 已经更新.
        /// </summary>
        ACTION_PACKAGE_REPLACED = 0x03,
        /// <summary>
        /// 已卸载.
        /// </summary>
        ACTION_PACKAGE_REMOVED = 0x04,
        /// <summary>
        /// 已经改变.
        /// </summary>
        ACTION_PACKAGE_CHANGED = 0x05,
        /// <summary>
        /// 已经重启动.
        /// </summary>
        ACTION_PACKAGE_RESTARTED = 0x06,
        /// <summary>
        /// 已经清除数据.
        /// </summary>
        ACTION_PACKAGE_DATA_CLEARED = 0x07
    }
}
