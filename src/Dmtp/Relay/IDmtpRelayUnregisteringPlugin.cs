using System.Threading.Tasks;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// 当客户端卸载端口后的触发
    /// </summary>
    [DynamicMethod]
    public interface IDmtpRelayUnregisteringPlugin : IPlugin
    {
        /// <summary>
        /// 当客户端卸载端口后的触发
        /// </summary>
        Task OnDmtpRelayUnregistering(IDmtpActorObject client, DmtpRelayUnregisteringEventArgs e);
    }
}
