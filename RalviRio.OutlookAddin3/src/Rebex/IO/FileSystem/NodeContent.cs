using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Rebex.Utils;
using Rebex.IO.FileSystem.Internal;

namespace Rebex.IO.FileSystem
{
	/// <summary>
	/// Represents content and write mode of FS Node.
	/// </summary>
	[ComVisible(false)]
	public sealed class NodeContent : IDisposable, IReadOnlyExtendedPropertiesHolder
	{
		/// <summary>
		/// Values are distinct bit flags, but the code only compares them one at a time and never
		/// combines them.
		/// </summary>
		private enum RNodeContentCreateMode
		{
			ReadOnly = 0x1,
			DelayedWrite = 0x2,
			ImmediateWrite = 0x4,
		}

		private readonly RNodeContentCreateMode _createMode;
		private readonly Lazy<ExtendedProperties> _extendedProperties;
		private bool _wasStreamClosedForcefully = false;
		private bool _disposed;
		private AtomicReference<Stream> _stream;

		private IVfsNode _vfsNode;


		private NodeContent(Stream stream, RNodeContentCreateMode createMode)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			// Read-only content wraps the caller's stream to block writes and to allow seeking
			// past the end; the write modes keep the stream as given.
			_stream = new AtomicReference<Stream>(createMode == RNodeContentCreateMode.ReadOnly
				? new AllowSeekBeyondEndOfStreamDecorator(new ReadOnlyStream(stream, true), true)
				: stream);
			_createMode = createMode;
			_disposed = false;
			_extendedProperties = new Lazy<ExtendedProperties>(() => new ExtendedProperties(), LazyThreadSafetyMode.PublicationOnly);
		}

		internal IVfsNode VfsNode
		{
			get
			{
				checkDisposed();
				return _vfsNode;
			}
			set
			{
				checkDisposed();
				_vfsNode = value;
				// For delayed write, the stream is wrapped again so that disposing it stores the
				// content on the node; setting the node twice wraps it twice.
				if (IsDelayedWrite)
				{
					var previousStream = _stream.Value;
					_stream.SetValue(previousStream.SetVfsNodeContentWhenStreamIsDisposed(_vfsNode, this));
				}
			}
		}



		/// <summary>
		/// True when content is read only, otherwise false.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				checkDisposed();
				return _createMode == RNodeContentCreateMode.ReadOnly;
			}
		}

		/// <summary>
		/// Allows to store more info about node content.
		/// </summary>
		internal ExtendedProperties ExtendedProperties
		{
			get
			{
				checkDisposed();
				return _extendedProperties.Value;
			}
		}

		private bool IsDelayedWrite
		{
			get
			{
				checkDisposed();
				return _createMode == RNodeContentCreateMode.DelayedWrite;
			}
		}

		/// <summary>
		/// Flag that is true when file content stream was closed because of inactivity.
		/// </summary>
		public bool WasStreamClosedForcefully
		{
			get
			{
				checkDisposed();
				return _wasStreamClosedForcefully;
			}
		}

		internal void SetWasStreamClosedForcefully(bool value)
		{
			checkDisposed();
			_wasStreamClosedForcefully = value;
		}

		/// <summary>
		/// Flush and Dispose the underlying stream. The node content MUST NOT be used after that!
		/// </summary>
		public void Dispose()
		{
			// Dispose runs once; every other member then throws ObjectDisposedException.
			if (_disposed)
			{
				return;
			}

			Dispose(true);
			_disposed = true;
		}

		IReadOnlyExtendedProperties IReadOnlyExtendedPropertiesHolder.ExtendedProperties
		{
			get
			{
				checkDisposed();
				return ExtendedProperties;
			}
		}

		/// <summary>
		/// Creates node content in read only mode.
		/// Closing of underlying file stream is deleted.
		/// Writing to underlying file stream is blocked.
		/// </summary>
		/// <param name="stream">File stream for reading content.</param>
		public static NodeContent CreateReadOnlyContent(Stream stream)
		{
			return new NodeContent(stream, RNodeContentCreateMode.ReadOnly);
		}

		/// <summary>
		/// Creates node content with delayed write.
		/// FSProvider uploads changes after underlying file stream is disposed.
		/// </summary>
		/// <param name="stream">File stream for reading and writing content.</param>
		public static NodeContent CreateDelayedWriteContent(Stream stream)
		{
			return new NodeContent(stream, RNodeContentCreateMode.DelayedWrite);
		}

		internal static NodeContent CreateEmptyContent()
		{
			return new NodeContent(new MemoryStream(), RNodeContentCreateMode.ImmediateWrite);
		}

		internal static NodeContent CreateDelayedWriteContent(Stream stream, IVfsNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			// The node is set in the object initializer, so the disposal wrapper is in place
			// before the content is handed out.
			return new NodeContent(stream, RNodeContentCreateMode.DelayedWrite) { VfsNode = node };
		}

		/// <summary>
		/// Creates node content with immediate write.
		/// FSProvider uploads changes after every write to underlying file stream.
		/// </summary>
		/// <param name="stream">File stream for reading and writing content.</param>
		public static NodeContent CreateImmediateWriteContent(Stream stream)
		{
			return new NodeContent(stream, RNodeContentCreateMode.ImmediateWrite);
		}

		internal NodeContent AsReadOnly()
		{
			checkDisposed();
			if (IsReadOnly)
				return this;

			// The read-only view takes over the stream; this instance drops its reference and no
			// longer disposes it.
			var result = CreateReadOnlyContent(GetStream());
			_stream = null;
			return result;
		}

		/// <summary>
		/// Returns the delayed decorator node stream.
		/// </summary>
		/// <returns>The decorated stream.</returns>
		public Stream GetStream()
		{
			checkDisposed();
			// Relies on AtomicReference converting to its current Stream value.
			return _stream;
		}

		private void Dispose(bool disposing)
		{
			// Null after AsReadOnly, in which case the new read-only content owns the stream.
			if (disposing && _stream != null)
			{
				_stream.Value.Dispose();
			}
		}

		private void checkDisposed()
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
		}
	}
}
