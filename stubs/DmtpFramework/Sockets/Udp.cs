// Stand-in for the Dmtp framework, which cannot be had here: a UDP session over a real socket.
using System.Net;
using System.Net.Sockets;

namespace TouchSocket.Sockets;

public class UdpReceivedDataEventArgs : ReceivedDataEventArgs
{
    public UdpReceivedDataEventArgs(EndPoint endPoint, ReadOnlyMemory<byte> memory) : base(memory) => this.EndPoint = endPoint;

    public EndPoint EndPoint { get; }
}

/// <summary>
/// Binds per its config, receives with the sender's endpoint, sends to an endpoint or to the
/// configured remote.
/// </summary>
public abstract class UdpSessionBase : DisposableObject
{
    private Socket m_socket;

    public TouchSocketConfig Config { get; private set; }

    public Task SetupAsync(TouchSocketConfig config)
    {
        this.Config = config;
        return Task.CompletedTask;
    }

    public Task StartAsync()
    {
        this.m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        this.m_socket.Bind(this.Config.BindIPHost?.EndPoint ?? new IPEndPoint(IPAddress.Any, 0));
        _ = this.ReceiveLoopAsync();
        return Task.CompletedTask;
    }

    private async Task ReceiveLoopAsync()
    {
        var buffer = new byte[64 * 1024];
        while (true)
        {
            try
            {
                var result = await this.m_socket.ReceiveFromAsync(buffer, SocketFlags.None, new IPEndPoint(IPAddress.Any, 0)).ConfigureDefaultAwait();
                await this.OnUdpReceived(new UdpReceivedDataEventArgs(result.RemoteEndPoint, buffer.AsMemory(0, result.ReceivedBytes))).ConfigureDefaultAwait();
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (SocketException) when (this.DisposedValue)
            {
                return;
            }
            catch
            {
            }
        }
    }

    protected virtual Task OnUdpReceived(UdpReceivedDataEventArgs e) => Task.CompletedTask;

    protected Task ProtectedDefaultSendAsync(ReadOnlyMemory<byte> memory, CancellationToken cancellationToken)
        => this.ProtectedSendAsync(this.Config.RemoteIPHost.EndPoint, memory, cancellationToken);

    protected async Task ProtectedSendAsync(EndPoint endPoint, ReadOnlyMemory<byte> memory, CancellationToken cancellationToken)
        => await this.m_socket.SendToAsync(memory, SocketFlags.None, endPoint, cancellationToken).ConfigureDefaultAwait();

    protected override void Dispose(bool disposing) => this.m_socket?.Dispose();
}
