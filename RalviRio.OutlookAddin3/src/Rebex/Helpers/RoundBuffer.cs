using System;

namespace Rebex.Helpers
{
	/// <summary>
	/// Fixed-size circular FIFO. _start is the index of the oldest byte and _used is how many bytes
	/// are stored. Unread data is never overwritten.
	/// </summary>
	internal class RoundBuffer
	{
		private readonly byte[] _buffer;
		private readonly object _sync = new object();
		private int _start;
		private int _used;

		/// <summary>
		/// creates a new instance of <see cref="RoundBuffer"/> with capacity
		/// </summary>
		public RoundBuffer(int capacity)
		{
			_buffer = new byte[capacity];
		}

		/// <summary>
		/// returns the maximum ammount of bytes the buffer can hold
		/// </summary>
		public int MaximumCapacity => _buffer.Length;

		/// <summary>
		/// returns how many bytes the buffer still can store
		/// </summary>
		public int Remaining => _buffer.Length - _used;

		/// <summary>
		/// returns the number of bytes stored in buffer
		/// </summary>
		public int Length => _used;

		public void Write(byte[] buffer, int offset, int count)
		{
			lock (_sync)
			{
				// Writes are all-or-nothing: when there is not enough room the call throws instead
				// of writing partially.
				if (count > Remaining)
					throw new InvalidOperationException("Not enough space in the buffer.");

				// Capacity 8, _start 6, _used 1 gives writeStart 7 and tail 1. Writing 3 bytes
				// puts one byte at index 7 and two at indexes 0..1.
				var writeStart = (_start + _used) % _buffer.Length;
				_used += count;

				var tail = _buffer.Length - writeStart;
				if (count <= tail)
				{
					Array.Copy(buffer, offset, _buffer, writeStart, count);
					return;
				}

				//wraps around the end of buffer
				Array.Copy(buffer, offset, _buffer, writeStart, tail);
				Array.Copy(buffer, offset + tail, _buffer, 0, count - tail);
			}
		}

		public int Read(byte[] buffer, int offset, int count)
		{
			lock (_sync)
			{
				// Returns fewer bytes than asked when fewer are stored, and 0 when the buffer is
				// empty.
				count = Math.Min(count, _used);
				if (count == 0)
					return 0;

				var tail = _buffer.Length - _start;
				if (count <= tail)
				{
					Array.Copy(_buffer, _start, buffer, offset, count);
					_start += count;
					_start %= _buffer.Length;
				}
				else
				{
					//wraps around the end of buffer
					Array.Copy(_buffer, _start, buffer, offset, tail);
					// After a wrapped read, the oldest byte is just past the part copied from
					// index 0.
					_start = count - tail;
					Array.Copy(_buffer, 0, buffer, offset + tail, _start);
				}
				_used -= count;
				return count;
			}
		}
	}
}
