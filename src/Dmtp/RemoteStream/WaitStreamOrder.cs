/*
 * Carries one operation on a loaded stream and its answer, matched to the stream by Hash. Request
 * and reply share this layout, and Data is written as a count followed by the bytes.
 */
using System;
using TouchSocket.Core;
using TouchSocket.Dmtp.Rpc;

namespace TouchSocket.Dmtp.RemoteStream;

/// <summary>
/// 对已加载流的一次操作及其结果。
/// </summary>
internal class WaitStreamOrder : WaitRouterPackage
{
    public StreamOrderType OrderType { get; set; }
    public long Pos { get; set; }
    public int MaxLen { get; set; }
    public ArraySegment<byte> Data { get; set; }
    public long Length { get; set; }
    public int Hash { get; set; }

    /// <inheritdoc/>
    public override void PackageBody<TWriter>(ref TWriter writer)
    {
        base.PackageBody(ref writer);
        writer.WriteValue((byte)this.OrderType);
        writer.WriteValue(this.Pos);
        writer.WriteValue(this.MaxLen);
        // A default Data, as StreamOrderAsync leaves for every order but a read, goes out as count
        // 0 with no bytes; e.g. a 3-byte write adds the count and then 3 bytes.
        writer.WriteValue(this.Data.Count);
        writer.Write(this.Data.AsSpan());
        writer.WriteValue(this.Length);
        writer.WriteValue(this.Hash);
    }

    /// <inheritdoc/>
    public override void UnpackageBody<TReader>(ref TReader reader)
    {
        base.UnpackageBody(ref reader);
        // The order type travels as a single byte, so its values must fit in 0 to 255.
        this.OrderType = (StreamOrderType)reader.ReadValue<byte>();
        this.Pos = reader.ReadValue<long>();
        this.MaxLen = reader.ReadValue<int>();
        var count = reader.ReadValue<int>();
        // Always an array of its own from index 0, since readers copy from index 0 of Data.Array.
        this.Data = new ArraySegment<byte>(reader.ReadToSpan(count).ToArray());
        this.Length = reader.ReadValue<long>();
        this.Hash = reader.ReadValue<int>();
    }
}
