/*
 * Wraps a positive key size in bits and offers a byte view of it. A default instance has IsValid
 * false and reports -1 for both sizes.
 */
using System;

using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.CryptoServices
{
	internal struct KeySize : IEquatable<KeySize>
	{
		public KeySize(int keySizeInBits) : this()
		{
			if (keySizeInBits <= 0)
			{
				throw new ArgumentOutOfRangeException("keySizeInBits");
			}
			_keySizeInBits = keySizeInBits;
			IsValid = true;
		}

		public bool IsValid { get; private set; }

		public int KeySizeInBits => !IsValid ? -1 : _keySizeInBits;

		/// <summary>
		/// Integer division truncates: 2048 bits give 256 bytes, and 521 bits give 65.
		/// </summary>
		public int KeySizeInBytes => !IsValid ? -1 : _keySizeInBits/8;

		/// <summary>
		/// KeySizeInBits is compared, so two default instances are equal, both reporting -1.
		/// </summary>
		public bool Equals(KeySize other)
		{
			return KeySizeInBits == other.KeySizeInBits;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			return obj is KeySize && Equals((KeySize) obj);
		}

		public override int GetHashCode()
		{
			return KeySizeInBits;
		}

		public static bool operator ==(KeySize left, KeySize right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(KeySize left, KeySize right)
		{
			return !left.Equals(right);
		}

		/// <summary>
		/// Converts to bits, not bytes; a default instance converts to -1.
		/// </summary>
		public static implicit operator int(KeySize @this)
		{
			return @this.KeySizeInBits;
		}

        [ReadOnlyField]
        private int _keySizeInBits;
    }
}
