using TouchSocket.Dmtp.RouterPackages;

namespace DmtpFeatures.Tests;

public class RouterPackageTests
{
    private class TextPackage : DmtpRouterPackage
    {
        public string Text { get; set; }

        public override int PackageSize => 1024;

        public override void PackageBody<TWriter>(ref TWriter writer)
        {
            base.PackageBody(ref writer);
            writer.WriteString(this.Text);
        }

        public override void UnpackageBody<TReader>(ref TReader reader)
        {
            base.UnpackageBody(ref reader);
            this.Text = reader.ReadString();
        }
    }

    /// <summary>
    /// Answers with the request's text, metadata and source, or fails where asked to.
    /// </summary>
    private class ServicePlugin : PluginBase, IDmtpRouterPackagePlugin
    {
        public async Task OnReceivedRouterPackage(IDmtpActorObject client, RouterPackageEventArgs e)
        {
            var request = e.ReadRouterPackage<TextPackage>();
            if (request.Text == "fail")
            {
                await e.ResponseFailAsync("refused here");
                return;
            }
            await e.ResponseAsync(new TextPackage { Text = $"service:{request.Text}:{e.Metadata?["key"]}:{e.SourceId}" });
        }
    }

    private static void UseRouterPackage(IPluginManager plugins)
        => plugins.Add(TestHost.Behind<DmtpRouterPackageFeature>(("m_option", new DmtpRouterPackageOption())));

    /// <summary>
    /// Each client answers with its own Id and the request's text; routing is permitted where
    /// <paramref name="permit"/> is set. <paramref name="observe"/> adds the clients' first plugins.
    /// </summary>
    private static async Task<(TcpDmtpService, TcpDmtpClient, TcpDmtpClient)> StartAsync(bool permit, Action<IPluginManager> observe = null)
    {
        var port = TestHost.FreePort();
        var service = await TestHost.StartServiceAsync(port, plugins =>
        {
            UseRouterPackage(plugins);
            plugins.Add<IDmtpActorObject, PackageRouterEventArgs>(typeof(IDmtpRoutingPlugin), (client, e) =>
            {
                e.IsPermitOperation = permit;
                return e.InvokeNext();
            });
            plugins.Add(new ServicePlugin());
        });
        Action<IPluginManager> clientPlugins = plugins =>
        {
            observe?.Invoke(plugins);
            UseRouterPackage(plugins);
            plugins.AddDmtpRouterPackagePlugin(async (client, e) =>
                await e.ResponseAsync(new TextPackage { Text = $"{client.DmtpActor.Id}:{e.ReadRouterPackage<TextPackage>().Text}" }));
        };
        return (service, await TestHost.ConnectAsync(port, clientPlugins), await TestHost.ConnectAsync(port, clientPlugins));
    }

    [Fact]
    public async Task RequestIsAnsweredByTheServicePlugin()
    {
        var (service, client, _) = await StartAsync(false);
        using (service)
        {
            var request = new TextPackage { Text = "hello", Metadata = new Metadata { ["key"] = "value" } };
            var response = await client.GetDmtpRouterPackageActor().RequestAsync<TextPackage>(request, CancellationToken.None);
            Assert.Equal($"service:hello:value:{client.DmtpActor.Id}", response.Text);
        }
    }

    [Fact]
    public async Task RequestIsRoutedToAnotherClientById()
    {
        var (service, client, other) = await StartAsync(true);
        using (service)
        {
            var request = new TextPackage { Text = "hi", TargetId = other.DmtpActor.Id };
            var response = await client.GetDmtpRouterPackageActor().RequestAsync<TextPackage>(request, CancellationToken.None);
            Assert.Equal($"{other.DmtpActor.Id}:hi", response.Text);
        }
    }

    [Fact]
    public async Task MissingTargetAndRefusedRoutingThrow()
    {
        var (service, client, other) = await StartAsync(false);
        using (service)
        {
            var actor = client.GetDmtpRouterPackageActor();
            var refused = await Assert.ThrowsAsync<Exception>(() => actor.RequestAsync<TextPackage>(new TextPackage { TargetId = other.DmtpActor.Id }, CancellationToken.None));
            Assert.Equal(TouchSocket.Resources.TouchSocketProDmtpStatus.RoutingNotAllowed.GetDescription(string.Empty), refused.Message);
        }
        string replyTarget = null;
        var (permitting, client2, _) = await StartAsync(true, plugins => plugins.Add<IDmtpActorObject, DmtpMessageEventArgs>(typeof(IDmtpReceivedPlugin), (c, e) =>
        {
            var reply = new DmtpRouterPackageBase();
            var reader = new BytesReader(e.DmtpMessage.Memory);
            reply.UnpackageRouter(ref reader);
            replyTarget = reply.TargetId;
            return e.InvokeNext();
        }));
        using (permitting)
        {
            var missing = await Assert.ThrowsAsync<ClientNotFindException>(() => client2.GetDmtpRouterPackageActor().RequestAsync<TextPackage>(new TextPackage { TargetId = "nobody" }, CancellationToken.None));
            Assert.Contains("nobody", missing.Message);
            // The error reply is addressed back to the sender, so a routing peer would pass it on.
            Assert.Equal(client2.DmtpActor.Id, replyTarget);
        }
    }

    [Fact]
    public async Task FailedResponseIsAFailedResult()
    {
        var (service, client, _) = await StartAsync(false);
        using (service)
        {
            var result = await client.GetDmtpRouterPackageActor().RequestAsync(new TextPackage { Text = "fail" }, CancellationToken.None);
            Assert.Equal(ResultCode.Fail, result.ResultCode);
            Assert.Equal("refused here", result.Message);
        }
    }
}
