/*
 * Holds an asymmetric key length in bits together with its rounded-up byte count, and orders
 * instances by bit count so they can be compared with the relational operators. Common sizes are
 * shared instances built once in the static constructor. RSA and DSA sizes embedded in a name such
 * as RSA2048 are parsed on demand by a function composed through partial application. That
 * function strips the algorithm prefix, converts the rest to an integer and checks it against
 * per-algorithm limits. A parsed size is always a new instance, so only its ordering, not its
 * reference, matches the shared ones.
 */
using System;
using System.Collections.Generic;
using Rebex.Utils.Functional;

namespace Rebex.Security.Cryptography.Cng
{
	/// <summary>
	/// Key size in instance of this class is in bits.
	/// </summary>
	/// <remarks>
	/// Private constructor is used instead of enum because for some algorithms (such as RSA) are key size values dynamic.
	/// </remarks>
	internal class BCryptAsymmetricAlgorithmKeySize : IComparable<BCryptAsymmetricAlgorithmKeySize>, IComparable
	{
		private static readonly BCryptAsymmetricAlgorithmKeySize _key256;
		private static readonly BCryptAsymmetricAlgorithmKeySize _key384;
		private static readonly BCryptAsymmetricAlgorithmKeySize _key512;
		private static readonly BCryptAsymmetricAlgorithmKeySize _key521;
		private static readonly BCryptAsymmetricAlgorithmKeySize _key1024;
		private static readonly BCryptAsymmetricAlgorithmKeySize _key2048;
		private static readonly BCryptAsymmetricAlgorithmKeySize _key4096;
		private static readonly BCryptAsymmetricAlgorithmKeySize _key8192;
		private static readonly BCryptAsymmetricAlgorithmKeySize _key16384;

		/// <summary>
		/// Used for parsing key size from complex name.
		/// </summary>
		private static NameToFactory<BCryptAsymmetricAlgorithmKeySize> _nameToKeySize;

		/// <summary>
		/// Runs once before the type is first used, so the shared sizes and the name parser are
		/// both in place before any static property or ParseKeySizeFromName is reached.
		/// </summary>
		static BCryptAsymmetricAlgorithmKeySize()
		{
			_key256 = new BCryptAsymmetricAlgorithmKeySize(256);
			_key384 = new BCryptAsymmetricAlgorithmKeySize(384);
			_key512 = new BCryptAsymmetricAlgorithmKeySize(512);
			_key521 = new BCryptAsymmetricAlgorithmKeySize(521);
			_key1024 = new BCryptAsymmetricAlgorithmKeySize(1024);
			_key2048 = new BCryptAsymmetricAlgorithmKeySize(2048);
			_key4096 = new BCryptAsymmetricAlgorithmKeySize(4096);
			_key8192 = new BCryptAsymmetricAlgorithmKeySize(8192);
			_key16384 = new BCryptAsymmetricAlgorithmKeySize(16384);

			createNameToKeySizeFuncs();
		}

		/// <summary>
		/// Sets size in bits and calculates count of bytes.
		/// </summary>
		public BCryptAsymmetricAlgorithmKeySize(int sizeInBits)
		{
			// Negative sizes are rejected; zero is accepted and gives zero bytes.
			if (sizeInBits < 0)
			{
				throw new ArgumentOutOfRangeException("sizeInBits");
			}

			SizeInBits = sizeInBits;
			// Rounds up to whole bytes, e.g. 521 bits gives (521 + 7) / 8 = 66 bytes, and 256 bits
			// gives 32.
			SizeInBytes = (sizeInBits + 8 - 1) / 8;
		}

		/// <summary>
		/// Size in bits.
		/// </summary>
		public int SizeInBits { get; private set; }

		/// <summary>
		/// Size in bytes.
		/// </summary>
		public int SizeInBytes { get; private set; }

		public static BCryptAsymmetricAlgorithmKeySize Key256
		{
			get
			{
				return _key256;
			}
		}

		public static BCryptAsymmetricAlgorithmKeySize Key384
		{
			get
			{
				return _key384;
			}
		}

		public static BCryptAsymmetricAlgorithmKeySize Key512
		{
			get
			{
				return _key512;
			}
		}

