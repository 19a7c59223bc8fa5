// Relays a TCP port on a Dmtp service to an echo server beside the client:
// dotnet run --project examples/RelayExample -- hello
using System.Net;
using System.Net.Sockets;
using System.Text;
using TouchSocket.Core;
using TouchSocket.Dmtp;
using TouchSocket.Dmtp.Relay;

// Port 0 lets the OS choose a free loopback port; the echo server stands for the local server the
// client relays to.
var echo = new TcpListener(IPAddress.Loopback, 0);
echo.Start();
// Accepts a single connection and echoes each read back until the peer closes, when ReceiveAsync
// returns 0.
_ = Task.Run(async () =>
{
    using var socket = await echo.AcceptSocketAsync();
    var buffer = new byte[1024];
    int count;
    while ((count = await socket.ReceiveAsync(buffer)) > 0)
    {
        await socket.SendAsync(buffer.AsMemory(0, count));
    }
});

var servicePort = FreePort();
var service = new TcpDmtpService();
// AddDmtpRelayService puts an IRelayService in the container, which makes this end the relay
// service; PermitRelayPlugin sets IsPermitOperation, on which the service's acceptance of each
// request depends.
await service.SetupAsync(new TouchSocketConfig()
    .SetListenIPHosts($"127.0.0.1:{servicePort}")
    .ConfigureContainer(c => c.AddDmtpRelayService())
    .ConfigurePlugins(p =>
    {
        p.UseDmtpRelay();
        p.Add(new PermitRelayPlugin());
    }));
await service.StartAsync();

var client = new TcpDmtpClient();
// No relay service here, so this end acts as the relay client.
await client.SetupAsync(new TouchSocketConfig().SetRemoteIPHost($"127.0.0.1:{servicePort}").ConfigurePlugins(p => p.UseDmtpRelay()));
await client.ConnectAsync();

var relayPort = FreePort();
// The service opens relayPort, and connections to it are carried over the Dmtp link to the echo
// server's address.
var relay = await client.GetDmtpRelayActor().RegisterTcpRelayAsync($"127.0.0.1:{((IPEndPoint)echo.LocalEndpoint).Port}", $"127.0.0.1:{relayPort}");

using (var outside = new TcpClient())
{
    await outside.ConnectAsync(IPAddress.Loopback, relayPort);
    var text = Encoding.UTF8.GetBytes(args.Length > 0 ? args[0] : "hello");
    await outside.GetStream().WriteAsync(text);
    var answer = new byte[text.Length];
    // Waits for exactly as many bytes as were sent, since the echo may come back in pieces.
    await outside.GetStream().ReadExactlyAsync(answer);
    Console.WriteLine(Encoding.UTF8.GetString(answer));
}

// Once permitted, the service disposes this relay's port.
await client.GetDmtpRelayActor().UnregisterRelayAsync(relay.RelayId, "done");

static int FreePort()
{
    // Binds to port 0 so the OS picks a free port, reads its number and closes the socket before
    // returning.
    using var listener = new Socket(SocketType.Stream, ProtocolType.Tcp);
    listener.Bind(new IPEndPoint(IPAddress.Loopback, 0));
    return ((IPEndPoint)listener.LocalEndPoint).Port;
}

/// <summary>
/// Permits every relay registration and unregistration.
/// </summary>
internal class PermitRelayPlugin : PluginBase, IDmtpRelayRegisteringPlugin, IDmtpRelayUnregisteringPlugin
{
    public Task OnDmtpRelayRegistering(IDmtpActorObject client, DmtpRelayRegisteringEventArgs e) => Permit(e);

    public Task OnDmtpRelayUnregistering(IDmtpActorObject client, DmtpRelayUnregisteringEventArgs e) => Permit(e);

    /// <summary>
    /// Sets the flag before passing the event on, so plugins after this one see it and can still
    /// change it.
    /// </summary>
    private static Task Permit(MsgPermitEventArgs e)
    {
        e.IsPermitOperation = true;
        return e.InvokeNext();
    }
}
