using System;
using TouchSocket.Core;
using TouchSocket.Resources;
using TouchSocket.Sockets;

namespace TouchSocket.Dmtp.RouterPackages
{
    /// <summary>
    /// 传输数据包，实现IWaitHandle
    /// </summary>
    public class DmtpRouterPackageBase : MsgRouterPackage, IWaitResult
    {
        internal ByteBlock ByteBlock;

        /// <summary>
        /// 元数据，可用于存放一些额外的信息
        /// </summary>
        public Metadata Metadata { get; set; }

        /// <summary>
        /// 标识
        /// </summary>
        public int Sign { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public byte Status { get; set; }

        /// <summary>
        /// 打包
        /// </summary>
        /// <param name="writer"></param>
        public sealed override void PackageRouter<TWriter>(ref TWriter writer)
        {
            // The base route fields are written first, then Sign and Status, so a reader must
            // consume them in this exact order.
            base.PackageRouter(ref writer);
            writer.WriteValue(this.Sign);
            writer.WriteValue(this.Status);
            if (this.Metadata == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteNotNull();
                this.Metadata.Package(ref writer);
            }
        }

        /// <summary>
        /// 解包。一般情况下，继承后，需要写明当前类型。
        /// </summary>
        /// <param name="reader"></param>
        public sealed override void UnpackageRouter<TReader>(ref TReader reader)
        {
            // The read order mirrors PackageRouter; changing either side alone misaligns every
            // later field.
            base.UnpackageRouter(ref reader);
            this.Sign = reader.ReadValue<int>();
            this.Status = reader.ReadValue<byte>();
            if (reader.ReadIsNull())
            {
                this.Metadata = null;
            }
            else
            {
                this.Metadata = new Metadata();
                this.Metadata.Unpackage(ref reader);
            }
        }

        internal void ThrowStatus()
        {
            // Success returns without throwing; every other value becomes an exception.
            if (this.Status == TouchSocketProDmtpStatus.Success.ToValue())
            {
                return;
            }
            switch (this.Status.ToStatus())
            {
                case TouchSocketProDmtpStatus.ClientNotFind:
                    // A missing target gets its own exception type, described with the target id
                    // (the source of the swapped reply) rather than the message.
                    throw new ClientNotFindException(TouchSocketProDmtpStatus.ClientNotFind.GetDescription(this.SourceId));
                default:
                    throw new Exception(this.Status.ToStatus().GetDescription(this.Message));
            }
        }
    }
}
