using System.Threading.Tasks;
using TouchSocket.Core;
using TouchSocket.Sockets;

namespace TouchSocket.Dmtp.RouterPackage
{
    /// <summary>
    /// Dmtp路由包插件
    /// </summary>
    [DynamicMethod]
    public interface IDmtpRouterPackagePlugin : IPlugin
    {
        /// <summary>
        /// 收到路由包
        /// </summary>
        /// <param name="client"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        Task OnReceivedRouterPackage(IDmtpActorObject client, RouterPackageEventArgs e);
    }
}
