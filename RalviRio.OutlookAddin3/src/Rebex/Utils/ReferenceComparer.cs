/*
 * Compares instances by identity, hashing with RuntimeHelpers.GetHashCode so any Equals or
 * GetHashCode overrides on T are ignored.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Rebex.Utils
{
	internal class ReferenceComparer<T> : IEqualityComparer<T>
		where T : class
	{
		public static ReferenceComparer<T> Default = new ReferenceComparer<T>();

		public bool Equals(T x, T y)
		{
			return ReferenceEquals(x, y);
		}

		public int GetHashCode(T obj)
		{
			return RuntimeHelpers.GetHashCode(obj);
		}
	}
}
