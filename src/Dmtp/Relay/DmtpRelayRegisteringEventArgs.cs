/*
 * Carries the details of an incoming relay registration to permit handlers: remote and local host,
 * metadata and relay type. Together with those values it prepares a socket configuration built
 * from the remote host. That configuration can be used for the relay endpoint.
 */
using TouchSocket.Core;
using TouchSocket.Sockets;

namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// 当中继功能器接受到中继注册消息后触发。
    /// 此事件用于<see cref="DmtpRelayPlugin"/>插件中判断是否允许对方中继到当前IP地址。
    /// </summary>
    public class DmtpRelayRegisteringEventArgs : MsgPermitEventArgs
    {
        /// <summary>
        /// 初始化<see cref="DmtpRelayRegisteringEventArgs"/>类的新实例。
        /// </summary>
        /// <param name="remoteIPHost">远程IP主机地址，表示客户端的网络地址</param>
        /// <param name="localIPHost">本地IP主机地址，表示当前服务器的网络地址</param>
        public DmtpRelayRegisteringEventArgs(string remoteIPHost, string localIPHost, Metadata metadata, RelayType relayType = RelayType.Tcp)
        {
            this.RemoteIPHost = remoteIPHost;
            this.LocalIPHost = localIPHost;
            this.Metadata = metadata;
            this.RelayType = relayType;

            // The configuration is built once, in the constructor, and handlers read it through
            // Config.
            var config = new TouchSocketConfig();

            // TCP relays listen on the remote host string. Every other relay type, UDP included,
            // binds a socket to it instead. When relayType is omitted, the TCP branch is taken.
            if (relayType == RelayType.Tcp)
            {
                config.SetListenIPHosts(remoteIPHost);
            }
            else
            {
                // Unlike the listen setting, this path parses the string into an IPHost right
                // away.
                config.SetBindIPHost(new IPHost(remoteIPHost));
            }

            this.Config = config;
        }

        /// <summary>
        /// 监听配置
        /// </summary>
        public TouchSocketConfig Config { get; }

        /// <summary>
        /// 本地IP主机地址
        /// </summary>
        public string LocalIPHost { get; }

        /// <summary>
        /// 元数据
        /// </summary>
        public Metadata Metadata { get; }

        /// <summary>
        /// 中继类型
        /// </summary>
        public RelayType RelayType { get; }

        /// <summary>
        /// 远程IP主机地址。
        /// </summary>
        public string RemoteIPHost { get; }
    }
}
