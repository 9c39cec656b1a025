/*
 * Receives Excel chart events through explicit IExcelChartEvents members and forwards each one to
 * a Process* method of the ADXExcelWorksheetEvents wrapper. Subscribing and unsubscribing are
 * inherited from ADXXlWorksheetEvents_BaseLogic. Each handler wraps the call in try and reports
 * any exception to module.DoError after ADXExternalException.Wrap. None of these events carries a
 * COM object argument, so unlike the worksheet sink, nothing is released in finally.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.MSO
{
  //ChartEvents
  [ClassInterface(ClassInterfaceType.None)]
  [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "Can be so")]
  [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Can be so")]
  public sealed class ADXXlChartEvents_SinkHelper : ADXXlWorksheetEvents_BaseLogic,
    IExcelChartEvents
  {
    /// <summary>
    /// Created by the ADXExcelWorksheetEvents constructor, which passes itself as wrapper so that
    /// every callback lands on its overrides.
    /// </summary>
    internal ADXXlChartEvents_SinkHelper(ADXAddinModule module, ADXExcelWorksheetEvents wrapper)
      : base(module, wrapper)
    {
    }

    ~ADXXlChartEvents_SinkHelper()
    {
      Dispose();
    }

    /// <summary>
    /// The base ConnectTo parses this string with new Guid inside its try block; a string that does
    /// not parse is caught there, and the connection simply fails.
    /// </summary>
    internal override string GetGuid()
    {
      return "0002440F-0000-0000-C000-000000000046";
    }

    void IExcelChartEvents.Activate()
    {
      try
      {
        this.wrapper.ProcessActivate();
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    void IExcelChartEvents.Deactivate()
    {
      try
      {
        this.wrapper.ProcessDeactivate();
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    void IExcelChartEvents.Resize()
    {
      try
      {
        this.wrapper.ProcessResize();
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    /// <summary>
    /// The button, shift and coordinate values are passed through unchanged; no range check is made
    /// here.
    /// </summary>
    void IExcelChartEvents.MouseDown(int button, int shift, int x, int y)
    {
      try
      {
        this.wrapper.ProcessMouseDown(button, shift, x, y);
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    void IExcelChartEvents.MouseUp(int button, int shift, int x, int y)
    {
      try
      {
        this.wrapper.ProcessMouseUp(button, shift, x, y);
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    void IExcelChartEvents.MouseMove(int button, int shift, int x, int y)
    {
      try
      {
        this.wrapper.ProcessMouseMove(button, shift, x, y);
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    /// <summary>
    /// The chart event has no target object, so null is passed; an override of
    /// ProcessBeforeRightClick shared with the worksheet sink receives a null target when the call
    /// comes from here.
    /// </summary>
    void IExcelChartEvents.BeforeRightClick(ref bool cancel)
    {
      try
      {
        var e = new ADXCancelEventArgs();
        this.wrapper.ProcessBeforeRightClick(null, e);
        cancel = e.Cancel;
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    void IExcelChartEvents.DragPlot()
    {
      try
      {
        this.wrapper.ProcessDragPlot();
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    void IExcelChartEvents.DragOver()
    {
      try
      {
        this.wrapper.ProcessDragOver();
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Can be so")]
    void IExcelChartEvents.BeforeDoubleClick(int elementID, int arg1, int arg2, ref bool cancel)
    {
      try
      {
        var e = new ADXCancelEventArgs();
        // Here target is always null and the three values come from the chart event, while the
        // worksheet sink calls the same method with its target object and three zeros.
        this.wrapper.ProcessBeforeDoubleClick(null, elementID, arg1, arg2, e);
        cancel = e.Cancel;
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    void IExcelChartEvents.Select(int elementID, int arg1, int arg2)
    {
      try
      {
        this.wrapper.ProcessSelect(elementID, arg1, arg2);
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    void IExcelChartEvents.SeriesChange(int seriesIndex, int pointIndex)
    {
      try
      {
        // Both indices are forwarded exactly as the event supplies them.
        this.wrapper.ProcessSeriesChange(seriesIndex, pointIndex);
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    void IExcelChartEvents.Calculate()
    {
      try
      {
        // Like Activate and Deactivate, this event has no arguments, so the handler only forwards
        // the call and reports errors.
        this.wrapper.ProcessCalculate();
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }
  }
}
