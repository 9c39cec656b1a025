/*
 * Finds the certificate chain that matches a CMS subject identifier, given either as issuer plus
 * serial number or as a subject key identifier. One finder scans chains the caller supplies and
 * falls back to Default when none match. The other searches an optional additional store first and
 * then, unless it is limited to that store, the My, TrustedPeople and AddressBook system stores.
 * It builds a chain from the first certificate found there. Default searches the system stores,
 * while InternalOnly stops after the additional store.
 */
using Rebex.Security.Certificates;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	///     Defines well-known certificate selection strategies.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public abstract class CertificateFinder
	{
		/// <summary>
		/// Any certificate in a chain can match, not only the first one, and the whole chain that
		/// holds it is returned.
		/// </summary>
		private class CertificateChainFinder : ICertificateFinder
		{
			private readonly CertificateChain[] _chains;

			public CertificateChainFinder(CertificateChain[] chains)
			{
				_chains = chains;
			}

			public CertificateChain Find(SubjectIdentifier subjectIdentifier, CertificateStore additional)
			{
				// A null array skips the scan and goes straight to the Default fallback.
				if (_chains != null)
				{
					for (int i = 0; i < _chains.Length; i++)
					{
						for (int j = 0; j < _chains[i].Count; j++)
						{
							// Identifier types other than the two handled here match nothing in
							// the chains.
							switch (subjectIdentifier.Type)
							{
							case SubjectIdentifierType.IssuerAndSerialNumber:
								// Issuers are compared by their string form and serial numbers
								// byte by byte.
								if (subjectIdentifier.Issuer.ToString() == _chains[i][j].GetIssuer().ToString() && ByteArrayHelper.Compare(subjectIdentifier.SerialNumber, _chains[i][j].GetSerialNumber()))
								{
									return _chains[i];
								}
								break;
							case SubjectIdentifierType.SubjectKeyIdentifier:
							{
								byte[] subjectKeyIdentifier = _chains[i][j].GetSubjectKeyIdentifier();
								byte[] subjectKeyIdentifier2 = subjectIdentifier.SubjectKeyIdentifier;
								if (ByteArrayHelper.Compare(subjectKeyIdentifier2, subjectKeyIdentifier))
								{
									return _chains[i];
								}
								// When a certificate has no subject key identifier of its own, two
								// derived values are tried. The first is the SHA-1 hash of the
								// bytes from GetPublicKey, and the second is the SHA-1 hash of a
								// PublicKeyInfo encoded from the certificate's RSA parameters.
								if (subjectKeyIdentifier == null)
								{
									HashingAlgorithm hashingAlgorithm = new HashingAlgorithm(HashingAlgorithmId.SHA1);
									subjectKeyIdentifier = hashingAlgorithm.ComputeHash(_chains[i][j].GetPublicKey());
									if (ByteArrayHelper.Compare(subjectKeyIdentifier2, subjectKeyIdentifier))
									{
										return _chains[i];
									}
									PublicKeyInfo publicKeyInfo = new PublicKeyInfo(_chains[i][j].GetRSAParameters(false, true));
									subjectKeyIdentifier = hashingAlgorithm.ComputeHash(publicKeyInfo.Encode());
									if (ByteArrayHelper.Compare(subjectKeyIdentifier2, subjectKeyIdentifier))
									{
										return _chains[i];
									}
								}
								break;
							}
							}
						}
					}
				}
				// When no chain matches, the search goes on through the additional store and the
				// system stores, so the result may come from outside the supplied chains.
				return Default.Find(subjectIdentifier, additional);
			}
		}

		/// <summary>
		/// Searches the additional store first, then the system stores unless _additionalOnly is
		/// set.
		/// </summary>
		private class FinderDefault : ICertificateFinder
		{
			private readonly bool _additionalOnly;

			public FinderDefault(bool additionalOnly)
			{
				_additionalOnly = additionalOnly;
			}

			public CertificateChain Find(SubjectIdentifier subjectIdentifier, CertificateStore additional)
			{
				if (additional != null)
				{
					CertificateChain certificateChain = Find(additional, subjectIdentifier, additional);
					if (certificateChain != null)
					{
						return certificateChain;
					}
				}
				// This is where InternalOnly stops, so it never opens a system store.
				if (_additionalOnly)
				{
					return null;
				}
				// The order sets precedence: a match in My wins over TrustedPeople, and
				// TrustedPeople wins over AddressBook.
				CertificateStoreName[] array = new CertificateStoreName[3]
				{
					CertificateStoreName.My,
					CertificateStoreName.TrustedPeople,
					CertificateStoreName.AddressBook
				};
				for (int i = 0; i < array.Length; i++)
				{
					// A store that does not exist is skipped rather than opened.
					if (CertificateStore.Exists(array[i]))
					{
						CertificateStore certificateStore = new CertificateStore(array[i]);
						CertificateChain result = Find(certificateStore, subjectIdentifier, additional);
						// The chain has already been built inside Find, so the store can be
						// disposed before the result is checked.
						certificateStore.Dispose();
						if (result != null)
						{
							return result;
						}
					}
				}
				return null;
			}

			/// <summary>
			/// Only the first matching certificate is used, and additional is passed on to the
			/// active engine's BuildChain.
			/// </summary>
			private static CertificateChain Find(CertificateStore store, SubjectIdentifier subjectIdentifier, CertificateStore additional)
			{
				DistinguishedName issuer = subjectIdentifier.Issuer;
				byte[] serialNumber = subjectIdentifier.SerialNumber;
				byte[] subjectKeyIdentifier = subjectIdentifier.SubjectKeyIdentifier;
				Certificate[] array;
				// Every type other than IssuerAndSerialNumber is looked up as a subject key
				// identifier.
				if (subjectIdentifier.Type == SubjectIdentifierType.IssuerAndSerialNumber)
				{
					array = store.FindCertificates(issuer, serialNumber, CertificateFindOptions.None);
				}
				else
				{
					array = store.FindCertificates(CertificateFindType.SubjectKeyIdentifier, subjectKeyIdentifier, CertificateFindOptions.None);
				}
				if (array.Length == 0)
				{
					return null;
				}
				return CertificateEngine.GetActiveEngine().BuildChain(array[0], additional);
			}
		}

		/// <summary>
		/// The private constructor and abstract modifier leave the class as a holder of static
		/// members only.
		/// </summary>
		private CertificateFinder()
		{
		}

		/// <summary>
		///     Creates the <see cref="T:Rebex.Security.Cryptography.Pkcs.ICertificateFinder" /> object which finds certificates
		///     using provided certificates.
		/// </summary>
		/// <param name="certificates">An array of certificate chains.</param>
		/// <returns>The <see cref="T:Rebex.Security.Cryptography.Pkcs.ICertificateFinder" /> object which searches
		///     <paramref name="certificates" />.
		/// </returns>
		/// <overloads>
		///     Creates the <see cref="T:Rebex.Security.Cryptography.Pkcs.ICertificateFinder" /> object.
		/// </overloads>
		public static ICertificateFinder CreateFinder(params CertificateChain[] certificates)
		{
			return new CertificateChainFinder(certificates);
		}

		/// <summary>
		///     Retrieves the default certificate finder, which looks in the Windows
		///     certificate database for certificates.
		/// </summary>
		public static readonly ICertificateFinder Default = new FinderDefault(additionalOnly: false);

		/// <summary>
		/// Finds certificates only in the additional store and returns null when that store is null
		/// or has no match.
		/// </summary>
		internal static readonly ICertificateFinder InternalOnly = new FinderDefault(additionalOnly: true);
	}
}
