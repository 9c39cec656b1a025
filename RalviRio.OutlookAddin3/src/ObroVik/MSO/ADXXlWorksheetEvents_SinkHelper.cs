/*
 * Receives Excel worksheet events through explicit IExcelWorksheetEvents members and forwards each
 * one to a Process* method of the ADXExcelWorksheetEvents wrapper. The subscription itself is
 * managed by ADXXlWorksheetEvents_BaseLogic, using the ID from GetGuid. Every handler catches
 * exceptions from the wrapper and reports them to module.DoError, wrapped by
 * ADXExternalException.Wrap. Handlers whose events pass COM objects give those objects to
 * Globals.ReleaseComObject in finally. Cancelable handlers copy ADXCancelEventArgs.Cancel back
 * into the ref parameter.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.MSO
{
  //WorksheetEvents
  [ClassInterface(ClassInterfaceType.None)]
  [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors", Justification = "Can be so")]
  [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Can be so")]
  public sealed class ADXXlWorksheetEvents_SinkHelper : ADXXlWorksheetEvents_BaseLogic,
    IExcelWorksheetEvents
  {
    /// <summary>
    /// Created by the ADXExcelWorksheetEvents constructor, which passes itself as wrapper.
    /// </summary>
    internal ADXXlWorksheetEvents_SinkHelper(ADXAddinModule module, ADXExcelWorksheetEvents wrapper)
      : base(module, wrapper)
    {
    }

    ~ADXXlWorksheetEvents_SinkHelper()
    {
      Dispose();
    }

    /// <summary>
    /// This string is parsed in the base ConnectTo; it selects which connection point this sink
    /// subscribes to.
    /// </summary>
    internal override string GetGuid()
    {
      return "00024411-0000-0000-C000-000000000046";
    }

    void IExcelWorksheetEvents.SelectionChange(object target)
    {
      try
      {
        this.wrapper.ProcessSelectionChange(target);
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        // This runs in finally, so target reaches Globals.ReleaseComObject whether the wrapper
        // returns normally or throws.
        Globals.ReleaseComObject(target);
      }
    }

    void IExcelWorksheetEvents.BeforeDoubleClick(object target, ref bool cancel)
    {
      try
      {
        var e = new ADXCancelEventArgs();
        // The worksheet event has no chart element data, so zeros fill elementID, arg1 and arg2 of
        // the shared ProcessBeforeDoubleClick. If the wrapper throws, cancel keeps its incoming
        // value.
        this.wrapper.ProcessBeforeDoubleClick(target, 0, 0, 0, e);
        cancel = e.Cancel;
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        Globals.ReleaseComObject(target);
      }
    }

    void IExcelWorksheetEvents.BeforeRightClick(object target, ref bool cancel)
    {
      try
      {
        var e = new ADXCancelEventArgs();
        this.wrapper.ProcessBeforeRightClick(target, e);
        cancel = e.Cancel;
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        Globals.ReleaseComObject(target);
      }
    }

    /// <summary>
    /// Activate, Deactivate and Calculate carry no arguments, so there is nothing to release.
    /// </summary>
    void IExcelWorksheetEvents.Activate()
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

    void IExcelWorksheetEvents.Deactivate()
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

    void IExcelWorksheetEvents.Calculate()
    {
      try
      {
        this.wrapper.ProcessCalculate();
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
    }

    /// <summary>
    /// Change, FollowHyperlink and PivotTableUpdate each forward a single object and release it in
    /// finally.
    /// </summary>
    void IExcelWorksheetEvents.Change(object target)
    {
      try
      {
        this.wrapper.ProcessChange(target);
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        Globals.ReleaseComObject(target);
      }
    }

    void IExcelWorksheetEvents.FollowHyperlink(object target)
    {
      try
      {
        this.wrapper.ProcessFollowHyperlink(target);
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        Globals.ReleaseComObject(target);
      }
    }

    void IExcelWorksheetEvents.PivotTableUpdate(object target)
    {
      try
      {
        this.wrapper.ProcessPivotTableUpdate(target);
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        Globals.ReleaseComObject(target);
      }
    }

    /// <summary>
    /// Both objects are released in order; if releasing targetPivotTable throws, targetRange is not
    /// released.
    /// </summary>
    void IExcelWorksheetEvents.PivotTableAfterValueChange(object targetPivotTable, object targetRange)
    {
      try
      {
        this.wrapper.ProcessPivotTableAfterValueChange(targetPivotTable, targetRange);
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        Globals.ReleaseComObject(targetPivotTable);
        Globals.ReleaseComObject(targetRange);
      }
    }

    /// <summary>
    /// valueChangeStart and valueChangeEnd are passed through unchanged; targetPivotTable is the
    /// only object argument, so it is the only one released.
    /// </summary>
    void IExcelWorksheetEvents.PivotTableBeforeAllocateChanges(object targetPivotTable, int valueChangeStart, int valueChangeEnd, ref bool cancel)
    {
      try
      {
        var e = new ADXCancelEventArgs();
        this.wrapper.ProcessPivotTableBeforeAllocateChanges(targetPivotTable, valueChangeStart, valueChangeEnd, e);
        cancel = e.Cancel;
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        Globals.ReleaseComObject(targetPivotTable);
      }
    }

    void IExcelWorksheetEvents.PivotTableBeforeCommitChanges(object targetPivotTable, int valueChangeStart, int valueChangeEnd, ref bool cancel)
    {
      try
      {
        var e = new ADXCancelEventArgs();
        this.wrapper.ProcessPivotTableBeforeCommitChanges(targetPivotTable, valueChangeStart, valueChangeEnd, e);
        cancel = e.Cancel;
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        Globals.ReleaseComObject(targetPivotTable);
      }
    }

    /// <summary>
    /// Not cancelable, so no ADXCancelEventArgs is built; the pivot table is still released in
    /// finally.
    /// </summary>
    void IExcelWorksheetEvents.PivotTableBeforeDiscardChanges(object targetPivotTable, int valueChangeStart, int valueChangeEnd)
    {
      try
      {
        this.wrapper.ProcessPivotTableBeforeDiscardChanges(targetPivotTable, valueChangeStart, valueChangeEnd);
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        Globals.ReleaseComObject(targetPivotTable);
      }
    }

    /// <summary>
    /// The default ProcessPivotTableChangeSync is empty, so unless a subclass overrides it, this
    /// handler only releases target.
    /// </summary>
    void IExcelWorksheetEvents.PivotTableChangeSync(object target)
    {
      try
      {
        this.wrapper.ProcessPivotTableChangeSync(target);
      }
      catch (Exception ex)
      {
        this.module.DoError(this, ADXExternalException.Wrap(ex));
      }
      finally
      {
        Globals.ReleaseComObject(target);
      }
    }
  }
}
