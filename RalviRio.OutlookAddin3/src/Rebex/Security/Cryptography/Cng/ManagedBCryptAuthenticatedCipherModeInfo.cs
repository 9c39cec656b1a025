/*
 * Builds the authenticated cipher mode info struct that BCrypt expects and keeps its unmanaged
 * copies alive until disposal. The nonce, associated data and tag are copied into unmanaged
 * memory; ConvertToNative builds the struct pointing at them and ConvertToPtr writes it to its own
 * unmanaged block, both wrapped in FuncUtils.Memoize. While MaxAuthTagSize is positive and
 * PrepareForLastEncryptDecryptCall has not run, the struct carries flag bit 1 and a MAC context
 * buffer; that method clears the bit in the unmanaged copy before the final call, and
 * TryReadAuthTag reads the tag back from unmanaged memory.
 */
namespace Rebex.Security.Cryptography.Cng
{
	using Rebex.Utils.Functional;
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime;
	using System.Runtime.ConstrainedExecution;
	using System.Runtime.InteropServices;
	using System.Security;

	[SecuritySafeCritical]
	internal sealed class ManagedBCryptAuthenticatedCipherModeInfo : IDisposable
	{
		private BCryptNative.SafeUnmanagedMemoryPointerHandle _nonceHandle;
		private BCryptNative.SafeUnmanagedMemoryPointerHandle _associatedDataHandle;
		private BCryptNative.SafeUnmanagedMemoryPointerHandle _macContextHandle;
		private BCryptNative.SafeUnmanagedMemoryPointerHandle _authTagHandle;
		private BCryptNative.SafeUnmanagedMemoryPointerHandle _nativeInfoPtr;
		private Boolean _disposed;
		private readonly Func<BCryptNative.BCRYPT_AUTHENTICATED_CIPHER_MODE_INFO> _toNativeFunc;
		private readonly Func<IntPtr> _toPtrFunc;
		private readonly byte[] _authTag;
		private readonly byte[] _associatedData;
		private readonly byte[] _nonce;
		/// <summary>
		/// Once true, any struct built afterwards gets no MAC context and flag 0, and
		/// PrepareForLastEncryptDecryptCall does nothing more.
		/// </summary>
		private bool _lastEncryptDecryptCallSet;

		public ManagedBCryptAuthenticatedCipherModeInfo()
			: this(null)
		{ }

		public ManagedBCryptAuthenticatedCipherModeInfo(Byte[] nounce)
			: this(nounce, new Byte[16], 0)
		{ }

		public ManagedBCryptAuthenticatedCipherModeInfo(Byte[] nounce, Byte[] authTag, Int32 maxAuthTagSize)
			: this(nounce, authTag, maxAuthTagSize, null)
		{ }

		
		public ManagedBCryptAuthenticatedCipherModeInfo(Byte[] nounce, Byte[] authTag, Int32 maxAuthTagSize, Byte[] associatedData)
		{
			// A null nonce is replaced by 12 zero bytes; any length other than 12 is rejected.
			if (nounce != null && nounce.Length != 12) throw new ArgumentException("AesGcmBcryptAlgorithm  - Nonce (IV) should have size 12 bytes.");
			if (maxAuthTagSize < 0) throw new ArgumentOutOfRangeException("maxAuthTagSize");
			// authTag is required and non-empty; the overloads taking no tag pass a 16-byte buffer,
			// the full AES-GCM tag size.
			if (authTag == null) throw new ArgumentNullException("authTag");
			if (authTag.Length == 0) throw new ArgumentException("authTag");
			_nonce = nounce ?? new Byte[12];
			_authTag = authTag;
			_associatedData = associatedData ?? new byte[0];
			_toNativeFunc = ConvertToNative;
			// Later code relies on reusing one struct and one unmanaged block:
			// PrepareForLastEncryptDecryptCall edits the block that ToPtr returned earlier.
			_toNativeFunc = FuncUtils.Memoize(_toNativeFunc);
			_toPtrFunc = ConvertToPtr;
			_toPtrFunc = FuncUtils.Memoize(_toPtrFunc);
			_disposed = false;
			MaxAuthTagSize = maxAuthTagSize;
			_lastEncryptDecryptCallSet = false;
		}

		#region Properties

		public Int32 MaxAuthTagSize { get; private set; }

		public Byte[] AuthTag
		{
			get
			{
				ThrowIfDisposed();
				return _authTag;
			}
		}

