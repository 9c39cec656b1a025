using System;
using System.IO;

namespace RalviRio.Core
{
    /// <summary>
    /// File access in the forms the callers use: opening with explicit sharing, writing whole
    /// files, deleting and renaming.
    /// </summary>
    internal static class FileHelper
    {
        private const int BufferSize = 80 * 1024;

        public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return new FileStream(path, mode, access, share, BufferSize);
        }

        public static FileStream OpenRead(string path)
        {
            return Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        /// <summary>
        /// Opens for reading while other processes may still write to or delete the file.
        /// </summary>
        public static FileStream OpenReadShared(string path)
        {
            return Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        }

        public static FileStream OpenReadWrite(string path)
        {
            return Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
        }

        /// <summary>
        /// Creates the file, or truncates an existing one, for writing.
        /// </summary>
        public static FileStream OpenCreate(string path)
        {
            return Open(path, FileMode.Create, FileAccess.Write, FileShare.None);
        }

        /// <summary>
        /// Copies the stream from its current position to the end into the file, replacing any
        /// earlier content.
        /// </summary>
        public static void WriteStreamToFile(string path, Stream stream)
        {
            using (FileStream file = OpenCreate(path))
            {
                stream.CopyTo(file, BufferSize);
            }
        }

        public static void WriteAllBytes(string path, byte[] bytes)
        {
            using (FileStream file = OpenCreate(path))
            {
                file.Write(bytes, 0, bytes.Length);
            }
        }

        public static void WriteBytesToFile(string path, byte[] bytes)
        {
            WriteAllBytes(path, bytes);
        }

        /// <summary>
        /// Writes the bytes through to the disk before returning.
        /// </summary>
        public static void WriteBytesNonCached(string path, byte[] bytes)
        {
            using (FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None, BufferSize, FileOptions.WriteThrough))
            {
                file.Write(bytes, 0, bytes.Length);
                file.Flush(true);
            }
        }

        /// <summary>
        /// Deletes the file if it exists; a read-only file is made writable first.
        /// </summary>
        public static void DeleteFile(string path)
        {
            if (!File.Exists(path))
            {
                return;
            }

            FileAttributes attributes = File.GetAttributes(path);
            if ((attributes & FileAttributes.ReadOnly) != 0)
            {
                File.SetAttributes(path, attributes & ~FileAttributes.ReadOnly);
            }

            File.Delete(path);
        }

        /// <summary>
        /// Moves the file to the new name, replacing a file that already has it.
        /// </summary>
        public static void RenameFile(string oldPath, string newPath)
        {
            DeleteFile(newPath);
            File.Move(oldPath, newPath);
        }
    }
}
