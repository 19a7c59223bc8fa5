namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// 中继模式
    /// </summary>
    public enum RelayMode : byte
    {
        /// <summary>
        /// 未设置中继模式
        /// </summary>
        None = 0,

        /// <summary>
        /// 使用tcp模式
        /// </summary>
        Tcp = 1,

        /// <summary>
        /// 使用Udp数据组
        /// </summary>
        Udp = 2,
    }
}
