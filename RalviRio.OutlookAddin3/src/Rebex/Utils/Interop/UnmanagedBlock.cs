using System;
using System.Text;
using System.Security;
using System.Runtime.InteropServices;

namespace Rebex.Utils.Interop
{
	/// <summary>
	/// Wraps unmanaged memory into a disposable pseudo-structure.
	/// </summary>
	internal class UnmanagedBlock : IDisposable
	{
		// _ptr to the buffer
		private IntPtr _ptr;

		// length of the buffer
		private Int32 _len;

		// will free the memory when Disposed (default true)
		private Boolean _freeOnDisposed;

		/// <summary>
		/// Gets the length of the memory area.
		/// </summary>
		public Int32 Length
		{
			get { return _len; }
		}

		#region Construction

		// allocates block on unmanaged heap
		[SecuritySafeCritical]
		public UnmanagedBlock(Int32 length)
		{
			_freeOnDisposed = true;
			_len = length;
			// AllocHGlobal does not zero the memory. If it throws, _ptr stays IntPtr.Zero, so the
			// finalizer frees nothing.
			_ptr = Marshal.AllocHGlobal(length);
		}

		#endregion Construction


		#region Interop methods

		[SecuritySafeCritical]
		public IntPtr ToIntPtr()
		{
			// The pointer is valid only until Dispose or the finalizer frees it. Keep this block
			// reachable while native code uses the pointer, or the finalizer may free it early.
			// After Dispose this returns IntPtr.Zero.
			return _ptr;
		}

		[SecuritySafeCritical]
		public void WriteByte(Int32 ofs, Byte val) { Marshal.WriteByte(_ptr, ofs, val); }

		[SecuritySafeCritical]
		public Byte ReadByte(Int32 ofs) { return Marshal.ReadByte(_ptr, ofs); }

		/// <summary>
		/// These static overloads work on any pointer, not on this block's memory.
		/// </summary>
		[SecuritySafeCritical]
		internal static void WriteInt64(IntPtr ptr, Int32 ofs, Int64 val) { Marshal.WriteInt64(ptr, ofs, val); }

		[SecuritySafeCritical]
		internal static Int64 ReadInt64(IntPtr ptr, Int32 ofs) { return Marshal.ReadInt64(ptr, ofs); }

		[SecuritySafeCritical]
		public void WriteInt64(Int32 ofs, Int64 val) { Marshal.WriteInt64(_ptr, ofs, val); }

		[SecuritySafeCritical]
		public Int64 ReadInt64(Int32 ofs) { return Marshal.ReadInt64(_ptr, ofs); }

		[SecuritySafeCritical]
		public void WriteInt32(Int32 ofs, Int32 val) { Marshal.WriteInt32(_ptr, ofs, val); }

		[SecuritySafeCritical]
		public Int32 ReadInt32(Int32 ofs) { return Marshal.ReadInt32(_ptr, ofs); }

		[SecuritySafeCritical]
		public void WriteInt16(Int32 ofs, Int16 val) { Marshal.WriteInt16(_ptr, ofs, val); }

		[SecuritySafeCritical]
		public Int16 ReadInt16(Int32 ofs) { return Marshal.ReadInt16(_ptr, ofs); }

		[SecuritySafeCritical]
		internal static void WriteIntPtr(IntPtr ptr, Int32 ofs, IntPtr val) { Marshal.WriteIntPtr(ptr, ofs, val); }

		[SecuritySafeCritical]
		internal static IntPtr ReadIntPtr(IntPtr ptr, Int32 ofs) { return Marshal.ReadIntPtr(ptr, ofs); }

		[SecuritySafeCritical]
		public void WriteIntPtr(Int32 ofs, IntPtr val) { Marshal.WriteIntPtr(_ptr, ofs, val); }

		[SecuritySafeCritical]
		public IntPtr ReadIntPtr(Int32 ofs) { return Marshal.ReadIntPtr(_ptr, ofs); }

		[SecuritySafeCritical]
		internal Byte[] ReadBlob(Int32 offset)
		{
			// read length
			Int32 len = Marshal.ReadInt32(_ptr, offset);

			// read blob if available
			Byte[] blob = new Byte[len];
			// The layout at offset is an Int32 length, then a pointer at offset + IntPtr.Size.
			// With offset 16 on 64-bit, the length is at 16 and the pointer at 24. The pointer is
			// not read when the length is zero.
			if (len > 0) Marshal.Copy(ReadIntPtr(offset + IntPtr.Size), blob, 0, len);

			return blob;
		}

