using System.Threading.Tasks;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// 当客户端注册端口后的触发
    /// </summary>
    [DynamicMethod]
    public interface IDmtpRelayRegisteringPlugin : IPlugin
    {
        /// <summary>
        /// 当客户端请求中继时候
        /// </summary>
        Task OnDmtpRelayRegistering(IDmtpActorObject client, DmtpRelayRegisteringEventArgs e);
    }
}
