/*
 * Lets OnRemoteAccessingAsync inspect a request before it runs. The handler may change Path or
 * TargetPath, refuse the request, or set Executed to report it already done, so no file operation
 * follows.
 */
using TouchSocket.Core;

namespace TouchSocket.Dmtp.RemoteAccess
{
    /// <summary>
    /// 请求访问事件
    /// </summary>
    [EnterpriseEdition]
    public class RemoteAccessingEventArgs : RemoteAccessEventArgs
    {
        /// <summary>
        /// 请求访问事件
        /// </summary>
        public RemoteAccessingEventArgs(RemoteAccessType accessType, RemoteAccessMode accessMode, Metadata metadata)
        {
            this.AccessType = accessType;
            this.AccessMode = accessMode;
            this.Metadata = metadata;
        }

        /// <summary>
        /// 当请求被执行时
        /// </summary>
        public bool Executed { get; set; }
    }
}
