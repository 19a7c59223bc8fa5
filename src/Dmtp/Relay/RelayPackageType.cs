namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// Values are fixed by hand and leave gaps at 2 and 7, so keep each number stable rather than
    /// renumbering.
    /// </summary>
    enum RelayPackageType : byte
    {
        /// <summary>
        ///     心跳包
        /// </summary>
        Heartbeat = 0,

        /// <summary>
        ///     注册端口
        /// </summary>
        RegisterTcpPort = 1,

        /// <summary>
        ///     请求建立新连接
        /// </summary>
        NewConnection = 3,

        /// <summary>
        ///     传递数据
        /// </summary>
        Data = 4,

        /// <summary>
        ///     关闭连接
        /// </summary>
        Close = 5,

        /// <summary>
        ///     注册Udp端口
        /// </summary>
        RegisterUdpPort=6,

        /// <summary>
        /// Udp传递数据
        /// </summary>
        UdpData = 8,

        /// <summary>
        /// 根据RelayId解除中继
        /// </summary>
        UnregisterById = 9
    }
}
