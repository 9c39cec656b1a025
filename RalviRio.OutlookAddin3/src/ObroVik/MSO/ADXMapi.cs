/*
 * Reads the display name of the current MAPI profile by logging on to MAPI with an empty profile
 * name and password, opening the session's status table and scanning its rows. GetProfileName
 * drives the work. The private SRowSet, SRow and SPropValue structs overlay the native row set,
 * row and property-value memory layouts so managed code can read column values. Rows wrapped from
 * MAPI pointers only read that memory, and the row set from QueryRows is released as a whole
 * through FreeProws, while locally built rows allocate their own HGlobal buffers and free them in
 * Free. COM wrappers and raw interface pointers are released in a finally block on every return
 * path.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
  /// <summary>
  /// The ADXMapi class provides wrappers for MAPI functions. 
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(false)]
  internal partial class ADXMapi
  {
    /// <summary>
    /// Keeps callers from creating instances; the members shown here are all static.
    /// </summary>
    private ADXMapi() { }

    /// <summary>
    /// Returns the current MAPI profile name.
    /// </summary>
    /// <returns>The MAPI profile name.</returns>
    public static string GetProfileName()
    {
      IMAPITable iMapiTable = null;
      IMAPISession iMapiSession = null;
      // Stays empty when logon, the status table or the row query returns a nonzero MAPI result,
      // so callers get an empty string for those failures.
      string profileName = string.Empty;
      IntPtr lpTablePtr = IntPtr.Zero;
      IntPtr lpMapiSession = IntPtr.Zero;
      IntPtr lpRowSet = IntPtr.Zero;
      try
      {
        // MAPI_EXTENDED | MAPI_ALLOW_OTHERS
        if (MAPILogonEx(0, string.Empty, string.Empty, 40, out lpMapiSession) != 0)
          return profileName;
        // Wraps the raw session pointer in a runtime callable wrapper; the outer finally releases
        // the wrapper and the raw pointer separately.
        iMapiSession = (IMAPISession)Marshal.GetObjectForIUnknown(lpMapiSession);
        if (iMapiSession != null)
        {
          if (iMapiSession.GetStatusTable(0, out lpTablePtr) != 0)
            return profileName;
          iMapiTable = (IMAPITable)Marshal.GetObjectForIUnknown(lpTablePtr);
          if (iMapiTable != null)
          {
            int count = 0;
            // Asks for exactly the reported row count, so all status rows arrive in one QueryRows
            // call; if either call fails the name stays empty.
            if (iMapiTable.GetRowCount(0, out count) == 0 && iMapiTable.QueryRows(count, 0, out lpRowSet) == 0)
            {
              uint ul = 0;
              // Assigned before the try because the language requires definite assignment before
              // the finally block reads it.
              SRowSet rowSet = SRowSet.Empty;
              try
              {
                rowSet = new SRowSet(lpRowSet);
                for (int i = 0; i < rowSet.rows.Length; i++)
                {
                  // The resource type and name are reset for each row, so values from an earlier
                  // row cannot satisfy the check for this one.
                  ul = 0;
                  SRow row = rowSet.rows[i];
                  profileName = string.Empty;
                  for (int j = 0; j < row.columns.Length; j++)
                  {
                    // Both the ANSI and the Unicode display-name tags are accepted, and each is
                    // read through its matching string accessor.
                    if (row.columns[j].ulPropTag == ADXMapiTags.PR_DISPLAY_NAME)
                      profileName = row.columns[j].lpszA;
                    else if (row.columns[j].ulPropTag == ADXMapiTags.PR_DISPLAY_NAME_W)
                      profileName = row.columns[j].lpszW;
                    else if (row.columns[j].ulPropTag == ADXMapiTags.PR_RESOURCE_TYPE)
                      ul = row.columns[j].ul;
                  }

                  // Stops at the first row whose resource type is 39 and that has a non-empty
                  // name; if no row matches, profileName keeps the name from the last row scanned,
                  // which may be empty.
                  if (ul == 39 && profileName != string.Empty)
                    break;
                }
              }
              finally
              {
                // Row frees return at once for MAPI-owned rows, so their memory is released by the
                // single FreeProws call in rowSet.Free.
                for (int i = 0; i < rowSet.rows.Length; i++)
                  rowSet.rows[i].Free();

                rowSet.Free();
              }
            }
          }
        }
      }
      finally
      {
        // Each wrapper is released before its raw pointer, and the table before the session that
        // produced it.
        if (iMapiTable != null) Marshal.ReleaseComObject(iMapiTable);
        if (lpTablePtr != IntPtr.Zero) Marshal.Release(lpTablePtr);

        if (iMapiSession != null) Marshal.ReleaseComObject(iMapiSession);
        if (lpMapiSession != IntPtr.Zero) Marshal.Release(lpMapiSession);
      }
      return profileName;
    }

    /// <summary>
    /// The decorated stdcall export names carry the argument byte size, and the string parameters
    /// are marshaled as wide strings whatever CharSet says.
    /// </summary>
    [DllImport("MAPI32.DLL", EntryPoint = "MAPILogonEx@20", CharSet = CharSet.Auto)]
    private static extern int MAPILogonEx(uint ulUIParam, [MarshalAs(UnmanagedType.LPWStr)]string lpszProfileName, [MarshalAs(UnmanagedType.LPWStr)]string lpszPassword, uint flFlags, out IntPtr lppSession);
    [DllImport("MAPI32.DLL", EntryPoint = "FreeProws@4", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Auto)]
    private static extern void FreeProws(IntPtr prows);
    [DllImport("MAPI32.DLL", EntryPoint = "MAPIFreeBuffer@4", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Auto)]
    private static extern void MAPIFreeBuffer(IntPtr lpBuffer);

    /// <summary>
    /// Mirrors a 16-byte native property value: the tag at offset 0, padding at 4, and a union at 8
    /// that every value member overlays, so the tag's type decides which member is meaningful.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 16, Pack = 1)]
    private struct SPropValue
    {
      // byte offset
      [FieldOffset(0)]public ADXMapiTags ulPropTag;
      [FieldOffset(4)]public uint dwAlignPad;
      // 8..16 reserves up to 4 bytes up to 8 bytes of data returned
      [FieldOffset(8)]public short i;
      [FieldOffset(8)]public int l;
      [FieldOffset(8)]public uint ul;
      [FieldOffset(8), MarshalAs(UnmanagedType.R4)]public float flt;
      [FieldOffset(8), MarshalAs(UnmanagedType.R8)]public double dbl;
      [FieldOffset(8), MarshalAs(UnmanagedType.Bool)]public bool b;
      [FieldOffset(8)]public CURRENCY cur;
      [FieldOffset(8), MarshalAs(UnmanagedType.R8)]public double at;
      [FieldOffset(8)]public FILETIME ft;
      // PtrSz
      [FieldOffset(8)]public IntPtr ptr;
      [FieldOffset(8)]public Int64 li;
      [FieldOffset(8)]public SShortArray MVi;
      [FieldOffset(8)]public SLongArray MVI;
      [FieldOffset(8)]public SRealArray MVflt;
      [FieldOffset(8)]public SDoubleArray MVdbl;
      [FieldOffset(8)]public SCurrencyArray MVcur;
      [FieldOffset(8)]public SAppTimeArray MVat;
      [FieldOffset(8)]public SDateTimeArray MVft;
      [FieldOffset(8)]public SBinaryArray MVbin;
      [FieldOffset(8)]public SLPSTRArray MVszA;
      [FieldOffset(8)]public SWStringArray MVszW;
      [FieldOffset(8)]public SGuidArray MVguid;
      [FieldOffset(8)]public SLargeIntegerArray MVli;
      [FieldOffset(8)]public UInt32 err;
      [FieldOffset(8)]public int x;
      // byte: 12 offset
      [FieldOffset(12)]public IntPtr ptrArray;

      /// <summary>
      /// Reads ptr as a null-terminated ANSI string; the caller must pick the accessor that matches
      /// the tag's string type.
      /// </summary>
      public string lpszA
      {
        get { return Marshal.PtrToStringAnsi(ptr); }
      }

      public string lpszW
      {
        get { return Marshal.PtrToStringUni(ptr); }
      }

      public string lpsz
      {
        get { return Marshal.PtrToStringAuto(ptr); }
      }

      public static SPropValue Empty
      {
        get { return new SPropValue(); }
      }

      /// <summary>
      /// Chooses ptr or ptrArray by the low 16 bits of the tag; for example, a tag whose low word
      /// is 0x101F takes the multi-valued branch and frees ptrArray. Types outside the listed cases
      /// free nothing, and any exception from the release is swallowed.
      /// </summary>
      public void Free()
      {
        bool flagCheck = false;
        try
        {
          switch ((uint)ulPropTag & 0xffff)
          {
            case 0x001F: // PT_UNICODE
            case 0x0048: // PT_CLSID
            case 0x0102: // PT_BINARY
              if (ptr != IntPtr.Zero)
              {
                Marshal.FreeHGlobal(ptr);
                flagCheck = true;
              }
              break;

            case 0x1002: // PT_MV_I2
            case 0x1003: // PT_MV_LONG
            case 0x1004: // PT_MV_R4
            case 0x1005: // PT_MV_DOUBLE
            case 0x1006: // PT_MV_CURRENCY
            case 0x1007: // PT_MV_APPTIME
            case 0x1014: // PT_MV_I8
            case 0x101E: // PT_MV_STRING8
            case 0x101F: // PT_MV_UNICODE
            case 0x1040: // PT_MV_SYSTIME
            case 0x1048: // PT_MV_CLSID
            case 0x1102: // PT_MV_BINARY
              if (ptrArray != IntPtr.Zero)
              {
                Marshal.FreeHGlobal(ptrArray);
                flagCheck = true;
              }
              break;
          }
        }
        catch
        {
        }
        finally
        {
          // Pointers are cleared only after a release, so a second Free finds zero and frees
          // nothing.
          if (flagCheck)
          {
            ptr = IntPtr.Zero;
            ptrArray = IntPtr.Zero;
          }
        }
      }
    }

    /// <summary>
    /// Managed view of a native row: a 12-byte block holding a reserved 32-bit value at offset 0,
    /// the column count at 4 and a pointer to the 16-byte property values at 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct SRow
    {
      /// <summary>
      /// Marks rows whose memory belongs to MAPI; Free leaves those untouched.
      /// </summary>
      private bool fromMapi;
      public SPropValue[] columns;
      private IntPtr lpsRowPtr;
      private IntPtr lpPropsPtr;

      public SRow(SPropValue[] columns)
      {
        fromMapi = false;
        this.columns = columns;
        lpsRowPtr = IntPtr.Zero;
        lpPropsPtr = IntPtr.Zero;
        Initialize();
      }

      public SRow(int columnCount)
      {
        fromMapi = false;
        columns = new SPropValue[columnCount];
        lpsRowPtr = IntPtr.Zero;
        lpPropsPtr = IntPtr.Zero;
        Initialize();
      }

      /// <summary>
      /// Writes the row header at basePtr, in memory the caller owns, instead of allocating a new
      /// 12-byte block.
      /// </summary>
      public SRow(IntPtr basePtr, int columnCount)
      {
        fromMapi = false;
        columns = new SPropValue[columnCount];
        lpsRowPtr = basePtr;
        lpPropsPtr = IntPtr.Zero;
        Initialize();
      }

      /// <summary>
      /// Wraps a row owned by MAPI and copies each 16-byte property value out of its buffer. Free
      /// leaves this row to MAPI, which releases it together with its row set.
      /// </summary>
      public SRow(IntPtr lpRow)
      {
        fromMapi = true;
        lpsRowPtr = lpRow;
        // For a count of 3, the values span 48 bytes starting at the pointer read from offset 8.
        lpPropsPtr = Marshal.ReadIntPtr((IntPtr)(lpsRowPtr.ToInt32() + 8));
        columns = new SPropValue[Marshal.ReadInt32((IntPtr)(lpsRowPtr.ToInt32() + 4))];
        Type sPropValueType = typeof(SPropValue);
        for (int i = 0; i < columns.Length; i++)
          columns[i] = (SPropValue)Marshal.PtrToStructure((IntPtr)(lpPropsPtr.ToInt32() + i * 16), sPropValueType);
      }

      /// <summary>
      /// Allocates the 12-byte header unless one was supplied, zeroes the reserved field and stores
      /// the count. When there are columns, it allocates count*16 bytes, links that block at offset
      /// 8 and copies each column in. With zero columns, no value block is allocated and offset 8
      /// is not written.
      /// </summary>
      private void Initialize()
      {
        if (lpsRowPtr == IntPtr.Zero)
          lpsRowPtr = Marshal.AllocHGlobal(12);
        Marshal.WriteInt32(lpsRowPtr, 0);
        if (columns.Length > 0)
        {
          lpPropsPtr = Marshal.AllocHGlobal(columns.Length * 16);
          Marshal.WriteInt32(new IntPtr(lpsRowPtr.ToInt32() + 8), lpPropsPtr.ToInt32());
        }
        Marshal.WriteInt32(new IntPtr(lpsRowPtr.ToInt32() + 4), columns.Length);
        for (int i = 0; i < columns.Length; i++)
          Marshal.StructureToPtr(columns[i], (IntPtr)(lpPropsPtr.ToInt32() + i * 16), false);
      }

      public IntPtr NativePtr
      {
        get { return lpsRowPtr; }
      }

      public static SRow Empty
      {
        get { return new SRow(); }
      }

      /// <summary>
      /// For a locally built row, frees each column's buffer, then the value block, then the
      /// header; a MAPI-owned row or a row without a header is left alone.
      /// </summary>
      public void Free()
      {
        if (lpsRowPtr != IntPtr.Zero)
        {
          if (fromMapi)
            return;
          else
          {
            for (int i = 0; i < columns.Length; i++)
              columns[i].Free();
            Marshal.FreeHGlobal(lpPropsPtr);
            Marshal.FreeHGlobal(lpsRowPtr);
          }
        }
      }
    }

    /// <summary>
    /// Managed view of a native row set: a 32-bit row count followed by 12-byte row entries.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct SRowSet
    {
      public SRow[] rows;
      private IntPtr lpRowSetPtr;

      public SRowSet(int rowCount, int columnCount)
      {
        // A zero or negative count becomes one row, so 4 + 12 bytes are allocated; for 3 rows the
        // block is 4 + 36 = 40 bytes.
        int count = rowCount > 0 ? rowCount : 1;
        lpRowSetPtr = Marshal.AllocHGlobal(4 + 12 * count);
        rows = new SRow[count];
        Marshal.WriteInt32(lpRowSetPtr, rows.Length);
        IntPtr ptr = (IntPtr)(lpRowSetPtr.ToInt32() + 4);
        for (int i = 0; i < rows.Length; i++)
          rows[i] = new SRow((IntPtr)(ptr.ToInt32() + 12 * i), 0);
      }

      public SRowSet(IntPtr lpRows)
      {
        lpRowSetPtr = lpRows;
        // Row i starts at 4 + 12*i, so the third row (i = 2) is at offset 28.
        rows = new SRow[Marshal.ReadInt32(lpRowSetPtr)];
        for (int i = 0; i < rows.Length; i++)
          rows[i] = new SRow((IntPtr)(lpRowSetPtr.ToInt32() + 4 + i * 12));
      }

      public IntPtr NativePtr
      {
        get { return lpRowSetPtr; }
      }

      public static SRowSet Empty
      {
        get { return new SRowSet(1, 0); }
      }

      /// <summary>
      /// Hands the whole native row set to FreeProws, which also covers the MAPI-owned rows whose
      /// own Free does nothing.
      /// </summary>
      public void Free()
      {
        if (lpRowSetPtr != IntPtr.Zero)
          ADXMapi.FreeProws(lpRowSetPtr);
      }
    }
  }
}
