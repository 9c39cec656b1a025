using Rebex.Net.Tls13.Utils;
using Rebex.Utils;
using Rebex.Utils.Functional;

using System;
using System.Text;

namespace Rebex.Net.Tls13.PseudoRandomComputation
{
	/// <summary>
	/// Represents label to <see cref="KeyDerivationFunctions.DeriveSecret"/> method.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Label")]
	internal struct Label : IEquatable<Label>
	{
		/// <summary>
		/// ASCII bytes are memoized per string so repeated labels reuse one encoded view.
		/// </summary>
		private static readonly Func<string, ArrayView<byte>> GetAsciiLabelFunc = FuncUtils.Memoize<ArrayView<byte>, string>(GetAsciiLabelInner);

		[ReadOnlyField] private readonly string _rawLabel;
		[ReadOnlyField] private readonly ArrayView<byte> _value;
		[ReadOnlyField] private readonly bool _isValid;

		/// <summary>
		/// Initializes a new instance of the <see cref="Label"/> struct.
		/// </summary>
		/// <param name="rawLabel">The raw label.</param>
		/// <exception cref="System.ArgumentNullException">rawLabel</exception>
		public Label(string rawLabel) : this()
		{
			// A null label is rejected; an empty string is allowed and encodes to zero bytes.
			if (rawLabel == null)
			{
				throw new ArgumentNullException("rawLabel");
			}

			this._rawLabel = rawLabel;
			// The encoded bytes are what enter the HKDF label; non-ASCII characters are replaced
			// by the encoder.
			this._value = GetAsciiLabelFunc(rawLabel);
			this._isValid = true;
		}

		public bool IsValid => _isValid;

		public ArrayView<byte> Value => _value;

		/// <summary>
		/// Gets the raw label that this label was created from.
		/// </summary>
		public string RawLabel => this._rawLabel ?? "<Null>";

		public static implicit operator ArrayView<byte>(Label label)
		{
			label.ThrowIfNotValid();
			return label.Value;
		}

		public bool Equals(Label other)
		{
			// Equality uses the raw string while the hash code uses the bytes; equal strings give
			// equal bytes, so the pair stays consistent.
			return RawLabel.Equals(other.RawLabel);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			return obj is Label && Equals((Label)obj);
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}

		public void ThrowIfNotValid()
		{
			if (!IsValid)
			{
				Tls13Tools.ThrowObjectIsNotValid<Label>();
			}
		}

		/// <summary>
		/// Gets the ASCII label that is actually used in key derivation process.
		/// </summary>
		private static ArrayView<byte> GetAsciiLabelInner(string label)
		{
			// The label length is later written as one byte, so the encoded form must stay under
			// 256 bytes.
			return Encoding.ASCII.GetBytes(label);
		}

		public override string ToString()
		{
			return $"IsValid: {IsValid}, RawLabel: {RawLabel}, Value: {Value}";
		}
	}
}
