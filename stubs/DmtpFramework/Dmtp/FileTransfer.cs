// Stand-in for the Dmtp framework, which cannot be had here: the file transfer types the library
// names.
namespace TouchSocket.Dmtp.FileTransfer;

public class FileOperator
{
    protected long completedLength;

    public long Length { get; protected set; }

    public Result Result { get; protected set; }

    protected Task ProtectedAddFlowAsync(int flow)
    {
        // In this stub this only adds to the completed length, unlike TouchSocket, whose flow
        // operator also holds back here to keep the transfer within its speed limit.
        this.completedLength += flow;
        return Task.CompletedTask;
    }
}

public class RemoteFileSystemInfo : PackageBase
{
    public string Name { get; set; }

    public string FullName { get; set; }

    public FileAttributes Attributes { get; set; }

    public DateTime CreationTime { get; set; }

    public DateTime LastAccessTime { get; set; }

    public DateTime LastWriteTime { get; set; }

    public override void Package<TWriter>(ref TWriter writer)
    {
        writer.WriteString(this.Name);
        writer.WriteString(this.FullName);
        writer.WriteValue((int)this.Attributes);
        writer.WriteValue(this.CreationTime.ToBinary());
        writer.WriteValue(this.LastAccessTime.ToBinary());
        writer.WriteValue(this.LastWriteTime.ToBinary());
    }

    public override void Unpackage<TReader>(ref TReader reader)
    {
        this.Name = reader.ReadString();
        this.FullName = reader.ReadString();
        this.Attributes = (FileAttributes)reader.ReadValue<int>();
        this.CreationTime = DateTime.FromBinary(reader.ReadValue<long>());
        this.LastAccessTime = DateTime.FromBinary(reader.ReadValue<long>());
        this.LastWriteTime = DateTime.FromBinary(reader.ReadValue<long>());
    }
}

public class RemoteFileInfo : RemoteFileSystemInfo
{
    public long Length { get; set; }

    public override void Package<TWriter>(ref TWriter writer)
    {
        base.Package(ref writer);
        writer.WriteValue(this.Length);
    }

    public override void Unpackage<TReader>(ref TReader reader)
    {
        base.Unpackage(ref reader);
        this.Length = reader.ReadValue<long>();
    }
}

public class FileTransferredEventArgs : PluginEventArgs
{
}

public class FileTransferringEventArgs : PluginEventArgs
{
}

public interface IDmtpFileTransferredPlugin : IPlugin
{
    Task OnDmtpFileTransferred(IDmtpActorObject client, FileTransferredEventArgs e);
}

public interface IDmtpFileTransferringPlugin : IPlugin
{
    Task OnDmtpFileTransferring(IDmtpActorObject client, FileTransferringEventArgs e);
}
