/*
 * Reads and writes registry values through advapi32 P/Invoke, passing an explicit registry view.
 * GetStringValue and SetStringValue switch to Microsoft.Win32.RegistryKey on Unix, while the
 * property-set methods always use P/Invoke. Native error codes become Win32Exception through
 * Check. Read paths return null or an empty bag for a missing key instead of throwing. Combine
 * joins key paths with single backslashes.
 */
using System.Runtime.InteropServices;
using System.Security;
using System;
using System.ComponentModel;
using Microsoft.Win32;
using RalviRio.Core;

internal static class RegistryHelper
{
	/// <summary>
	/// Mono on Linux has no advapi32: there the same keys are reached through the framework's
	/// registry, which Mono keeps on its own.
	/// </summary>
	private static readonly bool NoAdvapi32 = Environment.OSVersion.Platform == PlatformID.Unix;

	[DllImport( "advapi32.dll", CharSet = CharSet.Unicode )]
	private static extern int RegOpenKeyEx( IntPtr keyBase, string keyName, IntPtr reserved, int access, out IntPtr keyHandle );

	[DllImport( "advapi32.dll", CharSet = CharSet.Unicode )]
	private static extern int RegCloseKey( IntPtr keyHandle );

	[DllImport( "advapi32.dll", CharSet = CharSet.Unicode )]
	private static extern int RegQueryValueEx( IntPtr keyBase, string valueName, IntPtr reserved, ref RegistryValueKind type, [Out] byte[] data, ref int dataSize );

	[DllImport( "advapi32.dll", CharSet = CharSet.Unicode )]
	private static extern int RegQueryValueEx( IntPtr keyBase, string valueName, IntPtr reserved, ref RegistryValueKind type, System.Text.StringBuilder data, ref int dataSize );

	[DllImport( "advapi32.dll", CharSet = CharSet.Auto, BestFitMapping = false )]
	private static extern int RegCreateKeyEx(
	   IntPtr hKey,
	   string lpSubKey,
	   int Reserved,
	   string lpClass,
	   int dwOptions,
	   int samDesigner,
	   IntPtr lpSecurityAttributes,
	   out IntPtr hkResult,
	   IntPtr lpdwDisposition );

	[DllImport( "advapi32.dll", CharSet = CharSet.Auto, BestFitMapping = false )]
	private static extern int RegSetValueEx(
		IntPtr hKey,
		string lpValueName,
		int Reserved,
		RegistryValueKind dwType,
		string lpData,
		int cbData );

	[DllImport( "advapi32.dll", CharSet = CharSet.Auto, BestFitMapping = false )]
	private static extern int RegEnumValue(
		IntPtr hKey,
		int dwIndex,
		System.Text.StringBuilder lpValueName,
		ref int lpcbValueName,
		IntPtr lpReserved_MustBeZero,
		int[] lpType,
		byte[] lpData,
		int[] lpcbData );

	[DllImport( "advapi32.dll", CharSet = CharSet.Auto, BestFitMapping = false )]
	private static extern int RegQueryInfoKey(
		IntPtr hKey,
		System.Text.StringBuilder lpClass,
		int[] lpcbClass,
		IntPtr lpReserved_MustBeZero,
		ref int lpcSubKeys,
		int[] lpcbMaxSubKeyLen,
		int[] lpcbMaxClassLen,
		ref int lpcValues,
		int[] lpcbMaxValueNameLen,
		int[] lpcbMaxValueLen,
		int[] lpcbSecurityDescriptor,
		int[] lpftLastWriteTime );

	[DllImport( "advapi32.dll", CharSet = CharSet.Auto, BestFitMapping = false )]
	private static extern int RegDeleteValue( IntPtr hKey, string lpValueName );

	private const int OpenRegKeyRead = 0x20019;

	private const int KEY_ALL_ACCESS = 0xF003F;

