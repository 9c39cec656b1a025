/*
 * Declares the dispatch-only event interface for an Outlook item. It covers opening, reading,
 * writing, sending, replying, forwarding, closing, property changes, name checks and attachments.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
  /// <summary>
  /// The DispIds are not in ascending order here. That does no harm for a dispatch interface,
  /// because Invoke matches by number, not by position.
  /// </summary>
  [ComVisible(false)]
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [Guid("0006303A-0000-0000-C000-000000000046")]
  public interface IOutlookItemEvents
  {
    // Methods:
    [DispId(61443)]
    void Open(ref bool cancel);

    /// <summary>
    /// Like several handlers here, this one takes cancel by reference so the handler can write a
    /// value back to Outlook.
    /// </summary>
    [DispId(61446)]
    void CustomAction(object action, object response, ref bool cancel);

    /// <summary>
    /// Property names arrive as null-terminated wide strings rather than BSTRs.
    /// </summary>
    [DispId(61448)]
    void CustomPropertyChange([MarshalAs(UnmanagedType.LPWStr)] string name);

    [DispId(62568)]
    void Forward(object forward, ref bool cancel);

    [DispId(61444)]
    void Close(ref bool cancel);

    [DispId(61449)]
    void PropertyChange([MarshalAs(UnmanagedType.LPWStr)] string name);

    [DispId(61441)]
    void Read();

    [DispId(62566)]
    void Reply(object response, ref bool cancel);

    [DispId(62567)]
    void ReplyAll(object response, ref bool cancel);

    [DispId(61445)]
    void Send(ref bool cancel);

    [DispId(61442)]
    void Write(ref bool cancel);

    [DispId(61450)]
    void BeforeCheckNames(ref bool cancel);

    [DispId(61451)]
    void AttachmentAdd(object attachment);

    [DispId(61452)]
    void AttachmentRead(object attachment);

    [DispId(61453)]
    void BeforeAttachmentSave(object attachment, ref bool cancel);
  }
}
