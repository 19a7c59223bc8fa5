using TouchSocket.Core;
using TouchSocket.Dmtp.FileTransfer;
using TouchSocket.Resources;

namespace TouchSocket.Dmtp.RemoteAccess
{
    /// <summary>
    /// 远程访问返回值
    /// </summary>
    [EnterpriseEdition]
    public readonly struct RemoteAccessResult
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="fileInfo">文件信息</param>
        /// <param name="directoryInfo">目录信息</param>
        /// <param name="result">结果</param>
        public RemoteAccessResult(RemoteFileInfo fileInfo, RemoteDirectoryInfo directoryInfo, Result result)
        {
            // This is a readonly struct. Either info may be null, depending on whether the access
            // targeted a file or a directory.
            this.FileInfo = fileInfo;
            this.DirectoryInfo = directoryInfo;
            this.Result = result;
        }

        /// <summary>
        /// 文件信息
        /// </summary>
        public RemoteFileInfo FileInfo { get; }

        /// <summary>
        /// 远程目录信息
        /// </summary>
        public RemoteDirectoryInfo DirectoryInfo { get; }

        /// <summary>
        /// 结果
        /// </summary>
        public Result Result { get; }
    }
}
