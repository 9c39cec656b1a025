/*
 * List wrapper in which every operation takes one private lock, so calls from several threads
 * never run on the inner list at the same time. Enumeration works on a copy taken under the lock,
 * so the caller iterates without holding it, and later changes do not affect an enumeration in
 * progress.
 */
using System.Collections;
using System.Collections.Generic;
using Rebex.Utils.Functional;

namespace Rebex.Utils
{
	internal class ThreadSafeMinimalisticList<T>
		: IEnumerable<T>
	{
		#region Private Fields

		private readonly object _lockRoot;
		private readonly List<T> _innerList;

		#endregion Private Fields

		#region Public Constructors

		public ThreadSafeMinimalisticList()
		{
			_innerList = new List<T>();
			_lockRoot = new object();
		}

		#endregion Public Constructors

		#region Public Properties

		/// <summary>
		/// Return the element at the given index.
		/// Really shouldn't be used for iteration, use <see cref="ToList()"/> instead.
		/// </summary>
		public T this[int index]
		{
			get
			{
				lock (_lockRoot) {
					return _innerList[index];
				}
			}
		}

		#endregion Public Properties

		#region Public Methods

		public void Add(T item)
		{
			lock (_lockRoot) {
				_innerList.Add(item);
			}			
		}

		public void AddRange(IEnumerable<T> items)
		{
			lock (_lockRoot) {
				_innerList.AddRange(items);
			}
		}

		public void Clear()
		{
			lock (_lockRoot) {
				_innerList.Clear();
			}
		}

		public bool Contains(T item)
		{
			lock (_lockRoot) {
				return _innerList.Contains(item);
			}
		}

		public IEnumerator<T> GetEnumerator()
		{
			return ToList().GetEnumerator();
		}

		/// <summary>
		/// Remove the first item from the list and return it, if possible.
		/// </summary>
		public Optional<T> TryDequeue()
		{
			// Removes from the front, giving first-in-first-out order; removing index 0 shifts the
			// remaining items, so the cost grows with the count. An empty list yields None instead
			// of throwing.
			lock (_lockRoot) {
				if (_innerList.Count == 0)
					return Optional.None<T>();

				var item = Optional.Some(_innerList[0]);
				_innerList.RemoveAt(0);
				return item;
			}
		}

		/// <summary>
		/// Removes only the first match under the default equality of T; a missing item is ignored.
		/// </summary>
		public void Remove(T item)
		{
			lock (_lockRoot) {
				_innerList.Remove(item);
			}
		}

		public T[] ToArray()
		{
			lock (_lockRoot) {
				return _innerList.ToArray();
			}
		}

		public List<T> ToList()
		{
			lock (_lockRoot) {
				return new List<T>(_innerList);
			}
		}

		#endregion Public Methods

		#region Explicit Interface Implementation

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion Explicit Interface Implementation
	}
}
