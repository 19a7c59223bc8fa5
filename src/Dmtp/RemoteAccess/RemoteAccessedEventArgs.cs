/*
 * Carries a finished remote access to OnRemoteAccessedAsync: the type, mode and metadata of the
 * request, the paths actually used, and the Result built from the final status.
 */
using TouchSocket.Core;
using TouchSocket.Dmtp.FileTransfer;

namespace TouchSocket.Dmtp.RemoteAccess
{
    /// <summary>
    /// 请求被访问完成时
    /// </summary>
    [EnterpriseEdition]
    public class RemoteAccessedEventArgs : RemoteAccessEventArgs
    {
        /// <summary>
        /// 请求被访问完成时
        /// </summary>
        public RemoteAccessedEventArgs(RemoteAccessType accessType, RemoteAccessMode accessMode, Metadata metadata, Result result)
        {
            // The base class gives these properties protected setters, so handlers can only read
            // them.
            this.AccessType = accessType;
            this.AccessMode = accessMode;
            this.Metadata = metadata;
            this.Result = result;
        }

        /// <summary>
        /// 结果状态
        /// </summary>
        public Result Result { get; }
    }
}
