// Stand-in for the Dmtp framework, which cannot be had here: Dmtp clients and service over TCP.
namespace TouchSocket.Dmtp;

public interface IDmtpClient : IDmtpActorObject
{
    bool Online { get; }
}

public interface ITcpDmtpClient : IDmtpClient
{
    Task SetupAsync(TouchSocketConfig config);

    Task ConnectAsync(CancellationToken cancellationToken = default);

    Task CloseAsync(string msg);
}

public interface IHttpDmtpClient : ITcpDmtpClient
{
}

public class TcpDmtpClient : TcpClientBase, ITcpDmtpClient
{
    private DmtpActor m_dmtpActor;

    public IDmtpActor DmtpActor => this.m_dmtpActor;

    /// <summary>
    /// Raises the connecting plugins, connects, and waits until the service gives the Id.
    /// </summary>
    public async Task ConnectAsync(CancellationToken cancellationToken = default)
    {
        this.m_dmtpActor = new DmtpActor(this, this.PluginManager, false, this.ProtectedSendAsync, () => this.Online);
        await this.m_dmtpActor.RaiseAsync(typeof(IDmtpConnectingPlugin), new DmtpVerifyEventArgs()).ConfigureDefaultAwait();
        await this.TcpConnectAsync(cancellationToken).ConfigureDefaultAwait();
        // The connect message here is empty and the service accepts it unconditionally, unlike
        // TouchSocket, whose Dmtp handshake carries the verify token set in the Dmtp option and is
        // refused by the service when that token does not match.
        await this.m_dmtpActor.SendAsync(Dmtp.DmtpActor.ConnectFlag, ReadOnlyMemory<byte>.Empty, cancellationToken).ConfigureDefaultAwait();
        await this.m_dmtpActor.Connected.WaitAsync(TimeSpan.FromSeconds(10), cancellationToken).ConfigureDefaultAwait();
        await this.m_dmtpActor.RaiseAsync(typeof(IDmtpConnectedPlugin), new DmtpVerifyEventArgs()).ConfigureDefaultAwait();
    }

    protected override Task OnTcpReceived(ReceivedDataEventArgs e) => this.m_dmtpActor.InputAsync(e.Memory);
}

/// <summary>
/// A plain stand-in: the same client under the other transport's name.
/// </summary>
public class HttpDmtpClient : TcpDmtpClient, IHttpDmtpClient
{
}

public class TcpDmtpSessionClient : TcpSessionClient, IDmtpActorObject
{
    private DmtpActor m_dmtpActor;

    public IDmtpActor DmtpActor => this.m_dmtpActor;

    protected internal override Task OnTcpConnected()
    {
        var service = (TcpDmtpService)this.Service;
        this.m_dmtpActor = new DmtpActor(this, this.PluginManager, true, this.ProtectedSendAsync, () => this.Online)
        {
            Id = this.Id,
            FindDmtpActor = id => service.TryGetClient(id, out var client) ? client.DmtpActor : null
        };
        return Task.CompletedTask;
    }

    protected override Task OnTcpReceived(ReceivedDataEventArgs e) => this.m_dmtpActor.InputAsync(e.Memory);
}

public class TcpDmtpService : TcpService<TcpDmtpSessionClient>
{
}
