using System;

namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// 当中继功能器接受到中继取消消息后触发。
    /// 此事件用于<see cref="DmtpRelayPlugin"/>插件中判断是否允许注销指定的中继端口。
    /// </summary>
    public class DmtpRelayUnregisteringEventArgs : TouchSocket.Core.MsgPermitEventArgs
    {
        /// <summary>
        /// 初始化<see cref="DmtpRelayUnregisteringEventArgs"/>类的新实例。
        /// </summary>
        /// <param name="relayId">中继ID</param>
        /// <param name="remoteIPHost">远程IP主机地址，表示客户端的网络地址</param>
        /// <param name="localIPHost">本地IP主机地址，表示当前服务器的网络地址</param>
        /// <param name="message">注销原因</param>
        public DmtpRelayUnregisteringEventArgs(Guid relayId, string remoteIPHost, string localIPHost, string message)
            : base(message)
        {
            // The relay id lets a handler tell which registration is being removed when one client
            // has several relays.
            this.RelayId = relayId;
            this.RemoteIPHost = remoteIPHost;
            this.LocalIPHost = localIPHost;
        }

        /// <summary>
        /// 本地IP主机地址
        /// </summary>
        public string LocalIPHost { get; }

        /// <summary>
        /// 中继ID
        /// </summary>
        public Guid RelayId { get; }

        /// <summary>
        /// 远程IP主机地址。
        /// </summary>
        public string RemoteIPHost { get; }
    }
}
