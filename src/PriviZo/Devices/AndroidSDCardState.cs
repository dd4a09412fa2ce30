namespace PriviZo.Devices
{
    /// <summary>
    /// SD卡状态
    /// </summary>
    public enum AndroidSDCardState
    {
        /// <summary>
        /// 没有插卡
        /// </summary>
        REMOVED,

        /// <summary>
        /// 已插卡，但未挂载到系统中
        /// </summary>
        UNMOUNTED,

        /// <summary>
        /// 正在检查
        /// </summary>
        CHECKING,

        /// <summary>
        /// 不存在文件系统
        /// </summary>
        NOFS,

        /// <summary>
        /// 可读写
        /// </summary>
        MOUNTED,

        /// <summary>
        /// 只读
        /// </summary>
        MOUNTED_READ_ONLY,

        /// <summary>
        /// 用于USB共享
        /// </summary>
        SHARED,

        /// <summary>
        /// 可以强制拔出SD卡
        /// </summary>
        BAD_REMOVAL,

        /// <summary>
        /// 挂载失败，即无法挂载
        /// </summary>
        UNMOUNTABLE
    }
}
