using System;
using System.Collections.Generic;
using System.IO;

namespace Rebex.IO
{
	/// <summary>
	/// Maps the library's filesystem calls onto System.IO and turns framework exceptions into
	/// FilesystemException through ProcessError, so callers see one error family.
	/// </summary>
	internal class DotNetFilesystem : BaseFilesystem
	{
		/// <summary>
		/// Opens a directory.
		/// </summary>
		/// <param name="path">The path; can be empty or "/" for the root.</param>
		/// <param name="mask">The mask.</param>
		/// <returns>The open directory.</returns>
		/// <exception cref="ArgumentNullException">path is <c>null</c>.</exception>
		/// <exception cref="FilesystemException">An error occured.</exception>
		public override IDirectory OpenDirectory(string path, string mask)
		{
			if (path == null)
				throw new ArgumentNullException("path");
			// A null or empty mask lists every entry.
			if (mask == null || mask.Length == 0)
				mask = "*";

			DirectoryInfo directory = GetDirectoryInfo(path);
			// Checking up front makes a missing directory report PathNotFound instead of whatever
			// the enumeration would throw.
			if (!directory.Exists)
				throw CreateException(FilesystemExceptionStatus.PathNotFound);

			// The "." and ".." entries are built from the directory itself and handed out before
			// any real entry.
			ItemInfo current = ToItemInfo(directory, ".");
			ItemInfo parent = ToItemInfo(directory, "..");

			DirectoryHandle result = null;

			try
			{
				// Mono has issues with memory usage of EnumerateFileSystemEntries...
				if (!Common.IsMono)
					result = new DirectoryHandle(current, parent, System.IO.Directory.EnumerateFileSystemEntries(path, mask));
				else
					result = new DirectoryHandle(current, parent, System.IO.Directory.GetFileSystemEntries(path, mask));
			}
			catch(Exception exception)
			{				
				throw ProcessError(exception);
			}
			return result;
		}

		/// <summary>
		/// Opens a file.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <param name="openMode">The open mode.</param>
		/// <param name="accessMode">The access mode.</param>
		/// <returns>The <see cref="IFile" /> interface.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="accessMode" /> is invalid.</exception>
		/// <exception cref="ArgumentNullException">path is <c>null</c>.</exception>
		/// <exception cref="FilesystemException">An error occured.</exception>
		/// <exception cref="ArgumentException"><paramref name="path" /> cannot be empty or
		/// equals to the root directory (use <see cref="P:Rebex.IO.FilesystemInfo.Root" /> for this purpose).</exception>
		public override IFile OpenFile(string path, FileOpenMode openMode, FileAccessMode accessMode)
		{
			if (path == null)
				throw new ArgumentNullException("path");		

			BaseFilesystem.CheckAccessMode(openMode, accessMode);
			try
			{
				// creating or truncating a file requires write access,
				// so read-only access is widened to read+write for these modes
				FileAccessMode accessMode2 = accessMode;
				// Only the read/write bits are tested. The handle still gets the caller's original
				// accessMode, so its read and write checks follow what was asked for, not the
				// widened stream access.
				if ((accessMode & FileAccessMode.ReadWrite) == FileAccessMode.Read)
				{
					switch (openMode)
					{
						case FileOpenMode.CreateNew:
						case FileOpenMode.Create:
						case FileOpenMode.Truncate:
							accessMode2 = FileAccessMode.ReadWrite;
							break;
					}
				}
				// Note: FileOpenMode and FileAccessMode have the same numeric values as FileMode and FileAccess, so additional switches are not needed.
				return new FileHandle(System.IO.File.Open(path, (FileMode)openMode, (FileAccess)(accessMode2)), accessMode);
			}
			catch(Exception exception)
			{				
				throw ProcessError(exception);
			}
		}
		
		/// <summary>
		/// Creates the directory.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <exception cref="ArgumentNullException">path is <c>null</c>.</exception>
		/// <exception cref="FilesystemException">An error occured.</exception>
		public override void CreateDirectory(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			try
			{
				System.IO.Directory.CreateDirectory(path);
			}
			catch (Exception exception)
			{
				throw ProcessError(exception);
			}
		}
		
		/// <summary>
		/// Deletes the directory.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <exception cref="ArgumentNullException">path is <c>null</c>.</exception>
		/// <exception cref="FilesystemException">An error occured.</exception>
		public override void DeleteDirectory(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			try
			{
				System.IO.Directory.Delete(path);
			}
			catch (Exception exception)
			{				
				throw ProcessError(exception);
			}
		}
		
