/*
 * Creates a fresh key pair for a TLS named group. The group is looked up in the
 * NamedGroupExtensions table. Groups described by a key size get Diffie-Hellman parameters
 * imported from DiffieHellmanHelper, and the rest get a new key generated on the named elliptic
 * curve. The resulting AsymmetricKeyAlgorithm becomes the private key of the returned pair unless
 * it is public-only.
 */
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.Utils;
using Rebex.Security.Cryptography;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.CryptoServices
{
	internal class PrivatePublicKeyPairGenerator : IPrivatePublicKeyPairGenerator
	{
		public PrivatePublicKeyPairGenerator()
		{
            _disposed = false;
		}

		public PrivatePublicKeyPair GeneratePair(NamedGroup namedGroup)
		{
			ThrowIfDisposed();

	        // Groups outside the table throw NotSupportedException here, before any key object
	        // exists.
	        var asymmetricKeyInfo = namedGroup.ToAsymmetricKeyAlgorithmInfo();

	        var privatePublicKeyPair = new AsymmetricKeyAlgorithm();
	        var keyAlgorithmId = asymmetricKeyInfo.AsymmetricKeyAlgorithmId;
			if (asymmetricKeyInfo.HasKeySize)
	        {             
				// A sized group that DiffieHellmanHelper does not recognize ends the handshake
				// with Tls13HandshakeException.
				if (DiffieHellmanHelper.IsDiffieHellman(namedGroup))
		        {
					privatePublicKeyPair.ImportKey(DiffieHellmanHelper.GetDiffieHellmanParameters(namedGroup));
		        }
		        else
				{
					throw new Tls13HandshakeException("Unsupported group.");
				}
	        }
			else
	        {
                privatePublicKeyPair.GenerateKey(keyAlgorithmId, (string)asymmetricKeyInfo.EllipticCurve);
	        }

	        return new PrivatePublicKeyPair(privatePublicKeyPair.Algorithm, privatePublicKeyPair.PublicOnly
	            ? Optional<AsymmetricKeyAlgorithm>.None
	            : privatePublicKeyPair, privatePublicKeyPair.GetRawPublicKey());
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

		protected void Dispose(bool disposing)
		{			
        }

        protected virtual void ThrowIfDisposed()
        {
            if (_disposed)
            {
                Tls13Tools.ThrowDisposedException(GetType());
            }
        }

        private bool _disposed;
	}
}
