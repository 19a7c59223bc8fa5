using System.Threading;
using System.Threading.Tasks;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.RemoteStream;

/// <summary>
/// 远程流执行器
/// </summary>
public interface IDmtpRemoteStreamActor : IActor
{
    /// <summary>
    /// 加载远程流。<paramref name="targetId"/>为null时加载对端的流，否则经服务器路由到该Id的客户端。
    /// </summary>
    Task<DmtpRemoteStream> LoadRemoteStreamAsync(string targetId, Metadata metadata, CancellationToken cancellationToken);
}
