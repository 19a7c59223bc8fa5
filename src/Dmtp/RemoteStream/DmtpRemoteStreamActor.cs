/*
 * Lets one side of a Dmtp connection open a stream held by the other side and drive it through
 * messages. LoadRemoteStreamAsync sends a load request and waits for the reply; on the receiving
 * side InputReceivedData unpacks it and runs OnLoadingStreamAsync on its own task, and a loaded
 * stream is kept in the shared dictionary under its args' hash code. Read, write, length, flush
 * and dispose orders name that hash and are carried out by StreamOrderAsync, which answers each
 * one. SetProtocolFlags must run before any message arrives, since until then all four flags are
 * zero and equal.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using TouchSocket.Core;
using TouchSocket.Dmtp.Rpc;
using TouchSocket.Resources;

namespace TouchSocket.Dmtp.RemoteStream;

/// <summary>
/// 远程流执行器
/// </summary>
public class DmtpRemoteStreamActor : DisposableObject, IDmtpRemoteStreamActor
{
    /// <summary>
    /// Loaded streams by the hash sent back in the load reply; shared by the feature's actors.
    /// </summary>
    private readonly ConcurrentDictionary<int, LoadingStreamEventArgs> m_remoteStreams;
    private ushort m_loadRemoteStream_Request;
    private ushort m_loadRemoteStream_Response;
    private ushort m_remoteStreamOrder_Request;
    private ushort m_remoteStreamOrder_Response;

    /// <summary>
    /// 远程流执行器
    /// </summary>
    public DmtpRemoteStreamActor(IDmtpActor dmtpActor, ConcurrentDictionary<int, LoadingStreamEventArgs> remoteStreams)
    {
        this.DmtpActor = dmtpActor;
        this.m_remoteStreams = remoteStreams;
    }

    /// <inheritdoc/>
    public IDmtpActor DmtpActor { get; }

    /// <summary>
    /// 远程请求加载流时
    /// </summary>
    public Func<IDmtpActor, LoadingStreamEventArgs, Task> OnLoadingStreamAsync { get; set; }

    /// <summary>
    /// 设置协议标识
    /// </summary>
    public void SetProtocolFlags(ushort start)
    {
        // Takes four consecutive values from start: e.g. start 100 gives load request 100, load
        // response 101, order request 102 and order response 103; start is a ushort, so 65534
        // gives 65534, 65535, 0 and 1.
        this.m_loadRemoteStream_Request = start++;
        this.m_loadRemoteStream_Response = start++;
        this.m_remoteStreamOrder_Request = start++;
        this.m_remoteStreamOrder_Response = start++;
    }

    /// <summary>
    /// 接收数据
    /// </summary>
    /// <returns>是否为本执行器的消息。</returns>
    public async Task<bool> InputReceivedData(DmtpMessage message)
    {
        var reader = new BytesReader(message.Memory);
        var flags = message.ProtocolFlags;
        try
        {
            if (flags == this.m_loadRemoteStream_Request || flags == this.m_remoteStreamOrder_Request)
            {
                WaitRouterPackage package = flags == this.m_loadRemoteStream_Request ? new WaitLoadStreamPackage() : new WaitStreamOrder();
                package.UnpackageRouter(ref reader);
                // Only the router part has been read here, so a forwarded request is never parsed
                // further; when a target is set but routing is not allowed, the request is handled
                // here as if it had no target.
                if (package.Route && this.DmtpActor.AllowRoute)
                {
                    await this.RouteAsync(message, package).ConfigureDefaultAwait();
                    return true;
                }
                package.UnpackageBody(ref reader);
                if (package is WaitLoadStreamPackage waitLoadStream)
                {
                    var e = new LoadingStreamEventArgs(waitLoadStream, this.DmtpActor, this.m_loadRemoteStream_Response);
                    // Off the receive loop: a plugin may wait there until the stream is disposed.
                    _ = EasyTask.SafeRun(this.LoadingStreamAsync, e);
                }
                else
                {
                    _ = EasyTask.SafeRun(this.StreamOrderAsync, (WaitStreamOrder)package);
                }
                return true;
            }
            else if (flags == this.m_loadRemoteStream_Response || flags == this.m_remoteStreamOrder_Response)
            {
                WaitRouterPackage package = flags == this.m_loadRemoteStream_Response ? new WaitLoadStreamPackage() : new WaitStreamOrder();
                package.UnpackageRouter(ref reader);
                // A response with a target is relayed to that client as its original bytes and
                // flag, without reading the body; when the client is not found the response is
                // dropped.
                if (this.DmtpActor.AllowRoute && package.Route)
                {
                    var actor = await this.DmtpActor.TryFindDmtpActor(package.TargetId).ConfigureDefaultAwait();
                    if (actor != null)
                    {
                        await actor.SendAsync(flags, message.Memory).ConfigureDefaultAwait();
                    }
                }
                else
                {
                    package.UnpackageBody(ref reader);
                    this.DmtpActor.WaitHandlePool.Set(package);
                }
                return true;
            }
        }
        catch (Exception ex)
        {
            // A failure while unpacking or forwarding is logged and the message still counts as
            // handled, so it is not offered to other actors.
            this.DmtpActor.Logger?.Error(this, $"在protocol={flags}中发生错误。信息:{ex.Message}");
            return true;
        }
        return false;
    }

    /// <inheritdoc/>
    public async Task<DmtpRemoteStream> LoadRemoteStreamAsync(string targetId, Metadata metadata, CancellationToken cancellationToken)
    {
        var waitLoadStream = new WaitLoadStreamPackage()
        {
            SourceId = this.DmtpActor.Id,
            TargetId = targetId,
            Metadata = metadata
        };
        // Registered before the send so that a reply coming back quickly still finds its waiter;
        // the using disposes it on every exit, including the throws below.
        using var waitData = this.DmtpActor.WaitHandlePool.GetWaitDataAsync(waitLoadStream, true);
        await this.DmtpActor.SendAsync(this.m_loadRemoteStream_Request, waitLoadStream, cancellationToken).ConfigureDefaultAwait();
        // Only SetRunning carries a reply; any status in it other than success becomes an
        // exception whose text is the status description with the reply's message.
        switch (await waitData.WaitAsync(cancellationToken).ConfigureDefaultAwait())
        {
            case WaitDataStatus.SetRunning:
                {
                    var result = (WaitLoadStreamPackage)waitData.CompletedData;
                    if (result.Status == TouchSocketProDmtpStatus.Success.ToValue())
                    {
                        // The stream keeps the reply, which holds the hash the peer stored the
                        // stream under, and the order request flag it sends every later operation
                        // with.
                        return new InternalRemoteStream(targetId, metadata, this.DmtpActor, result, this.m_remoteStreamOrder_Request);
                    }
                    throw new Exception(result.Status.ToStatus().GetDescription(result.Message));
                }
            case WaitDataStatus.Overtime:
                throw new TimeoutException(TouchSocketCoreResource.OperationOvertime);
            case WaitDataStatus.Canceled:
                throw new OperationCanceledException(cancellationToken);
            default:
                throw new Exception(TouchSocketProDmtpStatus.UnknownError.GetDescription());
        }
    }

    /// <summary>
    /// Forwards a request to its target when the routing plugins permit, else answers the sender
    /// with the failure.
    /// </summary>
    private async Task RouteAsync(DmtpMessage message, WaitRouterPackage package)
    {
        if (await this.DmtpActor.TryRouteAsync(new PackageRouterEventArgs(DmtpRemoteStreamUtility.LoadRemoteStream, package)).ConfigureDefaultAwait())
        {
            var actor = await this.DmtpActor.TryFindDmtpActor(package.TargetId).ConfigureDefaultAwait();
            if (actor != null)
            {
                await actor.SendAsync(message.ProtocolFlags, message.Memory).ConfigureDefaultAwait();
                return;
            }
            package.Status = TouchSocketProDmtpStatus.ClientNotFind.ToValue();
            package.Message = package.TargetId;
        }
        else
        {
            package.Status = TouchSocketProDmtpStatus.RoutingNotAllowed.ToValue();
        }
        package.SwitchId();
        // After SwitchId the original sender is the target; the reply flag matches the request
        // kind, so a refused order reaches its sender as an order response.
        var response = message.ProtocolFlags == this.m_loadRemoteStream_Request ? this.m_loadRemoteStream_Response : this.m_remoteStreamOrder_Response;
        await this.DmtpActor.SendAsync(response, package).ConfigureDefaultAwait();
    }

    private async Task LoadingStreamAsync(LoadingStreamEventArgs e)
    {
        // Kept before the plugins run, so it is found as soon as the load reply leaves.
        var hash = e.GetHashCode();
        // Keyed by this args object's hash code; if an entry with the same hash is already
        // present, TryAdd keeps that one and this one is not stored.
        this.m_remoteStreams.TryAdd(hash, e);
        try
        {
            // With no handler set, Invoke throws a NullReferenceException, which is logged at
            // debug level like any handler failure, and TryLoadAsync below still runs.
            await this.OnLoadingStreamAsync.Invoke(this.DmtpActor, e).ConfigureDefaultAwait();
        }
        catch (Exception ex)
        {
            this.DmtpActor.Logger?.Debug(this, ex);
        }
        try
        {
            // Replies when no plugin loaded a stream.
            await e.TryLoadAsync().ConfigureDefaultAwait();
        }
        finally
        {
            // Without a stream the entry is dropped, so later orders for this hash get
            // ResourceHandleNotFind; with one it stays until a dispose order removes it.
            if (e.Stream == null)
            {
                this.m_remoteStreams.TryRemove(hash, out _);
            }
        }
    }

    private async Task StreamOrderAsync(WaitStreamOrder order)
    {
        try
        {
            if (this.m_remoteStreams.TryGetValue(order.Hash, out var e))
            {
                var stream = e.Stream;
                var data = order.Data;
                // Cleared before the switch so that only a read sends bytes back in the reply; a
                // write still uses the payload kept in data.
                order.Data = default;
                switch (order.OrderType)
                {
                    case StreamOrderType.ReadType:
                        {
                            // Reads at most MaxLen bytes at Pos: e.g. MaxLen 4096 at Pos 10000 of
                            // an 11000-byte file stream gives 1000 bytes and a reply with Pos
                            // 11000 and Length 11000.
                            var buffer = new byte[order.MaxLen];
                            // Setting Position throws on a stream that cannot seek, and a negative
                            // MaxLen throws above; the catch turns either into an Exception status
                            // carrying the message.
                            stream.Position = order.Pos;
                            var count = await stream.ReadAsync(buffer, 0, buffer.Length).ConfigureDefaultAwait();
                            order.Data = new ArraySegment<byte>(buffer, 0, count);
                            order.Pos = stream.Position;
                            order.Length = stream.Length;
                            break;
                        }
                    case StreamOrderType.WriteType:
                        {
                            stream.Position = order.Pos;
                            await stream.WriteAsync(data.Array, data.Offset, data.Count).ConfigureDefaultAwait();
                            order.Pos = stream.Position;
                            order.Length = stream.Length;
                            break;
                        }
                    case StreamOrderType.SetLengthType:
                        stream.SetLength(order.Length);
                        break;
                    case StreamOrderType.FlushType:
                        await stream.FlushAsync().ConfigureDefaultAwait();
                        break;
                    case StreamOrderType.DisposeType:
                        {
                            this.m_remoteStreams.TryRemove(order.Hash, out _);
                            stream.Dispose();
                            // Ends the plugin's WaitingLoadStreamAsync.
                            e.Set(Result.FromSuccess());
                            break;
                        }
                }
                order.Status = TouchSocketProDmtpStatus.Success.ToValue();
            }
            else
            {
                order.Status = TouchSocketProDmtpStatus.ResourceHandleNotFind.ToValue();
                order.Message = order.Hash.ToString();
            }
        }
        catch (Exception ex)
        {
            order.Status = TouchSocketProDmtpStatus.Exception.ToValue();
            order.Message = ex.Message;
        }
        // Every order gets a reply, failures included; swapping the ids sends it back to the
        // sender, and the Sign is left as the request had it.
        order.SwitchId();
        await this.DmtpActor.SendAsync(this.m_remoteStreamOrder_Response, order).ConfigureDefaultAwait();
    }
}
