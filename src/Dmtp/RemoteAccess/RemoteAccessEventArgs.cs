using System.IO;
using TouchSocket.Core;

namespace TouchSocket.Dmtp.RemoteAccess
{
    /// <summary>
    /// 访问类型
    /// </summary>
    [EnterpriseEdition]
    public class RemoteAccessEventArgs : MsgPermitEventArgs
    {
        /// <summary>
        /// 访问方式
        /// </summary>
        public RemoteAccessMode AccessMode { get; protected set; }

        /// <summary>
        /// 访问类型
        /// </summary>
        public RemoteAccessType AccessType { get; protected set; }

        /// <summary>
        /// 数据
        /// </summary>
        public Metadata Metadata { get; protected set; }

        /// <summary>
        /// 路径。
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// 目标路径
        /// </summary>
        public string TargetPath { get; set; }
    }
}
