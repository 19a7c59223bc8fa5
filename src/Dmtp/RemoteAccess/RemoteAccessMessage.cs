/*
 * Serializes a remote access request in a fixed order: the access type byte, the access mode byte,
 * Path and TargetPath as int-length-prefixed strings, then a null marker and, if present, the
 * Metadata. Unpackage reads the fields back in exactly that order, so a change to one method must
 * be mirrored in the other.
 */
using TouchSocket.Core;
using TouchSocket.Dmtp;

namespace TouchSocket.Dmtp.RemoteAccess
{
    /// <summary>
    /// 远程访问消息
    /// </summary>
    [EnterpriseEdition]
    public class RemoteAccessMessage : PackageBase
    {
        /// <summary>
        /// 访问类型
        /// </summary>
        public RemoteAccessType AccessType { get; set; }

        /// <summary>
        /// 访问模式
        /// </summary>
        public RemoteAccessMode AccessMode { get; set; }

        /// <summary>
        /// 访问路径
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// 目标路径，仅<see cref="RemoteAccessMode.Move"/>时使用
        /// </summary>
        public string TargetPath { get; set; }

        /// <summary>
        /// 元数据
        /// </summary>
        public Metadata Metadata { get; set; }

        /// <inheritdoc/>
        public override void Package<TWriter>(ref TWriter writer)
        {
            // Each enum is sent as a single byte, so only values from 0 to 255 round-trip.
            writer.WriteValue((byte)this.AccessType);
            writer.WriteValue((byte)this.AccessMode);
            writer.WriteString(this.Path, FixedHeaderType.Int);
            writer.WriteString(this.TargetPath, FixedHeaderType.Int);
            // Metadata is the last field, so returning right after the null marker ends the
            // message.
            if (this.Metadata == null)
            {
                writer.WriteNull();
                return;
            }
            else
            {
                writer.WriteNotNull();
                this.Metadata.Package(ref writer);
            }
        }

        /// <inheritdoc/>
        public override void Unpackage<TReader>(ref TReader reader)
        { 
            this.AccessType = (RemoteAccessType)reader.ReadValue<byte>();
            this.AccessMode = (RemoteAccessMode)reader.ReadValue<byte>();
            this.Path = reader.ReadString(FixedHeaderType.Int);
            this.TargetPath = reader.ReadString(FixedHeaderType.Int);

            // This reads the marker written by WriteNull or WriteNotNull and decides whether
            // Metadata follows.
            if (reader.ReadIsNull())
            {
                this.Metadata = null;
                return;
            }
            else
            {
                // A fresh Metadata instance is filled from the stream, so no earlier value is
                // kept.
                this.Metadata = new Metadata();
                this.Metadata.Unpackage(ref reader);
            }
        }
    }
}
