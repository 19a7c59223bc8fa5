using System;
using System.Threading.Tasks;
using TouchSocket.Core;
using TouchSocket.Dmtp.RouterPackages;
using TouchSocket.Sockets;

namespace TouchSocket.Dmtp.RouterPackages
{
    /// <summary>
    /// 通讯路由插件扩展
    /// </summary>
    public static class _DmtpRouterPackagePluginExtensions
    {
        /// <summary>
        /// 添加路由包插件
        /// <para>
        ///     实现<see cref="IDmtpRouterPackagePlugin"/>
        ///  <para>
        /// delegate Task RouterPackageEventHandler&lt;in TClient&gt;(TClient client, RouterPackageEventArgs e) where TClient : IDmtpActorObject;
        /// </para>
        /// </para>
        /// </summary>
        /// <param name="pluginManager"></param>
        /// <param name="func"></param>
        public static void AddDmtpRouterPackagePlugin(this IPluginManager pluginManager, Func<IDmtpActorObject, RouterPackageEventArgs, Task> func)
        {
            // The handler gets both the client and the event args, and it decides itself whether
            // to call InvokeNext.
            pluginManager.Add<IDmtpActorObject, RouterPackageEventArgs>(typeof(IDmtpRouterPackagePlugin), func);
        }

        /// <summary>
        /// 添加路由包插件
        /// <para>
        ///     实现<see cref="IDmtpRouterPackagePlugin"/>
        /// </para>
        /// </summary>
        /// <param name="pluginManager"></param>
        /// <param name="action"></param>
        public static void AddDmtpRouterPackagePlugin(this IPluginManager pluginManager, Action<IDmtpActorObject> action)
        {
            // This wrapper runs the action and then always passes the event on, so an action-only
            // handler never stops the chain.
            pluginManager.Add(typeof(IDmtpRouterPackagePlugin), (sender, e) =>
            {
                // The sender is cast to IDmtpActorObject, so the plugin manager must raise this
                // event with such a sender.
                action.Invoke((IDmtpActorObject)sender);
                return e.InvokeNext();
            }, action);
        }

        /// <summary>
        /// 添加路由包插件
        /// <para>
        ///     实现<see cref="IDmtpRouterPackagePlugin"/>
        /// </para>
        /// </summary>
        /// <param name="pluginManager"></param>
        /// <param name="action"></param>
        public static void AddDmtpRouterPackagePlugin(this IPluginManager pluginManager, Action action)
        {
            // A parameterless action is handed to the manager as is, with no wrapper around it.
            pluginManager.Add(typeof(IDmtpRouterPackagePlugin), action);
        }

        /// <summary>
        /// 添加路由包插件
        /// <para>
        ///     实现<see cref="IDmtpRouterPackagePlugin"/>
        ///     <para>
        /// delegate Task RouterPackageEventHandler(RouterPackageEventArgs e);
        /// </para>
        /// </para>
        /// </summary>
        /// <param name="pluginManager"></param>
        /// <param name="func"></param>
        public static void AddDmtpRouterPackagePlugin(this IPluginManager pluginManager, Func<RouterPackageEventArgs, Task> func)
        {
            pluginManager.Add<RouterPackageEventArgs>(typeof(IDmtpRouterPackagePlugin), func);
        }

        /// <summary>
        /// 添加路由包插件
        /// <para>
        ///     实现<see cref="IDmtpRouterPackagePlugin"/>
        /// </para>
        /// </summary>
        /// <param name="pluginManager"></param>
        /// <param name="func"></param>
        public static void AddDmtpRouterPackagePlugin(this IPluginManager pluginManager, Func<IDmtpActorObject, Task> func)
        {
            // The client callback is awaited before the next handler, so later plugins run only
            // after it finishes.
            pluginManager.Add(typeof(IDmtpRouterPackagePlugin), async (sender, e) =>
            {
                await func.Invoke((IDmtpActorObject)sender).ConfigureDefaultAwait();
                await e.InvokeNext().ConfigureDefaultAwait();
            }, func);
        }

        /// <summary>
        /// 添加路由包插件
        /// <para>全局无参数事件，仅表示消息推送。</para>
        /// <para>
        ///     实现<see cref="IDmtpRouterPackagePlugin"/>
        /// </para>
        /// <para>
        /// delegate Task NoneEventHandler();
        /// </para>
        /// </summary>
        /// <param name="pluginManager"></param>
        /// <param name="func"></param>
        public static void AddDmtpRouterPackagePlugin(this IPluginManager pluginManager, Func<Task> func)
        {
            // Per its summary, this parameterless overload only signals that a message was pushed.
            pluginManager.Add(typeof(IDmtpRouterPackagePlugin), func);
        }
    }
}
