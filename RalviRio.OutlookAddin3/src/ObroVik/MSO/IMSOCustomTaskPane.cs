/*
 * Declares the COM interface of a custom task pane, through which callers read its title and
 * owners, show, size and dock it, and delete it.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
  /// <summary>
  /// No InterfaceType is given, so the interface is treated as dual and called through its vtable;
  /// members must stay in this order. DefaultMember names Title, which holds DispId 0.
  /// </summary>
  [ComVisible(false)]
  [ComImport]
  [DefaultMember("Title")]
  [Guid("000C033B-0000-0000-C000-000000000046")]
  public interface IMSOCustomTaskPane
  {
    // Properties:
    [DispId(0)]
    string Title { [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    [DispId(1)]
    object Application { [DispId(1)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    [DispId(2)]
    object Window { [DispId(2)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    [DispId(3)]
    bool Visible { [DispId(3)] get; [DispId(3)] [param: In] set; }
    [DispId(4)]
    object ContentControl { [DispId(4)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    [DispId(5)]
    int Height { [DispId(5)] get; [DispId(5)] [param: In] set; }
    [DispId(6)]
    int Width { [DispId(6)] get; [DispId(6)] [param: In] set; }
    [DispId(7)]
    ADXCTPDockPosition DockPosition { [DispId(7)] get; [DispId(7)] [param: In] set; }
    [DispId(8)]
    ADXCTPDockPositionRestrict DockPositionRestrict { [DispId(8)] get; [DispId(8)] [param: In] set; }

    // Methods:
    [DispId(9)]
    void Delete();

  }
}
