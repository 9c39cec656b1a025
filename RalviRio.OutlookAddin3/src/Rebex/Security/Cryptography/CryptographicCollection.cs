/*
 * Holds a list of items that is saved as a single ASN.1 constructed value, with a generic IList<T>
 * class built on a non-generic base that acts as the ASN.1 node. Both classes use one List<T>: on
 * load the node only checks that the incoming tag matches its own type, and on save it writes
 * every item under that type. Each public mutating member forwards to an internal virtual Do*
 * method. Do* methods reject null items where one is passed, refuse changes after SetReadOnly, and
 * then change the list. Read members skip the read-only check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Rebex.Security.Cryptography.Asn1;

namespace Rebex.Security.Cryptography
{
    [ComVisible(false)]
    public abstract class CryptographicCollection<T> : CryptographicCollection, IList<T>
    {
        readonly List<T> _items;
        bool _readonly;

        [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:DoNotPlaceElementsBelowConstructors", Justification = "Not related.")]
        internal CryptographicCollection(Asn1Type type)
            : base(type, new List<T>())
        {
            // The cast cannot fail because the constructor passes a new List<T> to the base, so
            // both classes see the same list and Count reflects typed changes.
            _items = (List<T>)base.Items;
        }

        /// <summary>
        /// Hides the base's untyped Items with a typed view of the same list.
        /// </summary>
        internal new IList<T> Items
        {
            get
            {
                return _items;
            }
        }

        /// <summary>
        /// The switch is one-way: nothing in this class sets the flag back to false.
        /// </summary>
        internal void SetReadOnly()
        {
            _readonly = true;
        }

        internal void EnsureWritable()
        {
            if (_readonly)
            {
                throw new CryptographicException("Collection is read-only.");
            }
        }

        /// <summary>
        /// Overrides may add checks. The cast to object means a non-nullable value type T boxes to
        /// a non-null object and never throws here.
        /// </summary>
        internal virtual void CheckValue(T value, string name)
        {
            if ((object)value == null)
            {
                throw new ArgumentNullException(name);
            }
        }

        #region IList<T>

        public bool IsReadOnly
        {
            get { return _readonly; }
        }

        public void Add(T item)
        {
            DoAdd(item);
        }

        /// <summary>
        /// The value is checked before writability, so a null item throws ArgumentNullException
        /// even when the collection is read-only.
        /// </summary>
        internal virtual void DoAdd(T item)
        {
            CheckValue(item, "item");
            EnsureWritable();
            _items.Add(item);
        }

        public void Clear()
        {
            DoClear();
        }

        internal virtual void DoClear()
        {
            EnsureWritable();
            _items.Clear();
        }

        public bool Contains(T item)
        {
            return _items.Contains(item);
        }

        public int IndexOf(T item)
        {
            return _items.IndexOf(item);
        }

        public void CopyTo(T[] array, int index)
        {
            _items.CopyTo(array, index);
        }

        public bool Remove(T item)
        {
            return DoRemove(item);
        }

        internal virtual bool DoRemove(T item)
        {
            EnsureWritable();
            return _items.Remove(item);
        }

        public void RemoveAt(int index)
        {
            DoRemoveAt(index);
        }

        internal virtual void DoRemoveAt(int index)
        {
            EnsureWritable();
            _items.RemoveAt(index);
        }

        public void Insert(int index, T item)
        {
            DoInsert(index, item);
        }

        internal virtual void DoInsert(int index, T item)
        {
            CheckValue(item, "item");
            EnsureWritable();
            _items.Insert(index, item);
        }

        public T this[int index]
        {
            get { return _items[index]; }
            set { DoSetItem(index, value); }
        }

        internal virtual void DoSetItem(int index, T value)
        {
            CheckValue(value, "value");
            EnsureWritable();
            _items[index] = value;
        }

        /// <summary>
        /// Hides the base's untyped enumerator, so a foreach over the typed class yields T.
        /// </summary>
        public new IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }

    [ComVisible(false)]
    public abstract class CryptographicCollection : IAsn1Node, ICollection
    {
        readonly Asn1Type _type;
        readonly IList _items;

        [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:DoNotPlaceElementsBelowConstructors", Justification = "Not related.")]
        internal CryptographicCollection(Asn1Type type, IList items)
        {
            _type = type;
            _items = items;
        }

        void IAsn1Node.Begin(Asn1Type type, bool constructed, int position)
        {
            // Only the tag is validated here. CreateNode throws, so child items cannot be parsed
            // into the collection through this node.
            Asn1Decoder.CheckType(_type, type, constructed);
        }

        IAsn1Node IAsn1Node.CreateNode(Asn1Type type, bool constructed, int position)
        {
            throw new NotSupportedException("The collection does not implement an ASN.1 parser.");
        }

        void IAsn1Node.GrowNode(byte[] buffer, int offset, int count)
        {
            // we only do complete branches here, so nothing to do
        }

        void IAsn1Node.Finish()
        {
            // nothing to do
        }

        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        public int Count
        {
            get { return _items.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        void IAsn1Node.Save(Asn1Encoder output)
        {
            // Every item in the shared list is written as a child of one constructed value tagged
            // with this collection's ASN.1 type.
            output.WriteConstructed(_type, _items);
        }

        public bool IsSynchronized
        {
            get { return _items.IsSynchronized; }
        }

        public void CopyTo(System.Array array, int index)
        {
            _items.CopyTo(array, index);
        }

        public object SyncRoot
        {
            get { return _items.SyncRoot; }
        }

        internal IList Items
        {
            get { return _items; }
        }
    }
}
