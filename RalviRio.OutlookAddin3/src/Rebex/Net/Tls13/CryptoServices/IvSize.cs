/*
 * Wraps a strictly positive IV length in bytes that is compared by value and converts to int.
 * Unlike the other size structs it has no validity flag, so default(IvSize) simply reports a size
 * of 0.
 */
using System;

namespace Rebex.Net.Tls13.CryptoServices
{
	internal struct IvSize : IEquatable<IvSize>
	{
		public IvSize(int sizeInBytes) : this()
		{
			// Zero and negative sizes throw, so only the parameterless default can hold 0.
			if (sizeInBytes <= 0)
			{
				throw new ArgumentOutOfRangeException("sizeInBytes");
			}
			SizeInBytes = sizeInBytes;
		}

		public int SizeInBytes { get; private set; }

		public static implicit operator int(IvSize @this)
		{
			return @this.SizeInBytes;
		}

		public bool Equals(IvSize other)
		{
			return SizeInBytes == other.SizeInBytes;
		}

		public override int GetHashCode()
		{
			return SizeInBytes;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			return obj is IvSize && Equals((IvSize) obj);
		}

		public static bool operator ==(IvSize left, IvSize right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(IvSize left, IvSize right)
		{
			return !left.Equals(right);
		}
	}
}
