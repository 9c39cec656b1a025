/*
 * Keeps up to a fixed number of idle items on a stack so they can be reused instead of rebuilt.
 * Rent and TryRent pop the most recently returned item, and Rent falls back to the subclass's
 * Create when the stack is empty. Return runs CleanUp and pushes the item, or passes it to Destroy
 * when the stack is full. One lock guards the stack, while Create, CleanUp and Destroy on the
 * Return path run outside it.
 */
#region Using Directives

using System;

#endregion Using Directives

namespace Rebex.Utils
{
	internal abstract class Pool<T> : IDisposable
	{
		#region Private Fields

		private readonly object _lock = new object();
		private int _index;
		private readonly T[] _values;

		#endregion Private Fields

		#region Protected Constructors

		protected Pool(int maxSize)
		{
			_values = new T[maxSize];
		}

		#endregion Protected Constructors

		#region Public Destructors

		public void Dispose()
		{
			lock (_lock) {
				// Only idle items are destroyed; rented ones are untouched, and the pool stays
				// usable, so a later Rent creates new items.
				while (_index > 0) {
					var obj = _values[--_index];
					Destroy(obj);
				}
			}
		}

		#endregion Public Destructors

		#region Protected Methods

		protected virtual void CleanUp(T value)
		{
		}

		protected abstract T Create();

		protected virtual void Destroy(T value)
		{
		}

		#endregion Protected Methods

		#region Public Methods

		public T Rent()
		{
			lock (_lock) {
				if (_index > 0) {
					var obj = _values[--_index];
					return obj;
				}
			}
			return Create();
		}

		public Pooled<T> RentWrapped()
		{
			return new Pooled<T>(Rent(), Return);
		}

		public void Return(T value)
		{
			CleanUp(value);
			var shouldDestroyLocal = false;
			lock (_lock) {
				// With maxSize 2 and three items returned in a row, the first two are stored and
				// the third is destroyed.
				if (_index < _values.Length) {
					_values[_index++] = value;
				} else {
					shouldDestroyLocal = true;
				}
			}
			if (shouldDestroyLocal) {
				Destroy(value);
			}
		}

		public bool TryRent(out T value)
		{
			lock (_lock) {
				if (_index > 0) {
					var obj = _values[--_index];
					value = obj;
					return true;
				}

				value = default(T);
				return false;
			}
		}

		public bool TryRentWrapped(out Pooled<T> wrappedValue)
		{
			T val;
			var ok = TryRent(out val);
			wrappedValue = ok ? new Pooled<T>(val, Return) : null;
			return ok;
		}

		#endregion Public Methods
	}
}
