/*
 * Two ways to fetch the remote-stream actor that DmtpRemoteStreamFeature attaches to a connection:
 * one returns null when it is absent, the other throws instead.
 */
using System;
using TouchSocket.Core;
using TouchSocket.Resources;

namespace TouchSocket.Dmtp.RemoteStream;

/// <summary>
/// Dmtp远程流扩展
/// </summary>
public static class DmtpRemoteStreamExtension
{
    /// <summary>
    /// 获取远程流客户端。
    /// <para>当插件<see cref="DmtpRemoteStreamFeature"/>未加载时返回null。</para>
    /// </summary>
    /// <param name="dmtpActor"></param>
    /// <returns></returns>
    public static IDmtpRemoteStreamActor GetRemoteStreamActor(this IDmtpActor dmtpActor)
    {
        // The lookup uses the concrete DmtpRemoteStreamActor type, which is the type
        // DmtpRemoteStreamFeature registers in OnDmtpConnecting; another IDmtpRemoteStreamActor
        // implementation would not be found here.
        return dmtpActor.GetActor<DmtpRemoteStreamActor>();
    }

    /// <summary>
    /// 获取DMTP远程流客户端。
    /// <para>当插件<see cref="DmtpRemoteStreamFeature"/>未加载时抛出异常。</para>
    /// </summary>
    /// <param name="client">IDmtpActorObject客户端实例，用于获取DMTP Actor并操作DMTP协议。</param>
    /// <returns>返回与客户端关联的DMTP远程流行为对象。</returns>
    public static IDmtpRemoteStreamActor GetDmtpRemoteStreamActor(this IDmtpActorObject client)
    {
        var dmtpRpcActor = client.DmtpActor.GetRemoteStreamActor();
        if (dmtpRpcActor == null)
        {
            // A missing actor becomes ArgumentNullException, so callers of this method never get
            // null back.
            throw new ArgumentNullException(nameof(dmtpRpcActor), TouchSocketProDmtpResource.DmtpRemoteStreamActorNull);
        }
        return dmtpRpcActor;
    }
}
