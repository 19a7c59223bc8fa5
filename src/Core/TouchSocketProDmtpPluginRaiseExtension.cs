/*
 * Extension methods on IPluginManager raise the router-package, remote-stream, remote-accessed and
 * remote-accessing plugin events. Like the other raise helpers, each method hands RaiseAsync the
 * plugin interface type, the resolver, the sender and a typed event argument, then returns the
 * ValueTask<bool> it gives back. No state is kept, and the methods can be called in any order.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using TouchSocket.Dmtp;
using TouchSocket.Dmtp.FileTransfer;
using TouchSocket.Dmtp.RemoteAccess;
using TouchSocket.Dmtp.RemoteStream;
using TouchSocket.Dmtp.RouterPackages;
using TouchSocket.Sockets;

namespace TouchSocket.Core
{
    /// <summary>
    /// The four interfaces listed here match the four Raise methods below one to one.
    /// </summary>
    [PluginRaise(typeof(IDmtpRouterPackagePlugin))]
    [PluginRaise(typeof(IDmtpRemoteStreamPlugin))]
    [PluginRaise(typeof(IDmtpRemoteAccessedPlugin))]
    [PluginRaise(typeof(IDmtpRemoteAccessingPlugin))]

    internal static class TouchSocketProDmtpPluginRaiseExtension
    {
        #region IDmtpRouterPackagePlugin

        /// <summary>
        /// Router packages use RouterPackageEventArgs; this is distinct from the routing plugin,
        /// which uses PackageRouterEventArgs.
        /// </summary>
        public static ValueTask<bool> RaiseIDmtpRouterPackagePluginAsync(this IPluginManager pluginManager, IResolver resolver, IDmtpActorObject sender, RouterPackageEventArgs e)
        {
            return pluginManager.RaiseAsync(typeof(IDmtpRouterPackagePlugin), resolver, sender, e);
        }

        #endregion IDmtpRouterPackagePlugin


        #region IDmtpRemoteStreamPlugin

        /// <summary>
        /// The remote-stream event carries LoadingStreamEventArgs rather than an argument type
        /// named after the plugin.
        /// </summary>
        public static ValueTask<bool> RaiseIDmtpRemoteStreamPluginAsync(this IPluginManager pluginManager, IResolver resolver, IDmtpActorObject sender, LoadingStreamEventArgs e)
        {
            return pluginManager.RaiseAsync(typeof(IDmtpRemoteStreamPlugin), resolver, sender, e);
        }

        #endregion IDmtpRemoteStreamPlugin


        #region IDmtpRemoteAccessedPlugin

        public static ValueTask<bool> RaiseIDmtpRemoteAccessedPluginAsync(this IPluginManager pluginManager, IResolver resolver, IDmtpActorObject sender, RemoteAccessedEventArgs e)
        {
            return pluginManager.RaiseAsync(typeof(IDmtpRemoteAccessedPlugin), resolver, sender, e);
        }

        #endregion IDmtpRemoteAccessedPlugin


        #region IDmtpRemoteAccessingPlugin

        /// <summary>
        /// Accessing and accessed take separate argument types, so each call site must use the
        /// method that matches its argument.
        /// </summary>
        public static ValueTask<bool> RaiseIDmtpRemoteAccessingPluginAsync(this IPluginManager pluginManager, IResolver resolver, IDmtpActorObject sender, RemoteAccessingEventArgs e)
        {
            return pluginManager.RaiseAsync(typeof(IDmtpRemoteAccessingPlugin), resolver, sender, e);
        }

        #endregion IDmtpRemoteAccessingPlugin
    }
}
