/*
 * Serializes both the load-stream request and its reply in one type: the request fills Metadata,
 * the reply fills the stream's length, position, capability flags, timeouts and Hash, and both
 * directions write every field. The body follows the router part and must be read in exactly the
 * order it was written, since no field carries a tag.
 */
using TouchSocket.Core;

namespace TouchSocket.Dmtp.RemoteStream;

/// <summary>
/// 加载流的请求与响应：请求携带元数据，响应携带流的状态与句柄。
/// </summary>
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

    /// <inheritdoc/>
    public override void PackageBody<TWriter>(ref TWriter writer)
    {
        base.PackageBody(ref writer);
        // A null Metadata goes out as a null marker and comes back null, which keeps it apart from
        // an empty Metadata, which unpacks to an empty one.
        if (this.Metadata == null)
        {
            writer.WriteNull();
        }
        else
        {
            writer.WriteNotNull();
            this.Metadata.Package(ref writer);
        }
        writer.WriteValue(this.Length);
        writer.WriteValue(this.Position);
        writer.WriteValue(this.CanRead);
        writer.WriteValue(this.CanWrite);
        writer.WriteValue(this.CanSeek);
        writer.WriteValue(this.CanTimeout);
        writer.WriteValue(this.ReadTimeout);
        writer.WriteValue(this.WriteTimeout);
        writer.WriteValue(this.Hash);
    }

    /// <inheritdoc/>
    public override void UnpackageBody<TReader>(ref TReader reader)
    {
        base.UnpackageBody(ref reader);
        if (reader.ReadIsNull())
        {
            this.Metadata = null;
        }
        else
        {
            this.Metadata = new Metadata();
            this.Metadata.Unpackage(ref reader);
        }
        // Fixed-size values follow in the order written: two longs, four bools, then three ints.
        this.Length = reader.ReadValue<long>();
        this.Position = reader.ReadValue<long>();
        this.CanRead = reader.ReadValue<bool>();
        this.CanWrite = reader.ReadValue<bool>();
        this.CanSeek = reader.ReadValue<bool>();
        this.CanTimeout = reader.ReadValue<bool>();
        this.ReadTimeout = reader.ReadValue<int>();
        this.WriteTimeout = reader.ReadValue<int>();
        this.Hash = reader.ReadValue<int>();
    }
}
