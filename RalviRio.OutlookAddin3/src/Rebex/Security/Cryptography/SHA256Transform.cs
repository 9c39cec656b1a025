/*
 * Computes SHA-256 or, when fullSize is false, SHA-224 by compressing 64-byte blocks into eight
 * 32-bit state words. The constructor records the variant and then calls Reset, which loads that
 * variant's initial state. ProcessBlock folds each block into H0 to H7, and ToHash writes the
 * state out as a 32- or 28-byte result. ProcessBlock, ToHash, BlockSize and PaddingSize override
 * members of the SHA2Transform base. All state lives in instance fields, so one instance handles
 * one message at a time.
 */
using System;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// SHA-256 implementation
	/// </summary>
	internal class SHA256Transform : SHA2Transform
	{
		// SHA256 state
		private uint H0, H1, H2, H3, H4, H5, H6, H7;
		/// <summary>
		/// Message schedule of 64 words: 16 are loaded from the block and 48 are derived from them.
		/// It is allocated once in the constructor and overwritten by every ProcessBlock call.
		/// </summary>
		private uint[] W;


		/// <summary>
		/// True selects the 256-bit variant and false the 224-bit one. It decides both the initial
		/// state in Reset and how many words ToHash emits.
		/// </summary>
		private bool _fullSize;
		private int _hashSize;

		public override int HashSize { get { return _hashSize; } }


		// redefine some virtuals
		protected override int BlockSize { get { return 64; } }
		protected override int PaddingSize { get { return 8; } } // in bytes

		// convert 32bit streams to bytes
		protected override byte[] ToHash()
		{
			// HashSize / 8 gives 32 bytes for the full variant and 28 for the short one, so the
			// short array has room for only seven words.
			var hash = new byte[this.HashSize / 8];
			WriteUInt32(hash, 0, H0);
			WriteUInt32(hash, 4, H1);
			WriteUInt32(hash, 8, H2);
			WriteUInt32(hash, 12, H3);
			WriteUInt32(hash, 16, H4);
			WriteUInt32(hash, 20, H5);
			WriteUInt32(hash, 24, H6);
			// H7 is still computed in the 224-bit variant but left out here, which truncates the
			// output.
			if (_fullSize)
				WriteUInt32(hash, 28, H7);
			return hash;
		}

		/// <summary>
		/// Initialize some variables
		/// </summary>
		public SHA256Transform(bool fullSize)
		{
			_fullSize = fullSize;
			_hashSize = fullSize ? 256 : 224; // in bits
			W = new uint[64];

			// Reset picks the initial state from _fullSize, so it must run after that field is
			// assigned.
			this.Reset();
		}

		// read 32bit int, most significant byte first
		private uint ReadUInt32(byte[] buffer, ref int offset)
		{
			// Assembles a big-endian word, so bytes 01 02 03 04 give 0x01020304. The ref offset
			// advances by 4, so successive calls walk through the block. Shifting a byte by 24 in
			// int arithmetic can set the sign bit, and the cast to uint keeps that bit pattern.
			return (uint)((buffer[offset++] << 24) | (buffer[offset++] << 16) | (buffer[offset++] << 8) | (buffer[offset++]));
		}

		/// <summary>
		/// Reset SHA to its initial state (for hash reuse)
		/// </summary>
		public override void Reset()
		{
			// The base reset runs first. W is then cleared so that no schedule words from the
			// previous message are left over.
			base.Reset();
			Array.Clear(W, 0, W.Length);

			if (_fullSize)
			{
				// Initial state of the 256-bit variant.
				H0 = 0x6a09e667;
				H1 = 0xbb67ae85;
				H2 = 0x3c6ef372;
				H3 = 0xa54ff53a;
				H4 = 0x510e527f;
				H5 = 0x9b05688c;
				H6 = 0x1f83d9ab;
				H7 = 0x5be0cd19;
			}
			else
			{
				// Initial state of the 224-bit variant. All eight words still take part in
				// compression.
				H0 = 0xc1059ed8;
				H1 = 0x367cd507;
				H2 = 0x3070dd17;
				H3 = 0xf70e5939;
				H4 = 0xffc00b31;
				H5 = 0x68581511;
				H6 = 0x64f98fa7;
				H7 = 0xbefa4fa4;
			}
		}
		#region SHA256 constants

		/// <summary>
		/// One constant per round, 64 in all, read as K[i] by the round counter in ProcessBlock.
		/// </summary>
		private static uint[] K = new uint[] 
			{
				0x428A2F98, 0x71374491, 0xB5C0FBCF, 0xE9B5DBA5, 0x3956C25B, 0x59F111F1, 0x923F82A4, 0xAB1C5ED5, 
				0xD807AA98, 0x12835B01, 0x243185BE, 0x550C7DC3, 0x72BE5D74, 0x80DEB1FE, 0x9BDC06A7, 0xC19BF174, 
				0xE49B69C1, 0xEFBE4786, 0x0FC19DC6, 0x240CA1CC, 0x2DE92C6F, 0x4A7484AA, 0x5CB0A9DC, 0x76F988DA, 
				0x983E5152, 0xA831C66D, 0xB00327C8, 0xBF597FC7, 0xC6E00BF3, 0xD5A79147, 0x06CA6351, 0x14292967, 
				0x27B70A85, 0x2E1B2138, 0x4D2C6DFC, 0x53380D13, 0x650A7354, 0x766A0ABB, 0x81C2C92E, 0x92722C85, 
				0xA2BFE8A1, 0xA81A664B, 0xC24B8B70, 0xC76C51A3, 0xD192E819, 0xD6990624, 0xF40E3585, 0x106AA070, 
				0x19A4C116, 0x1E376C08, 0x2748774C, 0x34B0BCB5, 0x391C0CB3, 0x4ED8AA4A, 0x5B9CCA4F, 0x682E6FF3, 
				0x748F82EE, 0x78A5636F, 0x84C87814, 0x8CC70208, 0x90BEFFFA, 0xA4506CEB, 0xBEF9A3F7, 0xC67178F2
			};
		#endregion

		#region Transformation
		// eight rounds per loop pass, rotating the working variables by renaming
		protected override void ProcessBlock(byte[] buffer, int offset)
		{
			// load into W[]
			for (int j = 0; j < 16; j++)
				W[j] = ReadUInt32(buffer, ref offset);
			// expand 
			for (int j = 16; j < 64; j++)
			{
				// Each new word adds σ1 of W[j-2] (rotations by 17 and 19, shift by 10), W[j-7],
				// σ0 of W[j-15] (rotations by 7 and 18, shift by 3) and W[j-16], wrapping modulo
				// 2^32. Each rotation is a pair of shifts totalling 32; for example, x >> 17 | x
				// << 15 rotates right by 17.
				uint x = W[j - 2]; uint y = W[j - 15];
				W[j] = ((x >> 17 | x << 15) ^ (x >> 19 | x << 13) ^ (x >> 10)) + W[j - 7] +
						((y >> 7 | y << 25) ^ (y >> 18 | y << 14) ^ (y >> 3)) + W[j - 16];
			}
			// The working variables start from the chaining state. The loop renames them rather
			// than shifting all eight after every round.
			uint A = H0, B = H1, C = H2, D = H3, E = H4, F = H5, G = H6, H = H7;

			// i advances eight times per pass, so 8 passes cover the 64 rounds. The unrolling
			// depends on the round count being a multiple of eight.
			for (int i = 0; i < 64; )
			{
				// round 1
				uint SumElow = (E >> 6 | E << 26) ^ (E >> 11 | E << 21) ^ (E >> 25 | E << 7);
				// T1 = h + Σ1(e) + Ch(e,f,g) + K[i] + W[i]. Here E & (F ^ G) ^ G takes F's bit
				// wherever E has a 1 and G's bit wherever E has a 0.
				uint T1 = (H + SumElow + (E & (F ^ G) ^ G) + K[i] + W[i]);
				uint SumAlow = (A >> 2 | A << 30) ^ (A >> 13 | A << 19) ^ (A >> 22 | A << 10);
				// (A & (B | C)) | (B & C) is the bitwise majority of A, B and C. L0R0 becomes the
				// new a and L1R0 the new e.
				uint L0R0 = T1 + SumAlow + ((A & (B | C)) | (B & C));
				uint L1R0 = D + T1;

				i++;
				// round 2
				SumElow = (L1R0 >> 6 | L1R0 << 26) ^ (L1R0 >> 11 | L1R0 << 21) ^ (L1R0 >> 25 | L1R0 << 7);
				// The roles have moved one place: L1R0 now acts as e, E as f, F as g and G as h.
				T1 = (G + SumElow + (L1R0 & (E ^ F) ^ F) + K[i] + W[i]);
				SumAlow = (L0R0 >> 2 | L0R0 << 30) ^ (L0R0 >> 13 | L0R0 << 19) ^ (L0R0 >> 22 | L0R0 << 10);
				uint L0R1 = T1 + SumAlow + ((L0R0 & (A | B)) | (A & B));
				uint L1R1 = C + T1;

				i++;
				// round 3
				SumElow = (L1R1 >> 6 | L1R1 << 26) ^ (L1R1 >> 11 | L1R1 << 21) ^ (L1R1 >> 25 | L1R1 << 7);
				T1 = (F + SumElow + (L1R1 & (L1R0 ^ E) ^ E) + K[i] + W[i]);
				SumAlow = (L0R1 >> 2 | L0R1 << 30) ^ (L0R1 >> 13 | L0R1 << 19) ^ (L0R1 >> 22 | L0R1 << 10);
				uint L0R2 = T1 + SumAlow + ((L0R1 & (L0R0 | A)) | (L0R0 & A));
				uint L1R2 = B + T1;

				i++;
				// round 4
				SumElow = (L1R2 >> 6 | L1R2 << 26) ^ (L1R2 >> 11 | L1R2 << 21) ^ (L1R2 >> 25 | L1R2 << 7);
				T1 = (E + SumElow + (L1R2 & (L1R1 ^ L1R0) ^ L1R0) + K[i] + W[i]);
				SumAlow = (L0R2 >> 2 | L0R2 << 30) ^ (L0R2 >> 13 | L0R2 << 19) ^ (L0R2 >> 22 | L0R2 << 10);
				uint L0R3 = T1 + SumAlow + ((L0R2 & (L0R1 | L0R0)) | (L0R1 & L0R0));
				uint L1R3 = A + T1;

				i++;
				// round 5
				SumElow = (L1R3 >> 6 | L1R3 << 26) ^ (L1R3 >> 11 | L1R3 << 21) ^ (L1R3 >> 25 | L1R3 << 7);
				T1 = (L1R0 + SumElow + (L1R3 & (L1R2 ^ L1R1) ^ L1R1) + K[i] + W[i]);
				SumAlow = (L0R3 >> 2 | L0R3 << 30) ^ (L0R3 >> 13 | L0R3 << 19) ^ (L0R3 >> 22 | L0R3 << 10);
				// From round 5 on, results land back in D and H, then C and G, B and F, and
				// finally A and E. After round 8, A to H therefore hold a to h in their usual
				// places, and the next pass starts unchanged.
				D = T1 + SumAlow + ((L0R3 & (L0R2 | L0R1)) | (L0R2 & L0R1));
				H = L0R0 + T1;

				i++;
				// round 6
				SumElow = (H >> 6 | H << 26) ^ (H >> 11 | H << 21) ^ (H >> 25 | H << 7);
				T1 = (L1R1 + SumElow + (H & (L1R3 ^ L1R2) ^ L1R2) + K[i] + W[i]);
				SumAlow = (D >> 2 | D << 30) ^ (D >> 13 | D << 19) ^ (D >> 22 | D << 10);
				C = T1 + SumAlow + ((D & (L0R3 | L0R2)) | (L0R3 & L0R2));
				G = L0R1 + T1;

				i++;
				// round 7
				SumElow = (G >> 6 | G << 26) ^ (G >> 11 | G << 21) ^ (G >> 25 | G << 7);
				T1 = (L1R2 + SumElow + (G & (H ^ L1R3) ^ L1R3) + K[i] + W[i]);
				SumAlow = (C >> 2 | C << 30) ^ (C >> 13 | C << 19) ^ (C >> 22 | C << 10);
				B = T1 + SumAlow + ((C & (D | L0R3)) | (D & L0R3));
				F = L0R2 + T1;

				i++;
				// round 8
				SumElow = (F >> 6 | F << 26) ^ (F >> 11 | F << 21) ^ (F >> 25 | F << 7);
				T1 = (L1R3 + SumElow + (F & (G ^ H) ^ H) + K[i] + W[i]);
				SumAlow = (B >> 2 | B << 30) ^ (B >> 13 | B << 19) ^ (B >> 22 | B << 10);
				A = T1 + SumAlow + ((B & (C | D)) | (C & D));
				E = L0R3 + T1;

				i++;
			}
			// calculate new values
			H0 += A; H1 += B; H2 += C;
			// The additions wrap modulo 2^32. H0 to H7 carry the chain into the next block or into
			// ToHash.
			H3 += D; H4 += E; H5 += F;
			H6 += G; H7 += H;
		}
		#endregion


	}
}
