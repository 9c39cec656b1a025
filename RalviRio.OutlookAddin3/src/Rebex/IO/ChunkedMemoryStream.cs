using System;
using System.Collections.Generic;
using System.IO;
using Rebex.Utils;

namespace Rebex.IO
{
	/// <summary>
	/// Stores content in a list of equal-size arrays, so large content never needs one contiguous
	/// buffer. Chunks cover Length: Capacity is at least Length, and Position never exceeds Length.
	/// </summary>
	internal class ChunkedMemoryStream : StreamExt, IReadOnlyArray<byte>, IForEachSegment<byte>
	{
		private readonly List<byte[]> _chunks;
		private readonly int _chunkSize;

		private long _length;
		private long _position;

		/// <summary>
		/// Creates a new empty instance of the <see cref="ChunkedMemoryStream"/> class with the default chunk size 65536 bytes (64 KiB).
		/// </summary>
		public ChunkedMemoryStream()
			: this(65536) // 64 KiB
		{
		}

		/// <summary>
		/// Creates a new empty instance of the <see cref="ChunkedMemoryStream"/> class with the required chunk size.
		/// </summary>
		/// <param name="chunkSize"> Chunk size is required to be a power of two and multiple of 1024. </param>
		/// <exception cref="ArgumentException"><paramref name="chunkSize"/> is not a positive power of two and multiple of 1024.</exception>
		public ChunkedMemoryStream(int chunkSize)
		{
			// isPowerOfTwo(0) is true, so the sign check must come first. Together the conditions
			// allow only 1024, 2048, 4096 and so on.
			if (chunkSize <= 0 || chunkSize % 1024 != 0 || !isPowerOfTwo(chunkSize))
			{
				throw new ArgumentException(nameof(chunkSize));
			}

			_chunkSize = chunkSize;
			_chunks = new List<byte[]>();

			_position = 0;
			_length = 0;
		}

		public override bool CanRead => true;

		public override bool CanSeek => true;

		public override bool CanWrite => true;

		/// <summary>
		/// Returns total capacity of the stream in bytes. This is correlated with the chunk size.
		/// </summary>
		public long Capacity => (long)_chunks.Count * _chunkSize;

		/// <summary>
		/// Gets or sets the position within the ChunkedMemoryStream object.
		/// </summary>
		public override long Position
		{
			get => _position;
			set
			{
				if (value < 0 || value > Length)
				{
					throw Messages.CreateArgumentOutOfRangeException(nameof(value), value, "Argument is out of range of valid values.");
				}

				_position = value;
			}
		}

		/// <summary>
		/// Returns total length of the stream in bytes.
		/// </summary>
		public override long Length => _length;

		/// <summary>
		/// Stays empty, because it is a memory stream. Also this method does not have to be called to interact with the stream.
		/// </summary>
		public override void Flush() { }

		/// <summary>
		/// Change position of the stream from the beginning, current position, or end of file.
		/// </summary>
		/// <param name="offset">Number of bytes relative to selected origin.</param>
		/// <param name="origin">The seek origin starts from the beginning, current position or end of file.</param>
		/// <returns>Returns new position of the stream.</returns>
		public override long Seek(long offset, SeekOrigin origin)
		{
			switch (origin)
			{
				case SeekOrigin.Begin:
					Position = offset;
					break;
				case SeekOrigin.Current:
					Position = Position + offset;
					break;
				case SeekOrigin.End:
					Position = Length + offset;
					break;
			}

			return Position;
		}

		/// <summary>
		/// Change length of the stream. This method handles stream chunks for future read or write operations.
		/// </summary>
		/// <param name="value">Value length parameter.</param>
		public override void SetLength(long value)
		{
			if (value < 0)
			{
				throw new ArgumentException(nameof(value));
			}

			if (value == 0)
			{
				// After clearing, Capacity is 0, so neither branch below runs.
				removeAllChunks();
			}

			if (value > Capacity)
			{
				// With 1024-byte chunks and capacity 0: value 1500 adds 1500/1024+1 = 2 chunks.
				// Value 1024 also adds 2, and the trim below removes the extra one.
				long neededChunks = ((value - Capacity) / _chunkSize) + 1;

				addChunks(neededChunks);
			}
			if (value < Capacity)
			{
				// Integer division removes only chunks lying wholly past the new length. Capacity
				// 3072 and value 1500 removes 1572/1024 = 1 chunk, leaving 2.
				var removedChunks = (Capacity - value) / _chunkSize;
				removeChunks(removedChunks);
			}

			_length = value;

			// Position is clamped to the new end of the stream.
			if (Position > Length)
			{
				Position = Length;
			}
		}

