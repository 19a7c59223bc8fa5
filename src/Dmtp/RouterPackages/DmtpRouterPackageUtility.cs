namespace TouchSocket.Dmtp.RouterPackages
{
    /// <summary>
    /// DmtpRouterPackageUtility
    /// </summary>
    public static class DmtpRouterPackageUtility
    {
        /// <summary>
        /// DmtpRouterPackage
        /// </summary>
        public static readonly RouteType DmtpRouterPackage = new RouteType("DmtpRouterPackage");
    }
}
