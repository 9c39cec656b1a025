/*
 * Decodes and encodes an ASN.1 BIT STRING, splitting off the leading unused-bits octet into
 * Padding and keeping the remaining bytes as Value. A decoder drives Begin, then GrowNode with
 * content bytes or, for a constructed encoding, CreateNode, then Finish. In the constructed case
 * an inner node collects each segment, takes its first octet as padding and appends the rest to
 * the outer buffer. Save reverses the split by putting the padding octet back in front of Value.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography.Asn1
{
	internal class BitStringNode : IAsn1Node
	{
		/// <summary>
		/// Content bytes without the unused-bits octet.
		/// </summary>
		private byte[] _value;
		/// <summary>
		/// Count of unused low bits in the last byte of _value.
		/// </summary>
		private int _padding;

		#region Inner classes

		/// <summary>
		/// Receives each segment of a constructed bit string and writes it into the outer node's
		/// buffer.
		/// </summary>
		private class InnerDataNode : IAsn1Node
		{
			private readonly BitStringNode _outer;
			private MemoryStream _buffer;

			public InnerDataNode(BitStringNode outer)
			{
				_outer = outer;
			}

			#region IAsn1Node Members

			public void Begin(Asn1Type type, bool constructed, int position)
			{
				// A nonzero padding left by an earlier segment means that segment was not the
				// last, so another segment cannot follow it.
				if (_outer.Padding != 0)
				{
					throw new CryptographicException("Invalid constructed bit string.");
				}
				_buffer = new MemoryStream();
			}

			public IAsn1Node CreateNode(Asn1Type type, bool constructed, int position)
			{
				throw new CryptographicException("Constructed node encountered within constructed primitive node.");
			}

			public void GrowNode(byte[] buffer, int offset, int count)
			{
				_buffer.Write(buffer, offset, count);
			}

			public void Finish()
			{
				// Each segment must at least contain its unused-bits octet.
				if (_buffer.Length == 0)
				{
					throw new CryptographicException("Invalid constructed bit string.");
				}
				// GetBuffer returns the stream's backing array, which can be longer than the data,
				// so the copy length comes from _buffer.Length and not from data.Length.
				byte[] data = _buffer.GetBuffer();
				// Every segment overwrites Padding, so the last segment's value is the one kept.
				_outer.Padding = data[0];
				// Appends the segment's bytes that follow its unused-bits octet to the outer
				// buffer.
				_outer._buffer.Write(data, 1, (int)_buffer.Length - 1);
				_buffer.Close();
			}

			void IAsn1Node.Save(Asn1Encoder output)
			{
			}

			#endregion
		}

		#endregion

		public BitStringNode()
		{
		}

		public BitStringNode(byte[] data, int padding)
		{
			_value = data;
			_padding = padding;
		}

		public byte[] Value
		{
			get { return _value; }
		}

		public int Padding
		{
			get { return _padding; }
			set { _padding = value; }
		}

		private InnerDataNode _inner;
		private MemoryStream _buffer;
		public virtual void Begin(Asn1Type type, bool constructed, int position)
		{
			_buffer = new MemoryStream();
			if (constructed)
			{
				_inner = new InnerDataNode(this);
			}
		}

		public virtual IAsn1Node CreateNode(Asn1Type type, bool constructed, int position)
		{
			// _inner is set only when Begin saw a constructed encoding; otherwise this returns
			// null.
			return _inner;
		}

		public virtual void GrowNode(byte[] buffer, int offset, int count)
		{
			// Only the first byte of primitive content is the padding; the count check keeps an
			// empty chunk from consuming it. Example: content 03 A0 gives Padding 3 and Value { A0
			// }.
			if (count > 0 && _buffer.Length == 0)
			{
				_padding = buffer[offset];
				offset++;
				count--;
			}
			_buffer.Write(buffer, offset, count);
		}

		public virtual void Finish()
		{
			// ToArray copies only the bytes written, so Value has its exact length.
			_value = _buffer.ToArray();
			_buffer.Close();
			_buffer = null;
		}

		public int Length
		{
			get
			{
				// The added 1 counts the unused-bits octet. Example: 200 value bytes give 201
				// content bytes, which fall in the 128–255 range, so Length returns 204.
				int length = _value.Length + 1;
				if (length < 128)
				{
					/*
					 * if low-tag-number (1 octet)
					 * if length in (0 -127) (1 octet)
					 */
					return length + 2;
				}
				else if (length < 256)
				{
					/*
					 * if low-tag-number (1 octet)
					 * if length in (128 - 255) (2 octet)
					 */
					return length + 3;
				}
				else if (length < 65536)
				{
					/*
					 * if low-tag-number (1 octet)
					 * if length in (256 - 65535) (3 octet)
					 */
					return length + 4;
				}
				else if (length < 16777216)
				{
					/*
					 * if low-tag-number (1 octet)
					 * if length in (65536 - 16777215) (4 octet)
					 */
					return length + 5;
				}
				else
				{
					/*
					 * if low-tag-number (1 octet)
					 * if length from 16777216 (5 octet)
					 */
					return length + 6;
				}
			}
		}

		protected virtual void Save(Asn1Encoder output, byte type)
		{
		}

		void IAsn1Node.Save(Asn1Encoder output)
		{
			// Rebuilds the encoded content as the padding octet followed by the value bytes.
			byte[] buffer = new byte[_value.Length + 1];
			buffer[0] = (byte)_padding;
			_value.CopyTo(buffer, 1);
			output.WriteDataNode(Asn1Type.BitString, buffer);
		}

		public byte[] ToBytes()
		{
			return Asn1Encoder.Encode(this);
		}

		/// <summary>
		/// Reads the first byte as the low byte and the second as the high byte, clearing the
		/// unused bits of the last byte. Example: Value { 05, A0 } with Padding 5 gives mask E0, so
		/// A0 &amp; E0 = A0 and the result is 0xA005. With more than two bytes, only the first two
		/// are read and no mask is applied.
		/// </summary>
		public ushort ToUInt16()
		{
			if (_value.Length == 0)
				return 0;

			int m = 0xFF;
			if (_padding > 0)
			{
				m = (m << _padding) & 0xFF;
			}

			if (_value.Length == 1)
			{
				return (ushort)(_value[0] & m);
			}
			else if (_value.Length == 2)
			{
				return (ushort)(((_value[1] & m) << 8) + _value[0]);
			}
			else
			{
				return (ushort)((_value[1] << 8) + _value[0]);
			}
		} 
	}
}
