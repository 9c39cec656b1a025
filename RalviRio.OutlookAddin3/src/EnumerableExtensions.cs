/*
 * Extension that treats a null sequence as empty instead of throwing.
 */
using System.Collections.Generic;
using System.Linq;

internal static class EnumerableExtensions
{
    public static bool Anything<T>(this IEnumerable<T> self)
    {
        if (self == null) return false;
        return self.Any();
    }
}
