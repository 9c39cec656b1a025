/*
 * Wraps a CNG (BCrypt) asymmetric key handle behind the library's key and algorithm interfaces,
 * for subclasses that add the concrete signing, verifying, encryption and key-agreement entry
 * points. A key enters the object exactly once, either imported from a CNG blob or
 * PublicKeyInfo/PrivateKeyInfo, or generated lazily the first time an operation needs one; two
 * flags record whether the handle holds a public key only or a full pair. Export, sign, verify and
 * encrypt calls all use the same native handle and query CNG twice, first for the output size and
 * then to fill a buffer. Support checks for algorithm names are routed through a memoized static
 * function.
 */
using System;
using System.Security.Cryptography;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Interfaces;
using Rebex.Security.Cryptography.Pkcs;
using Rebex.Utils.Functional;

namespace Rebex.Security.Cryptography.Cng
{
    [System.Security.SecuritySafeCritical]
    internal abstract class BCryptAsymmetricAlgorithmBase : IDisposable, IKeyProvider, IAsymmetricAlgorithm, IRawPublicKeyProvider
    {
        /// <summary>
        /// Native key handle; null until a key is imported or generated, and released only by
        /// Dispose(bool).
        /// </summary>
        private BCryptNative.SafeKeyHandle _key;
        private readonly int _keySize;
        private readonly string _name;
        /// <summary>
        /// Starts as the plain check and is replaced in the static constructor by a memoized
        /// wrapper; equality of AlgorithmSupportedParams decides which queries count as repeats.
        /// </summary>
        private static readonly Func<AlgorithmSupportedParams, bool> _isSupportedFunc = isSupportedInner;
        private bool _disposed = false;
        /// <summary>
        /// The two presence flags are the only record of key state: both false means no key yet,
        /// public only means an imported public blob, both true means an imported or generated
        /// pair.
        /// </summary>
        private bool _hasPrivateKey;
        private bool _hasPublicKey;
        /// <summary>
        /// Copy of the last private CNG blob imported; cleared when a public blob is imported.
        /// </summary>
        private byte[] _rawKey;
        private BCryptAsymmetricAlgorithmDescriptor _algorithmDescriptor;
        private readonly IAsymmetricKeyConverter _keyConverter;

        static BCryptAsymmetricAlgorithmBase()
        {
            _isSupportedFunc = _isSupportedFunc.Memoize();
        }

        /// <summary>
        /// Caches name, key size in bits and key converter from the descriptor, so later calls need
        /// not walk the descriptor again; a null descriptor throws ArgumentNullException.
        /// </summary>
        protected BCryptAsymmetricAlgorithmBase(BCryptAsymmetricAlgorithmDescriptor algorithmDescriptor)
        {
            if (algorithmDescriptor == null)
            {
                throw new ArgumentNullException("algorithmDescriptor");
            }

            _algorithmDescriptor = algorithmDescriptor;
            _name = algorithmDescriptor.ComplexName.Name;
            _keySize = algorithmDescriptor.KeyInfo.KeySize.SizeInBits;
            _keyConverter = algorithmDescriptor.KeyInfo.KeyConverter;
        }

        public BCryptAsymmetricAlgorithmDescriptor AlgorithmDescriptor
        {
            get
            {
                ThrowIfDisposed();
                return _algorithmDescriptor;
            }

            private set
            {
                ThrowIfDisposed();
                _algorithmDescriptor = value;
            }
        }

        public virtual AsymmetricKeyAlgorithmId AlgorithmId
        {
            get
            {
                ThrowIfDisposed();
                return AlgorithmDescriptor.AsymmetricKeyAlgorithmId;
            }
        }

        public virtual string Name
        {
            get
            {
                ThrowIfDisposed();
                return _name;
            }
        }

        public virtual int KeySize
        {
            get
            {
                ThrowIfDisposed();
                return _keySize;
            }
        }

