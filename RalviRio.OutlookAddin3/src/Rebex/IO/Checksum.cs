using System;
using Rebex.Security.Cryptography;

namespace Rebex.IO
{
	/// <summary>
	/// Represents a checksum.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public struct Checksum : IComparable
	{
		/// <summary>
		/// Gets the checksum algorithm.
		/// </summary>
		public ChecksumAlgorithm Algorithm => _algorithm;

		/// <summary>
		/// Gets the checksum as binary data (byte array).
		/// </summary>
		public byte[] GetBytes() => (byte[])_checksum.Clone();

		/// <summary>
		/// Gets the checksum as a hexadecimal string.
		/// </summary>
		public string Value => ToString();

		private readonly ChecksumAlgorithm _algorithm;
		private readonly byte[] _checksum;
		/// <summary>
		/// Lazily filled hex string. Because this is a struct, a value cached on one copy is not
		/// seen by other copies.
		/// </summary>
		private string _value;

		/// <summary>
		/// Initializes a new instance of the <see cref="Checksum" /> structure using the specified <see cref="ChecksumAlgorithm" /> and value of the checksum. 
		/// </summary>
		/// <param name="algorithm">The algorithm of the checksum.</param>
		/// <param name="checksum">The value of the checksum.</param>
		public Checksum(ChecksumAlgorithm algorithm, byte[] checksum)
		{
			Algorithms.CheckSupported(algorithm, nameof(algorithm));

			_algorithm = algorithm;
			// The caller's array is copied here; GetBytes always hands out a copy.
			_checksum = (byte[])checksum?.Clone();
			_value = null;
		}

		public static implicit operator string(Checksum checksum) => checksum.ToString();

		#region Compare & GetHashCode

		public int CompareTo(Object obj)
		{
			// Null or a non-Checksum sorts before this instance.
			if (obj == null || !(obj is Checksum other))
			{
				return 1;
			}

			int ret = _algorithm.CompareTo(other._algorithm);
			if (ret != 0)
			{
				return ret;
			}

			byte[] otherChecksum = other._checksum;

			// A shorter checksum sorts first, before any byte is compared.
			ret = _checksum.Length.CompareTo(otherChecksum.Length);
			if (ret != 0)
			{
				return ret;
			}

			for (int i = 0; i < _checksum.Length; i++)
			{
				ret = _checksum[i].CompareTo(otherChecksum[i]);
				if (ret != 0)
				{
					return ret;
				}
			}

			return ret;
		}

		/// <summary>
		/// Equal means the same algorithm and identical bytes, which keeps Equals consistent with
		/// GetHashCode.
		/// </summary>
		public override bool Equals(object obj) => CompareTo(obj) == 0;

		public override int GetHashCode()
		{
			uint checksum = 0;

			for (uint i = 0; i < (uint)_checksum.Length; i++)
			{
				// Rotate left by one bit, then XOR the next byte. For bytes 01 02: 1, then (1 rotl
				// 1) ^ 2 = 0.
				checksum = _checksum[i] ^ ((checksum << 1) | (checksum >> (32 - 1)));
			}

			return (int)checksum;
		}
		#endregion

		/// <summary>
		/// Gets the checksum value as a hexadecimal string.
		/// </summary>
		public override string ToString()
		{
			string res = _value;
			if (res == null)
			{
				res = StringUtil.ToHexStringLower(_checksum);
				_value = res;
			}
			return res;
		}
	}
}
