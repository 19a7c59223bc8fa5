/*
 * Proxy stream that sends each read, write, flush, set-length and dispose as a WaitStreamOrder to
 * a stream opened on another DMTP endpoint, then blocks or awaits the reply. Capabilities,
 * timeouts, the starting position and the length come from the WaitLoadStreamPackage returned when
 * the stream was loaded. After that, position and length are cached locally and refreshed from
 * each successful read or write reply. Seeking moves only the local position, which travels as Pos
 * in the next read or write order. Each sync method blocks on the same SendOrderAsync path as its
 * async twin, and any non-success status becomes an exception carrying the status description.
 */
using System;
using System.Buffers;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using TouchSocket.Core;
using TouchSocket.Dmtp.Rpc;
using TouchSocket.Resources;
using TouchSocket.Sockets;

namespace TouchSocket.Dmtp.RemoteStream;

internal class InternalRemoteStream : DmtpRemoteStream
{
    private readonly bool m_canRead;
    private readonly bool m_canSeek;
    private readonly bool m_canTimeout;
    private readonly bool m_canWrite;
    /// <summary>
    /// Identifier set by the loading side, which is the hash code of its LoadingStreamEventArgs;
    /// SendOrderAsync stamps it on every order.
    /// </summary>
    private readonly int m_hash;
    private readonly IDmtpActor m_dmtpActor;
    private readonly TouchSocket.Core.Metadata m_metadata;
    /// <summary>
    /// Protocol number under which every order is sent; it is supplied by whoever creates the
    /// stream.
    /// </summary>
    private readonly ushort m_sendRemoteStreamOrder_Request;
    private readonly string m_targetId;
    /// <summary>
    /// Length and position change only through successful replies, SetLength and Seek, never by
    /// counting bytes locally.
    /// </summary>
    private long m_length;
    private long m_position;

    public InternalRemoteStream(string targetId, TouchSocket.Core.Metadata metadata, IDmtpActor actor, WaitLoadStreamPackage waitLoad, ushort sendRemoteStreamOrder_Request)
    {
        this.m_targetId = targetId;
        this.m_metadata = metadata;
        this.m_dmtpActor = actor;
        // The capability flags are fixed for the life of this object, even if the remote stream
        // changes later.
        this.m_canRead = waitLoad.CanRead;
        this.m_canSeek = waitLoad.CanSeek;
        this.m_canWrite = waitLoad.CanWrite;
        this.m_canTimeout = waitLoad.CanTimeout;
        this.WriteTimeout = waitLoad.WriteTimeout;
        this.ReadTimeout = waitLoad.ReadTimeout;
        this.m_position = waitLoad.Position;
        this.m_length = waitLoad.Length;
        this.m_hash = waitLoad.Hash;
        this.m_sendRemoteStreamOrder_Request = sendRemoteStreamOrder_Request;
    }

    public override bool CanRead => this.m_canRead;

    public override bool CanSeek => this.m_canSeek;

    public override bool CanTimeout => this.m_canTimeout;

    public override bool CanWrite => this.m_canWrite;

    public override long Length => this.m_length;

    public override TouchSocket.Core.Metadata Metadata => this.m_metadata;

    /// <summary>
    /// Setting Position goes through Seek, so it throws NotSupportedException when CanSeek is false
    /// and never contacts the remote.
    /// </summary>
    public override long Position { get => this.m_position; set => this.Seek(value, SeekOrigin.Begin); }

    public override int ReadTimeout { get; set; }

    public override int WriteTimeout { get; set; }

