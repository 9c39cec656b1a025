/*
 * Names a Windows CNG (BCrypt) algorithm, optionally with a second, specialized part such as an
 * elliptic curve name. The constructor derives null-terminated Win32 forms of both parts and a
 * combined FullAlgorithmName. Equality and hashing go by that combined name, so two separately
 * built instances with the same parts compare equal. BCryptAlgorithmHandle opens a provider with
 * Algorithm and, when IsGenericAlgorithm is true, also sets the curve from
 * SpecificAlgorithmWin32Name.
 */
using System;

namespace Rebex.Security.Cryptography.Cng
{
	/// <summary>
	/// BCrypt algorithm name with specific full algorithm name string (ID + specific implementation)
	/// </summary>
	class BCryptAlgorithmName : IEquatable<BCryptAlgorithmName>
	{
		/// <summary>
		/// Names built from one string carry the whole identifier in Algorithm, so
		/// SpecificAlgorithm equals Algorithm and IsGenericAlgorithm is false.
		/// </summary>
		private static readonly BCryptAlgorithmName _ECDiffieHellmanP256 = new BCryptAlgorithmName("ECDH_P256");
		private static readonly BCryptAlgorithmName _ECDiffieHellmanP384 = new BCryptAlgorithmName("ECDH_P384");
		private static readonly BCryptAlgorithmName _ECDiffieHellmanP521 = new BCryptAlgorithmName("ECDH_P521");
		private static readonly BCryptAlgorithmName _ECDSA_P256 = new BCryptAlgorithmName("ECDSA_P256");
		private static readonly BCryptAlgorithmName _ECDSA_P384 = new BCryptAlgorithmName("ECDSA_P384");
		private static readonly BCryptAlgorithmName _ECDSA_P521 = new BCryptAlgorithmName("ECDSA_P521");
		private static readonly BCryptAlgorithmName _SHA256 = new BCryptAlgorithmName("SHA256");
		private static readonly BCryptAlgorithmName _SHA384 = new BCryptAlgorithmName("SHA384");
		private static readonly BCryptAlgorithmName _SHA512 = new BCryptAlgorithmName("SHA512");
		/// <summary>
		/// Two-part names pair a generic identifier with a curve. BCryptAlgorithmHandle sets that
		/// curve on the opened provider as a separate step.
		/// </summary>
		private static readonly BCryptAlgorithmName _ECDHBrainpoolP256R1 = new BCryptAlgorithmName("ECDH", "brainpoolP256r1");
		private static readonly BCryptAlgorithmName _ECDHBrainpoolP384R1 = new BCryptAlgorithmName("ECDH", "brainpoolP384r1");
		private static readonly BCryptAlgorithmName _ECDHBrainpoolP512R1 = new BCryptAlgorithmName("ECDH", "brainpoolP512r1");
		private static readonly BCryptAlgorithmName _ECDSABrainpoolP256R1 = new BCryptAlgorithmName("ECDSA", "brainpoolP256r1");
		private static readonly BCryptAlgorithmName _ECDSABrainpoolP384R1 = new BCryptAlgorithmName("ECDSA", "brainpoolP384r1");
		private static readonly BCryptAlgorithmName _ECDSABrainpoolP512R1 = new BCryptAlgorithmName("ECDSA", "brainpoolP512r1");
		private static readonly BCryptAlgorithmName _ECDSASecP256k1 = new BCryptAlgorithmName("ECDSA", "secP256k1");
		private static readonly BCryptAlgorithmName _ECDHSecP256k1 = new BCryptAlgorithmName("ECDH", "secP256k1");
		private static readonly BCryptAlgorithmName _ECDSASecP256r1 = new BCryptAlgorithmName("ECDSA", "secP256r1");
		private static readonly BCryptAlgorithmName _ECDHSecP256r1 = new BCryptAlgorithmName("ECDH", "secP256r1");
		private static readonly BCryptAlgorithmName _ECDSASecP384r1 = new BCryptAlgorithmName("ECDSA", "secP384r1");
		private static readonly BCryptAlgorithmName _ECDHSecP384r1 = new BCryptAlgorithmName("ECDH", "secP384r1");
		private static readonly BCryptAlgorithmName _ECDSASecP521r1 = new BCryptAlgorithmName("ECDSA", "secP521r1");
		private static readonly BCryptAlgorithmName _ECDHSecP521r1 = new BCryptAlgorithmName("ECDH", "secP521r1");
		private static readonly BCryptAlgorithmName _RSA = new BCryptAlgorithmName("RSA");
		private static readonly BCryptAlgorithmName _DSA = new BCryptAlgorithmName("DSA");
		private static readonly BCryptAlgorithmName _AES = new BCryptAlgorithmName("AES");

