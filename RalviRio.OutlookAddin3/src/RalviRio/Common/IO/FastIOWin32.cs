/*
 * Declares the kernel32 directory-search functions FindFirstFile, FindNextFile and FindClose,
 * together with the marshalled find-data record they fill in. A search handle comes back wrapped
 * in FindFileSafeHandle, so it is closed with FindClose when that handle is released or finalized.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;

namespace RalviRio.Common.IO
{
    /// <summary>
    /// Class FastIOWin32.
    /// </summary>
    internal sealed class FastIOWin32
    {
        /// <summary>
        /// Struct WIN32_FIND_DATA
        /// </summary>
        [Serializable, StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto), BestFitMapping(false)]
        internal sealed class WIN32_FIND_DATA
        {
            /// <summary>
            /// Field order and types must match the native find-data structure exactly, because the
            /// class is marshalled with sequential layout.
            /// </summary>
            internal uint dwFileAttributes;
            /// <summary>
            /// Each FILETIME is split into its low and high 32-bit halves, which must be combined
            /// as (high &lt;&lt; 32) | low to get the 64-bit value.
            /// </summary>
            internal uint ftCreationTime_dwLowDateTime;
            internal uint ftCreationTime_dwHighDateTime;
            internal uint ftLastAccessTime_dwLowDateTime;
            internal uint ftLastAccessTime_dwHighDateTime;
            internal uint ftLastWriteTime_dwLowDateTime;
            internal uint ftLastWriteTime_dwHighDateTime;
            /// <summary>
            /// The file size is split into two halves: the size is (nFileSizeHigh &lt;&lt; 32) |
            /// nFileSizeLow. For example, high 1 and low 0 gives 4294967296 bytes.
            /// </summary>
            internal uint nFileSizeHigh;
            internal uint nFileSizeLow;
            internal uint dwReserved0;
            internal uint dwReserved1;
            /// <summary>
            /// Fixed inline buffer of 260 characters for the file name, marshalled as a string in
            /// the platform's character set.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            internal string cFileName;
            /// <summary>
            /// Fixed 14-character buffer for the short alternate file name.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
            internal string cAlternateFileName;
        }
        /// <summary>
        /// Class FindFileSafeHandle.
        /// </summary>
        internal sealed class FindFileSafeHandle : SafeHandleZeroOrMinusOneIsInvalid
        {
            /// <summary>
            /// Passing true makes the handle own the native search handle, so ReleaseHandle runs
            /// FindClose once for it. Zero and -1 both count as invalid and are never released.
            /// </summary>
            internal FindFileSafeHandle() : base(true) {
                // nothing to do here
            }
   
            /// <summary>
            /// What to do on release
            /// </summary>
            /// <returns>System.Boolean.</returns>
            protected override bool ReleaseHandle()
            {
                // straight PInvoke (it's fast enough)
                return FindClose(handle);
            }
        }

        /// <summary>
        /// The find first file DLL
        /// </summary>
        /// <returns>FindFileSafeHandle.</returns>
        [DllImport("kernel32.dll", SetLastError=true, CharSet=CharSet.Auto, BestFitMapping=false)]
        internal static extern FindFileSafeHandle FindFirstFile(string lpFileName, [In, Out] WIN32_FIND_DATA lpFindFileData);
        /// <summary>
        /// The find next file DLL
        /// </summary>
        /// <returns>System.Boolean.</returns>
        [DllImport("kernel32.dll", SetLastError=true, CharSet=CharSet.Auto, BestFitMapping=false)]
        internal static extern bool FindNextFile(FindFileSafeHandle hFindFile, [In, Out, MarshalAs(UnmanagedType.LPStruct)] WIN32_FIND_DATA lpFindFileData); 
        /// <summary>
        /// The find close DLL
        /// </summary>
        /// <returns>System.Boolean.</returns>
        [DllImport("kernel32.dll")]
        internal static extern bool FindClose(IntPtr hFindFile);
    }

}
