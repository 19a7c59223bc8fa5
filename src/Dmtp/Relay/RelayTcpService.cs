using System;
using System.Collections.Concurrent;

namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// The port a TCP relay opens on the service; each outside connection is a <see cref="RelaySessionClient"/>.
    /// </summary>
    internal sealed class RelayTcpService : TcpService<RelaySessionClient>
    {
        public RelayTcpService(Guid relayId, DmtpRelayActor relayActor)
        {
            this.RelayId = relayId;
            this.RelayActor = relayActor;
        }

        public ConcurrentDictionary<Guid, RelaySessionClient> Connections { get; } = new();

        public Guid RelayId { get; }

        /// <summary>
        /// The service's end of the registering client's connection.
        /// </summary>
        public DmtpRelayActor RelayActor { get; }
    }
}
