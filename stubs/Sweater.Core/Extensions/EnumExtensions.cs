// Stand-in for the indexer library (namespace Sweater.Core): attribute lookup on enum members.
using System;
using System.Reflection;

namespace Sweater.Core.Extensions
{
    /// <summary>
    /// Reads attributes placed on individual enum members.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Returns the T attribute on the member named by value, or null when the member has none
        /// or value matches no single named member (for example a combination of flags).
        /// </summary>
        public static T GetAttribute<T>(this Enum value) where T : Attribute
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            var enumType = value.GetType();
            var memberName = Enum.GetName(enumType, value);
            if (memberName == null)
            {
                return null;
            }

            var field = enumType.GetField(memberName, BindingFlags.Public | BindingFlags.Static);
            return field?.GetCustomAttribute<T>(false);
        }
    }
}
