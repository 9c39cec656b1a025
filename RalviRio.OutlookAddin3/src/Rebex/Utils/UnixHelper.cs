/*
 * Reads the target of a symbolic link by calling readlink from libc.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Rebex.Utils
{
	internal static class UnixHelper
	{
		#region Private Methods

		[DllImport("libc", SetLastError = true)]
		private static extern IntPtr readlink(IntPtr path, IntPtr buf, IntPtr bufsize);

		#endregion Private Methods

		#region Public Methods

		public static string ResolveSymbolicLink(string path)
		{
			var bufLen = 32768;
			var buf = new byte[bufLen];
			// Both buffers are pinned so the native call gets fixed addresses; the path is UTF-8
			// with a trailing NUL because readlink expects a C string.
			var bufHandle = GCHandle.Alloc(buf, GCHandleType.Pinned);
			var pathBytes = EncodingTools.UTF8.GetBytes(path + '\0');
			var pathHandle = GCHandle.Alloc(pathBytes, GCHandleType.Pinned);
			try
			{
				var resLength = readlink(pathHandle.AddrOfPinnedObject(), bufHandle.AddrOfPinnedObject(), new IntPtr(bufLen)).ToInt32();
				// readlink returns the byte count without a terminating NUL, or -1 on failure, in
				// which case the native error code is read through GetLastWin32Error because of
				// SetLastError.
				if (resLength >= 0 && resLength <= bufLen)
					return EncodingTools.UTF8.GetString(buf, 0, resLength);
				var error = Marshal.GetLastWin32Error();
				throw new IOException("Unable to determine symlink path (error code " + error + ").");
			}
			finally
			{
				bufHandle.Free();
				pathHandle.Free();
			}
		}

		#endregion Public Methods
	}
}
