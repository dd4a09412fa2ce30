namespace PriviZo.Devices
{
    /// <summary>
    /// 安装位置
    /// </summary>
    public enum AndroidInstallLocation
    {
        /// <summary>
        /// apk未指定加载路径，通常情况下是没有安装
        /// </summary>
        None = -1,

        /// <summary>
        ///加载apk在sd卡上，就能运行在设备上
        /// </summary>
        Auto = 0,

        /// <summary>
        ///加载apk到手机内存，没有sd卡也能运行
        /// </summary>
        InternalOnly = 1,

        /// <summary>
        ///加载apk到sd卡，安装失败
        /// </summary>
        PreferExternal = 2
    }
}
