/*
 * Wraps an authentication tag length in bytes in its own type that still converts implicitly to
 * int, which is how AuthTag compares a byte count against it. Equality and hashing use only the
 * numeric value.
 */
using System;

namespace Rebex.Net.Tls13.CryptoServices
{
    /// <summary>
    /// Type holding size of authentication tag in bytes.
    /// </summary>
    internal struct AuthTagSizeInBytes : IEquatable<AuthTagSizeInBytes>
    {
        public AuthTagSizeInBytes(int value)
            : this()
        {
            Value = value;
        }

        public int Value { get; private set; }

        public static implicit operator int(AuthTagSizeInBytes @this)
        {
            return @this.Value;
        }

        public bool Equals(AuthTagSizeInBytes other)
        {
            return Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;

            return obj is AuthTagSizeInBytes && Equals((AuthTagSizeInBytes)obj);
        }

        /// <summary>
        /// The value itself serves as the hash code, so 16 hashes to 16.
        /// </summary>
        public override int GetHashCode()
        {
            return Value;
        }
    }
}
