/*
 * Computes and checks TLS 1.3 Finished verify data for both endpoints. Each public method first
 * throws if the object was disposed, then validates its inputs, then hands off to one shared
 * routine. That routine derives a finished key from the given secret and takes an HMAC of the
 * transcript hash with it. The verify methods recompute that value and compare it with the
 * received bytes in constant time, so timing does not show how many leading bytes matched. The
 * client and server paths run the same computation and differ only in which secret the caller
 * passes.
 */
using System;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Net.Tls13.CryptoServices.Utils;
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Net.Tls13.Utils;
using Rebex.Security.Cryptography;
using Rebex.Utils;
namespace Rebex.Net.Tls13.CryptoServices.MessageIntegrity
{
	internal class VerifyFinishedDataService : IClientVerifyFinishedDataService, IDisposable, IServerVerifyFinishedDataService
	{
		public VerifyFinishedDataService(IKeyScheduleDeriver deriver, IHashServiceProvider hashServiceProvider)
		{
			if (deriver == null)
			{
				throw new ArgumentNullException("deriver");
			}
			if (hashServiceProvider == null)
			{
				throw new ArgumentNullException("hashServiceProvider");
			}
			this._deriver = deriver;
			this._hashServiceProvider = hashServiceProvider;
		}

		public ArrayView<byte> CalculateClientVerifyData(Secret baseKey, MessagesHash transcriptHash, HashingAlgorithmId hashingAlgorithmId)
		{
			this.ThrowIfDisposed();
			// A default Secret (IsValid false) or one with an empty value is refused here, before
			// any key derivation runs.
			if (!baseKey.IsValid || baseKey.Value.IsEmpty)
			{
				throw new ArgumentException("baseKey");
			}
			if (transcriptHash.Hash.IsEmpty)
			{
				throw new ArgumentException("transcriptHash");
			}
			return this.calculateVerifyData(baseKey, transcriptHash, hashingAlgorithmId);
		}

		public bool VerifyClientData(Secret clientHandshakeTrafficSecret, MessagesHash transcriptHash, ArrayView<byte> clientVerifyData, HashingAlgorithmId hashingAlgorithmId)
		{
			this.ThrowIfDisposed();
			if (!clientHandshakeTrafficSecret.IsValid || clientHandshakeTrafficSecret.Value.IsEmpty)
			{
				throw new ArgumentException("clientHandshakeTrafficSecret");
			}
			if (transcriptHash.Hash.IsEmpty)
			{
				throw new ArgumentException("transcriptHash");
			}
			if (clientVerifyData.IsEmpty)
			{
				throw new ArgumentException("clientVerifyData");
			}
			ArrayView<byte> arrayView = this.calculateVerifyData(clientHandshakeTrafficSecret, transcriptHash, hashingAlgorithmId);
			// The comparison runs over the Count of the locally computed value, the HMAC output
			// size of the chosen algorithm (for example 32 bytes with SHA-256), and the received
			// bytes are read over that same length.
			return ByteArrayHelper.CompareConstantTime(arrayView.AsArray(), 0, clientVerifyData.AsArray(), 0, arrayView.Count);
		}

		public ArrayView<byte> CalculateServerVerifyData(Secret baseKey, MessagesHash transcriptHash, HashingAlgorithmId hashingAlgorithmId)
		{
			this.ThrowIfDisposed();
			if (!baseKey.IsValid || baseKey.Value.IsEmpty)
			{
				throw new ArgumentException("baseKey");
			}
			if (transcriptHash.Hash.IsEmpty)
			{
				throw new ArgumentException("transcriptHash");
			}
			return this.calculateVerifyData(baseKey, transcriptHash, hashingAlgorithmId);
		}

		public bool VerifyServerData(Secret baseKey, MessagesHash transcriptHash, ArrayView<byte> serverVerifyData, HashingAlgorithmId hashingAlgorithmId)
		{
			this.ThrowIfDisposed();
			if (!baseKey.IsValid || baseKey.Value.IsEmpty)
			{
				throw new ArgumentException("baseKey");
			}
			if (transcriptHash.Hash.IsEmpty)
			{
				throw new ArgumentException("transcriptHash");
			}
			if (serverVerifyData.IsEmpty)
			{
				throw new ArgumentException("serverVerifyData");
			}
			ArrayView<byte> arrayView = this.calculateVerifyData(baseKey, transcriptHash, hashingAlgorithmId);
			return ByteArrayHelper.CompareConstantTime(arrayView.AsArray(), 0, serverVerifyData.AsArray(), 0, arrayView.Count);
		}

		/// <summary>
		/// Only sets a flag and releases nothing. After it runs, every public method throws through
		/// ThrowIfDisposed, and calling it again has no further effect.
		/// </summary>
		public void Dispose()
		{
			if (this._disposed)
			{
				return;
			}
			this._disposed = true;
		}

		protected virtual void ThrowIfDisposed()
		{
			if (this._disposed)
			{
				// Passes the runtime type, so a derived class's name appears in the disposed
				// exception.
				Tls13Tools.ThrowDisposedException(base.GetType());
			}
		}

		protected void Dispose(bool disposing)
		{
		}

		private ArrayView<byte> calculateVerifyData(Secret baseKey, MessagesHash transcriptHash, HashingAlgorithmId hashingAlgorithmId)
		{
			// All the work is in the shared helper, so Finished verify data and PSK binder entries
			// come out byte-identical for identical inputs.
			return CommonFinishedPskBinderEntryCalculations.CalculateVerifyData(this._hashServiceProvider, this._deriver, baseKey, transcriptHash, hashingAlgorithmId);
		}

		private readonly IKeyScheduleDeriver _deriver;

		private readonly IHashServiceProvider _hashServiceProvider;

		private bool _disposed;
	}
}
