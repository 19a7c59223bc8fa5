/*
 * Registers the route-package feature on a plugin manager. A fresh option object with default
 * values is given to the caller's configuration delegate and then used to build the feature. The
 * feature is added to the manager and returned, so the caller can keep a reference to it.
 */
using System;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.RouterPackages
{
    /// <summary>
    /// DmtpRouterPackagePluginManagerExtension
    /// </summary>
    public static class DmtpRouterPackagePluginManagerExtension
    {
        /// <summary>
        /// 添加<see cref="TouchSocket.Dmtp.RouterPackages.DmtpRouterPackageFeature"/>插件
        /// </summary>
        /// <param name="pluginManager"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public static TouchSocket.Dmtp.RouterPackages.DmtpRouterPackageFeature UseDmtpRouterPackage(this IPluginManager pluginManager, Action<TouchSocket.Dmtp.RouterPackages.DmtpRouterPackageOption> options)
        {
            var dmtpRouterPackageOption = new TouchSocket.Dmtp.RouterPackages.DmtpRouterPackageOption();

            // This runs before the feature is built, so the caller can change StartProtocol from
            // its default of 60. A null delegate throws here.
            options.Invoke(dmtpRouterPackageOption);

            var plugin = new TouchSocket.Dmtp.RouterPackages.DmtpRouterPackageFeature(dmtpRouterPackageOption);
            pluginManager.Add<TouchSocket.Dmtp.RouterPackages.DmtpRouterPackageFeature>(plugin);
            return plugin;
        }

        /// <summary>
        /// 添加<see cref="TouchSocket.Dmtp.RouterPackages.DmtpRouterPackageFeature"/>插件
        /// </summary>
        /// <param name="pluginManager"></param>
        /// <returns></returns>
        public static TouchSocket.Dmtp.RouterPackages.DmtpRouterPackageFeature UseDmtpRouterPackage(this IPluginManager pluginManager)
        {
            // The parameterless form passes an empty configuration, which leaves every option at
            // its default.
            return UseDmtpRouterPackage(pluginManager, options =>
            {
            });
        }
    }
}
