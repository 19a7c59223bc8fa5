/*
 * Registers a DmtpRemoteStreamFeature on a plugin manager and returns it, letting the caller
 * adjust a fresh DmtpRemoteStreamOption first.
 */
using System;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.RemoteStream;

/// <summary>
/// 扩展DmtpRemoteStream插件
/// </summary>
public static class DmtpRemoteStreamPluginManagerExtension
{
    /// <summary>
    /// 使用DmtpRemoteStream插件
    /// </summary>
    /// <param name="pluginManager"></param>
    /// <param name="options"></param>
    /// <returns></returns>
    public static DmtpRemoteStreamFeature UseDmtpRemoteStream(this IPluginManager pluginManager, Action<DmtpRemoteStreamOption> options)
    {
        var dmtpRemoteStreamOption = new DmtpRemoteStreamOption();
        // The callback runs before the feature is built, so whatever it sets, such as
        // StartProtocol (55 by default), is what the feature keeps.
        options.Invoke(dmtpRemoteStreamOption);
        var dmtpRemoteStreamFeature = new DmtpRemoteStreamFeature(dmtpRemoteStreamOption);
        pluginManager.Add(dmtpRemoteStreamFeature);
        return dmtpRemoteStreamFeature;
    }

    /// <summary>
    /// 使用DmtpRemoteStream插件
    /// </summary>
    /// <param name="pluginManager"></param>
    /// <returns></returns>
    public static DmtpRemoteStreamFeature UseDmtpRemoteStream(this IPluginManager pluginManager)
    {
        // An empty callback leaves every option at its default.
        return pluginManager.UseDmtpRemoteStream(options => { });
    }
}
