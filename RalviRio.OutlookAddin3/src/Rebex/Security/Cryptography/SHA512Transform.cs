/*
 * Computes SHA-512 or, when fullSize is false, SHA-384 by compressing 128-byte blocks into eight
 * 64-bit state words. It follows the same plan as SHA256Transform: the constructor records the
 * variant and calls Reset to load that variant's initial state. ProcessBlock expands each block
 * into an 80-word schedule and runs 80 rounds, and ToHash writes out the state. The shorter
 * variant differs only in its initial values and in emitting six of the eight words.
 */
using System;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// SHA-512 implementation
	/// </summary>
	internal class SHA512Transform : SHA2Transform
	{
		// SHA512 state
		private ulong H0, H1, H2, H3, H4, H5, H6, H7;
		/// <summary>
		/// Message schedule of 80 words: 16 are loaded from each block and 64 are derived from
		/// them. It is reused across blocks.
		/// </summary>
		private ulong[] W;


		/// <summary>
		/// Chooses the 512-bit variant (true) or the 384-bit variant (false) for both Reset and
		/// ToHash.
		/// </summary>
		private bool _fullSize;
		private int _hashSize;

		public override int HashSize { get { return _hashSize; } }

		// redefine some virtuals
		protected override int BlockSize { get { return 128; } }
		/// <summary>
		/// Sixteen bytes here against eight in SHA256Transform, in step with the doubled block
		/// size.
		/// </summary>
		protected override int PaddingSize { get { return 16; } } // in bytes

		// convert 64bit streams to bytes
		protected override byte[] ToHash()
		{
			// 512 / 8 gives 64 bytes and 384 / 8 gives 48 bytes, which is exactly room for H0 to
			// H5.
			var hash = new byte[this.HashSize / 8];
			WriteUInt64(hash, 0, H0);
			WriteUInt64(hash, 8, H1);
			WriteUInt64(hash, 16, H2);
			WriteUInt64(hash, 24, H3);
			WriteUInt64(hash, 32, H4);
			WriteUInt64(hash, 40, H5);
			// H6 and H7 are still computed for the 384-bit variant but not emitted, which
			// truncates the digest.
			if (_fullSize)
			{
				WriteUInt64(hash, 48, H6);
				WriteUInt64(hash, 56, H7);
			}
			return hash;
		}

		/// <summary>
		/// Initialize some variables
		/// </summary>
		public SHA512Transform(bool fullSize)
		{
			_fullSize = fullSize;
			_hashSize = fullSize ? 512 : 384; // in bits
			W = new ulong[80];

			// Reset reads _fullSize, so it has to follow the assignment above.
			this.Reset();
		}

		// read 64bit int, most significant byte first
		private ulong ReadUInt64(byte[] buffer, ref int offset)
		{
			// Each byte is widened to ulong before shifting, because C# masks int shift counts to
			// five bits and a shift of 32 or more would wrap instead of reaching the upper half.
			// Bytes 01 to 08 give 0x0102030405060708, and offset advances by 8.
			return ((((ulong)buffer[offset++]) << 56) | (((ulong)buffer[offset++]) << 48) |
					(((ulong)buffer[offset++]) << 40) | (((ulong)buffer[offset++]) << 32) |
					(((ulong)buffer[offset++]) << 24) | (((ulong)buffer[offset++]) << 16) |
					(((ulong)buffer[offset++]) << 8) | buffer[offset++]);
		}

		/// <summary>
		/// Reset SHA to its initial state (for hash reuse)
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			// W is cleared so that nothing from the previous message remains in the schedule.
			Array.Clear(W, 0, W.Length);

			if (_fullSize)
			{
				// Initial state of the 512-bit variant.
				H0 = 0x6a09e667f3bcc908;
				H1 = 0xbb67ae8584caa73b;
				H2 = 0x3c6ef372fe94f82b;
				H3 = 0xa54ff53a5f1d36f1;
				H4 = 0x510e527fade682d1;
				H5 = 0x9b05688c2b3e6c1f;
				H6 = 0x1f83d9abfb41bd6b;
				H7 = 0x5be0cd19137e2179;
			}
			else 
			{
				// Initial state of the 384-bit variant. All eight words still enter compression
				// even though only six are output.
				H0 = 0xcbbb9d5dc1059ed8;
				H1 = 0x629a292a367cd507;
				H2 = 0x9159015a3070dd17;
				H3 = 0x152fecd8f70e5939;
				H4 = 0x67332667ffc00b31;
				H5 = 0x8eb44a8768581511;
				H6 = 0xdb0c2e0d64f98fa7;
				H7 = 0x47b5481dbefa4fa4;
			}
		}

		#region SHA512 constants
		/// <summary>
		/// One constant per round, 80 in all, read as K[i].
		/// </summary>
		private static ulong[] K = new ulong[]
			{
				0x428A2F98D728AE22, 0x7137449123EF65CD, 0xB5C0FBCFEC4D3B2F, 0xE9B5DBA58189DBBC, 0x3956C25BF348B538, 0x59F111F1B605D019, 0x923F82A4AF194F9B, 0xAB1C5ED5DA6D8118,
				0xD807AA98A3030242, 0x12835B0145706FBE, 0x243185BE4EE4B28C, 0x550C7DC3D5FFB4E2, 0x72BE5D74F27B896F, 0x80DEB1FE3B1696B1, 0x9BDC06A725C71235, 0xC19BF174CF692694,
				0xE49B69C19EF14AD2, 0xEFBE4786384F25E3, 0x0FC19DC68B8CD5B5, 0x240CA1CC77AC9C65, 0x2DE92C6F592B0275, 0x4A7484AA6EA6E483, 0x5CB0A9DCBD41FBD4, 0x76F988DA831153B5,
				0x983E5152EE66DFAB, 0xA831C66D2DB43210, 0xB00327C898FB213F, 0xBF597FC7BEEF0EE4, 0xC6E00BF33DA88FC2, 0xD5A79147930AA725, 0x06CA6351E003826F, 0x142929670A0E6E70,
				0x27B70A8546D22FFC, 0x2E1B21385C26C926, 0x4D2C6DFC5AC42AED, 0x53380D139D95B3DF, 0x650A73548BAF63DE, 0x766A0ABB3C77B2A8, 0x81C2C92E47EDAEE6, 0x92722C851482353B,
				0xA2BFE8A14CF10364, 0xA81A664BBC423001, 0xC24B8B70D0F89791, 0xC76C51A30654BE30, 0xD192E819D6EF5218, 0xD69906245565A910, 0xF40E35855771202A, 0x106AA07032BBD1B8,
				0x19A4C116B8D2D0C8, 0x1E376C085141AB53, 0x2748774CDF8EEB99, 0x34B0BCB5E19B48A8, 0x391C0CB3C5C95A63, 0x4ED8AA4AE3418ACB, 0x5B9CCA4F7763E373, 0x682E6FF3D6B2B8A3,
				0x748F82EE5DEFB2FC, 0x78A5636F43172F60, 0x84C87814A1F0AB72, 0x8CC702081A6439EC, 0x90BEFFFA23631E28, 0xA4506CEBDE82BDE9, 0xBEF9A3F7B2C67915, 0xC67178F2E372532B,
				0xCA273ECEEA26619C, 0xD186B8C721C0C207, 0xEADA7DD6CDE0EB1E, 0xF57D4F7FEE6ED178, 0x06F067AA72176FBA, 0x0A637DC5A2C898A6, 0x113F9804BEF90DAE, 0x1B710B35131C471B,
				0x28DB77F523047D84, 0x32CAAB7B40C72493, 0x3C9EBE0A15C9BEBC, 0x431D67C49C100D4C, 0x4CC5D4BECB3E42B6, 0x597F299CFC657E2A, 0x5FCB6FAB3AD6FAEC, 0x6C44198C4A475817
			};
		#endregion

		#region Transformation

		// eight rounds per loop pass, rotating the working variables by renaming
		protected override void ProcessBlock(byte[] buffer, int offset)
		{
			// load into W[]
			for (int j = 0; j < 16; j++)
				W[j] = ReadUInt64(buffer, ref offset);
			// expand 
			for (int j = 16; j < 80; j++)
			{
				// σ1 of W[j-2] uses rotations by 19 and 61 and a shift by 6. σ0 of W[j-15] uses
				// rotations by 1 and 8 and a shift by 7. The sums wrap modulo 2^64, and each
				// rotation is a pair of shifts totalling 64; for example, x >> 61 | x << 3 rotates
				// right by 61.
				ulong x = W[j - 2]; ulong y = W[j - 15];
				W[j] = ((x >> 19 | x << 45) ^ (x >> 61 | x << 3) ^ (x >> 6)) + W[j - 7] +
						((y >> 1 | y << 63) ^ (y >> 8 | y << 56) ^ (y >> 7)) + W[j - 16];
			}
			ulong A = H0, B = H1, C = H2, D = H3, E = H4, F = H5, G = H6, H = H7;

			// Eight rounds per pass give 10 passes for 80 rounds. Because 80 is a multiple of
			// eight, the renaming lines up again at the end of every pass.
			for (int i = 0; i < 80; )
			{
				// round 1
				ulong SumElow = (E >> 14 | E << 50) ^ (E >> 18 | E << 46) ^ (E >> 41 | E << 23);
				// Same round as in SHA256Transform, with 64-bit Σ1 rotations by 14, 18 and 41. The
				// choice term takes F's bit wherever E has a 1 and G's bit elsewhere.
				ulong T1 = (H + SumElow + (E & (F ^ G) ^ G) + K[i] + W[i]);
				ulong SumAlow = (A >> 28 | A << 36) ^ (A >> 34 | A << 30) ^ (A >> 39 | A << 25);
				// The Σ0 rotations are 28, 34 and 39. L0R0 becomes the new a and L1R0 the new e.
				ulong L0R0 = T1 + SumAlow + ((A & (B | C)) | (B & C));
				ulong L1R0 = D + T1;

				i++;
				// round 2
				SumElow = (L1R0 >> 14 | L1R0 << 50) ^ (L1R0 >> 18 | L1R0 << 46) ^ (L1R0 >> 41 | L1R0 << 23);
				// L1R0 now plays e, E plays f, F plays g and G plays h.
				T1 = (G + SumElow + (L1R0 & (E ^ F) ^ F) + K[i] + W[i]);
				SumAlow = (L0R0 >> 28 | L0R0 << 36) ^ (L0R0 >> 34 | L0R0 << 30) ^ (L0R0 >> 39 | L0R0 << 25);
				ulong L0R1 = T1 + SumAlow + ((L0R0 & (A | B)) | (A & B));
				ulong L1R1 = C + T1;

				i++;
				// round 3
				SumElow = (L1R1 >> 14 | L1R1 << 50) ^ (L1R1 >> 18 | L1R1 << 46) ^ (L1R1 >> 41 | L1R1 << 23);
				T1 = (F + SumElow + (L1R1 & (L1R0 ^ E) ^ E) + K[i] + W[i]);
				SumAlow = (L0R1 >> 28 | L0R1 << 36) ^ (L0R1 >> 34 | L0R1 << 30) ^ (L0R1 >> 39 | L0R1 << 25);
				ulong L0R2 = T1 + SumAlow + ((L0R1 & (L0R0 | A)) | (L0R0 & A));
				ulong L1R2 = B + T1;

				i++;
				// round 4
				SumElow = (L1R2 >> 14 | L1R2 << 50) ^ (L1R2 >> 18 | L1R2 << 46) ^ (L1R2 >> 41 | L1R2 << 23);
				T1 = (E + SumElow + (L1R2 & (L1R1 ^ L1R0) ^ L1R0) + K[i] + W[i]);
				SumAlow = (L0R2 >> 28 | L0R2 << 36) ^ (L0R2 >> 34 | L0R2 << 30) ^ (L0R2 >> 39 | L0R2 << 25);
				ulong L0R3 = T1 + SumAlow + ((L0R2 & (L0R1 | L0R0)) | (L0R1 & L0R0));
				ulong L1R3 = A + T1;

				i++;
				// round 5
				SumElow = (L1R3 >> 14 | L1R3 << 50) ^ (L1R3 >> 18 | L1R3 << 46) ^ (L1R3 >> 41 | L1R3 << 23);
				T1 = (L1R0 + SumElow + (L1R3 & (L1R2 ^ L1R1) ^ L1R1) + K[i] + W[i]);
				SumAlow = (L0R3 >> 28 | L0R3 << 36) ^ (L0R3 >> 34 | L0R3 << 30) ^ (L0R3 >> 39 | L0R3 << 25);
				// From here on, results land back in D and H, C and G, B and F, and A and E, so
				// after round 8 A to H are in standard order again.
				D = T1 + SumAlow + ((L0R3 & (L0R2 | L0R1)) | (L0R2 & L0R1));
				H = L0R0 + T1;

				i++;
				// round 6
				SumElow = (H >> 14 | H << 50) ^ (H >> 18 | H << 46) ^ (H >> 41 | H << 23);
				T1 = (L1R1 + SumElow + (H & (L1R3 ^ L1R2) ^ L1R2) + K[i] + W[i]);
				SumAlow = (D >> 28 | D << 36) ^ (D >> 34 | D << 30) ^ (D >> 39 | D << 25);
				C = T1 + SumAlow + ((D & (L0R3 | L0R2)) | (L0R3 & L0R2));
				G = L0R1 + T1;

				i++;
				// round 7
				SumElow = (G >> 14 | G << 50) ^ (G >> 18 | G << 46) ^ (G >> 41 | G << 23);
				T1 = (L1R2 + SumElow + (G & (H ^ L1R3) ^ L1R3) + K[i] + W[i]);
				SumAlow = (C >> 28 | C << 36) ^ (C >> 34 | C << 30) ^ (C >> 39 | C << 25);
				B = T1 + SumAlow + ((C & (D | L0R3)) | (D & L0R3));
				F = L0R2 + T1;

				i++;
				// round 8
				SumElow = (F >> 14 | F << 50) ^ (F >> 18 | F << 46) ^ (F >> 41 | F << 23);
				T1 = (L1R3 + SumElow + (F & (G ^ H) ^ H) + K[i] + W[i]);
				SumAlow = (B >> 28 | B << 36) ^ (B >> 34 | B << 30) ^ (B >> 39 | B << 25);
				A = T1 + SumAlow + ((B & (C | D)) | (C & D));
				E = L0R3 + T1;

				i++;
			}
			// calculate new values
			H0 += A; H1 += B; H2 += C;
			// The additions wrap modulo 2^64 and carry the chain into the next block or into
			// ToHash.
			H3 += D; H4 += E; H5 += F;
			H6 += G; H7 += H;
		}
		#endregion
	}
}
