// Replacement of the maker's Encore.Utilities library, which cannot be had here.
using System;

namespace Encore.Utilities
{
    /// <summary>
    /// General helpers shared by the Encore libraries.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Returns the member of enum T with the given name, case ignored; a name that is no member
        /// throws.
        /// </summary>
        public static T EnumTypeTo<T>(string name) where T : struct
        {
            return (T)Enum.Parse(typeof(T), name, true);
        }
    }
}
