using System;
using System.Linq;

namespace Rebex.Shared.Numeric {
	internal static class NumOps_Mul {

		/// <summary>
		/// Cuts both 64b numbers into two 32parts.
		/// Low and high of each number are then multiplied separately (high x high, low x high, ..).
		/// Result is then composed from this highly granular products.
		/// </summary>
		public static void AddMulPow64AccLE(ulong[] acc, ulong[] factor1, ulong factor2, int pow) {
			// Zero factor2 adds nothing, and skipping it also keeps the loop from running with a
			// negative pow.
			if (factor2 == 0) return;

			ulong factor2Low = factor2 & uint.MaxValue;
			ulong factor2High = factor2 >> 32;

			// Limbs of factor1 that would land past the end of acc are skipped, so the product is
			// truncated to acc's length.
			int min = System.Math.Min(factor1.Length, acc.Length - pow);

			for (int i = 0; i < min; i++) {
				if (factor1[i] == 0) continue;

				ulong factor1Low = factor1[i] & uint.MaxValue;
				ulong factor1High = factor1[i] >> 32;

				// The cross products are split: their low 32 bits go into word i + pow, and their
				// high 32 bits into the next word.
				ulong carry1 = factor2Low * factor1High;
				ulong carry2 = factor2High * factor1Low;

				NumOps_Add.AddPow64AccLE(acc, factor2Low * factor1Low, i + pow);

				NumOps_Add.AddPow64AccLE(acc, carry1 << 32, i + pow);
				NumOps_Add.AddPow64AccLE(acc, carry2 << 32, i + pow);

				// On the top word the high halves are dropped, since the next word lies outside
				// acc.
				if (i + 1 + pow >= acc.Length) continue;

				NumOps_Add.AddPow64AccLE(acc, carry1 >> 32, i + 1 + pow);
				NumOps_Add.AddPow64AccLE(acc, carry2 >> 32, i + 1 + pow);
				NumOps_Add.AddPow64AccLE(acc, factor2High * factor1High, i + 1 + pow);
			}
		}


		/// <summary>
		/// Product is added into, not overwritten, so it must start zeroed to get factor1 *
		/// factor2.
		/// </summary>
		public static void MulLE(ulong[] factor1, ulong[] factor2, ulong[] product) {
			for (int i2 = 0; i2 < factor2.Length; i2++) {
				AddMulPow64AccLE(product, factor1, factor2[i2], i2);
			}
		}

		public static void MulLE(ulong[] factor1, ulong factor2, ulong[] product) {
			if (factor2 == 0) return;

			if (factor2 == 1) {
				// Product is overwritten here instead of added into, unlike the general path
				// below.
				Array.Copy(factor1, product, factor1.Length);
				return;
			}

			AddMulPow64AccLE(product, factor1, factor2, 0);
		}
	}
}
