/*
 * Decodes and re-encodes an ASN.1 choice that names a message originator in one of three forms,
 * and turns the decoded choice into a SubjectIdentifier. The decoder calls Begin for the element
 * and then CreateNode, GrowNode and Finish. Each of these forwards to the node Begin placed in
 * _inner. Save forwards to that same node, so it needs Begin to have run first.
 */
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
    internal class OriginatorIdentifierOrKey : IAsn1Node
    {
	    private IssuerAndSerialNumber _issuerAndSerialNumber;
		private OctetStringNode _subjectKeyIdentifier;
        private OriginatorPublicKey _originatorPublicKey;
	    /// <summary>
	    /// Node picked in Begin that takes every later callback; while it is null, CreateNode
	    /// returns null and GrowNode and Finish do nothing.
	    /// </summary>
	    private IAsn1Node _inner;

        /// <summary>
        /// Returns the first decoded form, checked in this order: issuer and serial number, key
        /// identifier, public key. Returns null if Begin saw an unknown position or never ran.
        /// </summary>
        public SubjectIdentifier ToSubjectIdentifier()
        {
            if (_issuerAndSerialNumber != null)
            {
                return new SubjectIdentifier(_issuerAndSerialNumber);
            }

            if (_subjectKeyIdentifier != null)
            {
                return new SubjectIdentifier(_subjectKeyIdentifier);
            }

            if (_originatorPublicKey != null)
            {
                return new SubjectIdentifier(_originatorPublicKey);
            }

            return null;
        }

		#region IAsn1Node Members

		void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
		{
			// Only position 0, the untagged issuer-and-serial form, skips the check that the
			// element is tagged.
			if (position != 0)
			{
				Asn1Decoder.CheckType(Asn1Type.Tagged, type, constructed);
			}

			switch (position)
			{
				case 0:
					_inner = _issuerAndSerialNumber = new IssuerAndSerialNumber();
					break;

                // The tagged forms wrap the real node in ImplicitNode with tag 0 or 1, so its
                // content is read as an OCTET STRING or a SEQUENCE despite the tag.
                case 0x010000 + 0:
					_subjectKeyIdentifier = new OctetStringNode();
					_inner = new ImplicitNode(_subjectKeyIdentifier, 0, Asn1Type.OctetString);
					break;

                case 0x010000 + 1:
                    _originatorPublicKey = new OriginatorPublicKey();
                    _inner = new ImplicitNode(_originatorPublicKey, 1, Asn1Type.Sequence);
			        break;

				// Unknown positions are taken by DummyNode, which leaves all three fields null.
				default:
					_inner = DummyNode.Value;
					break;
			}

			_inner.Begin(type, constructed, position);
		}

		IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
		{
			return _inner != null ? _inner.CreateNode(type, constructed, position) : null;
		}

		void IAsn1Node.GrowNode(byte[] buffer, int offset, int count)
		{
			if (_inner != null)
			{
				_inner.GrowNode(buffer, offset, count);
			}
		}

		void IAsn1Node.Finish()
		{
			if (_inner != null)
			{
				_inner.Finish();
			}
		}

		void IAsn1Node.Save(Asn1Encoder output)
		{
			_inner.Save(output);
		}

		#endregion
	}
}
