using TouchSocket.Core;

namespace TouchSocket.Dmtp.RemoteStream;

/// <summary>
/// TcpDmtp远程流类
/// </summary>
public static class DmtpRemoteStreamUtility
{
    /// <summary>
    /// 加载流
    /// </summary>
    public static readonly RouteType LoadRemoteStream = new RouteType(nameof(LoadRemoteStream));
}
