// Stand-in for the Dmtp framework, which cannot be had here: TCP clients and services over real
// sockets.
using System.Collections.Concurrent;
using System.Net.Sockets;

namespace TouchSocket.Sockets;

public class ReceivedDataEventArgs : PluginEventArgs
{
    public ReceivedDataEventArgs(ReadOnlyMemory<byte> memory) => this.Memory = memory;

    public ReadOnlyMemory<byte> Memory { get; }
}

public class ClosingEventArgs : MsgEventArgs
{
}

public class ClosedEventArgs : MsgEventArgs
{
    public ClosedEventArgs(string msg) : base(msg)
    {
    }
}

public class ClientNotFindException : Exception
{
    public ClientNotFindException(string message) : base(message)
    {
    }
}

public class ClientNotConnectedException : Exception
{
    public ClientNotConnectedException() : base(Resources.TouchSocketResource.ClientNotConnected)
    {
    }

    public ClientNotConnectedException(string message) : base(message)
    {
    }
}

/// <summary>
/// One TCP connection: receives in a loop, sends one buffer at a time, closes once.
/// </summary>
public abstract class TcpClientBase : DisposableObject
{
    private readonly SemaphoreSlim m_sendLock = new(1, 1);
    private Socket m_socket;
    private int m_closed;

    public TouchSocketConfig Config { get; private set; }

    public IPluginManager PluginManager { get; internal set; }

    public IResolver Resolver => this.PluginManager?.Resolver;

    public bool Online { get; private set; }

    public virtual Task SetupAsync(TouchSocketConfig config)
    {
        this.Config = config;
        this.PluginManager = config.BuildPluginManager();
        return Task.CompletedTask;
    }

    protected async Task TcpConnectAsync(CancellationToken cancellationToken)
    {
        var socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
        await socket.ConnectAsync(this.Config.RemoteIPHost.EndPoint, cancellationToken).ConfigureDefaultAwait();
        this.Attach(socket);
        this.StartReceiving();
    }

    internal void Attach(Socket socket)
    {
        socket.NoDelay = true;
        this.m_socket = socket;
        this.Online = true;
    }

    internal void StartReceiving() => _ = this.ReceiveLoopAsync();

    private async Task ReceiveLoopAsync()
    {
        var buffer = new byte[64 * 1024];
        var message = "The remote closed the connection.";
        try
        {
            int count;
            while ((count = await this.m_socket.ReceiveAsync(buffer, SocketFlags.None).ConfigureDefaultAwait()) > 0)
            {
                await this.OnTcpReceived(new ReceivedDataEventArgs(buffer.AsMemory(0, count))).ConfigureDefaultAwait();
            }
        }
        catch (Exception ex)
        {
            message = ex.Message;
        }
        await this.CloseAsync(message).ConfigureDefaultAwait();
    }

    public async Task CloseAsync(string msg)
    {
        if (this.m_socket == null || Interlocked.Exchange(ref this.m_closed, 1) == 1)
        {
            return;
        }
        this.Online = false;
        try
        {
            this.m_socket.Shutdown(SocketShutdown.Both);
        }
        catch
        {
        }
        this.m_socket.Dispose();
        this.OnClosed();
        try
        {
            await this.OnTcpClosed(new ClosedEventArgs(msg)).ConfigureDefaultAwait();
        }
        catch
        {
        }
    }

    internal virtual void OnClosed()
    {
    }

    protected virtual Task OnTcpReceived(ReceivedDataEventArgs e) => Task.CompletedTask;

    protected virtual Task OnTcpClosed(ClosedEventArgs e) => Task.CompletedTask;

    protected async Task ProtectedSendAsync(ReadOnlyMemory<byte> memory, CancellationToken cancellationToken)
    {
        if (!this.Online)
        {
            throw new ClientNotConnectedException();
        }
        await this.m_sendLock.WaitAsync(cancellationToken).ConfigureDefaultAwait();
        try
        {
            while (!memory.IsEmpty)
            {
                var sent = await this.m_socket.SendAsync(memory, SocketFlags.None, cancellationToken).ConfigureDefaultAwait();
                memory = memory.Slice(sent);
            }
        }
        finally
        {
            this.m_sendLock.Release();
        }
    }

    protected override void Dispose(bool disposing) => _ = this.CloseAsync("Disposed.");
}

/// <summary>
/// The service's side of one accepted connection.
/// </summary>
public class TcpSessionClient : TcpClientBase
{
    public string Id { get; private set; }

    public TcpServiceBase Service { get; private set; }

    public Task SendAsync(ReadOnlyMemory<byte> memory, CancellationToken cancellationToken = default) => this.ProtectedSendAsync(memory, cancellationToken);

    internal void Setup(TcpServiceBase service, string id)
    {
        this.Service = service;
        this.Id = id;
        this.PluginManager = service.PluginManager;
    }

    /// <summary>
    /// Runs before the first byte is received.
    /// </summary>
    protected internal virtual Task OnTcpConnected() => Task.CompletedTask;

    internal override void OnClosed() => this.Service.Remove(this.Id);
}

public abstract class TcpServiceBase : DisposableObject
{
    public IPluginManager PluginManager { get; protected set; }

    public IResolver Resolver => this.PluginManager?.Resolver;

    internal abstract void Remove(string id);
}

/// <summary>
/// Listens per its config, one session client a connection.
/// </summary>
public class TcpService<TClient> : TcpServiceBase where TClient : TcpSessionClient, new()
{
    private readonly ConcurrentDictionary<string, TClient> m_clients = new();
    private readonly List<Socket> m_listeners = new();
    private int m_id;

    public TouchSocketConfig Config { get; private set; }

    public IEnumerable<TClient> Clients => this.m_clients.Values;

    public Task SetupAsync(TouchSocketConfig config)
    {
        this.Config = config;
        this.PluginManager = config.BuildPluginManager();
        return Task.CompletedTask;
    }

    public Task StartAsync()
    {
        foreach (var host in this.Config.ListenIPHosts)
        {
            var listener = new Socket(SocketType.Stream, ProtocolType.Tcp);
            listener.Bind(host.EndPoint);
            listener.Listen(100);
            this.m_listeners.Add(listener);
            _ = this.AcceptLoopAsync(listener);
        }
        return Task.CompletedTask;
    }

    private async Task AcceptLoopAsync(Socket listener)
    {
        while (true)
        {
            Socket socket;
            try
            {
                socket = await listener.AcceptAsync().ConfigureDefaultAwait();
            }
            catch
            {
                return;
            }
            var client = new TClient();
            client.Setup(this, Interlocked.Increment(ref this.m_id).ToString());
            client.Attach(socket);
            this.m_clients[client.Id] = client;
            _ = EasyTask.SafeRun(async () =>
            {
                await client.OnTcpConnected().ConfigureDefaultAwait();
                client.StartReceiving();
            });
        }
    }

    public bool TryGetClient(string id, out TClient client) => this.m_clients.TryGetValue(id ?? string.Empty, out client);

    internal override void Remove(string id) => this.m_clients.TryRemove(id, out _);

    public async Task StopAsync()
    {
        foreach (var listener in this.m_listeners)
        {
            listener.Dispose();
        }
        this.m_listeners.Clear();
        foreach (var client in this.m_clients.Values)
        {
            await client.CloseAsync("The service stopped.").ConfigureDefaultAwait();
        }
    }

    protected override void Dispose(bool disposing) => _ = this.StopAsync();
}
