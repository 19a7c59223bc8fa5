using TouchSocket.Core;

namespace TouchSocket.Dmtp.RemoteAccess
{
    /// <summary>
    /// 访问类型
    /// </summary>
    [EnterpriseEdition]
    public enum RemoteAccessType : byte
    {
        /// <summary>
        /// 文件为对象
        /// </summary>
        File,

        /// <summary>
        /// 文件夹为对象
        /// </summary>
        Directory
    }
}
