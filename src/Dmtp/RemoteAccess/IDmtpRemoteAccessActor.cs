using System.Threading;
using System.Threading.Tasks;

namespace TouchSocket.Dmtp.RemoteAccess
{
    /// <summary>
    /// 远程访问执行器
    /// </summary>
    public interface IDmtpRemoteAccessActor : IActor
    {
        /// <summary>
        /// 远程访问
        /// </summary>
        Task<RemoteAccessResult> RemoteAccessAsync(RemoteAccessMessage option, CancellationToken cancellationToken);
    }
}
