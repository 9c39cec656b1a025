/*
 * Allocates an unmanaged Unicode copy of a string, returning IntPtr.Zero for null without calling
 * Marshal.StringToHGlobalUni.
 */
namespace Rebex.Utils {
    using System;
    using System.Runtime.InteropServices;
    using System.Security;

    internal static class MarshalExt {
        [SecuritySafeCritical]
        public static IntPtr StringToHGlobalUni(string value) {
            if (value == null)
                return IntPtr.Zero;

            return Marshal.StringToHGlobalUni(value);
        }
    }
}
