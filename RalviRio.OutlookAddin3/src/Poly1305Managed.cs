/*
 * Computes a Poly1305 tag from a 32-byte key, used either as a KeyedHashAlgorithm or through
 * Process, GetHash and Reset, and all of these share one accumulator. Input waits in a 16-byte
 * pending buffer. Each full block is added to the accumulator, multiplied by the clamped r and
 * reduced modulo P. Finalization hashes any partial block and adds s once, then sets a flag; more
 * input throws until Reset or Initialize. The tag is the low 16 bytes of the accumulator.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using Rebex.Shared.Numeric;
using Rebex.Utils; namespace Rebex.Security.Cryptography
{
    internal class Poly1305Managed : KeyedHashAlgorithm, IHashTransform
    {
        /// <summary>
        /// _r is the first key half masked by RClamp and _s is the second half; both stay fixed for
        /// the instance, so Reset clears only the accumulator and buffering.
        /// </summary>
        private readonly FixedInt _r, _s;
        private FixedInt _a;
        /// <summary>
        /// Modulus that HashBlock reduces the accumulator by after each multiply.
        /// </summary>
        private static readonly FixedInt P = new FixedInt(new ulong[] { 0xFFFFFFFFFFFFFFFBUL, 0xFFFFFFFFFFFFFFFFUL, 3ul });
        private static readonly FixedInt RClamp = new FixedInt(new ulong[] { 0x0FFFFFFC0FFFFFFFUL, 0x0FFFFFFC0FFFFFFCUL });
        private bool _finalized;
        /// <summary>
        /// Holds leftover input between HashCore calls; a block is hashed as soon as it reaches 16
        /// bytes, so at most 15 bytes wait here.
        /// </summary>
        private readonly byte[] _pending = new byte[16];
        private int _pendingCount;


        public Poly1305Managed(byte[] key)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            if (key.Length != 32)
                throw new ArgumentException("Key must have 32 bytes", nameof(key));

            _r = FixedInt.CreateLE(128, new ArrayView<byte>(key, 0, 16));
            _r.SelfAnd(RClamp);
            _s = FixedInt.CreateLE(128, new ArrayView<byte>(key, 16, 16));
            Reset();
            HashSizeValue = 16 * 8;
        }

        internal FixedInt A => _a;

        internal FixedInt R => _r;

        internal FixedInt S => _s;

        public byte[] GetHash()
        {
            var result = new byte[16];
            WriteHash(result, 0);
            return result;
        }

        public override void Initialize()
        {
            Reset();
        }

        public override int InputBlockSize => 16;

        public void Process(byte[] buffer, int offset, int count)
        {
            HashCore(buffer, offset, count);
        }

        public void Reset()
        {
            // 384 bits holds the unreduced product: an accumulator below P plus a block below
            // 2^129 stays under 2^131, and times an r below 2^128 that is under 2^259.
            _a = FixedInt.CreateZero(384);
            _finalized = false;
            _pendingCount = 0;
        }

        public void WriteHash(byte[] buf, int offset)
        {
            EnsureHashFinalized();
            _a.CopyToByteArrayLE(buf, offset, 16);
        }


        protected override void HashCore(byte[] array, int offset, int count)
        {
            if (_finalized)
                throw new InvalidOperationException("HashFinal has already been called");

            // Input is gathered into 16-byte blocks; a short final block is hashed at finalization
            // and padded through the marker bit rather than with zeros.
            for (int i = offset; i < (offset + count); )
            {
                // With 10 bytes pending and 20 arriving, take is 6, which completes a block and
                // hashes it; the next pass takes the other 14 and leaves them pending.
                var take = Math.Min(InputBlockSize - _pendingCount, offset + count - i);
                Buffer.BlockCopy(array, i, _pending, _pendingCount, take);
                _pendingCount += take;
                i += take;
                if (_pendingCount == InputBlockSize)
                {
                    HashBlock(_pending, 0, InputBlockSize);
                    _pendingCount = 0;
                }
            }
        }

        protected override byte[] HashFinal()
        {
            if (_finalized)
                throw new InvalidOperationException("HashFinal has already been called");

            // The check above makes a second HashFinal throw; without it the call would return the
            // tag again, because EnsureHashFinalized does nothing once the flag is set.
            EnsureHashFinalized();
            return GetHash();
        }

        void EnsureHashFinalized()
        {
            if (!_finalized)
            {
                if (_pendingCount > 0)
                {
                    HashBlock(_pending, 0, _pendingCount);
                    _pendingCount = 0;
                }
                // s is added with no further reduction; WriteHash keeps only the low 16 bytes, so
                // the tag is (a + s) mod 2^128.
                _a.SelfAdd(_s);
                _finalized = true;
            }
        }

        private void HashBlock(byte[] array, int ibStart, int cbSize)
        {
            var block = FixedInt.CreateLE(192, new ArrayView<byte>(array, ibStart, cbSize));
            // The marker bit sits just above the data: bit 128 for a full block, bit 40 for a
            // 5-byte tail. This keeps tails that end in zero bytes distinct.
            block.SetBit(cbSize * 8);

            _a.SelfAdd(block);
            // Using the accumulator's own width keeps the whole product before Mod reduces it.
            _a = _a.Mul(_r, _a.BitSize);
            _a = _a.Mod(P, _a.BitSize);
        }
    }
}
