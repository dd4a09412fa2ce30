/*
 * Lists the Android helper's states, with explicit values from Unload (0) to Ready (5).
 */
namespace PriviZo.Devices
{
    /// <summary>
    /// android助手状态
    /// </summary>
    public enum AndroidDeamonProcess
    {
        Unload = 0,
        NoInstall = 1,
        NeedUpdate = 2,
        Loading = 3,
        Error = 4,
        Ready = 5
    }
}
