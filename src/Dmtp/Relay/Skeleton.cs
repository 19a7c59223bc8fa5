// SKELETON: replaced by the relay work.
namespace TouchSocket.Dmtp.Relay;
public interface IUdpRelayListener : IRelayListener
{
}
public class DmtpRelayFeature : PluginBase
{
    public DmtpRelayFeature(DmtpRelayOption option, IResolver resolver) { }
}
public class DmtpRelayActor : DisposableObject, IDmtpRelayActor
{
    public IDmtpActor DmtpActor { get; }
    public Guid RelayId { get; }
    public RelayMode RelayMode { get; }
    public Task<ITcpRelayListener> RegisterTcpRelayAsync(string localIPHost, string remoteIPHost, Metadata metadata = default, CancellationToken cancellationToken = default) => throw new NotImplementedException();
    public Task<IUdpRelayListener> RegisterUdpRelayAsync(string localIPHost, string remoteIPHost, Metadata metadata = default, CancellationToken cancellationToken = default) => throw new NotImplementedException();
    public Task<Result> UnregisterRelayAsync(Guid relayId, string message = default, CancellationToken cancellationToken = default) => throw new NotImplementedException();
    internal void RemoveConnection(Guid connectionId) { }
    internal Task SendCloseConnectionAsync(Guid connectionId, string message, CancellationToken cancellationToken) => Task.CompletedTask;
    internal Task SendDataToServerAsync(Guid connectionId, ReadOnlyMemory<byte> memory, CancellationToken cancellationToken) => Task.CompletedTask;
    internal Task SendUdpResponseAsync(Guid sessionId, ReadOnlyMemory<byte> memory, CancellationToken cancellationToken) => Task.CompletedTask;
}
internal class RelayService : DisposableObject, IRelayService
{
    public IReadOnlyList<IRelayListener> GetAllRelayListeners() => throw new NotImplementedException();
    public ValueTask<bool> HandleConnectionClosedAsync(Guid relayId, string remoteIPHost, Guid connectionId) => throw new NotImplementedException();
    public ValueTask<bool> HandleReceivedDataAsync(Guid relayId, string remoteIPHost, Guid connectionId, ReadOnlyMemory<byte> memory) => throw new NotImplementedException();
    public ValueTask<bool> HandleUdpResponseAsync(Guid relayId, string remoteIPHost, Guid sessionId, ReadOnlyMemory<byte> data) => throw new NotImplementedException();
    public Task<Result<Guid>> RegisterPortAsync(Guid relayId, string remoteIPHost, string localIPHost, TouchSocketConfig config, IDmtpActor actor) => throw new NotImplementedException();
    public Task<Result<Guid>> RegisterUdpPortAsync(Guid relayId, string remoteIPHost, string localIPHost, TouchSocketConfig config, IDmtpActor actor) => throw new NotImplementedException();
    public bool TryGetRelayListener(Guid relayId, out IRelayListener relayListener) => throw new NotImplementedException();
    public Task<Result> UnregisterAsync(Guid relayId) => throw new NotImplementedException();
}
