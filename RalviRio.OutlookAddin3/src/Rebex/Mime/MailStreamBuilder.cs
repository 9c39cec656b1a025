/*
 * Produces a forward-only, read-only stream of a MIME entity's serialized bytes, built lazily as
 * the caller reads. The constructor flattens the entity into a list of items. Read drains an
 * internal queue, and whenever the queue runs dry before a request is met, it calls ReadNext to
 * serialize one more item into it. An entity that needs several steps keeps its progress in _state
 * and _entity, so ReadNext resumes that entity before taking the next list item.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using Rebex;
using Rebex.Utils;
using Rebex.IO;
using Rebex.Net;
using Rebex.Security.Cryptography;

namespace Rebex.Mime
{
	/// <summary>
	/// Defines the message stream. This stream could be converted to MemoryStream
	/// and used as MimeMessage.
	/// </summary>
	internal class MailStreamBuilder : Stream
	{
		/// <summary>
		/// Line terminator written after plain string items, after blank-line items and after each
		/// finished entity.
		/// </summary>
		private static readonly byte[] CRLF = { (byte)'\r', (byte)'\n' };

		private int _index;
		private readonly ArrayList _list;
		private readonly QueueStream _buffer;
		private readonly Encoding _defaultEncoding;
		/// <summary>
		/// Non-null while an entity is only partly written; WriteFirst or WriteNext returns it, and
		/// it is passed back on the next call.
		/// </summary>
		private object _state;
		private MimeEntity _entity;

		/// <summary>
		/// Initializes the <see cref="MailStreamBuilder"/> class.
		/// </summary>
		/// <param name="entity">Entity.</param>
		/// <param name="top">Whether to create a top entity.</param>
		/// <param name="signed">Whether to sign the Mime entity.</param>
		/// <param name="defaultEncoding">Default encoding.</param>
		public MailStreamBuilder(MimeEntity entity, bool top, bool signed, Encoding defaultEncoding)
			: base()
		{
			// Boundaries are refreshed before the entity is flattened into the item list.
			entity.UpdateBoundaries();
			_list = new ArrayList();
			entity.BuildList(_list, top, signed);
			_buffer = new QueueStream();
			_defaultEncoding = defaultEncoding;
		}

		private bool ReadNext()
		{
			// Resume an unfinished entity first; a null result from WriteNext means it is done, so
			// the entity is cleared and a CRLF closes it.
			if (_state != null)
			{
				_state = _entity.WriteNext(_state);
				if (_state == null)
				{
					_entity = null;
					_buffer.Write(CRLF, 0, CRLF.Length);
				}

				return true;
			}

			if (_index >= _list.Count)
			{
				// EOF
				return false;
			}

			object next = _list[_index];
			_index++;

			// A null item stands for an empty line and emits only CRLF.
			if (next == null)
			{
				_buffer.Write(CRLF, 0, CRLF.Length);
				return true;
			}

			string str = next as string;
			if (str != null)
			{
				byte[] header = EncodingTools.Default.GetBytes(str);
				_buffer.Write(header, 0, header.Length);
				_buffer.Write(CRLF, 0, CRLF.Length);
				return true;
			}

			MimeHeader mimeHeader = next as MimeHeader;
			if (mimeHeader != null)
			{
				// Headers are encoded through HeaderTextWriter, which writes straight into the
				// queue.
				var headerStream = new HeaderTextWriter(_buffer, _defaultEncoding);
				mimeHeader.Encode(headerStream);
				return true;
			}

			var entity = next as MimeEntity;
			if (entity != null)
			{
				// A null state from WriteFirst means the entity was written in one call, so its
				// closing CRLF goes out at once.
				_state = entity.WriteFirst(_buffer);
				if (_state != null)
				{
					_entity = entity;
				}
				else
				{
					_buffer.Write(CRLF, 0, CRLF.Length);
				}

				return true;
			}

			if (next is ArrayView<byte>)
			{
				var view = (ArrayView<byte>)next;
				_buffer.Write(view.Array, view.Offset, view.Count);
				return true;
			}

			byte[] content = next as byte[];
			if (content != null)
			{
				_buffer.Write(content, 0, content.Length);
				return true;
			}

			throw new MimeException($"Unknown message item encountered.", MimeExceptionStatus.UnspecifiedError);
		}

		/// <summary>
		/// Read data into a buffer.
		/// </summary>
		/// <param name="buffer">Buffer.</param>
		/// <param name="offset">Offset.</param>
		/// <param name="count">Count.</param>
		public override int Read(byte[] buffer, int offset, int count)
		{
			int sum = 0;

			// Example: count 10 with 4 bytes queued copies those 4, moves offset forward by 4 and
			// sets count to 6, then ReadNext queues more and the loop reads again; fewer bytes
			// than requested come back only once the list is exhausted.
			while (sum < count)
			{
				int read = _buffer.Read(buffer, offset, count);
				sum += read;
				offset += read;
				count -= read;

				if (count <= 0)
				{
					break;
				}

				if (!ReadNext())
				{
					return sum;
				}
			}

			return sum;
		}

		public override bool CanRead => true;

		public override bool CanSeek => false;

		public override bool CanWrite => false;

		public override void Flush()
		{
		}

		public override long Length => throw new NotSupportedException();

		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

		public override void SetLength(long value) => throw new NotSupportedException();

		public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
	}
}
