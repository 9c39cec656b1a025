using Rebex.Net.Tls13.Utils;
using Rebex.Utils;
using System;

namespace Rebex.Net.Tls13.PseudoRandomComputation
{
	/// <summary>
	/// Represents TLS1.3 secret, usually created by call to <see cref="KeyDerivationFunctions.DeriveSecret"/>, where previously generated <see cref="PseudoRandomKey"/> is expanded further to keying material (could be used for pseudorandom generation).
	/// </summary>
	internal struct Secret : IEquatable<Secret>
	{
		[ReadOnlyField] private readonly ArrayView<byte> _value;
		[ReadOnlyField] private readonly bool _isValid;

		/// <summary>
		/// Initializes a new instance of the <see cref="Secret"/> struct by byte array.
		/// </summary>
		/// <param name="secret">The secret.</param>
		/// <exception cref="System.ArgumentNullException">secret</exception>
		public Secret(ArrayView<byte> secret) : this()
		{
			// An empty value is rejected, so every secret created through this constructor is
			// non-empty.
			if (secret.IsEmpty)
			{
				throw new ArgumentNullException("secret");
			}

			this._value = secret;
			this._isValid = true;
		}

		public bool IsValid => _isValid;

		/// <summary>
		/// Gets underlying array value.
		/// </summary>
		public ArrayView<byte> Value => _value;

		public void ThrowIfNotValid()
		{
			if (!IsValid)
			{
				Tls13Tools.ThrowObjectIsNotValid<Secret>();
			}
		}

		public bool Equals(Secret other)
		{
			// Compares only the byte views, not the validity flag.
			return this.Value.Equals(other.Value);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			return obj is Secret && Equals((Secret)obj);
		}

		public override int GetHashCode()
		{
			return this.Value.GetHashCode();
		}
		/// <inheritdoc />
		public static implicit operator ArrayView<byte>(Secret secret)
		{
			secret.ThrowIfNotValid();
			return secret.Value;
		}

		/// <inheritdoc />
		public static implicit operator PseudoRandomKey(Secret secret)
		{
			secret.ThrowIfNotValid();
			// The PseudoRandomKey constructor checks for emptiness again.
			return new PseudoRandomKey(secret.Value);
		}

		/// <inheritdoc />
		public static implicit operator Secret(PseudoRandomKey pseudoRandomKey)
		{
			// Throws here when the key is empty, including a default PseudoRandomKey.
			return new Secret(pseudoRandomKey.Key);
		}

		/// <inheritdoc />
		public static implicit operator Secret(OutputKeyingMaterial outputKeyingMaterial)
		{
			// Turns Expand output into a secret; empty output would throw here.
			return new Secret(outputKeyingMaterial.Key);
		}

		public override string ToString()
		{
			return $"Value: {_value}";
		}
	}
}