		/// <summary>
		/// Retrieve a byte from stream on desired index.
		/// </summary>
		/// <param name="index">Index.</param>
		/// <returns>Byte required stream data chunk.</returns>
		public virtual byte GetByteAt(long index)
		{
			// Valid indexes are 0 to Length-1, so an empty stream always throws.
			if (index < 0 || index > Length - 1)
			{
				throw new ArgumentOutOfRangeException(nameof(index));
			}

			var chunk = getChunkForIndex(index);
			int offset = getChunkOffsetForPosition(index);
			return chunk[offset];
		}

		/// <summary>
		/// Read data from stream to specific buffer with an offset in the buffer and with requested amount of bytes.
		/// </summary>
		/// <param name="buffer">Read buffer.</param>
		/// <param name="offset">Read offset.</param>
		/// <param name="count">Read count.</param>
		/// <returns> Number of copied bytes. </returns>
		public override int Read(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
			{
				throw new ArgumentNullException(nameof(buffer));
			}
			if (offset < 0)
			{
				throw new ArgumentException(nameof(offset));
			}
			if (count < 0)
			{
				throw new ArgumentException(nameof(count));
			}

			if (!checkBufferSize(buffer, offset, count))
			{
				throw new ArgumentException(nameof(buffer));
			}

			long left = count;
			long offs = offset;

			long read = 0;

			// With no chunks, Read returns 0 without touching the buffer.
			if (!existsChunks())
			{
				return (int)read;
			}

			var chunk = getCurrentChunk();
			int ocp = getCurrentChunkOffsetPosition();

			// eof bounds the copy to Length, not Capacity, so bytes past the end of the last chunk
			// are never returned. The loop also ends when Position reaches Capacity and
			// getCurrentChunk returns null.
			for (long eof = Length - Position; chunk != null && left > 0 && eof > 0; chunk = getCurrentChunk())
			{
				// left data in chunk
				int chunksLeft = chunk.Length - ocp;
				// Convert.ToInt32 throws above int.MaxValue, so eof is only applied when it fits.
				chunksLeft = eof > int.MaxValue ? chunksLeft : Math.Min(chunksLeft, Convert.ToInt32(eof));

				int copiedChunkData = Math.Min((int)left, chunksLeft);
				Array.Copy(chunk, ocp, buffer, (int)offs, copiedChunkData);

				read += copiedChunkData;
				left -= copiedChunkData;
				offs += copiedChunkData;
				_position += copiedChunkData;
				eof -= copiedChunkData;

				// Only the first chunk starts mid-array; later chunks are copied from offset 0.
				ocp = 0;
			}

			return (int)read;
		}

		/// <summary>
		/// Write to internal chunks in stream with specific chunk size from buffer with offset and counted amount of bytes.
		/// </summary>
		/// <param name="buffer">Write buffer</param>
		/// <param name="offset">Write offset.</param>
		/// <param name="count">Write count.</param>
		public override void Write(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
			{
				throw new ArgumentNullException(nameof(buffer));
			}
			if (offset < 0)
			{
				throw new ArgumentException(nameof(offset));
			}
			if (count < 0)
			{
				throw new ArgumentException(nameof(count));
			}

			int offs = offset;
			int left = count;

			// Because Position never exceeds Length, which never exceeds Capacity,
			// ensureChunkExists appends at most one chunk, and that chunk is the one Position
			// points into.
			int ocp = getCurrentChunkOffsetPosition();

			while (left > 0)
			{
				var chunk = ensureChunkExists();

				int chunksLeft = chunk.Length - ocp;

				int copyAmount = Math.Min(left, chunksLeft);

				Array.Copy(buffer, offs, chunk, ocp, copyAmount);

				left -= copyAmount;
				offs += copyAmount;

				long position = _position + copyAmount;

				// Overwriting inside the stream leaves Length unchanged; only writing past the end
				// extends it.
				if (_length < position)
				{
					_length = position;
				}

				_position = position;

				ocp = 0;
			}
		}

