/*
 * RSA over BCrypt. Signing and verification come from RsaDsaBCryptAlgorithmBase, while Encrypt and
 * Decrypt check for disposal and then delegate to DoEncrypt and DoDecrypt. The IsSupported
 * overloads report which padding and hash combinations are accepted.
 */
using System.Security;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Cng;
using Rebex.Security.Cryptography.Interfaces;

// ReSharper disable once CheckNamespace
namespace Rebex.Security.Cryptography.Cng
{
	[SecuritySafeCritical]
	internal class RsaBCryptAlgorithm : RsaDsaBCryptAlgorithmBase, IEncryptDecrypt
	{
		public RsaBCryptAlgorithm(BCryptAsymmetricAlgorithmDescriptor algorithmDescriptor) : base(algorithmDescriptor)
		{
		}

		public override bool IsSupported(SignVerifyParameters signVerifyParameters)
		{
			// Traced: Pkcs1 with SHA256 gives true, Pss with SHA256 hashing but a different
			// mask-generation hash gives false, and Pkcs1NoOid or any unlisted scheme gives false.
			// Pkcs1 with MD5SHA1 passes the switch but is rejected below.
			switch (signVerifyParameters.PaddingScheme)
			{
				case SignVerifyPaddingScheme.Pkcs1:
					break;
				case SignVerifyPaddingScheme.Pss:
					if (signVerifyParameters.HashAlgorithm != signVerifyParameters.MaskGenHashAlgorithm)
						return false;
					break;
				case SignVerifyPaddingScheme.Pkcs1NoOid:
				default:
					return false;
			}

			return signVerifyParameters.HashAlgorithm != SignatureHashAlgorithm.MD5SHA1;
		}

		public override bool IsSupported(EncryptDecryptParameters paddingInfo)
		{
			// Encryption parameters are accepted, for any padding, only when the hash and the
			// mask-generation hash are the same.
			return paddingInfo.HashAlgorithm == paddingInfo.MaskGenHashAlgorithm;
		}

		public virtual byte[] Encrypt(byte[] rgb, EncryptDecryptParameters paddingInfo)
		{
			ThrowIfDisposed();
			return DoEncrypt(rgb, paddingInfo);
		}

		public virtual byte[] Decrypt(byte[] rgb, EncryptDecryptParameters paddingInfo)
		{
			ThrowIfDisposed();
			return DoDecrypt(rgb, paddingInfo);
		}
	}
}
