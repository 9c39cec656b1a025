/*
 * Converts private keys in both directions between raw CNG key blobs and PKCS private key info
 * objects.
 */
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Asn1;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Cryptography.Cng
{
	internal interface IPrivateKeyConverter
	{
		Pkcs.PrivateKeyInfo ConvertFromCngBlobToPrivateKeyInfo(byte[] keyBlob);
		byte[] ConvertFromPrivateKeyInfoToCngBlob(Pkcs.PrivateKeyInfo privateKeyInfo);
	}
}
