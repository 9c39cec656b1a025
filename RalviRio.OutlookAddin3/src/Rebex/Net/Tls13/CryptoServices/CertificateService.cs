/*
 * Builds and reads the certificate parts of a TLS 1.3 handshake, and makes or checks
 * CertificateVerify signatures. CreateCertificateList turns an outgoing chain into
 * CertificateEntry items, and CreateCertificateMessage wraps them in a message.
 * GetCertificateChain parses a received entry list back into a CertificateChain.
 * SignTranscriptHash and VerifySignature both put a role-specific context prefix before the
 * transcript hash, and they map the SignatureScheme to a format, a hash and a padding through the
 * three To* helpers. The algorithm OID of the leaf key decides which schemes a certificate can
 * use, and every public operation except the two scheme checks first calls ThrowIfDisposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Rebex.Net.Tls13.AlertProtocol;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.Utils;
using Rebex.Security;
using Rebex.Security.Cryptography;
using Rebex.Security.Certificates;
using Rebex.Utils;
using Rebex.Utils.Functional;
using HashAlgorithm = System.Security.Cryptography.HashAlgorithm;
using AlertDescription = Rebex.Net.Tls13.AlertProtocol.AlertDescription;
using AlertLevel = Rebex.Net.Tls13.AlertProtocol.AlertLevel;
using DistinguishedName = Rebex.Security.Certificates.DistinguishedName;
using SignatureFormat = Rebex.Security.Cryptography.SignatureFormat;
using SignaturePaddingScheme = Rebex.Security.Cryptography.SignaturePaddingScheme;

namespace Rebex.Net.Tls13.CryptoServices
{
	/// <summary>
	/// Its only state is the disposed flag. The public operations are virtual, so behaviour such as
	/// choosing an endpoint certificate or verifying a peer chain can be replaced by overriding
	/// them.
	/// </summary>
	internal class CertificateService : ICertificateService, IDisposable
	{
		#region other members

		/// <summary>
		/// These are the schemes accepted in a peer's CertificateVerify, as checked by
		/// IsValidCertificateVerifySignatureScheme. The list has no rsa_pkcs1 or SHA-1 entry, so
		/// that check refuses those schemes even though the To* helpers can map them.
		/// </summary>
		private static readonly SignatureScheme[] ALLOWED_CERTIFICATE_VERIFY_SCHEMES =
		{
			SignatureScheme.ecdsa_secp256r1_sha256,
			SignatureScheme.ecdsa_secp384r1_sha384,
			SignatureScheme.ecdsa_secp521r1_sha512,
			SignatureScheme.rsa_pss_rsae_sha256,
			SignatureScheme.rsa_pss_rsae_sha384,
			SignatureScheme.rsa_pss_rsae_sha512,
			SignatureScheme.rsa_pss_pss_sha256,
			SignatureScheme.rsa_pss_pss_sha384,
			SignatureScheme.rsa_pss_pss_sha512,
			SignatureScheme.ed25519,
			SignatureScheme.ed448
		};

		/// <summary>
		/// These are the schemes offered for an rsaEncryption key, and their order matters.
		/// SignTranscriptHash keeps this order when it intersects the list with the peer's, so
		/// SHA-256 is picked before SHA-384 and SHA-512 when the peer allows several.
		/// </summary>
		private static readonly SignatureScheme[] RSA_PSS_RSAE_Schemes =
		{
			SignatureScheme.rsa_pss_rsae_sha256,
			SignatureScheme.rsa_pss_rsae_sha384,
			SignatureScheme.rsa_pss_rsae_sha512
		};

		private static readonly SignatureScheme[] RSA_PSS_PSS_Schemes =
		{
			SignatureScheme.rsa_pss_pss_sha256,
			SignatureScheme.rsa_pss_pss_sha384,
			SignatureScheme.rsa_pss_pss_sha512
		};

		/// <summary>
		/// This set is returned for any EC public key, whatever its curve, in SHA-256, SHA-384,
		/// SHA-512 order. The first of these that the peer also allows is the one used for signing.
		/// </summary>
		private static readonly SignatureScheme[] ECDSA_Schemes =
		{
			SignatureScheme.ecdsa_secp256r1_sha256,
			SignatureScheme.ecdsa_secp384r1_sha384,
			SignatureScheme.ecdsa_secp521r1_sha512
		};

		private static readonly SignatureScheme[] ED25519_Schemes =
		{
			SignatureScheme.ed25519
		};

		/// <summary>
		/// This is the sentinel set for an unrecognised key algorithm. It leaves no real scheme to
		/// choose in SignTranscriptHash, and it makes IsSignatureSchemeMatchingCertificate return
		/// false for every real scheme.
		/// </summary>
		private static readonly SignatureScheme[] Invalid_Schemes =
		{
			SignatureScheme.Invalid
		};


		/// <summary>
		/// This prefix goes before the transcript hash when the server signs CertificateVerify. It
		/// is 64 bytes of 0x20, then the ASCII server label shown byte by byte, then one 0x00
		/// separator, 98 bytes in all. Every byte must stay exact, or the peer computes different
		/// signed data and the signature fails.
		/// </summary>
		private static readonly byte[] SERVER_CONTEXT_STRING =
		{
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32 
			0x54, // T
			0x4C, // L
			0x53, // S
			0x20, //   
			0x31, // 1
			0x2E, // .
			0x33, // 3
			0x2C, // ,
			0x20, //  
			0x73, // s
			0x65, // e
			0x72, // r
			0x76, // v
			0x65, // e
			0x72, // r
			0x20, //  
			0x43, // C
			0x65, // e
			0x72, // r
			0x74, // t
			0x69, // i
			0x66, // f
			0x69, // i
			0x63, // c
			0x61, // a
			0x74, // t
			0x65, // e
			0x56, // V
			0x65, // e
			0x72, // r
			0x69, // i
			0x66, // f
			0x79, // y
			0x00, // 0
		};

		/// <summary>
		/// It has the same 98-byte layout as the server prefix but carries the client label. It is
		/// used when the client signs, and when the server verifies the client's signature.
		/// </summary>
		private static readonly byte[] CLIENT_CONTEXT_STRING =
		{
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32
			0x20, // 32 
			0x54, // T
			0x4C, // L
			0x53, // S
			0x20, //   
			0x31, // 1
			0x2E, // .
			0x33, // 3
			0x2C, // ,
			0x20, //  
			0x63, // c
			0x6c, // l
			0x69, // i
			0x65, // e
			0x6e, // n
			0x74, // t
			0x20, //  
			0x43, // C
			0x65, // e
			0x72, // r
			0x74, // t
			0x69, // i
			0x66, // f
			0x69, // i
			0x63, // c
			0x61, // a
			0x74, // t
			0x65, // e
			0x56, // V
			0x65, // e
			0x72, // r
			0x69, // i
			0x66, // f
			0x79, // y
			0x00, // 0
		};

		#endregion

		#region Implementation of ICertificateService

		/// <summary>
		/// The role is checked against the request context before any entries are built. A server's
		/// Certificate message must carry an empty context, while a client passes on the context it
		/// was given, which may be empty. An unknown role throws before any certificate is touched.
		/// </summary>
		public virtual CertificateMessage CreateCertificateMessage(CertificateChain chain, ChainExportMode chainMode, EndPointRole role, ArrayView<byte> certificateRequestContext)
		{
			ThrowIfDisposed();

			switch (role)
			{
				case EndPointRole.Client:
					break;
				case EndPointRole.Server:
					if (!certificateRequestContext.IsEmpty)
						throw new ArgumentException(nameof(certificateRequestContext));
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(role));
			}

			// Entries come out in chain order, leaf first, so the message lists the sender's own
			// certificate before its issuers.
			var entries = CreateCertificateList(chain, chainMode);
			var certificateMessage = new CertificateMessage(certificateRequestContext, entries.ToArray());
			return certificateMessage;
		}

		/// <summary>
		/// Turns the first exportCount certificates of the chain into X.509 entries. The chain
		/// order is kept, and the mode only decides how many leading elements are sent. Every mode
		/// requires a leaf certificate.
		/// </summary>
		public virtual ArrayView<CertificateEntry> CreateCertificateList(CertificateChain chain, ChainExportMode chainMode)
		{
			ThrowIfDisposed();
			if (chain == null)
				throw new ArgumentNullException(nameof(chain));

			var leaf = chain.LeafCertificate;
			if (leaf == null)
				throw new Tls13SemanticException("Chain doesn't contain Leaf certificate.");

			var root = chain.RootCertificate;
			int exportCount;
			switch (chainMode)
			{
				case ChainExportMode.WithoutRoot:
					// When a root is known, the last element is dropped, which relies on the root
					// being last. For example, leaf, intermediate, root gives Count 3 and exports
					// 2. A chain holding only a self-signed root has Count 1, and Max keeps that
					// 1, so the leaf is still sent.
					exportCount = root == null ? chain.Count : Math.Max(1, chain.Count - 1);
					break;
				case ChainExportMode.LeafOnly:
					exportCount = 1;
					break;
				case ChainExportMode.CurrentChain:
					exportCount = chain.Count;
					break;
				case ChainExportMode.WithRoot:
					// WithRoot refuses a chain that has no root, rather than sending a shorter
					// chain without notice.
					if (root == null)
					{
						throw new Tls13SemanticException("Chain doesn't contain Root certificate.");
					}
					exportCount = chain.Count;
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(chainMode));
			}
			var certificateEntries = new List<CertificateEntry>();
			for (var i = 0; i < exportCount; ++i)
			{
				var certificateEntry = CreateCertificateEntry(chain[i]);
				certificateEntries.Add(certificateEntry);
			}

			return certificateEntries.ToArray();
		}

		/// <summary>
		/// Produces the CertificateVerify signature with the certificate's private key. The scheme
		/// is the first one the key type supports that also appears in allowedSignatureAlgorithms.
		/// The signed data is the role's context prefix followed by the transcript hash, and the
		/// result pairs the signature with the chosen scheme.
		/// </summary>
		public virtual TranscriptHashSignatureAlgorithmPair SignTranscriptHash(Certificate cert, IEnumerable<SignatureScheme> allowedSignatureAlgorithms, ArrayView<byte> transcriptHash, EndPointRole role)
		{
			ThrowIfDisposed();

			if (cert == null)
				throw new ArgumentNullException(nameof(cert));
			if (transcriptHash.IsEmpty)
				throw new Tls13SemanticException("No transcript hash given.");
			if (!cert.HasPrivateKey())
				throw new Tls13SemanticException("The certificate has no associated private key.");

			var certSchemes = GetPublickKeyAlgorithmSchemes(cert);
			// Intersect keeps the order of certSchemes, so the key's own order wins over the
			// peer's. For example, an EC key with allowed {rsa_pss_rsae_sha256,
			// ecdsa_secp384r1_sha384} picks ecdsa_secp384r1_sha384.
			var intersect = certSchemes.Intersect(allowedSignatureAlgorithms);
			var chosenSignatureScheme = intersect.FirstOrDefault();
			if (chosenSignatureScheme == SignatureScheme.Invalid)
				throw new Tls13SemanticException("Server and client have no common signature algorithm for CertificateVerify.");

			byte[] contextBytes;
			// The signer uses its own role's label. VerifySignature picks the opposite label,
			// because it checks the peer's signature.
			switch (role)
			{
				case EndPointRole.Client:
					contextBytes = CLIENT_CONTEXT_STRING;
					break;
				case EndPointRole.Server:
					contextBytes = SERVER_CONTEXT_STRING;
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(role));
			}
			
			// Prefix and hash are copied into a fresh buffer, respecting the view's offset. With a
			// 32-byte SHA-256 transcript hash the buffer is 98 + 32 = 130 bytes.
			var hashData = new byte[contextBytes.Length + transcriptHash.Count];
			Buffer.BlockCopy(contextBytes, 0, hashData, 0, contextBytes.Length);
			Buffer.BlockCopy(transcriptHash.Array, transcriptHash.Offset, hashData, contextBytes.Length, transcriptHash.Count);

			// All three helpers throw for ed448 and for unknown schemes, so an unsupported choice
			// fails here, before any signing happens.
			var parameters = new SignatureParameters()
			{
				Format = ToSignatureFormat(chosenSignatureScheme),
				HashAlgorithm = ToHashingAlgorithmId(chosenSignatureScheme),
				PaddingScheme = ToPaddingScheme(chosenSignatureScheme)
			};

			var signature = cert.SignMessage(hashData, parameters);

			return new TranscriptHashSignatureAlgorithmPair(signature, chosenSignatureScheme);
		}

		/// <summary>
		/// Parses received entries into a chain, keeping their order. An empty list means the peer
		/// sent no certificate and gives None. A CertificateException on any entry also gives None
		/// and discards the entries already parsed. Any other parse error becomes a syntax
		/// exception, and raw public keys are refused with an UnsupportedCertificate alert.
		/// </summary>
		public virtual Optional<CertificateChain> GetCertificateChain(ArrayView<CertificateEntry> certificateList)
		{
			ThrowIfDisposed();

			if (certificateList.IsEmpty)
			{
				return Optional<CertificateChain>.None;
			}

			var chain = new CertificateChain();
			foreach (var certEntry in certificateList)
			{
				switch (certEntry.Type)
				{
					case CertificateType.X509:
						try
						{
							var certData = certEntry.CertData;
							var cert = new Rebex.Security.Certificates.Certificate(certData.AsArray());
							chain.Add(cert);
						}
						catch (CertificateException)
						{
							return Optional<CertificateChain>.None;
						}
						catch (Exception e)
						{
							throw new Tls13SyntaxException("Cannot parse given certificate chain.", e);
						}
						break;
					case CertificateType.RawPublicKey:
						throw CreateTls13NotSupportedException("Raw public key format is not supported.", AlertDescription.UnsupportedCertificate);
					default:
						throw new ArgumentOutOfRangeException("CertificateEntry.Type");
				}
			}

			return chain;
		}

		/// <summary>
		/// Checks a peer's CertificateVerify signature over the peer's context prefix plus the
		/// transcript hash, using the scheme the peer announced. An empty signature or hash, an
		/// unknown role or a scheme the helpers cannot map all throw. Whether the scheme fits the
		/// certificate is checked separately, by IsSignatureSchemeMatchingCertificate.
		/// </summary>
		public virtual bool VerifySignature(Certificate cert, ArrayView<byte> signature, SignatureScheme algorithm, ArrayView<byte> transcriptHash, EndPointRole role)
		{
			ThrowIfDisposed();

			if (cert == null)
				throw new ArgumentNullException(nameof(cert));
			if (signature.IsEmpty)
				throw new Tls13SemanticException("No signature given.");
			if (transcriptHash.IsEmpty)
				throw new Tls13SemanticException("No transcript hash given.");

			byte[] verifyString;
			switch (role)
			{
				// A client verifies the server's signature, so it rebuilds the signed data with
				// the server prefix; a server does the reverse.
				case EndPointRole.Client:
					verifyString = SERVER_CONTEXT_STRING;
					break;
				case EndPointRole.Server:
					verifyString = CLIENT_CONTEXT_STRING;
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(role));
			}

			var hashData = new byte[verifyString.Length + transcriptHash.Count];
			Buffer.BlockCopy(verifyString, 0, hashData, 0, verifyString.Length);
			Buffer.BlockCopy(transcriptHash.Array, transcriptHash.Offset, hashData, verifyString.Length, transcriptHash.Count);

			var parameters = new SignatureParameters()
			{
				Format = ToSignatureFormat(algorithm),
				HashAlgorithm = ToHashingAlgorithmId(algorithm),
				PaddingScheme = ToPaddingScheme(algorithm)
			};

			var result = cert.VerifyMessage(hashData, signature.AsArray(), parameters);
			return result;
		}

		#endregion

		#region private methods
		/// <summary>
		/// Maps a scheme to the signature encoding passed to the certificate's sign and verify
		/// calls. RSA and ECDSA schemes use Pkcs and ed25519 uses Raw. ed448 throws a handshake
		/// failure, and any other value is out of range.
		/// </summary>
		private static SignatureFormat ToSignatureFormat(SignatureScheme algorithm)
		{
			switch (algorithm)
			{
				case SignatureScheme.rsa_pkcs1_sha1:
				case SignatureScheme.ecdsa_sha1:
				case SignatureScheme.rsa_pkcs1_sha256:
				case SignatureScheme.ecdsa_secp256r1_sha256:
				case SignatureScheme.rsa_pkcs1_sha384:
				case SignatureScheme.ecdsa_secp384r1_sha384:
				case SignatureScheme.rsa_pkcs1_sha512:
				case SignatureScheme.ecdsa_secp521r1_sha512:
				case SignatureScheme.rsa_pss_rsae_sha256:
				case SignatureScheme.rsa_pss_rsae_sha384:
				case SignatureScheme.rsa_pss_rsae_sha512:
				case SignatureScheme.rsa_pss_pss_sha256:
				case SignatureScheme.rsa_pss_pss_sha384:
				case SignatureScheme.rsa_pss_pss_sha512:
					return SignatureFormat.Pkcs;
				case SignatureScheme.ed25519:
					return SignatureFormat.Raw;
				case SignatureScheme.ed448:
					throw CreateTls13NotSupportedException("ED448 algorithm is not supported.");
				default:
					throw new ArgumentOutOfRangeException(nameof(algorithm));
			}
		}

		/// <summary>
		/// Picks the padding for the sign and verify calls. EC and ed25519 schemes take Default,
		/// and the rsa_pss schemes take Pss.
		/// </summary>
		private static SignaturePaddingScheme ToPaddingScheme(SignatureScheme algorithm)
		{
			switch (algorithm)
			{
				case SignatureScheme.rsa_pkcs1_sha1:
				case SignatureScheme.rsa_pkcs1_sha256:
				case SignatureScheme.rsa_pkcs1_sha384:
				case SignatureScheme.rsa_pkcs1_sha512:
					return SignaturePaddingScheme.Pss;
				case SignatureScheme.ecdsa_sha1:
				case SignatureScheme.ecdsa_secp256r1_sha256:
				case SignatureScheme.ecdsa_secp384r1_sha384:
				case SignatureScheme.ecdsa_secp521r1_sha512:
				case SignatureScheme.ed25519:
					return SignaturePaddingScheme.Default;
				case SignatureScheme.ed448:
					throw CreateTls13NotSupportedException("ED448 algorithm is not supported.");
				case SignatureScheme.rsa_pss_rsae_sha256:
				case SignatureScheme.rsa_pss_rsae_sha384:
				case SignatureScheme.rsa_pss_rsae_sha512:
				case SignatureScheme.rsa_pss_pss_sha256:
				case SignatureScheme.rsa_pss_pss_sha384:
				case SignatureScheme.rsa_pss_pss_sha512:
					return SignaturePaddingScheme.Pss;
				default:
					throw new ArgumentOutOfRangeException(nameof(algorithm));
			}
		}

		/// <summary>
		/// Takes the hash from the suffix of the scheme name, so ecdsa_secp384r1_sha384 gives
		/// SHA384. ed25519 has no suffix and is given SHA512.
		/// </summary>
		private static HashingAlgorithmId ToHashingAlgorithmId(SignatureScheme algorithm)
		{
			switch (algorithm)
			{
				case SignatureScheme.rsa_pkcs1_sha1:
				case SignatureScheme.ecdsa_sha1:
					return HashingAlgorithmId.SHA1;
				case SignatureScheme.rsa_pkcs1_sha256:
				case SignatureScheme.ecdsa_secp256r1_sha256:
				case SignatureScheme.rsa_pss_rsae_sha256:
				case SignatureScheme.rsa_pss_pss_sha256:
					return HashingAlgorithmId.SHA256;
				case SignatureScheme.rsa_pkcs1_sha384:
				case SignatureScheme.ecdsa_secp384r1_sha384:
				case SignatureScheme.rsa_pss_rsae_sha384:
				case SignatureScheme.rsa_pss_pss_sha384:
					return HashingAlgorithmId.SHA384;
				case SignatureScheme.rsa_pkcs1_sha512:
				case SignatureScheme.ecdsa_secp521r1_sha512:
				case SignatureScheme.rsa_pss_rsae_sha512:
				case SignatureScheme.rsa_pss_pss_sha512:
					return HashingAlgorithmId.SHA512;
				case SignatureScheme.ed25519:
					return HashingAlgorithmId.SHA512;
				case SignatureScheme.ed448:
					throw CreateTls13NotSupportedException("ED448 algorithm is not supported.");
				default:
					throw new ArgumentOutOfRangeException(nameof(algorithm));
			}
		}
		#endregion

		#region IDisposable

		private bool _disposed;

		/// <summary>
		/// Called at the start of most public operations, so a disposed service fails at once
		/// instead of carrying on.
		/// </summary>
		protected void ThrowIfDisposed()
		{
			if (_disposed)
			{
				Tls13Tools.ThrowDisposedException(GetType());
			}
		}

		/// <summary>
		/// Repeated calls return early, so Dispose(bool) runs at most once. The flag is set only
		/// after that call returns, so an exception inside it leaves the service marked as not
		/// disposed.
		/// </summary>
		public void Dispose()
		{
			if (_disposed)
				return;
			Dispose(true);
			_disposed = true;
		}

		/// <summary>
		/// Derived classes override this to release their own resources; the base class holds none.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}
		#endregion

		#region private methods

		/// <summary>
		/// Wraps the certificate's raw data as an X.509 entry, with empty views for the other two
		/// fields, so no per-certificate extensions are sent.
		/// </summary>
		private static CertificateEntry CreateCertificateEntry(Certificate cert)
		{
			var certEntry = new CertificateEntry(
				CertificateType.X509,                       // for now there is no other certificate type supported yet
				ArrayView<byte>.Empty,
				cert.GetRawCertData(),
				ArrayView<Extension>.Empty);
			return certEntry;
		}

		/// <summary>
		/// Reads the dotted OID string of the certificate's public key algorithm, which
		/// GetPublickKeyAlgorithmSchemes switches on.
		/// </summary>
		private static string GetPublickKeyAlgorithmOid(Certificate cert)
		{
			return cert.GetKeyAlgorithmIdentifier().Oid.Value;
		}

		/// <summary>
		/// Maps the key algorithm OID to the schemes this service can sign or accept with that key.
		/// rsaEncryption keys get only the rsa_pss_rsae set, and EC keys get the ECDSA set. The
		/// RSASSA-PSS and Ed25519 OIDs throw a handshake failure, and any other OID gives the
		/// Invalid sentinel.
		/// </summary>
		private static SignatureScheme[] GetPublickKeyAlgorithmSchemes(Certificate cert)
		{
			var oid = GetPublickKeyAlgorithmOid(cert);
			switch (oid)
			{
				case "1.2.840.113549.1.1.1":
					// rsaEncryption OID = 1.2.840.113549.1.1.1 [PKCS1].
					// should be understood as having the same set of SignatureScheme values
					// as id-rsassa-pkcs1-v1_5-with-sha*. Equivalently, RSA keys in X.509 certificates
					// indicate a willingness to accept any RSA-based signature scheme.
					return RSA_PSS_RSAE_Schemes;
				case "1.2.840.113549.1.1.10":
					throw CreateTls13NotSupportedException("Certificate has RSASSA-PSS key, which is not supported yet.");
				case "1.2.840.10045.2.1":
					return ECDSA_Schemes;
				case "1.3.101.112":
					throw CreateTls13NotSupportedException("Certificate has ed25519 key, which is not supported yet.");
				default:
					return Invalid_Schemes;
			}
		}

		#endregion

		#region Tls13Exception creation private helpers

		/// <summary>
		/// Unsupported features default to the HandshakeFailure alert.
		/// </summary>
		private static Tls13HandshakeException CreateTls13NotSupportedException(string message)
		{
			return CreateTls13NotSupportedException(message, AlertDescription.HandshakeFailure);
		}

		/// <summary>
		/// Builds a handshake exception that carries an error-level alert with the given
		/// description.
		/// </summary>
		private static Tls13HandshakeException CreateTls13NotSupportedException(string message, AlertDescription alert)
		{
			return new Tls13HandshakeException(message, new Alert(AlertLevel.Error, alert));
		}

		#endregion

        #region implementation of ICertificateService

        /// <summary>
        /// This class returns no chain, whatever the names or the role, so callers get null unless
        /// a derived class supplies a chain.
        /// </summary>
        public virtual CertificateChain GetEndpointCertificate(ArrayView<DistinguishedName> distinguishedNames, EndPointRole endPointRole)
        {
            ThrowIfDisposed();

            return null;
        }

        /// <summary>
        /// There is no verifier here, and every call throws, so a derived class must override this
        /// before any peer chain can be accepted.
        /// </summary>
        public virtual TlsCertificateAcceptance VerifyCertificate(CertificateChain certificateChain, ServerName commonName)
        {
            ThrowIfDisposed();

            throw new InvalidOperationException("Certificate verifier was not specified.");
        }


        /// <summary>
        /// This is a plain membership test against the allowed list. It checks neither the disposed
        /// flag nor any certificate.
        /// </summary>
        public virtual bool IsValidCertificateVerifySignatureScheme(SignatureScheme signatureScheme)
        {
            return ALLOWED_CERTIFICATE_VERIFY_SCHEMES.Any(scheme => scheme == signatureScheme);
        }
        /// <summary>
        /// Returns true only when the leaf's key type supports the scheme. For example, an
        /// rsaEncryption leaf matches rsa_pss_rsae_sha256 but not rsa_pss_pss_sha256 or
        /// ecdsa_secp256r1_sha256. RSASSA-PSS and Ed25519 leaves throw from the helper instead of
        /// returning false.
        /// </summary>
        public virtual bool IsSignatureSchemeMatchingCertificate(CertificateChain chain, SignatureScheme signatureScheme)
        {
            return GetPublickKeyAlgorithmSchemes(chain.LeafCertificate).Any(scheme => scheme == signatureScheme);
        }
        #endregion
    }
}