		public static BCryptAsymmetricAlgorithmKeySize Key521
		{
			get
			{
				return _key521;
			}
		}

		public static BCryptAsymmetricAlgorithmKeySize Key1024
		{
			get
			{
				return _key1024;
			}
		}

		public static BCryptAsymmetricAlgorithmKeySize Key2048
		{
			get
			{
				return _key2048;
			}
		}

		public static BCryptAsymmetricAlgorithmKeySize Key4096
		{
			get
			{
				return _key4096;
			}
		}

		public static BCryptAsymmetricAlgorithmKeySize Key8192
		{
			get
			{
				return _key8192;
			}
		}

		public static BCryptAsymmetricAlgorithmKeySize Key16384
		{
			get
			{
				return _key16384;
			}
		}

		/// <summary>
		/// Picks the RSA or DSA parser through the name predicates and runs it on the same name.
		/// The result is null when the prefix predicate matched but the digits fail to parse or
		/// fall outside that algorithm's limits.
		/// </summary>
		public static BCryptAsymmetricAlgorithmKeySize ParseKeySizeFromName(string complexName)
		{
			return _nameToKeySize.Match(complexName)(complexName);
		}

		/// <summary>
		/// Reference-equal instances compare equal at once and a null other sorts below this one.
		/// Otherwise the bit counts decide, so a parsed 2048 orders equal to Key2048 even though it
		/// is a different object.
		/// </summary>
		public int CompareTo(BCryptAsymmetricAlgorithmKeySize other)
		{
			if (this == other)
			{
				return 0;
			}
			if (other == null)
			{
				return 1;
			}
			return SizeInBits.CompareTo(other.SizeInBits);
		}

		/// <summary>
		/// Unlike the typed overload, a non-null argument of another type throws ArgumentException
		/// instead of ordering.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj == null)
			{
				return 1;
			}
			if (this == obj)
			{
				return 0;
			}
			if (!(obj is BCryptAsymmetricAlgorithmKeySize))
			{
				throw new ArgumentException("Object must be of type BCryptAsymmetricAlgorithmKeySize");
			}
			return CompareTo((BCryptAsymmetricAlgorithmKeySize)obj);
		}

		/// <summary>
		/// These operators go through Comparer.Default, which handles nulls before calling
		/// CompareTo: two nulls are equal and null sorts below any instance, so null &lt;= Key1024
		/// is true.
		/// </summary>
		public static bool operator <(BCryptAsymmetricAlgorithmKeySize left, BCryptAsymmetricAlgorithmKeySize right)
		{
			return Comparer<BCryptAsymmetricAlgorithmKeySize>.Default.Compare(left, right) < 0;
		}

		public static bool operator >(BCryptAsymmetricAlgorithmKeySize left, BCryptAsymmetricAlgorithmKeySize right)
		{
			return Comparer<BCryptAsymmetricAlgorithmKeySize>.Default.Compare(left, right) > 0;
		}

		public static bool operator <=(BCryptAsymmetricAlgorithmKeySize left, BCryptAsymmetricAlgorithmKeySize right)
		{
			return Comparer<BCryptAsymmetricAlgorithmKeySize>.Default.Compare(left, right) <= 0;
		}

		public static bool operator >=(BCryptAsymmetricAlgorithmKeySize left, BCryptAsymmetricAlgorithmKeySize right)
		{
			return Comparer<BCryptAsymmetricAlgorithmKeySize>.Default.Compare(left, right) >= 0;
		}

		public override string ToString()
		{
			return string.Format("Key SizeInBits: {0}, Key SizeInBytes: {1}", SizeInBits, SizeInBytes);
		}

