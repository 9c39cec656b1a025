/*
 * Models the S/MIME encryption key preference CHOICE, keeping the chosen alternative in one typed
 * field and its implicitly tagged wrapper in _inner. The value constructors build the wrapper
 * around a given value. The position constructor prepares an empty node for the decoder to fill.
 * ToNode exposes the wrapper, and ToSubjectIdentifier converts whichever alternative is set. Tag
 * [1] and any other tag map to DummyNode.Value, leaving both fields null.
 */
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
	// SMIMEEncryptionKeyPreference ::= CHOICE {
	// 		issuerAndSerialNumber   [0] IssuerAndSerialNumber,
	// 		receiptRequestID        [1] ReceiptRequest,
	// 		subjectKeyIdentifier    [2] SubjectKeyIdentifier }

	internal class SMimeEncryptionKeyPreference
	{
		private const int ContextSpecific = 0x10000;

		private IssuerAndSerialNumber _issuerAndSerialNumber;
		private OctetStringNode _subjectKeyIdentifier;
		/// <summary>
		/// _inner is what ToNode hands out, so it must wrap the same object held in the typed
		/// field.
		/// </summary>
		private IAsn1Node _inner;

		public SMimeEncryptionKeyPreference(IssuerAndSerialNumber issuerAndSerialNumber)
		{
			_issuerAndSerialNumber = issuerAndSerialNumber;
			_inner = new ImplicitNode(_issuerAndSerialNumber, 0, Asn1Type.Sequence);
		}

		public SMimeEncryptionKeyPreference(OctetStringNode subjectKeyIdentifier)
		{
			_subjectKeyIdentifier = subjectKeyIdentifier;
			_inner = new ImplicitNode(_subjectKeyIdentifier, 2, Asn1Type.OctetString);
		}

		public SubjectIdentifier ToSubjectIdentifier()
		{
			// At most one field is set by any constructor, so checking the issuer first does not
			// hide a key identifier.
			if (_issuerAndSerialNumber != null)
				return new SubjectIdentifier(_issuerAndSerialNumber);
			if (_subjectKeyIdentifier != null)
				return new SubjectIdentifier(_subjectKeyIdentifier);

			return null;
		}

		/// <summary>
		/// Position is ContextSpecific + n for tag [n]; for example, 0x10002 creates an empty
		/// OctetStringNode tagged [2].
		/// </summary>
		public SMimeEncryptionKeyPreference(int position)
		{
			switch (position)
			{
				case ContextSpecific + 0:
					_issuerAndSerialNumber = new IssuerAndSerialNumber();
					_inner = new ImplicitNode(_issuerAndSerialNumber, 0, Asn1Type.Sequence);
					break;
				case ContextSpecific + 2:
					_subjectKeyIdentifier = new OctetStringNode();
					_inner = new ImplicitNode(_subjectKeyIdentifier, 2, Asn1Type.OctetString);
					break;
				default:
					_inner = DummyNode.Value;
					break;
			}
		}

		public IAsn1Node ToNode()
		{
			return _inner;
		}
	}
}
