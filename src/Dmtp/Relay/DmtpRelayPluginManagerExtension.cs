/*
 * Registers the relay feature on a plugin manager. A fresh DmtpRelayOption is created, the
 * caller's delegate configures it, and a DmtpRelayFeature is built from it and the manager's
 * resolver. That feature is added to the manager and returned to the caller.
 */
using System;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// DmtpRelayPluginManagerExtension
    /// </summary>
    public static class DmtpRelayPluginManagerExtension
    {
        /// <summary>
        /// 添加中继功能。
        /// </summary>
        /// <param name="pluginManager"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public static DmtpRelayFeature UseDmtpRelay(this IPluginManager pluginManager, Action<DmtpRelayOption> options)
        {
            var dmtpRelayOption = new DmtpRelayOption();
            // The delegate runs before the feature is constructed, so the feature only ever sees
            // settings the caller has already applied; a null delegate throws here and nothing is
            // registered.
            options.Invoke(dmtpRelayOption);
            var plugin = new DmtpRelayFeature(dmtpRelayOption, pluginManager.Resolver);
            // The feature is registered under the DmtpRelayFeature type, and the same instance is
            // returned to the caller.
            pluginManager.Add<DmtpRelayFeature>(plugin);
            return plugin;
        }

        /// <summary>
        /// 添加中继功能。
        /// </summary>
        /// <param name="pluginManager"></param>
        /// <returns></returns>
        public static DmtpRelayFeature UseDmtpRelay(this IPluginManager pluginManager) => UseDmtpRelay(pluginManager, options => { });
    }
}
