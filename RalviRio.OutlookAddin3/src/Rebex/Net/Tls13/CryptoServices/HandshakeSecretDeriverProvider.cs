/*
 * Checks TLS 1.3 named groups against a fixed supported list and, for a supported group, wraps the
 * caller's private key in a deriver that computes the shared handshake secret. The list is built
 * once in the constructor and cleared on Dispose, and every public member except Dispose first
 * throws if the provider is disposed.
 */
using System;
using System.Collections.Generic;

using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.Utils;
using Rebex.Security.Cryptography;

namespace Rebex.Net.Tls13.CryptoServices
{
	internal class HandshakeSecretDeriverProvider : IHandshakeSecretDeriverProvider
	{
		private List<NamedGroup> _supportedNamedGroups;
		private bool _disposed;

		public HandshakeSecretDeriverProvider()
		{
			createSupportedNamedGroups();
            _disposed = false;
		}

		/// <summary>
		/// The group is only validated, not passed on: the deriver works from the key alone and
		/// takes over disposing it. The group check runs first, so an unsupported group with a null
		/// key raises ArgumentException, not ArgumentNullException.
		/// </summary>
		public IHandshakeSecretDeriver CreateDeriver(NamedGroup namedGroup, AsymmetricKeyAlgorithm privateKey)
		{
			ThrowIfDisposed();

			if (!IsNamedGroupSupported(namedGroup))
			{
				throw new ArgumentException(StringUtil.Format("Unsupported named group ('{0}').", Tls13EnumHelper.ToLongString(namedGroup)));
            }

            if (privateKey == null)
            {
                throw new ArgumentNullException("privateKey");
			}

			return new KeyMaterialDeriverToHandshakeSecretDeriverAdapter(privateKey);
		}

		public bool IsNamedGroupSupported(NamedGroup namedGroup)
		{
			ThrowIfDisposed();

			return _supportedNamedGroups.Contains(namedGroup);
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
			if (disposing)
			{
				_supportedNamedGroups.Clear();
			}
		}

		protected virtual void ThrowIfDisposed()
		{
			if (_disposed)
			{
				Tls13Tools.ThrowDisposedException(GetType());
			}
		}

		private void createSupportedNamedGroups()
		{
			_supportedNamedGroups = new List<NamedGroup> { NamedGroup.secp256r1, NamedGroup.secp384r1, NamedGroup.secp521r1, NamedGroup.ffdhe2048, NamedGroup.ffdhe3072, NamedGroup.ffdhe4096, NamedGroup.ffdhe6144, NamedGroup.x25519 };
		}
	}
}
