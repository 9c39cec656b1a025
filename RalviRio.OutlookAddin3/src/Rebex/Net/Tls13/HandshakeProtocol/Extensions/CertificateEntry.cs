/*
 * Holds one certificate entry from a Certificate message, plus the extensions attached to it. The
 * certificate type decides which payload is required and which one GetCertificateData returns.
 * Queries about extensions go to a helper owner that the constructor builds from the extension
 * view. Equality and hashing cover the type, both payloads and the extensions.
 */
using System;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
	// Section 4.4.2
	internal struct CertificateEntry : IEquatable<CertificateEntry>, IHandshakeExtensionsOwner
	{
		[ReadOnlyField] private CertificateType _type;
		[ReadOnlyField] private ArrayView<byte> _asn1SubjectPublicKeyInfo;
		[ReadOnlyField] private ArrayView<byte> _certData;
		[ReadOnlyField] private ArrayView<Extension> _extensions;
		[ReadOnlyField] private IHandshakeExtensionsOwner _handshakeExtensionsOwner;

		public CertificateEntry(CertificateType type, ArrayView<byte> asn1SubjectPublicKeyInfo, ArrayView<byte> certData,
			ArrayView<Extension> extensions) : this()
		{
			// Only the payload matching the type must be non-empty: certData for X509, the key
			// info for RawPublicKey. The other payload may be empty, and any other type value is
			// rejected.
			switch (type)
			{
				case CertificateType.X509:
					if (certData.IsEmpty)
					{
						throw new ArgumentNullException("certData");
					}
					break;

				case CertificateType.RawPublicKey:
					if (asn1SubjectPublicKeyInfo.IsEmpty)
					{
						throw new ArgumentNullException("asn1SubjectPublicKeyInfo");
					}
					break;
				default:
					throw new ArgumentException("type");
			}

			this._type = type;
			this._asn1SubjectPublicKeyInfo = asn1SubjectPublicKeyInfo;
			this._certData = certData;
			this._extensions = extensions;
			// The owner is built once from the extensions. GetExtensions,
			// GetExtensionsTlsVectorLength and HasExtension all go through it, so they need an
			// instance made by this constructor.
			_handshakeExtensionsOwner = HandshakeExtensionsOwner.Create(this._extensions);
		}

		public CertificateType Type
		{
			get { return this._type; }
		}

		public ArrayView<byte> ASN1_SubjectPublicKeyInfo
		{
			get { return this._asn1SubjectPublicKeyInfo; }
		}

		public ArrayView<byte> CertData
		{
			get { return this._certData; }
		}

		public ArrayView<byte> GetCertificateData()
		{
			// Returns the same payload the constructor required to be non-empty for this type.
			return Type == CertificateType.X509 ? CertData : ASN1_SubjectPublicKeyInfo;
		}

		public ArrayView<Extension> Extensions
		{
			get { return this._extensions; }
		}

		public IHandshakeExtensionsOwner ExtensionsOwner
		{
			get { return this._handshakeExtensionsOwner; }
		}

		public System.Collections.Generic.IEnumerable<Extension> GetExtensions(ExtensionType extensionType)
		{
			return ExtensionsOwner.GetExtensions(extensionType);
		}

		public int GetExtensionsTlsVectorLength()
		{
			return ExtensionsOwner.GetExtensionsTlsVectorLength();
		}

		public bool HasExtension(ExtensionType extensionType)
		{
			return ExtensionsOwner.HasExtension(extensionType);
		}

		public bool Equals(CertificateEntry other)
		{
			// Compares the same four values that GetHashCode mixes.
			return this.Type == other.Type &&
				   this.ASN1_SubjectPublicKeyInfo.Equals(other.ASN1_SubjectPublicKeyInfo) &&
				   this.CertData.Equals(other.CertData) &&
				   this.Extensions.Equals(other.Extensions);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			return obj is CertificateEntry && Equals((CertificateEntry) obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int hashCode = (int) this.Type;
				hashCode = (hashCode*397) ^ this.ASN1_SubjectPublicKeyInfo.GetHashCode();
				hashCode = (hashCode*397) ^ this.CertData.GetHashCode();
				hashCode = (hashCode*397) ^ this.Extensions.GetHashCode();
				return hashCode;
			}
		}

		public override string ToString()
		{
			// Text output comes from the shared verbose logging formatter, not from the fields
			// directly.
			var t = LoggingTools.WriteVerbose(this, new ObjectFormatter());
			return t.ToString();
		}
	}
}
