namespace Rebex.Utils {
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Collections.Generic;

    /// <summary>
    /// Extensions for <see cref="IEnumerable{T}"/>.
    /// </summary>
    internal static class LinqExtensions {
        /// <summary>
        /// Prepends the specified value to the beginning of the sequence.
        /// </summary>
        /// <typeparam name="T">Type of elements.</typeparam>
        /// <param name="values">Source sequence.</param>
        /// <param name="prependValue">Value to be prepended.</param>
        /// <returns>Resulting sequence.</returns>
        public static IEnumerable<T> Prepend<T>(this IEnumerable<T> values, T prependValue) {
            if (values == null)
                throw new ArgumentNullException("values");

            // The argument check sits outside the iterator, so a null sequence fails at the call
            // rather than on first enumeration. Nothing of values is read until the prepended
            // element has been consumed.
            return prependInternal(values, prependValue);
        }

        /// <summary>
        /// Type safe version of <see cref="System.Linq.Enumerable.Cast{TResult}"/>.
        /// </summary>
        /// <typeparam name="TReturn">Type of items that will be returned.</typeparam>
        /// <param name="source">Sequence to cast.</param>
        /// <returns>Casted sequence.</returns>
        public static IEnumerable<TReturn> SafeCast<TReturn>(this IEnumerable source) {
            // This method is itself an iterator, so the null check only runs once enumeration
            // starts.
            if (source == null)
                throw new ArgumentNullException("source");

            foreach (object item in source) {
                // The assertion runs only in debug builds. Otherwise a wrong element type surfaces
                // as InvalidCastException at the cast, and a null element fails for a value-type
                // TReturn.
                Debug.Assert(item == null || item is TReturn);

                yield return (TReturn)item;
            }
        }

        /// <summary>
        /// Appends the specified value to the end of the sequence.
        /// </summary>
        /// <typeparam name="T">Type of elements.</typeparam>
        /// <param name="source">Source sequence.</param>
        /// <param name="appendValue">Value to be appended.</param>
        /// <returns>Resulting sequence.</returns>
        public static IEnumerable<T> Append<T>(this IEnumerable<T> source, T appendValue) {
            if (source == null)
                throw new ArgumentNullException("source");

            // Same eager check as in Prepend. appendValue comes only after source is exhausted, so
            // an endless source never reaches it.
            return appendInternal(source, appendValue);
        }

        /// <summary>
        /// Logs elements of the sequence.
        /// </summary>
        /// <typeparam name="T">Type of elements.</typeparam>
        /// <param name="source">Sequence.</param>
        /// <param name="logWriter"><see cref="ILogWriter"/>.</param>
        /// <returns>Source sequence.</returns>
        public static IEnumerable<T> WithLog<T>(this IEnumerable<T> source, ILogWriter logWriter) {
            return WithLog(source, logWriter, string.Empty);
        }

        /// <summary>
        /// Logs elements of the sequence.
        /// </summary>
        /// <typeparam name="T">Type of elements.</typeparam>
        /// <param name="source">Sequence.</param>
        /// <param name="logWriter"><see cref="ILogWriter"/>.</param>
        /// <param name="prefix">The prefix.</param>
        /// <returns>
        /// Source sequence.
        /// </returns>
        public static IEnumerable<T> WithLog<T>(this IEnumerable<T> source, ILogWriter logWriter, string prefix) {
            if (source == null)
                throw new ArgumentNullException("source");

            if (logWriter == null)
                throw new ArgumentNullException("logWriter");

            // A null prefix is logged as nothing instead of throwing.
            string usedPrefix = prefix ?? string.Empty;

            // Logging is lazy: nothing is written until the result is enumerated, and each further
            // enumeration writes every element again.
            return source.Do(obj => {
                // Elements become text through string concatenation, so a null element logs just
                // the prefix.
                string message = usedPrefix + obj;
                logWriter.Write(LogLevel.Info, typeof(LinqExtensions), -1, "LINQEXTENSIONS", message);
            });
        }

        /// <summary>
        /// Runs the specified action on each element of the sequence.
        /// </summary>
        /// <typeparam name="TSource">Type of elements.</typeparam>
        /// <param name="source">Sequence.</param>
        /// <param name="action">Action to run on each element.</param>
        public static void Run<TSource>(this IEnumerable<TSource> source, Action<TSource> action) {
            if (source == null)
                throw new ArgumentNullException("source");

            if (action == null)
                throw new ArgumentNullException("action");

            // Unlike Do, this enumerates immediately and returns nothing.
            runInternal(source, action);
        }

        /// <summary>
        /// Runs the specified action on each element of sequence and returns it.
        /// </summary>
        /// <typeparam name="TSource">Type of elements.</typeparam>
        /// <param name="source">Sequence to run.</param>
        /// <param name="action">Action to run on each element.</param>
        /// <returns>Source sequence.</returns>
        public static IEnumerable<TSource> Do<TSource>(this IEnumerable<TSource> source, Action<TSource> action) {
            if (source == null)
                throw new ArgumentNullException("source");

            if (action == null)
                throw new ArgumentNullException("action");

            return doInternal(source, action);
        }

        private static IEnumerable<T> appendInternal<T>(IEnumerable<T> values, T appendValue) {
            foreach (var value in values) {
                yield return value;
            }

            yield return appendValue;
        }

        private static IEnumerable<TSource> doInternal<TSource>(IEnumerable<TSource> source, Action<TSource> action) {
            foreach (var item in source) {
                // The action runs before the element is handed out, so it sees each element even
                // if the consumer stops right after it. Elements that are never pulled are never
                // passed to it.
                action(item);
                yield return item;
            }
        }

        private static void runInternal<TSource>(IEnumerable<TSource> source, Action<TSource> action) {
            foreach (var item in source) {
                action(item);
            }
        }

        private static IEnumerable<T> prependInternal<T>(IEnumerable<T> values, T prependValue) {
            yield return prependValue;

            foreach (var value in values) {
                yield return value;
            }
        }
    }
}
