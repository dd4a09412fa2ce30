namespace PriviZo.Devices
{
    /// <summary>
    /// 操作错误码定义
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// 操作成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 读取错误
        /// </summary>
        ReadError = 100,
        /// <summary>
        /// 写入错误
        /// </summary>
        WriteError = 200,
        /// <summary>
        /// 应答错误 300
        /// </summary>
        ReplyError = 300,
        /// <summary>
        /// 没有连接 400
        /// </summary>
        NoConnect = 400,
        /// <summary>
        /// 数据传输失败 500
        /// </summary>
        TransferFail = 500,
        /// <summary>
        /// 数据传输出错 600
        /// </summary>
        TransferUnknown = 600,
       

        /// <summary>
        /// 用户取消操作 700
        /// </summary>
        UserCancel = 700,
        /// <summary>
        /// 无效参数 800
        /// </summary>
        InvalidArgument = 800,
        /// <summary>
        /// 远程文件不存在 900
        /// </summary>
        RemoteFileNotExists = 900,        
        /// <summary>
        /// 本地文件不存在 1000
        /// </summary>
        LocalFileNotExists = 1000,        
        /// <summary>
        /// 无法读取指定文件 1100
        /// </summary>
        CantReadFile = 1100,  
        /// <summary>
        /// 无法写入指定文件 2200
        /// </summary>
        CantWriteFile = 2200,
        /// <summary>
        /// 空间不足 1200
        /// </summary>
        NoEnoughSpace = 1200,
        /// <summary>
        /// 无法创建远程目录 1300
        /// </summary>
        CantCreatRemoteDirectory = 1300,      
        /// <summary>
        /// 无法启动服务器 1400
        /// </summary>
        CantStartServer = 1400,
        /// <summary>
        /// 安装助手出错 1500
        /// </summary>
        InstallDaemonError = 1500,
        /// <summary>
        /// Wifi密码错误 1600
        /// </summary>
        WifiPasswordError = 1600,
        /// <summary>
        /// WIFI未打开系统 1610
        /// </summary>
        WifiDisableError = 1610,
        /// <summary>
        /// 无法连接到指定WIFI 1620
        /// </summary>
        WifiConnectFail = 1620,
        /// <summary>
        /// ADB设备离线61441
        /// </summary>
        AdbOffLine = 0xF001,
        /// <summary>
        /// ADB未启动,需要手机端开启USB调试61442
        /// </summary>
        AdbNoDebug = 0xF002,
        /// <summary>
        /// 等待确认 1700
        /// </summary>
        WaitForConfirm = 1700,
        /// <summary>
        /// 助手未就绪 1800
        /// </summary>
        DaemonNotReady = 1800,
        /// <summary>
        /// The daemon start and install failures keep the step of 100 after DaemonNotReady (1800),
        /// giving 1900, 2000 and 2100.
        /// </summary>
        StartDeamonFail = 1900,
        /// <summary>
        /// AdbOffLine (0xF001 = 61441) and AdbNoDebug (0xF002 = 61442) sit far above this decimal
        /// range.
        /// </summary>
        InstallDeamonAdbFail = 2000,
        /// <summary>
        /// A code compared by number must match exactly one member, so give any new code a value no
        /// other member already uses.
        /// </summary>
        InstallDeamonNoSpace = 2100,
    }
}
