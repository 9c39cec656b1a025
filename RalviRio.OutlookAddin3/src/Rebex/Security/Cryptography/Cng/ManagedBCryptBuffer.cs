/*
 * Converts one typed value into a BCrypt buffer entry, marshalling it into unmanaged memory the
 * first time ToNativeBuffer or the implicit conversion is used and caching the result. The value's
 * expected type depends on BufferType, and Dispose frees the unmanaged copy only if one was made.
 */
namespace Rebex.Security.Cryptography.Cng
{
	using System;
	using System.Text;
	using System.Security;
	using System.Runtime.InteropServices;
	using Rebex.Utils;
	
	[SecuritySafeCritical]
	internal sealed class ManagedBCryptBuffer : IDisposable
	{
		private BCryptNative.BCryptBuffer _nativeBuffer;
		private Boolean _isNativeBufferCreated;
		private Boolean _disposed;
		private BCryptNative.SafeUnmanagedMemoryPointerHandle _bufferValueHandle;
		private Int32 _bufferSize;
		private readonly BCryptNative.BufferType _bufferType;
		private readonly Object _value;

		public ManagedBCryptBuffer(BCryptNative.BufferType bufferType, Object value)
		{
			_bufferType = bufferType;
			_value = value;
			_isNativeBufferCreated = false;
			_bufferValueHandle = null;
			_bufferSize = 0;
			_disposed = false;
		}

		public BCryptNative.BufferType BufferType
		{
			get
			{
				checkIfDisposed();
				return _bufferType;
			}
		}

		public Object Value
		{
			get
			{
				checkIfDisposed();
				return _value;
			}
		}

		internal BCryptNative.BCryptBuffer ToNativeBuffer()
		{
			checkIfDisposed();
			// Later calls return the same entry, so the unmanaged value is allocated once.
			if (_isNativeBufferCreated) return _nativeBuffer;
			_nativeBuffer.BufferType = BufferType;
			switch (BufferType)
			{
				// The value's ToString text is written as UTF-16 with a terminator.
				case BCryptNative.BufferType.KDF_HASH_ALGORITHM:
				case BCryptNative.BufferType.NCRYPTBUFFER_PKCS_KEY_NAME:
					marshalUnicodeString(Value.ToString());
					break;

				case BCryptNative.BufferType.KDF_SECRET_PREPEND:
				case BCryptNative.BufferType.KDF_SECRET_APPEND:
				case BCryptNative.BufferType.KDF_HMAC_KEY:
				case BCryptNative.BufferType.KDF_TLS_PRF_LABEL:
				case BCryptNative.BufferType.KDF_TLS_PRF_SEED:
					// These types expect a byte array, copied as is.
					var byteArray = Value as Byte[];
					marshalByteArray(byteArray);
					break;

				case BCryptNative.BufferType.KDF_TLS_PRF_PROTOCOL:
					// Unboxes to Int32, so any other boxed type throws; BitConverter writes its 4
					// bytes in the machine's byte order.
					marshalDword((Int32)Value);
					break;

				case BCryptNative.BufferType.KDF_SECRET_HANDLE:
				// Secret handles and any unlisted type are not marshalled here.
				default:
					throw new ArgumentOutOfRangeException();
			}
			_nativeBuffer.pvBuffer = _bufferValueHandle.DangerousGetHandle();
			_nativeBuffer.cbBuffer = _bufferSize;
			_isNativeBufferCreated = true;
			return _nativeBuffer;
		}

		private void checkIfDisposed()
		{
			if (_disposed) throw new ObjectDisposedException(typeof(ManagedBCryptBuffer).FullName);
		}

		private void marshalDword(Int32 value)
		{
			marshalByteArray(BitConverter.GetBytes(value));
		}

		private void marshalByteArray(Byte[] bytes)
		{
			_bufferValueHandle = new BCryptNative.SafeUnmanagedMemoryPointerHandle(Marshal.AllocHGlobal(bytes.Length));
			Marshal.Copy(bytes, 0, _bufferValueHandle.DangerousGetHandle(), bytes.Length);
			_bufferSize = bytes.Length;
		}

		private void marshalUnicodeString(String value)
		{
			_bufferValueHandle = new BCryptNative.SafeUnmanagedMemoryPointerHandle(MarshalExt.StringToHGlobalUni(value));
			// Counts the two-byte terminator: "SHA256" is 12 bytes of UTF-16 plus 2, giving 14.
			_bufferSize = Encoding.Unicode.GetByteCount(value) + 2;
		}

		public static implicit operator BCryptNative.BCryptBuffer(ManagedBCryptBuffer managedBuffer)
		{
			return managedBuffer.ToNativeBuffer();
		}

		public void Dispose()
		{
			if (_disposed) return;
			// The handle exists only once ToNativeBuffer has run.
			if (_isNativeBufferCreated) _bufferValueHandle.Dispose();
			_disposed = true;
		}
	}
}
