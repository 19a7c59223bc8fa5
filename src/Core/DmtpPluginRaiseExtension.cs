/*
 * Typed extension methods on IPluginManager raise the DMTP connection, message, routing, channel,
 * closing and file-transfer plugin events. Each method passes the matching plugin interface type
 * to the one shared RaiseAsync call, together with the resolver, the sending actor object and the
 * event arguments. It then returns that call's ValueTask<bool> unchanged. The class keeps no
 * state, and none of its methods calls another, so it adds no call order of its own.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using TouchSocket.Core;
using TouchSocket.Dmtp;
using TouchSocket.Dmtp.FileTransfer;
using TouchSocket.Dmtp.RemoteAccess;
using TouchSocket.Dmtp.RemoteStream;
using TouchSocket.Dmtp.RouterPackages;
using TouchSocket.Sockets;


namespace TouchSocket.Core
{
    /// <summary>
    /// Each PluginRaise attribute names one plugin interface, and each of the nine listed
    /// interfaces has exactly one Raise method below; adding an interface to one list means adding
    /// it to the other.
    /// </summary>
    [PluginRaise(typeof(IDmtpConnectingPlugin))]
    [PluginRaise(typeof(IDmtpConnectedPlugin))]
    [PluginRaise(typeof(IDmtpReceivedPlugin))]
    [PluginRaise(typeof(IDmtpRoutingPlugin))]
    [PluginRaise(typeof(IDmtpCreatedChannelPlugin))]
    [PluginRaise(typeof(IDmtpClosingPlugin))]
    [PluginRaise(typeof(IDmtpClosedPlugin))]
    [PluginRaise(typeof(IDmtpFileTransferredPlugin))]
    [PluginRaise(typeof(IDmtpFileTransferringPlugin))]
    internal static class DmtpPluginRaiseExtension
    {
        #region IDmtpConnectingPlugin

        /// <summary>
        /// The typeof argument, not the event-argument type, picks which plugins are raised:
        /// connecting and connected both take DmtpVerifyEventArgs, so this typeof is all that tells
        /// them apart.
        /// </summary>
        public static ValueTask<bool> RaiseIDmtpConnectingPluginAsync(this IPluginManager pluginManager, IResolver resolver, IDmtpActorObject sender, DmtpVerifyEventArgs e)
        {
            return pluginManager.RaiseAsync(typeof(IDmtpConnectingPlugin), resolver, sender, e);
        }

        #endregion IDmtpConnectingPlugin


        #region IDmtpConnectedPlugin

        /// <summary>
        /// Same signature as the connecting method, so a mistyped typeof here would still compile
        /// and quietly raise the wrong plugins.
        /// </summary>
        public static ValueTask<bool> RaiseIDmtpConnectedPluginAsync(this IPluginManager pluginManager, IResolver resolver, IDmtpActorObject sender, DmtpVerifyEventArgs e)
        {
            return pluginManager.RaiseAsync(typeof(IDmtpConnectedPlugin), resolver, sender, e);
        }

        #endregion IDmtpConnectedPlugin


        #region IDmtpReceivedPlugin

        /// <summary>
        /// The bool from RaiseAsync is passed back as is; giving it a meaning for the received
        /// message is left to the caller.
        /// </summary>
        public static ValueTask<bool> RaiseIDmtpReceivedPluginAsync(this IPluginManager pluginManager, IResolver resolver, IDmtpActorObject sender, DmtpMessageEventArgs e)
        {
            return pluginManager.RaiseAsync(typeof(IDmtpReceivedPlugin), resolver, sender, e);
        }

        #endregion IDmtpReceivedPlugin


        #region IDmtpRoutingPlugin

        /// <summary>
        /// Routing uses PackageRouterEventArgs under IDmtpRoutingPlugin, which is separate from
        /// IDmtpRouterPackagePlugin and its RouterPackageEventArgs.
        /// </summary>
        public static ValueTask<bool> RaiseIDmtpRoutingPluginAsync(this IPluginManager pluginManager, IResolver resolver, IDmtpActorObject sender, PackageRouterEventArgs e)
        {
            return pluginManager.RaiseAsync(typeof(IDmtpRoutingPlugin), resolver, sender, e);
        }

        #endregion IDmtpRoutingPlugin


        #region IDmtpCreatedChannelPlugin

        public static ValueTask<bool> RaiseIDmtpCreatedChannelPluginAsync(this IPluginManager pluginManager, IResolver resolver, IDmtpActorObject sender, CreateChannelEventArgs e)
        {
            return pluginManager.RaiseAsync(typeof(IDmtpCreatedChannelPlugin), resolver, sender, e);
        }

        #endregion IDmtpCreatedChannelPlugin


        #region IDmtpClosingPlugin

        /// <summary>
        /// Closing and closed take different argument types, ClosingEventArgs and ClosedEventArgs,
        /// so the compiler rejects a closed-event argument passed here.
        /// </summary>
        public static ValueTask<bool> RaiseIDmtpClosingPluginAsync(this IPluginManager pluginManager, IResolver resolver, IDmtpActorObject sender, ClosingEventArgs e)
        {
            return pluginManager.RaiseAsync(typeof(IDmtpClosingPlugin), resolver, sender, e);
        }

        #endregion IDmtpClosingPlugin


        #region IDmtpClosedPlugin

        public static ValueTask<bool> RaiseIDmtpClosedPluginAsync(this IPluginManager pluginManager, IResolver resolver, IDmtpActorObject sender, ClosedEventArgs e)
        {
            return pluginManager.RaiseAsync(typeof(IDmtpClosedPlugin), resolver, sender, e);
        }

        #endregion IDmtpClosedPlugin


        #region IDmtpFileTransferredPlugin

        public static ValueTask<bool> RaiseIDmtpFileTransferredPluginAsync(this IPluginManager pluginManager, IResolver resolver, IDmtpActorObject sender, FileTransferredEventArgs e)
        {
            return pluginManager.RaiseAsync(typeof(IDmtpFileTransferredPlugin), resolver, sender, e);
        }

        #endregion IDmtpFileTransferredPlugin


        #region IDmtpFileTransferringPlugin

        /// <summary>
        /// The transferring and transferred methods also differ only in plugin type and argument
        /// type; the call shape is the same.
        /// </summary>
        public static ValueTask<bool> RaiseIDmtpFileTransferringPluginAsync(this IPluginManager pluginManager, IResolver resolver, IDmtpActorObject sender, FileTransferringEventArgs e)
        {
            return pluginManager.RaiseAsync(typeof(IDmtpFileTransferringPlugin), resolver, sender, e);
        }

        #endregion IDmtpFileTransferringPlugin
    }
}