		[SecuritySafeCritical]
		public static String PtrToStringAnsi(IntPtr ptr)
		{
			return Marshal.PtrToStringAnsi(ptr);
		}

		[SecuritySafeCritical]
		public static String PtrToStringAnsi(IntPtr ptr, Int32 length)
		{
			return Marshal.PtrToStringAnsi(ptr, length);
		}

		#endregion Interop methods


		/// <summary>
		/// Copies a portion of an array into the block.
		/// </summary>
		[SecuritySafeCritical]
		internal void CopyFrom(Byte[] source, Int32 sourceOffset, Int32 length, Int32 blockOffset)
		{
			// Offsets are added as Int64 so this works for both pointer sizes. They are not
			// checked against Length here.
			IntPtr ptr = new IntPtr(_ptr.ToInt64() + blockOffset);
			Marshal.Copy(source, sourceOffset, ptr, length);
		}

		/// <summary>
		/// Copies buffer into target buffer.
		/// </summary>
		[SecuritySafeCritical]
		internal void CopyTo(Int32 blockOffset, Int32 length, Byte[] dest, Int32 destOffset)
		{
			Marshal.Copy(new IntPtr(_ptr.ToInt64() + blockOffset), dest, destOffset, length);
		}

		/// <summary>
		/// Marshals buffer from array.
		/// </summary>
		/// <returns>Unmanaged buffer.</returns>
		public static UnmanagedBlock FromArray(Byte[] buffer)
		{
			// alloc block
			UnmanagedBlock block = new UnmanagedBlock(buffer.Length);

			// copy buffer
			block.CopyFrom(buffer, 0, buffer.Length, 0);

			// The caller owns the returned block and must dispose it.
			return block;
		}

		/// <summary>
		/// Marshals string value to unicode buffer.
		/// </summary>
		public static UnmanagedBlock FromStringUni(String value)
		{
			// get bytes
			Byte[] buffer = Encoding.Unicode.GetBytes(value);

			// alloc block
			UnmanagedBlock block = new UnmanagedBlock(buffer.Length + 2);

			// copy buffer
			block.CopyFrom(buffer, 0, buffer.Length, 0);

			// write trailing zeroes
			block.WriteInt16(buffer.Length, 0);

			// The block holds UTF-16 text plus a two-byte zero terminator: "ab" gives 4 + 2 = 6
			// bytes, with the terminator at offset 4.
			return block;
		}

		/// <summary>
		/// Returns a byte array containing all memory of the block.
		/// </summary>
		[SecuritySafeCritical]
		public Byte[] ToArray()
		{
			// alloc dest buffer
			Byte[] buffer = new Byte[_len];

			// extract buffer
			Marshal.Copy(_ptr, buffer, 0, _len);

			return buffer;
		}


		/// <summary>
		/// Copy portion of memory into a byte array.
		/// </summary>
		/// <param name="offset">The offset within unmanaged memory to start copying.</param>
		/// <param name="len">Bytes to copy.</param>
		/// <returns>Byte array containing data.</returns>
		public Byte[] ToArray(Int32 offset, Int32 len)
		{
			if (offset < 0 || offset >= _len) throw new ArgumentOutOfRangeException("offset");
			// With a Length of 10, offset 8 and len 2 pass, but len 3 throws. An offset equal to
			// Length throws even when len is 0.
			if (offset + len > _len) throw new ArgumentOutOfRangeException("len");

			// alloc dest buffer
			Byte[] buffer = new Byte[len];
			CopyTo(offset, len, buffer, 0);

			return buffer;
		}


		#region IDisposable pattern

		// Follow this pattern (with ~->Dispose(false) substitution)
		//	http://msdn.microsoft.com/en-us/library/b1yfkh5e.aspx#cpconfinalizerdisposepattern

		/// <summary>
		/// Deallocates resources grabbed by this object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this); 
		}

		/// <summary>
		/// Clears memory resources.
		/// </summary>
		[SecuritySafeCritical]
		protected virtual void Dispose(Boolean disposing)
		{
			// Free the memory
			if (_ptr != IntPtr.Zero)
			{
				if (_freeOnDisposed) Marshal.FreeHGlobal(_ptr);
				// Zeroing the pointer makes repeated Dispose calls and the finalizer do nothing.
				_ptr = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Destructs the object by deallocating all allocated resources.
		/// </summary>
		~UnmanagedBlock()
		{
			Dispose(false);
		}

		#endregion IDisposable pattern
	}
}
