using Rebex.IO;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

using System;
using System.Security.Cryptography;

namespace Rebex.Net.Tls13.PseudoRandomComputation
{
	/// <summary>
	/// Implements HMAC-based key derivation function (https://tools.ietf.org/html/rfc5869).
	/// </summary>
	internal class HkdfFunctions
	{
		/// <summary>
		/// Extracts from common input a uniformly distributed one that should be appropriate for the PRF (as described in RFC5869).
		/// </summary>
		/// <param name="salt">The salt.</param>
		/// <param name="ikm">The ikm.</param>
		/// <param name="hashSizeInBytes">Size of the hash.</param>
		/// <param name="hMacFunc">The hmac function (needs to be normal because it is partially applied (salt)).</param>
		/// <exception cref="System.ArgumentOutOfRangeException">hashSizeInBytes</exception>
		/// <exception cref="System.ArgumentException">ikm</exception>
		/// <exception cref="System.ArgumentNullException">hMacFunc</exception>
		public static PseudoRandomKey Extract(ArrayView<byte> salt, InputKeyingMaterial ikm, int hashSizeInBytes, Func<ArrayView<byte>, ArrayView<byte>, ArrayView<byte>> hMacFunc)
		{
			// Checked first because the zero salt below is sized from this value.
			if (hashSizeInBytes <= 0)
			{
				throw new ArgumentOutOfRangeException("hashSizeInBytes");
			}

			// RFC 5869 extract needs keying material, so an empty ikm is refused.
			if (ikm.Key.IsEmpty)
			{
				throw new ArgumentException("ikm");
			}

			if (hMacFunc == null)
			{
				throw new ArgumentNullException("hMacFunc");
			}

			// An empty salt becomes hashSizeInBytes zero bytes; for SHA-256 that is 32 zero bytes,
			// as RFC 5869 defines.
			ArrayView<byte> realSalt = !salt.IsEmpty ? salt : new byte[hashSizeInBytes];

			// The HMAC is keyed with the salt and fed the ikm, so argument order matters.
			return new PseudoRandomKey(hMacFunc(realSalt, ikm));
		}

		/// <summary>
		/// Expands the specified key and info into several additional pseudo random keys.
		/// </summary>
		/// <param name="key">The key (same key size as result of the <see cref="Extract"/> method.</param>
		/// <param name="info">context and application specific information (can be empty). See https://tools.ietf.org/html/rfc5869#section-3.2 for details.</param>
		/// <param name="hashSize">Size of the hash (same size as returned by <see cref="Extract"/> method.</param>
		/// <param name="requiredOutputLength">The required output length.</param>
		/// <param name="hMacFunc">The hm ac function (needs to be normal because it is partially applied (key)).</param>
		/// <exception cref="System.ArgumentException">key</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// requiredOutputLength
		/// or
		/// hashSize
		/// </exception>
		/// <exception cref="System.ArgumentNullException">hMacFunc</exception>
		public static OutputKeyingMaterial Expand(PseudoRandomKey key, ArrayView<byte> info, int hashSize, int requiredOutputLength, Func<ArrayView<byte>, ArrayView<byte>, ArrayView<byte>> hMacFunc)
		{
			ArrayView<byte> keyArr = key.Key;
			if (keyArr.IsEmpty)
			{
				throw new ArgumentException("key");
			}

			if (requiredOutputLength <= 0)
			{
				throw new ArgumentOutOfRangeException("requiredOutputLength");
			}

			if (hMacFunc == null)
			{
				throw new ArgumentNullException("hMacFunc");
			}

			if (hashSize <= 0)
			{
				throw new ArgumentOutOfRangeException("hashSize");
			}

			keyArr = key.Key;
			// The key must be at least one hash long; a shorter PRK is refused.
			if (keyArr.Count < hashSize)
			{
				throw new ArgumentException("key");
			}

			// A missing info falls back to the shared empty array so the copy below always has a
			// source.
			ArrayView<byte> localInfo = !info.IsEmpty ? info : Tls13CommonConstants.EMPTY_ARRAY;
			ArrayView<byte> outputKeyArray = new byte[requiredOutputLength];
			ArrayView<byte> hmacOutput = new byte[0];
			byte currentByteInAlphabet = 1;
			int outputLength = requiredOutputLength;
			// Each round appends up to one hash block, T(n) = HMAC(key, T(n-1) | info | n). For 40
			// bytes with a 32-byte hash: round 1 gives 32 bytes, round 2 gives 8.
			while (outputLength > 0)
			{
				// The first round has an empty previous block, so its input is just info plus the
				// counter byte.
				int hashInputLength = hmacOutput.Count + info.Count + 1;
				ArrayView<byte> hashInput = new byte[hashInputLength];
				hmacOutput.CopyTo(hashInput);
				ArrayView<byte> infoSpace = hashInput.Slice(hmacOutput.Count);
				localInfo.CopyTo(infoSpace);
				// The counter is a single byte starting at 1, so at most 255 blocks can be
				// produced before it wraps.
				hashInput[hashInputLength - 1] = currentByteInAlphabet;
				hmacOutput = hMacFunc(key.Key, hashInput);
				int copyLength = Math.Min(outputLength, hashSize);
				// Truncating the last block also shortens the chaining value, which only matters
				// if another round followed, and none does.
				hmacOutput = hmacOutput.Slice(0, copyLength);
				hmacOutput.CopyTo(outputKeyArray);
				outputKeyArray = outputKeyArray.Slice(copyLength);
				outputLength -= hmacOutput.Count;
				currentByteInAlphabet++;
			}

			// Returns the whole underlying array, not the advanced slice, so the result is all
			// requiredOutputLength bytes.
			return new OutputKeyingMaterial(outputKeyArray.Array.Slice());
		}
	}
}
