/*
 * Reads and writes a SEQUENCE whose only kept content is a key identifier octet string under
 * implicit tag 0. Decoding ignores other children. The identifier can also be supplied directly
 * through the public constructor.
 */
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
    internal class AuthorityKeyIdentifier : IAsn1Node
    {
        private OctetStringNode _keyIdentifier;
        public AuthorityKeyIdentifier(byte[] ski)
        {
            _keyIdentifier = new OctetStringNode(ski);
        }

        public byte[] KeyIdentifier
        {
            get 
            {
                // The field stays null when the internal constructor was used and no accepted
                // child was decoded, so callers must handle a missing identifier.
                if (this._keyIdentifier == null)
                    return null;

                return this._keyIdentifier.Value; }
        }

        internal AuthorityKeyIdentifier()
        { }

        void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
        {
            Asn1Decoder.CheckType(Asn1Type.Sequence, type, constructed);
        }

        IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
        {
            // Only the position value 0x10000 is accepted. Any other child gets no node here.
            if (position == 0x10000)
            {
                _keyIdentifier = new OctetStringNode();
                return new ImplicitNode(_keyIdentifier, 0, Asn1Type.OctetString);
            }
            return null;
        }

        void IAsn1Node.GrowNode(byte[] buffer, int offset, int count)
        { }

        void IAsn1Node.Finish()
        { }

        void IAsn1Node.Save(Asn1Encoder output)
        {
            output.WriteSequence(new ImplicitNode(_keyIdentifier, 0, Asn1Type.OctetString));
        }
    }
}
