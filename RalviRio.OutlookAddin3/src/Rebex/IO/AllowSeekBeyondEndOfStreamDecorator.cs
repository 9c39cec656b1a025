/*
 * Lets a caller seek past the end of a wrapped stream. The decorator keeps its own logical
 * position, and when a seek target exceeds the inner Length it leaves the inner stream at its end.
 * Reads at such a position report end of data, while Write and the Position setter resync the
 * logical position from the inner stream. The inner stream is disposed on close only when it is
 * owned.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Rebex.IO
{
	/// <summary>
	/// Stream decorator that allows seeking beyond end of stream.
	/// </summary>
	internal class AllowSeekBeyondEndOfStreamDecorator : StreamExt
	{
		readonly Stream _innerStream;
		readonly bool _ownStream;

		/// <summary>
		/// Logical position. After a seek past Length it can exceed the inner stream's Length, and
		/// the inner stream then sits at its end.
		/// </summary>
		long _currentPosition;

		/// <summary>
		/// Creates an instance of AllowSeekBeyondEndOfStreamDecorator.
		/// </summary>
		/// <param name="innerStream">Stream to decorate. Must not be null.</param>
		/// <param name="ownInnerStream">True to set the inner stream will be disposed upon disposal of the decorator.</param>
		/// <exception cref="ArgumentNullException"><paramref name="innerStream"/> is null.</exception>
		public AllowSeekBeyondEndOfStreamDecorator(Stream innerStream, bool ownInnerStream)
		{
			if (innerStream == null)
				throw new ArgumentNullException("innerStream");

			_innerStream = innerStream;
			// Starts in step with the inner stream's current position rather than at zero.
			_currentPosition = _innerStream.Position;
			_ownStream = ownInnerStream;
		}

		#region Stream implementation

		/// <inheritdoc/>
		public override bool CanRead
		{
			get { return _innerStream.CanRead; }
		}

		/// <inheritdoc/>
		public override bool CanSeek
		{
			get { return _innerStream.CanSeek; }
		}

		/// <inheritdoc/>
		public override bool CanWrite
		{
			get { return _innerStream.CanWrite; }
		}

		/// <inheritdoc/>
		public override long Length
		{
			get { return _innerStream.Length; }
		}

		/// <inheritdoc/>
		public override long Position
		{
			get { return _currentPosition; }
			set
			{
				_innerStream.Position = value;
				// Read back from the inner stream instead of taking value, so the logical position
				// is whatever the inner stream accepted.
				_currentPosition = _innerStream.Position;

				checkPositionInvariants();
			}
		}

		internal Stream OriginalStream
		{
			get { return _innerStream; }
		}

		/// <inheritdoc/>
		public override int ReadByte()
		{
			var retval = _innerStream.ReadByte();

			if (retval >= 0)
				_currentPosition++;

			return retval;
		}

		/// <inheritdoc/>
		public override void Flush()
		{
			_innerStream.Flush();
			checkPositionInvariants();
		}

		/// <inheritdoc/>
		public override long Seek(long offset, SeekOrigin origin)
		{
			var safeValues = calculateSafeSeekValues(offset, origin);
			_innerStream.Seek(safeValues.Item1, safeValues.Item2);
			_currentPosition = safeValues.Item3;

			checkPositionInvariants();

			return _currentPosition;
		}

		/// <inheritdoc/>
		public override void SetLength(long value)
		{
			_innerStream.SetLength(value);
			checkPositionInvariants();
		}

		/// <inheritdoc/>
		public override int Read(byte[] buffer, int offset, int count)
		{
			// When the logical position lies beyond Length, this returns 0 as at end of stream,
			// without touching the inner stream.
			if (!positionInOriginalStreamBoundaries(_currentPosition))
				return 0;

			var read = _innerStream.Read(buffer, offset, count);
			_currentPosition += read;

			checkPositionInvariants();

			return read;
		}

		/// <inheritdoc/>
		public override void Write(byte[] buffer, int offset, int count)
		{
			_innerStream.Write(buffer, offset, count);
			// Resynced from the inner stream. After a seek past the end the inner stream sits at
			// its end, so the write lands there and the logical position follows it.
			_currentPosition = _innerStream.Position;
			checkPositionInvariants();
		}

		/// <inheritdoc/>
		protected override void OnClosing()
		{
			base.OnClosing();

			if (_ownStream)
				_innerStream.Dispose();
		}

		#endregion

		/// <summary>
		/// Because of Conditional DEBUG, calls to this method are dropped from builds that do not
		/// define DEBUG.
		/// </summary>
		[Conditional("DEBUG")]
		void checkPositionInvariants()
		{
			positionInOriginalStreamBoundaries(_currentPosition);
		}

		bool positionInOriginalStreamBoundaries(long expectedPosition)
		{
			return expectedPosition <= Length;
		}

		/// <summary>
		/// Returns the inner seek offset, the inner origin and the new logical position. Example:
		/// with Length 10, Seek(5, End) gives 15, which is beyond Length, so the inner stream seeks
		/// (0, End) and the position becomes 15. From position 4, Seek(3, Current) gives 7, so the
		/// inner stream seeks (7, Begin).
		/// </summary>
		Tuple<long, SeekOrigin, long> calculateSafeSeekValues(long offset, SeekOrigin origin)
		{
			var expectedPositionAfterSeek = getExpectedPositionAfterSeek(offset, origin);

			// inside boundaries - use values as they are
			if (positionInOriginalStreamBoundaries(expectedPositionAfterSeek))
				return Tuple.Create(expectedPositionAfterSeek, SeekOrigin.Begin, expectedPositionAfterSeek);

			// beyond the end of the inner stream - seek from end
			return Tuple.Create(0L, SeekOrigin.End, expectedPositionAfterSeek);
		}

		long getExpectedPositionAfterSeek(long offset, SeekOrigin origin)
		{
			long expectedPositionAfterSeek = _currentPosition;

			switch (origin)
			{
				case SeekOrigin.Begin:
					expectedPositionAfterSeek = offset;
					break;
				case SeekOrigin.Current:
					expectedPositionAfterSeek += offset;
					break;
				case SeekOrigin.End:
					expectedPositionAfterSeek = Length + offset;
					break;
			}

			return expectedPositionAfterSeek;
		}
	}
}
