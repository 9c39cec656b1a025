/*
 * Wraps a Secret together with the hash size its length must match, as a distinct type that
 * converts back to Secret or to raw bytes. The constructor validates both inputs and then checks
 * the length. Only then is the instance marked valid, so a default value fails every conversion.
 */
using Rebex.Net.Tls13.Utils;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Utils;

using System;

namespace Rebex.Net.Tls13.PseudoRandomComputation
{
	internal struct ServerSecret : IEquatable<ServerSecret>
	{
		[ReadOnlyField] private readonly Secret _secret;
		[ReadOnlyField] private readonly HashSizeInBytes _hasSizeInBytes;
		[ReadOnlyField] private readonly bool _isValid;

		public ServerSecret(Secret secret, HashSizeInBytes hasSizeInBytes)
		{
			secret.ThrowIfNotValid();
			hasSizeInBytes.ThrowIfNotValid();
			_secret = secret;
			_hasSizeInBytes = hasSizeInBytes;
			// A 48-byte secret with a 32-byte hash size throws here. The fields are already
			// assigned, but a failed constructor yields no instance.
			if (secret.Value.Count != (int)hasSizeInBytes)
			{
				throw new ArgumentException("secret");
			}

			_isValid = true;
		}

		public bool IsValid => _isValid;

		public void ThrowIfNotValid()
		{
			if (!IsValid)
			{
				Tls13Tools.ThrowObjectIsNotValid<ServerSecret>();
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

		public bool Equals(ServerSecret other)
		{
			// Unlike MessagesHash, equality also requires equal hash sizes.
			return _secret.Equals(other._secret) && _hasSizeInBytes.Equals(other._hasSizeInBytes);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			return obj is ServerSecret && Equals((ServerSecret)obj);
		}

		public override int GetHashCode()
		{
			// Multiplying by 397 before the XOR stops two equal field hashes from cancelling to
			// zero.
			return (_secret.GetHashCode() * 397) ^ _hasSizeInBytes.GetHashCode();
		}

		public override string ToString()
		{
			return $"ServerSecret: HashHashSizeInBytes: {_hasSizeInBytes}, Secret: {_secret}";
		}

		/// <inheritdoc />
		public static implicit operator Secret(ServerSecret serverSecret)
		{
			serverSecret.ThrowIfNotValid();
			return serverSecret._secret;
		}

		/// <inheritdoc />
		public static implicit operator ArrayView<byte>(ServerSecret serverSecret)
		{
			serverSecret.ThrowIfNotValid();
			return serverSecret.Value;
		}
	}
}
