/*
 * Encodes bytes written to it as Base64 and writes the text to the inner stream. Input is grouped
 * into 57-byte chunks, each of which becomes one 76-character line ending in CRLF. Bytes that do
 * not fill a chunk wait in _incoming for the next Write or for close. On close, the leftover chunk
 * is encoded as a shorter padded line, and the inner stream is closed.
 */
using System;
using System.IO;
using Rebex.IO;

namespace Rebex.Mime.Util
{
	//
	//--------------------------------------------- Base64EncodingStream ---------------------------------------------
	//

	// Transformation stream: Encodes preceding input as Base64-encoded data and writes it to the inner stream
	internal class Base64EncodingStream : StreamExt
	{
		public static readonly byte[] CRLF = { 13, 10 };

		private readonly Stream _inner;
		private readonly byte[] _incoming;
		private int _incomingCount;

		// ctor
		public Base64EncodingStream(Stream inner)
		{
			if (inner == null)
				throw new ArgumentNullException("inner");

			this._inner = inner;
			// 57 input bytes encode to exactly 76 Base64 characters, with no padding inside a full
			// line.
			this._incoming = new byte[57];
		}

		public override bool CanRead { get { return false; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return this._inner.CanWrite; } }
		/// <summary>
		/// Reports the inner stream's length, not the amount of input written so far.
		/// </summary>
		public override long Length { get { return this._inner.Length; } }

		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		protected override void OnClosing()
		{
			if (this._incomingCount > 0)
			{
				// A partial final chunk, for example 10 bytes, becomes a 16-character padded line.
				this.Pass();
			}

			// The inner stream is closed unconditionally.
			this._inner.Close();
		}

		public override void Flush()
		{
			this._inner.Flush();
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

		public override void Write(byte[] buffer, int offset, int count)
		{
			// there are some old bytes (stored from the previous Write)
			// that belong together with the incoming bytes
			if (this._incomingCount > 0)
			{
				// Room left in the pending chunk. For example, with 50 bytes held, only 7 more are
				// taken from this call.
				int toCopy = this._incoming.Length - this._incomingCount;

				if (count < toCopy)
					toCopy = count;

				Array.Copy(buffer, offset, this._incoming, this._incomingCount, toCopy);
				this._incomingCount += toCopy;

				offset += toCopy;
				count -= toCopy;

				if (this._incomingCount == this._incoming.Length)
					this.Pass();
				else
					return;		// count < incoming.Length
			}

			// Full chunks are encoded directly from the caller's buffer without copying.
			while (count >= this._incoming.Length)
			{
				this.DoPass(buffer, offset, this._incoming.Length);
				offset += this._incoming.Length;
				count -= this._incoming.Length;
			}

			// there are remains that are smaller than incoming buffer
			// store them for the next Write
			if (count > 0)
			{
				Array.Copy(buffer, offset, this._incoming, 0, count);
				this._incomingCount = count;
			}
		}

		private void Pass()
		{
			int orig = this._incomingCount;
			// The counter is cleared before encoding, so _incoming is treated as empty once its
			// contents are passed on.
			this._incomingCount = 0;

			this.DoPass(this._incoming, 0, orig);
		}

		private void DoPass(byte[] buffer, int offset, int count)
		{
			string base64 = Convert.ToBase64String(buffer, offset, count);

			byte[] arr = EncodingTools.ASCII.GetBytes(base64);
			this._inner.Write(arr, 0, arr.Length);
			this._inner.Write(CRLF, 0, CRLF.Length);
		}
	}
}
