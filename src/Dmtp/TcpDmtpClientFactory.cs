using System.Diagnostics.CodeAnalysis;

namespace TouchSocket.Dmtp;

/// <summary>
/// DmtpTCP客户端连接器
/// </summary>
[EnterpriseEdition]
public abstract class TcpDmtpClientFactory<TClient> : DmtpClientFactory<TClient> where TClient : class, ITcpDmtpClient, new()
{
    /// <summary>
    /// 构造函数
    /// </summary>
    public TcpDmtpClientFactory()
    {
        AuthorizedHelper.CheckSystem();
    }
}

/// <summary>
/// DmtpTCP客户端连接器
/// </summary>
public sealed class TcpDmtpClientFactory : TcpDmtpClientFactory<TcpDmtpClient>
{
    /// <inheritdoc/>
    protected override async Task<TcpDmtpClient> CreateClient(TouchSocketConfig config, CancellationToken cancellationToken)
    {
        var tcpDmtp = new TcpDmtpClient();
        try
        {
            // Setup must finish before connecting, since ConnectAsync uses the config applied here;
            // if either step throws, the client is disposed and none is returned to the pool.
            await tcpDmtp.SetupAsync(config).ConfigureDefaultAwait();
            await tcpDmtp.ConnectAsync(cancellationToken).ConfigureDefaultAwait();
            return tcpDmtp;
        }
        catch
        {
            tcpDmtp.Dispose();
            throw;
        }
    }
}
