/*
 * Registers delegates as IDmtpRemoteStreamPlugin handlers in a plugin manager. Overloads that take
 * the full sender-and-arguments delegate or a parameterless delegate are added as they are.
 * Overloads that take only the sender are wrapped: the wrapper casts the sender to
 * IDmtpActorObject and then invokes the next plugin. The cast throws if the sender is of another
 * type.
 */
using System;
using System.Threading.Tasks;
using TouchSocket.Core;
using TouchSocket.Dmtp;

namespace TouchSocket.Dmtp.RemoteStream
{
    /// <summary>
    /// DmtpRemoteStream插件扩展
    /// </summary>
    public static class _DmtpRemoteStreamPluginExtensions
    {
        /// <summary>
        /// 添加DmtpRemoteStream插件。
        /// </summary>
        public static void AddDmtpRemoteStreamPlugin(this IPluginManager pluginManager, Func<IDmtpActorObject, LoadingStreamEventArgs, Task> func)
        {
            pluginManager.Add(typeof(IDmtpRemoteStreamPlugin), func);
        }

        /// <summary>
        /// 添加DmtpRemoteStream插件。
        /// </summary>
        public static void AddDmtpRemoteStreamPlugin(this IPluginManager pluginManager, Action<IDmtpActorObject> action)
        {
            // The wrapper is registered alongside the original action, which is passed as the
            // third argument.
            pluginManager.Add(typeof(IDmtpRemoteStreamPlugin), (sender, e) =>
            {
                action.Invoke((IDmtpActorObject)sender);
                // The synchronous action runs first, and the next plugin's task is then returned
                // directly.
                return e.InvokeNext();
            }, action);
        }

        /// <summary>
        /// 添加DmtpRemoteStream插件。
        /// </summary>
        public static void AddDmtpRemoteStreamPlugin(this IPluginManager pluginManager, Action action)
        {
            pluginManager.Add(typeof(IDmtpRemoteStreamPlugin), action);
        }

        /// <summary>
        /// 添加DmtpRemoteStream插件。
        /// </summary>
        public static void AddDmtpRemoteStreamPlugin(this IPluginManager pluginManager, Func<LoadingStreamEventArgs, Task> func)
        {
            pluginManager.Add(typeof(IDmtpRemoteStreamPlugin), func);
        }

        /// <summary>
        /// 添加DmtpRemoteStream插件。
        /// </summary>
        public static void AddDmtpRemoteStreamPlugin(this IPluginManager pluginManager, Func<IDmtpActorObject, Task> func)
        {
            pluginManager.Add(typeof(IDmtpRemoteStreamPlugin), async (sender, e) =>
            {
                await func.Invoke((IDmtpActorObject)sender).ConfigureDefaultAwait();
                // The next plugin runs only after func completes; if func throws, InvokeNext is
                // never reached.
                await e.InvokeNext().ConfigureDefaultAwait();
            }, func);
        }

        /// <summary>
        /// 添加DmtpRemoteStream插件。
        /// </summary>
        public static void AddDmtpRemoteStreamPlugin(this IPluginManager pluginManager, Func<Task> func)
        {
            pluginManager.Add(typeof(IDmtpRemoteStreamPlugin), func);
        }
    }
}
