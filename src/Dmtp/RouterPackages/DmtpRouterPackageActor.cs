using System;
using System.Threading;
using System.Threading.Tasks;
using TouchSocket.Core;
using TouchSocket.Resources;
using TouchSocket.Sockets;

namespace TouchSocket.Dmtp.RouterPackages
{
    /// <summary>
    /// 默认的DmtpRouterPackageActor
    /// </summary>
    public class DmtpRouterPackageActor : DisposableObject, IDmtpRouterPackageActor
    {
        /// <summary>
        /// Request flag, set by SetProtocolFlags; the response flag is always the next value.
        /// </summary>
        private ushort m_request;
        private ushort m_response;

        /// <summary>
        /// 默认的DmtpRouterPackageActor
        /// </summary>
        /// <param name="dmtpActor"></param>
        public DmtpRouterPackageActor(IDmtpActor dmtpActor)
        {
            this.DmtpActor = dmtpActor;
        }

        /// <summary>
        /// 协议负责器
        /// </summary>
        public IDmtpActor DmtpActor { get; }

        /// <summary>
        /// 接收到路由包后面
        /// </summary>
        public Func<IDmtpActor, RouterPackageEventArgs, Task> ReceivedRouterPackageAsync { get; set; }

        /// <summary>
        /// 接收数据
        /// </summary>
        public async Task<bool> InputReceivedData(DmtpMessage message)
        {
            // The reader only wraps the incoming memory, so the router header is parsed without
            // copying.
            var reader = new BytesReader(message.Memory);

            // Both flags start at zero until SetProtocolFlags runs, so before that the check
            // matches only traffic on flag 0.
            if (message.ProtocolFlags == this.m_request)
            {
                try
                {
                    var routerPackage = new DmtpRouterPackageBase();
                    // Only the router header is read here. The body stays in the raw memory and is
                    // forwarded unchanged or copied below.
                    routerPackage.UnpackageRouter(ref reader);
                    //处理路由包
                    if (routerPackage.Route && this.DmtpActor.AllowRoute)
                    {
                        // Forwarding needs both the sender's Route flag and this actor's
                        // AllowRoute. Otherwise the package is treated as addressed to this peer.
                        if (await this.DmtpActor.TryRouteAsync(new PackageRouterEventArgs(DmtpRouterPackageUtility.DmtpRouterPackage, routerPackage)).ConfigureDefaultAwait())
                        {
                            var actor = await this.DmtpActor.TryFindDmtpActor(routerPackage.TargetId).ConfigureDefaultAwait();
                            if (actor != null)
                            {
                                // The original bytes are forwarded as they are, so the target sees
                                // the sender's Sign and ids without repacking.
                                await actor.SendAsync(this.m_request, message.Memory).ConfigureDefaultAwait();
                                return true;
                            }
                            else
                            {
                                // The failure goes back to the sender on the response flag so its
                                // pending wait can complete with an error status instead of timing
                                // out.
                                routerPackage.Status = TouchSocketProDmtpStatus.ClientNotFind.ToValue();
                            }
                        }
                        else
                        {
                            routerPackage.Status = TouchSocketProDmtpStatus.RoutingNotAllowed.ToValue();
                        }
                        // The ids are swapped, so the reply is addressed back to the sender.
                        routerPackage.SwitchId();
                        await this.DmtpActor.SendAsync(this.m_response, routerPackage).ConfigureDefaultAwait();
                    }
                    else
                    {
                        // The incoming memory may not outlive this call, so the package body is
                        // copied into its own ByteBlock for the handler running in the background.
                        var temp = new ByteBlock(message.Memory.Length);
                        temp.Write(message.Memory.Span);
                        temp.SeekToStart();
                        routerPackage.ByteBlock = temp;
                        // Runs the handler without awaiting it, so the receive loop is not
                        // blocked. RouterPackage releases the copied block when the handler ends.
                        EasyTask.SafeRun(RouterPackage, routerPackage);
                    }
                }
                catch (Exception ex)
                {
                    // Errors are only logged. The message is still reported as handled, so later
                    // plugins never see a malformed package.
                    this.DmtpActor.Logger?.Error(this, $"在protocol={message.ProtocolFlags}中发生错误。信息:{ex.Message}");
                }

                return true;
            }
            else if (message.ProtocolFlags == this.m_response)
            {
                try
                {
                    var routerPackage = new DmtpRouterPackageBase();
                    routerPackage.UnpackageRouter(ref reader);
                    //处理路由包
                    if (this.DmtpActor.AllowRoute && routerPackage.Route)
                    {
                        // A response routed through here is dropped silently when its target is no
                        // longer connected.
                        var actor = await this.DmtpActor.TryFindDmtpActor(routerPackage.TargetId).ConfigureDefaultAwait();
                        if (actor != null)
                        {
                            await actor.SendAsync(this.m_response, message.Memory).ConfigureDefaultAwait();
                        }
                        return true;
                    }
                    else
                    {
                        var temp = new ByteBlock(message.Memory.Length);
                        temp.Write(message.Memory.Span);
                        temp.SeekToStart();
                        routerPackage.ByteBlock = temp;
                        // Set matches the response to a pending request by Sign. If no waiter
                        // takes it, for example after a timeout or cancellation, the copied block
                        // is released here.
                        if (!this.DmtpActor.WaitHandlePool.Set(routerPackage))
                        {
                            temp.Dispose();
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.DmtpActor.Logger?.Error(this, $"在protocol={message.ProtocolFlags}中发生错误。信息:{ex.Message}");
                }
                return true;
            }
            // False lets OnDmtpReceived pass the message to the next plugin.
            return false;
        }

        /// <summary>
        /// 在指定路由上，读取或请求数据。若对方Id不存在或者接收值返回<see cref="Result.ResultCode.Error"/>时会抛出异常。
        /// </summary>
        /// <param name="package">数据包</param>
        /// <param name="cancellationToken">可取消令箭</param>
        /// <returns>返回值</returns>
        public async Task<TRouterPackage> RequestAsync<TRouterPackage>(DmtpRouterPackage package, CancellationToken cancellationToken) where TRouterPackage : DmtpRouterPackage, new()
        {
            //协议层的路由，在这里拦截。
            if (this.DmtpActor.AllowRoute && (await this.TryFindDmtpRouterPackageActor(package.TargetId).ConfigureDefaultAwait()) is DmtpRouterPackageActor actor)
            {
                // When the target actor is reachable in this process, its actor sends and waits on
                // its own connection and pool, skipping one routing hop.
                return (TRouterPackage)(await actor.PrivateSendAsync<TRouterPackage>(package, cancellationToken).ConfigureDefaultAwait());
            }
            else
            {
                return (TRouterPackage)(await this.PrivateSendAsync<TRouterPackage>(package, cancellationToken).ConfigureDefaultAwait());
            }
        }

        /// <summary>
        /// 在指定路由上，读取或请求数据。若对方Id不存在或者接收值返回<see cref="Result.ResultCode.Error"/>时会抛出异常。
        /// </summary>
        /// <param name="package">数据包</param>
        /// <param name="cancellationToken">可取消令箭</param>
        /// <returns>返回值</returns>
        public async Task<Result> RequestAsync(DmtpRouterPackage package, CancellationToken cancellationToken)
        {
            // Throws like the generic overload on a missing target or an error status. A cancelled
            // wait gives a null response, so dereferencing it here throws.
            var response = await this.RequestAsync<DefaultResponsePackage>(package, cancellationToken).ConfigureDefaultAwait();
            return new Result(response.Code, response.Message);
        }

        /// <summary>
        /// 设置协议标识
        /// </summary>
        /// <param name="start"></param>
        public void SetProtocolFlags(ushort start)
        {
            // Uses two consecutive flags, e.g. start 60 gives request 60 and response 61.
            this.m_request = start++;
            this.m_response = start++;
        }

        private async Task<DmtpRouterPackage> PrivateSendAsync<TRouterPackage>(DmtpRouterPackage package, CancellationToken cancellationToken) where TRouterPackage : DmtpRouterPackage, new()
        {
            // The wait is registered before sending, so a fast reply cannot arrive before anything
            // is waiting for it. This call also assigns the package Sign.
            var waitData = this.DmtpActor.WaitHandlePool.GetWaitDataAsync(package, true);
            var byteBlock = new ByteBlock(package.PackageSize);
            try
            {
                package.SourceId = this.DmtpActor.Id;
                package.Package(ref byteBlock);
                //开始协议发送
                await this.DmtpActor.SendAsync(this.m_request, byteBlock.Memory, cancellationToken).ConfigureDefaultAwait();
                //等待返回
                var waitDataStatus = await waitData.WaitAsync(cancellationToken).ConfigureDefaultAwait();

                switch (waitDataStatus)
                {
                    case WaitDataStatus.SetRunning:
                        // CompletedData is the DmtpRouterPackageBase passed to Set in
                        // InputReceivedData, holding the copied bytes.
                        var routerPackage = (DmtpRouterPackageBase)waitData.CompletedData;
                        var tempByteBlock = routerPackage.ByteBlock;
                        try
                        {
                            // Throws on any non-success status before the body is parsed. The
                            // finally still releases the block.
                            routerPackage.ThrowStatus();
                            tempByteBlock.SeekToStart();
                            var responsePackage = new TRouterPackage();
                            responsePackage.Unpackage(ref tempByteBlock);
                            return responsePackage;
                        }
                        finally
                        {
                            // Releases the copied block that InputReceivedData handed over to this
                            // waiter.
                            tempByteBlock.SetHolding(false);
                        }
                    case WaitDataStatus.Overtime:
                        throw new TimeoutException(TouchSocketCoreResource.OperationOvertime);
                    case WaitDataStatus.Canceled:
                    default:
                        // Cancellation returns null instead of throwing.
                        return default;
                }
            }
            finally
            {
                // Disposing the wait takes it out of the pool, so a late reply finds no waiter and
                // its block is released there.
                waitData.Dispose();
                byteBlock.Dispose();
            }
        }

        private async Task RouterPackage(DmtpRouterPackageBase dmtpRouterPackageBase)
        {
            try
            {
                // The response flag is captured so handlers reply on the flag this actor was
                // given.
                var eventArgs = new RouterPackageEventArgs(dmtpRouterPackageBase, this.DmtpActor, this.m_response);
                await this.ReceivedRouterPackageAsync.Invoke(this.DmtpActor, eventArgs).ConfigureDefaultAwait();
                return;
            }
            catch
            {
                // Handler exceptions are swallowed. The sender then gets no reply and waits until
                // its own timeout.
                return;
            }
            finally
            {
                // Always releases the copied block, so a handler must not keep the ByteBlock
                // beyond its await.
                dmtpRouterPackageBase.ByteBlock.SetHolding(false);
            }
        }

        private async Task<DmtpRouterPackageActor> TryFindDmtpRouterPackageActor(string targetId)
        {
            // A null or empty target means no direct actor shortcut, so the request goes out
            // through the own connection.
            if (targetId.IsNullOrEmpty())
            {
                return null;
            }
            if (targetId == this.DmtpActor.Id)
            {
                // Addressing itself sends on its own connection.
                return this;
            }
            var actor = await this.DmtpActor.TryFindDmtpActor(targetId).ConfigureDefaultAwait();
            if (actor != null)
            {
                if (actor.GetDmtpRouterPackageActor() is DmtpRouterPackageActor routerPackageActor)
                {
                    return routerPackageActor;
                }
            }
            return null;
        }
    }
}