		/// <summary>
		/// When no specialization is given, _specificAlgorithm holds the same string as _algorithm.
		/// </summary>
		private readonly string _algorithm;
		private readonly string _specificAlgorithm;

		public BCryptAlgorithmName(string algorithm, string specializedAlgorithm)
		{
			if (string.IsNullOrEmpty(algorithm))
				throw new ArgumentException("algorithm");

			_algorithm = algorithm;
			// Appending '\0' yields a terminated string for native calls that take a raw buffer
			// instead of a marshalled string.
			AlgorithmWin32Name = algorithm + '\0';

			var isSpecialized = !string.IsNullOrEmpty(specializedAlgorithm);
			// A null or empty specialization falls back to the algorithm itself. Passing the
			// algorithm twice, as in ("RSA", "RSA"), therefore gives the same result as ("RSA").
			_specificAlgorithm = isSpecialized ? specializedAlgorithm : algorithm;
			SpecificAlgorithmWin32Name = _specificAlgorithm + '\0';

			// This must come after both name fields are assigned, because makeFullAlgorithmName
			// reads them through IsGenericAlgorithm.
			FullAlgorithmName = makeFullAlgorithmName();
		}

		public BCryptAlgorithmName(string algorithm)
			: this(algorithm, string.Empty)
		{
		}

		/// <summary>
		/// Gets the full algorithm name. Example: GenericAlgorithm-SpecificAlgorithmId
		/// </summary>
		/// <value>The full algorithm names.</value>
		public string FullAlgorithmName { get; private set; }

		public string AlgorithmWin32Name { get; private set; }

		/// <summary>
		/// BCryptAlgorithmHandle encodes this as UTF-16 and passes it as the ECCCurveName property,
		/// so the trailing '\0' becomes the two-byte terminator.
		/// </summary>
		public string SpecificAlgorithmWin32Name { get; private set; }

		public string Algorithm => _algorithm;

		public string SpecificAlgorithm => _specificAlgorithm;
		
		public static BCryptAlgorithmName ECDiffieHellmanP256 => BCryptAlgorithmName._ECDiffieHellmanP256;

		public static BCryptAlgorithmName ECDiffieHellmanP384 => BCryptAlgorithmName._ECDiffieHellmanP384;

		public static BCryptAlgorithmName ECDiffieHellmanP521 => BCryptAlgorithmName._ECDiffieHellmanP521;

		public static BCryptAlgorithmName ECDsaP256 => BCryptAlgorithmName._ECDSA_P256;

		public static BCryptAlgorithmName ECDsaP384 => BCryptAlgorithmName._ECDSA_P384;

		public static BCryptAlgorithmName ECDsaP521 => BCryptAlgorithmName._ECDSA_P521;

		public static BCryptAlgorithmName Sha256 => BCryptAlgorithmName._SHA256;

		public static BCryptAlgorithmName Sha384 => BCryptAlgorithmName._SHA384;

		public static BCryptAlgorithmName Sha512 => BCryptAlgorithmName._SHA512;

