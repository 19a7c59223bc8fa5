using System;
using System.Collections.Concurrent;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using TouchSocket.Core;
using TouchSocket.Sockets;

namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// The port a UDP relay opens on the service; each sender endpoint is one session.
    /// </summary>
    internal sealed class RelayUdpSession : UdpSessionBase
    {
        private readonly ConcurrentDictionary<Guid, EndPoint> m_endPoints = new();
        private readonly Guid m_relayId;
        private readonly DmtpRelayActor m_relayActor;
        private readonly ConcurrentDictionary<EndPoint, Guid> m_sessions = new();

        public RelayUdpSession(Guid relayId, DmtpRelayActor relayActor)
        {
            this.m_relayId = relayId;
            this.m_relayActor = relayActor;
        }

        /// <summary>
        /// Sends to the sender of the session; false where there is no such session.
        /// </summary>
        public async Task<bool> SendToSessionAsync(Guid sessionId, ReadOnlyMemory<byte> data)
        {
            if (!this.m_endPoints.TryGetValue(sessionId, out var endPoint))
            {
                return false;
            }
            await this.ProtectedSendAsync(endPoint, data, CancellationToken.None).ConfigureDefaultAwait();
            return true;
        }

        protected override async Task OnUdpReceived(UdpReceivedDataEventArgs e)
        {
            if (!this.m_sessions.TryGetValue(e.EndPoint, out var sessionId))
            {
                sessionId = Guid.NewGuid();
                this.m_endPoints[sessionId] = e.EndPoint;
                this.m_sessions[e.EndPoint] = sessionId;
            }
            await this.m_relayActor.SendToClientAsync(RelayPackageType.UdpData, this.m_relayId, sessionId, e.Memory).ConfigureDefaultAwait();
        }
    }
}
