using TouchSocket.Dmtp.RemoteAccess;

namespace DmtpFeatures.Tests;

public class RemoteAccessTests : IDisposable
{
    private readonly string m_root = Directory.CreateTempSubdirectory("remote-access").FullName;

    public void Dispose() => Directory.Delete(this.m_root, true);

    private string PathOf(string name) => Path.Combine(this.m_root, name);

    /// <summary>
    /// Sends what <see cref="DmtpRemoteAccessActor.RemoteAccessAsync"/> sends after its licence
    /// check, which refuses every call.
    /// </summary>
    private sealed class BehindCheck : IDmtpRemoteAccessActor
    {
        public BehindCheck(IDmtpActor dmtpActor) => this.DmtpActor = dmtpActor;

        public IDmtpActor DmtpActor { get; }

        public async Task<RemoteAccessResult> RemoteAccessAsync(RemoteAccessMessage option, CancellationToken cancellationToken)
        {
            var waitRemoteAccess = new WaitRemoteAccess { Option = option };
            using var waitData = this.DmtpActor.WaitHandlePool.GetWaitDataAsync(waitRemoteAccess, true);
            await this.DmtpActor.SendAsync(new RemoteAccessOption().StartProtocol, waitRemoteAccess, cancellationToken);
            await waitData.WaitAsync(cancellationToken);
            var completed = (WaitRemoteAccess)waitData.CompletedData;
            return new RemoteAccessResult(completed.FileInfo, completed.DirectoryInfo, completed.GetResult());
        }
    }

    private static void UseRemoteAccess(IPluginManager plugins)
        => plugins.Add(TestHost.Behind<RemoteAccessFeature>(("m_option", new RemoteAccessOption())));

    private static async Task<(TcpDmtpService, BehindCheck)> StartAsync(Func<RemoteAccessingEventArgs, Task> accessing, Func<RemoteAccessedEventArgs, Task> accessed = null)
    {
        var port = TestHost.FreePort();
        var service = await TestHost.StartServiceAsync(port, plugins =>
        {
            UseRemoteAccess(plugins);
            plugins.AddDmtpRemoteAccessingPlugin(accessing);
            plugins.AddDmtpRemoteAccessedPlugin(accessed ?? (e => e.InvokeNext()));
        });
        var client = await TestHost.ConnectAsync(port, UseRemoteAccess);
        return (service, new BehindCheck(client.DmtpActor));
    }

    private static Task Permit(RemoteAccessingEventArgs e)
    {
        e.IsPermitOperation = true;
        return e.InvokeNext();
    }

    [Fact]
    public async Task FolderIsCreatedThenInspected()
    {
        var (service, actor) = await StartAsync(Permit);
        using (service)
        {
            var folder = this.PathOf("created");
            Assert.True((await actor.CreateDirectoryAsync(folder)).IsSuccess);
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "a.txt"), "abc");

