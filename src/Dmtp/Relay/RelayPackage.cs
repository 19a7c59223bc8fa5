/*
 * Serializes the single message type of the relay protocol. PackageBody writes, after the base
 * body, the type as one byte, the relay and connection ids, the local and remote hosts each with a
 * ushort length header, a null marker and then the metadata if present, and last the data as an
 * int length followed by its bytes. UnpackageBody reads the same fields in the same order, so the
 * two must change together.
 */
using System;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// The one relay message; which fields matter depends on <see cref="PackageType"/>.
    /// </summary>
    internal sealed class RelayPackage : WaitRouterPackage
    {
        public RelayPackageType PackageType { get; set; }

        public Guid RelayId { get; set; }

        /// <summary>
        /// The TCP connection id, or the UDP session id for <see cref="RelayPackageType.UdpData"/>.
        /// </summary>
        public Guid ConnectionId { get; set; }

        public string LocalIPHost { get; set; }

        public string RemoteIPHost { get; set; }

        public Metadata Metadata { get; set; }

        public ReadOnlyMemory<byte> Data { get; set; }

        public override void PackageBody<TWriter>(ref TWriter writer)
        {
            base.PackageBody(ref writer);
            writer.WriteValue((byte)this.PackageType);
            writer.WriteValue(this.RelayId);
            writer.WriteValue(this.ConnectionId);
            writer.WriteString(this.LocalIPHost, FixedHeaderType.Ushort);
            writer.WriteString(this.RemoteIPHost, FixedHeaderType.Ushort);
            if (this.Metadata == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteNotNull();
                this.Metadata.Package(ref writer);
            }
            // Example: 5 bytes of data write the int 5 and then those 5 bytes; empty data writes
            // only 0.
            writer.WriteValue(this.Data.Length);
            writer.Write(this.Data.Span);
        }

        public override void UnpackageBody<TReader>(ref TReader reader)
        {
            base.UnpackageBody(ref reader);
            // A value that is no known type matches no case in InputReceivedData's switch, so the
            // package is ignored.
            this.PackageType = (RelayPackageType)reader.ReadValue<byte>();
            this.RelayId = reader.ReadValue<Guid>();
            this.ConnectionId = reader.ReadValue<Guid>();
            this.LocalIPHost = reader.ReadString(FixedHeaderType.Ushort);
            this.RemoteIPHost = reader.ReadString(FixedHeaderType.Ushort);
            // A null marker leaves Metadata null, matching a package sent without metadata.
            if (!reader.ReadIsNull())
            {
                this.Metadata = new Metadata();
                this.Metadata.Unpackage(ref reader);
            }
            // Copied, because the received memory is not the package's to keep.
            this.Data = reader.ReadToSpan(reader.ReadValue<int>()).ToArray();
        }
    }
}
