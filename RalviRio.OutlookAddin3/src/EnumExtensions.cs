using System;

///<summary>
/// Provides helper methods to perform flags testing on enum values
///</summary>
internal static class EnumExtensions
{
    /// <summary>
    /// Returns whether a flag is set in this value.
    /// </summary>
    /// <exception cref="ArgumentException">The value is not an enum.</exception>
    public static bool IsSet<T>(this T value, T flag)
        where T : struct
    {
        if (!typeof(T).IsEnum)
        {
            throw new ArgumentException();
        }
        // The value is widened to long so the check works for every underlying enum type.
        long valueBits = Convert.ToInt64(value);
        long flagBits = Convert.ToInt64(flag);
        // A zero flag always reports as set, because x & 0 equals 0.
        return (valueBits & flagBits) == flagBits;
    }

    /// <summary>
    /// Determines whether this value is equal to at least one of the given possible values.
    /// </summary>
    /// <exception cref="ArgumentException">The value is not an enum.</exception>
    public static bool In<T>(this T value, params T[] possibleValues)
        where T : struct
    {
        if (!typeof(T).IsEnum)
        {
            throw new ArgumentException();
        }
        var number = Convert.ToInt64(value);
        foreach (T possibleValue in possibleValues)
        {
            if (Convert.ToInt64(possibleValue) == number)
            {
                return true;
            }
        }
        return false;
    }
}
