/*
 * Load request received from a peer, passed to remote-stream plugins so a handler can supply a
 * stream. Calling WaitingLoadStreamAsync fills the pending WaitLoadStreamPackage from the stream's
 * properties, sends it back as the response, and then waits until Set supplies a final result. A
 * handler that never calls it is covered by TryLoadAsync, which answers with a null stream.
 * Refusal through the permit flags, a null stream or an exception while reading stream properties
 * each send an error status and complete the result at once.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TouchSocket.Core;
using TouchSocket.Dmtp.Rpc;
using TouchSocket.Resources;

namespace TouchSocket.Dmtp.RemoteStream;

/// <summary>
/// 加载流数据
/// </summary>
[EnterpriseEdition]
public class LoadingStreamEventArgs : MsgPermitEventArgs
{
    /// <summary>
    /// RunContinuationsAsynchronously keeps whoever calls Set from running the awaiting handler's
    /// code inline on its own thread.
    /// </summary>
    private readonly TaskCompletionSource<Result> m_taskCompletionSource = new TaskCompletionSource<Result>(TaskCreationOptions.RunContinuationsAsynchronously);
    private readonly IDmtpActor m_dmtpActor;
    private readonly ushort m_loadRemoteStreamResponse;
    private readonly WaitLoadStreamPackage m_waitLoadStream;
    /// <summary>
    /// Set at the start of LoadStream, so TryLoadAsync sends no second response after a handler has
    /// loaded.
    /// </summary>
    private bool m_isLoaded;

    /// <summary>
    /// 加载流数据
    /// </summary>
    /// <param name="waitLoadStream"></param>
    /// <param name="dmtpActor"></param>
    /// <param name="loadRemoteStreamResponse"></param>
    internal LoadingStreamEventArgs(WaitLoadStreamPackage waitLoadStream, IDmtpActor dmtpActor, ushort loadRemoteStreamResponse)
    {
        this.Metadata = waitLoadStream.Metadata;
        this.m_waitLoadStream = waitLoadStream;
        this.m_dmtpActor = dmtpActor;
        this.m_loadRemoteStreamResponse = loadRemoteStreamResponse;
    }

    /// <summary>
    /// 元数据
    /// </summary>
    public Core.Metadata Metadata { get; private set; }

    /// <summary>
    /// 要加载的流
    /// </summary>
    public System.IO.Stream Stream { get; private set; }

    /// <summary>
    /// 调用此方法后需要等待结果。
    /// </summary>
    /// <returns></returns>
    public async Task<Result> WaitingLoadStreamAsync(System.IO.Stream stream, CancellationToken cancellationToken)
    {
        await this.LoadStream(stream).ConfigureDefaultAwait();

        try
        {
            // On the error paths, Set already ran inside LoadStream, so this returns at once;
            // cancellation or any other exception comes back as a failed Result rather than being
            // thrown.
            return await this.m_taskCompletionSource.Task.WithCancellation(cancellationToken).ConfigureDefaultAwait();
        }
        catch (Exception ex)
        {
            return new Result(ex);
        }
    }

    internal void Set(Result result)
    {
        // TrySetResult keeps only the first result; later calls are ignored.
        this.m_taskCompletionSource.TrySetResult(result);
    }

    internal async Task TryLoadAsync()
    {
        // Skips the fallback when a handler has already called WaitingLoadStreamAsync.
        if (this.m_isLoaded)
        {
            return;
        }
        await this.LoadStream(null).ConfigureDefaultAwait();
    }

    private async Task LoadStream(System.IO.Stream stream)
    {
        this.m_isLoaded = true;
        try
        {
            if (this.IsPermitOperation)
            {
                // A permitted request with no stream, the TryLoadAsync case, answers with
                // StreamBucketNull and clears the metadata.
                if (stream == null)
                {
                    this.m_waitLoadStream.Status = TouchSocketProDmtpStatus.StreamBucketNull.ToValue();
                    this.m_waitLoadStream.Metadata = null;
                    this.Set(Result.FromError(TouchSocketProDmtpStatus.StreamBucketNull.GetDescription()));
                }
                else
                {
                    this.Stream = stream;

                    // Reading Length or Position throws on streams that do not support them; the
                    // catch below then turns this into an Exception status for the peer.
                    this.m_waitLoadStream.Length = stream.Length;
                    this.m_waitLoadStream.Position = stream.Position;
                    this.m_waitLoadStream.CanRead = stream.CanRead;
                    this.m_waitLoadStream.CanWrite = stream.CanWrite;
                    this.m_waitLoadStream.CanSeek = stream.CanSeek;
                    // Timeouts are read only when supported, because reading ReadTimeout or
                    // WriteTimeout on a stream without timeout support throws
                    // InvalidOperationException.
                    if (stream.CanTimeout)
                    {
                        this.m_waitLoadStream.CanTimeout = stream.CanTimeout;
                        this.m_waitLoadStream.ReadTimeout = stream.ReadTimeout;
                        this.m_waitLoadStream.WriteTimeout = stream.WriteTimeout;
                    }

                    // This hash code is what the remote proxy later stamps on every order for this
                    // stream.
                    this.m_waitLoadStream.Hash = this.GetHashCode();
                    this.m_waitLoadStream.Status = TouchSocketProDmtpStatus.Success.ToValue();
                }
            }
            else
            {
                this.m_waitLoadStream.Status = TouchSocketProDmtpStatus.RemoteRefuse.ToValue();
                this.m_waitLoadStream.Metadata = null;
                this.m_waitLoadStream.Message = this.Message;
                this.Set(Result.FromError(this.Message));
            }
        }
        catch (Exception ex)
        {
            this.m_waitLoadStream.Status = TouchSocketProDmtpStatus.Exception.ToValue();
            this.m_waitLoadStream.Metadata = null;
            this.m_waitLoadStream.Message = ex.Message;
            this.Set(Result.FromException(ex));
        }

        // SwitchId is called on the package just before it is sent as the response, on every path,
        // including the refusal and exception paths.
        this.m_waitLoadStream.SwitchId();
        await this.m_dmtpActor.SendAsync(this.m_loadRemoteStreamResponse, this.m_waitLoadStream).ConfigureDefaultAwait();
    }
}
