namespace TouchSocket.Dmtp.Relay
{
    internal static class DmtpRelayUtility
    {
        /// <summary>
        /// Shared name constant for the relay feature; changing it changes every place that reads
        /// it.
        /// </summary>
        internal const string DmtpRelay = "DmtpRelay";
    }
}
