/*
 * Returns a requested number of random bytes from CryptoHelper.GetRandomBytes, refusing
 * non-positive counts and any call after disposal. Dispose has nothing to release beyond setting
 * the flag.
 */
using System;

using Rebex.Net.Tls13.Utils;
using Rebex.Security.Cryptography;
using Rebex.Utils;

namespace Rebex.Net.Tls13.CryptoServices
{
	internal class RandomBytesGenerator : IRandomBytesGenerator
	{
		public ArrayView<byte> GenerateRandomBytes(int numberOfBytes)
		{
			ThrowIfDisposed();

            // Zero is rejected as well as negative counts, so an empty result is never requested.
            if (numberOfBytes <= 0)
            {
                throw new ArgumentOutOfRangeException("numberOfBytes");
			}

			return CryptoHelper.GetRandomBytes(numberOfBytes);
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
