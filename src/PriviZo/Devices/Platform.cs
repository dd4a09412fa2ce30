namespace PriviZo.Devices
{
    /// <summary>
    /// Byte-backed with Android = 1 and OMS = 2. A zero value matches no member, so a default
    /// Platform is neither platform.
    /// </summary>
    public enum Platform : byte
    {
        /// <summary>
        /// Android平台
        /// </summary>
        Android = 1,
        /// <summary>
        /// OMS平台
        /// </summary>
        OMS,
    }
}
