namespace ObroVik.Projects.Common
{
    #region Using directives

    using System;
    using System.Text;
    using System.Security;
    using System.Security.Permissions;
    using System.Runtime.InteropServices;

    #endregion

    /// <summary>
    /// Native declarations from advapi32 and kernel32. Registry handles are passed as IntPtr (UIntPtr
    /// in the uint overload), and each call returns a status code and does not throw on failure.
    /// </summary>
    internal class WinAPI
    {
        /// <summary>
        /// The values count up from 0 in declared order: NOT_USED_ACCESS = 0 through
        /// SET_AUDIT_FAILURE = 6. Reordering the members changes these numbers.
        /// </summary>
        public enum ACCESS_MODE : uint
        {
            /// <summary>
            /// Zero is NOT_USED_ACCESS, which is also the value a default ACCESS_MODE holds.
            /// </summary>
            NOT_USED_ACCESS = 0,
            GRANT_ACCESS,
            SET_ACCESS,
            DENY_ACCESS,
            REVOKE_ACCESS,
            SET_AUDIT_SUCCESS,
            SET_AUDIT_FAILURE
        }
                
        #region Advapi32 imports

        #region Registry

        /// <summary>
        /// The RegCloseKey function releases a handle to the specified registry key.
        /// </summary>
        /// <param name="hKey">hKey System.IntPtr: A handle to the key to be closed. Cannot be a predfined registry handle.</param>
        /// <returns>int</returns>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int RegCloseKey(System.IntPtr hKey);
        /// <summary>
        /// The RegCreateKey function creates the specified registry key.
        /// </summary>
        /// <param name="hKey">hKey System.IntPtr: A handle to an open registry key or a predefined registry handle 
        /// (HKEY_USERS, HKEY_CLASSES_ROOT, HKEY_LOCAL_MACHINE, HKEY_CURRENT_USER, HKEY_PERFORMANCE_DATA, 
        /// HKEY_DYN_DATA, HKEY_CURRENT_CONFIG)</param>
        /// <param name="lpSubKey">string: Pointer to the subkey name of a key that this function opens or creates. 
        /// This key must be a subkey of the key identified by the hKey parameter. If this parameter is a pointer 
        /// to an empty string, the function returns the same handle as that passed in the hKey parameter.</param>
        /// <param name="phkResult">System.IntPtr: A pointer to a variable that receives the handle of the opened or created key. 
        /// If the key is not one of the predefined registry keys, call the RegCloseKey function after you have finished using the handle.</param>
        /// <returns>int</returns>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int RegCreateKey(System.IntPtr hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpSubKey, ref System.IntPtr phkResult);
        /// <summary>
        /// The RegOpenKey function opens the specified registry key. Note that key names are not case sensitive.
        /// </summary>
        /// <param name="hKey">hKey System.IntPtr: handle to a currently open key or one of the following predefined reserved handle values: 
        /// (HKEY_USERS, HKEY_CLASSES_ROOT, HKEY_LOCAL_MACHINE, HKEY_CURRENT_USER, HKEY_PERFORMANCE_DATA, 
        /// HKEY_DYN_DATA, HKEY_CURRENT_CONFIG)</param>
        /// <param name="lpSubKey">string: Pointer to the subkey name of a key that this function opens or creates.
        /// This key must be a subkey of the key identified by the hKey parameter. If this parameter is a pointer
        /// to an empty string, the function returns the same handle as that passed in the hKey parameter.</param>
        /// <param name="phkResult">System.IntPtr: A pointer to a variable that receives the handle of the opened key. 
        /// If the key is not one of the predefined registry keys, call the RegCloseKey function after you have finished using the handle.</param>
        /// <returns>int</returns>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int RegOpenKey(System.IntPtr hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpSubKey, ref System.IntPtr phkResult);
        /// <summary>
        /// The RegQueryValueEx function retrieves the type and data for the specified value name associated with an open registry key.
        /// </summary>
        /// <param name="hKey">System.IntPtr: A handle to an open registry key. The key must have been opened with the KEY_QUERY_VALUE access right.</param>
        /// <param name="lpValueName">string: Pointer to a null-terminated string containing the name of the value to query. 
        /// This string must have been created as a Unicode string using the RegSetValueEx function; otherwise, it might not be found. 
        /// If lpValueName is NULL or an empty string pointer, the function returns the default value for the key if one is set; 
        /// otherwise, MessageText, if present, is returned.</param>
        /// <param name="lpReserved">reserved</param>
        /// <param name="lpType">int</param>
        /// <param name="lpData">string</param>
        /// <param name="lpcbData">int</param>
        /// <returns>int</returns>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int RegQueryValueEx(System.IntPtr hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpValueName, int lpReserved, ref int lpType, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpData, ref int lpcbData);
        /// <summary>
        /// The RegQueryValueEx function retrieves the type and data for the specified value name associated with an open registry key.
        /// </summary>
        /// <param name="hKey">System.IntPtr: A handle to an open registry key. The key must have been opened with the KEY_QUERY_VALUE access right.</param>
        /// <param name="lpValueName">string: Pointer to a null-terminated string containing the name of the value to query. 
        /// This string must have been created as a Unicode string using the RegSetValueEx function; otherwise, it might not be found. 
        /// If lpValueName is NULL or an empty string pointer, the function returns the default value for the key if one is set; 
        /// otherwise, MessageText, if present, is returned.</param>
        /// <param name="lpReserved">int</param>
        /// <param name="lpType">int</param>
        /// <param name="lpData">System.IntPtr</param>
        /// <param name="lpcbData">int</param>
        /// <returns>int</returns>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int RegQueryValueEx(System.IntPtr hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpValueName, int lpReserved, ref int lpType, System.IntPtr lpData, ref int lpcbData);
        /// <summary>
        /// The RegSetValueEx function sets the data and type of a specified value under a registry key.
        /// </summary>
        /// <param name="hKey">hKey System.IntPtr: A handle to a key. The key must have been opened with KEY_SET_VALUE access. </param>
        /// <param name="lpValueName">string: Pointer to a null-terminated string containing the name of the value to set. 
        /// If a value with this name is not already present in the key, the function adds it to the key.</param>
        /// <param name="Reserved">int: This parameter is reserved and must be zero.</param>
        /// <param name="dwType">int: Type of data pointed to by the lpData parameter.</param>
        /// <param name="lpData">string: Pointer to a buffer containing the data to be stored with the specified value name.</param>
        /// <param name="cbData">int: Size of the information pointed to by the lpData parameter, in bytes.</param>
        /// <returns>int</returns>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int RegSetValueEx(System.IntPtr hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpValueName, int Reserved, int dwType, System.IntPtr lpData, int cbData);
        /// <summary>
        /// The RegSetValueEx function sets the data and type of a specified value under a registry key.
        /// </summary>
        /// <param name="hKey">hKey System.IntPtr: A handle to a key. The key must have been opened with KEY_SET_VALUE access. </param>
        /// <param name="lpValueName">string: Pointer to a null-terminated string containing the name of the value to set. 
        /// If a value with this name is not already present in the key, the function adds it to the key.</param>
        /// <param name="Reserved">int: This parameter is reserved and must be zero.</param>
        /// <param name="dwType">int: Type of data pointed to by the lpData parameter.</param>
        /// <param name="lpData">string: Pointer to a buffer containing the data to be stored with the specified value name.</param>
        /// <param name="cbData">int: Size of the information pointed to by the lpData parameter, in bytes.</param>
        /// <returns>int</returns>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int RegSetValueEx(System.IntPtr hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpValueName, int Reserved, int dwType, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpData, int cbData);
        /// <summary>
        /// The RegCreateKeyEx function creates the specified registry key. If the key already exists in the registry, the function opens it.
        /// </summary>
        /// <param name="hKey">hkey System.IntPtr: A handle to an open registry key or a predefined registry handle 
        /// (HKEY_USERS, HKEY_CLASSES_ROOT, HKEY_LOCAL_MACHINE, HKEY_CURRENT_USER, HKEY_PERFORMANCE_DATA, 
        /// HKEY_DYN_DATA, HKEY_CURRENT_CONFIG)</param>
        /// <param name="lpSubKey">string: Pointer to a null-terminated string specifying the name of a subkey that this function 
        /// opens or creates. The subkey specified must be a subkey of the key identified by the hKey parameter.
        /// If this parameter is a NULL pointer or points to an empty string, the function returns the same handle as that passed in the hKey parameter.</param>
        /// <param name="Reserved">int: This parameter is reserved and must be zero.</param>
        /// <param name="lpClass">System.IntPtr: Pointer to a null-terminated string specifying the class (object type) of this key. 
        /// This parameter is ignored if the key already exists. This parameter can be NULL.</param>
        /// <param name="dwOptions">int: Specifies special options to use when creating the key. Use one of the following values
        /// (REG_OPTION_BACKUP_RESTORE, REG_OPTION_CREATE_LINK, REG_OPTION_NON_VOLATILE, REG_OPTION_OPEN_LINK, REG_OPTION_VOLATILE)</param>
        /// <param name="samDesired">int: Specifies an access mask that describes the desired security access for the key. 
        /// This parameter can be one or more of the values
        /// (KEY_ALL_ACCESS, KEY_CREATE_LINK, KEY_CREATE_SUB_KEY, KEY_ENUMERATE_SUB_KEYS, KEY_EXECUTE, KEY_NOTIFY, KEY_QUERY_VALUE, 
        /// KEY_READ, KEY_SET_VALUE, KEY_WOW64_32KEY KEY_WOW64_64KEY, KEY_WRITE)</param>
        /// <param name="lpSecurityAttributes">System.IntPtr: Pointer to a SECURITY_ATTRIBUTES structure that determines whether 
        /// the returned handle can be inherited by child processes. If lpSecurityAttributes is NULL, 
        /// the handle cannot be inherited.</param>
        /// <param name="phkResult">System.IntPtr: A pointer to a variable that receives a handle to the opened or created key. 
        /// If the key is not one of the predefined registry keys, call the RegCloseKey function after you have finished using the handle.</param>
        /// <param name="lpdwDisposition">int: A pointer to a variable that receives one of the following disposition values 
        /// (REG_CREATED_NEW_KEY, REG_OPENED_EXISTING_KEY)</param>
        /// <returns>int</returns>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int RegCreateKeyEx(System.IntPtr hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpSubKey, int Reserved, System.IntPtr lpClass, int dwOptions, int samDesired, System.IntPtr lpSecurityAttributes, ref System.IntPtr phkResult, ref int lpdwDisposition);
        /// <summary>
        /// The RegDeleteKey function deletes a subkey and its values.
        /// </summary>
        /// <param name="hKey">HKEY hKey: A handle to an open registry key. The key must have been opened with the KEY_WRITE access right.</param>
        /// <param name="lpSubKey">LPCTSTR lpSubKey: Pointer to a null-terminated string specifying the name of the subkey to delete. 
        /// This subkey must not have subkeys. This parameter cannot be NULL.</param>
        /// <returns>LONG Return value</returns>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int RegDeleteKey(System.IntPtr hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpSubKey);
        /// <summary>
        /// The RegDeleteKeyEx function deletes a subkey and its values from the specified platform-specific view of the registry.
        /// </summary>
        /// <param name="hKey">System.IntPtr: A handle to an open registry key. The key must have been opened with the KEY_WRITE access right.</param>
        /// <param name="lpSubKey">string: Pointer to a null-terminated string specifying the name of the subkey to delete. 
        /// This subkey must not have subkeys. This parameter cannot be NULL.</param>
        /// <param name="samDesired">int: Specifies an access mask that describes the desired security access for the key.
        /// This parameter can be one or more of the values (KEY_ALL_ACCESS, KEY_CREATE_LINK, KEY_CREATE_SUB_KEY, 
        /// KEY_ENUMERATE_SUB_KEYS, KEY_EXECUTE, KEY_NOTIFY, KEY_QUERY_VALUE, KEY_READ, KEY_SET_VALUE, KEY_WOW64_32KEY, KEY_WOW64_64KEY, KEY_WRITE)</param>
        /// <param name="Reserved">int: This parameter is reserved and must be zero.</param>
        /// <returns>LONG Return Value</returns>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int RegDeleteKeyEx(System.IntPtr hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpSubKey, int samDesired, int Reserved);
        /// <summary>
        /// The RegOpenKeyEx function opens the specified registry key.
        /// </summary>
        /// <param name="hKey">System.IntPtr: Handle to an open key. The key must have been opened with KEY_NOTIFY access. 
        /// You can pass one of the predefined keys (HKEY_CLASSES_ROOT, HKEY_CURRENT_CONFIG, HKEY_CURRENT_USER, HKEY_LOCAL_MACHINE, HKEY_USERS)</param>
        /// <param name="lpSubKey">string: Pointer to a null-terminated string containing the name of the subkey with which the event 
        /// is to be associated. This parameter can be NULL.</param>
        /// <param name="ulOptions">int: Reserved. Must be zero.</param>
        /// <param name="samDesired">int: Specifies an access mask that describes the desired security access for the key. This 
        /// parameter can be one or more (KEY_ALL_ACCESS, KEY_CREATE_LINK, KEY_CREATE_SUB_KEY, KEY_ENUMERATE_SUB_KEYS, KEY_EXECUTE, KEY_NOTIFY, 
        /// KEY_QUERY_VALUE, KEY_READ, KEY_SET_VALUE, KEY_WOW64_32KEY, KEY_WOW64_64KEY, KEY_WRITE)</param>
        /// <param name="phkResult">System.IntPtr: The handle of the opened key.</param>
        /// <returns>int</returns>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int RegOpenKeyEx(System.IntPtr hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpSubKey, int ulOptions, int samDesired, ref System.IntPtr phkResult);
        /// <summary>
        /// The RegGetValue routine retrieves the type and data for the specified value name associated with an open registry key.
        /// </summary>
        /// <param name="hkey">HKEY: Desc: A handle to an open registry key or any one of the following predefined reserved 
        /// handle values (HKEY_CLASSES_ROOT, HKEY_CURRENT_CONFIG, HKEY_CURRENT_USER, HKEY_LOCAL_MACHINE, 
        /// HKEY_PERFORMANCE_DATA, HKEY_USERS). The key must have been opened with KEY_READ access.</param>
        /// <param name="lpSubKey">LPCTSTR: Desc: The path of a registry key relative to the key specified by the hkey parameter.
        /// For more information, see Remarks below. The lpSubKey parameter can be NULL, in which case the default action is as follows:
        /// If the key specified by the hkey parameter is one of the predefined keys, RegGetValue gets the value of lpValue for that predefined key. 
        /// In this case, the predefined key is the HKEY_CLASSES_ROOT, HKEY_CURRENT_CONFIG, HKEY_CURRENT_USER, HKEY_LOCAL_MACHINE, HKEY_PERFORMANCE_DATA, or HKEY_USERS.
        /// If the hkey parameter is not a predefined key (for example, if hkey was opened using RegOpenKeyEx or RegCreateKeyEx), the function fails with this parameter set to NULL.</param>
        /// <param name="lpValue">LPCTSTR: Desc: The name of the registry value whose type and data are to be retrieved. 
        /// (To retrieve the type and data for a registry key's unnamed or default value, specify NULL or a pointer to an empty string, as in the case of "", for this parameter.)</param>
        /// <param name="dwFlags">DWORD: Desc: The flags that restrict the data type of value to be queried. If the type of the value does not match 
        /// one of the specified restriction flags, the function fails with ERROR_UNSUPPORTED_TYPE.
        /// RRF_RT_ANY == 0x0000ffff (Any registry type.), RRF_RT_DWORD == 0x00000018 (RRF_RT_REG_BINARY | RRF_RT_REG_DWORD) (DWORD), RRF_RT_QWORD == 0x00000048 (RRF_RT_REG_BINARY | RRF_RT_REG_QWORD) (QWORD)
        /// RRF_RT_REG_BINARY == 0x00000008 (Binary)
        /// RRF_RT_REG_DWORD == 0x00000010 (32-bit number)
        /// RRF_RT_REG_EXPAND_SZ == 0x00000004 (Expandable string, it contains environment variables, for example, %PATH%)
        /// RRF_RT_REG_MULTI_SZ == 0x00000020 (Multiple strings, delimited by \0, terminated by \0\0)
        /// RRF_RT_REG_NONE == 0x00000001 (No type)
        /// RRF_RT_REG_QWORD == 0x00000040 (64-bit number)
        /// RRF_RT_REG_SZ == 0x00000002 (Null-terminated string, unless dwFlags includes RRF_NOEXPAND, in which case the string can contain unexpanded references to environment variables, for example, "%PATH%")
        /// RRF_SUBKEY_WOW6432KEY == 0x00020000 (This flag causes the request to be redirected to the 32-bit sam key, where the lpSubKey parameter is interpreted during the registry redirection algorighm.)
        /// RRF_SUBKEY_WOW6464KEY == 0x00010000 (This flag causes the request to be redirected to the 64-bit sam key, where the lpSubKey parameter is interpreted during the registry redirection algorighm.)
        /// RRF_ZEROONFAILURE == 0x20000000 (If pvData is not NULL, the function should set the content of the buffer that is pointed to by the pvData parameter to all zeros when the function fails.)</param>
        /// <param name="pdwType">LPDWORD: Desc: A pointer to a variable that receives a code indicating the type of data stored in the specified value. 
        /// Returns one of the types: REG_BINARY, REG_DWORD, REG_EXPAND_SZ, REG_MULTI_SZ, REG_NONE, REG_QWORD, REG_SZ,
        /// Size: The minimum size of this parameter is platform dependent: x64: 4 bytes, x86: 4 bytes, Endianness: Litle Endian.
        /// The pdwType parameter is optional and can be NULL if type information is not required.
        /// If the requested type is RRF_RT_ANY, the type information is not returned. The calling application is responsible for checking the type.</param>
        /// <param name="pvData">PVOID: Desc: A pointer to a buffer that receives the value's data.
        /// This parameter can be NULL if the data is not required; otherwise, Gets the buffer size from pcbData parameter.</param>
        /// <param name="pcbData">LPDWORD: Desc: A pointer to a variable that specifies the size of the buffer pointed to by the pvData parameter, in bytes.
        /// Gets the buffer size from this parameter.
        /// When the function returns, this variable contains the size of the data copied to pvData.
        /// The size includes any terminating null character or characters for the strings REG_SZ and REG_MULTI_SZ cases.
        /// This parameter can be NULL only if pvData is NULL.
        /// If the data has the REG_SZ, REG_MULTI_SZ or REG_EXPAND_SZ type, this size includes any terminating null character or characters unless the data was stored without them.</param>
        /// <returns>LSTATUS Return Value</returns>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int RegGetValue(System.IntPtr hkey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpSubKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpValue, int dwFlags, ref int pdwType, System.IntPtr pvData, ref int pcbData);
        /// <summary>
        /// The RegDeleteValue function removes a named value from the specified registry key.
        /// </summary>
        /// <param name="hKey">System.IntPtr: A handle to an open registry key. The key must have been opened with the KEY_SET_VALUE access right.</param>
        /// <param name="lpValueName">string: Pointer to a null-terminated string that names the value to remove. 
        /// If this parameter is NULL or an empty string, the value set by the RegSetValue function is removed.</param>
        /// <returns>The RegDeleteValue function returns ERROR_SUCCESS (zero) if successful, or an error code otherwise.</returns>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int RegDeleteValue(System.IntPtr hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpValueName);
        /// <summary>
        /// Writes the name of the subkey at dwIndex into the lpName buffer. lpcName gives the
        /// buffer size in characters and receives the name length. The caller allocates and frees
        /// the buffer.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int RegEnumKeyEx(System.IntPtr hKey, int dwIndex, System.IntPtr lpName, ref int lpcName, System.IntPtr lpReserved, System.IntPtr lpClass, System.IntPtr lpcClass, ref System.Runtime.InteropServices.ComTypes.FILETIME lpftLastWriteTime);
        /// <summary>
        /// Only the counts and maximum lengths passed by ref are filled. Each IntPtr argument given
        /// as IntPtr.Zero asks for nothing.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int RegQueryInfoKey(System.IntPtr hKey, System.IntPtr lpClass, System.IntPtr lpcClass, System.IntPtr lpReserved, ref int lpcSubKeys, ref int lpcMaxSubKeyLen, System.IntPtr lpcMaxClassLen, ref int lpcValues, ref int lpcMaxValueNameLen, ref int lpcMaxValueLen, System.IntPtr lpcbSecurityDescriptor, System.IntPtr lpftLastWriteTime);
        /// <summary>
        /// Enumerates the value at dwIndex. With IntPtr.Zero for the type and data, only the name
        /// is fetched.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int RegEnumValue(System.IntPtr hKey, int dwIndex, System.IntPtr lpValueName, ref int lpcValueName, System.IntPtr lpReserved, System.IntPtr lpType, System.IntPtr lpData, System.IntPtr lpcbData);
        /// <summary>
        /// The RegFlushKey function writes all the attributes of the specified open registry key into the registry. This function should only be used when 
        /// an application must be certain that any recent changes to the registry are written to disk. Don't call this function unless you must guarantee 
        /// that it completes before continuing.Note: This function should only be called to guarantee complete registry integrity (for example, immediately 
        /// prior to system shutdown).Accessing the system registry with RegFlushKey will negatively impact the overall system performance, and should be avoided.
        /// RegFlushKey cannot flush subkeys. It can flush only the key that is specified by the hKey parameter.
        /// </summary>
        /// <param name="hKey">UIntPtr: A handle to the key for which the attributes are to be written to the registry.</param>
        /// <returns>int: If the function succeeds, the return value is ERROR_SUCCESS. If the function fails, the return value is a system error code. If writing the specified registry key where the write will cause a file system to flush, RegFlushKey returns when the requested flush is complete.</returns>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
        public static extern int RegFlushKey(UIntPtr hKey);

