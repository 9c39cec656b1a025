/*
 * Stores up to 1024 numbered binary entries in one file and reads them back through callback
 * streams. The file starts with an ASCII signature, followed by a table of 1024 Int64 offsets in
 * which -1 marks an empty slot. Each entry sits at FileHeaderSize plus its offset and holds a
 * four-byte signature, an Int64 length and then the data. Slots fill in order from 0, so the first
 * empty slot is both the entry count and the next id. An instance opened read-only reopens itself
 * read-write on its first WriteEntry or Compact.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using RalviRio.Core;

internal sealed class ContainerFile : IDisposable
{
    private const string FileSignatureString = "RalviRioContainer-v1:";

    private const string EntrySignatureString = "MSE1";

    /// <summary>
    /// Offset stored in the table for a slot that holds no entry.
    /// </summary>
    private const int EntryEmpty = -1;

    public const int EntryTableSize = 1024;

    /// <summary>
    /// Base position that each offset in the table is added to when seeking to an entry.
    /// </summary>
    private const int FileHeaderSize = 8214;

    private const int EntryHeaderSize = 12;

    private byte[] fileSignature = System.Text.Encoding.ASCII.GetBytes(FileSignatureString);

    private byte[] entrySignature = System.Text.Encoding.ASCII.GetBytes(EntrySignatureString);

    private string path;

    private bool write;

    private FileStream stream;

    /// <summary>
    /// In-memory copy of the on-disk offset table; each write stores the whole table back to the
    /// file.
    /// </summary>
    private long[] entryTable;

    private object tag;

    /// <summary>
    /// Set by Dispose; volatile so that IsDisposed sees the latest value from any thread.
    /// </summary>
    private volatile bool isDisposed;

    /// <summary>
    /// Backing delegate for the Disposed event, updated without locks by the add and remove
    /// accessors.
    /// </summary>
    private EventHandler disposedHandler;

    /// <summary>
    /// Opens the file at once, so an open error or a corrupt header propagates out of the
    /// constructor.
    /// </summary>
    public ContainerFile(string path, bool write)
    {
        this.path = path;
        this.write = write;
        ReInitialize();
    }

    private void ReInitialize()
    {
        // Closes the stream from any earlier open, so switching to write mode does not leave a
        // second handle on the file.
        DisposeHelper.DisposeAndNull(ref stream);
        try
        {
            if (write)
                stream = FileHelper.OpenReadWrite(path);
            else
                stream = FileHelper.OpenRead(path);

            byte[] buffer = new byte[fileSignature.Length];
            // Only a read of zero bytes counts as a new file. A non-empty file shorter than the
            // signature leaves zeros in the buffer and fails the check below as corrupt, and so
            // does an empty file opened read-only.
            if (stream.Read(buffer, 0, fileSignature.Length) == 0 && write)
            {
                stream.Write(fileSignature, 0, fileSignature.Length);
                InitializeEntryTable();
                WriteEntryTable();
            }
            else
            {
                for (int i = 0; i < fileSignature.Length; i++)
                {
                    if (buffer[i] != fileSignature[i])
                        throw new ContainerFile.CorruptContainerFileException(path);
                }
                ReadEntryTable();
            }
        }
        catch
        {
            // A failed open leaves no stream behind, so the instance holds no file handle.
            DisposeHelper.DisposeAndNull(ref stream);
            throw;
        }
    }

    public void Dispose()
    {
        // The event is raised only while a stream is open, so a second Dispose does not raise it
        // again.
        if (stream != null)
        {
            DisposeHelper.DisposeAndNull(ref stream);
            var handler = disposedHandler;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        isDisposed = true;
        GC.SuppressFinalize(this);
    }

    public event EventHandler Disposed
    {
        add
        {
            // Combines against a snapshot and retries whenever another thread changed the delegate
            // before the compare-exchange.
            var stored = disposedHandler;
            while (true)
            {
                var previous = stored;
                var after = (EventHandler)Delegate.Combine(previous, value);
                stored = Interlocked.CompareExchange(ref disposedHandler, after, previous);
                if (ReferenceEquals(stored, previous))
                    break;
            }
        }
        remove
        {
            // Same retry loop as add, using Delegate.Remove instead.
            var stored = disposedHandler;
            while (true)
            {
                var previous = stored;
                var after = (EventHandler)Delegate.Remove(previous, value);
                stored = Interlocked.CompareExchange(ref disposedHandler, after, previous);
                if (ReferenceEquals(stored, previous))
                    break;
            }
        }
    }

    public bool IsDisposed
    {
        get { return isDisposed; }
    }

    public string Path
    {
        get { return path; }
    }

    public object Tag
    {
        get { return tag; }
        set { tag = value; }
    }

    private void InitializeEntryTable()
    {
        entryTable = new long[EntryTableSize];
        for (int i = 0; i < EntryTableSize; i++)
            entryTable[i] = EntryEmpty;
    }

    private void WriteEntryTable()
    {
        // The table sits directly after the file signature.
        stream.Seek(fileSignature.Length, SeekOrigin.Begin);
        // The writer is left undisposed because disposing a BinaryWriter closes the stream beneath
        // it.
        BinaryWriter writer = new BinaryWriter(stream);
        for (int i = 0; i < entryTable.Length; i++)
            writer.Write(entryTable[i]);
    }

    public class CorruptContainerFileException : IOException
    {
        public CorruptContainerFileException(string path)
            : base(RalviRio.Common.IO.SR.CorruptContainerFile(path))
        {
        }
    }    

    private void ReadEntryTable()
    {
        try
        {
            stream.Seek(fileSignature.Length, SeekOrigin.Begin);
            BinaryReader reader = new BinaryReader(stream);
            entryTable = new long[EntryTableSize];
            for (int i = 0; i < entryTable.Length; i++)
                entryTable[i] = reader.ReadInt64();
        }
        catch (EndOfStreamException)
        {
            // A file too short to hold the whole table is reported as corrupt.
            throw new CorruptContainerFileException(path);
        }
    }

    public delegate void EntryCallback(Stream stream);
    
    /// <summary>
    /// Checks the slot, verifies the entry signature and reads the stored length. The callback then
    /// gets a stream limited to that many bytes, which is disposed as soon as the callback returns,
    /// so the data must be consumed inside the callback.
    /// </summary>
    public void ReadEntry(int entry, EntryCallback callback)
    {
        if (entry < 0 || entry >= EntryTableSize || entryTable[entry] < 0)
            throw new ArgumentOutOfRangeException("entry");
        
        long pos = entryTable[entry];
        stream.Seek(FileHeaderSize + pos, SeekOrigin.Begin);
        ConsumeSignature(stream, entrySignature);
        BinaryReader reader = new BinaryReader(stream);
        long len = reader.ReadInt64();
        using (LimitedReadStream entryStream = new LimitedReadStream(stream, len))
        {
            callback.Invoke(entryStream);
        }
    }

    /// <summary>
    /// Returns -1 for an empty slot instead of throwing; the placeholder entries that Compact
    /// writes report 0.
    /// </summary>
    public long GetLength(int entry)
    {
        if (entry < 0 || entry >= EntryTableSize)
            throw new ArgumentOutOfRangeException("entry");
        if (entryTable[entry] < 0)
            return -1;

        long pos = entryTable[entry];
        stream.Seek(FileHeaderSize + pos, SeekOrigin.Begin);
        ConsumeSignature(stream, entrySignature);
        return new BinaryReader(stream).ReadInt64();
    }

    public int WriteEntry(EntryCallback callback)
    {
        if (!write)
        {
            write = true;
            ReInitialize();
        }
        int lastEntry = EntryTableSize - 1; // last possible entry
        // Example: with slots 0 to 2 in use, i = 3 is the first empty slot, so lastEntry becomes 2
        // and newEntry becomes 3. If no slot is empty, newEntry is 1024 and the call throws.
        for (int i = 0; i < EntryTableSize; i++)
        {
            if (entryTable[i] == EntryEmpty)
            {
                lastEntry = i - 1;
                break;
            }
        }
        int newEntry = lastEntry + 1;
        if (newEntry >= EntryTableSize)
            throw new InvalidOperationException("Container file full.");
        long givenPos = 0;
        // The first entry starts at offset 0; each later entry starts at the current end of the
        // file, e.g. a file length of 10000 gives offset 1786.
        if (newEntry > 0)
        {
            givenPos = stream.Length - FileHeaderSize;
        }
        stream.Seek(FileHeaderSize + givenPos, SeekOrigin.Begin);
        stream.Write(entrySignature, 0, entrySignature.Length);
        BinaryWriter writer = new BinaryWriter(stream);
        // Placeholder length, because the real byte count is only known after the callback has
        // written.
        writer.Write((long)0); // will be overwritten later
        using (CountingWriteStream entryStream = new CountingWriteStream(stream))
        {
            callback.Invoke(entryStream);
            // Seeks back past the entry signature to the length field and overwrites the
            // placeholder with the counted bytes.
            stream.Seek(FileHeaderSize + givenPos + entrySignature.Length, SeekOrigin.Begin);
            writer.Write(entryStream.BytesWritten);
            stream.Flush();
            // The slot is recorded in the table only after the data and its length have been
            // flushed.
            entryTable[newEntry] = givenPos;
            WriteEntryTable();
            stream.Flush();
        }
        return newEntry;
    }

    /// <summary>
    /// Rewrites the file keeping only the entries whose bit is set. Returns false without touching
    /// the file when no dropped entry holds data.
    /// </summary>
    public bool Compact(System.Collections.BitArray keepEntries)
    {
        if (!write)
        {
            write = true;
            ReInitialize();
        }
        if (keepEntries.Length != EntryTableSize)
            throw new ArgumentOutOfRangeException("keepEntries");

        bool needsCompacting = false;
        int count = EntryCount;
        for (int i = 0; i < count; i++)
        {
            if (!keepEntries[i] && GetLength(i) > 0)
            {
                needsCompacting = true;
                break;
            }
        }

        if (!needsCompacting)
            return false;

        string tempPath = path + ".temp";

        // Removes any leftover temp file so the new container starts empty and writes a fresh
        // header.
        FileHelper.DeleteFile(tempPath);
        
        string origPath = path + ".bak";
        try
        {
            using (ContainerFile newContainerFile = new ContainerFile(tempPath, true))
            {
                // Every slot below count is rewritten, with dropped ones as empty entries, so kept
                // entries keep their numbers. E.g. keeping 0 and 2 of three gives 0 copied, 1
                // empty and 2 copied.
                for (int i = 0; i < count; i++)
                {
                    if (keepEntries[i])
                    {
                        ReadEntry(i, fromStream => newContainerFile.WriteEntry(toStream => StreamUtil.CopyToEnd(fromStream, toStream)));
                    }
                    else
                    {
                        newContainerFile.WriteEntry(toStream => { });
                    }
                }
            }

            // Closes this file before the renames so it is not held open while being moved.
            DisposeHelper.DisposeAndNull(ref stream);

            try
            {
                // The original is moved aside to .bak before the temp file takes its name.
                FileHelper.RenameFile(path, origPath);
                FileHelper.RenameFile(tempPath, path);
            }
            catch (Exception ex)
            {
                DebugLog.Exception("Replacing the content file '" + path + "' with the compacted file failed.", ex);
                throw;
            }
        }
        finally
        {
            // In case of a failure attempt to restore a working state.
            if (File.Exists(path))
            {
                // The path exists after success, or when the first rename failed, so the leftovers
                // are deleted and the file at path is reopened. Any exception still propagates
                // afterwards.
                FileHelper.DeleteFile(tempPath);
                FileHelper.DeleteFile(origPath);

                ReInitialize();
            }
            else
            {
                // Reached when the original went to .bak but the temp file could not take its
                // name; the stream then stays closed.
                DebugLog.Error("Content file '" + path + "' is missing. Manual repair required.");
            }
        }

        return true;
    }

    /// <summary>
    /// Reads exactly the signature's length, and reports a short read at end of file or any
    /// differing byte as corrupt.
    /// </summary>
    private void ConsumeSignature(Stream stream, byte[] signature)
    {
        byte[] buffer = new BinaryReader(stream).ReadBytes(signature.Length);
        if (buffer.Length != signature.Length)
            throw new CorruptContainerFileException(path);
        for (int i = 0; i < signature.Length; i++)
        {
            if (buffer[i] != signature[i])
                throw new CorruptContainerFileException(path);
        }
    }

    /// <summary>
    /// Index of the first empty slot, which equals the number of entries because slots fill
    /// contiguously from 0; the value is 1024 when the table is full.
    /// </summary>
    public int EntryCount
    {
        get
        {
            for (int i = 0; i < EntryTableSize; i++)
            {
                if (entryTable[i] == EntryEmpty)
                    return i;
            }
            return EntryTableSize;
        }
    }

    /// <summary>
    /// Example: with 1020 entries, needing 4 gives 1024 and is not full; needing 5 gives 1025 and
    /// is full.
    /// </summary>
    public bool IsFull(int entriesNeeded)
    {
        return (EntryCount + entriesNeeded > EntryTableSize);
    }

    public long Length
    {
        get
        {
            // Read from the file system by path, not from the open stream.
            return new FileInfo(path).Length;
        }
    }
}
