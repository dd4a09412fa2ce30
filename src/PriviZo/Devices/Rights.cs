namespace PriviZo.Devices
{
    /// <summary>
    ///权限
    /// </summary>
    public enum Rights
    {
        /// <summary>
        /// ROOT is 0, so an uninitialised value reads as ROOT rather than UNKNOWN.
        /// </summary>
        ROOT, SHELL, UNKNOWN
    }
}