		public Byte[] AssociatedData
		{
			get
			{
				ThrowIfDisposed();
				return _associatedData;
			}
		}

		public Byte[] Nonce
		{
			get
			{
				ThrowIfDisposed();
				return _nonce;
			}
		}

		#endregion Properties

		private Byte[] ReadAuthTagFromNativeInfo(BCryptNative.BCRYPT_AUTHENTICATED_CIPHER_MODE_INFO nativeInfo)
		{
			var authTag = new byte[nativeInfo.cbTag];
			Marshal.Copy(nativeInfo.pbTag, authTag, 0, nativeInfo.cbTag);
			return authTag;
		}

		private bool HasNativePtr()
		{
			return _nativeInfoPtr != null && !_nativeInfoPtr.IsInvalid;
		}

		/// <summary>
		/// Returns an empty array until ToPtr has run; after that it copies cbTag bytes from pbTag
		/// as found in unmanaged memory, so the AuthTag array itself is not updated.
		/// </summary>
		public Byte[] TryReadAuthTag()
		{
			ThrowIfDisposed();
			if (!HasNativePtr()) return new byte[0];
			var nativeInfo = NativeInfoFromNativePtr();
			return ReadAuthTagFromNativeInfo(nativeInfo);
		}

		/// <summary>
		/// Runs once. With no unmanaged block and flag 0 there is nothing to clear; otherwise the
		/// struct is read back from unmanaged memory rather than the cached struct, so fields
		/// written there are kept, and only bit 1 is cleared. Example: MaxAuthTagSize 16 with ToPtr
		/// already called gives flags 1, which becomes 0.
		/// </summary>
		public void PrepareForLastEncryptDecryptCall()
		{
			if (_lastEncryptDecryptCallSet) return;
			_lastEncryptDecryptCallSet = true;
			// The flag is set first, so if this is the first build the struct already omits the
			// MAC context and gets flags 0, and the method returns early.
			var managedNativeInfo = ToNative();
			if (!HasNativePtr() && ((managedNativeInfo.dwFlags & 1) == 0)) return;
			if (!HasNativePtr()) ToPtr();
			var nativeInfo = NativeInfoFromNativePtr();
			nativeInfo.dwFlags &= ~1;
			MarshalStructToPtr(nativeInfo);
		}

		public IntPtr ToPtr()
		{
			ThrowIfDisposed();
			return _toPtrFunc();
		}

		/// <summary>
		/// Frees each unmanaged copy created so far; a second call does nothing, and pointers
		/// inside any struct handed out no longer point at live memory.
		/// </summary>
		[SecuritySafeCritical]
		public void Dispose()
		{
			if (_disposed) return;
			if (_nonceHandle != null) _nonceHandle.Dispose();
			if (_associatedDataHandle != null) _associatedDataHandle.Dispose();
			if (_authTagHandle != null) _authTagHandle.Dispose();
			if (_macContextHandle != null) _macContextHandle.Dispose();
			if (_nativeInfoPtr != null) _nativeInfoPtr.Dispose();
			_disposed = true;
		}

		public static implicit operator IntPtr(ManagedBCryptAuthenticatedCipherModeInfo managedInfo)
		{
			if (managedInfo == null) throw new System.ArgumentNullException("managedInfo");
			return managedInfo.ToPtr();
		}

		/// <summary>
		/// ToPtr runs first so _nativeInfoPtr exists; the returned handle is still owned by this
		/// instance and freed by its Dispose.
		/// </summary>
		public static implicit operator BCryptNative.SafeUnmanagedMemoryPointerHandle(ManagedBCryptAuthenticatedCipherModeInfo managedInfo)
		{
			if (managedInfo == null) throw new System.ArgumentNullException("managedInfo");
			managedInfo.ToPtr();
			return managedInfo._nativeInfoPtr;
		}

		private void ThrowIfDisposed()
		{
			if (_disposed) throw new ObjectDisposedException(GetType().FullName);
		}

		private IntPtr ConvertToPtr()
		{
			var nativeInfo = _toNativeFunc();
			// Allocates exactly the struct's marshalled size; StructureToPtr gets false because
			// the block is fresh.
			_nativeInfoPtr = new BCryptNative.SafeUnmanagedMemoryPointerHandle(Marshal.AllocHGlobal(Marshal.SizeOf(nativeInfo)));
			return MarshalStructToPtr(nativeInfo);
		}

