/*
 * Routes Excel sheet events from COM to a subclass's Process* overrides by choosing, at connect
 * time, between two sink helpers built up front. The constructor creates an
 * ADXXlWorksheetEvents_SinkHelper and an ADXXlChartEvents_SinkHelper, both bound to the same
 * module and to this wrapper. ConnectTo queries the given COM object for two interface IDs, points
 * sinkHelper at the helper that matches, and lets that helper subscribe. RemoveConnection clears
 * the probe flags and detaches the active helper, and Dispose disposes both helpers. The helpers
 * call back into the abstract and virtual Process* methods, so a subclass supplies the handling
 * while the helpers do the COM wiring and error reporting.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace ObroVik.MSO
{
  [SuppressMessage("Microsoft.Usage", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Can be so")]
  [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Can be so")]
  [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1649:FileHeaderFileNameDocumentationMustMatchFileName", Justification = "Can be so")]
  public abstract class ADXExcelWorksheetEvents : IDisposable
  {
    //a flag to indicate whether Free has been already called
    private bool disposed;
    /// <summary>
    /// Points to sheetSinkHelper or chartSinkHelper while a connection is active, and is null
    /// otherwise; WorksheetObj and IsConnected both read through it.
    /// </summary>
    private ADXXlWorksheetEvents_BaseLogic sinkHelper;
    private ADXXlWorksheetEvents_SinkHelper sheetSinkHelper;
    private ADXXlChartEvents_SinkHelper chartSinkHelper;
    private ADXAddinModule module;
    /// <summary>
    /// isChart and isWorksheet hold the result of the last ConnectTo probe; RemoveConnection sets
    /// both back to false before each new probe.
    /// </summary>
    private bool isChart;
    private bool isWorksheet;

    public ADXExcelWorksheetEvents(ADXAddinModule module)
    {
      // A null module is rejected here because ConnectTo reads module.HostType and both helpers
      // are built with this module.
      if (module == null)
      {
        throw new ApplicationException("The reference is not set to an instance of the ADXAddinModule class.");
      }

      this.module = module;
      this.sinkHelper = null;
      // Both helpers are created once and reused across connections; ConnectTo only switches
      // sinkHelper between them.
      this.sheetSinkHelper = new ADXXlWorksheetEvents_SinkHelper(module, this);
      this.chartSinkHelper = new ADXXlChartEvents_SinkHelper(module, this);
    }

    ~ADXExcelWorksheetEvents()
    {
      Dispose();
    }

    public void Dispose()
    {
      // Take yourself off of the Finalization queue 
      // to prevent finalization code for this object
      // from executing a second time.
      Free();
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// disposed is set before the helpers are disposed, so a second call (Dispose followed by the
    /// finalizer) does nothing. Each helper's own Dispose removes its connection.
    /// </summary>
    private void Free()
    {
      if (!this.disposed)
      {
        this.disposed = true;
        if (this.sheetSinkHelper != null)
          this.sheetSinkHelper.Dispose();
        if (this.chartSinkHelper != null)
          this.chartSinkHelper.Dispose();
      }
    }

    public object WorksheetObj
    {
      get
      {
        if (this.sinkHelper != null)
        {
          return this.sinkHelper.WorksheetObj;
        }

        return null;
      }
    }

    public ADXAddinModule Module
    {
      get
      {
        return this.module;
      }
    }

    public bool IsConnected
    {
      get
      {
        return (this.sinkHelper != null) && this.sinkHelper.IsConnected;
      }
    }

    public bool ConnectTo(object xlWorksheet, bool eventClassReleasesComObject)
    {
      // Any earlier connection is dropped first, so a failed call leaves the wrapper disconnected
      // rather than still attached to the previous object.
      this.RemoveConnection();

      // For a non-Excel host or a null object, the method skips probing and returns false.
      if ((xlWorksheet != null) && (this.module.HostType == ADXOfficeHostApp.ohaExcel))
      {
        IntPtr iUnknown = IntPtr.Zero;
        IntPtr iWorkSheet = IntPtr.Zero;
        Guid GuidWorkSheet;

        try
        {
          GuidWorkSheet = new Guid("000208D8-0000-0000-C000-000000000046");
          iUnknown = Marshal.GetIUnknownForObject(xlWorksheet);
          // The returned HRESULT is not checked; a failed query leaves iWorkSheet at IntPtr.Zero,
          // and that value alone decides isWorksheet. An exception is caught below and also leaves
          // the flag false.
          Marshal.QueryInterface(iUnknown, ref GuidWorkSheet, out iWorkSheet);

          if (iWorkSheet != IntPtr.Zero)
          {
            this.isWorksheet = true;
          }
        }
        catch
        {
        }
        finally
        {
          // The references taken by GetIUnknownForObject and QueryInterface are both released
          // here, so the probe does not hold the object's COM interfaces.
          if (iUnknown != IntPtr.Zero)
          {
            Marshal.Release(iUnknown);
          }

          if (iWorkSheet != IntPtr.Zero)
          {
            Marshal.Release(iWorkSheet);
          }
        }

        // The second interface ID is tried only when the first one did not match. For example, an
        // object that answers only the second query ends with isWorksheet false and isChart true,
        // and is connected through chartSinkHelper.
        if (!this.isWorksheet)
        {
          try
          {
            GuidWorkSheet = new Guid("000208D6-0000-0000-C000-000000000046");
            iUnknown = Marshal.GetIUnknownForObject(xlWorksheet);
            Marshal.QueryInterface(iUnknown, ref GuidWorkSheet, out iWorkSheet);

            if (iWorkSheet != IntPtr.Zero)
            {
              this.isChart = true;
            }
          }
          catch
          {
          }
          finally
          {
            if (iUnknown != IntPtr.Zero)
            {
              Marshal.Release(iUnknown);
            }

            if (iWorkSheet != IntPtr.Zero)
            {
              Marshal.Release(iWorkSheet);
            }
          }
        }

        // eventClassReleasesComObject is passed on as the helper's ownership flag, so the helper
        // releases the COM object when it removes the connection. If neither probe matched,
        // sinkHelper stays null and the method falls through to return false.
        if (this.isWorksheet)
        {
          this.sinkHelper = this.sheetSinkHelper;
          return this.sinkHelper.ConnectTo(xlWorksheet, eventClassReleasesComObject);
        }
        else if (this.isChart)
        {
          this.sinkHelper = this.chartSinkHelper;
          return this.sinkHelper.ConnectTo(xlWorksheet, eventClassReleasesComObject);
        }
      }

      return false;
    }

    public void RemoveConnection()
    {
      this.isChart = false;
      this.isWorksheet = false;

      if (this.sinkHelper != null)
      {
        this.sinkHelper.RemoveConnection();
        this.sinkHelper = null;
      }
    }

    /// <summary>
    /// The pivot table handlers are virtual with empty bodies, so a subclass overrides only the
    /// ones it needs; the members below are abstract and every one must be implemented.
    /// </summary>
    public virtual void ProcessPivotTableAfterValueChange(object targetPivotTable, object targetRange)
    {
    }

    public virtual void ProcessPivotTableBeforeAllocateChanges(object targetPivotTable, int valueChangeStart, int valueChangeEnd, ADXCancelEventArgs e)
    {
    }

    public virtual void ProcessPivotTableBeforeCommitChanges(object targetPivotTable, int valueChangeStart, int valueChangeEnd, ADXCancelEventArgs e)
    {
    }

    public virtual void ProcessPivotTableBeforeDiscardChanges(object targetPivotTable, int valueChangeStart, int valueChangeEnd)
    {
    }

    public virtual void ProcessPivotTableChangeSync(object target)
    {
    } 

    /// <summary>
    /// The worksheet helper calls SelectionChange, Change, FollowHyperlink and the pivot members.
    /// The chart helper calls the mouse, drag, Select and SeriesChange members. Activate,
    /// Deactivate, Calculate, BeforeDoubleClick and BeforeRightClick come from both helpers, and
    /// the chart helper passes a null target.
    /// </summary>
    public abstract void ProcessSelectionChange(object target);
    public abstract void ProcessBeforeDoubleClick(object target, int elementID, int arg1, int arg2, ADXCancelEventArgs e);
    public abstract void ProcessBeforeRightClick(object target, ADXCancelEventArgs e);
    public abstract void ProcessActivate();
    public abstract void ProcessDeactivate();
    public abstract void ProcessCalculate();
    public abstract void ProcessChange(object target);
    public abstract void ProcessFollowHyperlink(object target);
    public abstract void ProcessPivotTableUpdate(object target);
    public abstract void ProcessResize();
    public abstract void ProcessMouseDown(int button, int shift, int x, int y);
    public abstract void ProcessMouseUp(int button, int shift, int x, int y);
    public abstract void ProcessMouseMove(int button, int shift, int x, int y);
    public abstract void ProcessDragPlot();
    public abstract void ProcessDragOver();
    public abstract void ProcessSelect(int elementID, int arg1, int arg2);
    public abstract void ProcessSeriesChange(int seriesIndex, int pointIndex);
  }
}
