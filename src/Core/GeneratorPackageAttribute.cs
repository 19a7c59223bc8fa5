using System;
using System.CodeDom.Compiler;

namespace TouchSocket.Core
{
    /// <summary>
    /// 指示某个类需要生成特征成员。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    [GeneratedCode("TouchSocket.SourceGenerator", "4.2.8.0")]
    internal class GeneratorPackageAttribute : Attribute
    {
    }
}
