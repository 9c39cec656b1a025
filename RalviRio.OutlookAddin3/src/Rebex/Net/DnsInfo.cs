/*
 * Looks up the DNS server addresses configured on Windows through the IP helper API and returns
 * them as strings. GetNetworkParams is called twice: once with no buffer to learn the size it
 * needs, then into an unmanaged block that is freed whether or not the read succeeds. The
 * addresses are gathered by walking a linked list inside that block.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Security;
using Rebex.Utils.Interop;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
	internal static class DnsInfo
	{
		[DllImport("iphlpapi.dll", EntryPoint = "GetNetworkParams", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern int GetNetworkParams(IntPtr pFixedInfo, ref int pOutBufLen);

		[SecuritySafeCritical]
		public static string[] GetDnsList()
		{
			if (Common.IsUnix)
			{
				throw new NotSupportedException("This method is not supported on this platform.");
			}

			int size = 0;
			// With a zero pointer the call only reports the required buffer size in size; its
			// return value is ignored because that result is expected here.
			GetNetworkParams(IntPtr.Zero, ref size);
			if (size == 0)
			{
				throw new Exception("Unable to determine DNS servers.");
			}
			IntPtr info = Marshal.AllocHGlobal(size);
			try
			{
				// The second call fills the block; any nonzero result means the data cannot be
				// read.
				if (GetNetworkParams(info, ref size) != 0)
				{
					throw new Exception("Unable to determine DNS servers.");
				}
				List<string> result = new List<string>();
				/*
				// List of IP Addresses 
				typedef struct _IP_ADDR_STRING { 
					struct _IP_ADDR_STRING* Next;
					IP_ADDRESS_STRING IpAddress;
					IP_MASK_STRING IpMask;
					DWORD Context;
				} IP_ADDR_STRING, *PIP_ADDR_STRING; 
				*/
				IntPtr p = new IntPtr(info.ToInt64() + 128 + 4 + 128 + 4 + IntPtr.Size);
				// p starts at the first address entry embedded in the returned structure; each
				// entry begins with its Next pointer, and a zero Next ends the loop.
				while (p != IntPtr.Zero)
				{
					// The address text starts right after the Next pointer, so it is IntPtr.Size
					// bytes into the entry.
					string ip = UnmanagedBlock.PtrToStringAnsi(new IntPtr(p.ToInt64() + IntPtr.Size));
					p = UnmanagedBlock.ReadIntPtr(p, 0);
					result.Add(ip);
				}
				return result.ToArray();
			}
			finally
			{
				Marshal.FreeHGlobal(info);
			}
		}
	}
}
