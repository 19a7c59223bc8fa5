namespace TouchSocket.Dmtp.RemoteAccess
{
    /// <summary>
    /// 访问模式
    /// </summary>
    public enum RemoteAccessMode : byte
    {
        /// <summary>
        /// 获取信息
        /// </summary>
        Info,

        /// <summary>
        /// 创建
        /// </summary>
        Create,

        /// <summary>
        /// 删除
        /// </summary>
        Delete,

        /// <summary>
        /// 拷贝
        /// </summary>
        Copy,

        /// <summary>
        /// 移动
        /// </summary>
        Move
    }
}
