using System;
using System.Security.Cryptography;

using Rebex.Diagnostic;
using Rebex.Utils.Interop;

namespace Rebex.Security.Cryptography.Cng
{
	/// <summary>
	/// Transform AES GCM implementation for BCrypt.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	class BCryptAesGcmTransform : BCryptTransformBase, IGcmEncryptor, IGcmDecryptor
	{
		readonly int _preferredAuthTagSize;
		byte[] _associatedData;
		ManagedBCryptAuthenticatedCipherModeInfo _authModeInfo;
		byte[] _authTag;
		readonly int _authTagMaxSizeInBytes;
		byte[] _contextIv;
		bool _needReinit;

		/// <summary>
		/// Initializes a new instance of the <see cref="BCryptAesGcmTransform"/> class.
		/// </summary>
		public BCryptAesGcmTransform(BCryptAesGcmTransformParams bCryptAesGcmTransformParams)
			: base(bCryptAesGcmTransformParams)
		{
			if (bCryptAesGcmTransformParams == null)
				throw new ArgumentNullException("bCryptAesGcmTransformParams");

			_associatedData = bCryptAesGcmTransformParams.AssociatedData;
			// Associated data defaults to an empty array in the params class, so a null here only
			// comes from a later SetAuthData call.
			_authTagMaxSizeInBytes = 16;
			_preferredAuthTagSize = bCryptAesGcmTransformParams.PreferredAuthTagSize;
			// When encrypting, a missing or out-of-range tag is replaced by a zeroed buffer of the
			// preferred size; when decrypting, the given tag is kept as it is.
			_authTag = prepareAuthTag(bCryptAesGcmTransformParams.AuthTag);
			// A new transform starts in the "needs reinit" state, so ThrowIfTransformInProgress
			// passes and the first block builds fresh mode info.
			RequiredReinitialization();
		}

		/// <summary>
		/// Gets the maximum size, in bytes, of the authentication tag for the AES GCM algorithm.
		/// </summary>
		/// <returns>The maximum size, in bytes, of the authentication tag.</returns>
		public int AuthTagMaxSizeInBytes
		{
			get
			{
				ThrowIfDisposed();
				return _authTagMaxSizeInBytes;
			}
		}

		/// <summary>
		/// Gets the authentication tag.
		/// </summary>
		/// <value>The authentication tag.</value>
		public byte[] AuthTag
		{
			get
			{
				ThrowIfDisposed();
				// During a multi-block operation the tag is not final yet, so reading it is
				// refused until TransformFinalBlock completes.
				ThrowIfTransformInProgress();
				return _authTag;
			}
			private set
			{
				_authTag = value;
			}
		}

		/// <summary>
		/// Gets the additional authenticated data for the cipher.
		/// </summary>
		/// <value>The additional authenticated data for the cipher.</value>
		public byte[] AssociatedData
		{
			get
			{
				ThrowIfDisposed();
				return _associatedData;
			}
			private set
			{
				_associatedData = value;
			}
		}

		/// <summary>
		/// Sets the expected authentication tag.
		/// </summary>
		public virtual void SetAuthTag(byte[] buffer, int offset, int count)
		{
			ThrowIfDisposed();
			ThrowIfTransformInProgress();

			Common.CheckBuffer(buffer, offset, count);
			// The tag is cloned so later changes to the caller's buffer cannot alter the expected
			// tag.
			var clonedAuthTag = ByteArrayHelper.Clone(buffer, offset, count);

			// A tag is accepted only when its length is from 1 to 16 bytes; for example, 17 bytes
			// is rejected.
			if (!isValidAuthTag(clonedAuthTag))
				throw new ArgumentException("Unexpected size of the AuthTag.", nameof(buffer));

			AuthTag = clonedAuthTag;
		}

		/// <summary>
		/// Sets the initialization vector to <paramref name="rgbIV" />.
		/// </summary>
		/// <exception cref="ArgumentNullException">Paramater <paramref name="rgbIV"/> is null</exception>
		/// <exception cref="InvalidOperationException">Thrown when crypto transformation is already in progress.</exception>
		public virtual void SetIV(byte[] rgbIV)
		{
			ThrowIfDisposed();
			ThrowIfTransformInProgress();

			if (rgbIV == null)
				throw new ArgumentNullException(nameof(rgbIV));
			IV = rgbIV;
		}

		/// <summary>
		/// Sets the additional authenticated data.
		/// </summary>
		/// <exception cref="InvalidOperationException">Thrown when crypto transformation is already in progress.</exception>
		public virtual void SetAuthData(byte[] data)
		{
			ThrowIfDisposed();
			ThrowIfTransformInProgress();

			AssociatedData = data;
		}

		/// <summary>
		/// Transforms the input buffer into the output buffer.
		/// </summary>
		/// <returns>
		/// The number of bytes written.
		/// </returns>
		public virtual int TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer,
			int outputOffset)
		{
			ThrowIfDisposed();

			if (outputBuffer == null)
				throw new ArgumentNullException(nameof(outputBuffer));

			Common.CheckBuffer(inputBuffer, nameof(inputBuffer), inputOffset, nameof(inputOffset), inputCount,
				nameof(inputCount));

			// The whole rest of the output buffer is validated, because the output length is not
			// known before the native call.
			Common.CheckBuffer(outputBuffer, outputOffset, outputBuffer.Length - outputOffset);

			try
			{
				ensureExistsValidAuthenticatedModeInfo();
				// The mode info must be marked as the last call before the native encrypt or
				// decrypt, so the tag is finished or checked here.
				_authModeInfo.PrepareForLastEncryptDecryptCall();
				var resultLength = transformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
				// The tag is read only after the final native call has written it.
				tryReadAuthTag();
				return resultLength;
			}
			finally
			{
				// This runs even when the call fails, so a failed final block still ends the
				// operation and the next call starts with fresh state.
				RequiredReinitialization();
			}
		}