        public virtual IAsymmetricKeyConverter KeyConverter
        {
            get
            {
                ThrowIfDisposed();
                return _keyConverter;
            }
        }

        /// <summary>
        /// Every state accessor calls ThrowIfDisposed first, so any use after Dispose fails with
        /// ObjectDisposedException rather than reaching the released native handle.
        /// </summary>
        protected virtual bool HasPublicKey
        {
            get
            {
                ThrowIfDisposed();
                return _hasPublicKey;
            }
            private set
            {
                ThrowIfDisposed();
                _hasPublicKey = value;
            }
        }

        protected virtual bool HasPrivateKey
        {
            get
            {
                ThrowIfDisposed();
                return _hasPrivateKey;
            }
            private set
            {
                ThrowIfDisposed();
                _hasPrivateKey = value;
            }
        }

        protected virtual byte[] RawKey
        {
            get
            {
                ThrowIfDisposed();
                return _rawKey;
            }
            set
            {
                ThrowIfDisposed();
                _rawKey = value;
            }
        }

        /// <summary>
        /// Imports a raw CNG public-key blob; throws if a key was already imported or generated,
        /// because the handle can be set only once.
        /// </summary>
        public virtual void FromPublicKey(byte[] publicKey)
        {
            ThrowIfDisposed();

            if (IsKeyCreated())
            {
                throwKeyPresent();
            }

            FromCngPublicKeyBlob(publicKey);
        }

        /// <summary>
        /// Imports a CNG private-key blob, keeps a clone so later changes to the caller's array do
        /// not alter RawKey, and marks both halves present. Throws if any key already exists.
        /// </summary>
        public virtual void FromCngPrivateKeyBlob(byte[] privateKey)
        {
            ThrowIfDisposed();

            if (IsKeyCreated())
            {
                throwKeyPresent();
            }

            DoFromPrivateKey(privateKey);

            RawKey = (byte[])privateKey.Clone();

            setPrivatePublicPresent();
        }

        /// <summary>
        /// Converts PKCS#8-style key info to a CNG blob and passes it through
        /// FromCngPrivateKeyBlob, so the same key-present check applies.
        /// </summary>
        public virtual void FromPrivateKey(PrivateKeyInfo privateKey)
        {
            ThrowIfDisposed();

            var cngBlob = KeyConverter.ConvertFromPrivateKeyInfoToCngBlob(privateKey);
            FromCngPrivateKeyBlob(cngBlob);
        }

        public abstract bool IsSupported(SignVerifyParameters signVerifyParameters);

        /// <summary>
        /// Encryption is off by default; subclasses that can encrypt override this.
        /// </summary>
        public virtual bool IsSupported(EncryptDecryptParameters paddingInfo)
        {
            return false;
        }

        /// <summary>
        /// _disposed is set only after Dispose(true) returns, so overrides of Dispose(bool) can
        /// still use the guarded properties while releasing resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            _disposed = true;
        }

        /// <summary>
        /// Converts the key info to a CNG public blob and imports it through FromCngPublicKeyBlob.
        /// </summary>
        public virtual void FromPublicKey(PublicKeyInfo publicKeyInfo)
        {
            ThrowIfDisposed();

            var cngBlob = KeyConverter.ConvertFromPublicKeyInfoToCngBlob(publicKeyInfo);
            FromCngPublicKeyBlob(cngBlob);
        }

        /// <summary>
        /// Returns the public key as a CNG blob; if no key exists yet, one is generated first by
        /// DoGetPublicKey.
        /// </summary>
        public virtual byte[] GetRawPublicKey()
        {
            ThrowIfDisposed();

            return DoGetPublicKey();
        }

        public virtual PublicKeyInfo GetPublicKey()
        {
            ThrowIfDisposed();

            var cngBlob = DoGetPublicKey();
            return KeyConverter.ConvertFromCngBlobToPublicKeyInfo(cngBlob);
        }