    public override void Flush()
    {
        var waitStreamOrder = new WaitStreamOrder()
        {
            OrderType = StreamOrderType.FlushType
        };
        // GetFalseAwaitResult blocks the calling thread until the whole round trip, retries
        // included, has finished.
        var result = this.SendOrderAsync(waitStreamOrder, CancellationToken.None).GetFalseAwaitResult();
        if (result.Status == TouchSocketProDmtpStatus.Success.ToValue())
        {
            return;
        }
        throw new Exception(result.Status.ToStatus().GetDescription(result.Message));
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        // The cached position is sent as Pos so the remote reads from where this proxy believes it
        // is, and MaxLen tells it the most bytes to return.
        var waitStreamOrder = new WaitStreamOrder()
        {
            Pos = this.Position,
            OrderType = StreamOrderType.ReadType,
            MaxLen = count
        };
        var result = this.SendOrderAsync(waitStreamOrder, CancellationToken.None).GetFalseAwaitResult();
        if (result.Status == TouchSocketProDmtpStatus.Success.ToValue())
        {
            // Position and length come from the reply instead of being advanced by the byte count,
            // so they match the remote stream after the read.
            this.m_position = result.Pos;
            this.m_length = result.Length;

            // A reply without data returns 0, which Stream callers treat as end of stream.
            if (result.Data == null)
            {
                return 0;
            }
            // The reply's byte count is copied into buffer at offset, so the buffer must have room
            // for it; the request asked for at most count bytes.
            Array.Copy(result.Data.Array, 0, buffer, offset, result.Data.Count);
            return result.Data.Count;
        }
        throw new Exception(result.Status.ToStatus().GetDescription(result.Message));
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        // The check comes before the origin is examined, so even SeekOrigin.Begin throws on a
        // non-seekable stream.
        if (!this.CanSeek)
        {
            throw new NotSupportedException("当前流不支持移动游标。");
        }

        switch (origin)
        {
            case SeekOrigin.Begin:
                {
                    this.m_position = offset;
                    break;
                }
            case SeekOrigin.Current:
                {
                    this.m_position += offset;
                    break;
                }
            case SeekOrigin.End:
                {
                    // With Length 100, Seek(-10, End) gives 90, a following Seek(5, Current) gives
                    // 95, and the next Read sends Pos 95. Nothing is sent to the remote here, and
                    // values outside 0..Length are stored as given.
                    this.m_position = this.m_length + offset;
                    break;
                }
            // An unrecognised origin leaves the position unchanged, and the current position is
            // returned.
            default:
                break;
        }
        return this.m_position;
    }

    public override void SetLength(long value)
    {
        var waitStreamOrder = new WaitStreamOrder()
        {
            OrderType = StreamOrderType.SetLengthType,
            Length = value
        };
        var result = this.SendOrderAsync(waitStreamOrder, CancellationToken.None).GetFalseAwaitResult();
        if (result.Status == TouchSocketProDmtpStatus.Success.ToValue())
        {
            // The local length takes the requested value only after the remote reports success;
            // the position is left as it is, even if it now lies past the end.
            this.m_length = value;
            return;
        }
        throw new Exception(result.Status.ToStatus().GetDescription(result.Message));
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        // The segment wraps the caller's buffer without copying; SendOrderAsync encodes it into a
        // ByteBlock before sending.
        var targetData = new ArraySegment<byte>(buffer, offset, count);

        var waitStreamOrder = new WaitStreamOrder()
        {
            Pos = this.Position,
            OrderType = StreamOrderType.WriteType,
            Data = targetData
        };
        var result = this.SendOrderAsync(waitStreamOrder, CancellationToken.None).GetFalseAwaitResult();
        if (result.Status == TouchSocketProDmtpStatus.Success.ToValue())
        {
            // As in Read, the new position and length come from the reply; for example, writing 10
            // bytes at Pos 95 of a 100-byte stream would be reflected as whatever Pos and Length
            // the remote reports.
            this.m_position = result.Pos;
            this.m_length = result.Length;
            return;
        }
        throw new Exception(result.Status.ToStatus().GetDescription(result.Message));
    }

    private async Task<WaitStreamOrder> SendOrderAsync(WaitStreamOrder waitStreamOrder, CancellationToken cancellationToken)
    {
        // These three fields are overwritten on every call, so the callers only fill in the order
        // type and its payload.
        waitStreamOrder.Hash = this.m_hash;
        waitStreamOrder.TargetId = this.m_targetId;
        waitStreamOrder.SourceId = this.m_dmtpActor.Id;
        // Any exception inside the try counts as a failed attempt and the loop moves on. Only the
        // not-connected check below and a cancellation escape at once.
        for (var i = 0; i < this.TryCount; i++)
        {
            // The online check repeats on every attempt, so a connection dropped between retries
            // ends the loop at once.
            if (!this.m_dmtpActor.Online)
            {
                throw new ClientNotConnectedException(TouchSocketResource.ClientNotConnected);
            }
            // The block is sized to the payload plus 1024 bytes of room for the order's other
            // fields, and it is released at the end of each attempt.
            using var byteBlock = new ByteBlock(waitStreamOrder.Data.Count + 1024);
            // The waiter is obtained before the send, so a reply that arrives before WaitAsync
            // still has something to complete; it is disposed in finally, so each retry registers
            // a new one.
            var waitData = this.m_dmtpActor.WaitHandlePool.GetWaitDataAsync(waitStreamOrder, true);
            try
            {
                var writer = byteBlock;
                // Package writes the whole order through the ref writer, after which
                // byteBlock.Memory holds the encoded bytes that are sent.
                waitStreamOrder.Package(ref writer);
                await this.m_dmtpActor.SendAsync(this.m_sendRemoteStreamOrder_Request, byteBlock.Memory, cancellationToken).ConfigureDefaultAwait();

                await waitData.WaitAsync(cancellationToken).ConfigureDefaultAwait();
                switch (waitData.Status)
                {
                    // SetRunning means a reply arrived. Timeout and dispose fall through to the
                    // next attempt.
                    case WaitDataStatus.SetRunning:
                        {
                            // The returned object is the reply that completed the wait, not the
                            // order that was sent, so its Status, Pos, Length and Data are the
                            // remote's.
                            return (WaitStreamOrder)waitData.CompletedData;
                        }
                    case WaitDataStatus.Canceled:
                        {
                            // This escapes the catch below only when the token really is
                            // cancelled; otherwise the filter swallows it and the loop tries
                            // again.
                            throw new OperationCanceledException(cancellationToken);
                        }
                    case WaitDataStatus.Overtime:
                    case WaitDataStatus.Disposed:
                    default:
                        break;
                }
            }
            catch when (!cancellationToken.IsCancellationRequested)
            {
            }
            finally
            {
                waitData.Dispose();
            }
        }
        // Reached after TryCount attempts without a usable reply, or at once if TryCount is zero
        // or less.
        throw new Exception("多次请求没有回应。");
    }

