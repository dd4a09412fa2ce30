namespace PriviZo.Devices
{
    /// <summary>
    /// FromStream must read values in exactly the order and types ToStream wrote them, because the
    /// byte reader is sequential and has no field names.
    /// </summary>
    public interface IStreamData
    {
        /// <summary>
        /// 向字节写入器中写入指定数据
        /// </summary>
        /// <param name="writer">字节写入器</param>
        void ToStream(ByteWriter writer);

        /// <summary>
        /// 从字节读取器中读取指定数据
        /// </summary>
        /// <param name="reader">字节读取器</param>
        void FromStream(ByteReader reader);
    }
}
