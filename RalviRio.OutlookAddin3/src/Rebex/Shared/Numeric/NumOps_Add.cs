namespace Rebex.Shared.Numeric {
	/// <summary>
	/// All numbers are little-endian ulong arrays with word 0 least significant; results stay
	/// inside the accumulator's fixed length.
	/// </summary>
	internal static class NumOps_Add {

		/// <summary>
		/// Sets <paramref name="acc"/> to the sum of <paramref name="acc"/> and <paramref name="addend"/>.
		/// </summary>
		public static void AddAccLE(ulong[] acc, ulong[] addend) {
			int n = System.Math.Min(acc.Length, addend.Length);
			// Words of addend beyond acc's length are ignored, and any carry out of the top word
			// is dropped, so the sum is modulo 2^(64*acc.Length).
			for (int i = 0; i < n; i++) AddPow64AccLE(acc, addend[i], i);
		}

		/// <summary>
		/// Sets <paramref name="acc"/> to the sum of <paramref name="acc"/> and <paramref name="addend"/>*2^<paramref name="pow"/>.
		/// </summary>
		public static void AddPow2AccLE(ulong[] acc, ulong addend, int pow) {
			int shift = pow % 64;
			int inc = pow / 64;

			if (shift == 0) {
				AddPow64AccLE(acc, addend, inc);
				return;
			}

			// With pow 70, shift is 6 and inc is 1: the low 58 bits land in word 1 and the top 6
			// bits go into word 2.
			AddPow64AccLE(acc, addend << shift, inc);
			AddPow64AccLE(acc, addend >> (64 - shift), inc + 1);

		}

		/// <summary>
		/// Sets <paramref name="acc"/> to the sum of <paramref name="acc"/> and <paramref name="addend"/>*2^<paramref name="pow"/>.
		/// </summary>
		public static void AddPow2AccLE(ulong[] acc, ulong[] addend, int pow) {
			for (int i = 0; i < addend.Length; i++) {
				AddPow2AccLE(acc, addend[i], pow + i * 64);
			}
		}

		/// <summary>
		/// Sets <paramref name="acc"/> to the sum of <paramref name="acc"/> and <paramref name="addend"/>*2^(64*<paramref name="pow"/>).
		/// </summary>
		public static void AddPow64AccLE(ulong[] acc, ulong addend, int pow) {
			int i = pow;
			// The carry loop stops early once the carry is zero; a carry past the last word is
			// lost.
			while (addend > 0 && i < acc.Length) {
				// Carry is detected before the wrapping add, since the sum itself can no longer
				// show the overflow.
				ulong carry = (acc[i] > ulong.MaxValue - addend) ? 1ul : 0ul;
				acc[i] += addend;

				addend = carry;
				i++;
			}
		}
	}
}
