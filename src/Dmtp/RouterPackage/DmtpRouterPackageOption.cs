namespace TouchSocket.Dmtp.RouterPackage
{
    /// <summary>
    /// Dmtp流协议功能配置
    /// </summary>
    public class DmtpRouterPackageOption : DmtpFeatureOption
    {
        /// <inheritdoc/>
        public DmtpRouterPackageOption()
        {
            // Default start: request 60, response 61.
            this.StartProtocol = 60;
        }
    }
}
