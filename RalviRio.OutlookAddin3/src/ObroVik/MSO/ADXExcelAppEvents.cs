/*
 * Exposes Excel application-level notifications as .NET events on a designer component, so add-in
 * code can subscribe in the property grid or in code. Code elsewhere in the assembly reports each
 * host notification by calling the matching internal Do method with the raw host objects, which
 * are passed through as untyped object references. Each Do method raises its event only when at
 * least one handler is attached. Any exception a handler throws is wrapped and handed to the
 * inherited AddinModule's DoError instead of reaching the caller. For cancelable notifications,
 * the Do method packs the arguments and the incoming Cancel flag into an event-args object, then
 * copies the flag back into the caller's ref parameter once all handlers have returned.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using ObroVik.MSO;

namespace ObroVik.MSO {

/// <summary>
/// Defines Excel application events of the <b>ADX Excel Application Events</b> component.
/// </summary>
[ToolboxItem(false)]
[DesignTimeVisible(true)]
[ToolboxBitmap(typeof(ObroVik.MSO.ADXExcelAppEvents), "Excel.bmp")]
[ComVisible(false)]
public class ADXExcelAppEvents : ObroVik.MSO.ADXBaseAppEvents
{
  /// <summary> 
  /// Required designer variable.
  /// </summary>
  private System.ComponentModel.Container components = null;

  /// <summary>
  ///  Occurs when a new workbook is created. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when a new workbook is created.")]
  public event ObroVik.MSO.ADXHostActiveObject_EventHandler NewWorkbook;

  /// <summary>
  ///  Occurs when the selection changes on any worksheet (doesn't occur if the selection is on a chart sheet). 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when the selection changes on any worksheet (doesn't occur if the selection is on a chart sheet).")]
  public event ObroVik.MSO.ADXExcelSheet_EventHandler SheetSelectionChange;

  /// <summary>
  ///  Occurs when any worksheet is double-clicked, before the default double-click action. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when any worksheet is double-clicked, before the default double-click action.")]
  public event ObroVik.MSO.ADXExcelSheetBefore_EventHandler SheetBeforeDoubleClick;

  /// <summary>
  ///  Occurs when any worksheet is right-clicked, before the default right-click action. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when any worksheet is right-clicked, before the default right-click action.")]
  public event ObroVik.MSO.ADXExcelSheetBefore_EventHandler SheetBeforeRightClick;

  /// <summary>
  ///  Occurs when any sheet is activated. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when any sheet is activated.")]
  public event ObroVik.MSO.ADXHostActiveObject_EventHandler SheetActivate;

  /// <summary>
  ///  Occurs when any sheet is deactivated. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when any sheet is deactivated.")]
  public event ObroVik.MSO.ADXHostActiveObject_EventHandler SheetDeactivate;
  
  /// <summary>
  ///  Occurs after any worksheet is recalculated or after any changed data is plotted on a chart. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs after any worksheet is recalculated or after any changed data is plotted on a chart.")]
  public event ObroVik.MSO.ADXHostActiveObject_EventHandler SheetCalculate;
  
  /// <summary>
  ///  Occurs when cells in any worksheet are changed by the user or by an external link. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when cells in any worksheet are changed by the user or by an external link.")]
  public event ObroVik.MSO.ADXExcelSheet_EventHandler SheetChange;

  /// <summary>
  ///  Occurs when a workbook is opened. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when a workbook is opened.")]
  public event ObroVik.MSO.ADXHostActiveObject_EventHandler WorkbookOpen;

  /// <summary>
  ///  Occurs when any workbook is activated. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when any workbook is activated.")]
  public event ObroVik.MSO.ADXHostActiveObject_EventHandler WorkbookActivate;

  /// <summary>
  ///  Occurs when any open workbook is deactivated. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when any open workbook is deactivated.")]
  public event ObroVik.MSO.ADXHostActiveObject_EventHandler WorkbookDeactivate;
  
  /// <summary>
  ///  Occurs immediately before any open workbook closes. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs immediately before any open workbook closes.")]
  public event ObroVik.MSO.ADXHostBeforeAction_EventHandler WorkbookBeforeClose;

  /// <summary>
  ///  Occurs before any open workbook is saved. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs before any open workbook is saved.")]
  public event ObroVik.MSO.ADXHostBeforeSave_EventHandler WorkbookBeforeSave;

  /// <summary>
  ///  Occurs before any open workbook is printed. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs before any open workbook is printed.")]
  public event ObroVik.MSO.ADXHostBeforeAction_EventHandler WorkbookBeforePrint;

  /// <summary>
  ///  Occurs when a new sheet is created in any open workbook. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when a new sheet is created in any open workbook.")]
  public event ObroVik.MSO.ADXExcelWorkbook_EventHandler WorkbookNewSheet;

  /// <summary>
  ///  Occurs when a workbook is installed as an add-in. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when a workbook is installed as an add-in.")]
  public event ObroVik.MSO.ADXHostActiveObject_EventHandler WorkbookAddinInstall;

  /// <summary>
  ///  Occurs when any add-in workbook is uninstalled. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when any add-in workbook is uninstalled.")]
  public event ObroVik.MSO.ADXHostActiveObject_EventHandler WorkbookAddinUninstall;
  
  /// <summary>
  ///  Occurs when any workbook window is resized. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when any workbook window is resized.")]
  public event ObroVik.MSO.ADXHostWindow_EventHandler WindowResize;

  /// <summary>
  ///  Occurs when any workbook window is activated. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when any workbook window is activated.")]
  public event ObroVik.MSO.ADXHostWindow_EventHandler WindowActivate;

  /// <summary>
  ///  Occurs when any workbook window is deactivated. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when any workbook window is deactivated.")]
  public event ObroVik.MSO.ADXHostWindow_EventHandler WindowDeactivate;

  /// <summary>
  ///  Occurs when you click any hyperlink in Microsoft Excel. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when you click any hyperlink in Microsoft Excel.")]
  public event ObroVik.MSO.ADXExcelHyperlink_EventHandler SheetFollowHyperlink;

  /// <summary>
  ///  Occurs after the sheet of the PivotTable report has been updated. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs after the sheet of the PivotTable report has been updated.")]
  public event ObroVik.MSO.ADXExcelSheetPivotTableUpdate_EventHandler SheetPivotTableUpdate;

  /// <summary>
  ///  Occurs after a PivotTable report connection has been closed. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs after a PivotTable report connection has been closed.")]
  public event ObroVik.MSO.ADXExcelPivotTable_EventHandler WorkbookPivotTableCloseConnection;

  /// <summary>
  ///  Occurs after a PivotTable report connection has been opened. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs after a PivotTable report connection has been opened.")]
  public event ObroVik.MSO.ADXExcelPivotTable_EventHandler WorkbookPivotTableOpenConnection;

  /// <summary>
  ///  Occurs when the local copy of a workbook that is part of a Document Workspace is synchronized with the copy on the server.
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when the local copy of a workbook that is part of a Document Workspace is synchronized with the copy on the server.")]
  public event ObroVik.MSO.ADXExcelWorkbookSync_EventHandler WorkbookSync;

  /// <summary>
  ///  Occurs before an existing XML data connection is refreshed, or new XML data is imported into any open Microsoft Excel workbook. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs before an existing XML data connection is refreshed, or new XML data is imported into any open Microsoft Excel workbook.")]
  public event ObroVik.MSO.ADXExcelWorkbookBeforeXmlImport_EventHandler WorkbookBeforeXmlImport;

  /// <summary>
  ///  Occurs after an existing XML data connection is refreshed, or new XML data is imported into any open Microsoft Excel workbook. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs after an existing XML data connection is refreshed, or new XML data is imported into any open Microsoft Excel workbook.")]
  public event ObroVik.MSO.ADXExcelWorkbookAfterXmlImport_EventHandler WorkbookAfterXmlImport;

  /// <summary>
  ///  Occurs before Microsoft Excel saves or exports data from any open workbook to an XML data file.
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs before Microsoft Excel saves or exports data from any open workbook to an XML data file.")]
  public event ObroVik.MSO.ADXExcelWorkbookBeforeXmlExport_EventHandler WorkbookBeforeXmlExport;

  /// <summary>
  ///  Occurs after Microsoft Excel saves or exports data from any open workbook to an XML data file. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs after Microsoft Excel saves or exports data from any open workbook to an XML data file.")]
  public event ObroVik.MSO.ADXExcelWorkbookAfterXmlExport_EventHandler WorkbookAfterXmlExport;

  /// <summary>
  ///  The event is raised when the user either drills through the recordset or invokes the rowset action on an OLAP PivotTable.
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("The event is raised when the user either drills through the recordset or invokes the rowset action on an OLAP PivotTable.")]
  public event ObroVik.MSO.ADXExcelWorkbookRowsetComplete_EventHandler WorkbookRowsetComplete;

  /// <summary>
  ///  The AfterCalculate event occurs when all pending refresh activity (both synchronous and asynchronous) and all of the resultant calculation activities have been completed. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("The AfterCalculate event occurs when all pending refresh activity (both synchronous and asynchronous) and all of the resultant calculation activities have been completed.")]
  public event EventHandler AfterCalculate;

  /// <summary>
  ///  Occurs after a cell or range of cells inside a PivotTable are edited or recalculated (for cells that contain formulas). 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs after a cell or range of cells inside a PivotTable are edited or recalculated (for cells that contain formulas).")]
  public event ObroVik.MSO.ADXExcelSheetPivotTableAfterValueChange_EventHandler SheetPivotTableAfterValueChange;

  /// <summary>
  ///  Occurs before changes are applied to a PivotTable. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs before changes are applied to a PivotTable.")]
  public event ObroVik.MSO.ADXExcelSheetPivotTableBeforeAllocateChanges_EventHandler SheetPivotTableBeforeAllocateChanges;

  /// <summary>
  ///  Occurs before changes are committed against the OLAP data source for a PivotTable. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs before changes are committed against the OLAP data source for a PivotTable.")]
  public event ObroVik.MSO.ADXExcelSheetPivotTableBeforeCommitChanges_EventHandler SheetPivotTableBeforeCommitChanges;

  /// <summary>
  ///  Occurs before changes to a PivotTable are discarded. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs before changes to a PivotTable are discarded.")]
  public event ObroVik.MSO.ADXExcelSheetPivotTableBeforeDiscardChanges_EventHandler SheetPivotTableBeforeDiscardChanges;

  /// <summary>
  ///  Occurs when a workbook is opened in a Protected View window. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when a workbook is opened in a Protected View window.")]
  public event ObroVik.MSO.ADXExcelProtectedViewWindowOpen_EventHandler ProtectedViewWindowOpen;

  /// <summary>
  ///  Occurs immediately before editing is enabled on the workbook in the specified Protected View window. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs immediately before editing is enabled on the workbook in the specified Protected View window.")]
  public event ObroVik.MSO.ADXExcelProtectedViewWindowBeforeEdit_EventHandler ProtectedViewWindowBeforeEdit;

  /// <summary>
  ///  Occurs immediately before a Protected View window or a workbook in a Protected View window closes. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs immediately before a Protected View window or a workbook in a Protected View window closes.")]
  public event ObroVik.MSO.ADXExcelProtectedViewWindowBeforeClose_EventHandler ProtectedViewWindowBeforeClose;

  /// <summary>
  ///  Occurs when any Protected View window is resized. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when any Protected View window is resized.")]
  public event ObroVik.MSO.ADXExcelProtectedViewWindowResize_EventHandler ProtectedViewWindowResize;

  /// <summary>
  ///  Occurs when a Protected View window is activated. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when a Protected View window is activated.")]
  public event ObroVik.MSO.ADXExcelProtectedViewWindowActivate_EventHandler ProtectedViewWindowActivate;

  /// <summary>
  ///  Occurs when a Protected View window is deactivated. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when a Protected View window is deactivated.")]
  public event ObroVik.MSO.ADXExcelProtectedViewWindowDeactivate_EventHandler ProtectedViewWindowDeactivate;

  /// <summary>
  ///  Occurs after the workbook is saved. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs after the workbook is saved.")]
  public event ObroVik.MSO.ADXExcelWorkbookAfterSave_EventHandler WorkbookAfterSave;

  /// <summary>
  ///  Occurs when a new chart is created in any open workbook. 
  /// </summary>
  [CategoryAttribute("Application")]
  [DescriptionAttribute("Occurs when a new chart is created in any open workbook.")]
  public event ObroVik.MSO.ADXExcelWorkbookNewChart_EventHandler WorkbookNewChart;

  /// <summary>
  /// Initializes the <see href="ObroVik_MSO_ADXExcelAppEvents.htm">ADXExcelAppEvents</see> class.
  /// </summary>
  public ADXExcelAppEvents(System.ComponentModel.IContainer container) {
    // Registering with the container lets the container dispose this component along with the
    // others it holds. A null container throws NullReferenceException here, before
    // InitializeComponent runs.
    container.Add(this);
    InitializeComponent();
  }
  
  /// <summary>
  /// Parameterless constructor for use without a designer container; in this case nothing disposes
  /// the component through a container.
  /// </summary>
  public ADXExcelAppEvents()
  {
    // InitializeComponent only creates the components container and attaches no handlers, so every
    // event starts with no subscribers and every Do method does nothing until code subscribes.
    InitializeComponent();
  }
  #region Component Designer generated code
  /// <summary> 
  /// Required method for Designer support - do not modify 
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
    this.components = new System.ComponentModel.Container();
  }
  #endregion

  /// <summary>
  /// Browsable(false) keeps this fixed, read-only value out of the property grid.
  /// </summary>
  [Browsable(false)]
  public override String ClassName { 
    // Returns the same constant on every call. Because it overrides the base member, code holding
    // an ADXBaseAppEvents reference gets this text without knowing the concrete type.
    get { return "Microsoft Excel Events"; } 
  }

  /// <summary>
  /// Raises NewWorkbook with the host workbook object unchanged. This is the pattern shared by all
  /// non-cancelable Do methods below: with no subscribers nothing happens, and the workbook
  /// reference is never inspected or converted, so a null from the caller reaches handlers as null.
  /// </summary>
  internal void DoNewWorkbook(object Workbook)
  {
                // A null delegate field means no handler is attached. Invoking it would throw
                // NullReferenceException, which would then land in the catch block and be reported
                // as if a handler had failed.
                if (NewWorkbook != null){
                try{
                // Invoking the multicast delegate calls every attached handler in subscription
                // order. If one throws, the handlers after it in the list are not called for this
                // notification.
                NewWorkbook(this, Workbook);
                  }
                catch(Exception exc)
                  {
                   // The exception is reported through the add-in module and not rethrown, so the
                   // caller's flow continues as if the event had completed normally. This depends
                   // on AddinModule being set; if it is null, this call itself throws and that
                   // exception leaves the method.
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Sh and Target are forwarded as separate arguments, sheet first and range second, with no
  /// EventArgs object, because nothing flows back to the caller.
  /// </summary>
  internal void DoSheetSelectionChange(object Sh, object Target)
  {
                if (SheetSelectionChange != null){
                try{
                SheetSelectionChange(this, Sh, Target);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Cancelable pattern: Cancel arrives as the caller's current decision, handlers can change it
  /// through the args object, and the final value is written back to the caller's variable.
  /// </summary>
  internal void DoSheetBeforeDoubleClick(object Sh, object Target, ref bool Cancel)
  {
                if (SheetBeforeDoubleClick != null){
                try{
                  // The args object is created only when there are subscribers. It is seeded with
                  // the incoming Cancel, so a handler that never touches the flag leaves the
                  // caller's value unchanged. All handlers share this one object, so a later
                  // handler sees, and can reverse, what an earlier one set.
                  ADXExcelSheetBeforeEventArgs v = new ADXExcelSheetBeforeEventArgs(Sh, Target, Cancel); 
                SheetBeforeDoubleClick(this, v);
                // Copied back only after every handler has returned. Example: Cancel comes in
                // false, the first handler sets v.Cancel to true, then a second handler throws.
                // Control jumps to the catch block, this line is skipped, and the caller still
                // sees false.
                Cancel = v.Cancel;
                  }
                catch(Exception exc)
                  {
                   // Unlike in the non-cancelable methods, a failure here also discards any Cancel
                   // change made by earlier handlers. An error reported from this method therefore
                   // means the caller's Cancel was left as passed in.
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Same flow and same args type as the double-click method; only the event being raised differs,
  /// so a change to one usually belongs in both.
  /// </summary>
  internal void DoSheetBeforeRightClick(object Sh, object Target, ref bool Cancel)
  {
                if (SheetBeforeRightClick != null){
                try{
                  ADXExcelSheetBeforeEventArgs v = new ADXExcelSheetBeforeEventArgs(Sh, Target, Cancel); 
                SheetBeforeRightClick(this, v);
                Cancel = v.Cancel;
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Sheet activation, deactivation and calculation pass only the sheet object, as the second
  /// handler argument after this component as sender.
  /// </summary>
  internal void DoSheetActivate(object Sh)
  {
                if (SheetActivate != null){
                try{
                SheetActivate(this, Sh);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  internal void DoSheetDeactivate(object Sh)
  {
                if (SheetDeactivate != null){
                try{
                SheetDeactivate(this, Sh);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Forwards only the sheet object, so handlers receive no range or calculation detail from this
  /// method.
  /// </summary>
  internal void DoSheetCalculate(object Sh)
  {
                if (SheetCalculate != null){
                try{
                SheetCalculate(this, Sh);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Target is passed as received, so handlers get the changed range object exactly as the caller
  /// supplied it. This method does no filtering by sheet or range.
  /// </summary>
  internal void DoSheetChange(object Sh, object Target)
  {
                if (SheetChange != null){
                try{
                SheetChange(this, Sh, Target);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Workbook open, activate and deactivate share the single-object handler type with NewWorkbook,
  /// so one handler method can be attached to several of these events.
  /// </summary>
  internal void DoWorkbookOpen(object Wb)
  {
                if (WorkbookOpen != null){
                try{
                WorkbookOpen(this, Wb);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  internal void DoWorkbookActivate(object Wb)
  {
                if (WorkbookActivate != null){
                try{
                WorkbookActivate(this, Wb);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  internal void DoWorkbookDeactivate(object Wb)
  {
                if (WorkbookDeactivate != null){
                try{
                WorkbookDeactivate(this, Wb);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Before-close uses the generic before-action args type, which is also used for printing and
  /// carries only the workbook and the Cancel flag.
  /// </summary>
  internal void DoWorkbookBeforeClose(object Wb, ref bool Cancel)
  {
                if (WorkbookBeforeClose != null){
                try{
                  // A new args object is built on each call, so a handler's Cancel change never
                  // carries over to the next close notification.
                  ADXHostBeforeActionEventArgs v = new ADXHostBeforeActionEventArgs(Wb, Cancel); 
                WorkbookBeforeClose(this, v);
                Cancel = v.Cancel;
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// SaveAsUI is input-only: it goes into the args object for handlers to read, but unlike Cancel
  /// it is not copied back, so nothing a handler does to it reaches the caller.
  /// </summary>
  internal void DoWorkbookBeforeSave(object Wb, bool SaveAsUI, ref bool Cancel)
  {
                if (WorkbookBeforeSave != null){
                try{
                  ADXHostBeforeSaveEventArgs v = new ADXHostBeforeSaveEventArgs(Wb, SaveAsUI, Cancel); 
                WorkbookBeforeSave(this, v);
                Cancel = v.Cancel;
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Uses the same before-action args as before-close; the two methods differ only in which event
  /// receives them.
  /// </summary>
  internal void DoWorkbookBeforePrint(object Wb, ref bool Cancel)
  {
                if (WorkbookBeforePrint != null){
                try{
                  ADXHostBeforeActionEventArgs v = new ADXHostBeforeActionEventArgs(Wb, Cancel); 
                WorkbookBeforePrint(this, v);
                Cancel = v.Cancel;
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Passes the workbook and the newly created sheet, in that order, through the workbook handler
  /// type.
  /// </summary>
  internal void DoWorkbookNewSheet(object Wb, object Sh)
  {
                if (WorkbookNewSheet != null){
                try{
                WorkbookNewSheet(this, Wb, Sh);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  internal void DoWorkbookAddinInstall(object Wb)
  {
                if (WorkbookAddinInstall != null){
                try{
                WorkbookAddinInstall(this, Wb);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  internal void DoWorkbookAddinUninstall(object Wb)
  {
                if (WorkbookAddinUninstall != null){
                try{
                WorkbookAddinUninstall(this, Wb);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Window events pass the workbook first and the window second, and resize, activate and
  /// deactivate share one handler type.
  /// </summary>
  internal void DoWindowResize(object Wb, object Wn)
  {
                if (WindowResize != null){
                try{
                WindowResize(this, Wb, Wn);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  internal void DoWindowActivate(object Wb, object Wn)
  {
                if (WindowActivate != null){
                try{
                WindowActivate(this, Wb, Wn);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  internal void DoWindowDeactivate(object Wb, object Wn)
  {
                if (WindowDeactivate != null){
                try{
                WindowDeactivate(this, Wb, Wn);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Sh is the sheet and Target is forwarded untouched; this method neither follows nor alters the
  /// hyperlink.
  /// </summary>
  internal void DoSheetFollowHyperlink(object Sh, object Target)
  {
                if (SheetFollowHyperlink != null){
                try{
                SheetFollowHyperlink(this, Sh, Target);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Target is forwarded as the updated pivot object without inspection; notify-only.
  /// </summary>
  internal void DoSheetPivotTableUpdate(object Sh, object Target)
  {
                if (SheetPivotTableUpdate != null){
                try{
                SheetPivotTableUpdate(this, Sh, Target);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Closing and opening a connection share a handler type that takes the workbook and the pivot
  /// table target; both are notify-only.
  /// </summary>
  internal void DoWorkbookPivotTableCloseConnection(object Wb, object Target)
  {
                if (WorkbookPivotTableCloseConnection != null){
                try{
                WorkbookPivotTableCloseConnection(this, Wb, Target);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  internal void DoWorkbookPivotTableOpenConnection(object Wb, object Target)
  {
                if (WorkbookPivotTableOpenConnection != null){
                try{
                WorkbookPivotTableOpenConnection(this, Wb, Target);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// The sync status arrives already typed as the ADXSyncEventType enum and is passed through
  /// without checks, so an undefined numeric value would reach handlers as it is.
  /// </summary>
  internal void DoWorkbookSync(object Wb, ADXSyncEventType SyncEventType)
  {
                if (WorkbookSync != null){
                try{
                WorkbookSync(this, Wb, SyncEventType);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Map, Url and IsRefresh are input-only and go into the args object; only Cancel returns to the
  /// caller.
  /// </summary>
  internal void DoWorkbookBeforeXmlImport(object Wb, object Map, string Url, bool IsRefresh, ref bool Cancel)
  {
                if (WorkbookBeforeXmlImport != null){
                try{
                  // Map and Url are stored as received, so a null Url stays null in the args.
                  ADXExcelWorkbookBeforeXmlImportEventArgs v = new ADXExcelWorkbookBeforeXmlImportEventArgs(Wb, Map, Url, IsRefresh, Cancel); 
                WorkbookBeforeXmlImport(this, v);
                Cancel = v.Cancel;
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// After-import cannot be cancelled, so the result enum is handed straight to handlers as a
  /// separate argument rather than through an args object.
  /// </summary>
  internal void DoWorkbookAfterXmlImport(object Wb, object Map, bool IsRefresh, ADXxlXmlImportResult Result)
  {
                if (WorkbookAfterXmlImport != null){
                try{
                WorkbookAfterXmlImport(this, Wb, Map, IsRefresh, Result);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Export counterpart of the before-import flow, without IsRefresh; Cancel makes the same round
  /// trip.
  /// </summary>
  internal void DoWorkbookBeforeXmlExport(object Wb, object Map, string Url, ref bool Cancel)
  {
                if (WorkbookBeforeXmlExport != null){
                try{
                  ADXExcelWorkbookBeforeXmlExportEventArgs v = new ADXExcelWorkbookBeforeXmlExportEventArgs(Wb, Map, Url, Cancel); 
                WorkbookBeforeXmlExport(this, v);
                Cancel = v.Cancel;
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Reports the export outcome through the result enum; nothing flows back to the caller.
  /// </summary>
  internal void DoWorkbookAfterXmlExport(object Wb, object Map, string Url, ADXxlXmlExportResult Result)
  {
                if (WorkbookAfterXmlExport != null){
                try{
                WorkbookAfterXmlExport(this, Wb, Map, Url, Result);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Description and Sheet are strings passed through unchanged, and Success is the caller's flag;
  /// handlers cannot influence the caller from here.
  /// </summary>
  internal void DoWorkbookRowsetComplete(object Wb, string Description, string Sheet, bool Success)
  {
                if (WorkbookRowsetComplete != null){
                try{
                WorkbookRowsetComplete(this, Wb, Description, Sheet, Success);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// The only event here with the standard EventHandler signature: there are no host objects to
  /// pass, so handlers receive this component and an empty args value.
  /// </summary>
  internal void DoAfterCalculate()
  {
                if (AfterCalculate != null){
                try{
                // Passing the shared EventArgs.Empty avoids creating an args object per
                // notification; handlers learn only that the event occurred.
                AfterCalculate(this, EventArgs.Empty);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Passes the sheet, then the pivot table, then the edited range, as separate arguments; this
  /// event cannot be cancelled.
  /// </summary>
  internal void DoSheetPivotTableAfterValueChange(object Sh, object TargetPivotTable, object TargetRange)
  {
                if (SheetPivotTableAfterValueChange != null){
                try{
                SheetPivotTableAfterValueChange(this, Sh, TargetPivotTable, TargetRange);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// ValueChangeStart and ValueChangeEnd are placed into the args without range checks, so a start
  /// greater than the end reaches handlers unchanged.
  /// </summary>
  internal void DoSheetPivotTableBeforeAllocateChanges(object Sh, object TargetPivotTable, int ValueChangeStart, int ValueChangeEnd, ref bool Cancel)
  {
                if (SheetPivotTableBeforeAllocateChanges != null){
                try{
                  // This args type is shared with the before-commit method, so handlers for the
                  // two events can share code, and a change to the type affects both.
                  ADXExcelSheetPivotTableBeforeChangesEventArgs v = new ADXExcelSheetPivotTableBeforeChangesEventArgs(Sh, TargetPivotTable, ValueChangeStart, ValueChangeEnd, Cancel); 
                SheetPivotTableBeforeAllocateChanges(this, v);
                Cancel = v.Cancel;
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Identical in shape to the before-allocate method; only the raised event differs.
  /// </summary>
  internal void DoSheetPivotTableBeforeCommitChanges(object Sh, object TargetPivotTable, int ValueChangeStart, int ValueChangeEnd, ref bool Cancel)
  {
                if (SheetPivotTableBeforeCommitChanges != null){
                try{
                  ADXExcelSheetPivotTableBeforeChangesEventArgs v = new ADXExcelSheetPivotTableBeforeChangesEventArgs(Sh, TargetPivotTable, ValueChangeStart, ValueChangeEnd, Cancel); 
                SheetPivotTableBeforeCommitChanges(this, v);
                Cancel = v.Cancel;
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Carries the same start and end values as the other two pivot-change methods but has no Cancel
  /// parameter, so it raises the event with plain arguments and no args object.
  /// </summary>
  internal void DoSheetPivotTableBeforeDiscardChanges(object Sh, object TargetPivotTable, int ValueChangeStart, int ValueChangeEnd)
  {
                if (SheetPivotTableBeforeDiscardChanges != null){
                try{
                SheetPivotTableBeforeDiscardChanges(this, Sh, TargetPivotTable, ValueChangeStart, ValueChangeEnd);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Protected View methods pass the window object named Pvw. Open, resize, activate and deactivate
  /// are notify-only.
  /// </summary>
  internal void DoProtectedViewWindowOpen(object Pvw)
  {
                if (ProtectedViewWindowOpen != null){
                try{
                ProtectedViewWindowOpen(this, Pvw);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Uses the cancelable pattern; the caller's Cancel reflects handler changes only if every
  /// handler returns without throwing.
  /// </summary>
  internal void DoProtectedViewWindowBeforeEdit(object Pvw, ref bool Cancel)
  {
                if (ProtectedViewWindowBeforeEdit != null){
                try{
                  ADXExcelProtectedViewWindowBeforeEditEventArgs v = new ADXExcelProtectedViewWindowBeforeEditEventArgs(Pvw, Cancel); 
                ProtectedViewWindowBeforeEdit(this, v);
                Cancel = v.Cancel;
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Reason is an integer from the caller placed into the args unchanged; this method does not
  /// validate or interpret it.
  /// </summary>
  internal void DoProtectedViewWindowBeforeClose(object Pvw, int Reason, ref bool Cancel)
  {
                if (ProtectedViewWindowBeforeClose != null){
                try{
                  // Reason is read-only input for handlers; as in the other cancelable methods,
                  // only Cancel is written back.
                  ADXExcelProtectedViewWindowBeforeCloseEventArgs v = new ADXExcelProtectedViewWindowBeforeCloseEventArgs(Pvw, Reason, Cancel); 
                ProtectedViewWindowBeforeClose(this, v);
                Cancel = v.Cancel;
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  internal void DoProtectedViewWindowResize(object Pvw)
  {
                if (ProtectedViewWindowResize != null){
                try{
                ProtectedViewWindowResize(this, Pvw);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  internal void DoProtectedViewWindowActivate(object Pvw)
  {
                if (ProtectedViewWindowActivate != null){
                try{
                ProtectedViewWindowActivate(this, Pvw);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  internal void DoProtectedViewWindowDeactivate(object Pvw)
  {
                if (ProtectedViewWindowDeactivate != null){
                try{
                ProtectedViewWindowDeactivate(this, Pvw);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Success is forwarded with the workbook for handlers to read and is not acted on here.
  /// </summary>
  internal void DoWorkbookAfterSave(object Wb, bool Success)
  {
                if (WorkbookAfterSave != null){
                try{
                WorkbookAfterSave(this, Wb, Success);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
  /// <summary>
  /// Passes the workbook and then the new chart. Like every Do method in this class, it returns
  /// normally even when a handler fails, provided AddinModule is set.
  /// </summary>
  internal void DoWorkbookNewChart(object Wb, object Ch)
  {
                if (WorkbookNewChart != null){
                try{
                WorkbookNewChart(this, Wb, Ch);
                  }
                catch(Exception exc)
                  {
                   this.AddinModule.DoError(this, ADXExternalException.Wrap(exc));                  }
                }
  }
}
}
