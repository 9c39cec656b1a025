/*
 * Wraps any single value, including null, as a one-element lazy sequence.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Rebex.Utils.Functional
{
	[DebuggerStepThrough]
	internal static class EnumerableExtensions
	{
		public static IEnumerable<TInput> ToEnumerable<TInput>(this TInput obj)
		{
			// Runs only when enumerated, and each enumeration yields the same value again.
			yield return obj;
		}
	}
}
