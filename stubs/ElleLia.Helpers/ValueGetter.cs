// Replacement of the maker's helper library: the one helper src/ calls.
using System;
using System.Collections;
using System.Linq;

namespace ElleLia.Helpers
{
    public static class ValueGetter
    {
        /// <summary>
        /// The items that are a T; none throws when asked to, else gives an empty array.
        /// </summary>
        public static T[] GetItems<T>(IEnumerable p_set, bool p_throwError)
        {
            T[] l_items = p_set.OfType<T>().ToArray();
            if (l_items.Length == 0 && p_throwError)
                throw new NullReferenceException($"Failed to find any item of type \"{typeof(T)}\"!");
            return l_items;
        }
    }
}
