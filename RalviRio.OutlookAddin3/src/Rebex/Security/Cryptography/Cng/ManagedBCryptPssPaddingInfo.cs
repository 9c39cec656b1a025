/*
 * Turns a hash algorithm and a salt size into a BCRYPT_PSS_PADDING_INFO structure, or into an
 * unmanaged copy of it, and owns the unmanaged memory behind both. ToPtr builds on the structure
 * from ToNative, so the pointer's pszAlgId refers to the same hash-name buffer. Dispose frees both
 * buffers, after which ToNative, ToPtr and HashingAlgorithm throw ObjectDisposedException. The
 * implicit operators let an instance be passed where the structure, an IntPtr or the safe handle
 * is expected.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography.Cng;
using Rebex.Utils;
using Rebex.Utils.Functional;

// ReSharper disable once CheckNamespace
namespace Rebex.Security.Cryptography.Cng
{
	[SecuritySafeCritical]
	internal class ManagedBCryptPssPaddingInfo : IDisposable
	{
		private readonly SignatureHashAlgorithm _hashingAlgorithm;
		private readonly int _saltSize;
		private readonly Func<BCryptNative.BCRYPT_PSS_PADDING_INFO> _toNativeFunc;
		private readonly Func<IntPtr> _toPtrFunc;
		private bool _disposed;
		private BCryptNative.SafeUnmanagedMemoryPointerHandle _hashNameHandle;
		private BCryptNative.SafeUnmanagedMemoryPointerHandle _nativeInfoPtr;

		public ManagedBCryptPssPaddingInfo(SignatureHashAlgorithm hashingAlgorithm, int saltSize)
		{
			_hashingAlgorithm = hashingAlgorithm;
			_saltSize = saltSize;
			_toNativeFunc = convertToNative;
			// Each conversion overwrites its handle field, so an uncached call would replace an
			// earlier handle without disposing it. For that reason both conversions go through
			// FuncUtils.Memoize.
			_toNativeFunc = FuncUtils.Memoize(_toNativeFunc);
			_toPtrFunc = convertToPtr;
			_toPtrFunc = FuncUtils.Memoize(_toPtrFunc);
			_disposed = false;
		}

		public SignatureHashAlgorithm HashingAlgorithm
		{
			get
			{
				throwIfDisposed();
				return _hashingAlgorithm;
			}
		}

		public int SaltSize
		{
			// Unlike HashingAlgorithm, this property does not check for disposal.
			get { return _saltSize; }
		}

		#region IDisposable

		[SecuritySafeCritical]
		public void Dispose()
		{
			if (_disposed)
				return;

			// Both handles stay null until the first conversion, so Dispose works even if no
			// conversion was ever made.
			if (_hashNameHandle != null)
				_hashNameHandle.Dispose();

			if (_nativeInfoPtr != null)
				_nativeInfoPtr.Dispose();

			_disposed = true;
		}

		#endregion

		public BCryptNative.BCRYPT_PSS_PADDING_INFO ToNative()
		{
			throwIfDisposed();
			return _toNativeFunc();
		}

		public static implicit operator BCryptNative.BCRYPT_PSS_PADDING_INFO(ManagedBCryptPssPaddingInfo managedInfo)
		{
			if (managedInfo == null)
				throw new ArgumentNullException("managedInfo");

			return managedInfo.ToNative();
		}

		public static implicit operator IntPtr(ManagedBCryptPssPaddingInfo managedInfo)
		{
			if (managedInfo == null)
				throw new ArgumentNullException("managedInfo");

			return managedInfo.ToPtr();
		}

		public static implicit operator BCryptNative.SafeUnmanagedMemoryPointerHandle(ManagedBCryptPssPaddingInfo managedInfo)
		{
			if (managedInfo == null)
				throw new ArgumentNullException("managedInfo");

			// ToPtr is called only for its side effect of allocating _nativeInfoPtr. The returned
			// handle is still owned by this instance, so disposing the instance disposes it too.
			managedInfo.ToPtr();

			return managedInfo._nativeInfoPtr;
		}

		public IntPtr ToPtr()
		{
			throwIfDisposed();
			return _toPtrFunc();
		}

		private BCryptNative.BCRYPT_PSS_PADDING_INFO convertToNative()
		{
			createHashNameHandle();

			// pszAlgId is a raw pointer into _hashNameHandle, and it is valid only until this
			// instance is disposed.
			return new BCryptNative.BCRYPT_PSS_PADDING_INFO
			       	{
									pszAlgId = _hashNameHandle.DangerousGetHandle(),
			       					cbSalt = SaltSize
			       	};
		}

		private void throwIfDisposed()
		{
			if (_disposed)
				throw new ObjectDisposedException(GetType().FullName);
		}

		private void createHashNameHandle()
		{
			// The hash name is the enum's ToString text, copied into unmanaged memory by
			// MarshalExt.StringToHGlobalUni.
			_hashNameHandle = new BCryptNative.SafeUnmanagedMemoryPointerHandle(MarshalExt.StringToHGlobalUni(HashingAlgorithm.ToString()));
		}

		private IntPtr convertToPtr()
		{
			// This goes through _toNativeFunc rather than convertToNative, so the copied structure
			// shares the hash-name handle already created.
			var structure = _toNativeFunc();
			_nativeInfoPtr = new BCryptNative.SafeUnmanagedMemoryPointerHandle(Marshal.AllocHGlobal(Marshal.SizeOf(structure)));
			// fDeleteOld is false because the block is freshly allocated and holds no earlier
			// structure to release.
			Marshal.StructureToPtr(structure, _nativeInfoPtr.DangerousGetHandle(), false);
			return _nativeInfoPtr.DangerousGetHandle();
		}
	}
}
