using System;

namespace PriviZo.Devices
{
    public interface IChannelManager : IDisposable
    {
        /// <summary>
        /// 通道管理器是否已经释放
        /// </summary>
        bool IsDisposed { get; }

        /// <summary>
        /// 创建一个通道
        /// </summary>
        /// <param name="business">通道类型</param>
        /// <returns>返回创建的通道</returns>
        IChannel CreateChannel(BusinessType business);

        /// <summary>
        /// Raw-number overload for business codes that have no BusinessType member. A BusinessType
        /// value cast to int selects the same channel.
        /// </summary>
        IChannel CreateChannel(int business);
    }
}
