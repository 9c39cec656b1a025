using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;
using System;

namespace Rebex.Net.Tls13.PseudoRandomComputation
{
	/// <summary>
	/// Represents a special TLS1.3 key, usually created from <see cref="Secret"/> by call to <see cref="KeyDerivationFunctions.ExpandLabel"/>). Usually used for encryption key material that encrypts data during handshake process between peers.
	/// </summary>
	internal struct ResumptionSecret : IEquatable<ResumptionSecret>
	{
		[ReadOnlyField] private readonly Secret _secret;
		[ReadOnlyField] private readonly HashSizeInBytes _hasSizeInBytes;
		[ReadOnlyField] private readonly bool _isValid;

		public ResumptionSecret(Secret secret, HashSizeInBytes hasSizeInBytes)
		{
			secret.ThrowIfNotValid();
			hasSizeInBytes.ThrowIfNotValid();
			_secret = secret;
			_hasSizeInBytes = hasSizeInBytes;
			// The length must match the hash size; for 48-byte hashes only 48-byte secrets pass.
			if (secret.Value.Count != (int)hasSizeInBytes)
			{
				throw new ArgumentException("secret");
			}

			// Valid only after all checks pass, so default(ResumptionSecret) is invalid.
			_isValid = true;
		}

		public bool IsValid => _isValid;

		public void ThrowIfNotValid()
		{
			if (!IsValid)
			{
				Tls13Tools.ThrowObjectIsNotValid<ResumptionSecret>();
			}
		}

		/// <summary>
		/// Gets underlying array value.
		/// </summary>
		public ArrayView<byte> Value => _secret.Value;

		/// <summary>
		/// Gets length of hash that was used to produce this secret.
		/// </summary>
		public HashSizeInBytes HashSizeInBytes => _hasSizeInBytes;

		public bool Equals(ResumptionSecret other)
		{
			return _secret.Equals(other._secret) && _hasSizeInBytes.Equals(other._hasSizeInBytes);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			return obj is ResumptionSecret && Equals((ResumptionSecret)obj);
		}

		public override int GetHashCode()
		{
			// 397 mixes the secret hash before XOR with the size hash.
			return (_secret.GetHashCode() * 397) ^ _hasSizeInBytes.GetHashCode();
		}

		public override string ToString()
		{
			return $"ResumptionSecret: HashHashSizeInBytes: {_hasSizeInBytes}, Secret: {_secret}";
		}

		/// <inheritdoc />
		public static implicit operator Secret(ResumptionSecret resumptionSecret)
		{
			// Throws for an uninitialized instance rather than returning an invalid Secret.
			resumptionSecret.ThrowIfNotValid();
			return resumptionSecret._secret;
		}

		/// <inheritdoc />
		public static implicit operator ArrayView<byte>(ResumptionSecret resumptionSecret)
		{
			resumptionSecret.ThrowIfNotValid();
			return resumptionSecret.Value;
		}
	}
}
