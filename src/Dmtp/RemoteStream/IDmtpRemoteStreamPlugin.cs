using System.Threading.Tasks;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.RemoteStream
{
    /// <summary>
    /// 当远程需要获取本地流时触发。
    /// </summary>
    [DynamicMethod]
    public interface IDmtpRemoteStreamPlugin : IPlugin
    {
        /// <summary>
        /// 当远程需要获取本地流时触发。
        /// </summary>
        Task OnLoadingStream(IDmtpActorObject client, LoadingStreamEventArgs e);
    }
}
