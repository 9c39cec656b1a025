/*
 * Adds LINQ-style operators to Optional<T> so optionals can be mapped, filtered, flattened and
 * chained, including through C# query syntax. Each operator checks its arguments, then calls Match
 * with a function for the held value and Optional.None for absence, and casts the result to the
 * target optional type. AsEnumerable exposes an optional as a sequence of zero or one items.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Rebex.Utils.Functional {
    [DebuggerStepThrough]
    internal static class OptionalExtensions {
        public static Optional<TR> Select<TA1, TR>(this Optional<TA1> optional,
                                                   Func<TA1, TR> selector) {
            // Casting to object makes this a reference null check that ignores any equality
            // operator on Optional<T>.
            if ((object)optional == null) throw new ArgumentNullException(nameof(optional));
            if (selector == null) throw new ArgumentNullException(nameof(selector));

            return (Optional<TR>)optional
                .Match((Func<TA1, Optional<TR>>)(a1 => (Optional<TR>)selector(a1)),
                       Optional.None<TR>);
        }

        public static Optional<TA> Where<TA>(this Optional<TA> optional,
                                             Func<TA, bool> predicate) {
            if ((object)optional == null) throw new ArgumentNullException(nameof(optional));
            if (predicate == null) throw new ArgumentNullException(nameof(predicate));

            // A held value failing the predicate becomes None: Some(5) filtered with x => x > 10
            // gives None.
            return (Optional<TA>)optional
                .Match(a1 => predicate(a1) ? (Optional<TA>)a1 : Optional.None<TA>(),
                       Optional.None<TA>);
        }

        /// <summary>
        /// Removes one level of nesting by returning the inner optional as is, whether it holds a
        /// value or not.
        /// </summary>
        public static Optional<TR> Join<TR>(this Optional<Optional<TR>> optional) {
            if (optional == null) throw new ArgumentNullException(nameof(optional));
            return (Optional<TR>)optional
                .Match(optional1 => (Optional<TR>)optional1,
                       () => Optional<TR>.None);
        }

        public static Optional<TR> SelectMany<TA1, TR>(this Optional<TA1> optional,
                                                       Func<TA1, Optional<TR>> optionalSelector) {
            if ((object)optional == null) throw new ArgumentNullException(nameof(optional));
            if (optionalSelector == null) throw new ArgumentNullException(nameof(optionalSelector));

            return (Optional<TR>)optional
                .Match(optionalSelector,
                       Optional.None<TR>);
        }

        /// <summary>
        /// Another name for the single-selector SelectMany.
        /// </summary>
        public static Optional<TR> Bind<TA1, TR>(this Optional<TA1> optional,
                                                 Func<TA1, Optional<TR>> optionalSelector)
            => optional.SelectMany(optionalSelector);

        /// <summary>
        /// Query syntax uses this overload for a second from clause: the first value produces an
        /// inner optional, and resultSelector combines both values into a new Optional&lt;TR2&gt;.
        /// </summary>
        public static Optional<TR2> SelectMany<TA1, TR1, TR2>(this Optional<TA1> optional,
                                                              Func<TA1, Optional<TR1>> optionalSelector,
                                                              Func<TA1, TR1, TR2> resultSelector) {
            if ((object)optional == null) throw new ArgumentNullException(nameof(optional));
            if (optionalSelector == null) throw new ArgumentNullException(nameof(optionalSelector));
            if (resultSelector == null) throw new ArgumentNullException(nameof(resultSelector));

            return (Optional<TR2>)optional
                .Match((Func<TA1, Optional<TR2>>)(a1 => optionalSelector(a1)
                                                        .SelectMany(
                                                            r1 => new Optional<TR2>(resultSelector(a1, r1)))),
                       Optional.None<TR2>);
        }

        /// <summary>
        /// As an iterator, this method runs its null check only when enumeration starts.
        /// </summary>
        public static IEnumerable<T> AsEnumerable<T>(this Optional<T> optional) {
            if ((object)optional == null) throw new ArgumentNullException(nameof(optional));
            if (optional.IsNone) {
                yield break;
            } else {
                yield return optional.UnsafeGetValue();
            }
        }
    }
}