		/// <summary>
		/// Copies the whole content of the memory stream to the specified stream.
		/// </summary>
		/// <param name="stream"> Target stream. </param>
		public void CopyStreamTo(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException(nameof(stream));
			}

			ForEachChunk((chunk, byteCount) =>
			{
				stream.Write(chunk, 0, byteCount);
			});
		}

		/// <summary>
		/// Call action for each chunk in the stream.
		/// </summary>
		/// <param name="action">Action to be executed.</param>
		public virtual void ForEachChunk(Action<byte[], int> action)
		{
			if (action == null)
			{
				throw new ArgumentNullException(nameof(action));
			}

			// Every iteration resets Position to 0 as a side effect, including through
			// CopyStreamTo and ForEachSegment.
			resetPosition();

			long streamLengthLeft = Length;
			long chunkSizeLong = _chunkSize;

			foreach (var chunk in _chunks)
			{
				// For Length 1500 and 1024-byte chunks, the counts are 1024 then 476. Chunks lying
				// wholly past Length receive 0.
				var chunkSize = Convert.ToInt32(Math.Min(streamLengthLeft, chunkSizeLong));

				action(chunk, chunkSize);
				streamLengthLeft -= chunkSize;
			}
		}

		public void ForEachSegment(Action<ArraySegment<byte>> action)
		{
			if (action == null)
				throw new ArgumentNullException(nameof(action));

			ForEachChunk((buffer, count) => action(new ArraySegment<byte>(buffer, 0, count)));
		}

		/// <summary>
		/// Resets position indicator anf allocate new array with all stored stream chunks.
		/// </summary>
		/// <returns> Full stream byte content. </returns>
		public virtual byte[] ToArray()
		{
			// check empty stream
			if (!existsChunks())
			{
				return new byte[0];
			}

			// Reading from the start leaves Position at Length afterwards.
			resetPosition();

			long bytesLeft = Length;

			var bytes = new byte[bytesLeft];

			int offset = 0;

			// Each Read returns at least one byte while bytesLeft is positive, so the loop ends.
			while (bytesLeft > 0)
			{
				int maxBytesLeft = bytesLeft > int.MaxValue ? int.MaxValue : Convert.ToInt32(bytesLeft);
				int copiedBytes = Read(bytes, offset, maxBytesLeft);
				offset += copiedBytes;
				bytesLeft -= copiedBytes;
			}

			return bytes;
		}

		/// <summary>
		/// Creates a new instance of <see cref="ChunkedMemoryStreamView" />.
		/// </summary>
		/// <param name="startInclusive">The position of first byte to be included in the view.</param>
		/// <param name="count">The number of bytes to be included in the view.</param>
		public ChunkedMemoryStreamView CreateChunkedMemoryStreamView(long startInclusive, long count)
		{
			return new ChunkedMemoryStreamView(this, startInclusive, count, ChunkedMemoryStreamView.ViewType.Relaxed);
		}

		/// <summary>
		/// Creates a new instance of <see cref="ChunkedMemoryStreamView" />.
		/// </summary>
		/// <param name="startInclusive">The position of first byte to be included in the view.</param>
		/// <param name="count">The number of bytes to be included in the view.</param>
		public ChunkedMemoryStreamView CreateBoundCheckChunkedMemoryStreamView(long startInclusive, long count)
		{
			return new ChunkedMemoryStreamView(this, startInclusive, count, ChunkedMemoryStreamView.ViewType.Strict);
		}

		/// <summary>
		/// Sets position indicator to the stream begin.
		/// </summary>
		private void resetPosition()
		{
			_position = 0;
		}

