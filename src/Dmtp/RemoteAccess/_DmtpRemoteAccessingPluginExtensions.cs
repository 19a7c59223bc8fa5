using System;
using System.Threading.Tasks;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.RemoteAccess
{
    /// <summary>
    /// <inheritdoc/>
    /// <para>实现接口<see cref="IPlugin"/>接口。</para>
    /// <para>在远程访问过程中触发。</para>
    /// </summary>
    public partial interface IDmtpRemoteAccessingPlugin : IPlugin
    {
    }

    /// <summary>
    /// _DmtpRemoteAccessingPluginExtensions
    /// </summary>
    public static class _DmtpRemoteAccessingPluginExtensions
    {
        /// <summary>
        /// 添加异步方法
        /// </summary>
        /// <param name="pluginManager">插件管理器</param>
        /// <param name="func">方法</param>
        public static void AddDmtpRemoteAccessingPlugin(this IPluginManager pluginManager, Func<IDmtpActorObject, RemoteAccessingEventArgs, Task> func)
        {
            pluginManager.Add(typeof(IDmtpRemoteAccessingPlugin), func);
        }

        /// <summary>
        /// 添加异步方法
        /// </summary>
        /// <param name="pluginManager">插件管理器</param>
        /// <param name="action">方法</param>
        public static void AddDmtpRemoteAccessingPlugin(this IPluginManager pluginManager, Action<IDmtpActorObject> action)
        {
            // The handler passes on to the next plugin itself, so the chain goes on after the
            // action runs, before the access is carried out.
            pluginManager.Add(typeof(IDmtpRemoteAccessingPlugin), (sender, e) =>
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
        public static void AddDmtpRemoteAccessingPlugin(this IPluginManager pluginManager, Action action)
        {
            pluginManager.Add(typeof(IDmtpRemoteAccessingPlugin), action);
        }

        /// <summary>
        /// 添加异步方法
        /// </summary>
        /// <param name="pluginManager">插件管理器</param>
        /// <param name="func">方法</param>
        public static void AddDmtpRemoteAccessingPlugin(this IPluginManager pluginManager, Func<RemoteAccessingEventArgs, Task> func)
        {
            // The generic overload gives the delegate only the event args, without the client.
            pluginManager.Add<RemoteAccessingEventArgs>(typeof(IDmtpRemoteAccessingPlugin), func);
        }

        /// <summary>
        /// 添加异步方法
        /// </summary>
        /// <param name="pluginManager">插件管理器</param>
        /// <param name="func">方法</param>
        public static void AddDmtpRemoteAccessingPlugin(this IPluginManager pluginManager, Func<IDmtpActorObject, Task> func)
        {
            // Later access-time plugins run only after this delegate completes. A delegate that
            // throws stops the chain.
            pluginManager.Add(typeof(IDmtpRemoteAccessingPlugin), async (sender, e) =>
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
        public static void AddDmtpRemoteAccessingPlugin(this IPluginManager pluginManager, Func<Task> func)
        {
            pluginManager.Add(typeof(IDmtpRemoteAccessingPlugin), func);
        }
    }
}
