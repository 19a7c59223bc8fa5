using System;
using System.CodeDom.Compiler;

namespace TouchSocket.Core
{
    /// <summary>
    /// 插件类型特征
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    [GeneratedCode("TouchSocket.SourceGenerator", "4.2.8.0")]
    internal sealed class PluginRaiseAttribute : Attribute
    {
        public Type PluginType { get; }

        public PluginRaiseAttribute(Type pluginType)
        {
            this.PluginType = pluginType;
        }
    }
}
