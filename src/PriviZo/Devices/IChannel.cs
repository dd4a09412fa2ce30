using System;

namespace PriviZo.Devices
{
    /// <summary>
    /// A single request and response conversation with the phone-side helper for one BusinessType.
    /// Requests are written with a ByteWriter and answers are read from a ByteReader. Entity types
    /// serialise themselves through IStreamData. Errors are also kept in LastException, so a caller
    /// can inspect the most recent failure after a call returns. ExecuteAsync passes its reader by
    /// ref so the implementation can supply the reader it filled. Its return value reports whether
    /// the whole response arrived, so false can mean partial data. ExecuteVoid sends without
    /// reading any reply. Progress for ExecuteAsync is reported through SendProgress and
    /// RecieveProgress, depending on the AsyncType directions requested. TimeOut bounds how long a
    /// request may wait.
    /// </summary>
    public interface IChannel
    {
        /// <summary>
        /// 获取通知消息
        /// </summary>
        event EventHandler<NotifyEventArgs> Notify;

        /// <summary>
        /// 发送数据进度
        /// </summary>
        event EventHandler<ProgressReportedEventArgs> SendProgress;

        /// <summary>
        /// 接收数据进度
        /// </summary>
        event EventHandler<ProgressReportedEventArgs> RecieveProgress;

        /// <summary>
        /// 最大超时时常
        /// </summary>
        int TimeOut { get; set; }

        /// <summary>
        /// 遇到的最后一个错误
        /// </summary>
        ChannelException LastException { get; }

        /// <summary>
        /// 查询返回的数据集
        /// </summary>
        /// <typeparam name="T">数据类型</typeparam>
        /// <param name="tableName">数据集名称（表名）</param>
        /// <param name="columns">字段列表</param>
        /// <param name="condition">查询条件</param>
        /// <param name="sort">排序列表</param>
        /// <returns>数据集</returns>
        T QueryEntities<T>(string tableName, string[] columns, string condition, string sort) where T : IStreamData;

        /// <summary>
        /// 查询返回的数据集
        /// </summary>
        /// <param name="tableName">数据集名称（表名）</param>
        /// <param name="columns">字段列表</param>
        /// <param name="condition">查询条件</param>
        /// <param name="sort">排序列表</param>
        /// <returns>数据流</returns>
        ByteReader QueryEntities(string tableName, string[] columns, string condition, string sort);

        /// <summary>
        /// 更新实体集
        /// </summary>
        /// <param name="entity">实体</param>
        void Execute(IStreamData entity);

        /// <summary>
        /// 执行请求
        /// </summary>
        /// <param name="writer">请求参数写入器</param>
        /// <returns>返回的数据读取器</returns>
        ByteReader Execute(ByteWriter writer);

        /// <summary>
        /// 请求并获取处理进度
        /// </summary>
        /// <param name="writer">请求参数写入器</param>
        /// <param name="reader">返回的数据读取器</param>
        /// <returns>是否接收到完整</returns>
        bool ExecuteAsync(ByteWriter writer, ref ByteReader reader, AsyncType syncType);

        /// <summary>
        /// 请求不关心响应数据
        /// </summary>
        /// <param name="writer">请求参数写入</param>
        void ExecuteVoid(ByteWriter writer);

        /// <summary>
        /// 查询指定实体
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="entity">实体定义（包含查询条件信息）</param>
        /// <returns>实体</returns>
        T Execute<T>(IStreamData entity) where T : IStreamData;
    }
}
