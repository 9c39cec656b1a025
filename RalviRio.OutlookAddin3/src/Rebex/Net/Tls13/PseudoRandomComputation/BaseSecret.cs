using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;
using System;

namespace Rebex.Net.Tls13.PseudoRandomComputation
{
	/// <summary>
	/// Represents a special TLS1.3 key, usually created from <see cref="Secret"/> by call to <see cref="KeyDerivationFunctions.ExpandLabel"/>). Usually used for encryption key material that encrypts transport between peers.
	/// </summary>
	internal struct BaseSecret : IEquatable<BaseSecret>
	{
		[ReadOnlyField] private readonly PseudoRandomKey _pseudoRandomKey;
		[ReadOnlyField] private readonly HashSizeInBytes _hashSizeInBytes;
		[ReadOnlyField] private readonly bool _isValid;

		public BaseSecret(PseudoRandomKey pseudoRandomKey, HashSizeInBytes hashSizeInBytes)
		{
			pseudoRandomKey.ThrowIfNotValid();
			hashSizeInBytes.ThrowIfNotValid();
			_pseudoRandomKey = pseudoRandomKey;
			_hashSizeInBytes = hashSizeInBytes;
			// Rejects a key whose length differs from the hash size, so every valid BaseSecret
			// holds exactly one hash output.
			if (pseudoRandomKey.Key.Count != (int)hashSizeInBytes)
			{
				throw new ArgumentException("secret");
			}

			// Set last, so a default(BaseSecret) or a rejected construction never reports IsValid.
			_isValid = true;
		}

		public bool IsValid => _isValid;

		public void ThrowIfNotValid()
		{
			if (!IsValid)
			{
				Tls13Tools.ThrowObjectIsNotValid<BaseSecret>();
			}
		}

		/// <summary>
		/// Gets underlying array value.
		/// </summary>
		public ArrayView<byte> Value => _pseudoRandomKey.Key;

		/// <summary>
		/// Gets length of hash that was used to produce this secret.
		/// </summary>
		public HashSizeInBytes HashSizeInBytes => _hashSizeInBytes;

		public bool Equals(BaseSecret other)
		{
			// Compares the wrapped key and the hash size; equality of the key bytes follows
			// PseudoRandomKey.Equals.
			return _pseudoRandomKey.Equals(other._pseudoRandomKey) && _hashSizeInBytes.Equals(other._hashSizeInBytes);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			return obj is BaseSecret && Equals((BaseSecret)obj);
		}

		public override int GetHashCode()
		{
			// Multiplying by 397 before the XOR keeps swapped or equal field hashes from
			// cancelling out.
			return (_pseudoRandomKey.GetHashCode() * 397) ^ _hashSizeInBytes.GetHashCode();
		}

		public override string ToString()
		{
			return $"BaseSecret: HashHashSizeInBytes: {_hashSizeInBytes}, Secret: {_pseudoRandomKey}";
		}

		/// <inheritdoc />
		public static implicit operator PseudoRandomKey(BaseSecret baseSecret)
		{
			// Conversions throw for default instances instead of handing out an empty view.
			baseSecret.ThrowIfNotValid();
			return baseSecret._pseudoRandomKey;
		}

		/// <inheritdoc />
		public static implicit operator ArrayView<byte>(BaseSecret baseSecret)
		{
			baseSecret.ThrowIfNotValid();
			return baseSecret.Value;
		}

		/// <inheritdoc />
		public static implicit operator Secret(BaseSecret baseSecret)
		{
			baseSecret.ThrowIfNotValid();
			// Goes through the implicit PseudoRandomKey to Secret conversion, which throws if the
			// key is empty.
			return baseSecret._pseudoRandomKey;
		}
	}
}
