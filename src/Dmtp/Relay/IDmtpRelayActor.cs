using System;
using System.Threading;
using System.Threading.Tasks;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// 支持中继
    /// </summary>
    public interface IDmtpRelayActor : IActor
    {
        /// <summary>
        /// 中继唯一标识
        /// </summary>
        Guid RelayId { get; }

        /// <summary>
        /// 中继模式
        /// </summary>
        RelayMode RelayMode { get; }

        /// <summary>
        /// 注册TCP中继服务
        /// </summary>
        /// <param name="localIPHost">本地服务器的IP地址和端口号或管道名</param>
        /// <param name="remoteIPHost">希望被代理的服务端主机地址</param>
        /// <param name="metadata">附加的元数据</param>
        /// <param name="cancellationToken">用于取消操作的Token</param>
        /// <returns>返回注册成功的TCP中继监听器</returns>
        Task<ITcpRelayListener> RegisterTcpRelayAsync(string localIPHost, string remoteIPHost, Metadata metadata = default, CancellationToken cancellationToken = default);

        /// <summary>
        /// 注册UDP中继服务
        /// </summary>
        /// <param name="localIPHost">本地服务器的IP地址和端口号或管道名</param>
        /// <param name="remoteIPHost">希望被代理的服务端主机地址</param>
        /// <param name="metadata">附加的元数据</param>
        /// <param name="cancellationToken">用于取消操作的Token</param>
        /// <returns>返回注册成功的UDP中继监听器</returns>
        Task<IUdpRelayListener> RegisterUdpRelayAsync(string localIPHost, string remoteIPHost, Metadata metadata = default, CancellationToken cancellationToken = default);

        /// <summary>
        /// 注销中继服务
        /// </summary>
        /// <param name="relayId">注册成功时返回的中继ID</param>
        /// <param name="message">注销消息</param>
        /// <param name="cancellationToken">用于取消操作的Token</param>
        /// <returns>返回注销结果，若操作成功，则结果对象中包含操作成功的相关信息和注销的消息</returns>
        Task<Result> UnregisterRelayAsync(Guid relayId, string message = default, CancellationToken cancellationToken = default);
    }
}
