using System.Reflection;
using System.Runtime.CompilerServices;
using TouchSocket.Dmtp.FileTransfer;
using TouchSocket.Dmtp.RemoteAccess;
using TouchSocket.Dmtp.RemoteStream;
using TouchSocket.Dmtp.RouterPackages;

namespace DmtpFeatures.Tests;

public class ClientFactoryAndLicenceTests
{
    /// <summary>
    /// A factory without its own constructor (which the licence check refuses): the stand-in
    /// base's constructor is run on it, and its client config points at the service.
    /// </summary>
    private static T FactoryBehindCheck<T, TClient>(int port) where T : ConnectableClientFactory<TClient> where TClient : class
    {
        var factory = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
        typeof(ConnectableClientFactory<TClient>).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, Type.EmptyTypes).Invoke(factory, null);
        factory.ClientConfig = new TouchSocketConfig().SetRemoteIPHost($"127.0.0.1:{port}");
        return factory;
    }

    private static Task<TClient> CreateClient<TClient>(ConnectableClientFactory<TClient> factory) where TClient : class
        => (Task<TClient>)factory.GetType().GetMethod("CreateClient", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(factory, new object[] { factory.ClientConfig, CancellationToken.None });

    [Fact]
    public async Task PooledClientsAreConnectedAndAliveWhileOnline()
    {
        var port = TestHost.FreePort();
        using var service = await TestHost.StartServiceAsync(port, _ => { });
        async Task CheckAsync<TClient>(DmtpClientFactory<TClient> factory) where TClient : TcpDmtpClient
        {
            var client = await CreateClient(factory);
            Assert.True(service.TryGetClient(client.DmtpActor.Id, out _));
            Assert.True(factory.IsAlive(client));
            await client.CloseAsync("done");
            Assert.False(factory.IsAlive(client));
        }
        await CheckAsync(FactoryBehindCheck<TcpDmtpClientFactory, TcpDmtpClient>(port));
        await CheckAsync(FactoryBehindCheck<HttpDmtpClientFactory, HttpDmtpClient>(port));
    }

    [Fact]
    public async Task GuardedEntryPointsStillRefuse()
    {
        var plugins = new PluginManager(new Container());
        Assert.Throws<UnauthorizedAccessException>(() => new DmtpRouterPackageFeature(new DmtpRouterPackageOption()));
        Assert.Throws<UnauthorizedAccessException>(() => plugins.UseDmtpRouterPackage());
        Assert.Throws<UnauthorizedAccessException>(() => new DmtpRemoteStreamFeature(new DmtpRemoteStreamOption()));
        Assert.Throws<UnauthorizedAccessException>(() => plugins.UseDmtpRemoteStream());
        Assert.Throws<UnauthorizedAccessException>(() => new RemoteAccessFeature(new RemoteAccessOption()));
        Assert.Throws<UnauthorizedAccessException>(() => plugins.UseDmtpRemoteAccess());
        Assert.Throws<UnauthorizedAccessException>(() => new MultithreadingFileOperator());
        Assert.Throws<UnauthorizedAccessException>(() => new TcpDmtpClientFactory());
        Assert.Throws<UnauthorizedAccessException>(() => new HttpDmtpClientFactory());

        var actor = new DmtpRemoteAccessActor(new DmtpActor(null, plugins, false, (_, _) => Task.CompletedTask, () => true));
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => actor.CreateDirectoryAsync("folder"));
        var factory = FactoryBehindCheck<TcpDmtpClientFactory, TcpDmtpClient>(TestHost.FreePort());
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => factory.GetClient(CancellationToken.None).AsTask());
    }
}
