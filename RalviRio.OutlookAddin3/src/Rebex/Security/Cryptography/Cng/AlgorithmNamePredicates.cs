/*
 * Provides name tests built once by the static constructor: a non-empty check, and
 * case-insensitive "rsa" and "dsa" prefix tests, each joined with the non-empty check through
 * FuncUtils.And.
 */
using System;
using Rebex.Utils.Functional;

namespace Rebex.Security.Cryptography.Cng
{
	internal static class AlgorithmNamePredicates
	{
		static AlgorithmNamePredicates()
		{
			createPredicates();
		}

		public static Func<string, bool> IsNotEmpty { get; private set; }
		public static Func<string, bool> IsRsa { get; private set; }
		public static Func<string, bool> IsDsa { get; private set; }

		private static void createPredicates()
		{
			IsNotEmpty = isNotEmptyName;
			IsRsa = FuncUtils.And(IsNotEmpty, isRsa);
			IsDsa = FuncUtils.And(IsNotEmpty, isDsa);
		}

		private static bool isDsa(string name)
		{
			// Any name with this prefix passes, so both "DSA" and "dsa-sha2" match; ToLower
			// follows the current culture.
			return name.ToLower().StartsWith("dsa");
		}

		private static bool isRsa(string name)
		{
			return name.ToLower().StartsWith("rsa");
		}

		private static bool isNotEmptyName(string name)
		{
			return !string.IsNullOrEmpty(name);
		}


	}
}
