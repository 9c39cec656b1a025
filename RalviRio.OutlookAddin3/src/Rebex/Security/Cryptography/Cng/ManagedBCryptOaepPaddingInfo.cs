/*
 * Prepares the OAEP padding info struct for BCrypt by copying the hash algorithm's name and the
 * label into unmanaged memory. ConvertToNative builds the struct pointing at those copies and
 * ConvertToPtr writes it to its own unmanaged block; both are wrapped in FuncUtils.Memoize and
 * reached through ToNative, ToPtr and the implicit conversions. Dispose frees all the copies,
 * after which the struct's pointers no longer point at live memory.
 */
namespace Rebex.Security.Cryptography.Cng
{
	using Rebex.Utils.Functional;
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.InteropServices;
	using System.Security;

	[SecuritySafeCritical]
	internal sealed class ManagedBCryptOaepPaddingInfo : IDisposable
	{
		private readonly HashingAlgorithmId _hashingAlgorithm;
		private readonly byte[] _label;
		private readonly Func<BCryptNative.BCRYPT_OAEP_PADDING_INFO> _toNativeFunc;
		private readonly Func<IntPtr> _toPtrFunc;
		private Boolean _disposed;
		private BCryptNative.SafeUnmanagedMemoryPointerHandle _hashNameHandle;
		private BCryptNative.SafeUnmanagedMemoryPointerHandle _labelHandle;
		private BCryptNative.SafeUnmanagedMemoryPointerHandle _nativeInfoPtr;

		public ManagedBCryptOaepPaddingInfo(HashingAlgorithmId hashingAlgorithm, Byte[] label)
		{
			_hashingAlgorithm = hashingAlgorithm;
			// A null label is treated as empty, so Label is never null.
			_label = label ?? new byte[0];
			_toNativeFunc = ConvertToNative;
			_toNativeFunc = FuncUtils.Memoize(_toNativeFunc);
			_toPtrFunc = ConvertToPtr;
			_toPtrFunc = FuncUtils.Memoize(_toPtrFunc);
			_disposed = false;
		}

		
		private IntPtr ConvertToPtr()
		{
			// Goes through the struct builder so the block points at the same copies held in the
			// handle fields; StructureToPtr gets false because the block is fresh.
			var nativeInfo = _toNativeFunc();
			_nativeInfoPtr = new BCryptNative.SafeUnmanagedMemoryPointerHandle(Marshal.AllocHGlobal(Marshal.SizeOf(nativeInfo)));
			Marshal.StructureToPtr(nativeInfo, _nativeInfoPtr.DangerousGetHandle(), false);
			return _nativeInfoPtr.DangerousGetHandle();
		}

		public ManagedBCryptOaepPaddingInfo(HashingAlgorithmId hashingAlgorithm)
			: this(hashingAlgorithm, new byte[0])
		{ }

		#region Properties

		public HashingAlgorithmId HashingAlgorithm
		{
			get
			{
				throwIfDisposed();
				return _hashingAlgorithm;
			}
		}

		public Byte[] Label
		{
			get
			{
				throwIfDisposed();
				return _label;
			}
		}

		#endregion Properties

		[SecuritySafeCritical]
		public void Dispose()
		{
			// A second call does nothing.
			if (_disposed) return;
			if (_hashNameHandle != null) _hashNameHandle.Dispose();
			if (_labelHandle != null) _labelHandle.Dispose();
			if (_nativeInfoPtr != null) _nativeInfoPtr.Dispose();
			_disposed = true;
		}

		public BCryptNative.BCRYPT_OAEP_PADDING_INFO ToNative()
		{
			throwIfDisposed();
			return _toNativeFunc();
		}

		public static implicit operator BCryptNative.BCRYPT_OAEP_PADDING_INFO(ManagedBCryptOaepPaddingInfo managedInfo)
		{
			if (managedInfo == null) throw new System.ArgumentNullException("managedInfo");
			return managedInfo.ToNative();
		}

		public static implicit operator IntPtr(ManagedBCryptOaepPaddingInfo managedInfo)
		{
			if (managedInfo == null) throw new System.ArgumentNullException("managedInfo");
			return managedInfo.ToPtr();
		}

		/// <summary>
		/// ToPtr runs first so _nativeInfoPtr is set; the returned handle is still owned by this
		/// instance and freed by its Dispose.
		/// </summary>
		public static implicit operator BCryptNative.SafeUnmanagedMemoryPointerHandle(ManagedBCryptOaepPaddingInfo managedInfo)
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

		private BCryptNative.BCRYPT_OAEP_PADDING_INFO ConvertToNative()
		{
			// The handles must exist before the struct is built, since its fields read them.
			createHashNameHandle();
			createLabelHandle();
			return new BCryptNative.BCRYPT_OAEP_PADDING_INFO()
				   {
					   pszAlgId = _hashNameHandle.DangerousGetHandle(),
					   pbLabel = _labelHandle.DangerousGetHandle(),
					   cbLabel = Label.Length
				   };
		}

		private void throwIfDisposed()
		{
			if (_disposed) throw new ObjectDisposedException(GetType().FullName);
		}

		private void createHashNameHandle()
		{
			// The ToString text of the algorithm value becomes the unmanaged UTF-16 string that
			// pszAlgId points to.
			_hashNameHandle = new BCryptNative.SafeUnmanagedMemoryPointerHandle(Rebex.Utils.MarshalExt.StringToHGlobalUni(this.HashingAlgorithm.ToString()));
		}

		private void createLabelHandle()
		{
			// An empty label gives pbLabel zero and cbLabel 0; otherwise the bytes are copied to
			// unmanaged memory of the same length.
			if (Label.Length == 0)
			{
				_labelHandle = new BCryptNative.SafeUnmanagedMemoryPointerHandle(IntPtr.Zero);
				return;
			}
			_labelHandle = new BCryptNative.SafeUnmanagedMemoryPointerHandle(Marshal.AllocHGlobal(Label.Length));
			Marshal.Copy(Label, 0, _labelHandle.DangerousGetHandle(), Label.Length);
		}
	}
}
