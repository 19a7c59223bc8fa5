using System.Threading.Tasks;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.RouterPackages
{
    /// <summary>
    /// 当收到路由包后触发的事件
    /// </summary>
    [DynamicMethod]
    public interface IDmtpRouterPackagePlugin : IPlugin
    {
        /// <summary>
        /// 当收到路由包后触发的事件。
        /// </summary>
        Task OnReceivedRouterPackage(IDmtpActorObject client, RouterPackageEventArgs e);
    }
}
