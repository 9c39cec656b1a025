/*
 * Serves as the base for ASN.1 primitive nodes whose content is held as a single byte array. Begin
 * clears the content, GrowNode appends each chunk into a buffer that grows ahead of need, and
 * Finish trims it to the exact length. Save writes the node's tag with Value.
 */
using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography.Asn1
{
	internal abstract class DataNode : DataNodeBase
	{
		/// <summary>
		/// While decoding this array can be longer than _length; only the first _length bytes are
		/// content until Finish trims it.
		/// </summary>
		private byte[] _value;

		private int _length;

		protected DataNode()
			: base(default(Asn1Type))
		{
		}

		protected DataNode(Asn1Type type, byte[] data)
			: base(type)
		{
			_value = data;
			_length = data.Length;
		}

		public byte[] Value
		{
			get { return _value; }
		}

		public override void Begin(Asn1Type type, bool constructed, int position)
		{
			_value = null;
			_length = 0;
			base.Begin(type, constructed, position);
		}

		public override void GrowNode(byte[] buffer, int offset, int count)
		{
			if (_value == null)
			{
				// The first chunk gets an array of exactly its size.
				_value = new byte[count];
			}
			else
			{
				int size = _length + count;
				if (_value.Length < size)
				{
					// Capacity at least doubles; above 4095 it is rounded up to the next 4 KB
					// boundary. Example: 3000 bytes held and 500 more arriving gives max(6000,
					// 3500) = 6000, and (6000 | 0xFFF) + 1 = 8192.
					size = Math.Max(_value.Length * 2, size);
					// adjust to blocks of 4KB
					if (size > 4095)
					{
						size = (size | 0xFFF) + 1;
					}

					byte[] dst = new byte[size];
					_value.CopyTo(dst, 0);
					_value = dst;
				}
			}
			Array.Copy(buffer, offset, _value, _length, count);
			_length += count;
		}

		public override void Finish()
		{
			if (_value == null)
			{
				// A node that received no content gets an empty array rather than null.
				_value = new byte[0];
			}
			else if (_value.Length != _length)
			{
				// shrink the block (it has been oversized)
				byte[] dst = new byte[_length];
				Array.Copy(_value, 0, dst, 0, _length);
				_value = dst;
			}
		}

		public override int Length
		{
			get { return _length; }
		}

		public override void Save(Asn1Encoder output)
		{
			output.WriteDataNode(this.Type, _value);
		}

		public byte[] ToBytes()
		{
			return Asn1Encoder.Encode(this);
		}
	}
}
