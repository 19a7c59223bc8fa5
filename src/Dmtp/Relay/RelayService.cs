/*
 * Keeps the service's relay ports, one per relay id: a RelayTcpService for a TCP relay or a
 * RelayUdpSession for a UDP relay, each wrapped in a RelayListener that records the hosts, mode
 * and owning connection. DmtpRelayActor registers and unregisters ports through it and hands it
 * client data, closes and UDP answers, which it routes by relay id and then by connection or
 * session id. A port joins the registry only after it has set up and started; unregistering or
 * disposing the service disposes ports.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// 中继服务，为每个中继在服务端打开一个端口。
    /// </summary>
    internal class RelayService : DisposableObject, IRelayService
    {
        /// <summary>
        /// Holds only ports that opened; entries leave on UnregisterAsync or Dispose.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, RelayListener> m_listeners = new();

        /// <summary>
        /// A snapshot list, so later registrations do not change what the caller holds.
        /// </summary>
        public IReadOnlyList<IRelayListener> GetAllRelayListeners() => this.m_listeners.Values.ToList();

        public async ValueTask<bool> HandleConnectionClosedAsync(Guid relayId, string remoteIPHost, Guid connectionId)
        {
            if (!this.TryGetConnection(relayId, connectionId, out var connection))
            {
                // False when the relay or connection is gone, such as after the outside peer
                // closed first.
                return false;
            }
            // CloseFromClientAsync keeps the session from sending a Close back to the client that
            // just reported this one.
            await connection.CloseFromClientAsync("客户端的本地连接已断开").ConfigureDefaultAwait();
            return true;
        }

        public async ValueTask<bool> HandleReceivedDataAsync(Guid relayId, string remoteIPHost, Guid connectionId, ReadOnlyMemory<byte> memory)
        {
            if (!this.TryGetConnection(relayId, connectionId, out var connection))
            {
                return false;
            }
            await connection.SendAsync(memory).ConfigureDefaultAwait();
            return true;
        }

        public async ValueTask<bool> HandleUdpResponseAsync(Guid relayId, string remoteIPHost, Guid sessionId, ReadOnlyMemory<byte> data)
        {
            // False when the relay is unknown, is a TCP relay, or the session reports it could not
            // send.
            return this.m_listeners.TryGetValue(relayId, out var listener)
                && listener.Port is RelayUdpSession udpSession
                && await udpSession.SendToSessionAsync(sessionId, data).ConfigureDefaultAwait();
        }

        public async Task<Result<Guid>> RegisterPortAsync(Guid relayId, string remoteIPHost, string localIPHost, TouchSocketConfig config, IDmtpActor actor)
        {
            // The port answers through the registering connection's own DmtpRelayActor.
            var service = new RelayTcpService(relayId, actor.GetActor<DmtpRelayActor>());
            // The listener's connection count reads this port's live Connections.
            var listener = this.NewListener(relayId, remoteIPHost, localIPHost, actor, RelayMode.Tcp, service, () => service.Connections.Count);
            return await this.OpenAsync(listener, async () =>
            {
                await service.SetupAsync(config).ConfigureDefaultAwait();
                await service.StartAsync().ConfigureDefaultAwait();
            }).ConfigureDefaultAwait();
        }

        public async Task<Result<Guid>> RegisterUdpPortAsync(Guid relayId, string remoteIPHost, string localIPHost, TouchSocketConfig config, IDmtpActor actor)
        {
            var session = new RelayUdpSession(relayId, actor.GetActor<DmtpRelayActor>());
            // UDP relays report no connections, so their count is always 0.
            var listener = this.NewListener(relayId, remoteIPHost, localIPHost, actor, RelayMode.Udp, session, () => 0);
            return await this.OpenAsync(listener, async () =>
            {
                await session.SetupAsync(config).ConfigureDefaultAwait();
                await session.StartAsync().ConfigureDefaultAwait();
            }).ConfigureDefaultAwait();
        }

        public bool TryGetRelayListener(Guid relayId, out IRelayListener relayListener)
        {
            var found = this.m_listeners.TryGetValue(relayId, out var listener);
            relayListener = listener;
            return found;
        }

        public Task<Result> UnregisterAsync(Guid relayId)
        {
            // Removed first, so a second unregistration of one id disposes nothing and gets
            // PortNotRegistered.
            if (!this.m_listeners.TryRemove(relayId, out var listener))
            {
                return Task.FromResult(Result.FromFail(RelayStatus.PortNotRegistered.GetDescription()));
            }
            // Closes the port, and with it every connection on it.
            listener.Port.Dispose();
            return Task.FromResult(Result.FromSuccess());
        }

        protected override void Dispose(bool disposing)
        {
            foreach (var listener in this.m_listeners.Values)
            {
                listener.Port.Dispose();
            }
            this.m_listeners.Clear();
            base.Dispose(disposing);
        }

        private RelayListener NewListener(Guid relayId, string remoteIPHost, string localIPHost, IDmtpActor actor, RelayMode relayMode, DisposableObject port, Func<int> connectionCount)
        {
            return new RelayListener(connectionCount)
            {
                DmtpActorId = actor.Id,
                LocalIPHost = localIPHost,
                Port = port,
                RelayId = relayId,
                RelayMode = relayMode,
                RemoteIPHost = remoteIPHost
            };
        }

        private async Task<Result<Guid>> OpenAsync(RelayListener listener, Func<Task> openAsync)
        {
            try
            {
                await openAsync().ConfigureDefaultAwait();
            }
            catch (Exception ex)
            {
                // A port that fails to set up or start is disposed and never registered; its error
                // message becomes the result.
                listener.Port.Dispose();
                return new Result<Guid>(ResultCode.Error, ex.Message);
            }
            // Ids are new Guids per registration, so this adds rather than replaces.
            this.m_listeners[listener.RelayId] = listener;
            return new Result<Guid>(listener.RelayId);
        }

        private bool TryGetConnection(Guid relayId, Guid connectionId, out RelaySessionClient connection)
        {
            connection = null;
            // Fails at the first missing link: unknown relay, a UDP relay, or an unknown
            // connection id.
            return this.m_listeners.TryGetValue(relayId, out var listener)
                && listener.Port is RelayTcpService service
                && service.Connections.TryGetValue(connectionId, out connection);
        }
    }
}
