// Stand-in for the Dmtp framework, which cannot be had here: the Dmtp actor, its messages and its
// plugin interfaces. Messages travel framed: flag (ushort), length (int), payload. The stand-in's
// own flags stay below 50, where no feature's flags lie.
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Text;

namespace TouchSocket.Dmtp;

public record RouteType(string Value);

public class DmtpFeatureOption
{
    public ushort StartProtocol { get; set; }
}

public interface IDmtpFeature
{
    ushort ReserveProtocolSize { get; }

    ushort StartProtocol { get; }
}

public class DmtpMessage
{
    public DmtpMessage(ushort protocolFlags, ReadOnlyMemory<byte> memory)
    {
        this.ProtocolFlags = protocolFlags;
        this.Memory = memory;
    }

    public ushort ProtocolFlags { get; }

    public ReadOnlyMemory<byte> Memory { get; }
}

public interface IActor
{
    IDmtpActor DmtpActor { get; }
}

public interface IDmtpActorObject
{
    IDmtpActor DmtpActor { get; }

    IResolver Resolver { get; }
}

public interface IDmtpActor
{
    string Id { get; }

    bool Online { get; }

    bool AllowRoute { get; }

    IDmtpActorObject Client { get; }

    ILog Logger { get; }

    WaitHandlePool WaitHandlePool { get; }

    Task SendAsync(ushort protocol, ReadOnlyMemory<byte> memory, CancellationToken cancellationToken = default);

    Task SendAsync(ushort protocol, IPackage package, CancellationToken cancellationToken = default);

    /// <summary>
    /// Raises the routing plugins and answers whether one permitted the routing.
    /// </summary>
    Task<bool> TryRouteAsync(PackageRouterEventArgs e);

    Task<IDmtpActor> TryFindDmtpActor(string targetId);

    bool TryAddActor<TActor>(TActor actor) where TActor : class, IActor;

    TActor GetActor<TActor>() where TActor : class, IActor;
}

public class DmtpActor : IDmtpActor
{
    internal const ushort ConnectFlag = 1;
    internal const ushort ConnectedFlag = 2;

    private readonly ConcurrentDictionary<Type, IActor> m_actors = new();
    private readonly Func<ReadOnlyMemory<byte>, CancellationToken, Task> m_send;
    private readonly Func<bool> m_online;
    private readonly TaskCompletionSource m_connected = new(TaskCreationOptions.RunContinuationsAsynchronously);
    private byte[] m_pending = Array.Empty<byte>();

    public DmtpActor(IDmtpActorObject client, IPluginManager pluginManager, bool allowRoute, Func<ReadOnlyMemory<byte>, CancellationToken, Task> send, Func<bool> online)
    {
        this.Client = client;
        this.PluginManager = pluginManager;
        this.AllowRoute = allowRoute;
        this.m_send = send;
        this.m_online = online;
    }

    public string Id { get; internal set; }

    public bool Online => this.m_online();

    public bool AllowRoute { get; }

    public IDmtpActorObject Client { get; }

    public IPluginManager PluginManager { get; }

    public ILog Logger => ConsoleLogger.Default;

    public WaitHandlePool WaitHandlePool { get; } = new();

    internal Func<string, IDmtpActor> FindDmtpActor { get; set; }

    internal Task Connected => this.m_connected.Task;

    public Task SendAsync(ushort protocol, ReadOnlyMemory<byte> memory, CancellationToken cancellationToken = default)
    {
        var frame = new byte[6 + memory.Length];
        BinaryPrimitives.WriteUInt16LittleEndian(frame, protocol);
        BinaryPrimitives.WriteInt32LittleEndian(frame.AsSpan(2), memory.Length);
        memory.Span.CopyTo(frame.AsSpan(6));
        return this.m_send(frame, cancellationToken);
    }

    public Task SendAsync(ushort protocol, IPackage package, CancellationToken cancellationToken = default)
    {
        var byteBlock = new ByteBlock();
        package.Package(ref byteBlock);
        return this.SendAsync(protocol, byteBlock.Memory, cancellationToken);
    }

    public async Task<bool> TryRouteAsync(PackageRouterEventArgs e)
    {
        if (!this.AllowRoute)
        {
            return false;
        }
        await this.RaiseAsync(typeof(IDmtpRoutingPlugin), e).ConfigureDefaultAwait();
        return e.IsPermitOperation;
    }

