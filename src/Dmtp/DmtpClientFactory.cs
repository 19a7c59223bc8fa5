/*
 * Base factory for pooled DMTP clients: a client counts as alive while Online, GetClient runs a
 * system check before delegating to the base factory, and IDs come from each created client's
 * actor.
 */
namespace TouchSocket.Dmtp;

/// <summary>
/// Dmtp连接类
/// </summary>
public abstract class DmtpClientFactory<TClient> : ConnectableClientFactory<TClient> where TClient : class, IDmtpClient
{
    /// <inheritdoc/>
    public override bool IsAlive(TClient client)
    {
        return client.Online;
    }

    /// <inheritdoc/>
    public override ValueTask<ClientFactoryResult<TClient>> GetClient(CancellationToken cancellationToken)
    {
        AuthorizedHelper.CheckSystem();
        return base.GetClient(cancellationToken);
    }

    /// <summary>
    /// 获取所有ID。
    /// </summary>
    /// <returns></returns>
    public string[] GetClientIds()
    {
        // Yields one ID per created client in enumeration order, keeping duplicates.
        return this.CreatedClients.Select(a => a.DmtpActor.Id).ToArray();
    }
}
