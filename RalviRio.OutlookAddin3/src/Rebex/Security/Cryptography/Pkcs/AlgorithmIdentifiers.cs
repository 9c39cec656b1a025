/*
 * Decodes and holds an ASN.1 SET of algorithm identifiers. Each child the decoder reports becomes
 * a new AlgorithmIdentifier, appended in order.
 */
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
    internal class AlgorithmIdentifiers : CryptographicCollection<AlgorithmIdentifier>, IAsn1Node
    {
        public AlgorithmIdentifiers()
            : base(Asn1Type.Set)
        { }
        IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
        {
            var node = new AlgorithmIdentifier();
            Items.Add(node);
            return node;
        }
    }
}
