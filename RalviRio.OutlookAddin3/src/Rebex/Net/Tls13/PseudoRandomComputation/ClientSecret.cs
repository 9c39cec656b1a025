using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;
using System;

namespace Rebex.Net.Tls13.PseudoRandomComputation
{
	/// <summary>
	/// Represents a special TLS1.3 key, usually created from <see cref="Secret"/> by call to <see cref="KeyDerivationFunctions.ExpandLabel"/>). Usually used for encryption key material that encrypts transport between peers.
	/// </summary>
	internal struct ClientSecret : IEquatable<ClientSecret>
	{
		[ReadOnlyField] private readonly Secret _secret;
		[ReadOnlyField] private readonly HashSizeInBytes _hashSizeInBytes;
		[ReadOnlyField] private readonly bool _isValid;

		public ClientSecret(Secret secret, HashSizeInBytes hashSizeInBytes)
		{
			secret.ThrowIfNotValid();
			hashSizeInBytes.ThrowIfNotValid();
			_secret = secret;
			_hashSizeInBytes = hashSizeInBytes;
			// Rejects secrets whose length is not the hash size, e.g. 48 bytes with a 32-byte
			// hash.
			if (secret.Value.Count != (int)hashSizeInBytes)
			{
				throw new ArgumentException("secret");
			}

			// Set last so that default(ClientSecret) is never valid.
			_isValid = true;
		}

		public bool IsValid => _isValid;

		public void ThrowIfNotValid()
		{
			if (!IsValid)
			{
				Tls13Tools.ThrowObjectIsNotValid<ClientSecret>();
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

		public bool Equals(ClientSecret other)
		{
			return _secret.Equals(other._secret) && _hashSizeInBytes.Equals(other._hashSizeInBytes);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			return obj is ClientSecret && Equals((ClientSecret)obj);
		}

		public override int GetHashCode()
		{
			// Multiplier 397 keeps the two field hashes from cancelling when combined by XOR.
			return (_secret.GetHashCode() * 397) ^ _hashSizeInBytes.GetHashCode();
		}

		public override string ToString()
		{
			return $"ClientSecret: HashHashSizeInBytes: {_hashSizeInBytes}, Secret: {_secret}";
		}

		/// <inheritdoc />
		public static implicit operator Secret(ClientSecret clientSecret)
		{
			// Throws for a default instance rather than returning an invalid Secret.
			clientSecret.ThrowIfNotValid();
			return clientSecret._secret;
		}

		/// <inheritdoc />
		public static implicit operator ArrayView<byte>(ClientSecret clientSecret)
		{
			clientSecret.ThrowIfNotValid();
			return clientSecret.Value;
		}
	}
}
