/*
 * Pairs a generated key pair with the named group it was made for. Dispose disposes the key pair,
 * and both properties throw once this object is disposed.
 */
using System;

using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.Utils;

namespace Rebex.Net.Tls13.CryptoServices
{
	internal class PrivatePublicKeyForNamedGroup : IDisposable
	{
		public PrivatePublicKeyForNamedGroup(PrivatePublicKeyPair privatePublicKeyPair, NamedGroup namedGroup)
		{
			_privatePublicKeyPair = privatePublicKeyPair;
			_namedGroup = namedGroup;
            _disposed = false;
		}

		public PrivatePublicKeyPair PrivatePublicKeyPair
		{
			get
			{
				ThrowIfDisposed();

				return _privatePublicKeyPair;
			}
		}

		public NamedGroup NamedGroup
		{
			get
			{
				ThrowIfDisposed();

				return _namedGroup;
			}
		}

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The property is read before Dispose() sets _disposed, so its disposed check
                // passes here.
                PrivatePublicKeyPair.Dispose();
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
				// Reports the fixed type PrivatePublicKeyForNamedGroup even for derived classes,
				// unlike the providers that pass GetType().
				Tls13Tools.ThrowDisposedException(typeof (PrivatePublicKeyForNamedGroup));
			}
        }

		private readonly PrivatePublicKeyPair _privatePublicKeyPair;
		private readonly NamedGroup _namedGroup;

        private bool _disposed;
    }
}
