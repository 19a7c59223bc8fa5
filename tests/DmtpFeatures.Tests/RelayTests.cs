using System.Net;
using System.Net.Sockets;
using System.Text;
using TouchSocket.Dmtp.Relay;

namespace DmtpFeatures.Tests;

public class RelayTests
{
    /// <summary>
    /// A service with the relay service whose plugins permit registering and unregistering where
    /// <paramref name="permit"/> is set, and one client.
    /// </summary>
    private static async Task<(TcpDmtpService, TcpDmtpClient)> StartAsync(bool permit)
    {
        var port = TestHost.FreePort();
        var service = await TestHost.StartServiceAsync(port, plugins =>
        {
            plugins.UseDmtpRelay();
            plugins.Add<IDmtpActorObject, DmtpRelayRegisteringEventArgs>(typeof(IDmtpRelayRegisteringPlugin), (client, e) =>
            {
                (e.IsPermitOperation, e.Message) = (permit, "refused here");
                return e.InvokeNext();
            });
            plugins.Add<IDmtpActorObject, DmtpRelayUnregisteringEventArgs>(typeof(IDmtpRelayUnregisteringPlugin), (client, e) =>
            {
                e.IsPermitOperation = permit;
                return e.InvokeNext();
            });
        }, container => container.AddDmtpRelayService());
        return (service, await TestHost.ConnectAsync(port, plugins => plugins.UseDmtpRelay()));
    }

    private static string Loopback(int port) => $"127.0.0.1:{port}";

    [Fact]
    public async Task TcpRelayCarriesBytesToTheLocalServerAndClosesItsConnection()
    {
        using var echo = new TcpListener(IPAddress.Loopback, 0);
        echo.Start();
        var insideClosed = new TaskCompletionSource();
        _ = Task.Run(async () =>
        {
            using var socket = await echo.AcceptSocketAsync();
            var buffer = new byte[1024];
            int count;
            while ((count = await socket.ReceiveAsync(buffer)) > 0)
            {
                await socket.SendAsync(buffer.AsMemory(0, count));
            }
            insideClosed.SetResult();
        });
        var (service, client) = await StartAsync(true);
        using (service)
        {
            var relayPort = TestHost.FreePort();
            var listener = await client.GetDmtpRelayActor().RegisterTcpRelayAsync(Loopback(((IPEndPoint)echo.LocalEndpoint).Port), Loopback(relayPort));
            using var outside = new TcpClient();
            await outside.ConnectAsync(IPAddress.Loopback, relayPort);
            await outside.GetStream().WriteAsync("hello"u8.ToArray());
            var answer = new byte[5];
            await outside.GetStream().ReadExactlyAsync(answer);
            Assert.Equal("hello", Encoding.UTF8.GetString(answer));
            Assert.Equal(1, listener.ConnectionCount);
            outside.Close();
            await insideClosed.Task.WaitAsync(TimeSpan.FromSeconds(5));
        }
    }

    [Fact]
    public async Task UdpRelayCarriesADatagramToTheLocalServerAndItsAnswerBack()
    {
        using var echo = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        _ = Task.Run(async () =>
        {
            var received = await echo.ReceiveAsync();
            await echo.SendAsync(received.Buffer, received.RemoteEndPoint);
        });
        var (service, client) = await StartAsync(true);
        using (service)
        {
            var relayPort = TestHost.FreePort();
            await client.GetDmtpRelayActor().RegisterUdpRelayAsync(Loopback(((IPEndPoint)echo.Client.LocalEndPoint).Port), Loopback(relayPort));
            using var outside = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            await outside.SendAsync("ping"u8.ToArray(), new IPEndPoint(IPAddress.Loopback, relayPort));
            var answer = await outside.ReceiveAsync().WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal("ping", Encoding.UTF8.GetString(answer.Buffer));
        }
    }

    [Fact]
    public async Task RefusedRegistrationUnreachableServerAndUnregisterCloseTheirLegs()
    {
        var (refusing, refused) = await StartAsync(false);
        using (refusing)
        {
            var error = await Assert.ThrowsAsync<Exception>(() => refused.GetDmtpRelayActor().RegisterTcpRelayAsync(Loopback(TestHost.FreePort()), Loopback(TestHost.FreePort())));
            Assert.Equal($"{RelayStatus.RemoteRefused.GetDescription()}: refused here", error.Message);
        }
        var (service, client) = await StartAsync(true);
        using (service)
        {
            var relayPort = TestHost.FreePort();
            var actor = client.GetDmtpRelayActor();
            var listener = await actor.RegisterTcpRelayAsync(Loopback(TestHost.FreePort()), Loopback(relayPort));
            using (var unreachable = new TcpClient())
            {
                // Nothing listens beside the client, so the service closes the outside connection.
                await unreachable.ConnectAsync(IPAddress.Loopback, relayPort);
                Assert.Equal(0, await unreachable.GetStream().ReadAsync(new byte[1]).AsTask().WaitAsync(TimeSpan.FromSeconds(5)));
            }
            var relayService = (IRelayService)service.Resolver.Resolve(typeof(IRelayService));
            Assert.Equal(listener.RelayId, Assert.Single(relayService.GetAllRelayListeners()).RelayId);
            Assert.True((await actor.UnregisterRelayAsync(listener.RelayId, "done")).IsSuccess);
            Assert.Empty(relayService.GetAllRelayListeners());
            using var outside = new TcpClient();
            await Assert.ThrowsAnyAsync<SocketException>(() => outside.ConnectAsync(IPAddress.Loopback, relayPort));
        }
    }
}
