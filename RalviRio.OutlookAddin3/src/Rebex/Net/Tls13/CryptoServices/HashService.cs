/*
 * Keeps a running hash of TLS handshake messages. Each non-empty chunk passed to HashData is
 * appended to an in-memory buffer, and the whole buffer is hashed again, so CurrentHash covers all
 * data written so far. Clone copies the buffer into an independent instance that can then diverge
 * from the original. The hash of empty input is built once per algorithm id through a memoized
 * static function and is the starting CurrentHash. Every public member except Dispose throws once
 * the service is disposed.
 */
using System;
using System.IO;

using Rebex.Net.Tls13.CryptoServices.Extensions;
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Net.Tls13.Utils;
using Rebex.Security.Cryptography;
using Rebex.Utils;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.CryptoServices
{
	internal class HashService : IHashService
	{
		private static readonly Func<HashingAlgorithmId, MessagesHash> _emptyArrayHashFunc = createEmptyArrayHash;

		public HashService(HashingAlgorithmId hashingAlgorithmId, HashingAlgorithm hashAlgorithm)
		{
			if (hashAlgorithm == null)
			{
				throw new ArgumentNullException("hashAlgorithm");
            }

            _hashingAlgorithmId = hashingAlgorithmId;
			HashAlgorithm = hashAlgorithm;
			HashInputData = new MemoryStream();
            _currentHash = _emptyArrayHashFunc.Invoke(hashingAlgorithmId);
            _disposed = false;
		}

		/// <summary>
		/// The field initializer runs before this body, so Memoize wraps createEmptyArrayHash and
		/// the field is replaced by the wrapped function.
		/// </summary>
		static HashService()
		{
            _emptyArrayHashFunc = _emptyArrayHashFunc.Memoize();
		}

		/// <summary>
		/// Only Clone calls this constructor. The stream arrives positioned at its end after
		/// CopyTo, so later HashData calls append to it. A fresh HashingAlgorithm is created so the
		/// clone shares no hashing state with its source.
		/// </summary>
		private HashService(HashingAlgorithmId hashingAlgorithmId, MemoryStream currentData)
		{
            _hashingAlgorithmId = hashingAlgorithmId;
			HashAlgorithm = new HashingAlgorithm(hashingAlgorithmId);
			HashInputData = currentData;
            _disposed = false;

			_currentHash = currentData.Length > 0 ? calculateHash() : _emptyArrayHashFunc(hashingAlgorithmId);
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

		private HashingAlgorithm HashAlgorithm { get; set; }

		private MemoryStream HashInputData { get; set; }

		public virtual MessagesHash HashData(ArrayView<byte> hashData)
		{
			ThrowIfDisposed();

			var coalescedHashData = hashData.Coalesce();
			// An empty chunk leaves the buffer unchanged and returns the cached hash without
			// rehashing.
			if (hashData.IsEmpty)
			{
				return _currentHash;
			}

			HashInputData.Write(coalescedHashData.Array, coalescedHashData.Offset, coalescedHashData.Count);

			_currentHash = calculateHash();
            
			return _currentHash;
		}

		public MessagesHash EmptyArrayHash
		{
			get
			{
				ThrowIfDisposed();

				return _emptyArrayHashFunc(HashingAlgorithmId);
			}
		}

		public IHashService Clone()
		{
			ThrowIfDisposed();

			var currentClonedDataStream = new MemoryStream();

			// The position is saved and restored so the original keeps appending at its end after
			// the copy.
			var tempPosition = HashInputData.Position;
			HashInputData.Position = 0;
			HashInputData.CopyTo(currentClonedDataStream);
			HashInputData.Position = tempPosition;

			return new HashService(HashingAlgorithmId, currentClonedDataStream);
		}

		public virtual MessagesHash CurrentHash
		{
			get
			{
				ThrowIfDisposed();

				return _currentHash;
			}
		}

        public HashingAlgorithmId HashingAlgorithmId
        {
			get
            {
                ThrowIfDisposed();

                return _hashingAlgorithmId;
            }
        }

		public HashSizeInBytes HashSizeInBytes
		{
			get
			{
				ThrowIfDisposed();

				return HashAlgorithm.GetHashSizeInBytes();
			}
        }

        protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				HashInputData.Dispose();
				HashAlgorithm.Dispose();
			}
		}

		protected void ThrowIfDisposed()
		{
			if (_disposed)
			{
				Tls13Tools.ThrowDisposedException(GetType());
			}
		}

		private static MessagesHash createEmptyArrayHash(HashingAlgorithmId hashAlgorithmId)
		{
			using (var hashingAlgorithmId = new HashingAlgorithm(hashAlgorithmId))
			{
				return new MessagesHash(hashingAlgorithmId.ComputeHash(Tls13CommonConstants.EMPTY_ARRAY), hashAlgorithmId);
			}
		}

		private MessagesHash calculateHash()
		{
			// GetBuffer can return an array longer than the written data, so only Length bytes are
			// hashed.
			var dataArray = HashInputData.GetBuffer();
			var currentHash = HashAlgorithm.ComputeHash(dataArray, 0, (int)HashInputData.Length);

			return new MessagesHash(currentHash, HashingAlgorithmId);
		}

        [ReadOnlyField]
        private MessagesHash _currentHash;
        private readonly HashingAlgorithmId _hashingAlgorithmId;
		private bool _disposed;
	}
}
