using System;
using System.CodeDom.Compiler;

namespace TouchSocket.Core
{
    /// <summary>
    /// 字段特征
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    [GeneratedCode("TouchSocket.SourceGenerator", "4.2.8.0")]
    internal class PackageMemberAttribute : Attribute
    {
        public PackageBehavior Behavior { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// 转换器类型
        /// </summary>
        public Type Converter { get; set; }
    }
}