		/// <summary>
		/// Deletes the file.
		/// </summary>
		/// <param name="path">The file path.</param>
		/// <exception cref="ArgumentNullException">path is <c>null</c>.</exception>
		/// <exception cref="FilesystemException">An error occured.</exception>
		public override void DeleteFile(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			// The explicit check is what yields FileNotFound, because File.Delete does not fail
			// for a missing file. A path naming a directory also fails here, since FileInfo.Exists
			// is false for it.
			FileInfo file = GetFileInfo(path);
			if (!file.Exists)
				throw CreateException(FilesystemExceptionStatus.FileNotFound);

			try
			{
				System.IO.File.Delete(path);
			}
			catch(Exception exception)
			{				
				throw ProcessError(exception);
			}
		}

		/// <summary>
		/// Gets the file/directory information.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns>File/directory info.</returns>
		/// <exception cref="ArgumentNullException">path is <c>null</c>.</exception>
		/// <exception cref="FilesystemException">An error occured.</exception>
		public override ItemInfo GetItemInfo(string path)
		{
			return GetItemInfoInternal(path);
		}

		/// <summary>
		/// Gets the file/directory information.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns>File/directory info.</returns>
		/// <exception cref="ArgumentNullException">path is <c>null</c>.</exception>
		/// <exception cref="FilesystemException">An error occured.</exception>
		internal static ItemInfo GetItemInfoInternal(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			// Files are tried first, then directories. A path naming neither returns null rather
			// than throwing.
			FileSystemInfo info = GetFileInfo(path);
			if (!info.Exists)
			{
				info = GetDirectoryInfo(path);
				if (!info.Exists)
					return null;
			}
			return ToItemInfo(info, null);
		}
		
		/// <summary>
		/// Only the listed attribute bits pass into ItemFlags, keeping their numeric values. Length
		/// is null for directories. A non-null name replaces info.Name, which is how "." and ".."
		/// are labelled.
		/// </summary>
		private static ItemInfo ToItemInfo(FileSystemInfo info, string name)
		{
			return new ItemInfo(
				(info is FileInfo) ? ItemType.File : ItemType.Directory,
				(ItemFlags)(info.Attributes & (FileAttributes.ReadOnly | FileAttributes.Archive | FileAttributes.Hidden | FileAttributes.System | FileAttributes.SparseFile | FileAttributes.ReparsePoint)),
				name ?? info.Name,
				(info is FileInfo) ? ((FileInfo)info).Length : (long?)null,
				info.CreationTime,
				info.LastWriteTime,
				info.LastAccessTime);
		}

		/// <summary>
		/// Sets the file/directory information.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <param name="info">The info.</param>
		/// <exception cref="FilesystemException">An error occured.</exception>
		/// <exception cref="ArgumentNullException">path is <c>null</c>.</exception>
		public override void SetItemInfo(string path, ItemInfo info)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			// A directory path returns without changing anything; dates and length are applied to
			// files only.
			FileInfo file = GetFileInfo(path);
			if (!file.Exists)
			{
				if (GetDirectoryInfo(path).Exists)
					return;
				throw CreateException(FilesystemExceptionStatus.PathNotFound);
			}

			if ((info.Fields & (ItemInfoFields.Created | ItemInfoFields.Modified | ItemInfoFields.Accessed)) != 0)
			{
				// Each date is written only when its flag is present in Fields.
				if ((info.Fields & ItemInfoFields.Accessed) != 0)
					file.LastAccessTime = info.Accessed;
				if ((info.Fields & ItemInfoFields.Modified) != 0)
					file.LastWriteTime = info.Modified;
				if ((info.Fields & ItemInfoFields.Created) != 0)
					file.CreationTime = info.Created;
			}

			if ((info.Fields & ItemInfoFields.Length) != 0)
			{
				try
				{
					// File.Open with only a mode opens for read and write, which SetLength needs.
					// For example, Length 0 truncates the file and a larger value extends it.
					using (FileStream fs = System.IO.File.Open(path, FileMode.Open)) {
						fs.SetLength(info.Length);
					}
				}
				catch (Exception exception)
				{
					throw ProcessError(exception);
				}
			}
		}

