using System.Threading.Tasks;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.RemoteAccess
{
    /// <summary>
    /// 当收到服务器访问后
    /// </summary>
    [DynamicMethod]
    public partial interface IDmtpRemoteAccessingPlugin : IPlugin
    {
        /// <summary>
        /// 当收到服务器访问后
        /// </summary>
        /// <param name="client"></param>
        /// <param name="e"></param>
        Task OnRemoteAccessing(IDmtpActorObject client, RemoteAccessingEventArgs e);
    }
}