        /// <summary>
        /// This overload takes UIntPtr handles and plain LPWStr strings. It does not set SetLastError,
        /// so Marshal.GetLastWin32Error is not reliable after it.
        /// </summary>
        [DllImport("advapi32.dll", CallingConvention=CallingConvention.Winapi, ExactSpelling = false, CharSet = CharSet.Unicode)]
        public static extern int RegCreateKeyEx(
        UIntPtr hKey,
        [MarshalAs(UnmanagedType.LPWStr)] string lpSubKey,
        uint reserved,
        [MarshalAs(UnmanagedType.LPWStr)] string lpClass,
        uint dwOptions,
        uint samDesired,
        IntPtr lpSecurityAttributes,
        ref UIntPtr phkResult,
        ref uint lpdwDisposition);
        #endregion

        #endregion

        #region Kernel32

        /// <summary>
        /// Declared without SetLastError. The bool return is marshalled as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool IsWow64Process(IntPtr hProcess, ref bool wow64Process);

        /// <summary>
        /// The caller must size the StringBuilder, and uSize gives that capacity in characters. No
        /// CharSet is set here, so the strings are marshalled as ANSI.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern uint GetSystemWow64Directory(StringBuilder lpBuffer, uint uSize);

        [DllImport("kernel32.dll")]
        public static extern uint GetCurrentProcessId();

        /// <summary>
        /// Returns a pseudo-handle for the current process. It can be passed to IsWow64Process.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern IntPtr GetCurrentProcess();

        #endregion
    }
}
