using System;
using TouchSocket.Resources;

namespace TouchSocket.Dmtp.RouterPackage
{
    /// <summary>
    /// DmtpRouterPackage扩展
    /// </summary>
    public static class DmtpRouterPackageExtension
    {
        /// <summary>
        /// 获取Dmtp路由包功能
        /// </summary>
        /// <param name="dmtpActor"></param>
        /// <returns></returns>
        public static IDmtpRouterPackageActor GetDmtpRouterPackageActor(this IDmtpActor dmtpActor)
        {
            return dmtpActor.GetActor<DmtpRouterPackageActor>();
        }

        /// <summary>
        /// 获取Dmtp路由包功能
        /// </summary>
        /// <param name="client"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static IDmtpRouterPackageActor GetDmtpRouterPackageActor(this IDmtpActorObject client)
        {
            var actor = client.DmtpActor.GetDmtpRouterPackageActor();
            if (actor == null)
            {
                // Throws when the feature was not added for this client, instead of returning null
                // like the IDmtpActor overload.
                throw new ArgumentNullException(nameof(actor), TouchSocketProDmtpResource.DmtpRouterPackageActorNull);
            }
            return actor;
        }
    }
}
