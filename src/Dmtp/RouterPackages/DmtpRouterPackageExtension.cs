/*
 * Extension methods that find the route-package actor on a Dmtp connection. The overload for an
 * actor-holding object calls the actor overload and throws when nothing is found.
 */
using System;
using TouchSocket.Core;
using TouchSocket.Resources;

namespace TouchSocket.Dmtp.RouterPackages
{
    /// <summary>
    /// DmtpRouterPackage扩展
    /// </summary>
    public static class DmtpRouterPackageExtension
    {
        /// <summary>
        /// 获取Dmtp路由包执行器。
        /// </summary>
        public static IDmtpRouterPackageActor GetDmtpRouterPackageActor(this IDmtpActor dmtpActor)
        {
            return dmtpActor.GetActor<DmtpRouterPackageActor>();
        }

        /// <summary>
        /// 获取Dmtp路由包执行器。
        /// </summary>
        public static IDmtpRouterPackageActor GetDmtpRouterPackageActor(this IDmtpActorObject client)
        {
            // When the actor-level lookup finds no actor, the pattern fails and an
            // ArgumentNullException is thrown, so callers of this overload never receive null.
            if (client.DmtpActor.GetDmtpRouterPackageActor() is not IDmtpRouterPackageActor actor)
            {
                throw new ArgumentNullException(nameof(actor), TouchSocketProDmtpResource.DmtpRouterPackageActorNull);
            }
            return actor;
        }
    }
}
