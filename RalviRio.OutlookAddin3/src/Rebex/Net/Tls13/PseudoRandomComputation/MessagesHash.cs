/*
 * Pairs a transcript hash with the algorithm that produced it, so DeriveSecret can take it where a
 * Context is expected. Only a hash whose byte count matches the algorithm's hash size is accepted.
 * A default instance stays invalid, so both implicit conversions throw on it.
 */
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.CryptoServices.Extensions;
using Rebex.Net.Tls13.Utils;
using Rebex.Security.Cryptography;
using Rebex.Utils;

using System;

namespace Rebex.Net.Tls13.PseudoRandomComputation
{
	/// <summary>
	/// TLS 1.3 spec changed some key derivation functions to use simple transcript hash in https://tools.ietf.org/html/rfc8446#section-4.4.1 (instead of previously generated hash using PRF function (on concatenated transcript)).
	/// </summary>
	internal struct MessagesHash : IEquatable<MessagesHash>
	{
		[ReadOnlyField] private readonly ArrayView<byte> _hash;
		[ReadOnlyField] private readonly HashingAlgorithmId _hashingAlgorithmId;
		[ReadOnlyField] private readonly bool _isValid;

		public MessagesHash(ArrayView<byte> hash, HashingAlgorithmId hashingAlgorithmId) : this()
		{
			// For example, a 32-byte hash passes only if the algorithm reports 32 bytes. Any other
			// length throws before any field is set.
			if (hash.Count != (int)hashingAlgorithmId.GetHashSizeInBytes())
			{
				throw new ArgumentException("hash");
			}

			this._hash = hash;
			this._hashingAlgorithmId = hashingAlgorithmId;
			this._isValid = true;
		}

		public ArrayView<byte> Hash => _hash;

		public int HashLength => Hash.Count;

		public bool IsValid => _isValid;

		public HashingAlgorithmId AlgorithmId => _hashingAlgorithmId;

		public void ThrowIfNotValid()
		{
			if (!IsValid)
			{
				Tls13Tools.ThrowObjectIsNotValid<Context>();
			}
		}

		public bool Equals(MessagesHash other)
		{
			// Equality and the hash code use only the hash bytes, so equal bytes under different
			// algorithm ids compare equal.
			return Hash.Equals(other.Hash);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			return obj is MessagesHash && Equals((MessagesHash)obj);
		}

		public override int GetHashCode()
		{
			return Hash.GetHashCode();
		}

		/// <inheritdoc />
		public static implicit operator ArrayView<byte>(MessagesHash messagesHash)
		{
			messagesHash.ThrowIfNotValid();
			return messagesHash.Hash;
		}

		/// <inheritdoc />
		public static implicit operator Context(MessagesHash messagesHash)
		{
			messagesHash.ThrowIfNotValid();
			// The same hash bytes are wrapped in a new Context for use as the HKDF label context.
			return new Context(messagesHash.Hash);
		}
	}
}
