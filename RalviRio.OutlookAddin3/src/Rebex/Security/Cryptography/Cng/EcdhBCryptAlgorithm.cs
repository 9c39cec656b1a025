/*
 * CNG-backed ECDH algorithm for key agreement rather than signing: IsSupported reports false for
 * every sign/verify parameter set. It derives shared key material against another party's public
 * key through DoGetKeyMaterialDeriver. It exports its own public key by converting the CNG public
 * key blob to raw form with ECCngHelper. Both calls first go through ThrowIfDisposed.
 */
using System.Security;
using Rebex.Security.Cryptography.Pkcs;
using Rebex.Security.Cryptography.Asymmetric;
using Rebex.Security.Cryptography.Interfaces;

namespace Rebex.Security.Cryptography.Cng
{
	[SecuritySafeCritical]
	internal class EcdhBCryptAlgorithm : BCryptAsymmetricAlgorithmBase, IKeyMaterialDeriverProvider
	{
		public EcdhBCryptAlgorithm(BCryptAsymmetricAlgorithmDescriptor algorithmDescriptor): base(algorithmDescriptor)
		{
		}

		public override bool IsSupported(Rebex.Security.Cryptography.Interfaces.SignVerifyParameters signVerifyParameters)
		{
			return false;
		}

		#region IKeyMaterialDeriverProvider members

		public virtual KeyMaterialDeriver GetKeyMaterialDeriver(PublicKeyInfo otherPublicKey)
		{
			ThrowIfDisposed();
            return DoGetKeyMaterialDeriver(otherPublicKey);
		}

		public override byte[] GetRawPublicKey()
		{
			ThrowIfDisposed();
			return ECCngHelper.ConvertPublicKeyBlobToRawPublicKey(DoGetPublicKey());
		}
		#endregion
	}
}
