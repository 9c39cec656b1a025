/*
 * Produces asymmetric algorithm instances from a newly generated key, or from existing private or
 * public key info.
 */
using Rebex.Security.Cryptography.Pkcs;
using System.Runtime.CompilerServices;

namespace Rebex.Security.Cryptography.Interfaces
{
	internal interface IAsymmetricAlgorithmProvider
	{
		IAsymmetricAlgorithm GenerateKey();
		IAsymmetricAlgorithm CreateFromPrivateKey(PrivateKeyInfo privateKey);
		IAsymmetricAlgorithm CreateFromPublicKey(PublicKeyInfo publicKey);
	}
}
