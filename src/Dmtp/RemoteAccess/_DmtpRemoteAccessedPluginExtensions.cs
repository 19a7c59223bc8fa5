using System;
using System.Threading.Tasks;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.RemoteAccess
{
    /// <summary>
    /// <inheritdoc/>
    /// <para>实现接口<see cref="IPlugin"/>接口。</para>
    /// <para>在远程访问过程中后触发。</para>
    /// </summary>
    public partial interface IDmtpRemoteAccessedPlugin : IPlugin
    {
    }

    /// <summary>
    /// _DmtpRemoteAccessedPluginExtensions
    /// </summary>
    public static class _DmtpRemoteAccessedPluginExtensions
    {
        /// <summary>
        /// 添加异步方法
        /// </summary>
        /// <param name="pluginManager">插件管理器</param>
        /// <param name="func">方法</param>
        public static void AddDmtpRemoteAccessedPlugin(this IPluginManager pluginManager, Func<IDmtpActorObject, RemoteAccessedEventArgs, Task> func)
        {
            pluginManager.Add(typeof(IDmtpRemoteAccessedPlugin), func);
        }

        /// <summary>
        /// 添加异步方法
        /// </summary>
        /// <param name="pluginManager">插件管理器</param>
        /// <param name="action">方法</param>
        public static void AddDmtpRemoteAccessedPlugin(this IPluginManager pluginManager, Action<IDmtpActorObject> action)
        {
            // The handler passes on to the next plugin itself, so the chain goes on after the
            // action runs. The action is also passed in, presumably so it can be identified later.
            pluginManager.Add(typeof(IDmtpRemoteAccessedPlugin), (sender, e) =>
            {
                action.Invoke((IDmtpActorObject)sender);
                return e.InvokeNext();
            }, action);
        }

        /// <summary>
        /// 添加异步方法
        /// </summary>
        /// <param name="pluginManager">插件管理器</param>
        /// <param name="action">方法</param>
        public static void AddDmtpRemoteAccessedPlugin(this IPluginManager pluginManager, Action action)
        {
            pluginManager.Add(typeof(IDmtpRemoteAccessedPlugin), action);
        }

        /// <summary>
        /// 添加异步方法
        /// </summary>
        /// <param name="pluginManager">插件管理器</param>
        /// <param name="func">方法</param>
        public static void AddDmtpRemoteAccessedPlugin(this IPluginManager pluginManager, Func<RemoteAccessedEventArgs, Task> func)
        {
            // The generic overload gives the delegate only the event args, without the client.
            pluginManager.Add<RemoteAccessedEventArgs>(typeof(IDmtpRemoteAccessedPlugin), func);
        }

        /// <summary>
        /// 添加异步方法
        /// </summary>
        /// <param name="pluginManager">插件管理器</param>
        /// <param name="func">方法</param>
        public static void AddDmtpRemoteAccessedPlugin(this IPluginManager pluginManager, Func<IDmtpActorObject, Task> func)
        {
            // The delegate is awaited before the chain goes on, so later plugins run only after it
            // finishes.
            pluginManager.Add(typeof(IDmtpRemoteAccessedPlugin), async (sender, e) =>
             {
                 await func.Invoke((IDmtpActorObject)sender).ConfigureDefaultAwait();
                 await e.InvokeNext().ConfigureDefaultAwait();
             }, func);
        }

        /// <summary>
        /// 添加异步方法
        /// </summary>
        /// <param name="pluginManager">插件管理器</param>
        /// <param name="func">方法</param>
        public static void AddDmtpRemoteAccessedPlugin(this IPluginManager pluginManager, Func<Task> func)
        {
            pluginManager.Add(typeof(IDmtpRemoteAccessedPlugin), func);
        }
    }
}
