/*
 * Declares COM interop for the global assembly cache with PreserveSig on every method. A failing
 * call returns its HRESULT as an int instead of throwing, so each caller must test the result. The
 * structures use sequential Unicode layout, so their string fields marshal as wide-character
 * pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	// The global assembly cache interfaces and structures (fusion.dll) that GACInstall calls.

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("e707dcde-d1cd-11d2-bab9-00c04f8eceae")]
	internal interface IAssemblyCache
	{
		/// <summary>
		/// pulDisposition comes back as an unsigned code reporting what the uninstall did.
		/// </summary>
		[PreserveSig]
		int UninstallAssembly(uint dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName, IntPtr pRefData, out uint pulDisposition);
		[PreserveSig]
		int QueryAssemblyInfo(uint dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName, IntPtr pAsmInfo);
		[PreserveSig]
		int CreateAssemblyCacheItem(uint dwFlags, IntPtr pvReserved, out IntPtr ppAsmItem, [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName);
		[PreserveSig]
		int CreateAssemblyScavenger(out IntPtr ppAsmScavenger);
		/// <summary>
		/// pRefData is a raw pointer, so the caller either marshals a FUSION_INSTALL_REFERENCE or
		/// passes IntPtr.Zero.
		/// </summary>
		[PreserveSig]
		int InstallAssembly(uint dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszManifestFilePath, IntPtr pRefData);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("56b1a988-7c0c-4aa2-8639-c3eb5a90226f")]
	internal interface IInstallReferenceEnum
	{
		[PreserveSig]
		int GetNextInstallReferenceItem(out IInstallReferenceItem ppRefItem, uint dwFlags, IntPtr pvReserved);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("582dac66-e678-449f-aba6-6faaec8a9394")]
	internal interface IInstallReferenceItem
	{
		[PreserveSig]
		int GetReference(out IntPtr ppRefData, uint dwFlags, IntPtr pvReserved);
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct FUSION_INSTALL_REFERENCE
	{
		/// <summary>
		/// cbSize holds this structure's size in bytes.
		/// </summary>
		public uint cbSize;
		public uint dwFlags;
		public Guid guidScheme;
		public string szIdentifier;
		public string szNonCannonicalData;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct ASSEMBLY_INFO
	{
		public uint cbAssemblyInfo;
		public uint dwAssemblyFlags;
		public ulong uliAssemblySizeInKB;
		public string pszCurrentAssemblyPathBuf;
		/// <summary>
		/// cchBuf gives the size, in characters, of the buffer behind pszCurrentAssemblyPathBuf.
		/// </summary>
		public uint cchBuf;
	}
}
