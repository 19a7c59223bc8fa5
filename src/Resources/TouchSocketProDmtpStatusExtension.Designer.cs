#pragma warning disable IDE0070
namespace TouchSocket.Resources
{
    /// <summary>
    /// TouchSocketProDmtpStatus扩展方法类。
    /// </summary>
    internal static class TouchSocketProDmtpStatusExtension
    {
        /// <summary>
        /// 将字节值转换为TouchSocketProDmtpStatus枚举值。
        /// </summary>
        /// <param name="value">要转换的字节值。</param>
        /// <returns>转换后的TouchSocketProDmtpStatus枚举值。</returns>
        public static TouchSocketProDmtpStatus ToStatus(this byte value)
        {
            return (TouchSocketProDmtpStatus)value;
        }

        /// <summary>
        /// 将TouchSocketProDmtpStatus枚举值转换为字节值。
        /// </summary>
        /// <param name="value">TouchSocketProDmtpStatus枚举值。</param>
        /// <returns>对应的字节值。</returns>
        public static byte ToValue(this TouchSocketProDmtpStatus value)
        {
            return (byte)value;
        }
    }
}
#pragma warning restore IDE0070
