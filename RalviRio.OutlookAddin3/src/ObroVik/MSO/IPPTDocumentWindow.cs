/*
 * Declares the COM interface of a PowerPoint document window. It is used to read the window's
 * selection, view, presentation and panes, and to move, size, scroll, split, activate or close it.
 * It also converts between points and screen pixels. With no InterfaceType the interface is dual
 * and called through its vtable, so member order here defines each slot.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
  /// <summary>
  /// Keep members in this exact order, including the second property group and the second method
  /// group. Inserting or moving one shifts every later vtable slot.
  /// </summary>
  [ComImport]
  [Guid("91493457-5A91-11CF-8700-00AA0060263B")]
  internal interface IPPTDocumentWindow
  {
    // Properties:
    [DispId(2001)]
    object Application { [DispId(2001)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    [DispId(2002)]
    object Parent { [DispId(2002)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
    [DispId(2003)]
    object Selection { [DispId(2003)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    [DispId(2004)]
    object View { [DispId(2004)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    [DispId(2005)]
    object Presentation { [DispId(2005)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    [DispId(2006)]
    object ViewType { [DispId(2006)] get; [DispId(2006)] [param: In] set; }
    [DispId(2007)]
    object BlackAndWhite { [DispId(2007)] get; [DispId(2007)] [param: In] set; }
    [DispId(2008)]
    object Active { [DispId(2008)] get; }
    [DispId(2009)]
    object WindowState { [DispId(2009)] get; [DispId(2009)] [param: In] set; }
    /// <summary>
    /// Caption holds DispId 0, which makes it the default value for late-bound callers.
    /// </summary>
    [DispId(0)]
    string Caption { [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    [DispId(2010)]
    float Left { [DispId(2010)] get; [DispId(2010)] [param: In] set; }
    [DispId(2011)]
    float Top { [DispId(2011)] get; [DispId(2011)] [param: In] set; }
    [DispId(2012)]
    float Width { [DispId(2012)] get; [DispId(2012)] [param: In] set; }
    [DispId(2013)]
    float Height { [DispId(2013)] get; [DispId(2013)] [param: In] set; }

    // Methods:
    [DispId(2014)]
    void FitToPage();

    [DispId(2015)]
    void Activate();

    /// <summary>
    /// The C# defaults apply when a caller leaves arguments out: a bare LargeScroll() passes Down
    /// as 1 and the other three as 0. SmallScroll uses the same defaults.
    /// </summary>
    [DispId(2016)]
    void LargeScroll([In] int Down = 1, [In] int Up = 0, [In] int ToRight = 0, [In] int ToLeft = 0);

    [DispId(2017)]
    void SmallScroll([In] int Down = 1, [In] int Up = 0, [In] int ToRight = 0, [In] int ToLeft = 0);

    [DispId(2018)]
    [return: MarshalAs(UnmanagedType.Interface)]
    object NewWindow();

    [DispId(2019)]
    void Close();

    // Properties:
    [DispId(2020)]
    int HWND { [DispId(2020)] get; }
    [DispId(2021)]
    object ActivePane { [DispId(2021)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    [DispId(2022)]
    object Panes { [DispId(2022)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    [DispId(2023)]
    int SplitVertical { [DispId(2023)] get; [DispId(2023)] [param: In] set; }
    [DispId(2024)]
    int SplitHorizontal { [DispId(2024)] get; [DispId(2024)] [param: In] set; }

    // Methods:
    [DispId(2025)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    object RangeFromPoint([In] int X, [In] int Y);

    /// <summary>
    /// Converts a distance in points to screen pixels on the horizontal axis; PointsToScreenPixelsY
    /// does the same vertically.
    /// </summary>
    [DispId(2026)]
    int PointsToScreenPixelsX([In] float Points);

    [DispId(2027)]
    int PointsToScreenPixelsY([In] float Points);

    /// <summary>
    /// Start is an optional VARIANT; when the caller leaves it out, -1 is passed in its place.
    /// </summary>
    [DispId(2028)]
    void ScrollIntoView(
      [In] float Left,
      [In] float Top,
      [In] float Width,
      [In] float Height,
      [In, Optional, DefaultParameterValue(-1)] object Start);
  }
}