		/// <summary>
		/// Copies current <see cref="AuthTag" /> data to <paramref name="buffer" />
		///             at <paramref name="offset" />.
		/// </summary>
		/// <exception cref="InvalidOperationException">Thrown when crypto transformation is already in progress.</exception>
		public virtual int CopyAuthTagTo(byte[] buffer, int offset)
		{
			ThrowIfDisposed();
			ThrowIfTransformInProgress();

			if (buffer == null)
				throw new ArgumentNullException(nameof(buffer));

			if (offset < 0)
				throw new ArgumentOutOfRangeException(nameof(offset));

			// The copy is clipped to the space left in the buffer; for example, with a 16-byte tag
			// and 10 bytes left, only 10 bytes are copied and 10 is returned.
			var copiedSize = Math.Min(buffer.Length - offset, _preferredAuthTagSize);
			Array.Copy(AuthTag, 0, buffer, offset, copiedSize);
			return copiedSize;
		}

		/// <inheritdoc />
		protected override int DoTransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer,
			int outputOffset)
		{
			// A chaining context buffer is created only for block-by-block calls; a one-shot final
			// call passes a null context with length 0.
			ensureContextIv();
			return transformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
		}

		/// <inheritdoc />
		protected override byte[] DoTransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
		{
			// The output has the same length as the input.
			var output = new byte[inputCount];
			TransformFinalBlock(inputBuffer, inputOffset, inputCount, output, 0);
			return output;
		}

		/// <summary>
		/// Determines whether the GCM state has to be recreated before the next operation.
		/// </summary>
		protected bool IsBeforeReinitialization()
		{
			return _needReinit;
		}

		/// <summary>
		/// Used after GCM long transform operation - when TransformFinalBlock called
		/// </summary>
		protected void RequiredReinitialization()
		{
			_needReinit = true;
		}

		/// <summary>
		/// Marks the GCM transform as being in progress.
		/// </summary>
		protected void SetTransformInProgess()
		{
			_needReinit = false;
		}

		/// <summary>
		/// When long transform called (when TransformBlock call used, not TransformFinalBlock method)
		/// </summary>
		protected bool IsTransformInProgress()
		{
			return !_needReinit;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Security.Cryptography.ICryptoTransform" />
		///             and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && _authModeInfo != null)
			{
				_authModeInfo.Dispose();
			}

			base.Dispose(disposing);
		}

		private int transformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer,
									int outputOffset)
		{
			// The output may be redirected to an internal buffer; in that case the result is
			// copied back into the caller's buffer after the native call.
			var outputBufferData = GetOutputBufferData(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
			var ownInternalOutputBuffer = outputBufferData.Item1;
			var ownInternalOutputOffset = outputBufferData.Item2;

			// Both buffers are pinned so the native call gets fixed addresses; the finally block
			// always unpins them.
			var inputPinnedByteArraySpan = new PinnedByteArraySpan(inputBuffer, inputOffset, inputCount);
			var outputPinnedByteArraySpan = new PinnedByteArraySpan(ownInternalOutputBuffer, ownInternalOutputOffset);
			try
			{
				var resultLength = transformBlock(ref inputPinnedByteArraySpan, ref outputPinnedByteArraySpan);

				if (ownInternalOutputBuffer != outputBuffer)
					ownInternalOutputBuffer.CopyTo(outputBuffer, outputOffset);

				return resultLength;
			}
			finally
			{
				inputPinnedByteArraySpan.Free();
				outputPinnedByteArraySpan.Free();
			}
		}

		private void tryReadAuthTag()
		{
			// On decryption the tag is the expected input value and must not be overwritten.
			if (IsDecryptOperation())
				return;

			AuthTag = _authModeInfo.TryReadAuthTag();
		}

		private int transformBlock(ref PinnedByteArraySpan inputBuffer, ref PinnedByteArraySpan outputBuffer)
		{
			ensureExistsValidAuthenticatedModeInfo();
			int resultLength;
			BCryptNative.ThrowIfNtStatusError(EncryptDecryptFunc(KeyHandle, inputBuffer.ToPtr(), inputBuffer.Length, _authModeInfo,
				_contextIv, getContextLength(), outputBuffer.ToPtr(), outputBuffer.Length, out resultLength, 0));
			return resultLength;
		}

		private int getContextLength()
		{
			return _contextIv == null ? 0 : _contextIv.Length;
		}

		private void ensureContextIv()
		{
			if (_contextIv == null)
			{
				_contextIv = generateContextIv();
			}
		}

		private byte[] prepareAuthTag(byte[] currentAuthTag)
		{
			if (IsDecryptOperation() || isValidAuthTag(currentAuthTag))
				return currentAuthTag;

			return new byte[_preferredAuthTagSize];
		}

		private bool isValidAuthTag(byte[] currentAuthTag)
		{
			return currentAuthTag != null && isValidAuthTagSize(currentAuthTag.Length);
		}

		private bool isValidAuthTagSize(int authTagSize)
		{
			return authTagSize > 0 && authTagSize <= AuthTagMaxSizeInBytes;
		}

		private byte[] generateContextIv()
		{
			// The context buffer is one input block long and starts zeroed.
			return new byte[InputBlockSize];
		}

		private void ensureExistsValidAuthenticatedModeInfo()
		{
			// After a completed operation, the old mode info is disposed and replaced, so nonce,
			// tag and associated data are taken again from the current state.
			if (IsBeforeReinitialization())
			{
				if (_authModeInfo != null)
				{
					_authModeInfo.Dispose();
				}
				_authModeInfo = null;
				SetTransformInProgess();
			}

			if (_authModeInfo == null)
			{
				// This captures the current IV, tag and associated data; changes made after this
				// point take effect only after the next reinitialization.
				_authModeInfo = new ManagedBCryptAuthenticatedCipherModeInfo(IV, _authTag, AuthTagMaxSizeInBytes, AssociatedData);
			}
		}

		private void ThrowIfTransformInProgress()
		{
			if (IsTransformInProgress())
				throw new InvalidOperationException("Crypto transformation is not completed.");
		}
	}

}
