using System;

namespace Rebex.Security.Cryptography.Cng
{
	/// <summary>
	/// Group of data that uniquely define BCrypt algorithm.
	/// </summary>
	class BCryptAlgorithmTraits
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BCryptAlgorithmTraits"/> class.
		/// </summary>
		public BCryptAlgorithmTraits()
		{
			Curve = string.Empty;
			KeySizeInBits = null;
		}

		/// <summary>
		/// Gets or sets the algorithm identifier.
		/// </summary>
		/// <value>The algorithm identifier.</value>
		public AsymmetricKeyAlgorithmId AlgorithmId { get; set; }

		/// <summary>
		/// Gets or sets the curve.
		/// </summary>
		/// <value>The curve.</value>
		public string Curve { get; set; }

		/// <summary>
		/// Gets or sets the size of the key in bits.
		/// </summary>
		/// <value>The size of the key in bits.</value>
		public int? KeySizeInBits { get; set; }

		/// <summary>
		/// Indicates that an curve (specialized algorithm name) is specified. Used when ECC is used.
		/// </summary>
		public bool HasCurve
		{
			get { return !string.IsNullOrEmpty(Curve); }
		}

		/// <summary>
		/// Determines whether current instance is valid or not.
		/// </summary>
		public bool IsInvalid()
		{
			// With a curve, the traits are always valid; without one, a positive key size is
			// required, so null, 0 or negative values are invalid.
			if (string.IsNullOrEmpty(Curve))
			{
				return KeySizeInBits == null || KeySizeInBits <= 0;
			}

			return false;
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		public override string ToString()
		{
			return string.Format("AlgorithmId: {0}, Curve: {1}, KeySizeInBits: {2}", AlgorithmId, Curve, KeySizeInBits);
		}
	}
}
