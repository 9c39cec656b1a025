/*
 * Declares two dispatch-only COM event interfaces that a sink implements to receive events from
 * MSForms text box and toggle button controls. Both are IDispatch interfaces, so the control calls
 * each handler through Invoke by the number in its DispId. The number selects the handler, not the
 * method name or its position. Each parameter list must still match what the control sends. The
 * two interfaces share all other members with the same DispIds. Only the text box has
 * DropButtonClick, and only the toggle button has Click. Cancel, effect, keyCode and keyAscii
 * arrive as plain objects, not as by-ref values.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
  /// <summary>
  /// ComImport with this GUID binds the declaration to an existing COM interface. ComVisible(false)
  /// keeps it out of any type library exported from this assembly.
  /// </summary>
  [ComVisible(false)]
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [Guid("8BD21D12-EC42-11CE-9E0D-00AA006002F3")]
  public interface IMSFormsTextBoxEvents
  {
    // Methods:
    [DispId(3)]
    void BeforeDragOver(
      object cancel,
      object data,
      float x,
      float y,
      ADXDragState dragState,
      object effect,
      short shift);

    [DispId(4)]
    void BeforeDropOrPaste(
      object cancel,
      ADXAction action,
      object data,
      float x,
      float y,
      object effect,
      short shift);

    [DispId(2)]
    void Change();

    [DispId(-601)]
    void DblClick(object cancel);

    [DispId(2002)]
    void DropButtonClick();

    /// <summary>
    /// Carries the control's error details. The source and help file strings are marshalled as
    /// null-terminated wide strings rather than BSTRs.
    /// </summary>
    [DispId(-608)]
    void Error(
      short number,
      object description,
      long sCode,
      [MarshalAs(UnmanagedType.LPWStr)] string source,
      [MarshalAs(UnmanagedType.LPWStr)] string helpFile,
      long helpContext,
      object cancelDisplay);

    [DispId(-602)]
    void KeyDown(
      object keyCode,
      short shift);

    [DispId(-603)]
    void KeyPress(object keyAscii);

    [DispId(-604)]
    void KeyUp(
      object keyCode,
      short shift);

    [DispId(-605)]
    void MouseDown(
      short button,
      short shift,
      float x,
      float y);

    [DispId(-606)]
    void MouseMove(
      short button,
      short shift,
      float x,
      float y);

    [DispId(-607)]
    void MouseUp(
      short button,
      short shift,
      float x,
      float y);

  }

  [ComVisible(false)]
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [Guid("8BD21D62-EC42-11CE-9E0D-00AA006002F3")]
  public interface IMSFormsToggleButtonEvents
  {
    // Methods:
    [DispId(3)]
    void BeforeDragOver(
      object cancel,
      object data,
      float x,
      float y,
      ADXDragState dragState,
      object effect,
      short shift);

    [DispId(4)]
    void BeforeDropOrPaste(
      object cancel,
      ADXAction action,
      object data,
      float x,
      float y,
      object effect,
      short shift);

    [DispId(2)]
    void Change();

    [DispId(-610)]
    void Click();

    [DispId(-601)]
    void DblClick(object cancel);

    [DispId(-608)]
    void Error(
      short number,
      object description,
      long sCode,
      [MarshalAs(UnmanagedType.LPWStr)] string source,
      [MarshalAs(UnmanagedType.LPWStr)] string helpFile,
      long helpContext,
      object cancelDisplay);

    [DispId(-602)]
    void KeyDown(
      object keyCode,
      short shift);

    [DispId(-603)]
    void KeyPress(object keyAscii);

    [DispId(-604)]
    void KeyUp(
      object keyCode,
      short shift);

    [DispId(-605)]
    void MouseDown(
      short button,
      short shift,
      float x,
      float y);

    [DispId(-606)]
    void MouseMove(
      short button,
      short shift,
      float x,
      float y);

    [DispId(-607)]
    void MouseUp(
      short button,
      short shift,
      float x,
      float y);

  }
}
