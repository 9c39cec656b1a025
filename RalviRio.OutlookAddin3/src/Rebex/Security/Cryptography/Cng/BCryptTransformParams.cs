/*
 * Carries what a BCryptTransform needs (algorithm handle, direction, key, key size, IV and an
 * optional block size) and validates it once at construction. Key and IV are stored as the results
 * of ByteArrayHelper.Clone rather than as the caller's arrays, and a null IV stays null.
 */
using System;
using Rebex.Security.Cryptography.Symmetric;

namespace Rebex.Security.Cryptography.Cng
{
	internal class BCryptTransformParams
	{
		#region Constructors

		public BCryptTransformParams(BCryptAlgorithmHandle algorithmHandle, TransformMode transformMode, byte[] key, int keySize, byte[] iv, int? blockSize)
		{
			// Anything other than Encrypt or Decrypt is rejected here, so the transform's two-way
			// choice of CNG function covers every value that reaches it.
			if (!transformMode.Equals(TransformMode.Encrypt) && !transformMode.Equals(TransformMode.Decrypt))
				throw new ArgumentException("transformMode");
			if (algorithmHandle == null)
				throw new ArgumentNullException("algorithmHandle");
			if (key == null)
				throw new ArgumentNullException("key");
			// The key size must be positive; it is not compared against key.Length.
			if (keySize <= 0)
				throw new ArgumentOutOfRangeException("keySize");

			AlgorithmHandle = algorithmHandle;
			TransformMode = transformMode;
			Key = ByteArrayHelper.Clone(key);
			KeySize = keySize;
			// A null block size tells the transform to read the block length from the algorithm
			// handle instead.
			BlockSize = blockSize;
			IV = iv == null ? null : ByteArrayHelper.Clone(iv);
		}

		#endregion
		#region Public properties

		public BCryptAlgorithmHandle AlgorithmHandle { get; private set; }
		public TransformMode TransformMode { get; private set; }
		public byte[] Key { get; private set; }
		public int KeySize { get; private set; }
		public int? BlockSize { get; set; }
		public byte[] IV { get; private set; }

		#endregion
	}
}