    #region 基础异步
    /// <summary>
    /// 释放流中的资源
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        // Base disposal runs before the DisposeType order is sent, so a missing reply or a failure
        // status makes Dispose itself throw.
        base.Dispose(disposing);

        var waitStreamOrder = new WaitStreamOrder()
        {
            OrderType = StreamOrderType.DisposeType
        };
        var result = this.SendOrderAsync(waitStreamOrder, CancellationToken.None).GetFalseAwaitResult();
        if (result.Status == TouchSocketProDmtpStatus.Success.ToValue())
        {
            return;
        }
        throw new Exception(result.Status.ToStatus().GetDescription(result.Message));
    }
    #endregion


    #region 异步

    /// <summary>
    /// 将缓冲区中的数据写入流并清除缓冲区(异步)
    /// </summary>
    /// <param name="cancellationToken">取消任务的令牌。</param>
    /// <returns>其表示异步写入操作的任务。</returns>
    public override async Task FlushAsync(CancellationToken cancellationToken)
    {
        var waitStreamOrder = new WaitStreamOrder()
        {
            OrderType = StreamOrderType.FlushType
        };
        // Same order as Flush, but awaited instead of blocking, and the caller's token can cancel
        // the wait.
        var result = await this.SendOrderAsync(waitStreamOrder, cancellationToken).ConfigureDefaultAwait();
        if (result.Status == TouchSocketProDmtpStatus.Success.ToValue())
        {
            return;
        }
        throw new Exception(result.Status.ToStatus().GetDescription(result.Message));
    }

    /// <summary>
    /// 异步的从流中读取字节序列，并将流中的游标前移读取的字节数。
    /// </summary>
    /// <param name="buffer">字节数组。当此方法返回时，该参数包含指定的字节数组，其中指定的已替换为从当前源读取的字节。</param>
    /// <param name="offset">字节数组中的从零开始的字节偏移量，从此处开始存储从当前流中读取的数据。</param>
    /// <param name="count">要从当前源最多读取的字节数。</param>
    /// <param name="cancellationToken">
    /// <see cref="CancellationToken"/>
    /// </param>
    /// <returns>
    /// 任务。
    /// </returns>
    public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
    {
        var waitStreamOrder = new WaitStreamOrder()
        {
            Pos = this.Position,
            OrderType = StreamOrderType.ReadType,
            MaxLen = count
        };
        // The caller's token flows into SendOrderAsync, so cancelling it surfaces as
        // OperationCanceledException instead of a retry.
        var result = await this.SendOrderAsync(waitStreamOrder, cancellationToken).ConfigureDefaultAwait();
        if (result.Status == TouchSocketProDmtpStatus.Success.ToValue())
        {
            this.m_position = result.Pos;
            this.m_length = result.Length;

            if (result.Data == null)
            {
                return 0;
            }
            Array.Copy(result.Data.Array, 0, buffer, offset, result.Data.Count);
            return result.Data.Count;
        }
        throw new Exception(result.Status.ToStatus().GetDescription(result.Message));
    }

    /// <summary>
    /// 异步的从流中读取字节序列，并将流中的游标前移读取的字节数。
    /// </summary>
    /// <param name="buffer"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public override async ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken = default)
    {
        var waitStreamOrder = new WaitStreamOrder()
        {
            Pos = this.Position,
            OrderType = StreamOrderType.ReadType,
            MaxLen = buffer.Length
        };
        var result = await this.SendOrderAsync(waitStreamOrder, cancellationToken).ConfigureDefaultAwait();
        if (result.Status == TouchSocketProDmtpStatus.Success.ToValue())
        {
            this.m_position = result.Pos;
            this.m_length = result.Length;

            if (result.Data == null)
            {
                return 0;
            }

            // The copy is capped at the destination length, so a reply longer than the buffer is
            // cut short; for example, 300 bytes into a 256-byte buffer copies and returns 256.
            var count = Math.Min(result.Data.Count, buffer.Length);

            result.Data.AsSpan(0, count).CopyTo(buffer.Span);

            return count;
        }
        throw new Exception(result.Status.ToStatus().GetDescription(result.Message));
    }

    /// <summary>
    /// 异步的设置当前流的长度。
    /// </summary>
    /// <param name="value">长度值</param>
    /// <returns>其表示异步写入操作的任务。</returns>
    public override async Task SetLengthAsync(long value)
    {
        var waitStreamOrder = new WaitStreamOrder()
        {
            OrderType = StreamOrderType.SetLengthType,
            Length = value
        };
        // This overload takes no token, so it can only end with a reply, the retry limit or a lost
        // connection.
        var result = await this.SendOrderAsync(waitStreamOrder, CancellationToken.None).ConfigureDefaultAwait();
        if (result.Status == TouchSocketProDmtpStatus.Success.ToValue())
        {
            this.m_length = value;
            return;
        }
        throw new Exception(result.Status.ToStatus().GetDescription(result.Message));
    }

    /// <summary>
    /// 使用从 <paramref name="buffer"/> 读取的数据异步将字节序列写入此流，并将此流中的当前位置提升写入的字节数。
    /// </summary>
    /// <param name="buffer"> <see cref="byte"/> 的数组。此方法将字节序列从 <paramref name="buffer"/>复制到当前流。</param>
    /// <param name="offset"><paramref name="buffer"/> 中的从零开始的字节偏移量，从此处开始将字节复制到当前流。</param>
    /// <param name="count">要写入当前流的字节数。</param>
    /// <param name="cancellationToken">
    /// <see cref="CancellationToken"/>
    /// </param>
    /// <returns>其表示异步写入操作的任务。</returns>
    public override async Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
    {
        var targetData = new ArraySegment<byte>(buffer, offset, count);

        var waitStreamOrder = new WaitStreamOrder()
        {
            Pos = this.Position,
            OrderType = StreamOrderType.WriteType,
            Data = targetData
        };
        var result = await this.SendOrderAsync(waitStreamOrder, cancellationToken).ConfigureDefaultAwait();
        if (result.Status == TouchSocketProDmtpStatus.Success.ToValue())
        {
            this.m_position = result.Pos;
            this.m_length = result.Length;
            return;
        }
        throw new Exception(result.Status.ToStatus().GetDescription(result.Message));
    }

    /// <summary>
    /// 使用从 <paramref name="buffer"/> 读取的数据异步将字节序列写入此流，并将此流中的当前位置提升写入的字节数。
    /// </summary>
    /// <param name="buffer"><see cref="byte"/> 的数组。此方法将字节序列从 <paramref name="buffer"/>复制到当前流。</param>
    /// <param name="cancellationToken">
    /// <see cref="CancellationToken"/>
    /// </param>
    /// <returns>其表示异步写入操作的任务。</returns>
    public override async ValueTask WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken cancellationToken = default)
    {
        ArraySegment<byte> targetData;
        // TryGetArray avoids a copy when the memory is backed by an array; other memory, such as
        // native memory, is copied once with ToArray, because the order carries an ArraySegment.
        if (MemoryMarshal.TryGetArray(buffer, out var byteSegment))
        {
            targetData = byteSegment;
        }
        else
        {
            var array = buffer.ToArray();
            targetData = new ArraySegment<byte>(array);
        }

        var waitStreamOrder = new WaitStreamOrder()
        {
            Pos = this.Position,
            OrderType = StreamOrderType.WriteType,
            Data = targetData
        };
        var result = await this.SendOrderAsync(waitStreamOrder, cancellationToken).ConfigureDefaultAwait();
        if (result.Status == TouchSocketProDmtpStatus.Success.ToValue())
        {
            this.m_position = result.Pos;
            this.m_length = result.Length;
            return;
        }
        throw new Exception(result.Status.ToStatus().GetDescription(result.Message));
    }

    /// <summary>
    /// 异步释放资源。
    /// </summary>
    public override async ValueTask DisposeAsync()
    {
        // Disposes the base synchronously, then awaits the DisposeType order instead of blocking,
        // and throws on a failure status the same way Dispose does.
        base.Dispose(true);

        var waitStreamOrder = new WaitStreamOrder()
        {
            OrderType = StreamOrderType.DisposeType
        };
        var result = await this.SendOrderAsync(waitStreamOrder, CancellationToken.None).ConfigureDefaultAwait();
        if (result.Status == TouchSocketProDmtpStatus.Success.ToValue())
        {
            return;
        }
        throw new Exception(result.Status.ToStatus().GetDescription(result.Message));
    }
    #endregion
}
