namespace Rebex.IO
{
	/// <summary>
	/// Base class for virtual file.
	/// </summary>
	internal abstract class FileBase : IFile
	{
		/// <summary>
		/// Set only in the constructor and treated as flags.
		/// </summary>
		FileAccessMode _accessMode;

		/// <inheritdoc />
		public abstract int Read(byte[] buffer, int offset, int count);

		/// <inheritdoc />
		public abstract void Write(byte[] buffer, int offset, int count);

		/// <inheritdoc />
		public abstract long Seek(FileSeekOrigin origin, long offset);

		/// <inheritdoc />
		public abstract void SetItemInfo(ItemInfo info);

		/// <inheritdoc />
		public abstract void Close(bool graceful);

		/// <inheritdoc />
		public abstract void Flush();

		/// <summary>
		/// Initialize the instance of <see cref="FileBase"/>.
		/// </summary>
		/// <param name="accessMode">File access mode.</param>
		protected FileBase(FileAccessMode accessMode)
		{
			this._accessMode = accessMode;
		}

		/// <summary>
		/// Checks whether is the file readable.
		/// </summary>
		/// <exception cref="FilesystemException">The access mode lacks <b>FileAccessMode.Read</b>, the file is not readable</exception>
		public void CheckReadAccess()
		{
			// The instance checks delegate to static overloads, so code that holds only a mode can
			// run the same checks.
			CheckReadAccess(_accessMode);
		}

		/// <summary>
		/// Checks whether is the file writable.
		/// </summary>
		/// <exception cref="FilesystemException">The access mode lacks <b>FileAccessMode.Write</b>, the file is not writable</exception>
		public void CheckWriteAccess()
		{
			CheckWriteAccess(_accessMode);
		}

		/// <summary>
		/// Checks whether is the file is opened in readable mode.
		/// </summary>
		/// <param name="accessMode">File access mode.</param>
		/// <exception cref="FilesystemException">The access mode lacks <b>FileAccessMode.Read</b>, the file is not readable</exception>
		public static void CheckReadAccess(FileAccessMode accessMode)
		{
			// Any mode that includes the Read bit passes, including combined read/write modes.
			if ((accessMode & FileAccessMode.Read) == 0)
				throw new FilesystemException(FilesystemExceptionStatus.ReadFault, "File not open for reading.");
		}

		/// <summary>
		/// Checks whether is the file is opened in writable mode.
		/// </summary>
		/// <param name="accessMode">File access mode.</param>
		/// <exception cref="FilesystemException">The access mode lacks <b>FileAccessMode.Write</b>, the file is not writable</exception>
		public static void CheckWriteAccess(FileAccessMode accessMode)
		{
			if ((accessMode & FileAccessMode.Write) == 0)
				throw new FilesystemException(FilesystemExceptionStatus.WriteFault, "File not open for writing.");
		}

		/// <inheritdoc />
		public bool CanWrite
		{
			// Same test as CheckWriteAccess, but reports the result instead of throwing.
			get { return (_accessMode & FileAccessMode.Write) != 0; }
		}

		/// <inheritdoc />
		public void Dispose()
		{
			// Dispose always closes gracefully. Nothing here prevents repeated calls, so Close
			// runs on every Dispose.
			Close(true);
		}
	}
}
