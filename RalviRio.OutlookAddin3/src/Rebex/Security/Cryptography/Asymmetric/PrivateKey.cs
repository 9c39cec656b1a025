using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography.Interfaces;
using Rebex.Security.Cryptography.Pkcs;

namespace Rebex.Security.Cryptography.Asymmetric
{
    /// <summary>
    /// Represents a private key which can be used to sign hash and decrypt data.
    /// </summary>
    internal abstract class PrivateKey : IDisposable
    {
        #region Private fields

        /// <summary>
        /// This is set only after Free returns. If Free throws, the key stays undisposed, and a
        /// later Dispose or the finalizer calls Free again.
        /// </summary>
        private bool _disposed;

        #endregion

        // <summary>
        // Returns a PrivateKeyInfo object representing the private key. 
        // silent specifies whether a user interaction is allowed (ignored for PKCS#11 tokens).
        // </summary>
        // <exception cref="CryptographicException">Cannot extract key from HSM.</exception>
        public abstract PrivateKeyInfo GetPrivateKey(bool silent);

        // <summary>
        // Returns a CspParameters object representing the resources of the underlying key holder that stores the private key.
        // </summary>
        public abstract CspParameters GetProviderInfo();

        //<summary>
        // Determines whether the specified SignVerifyParameters type is supported by this private key.
        //</summary>
        public abstract bool IsSupported(SignVerifyParameters signVerifyParameters);

        /// <summary>
        /// Signs the specified hash value.
        /// </summary>
        public abstract byte[] SignHash(
            byte[] hash,
            SignVerifyParameters signVerifyParameters);

        //<summary>
        // Determines whether the specified EncryptDecryptParameters type is supported by this private key.
        //</summary>
        public abstract bool IsSupported(EncryptDecryptParameters paddingInfo);

        /// <summary>
        /// Decrypts data.
        /// </summary>
        public abstract byte[] Decrypt(
            byte[] rgb,
            EncryptDecryptParameters paddingInfo);

        /// <summary>
        /// Releases resources held by the private key object.
        /// </summary>
        protected abstract void Free();

        /// <exception cref="CryptographicException">Key is disposed.</exception>
        protected void CheckDisposed()
        {
            // Derived classes can use this to guard key operations. It throws once Dispose or the
            // finalizer has run Free.
            if (_disposed)
            {
                throw new CryptographicException("Key has been disposed.");
            }
        }

        /// <summary>
        /// Releases resources held by the private key object.
        /// </summary>
        ~PrivateKey()
        {
            // The finalizer also calls Free. Free must therefore cope with running on the
            // finalizer thread, where managed objects it references may already be finalized.
            OnDisposing();
        }

        /// <summary>
        /// Releases resources held by the private key object.
        /// </summary>
        public void Dispose()
        {
            OnDisposing();
            // After an explicit Dispose the finalizer is suppressed, so a successful Free runs
            // only once.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The real implementation of Dispose pattern.
        /// </summary>
        private void OnDisposing()
        {
            // Repeated Dispose calls are allowed; only the first reaches Free.
            if (!_disposed)
            {
                Free();

                _disposed = true;
            }
        }
    }
}
