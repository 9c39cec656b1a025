/*
 * Stores up to 1024 variable-length binary entries in one file. The file holds a fixed header,
 * then a table of 1024 Int64 offsets (8192 bytes, -1 meaning unused), then the entry data. Each
 * entry is a marker byte sequence, an Int64 payload length and the payload. The constructor opens
 * the file exclusively through InitializeFile, which either writes an empty table or checks the
 * header and loads the table. WriteEntry appends entries in slot order, ReadEntry hands them out
 * through length-limited streams, and Compact rebuilds the file through a temporary container and
 * swaps it in by renaming.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace RalviRio.Common.IO
{
	public sealed class ContainerFile : IDisposable
	{
		public delegate void StreamDelegate(Stream stream);
		
		/// <summary>
		/// Magic bytes at offset 0; their length is also the offset where the entry table starts.
		/// </summary>
		private byte[] fileHeader;
		/// <summary>
		/// Marker written in front of every entry and checked by CheckEntryHeader before an entry's
		/// length is read.
		/// </summary>
		private byte[] entryHeader;
		private string path;
		private bool isWritable;
		private FileStream fileStream;
		/// <summary>
		/// Offsets are relative to the data region at fileHeader.Length + 1024 * 8, not to the file
		/// start. Slots fill from 0 upward, so the first -1 marks the end of the used range.
		/// </summary>
		private long[] entryPointer;
		private object tag;

		private volatile bool isDisposed;
		private EventHandler disposed;
		
		public ContainerFile(string path, bool write)
		{
			fileHeader = Encoding.ASCII.GetBytes("Microsoft Office Outlook Container File");
			entryHeader = Encoding.ASCII.GetBytes("gi4z.w@v;>E3KQ;8O/*dk'&(pj{aX4e");
			this.path = path;
			this.isWritable = write;
		
			this.InitializeFile();
		}

		private void InitializeFile()
		{
			// Closes any stream still open, because WriteEntry and Compact call this again to
			// reopen a read-only instance for writing and rebuild the table.
			ObjectUtil.CloseAndNull(ref this.fileStream);
			
			try
			{
				if (this.isWritable)
				{
					this.fileStream = Fs.OpenStreamExclusiveWrite(this.path);
				}
				else
				{
					this.fileStream = Fs.OpenStreamExclusiveRead(this.path);
				}

				byte[] buffer = new byte[this.fileHeader.Length];
				int read = this.fileStream.Read(buffer, 0, this.fileHeader.Length);

				// A zero-byte read on a writable stream means a new empty file, which gets a
				// header and a table of 1024 unused slots. An empty file opened read-only skips
				// this branch and fails the header comparison, because the buffer stays
				// zero-filled.
				if (read == 0 && this.isWritable)
				{
					this.fileStream.Write(this.fileHeader, 0, this.fileHeader.Length);
					this.InitializeEntryTable();
					this.WriteEntryTable();
				}
				else
				{
					for (int i = 0; i < this.fileHeader.Length; i++)
					{
						if (buffer[i] != this.fileHeader[i])
						{
							throw new ContainerFileException(this.path);
						}
					}
					
					this.ReadEntryTable();
				}
			}
			catch
			{
				ObjectUtil.CloseAndNull(ref this.fileStream); // don't leak open file handles on exception
				throw;
			}
		}

		public void Dispose()
		{
			// Disposed is raised only while a stream was still open, so a second Dispose call does
			// not raise it again.
			if (this.fileStream != null)
			{
				ObjectUtil.CloseAndNull(ref fileStream);
				EventHandler handler = this.disposed;
				if (handler != null)
				{
					handler(this, EventArgs.Empty);
				}
			}
			this.isDisposed = true;
			GC.SuppressFinalize(this);
		}

		public event EventHandler Disposed
		{
			add
			{
				EventHandler oldValue;
				EventHandler newValue;
				// Lock-free subscribe: if another thread changed the field between the read and
				// CompareExchange, the combine is retried on the new value.
				do
				{
					oldValue = this.disposed;
					newValue = (EventHandler)Delegate.Combine(oldValue, value);
				}
				while (oldValue != System.Threading.Interlocked.CompareExchange(ref this.disposed, newValue, oldValue));
			}
			remove
			{
				EventHandler oldValue;
				EventHandler newValue;
				do
				{
					oldValue = this.disposed;
					newValue = (EventHandler)Delegate.Remove(oldValue, value);
				}
				while (oldValue != System.Threading.Interlocked.CompareExchange(ref this.disposed, newValue, oldValue));
			}
		}

		public bool IsDisposed
		{
			get { return this.isDisposed; }
		}

		public string Path
		{
			get { return this.path; }
		}

		public object Tag
		{
			get { return this.tag; }
			set { this.tag = value; }
		}

		private void InitializeEntryTable()
		{
			this.entryPointer = new long[1024];
			for (int i = 0; i < 1024; i++)
			{
				this.entryPointer[i] = -1;
			}
		}

		private void WriteEntryTable()
		{
			// The whole table is rewritten at its fixed position just after the header, leaving
			// the stream positioned at the start of the data region.
			this.fileStream.Seek(this.fileHeader.Length, SeekOrigin.Begin);
			BinaryWriter writer = new BinaryWriter(this.fileStream);
			for (int i = 0; i < this.entryPointer.Length; i++)
			{
				writer.Write(this.entryPointer[i]);
			}
		}
		
		private void ReadEntryTable()
		{
			try
			{
				this.fileStream.Seek(this.fileHeader.Length, SeekOrigin.Begin);
				BinaryReader reader = new BinaryReader(this.fileStream);
				this.entryPointer = new long[1024];
				for (int i = 0; i < this.entryPointer.Length; i++)
				{
					this.entryPointer[i] = reader.ReadInt64();
				}
			}
			catch (EndOfStreamException)
			{
				throw new ContainerFileException(this.path);
			}
		}

		public void ReadEntry(int entry, StreamDelegate operation)
		{
			// An unused slot (-1) is reported as out of range, the same as an index outside
			// 0..1023.
			if (entry < 0 || entry >= 1024 || this.entryPointer[entry] < 0)
			{
				throw new ArgumentOutOfRangeException("entry");
			}
			long pointer = this.entryPointer[entry];
			// Example: offset 0 seeks to fileHeader.Length + 8192, the first byte after the table,
			// where the marker of entry 0 begins.
			this.fileStream.Seek(this.fileHeader.Length + 1024 * 8 + pointer, SeekOrigin.Begin);
			this.CheckEntryHeader(this.fileStream);
			long length = new BinaryReader(this.fileStream).ReadInt64();
			// The stream is limited to the stored payload length and disposed as soon as the
			// delegate returns, so the delegate must finish its reading inside the call.
			using (ContainerReadStream stream = new ContainerReadStream(this.fileStream, length))
			{
				operation(stream);
			}
		}

		public long GetLength(int entry)
		{
			if (entry < 0 || entry >= 1024)
			{
				throw new ArgumentOutOfRangeException("entry");
			}
			// Unlike ReadEntry, an unused slot yields -1 here instead of an exception.
			if (this.entryPointer[entry] < 0)
			{
				return -1;
			}
			
			long pointer = this.entryPointer[entry];
			this.fileStream.Seek(this.fileHeader.Length + 1024 * 8 + pointer, SeekOrigin.Begin);
			this.CheckEntryHeader(this.fileStream);
			return new BinaryReader(this.fileStream).ReadInt64();
		}


		public int WriteEntry(StreamDelegate operation)
		{
			if (!this.isWritable)
			{
				this.isWritable = true;
				this.InitializeFile();
			}
			
			// Example: with slots 0 to 2 in use, the loop stops at i = 3, so freeEntry = 2 and
			// nextEntry = 3. With an empty table, freeEntry = -1 and nextEntry = 0. With no -1
			// found, nextEntry becomes 1024 and the call throws.
			int freeEntry = 1023;
			for (int i = 0; i < 1024; i++)
			{
				if (this.entryPointer[i] == -1)
				{
					freeEntry = i - 1;
					break;
				}
			}

			int nextEntry = freeEntry + 1;
			if (nextEntry >= 1024)
			{
				throw new InvalidOperationException("EntryCount wrong.");
			}
			long pointer = 0;
			if (nextEntry > 0)
			{
				// The first entry starts at offset 0. Later ones append at the current end of the
				// file, expressed relative to the data region.
				pointer = this.fileStream.Length - (this.fileHeader.Length + 1024 * 8);
			}
			this.fileStream.Seek(this.fileHeader.Length + 1024 * 8 + pointer, SeekOrigin.Begin);
			
			this.fileStream.Write(this.entryHeader, 0, this.entryHeader.Length);
			// A zero length is written as a placeholder. It is overwritten with BytesWritten once
			// the delegate has produced the payload.
			new BinaryWriter(this.fileStream).Write((long)0);
			using (ContainerWriteStream stream = new ContainerWriteStream(this.fileStream))
			{
				operation(stream);
				this.fileStream.Seek(this.fileHeader.Length + 1024 * 8 + pointer + this.entryHeader.Length, SeekOrigin.Begin);
				new BinaryWriter(this.fileStream).Write(stream.BytesWritten);
				this.fileStream.Flush();
				// The slot is recorded and the table rewritten only after the payload and its
				// length are flushed.
				this.entryPointer[nextEntry] = pointer;
				this.WriteEntryTable();
				this.fileStream.Flush();
			}
			return nextEntry;
		}

		public int EntryCount
		{
			get
			{
				// Returns the index of the first unused slot, which equals the number of used
				// slots because slots are filled in order.
				for (int i = 0; i < 1024; i++)
				{ 
					if (this.entryPointer[i] == -1)
					{ 
						return i; 
					}
				}
				return 1024;
			}
		}

		public bool Compact(BitArray free)
		{
			if (!this.isWritable)
			{
				this.isWritable = true;
				this.InitializeFile();
			}
			
			if (free.Length != 1024)
			{
				throw new ArgumentOutOfRangeException("free");
			}

			bool processed = false;
			int count = this.EntryCount;
			// Looks for an entry that is not kept (bit clear) yet still holds data. If there is
			// none, nothing would shrink and Compact returns false without touching the file.
			for (int i = 0; i < count; i++)
			{
				if (!free[i])
				{
					if (this.GetLength(i) > 0)
					{
						processed = true;
						break;
					}
				}
			}

			if (!processed)
			{
				return false;
			}

			// The rebuild goes to path + ".compacting", and the current file is set aside as path
			// + ".bak" before the rebuilt file takes its name.
			string tempPath = this.path + ".compacting";
			Fs.DeleteFile(tempPath);
			string oldPath = this.path + ".bak";
			try
			{
				using (ContainerFile tempFile = new ContainerFile(tempPath, true))
				{
					// Entries are written to the new container in index order, so each kept entry
					// keeps its index. A dropped entry becomes an empty entry instead of leaving a
					// gap.
					for (int i = 0; i < count; i++)
					{
						if (free[i])
						{
							this.ReadEntry(i, delegate(Stream stream) { tempFile.WriteEntry(delegate(Stream oStream) { StreamUtil.CopyStream(stream, oStream); }); });
						}
						else
						{
							tempFile.WriteEntry(delegate { });
						}
					}	
				}
				// The exclusive handle must be closed before the file can be renamed.
				ObjectUtil.CloseAndNull(ref this.fileStream);
				try
				{
					Fs.MoveFileToFileExcludingDirs(this.path, oldPath);
					Fs.MoveFileToFileExcludingDirs(tempPath, this.path);
				}
				catch (Exception ex)
				{
					DebugLog.LogErrorException("Move failed when moving '" + this.path + "'.", ex);
					// rethrow without losing stack trace
					throw;
				}
			}
			finally
			{
				// If the file exists under its path again, the temporary files are removed and the
				// container reopens the new file. Otherwise the .bak and .compacting files are
				// left on disk and only a warning is logged.
				if (File.Exists(this.path))
				{
					Fs.DeleteFile(tempPath);
					Fs.DeleteFile(oldPath);
					this.InitializeFile();
				}
				else
				{
					DebugLog.LogWarning("Recovering failed compaction of '" + this.path + "'.");
				}
			}
			return true;
		}

		private void CheckEntryHeader(Stream stream)
		{
			byte[] buffer = new BinaryReader(stream).ReadBytes(this.entryHeader.Length);
			if (buffer.Length != this.entryHeader.Length)
			{
				throw new ContainerFileException(this.path);
			}
			for (int i = 0; i < this.entryHeader.Length; i++)
			{
				if (buffer[i] != this.entryHeader[i])
				{
					throw new ContainerFileException(this.path);
				}
			}
		}

		public bool MergeCheckNeeded(int newEntryCount)
		{
			// Example: 1000 used slots plus 30 new entries gives 1030 > 1024, so true.
			return this.EntryCount + newEntryCount > 1024;
		}

		public long Length
		{
			get
			{
				// Reads the file size on disk by path rather than from the open stream.
				return new FileInfo(this.path).Length;
			}
		}

		public sealed class ContainerFileException : IOException
		{
			public ContainerFileException(string path) : base(ErrorMessages.BuildCorruptFileErrorMessage(path)) { }
		}
	}
}
