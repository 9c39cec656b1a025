/*
 * Wraps small CNG (BCrypt) helpers used by the other Cng classes: bit and byte conversions,
 * cipher-mode name lookup, reading DWORD and struct properties from BCrypt handles, choosing the
 * DSA hash enum from a Q length, checking buffer overlap, and allocating key-object memory.
 * Property reads go through BCryptGetProperty into a caller-sized buffer, and any NTSTATUS failure
 * is turned into an exception by ThrowIfNtStatusError.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using static Rebex.Security.Cryptography.Cng.BCryptNative;

namespace Rebex.Security.Cryptography.Cng
{
	[SecuritySafeCritical]
	internal static class BCryptHelpers
	{
		/// <summary>
		/// The chain-mode name encoded as UTF-16LE bytes, the form BCrypt expects for string
		/// property values.
		/// </summary>
		public static readonly byte[] AES_GCM_CHAIN_PROPERTY_NAME_BYTES =
			Encoding.Unicode.GetBytes(BCryptNative.BCRYPT_CHAIN_MODE_GCM);

		/// <summary>
		/// Only CBC and ECB are mapped, so any other CipherMode makes the indexer in
		/// CipherModeToBCryptMode throw KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<CipherMode, string> _cipherModeToBCryptModeMap =
			new Dictionary<CipherMode, string>
			{
				{
					CipherMode.CBC,
					BCryptNative.BCRYPT_CHAIN_MODE_CBC
				},
				{
					CipherMode.ECB,
					BCryptNative.BCRYPT_CHAIN_MODE_ECB
				}
			};

		public static int BytesToBits(int bytes)
		{
			return bytes * 8;
		}

		public static string CipherModeToBCryptMode(CipherMode cipherMode)
		{
			return _cipherModeToBCryptModeMap[cipherMode];
		}

		/// <summary>
		/// Reads a 4-byte property; BitConverter uses machine byte order, which matches the native
		/// DWORD the call writes.
		/// </summary>
		public static int ReadDwordProperty(string bcryptProperty, SafeHandle objHandle)
		{
			if (objHandle == null)
				throw new ArgumentNullException("objHandle");

			byte[] resultBytes = new byte[4];
			int ignore = 0;

			BCryptNative.ThrowIfNtStatusError(BCryptNative.BCryptGetProperty(objHandle, bcryptProperty, resultBytes, resultBytes.Length, ref ignore, 0));

			return BitConverter.ToInt32(resultBytes, 0);
		}

		public static BCryptNative.BCRYPT_AUTH_TAG_LENGTHS_STRUCT GetAuthTagLengths(BCryptAlgorithmHandle algHandle)
		{
			return readStructProperty<BCryptNative.BCRYPT_AUTH_TAG_LENGTHS_STRUCT>(BCryptNative.BCRYPT_AUTH_TAG_LENGTH,
				(BCryptNative.SafeAlgorithmHandle)algHandle);
		}

		public static System.Security.Cryptography.KeySizes[] GetLegalKeySizes(BCryptAlgorithmHandle algHandle)
		{
			BCryptNative.BCRYPT_KEY_LENGTHS_STRUCT keyLengthStruct =
				readStructProperty<BCryptNative.BCRYPT_KEY_LENGTHS_STRUCT>(BCryptNative.BCRYPT_KEY_LENGTHS, (BCryptNative.SafeAlgorithmHandle)algHandle);
			return new KeySizes[]
			{lengthStructToKeySize(keyLengthStruct)};
		}

		/// <summary>
		/// Copies the native minimum, maximum and increment directly into a KeySizes instance, with
		/// no unit conversion.
		/// </summary>
		public static KeySizes lengthStructToKeySize(BCryptNative.BCRYPT_KEY_LENGTHS_STRUCT keyLengthStruct)
		{
			return new KeySizes(keyLengthStruct.dwMinLength, keyLengthStruct.dwMaxLength,
				keyLengthStruct.dwIncrement);
		}

		/// <summary>
		/// Maps a DSA Q length in bytes to the CNG hash enum: 20 gives SHA1, 32 gives SHA256, 64
		/// gives SHA512, and any other length (for example 28) throws.
		/// </summary>
		public static BCryptNative.HASHALGORITHM_ENUM HashSizeToHashAlgorithmEnum(int hashSize)
		{
			switch (hashSize)
			{
				case 20:
					return BCryptNative.HASHALGORITHM_ENUM.DSA_HASH_ALGORITHM_SHA1;
				case 32:
					return BCryptNative.HASHALGORITHM_ENUM.DSA_HASH_ALGORITHM_SHA256;
				case 64:
					return BCryptNative.HASHALGORITHM_ENUM.DSA_HASH_ALGORITHM_SHA512;
				default:
					throw new ArgumentOutOfRangeException("hashSize");
			}
		}

		/// <summary>
		/// Integer division truncates: 12 bits gives 1 byte, 7 bits gives 0.
		/// </summary>
		public static int BitsToBytes(int sizeInBits)
		{
			return sizeInBits / 8;
		}

		/// <summary>
		/// Returns true only when the two equally long ranges partly overlap; identical offsets
		/// count as in-place and return false. Example: input at 0, count 16, output at 8 gives
		/// limits 16 and 24, and 0&lt;24 and 8&lt;16, so the result is true.
		/// </summary>
		public static bool DetectNonCngFriendlyBuffersOverlap(int inputOffset, int inputCount, int outputOffset)
		{
			if (inputOffset == outputOffset)
				return false;

			// If the buffers are different it doesn't matter
			int inputLimit = inputOffset + inputCount;
			int outputLimit = outputOffset + inputCount;

			return inputOffset < outputLimit && outputOffset < inputLimit;
		}

		public static BCryptNative.SafeKeyHandle CreateSafeKeyHandle(BCryptAlgorithmHandle algorithmHandle)
		{
			// On platforms that are neither Vista-core based nor compact, no key-object memory is
			// allocated and an empty handle is returned.
			if (!(Common.IsOsBasedOnWinVistaCore || Common.IsCompact))
				return new BCryptNative.SafeKeyHandle();

			int keyObjectLength = ReadDwordProperty(BCryptNative.BCRYPT_OBJECT_LENGTH, (BCryptNative.SafeAlgorithmHandle)algorithmHandle);
			return new BCryptNative.SafeKeyHandle(Marshal.AllocHGlobal(keyObjectLength), keyObjectLength);
		}

		/// <summary>
		/// Allocates unmanaged memory the size of the marshalled TR, lets BCrypt fill it, and
		/// copies it into a managed TR; the using block frees the memory even when the property
		/// call throws.
		/// </summary>
		private static TR readStructProperty<TR>(string bcryptProperty, SafeHandle algHandle)
		{
			if (algHandle == null)
				throw new ArgumentNullException("algHandle");

			if (algHandle.IsInvalid)
				throw new ArgumentException("algHandle");

			Type t = typeof(TR);
			int tMarshalSize = Marshal.SizeOf(t);
			using (SafeUnmanagedMemoryPointerHandle tHandle =
				new SafeUnmanagedMemoryPointerHandle(Marshal.AllocHGlobal(tMarshalSize)))
			{
				int ignore = 0;
				BCryptNative.ThrowIfNtStatusError(BCryptNative.BCryptGetProperty(algHandle, bcryptProperty,
					tHandle.DangerousGetHandle(), tMarshalSize, ref ignore, 0));
				return (TR) Marshal.PtrToStructure(tHandle.DangerousGetHandle(), t);
			}
		}
	}
}
