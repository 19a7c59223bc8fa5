// SKELETON: replaced by the remote stream work.
using System.Collections.Concurrent;
using TouchSocket.Dmtp.Rpc;
namespace TouchSocket.Dmtp.RemoteStream;
public interface IDmtpRemoteStreamActor : IActor
{
    Task<DmtpRemoteStream> LoadRemoteStreamAsync(string targetId, Metadata metadata, CancellationToken cancellationToken);
}
public abstract class DmtpRemoteStream : System.IO.Stream
{
    public abstract Metadata Metadata { get; }
    public int TryCount { get; set; } = 1;
    public abstract Task SetLengthAsync(long value);
}
public class DmtpRemoteStreamActor : DisposableObject, IDmtpRemoteStreamActor
{
    public DmtpRemoteStreamActor(IDmtpActor dmtpActor, ConcurrentDictionary<int, LoadingStreamEventArgs> streams) => this.DmtpActor = dmtpActor;
    public IDmtpActor DmtpActor { get; }
    public Func<IDmtpActor, LoadingStreamEventArgs, Task> OnLoadingStreamAsync { get; set; }
    public void SetProtocolFlags(ushort start) { }
    public Task<bool> InputReceivedData(DmtpMessage message) => Task.FromResult(false);
    public Task<DmtpRemoteStream> LoadRemoteStreamAsync(string targetId, Metadata metadata, CancellationToken cancellationToken) => throw new NotImplementedException();
}
internal class WaitLoadStreamPackage : WaitRouterPackage
{
    public Metadata Metadata { get; set; }
    public long Length { get; set; }
    public long Position { get; set; }
    public bool CanRead { get; set; }
    public bool CanWrite { get; set; }
    public bool CanSeek { get; set; }
    public bool CanTimeout { get; set; }
    public int ReadTimeout { get; set; }
    public int WriteTimeout { get; set; }
    public int Hash { get; set; }
}
internal class WaitStreamOrder : WaitRouterPackage
{
    public StreamOrderType OrderType { get; set; }
    public long Pos { get; set; }
    public int MaxLen { get; set; }
    public ArraySegment<byte> Data { get; set; }
    public long Length { get; set; }
    public int Hash { get; set; }
}
