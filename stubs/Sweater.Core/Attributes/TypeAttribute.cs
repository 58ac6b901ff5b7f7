// Stand-in for the indexer library (namespace Sweater.Core): links an enum member to a type.
using System;

namespace Sweater.Core.Attributes
{
    /// <summary>
    /// Names the type that implements an enum member, such as the class behind an Indexer value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class TypeAttribute : Attribute
    {
        public TypeAttribute(Type type)
        {
            Type = type ?? throw new ArgumentNullException(nameof(type));
        }

        public Type Type { get; }
    }
}
