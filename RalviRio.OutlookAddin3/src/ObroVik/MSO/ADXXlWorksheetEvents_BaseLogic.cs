/*
 * Manages one COM connection-point subscription from this sink to an Excel sheet object; the
 * worksheet and chart sinks share this logic and supply the interface ID through GetGuid.
 * ConnectTo removes any earlier subscription, finds the connection point for that ID on the
 * object, and calls Advise with this instance. RemoveConnection calls Unadvise with the stored
 * cookie and releases the references. Both methods run under lock(this), and Dispose ends the
 * subscription only once.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

namespace ObroVik.MSO
{
  //events from Excel
  [ClassInterface(ClassInterfaceType.None)]
  public abstract class ADXXlWorksheetEvents_BaseLogic :
    IDisposable
  {
    //a flag to indicate whether Free has been already called
    private bool disposed;

    private IConnectionPointContainer oConnPointContainer;
    private IConnectionPoint m_oConnectionPoint;
    /// <summary>
    /// Cookie returned by Advise; zero means there is no active subscription, and RemoveConnection
    /// uses this value as its guard.
    /// </summary>
    private int m_Cookie;
    private object xlWorksheetObj;
    protected ADXAddinModule module;
    private bool connected;
    protected ADXExcelWorksheetEvents wrapper;
    /// <summary>
    /// Copied from ConnectTo's own argument; when it is true, RemoveConnection also releases the
    /// sheet object through Marshal.ReleaseComObject.
    /// </summary>
    private bool owner4Folder;

    internal abstract string GetGuid();

    internal ADXXlWorksheetEvents_BaseLogic(ADXAddinModule module, ADXExcelWorksheetEvents wrapper)
    {
      this.oConnPointContainer = null;
      this.m_oConnectionPoint = null;
      this.m_Cookie = 0;
      this.module = module;
      this.xlWorksheetObj = null;
      this.wrapper = wrapper;
    }

    public void Dispose()
    {
      // Take yourself off of the Finalization queue 
      // to prevent finalization code for this object
      // from executing a second time.
      Free();
      GC.SuppressFinalize(this);
    }

    private void Free()
    {
      if (!this.disposed)
      {
        this.RemoveConnection();
        this.disposed = true;
      }
    }

    internal object WorksheetObj
    {
      get
      {
        return this.xlWorksheetObj;
      }
    }

    internal bool IsConnected
    {
      get
      {
        return this.connected;
      }
    }

    internal bool ConnectTo(object xlWorksheet, bool own)
    {
      // The host check comes before RemoveConnection, so calling this under another host leaves
      // any existing subscription in place.
      if (this.module.HostType != ADXOfficeHostApp.ohaExcel)
      {
        return false;
      }

      this.RemoveConnection();

      lock (this)
      {
        try
        {
          this.xlWorksheetObj = xlWorksheet;

          if (this.xlWorksheetObj != null)
          {
            this.owner4Folder = own;
            Guid pEvents = new Guid(this.GetGuid());
            // A failed cast or a failed FindConnectionPoint throws and is caught below; connected
            // then stays false, as RemoveConnection left it.
            this.oConnPointContainer = (IConnectionPointContainer)xlWorksheet;
            this.oConnPointContainer.FindConnectionPoint(ref pEvents, out this.m_oConnectionPoint);

            if (this.m_oConnectionPoint != null)
            {
              this.m_oConnectionPoint.Advise(this, out this.m_Cookie);
              // connected becomes true only for a positive cookie.
              this.connected = this.m_Cookie > 0;
            }

            // Only this field is cleared; it refers to the same object as xlWorksheetObj, which is
            // still held.
            this.oConnPointContainer = null;
          }
        }
        catch
        {
        }
      }

      return this.connected;
    }

    internal void RemoveConnection()
    {
      lock (this)
      {
        try
        {
          // Unadvise and the releases happen only when there is a live cookie and a connection
          // point. The finally block sets the cookie to zero, so a second call skips them.
          if ((this.m_Cookie != 0) && (this.m_oConnectionPoint != null))
          {
            this.m_oConnectionPoint.Unadvise(this.m_Cookie);
            Marshal.ReleaseComObject(this.m_oConnectionPoint);

            if (this.owner4Folder)
            {
              Marshal.ReleaseComObject(this.xlWorksheetObj);
            }
          }
        }
        catch
        {
        }
        finally
        {
          this.m_Cookie = 0;
          this.connected = false;
          this.owner4Folder = false;
          this.xlWorksheetObj = null;
        }
      }
    }
  }
}
