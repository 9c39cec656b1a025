/*
 * Shared base for CNG symmetric transforms implementing ICryptoTransform. It takes its values from
 * BCryptTransformParams, picks BCryptEncrypt or BCryptDecrypt for the mode, and creates the CNG
 * key from the algorithm handle during construction. TransformBlock and TransformFinalBlock
 * validate buffer ranges, then call the subclass's DoTransformBlock and DoTransformFinalBlock. It
 * owns the algorithm handle, key object and key handle, releases all three on Dispose, and
 * afterwards its properties and transform methods throw ObjectDisposedException. It also supplies
 * the surrogate output buffer used when input and output overlap.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using Rebex.Utils.Interop;
using Rebex.Security.Cryptography.Symmetric;

namespace Rebex.Security.Cryptography.Cng
{
	[SecuritySafeCritical]
	internal abstract class BCryptTransformBase : ICryptoTransform
	{
		#region Private fields

		private readonly BCryptAlgorithmHandle _algHandle;
		private readonly BCryptNative.BEncryptDecryptIntPtrDelegate _encryptDecryptFunc;
		private readonly byte[] _key;
		private readonly int _keySize;
		private readonly TransformMode _transformMode;
		private bool _disposed;
		private int _inputBlockSize;
		private byte[] _iv;
		private BCryptNative.SafeKeyHandle _keyHandle;
		/// <summary>
		/// Holds the key object buffer that the key handle is built in; it is disposed after the
		/// key handle.
		/// </summary>
		private BCryptNative.SafeKeyHandle _keyObjectOwner;
		private int _outputBlockSize;
		/// <summary>
		/// Reusable scratch output for overlapping same-array calls; it grows to the largest
		/// inputCount seen and never shrinks.
		/// </summary>
		private byte[] _surrogateOutputBuffer;

		#endregion
		#region Constructors

		protected BCryptTransformBase(BCryptTransformParams bCryptTransformParams)
		{
			if (bCryptTransformParams == null)
				throw new ArgumentNullException("bCryptTransformParams");
			_transformMode = bCryptTransformParams.TransformMode;
			// Chosen once from the mode. Any value other than Encrypt falls to decrypt, though
			// BCryptTransformParams already rejects values that are neither.
			_encryptDecryptFunc = bCryptTransformParams.TransformMode.Equals(TransformMode.Encrypt) ? BCryptNative.BCryptEncrypt : new BCryptNative.BEncryptDecryptIntPtrDelegate(BCryptNative.BCryptDecrypt);
			_key = bCryptTransformParams.Key;
			_keySize = bCryptTransformParams.KeySize;
			_iv = bCryptTransformParams.IV;
			_disposed = false;
			_algHandle = bCryptTransformParams.AlgorithmHandle;
			// Fields are assigned first because setBlockSize and createKeyHandle read
			// AlgorithmHandle, Key and KeySize through properties that check _disposed.
			setBlockSize(bCryptTransformParams.BlockSize);
			createKeyHandle();
		}

		#endregion

		#region Public properties

		public BCryptNative.BEncryptDecryptIntPtrDelegate EncryptDecryptFunc
		{
			get
			{
				ThrowIfDisposed();
				return _encryptDecryptFunc;
			}
		}

		public BCryptAlgorithmHandle AlgorithmHandle
		{
			get
			{
				ThrowIfDisposed();
				return _algHandle;
			}
		}

		public byte[] Key
		{
			get
			{
				ThrowIfDisposed();
				return _key;
			}
		}

		public int KeySize
		{
			get
			{
				ThrowIfDisposed();
				return _keySize;
			}
		}

		public byte[] IV
		{
			get
			{
				ThrowIfDisposed();
				return _iv;
			}
			set
			{
				ThrowIfDisposed();
				_iv = value;
			}
		}

		public BCryptNative.SafeKeyHandle KeyHandle
		{
			get
			{
				ThrowIfDisposed();
				return _keyHandle;
			}
		}

		public TransformMode TransformMode
		{
			get
			{
				ThrowIfDisposed();
				return _transformMode;
			}
		}

		public int InputBlockSize
		{
			get
			{
				ThrowIfDisposed();
				return _inputBlockSize;
			}
			private set
			{
				ThrowIfDisposed();
				_inputBlockSize = value;
			}
		}

		public int OutputBlockSize
		{
			get
			{
				ThrowIfDisposed();
				return _outputBlockSize;
			}
			private set
			{
				ThrowIfDisposed();
				_outputBlockSize = value;
			}
		}

		public bool CanTransformMultipleBlocks
		{
			get
			{
				ThrowIfDisposed();
				return true;
			}
		}

		/// <summary>
		/// Reports reuse as not allowed, because the IV field is shared across calls.
		/// </summary>
		public bool CanReuseTransform
		{
			get
			{
				ThrowIfDisposed();
				return false;
			}
		}

		#endregion

		#region Base public methods

		public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			ThrowIfDisposed();
			Common.CheckBuffer(inputBuffer, "inputBuffer", inputOffset, "inputOffset", inputCount, "inputCount");
			// The output range is checked from outputOffset to the end of the array, since the
			// written length is known only after the CNG call.
			Common.CheckBuffer(outputBuffer, outputOffset, outputBuffer.Length - outputOffset);
			return DoTransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
		}

		public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
		{
			ThrowIfDisposed();
			Common.CheckBuffer(inputBuffer, "inputBuffer", inputOffset, "inputOffset", inputCount, "inputCount");
			return DoTransformFinalBlock(inputBuffer, inputOffset, inputCount);
		}

		public void Dispose()
		{
			if (_disposed)
				return;

			// Resources are released before the flag is set, and a second Dispose returns at once,
			// so the handles are disposed only once.
			Dispose(true);
			_disposed = true;
		}

		public bool IsDecryptOperation()
		{
			ThrowIfDisposed();
			return TransformMode.Equals(TransformMode.Decrypt);
		}

		public bool IsEncryptOperation()
		{
			ThrowIfDisposed();
			return TransformMode.Equals(TransformMode.Encrypt);
		}

		protected abstract int DoTransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset);
		protected abstract byte[] DoTransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount);

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Disposes the key handle first, then the key object that backs it, then the
				// algorithm handle the key was generated from.
				if (_keyHandle != null)
					_keyHandle.Dispose();
				if (_keyObjectOwner != null)
					_keyObjectOwner.Dispose();
				if (_algHandle != null)
					_algHandle.Dispose();
			}
		}

		protected void ThrowIfDisposed()
		{
			if (_disposed)
				throw new ObjectDisposedException(GetType().FullName);
		}

		#endregion
		#region Protected methods

		/// <summary>
		/// If the input and output buffer are the same and we detect that out parameter's buffer is not large enough for CNG,
		/// returns a non-null surrogate byte array, otherwise the data will be the ones of the original output buffer.
		/// </summary>
		protected Tuple<byte[], int> GetOutputBufferData(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
		{
			// Distinct arrays never need a surrogate; the caller's buffer and offset are used
			// directly.
			if (inputBuffer != outputBuffer)
				return Tuple.Create(outputBuffer, outputOffset);
			// For the same array, BCryptHelpers decides from the offsets and count whether the
			// overlap can be passed to CNG. If not, output goes to the surrogate at offset 0,
			// sized to inputCount.
			bool useSurrogate = BCryptHelpers.DetectNonCngFriendlyBuffersOverlap(inputOffset, inputCount, outputOffset);
			var bytes = useSurrogate ? getSurrogateOutputBuffer(inputCount) : outputBuffer;
			int offset = useSurrogate ? 0 : outputOffset;
			return Tuple.Create(bytes, offset);
		}

		#endregion
		#region Private methods

		private void setBlockSize(int? blockSize)
		{
			// A null block size triggers a query of the algorithm's BCRYPT_BLOCK_LENGTH property.
			// Either way, the input and output block sizes end up equal.
			int bufferBlockSize = blockSize ?? BCryptHelpers.ReadDwordProperty(BCryptNative.BCRYPT_BLOCK_LENGTH, AlgorithmHandle);
			InputBlockSize = OutputBlockSize = bufferBlockSize;
		}

		private void createKeyHandle()
		{
			// The key object buffer for this algorithm is allocated first, and
			// BCryptGenerateSymmetricKey then builds the key in it from Key. KeySize is passed as
			// the secret length, and CreateTransform sets it to the key's byte count.
			_keyObjectOwner = BCryptHelpers.CreateSafeKeyHandle(AlgorithmHandle);
			BCryptNative.ThrowIfNtStatusError(
				   BCryptNative.BCryptGenerateSymmetricKey(AlgorithmHandle, out _keyHandle, _keyObjectOwner.KeyObject, _keyObjectOwner.KeyObjectSize, Key, KeySize, 0));
		}

		private byte[] getSurrogateOutputBuffer(int minBufferSize)
		{
			// Reallocated only when missing or too small, so calls with 32 and then 16 bytes keep
			// the 32-byte array.
			if (_surrogateOutputBuffer == null || _surrogateOutputBuffer.Length < minBufferSize)
				_surrogateOutputBuffer = new byte[minBufferSize];
			return _surrogateOutputBuffer;
		}

		#endregion
	}
}
