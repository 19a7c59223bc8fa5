using System.CodeDom.Compiler;

namespace TouchSocket.Core
{

    [GeneratedCode("TouchSocket.SourceGenerator", "4.2.8.0")]
    internal enum PackageBehavior : byte
    {
        Ignore,

        Include
    }
}
