using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
  // The MAPI property tags and value types that ADXMapi's SPropValue names.
  internal partial class ADXMapi
  {
    /// <summary>
    /// The property tags GetProfileName reads from the status table: the type is in the low 16
    /// bits (0x001E string8, 0x001F unicode, 0x0003 long), the property id in the high 16 bits.
    /// </summary>
    private enum ADXMapiTags : uint
    {
      PR_DISPLAY_NAME = 0x3001001E,
      PR_DISPLAY_NAME_W = 0x3001001F,
      PR_RESOURCE_TYPE = 0x3E030003
    }

    /// <summary>A MAPI session (the methods up to GetStatusTable, in vtable order).</summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00020300-0000-0000-C000-000000000046")]
    private interface IMAPISession
    {
      [PreserveSig] int GetLastError(int hResult, uint ulFlags, out IntPtr lppMAPIError);
      [PreserveSig] int GetMsgStoresTable(uint ulFlags, out IntPtr lppTable);
      [PreserveSig] int OpenMsgStore(uint ulUIParam, uint cbEntryID, IntPtr lpEntryID, IntPtr lpInterface, uint ulFlags, out IntPtr lppMDB);
      [PreserveSig] int OpenAddressBook(uint ulUIParam, IntPtr lpInterface, uint ulFlags, out IntPtr lppAdrBook);
      [PreserveSig] int OpenProfileSection(IntPtr lpUID, IntPtr lpInterface, uint ulFlags, out IntPtr lppProfSect);
      [PreserveSig] int GetStatusTable(uint ulFlags, out IntPtr lppTable);
    }

    /// <summary>A MAPI table (the methods up to QueryRows, in vtable order).</summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00020301-0000-0000-C000-000000000046")]
    private interface IMAPITable
    {
      [PreserveSig] int GetLastError(int hResult, uint ulFlags, out IntPtr lppMAPIError);
      [PreserveSig] int Advise(uint ulEventMask, IntPtr lpAdviseSink, out IntPtr lpulConnection);
      [PreserveSig] int Unadvise(IntPtr ulConnection);
      [PreserveSig] int GetStatus(out uint lpulTableStatus, out uint lpulTableType);
      [PreserveSig] int SetColumns(IntPtr lpPropTagArray, uint ulFlags);
      [PreserveSig] int QueryColumns(uint ulFlags, out IntPtr lpPropTagArray);
      [PreserveSig] int GetRowCount(uint ulFlags, out int lpulCount);
      [PreserveSig] int SeekRow(uint bkOrigin, int lRowCount, out int lplRowsSought);
      [PreserveSig] int SeekRowApprox(uint ulNumerator, uint ulDenominator);
      [PreserveSig] int QueryPosition(out uint lpulRow, out uint lpulNumerator, out uint lpulDenominator);
      [PreserveSig] int FindRow(IntPtr lpRestriction, uint bkOrigin, uint ulFlags);
      [PreserveSig] int Restrict(IntPtr lpRestriction, uint ulFlags);
      [PreserveSig] int CreateBookmark(out uint lpbkPosition);
      [PreserveSig] int FreeBookmark(uint bkPosition);
      [PreserveSig] int SortTable(IntPtr lpSortCriteria, uint ulFlags);
      [PreserveSig] int QuerySortOrder(out IntPtr lppSortCriteria);
      [PreserveSig] int QueryRows(int lRowCount, uint ulFlags, out IntPtr lppRows);
    }

    /// <summary>A 64-bit currency value.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct CURRENCY { public long int64; }

    // A multi-valued property keeps its count at offset 8 of SPropValue and its array pointer at
    // offset 12 (SPropValue.ptrArray), so each of these holds the count only.
    [StructLayout(LayoutKind.Sequential, Pack = 1)] private struct SShortArray { public int cValues; }
    [StructLayout(LayoutKind.Sequential, Pack = 1)] private struct SLongArray { public int cValues; }
    [StructLayout(LayoutKind.Sequential, Pack = 1)] private struct SRealArray { public int cValues; }
    [StructLayout(LayoutKind.Sequential, Pack = 1)] private struct SDoubleArray { public int cValues; }
    [StructLayout(LayoutKind.Sequential, Pack = 1)] private struct SCurrencyArray { public int cValues; }
    [StructLayout(LayoutKind.Sequential, Pack = 1)] private struct SAppTimeArray { public int cValues; }
    [StructLayout(LayoutKind.Sequential, Pack = 1)] private struct SDateTimeArray { public int cValues; }
    [StructLayout(LayoutKind.Sequential, Pack = 1)] private struct SBinaryArray { public int cValues; }
    [StructLayout(LayoutKind.Sequential, Pack = 1)] private struct SLPSTRArray { public int cValues; }
    [StructLayout(LayoutKind.Sequential, Pack = 1)] private struct SWStringArray { public int cValues; }
    [StructLayout(LayoutKind.Sequential, Pack = 1)] private struct SGuidArray { public int cValues; }
    [StructLayout(LayoutKind.Sequential, Pack = 1)] private struct SLargeIntegerArray { public int cValues; }
  }
}
