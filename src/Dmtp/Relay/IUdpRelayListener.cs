namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// UDP中继监听器接口，继承自<see cref="IRelayListener"/>。
    /// </summary>
    public interface IUdpRelayListener : IRelayListener
    {
    }
}