		private IntPtr MarshalStructToPtr(BCryptNative.BCRYPT_AUTHENTICATED_CIPHER_MODE_INFO nativeInfo)
		{
			Marshal.StructureToPtr(nativeInfo, _nativeInfoPtr.DangerousGetHandle(), false);
			return _nativeInfoPtr.DangerousGetHandle();
		}

		public BCryptNative.BCRYPT_AUTHENTICATED_CIPHER_MODE_INFO ToNative()
		{
			ThrowIfDisposed();
			return _toNativeFunc();
		}

		private BCryptNative.BCRYPT_AUTHENTICATED_CIPHER_MODE_INFO ConvertToNative()
		{
			// The handles must exist before the struct is built, because its pointer fields read
			// them; cbAAD and cbData start at 0.
			CreateNonceHandle();
			CreateAuthTagHandle();
			CreateAuthDataHandle();
			CreateMaccontextHandle();
			return new BCryptNative.BCRYPT_AUTHENTICATED_CIPHER_MODE_INFO()
			{
				cbSize = Marshal.SizeOf(typeof(BCryptNative.BCRYPT_AUTHENTICATED_CIPHER_MODE_INFO)),
				dwInfoVersion = 1,
				pbNonce = _nonceHandle.DangerousGetHandle(),
				cbNonce = Nonce.Length,
				pbAuthData = _associatedDataHandle.DangerousGetHandle(),
				cbAuthData = AssociatedData.Length,
				pbTag = _authTagHandle.DangerousGetHandle(),
				cbTag = AuthTag.Length,
				pbMacContext = GetMacContextHandle(),
				cbMacContext = GetMacContextHandleSize(),
				cbAAD = 0,
				cbData = 0,
				dwFlags = GetNativeInfoFlags()
			};
		}

		private int GetMacContextHandleSize()
		{
			// Matches the MAC context buffer's length, which CreateMaccontextHandle sized as
			// MaxAuthTagSize.
			if (_macContextHandle != null) return MaxAuthTagSize;
			return 0;
		}

		private IntPtr GetMacContextHandle()
		{
			if (_macContextHandle != null) return _macContextHandle.DangerousGetHandle();
			return IntPtr.Zero;
		}

		private int GetNativeInfoFlags()
		{
			// Uses the same test as CreateMaccontextHandle, so at build time flag 1 is set exactly
			// when a MAC context buffer exists.
			return macContextNeeded() ? 1 : 0;
		}

		private BCryptNative.BCRYPT_AUTHENTICATED_CIPHER_MODE_INFO NativeInfoFromNativePtr()
		{
			var infoType = typeof(BCryptNative.BCRYPT_AUTHENTICATED_CIPHER_MODE_INFO);
			return (BCryptNative.BCRYPT_AUTHENTICATED_CIPHER_MODE_INFO)Marshal.PtrToStructure(_nativeInfoPtr.DangerousGetHandle(), infoType);
		}

		private void CreateMaccontextHandle()
		{
			if (macContextNeeded())
			{
				var arr = new byte[MaxAuthTagSize];
				CreateHandleFromByteArray(arr, out _macContextHandle);
			}
			else
			{
				_macContextHandle = null;
			}
		}

		private bool macContextNeeded()
		{
			return !_lastEncryptDecryptCallSet && MaxAuthTagSize > 0;
		}

		private void CreateAuthDataHandle()
		{
			CreateHandleFromByteArray(AssociatedData, out _associatedDataHandle);
		}

		private void CreateAuthTagHandle()
		{
			CreateHandleFromByteArray(AuthTag, out _authTagHandle);
		}

		private void CreateNonceHandle()
		{
			CreateHandleFromByteArray(Nonce, out _nonceHandle);
		}

		private void CreateHandleFromByteArray(Byte[] srcArray, out BCryptNative.SafeUnmanagedMemoryPointerHandle handle)
		{
			// Empty input gets a zero pointer, e.g. default associated data gives pbAuthData zero
			// and cbAuthData 0; other input is copied to unmanaged memory of equal length.
			if (srcArray.Length == 0)
			{
				handle = new BCryptNative.SafeUnmanagedMemoryPointerHandle(IntPtr.Zero);
				return;
			}
			handle = new BCryptNative.SafeUnmanagedMemoryPointerHandle(Marshal.AllocHGlobal(srcArray.Length));
			Marshal.Copy(srcArray, 0, handle.DangerousGetHandle(), srcArray.Length);
		}
	}
}
