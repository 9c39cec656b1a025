using System;
using System.Threading;

namespace Rebex.Utils
{
    /// <summary>
    /// Provides atomic access to the reference.
    /// </summary>
    internal class AtomicReference<T> where T : class
    {
        private T _value;

        public AtomicReference()
        {
            _value = null;
        }

        public AtomicReference(T value)
        {
            _value = value;
        }

        public T Value => _value;

        /// <summary>
        /// Sets new value and returns old value.
        /// </summary>
        public T SetValue(T newValue)
        {
            T value = _value;
            T assumedValue;

            do
            {
                assumedValue = value;
                // Retries until the exchange sees the value it assumed, meaning this thread's
                // write took place; the replaced value is returned.
                value = Interlocked.CompareExchange(ref _value, newValue, assumedValue);
            }
            while (!ReferenceEquals(value, assumedValue));

            return value;
        }

        /// <summary>
        /// Sets new value and returns true if running thread set the new value.
        /// </summary>
        public bool TrySetValue(T newValue)
        {
            T original = _value;
            // Makes one attempt only: returns false if another thread changed the value since it
            // was read.
            T actual = Interlocked.CompareExchange(ref _value, newValue, original);

            return ReferenceEquals(original, actual);
        }

        /// <summary>
        /// Sets new value (if condition is met) and returns true if running thread set the new value.
        /// </summary>
        public bool TrySetValue(T newValue, Func<T, T, bool> condition)
        {
            T original = _value;
            // The condition sees a snapshot; the exchange writes only if the value is still that
            // snapshot.
            if (!condition(original, newValue))
                return false;

            T actual = Interlocked.CompareExchange(ref _value, newValue, original);

            return ReferenceEquals(original, actual);
        }

        public static implicit operator T(AtomicReference<T> atomic)
        {
            // A null wrapper converts to null instead of throwing.
            return atomic == null ? null : atomic.Value;
        }
    }
}
