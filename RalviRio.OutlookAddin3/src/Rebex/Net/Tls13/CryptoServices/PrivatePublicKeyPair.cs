/*
 * Holds the result of key generation: an algorithm id, the raw public key bytes and, when
 * available, the private key object. Disposing it disposes the private key if one is present.
 * PublicKey and PrivateKey throw afterwards, while AsymmetricKeyAlgorithmId stays readable.
 */
using System;

using Rebex.Net.Tls13.Utils;
using Rebex.Security.Cryptography;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.CryptoServices
{
	internal class PrivatePublicKeyPair : IDisposable
	{
		private readonly Optional<AsymmetricKeyAlgorithm> _privateKey;
		private readonly ArrayView<byte> _publicKey;
		private readonly AsymmetricKeyAlgorithmId _asymmetricKeyAlgorithmId;

		private bool _disposed;

		public PrivatePublicKeyPair(AsymmetricKeyAlgorithmId asymmetricKeyAlgorithmId, Optional<AsymmetricKeyAlgorithm> privateKey, ArrayView<byte> publicKey)
		{
			// An empty public key is refused and reported as ArgumentNullException.
			if (publicKey.IsEmpty)
			{
				throw new ArgumentNullException("publicKey");
			}
			_asymmetricKeyAlgorithmId = asymmetricKeyAlgorithmId;
			// A null Optional is replaced by None, so PrivateKey and Dispose never see null.
			_privateKey = privateKey ?? Optional<AsymmetricKeyAlgorithm>.None;
			_publicKey = publicKey;
			_disposed = false;
		}

		public AsymmetricKeyAlgorithmId AsymmetricKeyAlgorithmId
		{
			get
			{				
				return _asymmetricKeyAlgorithmId;
			}
		}

        public Optional<AsymmetricKeyAlgorithm> PrivateKey
        {
            get
            {
                ThrowIfDisposed();

                return _privateKey;
            }
        } 

		public ArrayView<byte> PublicKey
		{
			get
			{
				ThrowIfDisposed();

				return _publicKey;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
			    // Match runs the first action when a key is present and the empty action for None.
			    this.PrivateKey.Match(algorithm => algorithm.Dispose(), () => { });
			}
		}

		public void Dispose()
		{
			if (_disposed)
			{
				return;
			}

			Dispose(true);
			_disposed = true;
		}

		protected virtual void ThrowIfDisposed()
		{
			if (_disposed)
			{
				Tls13Tools.ThrowDisposedException(typeof (PrivatePublicKeyPair));
			}
		}
	}
}
