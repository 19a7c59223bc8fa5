/*
 * Carries the relay protocol for one Dmtp connection, on either end. On the client it registers
 * and unregisters a relay by request and answer through the actor's WaitHandlePool. When the
 * service reports outside traffic, it opens TCP connections or UDP sockets to its local server and
 * carries their bytes. On the service, which alone has an IRelayService, it asks plugins to permit
 * requests, opens or closes ports through that service, and hands it data and closes from the
 * client. Every message is a RelayPackage under one of two protocol flags, one per direction, set
 * by SetProtocolFlags before any message arrives; the flag and the package type together pick the
 * handler in InputReceivedData.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// 中继执行器。客户端用它注册中继并连接本地服务器，服务端用它把中继消息交给<see cref="IRelayService"/>。
    /// </summary>
    public class DmtpRelayActor : DisposableObject, IDmtpRelayActor
    {
        /// <summary>
        /// Local TCP connections on the client, keyed by the connection id the service chose for
        /// the outside connection; ConnectLocalAsync adds them and RemoveConnection takes them out.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, TcpRelayConnection> m_connections = new();
        private readonly IRelayService m_relayService;
        /// <summary>
        /// Local UDP sockets on the client, one per outside UDP session id, created on that
        /// session's first datagram and disposed when this actor's own relay is unregistered.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, UdpRelayConnection> m_udpConnections = new();
        /// <summary>
        /// The client's current registration; null until RegisterAsync succeeds and again after it
        /// is unregistered, which makes RelayId Guid.Empty and RelayMode None.
        /// </summary>
        private RelayListener m_relay;

        /// <summary>
        /// Flag of the client's messages to the service; the service's messages to the client use
        /// the next value.
        /// </summary>
        private ushort m_toService;
        private ushort m_toClient;

        /// <summary>
        /// 中继执行器
        /// </summary>
        /// <param name="dmtpActor">协议执行器</param>
        /// <param name="relayService">中继服务，仅服务端有</param>
        public DmtpRelayActor(IDmtpActor dmtpActor, IRelayService relayService)
        {
            this.DmtpActor = dmtpActor;
            this.m_relayService = relayService;
        }

        /// <inheritdoc/>
        public IDmtpActor DmtpActor { get; }

        /// <summary>
        /// 收到注册请求时，用于触发注册插件
        /// </summary>
        public Func<IDmtpActor, DmtpRelayRegisteringEventArgs, Task> OnRegisteringAsync { get; set; }

        /// <summary>
        /// 收到注销请求时，用于触发注销插件
        /// </summary>
        public Func<IDmtpActor, DmtpRelayUnregisteringEventArgs, Task> OnUnregisteringAsync { get; set; }

        /// <inheritdoc/>
        public Guid RelayId => this.m_relay?.RelayId ?? Guid.Empty;

        /// <inheritdoc/>
        public RelayMode RelayMode => this.m_relay?.RelayMode ?? RelayMode.None;

        /// <summary>
        /// 设置协议标识
        /// </summary>
        public void SetProtocolFlags(ushort start)
        {
            // With start 100, messages to the service use 100 and messages to the client use 101;
            // both ends must be given the same start, or each ignores the other's messages.
            this.m_toService = start++;
            this.m_toClient = start++;
        }

        /// <summary>
        /// 输入协议数据
        /// </summary>
        /// <returns>是否为中继消息</returns>
        public async Task<bool> InputReceivedData(DmtpMessage message)
        {
            // A message under the to-service flag can only come from the client, so toService also
            // tells that this end is the service.
            var toService = message.ProtocolFlags == this.m_toService;
            if (!toService && message.ProtocolFlags != this.m_toClient)
            {
                // Returning false lets DmtpRelayFeature pass the message on to the next plugin.
                return false;
            }
            try
            {
                var reader = new BytesReader(message.Memory);
                var package = new RelayPackage();
                package.Unpackage(ref reader);
                // The first matching case wins, so each guarded case must stay above the unguarded
                // case of the same type, which then takes the other direction.
                switch (package.PackageType)
                {
                    // A request type arriving at the side that sent the request is its answer.
                    case RelayPackageType.RegisterTcpPort or RelayPackageType.RegisterUdpPort or RelayPackageType.UnregisterById when !toService:
                    case RelayPackageType.NewConnection when toService:
                        // Completes the RequestAsync that waits for this answer; nothing else is
                        // done with it here.
                        this.DmtpActor.WaitHandlePool.Set(package);
                        break;
                    case RelayPackageType.RegisterTcpPort or RelayPackageType.RegisterUdpPort:
                        // Not awaited: InputReceivedData returns at once, and the handler sends
                        // its own answer when the plugins and port setup are done.
                        _ = EasyTask.SafeRun(this.RegisterThisAsync, package);
                        break;
                    case RelayPackageType.UnregisterById:
                        _ = EasyTask.SafeRun(this.UnregisterThisAsync, package);
                        break;
                    case RelayPackageType.NewConnection:
                        // Client side: the service has a new outside connection and waits for this
                        // end to connect the local server.
                        _ = EasyTask.SafeRun(this.ConnectLocalAsync, package);
                        break;
                    case RelayPackageType.Data when toService:
                        // Service side: bytes from the client's local server, written to the
                        // matching outside connection.
                        await this.m_relayService.HandleReceivedDataAsync(package.RelayId, package.RemoteIPHost, package.ConnectionId, package.Data).ConfigureDefaultAwait();
                        break;
                    case RelayPackageType.Data:
                        // A connection id unknown here, such as one already removed, drops the
                        // data.
                        if (this.m_connections.TryGetValue(package.ConnectionId, out var connection))
                        {
                            await connection.HandleServerDataAsync(package.Data).ConfigureDefaultAwait();
                        }
                        break;
                    case RelayPackageType.Close when toService:
                        // The client's local connection closed; the service closes the outside
                        // connection without sending a Close back.
                        await this.m_relayService.HandleConnectionClosedAsync(package.RelayId, package.RemoteIPHost, package.ConnectionId).ConfigureDefaultAwait();
                        break;
                    case RelayPackageType.Close:
                        if (this.m_connections.TryGetValue(package.ConnectionId, out connection))
                        {
                            await connection.CloseFromServerAsync(package.Message).ConfigureDefaultAwait();
                        }
                        break;
                    case RelayPackageType.UdpData when toService:
                        // The client's local UDP server answered; the service sends the datagram
                        // to that outside session.
                        await this.m_relayService.HandleUdpResponseAsync(package.RelayId, package.RemoteIPHost, package.ConnectionId, package.Data).ConfigureDefaultAwait();
                        break;
                    case RelayPackageType.UdpData:
                        // Client side: a datagram from an outside session, meant for the local UDP
                        // server.
                        await this.SendToLocalUdpAsync(package).ConfigureDefaultAwait();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors, a malformed package among them, are only logged; the message still
                // counts as a relay message, so true is returned.
                this.DmtpActor.Logger?.Error(this, $"在protocol={message.ProtocolFlags}中发生错误。信息:{ex.Message}");
            }
            return true;
        }

        /// <inheritdoc/>
        public async Task<ITcpRelayListener> RegisterTcpRelayAsync(string localIPHost, string remoteIPHost, Metadata metadata = default, CancellationToken cancellationToken = default)
        {
            return await this.RegisterAsync(RelayPackageType.RegisterTcpPort, localIPHost, remoteIPHost, metadata, cancellationToken).ConfigureDefaultAwait();
        }

        /// <inheritdoc/>
        public async Task<IUdpRelayListener> RegisterUdpRelayAsync(string localIPHost, string remoteIPHost, Metadata metadata = default, CancellationToken cancellationToken = default)
        {
            return await this.RegisterAsync(RelayPackageType.RegisterUdpPort, localIPHost, remoteIPHost, metadata, cancellationToken).ConfigureDefaultAwait();
        }

        /// <inheritdoc/>
        public async Task<Result> UnregisterRelayAsync(Guid relayId, string message = default, CancellationToken cancellationToken = default)
        {
            // Only the relay id and a reason travel; the service checks that the relay exists and
            // asks its unregistering plugins.
            var request = new RelayPackage { PackageType = RelayPackageType.UnregisterById, RelayId = relayId, Message = message };
            var response = await this.RequestAsync(this.m_toService, request, cancellationToken).ConfigureDefaultAwait();
            var status = response.Status.ToRelayStatus();
            if (!status.IsSuccess())
            {
                return new Result(ResultCode.Fail, $"{status.GetDescription()}: {response.Message}");
            }
            // Unregistering a relay other than this actor's own changes nothing locally.
            if (relayId == this.RelayId)
            {
                this.m_relay = null;
                // This relay's UDP sockets are disposed, so a later registration starts with none.
                foreach (var udpConnection in this.m_udpConnections.Values)
                {
                    udpConnection.Dispose();
                }
                this.m_udpConnections.Clear();
            }
            return Result.FromSuccess();
        }

        internal void RemoveConnection(Guid connectionId)
        {
            this.m_connections.TryRemove(connectionId, out _);
        }

        internal Task SendCloseConnectionAsync(Guid connectionId, string message, CancellationToken cancellationToken)
        {
            // Tells the service that a local TCP connection closed, so it closes the matching
            // outside connection.
            return this.SendToServiceAsync(RelayPackageType.Close, connectionId, default, message, cancellationToken);
        }

        internal Task SendDataToServerAsync(Guid connectionId, ReadOnlyMemory<byte> memory, CancellationToken cancellationToken)
        {
            return this.SendToServiceAsync(RelayPackageType.Data, connectionId, memory, null, cancellationToken);
        }

        internal Task SendUdpResponseAsync(Guid sessionId, ReadOnlyMemory<byte> memory, CancellationToken cancellationToken)
        {
            // The session id picks the outside UDP endpoint the service answers.
            return this.SendToServiceAsync(RelayPackageType.UdpData, sessionId, memory, null, cancellationToken);
        }

        /// <summary>
        /// Sends from the service to the client.
        /// </summary>
        internal Task SendToClientAsync(RelayPackageType packageType, Guid relayId, Guid connectionId, ReadOnlyMemory<byte> data, string message = null)
        {
            var package = new RelayPackage { PackageType = packageType, RelayId = relayId, ConnectionId = connectionId, Data = data, Message = message };
            // Sent with no cancellation token and without waiting for any answer.
            return this.DmtpActor.SendAsync(this.m_toClient, package, CancellationToken.None);
        }

        /// <summary>
        /// Asks the client to connect its local server for a new outside connection; true where it did.
        /// </summary>
        internal async Task<bool> RequestNewConnectionAsync(Guid relayId, Guid connectionId)
        {
            // The connection id is the outside connection's; the client keys its local connection
            // by the same id.
            var request = new RelayPackage { PackageType = RelayPackageType.NewConnection, RelayId = relayId, ConnectionId = connectionId };
            var response = await this.RequestAsync(this.m_toClient, request, CancellationToken.None).ConfigureDefaultAwait();
            // Any status but success, including the ConnectionClosed that ConnectLocalAsync sends
            // when its connect throws, yields false.
            return response.Status.ToRelayStatus().IsSuccess();
        }

        private async Task ConnectLocalAsync(RelayPackage package)
        {
            RelayResponse response;
            try
            {
                // With no relay registered here m_relay is null, and the throw lands in the catch
                // below, so the service still gets a failure answer.
                var connection = new TcpRelayConnection(package.ConnectionId, this.m_relay.LocalIPHost, this);
                // Added before opening, so the local server's first bytes find their connection.
                this.m_connections[package.ConnectionId] = connection;
                await connection.OpenAsync().ConfigureDefaultAwait();
                response = RelayResponse.Success(package.RelayId, package.ConnectionId);
            }
            catch (Exception ex)
            {
                // Removed again, so a failed connection does not stay in m_connections or in the
                // listener's count.
                this.m_connections.TryRemove(package.ConnectionId, out _);
                response = RelayResponse.Failed(RelayStatus.ConnectionClosed, ex.Message);
            }
            // Answered on the to-service flag, where the service's RequestNewConnectionAsync
            // waits.
            await this.AnswerAsync(this.m_toService, package, response).ConfigureDefaultAwait();
        }

        /// <summary>
        /// Sends the request package back as its answer, carrying the response.
        /// </summary>
        private Task AnswerAsync(ushort protocol, RelayPackage package, RelayResponse response)
        {
            package.Status = (byte)response.Status;
            package.RelayId = response.RelayId;
            package.ConnectionId = response.ConnectionId;
            package.Message = response.Message;
            // The package keeps its type, so the receiving end's InputReceivedData routes it to
            // the WaitHandlePool; the other request fields, such as hosts and data, go back
            // unchanged.
            return this.DmtpActor.SendAsync(protocol, package, CancellationToken.None);
        }

        private async Task<RelayListener> RegisterAsync(RelayPackageType packageType, string localIPHost, string remoteIPHost, Metadata metadata, CancellationToken cancellationToken)
        {
            // Metadata may be null; RelayPackage then writes only a null marker.
            var request = new RelayPackage { PackageType = packageType, LocalIPHost = localIPHost, RemoteIPHost = remoteIPHost, Metadata = metadata };
            var response = await this.RequestAsync(this.m_toService, request, cancellationToken).ConfigureDefaultAwait();
            var status = response.Status.ToRelayStatus();
            if (!status.IsSuccess())
            {
                // A refused or failed registration throws with the status description and the
                // service's message instead of returning a listener.
                throw new Exception($"{status.GetDescription()}: {response.Message}");
            }
            // Replaces any earlier registration of this actor; the relay id is the one the service
            // chose, and the listener's connection count reads m_connections.
            this.m_relay = new RelayListener(() => this.m_connections.Count)
            {
                DmtpActorId = this.DmtpActor.Id,
                LocalIPHost = localIPHost,
                Metadata = metadata,
                RelayId = response.RelayId,
                RelayMode = packageType == RelayPackageType.RegisterTcpPort ? RelayMode.Tcp : RelayMode.Udp,
                RemoteIPHost = remoteIPHost
            };
            return this.m_relay;
        }

        private async Task RegisterThisAsync(RelayPackage package)
        {
            RelayResponse response;
            try
            {
                // Only the two register types reach here, so anything but RegisterTcpPort is a UDP
                // request.
                var relayType = package.PackageType == RelayPackageType.RegisterTcpPort ? RelayType.Tcp : RelayType.Udp;
                var e = new DmtpRelayRegisteringEventArgs(package.RemoteIPHost, package.LocalIPHost, package.Metadata, relayType);
                // Runs the IDmtpRelayRegisteringPlugin chain through DmtpRelayFeature; a plugin
                // decides by setting IsPermitOperation and may supply the port's Config and a
                // refusal message.
                await this.OnRegisteringAsync.Invoke(this.DmtpActor, e).ConfigureDefaultAwait();
                if (e.IsPermitOperation)
                {
                    // Every accepted request gets a new Guid as relay id, so registering the same
                    // hosts twice yields two relays.
                    var result = relayType == RelayType.Tcp
                        ? await this.m_relayService.RegisterPortAsync(Guid.NewGuid(), package.RemoteIPHost, package.LocalIPHost, e.Config, this.DmtpActor).ConfigureDefaultAwait()
                        : await this.m_relayService.RegisterUdpPortAsync(Guid.NewGuid(), package.RemoteIPHost, package.LocalIPHost, e.Config, this.DmtpActor).ConfigureDefaultAwait();
                    // On success the answer carries the relay id that the client's RegisterAsync
                    // stores.
                    response = result.IsSuccess ? RelayResponse.Success(result.Value) : RelayResponse.Failed(RelayStatus.InternalError, result.Message);
                }
                else
                {
                    response = RelayResponse.Failed(RelayStatus.RemoteRefused, e.Message);
                }
            }
            catch (Exception ex)
            {
                // Any exception, from a plugin or from opening the port, becomes an InternalError
                // answer, so the client's wait still ends.
                response = RelayResponse.Failed(RelayStatus.InternalError, ex.Message);
            }
            await this.AnswerAsync(this.m_toClient, package, response).ConfigureDefaultAwait();
        }

        private async Task<RelayPackage> RequestAsync(ushort protocol, RelayPackage package, CancellationToken cancellationToken)
        {
            // The wait is registered before sending, so an answer arriving before SendAsync
            // returns is not missed.
            using var waitData = this.DmtpActor.WaitHandlePool.GetWaitDataAsync(package);
            await this.DmtpActor.SendAsync(protocol, package, cancellationToken).ConfigureDefaultAwait();
            await waitData.WaitAsync(cancellationToken).ConfigureDefaultAwait();
            // A cancelled wait throws here instead of casting CompletedData from an unfinished
            // wait.
            cancellationToken.ThrowIfCancellationRequested();
            return (RelayPackage)waitData.CompletedData;
        }

        private Task SendToServiceAsync(RelayPackageType packageType, Guid connectionId, ReadOnlyMemory<byte> data, string message, CancellationToken cancellationToken)
        {
            // The service finds the outside connection by relay id and connection id; with no
            // relay registered the relay id is Guid.Empty.
            var package = new RelayPackage { PackageType = packageType, RelayId = this.RelayId, RemoteIPHost = this.m_relay?.RemoteIPHost, ConnectionId = connectionId, Data = data, Message = message };
            return this.DmtpActor.SendAsync(this.m_toService, package, cancellationToken);
        }

        private async Task SendToLocalUdpAsync(RelayPackage package)
        {
            // The first datagram of a session opens its local socket.
            if (!this.m_udpConnections.TryGetValue(package.ConnectionId, out var udpConnection))
            {
                // Needs m_relay, which is set only after a successful registration.
                udpConnection = new UdpRelayConnection(package.ConnectionId, this.m_relay.LocalIPHost, this);
                await udpConnection.StartInternalAsync().ConfigureDefaultAwait();
                // Stored only after the socket started, so a failed start leaves no entry and the
                // next datagram of that session tries again.
                this.m_udpConnections[package.ConnectionId] = udpConnection;
            }
            await udpConnection.SendToLocalAsync(package.Data).ConfigureDefaultAwait();
        }

        private async Task UnregisterThisAsync(RelayPackage package)
        {
            RelayResponse response;
            try
            {
                // An unknown id is refused before any plugin runs.
                if (!this.m_relayService.TryGetRelayListener(package.RelayId, out var listener))
                {
                    response = RelayResponse.Failed(RelayStatus.PortNotRegistered);
                }
                else
                {
                    // Plugins see the hosts the relay was registered with and the client's reason.
                    var e = new DmtpRelayUnregisteringEventArgs(package.RelayId, listener.RemoteIPHost, listener.LocalIPHost, package.Message);
                    await this.OnUnregisteringAsync.Invoke(this.DmtpActor, e).ConfigureDefaultAwait();
                    if (e.IsPermitOperation)
                    {
                        var result = await this.m_relayService.UnregisterAsync(package.RelayId).ConfigureDefaultAwait();
                        // UnregisterAsync fails only if the id vanished since the lookup, which is
                        // also reported as PortNotRegistered.
                        response = result.IsSuccess ? RelayResponse.Success(package.RelayId, message: result.Message) : RelayResponse.Failed(RelayStatus.PortNotRegistered, result.Message);
                    }
                    else
                    {
                        response = RelayResponse.Failed(RelayStatus.RemoteRefused, e.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                response = RelayResponse.Failed(RelayStatus.InternalError, ex.Message);
            }
            // Answered on the to-client flag whatever the outcome, so the client's
            // UnregisterRelayAsync gets its reply.
            await this.AnswerAsync(this.m_toClient, package, response).ConfigureDefaultAwait();
        }
    }
}