	/// <summary>
	/// Replaces the key's whole value set. Every existing value is deleted, then each non-null
	/// entry is written as a string, so null entries end up absent. Subkeys are left untouched. If
	/// a call fails partway, the values already deleted stay deleted.
	/// </summary>
	public static void WritePropertySet( RegistryHive hive, string keyName, RegistryView view, PropertyBag prop )
	{
		IntPtr handle = IntPtr.Zero;

		int desiredAccess = KEY_ALL_ACCESS;
		if ( MSEnv.Is64BitOperatingSystem )
		{
			// On a 64-bit OS, the view's flag is OR'ed into the access mask to select the 32-bit
			// or 64-bit registry view. RegistryView.Default adds nothing.
			desiredAccess |= (int)view;
		}

		// The RegistryHive value is passed directly as the predefined root key handle.
		int errorCode = RegCreateKeyEx( new IntPtr( (int)hive ), keyName, 0, null, 0, desiredAccess, IntPtr.Zero, out handle, IntPtr.Zero );

		if ( ( errorCode != 0 ) || handle.Equals( IntPtr.Zero ) )
		{
			throw new Win32Exception( errorCode );
		}

		try
		{
			// Remove all

			foreach ( string valueName in InternalGetValueNames( handle ) )
			{
				Check( RegDeleteValue( handle, valueName ) );
			}

			// Add new

			foreach ( string valueName in prop.Keys )
			{
				string valueString = prop[valueName];

				if ( valueString != null )
				{
					// cbData is in bytes: two per UTF-16 character plus two for the terminating
					// null. For example, "abc" gives 3 * 2 + 2 = 8.
					Check( RegSetValueEx( handle, valueName, 0, RegistryValueKind.String, valueString, valueString.Length * 2 + 2 ) );
				}
			}
		}
		finally
		{
			RegCloseKey( handle );
		}
	}

	public static PropertyBag ReadPropertySet( RegistryHive hive, string keyName, RegistryView view )
	{
		IntPtr handle = IntPtr.Zero;

		int desiredAccess = OpenRegKeyRead;
		if ( MSEnv.Is64BitOperatingSystem )
		{
			desiredAccess |= (int)view;
		}

		// A key that cannot be opened, whether missing or denied, yields an empty bag. Values that
		// are not strings come back as null entries.
		if ( RegOpenKeyEx( new IntPtr( (int)hive ), keyName, IntPtr.Zero, desiredAccess, out handle ) != 0 )
			return new PropertyBag();

		try
		{
			PropertyBag props = new PropertyBag();

			foreach ( string valueName in InternalGetValueNames( handle ) )
			{
				props[valueName] = InternalGetStringValue( handle, valueName );
			}

			return props;
		}
		finally
		{
			if ( !handle.Equals( IntPtr.Zero ) )
			{
				RegCloseKey( handle );
			}
		}
	}

	public static string GetStringValue( RegistryHive hive, string keyName, string valName, RegistryView view )
	{
		if ( NoAdvapi32 )
		{
			// Returns null when the key is missing or the value is not a string.
			using ( RegistryKey key = RegistryKey.OpenBaseKey( hive, view ).OpenSubKey( keyName ) )
				return key?.GetValue( valName ) as string;
		}

		IntPtr handle = IntPtr.Zero;

		int desiredAccess = OpenRegKeyRead;
		if ( MSEnv.Is64BitOperatingSystem )
		{
			desiredAccess |= (int)view;
		}

		// Any open failure is reported as null rather than as an exception.
		if ( RegOpenKeyEx( new IntPtr( (int)hive ), keyName, IntPtr.Zero, desiredAccess, out handle ) != 0 )
			return null;

		try
		{
			return InternalGetStringValue( handle, valName );
		}
		finally
		{
			if ( !handle.Equals( IntPtr.Zero ) )
			{
				RegCloseKey( handle );
			}
		}
	}

	public static string GetDefaultValue( RegistryHive hive, string keyName, RegistryView view )
	{
		// The empty value name selects the key's default (unnamed) value.
		return GetStringValue( hive, keyName, string.Empty, view );
	}

