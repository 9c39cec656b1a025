/*
 * Converts public keys in both directions between raw CNG key blobs and public key info objects.
 */
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Cryptography.Cng
{
	internal interface IPublicKeyConverter
	{
		PublicKeyInfo ConvertFromCngBlobToPublicKeyInfo(byte[] keyBlob);
		byte[] ConvertFromPublicKeyInfoToCngBlob(PublicKeyInfo publicKeyInfo);
	}
}
