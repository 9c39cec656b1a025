/*
 * Abstract list-like access to header values: Add returns an index, and items are read, written or
 * removed by index, cleared, counted and enumerated as plain objects.
 */
namespace Rebex.Mime.Headers
{
    using System.Collections;
    using System.Runtime.CompilerServices;

    internal abstract class HeaderValueCollectionProxy
    {
        protected HeaderValueCollectionProxy()
        {
        }

        public abstract int Add(object item);
        public abstract void Clear();
        public abstract IEnumerator GetEnumerator();
        public abstract void RemoveAt(int index);

        // Properties
        public abstract int Count { get; }

        public abstract object this[int index] { get; set; }
    }
}
