namespace TouchSocket.Core
{
    /// <summary>
    /// 指定生成的属性代码的选项。
    /// </summary>
    [System.Flags]
    internal enum PropertyGenerationOptions
    {
        /// <summary>
        /// 生成所有属性和方法
        /// </summary>
        All = 0,
        /// <summary>
        /// 生成公开的方法
        /// </summary>
        IncludeMethodGetter = 1,
        /// <summary>
        /// 生成修改方法
        /// </summary>
        IncludeMethodSetter = 2,
        /// <summary>
        /// 生成属性
        /// </summary>
        IncludePropertyGetter = 4,
        /// <summary>
        /// 生成属性设置
        /// </summary>
        IncludePropertySetter = 8,
    }
}