		/// <summary>
		/// Copies a file.
		/// </summary>
		/// <param name="sourcePath">The source path.</param>
		/// <param name="targetPath">The target path.</param>
		/// <exception cref="ArgumentNullException">
		/// sourcePath is <c>null</c> -or- targetPath is <c>null</c>.
		/// </exception>
		/// <exception cref="FilesystemException">An error occured.</exception>
		public override void Copy(string sourcePath, string targetPath)
		{
			if (sourcePath == null)
				throw new ArgumentNullException("sourcePath");
			if (targetPath == null)
				throw new ArgumentNullException("targetPath");

			try
			{
				// Directories are rejected explicitly. The resulting NotSupportedException goes
				// through ProcessError and surfaces as Unspecified "I/O error.". File.Copy does
				// not overwrite, so an existing target also fails.
				if (Directory.Exists(sourcePath))
					throw new NotSupportedException("COPY is not supported for directories.");

				System.IO.File.Copy(sourcePath, targetPath);
			}
			catch (Exception exception)
			{
				throw ProcessError(exception);
			}
		}

		/// <summary>
		/// Renames a file.
		/// </summary>
		/// <param name="sourcePath">The source path.</param>
		/// <param name="targetPath">The target path.</param>
		/// <exception cref="ArgumentNullException">
		/// sourcePath is <c>null</c> -or- targetPath is <c>null</c>.
		/// </exception>
		/// <exception cref="FilesystemException">An error occured.</exception>
		public override void Rename(string sourcePath, string targetPath)
		{
			if (sourcePath == null)
				throw new ArgumentNullException("sourcePath");
			if (targetPath == null)
				throw new ArgumentNullException("targetPath");

			try
			{
				// Directory.Move moves files as well, so one call serves both kinds of rename.
				System.IO.Directory.Move(sourcePath, targetPath);
			}
			catch (Exception exception)
			{
				throw ProcessError(exception);
			}
		}

		/// <summary>
		/// Creates the filesystem information.
		/// </summary>
		/// <returns>The filesystem information.</returns>
		public override FilesystemInfo CreateFilesystemInfo()
		{
			const bool caseSensitive = true;
			
			return new FilesystemInfo(
				Path.DirectorySeparatorChar,
				Path.AltDirectorySeparatorChar,
				Path.VolumeSeparatorChar,
				false,
				caseSensitive,
				Common.GetInvalidPathChars());
		}

		/// <summary>
		/// A malformed path (bad characters or an unsupported format) reports InvalidPath; any
		/// other failure goes through ProcessError.
		/// </summary>
		private static FileInfo GetFileInfo(string path)
		{
			try
			{
				return new FileInfo(path);
			}
			catch (NotSupportedException)
			{
				throw new FilesystemException(FilesystemExceptionStatus.InvalidPath);
			}
			catch (ArgumentException)
			{
				throw new FilesystemException(FilesystemExceptionStatus.InvalidPath);
			}
			catch (Exception exception)
			{
				throw ProcessError(exception);
			}
		}

		private static DirectoryInfo GetDirectoryInfo(string path)
		{
			try {
				return new DirectoryInfo(path);
			}
			catch (NotSupportedException)
			{
				throw new FilesystemException(FilesystemExceptionStatus.InvalidPath);
			}
			catch (ArgumentException)
			{
				throw new FilesystemException(FilesystemExceptionStatus.InvalidPath);
			}
			catch (Exception exception)
			{
				throw ProcessError(exception);
			}
		}

		/// <summary>
		/// The result is returned for the caller to throw, except for ArgumentException, which is
		/// thrown from here. ParamName "path" gives InvalidPath; any other parameter gives
		/// Unspecified "Invalid argument.". Unmatched exceptions fall through to Unspecified "I/O
		/// error.".
		/// </summary>
		private static Exception ProcessError(Exception error)
		{		
			var argumentException = error as ArgumentException;
			if (argumentException != null)
			{
				if (argumentException.ParamName == "path")
					throw CreateException(FilesystemExceptionStatus.InvalidPath);
				throw new FilesystemException(FilesystemExceptionStatus.Unspecified, 0, "Invalid argument.", error);
			}

			if (error is FileNotFoundException)
				return CreateException(FilesystemExceptionStatus.FileNotFound);
			if (error is DirectoryNotFoundException)
				return CreateException(FilesystemExceptionStatus.PathNotFound);
			if (error is DriveNotFoundException)
				return CreateException(FilesystemExceptionStatus.InvalidPath);
			if (error is PathTooLongException)
				return CreateException(FilesystemExceptionStatus.InvalidPath);

			return new FilesystemException(FilesystemExceptionStatus.Unspecified, 0, "I/O error.", error);
		}

		/// <summary>
		/// Yields ".", then "..", then one item per listed entry, then null.
		/// </summary>
		private class DirectoryHandle : IDirectory
		{
			private IEnumerator<string> _fileSystemEntries;
			private ItemInfo _currentItemInfo;
			private ItemInfo _parentItemInfo;
			private bool _available;

