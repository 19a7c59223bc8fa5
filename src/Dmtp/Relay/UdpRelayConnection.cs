using System;
using System.Threading;
using System.Threading.Tasks;
using TouchSocket.Core;
using TouchSocket.Sockets;

namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// UDP counterpart of the TCP relay bridge. It binds an ephemeral local port and sends
    /// datagrams from the relay to the local host. Replies from the local host return through the
    /// actor as UDP responses tagged with the session id.
    /// </summary>
    internal sealed class UdpRelayConnection : UdpSessionBase
    {
        private readonly string m_localIPHost;
        private readonly DmtpRelayActor m_relayActor;
        private readonly System.Guid m_sessionId;

        public UdpRelayConnection(System.Guid sessionId, string localIPHost, DmtpRelayActor relayActor)
        {
            this.m_sessionId = sessionId;
            this.m_localIPHost = localIPHost;
            this.m_relayActor = relayActor;
        }

        public async Task SendToLocalAsync(System.ReadOnlyMemory<byte> data, CancellationToken cancellationToken = default)
        {
            // Sends to the default remote set in StartInternalAsync, which is the local host, so
            // StartInternalAsync must run first.
            await this.ProtectedDefaultSendAsync(data, cancellationToken).ConfigureDefaultAwait();
        }

        public async Task StartInternalAsync()
        {
            // Port 0 lets the operating system choose a free local port.
            var config = new TouchSocketConfig()
                .SetBindIPHost(0)
                .SetRemoteIPHost(this.m_localIPHost)
                ;
            await this.SetupAsync(config).ConfigureDefaultAwait();
            await this.StartAsync().ConfigureDefaultAwait();
        }

        protected override async Task OnUdpReceived(UdpReceivedDataEventArgs e)
        {
            // ToArray copies the received bytes into a new array before the asynchronous forward.
            var data = e.Memory.ToArray().AsMemory();
            await this.m_relayActor.SendUdpResponseAsync(this.m_sessionId, data, CancellationToken.None).ConfigureDefaultAwait();
        }
    }
}
