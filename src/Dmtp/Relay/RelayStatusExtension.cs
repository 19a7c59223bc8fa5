/*
 * Helpers that turn a RelayStatus into Chinese display text, test it for success, and convert a
 * raw byte into the enum. Together they interpret status bytes.
 */
using System.Runtime.CompilerServices;

namespace TouchSocket.Dmtp.Relay
{
    /// <summary>
    /// 中继状态的扩展方法
    /// </summary>
    public static class RelayStatusExtension
    {
        /// <summary>
        /// 获取中继状态的中文描述
        /// </summary>
        /// <param name="status">中继状态</param>
        /// <returns>状态描述</returns>
        public static string GetDescription(this RelayStatus status)
        {
            // Every named status maps to its own text. Any value without a case falls through to
            // the same text as Unknown. This includes bytes cast by ToRelayStatus that match no
            // member.
            return status switch
            {
                RelayStatus.Unknown => "未知状态",
                RelayStatus.Success => "成功",
                RelayStatus.ClientNotFound => "客户端未找到",
                RelayStatus.RoutingNotAllowed => "路由不允许",
                RelayStatus.RemoteRefused => "远程拒绝",
                RelayStatus.ConnectionTimeout => "连接超时",
                RelayStatus.DataTransferFailed => "数据传输失败",
                RelayStatus.PortAlreadyRegistered => "端口已注册",
                RelayStatus.PortNotRegistered => "端口未注册",
                RelayStatus.ConnectionNotExists => "连接不存在",
                RelayStatus.InvalidParameter => "参数无效",
                RelayStatus.InternalError => "内部错误",
                RelayStatus.ConnectionClosed => "连接已关闭",
                RelayStatus.Unauthorized => "未授权",
                RelayStatus.ResourceInsufficient => "资源不足",
                RelayStatus.OperationTimeout => "操作超时",
                _ => "未知状态"
            };
        }

        /// <summary>
        /// 判断是否为成功状态
        /// </summary>
        /// <param name="status">中继状态</param>
        /// <returns>是否成功</returns>
        public static bool IsSuccess(this RelayStatus status)
        {
            // Only Success counts. Every other status is treated as not successful, including
            // Unknown and values with no defined member.
            return status == RelayStatus.Success;
        }

        /// <summary>
        /// 将byte值转换为RelayStatus枚举
        /// </summary>
        /// <param name="value">状态值</param>
        /// <returns>RelayStatus枚举</returns>
        public static RelayStatus ToRelayStatus(this byte value)
            => (RelayStatus)value;
    }
}
