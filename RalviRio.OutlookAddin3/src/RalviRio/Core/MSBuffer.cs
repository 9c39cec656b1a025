using System;

namespace RalviRio.Core
{
    /// <summary>
    /// An re-allocatable buffer.
    /// 
    /// Because byte[] cannot be resized, this class interprets a number of
    /// byte-arrays as one continuous block.
    /// </summary>
    internal sealed class MSBuffer
    {
        /// <summary>
        /// 80 * 1024 = 81920 bytes per block once the buffer needs more than one block.
        /// </summary>
        public const int BlockSize = 80 * 1024;
        public const int SubBlockSize = 4 * 1024;

        private byte[][] _blocks;

        /// <summary>
        /// -1 marks "nothing allocated yet". EnsureCapacity(0) still allocates 4096 bytes, because
        /// -1 &gt;= 0 is false.
        /// </summary>
        private int _capacity = -1;

        /// <summary>
        /// Returns the current capacity of the buffer.
        /// </summary>
        public int Capacity
        {
            get { return _capacity; }
        }

        /// <summary>
        /// Returns the underlying byte[][]. The behaviour is undefined if this is modified.
        /// Use Buffer.BlockCopy() to re-establish data.
        /// </summary>
        public byte[][] TestGetBlocks()
        {
            return _blocks;
        }

        public MSBuffer(int minCapacity)
        {
            EnsureCapacity(minCapacity);
        }

        /// <summary>
        /// Ensures that the allocated memory is at least as big as minCapacity.
        /// </summary>
        public void EnsureCapacity(int minCapacity)
        {
            // Capacity never shrinks; a request at or below the current size keeps the existing
            // blocks and data.
            if (_capacity >= minCapacity)
                return;
            _capacity = minCapacity;

            if (_capacity <= BlockSize)
            {
                // if possible, arrange memory as one single block of memory
                // otherwhise there will be too many memory regions which might lead
                // to access violations
                if (_capacity % SubBlockSize != 0)
                    _capacity = ((_capacity / SubBlockSize) + 1) * SubBlockSize;
                if (_capacity < SubBlockSize)
                    _capacity = SubBlockSize;
                // allocate a new block
                var newBlock = new byte[_capacity];
                // re-use the old block
                if (_blocks != null && _blocks.Length > 0)
                    Buffer.BlockCopy(_blocks[0], 0, newBlock, 0, _blocks[0].Length);
                // re-assign old block
                _blocks = new byte[1][];
                _blocks[0] = newBlock;
            }
            else
            {
                // calculate number of blocks required
                int blocks = (_capacity / BlockSize) + ((_capacity % BlockSize != 0) ? 1 : 0);
                _capacity = blocks * BlockSize;
                // make sure first block is BlockSize large
                if (_blocks != null && (_blocks.Length > 0 && _blocks[0].Length != BlockSize))
                {
                    // re-allocate memory
                    var newBlock = new byte[BlockSize];
                    Buffer.BlockCopy(_blocks[0], 0, newBlock, 0, _blocks[0].Length);
                    _blocks[0] = newBlock;
                }

                // re-use old blocks
                var newBlocks = new byte[blocks][];
                // Existing blocks are kept by reference, so their data survives the growth; only
                // the missing blocks are newly allocated.
                for (int i = 0; i < blocks; ++i)
                {
                    if (_blocks != null && i < _blocks.Length)
                        newBlocks[i] = _blocks[i];
                    else
                        newBlocks[i] = new byte[BlockSize];
                }
                _blocks = newBlocks;
            }
        }

        /// <summary>
        /// Returns indexer into block array.
        /// </summary>
        public byte this[int offset]
        {
            get
            {
                // No range check. Offset 90000 maps to block 1, index 8080. Offsets at or beyond
                // Capacity throw from the array access.
                return _blocks[offset / BlockSize][offset % BlockSize];
            }
            set
            {
                _blocks[offset / BlockSize][offset % BlockSize] = value;
            }
        }

        /// <summary>
        /// Copies data from one offset to another
        /// </summary>
        public void Read(int srcOffset, byte[] dest, int destOffset, int length)
        {
            int srcBlock = srcOffset / BlockSize;
            int srcIndex = srcOffset % BlockSize;
            // A length of zero or less copies nothing. The caller must keep srcOffset + length
            // within Capacity.
            while (length > 0)
            {
                var block = _blocks[srcBlock];
                // Only the first block is read from srcIndex; every later block starts at index 0.
                int blockLength = Math.Min(block.Length - srcIndex, length);
                Buffer.BlockCopy(block, srcIndex, dest, destOffset, blockLength);
                length -= blockLength;
                destOffset += blockLength;
                ++srcBlock;
                srcIndex = 0;
            }
        }

        /// <summary>
        /// Writes src-data to dest buffer
        /// </summary>
        public void Write(byte[] src, int srcOffset, int destOffset, int length)
        {

            int destBlock = destOffset / BlockSize;
            int destIndex = destOffset % BlockSize;
            // Mirrors Read: only the first block is written from destIndex; later blocks are
            // filled from index 0.
            while (length > 0)
            {
                var block = _blocks[destBlock];
                int blockLength = Math.Min(block.Length - destIndex, length);
                Buffer.BlockCopy(src, srcOffset, block, destIndex, blockLength);
                length -= blockLength;
                srcOffset += blockLength;
                ++destBlock;
                destIndex = 0;
            }
        }
    }
}
