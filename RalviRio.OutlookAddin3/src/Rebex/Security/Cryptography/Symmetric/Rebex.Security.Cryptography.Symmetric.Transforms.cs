/*
 * Provides managed building blocks for counter-mode encryption and for GCM's multiplication by H.
 * CtrTransform builds a keystream by encrypting successive counter blocks with a wrapped block
 * encryptor and XORs it into the data. The GcmCore subclasses implement MULT_H in different ways.
 * GcmCore0 walks X bit by bit. GcmCore2, GcmCore4 and GcmCore8 build per-key lookup tables once,
 * on first use, and then XOR one table entry per 2-, 4- or 8-bit chunk of X. GcmManaged picks one
 * of these from the static Strategy value.
 */
using System;
using System.Security.Cryptography;


namespace Rebex.Security.Cryptography.Symmetric
{
    /// <summary>
    /// Counter-mode wrapper: only whole blocks are accepted, and the final-block call is not
    /// supported.
    /// </summary>
    internal class CtrTransform : ICryptoTransform
    {
        private readonly int _blockSize;

        private readonly ICryptoTransform _encryptor;

        /// <summary>
        /// The caller's array is kept by reference and advanced in place, so the caller's counter
        /// moves too, and later calls continue the keystream.
        /// </summary>
        private readonly byte[] _counter;

        private readonly byte[] _buffer;

        public CtrTransform(ICryptoTransform transform, byte[] counter)
        {
            _blockSize = counter.Length;
            _counter = counter;
            _encryptor = transform;
            // Rounds 4096 down to a whole number of blocks, e.g. 16-byte blocks give 4096 bytes
            // and 12-byte blocks give 4092.
            _buffer = new byte[4096 / _blockSize * _blockSize];
        }

        public bool CanReuseTransform => _encryptor.CanReuseTransform;

        public bool CanTransformMultipleBlocks => _encryptor.CanTransformMultipleBlocks;

        public int InputBlockSize => _encryptor.InputBlockSize;

        public int OutputBlockSize => _encryptor.OutputBlockSize;

        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            if (inputCount % _blockSize != 0)
            {
                throw new ArgumentException("Input size must be divisible by block size");
            }

            int ret = inputCount;

            while (inputCount > 0)
            {
                // Large inputs are handled in buffer-sized rounds, each filled with consecutive
                // counter blocks and then encrypted in one call.
                int count = Math.Min(_buffer.Length, inputCount);

                int j = 0;
                int i = count;

                while (i > 0)
                {
                    Array.Copy(_counter, 0, _buffer, j, _blockSize);
                    j += _blockSize;
                    i -= _blockSize;

                    // Big-endian increment with carry: a byte that wraps to 0 moves the carry one
                    // byte to the left, e.g. ...00 FF becomes ...01 00.
                    for (int pos = _blockSize - 1; pos >= 0; pos--)
                    {
                        ref byte value = ref _counter[pos];
                        value++;
                        if (value > 0)
                        {
                            break;
                        }
                    }
                }

                // Encrypts the counter blocks in place, so _buffer now holds the keystream for
                // this round.
                _encryptor.TransformBlock(_buffer, 0, count, _buffer, 0);

                for (int pos = 0; pos < count; pos++)
                {
                    outputBuffer[outputOffset++] = (byte)(inputBuffer[inputOffset++] ^ _buffer[pos]);
                }

                inputCount -= count;
            }

            return ret;
        }

