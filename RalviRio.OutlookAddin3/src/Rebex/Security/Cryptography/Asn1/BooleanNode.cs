/*
 * Represents an ASN.1 BOOLEAN on top of DataNode. True is stored as the single byte FF and false
 * as 00, and decoding rejects any other tag. Reading back yields true only for exactly one FF
 * byte.
 */
using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography.Asn1
{
	internal class BooleanNode : DataNode
	{
		public BooleanNode()
		{
		}

		public BooleanNode(bool value)
			: base(Asn1Type.Boolean, ToBytes(value))
		{
		}

		private static byte[] ToBytes(bool value)
		{
			return new byte[] { value ? (byte)0xFF : (byte)0x00 };
		}

		public override void Begin(Asn1Type type, bool constructed, int position)
		{
			Asn1Decoder.CheckType(Asn1Type.Boolean, type, constructed);
			base.Begin(type, constructed, position);
		}

		/// <summary>
		/// Missing content, a length other than one, or any single byte other than FF all give
		/// false rather than an exception.
		/// </summary>
		public bool ToBoolean()
		{
			byte[] value = this.Value;
			if (value == null || value.Length != 1)
			{
				return false;
			}
			return value[0] == 0xFF;
		}

		/// <summary>
		/// Decodes the whole buffer as one BOOLEAN node.
		/// </summary>
		public static BooleanNode Parse(byte[] buffer)
		{
			BooleanNode node = new BooleanNode();
			Asn1Decoder.Decode(node, buffer, 0, buffer.Length);
			return node;
		}
	}
}
