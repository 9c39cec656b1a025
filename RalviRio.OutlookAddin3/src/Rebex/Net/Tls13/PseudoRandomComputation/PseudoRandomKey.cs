using Rebex.Net.Tls13.Utils;
using Rebex.Utils;
using System;

#pragma warning disable CA1709 // Identifiers should be cased correctly

namespace Rebex.Net.Tls13.PseudoRandomComputation
{
	/// <summary>
	/// https://tools.ietf.org/html/rfc8446#section-7.1
	/// Pseudorandom key resulting from execution of <see cref="HkdfFunctions.Extract"/> output key. As described in RFC, PRK is in TLS1.3 subsequently used as input to <see cref="HkdfFunctions.Expand"/> function or is used as pseudorandom generator for others.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Key")]
	internal struct PseudoRandomKey : IEquatable<PseudoRandomKey>
	{
		[ReadOnlyField] private readonly ArrayView<byte> _key;
		[ReadOnlyField] private readonly bool _isValid;

		/// <summary>
		/// Initializes a new instance of the <see cref="PseudoRandomKey"/> struct from array.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <exception cref="System.ArgumentException">key</exception>
		public PseudoRandomKey(ArrayView<byte> key) : this()
		{
			// Refuses empty keys, so any implicit conversion to PseudoRandomKey from an empty
			// source throws here.
			if (key.IsEmpty)
			{
				throw new ArgumentException("key");
			}

			this._key = key;
			// Set after the check, so default(PseudoRandomKey) is invalid.
			this._isValid = true;
		}

		/// <summary>
		/// Gets underlying array value.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix", MessageId = "prk")]
		public ArrayView<byte> Key => _key;

		public bool IsValid => _isValid;

		public void ThrowIfNotValid()
		{
			if (!IsValid)
			{
				Tls13Tools.ThrowObjectIsNotValid<PseudoRandomKey>();
			}
		}

		public bool Equals(PseudoRandomKey other)
		{
			// Equality of the key views follows ArrayView.Equals.
			return this.Key.Equals(other.Key);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			return obj is PseudoRandomKey && Equals((PseudoRandomKey)obj);
		}

		public override int GetHashCode()
		{
			return this.Key.GetHashCode();
		}

		/// <inheritdoc />
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "prk")]
		public static implicit operator ArrayView<byte>(PseudoRandomKey prk)
		{
			// Skips the validity check, so a default key converts to an empty view.
			return prk.Key;
		}
	}
}
