/*
 * Plugin that attaches a route-package actor to each Dmtp connection while it is connecting, then
 * passes received messages to that actor. The actor gets the option's start protocol and a
 * callback that raises the route-package plugin event through the plugin manager stored in Loaded.
 * Loaded must therefore run before any package arrives. Messages the actor does not consume
 * continue down the plugin chain.
 */
using System;
using System.Threading.Tasks;
using TouchSocket.Core;
using TouchSocket.Sockets;

namespace TouchSocket.Dmtp.RouterPackages
{
    /// <summary>
    /// 路由包插件
    /// </summary>
    public class DmtpRouterPackageFeature : PluginBase, IDmtpConnectingPlugin, IDmtpReceivedPlugin, IDmtpFeature
    {
        /// <summary>
        ///  路由包插件
        /// </summary>
        public DmtpRouterPackageFeature(DmtpRouterPackageOption option)
        {
            AuthorizedHelper.U32u4234u234u5u88ds8sd8hjjrs8djhc();
            // A null option throws here, because StartProtocol and the actor's protocol flags are
            // both read from it later.
            ThrowHelper.ThrowIfNull(option, nameof(option));
            this.m_option = option;
        }

        private readonly DmtpRouterPackageOption m_option;
        private IPluginManager m_pluginManager;

        /// <inheritdoc/>
        protected override void Loaded(IPluginManager pluginManager)
        {
            base.Loaded(pluginManager);
            // Kept for ReceivedRouterPackageAsync, which raises route-package plugins for every
            // connection this feature serves.
            this.m_pluginManager = pluginManager;
        }

        /// <inheritdoc/>
        public ushort ReserveProtocolSize => 5;

        /// <inheritdoc/>
        public ushort StartProtocol => this.m_option.StartProtocol;

        /// <summary>
        /// 路由包配置类
        /// </summary>
        public DmtpRouterPackageOption Option => this.m_option;

        /// <inheritdoc/>
        public async Task OnDmtpConnecting(IDmtpActorObject client, DmtpVerifyEventArgs e)
        {
            var actor = new DmtpRouterPackageActor(client.DmtpActor)
            {
                ReceivedRouterPackageAsync = this.ReceivedRouterPackageAsync,
            };
            // ReserveProtocolSize reports 5, so with the default start of 60 this feature claims
            // protocols 60 through 64.
            actor.SetProtocolFlags(this.m_option.StartProtocol);
            client.DmtpActor.TryAddActor(actor);

            await e.InvokeNext().ConfigureDefaultAwait();
        }

        /// <inheritdoc/>
        public async Task OnDmtpReceived(IDmtpActorObject client, DmtpMessageEventArgs e)
        {
            var fsActor = client.DmtpActor.GetActor<DmtpRouterPackageActor>();
            if (fsActor is not null)
            {
                // A true result means the actor consumed the message. The message is marked
                // handled and later plugins are skipped. Otherwise the message is passed on.
                if (await fsActor.InputReceivedData(e.DmtpMessage).ConfigureDefaultAwait())
                {
                    e.Handled = true;
                    return;
                }
            }
            await e.InvokeNext().ConfigureDefaultAwait();
        }

        private async Task ReceivedRouterPackageAsync(IDmtpActor actor, RouterPackageEventArgs e)
        {
            // The connection's own resolver and client are passed along, so handlers see the
            // connection the package arrived on.
            await this.m_pluginManager.RaiseIDmtpRouterPackagePluginAsync(actor.Client.Resolver, actor.Client, e).ConfigureDefaultAwait();
        }
    }
}
