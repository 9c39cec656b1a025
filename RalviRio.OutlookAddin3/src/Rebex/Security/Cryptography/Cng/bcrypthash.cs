using System;
using System.Runtime.InteropServices;
using System.Security;
using Rebex.Security.Cryptography.Cng;
using static Rebex.Security.Cryptography.Cng.BCryptNative;

namespace Rebex.Security.Cryptography.Cng
{
	/// <summary>
	/// Hashes data using BCrypt managed API.
	/// </summary>
	[SecuritySafeCritical]
	internal class BCryptHash : IDisposable
	{
		/// <summary>
		/// BCryptHash holds no native state between calls. Each HashData call opens and releases
		/// its own algorithm and hash handles, so Dispose has nothing to release.
		/// </summary>
		private readonly BCryptAlgorithmName _alg;

		/// <summary>
		/// Initializes a new instance of the <see cref="BCryptHash"/> class.
		/// </summary>
		/// <param name="alg">Name of the cryptographic algorithm.</param>
		public BCryptHash(BCryptAlgorithmName alg)
		{
			if (alg == null)
				throw new ArgumentNullException("alg");

			_alg = alg;
		}

		/// <summary>
		/// Releases all resources used by this <see cref="BCryptHash"/> instance.
		/// </summary>
		public void Dispose()
		{
		}

		/// <summary>
		/// Computes the hash value of the input data.
		/// </summary>
		/// <param name="inputData">Input data.</param>
		/// <returns>Hash value of the input data.</returns>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="inputData"/> is <c>null</c>.</exception>
		public byte[] HashData(byte[] inputData)
		{
			if (inputData == null)
				throw new ArgumentNullException("inputData");

			using (var algorithmHandle = new BCryptAlgorithmHandle(_alg))
			{
				// CNG requires a caller-allocated hash object buffer of exactly
				// BCRYPT_OBJECT_LENGTH bytes. The buffer is freed only after the hash handle that
				// uses it is disposed, because it is released by the outer using.
				int objectLength = BCryptHelpers.ReadDwordProperty(BCRYPT_OBJECT_LENGTH, (SafeAlgorithmHandle)algorithmHandle);
				using (var hashObjHandle = new SafeUnmanagedMemoryPointerHandle(Marshal.AllocHGlobal(objectLength)))
				{
					SafeHashHandle hHash;
					BCryptNative.ThrowIfNtStatusError(BCryptNative.BCryptCreateHash((SafeAlgorithmHandle)algorithmHandle, out hHash, hashObjHandle, objectLength, null, 0, 0));
					using (hHash)
					{
						// Hash data
						BCryptNative.ThrowIfNtStatusError(BCryptNative.BCryptHashData(hHash, inputData, inputData.Length, 0));

						// Read the hash length in bytes
						byte[] hashDigestLength = new byte[4];
						// The digest length is asked from the hash handle rather than assumed, so
						// any algorithm name gives a correctly sized result, for example 32 bytes
						// for SHA-256.
						int tmp = 0;
						BCryptNative.ThrowIfNtStatusError(BCryptNative.BCryptGetProperty(hHash, BCryptNative.BCRYPT_HASH_LENGTH, hashDigestLength, hashDigestLength.Length, ref tmp, 0));
						int keyLenInBytes = BitConverter.ToInt32(hashDigestLength, 0);

						// Read the hash value
						byte[] hashData = new byte[keyLenInBytes];
						// Finishing the hash ends the handle, so one handle can produce only one
						// digest.
						BCryptNative.ThrowIfNtStatusError(BCryptNative.BCryptFinishHash(hHash, hashData, keyLenInBytes, 0));

						return hashData;
					}
				}
			}
		}
	}
}
