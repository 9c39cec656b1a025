/*
 * Builds a buffer descriptor header in unmanaged memory, followed by an array of per-buffer
 * descriptors, to pass to SSPI calls through ToIntPtr. SetBuffer fills each slot by copying
 * managed bytes into its own unmanaged block. GetBuffer copies out whatever length and pointer the
 * descriptor holds at the time of the call.
 */
using System;
using Rebex.Security.Authentication;
using System.Runtime.InteropServices;
using Rebex.Utils.Interop;

namespace Rebex.Security.Authentication
{
	[StructLayout(LayoutKind.Sequential), CLSCompliant(false)]
	internal struct SecBufferDesc
	{
		private Int32 _version;
		private Int32 _count;
		private IntPtr _buffers;

		/// <summary>
		/// Constructor
		/// </summary>
		public SecBufferDesc(IntPtr buffer, Int32 count)
		{
			_version = SspiAuthentication.SECBUFFER_VERSION;
			_count = count;
			_buffers = buffer;
		}
	}

	[CLSCompliant(false)]
	internal class SecurityBuffers
	{
		/// <summary>
		/// This is one allocation: a header of version, count and array pointer, then count
		/// descriptors of length, type and data pointer, each 8 + IntPtr.Size bytes.
		/// </summary>
		private readonly UnmanagedBlock _headers;
		/// <summary>
		/// Holds the blocks whose addresses are written into the descriptors; a slot set with null
		/// data holds null.
		/// </summary>
		private readonly UnmanagedBlock[] _data;
		private int _headerSize;

		/// <summary>
		/// Constructor
		/// </summary>
		private SecurityBuffers()
		{
			_headers = null;
			_data = new UnmanagedBlock[0];
		}

		/// <summary>
		/// Returns a fresh instance with no header, so ToIntPtr returns IntPtr.Zero, and because it
		/// has zero slots, SetBuffer and GetBuffer throw for any index.
		/// </summary>
		public static SecurityBuffers Null
		{
			get { return new SecurityBuffers(); }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public SecurityBuffers(int count)
		{
			if (count < 1) { throw new ArgumentOutOfRangeException("count"); }

			_headerSize = 8 + IntPtr.Size;
			_headers = new UnmanagedBlock(_headerSize + count * _headerSize);
			// version
			_headers.WriteInt32(0, 0);
			// buffers count
			_headers.WriteInt32(4, count);
			// pointer to buffer descriptors
			_headers.WriteIntPtr(8, new IntPtr(_headers.ToIntPtr().ToInt64() + _headerSize));

			_data = new UnmanagedBlock[count];

			for (int i = 0; i < count; i++)
			{
				// For example, with 8-byte pointers the size is 16, so count 2 allocates 48 bytes
				// and the descriptors start at 16 and 32.
				int offset = _headerSize + (_headerSize * i);
				// length of buffer
				_headers.WriteInt32(offset, 0);
				// type of buffer
				_headers.WriteInt32(offset + 4, 0);
				// pointer to buffer
				_headers.WriteIntPtr(offset + 8, IntPtr.Zero);
			}
		}

		public IntPtr ToIntPtr()
		{
			if (_headers == null)
			{
				return IntPtr.Zero;
			}

			return _headers.ToIntPtr();
		}

		public void SetBuffer(int index, int type, byte[] data)
		{
			if (index < 0 || index >= _data.Length) { throw new ArgumentOutOfRangeException("index"); }

			int count;
			UnmanagedBlock buffer;
			IntPtr pData;

			if (data != null)
			{
				count = data.Length;
				buffer = UnmanagedBlock.FromArray(data);
				_data[index] = buffer;
				pData = buffer.ToIntPtr();
			}
			else
			{
				count = 0;
				_data[index] = null;
				pData = IntPtr.Zero;
			}

			int offset = _headerSize + (_headerSize * index);

			// length of buffer
			_headers.WriteInt32(offset, count);
			// type of buffer
			_headers.WriteInt32(offset + 4, type);
			// pointer to buffer
			_headers.WriteIntPtr(offset + 8, pData);
		}

		[System.Security.SecuritySafeCritical]
		public byte[] GetBuffer(int index)
		{
			if (index < 0 || index >= _data.Length)
			{
				throw new ArgumentOutOfRangeException("index");
			}

			int offset = _headerSize + (_headerSize * index);
			int length = _headers.ReadInt32(offset);
			IntPtr ptr = _headers.ReadIntPtr(offset + 8);

			if (ptr == IntPtr.Zero)
			{
				return null;
			}
			
			byte[] data = new byte[length];
			Marshal.Copy(ptr, data, 0, length);

			return data;
		}
	}
}
