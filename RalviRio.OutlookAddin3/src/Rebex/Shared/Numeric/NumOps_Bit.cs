namespace Rebex.Shared.Numeric {
	/// <summary>
	/// Arrays are little-endian with word 0 least significant; all operations keep the array
	/// length, so bits moved past either end are lost.
	/// </summary>
	internal static class NumOps_Bit {

		/// <summary>
		/// Sets <paramref name="acc"/> to the bitwise AND of <paramref name="acc"/> and <paramref name="n"/>
		/// </summary>
		public static void AndAccLE(ulong[] acc, ulong[] n) {
			int min = System.Math.Min(acc.Length, n.Length);

			for (int i = 0; i < min; i++) {
				acc[i] &= n[i];
			}

			// Words of acc with no counterpart in n are cleared, treating the missing words of n
			// as zero.
			for (int i = n.Length; i < acc.Length; i++) {
				acc[i] = 0ul;
			}
		}

		/// <summary>
		/// Shifts left the little endian unsigned large integer of size <c>N</c>.
		/// <para>
		/// The <c>N-bits</c> wide value of the <paramref name="num"/> is shifted left by <paramref name="bits"/> bits and the result stored in <paramref name="num"/> as just <c>N-bits</c> wide.
		/// </para>
		/// </summary>
		public static void LShSelfLE(ulong[] num, int bits) {
			// Whole-word moves are done first so the bit loop only handles a shift of 1 to 63;
			// shift 0 must return because num[i] >> 64 would act as a shift by 0 in C#.
			LeftBlockShift(num, bits / 64);

			int shift = bits % 64;
			if (shift == 0) return;

			ulong rolling = 0;

			for (int i = 0; i < num.Length; i++) {
				ulong newRolling = num[i] << shift | rolling;
				// The high bits pushed out of this word become the low bits of the next higher
				// word.
				rolling = num[i] >> (64 - shift);

				num[i] = newRolling;
			}
		}

		/// <summary>
		/// blockShift must not exceed num.Length, or Array.Copy gets a negative length and throws.
		/// </summary>
		private static void LeftBlockShift(ulong[] num, int blockShift) {
			// low bytes to high bytes (of array)
			System.Array.Copy(num, 0, num, blockShift, num.Length - blockShift);

			System.Array.Clear(num, 0, blockShift);
		}


		/// <summary>
		/// Shifts right the little endian unsigned large integer of size <c>N</c>.
		/// <para>
		/// The <c>N-bits</c> wide value of the <paramref name="num"/> is shifted right by <paramref name="bits"/> bits and the result stored in <paramref name="num"/> as just <c>N-bits</c> wide.
		/// </para>
		/// </summary>
		public static void RShSelfLE(ulong[] num, int bits) {
			RightBlockShift(num, bits / 64);

			int shift = bits % 64;
			if (shift == 0) return;

			ulong rolling = 0;

			// Runs from the top word down so that bits falling out of each word carry into the
			// word below it.
			for (int i = num.Length - 1; i >= 0; i--) {
				ulong newRolling = num[i] >> shift | rolling;
				rolling = num[i] << (64 - shift);

				num[i] = newRolling;
			}
		}

		private static void RightBlockShift(ulong[] num, int blockShift) {
			// high bytes to low bytes (of array)
			System.Array.Copy(num, blockShift, num, 0, num.Length - blockShift);
			System.Array.Clear(num, num.Length - blockShift, blockShift);
		}
	}
}
