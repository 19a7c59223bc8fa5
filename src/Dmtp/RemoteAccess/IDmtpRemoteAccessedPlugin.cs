using System.Threading.Tasks;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.RemoteAccess
{
    /// <summary>
    /// 当收到服务器访问后触发的插件
    /// </summary>
    [DynamicMethod]
    public partial interface IDmtpRemoteAccessedPlugin : IPlugin
    {
        /// <summary>
        /// 当收到服务器访问后触发的插件
        /// </summary>
        /// <param name="client"></param>
        /// <param name="e"></param>
        Task OnRemoteAccessed(IDmtpActorObject client, RemoteAccessedEventArgs e);
    }
}
