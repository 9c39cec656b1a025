using System;

namespace Rebex.IO
{
	/// <summary>
	/// Provides a fixed-capacity FIFO byte buffer.
	/// </summary>
	internal class FifoStream
	{
		/// <summary>
		/// Circular buffer: _used bytes start at _start and wrap at _capacity, with 0 &lt;= _used
		/// &lt;= _capacity and 0 &lt;= _start &lt; _capacity whenever capacity is positive.
		/// </summary>
		private readonly byte[] _buffer;
		private readonly int _capacity;
		private int _start;
		private int _used;

		private readonly object _sync = new object();

		/// <summary>
		/// Initializes a new instance of the <see cref="FifoStream" /> class.
		/// </summary>
		/// <param name="capacity">The memory allocated.</param>
		/// <exception cref="OverflowException">capacity is less than zero.</exception>
		public FifoStream(int capacity)
		{
			// A negative capacity fails at array allocation. With capacity 0, every non-empty
			// write throws and reads return 0.
			_buffer = new byte[capacity];
			_capacity = capacity;
		}

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
			// Only the indexes are reset; old bytes stay in the array until overwritten.
			lock (_sync)
			{
				_start = _used = 0;
			}
		}

		/// <summary>
		/// Gets the capacity.
		/// </summary>
		/// <value>
		/// The capacity.
		/// </value>
		public int Capacity
		{
			get { return _capacity; }
		}

		/// <summary>
		/// Gets the remaining capacity.
		/// </summary>
		/// <value>
		/// The remaining capacity.
		/// </value>
		public int Remaining
		{
			get { return _capacity - _used; }
		}

		/// <summary>
		/// Gets the length.
		/// </summary>
		/// <value>
		/// The length.
		/// </value>
		public int Length
		{
			get { return _used; }
		}

		/// <summary>
		/// Reads the specified buffer.
		/// Behaves like a System.IO.Stream: if less data is available than (count), still number of available bytes is returned.
		/// </summary>
		/// <param name="buffer">The buffer.</param>
		/// <param name="offset">The offset.</param>
		/// <param name="count">The count.</param>
		/// <returns>Number of bytes read, or 0 if none is available.</returns>
		/// <exception cref="ArgumentOutOfRangeException">offset or count is less than zero - or - The area defined by offset and count doesn't fit to buffer.</exception>
		/// <exception cref="ArgumentNullException">buffer is null.</exception>
		public int Read(byte[] buffer, int offset, int count)
		{
			Common.CheckBuffer(buffer, offset, count);

			if (count == 0)
				return 0;

			lock (_sync)
			{
				// Example: capacity 8, _start 6, _used 5, count 10. countRead is 5, the first
				// chunk copies 2 bytes (indexes 6–7), the second copies 3 (indexes 0–2), and
				// _start ends at 3.
				var countRead = count = Math.Min(count, _used);
				while (count > 0)
				{
					int chunk = Math.Min(count, _capacity - _start);

					Array.Copy(_buffer, _start, buffer, offset, chunk);
					offset += chunk;
					count -= chunk;

					_start = (_start + chunk) % _capacity;
					_used -= chunk;
				}
				return countRead;
			}
		}

		/// <summary>
		/// Writes the specified buffer.
		/// </summary>
		/// <param name="buffer">The buffer.</param>
		/// <param name="offset">The offset.</param>
		/// <param name="count">The count.</param>
		/// <exception cref="ArgumentOutOfRangeException">offset or count is less than zero - or - The area defined by offset and count doesn't fit to buffer.</exception>
		/// <exception cref="ArgumentNullException">buffer is null.</exception>
		/// <exception cref="InvalidOperationException">count exceeds available capacity.</exception>
		public void Write(byte[] buffer, int offset, int count)
		{
			Common.CheckBuffer(buffer, offset, count);
			if (count == 0)
				return;

			lock (_sync)
			{
				// A write that does not fit is rejected whole; no partial data is stored.
				if (count > Remaining)
					throw new InvalidOperationException("Not enough space in the buffer.");

				// Example: capacity 8, _start 6, _used 1 gives writeStart 7. Writing 4 bytes puts
				// 1 at index 7 and 3 at indexes 0–2.
				var writeStart = (_start + _used) % _buffer.Length;
				while (count > 0)
				{
					var chunk = Math.Min(count, _capacity - writeStart);

					Array.Copy(buffer, offset, _buffer, writeStart, chunk);
					offset += chunk;
					count -= chunk;

					writeStart = (writeStart + chunk) % _capacity;
					_used += chunk;
				}
			}
		}

		/// <summary>
		/// Reads one byte.
		/// </summary>
		/// <returns>Byte read, or -1 if no byte is available.</returns>
		public int ReadByte()
		{
			lock (_sync)
			{
				if (_used == 0)
					return -1;

				// The byte is returned as an int from 0 to 255, so -1 stays distinct as "empty".
				var value = _buffer[_start];

				_start = ((_start + 1) % _capacity);
				_used--;
				return value;
			}
		}		
	}
}
