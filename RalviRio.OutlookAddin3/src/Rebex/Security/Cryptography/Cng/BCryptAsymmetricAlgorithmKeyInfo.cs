using System;
using System.Collections.Concurrent;
using System.Text;

namespace Rebex.Security.Cryptography.Cng
{
	/// <summary>
	/// Provides information about keys for asymmetric algorithms used with BCrypt and useful gettings converters for that keys.
	/// </summary>
	internal class BCryptAsymmetricAlgorithmKeyInfo
	{
		/// <summary>
		/// Stores key infos based on a lookup key built from blob names and key size.
		/// </summary>
		private static readonly ConcurrentDictionary<string, BCryptAsymmetricAlgorithmKeyInfo> _keyInfos;

		/// <summary>
		/// Used for creation BCryptAsymmetricAlgorithmKeyInfo for names, that have parseable parameters within name (RSA2048, DSA1024...).
		/// </summary>
		private static NameToFactory<BCryptAsymmetricAlgorithmKeyInfo> _nameToFactory;

		/// <summary>
		/// Field is used because it's possible to have import/export key blob names as different and also to have only some of them custom set (but not all).
		/// </summary>
		private string _importBCryptPrivateKeyBlobId;

		/// <summary>
		/// Field is used because it's possible to have import/export key blob names as different and also to have only some of them custom set (but not all).
		/// </summary>
		private string _importBCryptPublicKeyBlobId;

		/// <summary>
		/// The cache must exist before any factory can add entries to it.
		/// </summary>
		static BCryptAsymmetricAlgorithmKeyInfo()
		{
			_keyInfos = new ConcurrentDictionary<string, BCryptAsymmetricAlgorithmKeyInfo>();
			createDynamicKeyInfoFactories();
		}

