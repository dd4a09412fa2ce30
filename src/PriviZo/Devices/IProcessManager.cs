using System;

namespace PriviZo.Devices
{

    /// <summary>
    ///进程管理的接口
    /// </summary>
    public interface IProcessManager : IDisposable
    {
        /// <summary>
        /// 获取手机上的所有正在运行进程
        /// </summary>
        /// <returns></returns>
        AndroidProcessInfo[] GetProcess();

        /// <summary>
        /// 结束指定的进程
        /// </summary>
        /// <returns>The process.</returns>
        /// <param name="ap">Ap.</param>
        bool KillProcess(AndroidProcessInfo ap);
    }
}
