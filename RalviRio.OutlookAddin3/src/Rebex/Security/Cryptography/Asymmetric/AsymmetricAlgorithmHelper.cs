/*
 * Converts signatures to and from the Pkcs format for DSA and ECDsa keys, leaving them unchanged
 * for any other format and for RSA. Both methods use the same dispatch on the algorithm id and
 * pass the conversion to DsaSignatureValue with a length argument. When Pkcs is asked for with an
 * algorithm other than DSA, ECDsa or RSA, they throw CryptographicException.
 */
using System.Security;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Asymmetric;
using Rebex.Security.Cryptography.Pkcs;
using Rebex.Security.Cryptography.Interfaces;

namespace Rebex.Security.Cryptography.Asymmetric
{
	#region AsymmetricAlgorithmHelper

	// ReSharper disable once InconsistentNaming
	internal static class AsymmetricAlgorithmHelper
	{
		// ReSharper disable once InconsistentNaming
		public static byte[] EncodeSignature(IAsymmetricAlgorithm algorithm, byte[] signature, SignatureFormat format)
		{
			if (format != SignatureFormat.Pkcs)
				return signature;

			switch (algorithm.AlgorithmId)
			{
				case AsymmetricKeyAlgorithmId.DSA:
					// DSA always uses the fixed length 40, whatever its key size.
					signature = DsaSignatureValue.Encode(signature, 40);
					break;

				case AsymmetricKeyAlgorithmId.ECDsa:
					// Twice the key size in whole bytes, rounded up. For example, KeySize 521
					// gives (521+7)/8 = 66, then times 2 = 132.
					int offset = ((algorithm.KeySize + 7) / 8) * 2;
					signature = DsaSignatureValue.Encode(signature, offset);
					break;

				default:
					throw new CryptographicException("Specified signature format is not supported for this algorithm.");

				// RSA signatures pass through unchanged even when the Pkcs format is requested.
				case AsymmetricKeyAlgorithmId.RSA:
					break;
			}

			return signature;
		}

		// ReSharper disable once InconsistentNaming
		public static byte[] DecodeSignature(IAsymmetricAlgorithm algorithm, byte[] signature, SignatureFormat format)
		{
			if (format != SignatureFormat.Pkcs)
				return signature;

			switch (algorithm.AlgorithmId)
			{
				case AsymmetricKeyAlgorithmId.DSA:
					signature = DsaSignatureValue.Decode(signature, 40);
					break;

				case AsymmetricKeyAlgorithmId.ECDsa:
					// Computed exactly as in EncodeSignature, so that encoding and decoding agree
					// on the length for the same key.
					int offset = ((algorithm.KeySize + 7) / 8) * 2;
					signature = DsaSignatureValue.Decode(signature, offset);
					break;

				default:
					throw new CryptographicException("Specified signature format is not supported for this algorithm.");

				case AsymmetricKeyAlgorithmId.RSA:
					break;
			}

			return signature;
		}
	}

	#endregion
}
