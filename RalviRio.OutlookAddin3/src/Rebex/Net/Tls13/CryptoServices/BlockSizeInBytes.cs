/*
 * Wraps a cipher block length in bytes in its own type that converts implicitly to int.
 * AeadTransformProvider sets 16 for both AES-GCM suites and passes it through
 * AeadTransformParameters to the GCM factories. Equality compares only the numeric value.
 */
using System;

namespace Rebex.Net.Tls13.CryptoServices
{
    /// <summary>
    /// Type holding block size in bytes.
    /// </summary>
    internal struct BlockSizeInBytes : IEquatable<BlockSizeInBytes>
    {
        /// <summary>
        /// Any int is stored as given, because no range is checked.
        /// </summary>
        public BlockSizeInBytes(int value)
            : this()
        {
            Value = value;
        }

        public int Value { get; private set; }

        public static implicit operator int(BlockSizeInBytes @this)
        {
            return @this.Value;
        }

        public bool Equals(BlockSizeInBytes other)
        {
            return Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;

            return obj is BlockSizeInBytes && Equals((BlockSizeInBytes)obj);
        }

        public override int GetHashCode()
        {
            return Value;
        }
    }
}