			public DirectoryHandle(ItemInfo current, ItemInfo parent, IEnumerable<string> fileSystemEntries)
			{
				Common.CheckNull(current, "current");
				Common.CheckNull(parent, "parent");
				Common.CheckNull(fileSystemEntries, "fileSystemEntries");

				_currentItemInfo = current;
				_parentItemInfo = parent;
				_fileSystemEntries = fileSystemEntries.GetEnumerator();
				// The enumerator is advanced once up front, so _available always says whether
				// Current holds an entry not yet returned.
				_available = _fileSystemEntries.MoveNext();
			}

			private string ReadNext()
			{
				// A null enumerator marks a closed handle.
				if (_fileSystemEntries == null)
					throw new ObjectDisposedException(GetType().FullName);

				if (_available)
				{
					string retVal = _fileSystemEntries.Current;
					_available = _fileSystemEntries.MoveNext();
					return retVal;
				}
				return null;
			}

			public ItemInfo ReadNextItem()
			{
				ItemInfo result = _currentItemInfo;
				if (result != null)
				{
					_currentItemInfo = null;
					return result;
				}

				result = _parentItemInfo;
				if (result != null)
				{
					_parentItemInfo = null;
					return result;
				}

				// FileInfo/DirectoryInfo uses open handles to the file/dir (see its state property).
				// So, it is better to return first name and initialize ItemInfo on next call...
				string name = null;
				do
				{
					try
					{
						name = ReadNext();
					}
					catch(Exception error)
					{
						throw ProcessError(error);
					}

					if (name == null)
						return null;

					// The enumerated names are full paths, and the returned item carries only the last
					// segment as its name. An entry that vanished after listing is skipped, and the
					// next entry is read instead.
					result = GetItemInfoInternal(name);
				}
				while (result == null);
				return result;
			}

			public void SetItemInfo(ItemInfo info)
			{
				// ignored for directories
			}

			public void Close(bool graceful)
			{
				// Repeated Close calls do nothing.
				if (_fileSystemEntries != null)
				{
					_fileSystemEntries.Dispose();
					_fileSystemEntries = null;
				}
			}
		}

		/// <summary>
		/// Wraps a FileStream. Read and write permission checks use the access mode given at
		/// construction.
		/// </summary>
		private class FileHandle : FileBase
		{
			private FileStream _file;

			public FileHandle(FileStream file, FileAccessMode accessMode) : base (accessMode)
			{
				_file = file;
			}

			public override void Close(bool graceful)
			{
				if (_file != null)
				{
					// Flush(true) writes through to disk before closing. Setting null then marks
					// the handle as disposed for every later call.
					_file.Flush(true);
					_file.Close();
					_file = null;
				}
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				Common.CheckBuffer(buffer, offset, count);
				CheckNotDisposed();
				CheckReadAccess();

				try
				{
					return _file.Read(buffer, offset, count);
				}
				catch (Exception exception)
				{
					// Any failure during the read, whatever its type, is reported as ReadFault.
					throw CreateException(FilesystemExceptionStatus.ReadFault, exception);
				}
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				Common.CheckBuffer(buffer, offset, count);
				CheckNotDisposed();
				CheckWriteAccess();

				try
				{
					_file.Write(buffer, offset, count);
				}
				catch (Exception exception)
				{
					throw CreateException(FilesystemExceptionStatus.WriteFault, exception);
				}
			}

			public override long Seek(FileSeekOrigin origin, long offset)
			{
				CheckNotDisposed();

				try
				{
					return _file.Seek(offset, ToSeekOrigin(origin));
				}
				catch (Exception exception)
				{
					throw CreateException(FilesystemExceptionStatus.SeekFault, exception);
				}
			}

			public override void SetItemInfo(ItemInfo info)
			{
				CheckNotDisposed();

				try
				{
					if ((info.Fields & ItemInfoFields.Length) != 0)
						_file.SetLength(info.Length);
				}
				catch (Exception error)
				{
					throw ProcessError(error);
				}					
			}

			private SeekOrigin ToSeekOrigin(FileSeekOrigin origin)
			{
				switch (origin)
				{
				case FileSeekOrigin.Begin:
					return SeekOrigin.Begin;

				case FileSeekOrigin.Current:
					return SeekOrigin.Current;

				case FileSeekOrigin.End:
					return SeekOrigin.End;

				default:
					throw new InvalidOperationException(string.Format("Unknown FileSeekOrigin: {0}", origin));
				}
			}

			private void CheckNotDisposed()
			{
				if (_file == null)
					throw new ObjectDisposedException(GetType().FullName);
			}

			public override void Flush()
			{
				_file.Flush(true);
			}
		}
	}
}