		/// <summary>
		/// Creates dynamic factories for creating key info from name using predicates.
		/// </summary>
		private static void createDynamicKeyInfoFactories()
		{
			// Only RSA and DSA names carry a parseable size, as in "rsa2048"; other names get no
			// factory here.
			_nameToFactory = NameToFactory.Create<BCryptAsymmetricAlgorithmKeyInfo>(
				name => AlgorithmNamePredicates.IsRsa(name) ? (Func<string, BCryptAsymmetricAlgorithmKeyInfo>)tryCreateFromRsaName : null,
				name => AlgorithmNamePredicates.IsDsa(name) ? (Func<string, BCryptAsymmetricAlgorithmKeyInfo>)tryCreateFromDsaName : null);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BCryptAsymmetricAlgorithmKeyInfo"/> class.
		/// </summary>
		/// <param name="keySize">Used to build key identifier</param><param name="bCryptPrivateBlobId">Private blob identifier string in BCryptEnum.</param><param name="bCryptPublicBlobId">Public blob identifier string in BCryptEnum.</param>
		private BCryptAsymmetricAlgorithmKeyInfo(BCryptAsymmetricAlgorithmKeySize keySize, string bCryptPrivateBlobId, string bCryptPublicBlobId, IAsymmetricKeyConverter keyConverter)
		{
			// Key size is required because it is part of the cache lookup key.
			if (keySize == null)
			{
				throw new ArgumentNullException("keySize");
			}

			KeySize = keySize;
			// Null blob ids become empty strings, so the export getters never return null.
			ExportBCryptPublicKeyBlobId = bCryptPublicBlobId ?? string.Empty;
			ExportBCryptPrivateKeyBlobId = bCryptPrivateBlobId ?? string.Empty;
			KeyConverter = keyConverter;
		}

		/// <summary>
		/// Key size.
		/// </summary>
		public BCryptAsymmetricAlgorithmKeySize KeySize
		{
			get;
			private set;
		}

		/// <summary>
		/// The blob identifier for creating serialized public key for CNG API.
		/// </summary>
		public string ExportBCryptPublicKeyBlobId
		{
			get;
			private set;
		}

		/// <summary>
		/// The blob identifier for creating serialized private key for CNG API.
		/// </summary>
		public string ExportBCryptPrivateKeyBlobId
		{
			get;
			private set;
		}

		/// <summary>
		/// The blob identifier for importing serialized private key to CNG API.
		/// </summary>
		public string ImportBCryptPrivateKeyBlobId
		{
			get
			{
				// Falls back to the export id when no separate import id was given.
				return _importBCryptPrivateKeyBlobId ?? ExportBCryptPrivateKeyBlobId;
			}
			private set
			{
				_importBCryptPrivateKeyBlobId = value;
			}
		}

		/// <summary>
		/// The blob identifier for importing serialized public key to CNG API.
		/// </summary>
		public string ImportBCryptPublicKeyBlobId
		{
			get
			{
				// Falls back to the export id when no separate import id was given.
				return _importBCryptPublicKeyBlobId ?? ExportBCryptPublicKeyBlobId;
			}
			private set
			{
				_importBCryptPublicKeyBlobId = value;
			}
		}

		/// <summary>
		/// Gets the key converter.
		/// </summary>
		/// <value>The key converter.</value>
		public IAsymmetricKeyConverter KeyConverter
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets a value indicating whether this instance has key converter.
		/// </summary>
		/// <value><c>true</c> if this instance has key converter; otherwise, <c>false</c>.</value>
		public bool HasKeyConverter
		{
			get
			{
				return KeyConverter != null;
			}
		}

		public override string ToString()
		{
			return string.Format("KeySize: {0}, ExportBCryptPublicKeyBlobId: {1}, ExportBCryptPrivateKeyBlobId: {2}, ImportBCryptPrivateKeyBlobId: {3}, ImportBCryptPublicKeyBlobId: {4}", KeySize,
				ExportBCryptPublicKeyBlobId, ExportBCryptPrivateKeyBlobId, ImportBCryptPrivateKeyBlobId, ImportBCryptPublicKeyBlobId);
		}

		/// <summary>
		/// The curve name is added to the lookup key, so curves of equal size get separate cached
		/// entries with their own converters.
		/// </summary>
		public static BCryptAsymmetricAlgorithmKeyInfo ForEccKeyBlob(BCryptAsymetricAlgorithmComplexName complexName, BCryptAsymmetricAlgorithmKeySize keySize)
		{
			return getKeyInfoFor(BCryptNative.BCRYPT_ECCPRIVATE_BLOB, BCryptNative.BCRYPT_ECCPUBLIC_BLOB, keySize, new BCryptEccKeyConverter(complexName, keySize), complexName.Name);
		}

		public static BCryptAsymmetricAlgorithmKeyInfo ForRsaKeyBlob(BCryptAsymmetricAlgorithmKeySize keySize)
		{
			// RSA exports the full private blob but imports the plain private blob; the public
			// blob is used both ways.
			return getKeyInfoFor(
				BCryptNative.BCRYPT_RSAFULLPRIVATE_BLOB, BCryptNative.BCRYPT_RSAPUBLIC_BLOB, BCryptNative.BCRYPT_RSAPRIVATE_BLOB, BCryptNative.BCRYPT_RSAPUBLIC_BLOB, keySize, CngKeyConverters.RsaKeyConverter);
		}

		public static BCryptAsymmetricAlgorithmKeyInfo ForDsaKeyBlob(BCryptAsymmetricAlgorithmKeySize keySize)
		{
			// Sizes up to 1024 bits use the V1 blob layout; larger sizes use V2.
			var converterForKeySize = keySize <= BCryptAsymmetricAlgorithmKeySize.Key1024
				? CngKeyConverters.DsaKeyV1Converter
				: CngKeyConverters.DsaKeyV2Converter;

			// DSA passes no curve name, so the cache key is just the blob names and the size.
			return getKeyInfoFor(BCryptNative.BCRYPT_DSAPRIVATE_BLOB, BCryptNative.BCRYPT_DSAPUBLIC_BLOB, keySize, converterForKeySize, null);
		}

		public static BCryptAsymmetricAlgorithmKeyInfo FromCustomKeyBlobName(BCryptAsymmetricAlgorithmKeySize keySize, string privateKeyBlobName, string publicKeyBlobName)
		{
			return FromCustomKeyBlobName(keySize, privateKeyBlobName, publicKeyBlobName, null);
		}

		public static BCryptAsymmetricAlgorithmKeyInfo FromCustomKeyBlobName(BCryptAsymmetricAlgorithmKeySize keySize, string privateKeyBlobName, string publicKeyBlobName, IAsymmetricKeyConverter keyConverter)
		{
			// The keyConverter argument is passed on and stored with the resulting entry.
			return getKeyInfoFor(privateKeyBlobName, publicKeyBlobName, keySize, keyConverter, null);
		}

		/// <summary>
		/// Gets key info instance for algorithm with complie name.
		/// </summary>
		/// <param name="complexName">Name of the complex.</param>
		public static BCryptAsymmetricAlgorithmKeyInfo TryGetKeyInfoForName(string complexName)
		{
			// Match decides from the name whether it is RSA or DSA; the returned factory yields
			// null when the size cannot be parsed or is out of range.
			return _nameToFactory.Match(complexName)(complexName);
		}

		private static BCryptAsymmetricAlgorithmKeyInfo tryCreateFromRsaName(string complexName)
		{
			// For example "rsa2048" yields 2048 bits, while "rsa1000" yields null because 1000 is
			// not a multiple of 64.
			var keySize = BCryptAsymmetricAlgorithmKeySize.ParseKeySizeFromName(complexName);
			if (keySize != null)
			{
				return ForRsaKeyBlob(keySize);
			}

			return null;
		}

		private static BCryptAsymmetricAlgorithmKeyInfo tryCreateFromDsaName(string complexName)
		{
			var keySize = BCryptAsymmetricAlgorithmKeySize.ParseKeySizeFromName(complexName);
			if (keySize != null)
			{
				return ForDsaKeyBlob(keySize);
			}

			return null;
		}

		/// <summary>
		/// Gets the key information for blob name.
		/// </summary>
		/// <param name="bcryptPrivateBlobName">Name of the blob.</param><param name="bcryptPublicBlobName">Name of the blob.</param><param name="keySize">Key size in bits.</param><param name="keyConverter">Converter between different key representations.</param>
		private static BCryptAsymmetricAlgorithmKeyInfo getKeyInfoFor(string bcryptPrivateBlobName, string bcryptPublicBlobName, BCryptAsymmetricAlgorithmKeySize keySize,
			IAsymmetricKeyConverter keyConverter, string complexNameName)
		{
			var lookupKey = makeLookupKey(bcryptPrivateBlobName, bcryptPublicBlobName, keySize.SizeInBits, complexNameName);
			BCryptAsymmetricAlgorithmKeyInfo keyInfo;

			// The first caller for a lookup key creates the entry. GetOrAdd makes sure racing
			// callers all receive the same stored instance.
			if (!_keyInfos.TryGetValue(lookupKey, out keyInfo))
			{
				keyInfo = new BCryptAsymmetricAlgorithmKeyInfo(keySize, bcryptPrivateBlobName, bcryptPublicBlobName, keyConverter);
				keyInfo = _keyInfos.GetOrAdd(lookupKey, keyInfo);
			}

			return keyInfo;
		}

		/// <summary>
		/// Gets the key information for blob name.
		/// </summary>
		/// <param name="bcryptPrivateBlobName">Name of the blob.</param><param name="bcryptPublicBlobName">Name of the blob.</param><param name="importBcryptPrivateBlobName">Name of the import blob.</param><param name="importBbcryptPublicBlobName">Name of the import publickey blob.</param><param name="keySize">Key size in bits.</param>
		private static BCryptAsymmetricAlgorithmKeyInfo getKeyInfoFor(string bcryptPrivateBlobName, string bcryptPublicBlobName, string importBcryptPrivateBlobName, string importBbcryptPublicBlobName,
			BCryptAsymmetricAlgorithmKeySize keySize, IAsymmetricKeyConverter keyConverter)
		{
			// Import ids are part of the key, so entries that differ only in their import blobs
			// are kept apart.
			var lookupKey = makeLookupKey(bcryptPrivateBlobName, bcryptPublicBlobName, importBbcryptPublicBlobName, importBcryptPrivateBlobName, keySize.SizeInBits);
			BCryptAsymmetricAlgorithmKeyInfo keyInfo;

			if (!_keyInfos.TryGetValue(lookupKey, out keyInfo))
			{
				// The object initializer sets the import ids after the constructor has run, before
				// the entry is published to the cache.
				keyInfo = new BCryptAsymmetricAlgorithmKeyInfo(keySize, bcryptPrivateBlobName, bcryptPublicBlobName, keyConverter)
				{
					ImportBCryptPrivateKeyBlobId = importBcryptPrivateBlobName,
					ImportBCryptPublicKeyBlobId = importBbcryptPublicBlobName
				};

				keyInfo = _keyInfos.GetOrAdd(lookupKey, keyInfo);
			}

			return keyInfo;
		}

		/// <summary>
		/// Creates lookup key from name and key size.
		/// </summary>
		private static string makeLookupKey(params object[] keyParts)
		{
			// Null parts are skipped and the rest are joined with no separator; for example "A",
			// "B", 2048 gives "AB2048".
			var sb = new StringBuilder();
			foreach (var key in keyParts)
			{
				if (key != null)
				{
					sb.Append(key);
				}
			}

			return sb.ToString();
		}
	}
}
