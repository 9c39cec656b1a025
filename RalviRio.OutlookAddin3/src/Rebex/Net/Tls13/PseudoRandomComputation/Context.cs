using Rebex.Net.Tls13.Utils;
using Rebex.Utils;
using System;

namespace Rebex.Net.Tls13.PseudoRandomComputation
{
	/// <summary>
	/// Usually wraps hash of all observed messages by application during <see cref="KeyDerivationFunctions.DeriveSecret"/> process to strong type and used for key derivation (derivation is not 1:1 possible one transcript hash can lead to different secrets). Mentioned secrets are derived with corresponding label. Kind of salt, that is send as plaintext (hashed messages).
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Context")]
	internal struct Context : IEquatable<Context>
	{
		[ReadOnlyField] private readonly ArrayView<byte> _value;
		[ReadOnlyField] private readonly bool _isValid;

		/// <summary>
		/// Initializes a new instance of the <see cref="Context"/> struct by hashed messages in byte array form. Content of the array is not checked in any way. Length must be equal to source hash length.
		/// </summary>
		/// <param name="context">The context.</param>
		public Context(ArrayView<byte> context) : this()
		{
			this._value = context;
			this._isValid = true;
		}

		public bool IsValid => _isValid;

		/// <summary>
		/// Gets underlying array value.
		/// </summary>
		public ArrayView<byte> Value => this._value;

		public bool Equals(Context other)
		{
			// Equality depends only on the bytes view; the valid flag is not compared.
			return this.Value.Equals(other.Value);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			return obj is Context && Equals((Context)obj);
		}

		public override int GetHashCode()
		{
			return this.Value.GetHashCode();
		}

		/// <inheritdoc />
		public static implicit operator ArrayView<byte>(Context context)
		{
			// Only the conversion checks validity; Value itself returns the raw view even on a
			// default instance.
			if (!context.IsValid)
			{
				Tls13Tools.ThrowObjectIsNotValid<Context>();
			}

			return context.Value;
		}
	}
}
