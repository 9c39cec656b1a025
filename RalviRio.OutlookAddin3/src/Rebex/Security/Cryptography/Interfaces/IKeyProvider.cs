/*
 * Supplies CSP parameters, public key info and private key info.
 */
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography.Interfaces
{
	internal interface IKeyProvider
	{
		CspParameters GetProviderInfo();
		Pkcs.PublicKeyInfo GetPublicKey();
		Pkcs.PrivateKeyInfo GetPrivateKey(bool silent);
	}
}
