// Stand-in for the Dmtp framework, which cannot be had here: bytes, readers, writers and packages.
using System.Runtime.InteropServices;
using System.Text;

namespace TouchSocket.Core;

public enum FixedHeaderType : byte
{
    Byte,
    Ushort,
    Int
}

public interface IBytesWriter
{
    void Write(ReadOnlySpan<byte> span);

    void WriteValue<T>(T value) where T : unmanaged;

    void WriteString(string value, FixedHeaderType headerType = FixedHeaderType.Int);

    void WriteNull();

    void WriteNotNull();
}

public interface IBytesReader
{
    ReadOnlySpan<byte> ReadToSpan(int length);

    T ReadValue<T>() where T : unmanaged;

    string ReadString(FixedHeaderType headerType = FixedHeaderType.Int);

    bool ReadIsNull();
}

/// <summary>
/// Reads values from memory, moving its position on.
/// </summary>
public struct BytesReader : IBytesReader
{
    private readonly ReadOnlyMemory<byte> m_memory;

    public BytesReader(ReadOnlyMemory<byte> memory)
    {
        this.m_memory = memory;
        this.Position = 0;
    }

    public int Position { get; private set; }

    public ReadOnlySpan<byte> ReadToSpan(int length)
    {
        var span = this.m_memory.Span.Slice(this.Position, length);
        this.Position += length;
        return span;
    }

    public T ReadValue<T>() where T : unmanaged => MemoryMarshal.Read<T>(this.ReadToSpan(Marshal.SizeOf<T>()));

    public string ReadString(FixedHeaderType headerType = FixedHeaderType.Int)
    {
        int length = headerType switch
        {
            FixedHeaderType.Byte => this.ReadValue<byte>() is var b && b == byte.MaxValue ? -1 : b,
            FixedHeaderType.Ushort => this.ReadValue<ushort>() is var u && u == ushort.MaxValue ? -1 : u,
            _ => this.ReadValue<int>()
        };
        return length < 0 ? null : Encoding.UTF8.GetString(this.ReadToSpan(length));
    }

    public bool ReadIsNull() => this.ReadValue<byte>() == 0;
}

/// <summary>
/// A growable buffer with a position, written and read in place.
/// </summary>
public sealed class ByteBlock : IBytesWriter, IBytesReader, IDisposable
{
    private delegate TResult ReadFunc<TResult>(ref BytesReader reader);

    private byte[] m_buffer;

    public ByteBlock(int capacity = 1024) => this.m_buffer = new byte[Math.Max(capacity, 16)];

    public int Length { get; private set; }

    public int Position { get; set; }

    public ReadOnlyMemory<byte> Memory => this.m_buffer.AsMemory(0, this.Length);

    public void SeekToStart() => this.Position = 0;

    public void SetHolding(bool holding)
    {
        if (!holding)
        {
            this.Dispose();
        }
    }

    public void Dispose()
    {
        this.m_buffer = Array.Empty<byte>();
        this.Length = 0;
        this.Position = 0;
    }

    public void Write(ReadOnlySpan<byte> span)
    {
        if (this.Position + span.Length > this.m_buffer.Length)
        {
            Array.Resize(ref this.m_buffer, Math.Max(this.m_buffer.Length * 2, this.Position + span.Length));
        }
        span.CopyTo(this.m_buffer.AsSpan(this.Position));
        this.Position += span.Length;
        this.Length = Math.Max(this.Length, this.Position);
    }

    public void WriteValue<T>(T value) where T : unmanaged
    {
        Span<byte> span = stackalloc byte[Marshal.SizeOf<T>()];
        MemoryMarshal.Write(span, in value);
        this.Write(span);
    }

    public void WriteString(string value, FixedHeaderType headerType = FixedHeaderType.Int)
    {
        var bytes = value == null ? null : Encoding.UTF8.GetBytes(value);
        var length = bytes?.Length ?? -1;
        switch (headerType)
        {
            case FixedHeaderType.Byte:
                this.WriteValue((byte)length);
                break;
            case FixedHeaderType.Ushort:
                this.WriteValue((ushort)length);
                break;
            default:
                this.WriteValue(length);
                break;
        }
        this.Write(bytes);
    }

    public void WriteNull() => this.WriteValue((byte)0);

    public void WriteNotNull() => this.WriteValue((byte)1);

