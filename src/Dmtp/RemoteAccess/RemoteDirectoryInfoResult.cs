using TouchSocket.Core;

namespace TouchSocket.Dmtp.RemoteAccess
{
    /// <summary>
    /// 远程目录信息及结果
    /// </summary>
    [EnterpriseEdition]
    public struct RemoteDirectoryInfoResult
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="directoryInfo"></param>
        /// <param name="resultCode"></param>
        /// <param name="message"></param>
        public RemoteDirectoryInfoResult(RemoteDirectoryInfo directoryInfo, ResultCode resultCode, string message)
        {
            // No values are checked here. A null directoryInfo is stored as given.
            this.DirectoryInfo = directoryInfo;
            this.ResultCode = resultCode;
            this.Message = message;
        }

        /// <summary>
        /// 远程目录信息
        /// </summary>
        public RemoteDirectoryInfo DirectoryInfo { get; private set; }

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
