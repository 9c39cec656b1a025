namespace Rebex.IO.FileSystem.Internal
{
	#region Using Directives
	using System;
	using System.IO;
	#endregion

	#region Internal Types
	/// <summary>
	/// Implements a <see cref="Stream" /> object to track the dispose event of a vfs node stream for committing back all changes to the content. 
	/// </summary>
	internal class VfsContentStream : StreamExt
	{
		/// <summary>
		/// Wraps a node stream and writes the content back to the node on close, but only if
		/// something was written.
		/// </summary>
		public VfsContentStream(Stream originalStream, NodeContent content, IVfsNode node)
		{
			if (content == null)
			{
				throw new ArgumentNullException(nameof(content));
			}

			if (node == null)
			{
				throw new ArgumentNullException(nameof(node));
			}

			if (originalStream == null)
			{
				throw new ArgumentNullException(nameof(originalStream));
			}

			this._nodeStream = originalStream;
			this._content = content;

			this._node = node;
			this._isClosed = false;
			this._isWriteDirty = false;
			this._closingInProgress = false;

			this._closeLockRoot = new object();
		}

		/// <summary>
		/// Content built as read-only from the same stream.
		/// </summary>
		public VfsContentStream(Stream originalStream, IVfsNode node) : this(originalStream, NodeContent.CreateReadOnlyContent(originalStream), node)
		{
		}

		public override bool CanRead => this._nodeStream.CanRead;

		public override bool CanSeek => this._nodeStream.CanSeek;

		public override bool CanWrite => this._nodeStream.CanWrite;

		public override long Length => this._nodeStream.Length;

		public override long Position
		{
			get => this._nodeStream.Position;
			set => this._nodeStream.Position = value;
		}

		/// <summary>
		/// Flush any pending data to the contained stream.
		/// </summary>
		public override void Flush()
		{
			this._nodeStream.Flush();
		}

		/// <summary>
		/// Sets the position within the current stream to the specified value.
		/// </summary>
		/// <param name="offset">The new position within the stream.</param>
		/// <param name="origin">The seek origin. A value of type <see cref="SeekOrigin" />, which acquires the new position.</param>
		/// <returns>The new position within the current stream.</returns>
		public override long Seek(long offset, SeekOrigin origin)
		{
			return this._nodeStream.Seek(offset, origin);
		}

		/// <summary>
		/// Sets the length of the current stream.
		/// </summary>
		/// <param name="value">The desired length of the current stream in bytes.</param>
		public override void SetLength(long value)
		{
			// Flagged before delegating so a failing change still counts as dirty.
			this.setDirtyWrite();
			this._nodeStream.SetLength(value);
		}

		/// <summary>
		/// Reads a sequence of bytes from the current stream and advances the position
		/// within the stream by the number of bytes read.
		/// </summary>
		/// <param name="buffer">
		/// An array of bytes. When this method returns, the <paramref name="buffer" />
		/// contains the specified byte array with the values between <paramref name="offset" /> and
		/// (<paramref name="offset" /> + <paramref name="count" /> - 1) replaced by the bytes read
		/// from the current source.
		/// </param>
		/// <param name="offset">
		/// The zero-based position within <paramref name="buffer" /> from which
		/// the method begins copying data to this stream.
		/// </param>
		/// <param name="count">The maximum number of bytes to read from the current stream.</param>
		/// <returns>
		/// The total number of bytes read into the <paramref name="buffer" />. This can
		/// be less than the number of bytes requested if that many bytes are not currently available,
		/// or zero (0) if the end of the stream has been reached.
		/// </returns>
		public override int Read(byte[] buffer, int offset, int count)
		{
			return this._nodeStream.Read(buffer, offset, count);
		}

		/// <summary>
		/// Writes a sequence of bytes to the current stream and advances
		/// the current position within this stream by the number of bytes written.
		/// </summary>
		/// <param name="buffer">An array of bytes. This method copies <paramref name="count" /> bytes from
		/// <paramref name="buffer" /> to the current stream.</param>
		/// <param name="offset">The zero-based byte offset in buffer at which to begin copying bytes to the current stream.</param>
		/// <param name="count">The number of bytes to be written to the current stream.</param>
		public override void Write(byte[] buffer, int offset, int count)
		{
			this.setDirtyWrite();
			this._nodeStream.Write(buffer, offset, count);
		}

		public override void WriteByte(byte value)
		{
			this.setDirtyWrite();
			// Routed through the base class; flagged here in case it does not reach Write.
			base.WriteByte(value);
		}

		public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
		{
			this.setDirtyWrite();
			return base.BeginWrite(buffer, offset, count, callback, state);
		}

		protected override void OnClosing()
		{
			lock (this._closeLockRoot)
			{
				// Closing twice, or re-entering from Dispose calls below, must not commit the
				// content again.
				if (this._isClosed || this._closingInProgress)
				{
					return;
				}

				this._closingInProgress = true;
			}

			try
			{
				if (this._isWriteDirty)
				{
					// Rewound so the node reads the content from the start.
					this.Position = 0;
					this._node.SetContent(this._content);
				}

				// The inner stream is disposed only after the content has been handed to the node.
				this._nodeStream.Dispose();

				base.OnClosing();
			}
			finally
			{
				// Marked closed even when committing throws, so a later close does not retry.
				lock (this._closeLockRoot)
				{
					this._isClosed = true;
					this._closingInProgress = false;
				}
			}
		}

		private void setDirtyWrite()
		{
			this._isWriteDirty = true;
		}

		private readonly object _closeLockRoot;

		private readonly NodeContent _content;

		private readonly IVfsNode _node;

		private readonly Stream _nodeStream;

		private bool _closingInProgress;

		private bool _isClosed;

		private bool _isWriteDirty;
	}
	#endregion
}
