using System;
using System.Threading.Tasks;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.RouterPackage
{
    /// <summary>
    /// 插件扩展
    /// </summary>
    public static class _DmtpRouterPackagePluginExtensions
    {
        #region 添加方法

        /// <summary>
        /// <inheritdoc cref="IDmtpRouterPackagePlugin.OnReceivedRouterPackage(IDmtpActorObject, RouterPackageEventArgs)"/>
        /// </summary>
        /// <param name="pluginManager"></param>
        /// <param name="func"></param>
        public static void AddDmtpRouterPackagePlugin(this IPluginManager pluginManager, Func<IDmtpActorObject, RouterPackageEventArgs, Task> func)
        {
            pluginManager.Add(typeof(IDmtpRouterPackagePlugin), func);
        }

        /// <summary>
        /// <inheritdoc cref="IDmtpRouterPackagePlugin.OnReceivedRouterPackage(IDmtpActorObject, RouterPackageEventArgs)"/>
        /// </summary>
        /// <param name="pluginManager"></param>
        /// <param name="action"></param>
        public static void AddDmtpRouterPackagePlugin(this IPluginManager pluginManager, Action<IDmtpActorObject> action)
        {
            // The original action is passed as the key the plugin manager stores for this wrapper.
            // The wrapper always continues the chain after running the action.
            pluginManager.Add(typeof(IDmtpRouterPackagePlugin), new Func<object, PluginEventArgs, Task>((sender, e) =>
            {
                // The sender is cast to IDmtpActorObject, the client passed by
                // ReceivedRouterPackageAsync.
                action.Invoke((IDmtpActorObject)sender);
                return e.InvokeNext();
            }), action);
        }

        /// <summary>
        /// <inheritdoc cref="IDmtpRouterPackagePlugin.OnReceivedRouterPackage(IDmtpActorObject, RouterPackageEventArgs)"/>
        /// </summary>
        /// <param name="pluginManager"></param>
        /// <param name="action"></param>
        public static void AddDmtpRouterPackagePlugin(this IPluginManager pluginManager, Action action)
        {
            pluginManager.Add(typeof(IDmtpRouterPackagePlugin), action);
        }

        /// <summary>
        /// <inheritdoc cref="IDmtpRouterPackagePlugin.OnReceivedRouterPackage(IDmtpActorObject, RouterPackageEventArgs)"/>
        /// </summary>
        /// <param name="pluginManager"></param>
        /// <param name="func"></param>
        public static void AddDmtpRouterPackagePlugin(this IPluginManager pluginManager, Func<RouterPackageEventArgs, Task> func)
        {
            pluginManager.Add(typeof(IDmtpRouterPackagePlugin), func);
        }

        /// <summary>
        /// <inheritdoc cref="IDmtpRouterPackagePlugin.OnReceivedRouterPackage(IDmtpActorObject, RouterPackageEventArgs)"/>
        /// </summary>
        /// <param name="pluginManager"></param>
        /// <param name="func"></param>
        public static void AddDmtpRouterPackagePlugin(this IPluginManager pluginManager, Func<IDmtpActorObject, Task> func)
        {
            // The callback is awaited before the next plugin, so plugins run one after another in
            // the order they were added.
            pluginManager.Add(typeof(IDmtpRouterPackagePlugin), new Func<object, PluginEventArgs, Task>(async (sender, e) =>
            {
                await func.Invoke((IDmtpActorObject)sender).ConfigureDefaultAwait();
                // Without InvokeNext, later router package plugins would not run.
                await e.InvokeNext().ConfigureDefaultAwait();
            }), func);
        }

        /// <summary>
        /// <inheritdoc cref="IDmtpRouterPackagePlugin.OnReceivedRouterPackage(IDmtpActorObject, RouterPackageEventArgs)"/>
        /// </summary>
        /// <param name="pluginManager"></param>
        /// <param name="func"></param>
        public static void AddDmtpRouterPackagePlugin(this IPluginManager pluginManager, Func<Task> func)
        {
            pluginManager.Add(typeof(IDmtpRouterPackagePlugin), func);
        }
        #endregion 添加方法
    }
}
