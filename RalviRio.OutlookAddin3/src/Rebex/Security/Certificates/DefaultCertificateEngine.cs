/*
 * Provides certificate operations through two shared instances, one for the current user and one
 * for the local machine, which differ only in the key store that Bind writes to. Bind picks a
 * platform path: CryptoApi when available, the Mono save otherwise, and throws on any other
 * platform. Chain building and validation delegate to CertificateChain with its default engine,
 * wrapped in start and finish log calls.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Asn1;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Certificates
{
	internal sealed class DefaultCertificateEngine : CertificateEngine
	{
		/// <summary>
		/// True targets the machine-wide store, false the per-user store; only Bind reads it.
		/// </summary>
		private readonly bool _useLocalMachine;

		private static readonly CertificateEngine _currentUser = new DefaultCertificateEngine(false);
		private static readonly CertificateEngine _localMachine = new DefaultCertificateEngine(true);

		public static CertificateEngine GetCurrentUserEngine()
		{
			return _currentUser;
		}

		public static CertificateEngine GetLocalMachineEngine()
		{
			return _localMachine;
		}

		/// <summary>
		/// Private, so the two static instances are the only ones.
		/// </summary>
		private DefaultCertificateEngine(bool useLocalMachine)
		{
			_useLocalMachine = useLocalMachine;
		}

		public override void Bind(Certificate certificate, PrivateKeyInfo privateKey, CertificateKeyParameters parameters)
		{
			if (CryptoApi.IsAvailable)
			{
				Cryptography.Asymmetric.CertificateKeyHelper.SavePrivateKeyToStore(certificate, privateKey, _useLocalMachine);
			}
			else if (Common.IsMono)
			{
				Cryptography.Asymmetric.DotNetAsymmetricAlgorithm.Save(privateKey, certificate.GetMonoKeyName(), _useLocalMachine);
			}
			else
			{
				throw new CryptographicException("Permanent bind is not supported on this platform.");
			}
		}

		public override CertificateChain BuildChain(Certificate certificate, IEnumerable<Certificate> extraStore)
		{
			if (certificate == null)
			{
				throw new ArgumentNullException("certificate");
			}

			// A null extra list means no extra store; a built store is disposed in the finally
			// block even if building throws.
			CertificateStore store = extraStore != null ? new CertificateStore(extraStore) : null;

			try
			{
				return BuildChain(certificate, store);
			}
			finally
			{
				if (store != null)
				{
					store.Dispose();
				}
			}
		}

		internal override CertificateChain BuildChain(Certificate certificate, CertificateStore store)
		{
			if (certificate == null)
			{
				throw new ArgumentNullException("certificate");
			}

			LogBuildChainStarted(certificate);

			CertificateChain result = CertificateChain.BuildFrom(certificate, store, CertificateChain.GetDefaultEngine());

			LogBuildChainFinished(certificate, result);
			return result;
		}

		public override ValidationResult Validate(CertificateChain chain, CertificateValidationParameters parameters)
		{
			if (chain == null)
			{
				throw new ArgumentNullException("chain");
			}

			LogValidateStarted(chain);

			// Only Options is read from the parameters; null parameters fall back to
			// ValidationOptions.None.
			ValidationOptions options = parameters != null ? (ValidationOptions)parameters.Options : ValidationOptions.None;
			ValidationResult result = chain.Validate((string)null, options, CertificateChain.GetDefaultEngine());

			LogValidateFinished(chain, result);
			return result;
		}
	}
}
