/*
 * Marks one property or field, at most once, with a target type, PropertyGenerationOptions and an
 * ActionMode flag, all settable by name.
 */
using System;

namespace TouchSocket.Core
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    internal class GeneratorPropertyAttribute : Attribute
    {

        public Type TargetType { get; set; }

        public PropertyGenerationOptions GenerationOptions { get; set; }

        public bool ActionMode { get; set; }
    }
}
