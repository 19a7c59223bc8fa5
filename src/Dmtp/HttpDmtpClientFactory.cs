using System.Diagnostics.CodeAnalysis;

namespace TouchSocket.Dmtp;

/// <summary>
/// DmtpHttp连接器
/// </summary>
[EnterpriseEdition]
public abstract class HttpDmtpClientFactory<TClient> : DmtpClientFactory<TClient> where TClient : class, IHttpDmtpClient, new()
{
    /// <summary>
    /// 构造函数
    /// </summary>
    public HttpDmtpClientFactory()
    {
        AuthorizedHelper.CheckSystem();
    }
}

/// <summary>
/// DmtpHttp连接器
/// </summary>
public sealed class HttpDmtpClientFactory : HttpDmtpClientFactory<HttpDmtpClient>
{
    /// <inheritdoc/>
    protected override async Task<HttpDmtpClient> CreateClient(TouchSocketConfig config, CancellationToken cancellationToken)
    {
        var tcpDmtp = new HttpDmtpClient();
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
