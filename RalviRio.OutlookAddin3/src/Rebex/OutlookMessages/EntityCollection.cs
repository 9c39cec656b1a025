/*
 * Keeps a list of entities owned by one MsgMessage. Callers outside the class can only read it,
 * through Count, the indexer and enumeration. The internal Add, Remove, RemoveAt and Clear change
 * the list and set IsChanged. Static helpers fetch the first PropertyEntity, giving null for a
 * null or empty collection.
 */
using System.Collections;
using System.Collections.Generic;
namespace Rebex.OutlookMessages
{
    internal class EntityCollection<T> : IEnumerable<T>
    {
        private readonly MsgMessage _owner;
        private readonly List<T> _items;
        /// <summary>
        /// Every successful change sets this flag, but nothing here clears it, and a Remove that
        /// finds nothing leaves it as it was.
        /// </summary>
        internal bool IsChanged { get; set; }
        protected internal MsgMessage Owner { get { return _owner; } }
        protected List<T> Items { get { return _items; } }

        protected internal EntityCollection(MsgMessage owner)
        {
            _owner = owner;
            _items = new List<T>();
        }

        internal static PropertyEntity GetFirstOrNull(EntityCollection<PropertyEntity> collection)
        {
            if (collection == null) return null;
            if (collection.Count == 0) return null;
            return collection[0];
        }

        internal static string GetFirstStringOrNull(EntityCollection<PropertyEntity> collection)
        {
            PropertyEntity propertyEntity = GetFirstOrNull(collection);
            if (propertyEntity == null) return null;
            // Also gives null when the first value is not a string, for example a number.
            return propertyEntity.Value as string;
        }

        internal virtual T Add(T entity)
        {
            Items.Add(entity);
            IsChanged = true;
            return entity;
        }

        internal virtual bool Remove(T entity)
        {
            bool removed = Items.Remove(entity);
            if (removed)
                IsChanged = true;
            return removed;
        }

        internal virtual T RemoveAt(int index)
        {
            // The item is read first so it can be returned. An index out of range throws here,
            // before any change, so IsChanged keeps its value.
            T entity = Items[index];
            Items.RemoveAt(index);
            IsChanged = true;
            return entity;
        }

        internal virtual void Clear()
        {
            Items.Clear();
            // Set even when the list was already empty.
            IsChanged = true;
        }

        public int Count { get { return Items.Count; } }
        public T this[int index] { get { return Items[index]; } }
        public IEnumerator<T> GetEnumerator() { return Items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return Items.GetEnumerator(); }
    }
}
