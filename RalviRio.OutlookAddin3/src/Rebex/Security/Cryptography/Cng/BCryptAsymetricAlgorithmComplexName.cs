using System;
using System.Reflection;

using Rebex.Diagnostic;
using Rebex.Security.Cryptography.Asymmetric;

namespace Rebex.Security.Cryptography.Cng
{
	/// <summary>
	/// Group of all names that belong to same asymmetric key algorithm
	/// </summary>
	class BCryptAsymetricAlgorithmComplexName
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BCryptAsymetricAlgorithmComplexName"/> class.
		/// </summary>
		/// <param name="name">Name of algorithm as description/identification identifier.</param>
		/// <param name="algorithmTag">The algorithm tag.</param>
		/// <param name="bCryptAlgorithmName">Name of Native Algorithm.</param>
		/// <param name="asymmetricKeyAlgorithmId">The asymmetric key algorithm identifier.</param>
		/// <exception cref="System.ArgumentNullException">bCryptAlgorithmName</exception>
		/// <exception cref="System.ArgumentException">
		/// name
		/// or
		/// algorithmTag
		/// or
		/// asymmetricKeyAlgorithmId
		/// </exception>
		public BCryptAsymetricAlgorithmComplexName(string name, BCryptAsymmetricAlgorithmTag algorithmTag,
			BCryptAlgorithmName bCryptAlgorithmName, AsymmetricKeyAlgorithmId asymmetricKeyAlgorithmId)
		{
			if (bCryptAlgorithmName == null)
				throw new ArgumentNullException(nameof(bCryptAlgorithmName));

			if (string.IsNullOrEmpty(name))
				throw new ArgumentException(nameof(name));

			// Only RSA and DSA may use the Unknown tag; every other algorithm must give a specific
			// tag.
			if (algorithmTag == Cryptography.Cng.BCryptAsymmetricAlgorithmTag.Unknown && !isRsaOrDsa(bCryptAlgorithmName))
				throw new ArgumentException(nameof(algorithmTag));

			// Values not defined in the enum, such as casted integers, are rejected.
			if (!Enum.IsDefined(typeof(AsymmetricKeyAlgorithmId), asymmetricKeyAlgorithmId))
				throw new ArgumentException(nameof(asymmetricKeyAlgorithmId));

			Name = name;
			AlgorithmTag = algorithmTag;
			BCryptAlgorithmName = bCryptAlgorithmName;
			AsymmetricKeyAlgorithmId = asymmetricKeyAlgorithmId;
			// The generic tag is derived once from the specific tag and stored with it.
			GenericAlgorithmTag = ECCngHelper.ToGenericTag(algorithmTag);
		}

		static bool isRsaOrDsa(BCryptAlgorithmName bCryptAlgorithmName)
		{
			return bCryptAlgorithmName.Equals(BCryptAlgorithmName.Rsa)
				|| bCryptAlgorithmName.Equals(BCryptAlgorithmName.Dsa);
		}

		/// <summary>
		/// Gets the name of algorithm as description/identification identifier.
		/// </summary>
		/// <value>Name of algorithm.</value>
		public string Name { get; private set; }

		/// <summary>
		/// Gets the algorithm tag.
		/// </summary>
		/// <value>BCrypt algorithm id with detailed information about algorithm.</value>
		public BCryptAsymmetricAlgorithmTag AlgorithmTag { get; private set; }

		/// <summary>
		/// Gets the generic algorithm tag for given asymmetric algorithm tag.
		/// </summary>
		/// <value>The generic algorithm tag.</value>
		public BCryptAsymmetricAlgorithmTag GenericAlgorithmTag { get; private set; }

		/// <summary>
		/// Gets the name of the BCrypt algorithm.
		/// </summary>
		/// <value>Name of BCrypt algorithm.</value>
		public BCryptAlgorithmName BCryptAlgorithmName { get; private set; }

		/// <summary>
		/// Gets the asymmetric key algorithm identifier.
		/// </summary>
		/// <value>The asymmetric key algorithm identifier.</value>
		public AsymmetricKeyAlgorithmId AsymmetricKeyAlgorithmId { get; private set; }
		
		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		public override string ToString()
		{
			return string.Format("Name: {0}", Name);
		}
	}
}
