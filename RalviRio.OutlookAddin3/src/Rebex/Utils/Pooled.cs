/*
 * Wraps a value together with a callback that gives its storage back, so a using block releases
 * pooled buffers. The static helpers rent arrays from ArrayPool<T>.Shared, or take an array or
 * memory stream already rented. They build ArraySegment or ArrayView wrappers whose disposal
 * returns the underlying array or stream to its pool.
 */
#region Using Directives

using System;
using System.Linq;
using System.Threading;
using Rebex.Net;

#endregion Using Directives

namespace Rebex.Utils
{
	internal static class Pooled
	{
		#region Public Methods

		public static Pooled<ArraySegment<T>> ConcatToSegment<T>(params T[][] arrays)
		{
			var result = Concat(arrays);
			return Segment(result.Item1, 0, result.Item2, ArrayPool<T>.Shared);
		}

		public static Pooled<ArrayView<T>> ConcatToView<T>(params T[][] arrays)
		{
			var result = Concat(arrays);
			return View(result.Item1, 0, result.Item2, ArrayPool<T>.Shared);
		}

		public static Pooled<ArraySegment<T>> RentSegment<T>(int size)
		{
			return RentSegment(ArrayPool<T>.Shared, size);
		}

		public static Pooled<ArraySegment<T>> RentSegment<T>(this ArrayPool<T> pool, int size)
		{
			return Segment(pool.Rent(size), 0, size, pool);
		}

		public static Pooled<ArrayView<T>> RentView<T>(int size)
		{
			return RentView(ArrayPool<T>.Shared, size);
		}

		public static Pooled<ArrayView<T>> RentView<T>(this ArrayPool<T> pool, int size)
		{
			return View(pool.Rent(size), 0, size, pool);
		}

		public static Pooled<ArraySegment<T>> Segment<T>(T[] pooledArray, int offset, int count, ArrayPool<T> pool)
		{
			return new Pooled<ArraySegment<T>>(new ArraySegment<T>(pooledArray, offset, count), seg => pool.Return(seg.Array));
		}

		public static Pooled<ArraySegment<byte>> Segment(EnhancedMemoryStream ems, Pool<EnhancedMemoryStream> pool)
		{
			// The segment covers the stream's internal buffer from 0 to its current length;
			// disposal returns the stream itself to its pool, not the array.
			return new Pooled<ArraySegment<byte>>(new ArraySegment<byte>(ems.GetBuffer(), 0, (int)ems.Length), seg => pool.Return(ems));
		}

		public static Pooled<ArrayView<T>> View<T>(T[] pooledArray, int offset, int count, ArrayPool<T> pool)
		{
			return new Pooled<ArrayView<T>>(new ArrayView<T>(pooledArray, offset, count), v => pool.Return(v.Array));
		}

		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// Rents one array large enough for all inputs and copies them in order; for inputs of
		/// lengths 3 and 2 the total is 5, the first fills indexes 0 to 2 and the second 3 to 4,
		/// and 5 becomes the segment or view length.
		/// </summary>
		private static Tuple<T[], int> Concat<T>(params T[][] arrays)
		{
			var totalLength = arrays.Sum(ar => ar.Length);
			var result = ArrayPool<T>.Shared.Rent(totalLength);
			var index = 0;
			foreach (var ar in arrays) {
				Array.Copy(ar, 0, result, index, ar.Length);
				index += ar.Length;
			}
			return new Tuple<T[], int>(result, totalLength);
		}

		#endregion Private Methods
	}

	internal class Pooled<T> : IDisposable
	{
		#region Private Fields

		private Action<T> _returnAction;
		private readonly T _value;

		#endregion Private Fields

		#region Public Constructors

		public Pooled(T value, Action<T> returnAction)
		{
			if (returnAction == null)
				throw new ArgumentNullException(nameof(returnAction));

			_returnAction = returnAction;
			_value = value;
		}

		#endregion Public Constructors

		#region Public Properties

		public T Value => _returnAction == null ? throw new ObjectDisposedException($"{nameof(Pooled)}<{typeof(T).FullName}>") : _value;

		#endregion Public Properties

		#region Public Methods

		public void Dispose()
		{
			// Exchange clears the callback atomically, so repeated or concurrent Dispose calls run
			// it once; the null callback also makes Value throw ObjectDisposedException.
			var action = Interlocked.Exchange(ref _returnAction, null);
			action?.Invoke(_value);
		}

		#endregion Public Methods
	}
}
