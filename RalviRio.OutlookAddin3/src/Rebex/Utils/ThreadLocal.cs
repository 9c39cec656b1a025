/*
 * Keeps one value per thread in a dictionary keyed by Common.ManagedThreadId, guarded by a single
 * lock. Reading Value on a thread with no entry runs the value factory once and stores the result.
 * If the factory throws, the exception is stored and rethrown, and every later read on that thread
 * rethrows it until the entry is removed or replaced. Setting Value replaces the thread's entry.
 * ThreadLocalSection instead sets a System.Threading.ThreadLocal for the span of a using block and
 * resets it to default on disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rebex.Utils
{
	internal class ThreadLocal<T> : IDisposable
	{
		/// <summary>
		/// Holds either a value or the exception its factory threw; reading Value rethrows the
		/// stored exception.
		/// </summary>
		private class ValueExceptionPair
		{
			private T _value;

			public T Value
			{
				get
				{
					if (Exception != null) {
						throw Exception;
					}
					return _value;
				}
				set
				{
					_value = value;
				}
			}

			public Exception Exception { get; set; }
		}

		private readonly object _lockObject = new object();
		private readonly Func<T> _valueFactory;
		private readonly Dictionary<int, ValueExceptionPair> _values;
		private bool _disposed;

		public ThreadLocal()
		{
			_valueFactory = () => default(T);
			_values = new Dictionary<int, ValueExceptionPair>();
		}

		public ThreadLocal(Func<T> valueFactory)
		{
			if (valueFactory == null) {
				throw new ArgumentNullException(nameof(valueFactory));
			}
			_valueFactory = valueFactory;
			_values = new Dictionary<int, ValueExceptionPair>();
		}

		public T Value
		{
			get
			{
				throwIfDisposed();
				var value = default(T);
				withLock(() =>
				{
					value = ensureValueSet(_valueFactory, false);
				});
				return value;
			}
			set
			{
				throwIfDisposed();
				withLock(() =>
				{
					setValue(value);
				});
			}
		}

		public IList<T> Values
		{
			get
			{
				throwIfDisposed();
				IList<T> values = null;
				withLock(() =>
				{
					// Reading pair.Value rethrows any stored factory exception, so one failed
					// thread's entry makes Values throw.
					values = _values.Values.Select(pair => pair.Value).ToList();
				});
				return values;
			}
		}

		public bool IsValueCreated
		{
			get
			{
				throwIfDisposed();
				var isValueCreated = false;
				withLock(() =>
				{
					isValueCreated = _values.ContainsKey(Common.ManagedThreadId);
				});
				return isValueCreated;
			}
		}

		public void Dispose()
		{
			// Later calls return early, and every other public member throws
			// ObjectDisposedException once this flag is set.
			if (_disposed) {
				return;
			}
			Dispose(true);
			_disposed = true;
			GC.SuppressFinalize(this);
		}

		public void RemoveValue()
		{
			throwIfDisposed();
			withLock(removeCurrentValue);
		}

		public void RemoveAllValues()
		{
			throwIfDisposed();
			withLock(removeAllValues);
		}

		protected virtual void Dispose(bool disposing)
		{
			// When called from the finalizer, disposing is false and nothing is cleared.
			if (!disposing) {
				return;
			}
			removeAllValues();
		}

		private static T createDefaultValue()
		{
			return default(T);
		}

		private void throwIfDisposed()
		{
			if (_disposed) {
				throw new ObjectDisposedException(GetType().FullName);
			}
		}

		private void removeAllValues()
		{
			_values.Clear();
		}

		private void setValue(T value)
		{
			ensureValueSet(() => value, true);
		}

		private T ensureValueSet(Func<T> valueFactory, bool clearCurrent)
		{
			// The setter passes true so an existing entry, including a stored exception, is
			// dropped before the new value is added; otherwise Add would throw on the duplicate
			// key.
			if (clearCurrent) {
				removeCurrentValue();
			}
			ValueExceptionPair pair;
			return !_values.TryGetValue(Common.ManagedThreadId, out pair)
				? addNewValue(valueFactory)
				: pair.Value;
		}

		private void removeCurrentValue()
		{
			_values.Remove(Common.ManagedThreadId);
		}

		private T addNewValue(Func<T> valueFactory)
		{
			try {
				var value = valueFactory();
				_values.Add(Common.ManagedThreadId, new ValueExceptionPair
				{
					Value = value,
					Exception = null
				});
				return value;
			} catch (Exception ex) {
				_values.Add(Common.ManagedThreadId, new ValueExceptionPair
				{
					Value = default(T),
					Exception = ex
				});
				throw;
			}
		}

		private void withLock(Action action)
		{
			lock (_lockObject) {
				action();
			}
		}

		~ThreadLocal()
		{
			Dispose(false);
		}
	}

	internal struct ThreadLocalSection<T> : IDisposable
	{
		private readonly System.Threading.ThreadLocal<T> _local;

		public ThreadLocalSection(T session, System.Threading.ThreadLocal<T> local)
		{
			_local = local;
			local.Value = session;
		}

		void IDisposable.Dispose()
		{
			_local.Value = default(T);
		}
	}
}
