/*
 * Contract for an ASN.1 node: begin, create children, append content bytes, finish, and save
 * through an encoder.
 */
namespace Rebex.Security.Cryptography.Asn1
{
	internal interface IAsn1Node
	{
		void Begin(Asn1Type type, bool constructed, int position);
		IAsn1Node CreateNode(Asn1Type type, bool constructed, int position);
		void GrowNode(byte[] buffer, int offset, int count);
		void Finish();
		void Save(Asn1Encoder output);
	}
}