		/// <summary>
		/// Remove last chunk in stream.
		/// </summary>
		/// <param name="toRemoveChunksCount"> Chunk count to be removed. </param>
		private void removeChunks(long toRemoveChunksCount)
		{
			for (int i = 0; i < toRemoveChunksCount; i++)
			{
				_chunks.RemoveAt(_chunks.Count - 1);
			}
		}

		/// <summary>
		/// Remove all chunk in stream.
		/// </summary>
		private void removeAllChunks()
		{
			_chunks.Clear();
		}

		/// <summary>
		/// Add stream with chunks with size that is stored in chunk size storage variable.
		/// </summary>
		/// <param name="neededChunks"> Count of chunks to be added. </param>
		private void addChunks(long neededChunks)
		{
			for (int i = 0; i < neededChunks; i++)
			{
				_chunks.Add(new byte[_chunkSize]);
			}
		}

		/// <summary>
		/// Test if data chunk exists. If chunk doesnt exists, chunk is added and returned.
		/// </summary>
		/// <returns>Return existing chunk or add new chunk to stream.</returns>
		private byte[] ensureChunkExists()
		{
			var chunk = getCurrentChunk();
			if (chunk != null)
			{
				return chunk;
			}

			addChunks(1);

			return _chunks[_chunks.Count - 1];
		}

		// ReSharper disable once InconsistentNaming
		private bool isPowerOfTwo(int number)
		{
			// Clearing the lowest set bit leaves zero only for powers of two: 1024 & 1023 = 0, but
			// 1536 & 1535 = 1024.
			return (number & (number - 1)) == 0;
		}

		private int getCurrentChunkOffsetPosition()
		{
			return getChunkOffsetForPosition(_position);
		}

		private int getChunkOffsetForPosition(long position)
		{
			// With 65536-byte chunks, position 70000 is at offset 4464 in chunk 1.
			return Convert.ToInt32(position % _chunkSize);
		}

		private byte[] getCurrentChunk()
		{
			return getChunkForIndex(_position);
		}

		private byte[] getChunkForIndex(long position)
		{
			if (!existsChunks())
			{
				return null;
			}

			long currentInChunkIndex = position / _chunkSize;
			if (currentInChunkIndex >= _chunks.Count)
			{
				return null;
			}

			return _chunks[Convert.ToInt32(currentInChunkIndex)];
		}

		/// <summary>
		/// Indicates whether ChunkedMemoryStream has any chunks.
		/// </summary>
		private bool existsChunks()
		{
			return _chunks.Count > 0;
		}

		// ReSharper disable once SuggestBaseTypeForParameter
		private bool checkBufferSize(byte[] buffer, int offset, int count)
		{
			return buffer.Length >= offset + count;
		}

		int IReadOnlyArray<byte>.Count => (int)Length;

		byte IReadOnlyArray<byte>.this[int index] => GetByteAt(index);

		#region Serialization

		/// <summary>
		/// Serializes data into <see cref="SafeSerializer" />.
		/// </summary>
		/// <param name="info">The serializer.</param>
		/// <param name="key">The key that is suffix to be pre-fixed when storing data.</param>
		public void Serialize(SafeSerializer info, string key)
		{
			// The key suffixes must match those read by the private deserializing constructor.
			info.AddValue(key + ".chunks", _chunks);
			info.AddValue(key + ".chunkSize", _chunkSize);
			info.AddValue(key + ".length", _length);
		}

		/// <summary>
		/// Deserializes data from <see cref="SafeSerializer" />.
		/// </summary>
		/// <param name="info">The serializer.</param>
		/// <param name="key">The key that is suffix to be pre-fixed when getting data.</param>
		public static ChunkedMemoryStream Deserialize(SafeSerializer info, string key)
		{
			return new ChunkedMemoryStream(info, key);
		}

		private ChunkedMemoryStream(SafeSerializer info, string key)
		{
			// Stored values are taken without the public constructor's chunk-size checks. Position
			// starts at 0.
			_chunks = (List<byte[]>)info.GetValue(key + ".chunks", typeof(List<byte[]>));
			_chunkSize = (int)info.GetValue(key + ".chunkSize", typeof(int));
			_length = (long)info.GetValue(key + ".length", typeof(long));
		}

		#endregion
	}
}
