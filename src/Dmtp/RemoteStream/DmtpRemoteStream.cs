using System.IO;
using System.Threading.Tasks;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.RemoteStream;

/// <summary>
/// 远程流
/// </summary>
public abstract class DmtpRemoteStream : Stream
{
    /// <summary>
    /// 元数据
    /// </summary>
    public abstract Metadata Metadata { get; }

    /// <summary>
    /// 每次请求的尝试次数，默认为1。
    /// </summary>
    public int TryCount { get; set; } = 1;

    /// <summary>
    /// 异步的设置当前流的长度。
    /// </summary>
    public abstract Task SetLengthAsync(long value);
}
