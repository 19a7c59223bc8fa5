/*
 * Plugin that gives each DMTP connection a remote-stream actor and routes incoming messages to it.
 * While a connection is being verified, OnDmtpConnecting builds a DmtpRemoteStreamActor on the
 * protocol numbers from the option and attaches it to the connection. OnDmtpReceived hands each
 * message to that actor and stops the chain when the actor consumes it. Load requests reach user
 * code through OnLoadingStreamAsync, which raises IDmtpRemoteStreamPlugin handlers through the
 * plugin manager stored in Loaded.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using TouchSocket.Core;
using TouchSocket.Sockets;

namespace TouchSocket.Dmtp.RemoteStream;

/// <summary>
/// Dmtp远程流插件
/// </summary>
[PluginOption]
public class DmtpRemoteStreamFeature : PluginBase, IDmtpConnectingPlugin, IDmtpReceivedPlugin, IDmtpFeature
{
    private readonly DmtpRemoteStreamOption m_option;
    /// <summary>
    /// One dictionary is created per feature and passed to every actor it creates, so all
    /// connections served by this plugin share it.
    /// </summary>
    private readonly ConcurrentDictionary<int, LoadingStreamEventArgs> m_remoteStreams = new ConcurrentDictionary<int, LoadingStreamEventArgs>();
    private IPluginManager m_pluginManager;

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="option"></param>
    /// <exception cref="ArgumentNullException"></exception>
    public DmtpRemoteStreamFeature(DmtpRemoteStreamOption option)
    {
        AuthorizedHelper.U32u4234u234u5u88ds8sd8hjjrs8djhc();
        option.ThrowIfNull(nameof(option));
        this.m_option = option;
    }

    /// <inheritdoc/>
    public ushort ReserveProtocolSize => 5;

    /// <inheritdoc/>
    public ushort StartProtocol => this.m_option.StartProtocol;

    /// <summary>
    /// 配置
    /// </summary>
    public DmtpRemoteStreamOption Option => this.m_option;

    /// <inheritdoc/>
    protected override void Loaded(IPluginManager pluginManager)
    {
        base.Loaded(pluginManager);
        this.m_pluginManager = pluginManager;
    }

    private async Task OnLoadingStreamAsync(IDmtpActor actor, LoadingStreamEventArgs e)
    {
        // Uses the manager stored in Loaded, so this only works once the plugin has been added to
        // a manager.
        await this.m_pluginManager.RaiseIDmtpRemoteStreamPluginAsync(actor.Client.Resolver, actor.Client, e).ConfigureDefaultAwait();
    }

    /// <inheritdoc/>
    public async Task OnDmtpConnecting(IDmtpActorObject client, DmtpVerifyEventArgs e)
    {
        // A new actor is made for each connection, but every one of them gets the shared
        // dictionary and the same load hook.
        var actor = new DmtpRemoteStreamActor(client.DmtpActor, this.m_remoteStreams)
        {
            OnLoadingStreamAsync = this.OnLoadingStreamAsync
        };
        actor.SetProtocolFlags(this.m_option.StartProtocol);
        // The actor is attached before InvokeNext, so later plugins in the connecting chain can
        // already find it through GetRemoteStreamActor.
        client.DmtpActor.TryAddActor(actor);
        await e.InvokeNext().ConfigureDefaultAwait();
    }

    /// <inheritdoc/>
    public async Task OnDmtpReceived(IDmtpActorObject client, DmtpMessageEventArgs e)
    {
        if (client.DmtpActor.GetRemoteStreamActor() is DmtpRemoteStreamActor actor)
        {
            // A true result means the actor took the message; it is then marked handled and the
            // remaining received plugins are not invoked.
            if (await actor.InputReceivedData(e.DmtpMessage).ConfigureDefaultAwait())
            {
                e.Handled = true;
                return;
            }
        }
        await e.InvokeNext().ConfigureDefaultAwait();
    }
}
