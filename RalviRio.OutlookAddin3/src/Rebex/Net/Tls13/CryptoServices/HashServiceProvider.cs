/*
 * Maps the five TLS 1.3 cipher suites to their transcript hash algorithm and hands out new
 * HashService and HashingAlgorithm instances. Two dictionaries hold the same suite-to-algorithm
 * pairing: one stores factories that build a HashService, the other stores only the algorithm id.
 * Each call creates a new object that the caller must dispose, and the provider keeps no reference
 * to it.
 */
using System;
using System.Collections.Generic;

using Rebex.Net.Tls13.Utils;
using Rebex.Security.Cryptography;

namespace Rebex.Net.Tls13.CryptoServices
{
	internal class HashServiceProvider : IHashServiceProvider
	{
		public HashServiceProvider()
		{
			// The suite names end with their hash: SHA256 suites map to SHA256, and
			// TLS_AES_256_GCM_SHA384 maps to SHA384. Any change here must be mirrored in
			// _cipherSuiteToHashAlgorithmId below, since both maps are read for the same suites.
			_factories = new Dictionary<StandardCipherSuite, Func<IHashService>>
			{
				{StandardCipherSuite.TLS_AES_128_CCM_8_SHA256, () => createHashServiceWithHashAlgorithm(HashingAlgorithmId.SHA256)},
				{StandardCipherSuite.TLS_AES_128_CCM_SHA256, () => createHashServiceWithHashAlgorithm(HashingAlgorithmId.SHA256)},
				{StandardCipherSuite.TLS_AES_128_GCM_SHA256, () => createHashServiceWithHashAlgorithm(HashingAlgorithmId.SHA256)},
				{StandardCipherSuite.TLS_AES_256_GCM_SHA384, () => createHashServiceWithHashAlgorithm(HashingAlgorithmId.SHA384)},
				{StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256, () => createHashServiceWithHashAlgorithm(HashingAlgorithmId.SHA256)}
			};
			_cipherSuiteToHashAlgorithmId = new Dictionary<StandardCipherSuite, HashingAlgorithmId>
			{
				{StandardCipherSuite.TLS_AES_128_CCM_8_SHA256, HashingAlgorithmId.SHA256},
				{StandardCipherSuite.TLS_AES_128_CCM_SHA256, HashingAlgorithmId.SHA256},
				{StandardCipherSuite.TLS_AES_128_GCM_SHA256, HashingAlgorithmId.SHA256},
				{StandardCipherSuite.TLS_AES_256_GCM_SHA384, HashingAlgorithmId.SHA384},
				{StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256, HashingAlgorithmId.SHA256}
			};
			_disposed = false;
		}

		public IHashService CreateHashService(StandardCipherSuite cipherSuite)
		{
			ThrowIfDisposed();

			Func<IHashService> hashServiceFactory;
			// Unknown suites raise Tls13Exception here. IsCipherSuiteSupported answers from the
			// same dictionary, so callers can check first.
			if (!_factories.TryGetValue(cipherSuite, out hashServiceFactory))
			{
				throw new Tls13Exception($"Could not create Hash service. Unsupported cipher suite {cipherSuite}.");
			}
			return hashServiceFactory();
		}

		/// <summary>
		/// Accepts any algorithm id, with no check against the suite table.
		/// </summary>
		public IHashService CreateHashService(HashingAlgorithmId hahAlgorithmId)
		{
			ThrowIfDisposed();

			return new HashService(hahAlgorithmId, new HashingAlgorithm(hahAlgorithmId));
		}

		public bool IsCipherSuiteSupported(StandardCipherSuite cipherSuite)
		{
			ThrowIfDisposed();

			return _factories.ContainsKey(cipherSuite);
		}

		public HashingAlgorithm CreateHashingAlgorithm(HashingAlgorithmId hashAlgorithmId)
		{
			ThrowIfDisposed();

			return createHashAlgorithm(hashAlgorithmId);
		}

		public HashingAlgorithmId GetHashAlgorithmIdForCipherSuite(StandardCipherSuite cipherSuite)
		{
			ThrowIfDisposed();

			// This uses the indexer, so a suite missing from the map throws KeyNotFoundException
			// rather than Tls13Exception.
			return _cipherSuiteToHashAlgorithmId[cipherSuite];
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
			// Only the factory map is cleared; ThrowIfDisposed stops any later calls regardless.
			if (disposing)
			{
				_factories.Clear();
			}
		}

		protected virtual void ThrowIfDisposed()
		{
			if (_disposed)
			{
				Tls13Tools.ThrowDisposedException(GetType());
			}
		}

		private static IHashService createHashServiceWithHashAlgorithm(HashingAlgorithmId hashingAlgorithmId)
		{
			var hashAlgorithm = createHashAlgorithm(hashingAlgorithmId);

			return new HashService(hashingAlgorithmId, hashAlgorithm);
		}

		private static HashingAlgorithm createHashAlgorithm(HashingAlgorithmId hashingAlgorithmId)
		{
			return new HashingAlgorithm(hashingAlgorithmId);
		}

		private readonly Dictionary<StandardCipherSuite, Func<IHashService>> _factories;
		private readonly Dictionary<StandardCipherSuite, HashingAlgorithmId> _cipherSuiteToHashAlgorithmId;

		private bool _disposed;
	}
}
