using System;
using System.Collections.Concurrent;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.RouterPackage
{
    /// <summary>
    /// 插件管理器扩展
    /// </summary>
    public static class DmtpRouterPackagePluginManagerExtension
    {
        /// <summary>
        /// 使用流入的协议插件。
        /// </summary>
        /// <param name="pluginManager"></param>
        /// <param name="options"></param>
        public static DmtpRouterPackageFeature UseDmtpRouterPackage(this IPluginManager pluginManager, Action<DmtpRouterPackageOption> options)
        {
            var opt = new DmtpRouterPackageOption();
            // Options are applied before the feature is built, since the feature reads
            // StartProtocol when peers connect.
            options.Invoke(opt);
            var plugin = new DmtpRouterPackageFeature(opt);
            pluginManager.Add(plugin);
            return plugin;
        }

        /// <summary>
        /// 使用流入的协议插件。
        /// </summary>
        /// <param name="pluginManager"></param>
        public static DmtpRouterPackageFeature UseDmtpRouterPackage(this IPluginManager pluginManager)
        {
            // Default options, so the request and response flags are 60 and 61.
            return pluginManager.UseDmtpRouterPackage(options =>
            {
                
            });
        }
    }
}
