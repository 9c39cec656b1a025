using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;
using System;

namespace Rebex.Net.Tls13.PseudoRandomComputation
{
	/// <summary>
	/// Represents a special TLS1.3 key, usually created from <see cref="InputKeyingMaterial"/> by call to <see cref="KeyDerivationFunctions.DeriveSecret"/>. Usually used for later computation with <see cref="KeyDerivationFunctions.ExpandLabel"/>.
	/// </summary>
	internal struct PreBaseSecret : IEquatable<PreBaseSecret>
	{
		[ReadOnlyField] private readonly Secret _secret;
		[ReadOnlyField] private readonly HashSizeInBytes _hashSizeInBytes;
		[ReadOnlyField] private readonly bool _isValid;

		public PreBaseSecret(Secret secret, HashSizeInBytes hashSizeInBytes)
		{
			secret.ThrowIfNotValid();
			hashSizeInBytes.ThrowIfNotValid();
			_secret = secret;
			_hashSizeInBytes = hashSizeInBytes;
			// The secret length must equal the hash size in bytes.
			if (secret.Value.Count != (int)hashSizeInBytes)
			{
				throw new ArgumentException("secret");
			}

			// Set last so default(PreBaseSecret) reports invalid.
			_isValid = true;
		}

		public bool IsValid => _isValid;

		public void ThrowIfNotValid()
		{
			if (!IsValid)
			{
				Tls13Tools.ThrowObjectIsNotValid<PreBaseSecret>();
			}
		}

		/// <summary>
		/// Gets underlying array value.
		/// </summary>
		public ArrayView<byte> Value => _secret.Value;

		/// <summary>
		/// Gets length of hash that was used to produce this secret.
		/// </summary>
		public HashSizeInBytes HashSizeInBytes => _hashSizeInBytes;

		public bool Equals(PreBaseSecret other)
		{
			return _secret.Equals(other._secret) && _hashSizeInBytes.Equals((other._hashSizeInBytes));
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			return obj is PreBaseSecret && Equals((PreBaseSecret)obj);
		}

		public override int GetHashCode()
		{
			// Same 397 combination as the other secret wrappers.
			return (_secret.GetHashCode() * 397) ^ _hashSizeInBytes.GetHashCode();
		}

		public override string ToString()
		{
			return $"PreBaseSecret: HashHashSizeInBytes: {_hashSizeInBytes}, Secret: {_secret}";
		}

		/// <inheritdoc />
		public static implicit operator Secret(PreBaseSecret preBaseSecret)
		{
			// Prevents a default instance from yielding an empty secret.
			preBaseSecret.ThrowIfNotValid();
			return preBaseSecret._secret;
		}

		/// <inheritdoc />
		public static implicit operator ArrayView<byte>(PreBaseSecret preBaseSecret)
		{
			preBaseSecret.ThrowIfNotValid();
			return preBaseSecret.Value;
		}

		/// <summary>
		/// Builds a secret of hashSizeInBytes zero bytes, the all-zero input used when no key is
		/// available.
		/// </summary>
		public static PreBaseSecret Empty(HashSizeInBytes hashSizeInBytes)
		{
			// The length check in the constructor passes because the array is made from the same
			// size.
			return new PreBaseSecret(new Secret(new byte[(int)hashSizeInBytes]), hashSizeInBytes);
		}
	}
}
