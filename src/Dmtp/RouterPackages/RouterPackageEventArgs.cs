/*
 * Event arguments for a received route package, with a way to reply to it. The constructor keeps
 * the received package, the actor it came through and the protocol number used for replies.
 * Metadata and ids are read from the stored package. ReadRouterPackage decodes that package's
 * buffer into a type the caller chooses. The response methods build a reply, set its routing
 * fields from the request and send it over the same actor. The fail, success and result helpers
 * wrap a code and message in a small internal package.
 */
using System.Threading.Tasks;
using TouchSocket.Core;
using TouchSocket.Resources;

namespace TouchSocket.Dmtp.RouterPackages
{
    /// <summary>
    /// 路由事件参数
    /// </summary>
    public class RouterPackageEventArgs : MsgEventArgs
    {
        private readonly DmtpRouterPackageBase m_packageBase;
        /// <summary>
        /// Protocol number that every reply from ResponseAsync is sent on.
        /// </summary>
        private readonly ushort m_response;
        private readonly IDmtpActor m_dmtpActor;

        /// <summary>
        /// 构造事件参数
        /// </summary>
        /// <param name="packageBase"></param>
        /// <param name="dmtpActor"></param>
        /// <param name="response"></param>
        public RouterPackageEventArgs(DmtpRouterPackageBase packageBase, IDmtpActor dmtpActor, ushort response)
        {
            this.m_packageBase = packageBase;
            this.m_dmtpActor = dmtpActor;
            this.m_response = response;
            this.Message = packageBase.Message;
        }

        /// <summary>
        /// 元数据
        /// </summary>
        public Metadata Metadata => this.m_packageBase.Metadata;

        /// <summary>
        /// 源Id
        /// </summary>
        public string SourceId => this.m_packageBase.SourceId;

        /// <summary>
        /// 目标Id
        /// </summary>
        public string TargetId => this.m_packageBase.TargetId;

        /// <summary>
        /// 解析路由包
        /// </summary>
        /// <typeparam name="TRouterPackage"></typeparam>
        /// <returns></returns>
        public TRouterPackage ReadRouterPackage<TRouterPackage>() where TRouterPackage : DmtpRouterPackage, new()
        {
            var package = new TRouterPackage();
            var byteBlock = this.m_packageBase.ByteBlock;
            // Rewinds the shared buffer so decoding starts at its first byte, even if it was read
            // before. Calling this again decodes again from the start.
            byteBlock.SeekToStart();
            package.Unpackage(ref byteBlock);
            return package;
        }

        /// <summary>
        /// 响应
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        public async Task ResponseAsync(DmtpRouterPackage package)
        {
            // Replying with the received package object itself only calls SwitchId, so its sign
            // and status stay as received. Any other package gets the request's sign, a success
            // status and the request's ids reversed, so a reply to a request from A to B goes from
            // B to A.
            if (package == this.m_packageBase)
            {
                package.SwitchId();
            }
            else
            {
                package.Sign = this.m_packageBase.Sign;
                package.Status = TouchSocketProDmtpStatus.Success.ToValue();
                package.SourceId = this.m_packageBase.TargetId;
                package.TargetId = this.m_packageBase.SourceId;
            }

            // The buffer is sized from the package's PackageSize and released once the send has
            // finished.
            using (var byteBlock = new ByteBlock(package.PackageSize))
            {
                var writer = byteBlock;
                package.Package(ref writer);
                await this.m_dmtpActor.SendAsync(this.m_response, byteBlock.Memory).ConfigureDefaultAwait();
            }
        }

        /// <inheritdoc/>
        public Task ResponseFailAsync(string msg = "Fail")
        {
            // This goes through ResponseResultAsync as a DefaultResponsePackage, so the reply
            // still carries a success status and only its code reports the failure.
            return ResponseResultAsync(Result.FromFail(msg));
        }

        /// <inheritdoc/>
        public Task ResponseResultAsync(Result result)
        {
            return ResponseAsync(new DefaultResponsePackage()
            {
                Code = result.ResultCode,
                Message = result.Message
            });
        }

        /// <inheritdoc/>
        public Task ResponseSuccessAsync(string msg = "Success")
        {
            return ResponseResultAsync(Result.FromSuccess(msg));
        }
    }

    internal class DefaultResponsePackage : DmtpRouterPackage
    {
        public ResultCode Code { get; set; }

        /// <summary>
        /// Fixed starting buffer size for ResponseAsync. The body adds only a one-byte code to what
        /// the base writes.
        /// </summary>
        public override int PackageSize => 1024;

        public override void PackageBody<TWriter>(ref TWriter writer)
        {
            base.PackageBody(ref writer);
            // The code is narrowed to one byte and cast back in UnpackageBody, so both sides must
            // read it at this position, right after the base body.
            writer.WriteValue((byte)this.Code);
        }

        public override void UnpackageBody<TReader>(ref TReader reader)
        {
            base.UnpackageBody(ref reader);
            this.Code = (ResultCode)reader.ReadValue<byte>();
        }
    }
}
