/*
 * An encode-only ASN.1 node that writes a given content node as a SEQUENCE with that single child.
 * Every decoding member throws NotSupportedException, so instances can be handed to an encoder but
 * never to a decoder.
 */
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
    internal class EncryptedContent : IAsn1Node
    {
        private readonly ChunkedOctetStringNode _content;

        public EncryptedContent(ChunkedOctetStringNode content)
        {
            _content = content;
        }

        void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
        {
            throw new System.NotSupportedException();
        }

        IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
        {
            throw new System.NotSupportedException();
        }

        void IAsn1Node.GrowNode(byte[] buffer, int offset, int count)
        {
            throw new System.NotSupportedException();
        }

        void IAsn1Node.Finish()
        {
            throw new System.NotSupportedException();
        }

        void IAsn1Node.Save(Asn1Encoder output)
        {
            // The child's own bytes come from how ChunkedOctetStringNode saves itself.
            output.WriteSequence(_content);
        }

    }
}
