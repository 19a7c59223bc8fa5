namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// 中继模式类型
    /// </summary>
    public enum RelayType :byte
    {
        /// <summary>
        /// TCP中继
        /// </summary>
        Tcp = 0,

        /// <summary>
        /// UDP中继
        /// </summary>
        Udp = 1
    }
}
