using System;
using System.IO;

/// <summary>
/// Reads a stream byte by byte through a buffer and lets the reader look at the next byte
/// without taking it.
/// </summary>
internal sealed class ByteSource
{
	private readonly Stream _stream;
	private readonly byte[] _buffer = new byte[8192];
	private int _position;
	private int _count;

	public ByteSource(Stream stream)
	{
		if (stream == null)
			throw new ArgumentNullException("stream");
		_stream = stream;
	}

	/// <summary>
	/// Returns the next byte, or -1 at the end of the stream.
	/// </summary>
	public int ReadByte()
	{
		int b = PeekByte();
		if (b != -1)
			_position++;
		return b;
	}

	/// <summary>
	/// Returns the next byte without taking it, or -1 at the end of the stream.
	/// </summary>
	public int PeekByte()
	{
		if (_position == _count)
		{
			_count = _stream.Read(_buffer, 0, _buffer.Length);
			_position = 0;
			if (_count <= 0)
			{
				_count = 0;
				return -1;
			}
		}
		return _buffer[_position];
	}
}
