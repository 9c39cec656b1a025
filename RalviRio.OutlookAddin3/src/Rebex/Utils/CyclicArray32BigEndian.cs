using System;

namespace Rebex.Utils
{
    /// <summary>
    /// Provides cyclic access to blocks of 32 bits of the address space in big-endian order.
    /// </summary>
    internal struct CyclicArray32BigEndian
    {
        /// <summary>
        /// Gets the 32-bit unsigned integer at the specified index, considering the cyclic property.
        /// 
        /// Indexing begins at 0.
        /// 
        /// Reading returns the block of 32 bits (as an unsigned integer in big-endian order) starting at a point
        /// specified by the index.
        /// 
        /// Input index must be positive.
        /// 
        /// Example: index = 2 means the block on the third position, i.e. starts at byte offset 8 of the address space.
        /// </summary>
        public uint this[int index]
        {
            get
            {
                // Example: with a 6-byte array, index 1 reads bytes 4, 5, 0, 1. A negative index
                // gives a negative remainder, so the array access throws.
                int byteIndex = index * 4;
                int lenght = _array.Length;

                return ((uint)_array[byteIndex % lenght] << 24) |
                       ((uint)_array[(byteIndex + 1) % lenght] << 16) |
                       ((uint)_array[(byteIndex + 2) % lenght] << 8) |
                        (uint)_array[(byteIndex + 3) % lenght];
            }
        }

        /// <summary>
        /// Creates a new instance of <see cref="CyclicArray32BigEndian"/> init with 
        /// the specified array of bytes.
        /// 
        /// The input array must not be <c>null</c> or empty.
        /// </summary>
        /// <param name="array">An array of bytes that is used for construction. It must not be empty and <c>null</c>.</param>
        public CyclicArray32BigEndian(byte[] array)
        {
            // A default instance of this struct skips this constructor and keeps a null array, so
            // reading from it throws.
            if (array == null)
                throw new ArgumentNullException(nameof(array));

            if (array.Length == 0)
                throw new ArgumentException("Array cannot be empty");

            _array = array;
        }

        private readonly byte[] _array;
    }
}
