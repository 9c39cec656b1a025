/*
 * Extension helpers that merge ArrayView instances into one view and pad a view with
 * default-valued items. The Merge overloads that take several views route through the IEnumerable
 * overload, which passes the views, in order, to the ArrayView constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rebex.Utils
{
    internal static class ArrayViewExtensions
    {
        public static ArrayView<T> Merge<T>(this ArrayView<T> firstView, params ArrayView<T>[] arrayViews)
        {
            if (arrayViews == null)
                throw new ArgumentNullException(nameof(arrayViews));

            // LINQ Prepend yields firstView followed by arrayViews. Empty views are kept here,
            // unlike in the two-view overload.
            return arrayViews.Prepend(firstView).Merge();
        }

        public static ArrayView<T> Merge<T>(this ArrayView<T> firstView, ArrayView<T> secondView)
        {
            // Merging an empty view with X returns X itself, so only two non-empty views produce a
            // new combined view.
            if (firstView.IsEmpty && secondView.IsEmpty)
                return ArrayView<T>.Empty;

            if (firstView.IsEmpty)
                return secondView;

            if (secondView.IsEmpty)
                return firstView;

            return new ArrayView<T>(new[] { firstView, secondView });
        }

        public static ArrayView<T> Merge<T>(this IEnumerable<ArrayView<T>> arrayViews)
        {
            if (arrayViews == null)
                throw new ArgumentNullException(nameof(arrayViews));
            
            return new ArrayView<T>(arrayViews.ToArray());
        }
        
        public static ArrayView<T> Merge<T>(this ArrayView<T> firstArrayView, IEnumerable<ArrayView<T>> arrayViews)
        {
            if (arrayViews == null)
                throw new ArgumentNullException(nameof(arrayViews));

            return arrayViews.Prepend(firstArrayView).Merge();
        }

        /// <summary>
        /// Zeroes each element through the indexer and returns the same view so calls can be
        /// chained.
        /// </summary>
        public static ArrayView<byte> ZeroBytes(this ArrayView<byte> arrayView)
        {
            for (int i = 0; i < arrayView.Count; ++i)
            {
                arrayView[i] = 0;
            }

            return arrayView;
        }

        public static ArrayView<T> Append<T>(this ArrayView<T> arrayView, int numberOfItems)
        {
            if (numberOfItems < 0)
                throw new ArgumentOutOfRangeException(nameof(numberOfItems));

            if (numberOfItems == 0)
                return arrayView;

            // For 3 items this builds a new T[3] of default values (zeros for byte) and appends it
            // to the view.
            T[] emptyArray = new T[numberOfItems];

            return arrayView.Append(emptyArray);
        }

        public static ArrayView<T> Prepend<T>(this ArrayView<T> arrayView, int numberOfItems)
        {
            if (numberOfItems < 0)
                throw new ArgumentOutOfRangeException(nameof(numberOfItems));

            if (numberOfItems == 0)
                return arrayView;

            T[] emptyArray = new T[numberOfItems];

            // Works like Append(int), but places the default items before the view's contents.
            return arrayView.Prepend(emptyArray);
        }
    }
}
