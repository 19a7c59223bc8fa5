/*
 * Bridges one relayed TCP connection to a local service. OpenAsync connects out to the local host.
 * HandleServerDataAsync writes bytes arriving from the relay onto that socket. Bytes read locally
 * go back through the relay actor, tagged with the connection id. On close, the connection removes
 * itself from the actor. It also tells the other side to close, unless the close was started by
 * the server.
 */
using System.Threading;
using System.Threading.Tasks;
using TouchSocket.Core;
using TouchSocket.Sockets;

namespace TouchSocket.Dmtp.Relay
{
    internal class TcpRelayConnection : TcpClientBase
    {
        private readonly System.Guid m_connectionId;
        private readonly string m_localIPHost;
        private readonly DmtpRelayActor m_relayActor;
        /// <summary>
        /// Set by CloseFromServerAsync and read in OnTcpClosed, which may run on another thread.
        /// The flag stops a server-initiated close from being echoed back to the server.
        /// </summary>
        private volatile bool m_closingFromServer = false;

        public TcpRelayConnection(System.Guid connectionId, string localIPHost, DmtpRelayActor relayActor)
        {
            this.m_connectionId = connectionId;
            this.m_localIPHost = localIPHost;
            this.m_relayActor = relayActor;
        }

        public async Task OpenAsync()
        {
            // The local host is the remote end here, so this client dials out to the local
            // service.
            var config = new TouchSocketConfig()
                .SetRemoteIPHost(this.m_localIPHost);
           
            // Setup must finish before connecting. HandleServerDataAsync should only be used after
            // OpenAsync completes.
            await this.SetupAsync(config).ConfigureDefaultAwait();
            await this.TcpConnectAsync(CancellationToken.None).ConfigureDefaultAwait();
        }

        public async Task CloseFromServerAsync(string reason)
        {
            // The flag is raised before closing so that OnTcpClosed already sees it.
            this.m_closingFromServer = true;
            await this.CloseAsync(reason ?? "远程连接断开").ConfigureDefaultAwait();
        }

        protected override async Task OnTcpClosed(ClosedEventArgs e)
        {
            // Removal runs on every close, whichever side started it.
            this.m_relayActor.RemoveConnection(this.m_connectionId);

            if (!this.m_closingFromServer)
            {
                // The close notice is sent in the background and any failure is swallowed. Because
                // of that, close handling neither waits on the network nor fails because of it.
                EasyTask.SafeRun(async () =>
                {
                    try
                    {
                        await this.m_relayActor.SendCloseConnectionAsync(this.m_connectionId, e.Message ?? "本地连接断开", CancellationToken.None).ConfigureDefaultAwait();
                    }
                    catch { }
                });
            }

            await base.OnTcpClosed(e).ConfigureDefaultAwait();
        }

        protected override async Task OnTcpReceived(ReceivedDataEventArgs e)
        {
            try
            {
                // Each locally received chunk goes to the server under this connection's id. If
                // sending fails, the local socket is closed with the error text.
                await this.m_relayActor.SendDataToServerAsync(this.m_connectionId, e.Memory, CancellationToken.None).ConfigureDefaultAwait();
            }
            catch (System.Exception ex)
            {
                this.CloseAsync(ex.Message);
            }
            await base.OnTcpReceived(e);
        }

        public async Task HandleServerDataAsync(System.ReadOnlyMemory<byte> memory)
        {
            await this.ProtectedSendAsync(memory, CancellationToken.None).ConfigureDefaultAwait();
        }
    }
}
