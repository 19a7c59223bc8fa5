/*
 * Two extension methods on IPluginManager raise the relay registering and relay unregistering
 * plugin events. Each one forwards the plugin interface type, the resolver, the sender and its own
 * event-argument type to RaiseAsync and returns that result without change.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using TouchSocket.Dmtp;
using TouchSocket.Dmtp.Relay;

namespace TouchSocket.Core
{
    /// <summary>
    /// One PluginRaise attribute per relay interface, matching the two methods below one to one.
    /// </summary>
    [PluginRaise(typeof(IDmtpRelayRegisteringPlugin))]
    [PluginRaise(typeof(IDmtpRelayUnregisteringPlugin))]
    internal static class DmtpRelayPluginRaiseExtension
    {
        #region IDmtpRelayRegisteringPlugin

        public static ValueTask<bool> RaiseIDmtpRelayRegisteringPluginAsync(this IPluginManager pluginManager, IResolver resolver, IDmtpActorObject sender, DmtpRelayRegisteringEventArgs e)
        {
            return pluginManager.RaiseAsync(typeof(IDmtpRelayRegisteringPlugin), resolver, sender, e);
        }

        #endregion IDmtpRelayRegisteringPlugin


        #region IDmtpRelayUnregisteringPlugin

        /// <summary>
        /// Unregistering uses its own argument type, DmtpRelayUnregisteringEventArgs, so a
        /// registering argument cannot be passed here by mistake.
        /// </summary>
        public static ValueTask<bool> RaiseIDmtpRelayUnregisteringPluginAsync(this IPluginManager pluginManager, IResolver resolver, IDmtpActorObject sender, DmtpRelayUnregisteringEventArgs e)
        {
            return pluginManager.RaiseAsync(typeof(IDmtpRelayUnregisteringPlugin), resolver, sender, e);
        }

        #endregion IDmtpRelayUnregisteringPlugin
    }
}
