/*
 * Two forward-only stream wrappers let code read or write one bounded region of a larger stream
 * without holding the whole stream. LimitedReadStream reports end of stream once its byte budget
 * is used up, even if the inner stream has more data. CountingWriteStream forwards writes and
 * tallies their size, so a caller can learn afterwards how long a region turned out. Both start at
 * the inner stream's current position and move it as they go, so the caller must place the inner
 * stream before creating them and must not move it while they are in use.
 */
using System;
using System.IO;

/// <summary>
/// Reads at most the given number of bytes from the current position of another stream, which
/// stays open when this one is disposed.
/// </summary>
internal sealed class LimitedReadStream : Stream
{
	private readonly Stream _inner;
	private readonly long _length;
	private long _position;

	public LimitedReadStream(Stream inner, long length)
	{
		_inner = inner;
		_length = length;
	}

	public override bool CanRead { get { return true; } }
	public override bool CanSeek { get { return false; } }
	public override bool CanWrite { get { return false; } }
	public override long Length { get { return _length; } }

	public override long Position
	{
		get { return _position; }
		set { throw new NotSupportedException(); }
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		// Clamps the request to the bytes left. For example, with length 10, position 8 and count
		// 4096 it asks the inner stream for 2. Once position reaches length the result is 0, which
		// callers read as end of stream.
		count = (int)Math.Min(count, _length - _position);
		if (count <= 0)
			return 0;
		int read = _inner.Read(buffer, offset, count);
		// Adds only what the inner stream actually returned, which can be less than asked for, so
		// a short inner read does not end the region early.
		_position += read;
		return read;
	}

	public override void Flush() { }
	public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
	public override void SetLength(long value) { throw new NotSupportedException(); }
	public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
}

/// <summary>
/// Writes through to another stream, which stays open when this one is disposed, and counts the
/// bytes written.
/// </summary>
internal sealed class CountingWriteStream : Stream
{
	private readonly Stream _inner;

	public CountingWriteStream(Stream inner)
	{
		_inner = inner;
	}

	public long BytesWritten { get; private set; }

	public override bool CanRead { get { return false; } }
	public override bool CanSeek { get { return false; } }
	public override bool CanWrite { get { return true; } }
	public override long Length { get { return BytesWritten; } }

	public override long Position
	{
		get { return BytesWritten; }
		set { throw new NotSupportedException(); }
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		_inner.Write(buffer, offset, count);
		// The count is added only after the inner write returns, so a write that throws leaves
		// BytesWritten unchanged.
		BytesWritten += count;
	}

	public override void Flush() { _inner.Flush(); }
	public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
	public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
	public override void SetLength(long value) { throw new NotSupportedException(); }
}
