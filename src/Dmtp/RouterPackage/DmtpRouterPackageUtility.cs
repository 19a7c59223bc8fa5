using TouchSocket.Core;

namespace TouchSocket.Dmtp.RouterPackage
{
    /// <summary>
    /// DmtpRouterPackage工具
    /// </summary>
    public static class DmtpRouterPackageUtility
    {
        /// <summary>
        /// DmtpRouterPackage路由类型
        /// </summary>
        public static readonly RouteType DmtpRouterPackage = new RouteType(nameof(DmtpRouterPackage));
    }
}
