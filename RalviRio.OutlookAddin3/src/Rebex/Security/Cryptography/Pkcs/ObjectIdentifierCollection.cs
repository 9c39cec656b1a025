/*
 * Holds an ASN.1 SEQUENCE of object identifiers. It appends a fresh OidNode for each decoded child
 * and exposes the entries as ObjectIdentifier values.
 */
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
    internal class ObjectIdentifierCollection : CryptographicCollection<OidNode>, IAsn1Node
    {
        internal ObjectIdentifierCollection()
            : base(Asn1Type.Sequence)
        { }

        IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
        {
            var node = new OidNode();
            Items.Add(node);
            return node;
        }

        public ObjectIdentifier this[int index]
        {
            get { return base[index].Oid; }
            set 
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("value");
                }
                // Nulls are rejected above, so every node stored through this setter wraps a real
                // identifier, which the getter unwraps through Oid.
                base[index] = new OidNode(value); 
            }
        }
    }
}
