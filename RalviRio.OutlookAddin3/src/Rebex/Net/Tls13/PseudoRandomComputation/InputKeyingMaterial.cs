using Rebex.Utils;
using System;

namespace Rebex.Net.Tls13.PseudoRandomComputation
{
	/// <summary>
	/// Represents input for <see cref="HkdfFunctions.Extract"/> function. Usually Diffie Hellman shared value or PSK.
	/// </summary>
	internal struct InputKeyingMaterial : IEquatable<InputKeyingMaterial>
	{
		[ReadOnlyField] private readonly bool _isValid;
		[ReadOnlyField] private readonly ArrayView<byte> _key;

		/// <summary>
		/// Initializes a new instance of the <see cref="InputKeyingMaterial"/> struct.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <exception cref="System.ArgumentNullException">key</exception>
		public InputKeyingMaterial(ArrayView<byte> key) : this()
		{
			// Empty keying material is rejected here as well as in Extract.
			if (key.IsEmpty)
			{
				throw new ArgumentNullException("key");
			}

			this._key = key;
			// Only set after the check, so default(InputKeyingMaterial) is invalid.
			_isValid = true;
		}

		public bool IsValid => _isValid;

		public ArrayView<byte> Key => _key;

		public bool Equals(InputKeyingMaterial other)
		{
			return this.Key.Equals(other.Key);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			return obj is InputKeyingMaterial && Equals((InputKeyingMaterial)obj);
		}

		public override int GetHashCode()
		{
			return this.Key.GetHashCode();
		}

		/// <inheritdoc />
		public static implicit operator ArrayView<byte>(InputKeyingMaterial ikm)
		{
			// No validity check, so a default instance converts to an empty view.
			return ikm.Key;
		}
	}
}
