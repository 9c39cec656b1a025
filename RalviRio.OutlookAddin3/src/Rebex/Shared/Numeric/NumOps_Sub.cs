namespace Rebex.Shared.Numeric {
	internal static class NumOps_Sub {

		public static void SubAccLE(ulong[] acc, ulong[] subtrahend) {
			// subtrahend must be at least as long as acc; any borrow out of the top word wraps, so
			// the result is modulo 2^(64*acc.Length).
			for (int i = 0; i < acc.Length; i++) {
				SubPow64AccLE(acc, subtrahend[i], i);
			}
		}


		/// <summary>
		/// Sets <paramref name="acc"/> to the difference between <paramref name="acc"/> and <paramref name="subtrahend"/>*2^(64*<paramref name="pow"/>).
		/// </summary>
		public static void SubPow64AccLE(ulong[] acc, ulong subtrahend, int pow) {
			int i = pow;
			while (subtrahend> 0 && i < acc.Length) {
				// The borrow is found before the wrapping subtraction and then passed to the next
				// word as a value of 1.
				ulong carry = (acc[i] < subtrahend) ? 1ul : 0ul;
				acc[i] -= subtrahend;

				subtrahend = carry;
				i++;
			}

		}


	}
}
