/*
 * Base for the BCrypt RSA and DSA algorithms. It implements ISignVerify by checking for disposal
 * and then delegating to the DoSignHash and DoVerifyHash members it inherits.
 */
using System.Security;
using Rebex.Security.Cryptography.Interfaces;

// ReSharper disable once CheckNamespace
namespace Rebex.Security.Cryptography.Cng
{
	[SecuritySafeCritical]
	internal abstract class RsaDsaBCryptAlgorithmBase : BCryptAsymmetricAlgorithmBase, ISignVerify
	{
		protected RsaDsaBCryptAlgorithmBase(BCryptAsymmetricAlgorithmDescriptor algorithmDescriptor) : base(algorithmDescriptor)
		{
		}

		public virtual byte[] SignHash(byte[] hash, SignVerifyParameters signVerifyParameters)
		{
			// The disposal check runs first, so a disposed instance throws before DoSignHash is
			// reached; VerifyHash follows the same order.
			ThrowIfDisposed();
			return DoSignHash(hash, signVerifyParameters);
		}

		public virtual bool VerifyHash(byte[] hash, byte[] signature, SignVerifyParameters signVerifyParameters)
		{
			ThrowIfDisposed();
			return DoVerifyHash(hash, signature, signVerifyParameters);
		}
	}
}
