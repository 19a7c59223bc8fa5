// Stand-in for the Dmtp framework, which cannot be had here: a pool of connectable clients.
using System.Collections.Concurrent;

namespace TouchSocket.Sockets;

public abstract class ConnectableClientFactory<TClient> : DisposableObject where TClient : class
{
    private readonly ConcurrentQueue<TClient> m_freeClients = new();
    private readonly ConcurrentQueue<TClient> m_createdClients = new();

    public TouchSocketConfig ClientConfig { get; set; }

    public IEnumerable<TClient> CreatedClients => this.m_createdClients;

    protected abstract Task<TClient> CreateClient(TouchSocketConfig config, CancellationToken cancellationToken);

    public abstract bool IsAlive(TClient client);

    /// <summary>
    /// Hands out a free client that is alive, or makes one from the client config.
    /// </summary>
    public virtual async ValueTask<ClientFactoryResult<TClient>> GetClient(CancellationToken cancellationToken)
    {
        while (this.m_freeClients.TryDequeue(out var client))
        {
            if (this.IsAlive(client))
            {
                return new ClientFactoryResult<TClient>(client, this.ReleaseClient);
            }
        }
        var created = await this.CreateClient(this.ClientConfig, cancellationToken).ConfigureDefaultAwait();
        this.m_createdClients.Enqueue(created);
        return new ClientFactoryResult<TClient>(created, this.ReleaseClient);
    }

    public void ReleaseClient(TClient client) => this.m_freeClients.Enqueue(client);
}

public readonly struct ClientFactoryResult<T> : IDisposable
{
    private readonly Action<T> m_release;

    public ClientFactoryResult(T client, Action<T> release)
    {
        this.Client = client;
        this.m_release = release;
    }

    public T Client { get; }

    public void Dispose() => this.m_release?.Invoke(this.Client);
}
