using System;
using System.Threading.Tasks;
using TouchSocket.Core;
using TouchSocket.Resources;
using TouchSocket.Sockets;

namespace TouchSocket.Dmtp.RouterPackage
{
    /// <summary>
    /// RouterPackage事件总线
    /// </summary>
    public class RouterPackageEventArgs : MsgEventArgs
    {
        private readonly DmtpRouterPackageBase m_packageBase;
        private readonly ushort m_response;
        private readonly IDmtpActor m_dmtpActor;

        /// <inheritdoc/>
        public RouterPackageEventArgs(DmtpRouterPackageBase packageBase, IDmtpActor dmtpActor, ushort response)
        {
            this.m_packageBase = packageBase;
            this.m_dmtpActor = dmtpActor;
            this.m_response = response;
            // The message is copied once here, so later changes to the package do not show up.
            this.Message = packageBase.Message;
        }

        /// <summary>
        /// 元数据
        /// </summary>
        public Metadata Metadata => this.m_packageBase.Metadata;

        /// <inheritdoc/>
        public string SourceId => this.m_packageBase.SourceId;

        /// <inheritdoc/>
        public string TargetId => this.m_packageBase.TargetId;

        /// <summary>
        /// 读取路由包
        /// </summary>
        /// <typeparam name="TRouterPackage"></typeparam>
        /// <returns>路由包</returns>
        public TRouterPackage ReadRouterPackage<TRouterPackage>() where TRouterPackage : DmtpRouterPackage, new()
        {
            var rp = new TRouterPackage();

            var byteBlock = this.m_packageBase.ByteBlock;
            // Rewinds each call, so the package can be read more than once, even as different
            // types. It is valid only while the handler runs.
            byteBlock.SeekToStart();
            rp.Unpackage(ref byteBlock);
            return rp;
        }

        /// <summary>
        /// 异步响应
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        public async Task ResponseAsync(DmtpRouterPackage package)
        {
            // Replying with the received package itself only swaps ids, keeping its Sign and
            // Status.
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

            using (var byteBlock = new ByteBlock(package.PackageSize))
            {
                var block = byteBlock;
                package.Package(ref block);
                // Sent on this connection's response flag. The server routes it by TargetId, which
                // is the original SourceId.
                await this.m_dmtpActor.SendAsync(this.m_response, byteBlock.Memory).ConfigureDefaultAwait();
            }
        }

        /// <summary>
        /// 异步响应失败
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public Task ResponseFailAsync(string msg = "Fail")
        {
            return this.ResponseResultAsync(Result.FromFail(msg));
        }

        /// <summary>
        /// 异步响应失败
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public Task ResponseResultAsync(Result result)
        {
            return this.ResponseAsync(new DefaultResponsePackage() { Code = result.ResultCode, Message = result.Message });
        }

        /// <summary>
        /// 异步响应成功
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public Task ResponseSuccessAsync(string msg = "Success")
        {
            return this.ResponseResultAsync(Result.FromSuccess(msg));
        }
    }
}
