/*
 * Expands KeySizes ranges into every bit size they allow, lazily, either for one range or
 * flattened in order across a collection.
 */
namespace Rebex.Security.Cryptography.Cng
{
	using System;
	using System.Security.Cryptography;
	using System.Collections.Generic;
	using System.Linq;
	internal static class KeySizesExtensions
	{
		public static IEnumerable<Int32> EnumerateKeySizesInBits(this KeySizes keySizes)
		{
			if (keySizes == null) throw new ArgumentNullException("keySizes");

			int loLimit = keySizes.MinSize;
			int hiLimit = keySizes.MaxSize;
			int incr = keySizes.SkipSize;

			for (int i = loLimit; i <= hiLimit; i += incr)
			{
				yield return i;
				// A SkipSize of zero or less never advances i, so only MinSize is yielded: Min
				// 256, Max 512, Skip 0 gives just 256.
				if (incr <= 0) yield break;
			}
		}

		public static IEnumerable<Int32> EnumerateKeySizesInBits(this IEnumerable<KeySizes> keySizesCollection)
		{
			if (keySizesCollection == null) throw new ArgumentNullException("keySizesCollection");

			return keySizesCollection.SelectMany(x => x.EnumerateKeySizesInBits());
		}
	}
}