		private static void createNameToKeySizeFuncs()
		{
			// Partially applies parseKeyToInt as the first argument of tryParseFromName. What
			// remains takes the prefix stripper, the validity check and the name.
			Func<Func<string, string>, Func<int, bool>, string, BCryptAsymmetricAlgorithmKeySize> tryParseKeySizeFromName = 
				FuncUtils.Apply<Func<string, Tuple<bool, int?>>, Func<string, string>, Func<int, bool>, string, BCryptAsymmetricAlgorithmKeySize>(tryParseFromName, parseKeyToInt);

			// Binding the prefix stripper and then the limit check leaves a function of the name
			// alone. The DSA variant below differs only in those two arguments.
			var createRsaKeySizeFunc = FuncUtils.Apply(FuncUtils.Apply(tryParseKeySizeFromName, parseRsaKeySizeInString), isValidRsaKeySize);
			var createDsaKeySizeFunc = FuncUtils.Apply(FuncUtils.Apply(tryParseKeySizeFromName, parseDsaKeySizeInString), isValidDsaKeySize);
			
			// Each entry offers its parser only when its name predicate holds and returns null
			// otherwise.
			_nameToKeySize = NameToFactory.Create<BCryptAsymmetricAlgorithmKeySize>(
				name => AlgorithmNamePredicates.IsRsa(name) ? (Func<string, BCryptAsymmetricAlgorithmKeySize>)createRsaKeySizeFunc : null,
				name => AlgorithmNamePredicates.IsDsa(name) ? (Func<string, BCryptAsymmetricAlgorithmKeySize>)createDsaKeySizeFunc : null);
		}

		/// <summary>
		/// Example: RSA2048 is stripped to 2048, which converts to (true, 2048), is within
		/// 512..16384 and a multiple of 64, and so yields a new 2048-bit size. RSA1000 fails the
		/// multiple-of-64 check (1000 % 64 = 40) and yields null.
		/// </summary>
		private static BCryptAsymmetricAlgorithmKeySize tryParseFromName(Func<string, Tuple<bool, int?>> keyToIntFunc, Func<string, string> parseKeySizeFromStringFunc, Func<int, bool> isValidKeySizeFunc, string complexName)
		{
			var keySizeInString = parseKeySizeFromStringFunc(complexName);

			var keyToIntResult = keyToIntFunc(keySizeInString);
			if (!keyToIntResult.Item1)
			{
				return null;
			}

			var keySize = keyToIntResult.Item2.Value;
			if (!isValidKeySizeFunc(keySize))
			{
				return null;
			}

			return new BCryptAsymmetricAlgorithmKeySize(keySize);
		}

		private static string parseRsaKeySizeInString(string complexName)
		{
			return parseKeySize(complexName, "rsa");
		}

		private static string parseDsaKeySizeInString(string complexName)
		{
			return parseKeySize(complexName, "dsa");
		}

		private static string parseKeySize(string complexName, string algName)
		{
			// Drops as many leading characters as the prefix has without checking them, so a name
			// shorter than the prefix makes Substring throw.
			return complexName.Substring(algName.Length);
		}

		private static Tuple<bool, int?> parseKeyToInt(string keySizeInString)
		{
			int keySize;
			var canParseKeySize = Common.TryParse(keySizeInString, out keySize);
			// A parsed zero is reported as a null size alongside the success flag.
			return Tuple.Create(canParseKeySize, keySize != 0 ? keySize : default(int?));
		}

		/// <summary>
		/// Accepts 512 to 1024 bits in steps of 64, e.g. 768 is valid and 1056 is not.
		/// </summary>
		private static bool isValidDsaKeySize(int keySize)
		{
			const int dsaMinSupportedKeySize = 512;
			const int dsaMaxSupportedKeySize = 1024;

			return isKeySizeInLimits(keySize, dsaMinSupportedKeySize, dsaMaxSupportedKeySize) && isKeySizeMultipleOf64(keySize);
		}

		/// <summary>
		/// Accepts 512 to 16384 bits in steps of 64, e.g. 2048 and 3072 (48 × 64) are valid.
		/// </summary>
		private static bool isValidRsaKeySize(int keySize)
		{
			const int rsaMinSupportedKeySize = 512;
			const int rsaMaxSupportedKeySize = 16384;

			return isKeySizeInLimits(keySize, rsaMinSupportedKeySize, rsaMaxSupportedKeySize) && isKeySizeMultipleOf64(keySize);
		}

		private static bool isKeySizeInLimits(int keySize, int minKeySizeInclusive, int maxKeySizeInclusive)
		{
			return keySize >= minKeySizeInclusive && keySize <= maxKeySizeInclusive;
		}

		private static bool isKeySizeMultipleOf64(int keySize)
		{
			return keySize % 64 == 0;
		}
	}

}
