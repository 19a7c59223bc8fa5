using System;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// 中继监听接口
    /// </summary>
    public interface IRelayListener
    {
        /// <summary>
        /// DMTPActor唯一标识
        /// </summary>
        string DmtpActorId { get; }

        /// <summary>
        /// 中继模式
        /// </summary>
        RelayMode RelayMode { get; }

        /// <summary>
        /// 监听的本地地址
        /// </summary>
        string LocalIPHost { get; }

        /// <summary>
        /// 元数据
        /// </summary>
        Metadata Metadata { get; }

        /// <summary>
        /// 中继的唯一标识
        /// </summary>
        Guid RelayId { get; }

        /// <summary>
        /// 注册时间
        /// </summary>
        DateTime RegisterTime { get; }

        /// <summary>
        /// 远程客户端连接地址
        /// </summary>
        string RemoteIPHost { get; }
    }
}
