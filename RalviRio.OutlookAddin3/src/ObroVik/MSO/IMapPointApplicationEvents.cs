/*
 * Declares the dispatch-only event interface a sink implements to receive new, open, quit, save
 * and close notifications from a MapPoint application.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
  [ComVisible(false)]
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [Guid("91848759-5033-4956-8E9C-B840F11C6045")]
  public interface IMapPointApplicationEvents
  {
    // Methods:
    [DispId(100930817)]
    void New();

    [DispId(100930818)]
    void Open();

    [DispId(100930819)]
    void Quit();

    /// <summary>
    /// The ref cancel lets the handler hand a value back to the application.
    /// </summary>
    [DispId(100930820)]
    void BeforeSave(bool saveAsUI,
        ref bool cancel);
    
    [DispId(100930821)]
    void BeforeClose
        (ref bool cancel);
  }
}