        public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            throw new NotSupportedException();
        }

        public void Dispose()
        {
            if (_encryptor != null)
                _encryptor.Dispose();
        }
    }


    /// <summary>
    /// Table-free variant that handles X one bit at a time.
    /// </summary>
    internal class GcmCore0 : GcmCore
    {
        public GcmCore0(ICryptoTransform encryptor)
            : base(encryptor)
        {
        }

        protected override void MULT_H(byte[] X, byte[] output)
        {
            MULT(X, H, output);
        }

        private void MULT(byte[] X, byte[] Y, byte[] output)
        {
            // byteIdx and bitIdx form a cursor over X, starting at the most significant bit of
            // byte 0.
            int byteIdx = 0;
            int bitIdx = 0x80;
            if (IsBitSetFast(X, ref byteIdx, ref bitIdx))
            {
                Buffer.BlockCopy(Y, 0, Z, 0, 16);
            }
            else
            {
                Array.Clear(Z, 0, 16);
            }
            // V starts as Y passed through MULT_P1, and after each further bit it is passed
            // through MULT_P1 again.
            MULT_P1(Y, 0, V, 0);
            // Bit 0 is read before the loop, bits 1 through 126 inside it, and bit 127 after it,
            // so all 128 bits are used.
            for (int i = 1; i < 127; i++)
            {
                if (IsBitSetFast(X, ref byteIdx, ref bitIdx))
                {
                    XorNonOverlap(Z, V, Z);
                }
                MULT_P1(V, 0, V, 0);
            }
            // The last set bit writes straight into output, which saves a copy out of Z.
            if (IsBitSetFast(X, ref byteIdx, ref bitIdx))
            {
                XorNonOverlap(Z, V, output);
            }
            else
            {
                Buffer.BlockCopy(Z, 0, output, 0, 16);
            }
        }

        private static bool IsBitSetFast(byte[] X, ref int byteIdx, ref int bitIdx)
        {
            bool ret = (X[byteIdx] & bitIdx) != 0;
            // After the lowest bit (mask 1) the cursor moves to the next byte's top bit, 0x80.
            if (bitIdx == 1)
            {
                byteIdx++;
                bitIdx = 0x80;
            }
            else
            {
                bitIdx >>= 1;
            }

            return ret;
        }
    }


    internal abstract class GcmLookupTables : GcmCore
    {
        protected byte[] M0;

        /// <summary>
        /// Number of bits of X that one table lookup covers.
        /// </summary>
        protected readonly int M0_TABLE_BITS;

        /// <summary>
        /// One table per chunk of X, e.g. 8 bits give 16 tables and 2 bits give 64.
        /// </summary>
        protected readonly int M0_TABLES;

        protected readonly int M0_SIZE;

        /// <summary>
        /// Each table holds M0_SIZE entries of 16 bytes, which is 2^(bits+4) bytes, so this shift
        /// gives a table's byte offset.
        /// </summary>
        protected readonly int M0_TABLE_OFFSET_BITS;


        protected readonly MULT_N _multN;
        /// <summary>
        /// The subclasses pass static method groups, as a constructor initializer cannot refer to
        /// the instance.
        /// </summary>
        protected delegate void MULT_N(byte[] X, int offsetX, byte[] output, int offset);

        protected GcmLookupTables(ICryptoTransform encryptor, int M0_table_bits, MULT_N multN)
            : base(encryptor)
        {
            M0_TABLE_BITS = M0_table_bits;
            M0_TABLES = 128 / M0_table_bits;
            M0_SIZE = 1 << M0_table_bits;
            M0_TABLE_OFFSET_BITS = M0_table_bits + 4;
            _multN = multN;
        }


        /// <summary>
        /// Builds the tables lazily, only once per instance, so the cost is paid on the first
        /// MULT_H call.
        /// </summary>
        protected void InitM0()
        {
            if (M0 != null)
            {
                return;
            }

            // Table size is M0_TABLES × M0_SIZE × 16 bytes, e.g. 65536 bytes for 8 bits and 4096
            // for 2 bits. Entry 0 of each table stays zero from allocation.
            M0 = new byte[M0_TABLES * M0_SIZE * 16];

            for (int table = 0; table < M0_TABLES; table++)
            {
                if (table == 0)
                {
                    // In table 0, H goes into the entry for the chunk's top bit. Each lower
                    // single-bit entry i is then MULT_P1 of entry 2i, going downward.
                    M0CopyFrom(H, 0, table, M0_SIZE / 2);
                    for (int i = M0_SIZE / 4; i > 0; i >>= 1)
                    {
                        MULT_P1(M0, M0Idx(table, i << 1), M0, M0Idx(table, i));
                    }
                }
                else
                {
                    for (int i = 1; i <= (M0_SIZE / 2); i <<= 1)
                    {
                        // In later tables, each single-bit entry comes from the same entry of the
                        // previous table through _multN.
                        _multN(M0, M0Idx(table - 1, i), M0, M0Idx(table, i));
                    }
                }

                // Combined entries are built by XOR: entry modifier+i = entry modifier XOR entry
                // i. For 2 bits this only fills entry 3 from entries 2 and 1.
                for (int modifier = 2; modifier <= (M0_SIZE / 2); modifier <<= 1)
                {
                    for (int i = 1; i < modifier; i++)
                    {
                        ByteArrayHelper.Xor(M0, M0Idx(table, modifier), M0, M0Idx(table, i), M0, M0Idx(table, modifier + i), 16);
                    }
                }
            }
        }

        protected int M0Idx(int table, int idx)
        {
            // Example with 4 bits: table 2, entry 3 is at (2 << 8) + (3 << 4) = 560.
            return (table << M0_TABLE_OFFSET_BITS) + (idx << 4);
        }

        protected void M0CopyFrom(byte[] source, int offset, int table, int idx)
        {
            Buffer.BlockCopy(source, offset, M0, M0Idx(table, idx), 16);
        }

        protected void M0CopyTo(int table, int idx, byte[] output, int offset)
        {
            Buffer.BlockCopy(M0, M0Idx(table, idx), output, offset, 16);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !_disposed && M0 != null)
            {
                // Zeroes the tables, which are derived from H, before dropping them. A later
                // InitM0 would rebuild them if the instance were still used.
                Array.Clear(M0, 0, M0.Length);
                M0 = null;
            }

            base.Dispose(disposing);
        }
    }

    internal class GcmCore2 : GcmLookupTables
    {
        public GcmCore2(ICryptoTransform encryptor)
            : base(encryptor, 2, MULT_P2)
        {
        }

        protected override void MULT_H(byte[] X, byte[] output)
        {
            InitM0();
            var idx = 0;
            // Chunk k of X, taken from the high bits down, selects an entry in table k. The first
            // lookup overwrites Z, which resets it from any earlier call.
            M0CopyTo(idx++, (X[0] >> 6), Z, 0);
            XorNonOverlap(M0, M0Idx(idx++, ((X[0] >> 4) & 0x03)), Z, 0, Z, 0);
            XorNonOverlap(M0, M0Idx(idx++, ((X[0] >> 2) & 0x03)), Z, 0, Z, 0);
            XorNonOverlap(M0, M0Idx(idx++, ((X[0] >> 0) & 0x03)), Z, 0, Z, 0);
            // Bytes 1 to 14 give 56 lookups, plus 4 for byte 0 and 4 for byte 15, which makes 64
            // tables.
            for (int i = 1; i < 15; i++)
            {
                XorNonOverlap(M0, M0Idx(idx++, ((X[i] >> 6) & 0x03)), Z, 0, Z, 0);
                XorNonOverlap(M0, M0Idx(idx++, ((X[i] >> 4) & 0x03)), Z, 0, Z, 0);
                XorNonOverlap(M0, M0Idx(idx++, ((X[i] >> 2) & 0x03)), Z, 0, Z, 0);
                XorNonOverlap(M0, M0Idx(idx++, ((X[i] >> 0) & 0x03)), Z, 0, Z, 0);
            }

            XorNonOverlap(M0, M0Idx(idx++, ((X[15] >> 6) & 0x03)), Z, 0, Z, 0);
            XorNonOverlap(M0, M0Idx(idx++, ((X[15] >> 4) & 0x03)), Z, 0, Z, 0);
            XorNonOverlap(M0, M0Idx(idx++, ((X[15] >> 2) & 0x03)), Z, 0, Z, 0);
            // The last XOR goes straight into output instead of Z.
            XorNonOverlap(M0, M0Idx(idx++, ((X[15] >> 0) & 0x03)), Z, 0, output, 0);
        }
    }

    internal class GcmCore4 : GcmLookupTables
    {
        public GcmCore4(ICryptoTransform encryptor)
            : base(encryptor, 4, MULT_P4)
        {
        }

        protected override void MULT_H(byte[] X, byte[] output)
        {
            InitM0();
            var idx = 0;
            M0CopyTo(idx++, (X[0] >> 4), Z, 0);
            XorNonOverlap(M0, M0Idx(idx++, ((X[0] >> 0) & 0x0F)), Z, 0, Z, 0);
            // 2 lookups for byte 0, 28 here and 2 for byte 15 cover all 32 tables.
            for (int i = 1; i < 15; i++)
            {
                XorNonOverlap(M0, M0Idx(idx++, ((X[i] >> 4) & 0x0F)), Z, 0, Z, 0);
                XorNonOverlap(M0, M0Idx(idx++, ((X[i] >> 0) & 0x0F)), Z, 0, Z, 0);
            }

            XorNonOverlap(M0, M0Idx(idx++, ((X[15] >> 4) & 0x0F)), Z, 0, Z, 0);
            XorNonOverlap(M0, M0Idx(idx++, ((X[15] >> 0) & 0x0F)), Z, 0, output, 0);
        }
    }

    internal class GcmCore8 : GcmLookupTables
    {
        public GcmCore8(ICryptoTransform encryptor)
            : base(encryptor, 8, MULT_P8)
        {
        }

        protected override void MULT_H(byte[] X, byte[] output)
        {
            InitM0();
            // Each whole byte X[i] indexes table i directly, so there are 16 lookups in all.
            M0CopyTo(0, (X[0]), Z, 0);
            for (int i = 1; i < 15; i++)
            {
                XorNonOverlap(M0, M0Idx(i, X[i]), Z, 0, Z, 0);
            }

            XorNonOverlap(M0, M0Idx(15, X[15]), Z, 0, output, 0);
        }
    }

    internal static class GcmManaged
    {
        internal static GcmCore CreateGcmCore(ICryptoTransform encryptor)
        {
            // Strategy is read on each call, so changing it only affects cores created later.
            var lookupTableBits = Strategy;
            return CreateGcmCore(encryptor, lookupTableBits);
        }

        internal static GcmCore CreateGcmCore(ICryptoTransform encryptor, int lookupTableBits)
        {
            switch (lookupTableBits)
            {
                case 2:
                    return new GcmCore2(encryptor);
                case 4:
                    return new GcmCore4(encryptor);
                case 8:
                    return new GcmCore8(encryptor);
                // Any value other than 2, 4 or 8, including 0, selects the bit-by-bit core with no
                // tables.
                default:
                    return new GcmCore0(encryptor);
            }
        }

        /// <summary>
        /// Public and mutable. The default of 8 uses the largest tables, at 64 KB per core.
        /// </summary>
        public static int Strategy = 8;
    }
}
