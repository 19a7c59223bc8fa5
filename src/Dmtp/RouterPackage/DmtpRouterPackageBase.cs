using TouchSocket.Core;
using TouchSocket.Resources;
using TouchSocket.Sockets;

namespace TouchSocket.Dmtp.RouterPackage
{
    /// <summary>
    /// Dmtp路由包
    /// </summary>
    public class DmtpRouterPackageBase : MsgRouterPackage, IWaitResult
    {
        /// <summary>
        /// Holds a copy of the whole received message, including the router header, for later full
        /// unpacking.
        /// </summary>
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
        public sealed override void PackageRouter<TWriter>(ref TWriter writer)
        {
            // Field order must match UnpackageRouter exactly: base header, Sign, Status, then a
            // null flag with optional Metadata.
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
        /// 解包
        /// </summary>
        public sealed override void UnpackageRouter<TReader>(ref TReader reader)
        {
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
            // 1 is treated as success and throws nothing.
            if (this.Status == 1)
            {
                return;
            }
            switch (this.Status.ToStatus())
            {
                case TouchSocketProDmtpStatus.ClientNotFind:
                    // The description is formatted with the TargetId, so the error names the
                    // missing peer.
                    throw new ClientNotFindException(TouchSocketProDmtpStatus.ClientNotFind.GetDescription(this.TargetId));
                default:
                    throw new Exception(this.Status.ToStatus().GetDescription(this.Message));
            }
        }
    }
}
