/*
 * CNG-backed DSA algorithm whose only logic of its own decides which sign/verify parameter sets
 * are supported. Any padding scheme other than None is refused. MD5, SHA1 and MD4 are accepted
 * only when KeySize is at most 2048, so 3072 with SHA1 is refused. SHA-256/384/512 are accepted at
 * any size, and all other hashes are refused.
 */
using System.Security;
using Rebex.Security.Certificates;

namespace Rebex.Security.Cryptography.Cng
{
	[SecuritySafeCritical]
	internal class DsaBCryptAlgorithm : RsaDsaBCryptAlgorithmBase
	{
		public override bool IsSupported(Rebex.Security.Cryptography.Interfaces.SignVerifyParameters signVerifyParameters)
		{
			if (signVerifyParameters.PaddingScheme != Rebex.Security.Cryptography.Interfaces.SignVerifyPaddingScheme.None)
				return false;
			switch(signVerifyParameters.HashAlgorithm)
			{
				case SignatureHashAlgorithm.MD5:
				case SignatureHashAlgorithm.SHA1:
				case SignatureHashAlgorithm.MD4:
					return KeySize <= 2048;
				case SignatureHashAlgorithm.SHA256:
				case SignatureHashAlgorithm.SHA384:
				case SignatureHashAlgorithm.SHA512:
					return true;
				default:
					return false;
			}
		}

		#region Constructors

		public DsaBCryptAlgorithm(BCryptAsymmetricAlgorithmDescriptor algorithmDescriptor)
			: base(algorithmDescriptor)
		{
		}
		#endregion
	}
}
