/*
 * Represents an ASN.1 ENUMERATED node on top of DataNode. Constructors store the given content
 * bytes, copied by default, and decoding rejects any other tag. Parse decodes a whole buffer into
 * a new node.
 */
using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography.Asn1
{
	internal class EnumeratedNode : DataNode
	{
		internal EnumeratedNode()
			: base()
		{
		}

		public EnumeratedNode(byte[] data)
			: this(data, true)
		{
		}

		/// <summary>
		/// With clone false the caller's array is kept as is and shares later changes; only the
		/// cloning path checks for null.
		/// </summary>
		public EnumeratedNode(byte[] data, bool clone)
			: base(Asn1Type.Enumerated, clone ? ToBytes(data) : data)
		{
		}

		private static byte[] ToBytes(byte[] data)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			return (byte[])data.Clone();
		}

		public override void Begin(Asn1Type type, bool constructed, int position)
		{
			Asn1Decoder.CheckType(Asn1Type.Enumerated, type, constructed);
			base.Begin(type, constructed, position);
		}

		public static EnumeratedNode Parse(byte[] buffer)
		{
			EnumeratedNode node = new EnumeratedNode();
			Asn1Decoder.Decode(node, buffer, 0, buffer.Length);
			return node;
		}
	}
}