    public ReadOnlySpan<byte> ReadToSpan(int length)
    {
        var span = this.m_buffer.AsSpan(this.Position, Math.Min(length, this.Length - this.Position));
        if (span.Length < length)
        {
            throw new ArgumentOutOfRangeException(nameof(length));
        }
        this.Position += length;
        return span;
    }

    public T ReadValue<T>() where T : unmanaged => this.Read((ref BytesReader r) => r.ReadValue<T>());

    public string ReadString(FixedHeaderType headerType = FixedHeaderType.Int) => this.Read((ref BytesReader r) => r.ReadString(headerType));

    public bool ReadIsNull() => this.Read((ref BytesReader r) => r.ReadIsNull());

    private TResult Read<TResult>(ReadFunc<TResult> func)
    {
        var reader = new BytesReader(this.Memory.Slice(this.Position));
        var result = func(ref reader);
        this.Position += reader.Position;
        return result;
    }
}

public interface IPackage
{
    void Package<TWriter>(ref TWriter writer) where TWriter : IBytesWriter;

    void Unpackage<TReader>(ref TReader reader) where TReader : IBytesReader;
}

public abstract class PackageBase : IPackage
{
    public abstract void Package<TWriter>(ref TWriter writer) where TWriter : IBytesWriter;

    public abstract void Unpackage<TReader>(ref TReader reader) where TReader : IBytesReader;
}

/// <summary>
/// A package with a router part (the ids) that a forwarder can read alone, then a body.
/// </summary>
public class RouterPackage : PackageBase
{
    public string SourceId { get; set; }

    public string TargetId { get; set; }

    /// <summary>
    /// A target is set, so the package is to be routed to it.
    /// </summary>
    public bool Route => !string.IsNullOrEmpty(this.TargetId);

    public void SwitchId() => (this.SourceId, this.TargetId) = (this.TargetId, this.SourceId);

    public override void Package<TWriter>(ref TWriter writer)
    {
        this.PackageRouter(ref writer);
        this.PackageBody(ref writer);
    }

    public override void Unpackage<TReader>(ref TReader reader)
    {
        this.UnpackageRouter(ref reader);
        this.UnpackageBody(ref reader);
    }

    public virtual void PackageRouter<TWriter>(ref TWriter writer) where TWriter : IBytesWriter
    {
        writer.WriteString(this.SourceId, FixedHeaderType.Byte);
        writer.WriteString(this.TargetId, FixedHeaderType.Byte);
    }

    public virtual void UnpackageRouter<TReader>(ref TReader reader) where TReader : IBytesReader
    {
        this.SourceId = reader.ReadString(FixedHeaderType.Byte);
        this.TargetId = reader.ReadString(FixedHeaderType.Byte);
    }

    public virtual void PackageBody<TWriter>(ref TWriter writer) where TWriter : IBytesWriter
    {
    }

    public virtual void UnpackageBody<TReader>(ref TReader reader) where TReader : IBytesReader
    {
    }
}

public class MsgRouterPackage : RouterPackage
{
    public string Message { get; set; }

    public override void PackageBody<TWriter>(ref TWriter writer)
    {
        base.PackageBody(ref writer);
        writer.WriteString(this.Message);
    }

    public override void UnpackageBody<TReader>(ref TReader reader)
    {
        base.UnpackageBody(ref reader);
        this.Message = reader.ReadString();
    }
}

/// <summary>
/// Sign and Status stand in the router part, so a forwarder that reads only that part can answer.
/// </summary>
public class WaitRouterPackage : MsgRouterPackage, IWaitResult
{
    public int Sign { get; set; }

    public byte Status { get; set; }

    public override void PackageRouter<TWriter>(ref TWriter writer)
    {
        base.PackageRouter(ref writer);
        writer.WriteValue(this.Sign);
        writer.WriteValue(this.Status);
    }

    public override void UnpackageRouter<TReader>(ref TReader reader)
    {
        base.UnpackageRouter(ref reader);
        this.Sign = reader.ReadValue<int>();
        this.Status = reader.ReadValue<byte>();
    }
}

public class Metadata : Dictionary<string, string>
{
    public void Package<TWriter>(ref TWriter writer) where TWriter : IBytesWriter
    {
        writer.WriteValue(this.Count);
        foreach (var item in this)
        {
            writer.WriteString(item.Key);
            writer.WriteString(item.Value);
        }
    }

    public void Unpackage<TReader>(ref TReader reader) where TReader : IBytesReader
    {
        var count = reader.ReadValue<int>();
        for (var i = 0; i < count; i++)
        {
            this[reader.ReadString()] = reader.ReadString();
        }
    }
}