    public Task<IDmtpActor> TryFindDmtpActor(string targetId)
        => Task.FromResult(targetId == this.Id ? this : this.FindDmtpActor?.Invoke(targetId));

    public bool TryAddActor<TActor>(TActor actor) where TActor : class, IActor => this.m_actors.TryAdd(actor.GetType(), actor);

    public TActor GetActor<TActor>() where TActor : class, IActor => this.m_actors.TryGetValue(typeof(TActor), out var actor) ? (TActor)actor : null;

    internal Task RaiseAsync(Type pluginType, PluginEventArgs e)
        => this.PluginManager.RaiseAsync(pluginType, this.Client.Resolver, this.Client, e).AsTask();

    /// <summary>
    /// Takes received bytes, and handles each whole frame in order.
    /// </summary>
    internal async Task InputAsync(ReadOnlyMemory<byte> data)
    {
        var all = new byte[this.m_pending.Length + data.Length];
        this.m_pending.CopyTo(all, 0);
        data.Span.CopyTo(all.AsSpan(this.m_pending.Length));
        var offset = 0;
        while (all.Length - offset >= 6)
        {
            var flag = BinaryPrimitives.ReadUInt16LittleEndian(all.AsSpan(offset));
            var length = BinaryPrimitives.ReadInt32LittleEndian(all.AsSpan(offset + 2));
            if (all.Length - offset - 6 < length)
            {
                break;
            }
            var message = new DmtpMessage(flag, all.AsMemory(offset + 6, length));
            offset += 6 + length;
            await this.HandleAsync(message).ConfigureDefaultAwait();
        }
        this.m_pending = all.AsSpan(offset).ToArray();
    }

    private async Task HandleAsync(DmtpMessage message)
    {
        switch (message.ProtocolFlags)
        {
            case ConnectFlag:
                // The service's end: its features add their actors before the client hears back.
                await this.RaiseAsync(typeof(IDmtpConnectingPlugin), new DmtpVerifyEventArgs()).ConfigureDefaultAwait();
                await this.SendAsync(ConnectedFlag, Encoding.UTF8.GetBytes(this.Id)).ConfigureDefaultAwait();
                this.m_connected.TrySetResult();
                await this.RaiseAsync(typeof(IDmtpConnectedPlugin), new DmtpVerifyEventArgs()).ConfigureDefaultAwait();
                break;
            case ConnectedFlag:
                this.Id = Encoding.UTF8.GetString(message.Memory.Span);
                this.m_connected.TrySetResult();
                break;
            default:
                await this.RaiseAsync(typeof(IDmtpReceivedPlugin), new DmtpMessageEventArgs(message)).ConfigureDefaultAwait();
                break;
        }
    }
}

public class DmtpVerifyEventArgs : PluginEventArgs
{
}

public class DmtpMessageEventArgs : PluginEventArgs
{
    public DmtpMessageEventArgs(DmtpMessage message) => this.DmtpMessage = message;

    public DmtpMessage DmtpMessage { get; }
}

public class PackageRouterEventArgs : MsgPermitEventArgs
{
    public PackageRouterEventArgs(RouteType routerType, RouterPackage package)
    {
        this.RouterType = routerType;
        this.Package = package;
    }

    public RouteType RouterType { get; }

    public RouterPackage Package { get; }
}

public class CreateChannelEventArgs : PluginEventArgs
{
}

public interface IDmtpConnectingPlugin : IPlugin
{
    Task OnDmtpConnecting(IDmtpActorObject client, DmtpVerifyEventArgs e);
}

public interface IDmtpConnectedPlugin : IPlugin
{
    Task OnDmtpConnected(IDmtpActorObject client, DmtpVerifyEventArgs e);
}

public interface IDmtpReceivedPlugin : IPlugin
{
    Task OnDmtpReceived(IDmtpActorObject client, DmtpMessageEventArgs e);
}

public interface IDmtpRoutingPlugin : IPlugin
{
    Task OnDmtpRouting(IDmtpActorObject client, PackageRouterEventArgs e);
}

public interface IDmtpCreatedChannelPlugin : IPlugin
{
    Task OnDmtpCreatedChannel(IDmtpActorObject client, CreateChannelEventArgs e);
}

public interface IDmtpClosingPlugin : IPlugin
{
    Task OnDmtpClosing(IDmtpActorObject client, ClosingEventArgs e);
}

public interface IDmtpClosedPlugin : IPlugin
{
    Task OnDmtpClosed(IDmtpActorObject client, ClosedEventArgs e);
}
