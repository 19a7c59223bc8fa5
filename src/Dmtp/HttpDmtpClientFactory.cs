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
        var httpDmtp = new HttpDmtpClient();
        try
        {
            // Setup must finish before connecting, since ConnectAsync uses the config applied here;
            // if either step throws, the client is disposed and none is returned to the pool.
            await httpDmtp.SetupAsync(config).ConfigureDefaultAwait();
            await httpDmtp.ConnectAsync(cancellationToken).ConfigureDefaultAwait();
            return httpDmtp;
        }
        catch
        {
            httpDmtp.Dispose();
            throw;
        }
    }
}
