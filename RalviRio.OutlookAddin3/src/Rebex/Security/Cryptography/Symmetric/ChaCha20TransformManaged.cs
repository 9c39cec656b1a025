using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography.Symmetric
{
	/// <summary>
	/// Managed implementation of ChaCha20 stream cipher.
	/// </summary>
	internal class ChaCha20TransformManaged : IGcmTransform
	{
		/// <summary>
		/// The sizes are in bytes. InnerBlockCount counts double rounds.
		/// </summary>
		private const int KeySize = 32;
		private const int NonceSize = 12;
		private const int BlockSize = 64;
		private const int InnerBlockCount = 10;

		private readonly uint[]
			_initState; // 16 numbers - 4 words of ChaCha constants, 8 words of key, one number of counter and 3 words of nonce.

		private readonly uint[] _state = new uint[16];
		private readonly byte[] _keyStream = new byte[64];

		/// <summary>
		/// Initializes a new instance of the <see cref="ChaCha20TransformManaged"/> class.
		/// </summary>
		/// <param name="key">The key to use for the stream cipher.</param>
		/// <param name="nonce">The nonce for the stream cipher.</param>
		/// <param name="counter">The initial value of the block counter.</param>
		/// <exception cref="ArgumentException">Key length isn't 32 bytes or nonce is not 12 bytes.</exception>
		public ChaCha20TransformManaged(byte[] key, byte[] nonce, int counter)
		{
			if (key.Length != KeySize)
				throw new ArgumentException($"Key must have {KeySize} bytes", "key");
			if (nonce.Length != NonceSize)
				throw new ArgumentException($"Nonce must have {NonceSize} bytes", "nonce");
			// Words are read little-endian. Index 12 holds the counter, which is the only word
			// changed after construction.
			_initState = new uint[]
			{
				0x61707865,
				0x3320646e,
				0x79622D32,
				0x6B206574,
				ByteArrayHelper.ReadUInt32LE(key, 0),
				ByteArrayHelper.ReadUInt32LE(key, 4),
				ByteArrayHelper.ReadUInt32LE(key, 8),
				ByteArrayHelper.ReadUInt32LE(key, 12),
				ByteArrayHelper.ReadUInt32LE(key, 16),
				ByteArrayHelper.ReadUInt32LE(key, 20),
				ByteArrayHelper.ReadUInt32LE(key, 24),
				ByteArrayHelper.ReadUInt32LE(key, 28),
				(uint) counter,
				ByteArrayHelper.ReadUInt32LE(nonce, 0),
				ByteArrayHelper.ReadUInt32LE(nonce, 4),
				ByteArrayHelper.ReadUInt32LE(nonce, 8),
			};
		}

		/// <inheritdoc />
		public void Dispose()
		{
			// Clears the key material, state and key stream from memory. The instance must not be
			// used after disposal.
			Array.Clear(_initState, 0, 16);
			Array.Clear(_state, 0, 16);
			Array.Clear(_keyStream, 0, 64);
		}

		/// <summary>
		/// Transforms the specified region of the input byte array and copies the resulting transform to the specified
		/// region of the output byte array.
		/// </summary>
		/// <param name="inputBuffer">Input buffer.</param>
		/// <param name="inputOffset">Input offset.</param>
		/// <param name="inputCount">Size of the input buffer.</param>
		/// <param name="outputBuffer">Output buffer.</param>
		/// <param name="outputOffset">Output offset.</param>
		/// <returns>Number of bytes written.</returns>
		public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer,
			int outputOffset)
		{
			// This requires whole 64-byte blocks so that no key-stream bytes are dropped between
			// calls. Because each call generates fresh blocks, a partial block here would
			// desynchronise the stream.
			if (inputCount % InputBlockSize > 0)
				throw new ArgumentException($"inputCount must be divisible by {InputBlockSize}");
			return TransformFinalBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
		}

		/// <inheritdoc />
		public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
		{
			byte[] output = new byte[inputCount];
			TransformFinalBlock(inputBuffer, inputOffset, inputCount, output, 0);
			return output;
		}

		/// <inheritdoc />
		public int TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer,
			int outputOffset)
		{
			Common.CheckBuffer(inputBuffer, "inputBuffer", inputOffset, "inputOffset", inputCount, "inputCount");
			// The output must hold inputCount bytes starting at outputOffset. Input and output may
			// be the same array, because each byte is read before it is written.
			Common.CheckBuffer(outputBuffer, outputOffset, inputCount);
			int iPos = inputOffset, oPos = outputOffset;
			while (iPos < inputOffset + inputCount)
			{
				GenerateKeyStream();
				// Only the last iteration can be short. For example, 150 bytes gives blocks of 64,
				// 64 and 22. The unused key-stream bytes of that block are discarded.
				int count = Math.Min(InputBlockSize, inputOffset + inputCount - iPos);
				ByteArrayHelper.Xor(inputBuffer, iPos, _keyStream, 0, outputBuffer, oPos, count);
				// Advancing by a full block is harmless on the last pass because the loop then
				// ends.
				iPos += InputBlockSize;
				oPos += InputBlockSize;
			}

			return inputCount;
		}

		/// <inheritdoc />
		public int InputBlockSize => BlockSize;

		/// <inheritdoc />
		public int OutputBlockSize => BlockSize;

		/// <inheritdoc />
		public bool CanTransformMultipleBlocks => true;

		/// <inheritdoc />
		public bool CanReuseTransform => false;

		/// <inheritdoc />
		public void SetIV(byte[] rgbIV)
		{
			throw new NotSupportedException();
		}

		/// <inheritdoc />
		public void SetAuthData(byte[] data)
		{
			throw new NotSupportedException();
		}

		private static uint LeftRoll(uint num, int shift)
		{
			// The shift must be between 1 and 31. The callers pass only 16, 12, 8 and 7.
			return (num << shift) | (num >> (32 - shift));
		}
		public static void QuarterRound(ref uint a, ref uint b, ref uint c, ref uint d)
		{
			a = unchecked(a + b);
			d = d ^ a;
			d = LeftRoll(d, 16);
			c = unchecked(c + d);
			b = b ^ c;
			b = LeftRoll(b, 12);
			a = unchecked(a + b);
			d = d ^ a;
			d = LeftRoll(d, 8);
			c = unchecked(c + d);
			b = b ^ c;
			b = LeftRoll(b, 7);
		}

		// Function for applying quarter rounds according to ChaCha20 standard
		private static void InnerBlock(uint[] m)
		{
			// These four calls are the column rounds and the next four are the diagonal rounds.
			// Each call to InnerBlock is two rounds, so 10 calls give 20 rounds.
			QuarterRound(ref m[0], ref m[4], ref m[8], ref m[12]);
			QuarterRound(ref m[1], ref m[5], ref m[9], ref m[13]);
			QuarterRound(ref m[2], ref m[6], ref m[10], ref m[14]);
			QuarterRound(ref m[3], ref m[7], ref m[11], ref m[15]);
			QuarterRound(ref m[0], ref m[5], ref m[10], ref m[15]);
			QuarterRound(ref m[1], ref m[6], ref m[11], ref m[12]);
			QuarterRound(ref m[2], ref m[7], ref m[8], ref m[13]);
			QuarterRound(ref m[3], ref m[4], ref m[9], ref m[14]);
		}

		/// <summary>
		/// Generates a Poly1305 key from a given key and nonce
		/// </summary>
		/// <param name="key">Key of length 32 bytes.</param>
		/// <param name="nonce">Nonce of length 12 bytes.</param>
		/// <returns>The 32-byte Poly1305 key.</returns>
		public static byte[] GeneratePoly1305Key(byte[] key, byte[] nonce)
		{
			// Counter 0 is used for the one-time key, so any encryption under the same key and
			// nonce should start at a counter of 1 or higher.
			ChaCha20TransformManaged tf = new ChaCha20TransformManaged(key, nonce, 0);
			tf.GenerateKeyStream();
			byte[] poly1305Key = new byte[32];
			// Takes the first 8 state words, giving 32 bytes written little-endian, from block
			// counter 0. This is the same data as the first 32 bytes of _keyStream.
			Rebex.Shared.Numeric.NumOps.ConvertTo8BitLE(tf._state, 0, (Rebex.Utils.ArrayView<byte>)poly1305Key);
			return poly1305Key;
		}

		public void GenerateKeyStream()
		{
			// Starts from a fresh copy each call. _initState must stay unchanged by the rounds
			// because it is added back in afterwards.
			Array.Copy(_initState, _state, 16);
			for (int i = 0; i < InnerBlockCount; i++)
			{
				InnerBlock(_state);
			}

			//Adding initState to state using wrap-around
			for (int i = 0; i < 16; i++)
			{
				// Adding the input words back makes the block function one-way. The uint addition
				// wraps modulo 2^32, as the cipher requires.
				_state[i] += _initState[i];
			}

			for (int i = 0; i < 16; i++)
			{
				ByteArrayHelper.WriteLE((int) _state[i], _keyStream, 4 * i);
			}

			// Advances the block counter after each 64-byte block, so the next call yields the
			// next key-stream block. A partial final block still consumes a whole counter value.
			// The uint wraps silently after 2^32 - 1.
			_initState[12]++; //Increasing block counter
		}

		/// <summary>
		/// Encrypts a whole input with specified parameters and output.
		/// </summary>
		/// <param name="key">The key for encryption, <see cref="KeySize"/> bytes long.</param>
		/// <param name="counter">Initial value of block counter.</param>
		/// <param name="nonce">The nonce for encryption, <see cref="NonceSize"/> bytes long.</param>
		/// <param name="plaintext">The input to encrypt.</param>
		/// <returns>Input XORed with key stream.</returns>
		public static byte[] EncryptAll(byte[] key, int counter, byte[] nonce, byte[] plaintext)
		{
			ChaCha20TransformManaged tf = new ChaCha20TransformManaged(key, nonce, counter);
			byte[] output = new byte[plaintext.Length];
			tf.TransformFinalBlock(plaintext, 0, plaintext.Length, output, 0);
			return output;
		}
	}
}
