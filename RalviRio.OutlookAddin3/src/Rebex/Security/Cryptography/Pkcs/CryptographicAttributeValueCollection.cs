using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography.Pkcs
{
    /// <summary>
    /// Contains a collection of values associated with a <see cref="CryptographicAttributeNode"/> object.
    /// </summary>
    [ComVisible(false)]
    public class CryptographicAttributeValueCollection : CryptographicCollection, IAsn1Node
    {
        private readonly List<RawNode> _list;

        internal CryptographicAttributeValueCollection()
            : base(Asn1Type.Set, new List<RawNode>())
        {
            // This is the same list instance passed to the base class, cast back so that values
            // can be held as RawNode and returned as their raw tagged bytes.
            _list = (List<RawNode>)Items;
        }

        /// <summary>
        /// Every value found while decoding is kept as an undecoded RawNode, in order.
        /// </summary>
        IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
        {
            var node = new RawNode();
            _list.Add(node);
            return node;
        }

        internal void Add(RawNode item)
        {
            _list.Add(item);
        }

        /// <summary>
        /// Gets the tagged value in the specified position in the collection.
        /// </summary>
        /// <param name="index">Zero-based int value that specifies the position of the value that is to be returned from the collection.</param>
        /// <returns>A tagged byte array that contains the value stored in the specified position in the <see cref="CryptographicAttributeValueCollection" />.</returns>
        public byte[] this[int index]
        {
            get { return _list[index].Value; }
        }

        /// <summary>
        /// Copies the values of the collection to an array, starting at the specified array index.
        /// </summary>
        /// <param name="array">One-dimensional array that is the destination of the values copied from the collection.</param>
        /// <param name="index">Zero-based index in the array at which copying begins.</param>
        public void CopyTo(byte[][] array, int index)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            if (index < 0)
            {
                throw Messages.CreateArgumentOutOfRangeException("index", index, "Invalid index.");
            }
            // With an empty collection nothing is copied, and index may equal array.Length.
            if (index + _list.Count > array.Length)
            {
                throw new ArgumentException("Not enough space in the array.", "index");
            }
            for (var i = 0; i < _list.Count; i++)
            {
                array[index] = _list[i].Value;
                index++;
            }
        }
    }
}
