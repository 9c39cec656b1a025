/*
 * Decodes a SEQUENCE of RecipientEncryptedKey entries: every child the decoder reports, whatever
 * its type or position, becomes a new entry appended to the collection.
 */
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
	internal class RecipientEncryptedKeyCollection : CryptographicCollection<RecipientEncryptedKey>, IAsn1Node
	{
		public RecipientEncryptedKeyCollection()
			: base(Asn1Type.Sequence)
		{
		}

		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			RecipientEncryptedKey rek = new RecipientEncryptedKey();
			Items.Add(rek);
			return rek;
		}
	}
}
