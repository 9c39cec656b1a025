/*
 * A fixed-size circular history window for LZ77 decompression. Literal bytes enter through Write.
 * Back-references are replayed in two ways: CopyFrom copies the matched bytes into a caller buffer
 * and also appends them to the window, while CopyFromFast appends them inside the window only.
 * CopyTo reads the newest bytes back out. _end is the next write position and wraps to zero.
 */
using System;

namespace Rebex.IO.Compression
{
    internal class LZ77Window
	{
		/// <summary>Window size, must be a power of 2.</summary>
		public readonly int _maximumCapacity;
		public readonly byte[] _buffer;
		public readonly ILog _logger;

		/// <summary>End of the data inside this window.</summary>
		public int _end;

		public LZ77Window(int maximumCapacityBits, ILog logger)
		{
			// The window holds 1 << maximumCapacityBits bytes, so 15 bits gives a 32768-byte
			// window.
			_maximumCapacity = 1 << maximumCapacityBits;
			_buffer = new byte[_maximumCapacity];
			_logger = logger;
		}

		public void Write(byte value)
		{
			// The wrap happens only before a write, so after the last slot is filled _end stays
			// equal to the capacity until the next byte arrives.
			if (_end == _maximumCapacity)
			{
				_end = 0;
			}

			_buffer[_end++] = value;
		}

		public void Write(byte[] buffer, int offset, int count)
		{
			// Input at least as large as the window replaces all of it. Only its last capacity
			// bytes are kept, stored from index 0, and _end is set to 0.
			if (count >= _maximumCapacity)
			{
				_end = 0;
				Array.Copy(buffer, offset + count - _maximumCapacity, _buffer, 0, _maximumCapacity);
			}
			else
			{
				WriteInner(buffer, offset, count);
			}
		}

		/// <summary>
		/// Appends with at most one wrap and returns true when the data wrapped to index 0. Both
		/// callers keep count below the capacity.
		/// </summary>
		private bool WriteInner(byte[] buffer, int offset, int count)
		{
			int max = _maximumCapacity - _end;

			if (count <= max)
			{
				Array.Copy(buffer, offset, _buffer, _end, count);
				_end += count;
				return false;
			}
			else
			{
				Array.Copy(buffer, offset, _buffer, _end, max);
				_end = count - max;
				Array.Copy(buffer, offset + max, _buffer, 0, _end);
				return true;
			}
		}

		public void CopyFrom(int distance, int count, byte[] buffer, int offset)
		{
			// Turns the backward distance into an absolute ring index. For example, capacity 8,
			// _end 2 and distance 5 give 2 - 5 + 8 = 5.
			distance = _end - distance;
			if (distance < 0)
			{
				distance += _maximumCapacity;
			}

			while (count > 0)
			{
				// A start at or past _end lies in the older tail of the ring, so bytes up to the
				// physical end are copied first and the copy then goes on from index 0.
				if (distance >= _end)
				{
					var copyCount = _maximumCapacity - distance;
					if (count <= copyCount)
					{
						Array.Copy(_buffer, distance, buffer, offset, count);
						// Bytes are appended from the caller's buffer after being copied there, so
						// the output must be filled before the window is written.
						Array.Copy(buffer, offset, _buffer, _end, count);
						_end += count;
						return;
					}

					Array.Copy(_buffer, distance, buffer, offset, copyCount);
					Array.Copy(buffer, offset, _buffer, _end, copyCount);
					_end += copyCount;
					offset += copyCount;
					count -= copyCount;

					if (count <= _end)
					{
						Array.Copy(_buffer, 0, buffer, offset, count);
						WriteInner(buffer, offset, count);
						return;
					}
					else
					{
						var block = _end;
						Array.Copy(_buffer, 0, buffer, offset, block);
						distance = WriteInner(buffer, offset, block) ? block : 0;
						offset += block;
						count -= block;
					}
				}
				else
				{
					// The source lies before _end, so only _end - distance bytes can be read
					// before reaching bytes this same copy produces. Longer matches repeat in
					// chunks.
					int max = _end - distance;

					if (count <= max)
					{
						Array.Copy(_buffer, distance, buffer, offset, count);
						WriteInner(buffer, offset, count);
						return;
					}
					else
					{
						Array.Copy(_buffer, distance, buffer, offset, max);
						distance = WriteInner(buffer, offset, max) ? distance + max : distance;
						offset += max;
						count -= max;
					}
				}
			}
		}

		public void CopyFromFast(int distance, int count)
		{
			int from = _end - distance;

			// Short distances or counts are handled one byte at a time for the first one or two
			// bytes, because from may be -1 and the second byte must then come from index 0.
			if (distance < 3 || count < 3)
			{
				if (count == 1)
				{
					if (from >= 0)
					{
						_buffer[_end++] = _buffer[from];
						return;
					}
					else
					{
						_buffer[_end++] = _buffer[from + _maximumCapacity];
						return;
					}
				}

				if (from >= 0)
				{
					_buffer[_end++] = _buffer[from];
					_buffer[_end++] = _buffer[from + 1];
				}
				else
				{
					_buffer[_end++] = _buffer[from + _maximumCapacity];

					if (from == -1)
					{
						_buffer[_end++] = _buffer[0];
					}
					else
					{
						_buffer[_end++] = _buffer[from + 1 + _maximumCapacity];
					}
				}

				if (count == 2)
				{
					return;
				}

				// Two bytes moved _end forward while from stayed the same, so distance grows by 2
				// to stay equal to _end - from.
				distance += 2;
				count -= 2;
			}

			while (true)
			{
				if (from >= 0)
				{
					if (count <= distance)
					{
						Array.Copy(_buffer, from, _buffer, _end, count);
						_end += count;
						return;
					}
					else
					{
						Array.Copy(_buffer, from, _buffer, _end, distance);
						_end += distance;
						count -= distance;
						// Each pass doubles the pattern that has already been repeated. For
						// example, distance 3 and count 10 copy 3 bytes, then 6, then the last 1,
						// all from the same start.
						distance <<= 1;
					}
				}
				else
				{
					if (from + count <= 0)
					{
						Array.Copy(_buffer, from + _maximumCapacity, _buffer, _end, count);
						_end += count;
						return;
					}
					else
					{
						// A negative from means the source starts in the tail of the ring. The
						// -from tail bytes are copied first, then copying continues from index 0.
						Array.Copy(_buffer, from + _maximumCapacity, _buffer, _end, -from);
						_end -= from;
						count += from;
						from = 0;
					}
				}
			}
		}

		public void CopyTo(byte[] buffer, int offset, int count)
		{
			if (count == 0)
			{
				return;
			}

			// Reads the count bytes just before _end. For example, capacity 8, _end 2 and count 5
			// give from -3, so indices 5 to 7 and then 0 to 1 are copied.
			int from = _end - count;
			if (from >= 0)
			{
				Array.Copy(_buffer, from, buffer, offset, count);
			}
			else
			{
				Array.Copy(_buffer, _maximumCapacity + from, buffer, offset, -from);
				Array.Copy(_buffer, 0, buffer, offset - from, _end);
			}
		}
	}
}