		public static BCryptAlgorithmName ECDHBrainpoolP256R1 => BCryptAlgorithmName._ECDHBrainpoolP256R1;

		public static BCryptAlgorithmName ECDHBrainpoolP384R1 => BCryptAlgorithmName._ECDHBrainpoolP384R1;

		public static BCryptAlgorithmName ECDHBrainpoolP512R1 => BCryptAlgorithmName._ECDHBrainpoolP512R1;

		public static BCryptAlgorithmName ECDSABrainpoolP256R1 => BCryptAlgorithmName._ECDSABrainpoolP256R1;

		public static BCryptAlgorithmName ECDSABrainpoolP384R1 => BCryptAlgorithmName._ECDSABrainpoolP384R1;

		public static BCryptAlgorithmName ECDSABrainpoolP512R1 => BCryptAlgorithmName._ECDSABrainpoolP512R1;

		public static BCryptAlgorithmName EcdsaSecP256K1 => BCryptAlgorithmName._ECDSASecP256k1;

		public static BCryptAlgorithmName EcdhSecP256K1 => BCryptAlgorithmName._ECDHSecP256k1;

		public static BCryptAlgorithmName EcdsaSecP256R1 => BCryptAlgorithmName._ECDSASecP256r1;

		public static BCryptAlgorithmName EcdhSecP256R1 => BCryptAlgorithmName._ECDHSecP256r1;

		public static BCryptAlgorithmName EcdsaSecP384R1 => BCryptAlgorithmName._ECDSASecP384r1;

		public static BCryptAlgorithmName EcdhSecP384R1 => BCryptAlgorithmName._ECDHSecP384r1;

		public static BCryptAlgorithmName EcdsaSecP521R1 => BCryptAlgorithmName._ECDSASecP521r1;

		public static BCryptAlgorithmName EcdhSecP521R1 => BCryptAlgorithmName._ECDHSecP521r1;

		public static BCryptAlgorithmName Rsa => BCryptAlgorithmName._RSA;

		public static BCryptAlgorithmName Dsa => BCryptAlgorithmName._DSA;

		public static BCryptAlgorithmName Aes => BCryptAlgorithmName._AES;

		public bool Equals(BCryptAlgorithmName other)
		{
			if (ReferenceEquals(other, null))
				return false;

			if (ReferenceEquals(this, other))
				return true;

			// Comparison is ordinal on FullAlgorithmName, so ("ECDH", "secP256r1") and the
			// single-part "ECDH_P256" are different names.
			return string.Equals(FullAlgorithmName, other.FullAlgorithmName);
		}

		public bool IsGenericAlgorithm()
		{
			// True means a distinct specialization was supplied, not that the name is a plain one.
			// For ("ECDSA", "secP384r1") this returns true, and for ("SHA256") it returns false.
			return !SpecificAlgorithm.Equals(Algorithm);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			if (ReferenceEquals(this, obj))
				return true;

			// Exact type match is required, so an instance of a derived type never equals a base
			// instance.
			if (obj.GetType() != GetType())
				return false;

			return Equals((BCryptAlgorithmName)obj);
		}

		public override int GetHashCode()
		{
			return FullAlgorithmName == null ? 0 : FullAlgorithmName.GetHashCode();
		}

		public static bool operator ==(BCryptAlgorithmName left, BCryptAlgorithmName right)
		{
			// The static object.Equals returns true for two nulls and false for one null, and
			// otherwise calls the Equals(object) override.
			return Equals(left, right);
		}

		public static bool operator !=(BCryptAlgorithmName left, BCryptAlgorithmName right)
		{
			return !Equals(left, right);
		}

		string makeFullAlgorithmName()
		{
			// ("ECDH", "brainpoolP256r1") gives "ECDH-brainpoolP256r1", while ("AES") gives just
			// "AES".
			return IsGenericAlgorithm()
				? string.Format("{0}-{1}", Algorithm, SpecificAlgorithm)
				: Algorithm;
		}
	}
}
