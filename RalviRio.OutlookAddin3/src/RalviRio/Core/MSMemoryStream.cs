/*
 * Gives the Stream API over a growable MSBuffer, keeping its own logical length and position as
 * ints, so the stream holds at most int.MaxValue bytes. Writes make the buffer large enough for
 * the end of the write, zero any gap left by moving past the end, then copy in. Reads are clipped
 * to the logical length, so spare capacity is never exposed. Dispose only sets a flag, after which
 * members that call CheckOpen throw ObjectDisposedException and the Can properties report false.
 */
using System;
using System.IO;

namespace RalviRio.Core
{
    /// <summary>
    /// A seekable in-memory stream kept in an MSBuffer, so large contents are held in blocks
    /// instead of one large array.
    /// </summary>
    public class MSMemoryStream : Stream
    {
        /// <summary>
        /// Capacity may run past _length; bytes there are not part of the stream and are zeroed
        /// before they come back into view.
        /// </summary>
        private readonly MSBuffer _buffer;
        private int _length;
        /// <summary>
        /// May exceed _length after a seek or a Position set; reads there return nothing, and a
        /// write fills the gap.
        /// </summary>
        private int _position;
        private bool _closed;

        public MSMemoryStream()
            : this(0)
        {
        }

        public MSMemoryStream(int capacity)
        {
            if (capacity < 0)
                throw new ArgumentOutOfRangeException("capacity");
            _buffer = new MSBuffer(capacity);
        }

        /// <summary>
        /// Creates a stream holding a copy of data, positioned at its start.
        /// </summary>
        public MSMemoryStream(byte[] data)
            : this(data == null ? 0 : data.Length)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            // The position stays at 0, so the copied content can be read straight away.
            _buffer.Write(data, 0, 0, data.Length);
            _length = data.Length;
        }

        public override bool CanRead
        {
            get { return !_closed; }
        }

        public override bool CanSeek
        {
            get { return !_closed; }
        }

        public override bool CanWrite
        {
            get { return !_closed; }
        }

        public override long Length
        {
            get
            {
                CheckOpen();
                return _length;
            }
        }

        public override long Position
        {
            get
            {
                CheckOpen();
                return _position;
            }
            set
            {
                CheckOpen();
                // Checked against int.MaxValue because every offset is held as an int; setting
                // past the end is allowed, as with Seek.
                if (value < 0 || value > int.MaxValue)
                    throw new ArgumentOutOfRangeException("value");
                _position = (int)value;
            }
        }

        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            CheckOpen();
            CheckArguments(buffer, offset, count);
            // Example: length 10, position 7, count 5 gives available 3, so 3 bytes are copied and
            // the position becomes 10.
            int available = _length - _position;
            if (available <= 0)
                return 0;
            if (count > available)
                count = available;
            _buffer.Read(_position, buffer, offset, count);
            _position += count;
            return count;
        }

        public override int ReadByte()
        {
            CheckOpen();
            if (_position >= _length)
                return -1;
            return _buffer[_position++];
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            CheckOpen();
            long target;
            switch (origin)
            {
                case SeekOrigin.Begin:
                    target = offset;
                    break;
                case SeekOrigin.Current:
                    target = _position + offset;
                    break;
                case SeekOrigin.End:
                    target = _length + offset;
                    break;
                default:
                    throw new ArgumentException("Invalid seek origin.", "origin");
            }
            // Example: position 4 with Seek(-6, Current) gives -2 and throws, leaving the position
            // unchanged.
            if (target < 0)
                throw new IOException("An attempt was made to move the position before the beginning of the stream.");
            if (target > int.MaxValue)
                throw new ArgumentOutOfRangeException("offset");
            _position = (int)target;
            return _position;
        }

        public override void SetLength(long value)
        {
            CheckOpen();
            if (value < 0 || value > int.MaxValue)
                throw new ArgumentOutOfRangeException("value");
            int newLength = (int)value;
            // Made large enough first, so the clearing loop below can index up to newLength.
            _buffer.EnsureCapacity(newLength);
            // Bytes that come back into view after a shrink are cleared, as MemoryStream does.
            for (int i = _length; i < newLength; i++)
                _buffer[i] = 0;
            _length = newLength;
            // A shrink clamps the position so it cannot point past the new end.
            if (_position > _length)
                _position = _length;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            CheckOpen();
            CheckArguments(buffer, offset, count);
            // The sum turns negative when position plus count passes int.MaxValue; that is caught
            // before any growth.
            int end = _position + count;
            if (end < 0)
                throw new IOException("Stream too long.");
            _buffer.EnsureCapacity(end);
            // A write past the end leaves a gap of zero bytes.
            for (int i = _length; i < _position; i++)
                _buffer[i] = 0;
            // Example: length 4, position 6, count 2 zeroes bytes 4 and 5, puts the two bytes at 6
            // and 7, and sets both length and position to 8.
            _buffer.Write(buffer, offset, _position, count);
            _position = end;
            if (end > _length)
                _length = end;
        }

        public override void WriteByte(byte value)
        {
            // Goes through Write so gap filling and the length update stay in one place, at the
            // cost of a one-byte array per call.
            Write(new[] { value }, 0, 1);
        }

        /// <summary>
        /// Returns a copy of the whole contents, whatever the position.
        /// </summary>
        public byte[] ToArray()
        {
            var result = new byte[_length];
            // Only the first _length bytes are copied, so spare capacity is left out.
            _buffer.Read(0, result, 0, _length);
            return result;
        }

        protected override void Dispose(bool disposing)
        {
            // Only marks the stream closed; nothing is done to the buffer here.
            _closed = true;
            base.Dispose(disposing);
        }

        private void CheckOpen()
        {
            if (_closed)
                throw new ObjectDisposedException(GetType().Name);
        }

        private static void CheckArguments(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
                throw new ArgumentNullException("buffer");
            // Written as a subtraction so that offset plus count cannot overflow.
            if (offset < 0 || count < 0 || buffer.Length - offset < count)
                throw new ArgumentOutOfRangeException("offset");
        }
    }
}
