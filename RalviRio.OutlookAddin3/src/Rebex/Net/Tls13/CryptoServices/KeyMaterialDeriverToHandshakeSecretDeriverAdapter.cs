/*
 * Adapts an asymmetric private key to the handshake secret deriver interface. Each DeriveSecret
 * call builds a key material deriver from the peer's public key, derives raw key material and
 * wraps it in a Secret. The adapter owns the key and disposes it in Dispose.
 */
using System;

using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Net.Tls13.Utils;
using Rebex.Security.Cryptography;
using Rebex.Utils;

namespace Rebex.Net.Tls13.CryptoServices
{
	internal class KeyMaterialDeriverToHandshakeSecretDeriverAdapter : IHandshakeSecretDeriver
	{
		public KeyMaterialDeriverToHandshakeSecretDeriverAdapter(AsymmetricKeyAlgorithm asymmetricKeyAlgorithm)
		{
			if (asymmetricKeyAlgorithm == null)
			{
				throw new ArgumentNullException("asymmetricKeyAlgorithm");
			}

			_asymmetricKeyAlgorithm = asymmetricKeyAlgorithm;
			_disposed = false;
		}

		public AsymmetricKeyAlgorithm AsymmetricKeyAlgorithm
		{
			get
			{
				throwIfDisposed();

				return _asymmetricKeyAlgorithm;
			}
		}

		public Secret DeriveSecret(ArrayView<byte> otherPublicKey, KeyDerivationParameters parameters)
		{
			throwIfDisposed();

			// The key material deriver lives only for this call and is disposed once its output is
			// wrapped.
			using (var keyMaterialDeriver = AsymmetricKeyAlgorithm.GetKeyMaterialDeriver(otherPublicKey.AsArray()))
			{
				return new Secret(keyMaterialDeriver.DeriveKeyMaterial(parameters));
			}
		}

		public void Dispose()
		{
            if (_disposed)
            {
                return;
            }

            // This runs before _disposed is set, so the getter's disposed check still passes.
            if (AsymmetricKeyAlgorithm != null)
            {
                AsymmetricKeyAlgorithm.Dispose();
            }

            _disposed = true;
		}

		private void throwIfDisposed()
		{
			if (_disposed)
			{
				Tls13Tools.ThrowDisposedException(GetType());
			}
		}

		private readonly AsymmetricKeyAlgorithm _asymmetricKeyAlgorithm;

		private bool _disposed;
	}
}
