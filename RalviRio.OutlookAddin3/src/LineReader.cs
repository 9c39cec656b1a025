using System;

/// <summary>
/// Splits a byte source into lines for the MIME parser. ReadLine copies a line without its line
/// break into the caller's buffer and returns its length: 0 for an empty line, -1 at the end of
/// the source. A line longer than the buffer comes in pieces; every piece after the first has
/// PreviousLineBreak None, so writing the pieces one after the other restores the line.
/// </summary>
internal sealed class LineReader
{
	public enum LineBreak
	{
		None,
		CR,
		LF,
		CRLF,
	}

	private readonly ByteSource _source;

	// The break that ended the line returned last; it becomes PreviousLineBreak of the next line.
	private LineBreak _lastBreak = LineBreak.None;

	private byte[] _unreadLine;
	private LineBreak _unreadPreviousBreak;
	private LineBreak _unreadLastBreak;

	public LineReader(ByteSource source)
	{
		if (source == null)
			throw new ArgumentNullException("source");
		_source = source;
	}

	/// <summary>
	/// The line break that stood between the line returned last and the one before it.
	/// </summary>
	public LineBreak PreviousLineBreak { get; private set; }

	public int ReadLine(byte[] buffer)
	{
		if (_unreadLine != null)
		{
			int length = _unreadLine.Length;
			Buffer.BlockCopy(_unreadLine, 0, buffer, 0, length);
			PreviousLineBreak = _unreadPreviousBreak;
			_lastBreak = _unreadLastBreak;
			_unreadLine = null;
			return length;
		}

		int count = 0;
		LineBreak lineBreak = LineBreak.None;
		while (count < buffer.Length)
		{
			int b = _source.ReadByte();
			if (b == -1)
			{
				if (count == 0)
					return -1;
				break;
			}
			if (b == '\n')
			{
				lineBreak = LineBreak.LF;
				break;
			}
			if (b == '\r')
			{
				if (_source.PeekByte() == '\n')
				{
					_source.ReadByte();
					lineBreak = LineBreak.CRLF;
				}
				else
				{
					lineBreak = LineBreak.CR;
				}
				break;
			}
			buffer[count++] = (byte)b;
		}

		PreviousLineBreak = _lastBreak;
		_lastBreak = lineBreak;
		return count;
	}

	/// <summary>
	/// Puts back the line returned last, so the next ReadLine returns it again with the same
	/// PreviousLineBreak.
	/// </summary>
	public void UnreadLine(byte[] buffer, int length)
	{
		if (_unreadLine != null)
			throw new InvalidOperationException("Only one line can be put back.");
		_unreadLine = new byte[length];
		Buffer.BlockCopy(buffer, 0, _unreadLine, 0, length);
		_unreadPreviousBreak = PreviousLineBreak;
		_unreadLastBreak = _lastBreak;
		_lastBreak = PreviousLineBreak;
	}
}
