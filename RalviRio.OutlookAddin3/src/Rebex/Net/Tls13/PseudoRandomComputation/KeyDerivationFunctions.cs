using Rebex.IO;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.CryptoServices.Extensions;
using Rebex.Net.Tls13.Utils;
using Rebex.Security.Cryptography;
using Rebex.Utils;

using System;

namespace Rebex.Net.Tls13.PseudoRandomComputation
{
	/// <summary>
	/// https://tools.ietf.org/html/rfc8446#section-7
	/// 
	/// Implements TLS1.3 key derivation function
	/// Derives <see cref="Secret"/> out of PRK (<see cref="PreBaseSecret"/>/<see cref="Secret"/>), Label, <see cref="MessagesHash">transcript hash</see>
	/// 
	/// Implements TLS1.3 key expansion function
	/// Expands <see cref="Secret"/> out of PRK (<see cref="Secret"/>), Label, Context and length
	/// Could be used to derive keys (as it is indicated in https://tools.ietf.org/html/rfc5869#page-6 and later documents)
	/// </summary>
	internal static class KeyDerivationFunctions
	{
		/// <summary>
		/// Derive-Secret is Expand-Label with the transcript hash as context and the hash size as
		/// length.
		/// </summary>
		public static Secret DeriveSecret(Secret secret, Label label, MessagesHash messagesHash, HashingAlgorithm hmac)
		{
			return ExpandLabel(secret, label, messagesHash, (int)hmac.GetHashSizeInBytes(), hmac);
		}

		public static Secret ExpandLabel(Secret secret, Label label, Context context, int length, HashingAlgorithm hmac)
		{
			// The buffer is rented from the shared pool and released after expansion.
			ArrayView<byte> hkdfLabel = createHkdfLabel(label, context, length);
			bool firstHashCall = true;
			// The HMAC key is set once, on the first call; every later block reuses the same keyed
			// instance.
			OutputKeyingMaterial outputKeyingMaterial = HkdfFunctions.Expand(secret, hkdfLabel, (int)hmac.GetHashSizeInBytes(), length, (key, buffer) =>
			{
				if (firstHashCall)
				{
					// Switching to HMAC mode before SetKey makes the algorithm use the key as an
					// HMAC key.
					hmac.KeyMode = HashingAlgorithmKeyMode.HMAC;
					hmac.SetKey(key.AsArray());
					firstHashCall = false;
				}

				return hmac.ComputeHash(buffer.AsArray());
			});

			// Released after Expand has consumed it; the returned material does not reference this
			// buffer.
			hkdfLabel.Release();
			return outputKeyingMaterial;
		}

		/// <summary>
		/// Creates RFC5869 label.
		/// </summary>
		/// <param name="label">The label.</param>
		/// <param name="context">The context.</param>
		/// <param name="outputLength">Length of the output.</param>
		/// <returns>RFC5869 label</returns>
		private static ArrayView<byte> createHkdfLabel(Label label, Context context, int outputLength)
		{
			// Context length goes into a single byte, so it must stay under 256.
			int lheader = context.Value.Count;
			int lhash = ((ArrayView<byte>)label).Count;

			// Layout: 2-byte length, 1-byte label length, label, 1-byte context length, context. A
			// 10-byte label with 32-byte context gives 46 bytes.
			int lhkdfLabel = 2 + 1 + lhash + 1 + lheader;
			// Sliced to the exact size because a rented buffer can be larger.
			ArrayView<byte> bufferHkdfLabel = ArrayPool<byte>.Shared.Rent(lhkdfLabel).Slice(0, lhkdfLabel);

			PacketStream hkdfLabelStream = new PacketStream(bufferHkdfLabel);
			// Truncated to 16 bits, so the output length must fit in a UInt16.
			hkdfLabelStream.Write((UInt16)outputLength);
			hkdfLabelStream.Write((byte)lhash);
			hkdfLabelStream.WriteArrayView(label);
			hkdfLabelStream.Write((byte)lheader);
			hkdfLabelStream.WriteArrayView(context);

			return bufferHkdfLabel;
		}
	}
}
