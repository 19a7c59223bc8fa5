/*
 * Plugs the relay into each Dmtp connection: while a connection is being set up it attaches a
 * DmtpRelayActor with the option's protocol flags, and for each received message it lets that
 * actor claim relay messages before later plugins see them. The same feature serves both ends;
 * resolving an IRelayService from the container is what gives the actors the service role.
 * Registering and unregistering requests reach the IDmtpRelayRegisteringPlugin and
 * IDmtpRelayUnregisteringPlugin chains through the plugin manager captured when the feature is
 * loaded.
 */
using System.Threading.Tasks;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// 中继功能插件
    /// </summary>
    public class DmtpRelayFeature : PluginBase, IDmtpConnectingPlugin, IDmtpReceivedPlugin, IDmtpFeature
    {
        private readonly DmtpRelayOption m_option;
        private readonly IRelayService m_relayService;
        private IPluginManager m_pluginManager;

        /// <summary>
        /// 中继功能插件
        /// </summary>
        /// <param name="option">配置</param>
        /// <param name="resolver">解析器，注册了<see cref="IRelayService"/>时为服务端</param>
        public DmtpRelayFeature(DmtpRelayOption option, IResolver resolver)
        {
            ThrowHelper.ThrowIfNull(option, nameof(option));
            this.m_option = option;
            this.m_relayService = resolver.Resolve(typeof(IRelayService)) as IRelayService;
        }

        /// <inheritdoc/>
        public ushort ReserveProtocolSize => 5;

        /// <inheritdoc/>
        public ushort StartProtocol => this.m_option.StartProtocol;

        /// <summary>
        /// 配置项
        /// </summary>
        public DmtpRelayOption Option => this.m_option;

        /// <inheritdoc/>
        public async Task OnDmtpConnecting(IDmtpActorObject client, DmtpVerifyEventArgs e)
        {
            // One actor per connection, wired to raise this feature's plugin chains.
            var actor = new DmtpRelayActor(client.DmtpActor, this.m_relayService)
            {
                OnRegisteringAsync = this.OnRegisteringAsync,
                OnUnregisteringAsync = this.OnUnregisteringAsync
            };
            actor.SetProtocolFlags(this.m_option.StartProtocol);
            client.DmtpActor.TryAddActor(actor);
            // Passed on only after the actor is added, so later connecting plugins already find
            // it.
            await e.InvokeNext().ConfigureDefaultAwait();
        }

        /// <inheritdoc/>
        public async Task OnDmtpReceived(IDmtpActorObject client, DmtpMessageEventArgs e)
        {
            // A connection without the actor, or a message under another protocol flag, goes on to
            // the next plugin.
            if (client.DmtpActor.GetActor<DmtpRelayActor>() is DmtpRelayActor actor
                && await actor.InputReceivedData(e.DmtpMessage).ConfigureDefaultAwait())
            {
                // Relay messages end here: Handled is set and the chain is not continued.
                e.Handled = true;
                return;
            }
            await e.InvokeNext().ConfigureDefaultAwait();
        }

        /// <inheritdoc/>
        protected override void Loaded(IPluginManager pluginManager)
        {
            base.Loaded(pluginManager);
            // Kept for OnRegisteringAsync and OnUnregisteringAsync, which raise plugins on this
            // same manager.
            this.m_pluginManager = pluginManager;
        }

        private async Task OnRegisteringAsync(IDmtpActor actor, DmtpRelayRegisteringEventArgs e)
        {
            // Raised with the asking connection's own client and resolver, so plugins can tell
            // which connection asks.
            await this.m_pluginManager.RaiseIDmtpRelayRegisteringPluginAsync(actor.Client.Resolver, actor.Client, e).ConfigureDefaultAwait();
        }

        private async Task OnUnregisteringAsync(IDmtpActor actor, DmtpRelayUnregisteringEventArgs e)
        {
            await this.m_pluginManager.RaiseIDmtpRelayUnregisteringPluginAsync(actor.Client.Resolver, actor.Client, e).ConfigureDefaultAwait();
        }
    }
}
