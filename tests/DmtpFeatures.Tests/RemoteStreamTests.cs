using System.Collections.Concurrent;
using TouchSocket.Dmtp.RemoteStream;
using TouchSocket.Resources;

namespace DmtpFeatures.Tests;

public class RemoteStreamTests
{
    private static void UseRemoteStream(IPluginManager plugins)
        => plugins.Add(TestHost.Behind<DmtpRemoteStreamFeature>(
            ("m_option", new DmtpRemoteStreamOption()),
            ("m_remoteStreams", new ConcurrentDictionary<int, LoadingStreamEventArgs>())));

    /// <summary>
    /// A service whose remote stream plugin is <paramref name="onLoading"/>, and a client of it.
    /// </summary>
    private static async Task<(TcpDmtpService, TcpDmtpClient)> StartAsync(Func<IDmtpActorObject, LoadingStreamEventArgs, Task> onLoading)
    {
        var port = TestHost.FreePort();
        var service = await TestHost.StartServiceAsync(port, plugins =>
        {
            UseRemoteStream(plugins);
            plugins.AddDmtpRemoteStreamPlugin(onLoading);
        });
        return (service, await TestHost.ConnectAsync(port, UseRemoteStream));
    }

    [Fact]
    public async Task LoadedStreamIsWrittenReadAndDisposedRemotely()
    {
        var served = new MemoryStream();
        var waited = new TaskCompletionSource<Result>(TaskCreationOptions.RunContinuationsAsynchronously);
        var (service, client) = await StartAsync(async (c, e) =>
        {
            e.IsPermitOperation = e.Metadata?["name"] == "file";
            waited.TrySetResult(await e.WaitingLoadStreamAsync(served, CancellationToken.None));
        });
        using (service)
        {
            var stream = await client.GetDmtpRemoteStreamActor().LoadRemoteStreamAsync(null, new Metadata { ["name"] = "file" }, CancellationToken.None);
            Assert.Equal("file", stream.Metadata["name"]);
            var bytes = new byte[] { 1, 2, 3, 4, 5 };
            await stream.WriteAsync(bytes, 0, bytes.Length);
            Assert.Equal(5, stream.Length);
            stream.Position = 0;
            var read = new byte[10];
            Assert.Equal(5, await stream.ReadAsync(read, 0, read.Length));
            Assert.Equal(bytes, read[..5]);
            await stream.SetLengthAsync(4);
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => stream.ReadAsync(read, 0, read.Length, new CancellationToken(true)));
            await stream.DisposeAsync();

            var result = await waited.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.True(result.IsSuccess);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, served.ToArray());
        }
    }

    [Fact]
    public async Task RefusedOrEmptyLoadThrows()
    {
        var (refusing, client) = await StartAsync((c, e) =>
        {
            e.Message = "not for you";
            return e.InvokeNext();
        });
        using (refusing)
        {
            var refused = await Assert.ThrowsAsync<Exception>(() => client.GetDmtpRemoteStreamActor().LoadRemoteStreamAsync(null, null, CancellationToken.None));
            Assert.Contains("not for you", refused.Message);
        }
        var (empty, client2) = await StartAsync((c, e) =>
        {
            e.IsPermitOperation = true;
            return e.InvokeNext();
        });
        using (empty)
        {
            var missing = await Assert.ThrowsAsync<Exception>(() => client2.GetDmtpRemoteStreamActor().LoadRemoteStreamAsync(null, null, CancellationToken.None));
            Assert.Equal(TouchSocketProDmtpStatus.StreamBucketNull.GetDescription(), missing.Message);
        }
    }

    [Fact]
    public async Task RoutedLoadReachesAnotherClientAndOrdersAfterDisposeFindNoStream()
    {
        var port = TestHost.FreePort();
        using var service = await TestHost.StartServiceAsync(port, plugins =>
        {
            UseRemoteStream(plugins);
            plugins.Add<IDmtpActorObject, PackageRouterEventArgs>(typeof(IDmtpRoutingPlugin), (c, e) =>
            {
                e.IsPermitOperation = e.RouterType == DmtpRemoteStreamUtility.LoadRemoteStream;
                return e.InvokeNext();
            });
        });
        var owner = await TestHost.ConnectAsync(port, plugins =>
        {
            UseRemoteStream(plugins);
            plugins.AddDmtpRemoteStreamPlugin(async (c, e) =>
            {
                e.IsPermitOperation = true;
                await e.WaitingLoadStreamAsync(new MemoryStream(new byte[] { 7, 8, 9 }), CancellationToken.None);
            });
        });
        var client = await TestHost.ConnectAsync(port, UseRemoteStream);

        var stream = await client.GetDmtpRemoteStreamActor().LoadRemoteStreamAsync(owner.DmtpActor.Id, null, CancellationToken.None);
        var read = new byte[4];
        Assert.Equal(3, stream.Read(read, 1, 3));
        Assert.Equal(new byte[] { 0, 7, 8, 9 }, read);
        await stream.DisposeAsync();

        var gone = Assert.Throws<Exception>(() => stream.Read(read, 0, 3));
        var template = TouchSocketProDmtpStatus.ResourceHandleNotFind.GetDescription().Split("{0}");
        Assert.StartsWith(template[0], gone.Message);
        Assert.EndsWith(template[1], gone.Message);
    }
}