            var info = await actor.GetDirectoryInfoAsync(folder);
            Assert.Equal(ResultCode.Success, info.ResultCode);
            Assert.Equal(new[] { Path.Combine(folder, "sub") }, info.DirectoryInfo.Directories);
            Assert.Equal(new[] { Path.Combine(folder, "a.txt") }, info.DirectoryInfo.Files);
            Assert.Equal(Directory.GetLastWriteTime(folder), info.DirectoryInfo.LastWriteTime);
            Assert.True(info.DirectoryInfo.Attributes.HasFlag(FileAttributes.Directory));
        }
    }

    [Fact]
    public async Task FilesAndFoldersAreCopiedMovedAndDeleted()
    {
        var (service, actor) = await StartAsync(Permit);
        using (service)
        {
            var file = this.PathOf("a.txt");
            File.WriteAllText(file, "12345");
            var fileInfo = await actor.GetFileInfoAsync(file);
            Assert.Equal(("a.txt", file, 5L), (fileInfo.FileInfo.Name, fileInfo.FileInfo.FullName, fileInfo.FileInfo.Length));

            Assert.True((await actor.FileCopyAsync(file, this.PathOf("b.txt"))).IsSuccess);
            var existed = await actor.FileCopyAsync(file, this.PathOf("b.txt"));
            Assert.Equal(TouchSocket.Resources.TouchSocketDmtpResource.FileExisted.Format(this.PathOf("b.txt")), existed.Message);
            Assert.True((await actor.FileMoveAsync(this.PathOf("b.txt"), this.PathOf("c.txt"))).IsSuccess);
            Assert.Equal(new[] { "a.txt", "c.txt" }, Directory.GetFiles(this.m_root).Select(Path.GetFileName).Order());
            var missing = await actor.FileMoveAsync(this.PathOf("none.txt"), this.PathOf("d.txt"));
            Assert.Equal(TouchSocket.Resources.TouchSocketDmtpResource.FileNotExists.Format(this.PathOf("none.txt")), missing.Message);
            Assert.True((await actor.DeleteFileAsync(this.PathOf("c.txt"))).IsSuccess);
            Assert.False(File.Exists(this.PathOf("c.txt")));

            Directory.CreateDirectory(this.PathOf("x/y"));
            Assert.True((await actor.DirectoryCopyAsync(this.PathOf("x"), this.PathOf("copy"))).IsSuccess);
            Assert.True(Directory.Exists(this.PathOf("copy/y")));
            var dirExisted = await actor.DirectoryMoveAsync(this.PathOf("x"), this.PathOf("copy"));
            Assert.Equal(TouchSocket.Resources.TouchSocketDmtpResource.DirectoryExisted.Format(this.PathOf("copy")), dirExisted.Message);
            Assert.True((await actor.DirectoryMoveAsync(this.PathOf("x"), this.PathOf("moved"))).IsSuccess);
            var dirMissing = await actor.DirectoryCopyAsync(this.PathOf("x"), this.PathOf("other"));
            Assert.Equal(TouchSocket.Resources.TouchSocketDmtpResource.DirectoryNotExists.Format(this.PathOf("x")), dirMissing.Message);
            Assert.True((await actor.DeleteDirectoryAsync(this.PathOf("moved"))).IsSuccess);
            Assert.False(Directory.Exists(this.PathOf("moved")));

            var createFile = await actor.RemoteAccessAsync(new RemoteAccessMessage { AccessMode = RemoteAccessMode.Create, AccessType = RemoteAccessType.File, Path = this.PathOf("new.txt") }, CancellationToken.None);
            Assert.False(createFile.Result.IsSuccess);
            Assert.False(File.Exists(this.PathOf("new.txt")));
        }
    }

    [Fact]
    public async Task PluginsRefuseRewriteAndSeeTheResult()
    {
        var seen = new List<Result>();
        var (service, actor) = await StartAsync(e =>
        {
            e.IsPermitOperation = !e.Path.EndsWith("secret");
            e.Message = "no secrets";
            e.Path = e.Path.Replace("wanted", "rewritten");
            return e.InvokeNext();
        }, e =>
        {
            seen.Add(e.Result);
            return e.InvokeNext();
        });
        using (service)
        {
            var refused = await actor.CreateDirectoryAsync(this.PathOf("secret"));
            Assert.Equal(TouchSocket.Resources.TouchSocketDmtpResource.RemoteRefuse.Format("no secrets"), refused.Message);
            Assert.False(Directory.Exists(this.PathOf("secret")));

            var rewritten = await actor.CreateDirectoryAsync(this.PathOf("wanted"));
            Assert.True(rewritten.IsSuccess);
            Assert.True(Directory.Exists(this.PathOf("rewritten")));
            Assert.False(Directory.Exists(this.PathOf("wanted")));
            Assert.Equal(new[] { refused, rewritten }, seen);
        }
    }

    [Fact]
    public void PackagesRoundTrip()
    {
        var byteBlock = new ByteBlock();
        var metadata = new Metadata { ["k"] = "v" };
        new WaitRemoteAccess
        {
            Sign = 7,
            Status = 6,
            Message = "m",
            Option = new RemoteAccessMessage { AccessType = RemoteAccessType.Directory, AccessMode = RemoteAccessMode.Move, Path = "p", TargetPath = null, Metadata = metadata },
            DirectoryInfo = new RemoteDirectoryInfo { Name = "n", Directories = null, Files = Array.Empty<string>() }
        }.Package(ref byteBlock);
        byteBlock.SeekToStart();
        var read = new WaitRemoteAccess();
        read.Unpackage(ref byteBlock);

        Assert.Equal((7, (byte)6, "m"), (read.Sign, read.Status, read.Message));
        Assert.Equal((RemoteAccessType.Directory, RemoteAccessMode.Move, "p", null), (read.Option.AccessType, read.Option.AccessMode, read.Option.Path, read.Option.TargetPath));
        Assert.Equal(metadata, read.Option.Metadata);
        Assert.Null(read.FileInfo);
        Assert.Equal("n", read.DirectoryInfo.Name);
        Assert.Null(read.DirectoryInfo.Directories);
        Assert.Empty(read.DirectoryInfo.Files);
    }
}
