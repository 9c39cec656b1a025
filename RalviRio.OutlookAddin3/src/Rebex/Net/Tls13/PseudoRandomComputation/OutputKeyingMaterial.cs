using Rebex.Utils;
using System;

namespace Rebex.Net.Tls13.PseudoRandomComputation
{
	/// <summary>
	/// Represents raw bytes that are result of pseudorandom function (<see cref="HkdfFunctions.Extract"/> or <see cref="HkdfFunctions.Expand"/>). 
	/// </summary>
	internal struct OutputKeyingMaterial : IEquatable<OutputKeyingMaterial>
	{
		[ReadOnlyField] private readonly ArrayView<byte> _key;

		/// <summary>
		/// Initializes a new instance of the <see cref="OutputKeyingMaterial"/> struct.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <exception cref="System.ArgumentNullException">key</exception>
		public OutputKeyingMaterial(ArrayView<byte> key) : this()
		{
			// Empty output is refused, so an Expand result always holds at least one byte.
			if (key.IsEmpty)
			{
				throw new ArgumentNullException("key");
			}

			// There is no valid flag here; default(OutputKeyingMaterial) has an empty key and
			// converts without error.
			this._key = key;
		}

		public ArrayView<byte> Key => _key;

		public bool Equals(OutputKeyingMaterial other)
		{
			return this.Key.Equals(other.Key);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			return obj is OutputKeyingMaterial && Equals((OutputKeyingMaterial)obj);
		}

		public override int GetHashCode()
		{
			return this.Key.GetHashCode();
		}

		/// <inheritdoc />
		public static implicit operator ArrayView<byte>(OutputKeyingMaterial ikm)
		{
			// Converts without checks, unlike the secret types.
			return ikm.Key;
		}
	}
}
