using System;
using System.Threading.Tasks;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.RouterPackage
{
    /// <summary>
    /// Dmtp流路由功能插件
    /// </summary>
    public class DmtpRouterPackageFeature : PluginBase, IDmtpConnectingPlugin, IDmtpReceivedPlugin, IDmtpFeature
    {
        private readonly DmtpRouterPackageOption m_option;
        private IPluginManager m_pluginManager;

        /// <summary>
        /// 实例化Dmtp路由功能插件
        /// </summary>
        /// <param name="option">Dmtp路由功能配置</param>
        /// <exception cref="ArgumentNullException"></exception>
        public DmtpRouterPackageFeature(DmtpRouterPackageOption option)
        {
            // Runs before the option null check.
            AuthorizedHelper.U32u4234u234u5u88ds8sd8hjjrs8djhc();

            if (option == null)
            {
                throw new ArgumentNullException(nameof(option));
            }

            this.m_option = option;
        }

        /// <inheritdoc/>
        protected override void Loaded(IPluginManager pluginManager)
        {
            base.Loaded(pluginManager);
            this.m_pluginManager = pluginManager;
        }

        /// <summary>
        /// 保留协议大小。用于协议定义，是连续的。
        /// </summary>
        public ushort ReserveProtocolSize => 5;

        /// <summary>
        /// 起始协议标识
        /// </summary>
        public ushort StartProtocol => this.m_option.StartProtocol;

        /// <summary>
        /// Dmtp流协议功能
        /// </summary>
        public DmtpRouterPackageOption Option => this.m_option;

        /// <summary>
        /// 客户端正在验证。验证时，框架已经确定协议符合标准要求。
        /// </summary>
        /// <param name="client"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public async Task OnDmtpConnecting(IDmtpActorObject client, DmtpVerifyEventArgs e)
        {
            // Created during connecting, so the actor is in place before any message arrives.
            var actor = new DmtpRouterPackageActor(client.DmtpActor)
            {
                ReceivedRouterPackageAsync = this.ReceivedRouterPackageAsync
            };
            // The sender and the receiver must use the same StartProtocol, or the flags will not
            // match and messages pass through unhandled.
            actor.SetProtocolFlags(this.m_option.StartProtocol);
            client.DmtpActor.TryAddActor(actor);
            await e.InvokeNext().ConfigureDefaultAwait();
        }

        /// <inheritdoc/>
        public async Task OnDmtpReceived(IDmtpActorObject client, DmtpMessageEventArgs e)
        {
            var routerPackageActor = client.DmtpActor.GetActor<DmtpRouterPackageActor>();
            if (routerPackageActor != null)
            {
                if (await routerPackageActor.InputReceivedData(e.DmtpMessage).ConfigureDefaultAwait())
                {
                    // Handled stops later received-plugins from processing this message.
                    e.Handled = true;
                    return;
                }
            }
            await e.InvokeNext().ConfigureDefaultAwait();
        }

        private async Task ReceivedRouterPackageAsync(IDmtpActor actor, RouterPackage.RouterPackageEventArgs e)
        {
            // The client's Resolver and the client itself are passed into the raise, and the
            // client becomes the plugin's sender.
            await this.m_pluginManager.RaiseAsync(typeof(IDmtpRouterPackagePlugin), actor.Client.Resolver, actor.Client, e).ConfigureDefaultAwait();
        }
    }
}
