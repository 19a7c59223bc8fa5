using TouchSocket.Core;

namespace TouchSocket.Dmtp.Relay
{
    /// <inheritdoc/>
    public static class RegistratorExtension
    {
        /// <inheritdoc/>
        public static void AddDmtpRelayService(this IRegistrator registrator) => registrator.RegisterSingleton<IRelayService, RelayService>();
    }
}
