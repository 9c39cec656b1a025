namespace Rebex.Utils {
    using System;
    using System.Collections.Generic;
    using Rebex.Utils.Functional;

    /// <summary>
    /// Extension methods for IDictionary.
    /// </summary>
    internal static class IDictionaryExtensions {
        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="key">The key.</param>
        /// <returns>Optional of value associated with the key or None if there is no element with that key.</returns>
        public static Optional<TValue> TryGetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) {
            // Checked explicitly so that a null receiver gives ArgumentNullException, since
            // calling an extension method on null does not fail by itself.
            if (dictionary == null)
                throw new ArgumentNullException("dictionary");

            TValue value;
            // A missing key yields None, while a present key holding default(TValue) still yields
            // a value, so the two cases stay distinct.
            if (!dictionary.TryGetValue(key, out value))
                return Optional<TValue>.None;

            return value;
        }
    }
}
