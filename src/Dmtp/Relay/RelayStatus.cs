namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// 简化版中继状态码
    /// </summary>
    public enum RelayStatus : byte
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// 成功
        /// </summary>
        Success = 1,

        /// <summary>
        /// 客户端未找到
        /// </summary>
        ClientNotFound = 2,

        /// <summary>
        /// 不允许路由
        /// </summary>
        RoutingNotAllowed = 3,

        /// <summary>
        /// 远程拒绝
        /// </summary>
        RemoteRefused = 4,

        /// <summary>
        /// 连接超时
        /// </summary>
        ConnectionTimeout = 5,

        /// <summary>
        /// 数据传输失败
        /// </summary>
        DataTransferFailed = 6,

        /// <summary>
        /// 端口已占用
        /// </summary>
        PortAlreadyRegistered = 7,

        /// <summary>
        /// 端口未占用
        /// </summary>
        PortNotRegistered = 8,

        /// <summary>
        /// 连接不存在
        /// </summary>
        ConnectionNotExists = 9,

        /// <summary>
        /// 无效参数
        /// </summary>
        InvalidParameter = 10,

        /// <summary>
        /// 内部错误
        /// </summary>
        InternalError = 11,

        /// <summary>
        /// 连接已关闭
        /// </summary>
        ConnectionClosed = 12,

        /// <summary>
        /// 未经授权
        /// </summary>
        Unauthorized = 13,

        /// <summary>
        /// 资源不足
        /// </summary>
        ResourceInsufficient = 14,

        /// <summary>
        /// 操作超时
        /// </summary>
        OperationTimeout = 15
    }
}
