using TouchSocket.Core;

namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// TCP中继监听器接口，继承自<see cref="IRelayListener"/>。
    /// 该接口增加了连接计数的功能，用于追踪当前中继连接的数量。
    /// </summary>
    public interface ITcpRelayListener : IRelayListener
    {
        /// <summary>
        /// 获取当前TCP中继连接的数量。
        /// </summary>
        /// <remarks>
        /// 此属性返回当前处于连接状态的TCP中继连接的总数，
        /// 通过监控此指标，可以了解中继服务的负载情况和活跃度。
        /// </remarks>
        int ConnectionCount { get; }
    }
}
