using System;
using System.IO;

namespace Rebex.IO
{
	/// <summary>
	/// Stream that delegates all of its operations to the supplied functions.
	/// </summary>
	internal class DelegateStream : StreamExt
	{
		private readonly FunctionMapping _mapping;

		/// <summary>
		/// Creates a new delegate stream object with specific <paramref name="mapping" />.
		/// </summary>
		/// <param name="mapping">Instance committed with predefined function delegates.</param>
		public DelegateStream(FunctionMapping mapping)
		{
			_mapping = mapping;

			// Only the mapping itself is checked. A delegate left unset causes a
			// NullReferenceException when its member is used; CloseFunc is the exception.
			if (mapping == null)
			{
				throw new ArgumentNullException(nameof(mapping));
			}
		}

		/// <summary>
		/// Indicates whether the stream can read data source.
		/// </summary>
		public override bool CanRead => _mapping.CanReadFunc();

		/// <summary>
		/// Indicates whether the stream can seek current position.
		/// </summary>
		public override bool CanSeek => _mapping.CanSeekFunc();

		/// <summary>
		/// Indicates whether the stream can write to data source.
		/// </summary>
		public override bool CanWrite => _mapping.CanWriteFunc();

		/// <summary>
		/// Returns the length of the stream.
		/// </summary>
		public override long Length => _mapping.GetLengthFunc();

		/// <summary>
		/// Gets or sets the position.
		/// </summary>
		public override long Position
		{
			// Position, Seek and SetLength use separate delegates. This class does not keep them
			// consistent with each other.
			get => _mapping.GetPositionFunc();
			set => _mapping.SetPositionFunc(value);
		}

		/// <summary>
		/// Clear all buffers for this stream and causes any buffered data to flush to the underlying device.
		/// </summary>
		public override void Flush() => _mapping.FlushFunc();

		/// <summary>
		/// Sets position within the current stream.
		/// </summary>
		/// <param name="offset">The offset.</param>
		/// <param name="origin">The origin.</param>
		/// <returns>The new position within the stream.</returns>
		public override long Seek(long offset, SeekOrigin origin) => _mapping.SeekFunc(offset, origin);

		/// <summary>
		/// Sets the length of this stream to a specified value.
		/// </summary>
		/// <param name="value">New length of the stream in bytes.</param>
		public override void SetLength(long value) => _mapping.SetLengthFunc(value);

		/// <summary>
		/// Reads a sequence of bytes from the current stream and advances the position within the stream by the number of bytes read.
		/// </summary>
		/// <param name="buffer">The buffer in which read bytes should be stored.</param>
		/// <param name="offset">The zero-based byte offset in buffer at which to begin storing the data read from the current stream.</param>
		/// <param name="count">The maximum number of bytes to be read from the current stream.</param>
		/// <returns>The total number of bytes read into the buffer.</returns>
		public override int Read(byte[] buffer, int offset, int count)
		{
			// Arguments are forwarded unchecked; validating them is up to ReadFunc.
			return _mapping.ReadFunc(buffer, offset, count);
		}

		/// <summary>
		/// Writes a sequence of bytes to the current stream and advances the position within the stream by the number of bytes written.
		/// </summary>
		/// <param name="buffer">An array of bytes. This method copies <paramref name="count" /> bytes from buffer to the current stream.</param>
		/// <param name="offset">The zero-based byte offset in buffer at which to begin copying bytes to the current stream.</param>
		/// <param name="count">The number of bytes to be written to the current stream.</param>
		public override void Write(byte[] buffer, int offset, int count)
		{
			_mapping.WriteFunc(buffer, offset, count);
		}

		protected override void OnClosing()
		{
			// CloseFunc is optional; closing without it does nothing here.
			if (_mapping.CloseFunc == null)
			{
				return;
			}

			_mapping.CloseFunc();
		}

		#region Nested classes

		/// <summary>
		/// The stream holds this object and reads a property on every call, so replacing a delegate
		/// after construction changes the stream's behaviour.
		/// </summary>
		public class FunctionMapping
		{
			public Action FlushFunc { get; set; }

			public Func<long, SeekOrigin, long> SeekFunc { get; set; }

			public Action<long> SetLengthFunc { get; set; }

			public Func<byte[], int, int, int> ReadFunc { get; set; }

			public Action<byte[], int, int> WriteFunc { get; set; }

			public Func<bool> CanReadFunc { get; set; }

			public Func<bool> CanWriteFunc { get; set; }

			public Func<bool> CanSeekFunc { get; set; }

			public Func<long> GetLengthFunc { get; set; }

			public Func<long> GetPositionFunc { get; set; }

			public Action CloseFunc { get; set; }

			public Action<long> SetPositionFunc { get; set; }
		}
		#endregion
	}
}
