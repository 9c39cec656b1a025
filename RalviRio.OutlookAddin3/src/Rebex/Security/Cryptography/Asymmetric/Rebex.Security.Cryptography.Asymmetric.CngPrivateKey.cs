/*
 * Wraps a Windows CNG (NCrypt) private key handle as a WindowsPrivateKey. It supports signing, RSA
 * decryption, public and private key export, deletion, and import of PKCS#8 keys into the software
 * key storage provider. Acquire opens the storage provider and the named key from CspParameters
 * with provider type 0, then hands both handles to the constructor. The constructor reads the
 * key's algorithm group once, and later operations branch on it. Native calls that return
 * variable-length data first query the size, then call again into a buffer of that size. An
 * imported key is written under a container name and then reopened through Acquire.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Cng;
using Rebex.Security.Cryptography.Interfaces;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Cryptography.Asymmetric
{
	[System.Security.SecuritySafeCritical]
	internal class CngPrivateKey : WindowsPrivateKey
	{
		/// <summary>
		/// Flag and padding values passed to the NCrypt calls below; the export-policy values are
		/// combined into one integer property value in markKeyAsExportable.
		/// </summary>
		private const int NCryptMachineKeyFlag = 0x20;
		private const int NCryptSilentFlag = 0x40;
		private const int NCryptDoNotFinalizeFlag = 0x400;
		private const int BCryptPadPkcs1 = 2;
		private const int BCryptPadOaep = 4;
		private const int BCryptPadPss = 8;
		private const int NCryptAllowExportFlag = 1;
		private const int NCryptAllowPlaintextExportFlag = 2;
		private const string SoftwareKeyStorageProvider = "Microsoft Software Key Storage Provider";

		/// <summary>
		/// Set once in the constructor from the key's "Algorithm Group" property; it decides which
		/// sign, decrypt and export paths are allowed.
		/// </summary>
		private readonly AsymmetricKeyAlgorithmId _algId;
		private readonly IntPtr _handle;
		/// <summary>
		/// When false, FreeInner releases neither the key handle nor the provider handle, leaving
		/// them to whoever supplied them.
		/// </summary>
		private readonly bool _ownsHandle;
		private readonly IntPtr _provider;
		/// <summary>
		/// Set only after NCryptDeleteKey succeeds, so FreeInner does not free a key handle that
		/// the delete call has already released.
		/// </summary>
		private bool _deleted;

		public CngPrivateKey(IntPtr handle, IntPtr provider, Func<CspParameters> getInfo, bool ownsHandle) : base(getInfo)
		{
			_handle = handle;
			_provider = provider;
			_ownsHandle = ownsHandle;
			// The handle fields must be assigned before this call, because GetStringProperty reads
			// the property through _handle.
			string algorithmGroup = GetStringProperty("Algorithm Group");
			switch (algorithmGroup)
			{
				case "RSA":
					_algId = AsymmetricKeyAlgorithmId.RSA;
					break;
				case "DSA":
					_algId = AsymmetricKeyAlgorithmId.DSA;
					break;
				case "ECDSA":
					_algId = AsymmetricKeyAlgorithmId.ECDsa;
					break;
				case "ECDH":
					_algId = AsymmetricKeyAlgorithmId.ECDH;
					break;
				case "DH":
					_algId = AsymmetricKeyAlgorithmId.DiffieHellman;
					break;
				default:
					// Unrecognised groups get -1, so IsSupported returns false for them and
					// Decrypt throws; signing goes down the non-RSA branch.
					_algId = (AsymmetricKeyAlgorithmId)(-1);
					break;
			}
		}

		public static bool IsAvailable
		{
			get
			{
				return CryptoApi.IsAvailable && Common.IsRecentWindows;
			}
		}

		public static CngPrivateKey Acquire(CspParameters info, bool silent, bool failOnError)
		{
			// Only provider type 0 is treated as a CNG key; any other type is refused, either by
			// returning null or by throwing, depending on failOnError.
			if (info.ProviderType != 0)
			{
				if (!failOnError)
				{
					return null;
				}

				throw new CryptographicException("Not a CNG key.");
			}

			IntPtr provider;
			int err = CryptoApi.NCryptOpenStorageProvider(out provider, info.ProviderName, 0);
			try
			{
				if (err != 0)
				{
					if (!failOnError)
					{
						return null;
					}

					throw new CryptographicException(String.Format("Unable to open CNG key storage provider (0x{0:X8}).", err));
				}

				int flags = 0;
				if (silent)
				{
					flags |= NCryptSilentFlag;
				}
				// The machine-store CSP flag maps to the NCrypt machine-key flag, so the key is
				// looked up in the machine store instead of the user store.
				if ((info.Flags & CspProviderFlags.UseMachineKeyStore) != 0)
				{
					flags |= NCryptMachineKeyFlag;
				}

				IntPtr handle;
				// KeyNumber is passed straight through as the NCrypt legacy key spec; keys
				// imported by this class use 0.
				err = CryptoApi.NCryptOpenKey(provider, out handle, info.KeyContainerName, info.KeyNumber, flags);
				if (err != 0)
				{
					if (!failOnError)
					{
						return null;
					}

					throw new CryptographicException(String.Format("Unable to open CNG key (0x{0:X8}).", err));
				}

				// Ownership of the provider handle moves to the new key here; zeroing the local
				// stops the finally block from freeing it. On any earlier failure the finally
				// block still frees the opened provider.
				IntPtr keyProvider = provider;
				provider = IntPtr.Zero;
				var cngPrivateKey =
					new CngPrivateKey(
						handle, keyProvider, () => info, true);
				return cngPrivateKey;
			}
			finally
			{
				if (provider != IntPtr.Zero)
				{
					freeNCryptObject(provider);
				}
			}
		}

		#region WindowsPrivateKey

		public override bool IsSupported(SignVerifyParameters signVerifyParameters)
		{
			switch (_algId)
			{
				case AsymmetricKeyAlgorithmId.RSA:
					// RSA is accepted with PKCS#1 padding, or with PSS only when the
					// mask-generation hash equals the signing hash. For example, PSS with SHA256
					// and an SHA1 mask returns false.
					if (signVerifyParameters.PaddingScheme != SignVerifyPaddingScheme.Pkcs1
						&& (signVerifyParameters.PaddingScheme != SignVerifyPaddingScheme.Pss
							|| signVerifyParameters.HashAlgorithm != signVerifyParameters.MaskGenHashAlgorithm))
					{
						return false;
					}

					break;

				case AsymmetricKeyAlgorithmId.DSA:
				case AsymmetricKeyAlgorithmId.ECDsa:
					// DSA and ECDSA take no padding scheme and reject MD5; any other algorithm,
					// including ECDH, DH and unknown, is unsupported for signing.
					if (signVerifyParameters.PaddingScheme != SignVerifyPaddingScheme.None)
					{
						return false;
					}

					if (signVerifyParameters.HashAlgorithm == SignatureHashAlgorithm.MD5)
					{
						return false;
					}

					break;

				default:
					return false;
			}

			// Whatever the algorithm, only these five hashes pass; MD5 is reached here only for
			// RSA.
			switch (signVerifyParameters.HashAlgorithm)
			{
				case SignatureHashAlgorithm.MD5:
				case SignatureHashAlgorithm.SHA1:
				case SignatureHashAlgorithm.SHA256:
				case SignatureHashAlgorithm.SHA384:
				case SignatureHashAlgorithm.SHA512:
					return true;

				default:
					return false;
			}
		}

		[System.Security.SecuritySafeCritical]
		public override byte[] SignHash(byte[] hash, SignVerifyParameters signVerifyParameters)
		{
			CheckDisposed();
			SignatureHashAlgorithm hashAlgorithm = signVerifyParameters.HashAlgorithm;
			// Rejected before any native work, because the composite MD5SHA1 hash has no CNG
			// padding identifier on this path.
			if (hashAlgorithm == SignatureHashAlgorithm.MD5SHA1)
			{
				throw new CryptographicException("MD5SHA1 signatures are not supported for CNG keys.");
			}

			// Holds whichever unmanaged padding structure was built, so the finally block releases
			// it after both sign calls.
			IDisposable disposable = null;
			try
			{
				var paddingScheme = signVerifyParameters.PaddingScheme;
				var signFlags = 0;
				IntPtr paddingInfo;
				if (_algId == AsymmetricKeyAlgorithmId.RSA)
				{
					switch (paddingScheme)
					{
						case SignVerifyPaddingScheme.Pkcs1:
							{
								// Builds the PKCS#1 padding structure by hand: one pointer at
								// offset 0 that points to the UTF-16, NUL-terminated hash name
								// stored right after it. For SHA256 the string is "SHA256\0",
								// which is 14 bytes, so on a 64-bit process the block is 8 + 14 =
								// 22 bytes and the pointer holds the block address + 8.
								byte[] hashAlgId = System.Text.Encoding.Unicode.GetBytes(hashAlgorithm + "\0");
								var unmanagedData = new Utils.Interop.UnmanagedBlock(IntPtr.Size + hashAlgId.Length);
								disposable = unmanagedData;

								unmanagedData.WriteIntPtr(0, new IntPtr(unmanagedData.ToIntPtr().ToInt64() + IntPtr.Size)); // pointer to string
								unmanagedData.CopyFrom(hashAlgId, 0, hashAlgId.Length, IntPtr.Size);

								paddingInfo = unmanagedData.ToIntPtr();
								signFlags = BCryptPadPkcs1;
							}
							break;

						case SignVerifyPaddingScheme.Pss:
							// CNG PSS padding takes a single hash algorithm, so a differing
							// mask-generation hash cannot be expressed.
							if (signVerifyParameters.HashAlgorithm != signVerifyParameters.MaskGenHashAlgorithm)
							{
								throw new CryptographicException("RSA/PSS with mismatched hash algorithms is not supported for this key.");
							}

							var pssPaddingInfo = new ManagedBCryptPssPaddingInfo(signVerifyParameters.HashAlgorithm, signVerifyParameters.SaltLength);
							disposable = pssPaddingInfo;
							paddingInfo = (IntPtr)pssPaddingInfo;
							signFlags = BCryptPadPss;
							break;

						default:
							throw new CryptographicException("Padding scheme is not supported for this algorithm.");
					}
				}
				else
				{
					// DSA and ECDSA sign with no padding structure and zero flags.
					if (paddingScheme != SignVerifyPaddingScheme.None)
					{
						throw new CryptographicException("Padding scheme is not supported for this algorithm.");
					}

					paddingInfo = IntPtr.Zero;
					signFlags = 0;
				}

				int signatureSize;
				// The first call passes a null output buffer to learn the signature size; the
				// second call fills a buffer of that size.
				int err = CryptoApi.NCryptSignHash(_handle, paddingInfo, hash, hash.Length, null, 0, out signatureSize, signFlags);
				if (err != 0)
				{
					throw new CryptographicException(String.Format("Unable to prepare to sign hash using CNG key (0x{0:X8}).", err));
				}

				byte[] signature = new byte[signatureSize];
				err = CryptoApi.NCryptSignHash(_handle, paddingInfo, hash, hash.Length, signature, signatureSize, out signatureSize, signFlags);
				if (err != 0)
				{
					throw new CryptographicException(String.Format("Unable to sign hash using CNG key (0x{0:X8}).", err));
				}

				// The second call may report fewer bytes than were allocated; only the reported
				// length is kept.
				signature = ByteArrayHelper.CloneUnlessWhole(signature, 0, signatureSize);
				return signature;
			}
			finally
			{
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}

		public override bool IsSupported(EncryptDecryptParameters paddingInfo)
		{
			if (_algId != AsymmetricKeyAlgorithmId.RSA)
			{
				return false;
			}

			// OAEP in CNG carries one hash, so any mismatch with the mask-generation hash is
			// unsupported. PKCS#1 parameters pass as long as both hash fields match.
			if (paddingInfo.MaskGenHashAlgorithm != paddingInfo.HashAlgorithm)
			{
				return false;
			}

			return true;
		}

		[System.Security.SecuritySafeCritical]
		public override byte[] Decrypt(byte[] rgb, EncryptDecryptParameters paddingInfo)
		{
			CheckDisposed();
			if (_algId != AsymmetricKeyAlgorithmId.RSA)
			{
				throw new CryptographicException("Decryption is only supported with RSA algorithm.");
			}

			int paddingScheme;
			ManagedBCryptOaepPaddingInfo padInfo;
			switch (paddingInfo.PaddingScheme)
			{
				case EncryptDecryptPaddingScheme.Pkcs1:
					// PKCS#1 decryption needs no padding structure, so a zero pointer is passed;
					// the using block accepts the null.
					padInfo = null;
					paddingScheme = BCryptPadPkcs1;
					break;

				case EncryptDecryptPaddingScheme.Oaep:
					if (paddingInfo.MaskGenHashAlgorithm != paddingInfo.HashAlgorithm)
					{
						throw new CryptographicException("RSA/OAEP with mismatched hash algorithms is not supported for this key.");
					}

					// The OAEP structure carries the hash name and optional label, and it lives
					// until the using block ends after both decrypt calls.
					padInfo = new ManagedBCryptOaepPaddingInfo(paddingInfo.HashAlgorithm, paddingInfo.Label);
					paddingScheme = BCryptPadOaep;
					break;

				default:
					throw new CryptographicException("Padding scheme is not supported for this algorithm.");
			}

			using (padInfo)
			{
				var paddingInfoPtr = padInfo == null ? IntPtr.Zero : (IntPtr)padInfo;
				CheckDisposed();
				int decryptedSize = -1;
				// Same size-then-fill pattern as signing; a negative size left unchanged by the
				// native call is treated as a failure.
				int err = CryptoApi.NCryptDecrypt(_handle, rgb, rgb.Length, paddingInfoPtr, null, 0, out decryptedSize, paddingScheme);
				if (err != 0 || decryptedSize < 0)
				{
					throw new CryptographicException(String.Format("Unable to decrypt value using CNG key (0x{0:X8}).", err));
				}

				byte[] decryptedData = new byte[decryptedSize];
				err = CryptoApi.NCryptDecrypt(_handle, rgb, rgb.Length, paddingInfoPtr, decryptedData, decryptedSize, out decryptedSize, paddingScheme);
				if (err != 0)
				{
					throw new CryptographicException(String.Format("Unable to decrypt value using CNG key (0x{0:X8}).", err));
				}

				decryptedData = ByteArrayHelper.CloneUnlessWhole(decryptedData, 0, decryptedSize);
				return decryptedData;
			}
		}

		#endregion WindowsPrivateKey

		public void Delete(bool silent, bool failOnError)
		{
			CheckDisposed();
			// Silent mode stops CNG from showing UI, such as a PIN or consent prompt, during
			// deletion.
			int flags = silent ? NCryptSilentFlag : 0;
			int err = CryptoApi.NCryptDeleteKey(_handle, flags);
			if (err != 0)
			{
				if (failOnError)
				{
					throw new CryptographicException(String.Format("Unable to delete CNG key (0x{0:X8}).", err));
				}

				return;
			}

			// After a successful delete the key handle is no longer valid; marking it lets Dispose
			// free only the provider.
			_deleted = true;
			Dispose();
		}

		public static bool Exists(CspParameters cspParameters)
		{
			// Opens silently without throwing, so a missing key gives null and false; an opened
			// key is disposed straight away.
			using (var key = Acquire(cspParameters, true, false))
			{
				return key != null;
			}
		}

		public PublicKeyInfo GetPublicKey()
		{
			CheckDisposed();
			// Elliptic-curve keys export as ECCPUBLICBLOB and every other algorithm as PUBLICBLOB.
			// The key size comes from the 4-byte "Length" property, read as an integer.
			var blobType = isEcdhOrEcdsaAlgorithm() ? "ECCPUBLICBLOB" : "PUBLICBLOB";
			var publicKeyBlob = exportKeyBlob(true, blobType);

			BCryptAlgorithmTraits traits = new BCryptAlgorithmTraits
			{
				AlgorithmId = _algId,
				KeySizeInBits = BitConverter.ToInt32(GetProperty("Length"), 0)
			};

			tryDetectCurveFromBlob(publicKeyBlob, traits);
			var descriptor = BCryptAsymmetricAlgorithmDescriptor.TryFindDescriptor(traits);
			// The algorithm, size and (for EC) curve together select the converter that parses the
			// CNG blob; if none matches, an exception is thrown.
			if (descriptor == null || !descriptor.KeyInfo.HasKeyConverter)
			{
				throw new CryptographicException($"Could not find parser for the: {traits}");
			}

			return descriptor.KeyInfo.KeyConverter.ConvertFromCngBlobToPublicKeyInfo(publicKeyBlob);
		}

		private void tryDetectCurveFromBlob(byte[] publicKeyBlob, BCryptAlgorithmTraits bCryptAlgorithmTraits)
		{
			if (!isEcdhOrEcdsaAlgorithm())
			{
				return;
			}

			// A generic-algorithm EC blob does not imply a NIST curve, so the curve name is read
			// from the key and lowercased. Otherwise the name is derived from the size, for
			// example 256 bits gives "nistp256".
			if (ECCngHelper.IsCngBlobForGenericAlg(publicKeyBlob))
			{
				bCryptAlgorithmTraits.Curve = GetStringProperty("ECCCurveName").ToLower();
			}
			else
			{
				bCryptAlgorithmTraits.Curve = $"nistp{bCryptAlgorithmTraits.KeySizeInBits}";
			}
		}

		private bool isEcdhOrEcdsaAlgorithm()
		{
			return _algId == AsymmetricKeyAlgorithmId.ECDsa || _algId == AsymmetricKeyAlgorithmId.ECDH;
		}

		[System.Security.SecuritySafeCritical]
		public override PrivateKeyInfo GetPrivateKey(bool silent)
		{
			CheckDisposed();
			// RSA keys on Windows before 8 take a separate export path through the full private
			// RSA blob.
			if (_algId == AsymmetricKeyAlgorithmId.RSA && Common.IsWindows &&
				!Common.IsWindows8OrHigher) // https://support.microsoft.com/en-us/help/3080845/you-used-an-rsa-key-for-encryption-or-decryption-that-is-larger-than
			{
				return exportRsaPrivateKeyOnVistaOrWin7Os(silent);
			}

			// Other keys, and RSA on Windows 8 or later, are exported as a PKCS#8 blob and parsed
			// directly.
			var privateKeyBlob = exportKeyBlob(silent, "PKCS8_PRIVATEKEY");

			var privateKeyInfo = new PrivateKeyInfo();
			privateKeyInfo.Load(privateKeyBlob, null);
			return privateKeyInfo;
		}

		private PrivateKeyInfo exportRsaPrivateKeyOnVistaOrWin7Os(bool silent)
		{
			var privateKeyBlob = exportKeyBlob(silent, "RSAFULLPRIVATEBLOB");
			var rsaParameters = CngKeyConverters.RsaKeyConverter.ConvertFromCngBlobToPrivateKeyInfo(privateKeyBlob).
				GetRSAParameters();
			rsaParameters.D = null;
			// This path rebuilds the key through RSAManaged, which is refused when only FIPS
			// algorithms are allowed.
			if (CryptoHelper.UseFipsAlgorithmsOnly)
			{
				throw new CryptographicException("Unable to export RSA CNG private key on Windows Vista in FIPS-only mode.");
			}

			var managedRsa = new RSAManaged();
			managedRsa.ImportParameters(rsaParameters);
			return new PrivateKeyInfo(managedRsa.ExportParameters(true));
		}

		[System.Security.SecuritySafeCritical]
		protected override void Free()
		{
			FreeInner();
		}

		internal static CngPrivateKey ImportPrivateKey(PrivateKeyInfo privateKey, CngImportKeyParameters cngImportKeyParameters)
		{
			if (privateKey == null)
			{
				throw new ArgumentNullException(nameof(privateKey));
			}

			importKey(privateKey, cngImportKeyParameters);
			// The import handles are closed by importKey, so the key is reopened by container name
			// from the software provider, throwing on any failure.
			return Acquire(getImportedKeyCspParameters(cngImportKeyParameters), true, true);
		}

		private void FreeInner()
		{
			// Non-owned handles are left alone; an owned key handle is skipped after deletion, but
			// the owned provider is still freed.
			if (_ownsHandle)
			{
				if (_handle != IntPtr.Zero && !_deleted)
				{
					CryptoApi.NCryptFreeObject(_handle);
				}

				if (_provider != IntPtr.Zero)
				{
					CryptoApi.NCryptFreeObject(_provider);
				}
			}
		}

		private static void importKey(PrivateKeyInfo privateKey, CngImportKeyParameters cngImportKeyParameters)
		{
			IntPtr bCryptKeyHandle = IntPtr.Zero;
			IntPtr ncryptProviderHandle = IntPtr.Zero;
			try
			{
				string containerName = cngImportKeyParameters.ContainerName;
				byte[] pkcs8DerKey = getPkcs8KeyBytes(privateKey);
				// The container name goes in as an NCrypt buffer, which makes the import create a
				// persisted, named key.
				var nameBuff = new ManagedBCryptBuffer(BCryptNative.BufferType.NCRYPTBUFFER_PKCS_KEY_NAME, containerName);
				using (var bufferDesc = new ManagedBCryptBufferDesc(new[] { nameBuff }))
				{
					ncryptProviderHandle = openProvider();
					BCryptNative.BCryptBufferDesc nativeBcryptBufferDesc = bufferDesc.ToNativeBufferDesc();
					// The do-not-finalize flag keeps the key open for changes, so the export
					// policy can be set before finalizeKey commits it; the caller's flags are
					// added on top.
					uint flags = (uint)(NCryptDoNotFinalizeFlag | NCryptSilentFlag) | cngImportKeyParameters.GetImportFlags();
					CryptoApi.ThrowIfNtStatusError(CryptoApi.NCryptImportKey(
							ncryptProviderHandle,
							IntPtr.Zero,
							"PKCS8_PRIVATEKEY",
							ref nativeBcryptBufferDesc,
							out bCryptKeyHandle,
							pkcs8DerKey,
							pkcs8DerKey.Length,
							flags));
				}

				// The export policy must be set before finalizing; once finalized, the key is
				// stored with exportable and plaintext-exportable rights.
				markKeyAsExportable(bCryptKeyHandle);
				finalizeKey(bCryptKeyHandle);
			}
			finally
			{
				// Both handles are freed whether or not the import succeeded; the key itself stays
				// in storage under its container name.
				if (bCryptKeyHandle != IntPtr.Zero)
				{
					freeNCryptObject(bCryptKeyHandle);
				}

				if (ncryptProviderHandle != IntPtr.Zero)
				{
					freeNCryptObject(ncryptProviderHandle);
				}
			}
		}

		private static void freeNCryptObject(IntPtr keyHandle)
		{
			// Unlike FreeInner, a failing free here throws, so cleanup errors in Acquire and
			// importKey are raised to the caller.
			CryptoApi.ThrowIfNtStatusError(CryptoApi.NCryptFreeObject(keyHandle));
		}

		private static IntPtr openProvider()
		{
			IntPtr ncryptProviderHandle;
			CryptoApi.ThrowIfNtStatusError(
				CryptoApi.NCryptOpenStorageProvider(out ncryptProviderHandle, SoftwareKeyStorageProvider, 0));
			return ncryptProviderHandle;
		}

		private static CspParameters getImportedKeyCspParameters(CngImportKeyParameters cngImportKeyParameters)
		{
			// Provider type 0 makes Acquire treat these parameters as a CNG key in the software
			// storage provider.
			CspParameters cspParametersOfImportedKey = new CspParameters(0,
				SoftwareKeyStorageProvider, cngImportKeyParameters.ContainerName);

			if (cngImportKeyParameters.UsingMachineStore)
			{
				cspParametersOfImportedKey.Flags |= CspProviderFlags.UseMachineKeyStore;
			}

			cspParametersOfImportedKey.KeyNumber = 0; // Dont care about this.
			return cspParametersOfImportedKey;
		}

		private static void finalizeKey(IntPtr keyHandle)
		{
			CryptoApi.ThrowIfNtStatusError(CryptoApi.NCryptFinalizeKey(keyHandle, 0x0U));
		}

		private static void markKeyAsExportable(IntPtr keyHandle)
		{
			// The two export flags combine to 3, written as a 4-byte integer for the "Export
			// Policy" property.
			byte[] valueOfAllowExportOnlyInDecryptedForm = BitConverter.GetBytes(NCryptAllowExportFlag
																					   | NCryptAllowPlaintextExportFlag);
			CryptoApi.ThrowIfNtStatusError(CryptoApi.NCryptSetProperty(keyHandle, "Export Policy", valueOfAllowExportOnlyInDecryptedForm, valueOfAllowExportOnlyInDecryptedForm.Length, 0));
		}

		private static byte[] getPkcs8KeyBytes(PrivateKeyInfo privateKey)
		{
			var pkcs8PrivateBytesMs = new MemoryStream();
			// Saves the key as raw PKCS#8 with no password, which is the format the
			// PKCS8_PRIVATEKEY import expects.
			privateKey.Save(pkcs8PrivateBytesMs, null, PrivateKeyFormat.RawPkcs8);
			byte[] pkcs8PrivateBytes = pkcs8PrivateBytesMs.ToArray();
			return pkcs8PrivateBytes;
		}

		private byte[] GetProperty(string propertyName)
		{
			CheckDisposed();

			int propLength = -1;
			// A null buffer first returns the property size; a negative size left unchanged by the
			// call counts as an error.
			int err = CryptoApi.NCryptGetProperty(_handle, propertyName, null, 0, out propLength, 0);
			if (err != 0 || propLength < 0)
			{
				throw new CryptographicException(String.Format("Unable to get CNG key property (0x{0:X8}).", err));
			}

			byte[] value = new byte[propLength];
			err = CryptoApi.NCryptGetProperty(_handle, propertyName, value, propLength, out propLength, 0);
			if (err != 0)
			{
				throw new CryptographicException(String.Format("Unable to get CNG key property (0x{0:X8}).", err));
			}

			value = ByteArrayHelper.CloneUnlessWhole(value, 0, propLength);
			return value;
		}

		private string GetStringProperty(string propertyName)
		{
			byte[] valueBytes = GetProperty(propertyName);
			// CNG string properties are UTF-16 with a trailing NUL, which is removed; for example,
			// the RSA group name becomes "RSA".
			string value = System.Text.Encoding.Unicode.GetString(valueBytes).TrimEnd('\0');
			return value;
		}

		private byte[] exportKeyBlob(bool silent, string blobName)
		{
			// The caller's silent flag suppresses CNG UI during export; GetPublicKey always
			// exports silently.
			int flags = silent ? NCryptSilentFlag : 0;
			int blobSize;
			int err = CryptoApi.NCryptExportKey(_handle, IntPtr.Zero, blobName, IntPtr.Zero, null, 0, out blobSize, flags);
			if (err != 0 || blobSize < 0)
			{
				throw new CryptographicException(String.Format("Unable to export CNG key (0x{0:X8}).", err));
			}

			byte[] blob = new byte[blobSize];
			err = CryptoApi.NCryptExportKey(_handle, IntPtr.Zero, blobName, IntPtr.Zero, blob, blobSize, out blobSize, flags);
			if (err != 0)
			{
				throw new CryptographicException(String.Format("Unable to export CNG key (0x{0:X8}).", err));
			}

			return blob;
		}
	}
}
