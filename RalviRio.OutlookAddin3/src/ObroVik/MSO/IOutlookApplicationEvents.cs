/*
 * Declares the dispatch-only event interface through which Outlook reports item sending, new mail,
 * reminders, option pages, startup and quit to a sink. ItemSend takes cancel by reference, so the
 * handler can write a value back.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
  [ComVisible(false)]
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [Guid("0006304E-0000-0000-C000-000000000046")]
  public interface IOutlookApplicationEvents
  {
    // Methods:
    [DispId(61442)]
    void ItemSend(object item, ref bool cancel);

    [DispId(61443)]
    void NewMail();

    [DispId(61444)]
    void Reminder(object item);

    [DispId(61445)]
    void OptionsPagesAdd(object pages);

    [DispId(61446)]
    void Startup();

    [DispId(61447)]
    void Quit();
  }
}
