namespace TouchSocket.Dmtp.RemoteAccess
{
    /// <summary>
    /// 远程访问状态
    /// </summary>
    internal enum RemoteAccessStatus : byte
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,

        /// <summary>
        /// 成功
        /// </summary>
        Success = 1,

        /// <summary>
        /// 远程拒绝
        /// </summary>
        RemoteRefuse = 2,

        /// <summary>
        /// 文件夹不存在
        /// </summary>
        DirectoryNotExists = 3,

        /// <summary>
        /// 文件不存在
        /// </summary>
        FileNotExists = 4,

        /// <summary>
        /// 发生异常
        /// </summary>
        ExceptionOccurred = 5,

        /// <summary>
        /// 文件夹已存在
        /// </summary>
        DirectoryExisted = 6,

        /// <summary>
        /// 文件已存在
        /// </summary>
        FileExisted = 7,

        /// <summary>
        /// 客户端未找到
        /// </summary>
        ClientNotFind = 8,

        /// <summary>
        /// 不允许路由
        /// </summary>
        RoutingNotAllowed = 9,

        /// <summary>
        /// 未知错误
        /// </summary>
        UnknownError = 10
    }
}
