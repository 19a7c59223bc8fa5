using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// 中继服务的接口，定义了中继服务应实现的方法和属性。
    /// </summary>
    public interface IRelayService : IDisposableObject
    {
        /// <summary>
        /// 获取所有已设置的中继侦听器。
        /// </summary>
        /// <returns>返回一个只读列表，包含所有中继侦听器。</returns>
        IReadOnlyList<IRelayListener> GetAllRelayListeners();

        /// <summary>
        /// 处理与指定中继相关联的链接关闭事件。
        /// </summary>
        /// <param name="relayId">中继的唯一标识符。</param>
        /// <param name="remoteIPHost">远程IP主机。</param>
        /// <param name="connectionId">连接的唯一标识符。</param>
        /// <returns>返回一个布尔值，指示操作是否成功。</returns>
        ValueTask<bool> HandleConnectionClosedAsync(Guid relayId, string remoteIPHost, Guid connectionId);

        /// <summary>
        /// 异步处理接收到的数据。
        /// </summary>
        /// <param name="relayId">中继的唯一标识符。</param>
        /// <param name="remoteIPHost">远程IP主机。</param>
        /// <param name="connectionId">连接的唯一标识符。</param>
        /// <param name="memory">包含接收数据的只读内存区域。</param>
        /// <returns>返回一个布尔值，指示操作是否成功。</returns>
        ValueTask<bool> HandleReceivedDataAsync(Guid relayId, string remoteIPHost, Guid connectionId, ReadOnlyMemory<byte> memory);

        /// <summary>
        /// 异步处理来自中继的UDP响应。
        /// </summary>
        /// <param name="relayId">中继的唯一标识符。</param>
        /// <param name="remoteIPHost">远程IP主机。</param>
        /// <param name="sessionId">会话的唯一标识符。</param>
        /// <param name="data">来自中继的UDP响应数据。</param>
        /// <returns>返回一个布尔值，指示操作是否成功。</returns>
        ValueTask<bool> HandleUdpResponseAsync(Guid relayId, string remoteIPHost, Guid sessionId, ReadOnlyMemory<byte> data);

        /// <summary>
        /// 注册中继端口。
        /// </summary>
        /// <param name="relayId">中继的唯一标识符。</param>
        /// <param name="remoteIPHost">远程IP主机。</param>
        /// <param name="localIPHost">本地IP主机。</param>
        /// <param name="config">触摸套接字配置。</param>
        /// <param name="actor">参与此操作的DMTP演员。</param>
        /// <returns>返回一个任务，其结果是一个包含操作结果和中继ID的结果对象。</returns>
        Task<Result<Guid>> RegisterPortAsync(Guid relayId, string remoteIPHost, string localIPHost, TouchSocketConfig config, IDmtpActor actor);

        /// <summary>
        /// 异步注册UDP端口用于中继。
        /// </summary>
        /// <param name="relayId">中继的唯一标识符。</param>
        /// <param name="remoteIPHost">远程IP主机。</param>
        /// <param name="localIPHost">本地IP主机。</param>
        /// <param name="config">触摸套接字配置。</param>
        /// <param name="actor">参与此操作的DMTP演员。</param>
        /// <returns>返回一个任务，其结果是一个包含操作结果和中继ID的结果对象。</returns>
        Task<Result<Guid>> RegisterUdpPortAsync(Guid relayId, string remoteIPHost, string localIPHost, TouchSocketConfig config, IDmtpActor actor);

        /// <summary>
        /// 尝试获取与指定中继ID关联的中继侦听器。
        /// </summary>
        /// <param name="relayId">中继的唯一标识符。</param>
        /// <param name="relayListener">如果找到，则为与中继ID关联的中继侦听器；否则为null。</param>
        /// <returns>返回一个布尔值，指示操作是否成功。</returns>
        bool TryGetRelayListener(Guid relayId, out IRelayListener relayListener);

        /// <summary>
        /// 取消注册指定的中继服务。
        /// </summary>
        /// <param name="relayId">中继的唯一标识符。</param>
        /// <returns>返回一个任务，其结果是操作的结果。</returns>
        Task<Result> UnregisterAsync(Guid relayId);
    }
}
