namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// DmtpRelay配置。
    /// </summary>
    public class DmtpRelayOption : DmtpFeatureOption
    {
        /// <summary>
        /// 初始化<see cref="DmtpRelayOption"/>类的新实例。
        /// </summary>
        public DmtpRelayOption()
        {
            // Default start protocol number for relay messages; a caller can change it in the
            // UseDmtpRelay callback.
            this.StartProtocol = 70;
        }
    }
}