	public static void SetStringValue( RegistryHive hive, string keyName, string valueName, string value, RegistryView view )
	{
		IntPtr handle = IntPtr.Zero;
		// Normalization runs before both the Unix and native paths, so any input that normalizes
		// to null deletes the value instead of writing it.
		value = StringUtil.Normalize( value );

		if ( NoAdvapi32 )
		{
			using ( RegistryKey key = RegistryKey.OpenBaseKey( hive, view ).CreateSubKey( keyName ) )
			{
				if ( value != null )
					key.SetValue( valueName, value );
				else
					key.DeleteValue( valueName, false );
			}
			return;
		}

		// The key is created if it does not exist, so writing a value also creates the missing
		// path.
		int desiredAccess = KEY_ALL_ACCESS;
		if ( MSEnv.Is64BitOperatingSystem )
		{
			desiredAccess |= (int)view;
		}

		Check( RegCreateKeyEx( new IntPtr( (int)hive ), keyName, 0, null, 0, desiredAccess, IntPtr.Zero, out handle, IntPtr.Zero ) );

		try
		{
			if ( value != null )
			{
				Check( RegSetValueEx( handle, valueName, 0, RegistryValueKind.String, value, value.Length * 2 + 2 ) );
			}
			else
			{
				// Writes an empty string first so the value is sure to exist, then removes it. The
				// delete's return code is not checked.
				var content = string.Empty;
				Check( RegSetValueEx( handle, valueName, 0, RegistryValueKind.String, content, content.Length * 2 + 2 ) );
				RegDeleteValue( handle, valueName );
			}
		}
		finally
		{
			Check( RegCloseKey( handle ) );
		}
	}

	private static void Check( int error )
	{
		if ( error != 0 )
			throw new Win32Exception( error );
	}

	private static string[] InternalGetValueNames( IntPtr handle )
	{
		int cValueNamesMax = 0;
		int cSubKeys = 0;

		// The value count comes back through the lpcValues slot, despite the variable's name, and
		// sizes the result array.
		Check( RegQueryInfoKey( handle, null, null, IntPtr.Zero, ref cSubKeys, null, null, ref cValueNamesMax, null, null, null, null ) );

		string[] valueNames = new string[cValueNamesMax];

		// The name buffer holds 256 characters. A longer value name makes RegEnumValue return a
		// nonzero code, which Check turns into a Win32Exception.
		var sbValueName = new System.Text.StringBuilder( 256 );

		for ( int i = 0; i < cValueNamesMax; i++ )
		{
			// valueSize is an in/out length that RegEnumValue overwrites with the name's length,
			// so it is reset to the full capacity before each call.
			int valueSize = sbValueName.Capacity;
			Check( RegEnumValue( handle, i, sbValueName, ref valueSize, IntPtr.Zero, null, null, null ) );
			valueNames[i] = sbValueName.ToString();
		}

		return valueNames;
	}

	private static string InternalGetStringValue( IntPtr handle, string valueName )
	{
		RegistryValueKind type = RegistryValueKind.Unknown;
		int size = 0;

		// This first call passes no buffer and only fetches the value's type and its size in
		// bytes.
		int result = RegQueryValueEx( handle, valueName, IntPtr.Zero, ref type, (byte[])null, ref size );

		if ( result == 2 )
		{
			// Not found
			return null;
		}

		Check( result );

		// Non-string kinds such as DWORD or binary yield null rather than an error.
		if ( ( type != RegistryValueKind.String ) && ( type != RegistryValueKind.ExpandString ) )
		{
			return null;
		}

		// Converts the byte size to a UTF-16 character capacity. For example, 8 bytes gives 4
		// characters, including the terminator.
		var builder = new System.Text.StringBuilder( size / 2 );

		Check( RegQueryValueEx( handle, valueName, IntPtr.Zero, ref type, builder, ref size ) );

		string data = StringUtil.Normalize( builder.ToString() );

		if ( data != null && type == RegistryValueKind.ExpandString )
		{
			// HKLM\SOFTWARE values must be expanded, too
			data = Environment.ExpandEnvironmentVariables( data );
		}

		return data;
	}

	/// <summary>
	/// Joins two key paths with exactly one backslash. An empty side returns the other side
	/// unchanged. Examples: ("Client Settings", "X") gives "Client Settings\X", and ("A\", "\B")
	/// gives "A\B". Only one trailing backslash is trimmed from path1.
	/// </summary>
	public static string Combine( string path1, string path2 )
	{
		if ( ( path1 == null || path1.Length == 0 ) )
		{
			return path2;
		}

		if ( ( path2 == null || path2.Length == 0 ) )
		{
			return path1;
		}

		if ( path1[path1.Length - 1] == '\\' )
		{
			path1 = path1.Remove( path1.Length - 1 );
		}

		if ( path2[0] == '\\' )
		{
			return path1 + path2;
		}
		else
		{
			return path1 + "\\" + path2;
		}
	}
}
