/*
 * Bridges one accepted outside TCP connection on a relay port to the client. On connect it enters
 * the port's Connections under a fresh ConnectionId and asks the client, through the port's
 * DmtpRelayActor, to open a matching local connection. Received bytes go to the client as Data
 * packages, and a close is reported as a Close package unless the client caused it. RelayService
 * finds the session by ConnectionId to write the client's data back or to close it.
 */
using System;
using System.Threading.Tasks;
using TouchSocket.Core;
using TouchSocket.Sockets;

namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// One outside connection to a relayed TCP port; its bytes go to the client and back.
    /// </summary>
    internal sealed class RelaySessionClient : TcpSessionClient
    {
        /// <summary>
        /// Set before a close the client asked for, so that close is not sent back to it.
        /// </summary>
        private volatile bool m_closingFromClient;

        /// <summary>
        /// The id both ends key this connection by: RelayTcpService.Connections here and the
        /// client's local connection map.
        /// </summary>
        public Guid ConnectionId { get; } = Guid.NewGuid();

        /// <summary>
        /// The cast throws on any service other than RelayTcpService.
        /// </summary>
        private RelayTcpService RelayService => (RelayTcpService)this.Service;

        public async Task CloseFromClientAsync(string reason)
        {
            // Set before closing, since OnTcpClosed reads it during the close.
            this.m_closingFromClient = true;
            await this.CloseAsync(reason).ConfigureDefaultAwait();
        }

        protected override async Task OnTcpConnected()
        {
            // Entered before the request, because the client may send Data for this id as soon as
            // its local connection opens, before its answer arrives.
            this.RelayService.Connections[this.ConnectionId] = this;
            bool connected;
            try
            {
                connected = await this.RelayService.RelayActor.RequestNewConnectionAsync(this.RelayService.RelayId, this.ConnectionId).ConfigureDefaultAwait();
            }
            catch
            {
                // An exception, such as a failed send, counts as a refusal.
                connected = false;
            }
            if (!connected)
            {
                // Closed as if by the client, so no Close goes to a client that has no local
                // connection for this id.
                await this.CloseFromClientAsync("客户端无法连接本地服务器").ConfigureDefaultAwait();
            }
            await base.OnTcpConnected().ConfigureDefaultAwait();
        }

        protected override async Task OnTcpReceived(ReceivedDataEventArgs e)
        {
            // Each chunk is forwarded as it arrives, tagged with the relay and connection ids; the
            // send is awaited before the base handler sees the data.
            await this.RelayService.RelayActor.SendToClientAsync(RelayPackageType.Data, this.RelayService.RelayId, this.ConnectionId, e.Memory).ConfigureDefaultAwait();
            await base.OnTcpReceived(e).ConfigureDefaultAwait();
        }

        protected override async Task OnTcpClosed(ClosedEventArgs e)
        {
            // Removed first, so data the client sends afterwards no longer finds the session.
            this.RelayService.Connections.TryRemove(this.ConnectionId, out _);
            if (!this.m_closingFromClient)
            {
                // The outside peer or the port ended it; the client then closes its local
                // connection with this message.
                await this.RelayService.RelayActor.SendToClientAsync(RelayPackageType.Close, this.RelayService.RelayId, this.ConnectionId, default, e.Message).ConfigureDefaultAwait();
            }
            await base.OnTcpClosed(e).ConfigureDefaultAwait();
        }
    }
}
