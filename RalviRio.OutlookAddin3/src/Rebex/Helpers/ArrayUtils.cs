using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;

namespace Rebex.Helpers
{
    /// <summary>
    /// Array tool functions.
    /// </summary>
    internal abstract class ArrayUtils
    {
        // disallow creation of an instances of this class
        private ArrayUtils()
        {
        }

        //
        // Creates an unsigned integer from a big-endian array.
        //

        public static uint ToUInt32(byte[] buffer, int offset)
        {
            // Reads the most significant byte first, so 01 02 03 04 gives 0x01020304. The cast to
            // uint keeps the bit pattern when the top byte is 0x80 or more.
            return (uint)((buffer[offset] << 24) + (buffer[offset + 1] << 16) + (buffer[offset + 2] << 8) + buffer[offset + 3]);
        }

        //
        // Fills the buffer with crypto-random bytes.
        //

        private const int RandomBufferLength = 1024;
        /// <summary>
        /// The generator and its 1024-byte pool are created once, on first use, and shared by all
        /// callers.
        /// </summary>
        private static RandomNumberGenerator _rng;
        private static byte[] _randomBuffer;
        private static int _randomBufferAvailableBytes;

        public static void RandomFill(byte[] buffer, int offset, int count)
        {
            // I've chosen a hard locking in this method because I don't expect it to be called
            // too often. If it turned out it is called very often, it is possible to create
            // a new RandomNumberGenerator instance per every 1024(?) calls and add locking around its
            // call only. 

            if (_rng == null)
            {
                // lock on a type to avoid having a privately-known locking-instance
                lock (typeof (ArrayUtils))
                {
                    // The second check under the lock ensures that two threads racing past the
                    // first check create only one generator.
                    if (_rng == null)
                    {
                        _randomBuffer = new byte[RandomBufferLength];
                        System.Threading.Thread.MemoryBarrier();
                        _rng = CryptoHelper.CreateRandomNumberGenerator();
                    }
                }
            }

            // acquire the lock during the entire while loop, otherwise _randomBufferAvailableBytes 
            // could get changed by other thread
            lock (_rng)
            {
                // A zero or negative count returns without touching the buffer.
                while (count > 0)
                {
                    // The pool is refilled only when it is exhausted, so each random byte is
                    // handed out once and never reused.
                    if (_randomBufferAvailableBytes == 0)
                    {
                        _rng.GetBytes(_randomBuffer);
                        _randomBufferAvailableBytes = RandomBufferLength;
                    }

                    // Asking for 1500 bytes with 100 left takes 100, then refills and takes 1024,
                    // then refills and takes 376.
                    int thisTime = count;
                    if (thisTime > _randomBufferAvailableBytes)
                        thisTime = _randomBufferAvailableBytes;

                    // Unused bytes sit at the end of the pool. With 1000 of 1024 available,
                    // copying starts at index 24.
                    Array.Copy(_randomBuffer, RandomBufferLength - _randomBufferAvailableBytes, buffer, offset, thisTime);

                    count -= thisTime;
                    offset += thisTime;
                    _randomBufferAvailableBytes -= thisTime;
                }
            }
        }

        /// <summary>
        /// Gets the length of the shortest big-endian representation of
        /// an unsigned integer. Leading zero bytes are removed.
        /// If the input is NULL or the buffer doesn't include any nonzero
        /// bytes then 0 is returned.
        /// </summary>
        public static int GetSize(byte[] buffer)
        {
            if (buffer == null)
                return 0;

            // find out the real size
            int size = buffer.Length;
            // {0,0,5,0} gives 2. An empty or all-zero array gives 0.
            for (int i = 0; i < buffer.Length; i++)
            {
                if (buffer[i] != 0)
                    break;
                size--;
            }
            return size;
        }

        /// <summary>
        /// Compares buffers a and b consisting of nonnegative integers in big-endian format.
        /// </summary>
        /// <returns>True if the integers in big-endian representation on both arguments
        /// are equal. Else otherwise.</returns>
        public static bool Compare(byte[] a, byte[] b)
        {
            // A null on either side compares unequal, even when both are null.
            if (a == null || b == null)
                return false;

            // Lengths must match exactly, so {0,1} and {1} compare unequal.
            if (a.Length != b.Length)
                return false;

            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                    return false;
            }
            return true;
        }
    }
}
