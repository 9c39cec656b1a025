using System;
using System.IO;
using System.Text;

/// <summary>
/// Provides static helper methods to abstract file system access
/// </summary>
internal static class PathHelpers
{
    /// <summary>
    /// Replace all invalid characters (as returned by <see cref="Path.GetInvalidFileNameChars" />)
    /// with a _
    /// </summary>
    public static string CreateSafeFileName(string str)
    {
        var invalidChars = Path.GetInvalidFileNameChars();
        var result = new StringBuilder();
        // A null str throws a NullReferenceException.
        for (int i = 0, n = str.Length; i < n; i++)
        {
            char curChar = str[i];
            if (Array.IndexOf(invalidChars, curChar) == -1)
            {
                result.Append(curChar);
            }
            else
            {
                result.Append('_');
            }
        }
        return result.ToString();
    }

    /// <summary>
    /// Simlar to <see cref="Path.GetFileName" /> except that it never throws an exception if the
    /// file path contains invalid characters.
    /// </summary>
    public static string SafeGetFileName(string path)
    {
        if (path == null)
        {
            return null;
        }
        // Both separators are accepted, and Path.GetInvalidPathChars is not checked, so no
        // exception is thrown for invalid characters.
        int index = path.LastIndexOfAny(new char[] { '\\', '/' });
        if (index == -1)
        {
            return path;
        }
        if (index == (path.Length - 1))
        {
            return string.Empty;
        }
        return path.Substring(index + 1);
    }

    /// <summary>
    /// Simlar to <see cref="Path.GetExtension" /> except that it never throws an exception if the
    /// file path contains invalid characters.
    /// </summary>
    public static string SafeGetExtension(string path)
    {
        if (path == null)
        {
            return null;
        }
        int index = path.LastIndexOf('.');
        if (index == -1)
        {
            return string.Empty;
        }
        string result = path.Substring(index);
        if (result == ".")
        {
            return string.Empty;
        }
        // A dot that belongs to a directory name, or is followed by a space, does not count as an
        // extension. For example, "a.b\c" gives "".
        if (result.IndexOfAny(new char[] { '\\', '/', ' ' }) != -1)
        {
            return string.Empty;
        }
        return result;
    }

    /// <summary>
    /// Returns the available free space of the drive of the given path. Never throws an exception;
    /// if the free space cannot be determined, <see cref="long.MaxValue" /> is returned.
    /// </summary>
    public static long SafeGetAvailableFreeSpace(string path)
    {
        try
        {
            // Any failure returns long.MaxValue, so callers cannot tell an unknown amount of free
            // space from ample free space.
            return new DriveInfo(path).AvailableFreeSpace;
        }
        catch
        {
            // Cannot read current disk space - assume that everything is okay
            return long.MaxValue;
        }
    }
}
