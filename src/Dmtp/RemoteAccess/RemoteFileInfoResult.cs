/*
 * Carries the outcome of asking about a remote file: the file's details with a result code and a
 * message, all set once through the constructor since the setters are private. A default instance
 * has null FileInfo and Message.
 */
using TouchSocket.Core;
using TouchSocket.Dmtp.FileTransfer;

namespace TouchSocket.Dmtp.RemoteAccess
{
    /// <summary>
    /// 远程文件信息及结果
    /// </summary>
    [EnterpriseEdition]
    public struct RemoteFileInfoResult
    {
        /// <summary>
        /// 构造
        /// </summary>
        public RemoteFileInfoResult(RemoteFileInfo fileInfo, ResultCode resultCode, string message)
        {
            this.FileInfo = fileInfo;
            this.ResultCode = resultCode;
            this.Message = message;
        }

        /// <summary>
        /// 远程文件信息
        /// </summary>
        public RemoteFileInfo FileInfo { get; private set; }

        /// <summary>
        /// 结果代码
        /// </summary>
        public ResultCode ResultCode { get; private set; }

        /// <summary>
        /// 结果提示
        /// </summary>
        public string Message { get; private set; }
    }
}
