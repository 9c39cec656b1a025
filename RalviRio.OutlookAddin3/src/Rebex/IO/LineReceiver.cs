/*
 * Turns bytes written to the stream into lines and hands each one to ProcessLine in a derived
 * class, since the stream cannot be read back. Write scans for CR and LF, Append gathers the bytes
 * of the current line in a memory buffer and cuts it at the maximum length, and Process emits the
 * gathered bytes and clears the buffer. A CR at the end of one Write is kept so that a LF at the
 * start of the next one still ends the line as CRLF. Closing the stream emits any unterminated
 * remainder.
 */
using System;
using System.IO;

namespace Rebex.IO
{
    /// <summary>
    /// Receives a text lines according to specified options.
    /// </summary>
    internal abstract class LineReceiver : StreamExt
    {
        /// <summary>
        /// Holds the bytes of the line being gathered; between calls its length stays below
        /// _maxLineLength.
        /// </summary>
        private readonly MemoryStream _buffer = new MemoryStream();
        private readonly int _maxLineLength;

        /// <summary>
        /// Last byte appended, checked by Write to join a CR and LF split across two calls; reset
        /// to zero after each emitted line.
        /// </summary>
        private byte _lastByte;
        /// <summary>
        /// When set, a lone LF stays in the line and ends it as unterminated, and a CR followed by
        /// another CR is kept as data.
        /// </summary>
        private bool _binary;

        public bool Binary
        {
            get { return _binary; }
            set { _binary = value; }
        }

        public int MaxLineLength
        {
            get { return _maxLineLength; }
        }

        public LineReceiver()
            : this(65536)
        {
        }

        public LineReceiver(int maxLineLength)
        {
            if (maxLineLength < 74 || maxLineLength > 262144)
                throw new ArgumentOutOfRangeException("maxLineLength");
            _maxLineLength = maxLineLength;
        }

        private void Append(byte[] buffer, int index, int count)
        {
            while (count > 0)
            {
                // For example, with a limit of 74 and 70 bytes gathered, 10 new bytes become 4
                // that fill the line, which is emitted as unterminated, then 6 that start the next
                // line; a chunk that exactly fills the space is emitted at once.
                int space = _maxLineLength - (int)_buffer.Length;
                if (count < space)
                {
                    _buffer.Write(buffer, index, count);
                    index += count;
                    _lastByte = buffer[index - 1];
                    return;
                }

                _buffer.Write(buffer, index, space);
                Process(false);
                index += space;
                count -= space;
            }
        }

        private void Process(bool terminated)
        {
            // The array is the reused internal buffer, so ProcessLine can rely on its contents
            // only until it returns.
            ProcessLine(_buffer.GetBuffer(), 0, (int)_buffer.Length, terminated);
            _buffer.SetLength(0);
            _lastByte = 0;
        }

        public override void Write(byte[] buffer, int index, int count)
        {
            if (count <= 0)
                return;

            // A CR ending the previous Write and a LF starting this one form CRLF: the kept CR is
            // removed and the line is emitted as terminated.
            if (_lastByte == 0x0D && buffer[index] == 0x0A)
            {
                _buffer.SetLength(_buffer.Length - 1);
                Process(true);
                index++;
                count--;
            }

            int end = index + count;
            int i = index;

            while (i < end)
            {
                int p = i;
                while (true)
                {
                    if (buffer[p] == 0x0D)
                    {
                        p++;
                        if (p == end)
                        {
                            Append(buffer, i, end - i);
                            return;
                        }
                        if (buffer[p] == 0x0A)
                        {
                            Append(buffer, i, p - i - 1);
                            Process(true);
                            i = p + 1;
                            break;
                        }
                        // In text mode the first of two CRs is dropped and scanning resumes at the
                        // second one, so CR CR LF still ends the line as CRLF.
                        if ((buffer[p] == 0x0D) && !_binary)
                        {
                            Append(buffer, i, p - i - 1);
                            i = p;
                            break;
                        }
                        // A CR followed by any other byte is plain data, and both bytes stay in
                        // the line.
                        Append(buffer, i, p - i + 1);
                        i = p + 1;
                        break;
                    }
                    if (buffer[p] == 0x0A)
                    {
                        if (!_binary)
                        {
                            Append(buffer, i, p - i);
                            Process(true);
                        }
                        else
                        {
                            Append(buffer, i, p - i + 1);
                            Process(false);
                        }
                        i = p + 1;
                        break;
                    }
                    p++;
                    if (p >= end)
                    {
                        Append(buffer, i, end - i);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Nothing is held for flushing: a line is emitted once it is terminated or full, and a
        /// partial line waits for more data or for closing.
        /// </summary>
        public override void Flush()
        {
        }

        protected override void OnClosing()
        {
            // A single pending CR is discarded rather than emitted as a line of its own.
            if ((_buffer.Length == 1) && (_buffer.GetBuffer()[0] == 0x0D))
                return;
            if (_buffer.Length > 0)
                Process(false);
            _buffer.Close();
        }


        // Stream stuff

        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long v)
        {
            throw new NotSupportedException();
        }

        protected abstract void ProcessLine(byte[] buffer, int offset, int count, bool terminated);
    }
}
