/*
 * Prepares the PKCS1 padding info struct for BCrypt, whose only field points at the hash
 * algorithm's name copied into unmanaged memory as UTF-16. ConvertToNative builds the struct and
 * ConvertToPtr writes it to its own unmanaged block, both wrapped in FuncUtils.Memoize and reached
 * through ToNative, ToPtr and the implicit conversions. Dispose frees both unmanaged copies.
 */
namespace Rebex.Security.Cryptography.Cng
{
	using Rebex.Security.Certificates;
	using Rebex.Utils.Functional;
	using System;
	using System.Runtime.InteropServices;
	using System.Security;

	[SecuritySafeCritical]
	internal class ManagedBCryptPkcs1PadingInfo : IDisposable
	{
		private readonly SignatureHashAlgorithm _hashingAlgorithm;
		private readonly Func<BCryptNative.BCRYPT_PKCS1_PADDING_INFO> _toNativeFunc;
		private readonly Func<IntPtr> _toPtrFunc;
		private Boolean _disposed;
		private BCryptNative.SafeUnmanagedMemoryPointerHandle _hashNameHandle;
		private BCryptNative.SafeUnmanagedMemoryPointerHandle _nativeInfoPtr;

		public ManagedBCryptPkcs1PadingInfo(SignatureHashAlgorithm hashingAlgorithm)
		{
			_hashingAlgorithm = hashingAlgorithm;
			_toNativeFunc = ConvertToNative;
			_toNativeFunc = FuncUtils.Memoize(_toNativeFunc);
			_toPtrFunc = ConvertToPtr;
			_toPtrFunc = FuncUtils.Memoize(_toPtrFunc);
			_disposed = false;
		}

		#region Properties

		public SignatureHashAlgorithm HashingAlgorithm
		{
			get
			{
				throwIfDisposed();
				return _hashingAlgorithm;
			}
		}

		#endregion Properties

		[SecuritySafeCritical]
		public void Dispose()
		{
			// Repeated calls do nothing; after disposal pszAlgId in any struct already handed out
			// no longer points at live memory.
			if (_disposed) return;
			if (_hashNameHandle != null) _hashNameHandle.Dispose();
			if (_nativeInfoPtr != null) _nativeInfoPtr.Dispose();
			_disposed = true;
		}

		public BCryptNative.BCRYPT_PKCS1_PADDING_INFO ToNative()
		{
			throwIfDisposed();
			return _toNativeFunc();
		}

		public static implicit operator BCryptNative.BCRYPT_PKCS1_PADDING_INFO(ManagedBCryptPkcs1PadingInfo managedInfo)
		{
			if (managedInfo == null) throw new System.ArgumentNullException("managedInfo");
			return managedInfo.ToNative();
		}

		public static implicit operator IntPtr(ManagedBCryptPkcs1PadingInfo managedInfo)
		{
			if (managedInfo == null) throw new System.ArgumentNullException("managedInfo");
			return managedInfo.ToPtr();
		}

		/// <summary>
		/// ToPtr runs first so _nativeInfoPtr is set; the handle stays owned by this instance and
		/// is freed by its Dispose.
		/// </summary>
		public static implicit operator BCryptNative.SafeUnmanagedMemoryPointerHandle(ManagedBCryptPkcs1PadingInfo managedInfo)
		{
			if (managedInfo == null) throw new System.ArgumentNullException("managedInfo");
			managedInfo.ToPtr();
			return managedInfo._nativeInfoPtr;
		}

		public IntPtr ToPtr()
		{
			throwIfDisposed();
			return _toPtrFunc();
		}

		private BCryptNative.BCRYPT_PKCS1_PADDING_INFO ConvertToNative()
		{
			// The name string must exist before the struct reads its address.
			createHashNameHandle();
			return new BCryptNative.BCRYPT_PKCS1_PADDING_INFO()
				   {
					   pszAlgId = _hashNameHandle.DangerousGetHandle()
				   };
		}

		private void throwIfDisposed()
		{
			if (_disposed) throw new ObjectDisposedException(GetType().FullName);
		}

		private void createHashNameHandle()
		{
			// The ToString text of the hash algorithm value is what pszAlgId points to.
			_hashNameHandle = new BCryptNative.SafeUnmanagedMemoryPointerHandle(Rebex.Utils.MarshalExt.StringToHGlobalUni(this.HashingAlgorithm.ToString()));
		}

		private IntPtr ConvertToPtr()
		{
			// Reuses the struct from the builder, so the block points at the same name string held
			// in _hashNameHandle; StructureToPtr gets false because the block is fresh.
			var nativeInfo = _toNativeFunc();
			_nativeInfoPtr = new BCryptNative.SafeUnmanagedMemoryPointerHandle(Marshal.AllocHGlobal(Marshal.SizeOf(nativeInfo)));
			Marshal.StructureToPtr(nativeInfo, _nativeInfoPtr.DangerousGetHandle(), false);
			return _nativeInfoPtr.DangerousGetHandle();
		}
	}
}
