/*
 * Holds the body of a PKCS #10 request (version, subject name, public key info and attribute set)
 * and maps it to and from an ASN.1 SEQUENCE. On decoding, Begin checks the outer SEQUENCE,
 * CreateNode supplies a child node for each position, and Finish rejects missing parts and freezes
 * the key info and attributes. On encoding, Save writes the four parts in order, with the
 * attributes as an implicit [0] SET. The one attribute collection created with the object serves
 * both paths and is what Attributes hands out.
 */
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
	internal class CertificationRequestInfo : IAsn1Node
	{
		private IntegerNode _version;
		private DistinguishedNameNode _subject;
		private CryptographicAttributeCollection _attributes = new CryptographicAttributeCollection();
		private PublicKeyInfo _spki;

		internal CertificationRequestInfo()
		{
			// New instances start at version 0; decoding replaces this node with the one read from
			// the data.
			_version = new IntegerNode(0);
		}

		public DistinguishedName Subject
		{
			get
			{
				// Reads through the node, so getting the subject while none is set throws
				// NullReferenceException.
				return _subject.Value;
			}
			set
			{
				if (value == null)
				{
					_subject = null;
				}
				else
				{
					_subject = new DistinguishedNameNode(value);
				}
			}
		}

		public CryptographicAttributeCollection Attributes
		{
			get
			{
				return _attributes;
			}
		}

		public PublicKeyInfo PublicKeyInfo
		{
			get
			{
				return _spki;
			}
			set
			{
				_spki = value;
			}
		}

		void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
		{
			Asn1Decoder.CheckType(Asn1Type.Sequence, type, constructed);
		}

		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			switch (position)
			{
				case 0x00000:
					_version = new IntegerNode();
					return _version;

				case 0x00001:
					_subject = new DistinguishedNameNode();
					return _subject;

				case 0x00002:
					_spki = new PublicKeyInfo();
					return _spki;

				// Attributes are decoded into the existing collection, so items appear in the
				// instance callers already got from Attributes.
				case 0x10000:
					return new ImplicitNode(_attributes, 0, Asn1Type.Set);

				default:
					return null;
			}
		}

		void IAsn1Node.GrowNode(byte[] buffer, int offset, int count)
		{
		}

		void IAsn1Node.Finish()
		{
			if (_version == null)
			{
				throw new System.Security.Cryptography.CryptographicException("Version not found in public key and challenge.");
			}

			if (_subject == null)
			{
				throw new System.Security.Cryptography.CryptographicException("Subject not found in public key and challenge.");
			}

			if (_spki == null)
			{
				throw new System.Security.Cryptography.CryptographicException("Public key info not found in public key and challenge.");
			}

			// After decoding, the key info and attributes become read-only, so a parsed request
			// cannot be altered.
			_spki.SetReadOnly();
			_attributes.SetReadOnly();
		}

		void IAsn1Node.Save(Asn1Encoder output)
		{
			output.WriteSequence(_version, _subject, _spki, new ImplicitNode(_attributes, 0, Asn1Type.Set));
		}
	}
}
