/*
 * Runs CNG symmetric encryption or decryption over byte ranges, using the key handle, IV and
 * encrypt-or-decrypt function that BCryptTransformBase sets up. Block calls write into the
 * caller's buffer, or into a surrogate buffer copied back afterwards when input and output share
 * an array in an overlapping way. The final block first asks CNG for the output size with a null
 * output pointer, allocates exactly that much, then transforms into it.
 */
using System;
using System.Security;
using Rebex.Utils.Interop;

namespace Rebex.Security.Cryptography.Cng
{
	[SecuritySafeCritical]
	internal class BCryptTransform : BCryptTransformBase
	{
		#region Constructors

		public BCryptTransform(BCryptTransformParams bCryptTransformParams)
            : base(bCryptTransformParams)
		{
		}

		#endregion

		#region Base protected methods

		protected override int DoTransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			return transformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
		}

		protected override byte[] DoTransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
		{
			// The output array is sized by a separate size query, so its length matches what CNG
			// reports rather than inputCount.
			byte[] outputBuffer = new byte[getOutputBufferSize(inputBuffer, inputOffset, inputCount)];
			transformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, 0);
			return outputBuffer;
		}

		#endregion
		#region Private methods

		private int getOutputBufferSize(byte[] inputBuffer, int inputOffset, int inputCount)
		{
			// Input stays pinned for the native call and is always unpinned in finally, even when
			// the status check throws.
			var inputSpan = new PinnedByteArraySpan(inputBuffer, inputOffset, inputCount);
			try
			{
				int outputSize;
				// A zero output pointer and length make the call report the required size in
				// outputSize without producing output. Flags are 0, so no padding is requested.
				BCryptNative.ThrowIfNtStatusError(EncryptDecryptFunc(KeyHandle, inputSpan.ToPtr(), inputSpan.Length, new BCryptNative.SafeUnmanagedMemoryPointerHandle(IntPtr.Zero), IV, getIvLength(), IntPtr.Zero, 0, out outputSize, 0));
				return outputSize;
			}
			finally
			{
				inputSpan.Free();
			}
		}

		private int transformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			// When the platform workaround applies to these buffers, nothing is sent to CNG and 0
			// bytes are reported.
			if (BCryptPlatformHelpers.UseWorkaroundForVistaOrCompactAndSymmetricAlgorithmAndEmptyBuffers(inputBuffer, outputBuffer))
				return 0;

			var outputData = GetOutputBufferData(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
			byte[] actualOuputBuffer = outputData.Item1;
			int actualOutputOffset = outputData.Item2;

			var inputSpan = new PinnedByteArraySpan(inputBuffer, inputOffset, inputCount);
			var outputSpan = new PinnedByteArraySpan(actualOuputBuffer, actualOutputOffset);
			try
			{
				int outputSize;
				// The underlying algorithm returns the size of the bytes operated on, so we check if we need to write the return value to the
				// caller output buffer or the surrogate buffer.
				BCryptNative.ThrowIfNtStatusError(EncryptDecryptFunc(KeyHandle, inputSpan.ToPtr(), inputSpan.Length, new BCryptNative.SafeUnmanagedMemoryPointerHandle(IntPtr.Zero), IV, getIvLength(), outputSpan.ToPtr(), outputSpan.Length, out outputSize, 0));
				// Only the outputSize bytes CNG produced are copied from the surrogate to the
				// caller's offset.
				if (actualOuputBuffer != outputBuffer)
					Array.Copy(actualOuputBuffer, actualOutputOffset, outputBuffer, outputOffset, outputSize);
				return outputSize;
			}
			finally
			{
				inputSpan.Free();
				outputSpan.Free();
			}
		}

		/// <summary>
		/// A null IV is passed to CNG with a length of 0.
		/// </summary>
		private int getIvLength()
		{
			if (IV != null)
				return IV.Length;
			return 0;
		}

		#endregion
	}
}
