using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Represents the XEX-based tweaked codebook mode with ciphertext stealing cryptographic transform.
	/// </summary>
	[ComVisible(false)]
	public sealed class Xts : IDisposable
	{
		public int BlockSize { get { return BlockBytes; } }

		const int BlockBytes = 16;
		byte[] _tweak;

		private readonly SymmetricKeyAlgorithm encryptionCipher, tweakingCipher; // enciphering cipher, tweaking cipher
		private readonly ICryptoTransform tweaker; // tweaking cryptotransform
		private ICryptoTransform encryptor; // enciphering cryptotransform
		private ICryptoTransform decryptor; // deciphering cryptotransform		

		/// <summary>
		/// The encryptor is created on first use, so an instance that only ever decrypts never
		/// builds one.
		/// </summary>
		private ICryptoTransform GetEncryptor()
		{
			if (this.encryptor == null)
			{
				this.encryptor = this.encryptionCipher.CreateEncryptor(); // creates enciphering cryptotransform
			}
			return this.encryptor;
		}

		private ICryptoTransform GetDecryptor()
		{
			if (this.decryptor == null)
			{
				this.decryptor = this.encryptionCipher.CreateDecryptor(); // creates deciphering cryptotransform
			}
			return this.decryptor;
		}


		/// <summary>
		/// Constructor with encryption and tweaking keys as methods parameters.
		/// </summary>
		/// <param name="encryptionKey">Encryption key.</param>
		/// <param name="tweakingKey">Tweaking key.</param>
		public Xts(byte[] encryptionKey, byte[] tweakingKey)
		{
			// Scratch space for up to 256 precomputed 16-byte tweaks. It is shared by every call,
			// so one instance must not encrypt or decrypt from two threads at once.
			this._tweak = new byte[4096];

			this.encryptionCipher = new SymmetricKeyAlgorithm(SymmetricKeyAlgorithmId.AES); // encryption cipher creation
			// ECB without padding lets a single TransformBlock call process many already-whitened
			// blocks independently. Inputs must therefore be whole multiples of 16 bytes.
			this.encryptionCipher.Mode = CipherMode.ECB; // ECB mode
			this.encryptionCipher.Padding = PaddingMode.None; // no padding
			this.encryptionCipher.SetKey(encryptionKey); // key setting

			this.tweakingCipher = new SymmetricKeyAlgorithm(SymmetricKeyAlgorithmId.AES); // tweaking cipher creation
			this.tweakingCipher.Mode = CipherMode.ECB; // ECB mode
			this.tweakingCipher.Padding = PaddingMode.None; // no padding
			this.tweakingCipher.SetKey(tweakingKey); // key setting

			// Only one tweaking transform is needed, because the tweak is always encrypted and
			// never decrypted, even when decrypting a sector.
			this.tweaker = this.tweakingCipher.CreateEncryptor(); // creates tweaking cryptotransform
		}

		private static void Xor(byte[] T, byte[] inputBuffer, int inputOffset, int intputCount, byte[] outputBuffer, int outputOffset)
		{
			for (int i = 0; i < intputCount; ++i)
			{
				outputBuffer[outputOffset + i] = (byte)(inputBuffer[inputOffset + i] ^ T[i]);
			}
		}

		/// <summary>
		/// Multiplies the tweak by x in GF(2^128), treating byte 0 as least significant. Each byte
		/// moves up one bit and takes the carry from the byte below it.
		/// </summary>
		private static void Shift(byte[] T)
		{
			int high = 0;
			int low = 0;
			for (int i = 0; i < BlockBytes; ++i)
			{
				low = (T[i] >> 7) & 1;
				T[i] = (byte)(((T[i] << 1) + high) & 0xff);
				high = low;
			}

			// When a bit is carried out of the top byte, the reduction constant 135 (0x87) is
			// folded back into byte 0.
			if (low != 0)
			{
				T[0] ^= 135;
			}
		}

		// Generates multiple tweaks at once
		private int PrepareTweakChunk(byte[] T, int count)
		{
			// Fills _tweak with consecutive tweak values starting from T, one per 16-byte block,
			// and returns the number of bytes filled. The count is capped at the 4096-byte buffer
			// and rounded down to whole blocks, so a 4100-byte request yields 4096 and a 20-byte
			// request yields 16. T is left advanced past the last tweak written, which lets the
			// next chunk continue the sequence.
			int rest = 0;
			count = Math.Min(count, _tweak.Length);
			count /= BlockBytes;

			for (int i = 0; i < count; ++i)
			{
				Array.Copy(T, 0, _tweak, rest, BlockBytes);
				Shift(T);
				rest += BlockBytes;
			}
			return rest;
		}
		private static byte[] ToTweak(long tweek)
		{
			// Writes the sector number little-endian into the low 8 bytes. The upper 8 bytes stay
			// zero because a long holds only 8 bytes. A negative value is taken as its unsigned
			// bit pattern.
			ulong sectorId = (ulong)tweek;
			byte[] tweakBytes = new byte[BlockBytes];
			for (int i = 0; i < tweakBytes.Length; ++i)
			{
				tweakBytes[i] = (byte)(sectorId & 0xfful);
				sectorId >>= 8;
			}

			return tweakBytes;
		}


		private static bool IsOverlap(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			if (inputBuffer != outputBuffer)
			{
				return false;
			}
			if (inputOffset == outputOffset)
			{
				return true;
			}
			if (inputOffset < outputOffset && inputOffset + inputCount > outputOffset)
			{
				return true;
			}
			// This check compares against inputOffset - inputCount, not outputOffset + inputCount,
			// so the result depends on the input length rather than on where the output range
			// ends.
			if (inputOffset > outputOffset && inputOffset - inputCount < outputOffset)
			{
				return true;
			}

			return false;
		}


		private void CheckArgs(byte[] tweak, byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			// arguments preliminary checks
			if (tweak == null)
			{
				throw new ArgumentNullException("tweak");
			}
			if (inputBuffer == null)
			{
				throw new ArgumentNullException("inputBuffer");
			}
			if (outputBuffer == null)
			{
				throw new ArgumentNullException("outputBuffer");
			}
			if (inputOffset < 0)
			{
				throw new ArgumentOutOfRangeException("inputOffset", "Offset is out of range of valid values.");
			}
			if (outputOffset < 0)
			{
				throw new ArgumentOutOfRangeException("outputOffset", "Offset is out of range of valid values.");
			}
			if (inputCount < 0)
			{
				throw new ArgumentOutOfRangeException("inputCount", "Count is out of range of valid values.");
			}
			if (inputOffset + inputCount > inputBuffer.Length)
			{
				throw new ArgumentException("Count is greater than the number of elements from index to the end of the array.");
			}
			if (outputOffset + inputCount > outputBuffer.Length)
			{
				throw new ArgumentException("Count is greater than the number of elements from index to the end of the array.");
			}
			if (tweak.Length != BlockBytes)
			{
				throw new ArgumentException("Invalid tweak length.", "tweak");
			}
			// XTS needs at least one full block. A shorter input has no previous ciphertext block
			// to steal from.
			if (inputCount < BlockBytes)
			{
				throw new ArgumentException("Input is too short.", "inputCount");
			}
			// Buffers that share a region are rejected, because the in-place XOR and transform
			// steps would overwrite input that has not yet been read.
			if (IsOverlap(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset))
			{
				throw new NotSupportedException("Overlapped regions are not supported.");
			}
		}

		/// <summary>
		/// Encrypts a sector.
		/// </summary>
		/// <param name="tweak">Sector's tweak.</param>
		/// <param name="inputBuffer">Input buffer.</param>
		/// <param name="inputOffset">Input buffer offset.</param>
		/// <param name="inputCount">Input size.</param>
		/// <param name="outputBuffer">Output buffer.</param>
		/// <param name="outputOffset">Output buffer offset.</param>
		/// <exception cref="ArgumentNullException">Tweak is null.</exception>
		/// <exception cref="ArgumentNullException">Input buffer is null.</exception>
		/// <exception cref="ArgumentNullException">Output buffer is null.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Input offset is out of range of valid values.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Output offset is out of range of valid values.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Input size is negative.</exception>
		public void EncryptSector(byte[] tweak, byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			CheckArgs(tweak, inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);

			byte[] encryptedTweakShare = new byte[BlockBytes];
			// Only the first tweak is encrypted. Every later block's tweak is derived from it by
			// GF multiplication, with no further cipher calls.
			tweaker.TransformBlock(tweak, 0, BlockBytes, encryptedTweakShare, 0); // encrypting the tweak
			ICryptoTransform encryption = GetEncryptor();

			// Whole blocks are handled in chunks of at most 4096 bytes, each with its own run of
			// tweaks. Because one ECB call covers many blocks, encryptedTweakShare must be
			// advanced through PrepareTweakChunk before every chunk.
			while (inputCount >= BlockBytes)
			{
				int chunkSize = PrepareTweakChunk(encryptedTweakShare, inputCount);

				Xor(_tweak, inputBuffer, inputOffset, chunkSize, outputBuffer, outputOffset);
				encryption.TransformBlock(outputBuffer, outputOffset, chunkSize, outputBuffer, outputOffset);
				Xor(_tweak, outputBuffer, outputOffset, chunkSize, outputBuffer, outputOffset);

				inputOffset += chunkSize;
				outputOffset += chunkSize;
				inputCount -= chunkSize;
			}

			// For a partial tail, the last full ciphertext block gives up its leading bytes to
			// become the short final block. Its slot is then re-encrypted from the plaintext tail
			// plus the stolen ciphertext remainder, using the next tweak, which is already in
			// encryptedTweakShare.
			if (inputCount > 0)
			{
				// This copy must come before the plaintext tail overwrites the same block, or the
				// stolen bytes would be lost.
				Array.Copy(outputBuffer, outputOffset - BlockBytes, outputBuffer, outputOffset, inputCount); // stealing the ciphertext 
				outputOffset -= BlockBytes;
				Array.Copy(inputBuffer, inputOffset, outputBuffer, outputOffset, inputCount);

				Xor(encryptedTweakShare, outputBuffer, outputOffset, BlockBytes, outputBuffer, outputOffset);
				encryption.TransformBlock(outputBuffer, outputOffset, BlockBytes, outputBuffer, outputOffset);
				Xor(encryptedTweakShare, outputBuffer, outputOffset, BlockBytes, outputBuffer, outputOffset);
			}
		}

		/// <summary>
		/// Decrypts a sector.
		/// </summary>
		/// <param name="tweak">Sector's tweak.</param>
		/// <param name="inputBuffer">Input buffer.</param>
		/// <param name="inputOffset">Input buffer offset.</param>
		/// <param name="inputCount">Input size.</param>
		/// <param name="outputBuffer">Output buffer.</param>
		/// <param name="outputOffset">Output buffer offset.</param>
		/// <exception cref="ArgumentNullException">Tweak is null.</exception>
		/// <exception cref="ArgumentNullException">Input buffer is null.</exception>
		/// <exception cref="ArgumentNullException">Output buffer is null.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Input offset is out of range of valid values.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Output offset is out of range of valid values.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Input size is negative.</exception>
		public void DecryptSector(byte[] tweak, byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			// This method shares CheckArgs with EncryptSector, so the same minimum length and
			// no-overlap rules apply.
			byte[] encryptedTweakShare = new byte[BlockBytes];
			CheckArgs(tweak, inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);

			tweaker.TransformBlock(tweak, 0, BlockBytes, encryptedTweakShare, 0);

			ICryptoTransform decryption = GetDecryptor();
			// ciphertext stealing
			bool needStealing = ((inputCount % BlockBytes) != 0);
			if (needStealing)
			{
				inputCount -= BlockBytes;
			}

			while (inputCount >= BlockBytes)
			{
				int chunkSize = PrepareTweakChunk(encryptedTweakShare, inputCount);

				Xor(_tweak, inputBuffer, inputOffset, chunkSize, outputBuffer, outputOffset);
				decryption.TransformBlock(outputBuffer, outputOffset, chunkSize, outputBuffer, outputOffset);
				Xor(_tweak, outputBuffer, outputOffset, chunkSize, outputBuffer, outputOffset);

				inputOffset += chunkSize;
				outputOffset += chunkSize;
				inputCount -= chunkSize;
			}

			if (needStealing)
			{
				inputCount += BlockBytes;

				// Advances encryptedTweakShare by one tweak and places the earlier value in
				// _tweak[0..15]. The held-back block is decrypted with the later tweak, and the
				// reassembled block uses the earlier one, which is the reverse of the encryption
				// order.
				PrepareTweakChunk(encryptedTweakShare, BlockBytes);

				Xor(encryptedTweakShare, inputBuffer, inputOffset, BlockBytes, outputBuffer, outputOffset);
				decryption.TransformBlock(outputBuffer, outputOffset, BlockBytes, outputBuffer, outputOffset);
				Xor(encryptedTweakShare, outputBuffer, outputOffset, BlockBytes, outputBuffer, outputOffset);

				// The ciphertext tail is rebuilt from the decrypted block. Its leading bytes are
				// moved out to become the final plaintext bytes, and the remaining ciphertext
				// bytes are copied in before the block is decrypted again.
				Array.Copy(outputBuffer, outputOffset, outputBuffer, outputOffset + BlockBytes, inputCount - BlockBytes);
				Array.Copy(inputBuffer, inputOffset + BlockBytes, outputBuffer, outputOffset, inputCount - BlockBytes);

				Xor(_tweak, outputBuffer, outputOffset, BlockBytes, outputBuffer, outputOffset);
				decryption.TransformBlock(outputBuffer, outputOffset, BlockBytes, outputBuffer, outputOffset);
				Xor(_tweak, outputBuffer, outputOffset, BlockBytes, outputBuffer, outputOffset);
			}
		}

		/// <summary>Encrypts a sector for testing purpose.</summary>
		internal void EncryptSector(long tweak, byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			EncryptSector(ToTweak(tweak), inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
		}
		/// <summary>Decrypts a sector for testing purpose.</summary>
		internal void DecryptSector(long tweak, byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			DecryptSector(ToTweak(tweak), inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
		}

		/// <summary>
		/// Releases the resources used by the Xts.
		/// </summary>
		public void Dispose()
		{
			// cryptotransform disposition
			if (decryptor != null)
			{
				decryptor.Dispose();
			}
			if (encryptor != null)
			{
				encryptor.Dispose();
			}

			// cryptoalgorithm disposition
			if (encryptionCipher != null)
			{
				encryptionCipher.Dispose();
			}
			// The tweaker is disposed before its parent algorithm, matching the order used for the
			// other transforms.
			if (tweaker != null)
			{
				tweaker.Dispose();
			}
			if (tweakingCipher != null)
			{
				tweakingCipher.Dispose();
			}
		}
	}
}
