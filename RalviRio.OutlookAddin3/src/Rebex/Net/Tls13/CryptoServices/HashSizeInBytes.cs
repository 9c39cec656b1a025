/*
 * Wraps a non-negative hash length in bytes that converts implicitly to int. IsValid separates a
 * constructed value from default(HashSizeInBytes), whose IsValid is false.
 */
using System;

using Rebex.Net.Tls13.Utils;

namespace Rebex.Net.Tls13.CryptoServices
{
	internal struct HashSizeInBytes : IEquatable<HashSizeInBytes>
	{
		public HashSizeInBytes(int value) : this()
		{
			// Zero is accepted; only negative sizes throw.
			if (value < 0)
			{
				throw new ArgumentException("value");
			}
			Value = value;
			IsValid = true;
		}

		public bool IsValid { get; private set; }

		public int Value { get; private set; }

		public static implicit operator int(HashSizeInBytes @this)
		{
			return @this.Value;
		}

		/// <summary>
		/// Only Value is compared, so IsValid plays no part in equality or the hash code.
		/// </summary>
		public bool Equals(HashSizeInBytes other)
		{
			return Value == other.Value;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			return obj is HashSizeInBytes && Equals((HashSizeInBytes) obj);
		}

		public override int GetHashCode()
		{
			return Value;
		}

		/// <summary>
		/// Lets callers reject a default instance before relying on Value.
		/// </summary>
		public void ThrowIfNotValid()
		{
			if (!IsValid)
			{
				Tls13Tools.ThrowObjectIsNotValid<HashSizeInBytes>();
			}
		}

		public static bool operator ==(HashSizeInBytes left, HashSizeInBytes right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(HashSizeInBytes left, HashSizeInBytes right)
		{
			return !left.Equals(right);
		}

		public override string ToString()
		{
			return $"Value: {Value}";
		}
	}
}
