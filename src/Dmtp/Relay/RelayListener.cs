using System;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// Describes one relay: the client's view of its registration, or the service's open port.
    /// </summary>
    internal sealed class RelayListener : ITcpRelayListener, IUdpRelayListener
    {
        private readonly Func<int> m_connectionCount;

        public RelayListener(Func<int> connectionCount)
        {
            this.m_connectionCount = connectionCount;
        }

        public int ConnectionCount => this.m_connectionCount();

        public string DmtpActorId { get; init; }

        public string LocalIPHost { get; init; }

        public Metadata Metadata { get; init; }

        public DateTime RegisterTime { get; } = DateTime.Now;

        public Guid RelayId { get; init; }

        public RelayMode RelayMode { get; init; }

        public string RemoteIPHost { get; init; }

        /// <summary>
        /// On the service, the <see cref="RelayTcpService"/> or <see cref="RelayUdpSession"/> that holds the port.
        /// </summary>
        public DisposableObject Port { get; init; }
    }
}
