/*
 * File helpers that clear the read-only flag and copy a file over any existing target. A missing
 * path is silently skipped.
 */
using System.IO;

internal struct FileUtility
{
    internal static void MakeWritable(string path)
    {
        if (!File.Exists(path))
        {
            return;
        }

        File.SetAttributes(path, File.GetAttributes(path) & ~FileAttributes.ReadOnly);
    }

    internal static void CopyAlways(string source, string target)
    {
        if (!File.Exists(source))
        {
            return;
        }

        Directory.CreateDirectory(Path.GetDirectoryName(target));
        // File.Copy with overwrite fails on a read-only target, so the flag is cleared first.
        MakeWritable(target);
        File.Copy(source, target, true);
    }
}
