using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.Net.Tls13.Utils;
using Rebex.Security.Cryptography;
using Rebex.Utils;

namespace Rebex.Net.Tls13.CryptoServices
{
    /// <summary>
    /// Class that will produce instances of <see cref="IAeadEncryptor"/> and <see cref="IAeadDecryptor"/> interfaces.
    /// </summary>
    internal class AeadTransformProvider : IAeadTransformProvider
    {
        /// <summary>
        /// Each lookup table is keyed by the same two suites; a suite missing from a table yields
        /// the default value from the matching getter, not an error.
        /// </summary>
        private readonly Dictionary<StandardCipherSuite, AuthTagSizeInBytes> _authTagSizes;

        private readonly Dictionary<StandardCipherSuite, BlockSizeInBytes> _blockSizes;

        private readonly Dictionary<StandardCipherSuite, Func<StandardCipherSuite, ArrayView<byte>,
            AeadTransformParameters, GcmDecryptorToAeadDecryptorAdapter>> _decryptorFactories;

        private readonly Dictionary<StandardCipherSuite, Func<StandardCipherSuite, ArrayView<byte>,
            AeadTransformParameters, GcmEncryptorToAeadEncryptorAdapter>> _encryptorFactories;

        private readonly Dictionary<StandardCipherSuite, IvSize> _ivSizes;

        private readonly Dictionary<StandardCipherSuite, KeySize> _keySizes;

        private bool _disposed;

        public AeadTransformProvider()
        {
            // Both AES-GCM suites share a 12-byte nonce, a 16-byte block and a 16-byte tag; only
            // the key size differs, 128 against 256 bits.
            IvSize ivSize = new IvSize(12);
            // RFC: 5116: Name   KN       P   A   IVLen   TagLen
            // RFC: 5116: AES-GCM  16*n     <2^32   <2^64   12      16
            _ivSizes =
                    new Dictionary<StandardCipherSuite, IvSize>
                    { { StandardCipherSuite.Aes128GcmSha256, ivSize }, { StandardCipherSuite.Aes256GcmSha256, ivSize } };

            BlockSizeInBytes blockSize = new BlockSizeInBytes(16);
            _blockSizes =
                new Dictionary<StandardCipherSuite, BlockSizeInBytes>
                { { StandardCipherSuite.Aes128GcmSha256, blockSize }, { StandardCipherSuite.Aes256GcmSha256, blockSize } };

            AuthTagSizeInBytes authTagSize = new AuthTagSizeInBytes(16);
            _authTagSizes =
                new Dictionary<StandardCipherSuite, AuthTagSizeInBytes>
                { { StandardCipherSuite.Aes128GcmSha256, authTagSize }, { StandardCipherSuite.Aes256GcmSha256, authTagSize } };

            _keySizes = new Dictionary<StandardCipherSuite, KeySize>
            {
                { StandardCipherSuite.Aes128GcmSha256, new KeySize(128) },
                { StandardCipherSuite.Aes256GcmSha256, new KeySize(256) },
            };

            // Support is defined by this table: IsCipherSuiteSupported and
            // GetSupportedCipherSuites read only its keys, so a new suite needs an entry here as
            // well as in the size tables.
            _encryptorFactories =
                new Dictionary<StandardCipherSuite, Func<StandardCipherSuite, ArrayView<byte>, AeadTransformParameters, GcmEncryptorToAeadEncryptorAdapter>>
                {
                    { StandardCipherSuite.Aes128GcmSha256, createAesGcmEncryptor },
                    { StandardCipherSuite.Aes256GcmSha256, createAesGcmEncryptor },
                };

            _decryptorFactories =
                new Dictionary<StandardCipherSuite, Func<StandardCipherSuite, ArrayView<byte>, AeadTransformParameters, GcmDecryptorToAeadDecryptorAdapter>>
                {
                    { StandardCipherSuite.Aes128GcmSha256, createAesGcmDecryptor },
                    { StandardCipherSuite.Aes256GcmSha256, createAesGcmDecryptor }
                };

            _disposed = false;
        }

        public virtual KeySize GetKeySize(StandardCipherSuite cipherSuite)
        {
            ThrowIfDisposed();

            // An unknown suite returns a default KeySize rather than throwing; callers must check
            // support first.
            _keySizes.TryGetValue(cipherSuite, out KeySize keySize);
            return keySize;
        }

        public virtual bool IsCipherSuiteSupported(StandardCipherSuite cipherSuite)
        {
            ThrowIfDisposed();

            // Always false after disposal clears the factories, but the disposed check throws
            // before that can be seen.
            return _encryptorFactories.ContainsKey(cipherSuite);
        }

