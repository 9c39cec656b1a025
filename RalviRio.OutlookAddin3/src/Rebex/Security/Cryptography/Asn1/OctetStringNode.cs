/*
 * Represents an ASN.1 OCTET STRING on top of DataNode. Constructors copy the given bytes, or a
 * range of them, unless clone is false, and decoding rejects any other tag. Parse decodes a whole
 * buffer into a new node.
 */
using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography.Asn1
{
	internal class OctetStringNode : DataNode
	{
		internal OctetStringNode()
			: base()
		{
		}

		public OctetStringNode(byte[] data)
			: this(data, true)
		{
		}

		public OctetStringNode(byte[] data, int offset, int count)
			: this(ToBytes(data, offset, count), true)
		{
		}

		/// <summary>
		/// With clone false the node keeps the caller's array, so later changes to it show in
		/// Value.
		/// </summary>
		public OctetStringNode(byte[] data, bool clone)
			: base(Asn1Type.OctetString, clone ? ToBytes(data, 0, data.Length) : data)
		{
		}

		private static byte[] ToBytes(byte[] data, int offset, int count)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			byte[] r = new byte[count];
			// Copies count bytes starting at offset; Array.Copy throws if that range runs past the
			// end of data.
			Array.Copy(data, offset, r, 0, count);
			return r;
		}

		public override void Begin(Asn1Type type, bool constructed, int position)
		{
			Asn1Decoder.CheckType(Asn1Type.OctetString, type, constructed);
			base.Begin(type, constructed, position);
		}

		public static OctetStringNode Parse(byte[] buffer)
		{
			OctetStringNode node = new OctetStringNode();
			Asn1Decoder.Decode(node, buffer, 0, buffer.Length);
			return node;
		}
	}
}