        /// <summary>
        /// Exports the private blob and converts it; EnsurePrivateKeyPresent inside the export
        /// generates a pair when there is no key, and throws when only a public key was imported.
        /// </summary>
        public virtual PrivateKeyInfo GetPrivateKey(bool silent)
        {
            ThrowIfDisposed();

            var cngBlob = DoGetPrivateKey();
            return KeyConverter.ConvertFromCngBlobToPrivateKeyInfo(cngBlob);
        }

        /// <summary>
        /// Always returns null; no CSP parameters are reported for these keys.
        /// </summary>
        public virtual System.Security.Cryptography.CspParameters GetProviderInfo()
        {
            ThrowIfDisposed();
            return null;
        }

        /// <summary>
        /// Shared import path for both public-key overloads; sets the flags to public-only, so a
        /// later private-key operation throws instead of generating a new pair.
        /// </summary>
        protected void FromCngPublicKeyBlob(byte[] publicKey)
        {
            DoFromPublicKey(publicKey);

            RawKey = null;
            HasPublicKey = true;
            HasPrivateKey = false;
        }

        /// <summary>
        /// Requires a private key (generating a pair if none exists). The padding info must stay
        /// alive across both BCryptSignHash calls: the first, with a null buffer, returns the
        /// signature size; the second fills an array of that size.
        /// </summary>
        protected virtual byte[] DoSignHash(byte[] hash, SignVerifyParameters signVerifyParameters)
        {
            if (hash == null)
            {
                throw new ArgumentNullException("hash");
            }

            if (signVerifyParameters == null)
            {
                throw new ArgumentNullException("signVerifyParameters");
            }

            EnsurePrivateKeyPresent();

            using (var spi = getSignVerifyPaddingInfo(signVerifyParameters))
            {
                int signatureSize;
                BCryptNative.ThrowIfNtStatusError(BCryptNative.BCryptSignHash(_key, spi.PaddingInfoPtr, hash, hash.Length, null, 0, out signatureSize, spi.Flags));

                var signature = new byte[signatureSize];
                BCryptNative.ThrowIfNtStatusError(BCryptNative.BCryptSignHash(_key, spi.PaddingInfoPtr, hash, hash.Length, signature, signature.Length, out signatureSize, spi.Flags));

                return signature;
            }
        }

        /// <summary>
        /// Verifies without requiring a private key; if no key exists, TryGenerateKey creates a
        /// fresh pair, against which the signature will not match an outside signer.
        /// </summary>
        protected virtual bool DoVerifyHash(byte[] hash, byte[] signature, SignVerifyParameters signVerifyParameters)
        {
            if (hash == null)
            {
                throw new ArgumentNullException("hash");
            }

            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }

            if (signVerifyParameters == null)
            {
                throw new ArgumentNullException("signVerifyParameters");
            }

            TryGenerateKey();