        public virtual IvSize GetIvSize(StandardCipherSuite cipherSuite)
        {
            ThrowIfDisposed();

            _ivSizes.TryGetValue(cipherSuite, out IvSize ivSize);
            return ivSize;
        }

        public virtual AuthTagSizeInBytes GetAuthTagSize(StandardCipherSuite cipherSuite)
        {
            ThrowIfDisposed();

            _authTagSizes.TryGetValue(cipherSuite, out AuthTagSizeInBytes authTagSize);
            return authTagSize;
        }

        public virtual ArrayView<StandardCipherSuite> GetSupportedCipherSuites()
        {
            ThrowIfDisposed();

            return _encryptorFactories.Keys.ToArray();
        }

        public virtual BlockSizeInBytes GetBlockSize(StandardCipherSuite cipherSuite)
        {
            ThrowIfDisposed();

            _blockSizes.TryGetValue(cipherSuite, out BlockSizeInBytes blockSize);
            return blockSize;
        }

        /// <summary>
        /// Repeated calls are ignored; the flag is set only after the tables are cleared, so every
        /// later public call throws.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;

            Dispose(true);
            _disposed = true;
        }

        /// <summary>
        /// This function will create a AEAD encryptor appropriate for given cipher suite. The newly created
        /// instance will be completely initialized and it shall not be initialized more than once.
        /// </summary>
        /// <param name="cipherSuite">The standard cipher suite used to negotiate the security parameters.</param>
        /// <param name="clientKey"><see cref="ClientAeadKey"/> instance holding the client's key for encryption.</param>
        /// <param name="transformParameters">Additional parameters for underlying AEAD transformation.</param>
        /// <returns>Instance of <see cref="IAeadClientEncryptor"/>.</returns>
        public IAeadClientEncryptor CreateEncryptor(StandardCipherSuite cipherSuite, ClientAeadKey clientKey,
            AeadTransformParameters transformParameters)
        {
            ThrowIfDisposed();
            clientKey.ThrowIfNotValid();
            return CreateEncryptor(cipherSuite, clientKey.Key, transformParameters);
        }

        public IAeadClientEncryptor CreateEncryptor(StandardCipherSuite cipherSuite, ClientAeadKey clientKey)
        {
            ThrowIfDisposed();
            clientKey.ThrowIfNotValid();
            return CreateEncryptor(cipherSuite, clientKey.Key);
        }

        public IAeadServerEncryptor CreateEncryptor(StandardCipherSuite cipherSuite, ServerAeadKey serverKey,
            AeadTransformParameters transformParameters)
        {
            ThrowIfDisposed();
            serverKey.ThrowIfNotValid();
            return CreateEncryptor(cipherSuite, serverKey.Key, transformParameters);
        }

        public IAeadServerEncryptor CreateEncryptor(StandardCipherSuite cipherSuite, ServerAeadKey serverKey)
        {
            ThrowIfDisposed();
            serverKey.ThrowIfNotValid();
            return CreateEncryptor(cipherSuite, serverKey.Key);
        }

        public IAeadClientDecryptor CreateDecryptor(StandardCipherSuite cipherSuite, ClientAeadKey clientKey,
            AeadTransformParameters transformParameters)
        {
            ThrowIfDisposed();
            clientKey.ThrowIfNotValid();
            return CreateDecryptor(cipherSuite, clientKey.Key, transformParameters);
        }

        public IAeadClientDecryptor CreateDecryptor(StandardCipherSuite cipherSuite, ClientAeadKey clientKey)
        {
            // Unlike the other overloads this one does not check disposal here; the protected
            // overload it calls does, so disposal still throws.
            clientKey.ThrowIfNotValid();
            return CreateDecryptor(cipherSuite, clientKey.Key);
        }

        public IAeadServerDecryptor CreateDecryptor(StandardCipherSuite cipherSuite, ServerAeadKey serverKey,
            AeadTransformParameters transformParameters)
        {
            ThrowIfDisposed();
            serverKey.ThrowIfNotValid();
            return CreateDecryptor(cipherSuite, serverKey.Key, transformParameters);
        }

        public IAeadServerDecryptor CreateDecryptor(StandardCipherSuite cipherSuite, ServerAeadKey serverKey)
        {
            ThrowIfDisposed();
            serverKey.ThrowIfNotValid();
            return CreateDecryptor(cipherSuite, serverKey.Key);
        }

