/*
 * Adds remote access to a Dmtp plugin pipeline. The extension methods build a RemoteAccessOption,
 * let the caller configure it, and register a RemoteAccessFeature with the plugin manager. While a
 * Dmtp connection is being verified, the feature attaches a DmtpRemoteAccessActor to the client's
 * actor. That actor's accessing and accessed callbacks are routed back through the plugin manager
 * to IDmtpRemoteAccessingPlugin and IDmtpRemoteAccessedPlugin. Each received Dmtp message goes to
 * that actor first and only reaches later plugins if the actor does not consume it. The plugin
 * manager is captured in Loaded, which the callbacks depend on.
 */
using System;
using System.Threading.Tasks;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.RemoteAccess
{
    /// <summary>
    /// RemoteAccessPluginManagerExtension
    /// </summary>
    public static class RemoteAccessPluginManagerExtension
    {
        /// <summary>
        /// 使用Dmtp远程访问功能
        /// </summary>
        /// <param name="pluginManager"></param>
        /// <param name="options"></param>
        public static RemoteAccessFeature UseDmtpRemoteAccess(this IPluginManager pluginManager, Action<RemoteAccessOption> options)
        {
            var option = new RemoteAccessOption();
            // A null options delegate throws NullReferenceException here, before any feature is
            // created or registered.
            options.Invoke(option);
            var feature= new RemoteAccessFeature(option);
            // The instance registered is the one returned, so the caller can still read its Option
            // after registration.
            pluginManager.Add<RemoteAccessFeature>(feature);
            return feature;
        }

        /// <summary>
        /// 使用Dmtp远程访问功能
        /// </summary>
        /// <param name="pluginManager"></param>
        public static RemoteAccessFeature UseDmtpRemoteAccess(this IPluginManager pluginManager)
        {
            // An empty configure action keeps every default, including a StartProtocol of 50.
            return UseDmtpRemoteAccess(pluginManager, (options) => { });
        }
    }

    /// <summary>
    /// 远程访问配置
    /// </summary>
    public class RemoteAccessOption : DmtpFeatureOption
    {
        /// <inheritdoc/>
        public RemoteAccessOption()
        {
            this.StartProtocol = 50;
        }
    }

    /// <summary>
    /// 提供远程访问DmtpRPC协议功能。
    /// </summary>
    public class RemoteAccessFeature : PluginBase, IDmtpConnectingPlugin, IDmtpReceivedPlugin, IDmtpFeature
    {
        private readonly RemoteAccessOption m_option;
        private IPluginManager m_pluginManager;

        /// <inheritdoc/>
        public RemoteAccessFeature(RemoteAccessOption option)
        {
            AuthorizedHelper.ThrowIfNotAuthorized();
            ThrowHelper.ThrowIfNull(option, nameof(option));
            this.m_option = option;
        }

        /// <inheritdoc/>
        public ushort ReserveProtocolSize => 5;

        /// <inheritdoc/>
        public ushort StartProtocol => this.m_option.StartProtocol;

        /// <summary>
        /// 配置项
        /// </summary>
        public RemoteAccessOption Option => this.m_option;

        /// <inheritdoc/>
        public async Task OnDmtpConnecting(IDmtpActorObject client, DmtpVerifyEventArgs e)
        {
            // Each connecting client gets its own actor, whose callbacks are bound to this feature
            // instance.
            var actor = new DmtpRemoteAccessActor(client.DmtpActor)
            {
                OnRemoteAccessingAsync = this.OnRemoteAccessingAsync,
                OnRemoteAccessedAsync = this.OnRemoteAccessedAsync
            };
            // The actor's flags come from the same option value that StartProtocol exposes, so the
            // two stay in agreement.
            actor.SetProtocolFlags(this.m_option.StartProtocol);
            // The actor is attached before InvokeNext, so later plugins in the connecting chain
            // can already look it up.
            client.DmtpActor.TryAddActor(actor);
            await e.InvokeNext().ConfigureDefaultAwait();
        }

        /// <inheritdoc/>
        public async Task OnDmtpReceived(IDmtpActorObject client, DmtpMessageEventArgs e)
        {
            // If no remote access actor is attached, or it is of another type, the message passes
            // straight to the next plugin.
            if (client.DmtpActor.GetRemoteAccessActor() is DmtpRemoteAccessActor actor)
            {
                if (await actor.InputReceivedData(e.DmtpMessage).ConfigureDefaultAwait())
                {
                    // Setting Handled and returning without InvokeNext stops the chain for
                    // messages the actor recognised.
                    e.Handled = true;
                    return;
                }
            }
            await e.InvokeNext().ConfigureDefaultAwait();
        }

        /// <inheritdoc/>
        protected override void Loaded(IPluginManager pluginManager)
        {
            base.Loaded(pluginManager);
            // The stored manager is used by both callbacks below; before Loaded runs it is null.
            this.m_pluginManager = pluginManager;
        }

        private async Task OnRemoteAccessedAsync(IDmtpActor actor, RemoteAccessedEventArgs e)
        {
            // Plugins are raised with the client's own resolver, and actor.Client is passed as the
            // sender.
            await this.m_pluginManager.RaiseIDmtpRemoteAccessedPluginAsync(actor.Client.Resolver, actor.Client, e)
                .ConfigureDefaultAwait();
        }

        private async Task OnRemoteAccessingAsync(IDmtpActor actor, RemoteAccessingEventArgs e)
        {
            await this.m_pluginManager.RaiseIDmtpRemoteAccessingPluginAsync(actor.Client.Resolver, actor.Client, e)
                .ConfigureDefaultAwait();
        }
    }
}
