using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;
using System;

namespace Rebex.Net.Tls13.PseudoRandomComputation
{
	/// <summary>
	/// Represents a special TLS1.3 key, usually created from <see cref="Secret"/> by call to <see cref="KeyDerivationFunctions.ExpandLabel"/>). Usually used for encryption key material that encrypts data during handshake process between peers.
	/// </summary>
	internal struct BinderSecret : IEquatable<BinderSecret>
	{
		[ReadOnlyField] private readonly Secret _secret;
		[ReadOnlyField] private readonly HashSizeInBytes _hashSizeInBytes;
		[ReadOnlyField] private readonly bool _isValid;

		public BinderSecret(Secret secret, HashSizeInBytes hashSizeInBytes)
		{
			secret.ThrowIfNotValid();
			hashSizeInBytes.ThrowIfNotValid();
			_secret = secret;
			_hashSizeInBytes = hashSizeInBytes;
			// The secret must be exactly one hash output long; for a 32-byte hash any other length
			// throws.
			if (secret.Value.Count != (int)hashSizeInBytes)
			{
				throw new ArgumentException("secret");
			}

			// Only set after every check passes, so default(BinderSecret) stays invalid and its
			// conversions throw.
			_isValid = true;
		}

		public bool IsValid => _isValid;

		public void ThrowIfNotValid()
		{
			if (!IsValid)
			{
				Tls13Tools.ThrowObjectIsNotValid<BinderSecret>();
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

		public bool Equals(BinderSecret other)
		{
			return _secret.Equals(other._secret) && _hashSizeInBytes.Equals(other._hashSizeInBytes);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			return obj is BinderSecret && Equals((BinderSecret)obj);
		}

		public override int GetHashCode()
		{
			// 397 spreads the secret hash before combining with the size hash.
			return (_secret.GetHashCode() * 397) ^ _hashSizeInBytes.GetHashCode();
		}

		public override string ToString()
		{
			return $"BinderSecret: HashHashSizeInBytes: {_hashSizeInBytes}, Secret: {_secret}";
		}

		/// <inheritdoc />
		public static implicit operator Secret(BinderSecret binderSecret)
		{
			// Guards against a default struct leaking an empty secret into key derivation.
			binderSecret.ThrowIfNotValid();
			return binderSecret._secret;
		}

		/// <inheritdoc />
		public static implicit operator ArrayView<byte>(BinderSecret binderSecret)
		{
			binderSecret.ThrowIfNotValid();
			return binderSecret.Value;
		}
	}
}
