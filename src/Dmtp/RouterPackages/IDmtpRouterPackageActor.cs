using System.Threading;
using System.Threading.Tasks;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.RouterPackages
{
    /// <summary>
    /// 路由包能力
    /// </summary>
    public interface IDmtpRouterPackageActor:IActor
    {
        /// <summary>
        /// 请求路由包
        /// </summary>
        /// <typeparam name="TRouterPackage">接收到的具体类型</typeparam>
        /// <param name="package">请求的数据</param>
        /// <param name="cancellationToken">用于取消操作的令牌。</param>
        /// <returns></returns>
        Task<TRouterPackage> RequestAsync<TRouterPackage>(DmtpRouterPackage package, CancellationToken cancellationToken) where TRouterPackage:DmtpRouterPackage,new ();

        /// <summary>
        /// 请求路由包
        /// </summary>
        /// <param name="package">请求的数据</param>
        /// <param name="cancellationToken">用于取消操作的令牌。</param>
        /// <returns></returns>
        Task<Result> RequestAsync( DmtpRouterPackage package, CancellationToken cancellationToken);
    }
}
