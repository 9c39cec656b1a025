/*
 * Helpers for TLS 1.3 record protection and Finished or binder calculations. TransformIv builds
 * each record's nonce by XORing the static IV with the big-endian record counter, padded on the
 * left with zeros. CalculateVerifyData derives a finished key from a secret and returns an HMAC
 * over a transcript hash.
 */
using System;
using Rebex.Utils;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Net.Tls13.CryptoServices.Extensions;
using Rebex.Net.Tls13.HandshakeProtocol;
using Rebex.Net.Tls13.PseudoRandomComputation;
using Rebex.Security.Cryptography;
/*----- AeadCipherHelper.cs ---------------------------------------------------*/
namespace Rebex.Net.Tls13.CryptoServices.Utils
{
	internal static class AeadCipherHelper
	{
		/// <summary>
		/// Example with a 12-byte IV and counter 1: the buffer becomes eleven zero bytes then 01,
		/// and the XOR flips only the lowest bit of the static IV's last byte. The result is
		/// written into lastIv and returned.
		/// </summary>
		public static ArrayView<byte> TransformIv(ArrayView<byte> staticIv, ArrayView<byte> lastIv, ulong recordCounter)
		{
			if (staticIv.IsEmpty || staticIv.Count < 8)
			{
				throw new ArgumentException("currentIv");
			}
			if (lastIv.IsEmpty)
			{
				// When no buffer is given, one the size of the static IV is allocated; otherwise
				// the caller's buffer is overwritten in place.
				lastIv = new byte[staticIv.Count];
			}
			ArrayView<byte> recordBytesInNetworkOrder = getRecordBytesInNetworkOrder(recordCounter);
			// The counter takes the last 8 bytes; for a 12-byte IV, num is 4 and the first four
			// bytes are zeroed before the counter is copied in.
			int num = lastIv.Count - recordBytesInNetworkOrder.Count;
			ArrayView<byte> arrayView = lastIv.Slice(num);
			lastIv.Slice(0, num).ZeroBytes();
			recordBytesInNetworkOrder.CopyTo(arrayView);
			ByteArrayViewUtils.Xor(staticIv, lastIv, lastIv);
			return lastIv;
		}

		private static ArrayView<byte> getRecordBytesInNetworkOrder(ulong recordCounter)
		{
			// BitConverter yields host byte order, so on little-endian machines the bytes are
			// reversed. Counter 258 becomes 00 00 00 00 00 00 01 02.
			byte[] array = BitConverter.GetBytes(recordCounter);
			if (!BitConverter.IsLittleEndian)
			{
				return array.Slice<byte>();
			}
			return reverseArray(array);
		}

		private static byte[] reverseArray(byte[] recordCounterBytes)
		{
			Array.Reverse(recordCounterBytes, 0, recordCounterBytes.Length);
			return recordCounterBytes;
		}

		/// <summary>
		/// Builds a new IV-sized array with the counter bytes right-aligned and zeros in front;
		/// equal lengths return the counter view unchanged.
		/// </summary>
		private static ArrayView<byte> zeroPadRecordCounterBytes(ArrayView<byte> currentIv, ArrayView<byte> recordCounterBytesInNetworkOrder)
		{
			if (currentIv.Count == recordCounterBytesInNetworkOrder.Count)
			{
				return recordCounterBytesInNetworkOrder;
			}
			int num = currentIv.Count - recordCounterBytesInNetworkOrder.Count;
			byte[] array = new byte[currentIv.Count];
			ArrayView<byte> arrayView = array.Slice<byte>(num);
			recordCounterBytesInNetworkOrder.CopyTo(arrayView);
			ArrayView<byte> arrayView2 = array.Slice<byte>(0, num);
			for (int i = 0; i < arrayView2.Count; i++)
			{
				arrayView2[i] = 0;
			}
			return array;
		}
	}
}
/*----- CommonFinishedPskBinderEntryCalculations.cs ---------------------------*/
namespace Rebex.Net.Tls13.CryptoServices.Utils
{
	internal static class CommonFinishedPskBinderEntryCalculations
	{
		public static ArrayView<byte> CalculateVerifyData(IHashServiceProvider hashServiceProvider, IKeyScheduleDeriver deriver, Secret baseKey, MessagesHash transcriptHash, HashingAlgorithmId hashingAlgorithmId)
		{
			using (HashingAlgorithm hashingAlgorithm = hashServiceProvider.CreateHashingAlgorithm(hashingAlgorithmId))
			{
				// The finished key is the base key expanded with the finished label, an empty
				// context and a length equal to the hash size.
				Secret secret = deriver.ExpandLabel(new KeyScheduleDeriverParameters(baseKey, HandshakeConstants.FinishedLabel, new Context(Tls13CommonConstants.EMPTY_ARRAY), (int)hashingAlgorithmId.GetHashSizeInBytes(), hashingAlgorithm));
				using (HashingAlgorithm hashingAlgorithm2 = hashServiceProvider.CreateHashingAlgorithm(hashingAlgorithmId))
				{
					// A second instance is switched to HMAC mode and keyed with the finished key.
					// Its output over the transcript hash, for example 32 bytes with SHA-256, is
					// the verify data.
					hashingAlgorithm2.KeyMode = HashingAlgorithmKeyMode.HMAC;
					hashingAlgorithm2.SetKey(secret.Value.AsArray());
					return hashingAlgorithm2.ComputeHash(transcriptHash.Hash.AsArray());
				}
			}
		}
	}
}
