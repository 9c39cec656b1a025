using System;
using System.Threading.Tasks;
using Rebex.Tasks;


namespace Rebex.Utils
{
	/// <summary>
	/// A reusable buffer that handles smart reads and writes.
	/// Useful e.g. for reading until the delimiter is matched.
	/// Could be optimized further by having a ring-buffer internaly and a few double-indexed wrappers around that.
	/// </summary>
	internal class SlidingBuffer<T> : IDisposable
	{
		/// <summary>
		/// Buffered items live at _array[_offset .. _offset + Length). Everything after that is
		/// write space.
		/// </summary>
		private T[] _array;
		private int _offset;

		/// <summary>
		/// Creates a new buffer with the intial capacity
		/// </summary>
		public SlidingBuffer(int minSize)
		{
			// The pooled array may be larger than minSize, so Size can exceed the requested
			// capacity.
			_array = ArrayPool<T>.Shared.Rent(minSize);
		}

		public int Length { get; private set; }

		/// <summary>
		/// How many items can fit into the buffer.
		/// </summary>
		public int Size => _array.Length;

		/// <summary>
		/// Call this after reading bytes into the write space obtained with <see cref="GetWriteSegment()"/>
		/// </summary>
		/// <param name="bytes">How many bytes were written.</param>
		public void AddBytesWritten(int bytes)
		{
			// Zero or negative counts are ignored rather than rejected.
			if (bytes <= 0)
				return;

			// The bound is the space after the data, the same as the write segment. E.g. Size 16,
			// offset 4 and Length 10 leave 2.
			if (bytes > _array.Length - Length - _offset)
				throw new ArgumentOutOfRangeException();

			Length += bytes;
		}

		/// <summary>
		/// Clears the buffer so the next Read* or Write* methods will work with a empty buffer.
		/// </summary>
		public void Clear()
		{
			// _offset is kept. The next GetWriteSegment moves it back to 0.
			Length = 0;
		}

		/// <summary>
		/// Discard data from the "read" position, in order to prevent rearranging the buffer.
		/// </summary>
		/// <param name="numItems">How many items to discard.</param>
		public void Discard(int numItems)
		{
			// numItems must be between 0 and Length, because nothing here checks it.
			_offset += numItems;
			Length -= numItems;
		}

		/// <summary>
		/// Releases all resources made available by the receiver
		/// </summary>
		public void Dispose()
		{
			T[] lastArray = null;
			// Exchange makes a second Dispose a no-op, so the array goes back to the pool only
			// once.
			lastArray = System.Threading.Interlocked.Exchange(ref _array, null);
			if (lastArray != null)
				ArrayPool<T>.Shared.Return(lastArray);
		}

		/// <summary>
		/// Disposes the receiver, passes the data inside together with the internal array to the caller.
		/// </summary>
		public Pooled<ArraySegment<T>> DisposeAndPass()
		{
			// Ownership of the array passes to the returned wrapper, which returns it to the
			// shared pool. This buffer is left without an array.
			var last = System.Threading.Interlocked.Exchange(ref _array, null);
			if (last == null)
				throw new ObjectDisposedException("array");

			return Pooled.Segment(last, _offset, Length, ArrayPool<T>.Shared);
		}

		/// <summary>
		/// Update the internal buffer size to look bigger before exposing it to read or write.
		/// Uses a Sliding algorithm in order to preseve the read section as much as possible.
		/// </summary>
		public void EnsureCapacity(int minSize)
		{
			// This compares against the whole array length, not the free space after the data.
			if (minSize <= Size)
				return;

			// Only the live items are copied, so data starts at index 0 in the new array. E.g.
			// offset 6 and Length 4 copy 4 items to 0..3.
			var arr = ArrayPool<T>.Shared.Rent(minSize);
			Array.Copy(_array, _offset, arr, 0, Length);
			ArrayPool<T>.Shared.Return(_array);
			_offset = 0;
			_array = arr;
		}

		/// <summary>
		/// Returns the current Read space, e.g. the buffered data.
		/// </summary>
		public ArraySegment<T> GetReadSegment()
		{
			return new ArraySegment<T>(_array, _offset, Length);
		}

		/// <summary>
		/// Return the current Read space up to <paramref name="length"/> bytes.
		/// </summary>
		/// <param name="length">The maximum size of the returned segment.</param>
		/// <returns>An <see cref="ArraySegment{T}"/> instance with length equal or smaller than <paramref name="length"/></returns>
		public ArraySegment<T> GetReadSegment(int length)
		{
			if (length > Length)
				throw new ArgumentOutOfRangeException(nameof(length), "Not enough items in the buffer");

			return new ArraySegment<T>(_array, _offset, length);
		}

		/// <summary>
		/// Returns the current Read state struct up to <paramref name="length"/> bytes.
		/// After you're done, call <see cref="Discard(int)"/> with the number of actual items taken.
		/// </summary>
		/// <param name="length">The maximum size of the read segment.</param>
		/// <returns>An instance of <see cref="ArrayView{T}"/></returns>
		public ArrayView<T> GetReadView(int length)
		{
			if (length > Length)
				throw new ArgumentOutOfRangeException(nameof(length), "Not enough items in the buffer");

			return new ArrayView<T>(_array, _offset, length);
		}

		/// <summary>
		/// Move the data in the buffer to have space for bytes to which you can write.
		/// </summary>
		public ArraySegment<T> GetWriteSegment()
		{
			// Moving the data to index 0 gives the write segment all of the space after it.
			Rearrange();

			var writeStart = _offset + Length;
			var writeSegment = new ArraySegment<T>(_array, writeStart, _array.Length - writeStart);

			return writeSegment;
		}

		/// <summary>
		/// Take data from the current Read position and pass to the delegate. 
		/// Discard the data that were read after the passed call returns.
		/// </summary>
		public int Read(SegmentRead<T> reader)
		{
			var seg = GetReadSegment();
			// The reader returns how many items it consumed, and exactly that many are discarded.
			int bytesRead = reader(seg);
			Discard(bytesRead);
			return bytesRead;
		}

		/// <summary>
		/// Take data from the current Read position and pass to the delegate.
		/// Automatically discard the data that were read after the passed call returns.
		/// </summary>
		public async Task ReadAsync(SegmentReadAsync<T> reader)
		{
			// The caller awaits the returned task. Discard runs only after the reader's task
			// completes.
			var seg = GetReadSegment();
			int bytesRead = await reader(seg);
			Discard(bytesRead);
		}

		/// <summary>
		/// Take the current Write segment and write to it. The written data become part of the read space.
		/// </summary>
		public int Write(SegmentWrite<T> writer)
		{
			var seg = GetWriteSegment();
			int bytesWritten = writer(seg);
			AddBytesWritten(bytesWritten);
			return bytesWritten;
		}

		/// <summary>
		/// Take the current Write segment and write to it. The written data become part of the read space.
		/// </summary>
		public async Task<int> WriteAsync(SegmentWriteAsync<T> writer)
		{
			// The segment is taken before awaiting, so the buffer must not be changed until the
			// writer completes.
			var seg = GetWriteSegment();
			int bytesWritten = await writer(seg);
			AddBytesWritten(bytesWritten);
			return bytesWritten;
		}

		/// <summary>
		/// Re-arrange the internal buffer so there is more space for write and the data that are read start at 0
		/// </summary>
		private void Rearrange()
		{
			if (_offset <= 0)
				return;

			// Array.Copy handles overlapping source and destination within the same array.
			if (Length > 0)
				Array.Copy(_array, _offset, _array, 0, Length);

			_offset = 0;
		}
	}
}