            using (var spi = getSignVerifyPaddingInfo(signVerifyParameters))
            {
                // Two specific status codes are turned into false; any other nonzero status throws
                // through ThrowIfNtStatusError, and zero means the signature matched.
                uint status = BCryptNative.BCryptVerifySignature(_key, spi.PaddingInfoPtr, hash, hash.Length, signature, signature.Length, spi.Flags);
                if (status == 0xC000A000u)
                {
                    return false;
                }

                if (status == 0xC000000Du)
                {
                    return false;
                }

                BCryptNative.ThrowIfNtStatusError(status);

                return true;
            }
        }

        protected virtual byte[] DoGetPrivateKey()
        {
            return exportRawPrivateKey();
        }

        /// <summary>
        /// Uses the usual two-call export: first with a null buffer to learn resultLength, then
        /// with a buffer of that length. An empty handle is passed in the export-key slot.
        /// </summary>
        protected virtual byte[] DoGetPublicKey()
        {
            TryGenerateKey();

            var hExportHandle = new BCryptNative.SafeKeyHandle();
            uint resultLength;
            BCryptNative.ThrowIfNtStatusError(BCryptNative.BCryptExportKey(_key, hExportHandle, getExportPublicBlobId(), null, 0, out resultLength, 0));

            var result = new byte[resultLength];
            BCryptNative.ThrowIfNtStatusError(BCryptNative.BCryptExportKey(_key, hExportHandle, getExportPublicBlobId(), result, resultLength, out resultLength, 0));

            return result;
        }

        /// <summary>
        /// Releases the native key only on explicit disposal; the finalizer path returns at once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            if (_key != null)
            {
                _key.Dispose();
            }
        }

        /// <summary>
        /// Opens a provider for the descriptor's BCrypt algorithm, generates a pair of KeySize bits
        /// and finalizes it, since CNG does not allow a generated pair to be used before
        /// finalization. The provider handle is closed at the end of the using block; the key
        /// handle stays in _key.
        /// </summary>
        protected virtual void DoGenerateKey()
        {
            using (var algorithm = new BCryptAlgorithmHandle(getBCryptAlgorithmName()))
            {
                BCryptNative.ThrowIfNtStatusError(BCryptNative.BCryptGenerateKeyPair(algorithm, out _key, KeySize, 0));
                BCryptNative.ThrowIfNtStatusError(BCryptNative.BCryptFinalizeKeyPair(_key, 0));
            }
        }

        /// <summary>
        /// Builds a key-agreement deriver from this object's private key and the peer's public key.
        /// </summary>
        protected virtual KeyMaterialDeriver DoGetKeyMaterialDeriver(PublicKeyInfo otherPublicKeyInfo)
        {
            if (otherPublicKeyInfo == null)
            {
                throw new ArgumentNullException("otherPublicKeyInfo");
            }

            EnsurePrivateKeyPresent();

            BCryptNative.SafeKeyHandle otherKeyHandle;
            // A temporary instance of the same algorithm imports the peer key. Its handle is taken
            // out and its field set to null before the using block ends, so that disposing the
            // temporary instance does not release the handle passed to the deriver.
            using (var otherAlgorithm = AlgorithmDescriptor.CreateAlgorithm())
            {
                otherAlgorithm.FromPublicKey(otherPublicKeyInfo);
                otherKeyHandle = otherAlgorithm._key;
                otherAlgorithm._key = null;
            }

            return new BCryptKeyMaterialDeriver(_key, otherKeyHandle);
        }

        /// <summary>
        /// An empty input yields an empty array without any native call; a null input throws.
        /// </summary>
        protected virtual byte[] DoEncrypt(byte[] rgb, EncryptDecryptParameters paddingInfo)
        {
            if (rgb == null)
            {
                throw new ArgumentNullException("rgb");
            }

            if (rgb.Length == 0)
            {
                return new byte[0];
            }

            var encryptFunc = new BCryptNative.BEncryptDecryptDelegate(BCryptNative.BCryptEncrypt);

            return encryptDecryptCommon(rgb, paddingInfo, encryptFunc);
        }

        /// <summary>
        /// Mirrors DoEncrypt, passing BCryptDecrypt to the shared routine instead.
        /// </summary>
        protected byte[] DoDecrypt(byte[] rgb, EncryptDecryptParameters paddingInfo)
        {
            if (rgb == null)
            {
                throw new ArgumentNullException("rgb");
            }

            if (rgb.Length == 0)
            {
                return new byte[0];
            }

            var decryptFunc = new BCryptNative.BEncryptDecryptDelegate(BCryptNative.BCryptDecrypt);

            return encryptDecryptCommon(rgb, paddingInfo, decryptFunc);
        }

        /// <summary>
        /// Imports the blob with the descriptor's private blob type into _key; the provider handle
        /// is disposed after import while the key handle remains.
        /// </summary>
        protected virtual void DoFromPrivateKey(byte[] privateKey)
        {
            var hKeyHandle = new BCryptNative.SafeKeyHandle();
            var hKeyData = privateKey;

            using (var algorithm = new BCryptAlgorithmHandle(getBCryptAlgorithmName()))
            {
                BCryptNative.ThrowIfNtStatusError(BCryptNative.BCryptImportKeyPair(algorithm, hKeyHandle, getImportPrivateBlobId(), out _key, hKeyData, hKeyData.Length, 0));
            }
        }

        /// <summary>
        /// Rejects SHA-224 in every case and, for OAEP, a mask-generation hash different from the
        /// main hash, before any native call. OAEP passes a native padding structure built from the
        /// hash and label; other schemes pass a zero pointer and a different flag value. The output
        /// size is learned from a first call with a null buffer, then filled by a second call.
        /// </summary>
        private byte[] encryptDecryptCommon(byte[] rgb, EncryptDecryptParameters paddingInfo, BCryptNative.BEncryptDecryptDelegate cryptFunc)
        {
            if (paddingInfo.HashAlgorithm == HashingAlgorithmId.SHA224)
            {
                throw new CryptographicException("RSA/OAEP with SHA-224 is not supported for this key.");
            }

            bool isOaep = paddingInfo.PaddingScheme == EncryptDecryptPaddingScheme.Oaep;
            if (isOaep)
            {
                if (paddingInfo.MaskGenHashAlgorithm != paddingInfo.HashAlgorithm)
                {
                    throw new CryptographicException("RSA/OAEP with mismatched hash algorithms is not supported for this key.");
                }
            }

            // C# allows using over null, so the non-OAEP path disposes nothing here.
            using (var bCryptOaepPaddingInfo = isOaep ? new ManagedBCryptOaepPaddingInfo(paddingInfo.HashAlgorithm, paddingInfo.Label) : null)
            {
                var ptr = bCryptOaepPaddingInfo != null ? (BCryptNative.SafeUnmanagedMemoryPointerHandle)bCryptOaepPaddingInfo : new BCryptNative.SafeUnmanagedMemoryPointerHandle(IntPtr.Zero);
                uint flags = isOaep ? 4u : 2u;
                int cbResult;
                BCryptNative.ThrowIfNtStatusError(cryptFunc(_key, rgb, rgb.Length, ptr, null, 0, null, 0, out cbResult, flags));

                var result = new byte[cbResult];
                BCryptNative.ThrowIfNtStatusError(cryptFunc(_key, rgb, rgb.Length, ptr, null, 0, result, cbResult, out cbResult, flags));

                return result;
            }
        }

        /// <summary>
        /// Same import as DoFromPrivateKey but with the public blob type, so _key holds only a
        /// public key.
        /// </summary>
        protected virtual void DoFromPublicKey(byte[] publicKey)
        {
            var hKeyHandle = new BCryptNative.SafeKeyHandle();
            var hKeyData = publicKey;

            using (var algorithm = new BCryptAlgorithmHandle(getBCryptAlgorithmName()))
            {
                BCryptNative.ThrowIfNtStatusError(BCryptNative.BCryptImportKeyPair(algorithm, hKeyHandle, getImportPublicBlobId(), out _key, hKeyData, hKeyData.Length, 0));
            }
        }

        /// <summary>
        /// Example: with no key, TryGenerateKey creates a pair and both flags become true, so it
        /// returns; after FromPublicKey, IsKeyCreated is true, TryGenerateKey returns without
        /// generating, HasPrivateKey stays false and this throws.
        /// </summary>
        protected virtual void EnsurePrivateKeyPresent()
        {
            if (IsKeyCreated() && HasPrivateKey)
            {
                return;
            }

            TryGenerateKey();

            if (!HasPrivateKey)
            {
                throw new InvalidOperationException("Private key not available.");
            }
        }

        /// <summary>
        /// Generates a key pair only when neither flag is set, so an imported key is never
        /// replaced.
        /// </summary>
        protected virtual void TryGenerateKey()
        {
            ThrowIfDisposed();

            if (IsKeyCreated())
            {
                return;
            }

            DoGenerateKey();

            setPrivatePublicPresent();
        }

        protected virtual bool IsKeyCreated()
        {
            ThrowIfDisposed();
            return HasPublicKey || HasPrivateKey;
        }

        protected virtual void ThrowIfDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        /// <summary>
        /// The current FIPS-only setting is part of the lookup key, so a change of that setting is
        /// not answered from an earlier result for the same name.
        /// </summary>
        internal static bool IsSupported(string name)
        {
            var supportedParamsObj = new AlgorithmSupportedParams(name, CryptoHelper.UseFipsAlgorithmsOnly);
            return _isSupportedFunc.Invoke(supportedParamsObj);
        }

        private string getExportPrivateBlobId()
        {
            return AlgorithmDescriptor.KeyInfo.ExportBCryptPrivateKeyBlobId;
        }

        private string getImportPrivateBlobId()
        {
            return AlgorithmDescriptor.KeyInfo.ImportBCryptPrivateKeyBlobId;
        }

        private void setPrivatePublicPresent()
        {
            HasPublicKey = true;
            HasPrivateKey = true;
        }

        private string getExportPublicBlobId()
        {
            return AlgorithmDescriptor.KeyInfo.ExportBCryptPublicKeyBlobId;
        }

        private string getImportPublicBlobId()
        {
            return AlgorithmDescriptor.KeyInfo.ImportBCryptPublicKeyBlobId;
        }

        /// <summary>
        /// Same two-call export as DoGetPublicKey, but with the private blob type and after making
        /// sure a private key exists.
        /// </summary>
        private byte[] exportRawPrivateKey()
        {
            EnsurePrivateKeyPresent();

            var hExportHandle = new BCryptNative.SafeKeyHandle();
            uint resultLength;
            BCryptNative.ThrowIfNtStatusError(BCryptNative.BCryptExportKey(_key, hExportHandle, getExportPrivateBlobId(), null, 0, out resultLength, 0));

            var result = new byte[resultLength];
            BCryptNative.ThrowIfNtStatusError(BCryptNative.BCryptExportKey(_key, hExportHandle, getExportPrivateBlobId(), result, resultLength, out resultLength, 0));

            return result;
        }

        /// <summary>
        /// Builds the padding info and flag for sign and verify. None means no structure, a zero
        /// pointer and zero flags. SHA-224 is then rejected for every other scheme. Pkcs1 takes
        /// only the hash; any remaining scheme is handled as PSS, which needs matching hash and
        /// mask-generation hashes plus the salt length.
        /// </summary>
        private SignVerifyPaddingInfo getSignVerifyPaddingInfo(SignVerifyParameters signVerifyParameters)
        {
            if (signVerifyParameters.PaddingScheme == SignVerifyPaddingScheme.None)
            {
                return new SignVerifyPaddingInfo(null, IntPtr.Zero, 0u);
            }

            if (signVerifyParameters.HashAlgorithm == SignatureHashAlgorithm.SHA224)
            {
                throw new CryptographicException("RSA/PSS with SHA-224 is not supported for this key.");
            }

            if (signVerifyParameters.PaddingScheme == SignVerifyPaddingScheme.Pkcs1)
            {
                var managedPadding = new ManagedBCryptPkcs1PadingInfo(signVerifyParameters.HashAlgorithm);
                return new SignVerifyPaddingInfo(managedPadding, managedPadding.ToPtr(), 2u);
            }

            if (signVerifyParameters.HashAlgorithm != signVerifyParameters.MaskGenHashAlgorithm)
            {
                throw new CryptographicException("RSA/PSS with mismatched hash algorithms is not supported for this key.");
            }

            var pssPadding = new ManagedBCryptPssPaddingInfo(signVerifyParameters.HashAlgorithm, signVerifyParameters.SaltLength);
            return new SignVerifyPaddingInfo(pssPadding, pssPadding.ToPtr(), 8u);
        }

        private BCryptAlgorithmName getBCryptAlgorithmName()
        {
            return AlgorithmDescriptor.BCryptAlgorithmName;
        }

        private static void throwKeyPresent()
        {
            throw new InvalidOperationException("Key already present.");
        }

        /// <summary>
        /// Returns false without a lookup when CNG is unavailable; otherwise the name must map to a
        /// descriptor that reports its algorithm as supported.
        /// </summary>
        private static bool isSupportedInner(AlgorithmSupportedParams algorithmSupportedParams)
        {
            if (!CryptoHelper.IsCngSupported)
            {
                return false;
            }

            var descriptor = BCryptAsymmetricAlgorithmDescriptor.TryFindDescriptorByComplexName(algorithmSupportedParams.AlgorithmName);
            return descriptor != null && descriptor.IsAlgorithmSupported;
        }

        /// <summary>
        /// Key for the memoized support check; equality compares the name with string.Equals and
        /// the FIPS flag, and the two operators delegate to the same comparison.
        /// </summary>
        private class AlgorithmSupportedParams : IEquatable<AlgorithmSupportedParams>
        {
            public AlgorithmSupportedParams(string algorithmName, bool useFipsAlgorithmsOnly)
            {
                AlgorithmName = algorithmName;
                UseFipsAlgorithmsOnly = useFipsAlgorithmsOnly;
            }

            public string AlgorithmName { get; set; }

            public bool UseFipsAlgorithmsOnly { get; set; }

            public bool Equals(AlgorithmSupportedParams other)
            {
                if (ReferenceEquals(other, null))
                {
                    return false;
                }

                if (ReferenceEquals(this, other))
                {
                    return true;
                }

                return string.Equals(AlgorithmName, other.AlgorithmName) && UseFipsAlgorithmsOnly == other.UseFipsAlgorithmsOnly;
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                if (ReferenceEquals(this, obj))
                {
                    return true;
                }

                if (obj.GetType() != GetType())
                {
                    return false;
                }

                return Equals((AlgorithmSupportedParams)obj);
            }

            /// <summary>
            /// Combines the name hash, or 0 for a null name, multiplied by 397 with the flag's hash
            /// by XOR, so equal pairs always hash alike.
            /// </summary>
            public override int GetHashCode()
            {
                return ((AlgorithmName != null ? AlgorithmName.GetHashCode() : 0) * 397) ^ UseFipsAlgorithmsOnly.GetHashCode();
            }

            public static bool operator ==(AlgorithmSupportedParams left, AlgorithmSupportedParams right)
            {
                return Equals(left, right);
            }

            public static bool operator !=(AlgorithmSupportedParams left, AlgorithmSupportedParams right)
            {
                return !Equals(left, right);
            }
        }

        /// <summary>
        /// Keeps the managed padding object alive while native calls use its pointer, and disposes
        /// it at the end of the caller's using block.
        /// </summary>
        private class SignVerifyPaddingInfo : IDisposable
        {
            public SignVerifyPaddingInfo(IDisposable paddingInfo, IntPtr paddingInfoPtr, uint flags)
            {
                PaddingInfo = paddingInfo;
                PaddingInfoPtr = paddingInfoPtr;
                Flags = flags;
            }

            public uint Flags { get; private set; }

            public IntPtr PaddingInfoPtr { get; private set; }

            private IDisposable PaddingInfo { get; set; }

            /// <summary>
            /// After the first call the object and pointer are cleared, so disposing again does
            /// nothing.
            /// </summary>
            public void Dispose()
            {
                if (PaddingInfo != null)
                {
                    PaddingInfo.Dispose();
                    PaddingInfo = null;
                    PaddingInfoPtr = IntPtr.Zero;
                }
            }
        }
    }
}
