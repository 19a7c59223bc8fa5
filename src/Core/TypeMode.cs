namespace TouchSocket.Core
{
    /// <summary>
    /// 指定类型的一个或多个元素。
    /// </summary>
    [System.Flags]
    internal enum TypeMode : int
    {
        /// <summary>
        /// 所有
        /// </summary>
        All = -1,
        /// <summary>
        /// 包括类型自身
        /// </summary>
        Self = 0,
        /// <summary>
        /// 字段
        /// </summary>
        Field = 1,
        /// <summary>
        /// 属性
        /// </summary>
        Property = 2,
        /// <summary>
        /// 方法返回类型
        /// </summary>
        MethodReturn = 4,
        /// <summary>
        /// 方法参数
        /// </summary>
        MethodParameter = 8,
    }
}
