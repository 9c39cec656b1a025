/*
 * Derives key bytes by hashing a chained seed many times. Each Derive call hashes the previous
 * block, then the password, then the salt, IterationCount times, and returns one digest-sized
 * block. GetBytes first returns bytes left over from the last block. It then derives as many new
 * blocks as needed and keeps the unused tail of the final block for the next call. Changing the
 * salt or the iteration count, or calling Reset, clears this state and restarts from the first
 * block.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Rebex.Security.Cryptography
{
    /// <summary>
    /// Password-Based Key Derivation Function 1.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    internal class PBKDF1 : DeriveBytes
    {
        /// <summary>
        /// The chain value: empty after Initialize, otherwise the last derived block, which Derive
        /// puts in front of the next seed.
        /// </summary>
        IHashTransform _alg;
        int _size;
        byte[] _password;
        int _iterationCount;
        byte[] _salt;
        byte[] _hash;
        /// <summary>
        /// _buffer from _start up to _end holds derived bytes not yet returned; _start is 0
        /// whenever that window is empty.
        /// </summary>
        int _start, _end;
        byte[] _buffer;

        static byte[] ToArray(string password)
        {
            if (password == null)
                throw new ArgumentNullException("password");
            // String passwords become UTF-8 bytes before any hashing.
            return Encoding.UTF8.GetBytes(password);
        }

        public PBKDF1(HashingAlgorithmId alg, string password, byte[] salt, int iterations)
            : this(alg, ToArray(password), salt, iterations)
        {
        }

        public PBKDF1(HashingAlgorithmId alg, byte[] password, byte[] salt, int iterations)
        {
            if (password == null)
                throw new ArgumentNullException("password");

            // _size is the digest length in bytes, which is the size of each derived block and of
            // _buffer.
            _alg = new HashingAlgorithm(alg).CreateTransform();
            _size = _alg.HashSize / 8;
            // The password array is kept as given, not copied, so if the caller later changes it,
            // the derived output changes too.
            _password = password;
            Salt = salt;
            IterationCount = iterations;
            Initialize();
        }

        byte[] Derive()
        {
            // On the first call the seed is the password then the salt; on later calls it is the
            // previous block, the password, then the salt, so blocks form a chain.
            var seed = new byte[_hash.Length + _password.Length + _salt.Length];
            _hash.CopyTo(seed, 0);
            _password.CopyTo(seed, _hash.Length);
            _salt.CopyTo(seed, _hash.Length + _password.Length);
            _hash = seed;

            // Each pass hashes the previous digest and resets the transform before the next pass;
            // an iteration count of 1 gives a single hash of the seed.
            for (int i = 0; i < _iterationCount; i++)
            {
                _alg.Process(_hash, 0, _hash.Length);
                _hash = _alg.GetHash();
                _alg.Reset();
            }
            return _hash;
        }

        void Initialize()
        {
            // Clears old derived bytes before dropping them, then empties the chain and the
            // leftover window.
            if (_buffer != null)
                Array.Clear(_buffer, 0, _buffer.Length);
            _buffer = new byte[_size];
            if (_hash != null)
                Array.Clear(_hash, 0, _hash.Length);
            _hash = new byte[0];
            _start = 0;
            _end = 0;
        }

        /// <summary>
        /// Resets the state of the algorithm to its initial value.
        /// </summary>
        public override void Reset()
        {
            Initialize();
        }

        /// <summary>
        /// Returns the requested number of pseudo-random key bytes.
        /// </summary>
        /// <param name="cb">The number of pseudo-random key bytes to generate.</param>
        /// <returns>A byte array filled with pseudo-random key bytes.</returns>
        public override byte[] GetBytes(int cb)
        {
            if (cb <= 0)
                throw new ArgumentOutOfRangeException("cb");
            var output = new byte[cb];

            // l is the number of leftover bytes still unread from an earlier call.
            int l = _end - _start;
            int offset = 0;

            if (l > 0)
            {
                // The strict less-than keeps _start below _end. If cb equals l exactly, the code
                // copies everything, resets both to 0 and derives nothing.
                if (cb < l)
                {
                    Array.Copy(_buffer, _start, output, 0, cb);
                    _start += cb;
                    return output;
                }
                Array.Copy(_buffer, _start, output, 0, l);
                offset += l;
                _start = 0;
                _end = 0;
            }

            while (offset < cb)
            {
                var block = Derive();
                int remainder = cb - offset;
                // With a 20-byte digest and cb of 30, the first block fills 20 bytes. The second
                // supplies 10 and its other 10 go to _buffer, with _end at 10. A later GetBytes(4)
                // returns buffer bytes 0 to 3 and moves _start to 4.
                if (remainder > _size)
                {
                    Array.Copy(block, 0, output, offset, _size);
                    offset += _size;
                    continue;
                }
                Array.Copy(block, 0, output, offset, remainder);
                offset += remainder;
                Array.Copy(block, remainder, _buffer, _start, _size - remainder);
                _end += _size - remainder;
                return output;
            }
            return output;
        }

        /// <summary>
        /// Iteration count.
        /// </summary>
        public int IterationCount
        {
            get
            {
                return _iterationCount;
            }
            set
            {
                // The count must be at least 1; changing it restarts derivation from the first
                // block.
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("value");
                _iterationCount = value;
                Initialize();
            }
        }

        /// <summary>
        /// The salt value, as a byte array.
        /// </summary>
        public byte[] Salt
        {
            // Both the getter and the setter copy the array, so callers do not share the stored
            // salt.
            get { return (byte[])_salt.Clone(); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                // A salt shorter than 8 bytes is rejected; a valid new salt restarts derivation.
                if (value.Length < 8)
                    throw new ArgumentException("Not enough data.", "value");
                _salt = (byte[])value.Clone();
                Initialize();
            }
        }
    }
}
