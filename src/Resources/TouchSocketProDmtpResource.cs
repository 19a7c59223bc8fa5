namespace TouchSocket.Resources
{
    /// <summary>
    /// TouchSocketProDmtp资源字符串
    /// </summary>
    internal static class TouchSocketProDmtpResource
    {
        /// <summary>
        /// 路由包执行器为空
        /// </summary>
        public const string DmtpRouterPackageActorNull = "The DmtpRouterPackageActor is null: the router package feature was not used for this connection.";

        /// <summary>
        /// 远程流执行器为空
        /// </summary>
        public const string DmtpRemoteStreamActorNull = "The DmtpRemoteStreamActor is null: the remote stream feature was not used for this connection.";

        /// <summary>
        /// 远程访问执行器为空
        /// </summary>
        public const string DmtpRemoteAccessActorNull = "The DmtpRemoteAccessActor is null: the remote access feature was not used for this connection.";
    }
}
