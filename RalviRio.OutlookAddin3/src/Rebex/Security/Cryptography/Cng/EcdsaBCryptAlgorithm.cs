/*
 * Presents an asymmetric key held by the BCrypt base class as an ISignVerify implementation. Each
 * public member first checks for disposal and then hands off to the base class: signing and
 * verifying go to DoSignHash and DoVerifyHash, and the public key blob from DoGetPublicKey is
 * reduced to raw form by ECCngHelper.
 */
namespace Rebex.Security.Cryptography.Cng
{
	using System;
	using System.Security;
	using Rebex.Security.Cryptography.Asymmetric;
	using Rebex.Security.Cryptography.Interfaces;
	
	[SecuritySafeCritical]
	class EcdsaBCryptAlgorithm : BCryptAsymmetricAlgorithmBase, ISignVerify
	{
		public EcdsaBCryptAlgorithm(BCryptAsymmetricAlgorithmDescriptor algorithmDescriptor) : base(algorithmDescriptor)
		{
		}

		public override Byte[] GetRawPublicKey()
		{
			ThrowIfDisposed();
			return ECCngHelper.ConvertPublicKeyBlobToRawPublicKey(DoGetPublicKey());
		}

		public override Boolean IsSupported(SignVerifyParameters signVerifyParameters)
		{
			ThrowIfDisposed();
			// Only unpadded requests qualify, and the MD5SHA1 hash is refused; any other hash
			// algorithm is accepted.
			return signVerifyParameters.PaddingScheme == SignVerifyPaddingScheme.None
				&& signVerifyParameters.HashAlgorithm != Rebex.Security.Certificates.SignatureHashAlgorithm.MD5SHA1;
		}

		public virtual Byte[] SignHash(Byte[] hash, SignVerifyParameters signVerifyParameters)
		{
			ThrowIfDisposed();
			return DoSignHash(hash, signVerifyParameters);
		}


		public virtual Boolean VerifyHash(Byte[] hash, Byte[] signature, SignVerifyParameters signVerifyParameters)
		{
			ThrowIfDisposed();
			return DoVerifyHash(hash, signature, signVerifyParameters);
		}
	}
}
