/*
 * Represents fixed-width unsigned integers as arrays of 64-bit blocks, least significant block
 * first, and provides creation, hex parsing and printing, little-endian byte conversion,
 * comparison and bit masking. FixedIntExtensions supplies the arithmetic: it sizes each result
 * from a caller-given bit size and passes the raw block arrays to the NumOps_* helpers. NumOps
 * holds comparison and bit-window reads on the same layout. FixedInt is a struct wrapping an array
 * reference, so copies share blocks, and in-place methods such as SetBit or SelfLowPass change the
 * value every copy sees.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Security.Cryptography;

namespace Rebex.Shared.Numeric
{
	/// <summary>
	/// The width is fixed by the block array's length. A default instance has a null array, which
	/// only GetHashCode guards against.
	/// </summary>
	internal struct FixedInt
	{
		/// <summary>
		/// Block 0 holds bits 0..63, block 1 bits 64..127, and so on.
		/// </summary>
		private readonly ulong[] _b;

		public int BitSize
		{
			get
			{
				return _b.Length * 64;
			}
		}

		public int BlockSize
		{
			get
			{
				return _b.Length;
			}
		}

		public ulong[] Num
		{
			get
			{
				return _b;
			}
		}

		private FixedInt(int blockSize)
		{
			_b = new ulong[blockSize];
		}

		/// <summary>
		/// Stores the given array itself rather than a copy, so later writes through either
		/// reference affect both.
		/// </summary>
		public FixedInt(ulong[] n)
		{
			_b = n;
		}

		/// <summary>
		/// Sizes are whole blocks: 128 gives two blocks, and 100 is rejected.
		/// </summary>
		public static FixedInt CreateZero(int bitSize)
		{
			if (bitSize % 64 > 0)
			{
				throw new ArgumentException("Bit size must be divisible by 64");
			}
			return new FixedInt(bitSize / 64);
		}

		public static FixedInt CreateRandom(int bitSize, Func<ulong> rng)
		{
			FixedInt fi = CreateZero(bitSize);
			for (int i = 0; i < fi.BlockSize; i++)
			{
				fi._b[i] = rng();
			}
			return fi;
		}

		/// <summary>
		/// Each block is filled from 8 freshly generated bytes read little-endian, so the byte
		/// order inside a block matches ToByteArrayLE.
		/// </summary>
		public static FixedInt CreateRandom(int bitSize, Action<byte[]> rng)
		{
			byte[] buf = new byte[8];
			FixedInt fi = CreateZero(bitSize);
			for (int i = 0; i < fi.BlockSize; i++)
			{
				rng(buf);
				fi._b[i] = ByteArrayHelper.ReadUInt64LE(buf, 0);
			}
			return fi;
		}

		public static FixedInt CreateRandom(int bitSize)
		{
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				// The generator is disposed only after the synchronous fill has finished.
				return CreateRandom(bitSize, rng.GetBytes);
			}
		}

		public static FixedInt Create(int bitSize, ulong value)
		{
			FixedInt n = CreateZero(bitSize);
			n._b[0] = value;
			return n;
		}

		/// <summary>
		/// Copies whole blocks, so the result zero-extends a narrower value or drops the high
		/// blocks of a wider one.
		/// </summary>
		public static FixedInt Create(int bitSize, FixedInt value)
		{
			FixedInt n = CreateZero(bitSize);
			int len = Math.Min(value.BlockSize, n.BlockSize);
			Array.Copy(value._b, n._b, len);
			return n;
		}

		public static FixedInt CreatePow2(int bitSize, int pow2)
		{
			FixedInt n = CreateZero(bitSize);
			// The bit must lie below bitSize. For example, pow2 = 70 sets bit 6 of block 1.
			n._b[pow2 / 64] = (1UL << pow2 % 64);
			return n;
		}

		/// <summary>
		/// The input must fit in bitSize. With 12 bytes, block 0 comes from bytes 0..7 and block 1
		/// from the 4 trailing bytes, read as a partial little-endian value.
		/// </summary>
		public static FixedInt CreateLE(int bitSize, Utils.ArrayView<byte> n)
		{
			FixedInt fi = CreateZero(bitSize);
			int numBlocks = n.Count / 8;
			for (int i = 0; i < numBlocks; i++)
			{
				fi._b[i] = ByteArrayHelper.ReadUInt64LE(n.Array, n.Offset + i * 8);
			}
			int rem = n.Count % 8;
			if (rem > 0)
			{
				fi._b[numBlocks] = ByteArrayHelper.ReadUInt64LEPartial(n.Array, n.Offset + numBlocks * 8, rem);
			}

			return fi;
		}

		/// <summary>
		/// Cuts fixed-length chunks from the right end toward the prefix, then yields any shorter
		/// leftover next to the prefix. For a 22-character "0x…" string with length 16, it yields
		/// characters 6..21 and then 2..5.
		/// </summary>
		private static IEnumerable<string> SplitByLengthBackwards(string s, int length, int prefixLength)
		{
			int i;
			for (i = s.Length - length; i >= prefixLength; i -= length)
			{
				yield return s.Substring(i, length);
			}
			int zz = (s.Length - prefixLength) % length;
			if (zz > 0)
			{
				yield return s.Substring(prefixLength, zz);
			}

		}

		/// <summary>
		/// Only hex input with a "0x" prefix is accepted. Chunks arrive least significant first, so
		/// they fill blocks 0, 1, … in order.
		/// </summary>
		public static FixedInt Parse(int bitSize, string n)
		{
			if (n.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
			{
				FixedInt fi = CreateZero(bitSize);
				int xx = 0;
				foreach (string blockHex in SplitByLengthBackwards(n, 16, 2))
				{
					ulong block = ulong.Parse(blockHex, NumberStyles.HexNumber);
					fi._b[xx++] = block;
				}
				return fi;
			}

			throw new FormatException("Number format is not supported");

		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (obj.GetType() != typeof(FixedInt))
			{
				return false;
			}
			// Equality is numeric, so values of different widths compare equal when the extra high
			// blocks are zero.
			return ((FixedInt)obj).CompareTo(this) == 0;
		}

		public static bool operator ==(FixedInt n1, FixedInt n2)
		{
			return n1.CompareTo(n2) == 0;
		}

		public static bool operator !=(FixedInt n1, FixedInt n2)
		{
			return !(n1 == n2);
		}

		public override int GetHashCode()
		{
			if (_b == null)
			{
				return 0;
			}
			// High zero blocks are skipped so that numerically equal values of different widths
			// hash alike, consistent with Equals.
			int top = _b.Length - 1;
			while (top >= 0 && _b[top] == 0)
			{
				top--;
			}
			int hash = 0;
			for (int i = 0; i <= top; i++)
			{
				hash = unchecked(hash * 31 + _b[i].GetHashCode());
			}
			return hash;
		}

		public byte[] ToByteArrayLE()
		{
			return ToByteArrayLE(BlockSize * 8);
		}

		public byte[] ToByteArrayLE(int numBytes)
		{
			byte[] buf = new byte[numBytes];
			CopyToByteArrayLE(buf, 0, numBytes);
			return buf;
		}

        /// <summary>
        /// Writes only the first numBytes/8 blocks, each little-endian, so a shorter count
        /// truncates the high blocks.
        /// </summary>
        public void CopyToByteArrayLE(byte[] buf, int offset, int numBytes)
		{
			Common.CheckBuffer(buf, "buf", offset, "offset", numBytes, "numBytes");
			if (numBytes % 8 > 0)
			{
				throw new ArgumentException("numBytes must be divisible by 64");
			}
			for (int i = 0; i < numBytes / 8; i++)
			{
				ulong val = _b[i];
				ByteArrayHelper.WriteUInt64LE(buf, offset + i * 8, val);
			}
		}

		/// <summary>
		/// The most significant nonzero block is printed without padding and every lower block as
		/// 16 digits. Blocks [5, 1] give "0x1" followed by "0000000000000005", and all-zero input
		/// gives "0x0".
		/// </summary>
		public static string ToHexStringLE(ulong[] num)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("0x");
			bool skipFirstZeroBlocks = false;
			for (int i = num.Length - 1; i >= 0; i--)
			{
				if (skipFirstZeroBlocks)
				{
					sb.Append(num[i].ToString("x16"));
				}
				else
				{
					if (num[i] > 0)
					{
						sb.Append(num[i].ToString("x"));
						skipFirstZeroBlocks = true;
					}
				}
			}
			if (sb.Length == 2)
			{
				sb.Append("0");
			}
			return sb.ToString();
		}

		public string ToHexString()
		{
			return FixedInt.ToHexStringLE(_b);
		}

		public override string ToString()
		{
			return ToHexString();
		}

		public int CompareTo(FixedInt n)
		{
			return NumOps.CompareToLE(_b, n._b);
		}

		public FixedInt Clone()
		{
			return new FixedInt((ulong[])_b.Clone());
		}

		public void SetBit(int bit)
		{
			_b[bit / 64] |= 1UL << bit % 64;
		}

		public void SetZero()
		{
			Array.Clear(_b, 0, BlockSize);
		}

		/// <summary>
		/// Keeps only the low bits. For bits = 70, blocks 2 and up are cleared and block 1 is
		/// masked with MaxValue &gt;&gt; 58, leaving its low 6 bits. For bits = 64, the mask is
		/// skipped because shifting by 64 would not clear anything.
		/// </summary>
		public void SelfLowPass(int bits)
		{
			int mod = bits % 64;
			int max = bits / 64;
			if (mod == 0)
			{
				for (int i = max; i < BlockSize; i++)
				{
					_b[i] = 0;
				}
				return;
			}
			for (int i = max + 1; i < BlockSize; i++)
			{
				_b[i] = 0;
			}
			_b[max] &= ulong.MaxValue >> 64 - mod;
		}
	}

	internal static class FixedIntExtensions
	{
		/// <summary>
		/// The result takes resBitSize, with addend1 copied in and then truncated or zero-extended
		/// before addend2 is added in place.
		/// </summary>
		public static FixedInt Add(this FixedInt addend1, FixedInt addend2, int resBitSize)
		{
			FixedInt result = FixedInt.Create(resBitSize, addend1);
			result.SelfAdd(addend2);
			return result;
		}

		public static void SelfAdd(this FixedInt acc, FixedInt addend)
		{
			NumOps_Add.AddAccLE(acc.Num, addend.Num);
		}

		public static void SelfAdd(this FixedInt acc, ulong addend)
		{
			NumOps_Add.AddPow64AccLE(acc.Num, addend, 0);
		}

		public static void SelfAnd(this FixedInt acc, FixedInt n)
		{
			NumOps_Bit.AndAccLE(acc.Num, n.Num);
		}

		public static FixedInt DivRem(this FixedInt numerator, FixedInt denominator, int remainderBitSize, int quotientBitSize, out FixedInt remainder)
		{
			FixedInt quotient = FixedInt.CreateZero(quotientBitSize);
			remainder = FixedInt.CreateZero(remainderBitSize);
			NumOps_Div.DivRemLE(numerator.Num, denominator.Num, quotient.Num, remainder.Num);
			return quotient;
		}

		public static int Log2Ceil(this FixedInt n)
		{
			return NumOps_Log.Log2CeilLE(n.Num);
		}

		public static int Log2Floor(this FixedInt n)
		{
			return NumOps_Log.Log2FloorLE(n.Num);
		}

		public static FixedInt Mod(this FixedInt numerator, FixedInt denominator, int remainderBitSize)
		{
			FixedInt remainder;
			// The quotient is sized like the numerator and discarded; only the remainder is
			// returned.
			numerator.DivRem(denominator, remainderBitSize, numerator.BitSize, out remainder);
			return remainder;
		}

		public static FixedInt Mul(this FixedInt factor1, FixedInt factor2, int resBitSize)
		{
			FixedInt product = FixedInt.CreateZero(resBitSize);
			NumOps_Mul.MulLE(factor1.Num, factor2.Num, product.Num);
			return product;
		}

		public static FixedInt Mul(this FixedInt factor1, ulong factor2, int resBitSize)
		{
			FixedInt product = FixedInt.CreateZero(resBitSize);
			// The product starts at zero, so accumulating factor1 × factor2 at block offset 0
			// yields just the product.
			NumOps_Mul.AddMulPow64AccLE(product.Num, factor1.Num, factor2, 0);
			return product;
		}

		public static void SelfLSh(this FixedInt n, int bits)
		{
			NumOps_Bit.LShSelfLE(n.Num, bits);
		}

		public static void SelfRSh(this FixedInt n, int bits)
		{
			NumOps_Bit.RShSelfLE(n.Num, bits);
		}

		public static void SelfSub(this FixedInt n, ulong subtrahend)
		{
			NumOps_Sub.SubPow64AccLE(n.Num, subtrahend, 0);
		}

		public static void SelfSub(this FixedInt n, FixedInt subtrahend)
		{
			NumOps_Sub.SubAccLE(n.Num, subtrahend.Num);
		}
	}

	internal static class NumOps
	{
		/// <summary>
		/// If n1 is shorter, the arguments are swapped and the sign flipped. Then any nonzero block
		/// above the shorter length decides, and otherwise the shared blocks are compared from the
		/// top down.
		/// </summary>
		public static int CompareToLE(ulong[] n1, ulong[] n2)
		{
			if (n1.Length < n2.Length)
			{
				return -CompareToLE(n2, n1);
			}
			for (int i = n2.Length; i < n1.Length; i++)
			{
				if (n1[i] > 0)
				{
					return 1;
				}
			}
			for (int i2 = n2.Length - 1; i2 >= 0; i2--)
			{
				int res = n1[i2].CompareTo(n2[i2]);
				if (res != 0)
				{
					return res;
				}
			}
			return 0;
		}

		/// <summary>
		/// Writes output.Count/4 words starting at input[startIndex], each as 4 little-endian
		/// bytes.
		/// </summary>
		public static void ConvertTo8BitLE(uint[] input, int startIndex, Utils.ArrayView<byte> output)
		{
			if (output.Count % 4 > 0)
			{
				throw new NotSupportedException("Output count must be divisible by 4");
			}
			if (output.Count / 4 > input.Length - startIndex)
			{
				throw new ArgumentOutOfRangeException("input", "Insufficient arr length");
			}
			for (int i = 0; i < output.Count / 4; i++)
			{
				ByteArrayHelper.WriteUInt32LE(output.Array, output.Offset + i * 4, input[startIndex + i]);
			}
		}

		public static uint Read32LoBitLE(ulong[] arr, int bitIndex)
		{
			int blockIndex = bitIndex / 64;
			ulong low = arr[blockIndex];
			int blockBitShift = bitIndex % 64;
			// Below offset 32, all 32 wanted bits lie in the current block. Otherwise they spill
			// into the next block, which counts as zero past the array's end.
			if (blockBitShift < 32)
			{
				return (uint)(low >> blockBitShift);
			}
			ulong high = (ulong)((blockIndex + 1 < arr.Length) ? ((long)arr[blockIndex + 1]) : 0L);
			return (uint)(low >> bitIndex | high << 64 - bitIndex);
		}

		public static ulong Read64LoBitLE(ulong[] arr, int bitIndex)
		{
			int blockIndex = bitIndex / 64;
			ulong low = arr[blockIndex];
			int blockBitShift = bitIndex % 64;
			// An offset of zero returns the block directly. This matters because C# masks a 64-bit
			// shift count to 6 bits, so high << 64 would not clear and would OR the next block in.
			if (blockBitShift == 0)
			{
				return low;
			}
			ulong high = (blockIndex + 1 < arr.Length) ? arr[blockIndex + 1] : 0uL;
			// For bitIndex = 72, the result is block 1 shifted right by 8, combined with block 2
			// shifted left by 56.
			return low >> blockBitShift | high << 64 - blockBitShift;
		}
	}
}
