using System.Diagnostics.CodeAnalysis;

#if !FullRuntime

namespace System.Runtime.CompilerServices
{
    // Overload resolution priority is a feature of C# 13. This type is used to emit that attribute with that priority when it is used.
    // https://github.com/dotnet/roslyn/blob/c515eb196e40aa13a484a84412e6d5f80c396212/src/Compilers/CSharp/Portable/Symbols/Synthesized/OverloadResolutionPriorityAttributeSyntheticSymbol.cs#L12
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class OverloadResolutionPriorityAttribute : Attribute
    {
        public OverloadResolutionPriorityAttribute(int priority) => Priority = priority;

        public int Priority { get; }
    }
}
#endif
