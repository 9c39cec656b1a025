/*
 * Describes one CNG symmetric algorithm and chaining-mode pair and keeps a static registry of the
 * supported pairs, each with a factory for its ISymmetricAlgorithm. Building a descriptor opens
 * CNG algorithm handles to read the legal key sizes and the block size, so the registry is built
 * only when CNG is supported. Lookups join the algorithm's full name with a mode string. Callers
 * then use the descriptor for size checks, random key and IV bytes, and new algorithm handles
 * configured with the chaining mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Symmetric;

namespace Rebex.Security.Cryptography.Cng
{
	[SecuritySafeCritical]
	internal class BCryptSymmetricAlgorithmDescriptor
	{
		#region Fields

		/// <summary>
		/// Registry of descriptors keyed by FullAlgorithmName plus mode text; it stays null when
		/// CNG is unsupported.
		/// </summary>
		private static readonly Dictionary<string, BCryptSymmetricAlgorithmDescriptor> _descriptors;
		private readonly Func<BCryptSymmetricAlgorithmDescriptor, ISymmetricAlgorithm> _creator;
		private readonly string _chainMode;
		/// <summary>
		/// Legal key sizes in bits, expanded from LegalKeySizes and sorted ascending; BinarySearch
		/// and GetDefaultKeySize depend on that order.
		/// </summary>
		private List<int> _legalKeyLengths;

		#endregion

		#region Constructors

		static BCryptSymmetricAlgorithmDescriptor()
		{
			// Without CNG the registry is never built; TryFindDescriptor checks IsCngSupported
			// first, so the null dictionary is never read.
			if (!CryptoHelper.IsCngSupported)
				return;
			// CBC and ECB are keyed by CipherMode.ToString(), giving "CBC" and "ECB". GCM has no
			// CipherMode value here and is keyed by the BCrypt chain-mode constant, so lookups
			// must use that same text.
			_descriptors = new Dictionary<string, BCryptSymmetricAlgorithmDescriptor>
								     {
								     	{
								     		makeDescriptorKey(BCryptAlgorithmName.Aes, CipherMode.CBC.ToString()),
								     		new BCryptSymmetricAlgorithmDescriptor(BCryptAlgorithmName.Aes, CipherMode.CBC, (descriptor) => new AesCbcBCryptAlgorithm(descriptor))
								     		},
								     	{
								     		makeDescriptorKey(BCryptAlgorithmName.Aes, CipherMode.ECB.ToString()),
								     		new BCryptSymmetricAlgorithmDescriptor(BCryptAlgorithmName.Aes, CipherMode.ECB, (descriptor) => new AesEcbBcryptAlgorithm(descriptor))
								     		}
								     	,
								     	{
								     		makeDescriptorKey(BCryptAlgorithmName.Aes, BCryptNative.BCRYPT_CHAIN_MODE_GCM),
								     		new BCryptSymmetricAlgorithmDescriptor(BCryptAlgorithmName.Aes, BCryptNative.BCRYPT_CHAIN_MODE_GCM, (descriptor) => new AesGcmBCryptAlgorithm(descriptor))
								     		}
								     };
		}

		/// <summary>
		/// Converts the .NET mode to the BCrypt chain-mode string for the handle, then records the
		/// original CipherMode. Descriptors built directly from a chain-mode string keep
		/// NetCipherMode null.
		/// </summary>
		internal BCryptSymmetricAlgorithmDescriptor(BCryptAlgorithmName algName, CipherMode cipherMode, Func<BCryptSymmetricAlgorithmDescriptor, ISymmetricAlgorithm> creator)
			: this(algName, BCryptHelpers.CipherModeToBCryptMode(cipherMode), creator)
		{
			NetCipherMode = cipherMode;
		}

		internal BCryptSymmetricAlgorithmDescriptor(BCryptAlgorithmName algName, string chainMode, Func<BCryptSymmetricAlgorithmDescriptor, ISymmetricAlgorithm> creator)
		{
			if (algName == null)
				throw new ArgumentNullException("algName");
			if (string.IsNullOrEmpty(chainMode))
				throw new ArgumentException("chainMode");
			if (creator == null)
				throw new ArgumentNullException("creator");
			_creator = creator;
			_chainMode = chainMode;
			Name = algName;
			NetCipherMode = null;
			// Key sizes are read before the block size, and both open algorithm handles, so CNG
			// failures show up during construction.
			readKeySizes();
			readBlockSize();
		}
		#endregion

		#region Public methods

		public CipherMode? NetCipherMode { get; private set; }
		public KeySizes[] LegalKeySizes { get; private set; }

		public int BlockSize { get; private set; }
		public KeySizes[] LegalBlockSizes { get; private set; }

		internal BCryptAlgorithmName Name { get; private set; }

		public static BCryptSymmetricAlgorithmDescriptor TryFindDescriptor(string algName, CipherMode cipherMode)
		{
			// Uses CipherMode.ToString() so the lookup key matches the registry entries built for
			// CBC and ECB.
			return TryFindDescriptor(new BCryptAlgorithmName(algName), cipherMode.ToString());
		}

		public static BCryptSymmetricAlgorithmDescriptor TryFindDescriptor(string algName, string chainMode)
		{
			return TryFindDescriptor(new BCryptAlgorithmName(algName), chainMode);
		}

		public virtual ISymmetricAlgorithm CreateAlgorithm()
		{
			return _creator(this);
		}

		public byte[] GenerateKey(int keySizeInBytes)
		{
			// Zero or negative sizes are rejected before any random bytes are requested.
			if (keySizeInBytes <= 0)
				throw new ArgumentOutOfRangeException("keySizeInBytes");
			return GenerateBytes(keySizeInBytes);
		}

		public byte[] GenerateIV()
		{
			// BlockSize is in bytes, so a generated IV is exactly one cipher block long.
			return GenerateBytes(BlockSize);
		}

		public void CheckKeySize(int keySizeInBits)
		{
			if (!ValidKeySize(keySizeInBits))
				throw new CryptographicException(string.Format("{0} - Invalid key length: {1} bits.", Name.FullAlgorithmName, keySizeInBits));
		}

		public bool ValidKeySize(int keySizeInBits)
		{
			// List.BinarySearch returns a non-negative index only on an exact match, so 192 passes
			// only if 192 is one of the legal lengths; this holds only while the list stays
			// sorted.
			return _legalKeyLengths.BinarySearch(keySizeInBits) > -1;
		}

		public int GetDefaultKeySize()
		{
			// Returns the smallest legal length because the list is sorted; indexing an empty list
			// would throw ArgumentOutOfRangeException.
			return _legalKeyLengths[0];
		}

		public byte[] GenerateIV(int ivSizeInBytes)
		{
			return GenerateBytes(ivSizeInBytes);
		}

		public byte[] GenerateBytes(int sizeInBytes)
		{
			return CryptoHelper.GetRandomBytes(sizeInBytes);
		}

		#endregion

		#region Internal static methods

		internal static BCryptSymmetricAlgorithmDescriptor TryFindDescriptor(BCryptAlgorithmName algName, CipherMode cipherMode)
		{
			return TryFindDescriptor(algName, cipherMode.ToString());
		}

		internal static BCryptSymmetricAlgorithmDescriptor TryFindDescriptor(BCryptAlgorithmName algName, string chainMode)
		{
			if (algName == null)
				throw new ArgumentNullException("algName");
			if (!CryptoHelper.IsCngSupported)
				return null;
			string key = makeDescriptorKey(algName, chainMode);
			BCryptSymmetricAlgorithmDescriptor symmetricAlgorithmDescriptor;
			// An unregistered pair leaves the out value null, and that null is returned.
			_descriptors.TryGetValue(key, out symmetricAlgorithmDescriptor);
			return symmetricAlgorithmDescriptor;
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// The caller owns the returned handle and must dispose it. The chaining mode is passed as
		/// the UTF-16 bytes of _chainMode, and the call's status goes through
		/// BCryptNative.ThrowIfNtStatusError before the handle is returned.
		/// </summary>
		internal BCryptAlgorithmHandle CreateAlgorithmHandle()
		{
			var handle = new BCryptAlgorithmHandle(Name);
			var chainMode = Encoding.Unicode.GetBytes(_chainMode);
			BCryptNative.ThrowIfNtStatusError(
				 BCryptNative.BCryptSetProperty(handle, BCryptNative.BCRYPT_CHAINING_MODE, chainMode, chainMode.Length, 0));
			return handle;
		}

		#endregion
		#region Private methods

		private static string makeDescriptorKey(BCryptAlgorithmName aes, string cipherMode)
		{
			// Plain concatenation, so the AES full name followed by "CBC" forms the CBC registry
			// key.
			return aes.FullAlgorithmName + cipherMode;
		}

		private void readBlockSize()
		{
			BlockSize = BCryptHelpers.ReadDwordProperty(BCryptNative.BCRYPT_BLOCK_LENGTH, CreateAlgorithmHandle());
			// Only one block size is legal: a KeySizes range whose minimum and maximum are both
			// BlockSize.
			LegalBlockSizes = new[]{new KeySizes(BlockSize,BlockSize,0)};
		}

		private void readKeySizes()
		{
			LegalKeySizes = getLegalKeySizes();
			_legalKeyLengths = LegalKeySizes.EnumerateKeySizesInBits().ToList();
			_legalKeyLengths.Sort();
		}

		private KeySizes[] getLegalKeySizes()
		{
			// The handle opened only to query key sizes is disposed as soon as they are read.
			using (var handle = CreateAlgorithmHandle())
				return BCryptHelpers.GetLegalKeySizes(handle);
		}

		#endregion
	}
}
