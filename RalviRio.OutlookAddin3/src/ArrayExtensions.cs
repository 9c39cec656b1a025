/*
 * Copies array slices into new arrays and adds prefix and search helpers; the shorter Clone
 * overloads pass their defaults on to the three-argument one, which does the copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal static class ArrayExtensions
{
    public static T[] Clone<T>(T[] array, int startIndex, int length)
    {
        T[] newArray = new T[length];
        Array.Copy(array, startIndex, newArray, 0, length);
        return newArray;
    }

    public static T[] Clone<T>(T[] array, int startIndex)
    {
        // For a three-element array and startIndex 1 the length is 2, giving the last two
        // elements.
        return Clone(array, startIndex, array.Length - startIndex);
    }

    public static T[] Clone<T>(T[] array)
    {
        return Clone(array, 0, array.Length);
    }

    public static bool StartsWith<T>(this T[] source, T[] startsWith, IEqualityComparer comparer = null)
    {
        // A null source gives false before the null-prefix check, so StartsWith(null, null) is
        // false; a null or empty prefix otherwise matches.
        if ((source == null))
        {
            return false;
        }
        if (startsWith == null)
        {
            return true;
        }
        // The same array instance is a prefix of itself, so no element comparison is needed.
        if (source == startsWith)
        {
            return true;
        }
        if (startsWith.Length > source.Length)
        {
            return false;
        }
        if (comparer == null)
        {
            comparer = EqualityComparer<T>.Default;
        }
        for (int i = 0; i < startsWith.Length; i++)
        {
            T a = source[i];
            T b = startsWith[i];
            if (!comparer.Equals(a, b))
            {
                return false;
            }
        }
        return true;
    }

    public static int IndexOf<T>(this T[] source, T value)
    {
        return Array.IndexOf(source, value);
    }
}
