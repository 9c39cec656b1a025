/*
 * Describes an asymmetric key by its name, algorithm identifier and key size.
 */
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Cryptography.Interfaces
{
	internal interface IAsymmetricAlgorithm
	{
		string Name { get; }
		AsymmetricKeyAlgorithmId AlgorithmId { get; }
		int KeySize { get; }
	}

}
