/*
 * Declares the dispatch-only interface for Outlook namespace events: option pages being added for
 * a folder, and auto-discovery completing.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
  [ComVisible(false)]
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [Guid("0006308C-0000-0000-C000-000000000046")]
  public interface INameSpaceEvents
  {
    [DispId(61445)]
    void OptionsPagesAdd(object pages, object folder);

    [DispId(64557)]
    void AutoDiscoverComplete();
  }
}
