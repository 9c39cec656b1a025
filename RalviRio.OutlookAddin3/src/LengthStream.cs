/*
 * Measures output size by accepting writes, discarding the data and adding up the byte counts it
 * is given.
 */
using System;
using System.IO;

/// <summary>
/// A write-only stream that keeps nothing and only counts the bytes written to it.
/// </summary>
internal sealed class LengthStream : Stream
{
	private long _length;

	public override bool CanRead { get { return false; } }
	public override bool CanSeek { get { return false; } }
	public override bool CanWrite { get { return true; } }
	/// <summary>
	/// Length and Position both report the running total, so the position always sits at the end of
	/// the counted data.
	/// </summary>
	public override long Length { get { return _length; } }

	public override long Position
	{
		get { return _length; }
		set { throw new NotSupportedException(); }
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		// Only count is added; buffer and offset are ignored. For example, Write(buf, 10, 5) adds
		// 5.
		_length += count;
	}

	public override void WriteByte(byte value)
	{
		_length++;
	}

	public override void Flush()
	{
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		throw new NotSupportedException();
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		throw new NotSupportedException();
	}

	public override void SetLength(long value)
	{
		throw new NotSupportedException();
	}
}
