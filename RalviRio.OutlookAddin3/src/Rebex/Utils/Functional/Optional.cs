/*
 * Models an optional value. The abstract base records absence, Some<T> wraps a non-null value, and
 * None is a shared absence marker. The static Some and None factories cast these to Optional<T>,
 * and Some rejects null before wrapping.
 */
using System;
using System.Diagnostics;

namespace Rebex.Utils.Functional {
    /// <summary>
    /// Describes a generic <code>Some{T}</code> | <code>None</code> data structure.
    /// </summary>
    [DebuggerStepThrough]
    internal abstract class Optional {
        public string SOME_REPRESENTATION = "Some {0}";
        protected Optional(bool isNone) { IsNone = isNone; }

        public bool IsNone { get; private set; }
        public bool IsSome => !IsNone;

        public static Optional<T> Some<T>(T value) => value == null ? throw new ArgumentNullException() : (Optional<T>)new Some<T>(value);
        public static Optional<T> None<T>() => (Optional<T>)Functional.None.DEFAULT;
    }

    [DebuggerStepThrough]
    internal struct Some<T> {
        private readonly T _value;
        public Some(T value) {
            if (value == null) throw new ArgumentNullException(nameof(value));
            _value = value;
        }
        /// <summary>
        /// A default Some&lt;T&gt; skips the constructor, so for reference types _value can still
        /// be null here.
        /// </summary>
        public T Value => _value == null ? throw new InvalidOperationException("Some is not initialized!") : _value;
    }

    [DebuggerStepThrough]
    internal struct None { public static readonly None DEFAULT = default(None); }
}
