using System;

namespace PriviZo.Devices
{
    /// <summary>
    /// Wifi连接管理接口
    /// </summary>
    public interface IWifiManager
    {
        /// <summary>
        /// Wifi设备更改时产生的事件
        /// </summary>
        event EventHandler<DeviceChangedEventArgs> DeviceChanged;

        /// <summary>
        /// 创建一个Wifi设备探测器
        /// </summary>
        void NewDeviceDetector();

        /// <summary>
        /// 开始探测Wifi设备
        /// </summary>
        void StartDeviceDetector();

        /// <summary>
        /// 停止探测Wifi设备
        /// </summary>
        void StopDeviceDetector();

        /// <summary>
        /// 获取Wifi设备的配置
        /// </summary>
        /// <param name="dev">Wifi设备</param>
        /// <returns>Wifi设备配置</returns>
        WifiConnectInfo GetConnectInfo(Device dev);

        /// <summary>
        /// 保存Wifi设备的配置
        /// </summary>
        /// <param name="conn">Wifi设备配置</param>
        void SaveConnectInfo(WifiConnectInfo conn);

        /// <summary>
        /// 是否已经保存了该Wifi设备的配置
        /// </summary>
        /// <param name="mac">Wifi设备的Mac地址</param>
        /// <returns>是否已经保存</returns>
        bool IsPasswordSaved(string mac);

        /// <summary>
        /// 获取Wifi设备的密码
        /// </summary>
        /// <param name="mac">Wifi设备的Mac地址</param>
        /// <returns>Wifi设备的密码</returns>
        string QueryPassword(string mac);

        /// <summary>
        /// 是否自动连接指定的Wifi设备
        /// </summary>
        /// <param name="mc">Wifi设备的Mac地址</param>
        /// <returns>是否自动连接</returns>
        bool IsDeviceAutoConnect(string mc);

        /// <summary>
        /// 获取Wifi设备的IP地址
        /// </summary>
        /// <param name="dev">Wifi设备</param>
        /// <returns>Wifi设备的IP地址</returns>
        string GetIp(Device dev);

        /// <summary>
        /// 获取Wifi设备的机型
        /// </summary>
        /// <param name="dev">Wifi设备</param>
        /// <returns>Wifi设备的机型</returns>
        string GetModel(Device dev);

        /// <summary>
        /// 获取Wifi设备的Mac地址
        /// </summary>
        /// <param name="dev">Wifi设备</param>
        /// <returns>Wifi设备的Mac地址</returns>
        string GetMac(Device dev);




    }
}
