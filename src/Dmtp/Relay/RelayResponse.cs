/*
 * Internal result value for relay operations. It pairs a RelayStatus with optional relay and
 * connection ids and a message, and is built through its two factory methods.
 */
using System;

namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// 封装操作结果，用于统一返回成功/失败及附加数据
    /// </summary>
    internal readonly struct RelayResponse
    {
        /// <summary>
        /// 操作状态
        /// </summary>
        public RelayStatus Status { get; init; }

        /// <summary>
        /// Stays Guid.Empty for every Failed result, and for Success when no id is passed.
        /// </summary>
        public Guid RelayId { get; init; }

        /// <summary>
        /// Same default rule as RelayId: unset for failures and empty unless given.
        /// </summary>
        public Guid ConnectionId { get; init; }

        /// <summary>
        /// 失败时返回的错误信息，成功时通常为 null
        /// </summary>
        public string Message { get; init; }

        /// <summary>
        /// 工厂方法：创建成功结果（可携带附加消息）
        /// </summary>
        public static RelayResponse Success(Guid relayId = default, Guid connectionId = default, string message = null)
            => new() { Status = RelayStatus.Success, RelayId = relayId, ConnectionId = connectionId, Message = message };

        /// <summary>
        /// 工厂方法：创建失败结果（可携带错误信息）
        /// </summary>
        public static RelayResponse Failed(RelayStatus status, string message = null)
            => new() { Status = status, Message = message };
    }
}
