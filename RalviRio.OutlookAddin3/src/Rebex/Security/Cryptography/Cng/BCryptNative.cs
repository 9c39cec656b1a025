/*
 * Exposes the Windows CNG library bcrypt.dll to managed code: P/Invoke entry points for algorithm
 * providers, keys, hashes, secret agreement, key derivation, signing and encryption, plus
 * SafeHandle types and the interop structs and enums those calls marshal. A caller opens a
 * provider into a SafeAlgorithmHandle and creates keys, hashes or secrets from it. Each call
 * returns an NTSTATUS as uint, which is handed to ThrowIfNtStatusError so that any nonzero status
 * becomes a CryptographicException. The runtime frees native objects through the ReleaseHandle
 * overrides, each calling the matching destroy or close import. Struct field order and enum values
 * must match the native definitions because they are marshaled or cast directly.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using Rebex.Helpers;
using Rebex.Security;
using Rebex.Security.Cryptography.Cng;
using Microsoft.Win32.SafeHandles;
using Rebex;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Utils.Functional;


namespace Rebex.Security.Cryptography.Cng
{
	/// <summary>
	/// Applied to the whole class, so every import below skips the per-call unmanaged code
	/// permission stack walk of the .NET Framework.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal class BCryptNative
	{
		#region Imports

		/// <summary>
		/// Takes a raw IntPtr because SafeKeyHandle.ReleaseHandle calls it with its own handle
		/// value while that handle is being released.
		/// </summary>
		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptDestroyKey(IntPtr keyHandle);

		/// <summary>
		/// The marshaler builds the SafeAlgorithmHandle with its parameterless constructor and
		/// stores the native handle in it; if the call fails the handle stays zero, so IsInvalid is
		/// true.
		/// </summary>
		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptOpenAlgorithmProvider(out SafeAlgorithmHandle algorihtmHandle, string algId, string implementation, uint flags);

		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptCloseAlgorithmProvider(IntPtr hAlgorithm, int flags);

		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptFinalizeKeyPair(SafeKeyHandle keyHandle, uint flags);

		/// <summary>
		/// outputCount is the capacity of output in bytes and outputCountResult receives the number
		/// of bytes CNG reports.
		/// </summary>
		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptExportKey(
			SafeKeyHandle keyHandle,
			SafeKeyHandle exportKeyHandle,
			[MarshalAs(UnmanagedType.LPWStr)] string blobType,
			[Out][MarshalAs(UnmanagedType.LPArray)]byte[] output,
			uint outputCount, out uint outputCountResult, uint flags);

		/// <summary>
		/// importedKeyBytes is the buffer CNG uses as the key object and inputKeyBytes is the key
		/// blob being imported; each is paired with its own size argument.
		/// </summary>
		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptImportKey(
			SafeAlgorithmHandle algHandle,
			SafeKeyHandle providerImportedKeyHandle,
			[MarshalAs(UnmanagedType.LPWStr)] string blobType,
			out SafeKeyHandle importedKeyHandle,
			byte[] importedKeyBytes,
			int importedKeyBytesSize,
			byte[] inputKeyBytes,
			int inputKeyBytesSize,
			uint flags);

		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptImportKeyPair(SafeAlgorithmHandle algorithmHandle,
			SafeKeyHandle importKeyHandle,
			[MarshalAs(UnmanagedType.LPWStr)] string blobType,
			out SafeKeyHandle keyHandle,
			byte[] input,
			int inputSize,
			uint flags);

		/// <summary>
		/// The agreed secret is not returned as bytes; it is held in a SafeSecretHandle that is
		/// then passed to BCryptDeriveKey.
		/// </summary>
		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptSecretAgreement(
			SafeKeyHandle privateKeyHandle,
			SafeKeyHandle publicKeyHandle,
			out SafeSecretHandle secretHandle,
			uint flags);

		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptDestroySecret(IntPtr secretHandle);

		/// <summary>
		/// kdfParameters points to an array of BCryptBuffer entries whose BufferType values are
		/// read by CNG as numbers, which is why the BufferType enum must keep the native values.
		/// </summary>
		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptDeriveKey(
			SafeSecretHandle sharedSecret,
			string keyDerivationFunction,
			[In] ref BCryptBufferDesc kdfParameters,
			[Out][MarshalAs(UnmanagedType.LPArray)]byte[] derivedKey,
			uint derivedKeySize,
			out uint resultSize,
			uint flags
		);

		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptGenerateKeyPair(SafeAlgorithmHandle algorithmHandle, out SafeKeyHandle keyHandle, int length, uint flags);

		/// <summary>
		/// hashObject is unmanaged memory of hashObjectSize bytes that CNG keeps using for the hash
		/// state, so it must outlive the returned SafeHashHandle.
		/// </summary>
		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptCreateHash(
			SafeAlgorithmHandle algorithmHandle,
			out SafeHashHandle hashHandle,
			SafeUnmanagedMemoryPointerHandle hashObject,
			int hashObjectSize,
			byte[] secret,
			int secretSize,
			uint flags);

		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptHashData(SafeHashHandle hashHandle, byte[] inputData, int inputDataSize, uint flags);

		/// <summary>
		/// Copies the running hash state into a new handle, so one copy can be finished while the
		/// other keeps taking data.
		/// </summary>
		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptDuplicateHash(SafeHashHandle hashHandle, out SafeHashHandle newHash, SafeUnmanagedMemoryPointerHandle hashObject, int hashObjectSize, uint dwFlags);

		/// <summary>
		/// SizeParamIndex 2 tells the marshaler that outputDataSize holds the length of outputData.
		/// </summary>
		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptFinishHash(SafeHashHandle hashHandle, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] outputData, int outputDataSize, uint flags);

		/// <summary>
		/// This overload returns a property into a managed byte array; resultOutputDataSize
		/// receives the number of bytes CNG reports.
		/// </summary>
		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		internal static extern uint BCryptGetProperty(SafeHandle objecHandle, string propertyName, [MarshalAs(UnmanagedType.LPArray)] byte[] outputData, int outputDataSize, ref int resultOutputDataSize, int flags);

		/// <summary>
		/// This overload writes the property into unmanaged memory, for example a buffer laid out
		/// as BCRYPT_KEY_LENGTHS_STRUCT.
		/// </summary>
		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		internal static extern uint BCryptGetProperty(SafeHandle objecHandle, string propertyName, IntPtr outputData, int outputDataSize, ref int resultOutputDataSize, int flags);

		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptDestroyHash(IntPtr hashHandle);

		/// <summary>
		/// paddingInfoPtr points to a padding struct such as BCRYPT_PKCS1_PADDING_INFO or
		/// BCRYPT_PSS_PADDING_INFO; SizeParamIndex 6 names outputBytesSizeResult.
		/// </summary>
		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptSignHash(
			SafeKeyHandle hKey,
			IntPtr paddingInfoPtr,
			byte[] inputBytes,
			int inputBytesSize,
			[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 6)] byte[] outputBytes,
			int outputBytesSize,
			out int outputBytesSizeResult,
			uint flags);

		/// <summary>
		/// Reports the result only as a status code; there is no separate boolean result.
		/// </summary>
		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptVerifySignature(SafeKeyHandle hKey, IntPtr pPaddingInfo, byte[] hashBytes, int hashBytesSize, byte[] signatureBytes, int signatureBytesSize, uint flags);

		/// <summary>
		/// Declared on SafeBCryptHandleBase so the same import serves algorithm, key, secret and
		/// hash handles.
		/// </summary>
		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptSetProperty(SafeBCryptHandleBase hObject, string propertyName, byte[] inputBytes, int inputBytesSize, uint flags);

		/// <summary>
		/// SizeParamIndex 7 names outputSize; paddingInfo carries unmanaged mode data such as
		/// BCRYPT_AUTHENTICATED_CIPHER_MODE_INFO, and CNG may update IV in place between chained
		/// calls.
		/// </summary>
		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptDecrypt(SafeKeyHandle hKey, byte[] input, int inputBytesSize,
			[In] SafeUnmanagedMemoryPointerHandle paddingInfo, byte[] IV, int IVSize, [Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 7)] byte[] output, [In] int outputSize, out int resultSize, uint flags);

		/// <summary>
		/// Same call over unmanaged memory, for data that already lives outside the managed heap.
		/// </summary>
		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptDecrypt(SafeKeyHandle hKey, IntPtr input, int inputBytesSize,
			[In] SafeUnmanagedMemoryPointerHandle paddingInfo, byte[] IV, int IVSize, [Out] IntPtr output, [In] int outputSize, out int resultSize, uint flags);

		/// <summary>
		/// Mirrors the byte-array BCryptDecrypt signature, so both fit BEncryptDecryptDelegate.
		/// </summary>
		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptEncrypt(SafeKeyHandle hKey, byte[] input, int inputBytesSize,
			[In] SafeUnmanagedMemoryPointerHandle paddingInfo, byte[] IV, int IVSize, [Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 7)] byte[] output, [In] int outputSize, out int resultSize, uint flags);

		/// <summary>
		/// Mirrors the IntPtr BCryptDecrypt signature, so both fit BEncryptDecryptIntPtrDelegate.
		/// </summary>
		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptEncrypt(SafeKeyHandle hKey, IntPtr input, int inputBytesSize,
			[In] SafeUnmanagedMemoryPointerHandle paddingInfo, byte[] IV, int IVSize, [Out] IntPtr output, [In] int outputSize, out int resultSize, uint flags);

		/// <summary>
		/// key is the unmanaged key object buffer of keySize bytes, the memory a SafeKeyHandle
		/// built with its two-argument constructor can own, and secret holds the raw key bytes.
		/// </summary>
		[DllImport("Bcrypt.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint BCryptGenerateSymmetricKey(
			SafeAlgorithmHandle algorithmHandle,
			out SafeKeyHandle keyHandle,
			SafeUnmanagedMemoryPointerHandle key,
			int keySize,
			byte[] secret,
			int secretSize,
			uint flags);

		#endregion

		#region Exceptions

		/// <summary>
		/// Status 0 is success and returns at once; every other value throws. With X8 formatting,
		/// for example 0xC0000225 becomes "CNG error (0xC0000225).", so the hex text can be
		/// searched for in the message, as BCryptPlatformHelpers does.
		/// </summary>
		public static void ThrowIfNtStatusError(uint error)
		{
			if (error == 0)
			{
				return;
			}

			// This status gets its own message so an authenticated decryption whose tag does not
			// match can be told apart from other CNG failures.
			if (error == 0xC000A002)
			{
				throw new CryptographicException("Authentication tag check failed.");
			}
			else
			{
				throw new CryptographicException(string.Format("CNG error (0x{0:X8}).", error));
			}
		}

		#endregion

		#region Handles
		/// <summary>
		/// Base for every CNG object handle: it owns the handle and treats only zero as invalid, so
		/// the runtime calls ReleaseHandle once and only for a nonzero handle.
		/// </summary>
		[SecurityCritical]
		public abstract class SafeBCryptHandleBase : SafeHandle
		{
			protected SafeBCryptHandleBase()
				: base(IntPtr.Zero, true)
			{
			}

			public override bool IsInvalid
			{
				[SecurityCritical]
				get
				{
					// Only zero is invalid here, unlike SafeHandleZeroOrMinusOneIsInvalid, which
					// also rejects -1.
					return handle == IntPtr.Zero;
				}
			}
		}

		[SecurityCritical]
		public sealed class SafeAlgorithmHandle : SafeBCryptHandleBase
		{
			public SafeAlgorithmHandle()
			{
			}

			/// <summary>
			/// The reliability contract matters because ReleaseHandle can run during finalization,
			/// where it must not throw; it reports failure by returning false.
			/// </summary>
			[SecurityCritical]
			[SuppressUnmanagedCodeSecurity]
			[ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
			protected override bool ReleaseHandle()
			{
				// Returns true only when CNG reports status 0 for closing the provider.
				var result = BCryptCloseAlgorithmProvider(handle, 0);

				return result == 0;
			}
		}

		/// <summary>
		/// Key handle that may also own the unmanaged key object buffer the native key lives in.
		/// </summary>
		[SecurityCritical]
		public sealed class SafeKeyHandle : SafeBCryptHandleBase
		{
			/// <summary>
			/// Lazily created wrapper over _keyObjectPtr; it does not own the memory.
			/// </summary>
			private SafeUnmanagedMemoryPointerHandle _keyObject = null;
			/// <summary>
			/// A nonzero value means this handle owns an HGlobal buffer that it must free after the
			/// key is destroyed.
			/// </summary>
			private IntPtr _keyObjectPtr;

			#region Constructors
			/// <summary>
			/// Used by the marshaler for out parameters; with no key object this handle never frees
			/// any buffer.
			/// </summary>
			public SafeKeyHandle()
			{
				_keyObjectPtr = IntPtr.Zero;
			}

			/// <summary>
			/// Takes ownership of a buffer that must come from Marshal.AllocHGlobal, since release
			/// frees it with FreeHGlobal; a zero pointer or a size of 0 or less throws before
			/// anything is stored.
			/// </summary>
			public SafeKeyHandle(IntPtr keyObjectPtr, int keyObjectSize)
			{
				if (keyObjectPtr == IntPtr.Zero)
				{
					throw new ArgumentException("keyObject");
				}

				if (keyObjectSize <= 0)
				{
					throw new ArgumentOutOfRangeException("keyObjectSize");
				}

				_keyObjectPtr = keyObjectPtr;
				KeyObjectSize = keyObjectSize;
			}

			#endregion

			public SafeUnmanagedMemoryPointerHandle KeyObject
			{
				get
				{
					// Created with ownHandle false, so disposing the wrapper leaves the buffer
					// alone and only this key handle frees it.
					return _keyObject ?? (_keyObject = new SafeUnmanagedMemoryPointerHandle(_keyObjectPtr, false));
				}
			}

			/// <summary>
			/// Stays 0 when the parameterless constructor is used.
			/// </summary>
			public int KeyObjectSize { get; private set; }

			[SecurityCritical]
			[SuppressUnmanagedCodeSecurity]
			[ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
			protected override bool ReleaseHandle()
			{
				// The key is destroyed first because the native key keeps using the key object
				// buffer until then.
				var result = BCryptDestroyKey(handle);

				bool flag = true;
				if (result != 0)
				{
					flag = false;
				}

				// The buffer is freed only after a successful destroy; if destroy fails, the
				// memory is kept because the native key may still refer to it.
				if (flag && isKeyObjectOwner())
				{
					Marshal.FreeHGlobal(_keyObjectPtr);
					// Clearing the pointer makes isKeyObjectOwner false, so the buffer cannot be
					// freed a second time.
					_keyObjectPtr = IntPtr.Zero;
				}

				return flag;
			}

			#region Private Methods

			/// <summary>
			/// Ownership is judged only from the pointer: it is set by the two-argument constructor
			/// and cleared after the free.
			/// </summary>
			private bool isKeyObjectOwner()
			{
				return _keyObjectPtr != IntPtr.Zero;
			}

			#endregion
		}

		/// <summary>
		/// Holds the secret produced by BCryptSecretAgreement until it is destroyed.
		/// </summary>
		[SecurityCritical]
		public sealed class SafeSecretHandle : SafeBCryptHandleBase
		{
			[SecurityCritical]
			[SuppressUnmanagedCodeSecurity]
			[ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
			protected override bool ReleaseHandle()
			{
				var result = BCryptDestroySecret(handle);

				// true only on status 0.
				return result == 0;
			}
		}

		/// <summary>
		/// Wraps raw unmanaged memory; zero and -1 count as invalid, so ReleaseHandle never runs
		/// for them.
		/// </summary>
		[SecurityCritical]
		public sealed class SafeUnmanagedMemoryPointerHandle : SafeHandleZeroOrMinusOneIsInvalid
		{
			/// <summary>
			/// Owning form: the memory is freed when the handle is released.
			/// </summary>
			public SafeUnmanagedMemoryPointerHandle(IntPtr handle)
				: base(true)
			{
				this.SetHandle(handle);
			}

			/// <summary>
			/// With ownHandle false the runtime never calls ReleaseHandle, so a borrowed pointer is
			/// not freed.
			/// </summary>
			public SafeUnmanagedMemoryPointerHandle(IntPtr handle, bool ownHandle)
				: base(ownHandle)
			{
				this.SetHandle(handle);
			}

			[ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
			[SecurityCritical]
			[SuppressUnmanagedCodeSecurity]
			protected override bool ReleaseHandle()
			{
				// Works only for memory from Marshal.AllocHGlobal.
				Marshal.FreeHGlobal(this.handle);
				return true;
			}
		}

		/// <summary>
		/// Holds the running hash state created by BCryptCreateHash or BCryptDuplicateHash.
		/// </summary>
		[SecurityCritical]
		public sealed class SafeHashHandle : SafeBCryptHandleBase
		{
			public SafeHashHandle()
			{
			}

			[SecurityCritical]
			[SuppressUnmanagedCodeSecurity]
			[ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
			protected override bool ReleaseHandle()
			{
				var result = BCryptDestroyHash(handle);

				// true only on status 0.
				return result == 0;
			}
		}

		#endregion

		/// <summary>
		/// Property names passed as propertyName to BCryptGetProperty; KeyLengths is read into a
		/// BCRYPT_KEY_LENGTHS_STRUCT and ObjectLength gives the size needed for a key or hash
		/// object buffer.
		/// </summary>
		static public string BCRYPT_KEY_LENGTHS = "KeyLengths";
		static public string BCRYPT_OBJECT_LENGTH = "ObjectLength";

		#region Structs
		/// <summary>
		/// https://msdn.microsoft.com/en-us/library/windows/desktop/mt590728(v=vs.85).aspx
		/// </summary>
		public struct BCRYPT_AUTHENTICATED_CIPHER_MODE_INFO
		{
			/// <summary>
			/// cbSize and dwInfoVersion tell CNG which layout it is reading; the pb fields are raw
			/// pointers, so the memory they point to must stay fixed for the whole call.
			/// </summary>
			public int cbSize;
			public int dwInfoVersion;
			public IntPtr pbNonce;
			public int cbNonce;
			public IntPtr pbAuthData;
			public int cbAuthData;
			public IntPtr pbTag;
			public int cbTag;
			public IntPtr pbMacContext;
			public int cbMacContext;
			public int cbAAD;
			/// <summary>
			/// Declared long to match the native 64-bit field, which keeps the offset of dwFlags
			/// after it correct.
			/// </summary>
			public long cbData;
			public int dwFlags;
		}

		/// <summary>
		/// https://msdn.microsoft.com/en-us/library/windows/desktop/mt590732(v=vs.85).aspx
		/// </summary>
		public struct BCRYPT_AUTH_TAG_LENGTHS_STRUCT
		{
			/// <summary>
			/// Valid tag sizes run from dwMinLength to dwMaxLength in steps of dwIncrement; for
			/// example 12, 16 and 4 allow only 12 and 16.
			/// </summary>
			public int dwMinLength;

			public int dwMaxLength;
			public int dwIncrement;
		}

		/// <summary>
		/// https://msdn.microsoft.com/en-us/library/windows/desktop/aa375481(v=vs.85).aspx
		/// </summary>
		public struct BCRYPT_DSA_KEY_BLOB
		{
			/// <summary>
			/// Header of a version 1 DSA blob; Seed and q are fixed 20-byte arrays marshaled
			/// inline, and the key values follow the header in the blob.
			/// </summary>
			public int dwMagic;
			public int cbKey;
			public int Count;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
			public byte[] Seed;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
			public byte[] q;
		}

		/// <summary>
		/// https://msdn.microsoft.com/en-us/library/windows/desktop/aa375480(v=vs.85).aspx
		/// </summary>
		public struct BCRYPT_DSA_KEY_BLOB_V2
		{
			public int dwMagic;
			public int cbKey;
			/// <summary>
			/// Both enum fields are marshaled as ints, so their declared order gives the values CNG
			/// reads: SHA1 0, SHA256 1, SHA512 2.
			/// </summary>
			public HASHALGORITHM_ENUM hashAlgorithm;
			public DSAFIPSVERSION_ENUM standardVersion;
			public int cbSeedLength;
			public int cbGroupSize;
			public int Count;
		}

		/// <summary>
		/// https://msdn.microsoft.com/en-us/library/windows/desktop/aa375507(v=vs.85).aspx
		/// </summary>
		public struct BCRYPT_ECCKEY_BLOB
		{
			/// <summary>
			/// dwMagic selects key type, curve and public or private form; cbKey is the byte length
			/// of each value that follows the header.
			/// </summary>
			public MagicNumber dwMagic;
			public int cbKey;

			public enum MagicNumber : uint
			{
				BCRYPT_ECDH_PUBLIC_P256_MAGIC = 0x314B4345,
				BCRYPT_ECDH_PRIVATE_P256_MAGIC = 0x324B4345,
				BCRYPT_ECDH_PUBLIC_P384_MAGIC = 0x334B4345,
				BCRYPT_ECDH_PRIVATE_P384_MAGIC = 0x344B4345,
				BCRYPT_ECDH_PUBLIC_P521_MAGIC = 0x354B4345,
				BCRYPT_ECDH_PRIVATE_P521_MAGIC = 0x364B4345,
				BCRYPT_ECDSA_PUBLIC_P256_MAGIC = 0x31534345,
				BCRYPT_ECDSA_PRIVATE_P256_MAGIC = 0x32534345,
				BCRYPT_ECDSA_PUBLIC_P384_MAGIC = 0x33534345,
				BCRYPT_ECDSA_PRIVATE_P384_MAGIC = 0x34534345,
				BCRYPT_ECDSA_PUBLIC_P521_MAGIC = 0x35534345,
				BCRYPT_ECDSA_PRIVATE_P521_MAGIC = 0x36534345,
			}
		}

		/// <summary>
		/// https://msdn.microsoft.com/en-us/library/windows/desktop/aa375515(v=vs.85).aspx
		/// </summary>
		public struct BCRYPT_KEY_LENGTHS_STRUCT
		{
			/// <summary>
			/// Reads like the tag lengths struct: for example 128, 256 and 64 allow 128, 192 and
			/// 256.
			/// </summary>
			public int dwMinLength;

			public int dwMaxLength;
			public int dwIncrement;
		}

		/// <summary>
		/// https://msdn.microsoft.com/en-us/library/windows/desktop/aa375526(v=vs.85).aspx
		/// </summary>
		public struct BCRYPT_OAEP_PADDING_INFO
		{
			/// <summary>
			/// pszAlgId and pbLabel are unmanaged pointers, the first to a Unicode hash algorithm
			/// name.
			/// </summary>
			public IntPtr pszAlgId;
			public IntPtr pbLabel;
			public int cbLabel;
		}

		/// <summary>
		/// https://msdn.microsoft.com/en-us/library/windows/desktop/hh448506(v=vs.85).aspx
		/// </summary>
		public struct BCRYPT_PKCS1_PADDING_INFO
		{
			internal IntPtr pszAlgId;
		}

		/// <summary>
		/// https://msdn.microsoft.com/en-us/library/windows/desktop/aa375528(v=vs.85).aspx
		/// </summary>
		public struct BCRYPT_PSS_PADDING_INFO
		{
			public IntPtr pszAlgId;
			/// <summary>
			/// Salt length in bytes for PSS.
			/// </summary>
			public int cbSalt;
		}

		/// <summary>
		/// https://msdn.microsoft.com/en-us/library/windows/desktop/aa375531(v=vs.85).aspx
		/// </summary>
		public struct BCRYPT_RSAKEY_BLOB
		{
			/// <summary>
			/// Header of an RSA blob; the public exponent, modulus and primes follow it with the
			/// lengths given in these fields.
			/// </summary>
			public int Magic;
			public int BitLength;
			public int cbPublicExp;
			public int cbModulus;
			public int cbPrime1;
			public int cbPrime2;
		}

		/// <summary>
		/// One parameter entry for BCryptDeriveKey; pvBuffer points to cbBuffer bytes of unmanaged
		/// data.
		/// </summary>
		public struct BCryptBuffer
		{
			public int cbBuffer;
			public BufferType BufferType;
			public IntPtr pvBuffer;
		}

		/// <summary>
		/// cBuffers is the number of BCryptBuffer entries laid out one after another at pBuffers.
		/// </summary>
		public struct BCryptBufferDesc
		{
			public uint ulVersion;
			public int cBuffers;
			public IntPtr pBuffers;
		}

		/// <summary>
		/// Matches the byte-array BCryptEncrypt and BCryptDecrypt signatures, so either import can
		/// be passed as a value and called the same way.
		/// </summary>
		public delegate uint BEncryptDecryptDelegate(SafeKeyHandle keyHandle, byte[] input, int inputBytesSize, [In] SafeUnmanagedMemoryPointerHandle paddingInfo, byte[] IV, int IVSize, [Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 7)] byte[] output, [In] int outputSize, out int resultSize, uint flags);
		/// <summary>
		/// Same idea for the IntPtr overloads.
		/// </summary>
		public delegate uint BEncryptDecryptIntPtrDelegate(SafeKeyHandle hKey, IntPtr input, int inputBytesSize,
			[In] SafeUnmanagedMemoryPointerHandle paddingInfo, byte[] IV, int IVSize, [Out] IntPtr output, [In] int outputSize, out int resultSize, uint flags);
		#endregion


		#region Enums

		/// <summary>
		/// It is important to have exactly same numeric values as CNG. There are places where
		/// casting is used. Incorrect order can lead to invalid conversions.
		/// </summary>
		public enum BufferType
		{
			/// <summary>
			/// In TLS key derivation, the hash of the concatenation of a prepended string to the shared secret.
			/// </summary>
			KDF_HASH_ALGORITHM = 0,

			/// <summary>
			/// In TLS key derivation, a prepended string added to the shared secret before hashing.
			/// </summary>
			KDF_SECRET_PREPEND = 1,

			/// <summary>
			/// In TLS key derivation, an appended string added to the shared secret before hashing.
			/// </summary>
			KDF_SECRET_APPEND = 2,

			/// <summary>
			/// In TLS key derivation, the HMAC secret key passed to an HMAC algorithm
			/// </summary>
			KDF_HMAC_KEY = 3,

			/// <summary>
			/// In TLS key derivation, a label for the PRF; the label should be a null-terminated ASCII string
			/// </summary>
			KDF_TLS_PRF_LABEL = 4,

			/// <summary>
			/// In TLS key derivation function 1.0, PRF seed.
			/// </summary>
			KDF_TLS_PRF_SEED = 5,

			/// <summary>
			///In TLS key derivation function 1.1, the shared secret (premaster secret) file handle. pBuffer points to a ::BCRYPT_KEY_HANDLE. 
			/// For Diffie-Hellman or ECDH, the recommended secret handle stored in a TLS session is the one from the implicit Diffie-Hellman or ECDH key exchange.
			/// </summary>
			KDF_SECRET_HANDLE = 6,

			/// <summary>
			/// In TLS key derivation function 1.1, the negotiated protocol: https://msdn.microsoft.com/en-us/library/windows/desktop/mt799787(v=vs.85).aspx
			/// </summary>
			KDF_TLS_PRF_PROTOCOL = 7,

			/// <summary>
			/// For more information, see https://msdn.microsoft.com/en-us/library/windows/desktop/aa375377(v=vs.85).aspx
			/// </summary>
			KDF_ALGORITHMID = 8,

			/// <summary>
			/// For more information, see https://msdn.microsoft.com/en-us/library/windows/desktop/aa375384(v=vs.85).aspx
			/// </summary>
			KDF_PARTYUINFO = 9,

			/// <summary>
			/// For more information, see https://msdn.microsoft.com/en-us/library/windows/desktop/aa375386(v=vs.85).aspx
			/// </summary>
			KDF_PARTYVINFO = 10,

			/// <summary>
			/// For more information, see https://msdn.microsoft.com/en-us/library/windows/desktop/aa375381(v=vs.85).aspx
			/// </summary>
			KDF_SUPPPUBINFO = 11,

			/// <summary>
			/// For more information, see https://msdn.microsoft.com/en-us/library/windows/desktop/aa375380(v=vs.85).aspx
			/// </summary>
			KDF_SUPPPRIVINFO = 12,

			/// <summary>
			/// In TLS key derivation function 1.0, the PRF label.
			/// </summary>
			KDF_LABEL = 13,

			/// <summary>
			/// In TLS key derivation function 1.0, PRF context.
			/// </summary>
			KDF_CONTEXT = 14,

			/// <summary>
			/// In TLS key derivation function 1.0, PRF salt.
			/// </summary>
			KDF_SALT = 15,

			/// <summary>
			/// In TLS key derivation function 1.0, iteration count. pBuffer points to an ULONG holding the iteration count.
			/// </summary>
			KDF_ITERATION_COUNT = 16,

			/// <summary>
			/// NCrypt key name, pBuffer points to a null terminated string starting with L"Microsoft_" 
			/// </summary>
			NCRYPTBUFFER_PKCS_KEY_NAME = 45,
		}

		/// <summary>
		/// Implicit values 0 and 1, as placed in BCRYPT_DSA_KEY_BLOB_V2.standardVersion.
		/// </summary>
		public enum DSAFIPSVERSION_ENUM
		{
			DSA_FIPS186_2,
			DSA_FIPS186_3
		}

		public enum HASHALGORITHM_ENUM
		{
			DSA_HASH_ALGORITHM_SHA1,
			DSA_HASH_ALGORITHM_SHA256,
			DSA_HASH_ALGORITHM_SHA512
		}

		/// <summary>
		/// https://msdn.microsoft.com/en-us/library/windows/desktop/mt799787(v=vs.85).aspx
		/// </summary>
		public enum TLSProtocol
		{
			/// <summary>
			/// The other members carry the version word from each summary, for example TLS 1.2 is
			/// 0x0303, and 65279 is 0xFEFF.
			/// </summary>
			None = 0,

			/// <summary>
			/// SL2_PROTOCOL_VERSION          = ((0x0002 << 16) | 0x0000)
			/// </summary>
			SL2_PROTOCOL_VERSION = 2,

			/// <summary>
			/// SSL3_PROTOCOL_VERSION          = ((0x0300 << 16) | 0x0000)
			/// </summary>
			SSL3_PROTOCOL_VERSION = 0x300,

			/// <summary>
			/// TLS1_PROTOCOL_VERSION          = ((0x0301 << 16) | 0x0000)
			/// </summary>
			TLS1_PROTOCOL_VERSION = 0x301,

			/// <summary>
			/// TLS1_0_PROTOCOL_VERSION          = ((0x0301 << 16) | 0x0000)
			/// </summary>
			TLS1_0_PROTOCOL_VERSION = TLS1_PROTOCOL_VERSION,

			/// <summary>
			/// TLS1_1_PROTOCOL_VERSION          = ((0x0302 << 16) | 0x0000)
			/// </summary>
			TLS1_1_PROTOCOL_VERSION = 0x302,

			/// <summary>
			/// TLS1_2_PROTOCOL_VERSION          = ((0x0303 << 16) | 0x0000)
			/// </summary>
			TLS1_2_PROTOCOL_VERSION = 0x0303,

			/// <summary>
			/// DTLS1_0_PROTOCOL_VERSION      = ((0xFEFF << 16) | 0x0000)
			/// </summary>
			DTLS1_0_PROTOCOL_VERSION = 65279,
		}
		#endregion
	}
}
