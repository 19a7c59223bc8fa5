/*
 * Runs the remote file-system access protocol over a Dmtp connection, both as the side that asks
 * and the side that serves. RemoteAccessAsync wraps a RemoteAccessMessage in a WaitRemoteAccess,
 * sends it under the request flag and waits on the actor's WaitHandlePool. On the other end,
 * InputReceivedData either forwards the packet to another actor when routing applies or hands it
 * to RemoteAccessThis. RemoteAccessThis runs the accessing handler, performs the directory or file
 * operation and sends the same package back under the response flag, where it completes the
 * matching wait. SetProtocolFlags must run before any traffic, because both flags otherwise stay
 * zero.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using TouchSocket.Core;
using TouchSocket.Dmtp.FileTransfer;

namespace TouchSocket.Dmtp.RemoteAccess
{
    /// <summary>
    /// 远程访问类。
    /// </summary>
    public class DmtpRemoteAccessActor : DisposableObject, IDmtpRemoteAccessActor
    {
        /// <summary>
        /// Set by SetProtocolFlags: the request flag marks packets asking for an operation, and the
        /// response flag marks the replies that complete a waiting caller.
        /// </summary>
        private ushort m_remoteAccess_Request;
        private ushort m_remoteAccess_Response;
        /// <summary>
        /// 远程访问类。
        /// </summary>
        public DmtpRemoteAccessActor(IDmtpActor dmtpActor)
        {
            // This actor is used for sending, routing, finding other actors, the wait-handle pool
            // and logging.
            this.DmtpActor = dmtpActor;
        }

        /// <summary>
        /// 协议标识符
        /// </summary>
        public static readonly RouteType RemoteAccessRouteType = new RouteType("RemoteAccess");

        /// <summary>
        /// 协议标识符
        /// </summary>
        public void SetProtocolFlags(ushort start)
        {
            // The two flags take consecutive values from start: with start 20, requests use 20 and
            // responses use 21.
            this.m_remoteAccess_Request = start++;
            this.m_remoteAccess_Response = start++;
        }
        /// <summary>
        /// 提供<see cref="IDmtpActor"/>对象实例
        /// </summary>
        public IDmtpActor DmtpActor { get; }
        /// <summary>
        /// 客户端被访问时事件，具备异步特性，且不允许处理耗时任务。
        /// </summary>
        public Func<IDmtpActor, RemoteAccessingEventArgs, Task> OnRemoteAccessingAsync { get; set; }
        /// <summary>
        /// 客户端被访问后事件，该事件无法如<see cref="OnRemoteAccessingAsync"/>一样访问信息，且不负责其他数据的返回
        /// </summary>
        public Func<IDmtpActor, RemoteAccessedEventArgs, Task> OnRemoteAccessedAsync { get; set; }
        /// <summary>
        /// 输入协议数据
        /// </summary>
        /// <param name="message">消息</param>
        /// <returns>是否终止后续通信。</returns>
        public async Task<bool> InputReceivedData(DmtpMessage message)
        {
            // Both branches read the router header from this reader first; only packets handled
            // here go on to read the body.
            BytesReader reader = new BytesReader(message.Memory);

            if (message.ProtocolFlags == m_remoteAccess_Request)
            {
                try
                {
                    var remoteAccessPackage = new WaitRemoteAccess();

                    // Only the routing part is decoded at this point, so a packet meant for
                    // another actor can be forwarded without parsing its body.
                    remoteAccessPackage.UnpackageRouter(ref reader);

                    // A routed packet is relayed only when this actor allows routing; otherwise it
                    // falls through and is executed locally as if it were addressed here.
                    if (remoteAccessPackage.Route && this.DmtpActor.AllowRoute)
                    {
                        // TryRouteAsync decides whether routing under RemoteAccessRouteType is
                        // permitted; on refusal the sender receives RoutingNotAllowed.
                        if (await this.DmtpActor.TryRouteAsync(new PackageRouterEventArgs(RemoteAccessRouteType, remoteAccessPackage)).ConfigureDefaultAwait())
                        {
                            var actor = await this.DmtpActor.TryFindDmtpActor(remoteAccessPackage.TargetId).ConfigureDefaultAwait();
                            if (actor != null)
                            {
                                // The original bytes are forwarded unchanged to the target actor
                                // under the request flag, so the body is never decoded on this
                                // hop.
                                await actor.SendAsync(m_remoteAccess_Request, message.Memory).ConfigureDefaultAwait();
                                return true;
                            }
                            else
                            {
                                remoteAccessPackage.Status = (byte)RemoteAccessStatus.ClientNotFind;
                            }
                        }
                        else
                        {
                            remoteAccessPackage.Status = (byte)RemoteAccessStatus.RoutingNotAllowed;
                        }
                        // A failed relay is answered over this actor under the response flag,
                        // after SwitchId, so the requester's wait completes with the error status
                        // instead of timing out.
                        remoteAccessPackage.SwitchId();
                        await this.DmtpActor.SendAsync(m_remoteAccess_Response, remoteAccessPackage).ConfigureDefaultAwait();
                        return true;
                    }
                    remoteAccessPackage.UnpackageBody(ref reader);
                    // The operation is started without being awaited, so this method returns true
                    // before the file work and the event handlers finish.
                    _ = EasyTask.SafeRun(this.RemoteAccessThis, remoteAccessPackage);
                    return true;
                }
                catch (Exception ex)
                {
                    // Decoding or forwarding errors are only logged; the message still counts as
                    // handled.
                    this.DmtpActor.Logger?.Error(this, $"在protocol={message.ProtocolFlags}中发生错误。信息:{ex.Message}");
                }
                return true;
            }
            else if (message.ProtocolFlags == m_remoteAccess_Response)
            {
                try
                {
                    var remoteAccessPackage = new WaitRemoteAccess();
                    // A response also reads only its router header first, so a relayed reply can
                    // pass through untouched.
                    remoteAccessPackage.UnpackageRouter(ref reader);
                    if (this.DmtpActor.AllowRoute && remoteAccessPackage.Route)
                    {
                        var actor = await this.DmtpActor.TryFindDmtpActor(remoteAccessPackage.TargetId).ConfigureDefaultAwait();
                        if (actor != null)
                        {
                            // A relayed reply is forwarded as raw bytes to the actor named as its
                            // target.
                            await actor.SendAsync(m_remoteAccess_Response, message.Memory).ConfigureDefaultAwait();
                            return true;
                        }
                    }
                    else
                    {
                        remoteAccessPackage.UnpackageBody(ref reader);
                        // A local reply is fully decoded and given to the pool, which completes
                        // the RemoteAccessAsync call waiting on the matching package.
                        this.DmtpActor.WaitHandlePool.Set(remoteAccessPackage);
                    }
                }
                catch (Exception ex)
                {
                    this.DmtpActor.Logger?.Error(this, $"在protocol={message.ProtocolFlags}中发生错误。信息:{ex.Message}");
                }
                return true;
            }
            // Any other flag is not claimed by this actor.
            return false;
        }

        /// <summary>
        /// 远程访问客户端。
        /// </summary>
        public async Task<RemoteAccessResult> RemoteAccessAsync(RemoteAccessMessage option, CancellationToken cancellationToken)
        {
            AuthorizedHelper.VerifyAuthorize();
            // Creating a file is refused here before anything is sent; the serving side only acts
            // on Create for directories.
            if (option.AccessMode == RemoteAccessMode.Create && option.AccessType == RemoteAccessType.File)
            {
                return new RemoteAccessResult(null, null, new Result(ResultCode.Error, "无法执行直接创建文件的操作。"));
            }
            var waitRemoteAccess = new WaitRemoteAccess() { Option = option };
            // The waiter is registered before the request goes out, so a reply that arrives right
            // after the send can find it; the using declaration disposes it on every return path.
            using var waitData = this.DmtpActor.WaitHandlePool.GetWaitDataAsync(waitRemoteAccess, true);
            try
            {
                await this.DmtpActor.SendAsync(m_remoteAccess_Request, waitRemoteAccess, cancellationToken).ConfigureDefaultAwait();
                // The wait ends when the pool is set with the matching reply, or through the token
                // when the timeout or cancellation fires.
                await waitData.WaitAsync(cancellationToken).ConfigureDefaultAwait();
                switch (waitData.Status)
                {
                    // SetRunning means a reply arrived. Its remote status and message become the
                    // Result, together with any file or directory info it carried.
                    case WaitDataStatus.SetRunning:
                        {
                            var completedWaitRemoteAccess = (WaitRemoteAccess)waitData.CompletedData;
                            return new RemoteAccessResult(completedWaitRemoteAccess.FileInfo, completedWaitRemoteAccess.DirectoryInfo, completedWaitRemoteAccess.GetResult());
                        }
                    // Timeout and cancellation carry no file or directory info.
                    case WaitDataStatus.Overtime:
                        {
                            return new RemoteAccessResult(null, null, new Result(ResultCode.Overtime));
                        }
                    case WaitDataStatus.Canceled:
                        {
                            return new RemoteAccessResult(null, null, new Result(ResultCode.Canceled));
                        }
                    // Any other state, including a disposed wait, is reported as a plain Error.
                    case WaitDataStatus.Default:
                    case WaitDataStatus.Disposed:
                    default:
                        {
                            return new RemoteAccessResult(null, null, new Result(ResultCode.Error));
                        }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from sending or waiting are returned as an Error result that carries
                // the exception message, instead of being thrown.
                return new RemoteAccessResult(null, null, new Result(ResultCode.Error, ex.Message));
            }
        }
        [EnterpriseEdition]
        private async Task RemoteAccessThis(WaitRemoteAccess remoteAccess)
        {
            // The decoded request object is the same one sent back, so path changes made below are
            // also reflected in the reply.
            var option = remoteAccess.Option;
            // The accessing event sees the requested paths. It may rewrite them, refuse the
            // request or do the work itself.
            RemoteAccessingEventArgs accessingArgs = new RemoteAccessingEventArgs(option.AccessType, option.AccessMode, option.Metadata)
            {
                Path = option.Path,
                TargetPath = option.TargetPath
            };
            try
            {
                await this.OnRemoteAccessingAsync.Invoke(this.DmtpActor, accessingArgs).ConfigureDefaultAwait();
                // Copying the paths back means the file operations and the accessed event both use
                // whatever paths the handler substituted.
                option.Path = accessingArgs.Path;
                option.TargetPath = accessingArgs.TargetPath;
                if (accessingArgs.IsPermitOperation)
                {
                    // When the handler marks the request Executed, no file-system work is done
                    // here and success is reported.
                    if (accessingArgs.Executed)
                    {
                        remoteAccess.Status = (byte)RemoteAccessStatus.Success;
                    }
                    else
                    {
                        switch (option.AccessMode)
                        {
                            case RemoteAccessMode.Create:
                                {
                                    // Create is acted on only for directories, and creating a
                                    // directory that already exists still counts as success.
                                    if (option.AccessType == RemoteAccessType.Directory)
                                    {
                                        if (!Directory.Exists(option.Path))
                                        {
                                            Directory.CreateDirectory(option.Path);
                                        }
                                        remoteAccess.Status = (byte)RemoteAccessStatus.Success;
                                    }
                                    break;
                                }

                            case RemoteAccessMode.Delete:
                                {
                                    if (option.AccessType == RemoteAccessType.Directory)
                                    {
                                        if (Directory.Exists(option.Path))
                                        {
                                            // The delete is recursive and removes all contents. A
                                            // missing directory, like a missing file below, is
                                            // still reported as success.
                                            Directory.Delete(option.Path, true);
                                        }
                                        remoteAccess.Status = (byte)RemoteAccessStatus.Success;
                                    }
                                    else
                                    {
                                        if (File.Exists(option.Path))
                                        {
                                            File.Delete(option.Path);
                                        }
                                        remoteAccess.Status = (byte)RemoteAccessStatus.Success;
                                    }
                                    break;
                                }
                            case RemoteAccessMode.Copy:
                                {
                                    if (option.AccessType == RemoteAccessType.Directory)
                                    {
                                        // The target is checked before the source. If the target
                                        // exists and the source is missing, the status is
                                        // therefore DirectoryExisted.
                                        if (Directory.Exists(option.TargetPath))
                                        {
                                            remoteAccess.Status = (byte)RemoteAccessStatus.DirectoryExisted;
                                        }
                                        else if (!Directory.Exists(option.Path))
                                        {
                                            remoteAccess.Status = (byte)RemoteAccessStatus.DirectoryNotExists;
                                        }
                                        else
                                        {
                                            DirectoryUtility.CopyDirectory(option.Path, option.TargetPath);
                                            remoteAccess.Status = (byte)RemoteAccessStatus.Success;
                                        }
                                    }
                                    else
                                    {
                                        if (File.Exists(option.TargetPath))
                                        {
                                            remoteAccess.Status = (byte)RemoteAccessStatus.FileExisted;
                                        }
                                        else if (!File.Exists(option.Path))
                                        {
                                            remoteAccess.Status = (byte)RemoteAccessStatus.FileNotExists;
                                        }
                                        else
                                        {
                                            // File.Copy does not overwrite here; the earlier
                                            // existence check reports FileExisted rather than
                                            // letting the copy throw.
                                            File.Copy(option.Path, option.TargetPath);
                                            remoteAccess.Status = (byte)RemoteAccessStatus.Success;
                                        }
                                    }
                                    break;
                                }
                            case RemoteAccessMode.Move:
                                {
                                    if (option.AccessType == RemoteAccessType.Directory)
                                    {
                                        // Move uses the same order of checks as Copy: an existing
                                        // target is reported first, then a missing source.
                                        if (Directory.Exists(option.TargetPath))
                                        {
                                            remoteAccess.Status = (byte)RemoteAccessStatus.DirectoryExisted;
                                        }
                                        else if (!Directory.Exists(option.Path))
                                        {
                                            remoteAccess.Status = (byte)RemoteAccessStatus.DirectoryNotExists;
                                        }
                                        else
                                        {
                                            Directory.Move(option.Path, option.TargetPath);
                                            remoteAccess.Status = (byte)RemoteAccessStatus.Success;
                                        }
                                    }
                                    else
                                    {
                                        if (File.Exists(option.TargetPath))
                                        {
                                            remoteAccess.Status = (byte)RemoteAccessStatus.FileExisted;
                                        }
                                        else if (!File.Exists(option.Path))
                                        {
                                            remoteAccess.Status = (byte)RemoteAccessStatus.FileNotExists;
                                        }
                                        else
                                        {
                                            File.Move(option.Path, option.TargetPath);
                                            remoteAccess.Status = (byte)RemoteAccessStatus.Success;
                                        }
                                    }
                                    break;
                                }

                            // Info also serves any mode not listed above.
                            case RemoteAccessMode.Info:
                            default:
                                {
                                    if (option.AccessType == RemoteAccessType.Directory)
                                    {
                                        if (Directory.Exists(option.Path))
                                        {
                                            // The subdirectory and file listings come from the
                                            // utility calls, and GetDirectoryInfo then adds
                                            // attributes and timestamps.
                                            var info = new RemoteDirectoryInfo
                                            {
                                                Directories = DirectoryUtility.GetDirectories(option.Path),
                                                Files = FileUtility.GetIncludeFileNames(option.Path)
                                            };

                                            this.GetDirectoryInfo(option.Path, ref info);
                                            remoteAccess.DirectoryInfo = info;
                                            remoteAccess.Status = (byte)RemoteAccessStatus.Success;
                                        }
                                        else
                                        {
                                            remoteAccess.Status = (byte)RemoteAccessStatus.DirectoryNotExists;
                                        }
                                    }
                                    else
                                    {
                                        if (File.Exists(option.Path))
                                        {
                                            var info = new RemoteFileInfo();
                                            this.GetFileInfo(option.Path, ref info);
                                            remoteAccess.FileInfo = info;
                                            remoteAccess.Status = (byte)RemoteAccessStatus.Success;
                                        }
                                        else
                                        {
                                            remoteAccess.Status = (byte)RemoteAccessStatus.FileNotExists;
                                        }
                                    }
                                    break;
                                }
                        }
                    }
                }
                else
                {
                    // A refusal passes the handler's message back to the requester.
                    remoteAccess.Status = (byte)RemoteAccessStatus.RemoteRefuse;
                    remoteAccess.Message = accessingArgs.Message;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the handler or the file operation becomes ExceptionOccurred
                // and carries its message.
                remoteAccess.Status = (byte)RemoteAccessStatus.ExceptionOccurred;
                remoteAccess.Message = ex.Message;
            }

            try
            {
                // The accessed event receives the final paths and the Result built from the status
                // just set.
                RemoteAccessedEventArgs remoteAccessedEventArgs = new RemoteAccessedEventArgs(option.AccessType, option.AccessMode, option.Metadata, remoteAccess.GetResult())
                {
                    Path = option.Path,
                    TargetPath = option.TargetPath
                };
                await this.OnRemoteAccessedAsync.Invoke(this.DmtpActor, remoteAccessedEventArgs).ConfigureDefaultAwait();

                // Metadata is cleared, so the reply does not carry the request's metadata back.
                remoteAccess.Option.Metadata = null;

                await this.DmtpActor.SendAsync(m_remoteAccess_Response, remoteAccess).ConfigureDefaultAwait();
            }
            catch (Exception ex)
            {
                // If the accessed handler or the send throws, the error is only logged at debug
                // level and no reply goes out, so the requester's wait ends by timeout or
                // cancellation.
                this.DmtpActor.Logger?.Debug(this, ex);
            }
        }

        /// <summary>
        /// Copies the local file's full name, name, attributes, length and timestamps into the
        /// reply object.
        /// </summary>
        private void GetFileInfo<T>(string path, ref T fileInfo) where T : RemoteFileInfo
        {
            var info = new FileInfo(path);
            fileInfo.FullName = info.FullName;
            fileInfo.Name = info.Name;
            fileInfo.Attributes = info.Attributes;
            fileInfo.CreationTime = info.CreationTime;
            fileInfo.Length = info.Length;
            fileInfo.LastAccessTime = info.LastAccessTime;
            fileInfo.LastWriteTime = info.LastWriteTime;
        }

        /// <summary>
        /// Fills in only attributes and timestamps; the caller sets the listings of subdirectories
        /// and files.
        /// </summary>
        private void GetDirectoryInfo<T>(string path, ref T remoteDirectoryInfo) where T : RemoteDirectoryInfo
        {
            var info = new DirectoryInfo(path);
            remoteDirectoryInfo.Attributes = info.Attributes;
            remoteDirectoryInfo.CreationTime = info.CreationTime;
            remoteDirectoryInfo.LastAccessTime = info.LastAccessTime;
            remoteDirectoryInfo.LastWriteTime = info.LastWriteTime;
        }
    }
}
