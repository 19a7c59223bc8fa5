using System.Runtime.CompilerServices;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// DmtpRelayExtension
    /// </summary>
    public static class DmtpRelayExtension
    {
        /// <summary>
        /// 中继助手
        /// </summary>
        /// <param name="dmtpActor"></param>
        /// <returns></returns>
        public static IDmtpRelayActor GetDmtpRelayActor(this IDmtpActor dmtpActor)
        {
            // Returns only the actor that was added to this IDmtpActor, so the relay feature must
            // be in use for a connection to have one.
            return dmtpActor.GetActor<DmtpRelayActor>();
        }

        /// <summary>
        /// 中继助手
        /// </summary>
        /// <param name="client"></param>
        /// <returns></returns>
        public static IDmtpRelayActor GetDmtpRelayActor(this IDmtpActorObject client)
        {
            // Shortcut for objects that expose DmtpActor; it gives the same result as calling the
            // IDmtpActor overload.
            return GetDmtpRelayActor(client.DmtpActor);
        }
    }
}
