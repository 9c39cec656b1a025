/*
 * Packs a list of ManagedBCryptBuffer objects into a BCrypt buffer descriptor, writing each
 * buffer's native entry into one contiguous unmanaged array on first use and caching the
 * descriptor. Once built, it owns the buffers: Dispose frees them along with the array.
 */
namespace Rebex.Security.Cryptography.Cng
{
	using System;
	using System.Collections.Generic;
	using System.Security;
	using System.Runtime.InteropServices;

	using ManagedBufferList = System.Collections.Generic.List<ManagedBCryptBuffer>;

	[SecuritySafeCritical]
	internal sealed class ManagedBCryptBufferDesc : IDisposable
	{
		private Boolean _isNativeBufferDescCreated;
		private BCryptNative.BCryptBufferDesc _nativeBCryptBufferDesc;
		private readonly ManagedBufferList _buffers;
		private BCryptNative.SafeUnmanagedMemoryPointerHandle _safeNativeBuffersHandle;
		private Boolean _disposed;

		public ManagedBCryptBufferDesc(IEnumerable<ManagedBCryptBuffer> buffers)
		{
			if (buffers == null) throw new ArgumentNullException("buffers");
			// Copies the sequence, so later changes to it do not affect this descriptor.
			_buffers = new List<ManagedBCryptBuffer>(buffers);
			_disposed = false;
		}

		public ManagedBCryptBufferDesc()
			: this(new ManagedBCryptBuffer[0])
		{ }

		public BCryptNative.BCryptBufferDesc ToNativeBufferDesc()
		{
			if (_disposed) throw new ObjectDisposedException(typeof(ManagedBCryptBuffer).FullName);
			if (_isNativeBufferDescCreated) return _nativeBCryptBufferDesc;
			_nativeBCryptBufferDesc.ulVersion = 0;
			// An empty list gets count 0 and a zero pointer, with nothing allocated.
			if (_buffers.Count == 0)
			{
				_nativeBCryptBufferDesc.cBuffers = 0;
				_nativeBCryptBufferDesc.pBuffers = IntPtr.Zero;
				_isNativeBufferDescCreated = true;
				return _nativeBCryptBufferDesc;
			}
			_nativeBCryptBufferDesc.cBuffers = _buffers.Count;
			Int32 bufferTypeSize = Marshal.SizeOf(typeof(BCryptNative.BCryptBuffer));
			// Entries are laid out back to back in list order: three buffers of size S take 3S
			// bytes at offsets 0, S and 2S.
			_safeNativeBuffersHandle = new BCryptNative.SafeUnmanagedMemoryPointerHandle(Marshal.AllocHGlobal(bufferTypeSize * _buffers.Count));
			IntPtr nativeBSafePointer = _safeNativeBuffersHandle.DangerousGetHandle();
			_nativeBCryptBufferDesc.pBuffers = nativeBSafePointer;
			var currentPtr = nativeBSafePointer;
			_buffers.ForEach(buffer =>
			{
				Marshal.StructureToPtr(buffer.ToNativeBuffer(), currentPtr, false);
				currentPtr = new IntPtr(currentPtr.ToInt64() + bufferTypeSize);
			});
			_isNativeBufferDescCreated = true;
			return _nativeBCryptBufferDesc;
		}

		[SecuritySafeCritical]
		public void Dispose()
		{
			if (_disposed) return;
			// If the descriptor was never built, the buffers are left undisposed.
			if (_isNativeBufferDescCreated)
			{
				_buffers.ForEach(buffer => { buffer.Dispose(); });
				if (_safeNativeBuffersHandle != null) _safeNativeBuffersHandle.Dispose();
			}
			_disposed = true;
		}
	}
}
