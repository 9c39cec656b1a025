/*
 * Represents an ASN.1 NULL node with empty content. Decoding rejects any other tag, and ToString
 * gives "NULL".
 */
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography.Asn1
{
	internal class NullNode : DataNode
	{
		public NullNode()
			: base(Asn1Type.Null, new byte[0])
		{
		}

		public override void Begin(Asn1Type type, bool constructed, int position)
		{
			Asn1Decoder.CheckType(Asn1Type.Null, type, constructed);
			base.Begin(type, constructed, position);
		}

		public override string ToString()
		{
			return "NULL";
		}
	}
}
