using System.Diagnostics.CodeAnalysis;

namespace System.Diagnostics.CodeAnalysis
{

#if !NET7_0_OR_GREATER
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class ConstantExpectedAttribute : Attribute
    {
        public object Min { get; set; }
        public object Max { get; set; }
    }
#endif

#if !NET7_0_OR_GREATER


    [AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class SetsRequiredMembersAttribute : Attribute
    {
    }

#endif
}
