/*
 * Long division of little-endian multiword integers: each step guesses a 32-bit quotient chunk
 * from the top 32 bits of the denominator, then corrects the guess against the full remainder.
 */
using System;

namespace Rebex.Shared.Numeric {


	internal static class NumOps_Div {
		public static void DivRemLE(ulong[] numerator, ulong[] den, ulong[] quot, ulong[] rem) {
			int denLog2 = NumOps_Log.Log2FloorLE(den);
			if (denLog2 == -1) throw new InvalidOperationException("Denominator cannot be zero");

			// Keeps denApprox within 32 bits, so each 64-bit window of the remainder divided by it
			// gives one chunk guess.
			int denShift = System.Math.Max(denLog2 - 31, 0);

			ulong denApprox = NumOps.Read32LoBitLE(den, denShift);
			// rem starts as the numerator and must be at least as long; quot is only added to, so
			// it should start at zero.
			System.Array.Copy(numerator, rem, numerator.Length);

			int numLog2 = NumOps_Log.Log2FloorLE(rem);
			int numApprox = denShift;

			while (numApprox < numLog2) numApprox += 32;

			// Example: den 5 and numerator 100 give denShift 0 and numApprox 0, one step guessing
			// 20 with remainder 0.
			if (numApprox > numLog2) numApprox -= 32;

			while (numApprox >= denShift) {
				ulong numApproxVal = NumOps.Read64LoBitLE(rem, numApprox);

				DivRemStep(rem, numApproxVal, numApprox, den, denApprox, denShift, quot);
				numApprox -= 32;
			}
		}
		private static void DivRemStep(ulong[] rem, ulong numApprox, int numApproxShift, ulong[] den, ulong denApprox, int denApproxShift, ulong[] quotientAcc) {
			int shift = numApproxShift - denApproxShift;
			ulong quotientApprox = numApprox / denApprox;

			ulong[] tmp = new ulong[rem.Length];
			NumOps_Mul.MulLE(den, quotientApprox, tmp);
			NumOps_Bit.LShSelfLE(tmp, shift);
			// While the product exceeds the remainder the subtraction would wrap below zero; den is
			// added to the remainder once for each step the guess is lowered.
			while (NumOps.CompareToLE(rem, tmp) < 0) {
				quotientApprox--;
				NumOps_Add.AddPow2AccLE(rem, den, shift);
			}
			NumOps_Sub.SubAccLE(rem, tmp);
			NumOps_Add.AddPow2AccLE(quotientAcc, quotientApprox, shift);
		}

	}
}