        /// <summary>
        /// Returns provider of AEAD encryptor instances for the given cipher suite. 
        /// </summary>
        /// <param name="cipherSuite">The standard cipher suite used to negotiate the security parameters.</param>
        /// <param name="key">The key to count the encryptor with.</param>
        /// <param name="transformParameters">The <see cref="AeadTransformParameters"/> used to encrypt the data.</param>
        /// <returns>Provider of AEAD encryptor instances for the given cipher suite.</returns>.
        /// <exception cref="Tls13Exception">Thrown when unable to create an encryptor, such as the given cipher suite is not supported.</exception>
        protected virtual GcmEncryptorToAeadEncryptorAdapter CreateEncryptor(StandardCipherSuite cipherSuite, ArrayView<byte> key,
            AeadTransformParameters transformParameters)
        {
            // An unsupported suite throws Tls13Exception instead of returning null.
            if (!_encryptorFactories.TryGetValue(cipherSuite, out Func<StandardCipherSuite, ArrayView<byte>, AeadTransformParameters, GcmEncryptorToAeadEncryptorAdapter> factory))
                throw new Tls13Exception($"Unsupported AEAD in the CipherSuite: {cipherSuite}");

            return factory(cipherSuite, key, transformParameters);
        }

        protected GcmEncryptorToAeadEncryptorAdapter CreateEncryptor(StandardCipherSuite cipherSuite,
            ArrayView<byte> key)
        {
            // Parameters come from the per-suite tables, for example a 16-byte tag and 16-byte
            // block for either AES-GCM suite.
            AeadTransformParameters transformParams = createTransformParams(cipherSuite);
            return CreateEncryptor(cipherSuite, key, transformParams);
        }

        /// <summary>
        /// Returns provider of AEAD decryptor instances for the given cipher suite. 
        /// </summary>
        /// <param name="cipherSuite">The standard cipher suite used to negotiate the security parameters.</param>
        /// <param name="key">The key to count the encryptor with.</param>
        /// <param name="transformParameters">The <see cref="AeadTransformParameters"/> used to encrypt the data.</param>
        /// <returns>Provider of AEAD decryptor instances for the given cipher suite.</returns>
        protected virtual GcmDecryptorToAeadDecryptorAdapter CreateDecryptor(StandardCipherSuite cipherSuite, ArrayView<byte> key,
            AeadTransformParameters transformParameters)
        {
            if (!_decryptorFactories.TryGetValue(cipherSuite, out Func<StandardCipherSuite, ArrayView<byte>, AeadTransformParameters, GcmDecryptorToAeadDecryptorAdapter> factory))
                throw new Tls13Exception($"Unsupported AEAD in the CipherSuite: {cipherSuite}");

            return factory(cipherSuite, key, transformParameters);
        }

        protected virtual GcmDecryptorToAeadDecryptorAdapter CreateDecryptor(StandardCipherSuite cipherSuite,
            ArrayView<byte> key)
        {
            ThrowIfDisposed();
            AeadTransformParameters transformParams = createTransformParams(cipherSuite);
            return CreateDecryptor(cipherSuite, key, transformParams);
        }

        /// <summary>
        /// Dispose the instance.
        /// </summary>
        /// <param name="disposed">Indicates whether the managed resources shall be released.</param>
        protected void Dispose(bool disposed)
        {
            // Only the factory tables are cleared; the size tables stay filled, but their getters
            // throw once disposed.
            if (disposed)
            {
                _encryptorFactories.Clear();
                _decryptorFactories.Clear();
            }
        }

        /// <summary>
        /// Throw a <see cref="ObjectDisposedException"/> if the instance has been disposed.
        /// </summary>
        protected virtual void ThrowIfDisposed()
        {
            if (_disposed)
                Tls13Tools.ThrowDisposedException(GetType());
        }

        private AeadTransformParameters createTransformParams(StandardCipherSuite cipherSuite)
        {
            // Both lookups go through the public getters, so they throw when disposed and return
            // default sizes for an unknown suite.
            AuthTagSizeInBytes authTagSize = GetAuthTagSize(cipherSuite);

            BlockSizeInBytes blockSize = GetBlockSize(cipherSuite);

            return new AeadTransformParameters(authTagSize, blockSize);
        }

        private static GcmDecryptorToAeadDecryptorAdapter createAesGcmDecryptor(StandardCipherSuite cipherSuite, ArrayView<byte> key,
            AeadTransformParameters transformParameters)
        {
            // The suite argument is unused; key length alone tells the 128-bit and 256-bit suites
            // apart.
            return new GcmDecryptorToAeadDecryptorAdapter(AesGcmFactory.CreateDecryptor(key.AsArray(),
                transformParameters.BlockSize, transformParameters.AuthTagSizeInBytes));
        }

        private static GcmEncryptorToAeadEncryptorAdapter createAesGcmEncryptor(StandardCipherSuite cipherSuite, ArrayView<byte> key,
            AeadTransformParameters transformParameters)
        {
            return new GcmEncryptorToAeadEncryptorAdapter(AesGcmFactory.CreateEncryptor(key.AsArray(),
                transformParameters.BlockSize, transformParameters.AuthTagSizeInBytes));
        }
    }
}
