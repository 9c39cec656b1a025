/*
 * Collects the content bytes of one ASN.1 element during decoding and writes them back unchanged
 * on save. Begin opens a buffer, GrowNode appends chunks, and Finish moves them into the stored
 * value. Nested elements get an InnerRawNode that forwards their bytes into the same buffer, so a
 * whole subtree ends up as one flat byte run.
 */
using System;
using System.IO;

namespace Rebex.Security.Cryptography.Asn1
{
	/// <summary>
	/// Represents raw data.
	/// </summary>
	internal class RawNode : IAsn1NodeRaw, IComparable<RawNode>
	{
		byte[] _value;

		/// <summary>
		/// Child node that ignores structure and only forwards content bytes to the outer node's
		/// buffer.
		/// </summary>
		class InnerRawNode : IAsn1NodeRaw
		{
			readonly RawNode _outer;

			public void Begin(Asn1Type type, bool constructed, int position)
			{
			}

			public InnerRawNode(RawNode outer)
			{
				_outer = outer;
			}

			public IAsn1Node CreateNode(Asn1Type type, bool constructed, int position)
			{
				return this;
			}

			public void GrowNode(byte[] buffer, int offset, int count)
			{
				_outer.GrowNode(buffer, offset, count);
			}

			public void Finish()
			{
			}

			void IAsn1Node.Save(Asn1Encoder output)
			{
			}
		}

		MemoryStream _buffer;
		IAsn1NodeRaw _inner;

		/// <summary>
		/// Represents raw data.
		/// </summary>
		public RawNode(byte[] data)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			_value = data;
		}

		/// <summary>
		/// Create empty instance.
		/// </summary>
		internal RawNode()
		{
		}

		public RawNode Clone()
		{
			var node = new RawNode();
			if (_value != null)
				node._value = (byte[])_value.Clone();
			return node;
		}

		public void Begin(Asn1Type type, bool constructed, int position)
		{
			_buffer = new MemoryStream();
		}

		public IAsn1Node CreateNode(Asn1Type type, bool constructed, int position)
		{
			// One instance is reused for every nested element until Finish clears it.
			if (_inner == null)
				_inner = new InnerRawNode(this);
			return _inner;
		}

		public void GrowNode(byte[] buffer, int offset, int count)
		{
			// Begin must run first; otherwise _buffer is null and this throws.
			_buffer.Write(buffer, offset, count);
		}

		public virtual void Finish()
		{
			_value = _buffer.ToArray();
			_buffer.Close();
			_buffer = null;
			_inner = null;
		}

		/// <summary>
		/// Returns the value without tag and length bytes.
		/// </summary>
		public byte[] Value
		{
			get
			{
				// While decoding is still in progress, this returns a copy of the bytes buffered
				// so far.
				if (_buffer != null)
					return _buffer.ToArray();

				return _value;
			}
		}

		void IAsn1Node.Save(Asn1Encoder encoder)
		{
			encoder.WriteRawData(_value);
		}

		int IComparable<RawNode>.CompareTo(RawNode other)
		{
			var val1 = Value;
			var val2 = other == null ? null : other.Value;

			// handle possibly null arrays
			if (val1 == null)
			{
				if (val2 == null)
					return 0;
				return -1;
			}
			if (val2 == null)
			{
				return 1;
			}

			var min = Math.Min(val1.Length, val2.Length);

			for (int i = 0; i < min; i++)
			{
				int cmp = val1[i].CompareTo(val2[i]);

				if (cmp != 0)
				{
					return cmp;
				}
			}

			// All shared bytes are equal, so the shorter array sorts first: {1,2} against {1,2,0}
			// gives -1.
			return val1.Length.CompareTo(val2.Length);
		}
	}
}
