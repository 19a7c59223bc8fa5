/*
 * A repeatable class attribute pairs a Type with a TypeMode; the one-argument constructor sets the
 * mode to TypeMode.Self.
 */
using System;
using System.CodeDom.Compiler;

namespace TouchSocket.Core
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    internal class FastSerializableAttribute : Attribute
    {
        public FastSerializableAttribute(Type type, TypeMode typeMode)
        {
            this.Type = type;
            this.TypeMode = typeMode;
        }

        public Type Type { get; }

        public FastSerializableAttribute(Type type) : this(type, TypeMode.Self)
        {
        }

        public TypeMode TypeMode { get; }
    }
}
