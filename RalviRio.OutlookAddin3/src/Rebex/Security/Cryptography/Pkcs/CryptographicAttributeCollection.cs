using System;
using System.Runtime.InteropServices;
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
    /// <summary>
    /// Contains a collection of <see cref="CryptographicAttributeNode"/> objects.
    /// </summary>
    [ComVisible(false)]
    public class CryptographicAttributeCollection : CryptographicCollection<CryptographicAttributeNode>, IAsn1Node
    {
        internal CryptographicAttributeCollection()
            : base(Asn1Type.Set)
        { }

        /// <summary>
        /// Decoded as a SET. Each child element becomes a new attribute appended to the collection.
        /// </summary>
        IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
        {
            var node = new CryptographicAttributeNode();
            Items.Add(node);
            return node;
        }

        /// <summary>
        /// Gets a <see cref="CryptographicAttributeNode"/> object from a specified index position within the collection.
        /// </summary>
        /// <param name="index">Integer value that specifies the position within the collection from which to retrieve the <see cref="CryptographicAttributeNode"/> object.</param>
        /// <returns>A <see cref="CryptographicAttributeNode"/> object.</returns>
        public CryptographicAttributeNode this[int index]
        {
            get { return base[index]; }
            set { base[index] = value; }
        }

        /// <summary>
        /// Gets a <see cref="CryptographicAttributeNode"/> object from an object identifier within the collection.
        /// </summary>
        /// <param name="oid">Object identifier value that specifies the <see cref="CryptographicAttributeNode"/> object to retrieve.</param>
        /// <returns>A <see cref="CryptographicAttributeNode"/> object.</returns>
        public CryptographicAttributeNode this[string oid]
        {
            // Returns the first attribute whose OID matches exactly, or null if none matches.
            get
            {
                if (oid == null)
                {
                    throw new ArgumentNullException("oid");
                }
                foreach (var item in this)
                {
                    if (item.Oid.Value == oid)
                    {
                        return item;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Removes every attribute with the given OID, not just the first one.
        /// </summary>
        internal void Remove(string oid)
        {
            if (oid == null)
            {
                throw new ArgumentNullException("oid");
            }
            for (var i = 0; i < Count; i++)
            {
                if (this[i].Oid.Value == oid)
                {
                    RemoveAt(i);
                    // Steps back because RemoveAt shifts the next element into slot i, and that
                    // element must be checked too.
                    i--;
                }
            }
        }
    }
}
