using TouchSocket.Core;

namespace TouchSocket.Dmtp.RouterPackages
{
    /// <summary>
    /// Dmtp路由包
    /// </summary>
    public abstract class DmtpRouterPackage : DmtpRouterPackageBase
    {
        /// <summary>
        /// 包大小。用于申请内存。
        /// </summary>
        public abstract int PackageSize { get; }
    }
}
