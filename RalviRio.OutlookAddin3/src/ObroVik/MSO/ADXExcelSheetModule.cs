using System;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.ComponentModel;

namespace ObroVik.MSO
{
	/// <summary>Provides support for Microsoft Excel worksheets.</summary>
	[DesignerAttribute("ObroVik.Design.MSFormsExcelDesigner, ObroVik.Design.2005", typeof(IRootDesigner))]
	[ToolboxItemAttribute(false)]
	public class ADXExcelSheetModule : ADXDocumentModule
	{
		/// <summary>
		/// Guards Dispose so the connection is removed and the event sink disposed only once, even
		/// if Dispose is called again.
		/// </summary>
		private bool disposed = false;
		/// <summary>
		/// Event sink for the connected sheet. It is created once in SetMainModule and is null
		/// until then. Every wrapper member reads the live sheet through its WorksheetObj.
		/// </summary>
		private ExcelWorksheetEvents xlEvents;

		/// <summary>Raised when the module is connected to a specified Excel worksheet. </summary>
		[CategoryAttribute("Module"), Description("Occurs when the module is connected to a specified Excel worksheet.")]
		public event System.EventHandler Connect;

		/// <summary>Raised when the selection changes on a worksheet. Target → Worksheet – An Excel.Range object that represents the selection.</summary>
		[CategoryAttribute("Worksheet"), Description("Occurs when the selection changes on a worksheet.")]
		public event ADXExcelSelectionChange_EventHandler SelectionChange;

		/// <summary>Raised when a worksheet is double-clicked, before the default double-click action. Parameters are: Target → Worksheet – An Excel.Range object that represents the cell that was right-clicked. Cancel → A bool value. Set to True to cancel the default double-click action.</summary>
		[CategoryAttribute("Worksheet"), Description("Occurs when a worksheet is double-clicked, before the default double-click action.")]
		public event ADXExcelBeforeDoubleClick_EventHandler BeforeDoubleClick;

		/// <summary>Raised when a worksheet is right-clicked, before the default right-click action. Parameters are: Target → Worksheet – An Excel.Range object that represents the cell that was right-clicked. Cancel → A bool value. Set to True to cancel the default action.</summary>
		[CategoryAttribute("Worksheet"), Description("Occurs when a worksheet is right-clicked, before the default right-click action.")]
		public event ADXExcelBeforeRightClick_EventHandler BeforeRightClick;

		/// <summary>Raised when a worksheet is activated.</summary>
		[CategoryAttribute("Worksheet"), Description("Occurs when a worksheet is activated.")]
		public event System.EventHandler Activate;

		/// <summary>Raised when a worksheet is deactivated.</summary>
		[CategoryAttribute("Worksheet"), Description("Occurs when a worksheet is deactivated.")]
		public event System.EventHandler Deactivate;

		/// <summary>Raised after the worksheet is recalculated.</summary>
		[CategoryAttribute("Worksheet"), Description("Occurs after the worksheet is recalculated.")]
		public event System.EventHandler Calculate;

		/// <summary>Raised when cells on the worksheet are changed by the user or by an external link. Target → Worksheet – An object of type Excel.Range that represents the cell or cells that have been changed.</summary>
		[CategoryAttribute("Worksheet"), Description("Occurs when cells on the worksheet are changed by the user or by an external link.")]
		public event ADXExcelChange_EventHandler Change;

		/// <summary>Raised when you click any hyperlink on a worksheet. Parameters are: Target → Worksheet: The Excel.Hyperlink object for the clicked hyperlin.</summary>
		[CategoryAttribute("Worksheet"), Description("Occurs when you click any hyperlink on a worksheet.")]
		public event ADXExcelFollowHyperlink_EventHandler FollowHyperlink;

		/// <summary>Raised after a PivotTable report is updated on a worksheet. Target → Worksheet: PivotTable that was changed.</summary>
		[CategoryAttribute("Worksheet"), Description("Occurs after a PivotTable report is updated on a worksheet.")]
		public event ADXExcelPivotTableUpdate_EventHandler PivotTableUpdate;

		/// <summary>Raised when the chart is resized.</summary>
		[CategoryAttribute("Worksheet"), Description("Occurs when the chart is resized.")]
		public event System.EventHandler Resize;

		/// <summary>Raised when a mouse button is pressed while the pointer is over a chart. Parameters are: Button → Integer: A value that indicates the mouse button pressed (see Remarks); Shift → Integer: A value that indicates the state of the SHIFT, CTRL, and ALT keys when the button is pressed; X → Single: A value that specifies the current horizontal position of the mouse, in points from the left edge of the chart sheet; Y → Single: A value that specifies the current vertical position of the mouse, in points from the top edge of the chart. </summary>
		[CategoryAttribute("Worksheet"), Description("Occurs when a mouse button is pressed while the pointer is over a chart.")]
		public event ADXExcelMouseDown_EventHandler MouseDown;

		/// <summary>Raised when a mouse button is released while the pointer is over a chart. Parameters are: Button → Integer: A value that indicates the button that was pressed to cause the mouse up event; Shift → Integer: A value that indicates the state of the SHIFT, CTRL, and ALT keys when the button is pressed; X → Single: A value that specifies the horizontal position of the mouse, in points from the left edge of the chart sheet; Y → Single: A value that specifies the vertical position of the mouse, in points from the top edge of the chart.</summary>
		[CategoryAttribute("Worksheet"), Description("Occurs when a mouse button is released while the pointer is over a chart.")]
		public event ADXExcelMouseUp_EventHandler MouseUp;

		/// <summary>Raised when the position of the mouse pointer changes over a chart. Parameters are: Button → Integer: A value that indicates the state of the mouse buttons; Shift → Integer: A value that indicates the state of the SHIFT, CTRL, and ALT keys when the button is pressed; X → Single: A value that specifies the current horizontal position of the mouse, in points from the left edge of the chart sheet; Y → Single: A value that specifies the current vertical position of the mouse, in points from the top edge of the chart</summary>
		[CategoryAttribute("Worksheet"), Description("Occurs when the position of the mouse pointer changes over a chart.")]
		public event ADXExcelMouseMove_EventHandler MouseMove;

		/// <summary>Raised when a range of cells is dragged and dropped on the Chart control.</summary>
		[CategoryAttribute("Worksheet"), Description("Occurs when a range of cells is dragged and dropped on the Chart control.")]
		public event System.EventHandler DragPlot;

		/// <summary>Raised when a range of cells is dragged over a Chart control.</summary>
		[CategoryAttribute("Worksheet"), Description("Occurs when a range of cells is dragged over a Chart control.")]
		public event System.EventHandler DragOver;

		/// <summary>Raised when a chart element is selected. Parameters are:ElementID → Constant value indicating which chart element is selected. Will be one of the constants from the XlChartObjectType enumeration from the Excel object library; Arg1 → An Integer. This value is dependent upon the chart element selected. Please see Remarks for detail information; Arg2 → An Integer. This value is dependent upon the chart element selected. Please see Remarks for detail information.</summary>
		[CategoryAttribute("Worksheet"), Description("Occurs when a chart element is selected.")]
		public event ADXExcelSelect_EventHandler Select;

		/// <summary>Raised when the user changes the value of a chart data point by clicking a bar in the chart and dragging the top edge up or down thus changing the value of the data point. Parameters are: SeriesIndex → Integer: The index of the series in the collection; PointIndex → Integer: The index of the point in the series. </summary>
		[CategoryAttribute("Worksheet"), Description("Occurs when the user changes the value of a chart data point by clicking a bar in the chart and dragging the top edge up or down thus changing the value of the data point.")]
		public event ADXExcelSeriesChange_EventHandler SeriesChange;

		/// <summary>Raised after a cell or range of cells inside a PivotTable are edited or recalculated (for cells that contain formulas). Parameters are: TargetPivotTable → Worksheet: PivotTable that was changed; TargetRange → Worksheet: A Range object that represents the modified cell or range of cells</summary>
		[CategoryAttribute("Worksheet"), Description("Occurs after a cell or range of cells inside a PivotTable are edited or recalculated (for cells that contain formulas).")]
		public event ADXExcelPivotTableAfterValueChange_EventHandler PivotTableAfterValueChange;

		/// <summary>Raised before changes are applied to a PivotTable. Parameters are: TargetPivotTable → Worksheet: PivotTable to which the changes are to be applied; ValueChangeStart → A value that specifies the index of the change for all changes to be applied.To commit all changes, specify 1.; ValueChangeEnd → A value that specifies the index of the last change to be applied.To commit all changes, specify –1.; Cancel → By default, this value is False, which allows the events to continue and the changes to be applied.If you set this value to True, the events terminate.</summary>
		[CategoryAttribute("Worksheet"), Description("Occurs before changes are applied to a PivotTable.")]
		public event ADXExcelPivotTableBeforeAllocateChanges_EventHandler PivotTableBeforeAllocateChanges;

		/// <summary>Raised before changes are committed against the OLAP data source for a PivotTable. Parameters are: TargetPivotTable → Worksheet: PivotTable to which the changes are to be committed; ValueChangeStart → Integer: A value that specifies the starting index of the change to be committed. To commit all changes, specify 1.; ValueChangeEnd → Integer: A value that specifies the index of the end of the change to be committed. To commit all changes, specify –1; Cancel → Bool: By default, this value is False, which allows the events to continue and the changes to be committed. If you set this value to True, the events terminate.</summary>
		[CategoryAttribute("Worksheet"), Description("Occurs before changes are committed against the OLAP data source for a PivotTable.")]
		public event ADXExcelPivotTableBeforeCommitChanges_EventHandler PivotTableBeforeCommitChanges;

		/// <summary>Raised before changes to a PivotTable are discarded. Parameters are: TargetPivotTable → Worksheet: PivotTable to which the changes are to be discarded; ValueChangeStart → Integer: A value that specifies the starting index of the change to be discarded. To discard all changes, specify 1; ValueChangeEnd → Integer: A value that specifies the index of the end of the change to be discarded. To discard all changes, specify –1.</summary>
		[CategoryAttribute("Worksheet"), Description("Occurs before changes to a PivotTable are discarded.")]
		public event ADXExcelPivotTableBeforeDiscardChanges_EventHandler PivotTableBeforeDiscardChanges;

		/// <summary>Raised after changes to a PivotTable and returns the PivotTable synchronization object that represents the changed PivotTable after synchronization. Target → Worksheet: A PivotTableSync object that represents the synchronization of the changed PivotTable</summary>
		[CategoryAttribute("Worksheet"), Description("Occurs after changes to a PivotTable.")]
		public event ADXExcelPivotTableChangeSync_EventHandler PivotTableChangeSync;

		/// <summary>
		/// Relays the sheet's COM events to this module's public events, always passing the module
		/// (not the sheet) as sender. An event with no subscribers is silently dropped.
		/// </summary>
		private class ExcelWorksheetEvents : ADXExcelWorksheetEvents
		{
			private ADXExcelSheetModule owner;
			public ExcelWorksheetEvents(ADXAddinModule module, ADXExcelSheetModule owner) : base(module)
			{
				this.owner = owner;
			}

			public override void ProcessSelectionChange(object target)
			{
				if (owner.SelectionChange != null)
					owner.SelectionChange(owner, target);
			}
			public override void ProcessBeforeDoubleClick(object target, int elementID, int arg1, int arg2, ADXCancelEventArgs e)
			{
				if (owner.BeforeDoubleClick != null)
					owner.BeforeDoubleClick(owner, target, elementID, arg1, arg2, e);
			}
			public override void ProcessBeforeRightClick(object target, ADXCancelEventArgs e)
			{
				if (owner.BeforeRightClick != null)
					owner.BeforeRightClick(owner, target, e);
			}
			/// <summary>
			/// Activation does not just relay the event: DoSheetActivate first rebinds embedded
			/// form controls, then raises Activate.
			/// </summary>
			public override void ProcessActivate()
			{
				owner.DoSheetActivate();
			}
			public override void ProcessDeactivate()
			{
				if (owner.Deactivate != null)
					owner.Deactivate(owner, System.EventArgs.Empty);
			}
			public override void ProcessCalculate()
			{
				if (owner.Calculate != null)
					owner.Calculate(owner, System.EventArgs.Empty);
			}
			public override void ProcessChange(object target)
			{
				if (owner.Change != null)
					owner.Change(owner, target);
			}
			public override void ProcessFollowHyperlink(object target)
			{
				if (owner.FollowHyperlink != null)
					owner.FollowHyperlink(owner, target);
			}
			public override void ProcessPivotTableUpdate(object target)
			{
				if (owner.PivotTableUpdate != null)
					owner.PivotTableUpdate(owner, target);
			}
			public override void ProcessResize()
			{
				if (owner.Resize != null)
					owner.Resize(owner, System.EventArgs.Empty);
			}
			public override void ProcessMouseDown(int button, int shift, int x, int y)
			{
				if (owner.MouseDown != null)
					owner.MouseDown(owner, button, shift, x, y);
			}
			public override void ProcessMouseUp(int button, int shift, int x, int y)
			{
				if (owner.MouseUp != null)
					owner.MouseUp(owner, button, shift, x, y);
			}
			public override void ProcessMouseMove(int button, int shift, int x, int y)
			{
				if (owner.MouseMove != null)
					owner.MouseMove(owner, button, shift, x, y);
			}
			public override void ProcessDragPlot()
			{
				if (owner.DragPlot != null)
					owner.DragPlot(owner, System.EventArgs.Empty);
			}
			public override void ProcessDragOver()
			{
				if (owner.DragOver != null)
					owner.DragOver(owner, System.EventArgs.Empty);
			}
			public override void ProcessSelect(int elementID, int arg1, int arg2)
			{
				if (owner.Select != null)
					owner.Select(owner, elementID, arg1, arg2);
			}
			public override void ProcessSeriesChange(int seriesIndex, int pointIndex)
			{
				if (owner.SeriesChange != null)
					owner.SeriesChange(owner, seriesIndex, pointIndex);
			}
			public override void ProcessPivotTableAfterValueChange(object targetPivotTable, object targetRange)
			{
				if (owner.PivotTableAfterValueChange != null)
					owner.PivotTableAfterValueChange(owner, targetPivotTable, targetRange);
			}
			public override void ProcessPivotTableBeforeAllocateChanges(object targetPivotTable, int valueChangeStart, int valueChangeEnd, ADXCancelEventArgs e)
			{
				if (owner.PivotTableBeforeAllocateChanges != null)
					owner.PivotTableBeforeAllocateChanges(owner, targetPivotTable, valueChangeStart, valueChangeEnd, e);
			}
			public override void ProcessPivotTableBeforeCommitChanges(object targetPivotTable, int valueChangeStart, int valueChangeEnd, ADXCancelEventArgs e)
			{
				if (owner.PivotTableBeforeCommitChanges != null)
					owner.PivotTableBeforeCommitChanges(owner, targetPivotTable, valueChangeStart, valueChangeEnd, e);
			}
			public override void ProcessPivotTableBeforeDiscardChanges(object targetPivotTable, int valueChangeStart, int valueChangeEnd)
			{
				if (owner.PivotTableBeforeDiscardChanges != null)
					owner.PivotTableBeforeDiscardChanges(owner, targetPivotTable, valueChangeStart, valueChangeEnd);
			}
			public override void ProcessPivotTableChangeSync(object target)
			{
				if (owner.PivotTableChangeSync != null)
					owner.PivotTableChangeSync(owner, target);
			}
		}

		/// <summary>
		/// Creates a new instance of the ObroVik.MSO.ADXExcelSheetModule class.
		/// </summary>
		/// <param name="container">A container for Add-ins Express components. </param>
		public ADXExcelSheetModule(IContainer container)
		{
			// Registering with the container lets it dispose this module together with its other
			// components.
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// Creates a new instance of the ObroVik.MSO.ADXExcelSheetModule class.
		/// </summary>
		public ADXExcelSheetModule()
		{
			InitializeComponent();
		}

		/// <summary>Releases the resources used by the ADXExcelSheetModule component.</summary>
		/// <param name="disposing">False if the method is called from the Finalize method. </param>
		protected override void Dispose(bool disposing)
		{
			// Only the first disposing call releases the sheet connection. A finalizer call
			// (disposing false) skips it and only reaches the base class.
			if (disposing && !disposed)
			{
				disposed = true;
				//  Dispose managed resources here
				if (xlEvents != null)
				{
					// Drop the connection before disposing the sink, so the sink does not dispose
					// while still attached to the sheet.
					this.RemoveConnection();
					xlEvents.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
		}
		#endregion

		/// <summary>
		/// Worksheet name as set at design time. It is stored as given and never validated here.
		/// </summary>
		private string wshName = String.Empty;
		private string document = "";
		/// <summary>
		/// Returns or sets the Excel workbook name.
		/// </summary>
		[CategoryAttribute("Design"), DescriptionAttribute("Returns or sets the Excel workbook name."), TypeConverter("ObroVik.Design.ADXForCheckingPurposesConverter, ObroVik.Design.2005"), EditorAttribute("ObroVik.Design.ADXExcelWorkbookNameEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), RefreshProperties(RefreshProperties.Repaint), DefaultValue(""), DesignOnly(true), BrowsableAttribute(true)]
		public string Document
		{
			get { return document; }
			// Only the file name is kept, so a full path set here and a bare workbook name compare
			// alike. For example "C:\Books\Sales.xlsx" is stored as "Sales.xlsx".
			set { document = System.IO.Path.GetFileName(value); }
		}

		/// <summary>
		/// Returns or sets the Excel worksheet name.
		/// </summary>
		[LocalizableAttribute(true), CategoryAttribute("Document"), DescriptionAttribute("Returns or sets the Excel worksheet name."), TypeConverter("ObroVik.Design.ADXForCheckingPurposesConverter, ObroVik.Design.2005"), EditorAttribute("ObroVik.Design.ADXExcelWorksheetNameEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), DefaultValue(""), BrowsableAttribute(true)]
		public string Worksheet
		{
			get { return wshName; }
			set { wshName = value; }
		}

		/// <summary>
		/// If the module is connected to an Excel worksheet object, returns a reference to the Excel.Worksheet object (a COM object). Otherwise, returns null (Nothing).
		/// </summary>
		[DescriptionAttribute("If the module is connected to an Excel worksheet object, returns a reference to the Excel.Worksheet object (a COM object). Otherwise, returns null (Nothing)."), BrowsableAttribute(false)]
		public object WorksheetObj
		{
			// Returns null, rather than a stale COM reference, once IsConnected finds the sheet
			// gone.
			get { if (IsConnected) return xlEvents.WorksheetObj; else return null; }
		}

		/// <summary>
		/// True if the current class instance is connected to the corresponding Excel worksheet.
		/// </summary>
		[DescriptionAttribute("True if the current class instance is connected to the corresponding Excel worksheet."), BrowsableAttribute(false)]
		public override bool IsConnected
		{
			get
			{
				// At design time there is no live sheet, so it always reports disconnected.
				if (this.DesignMode)
					return false;
				// A connected sink can still hold a sheet that was closed or deleted. Reading the
				// Name probes that the COM object still answers; nothing is written, so a
				// protected workbook and the user's undo history are left alone.
				if (xlEvents.IsConnected)
				{
					try
					{
						xlEvents.WorksheetObj.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null);
					}
					catch
					{
						// The probe failed, so the sheet is treated as gone. Control references
						// are dropped first, then the sink detaches, and the result below becomes
						// false.
						ClearControls();
						this.RemoveConnection();
					}
				}
				// Re-read after the probe, because the catch above may have just removed the
				// connection.
				return xlEvents.IsConnected;
			}
		}

		/// <summary>
		/// Attaches the sink to a new sheet object and reports whether it succeeded.
		/// </summary>
		internal override bool ConnectTo(object target)
		{
			bool result = false;
			try
			{
				// Reconnecting while still attached: clear the old sheet's control objects so they
				// are not left pointing at the previous sheet.
				if (WorksheetObj != null)
					ClearControls();
				result = xlEvents.ConnectTo(target, true);
			}
			finally
			{
				// Connect is raised even when connecting threw, so subscribers run on both success
				// and failure and must check IsConnected themselves.
				if (Connect != null)
				{
					try
					{
						Connect(this, System.EventArgs.Empty);
					}
					catch (System.Exception E)
					{
						// A subscriber's exception is wrapped as external and routed to the
						// add-in's error handler. It never escapes ConnectTo, so the result is
						// still returned.
						MainModule.DoError(this, ADXExternalException.Wrap(E));
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Sets every form control's object reference to null. Any failure is swallowed, because
		/// this runs on teardown paths where the sheet may already be unreachable.
		/// </summary>
		internal void ClearControls()
		{
			try
			{
				for (int index = 0; index < this.MSFControlsCount; index++)
					MSFControls(index).ControlObj = null;
			}
			catch { }
		}

		/// <summary>
		/// Safe to call before SetMainModule. With no sink there is nothing to detach.
		/// </summary>
		internal void RemoveConnection()
		{
			if (xlEvents != null)
				xlEvents.RemoveConnection();
		}

		/// <summary>
		/// Returns an AutoFilter object if filtering is on.
		/// </summary>
		[DescriptionAttribute("Returns an AutoFilter object if filtering is on."), BrowsableAttribute(false)]
		public object AutoFilter
		{
			// Like every wrapper below, this checks IsConnected first, which costs a Name read and
			// write on the sheet per call. When not connected it returns the fallback value
			// without reporting an error.
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("AutoFilter", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					// COM failures are reported to the add-in's error handler instead of being
					// thrown. The caller then receives the fallback null.
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// True if the AutoFilter drop-down arrows are currently displayed on the sheet. This property is independent of the FilterMode property.
		/// </summary>
		[DescriptionAttribute("True if the AutoFilter drop-down arrows are currently displayed on the sheet. This property is independent of the FilterMode property."), BrowsableAttribute(false)]
		public bool AutoFilterMode
		{
			get
			{
				try
				{
					// Late-bound results come back as object, so they are converted to bool. The
					// fallback is false both when not connected and when the call fails.
					if (this.IsConnected)
						return Convert.ToBoolean((xlEvents.WorksheetObj.GetType().InvokeMember("AutoFilterMode", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture)));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("AutoFilterMode", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// Returns a Range object that represents all the cells on the worksheet (not just the cells that are currently in use).
		/// </summary>
		[DescriptionAttribute("Returns a Range object that represents all the cells on the worksheet (not just the cells that are currently in use)."), BrowsableAttribute(false)]
		public object Cells
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("Cells", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// Returns a Range object that represents the range containing the first circular reference on the sheet, or returns null (Nothing) if there's no circular reference on the sheet. The circular reference must be removed before calculation can proceed.
		/// </summary>
		[DescriptionAttribute("Returns a Range object that represents the range containing the first circular reference on the sheet, or returns null (Nothing) if there's no circular reference on the sheet. The circular reference must be removed before calculation can proceed."), BrowsableAttribute(false)]
		public object CircularReference
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("CircularReference", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the code name for the object.
		/// </summary>
		[DescriptionAttribute("Returns the code name for the object."), BrowsableAttribute(false)]
		public string CodeName
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToString(xlEvents.WorksheetObj.GetType().InvokeMember("CodeName", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null), System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return String.Empty;
			}
			set
			{
				try
				{
					// Writes go through "_CodeName", while the getter reads "CodeName".
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("_CodeName", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// Returns a Range object that represents all the columns on the worksheet.
		/// </summary>
		[DescriptionAttribute("Returns a Range object that represents all the columns on the worksheet."), BrowsableAttribute(false)]
		public object Columns
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("Columns", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// Returns a Comments collection that represents all the comments for the worksheet.
		/// </summary>
		[DescriptionAttribute("Returns a Comments collection that represents all the comments for the worksheet."), BrowsableAttribute(false)]
		public object Comments
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("Comments", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the function code used for the current consolidation. Can be one of the constants of XlConsolidationFunction.
		/// </summary>
		[DescriptionAttribute("Returns the function code used for the current consolidation. Can be one of the constants of XlConsolidationFunction."), BrowsableAttribute(false)]
		public ADXConsolidationFunction ConsolidationFunction
		{
			get
			{
				try
				{
					// The COM value is read as an int and cast to the enum. A number with no
					// matching enum member is kept as is, not rejected.
					if (this.IsConnected)
						return (ADXConsolidationFunction)Convert.ToInt32(xlEvents.WorksheetObj.GetType().InvokeMember("ConsolidationFunction", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return default(ADXConsolidationFunction);
			}
		}

		/// <summary>
		/// Carries an empty description, unlike its neighbours.
		/// </summary>
		[DescriptionAttribute(""), BrowsableAttribute(false)]
		public object ConsolidationOptions
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("ConsolidationOptions", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// Returns an array of string values that name the source sheets for the worksheet's current consolidation.
		/// </summary>
		[DescriptionAttribute("Returns an array of string values that name the source sheets for the worksheet's current consolidation."), BrowsableAttribute(false)]
		public object ConsolidationSources
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("ConsolidationSources", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// Returns a 32-bit integer that indicates the application in which this object was created.
		/// </summary>
		[DescriptionAttribute("Returns a 32-bit integer that indicates the application in which this object was created."), BrowsableAttribute(false)]
		public int Creator
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToInt32(xlEvents.WorksheetObj.GetType().InvokeMember("Creator", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return default(int);
			}
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		[DescriptionAttribute("The property is obsolete."), BrowsableAttribute(false)]
		public bool DisplayAutomaticPageBreaks
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(xlEvents.WorksheetObj.GetType().InvokeMember("DisplayAutomaticPageBreaks", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("DisplayAutomaticPageBreaks", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// True if page breaks (both automatic and manual) on the specified worksheet are displayed.
		/// </summary>
		[DescriptionAttribute("True if page breaks (both automatic and manual) on the specified worksheet are displayed."), BrowsableAttribute(false)]
		public bool DisplayPageBreaks
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(xlEvents.WorksheetObj.GetType().InvokeMember("DisplayPageBreaks", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("DisplayPageBreaks", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// True if the specified worksheet is displayed from right to left instead of from left to right. False if the object is displayed from left to right.
		/// </summary>
		[DescriptionAttribute("True if the specified worksheet is displayed from right to left instead of from left to right. False if the object is displayed from left to right."), BrowsableAttribute(false)]
		public int DisplayRightToLeft2
		{
			get
			{
				try
				{
					// Goes through the "_DisplayRightToLeft" member as an int, whereas
					// DisplayRightToLeft below reads the bool member.
					if (this.IsConnected)
						return Convert.ToInt32(xlEvents.WorksheetObj.GetType().InvokeMember("_DisplayRightToLeft", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return default(int);
			}
			set
			{
				try
				{
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("_DisplayRightToLeft", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// True if the specified worksheet is displayed from right to left instead of from left to right. False if the object is displayed from left to right.
		/// </summary>
		[DescriptionAttribute("True if the specified worksheet is displayed from right to left instead of from left to right. False if the object is displayed from left to right."), BrowsableAttribute(false)]
		public bool DisplayRightToLeft
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(xlEvents.WorksheetObj.GetType().InvokeMember("DisplayRightToLeft", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("DisplayRightToLeft", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// True if AutoFilter arrows are enabled when user-interface-only protection is turned on.
		/// </summary>
		[DescriptionAttribute("True if AutoFilter arrows are enabled when user-interface-only protection is turned on."), BrowsableAttribute(false)]
		public bool EnableAutoFilter
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(xlEvents.WorksheetObj.GetType().InvokeMember("EnableAutoFilter", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("EnableAutoFilter", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// True if Microsoft Excel automatically recalculates the worksheet when necessary. False if Excel doesn't recalculate the sheet.
		/// </summary>
		[DescriptionAttribute("True if Microsoft Excel automatically recalculates the worksheet when necessary. False if Excel doesn't recalculate the sheet."), BrowsableAttribute(false)]
		public bool EnableCalculation
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(xlEvents.WorksheetObj.GetType().InvokeMember("EnableCalculation", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("EnableCalculation", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// True if outlining symbols are enabled when user-interface-only protection is turned on.
		/// </summary>
		[DescriptionAttribute("True if outlining symbols are enabled when user-interface-only protection is turned on."), BrowsableAttribute(false)]
		public bool EnableOutlining
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(xlEvents.WorksheetObj.GetType().InvokeMember("EnableOutlining", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("EnableOutlining", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// True if PivotTable controls and actions are enabled when user-interface-only protection is turned on.
		/// </summary>
		[DescriptionAttribute("True if PivotTable controls and actions are enabled when user-interface-only protection is turned on."), BrowsableAttribute(false)]
		public bool EnablePivotTable
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(xlEvents.WorksheetObj.GetType().InvokeMember("EnablePivotTable", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("EnablePivotTable", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// Returns or sets what can be selected on the sheet.
		/// </summary>
		[DescriptionAttribute("Returns or sets what can be selected on the sheet."), BrowsableAttribute(false)]
		public ADXEnableSelection EnableSelection
		{
			get
			{
				try
				{
					// If reading fails or the sheet is disconnected, this reports esNoRestrictions
					// rather than the sheet's real setting.
					if (this.IsConnected)
						return (ADXEnableSelection)Convert.ToInt32(xlEvents.WorksheetObj.GetType().InvokeMember("EnableSelection", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return ADXEnableSelection.esNoRestrictions;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("EnableSelection", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// True if the worksheet is in the filter mode.
		/// </summary>
		[DescriptionAttribute("True if the worksheet is in the filter mode."), BrowsableAttribute(false)]
		public bool FilterMode
		{
			get
			{
				try
				{
					// Here the culture is passed to Convert.ToBoolean, not to InvokeMember.
					if (this.IsConnected)
						return Convert.ToBoolean(xlEvents.WorksheetObj.GetType().InvokeMember("FilterMode", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null), System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return false;
			}
		}

		/// <summary>
		/// Returns an HPageBreaks collection that represents the horizontal page breaks on the sheet.
		/// </summary>
		[DescriptionAttribute("Returns an HPageBreaks collection that represents the horizontal page breaks on the sheet."), BrowsableAttribute(false)]
		public object HPageBreaks
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("HPageBreaks", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// Returns a Hyperlinks collection that represents the hyperlinks for the worksheet.
		/// </summary>
		[DescriptionAttribute("Returns a Hyperlinks collection that represents the hyperlinks for the worksheet."), BrowsableAttribute(false)]
		public object Hyperlinks
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// Returns an int (Integer) value that represents the index number of the object within the collection of similar objects.
		/// </summary>
		[DescriptionAttribute("Returns an int (Integer) value that represents the index number of the object within the collection of similar objects."), BrowsableAttribute(false)]
		public int Index
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToInt32(xlEvents.WorksheetObj.GetType().InvokeMember("Index", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return default(int);
			}
		}

		/// <summary>
		/// Returns a collection of ListObject objects in the worksheet.
		/// </summary>
		[DescriptionAttribute("Returns a collection of ListObject objects in the worksheet."), BrowsableAttribute(false)]
		public object ListObjects
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("ListObjects", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// Represents an e-mail header for a document.
		/// </summary>
		[DescriptionAttribute("Represents an e-mail header for a document."), BrowsableAttribute(false)]
		public object MailEnvelope
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("MailEnvelope", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// Returns or sets a String value representing the name of the object.
		/// </summary>
		[DescriptionAttribute("Returns or sets a String value representing the name of the object."), BrowsableAttribute(false)]
		public string Name
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToString(xlEvents.WorksheetObj.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return String.Empty;
			}
			set
			{
				try
				{
					// Renaming the sheet here does not update the stored Worksheet design name.
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// Returns a Names collection that represents all the worksheet-specific names (names defined with the 'WorksheetName!' prefix).
		/// </summary>
		[DescriptionAttribute("Returns a Names collection that represents all the worksheet-specific names (names defined with the 'WorksheetName!' prefix)."), BrowsableAttribute(false)]
		public object Names
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("Names", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// Returns a Worksheet object that represents the next sheet.
		/// </summary>
		[DescriptionAttribute("Returns a Worksheet object that represents the next sheet."), BrowsableAttribute(false)]
		public object Next
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("Next", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		[DescriptionAttribute("The property is obsolete."), BrowsableAttribute(false)]
		public string OnCalculate
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToString(xlEvents.WorksheetObj.GetType().InvokeMember("OnCalculate", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return String.Empty;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("OnCalculate", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		[DescriptionAttribute("The property is obsolete."), BrowsableAttribute(false)]
		public string OnData
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToString(xlEvents.WorksheetObj.GetType().InvokeMember("OnData", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return String.Empty;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("OnData", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		[DescriptionAttribute("The property is obsolete."), BrowsableAttribute(false)]
		public string OnDoubleClick
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToString(xlEvents.WorksheetObj.GetType().InvokeMember("OnDoubleClick", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return String.Empty;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("OnDoubleClick", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		[DescriptionAttribute("The property is obsolete."), BrowsableAttribute(false)]
		public string OnEntry
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToString(xlEvents.WorksheetObj.GetType().InvokeMember("OnEntry", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return String.Empty;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("OnEntry", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		[DescriptionAttribute("The property is obsolete."), BrowsableAttribute(false)]
		public string OnSheetActivate
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToString(xlEvents.WorksheetObj.GetType().InvokeMember("OnSheetActivate", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return String.Empty;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("OnSheetActivate", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		[DescriptionAttribute("The property is obsolete."), BrowsableAttribute(false)]
		public string OnSheetDeactivate
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToString(xlEvents.WorksheetObj.GetType().InvokeMember("OnSheetDeactivate", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return String.Empty;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("OnSheetDeactivate", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// Returns an Outline object that represents the outline for the specified worksheet.
		/// </summary>
		[DescriptionAttribute("Returns an Outline object that represents the outline for the specified worksheet."), BrowsableAttribute(false)]
		public object Outline
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("Outline", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// Returns a PageSetup object that contains all the page setup settings for the specified object.
		/// </summary>
		[DescriptionAttribute("Returns a PageSetup object that contains all the page setup settings for the specified object."), BrowsableAttribute(false)]
		public object PageSetup
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("PageSetup", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the parent object for the specified object.
		/// </summary>
		[DescriptionAttribute("Returns the parent object for the specified object."), BrowsableAttribute(false)]
		public object Parent
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("Parent", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// Returns a Worksheet object that represents the previous sheet.
		/// </summary>
		[DescriptionAttribute("Returns a Worksheet object that represents the previous sheet."), BrowsableAttribute(false)]
		public object Previous
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("Previous", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// True if the contents of the sheet are protected.
		/// </summary>
		[DescriptionAttribute("True if the contents of the sheet are protected."), BrowsableAttribute(false)]
		public bool ProtectContents
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(xlEvents.WorksheetObj.GetType().InvokeMember("ProtectContents", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return false;
			}
		}

		/// <summary>
		/// True if shapes are protected.
		/// </summary>
		[DescriptionAttribute("True if shapes are protected."), BrowsableAttribute(false)]
		public bool ProtectDrawingObjects
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(xlEvents.WorksheetObj.GetType().InvokeMember("ProtectDrawingObjects", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return false;
			}
		}

		/// <summary>
		/// Returns a Protection object that represents the protection options of the worksheet.
		/// </summary>
		[DescriptionAttribute("Returns a Protection object that represents the protection options of the worksheet."), BrowsableAttribute(false)]
		public object Protection
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("Protection", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// True if user-interface-only protection is turned on.
		/// </summary>
		[DescriptionAttribute("True if user-interface-only protection is turned on."), BrowsableAttribute(false)]
		public bool ProtectionMode
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(xlEvents.WorksheetObj.GetType().InvokeMember("ProtectionMode", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return false;
			}
		}

		/// <summary>
		/// True if the worksheet scenarios are protected.
		/// </summary>
		[DescriptionAttribute("True if the worksheet scenarios are protected."), BrowsableAttribute(false)]
		public bool ProtectScenarios
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(xlEvents.WorksheetObj.GetType().InvokeMember("ProtectScenarios", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return false;
			}
		}

		/// <summary>
		/// Returns the QueryTables collection that represents all the query tables on the specified worksheet.
		/// </summary>
		[DescriptionAttribute("Returns the QueryTables collection that represents all the query tables on the specified worksheet."), BrowsableAttribute(false)]
		public object QueryTables
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("QueryTables", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// Returns a Range object that represents all the rows on the specified worksheet.
		/// </summary>
		[DescriptionAttribute("Returns a Range object that represents all the rows on the specified worksheet."), BrowsableAttribute(false)]
		public object Rows
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("Rows", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		[DescriptionAttribute("The property is obsolete."), BrowsableAttribute(false)]
		public object Scripts
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("Scripts", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// Returns or sets the range where scrolling is allowed, as an A1-style range reference. Cells outside the scroll area cannot be selected.
		/// </summary>
		[DescriptionAttribute("Returns or sets the range where scrolling is allowed, as an A1-style range reference. Cells outside the scroll area cannot be selected."), BrowsableAttribute(false)]
		public string ScrollArea
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToString(xlEvents.WorksheetObj.GetType().InvokeMember("ScrollArea", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return String.Empty;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("ScrollArea", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// Returns a Shapes collection that represents all the shapes on the worksheet.
		/// </summary>
		[DescriptionAttribute("Returns a Shapes collection that represents all the shapes on the worksheet."), BrowsableAttribute(false)]
		public object Shapes
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("Shapes", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// Returns an Excel.SmartTags object representing the collection of smart tags for the worksheet.
		/// </summary>
		[DescriptionAttribute("Returns an Excel.SmartTags object representing the collection of smart tags for the worksheet."), BrowsableAttribute(false)]
		public object SmartTags
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("SmartTags", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the standard (default) height of all the rows in the worksheet.
		/// </summary>
		[DescriptionAttribute("Returns the standard (default) height of all the rows in the worksheet."), BrowsableAttribute(false)]
		public double StandardHeight
		{
			get
			{
				try
				{
					// Converted with invariant number format, so the result does not depend on the
					// user's decimal separator.
					if (this.IsConnected)
						return Convert.ToDouble(xlEvents.WorksheetObj.GetType().InvokeMember("StandardHeight", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return default(double);
			}
		}

		/// <summary>
		/// Returns or sets the standard (default) width of all the columns in the worksheet.
		/// </summary>
		[DescriptionAttribute("Returns or sets the standard (default) width of all the columns in the worksheet."), BrowsableAttribute(false)]
		public double StandardWidth
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToDouble(xlEvents.WorksheetObj.GetType().InvokeMember("StandardWidth", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return default(double);
			}
			set
			{
				try
				{
					// The setter passes the double straight through, while the getter converts
					// with invariant format.
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("StandardWidth", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// True if Microsoft Excel uses Lotus 1-2-3 expression evaluation rules for the worksheet.
		/// </summary>
		[DescriptionAttribute("True if Microsoft Excel uses Lotus 1-2-3 expression evaluation rules for the worksheet."), BrowsableAttribute(false)]
		public bool TransitionExpEval
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(xlEvents.WorksheetObj.GetType().InvokeMember("TransitionExpEval", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("TransitionExpEval", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// True if Microsoft Excel uses Lotus 1-2-3 formula entry rules for the worksheet.
		/// </summary>
		[DescriptionAttribute("True if Microsoft Excel uses Lotus 1-2-3 formula entry rules for the worksheet."), BrowsableAttribute(false)]
		public bool TransitionFormEntry
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(xlEvents.WorksheetObj.GetType().InvokeMember("TransitionFormEntry", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("TransitionFormEntry", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// Returns an ADXSheetType value that represents the worksheet type.
		/// </summary>
		[DescriptionAttribute("Returns an ADXSheetType value that represents the worksheet type."), BrowsableAttribute(false)]
		public ADXSheetType Type
		{
			get
			{
				try
				{
					// The sheet type is cast from the COM int. The fallback is the enum's zero
					// value.
					if (this.IsConnected)
						return (ADXSheetType)Convert.ToInt32(xlEvents.WorksheetObj.GetType().InvokeMember("Type", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return default(ADXSheetType);
			}
		}

		/// <summary>
		/// Returns a Range object that represents the used range on the specified worksheet.
		/// </summary>
		[DescriptionAttribute("Returns a Range object that represents the used range on the specified worksheet."), BrowsableAttribute(false)]
		public object UsedRange
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("UsedRange", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// Returns or sets an ADXSheetVisibility value that determines whether the object is visible.
		/// </summary>
		[DescriptionAttribute("Returns or sets an ADXSheetVisibility value that determines whether the object is visible."), BrowsableAttribute(false)]
		public ADXSheetVisibility Visible
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return (ADXSheetVisibility)Convert.ToInt32(xlEvents.WorksheetObj.GetType().InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture));
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				// If reading fails or the sheet is disconnected, this reports xlSheetHidden, so
				// callers cannot tell a hidden sheet from an unreachable one.
				return ADXSheetVisibility.xlSheetHidden;
			}
			set
			{
				try
				{
					// The enum is passed boxed as is. The COM side receives its underlying value.
					if (this.IsConnected)
						xlEvents.WorksheetObj.GetType().InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, xlEvents.WorksheetObj, new object[] { value }, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// Returns a VPageBreaks collection that represents the vertical page breaks on the sheet.
		/// </summary>
		[DescriptionAttribute("Returns a VPageBreaks collection that represents the vertical page breaks on the sheet."), BrowsableAttribute(false)]
		public object VPageBreaks
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return xlEvents.WorksheetObj.GetType().InvokeMember("VPageBreaks", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
				}
				catch (Exception e)
				{
					MainModule.DoError(this, e);
				}
				return null;
			}
		}

		/// <summary>
		/// Makes the current sheet the active sheet. 
		/// </summary>
		[DescriptionAttribute("Makes the current sheet the active sheet. ")]
		public void DoActivate()
		{
			try
			{
				// Does nothing when disconnected. Activating the sheet raises Activate back
				// through the sink if Excel fires the event.
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("Activate", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		/// <param name="index">(!) Argument. index== 0 )</param>
		[DescriptionAttribute("The property is obsolete.")]
		public object Arcs(object index)
		{
			try
			{
				// Obsolete collection accessors all follow this pattern. The index is passed
				// unchanged, including Missing.Value to request the whole collection.
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("Arcs", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { index }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		/// <param name="index">(!) Argument. index== 0 )</param>
		[DescriptionAttribute("The property is obsolete.")]
		public object Buttons(object index)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("Buttons", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { index }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// Calculates the worksheet.
		/// </summary>
		[DescriptionAttribute("Calculates the worksheet.")]
		public void DoCalculate()
		{
			try
			{
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("Calculate", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// Returns an object that represents either a single embedded chart (a ChartObject object) or a collection of all the embedded charts (a ChartObjects object) on the sheet.
		/// </summary>
		/// <param name="index">(!) Argument. index== 0 </param>
		[DescriptionAttribute("Returns an object that represents either a single embedded chart (a ChartObject object) or a collection of all the embedded charts (a ChartObjects object) on the sheet.")]
		public object ChartObjects(object index)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("ChartObjects", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { index }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		/// <param name="index">(!) Argument. index== 0 )</param>
		[DescriptionAttribute("The property is obsolete.")]
		public object CheckBoxes(object index)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("CheckBoxes", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { index }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// Checks the spelling of an object.
		/// </summary>
		/// <param name="customDictionary">(!) Argument. customDictionary == System.Reflection.Missing.Value )</param>
		/// <param name="ignoreUppercase">(!) Argument. ignoreUppercase == System.Reflection.Missing.Value )</param>
		/// <param name="alwaysSuggest">(!) Argument. alwaysSuggest == System.Reflection.Missing.Value )</param>
		/// <param name="spellLang">(!) Argument. spellLang == System.Reflection.Missing.Value )</param>
		[DescriptionAttribute("Checks the spelling of an object.")]
		public void CheckSpelling(object customDictionary, object ignoreUppercase, object alwaysSuggest, object spellLang)
		{
			try
			{
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("CheckSpelling", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { customDictionary, ignoreUppercase, alwaysSuggest, spellLang }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// Checks the spelling of an object.
		/// </summary>
		/// <param name="customDictionary">(!) Argument. customDictionary == System.Reflection.Missing.Value )</param>
		/// <param name="ignoreUppercase">(!) Argument. ignoreUppercase == System.Reflection.Missing.Value )</param>
		/// <param name="alwaysSuggest">(!) Argument. alwaysSuggest == System.Reflection.Missing.Value )</param>
		/// <param name="spellLang">(!) Argument. spellLang == System.Reflection.Missing.Value )</param>
		/// <param name="ignoreFinalYaa">(!) Argument. ignoreFinalYaa == System.Reflection.Missing.Value )</param>
		/// <param name="spellScript">(!) Argument. spellScript == System.Reflection.Missing.Value )</param>
		[DescriptionAttribute("Checks the spelling of an object.")]
		public void CheckSpelling2(object customDictionary, object ignoreUppercase, object alwaysSuggest, object spellLang, object ignoreFinalYaa, object spellScript)
		{
			try
			{
				// The same COM member as CheckSpelling, called with six arguments instead of four.
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("CheckSpelling", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { customDictionary, ignoreUppercase, alwaysSuggest, spellLang, ignoreFinalYaa, spellScript }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// Circles invalid entries on the worksheet.
		/// </summary>
		[DescriptionAttribute("Circles invalid entries on the worksheet.")]
		public void CircleInvalid()
		{
			try
			{
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("CircleInvalid", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// Clears the tracer arrows from the worksheet.
		/// </summary>
		[DescriptionAttribute("Clears the tracer arrows from the worksheet.")]
		public void ClearArrows()
		{
			try
			{
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("ClearArrows", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// Clears circles from invalid entries on the worksheet.
		/// </summary>
		[DescriptionAttribute("Clears circles from invalid entries on the worksheet.")]
		public void ClearCircles()
		{
			try
			{
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("ClearCircles", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// Copies the sheet to another location in the workbook.
		/// </summary>
		/// <param name="before">(!) Argument. before == System.Reflection.Missing.Value )</param>
		/// <param name="after">(!) Argument. after == System.Reflection.Missing.Value )</param>
		[DescriptionAttribute("Copies the sheet to another location in the workbook.")]
		public void Copy(object before, object after)
		{
			try
			{
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { before, after }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// Deletes the worksheet.
		/// </summary>
		[DescriptionAttribute("Deletes the worksheet.")]
		public void Delete()
		{
			try
			{
				// After a successful delete, the next IsConnected probe fails and the module
				// disconnects itself.
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		/// <param name="index">(!) Argument. index== 0 )</param>
		[DescriptionAttribute("The property is obsolete.")]
		public object DrawingObjects(object index)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("DrawingObjects", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { index }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		/// <param name="index">(!) Argument. index== 0 )</param>
		[DescriptionAttribute("The property is obsolete.")]
		public object Drawings(object index)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("Drawings", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { index }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		/// <param name="index">(!) Argument. index== 0 )</param>
		[DescriptionAttribute("The property is obsolete.")]
		public object DropDowns(object index)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("DropDowns", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { index }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// Converts a Microsoft Excel name to an object or a value.
		/// </summary>
		/// <param name="name">(!) Argument. name== 0 )</param>
		[DescriptionAttribute("Converts a Microsoft Excel name to an object or a value.")]
		public object Evaluate(object name)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("Evaluate", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { name }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// Converts a Microsoft Excel name to an object or a value.
		/// </summary>
		/// <param name="name">(!) Argument. name== 0 )</param>
		[DescriptionAttribute("Converts a Microsoft Excel name to an object or a value.")]
		public object Evaluate2(object name)
		{
			try
			{
				// Calls the "_Evaluate" member rather than "Evaluate".
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("_Evaluate", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { name }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// Returns a Range object that represents a cell or a range of cells.
		/// </summary>
		/// <param name="cell1">(!) Argument. cell1== 0 )</param>
		/// <param name="cell2">(!) Argument. cell2 == System.Reflection.Missing.Value )</param>
		[DescriptionAttribute("Returns a Range object that represents a cell or a range of cells.")]
		public object GetRange(object cell1, object cell2)
		{
			try
			{
				// Range is a parameterized property on the sheet, so it is read with GetProperty
				// and both cells as arguments, not invoked as a method. Callers wanting a single
				// cell pass Missing.Value as cell2.
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("Range", System.Reflection.BindingFlags.GetProperty, null, xlEvents.WorksheetObj, new object[] { cell1, cell2 }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		/// <param name="index">(!) Argument. index== 0 )</param>
		[DescriptionAttribute("The property is obsolete.")]
		public object GroupBoxes(object index)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("GroupBoxes", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { index }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		/// <param name="index">(!) Argument. index== 0 )</param>
		[DescriptionAttribute("The property is obsolete.")]
		public object GroupObjects(object index)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("GroupObjects", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { index }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		/// <param name="index">(!) Argument. index== 0 )</param>
		[DescriptionAttribute("The property is obsolete.")]
		public object Labels(object index)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("Labels", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { index }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		/// <param name="index">(!) Argument. index== 0 )</param>
		[DescriptionAttribute("The property is obsolete.")]
		public object Lines(object index)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("Lines", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { index }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		/// <param name="index">(!) Argument. index== 0 )</param>
		[DescriptionAttribute("The property is obsolete.")]
		public object ListBoxes(object index)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("ListBoxes", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { index }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// Moves the sheet to another location in the workbook.
		/// </summary>
		/// <param name="before">(!) Argument. before == System.Reflection.Missing.Value )</param>
		/// <param name="after">(!) Argument. after == System.Reflection.Missing.Value )</param>
		[DescriptionAttribute("Moves the sheet to another location in the workbook.")]
		public void Move(object before, object after)
		{
			try
			{
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { before, after }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// Returns an object that represents either a single OLE object (an OLEObject) or a collection of all OLE objects (an OLEObjects collection) on the sheet.
		/// </summary>
		/// <param name="index">(!) Argument. index== 0 )</param>
		[DescriptionAttribute("Returns an object that represents either a single OLE object (an OLEObject) or a collection of all OLE objects (an OLEObjects collection) on the sheet.")]
		public object OLEObjects(object index)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("OLEObjects", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { index }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		/// <param name="index">(!) Argument. index== 0 )</param>
		[DescriptionAttribute("The property is obsolete.")]
		public object OptionButtons(object index)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("OptionButtons", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { index }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		/// <param name="index">(!) Argument. index== 0 )</param>
		[DescriptionAttribute("The property is obsolete.")]
		public object Ovals(object index)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("Ovals", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { index }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// Pastes the contents of the Clipboard onto the sheet.
		/// </summary>
		/// <param name="destination">(!) Argument. destination == System.Reflection.Missing.Value )</param>
		/// <param name="link">(!) Argument. link == System.Reflection.Missing.Value )</param>
		[DescriptionAttribute("Pastes the contents of the Clipboard onto the sheet.")]
		public void Paste(object destination, object link)
		{
			try
			{
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("Paste", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { destination, link }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// Pastes the contents of the Clipboard onto the sheet, using a specified format. Use this method to paste data from other applications or to paste data in a specific format.
		/// </summary>
		/// <param name="format">(!) Argument. format == System.Reflection.Missing.Value )</param>
		/// <param name="link">(!) Argument. link == System.Reflection.Missing.Value )</param>
		/// <param name="displayAsIcon">(!) Argument. displayAsIcon== 0 )</param>
		/// <param name="iconFileName">(!) Argument. iconFileName == System.Reflection.Missing.Value )</param>
		/// <param name="iconIndex">(!) Argument. iconIndex == System.Reflection.Missing.Value )</param>
		/// <param name="iconLabel">(!) Argument. iconLabel == System.Reflection.Missing.Value )</param>
		[DescriptionAttribute("Pastes the contents of the Clipboard onto the sheet, using a specified format. Use this method to paste data from other applications or to paste data in a specific format.")]
		public void PasteSpecial(object format, object link, object displayAsIcon, object iconFileName, object iconIndex, object iconLabel)
		{
			try
			{
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("PasteSpecial", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { format, link, displayAsIcon, iconFileName, iconIndex, iconLabel }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		/// <param name="index">(!) Argument. index== 0 )</param>
		[DescriptionAttribute("The property is obsolete.")]
		public object Pictures(object index)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("Pictures", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { index }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// Returns an object that represents either a single PivotTable report (a PivotTable object) or a collection of all the PivotTable reports (a PivotTables object) on a worksheet.
		/// </summary>
		/// <param name="index">(!) Argument. index== 0 )</param>
		[DescriptionAttribute("Returns an object that represents either a single PivotTable report (a PivotTable object) or a collection of all the PivotTable reports (a PivotTables object) on a worksheet.")]
		public object PivotTables(object index)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("PivotTables", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { index }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// Creates a new PivotTable report. This method doesn’t display the PivotTable Wizard. This method isn’t available for OLE DB data sources. Use the Add method to add a PivotTable cache, and then create a PivotTable report based on the cache.
		/// </summary>
		/// <param name="sourceType">(!) Argument. sourceType == System.Reflection.Missing.Value )</param>
		/// <param name="sourceData">(!) Argument. sourceData == System.Reflection.Missing.Value )</param>
		/// <param name="tableDestination">(!) Argument. tableDestination == System.Reflection.Missing.Value )</param>
		/// <param name="tableName">(!) Argument. tableName == System.Reflection.Missing.Value )</param>
		/// <param name="rowGrand">(!) Argument. rowGrand == System.Reflection.Missing.Value )</param>
		/// <param name="columnGrand">(!) Argument. columnGrand == System.Reflection.Missing.Value )</param>
		/// <param name="saveData">(!) Argument. saveData == System.Reflection.Missing.Value )</param>
		/// <param name="hasAutoFormat">(!) Argument. hasAutoFormat == System.Reflection.Missing.Value )</param>
		/// <param name="autoPage">(!) Argument. autoPage == System.Reflection.Missing.Value )</param>
		/// <param name="reserved">(!) Argument. reserved == System.Reflection.Missing.Value )</param>
		/// <param name="backgroundQuery">(!) Argument. backgroundQuery == System.Reflection.Missing.Value )</param>
		/// <param name="optimizeCache">(!) Argument. optimizeCache == System.Reflection.Missing.Value )</param>
		/// <param name="pageFieldOrder">(!) Argument. pageFieldOrder == System.Reflection.Missing.Value )</param>
		/// <param name="pageFieldWrapCount">(!) Argument. pageFieldWrapCount == System.Reflection.Missing.Value )</param>
		/// <param name="readData">(!) Argument. readData == System.Reflection.Missing.Value )</param>
		/// <param name="connection">(!) Argument. connection == System.Reflection.Missing.Value )</param>
		[DescriptionAttribute("Creates a new PivotTable report. This method doesn’t display the PivotTable Wizard. This method isn’t available for OLE DB data sources. Use the Add method to add a PivotTable cache, and then create a PivotTable report based on the cache.")]
		public object PivotTableWizard(object sourceType, object sourceData, object tableDestination, object tableName, object rowGrand, object columnGrand, object saveData, object hasAutoFormat, object autoPage, object reserved, object backgroundQuery, object optimizeCache, object pageFieldOrder, object pageFieldWrapCount, object readData, object connection)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("PivotTableWizard", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { sourceType, sourceData, tableDestination, tableName, rowGrand, columnGrand, saveData, hasAutoFormat, autoPage, reserved, backgroundQuery, optimizeCache, pageFieldOrder, pageFieldWrapCount, readData, connection }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// Prints the object.
		/// </summary>
		/// <param name="from">(!) Argument. from == System.Reflection.Missing.Value )</param>
		/// <param name="to">(!) Argument. to == System.Reflection.Missing.Value )</param>
		/// <param name="copies">(!) Argument. copies == System.Reflection.Missing.Value )</param>
		/// <param name="preview">(!) Argument. preview == System.Reflection.Missing.Value )</param>
		/// <param name="activePrinter">(!) Argument. activePrinter == System.Reflection.Missing.Value )</param>
		/// <param name="printToFile">(!) Argument. printToFile== 0 )</param>
		/// <param name="collate">(!) Argument. collate== 0 )</param>
		/// <param name="prToFileName">(!) Argument. prToFileName == System.Reflection.Missing.Value )</param>
		[DescriptionAttribute("Prints the object.")]
		public void PrintOut(object from, object to, object copies, object preview, object activePrinter, object printToFile, object collate, object prToFileName)
		{
			try
			{
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("PrintOut", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { from, to, copies, preview, activePrinter, printToFile, collate, prToFileName }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// Prints the object.
		/// </summary>
		/// <param name="from">(!) Argument. from == System.Reflection.Missing.Value )</param>
		/// <param name="to">(!) Argument. to == System.Reflection.Missing.Value )</param>
		/// <param name="copies">(!) Argument. copies == System.Reflection.Missing.Value )</param>
		/// <param name="preview">(!) Argument. preview == System.Reflection.Missing.Value )</param>
		/// <param name="activePrinter">(!) Argument. activePrinter == System.Reflection.Missing.Value )</param>
		/// <param name="printToFile">(!) Argument. printToFile== 0 )</param>
		/// <param name="collate">(!) Argument. collate== 0 )</param>
		[DescriptionAttribute("Prints the object.")]
		public void PrintOut2(object from, object to, object copies, object preview, object activePrinter, object printToFile, object collate)
		{
			try
			{
				// The same PrintOut member as above, without the prToFileName argument.
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("PrintOut", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { from, to, copies, preview, activePrinter, printToFile, collate }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// Shows a preview of the object as it would look when printed.
		/// </summary>
		/// <param name="enableChanges">(!) Argument. enableChanges == System.Reflection.Missing.Value )</param>
		[DescriptionAttribute("Shows a preview of the object as it would look when printed.")]
		public void PrintPreview(object enableChanges)
		{
			try
			{
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("PrintPreview", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { enableChanges }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// Protects a worksheet so that it cannot be modified.
		/// </summary>
		/// <param name="password">(!) Argument. password == System.Reflection.Missing.Value )</param>
		/// <param name="drawingObjects">(!) Argument. drawingObjects == System.Reflection.Missing.Value )</param>
		/// <param name="contents">(!) Argument. contents == System.Reflection.Missing.Value )</param>
		/// <param name="scenarios">(!) Argument. scenarios == System.Reflection.Missing.Value )</param>
		/// <param name="userInterfaceOnly">(!) Argument. userInterfaceOnly == System.Reflection.Missing.Value )</param>
		[DescriptionAttribute("Protects a worksheet so that it cannot be modified.")]
		public void Protect(object password, object drawingObjects, object contents, object scenarios, object userInterfaceOnly)
		{
			try
			{
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("Protect", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { password, drawingObjects, contents, scenarios, userInterfaceOnly }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		/// <param name="index">(!) Argument. index== 0 )</param>
		[DescriptionAttribute("The property is obsolete.")]
		public object Rectangles(object index)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("Rectangles", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { index }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// Resets all page breaks on the specified worksheet.
		/// </summary>
		[DescriptionAttribute("Resets all page breaks on the specified worksheet.")]
		public void ResetAllPageBreaks()
		{
			try
			{
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("ResetAllPageBreaks", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// Saves changes to the chart or worksheet in a different file.
		/// </summary>
		/// <param name="filename">(!) Argument. filename== 0 )</param>
		/// <param name="fileFormat">(!) Argument. fileFormat == System.Reflection.Missing.Value )</param>
		/// <param name="password">(!) Argument. password == System.Reflection.Missing.Value )</param>
		/// <param name="writeResPassword">(!) Argument. writeResPassword == System.Reflection.Missing.Value )</param>
		/// <param name="readOnlyRecommended">(!) Argument. readOnlyRecommended == System.Reflection.Missing.Value )</param>
		/// <param name="createBackup">(!) Argument. createBackup == System.Reflection.Missing.Value )</param>
		/// <param name="addToMru">(!) Argument. addToMru== 0 )</param>
		/// <param name="textCodepage">(!) Argument. textCodepage== 0 )</param>
		/// <param name="textVisualLayout">(!) Argument. textVisualLayout== 0 )</param>
		[DescriptionAttribute("Saves changes to the chart or worksheet in a different file.")]
		public void SaveAs(string filename, object fileFormat, object password, object writeResPassword, object readOnlyRecommended, object createBackup, object addToMru, object textCodepage, object textVisualLayout)
		{
			try
			{
				// The filename is passed as a string. The remaining optional arguments are
				// forwarded unchanged.
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("SaveAs", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { filename, fileFormat, password, writeResPassword, readOnlyRecommended, createBackup, addToMru, textCodepage, textVisualLayout }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// Returns an object that represents either a single scenario (a Scenario object) or a collection of scenarios (a Scenarios object) on the worksheet.
		/// </summary>
		/// <param name="index">(!) Argument. index== 0 )</param>
		[DescriptionAttribute("Returns an object that represents either a single scenario (a Scenario object) or a collection of scenarios (a Scenarios object) on the worksheet.")]
		public object Scenarios(object index)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("Scenarios", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { index }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		/// <param name="index">(!) Argument. index== 0 )</param>
		[DescriptionAttribute("The property is obsolete.")]
		public object ScrollBars(object index)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("ScrollBars", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { index }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// Selects the object.
		/// </summary>
		/// <param name="replace">(!) Argument. replace == System.Reflection.Missing.Value )</param>
		[DescriptionAttribute("Selects the object.")]
		public void DoSelect(object replace)
		{
			try
			{
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("Select", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { replace }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// Sets the background graphic for a worksheet.
		/// </summary>
		/// <param name="fileName">(!) Argument. fileName == String )</param>
		[DescriptionAttribute("Sets the background graphic for a worksheet.")]
		public void SetBackgroundPicture(string fileName)
		{
			try
			{
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("SetBackgroundPicture", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { fileName }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// Makes all rows of the currently filtered list visible. If AutoFilter is in use, this method changes the arrows to 'All.'
		/// </summary>
		[DescriptionAttribute("Makes all rows of the currently filtered list visible. If AutoFilter is in use, this method changes the arrows to 'All.'")]
		public void ShowAllData()
		{
			try
			{
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("ShowAllData", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// Displays the data form associated with the worksheet.
		/// </summary>
		[DescriptionAttribute("Displays the data form associated with the worksheet.")]
		public void ShowDataForm()
		{
			try
			{
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("ShowDataForm", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, null, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		/// <param name="index">(!) Argument. index== 0 )</param>
		[DescriptionAttribute("The property is obsolete.")]
		public object Spinners(object index)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("Spinners", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { index }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		/// <param name="index">(!) Argument. index== 0 )</param>
		[DescriptionAttribute("The property is obsolete.")]
		public object TextBoxes(object index)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("TextBoxes", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { index }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// Removes protection from the worksheet. This method has no effect if the sheet isn't protected.
		/// </summary>
		/// <param name="password">(!) Argument. password == System.Reflection.Missing.Value )</param>
		[DescriptionAttribute("Removes protection from the worksheet. This method has no effect if the sheet isn't protected.")]
		public void Unprotect(object password)
		{
			try
			{
				if (this.IsConnected)
					xlEvents.WorksheetObj.GetType().InvokeMember("Unprotect", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { password }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
		}

		/// <summary>
		/// Returns a Range object that represents the cells mapped to a particular XPath. Returns null (Nothing) if the specified XPath has not been mapped to the worksheet, or if the mapped range is empty.
		/// </summary>
		/// <param name="xpath">(!) Argument. xpath== String )</param>
		/// <param name="selectionNamespaces">(!) Argument. selectionNamespaces == System.Reflection.Missing.Value )</param>
		/// <param name="map">(!) Argument. map == System.Reflection.Missing.Value )</param>
		[DescriptionAttribute("Returns a Range object that represents the cells mapped to a particular XPath. Returns null (Nothing) if the specified XPath has not been mapped to the worksheet, or if the mapped range is empty.")]
		public object XmlDataQuery(string xpath, object selectionNamespaces, object map)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("XmlDataQuery", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { xpath, selectionNamespaces, map }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// Returns a Range object that represents the cells mapped to a particular XPath. Returns null (Nothing) if the specified XPath has not been mapped to the worksheet.
		/// </summary>
		/// <param name="xpath">(!) Argument. xpath== String )</param>
		/// <param name="selectionNamespaces">(!) Argument. selectionNamespaces == System.Reflection.Missing.Value )</param>
		/// <param name="map">(!) Argument. map == System.Reflection.Missing.Value )</param>
		[DescriptionAttribute("Returns a Range object that represents the cells mapped to a particular XPath. Returns null (Nothing) if the specified XPath has not been mapped to the worksheet.")]
		public object XmlMapQuery(string xpath, object selectionNamespaces, object map)
		{
			try
			{
				if (this.IsConnected)
					return xlEvents.WorksheetObj.GetType().InvokeMember("XmlMapQuery", System.Reflection.BindingFlags.InvokeMethod, null, xlEvents.WorksheetObj, new object[] { xpath, selectionNamespaces, map }, System.Globalization.CultureInfo.CurrentUICulture);
			}
			catch (Exception e)
			{
				MainModule.DoError(this, e);
			}
			return null;
		}

		/// <summary>
		/// Rebinds each named form control to its live object on the sheet, then raises Activate.
		/// Activate is raised even if binding failed.
		/// </summary>
		internal void DoSheetActivate()
		{
			object obj = null;
			// Read once before the loop. If the sheet is not connected this is null, and each
			// named control then fails inside its own try and is reported as not found.
			object sheetObj = WorksheetObj;
			try
			{
				foreach (ADXMSFormsControl control in this.CtrlByIndex.GetValueList())
				{
					// Controls without a name have nothing to look up and keep their current
					// object.
					if (control.ControlName != String.Empty)
					{
						try
						{
							// Looks up the OLEObject wrapper by the control's name. Its Object
							// property is the actual control, and only that is kept on the
							// control.
							obj = sheetObj.GetType().InvokeMember("OLEObjects", System.Reflection.BindingFlags.InvokeMethod, null, sheetObj, new object[] { control.ControlName }, System.Globalization.CultureInfo.CurrentUICulture);
							if (obj != null)
								control.ControlObj = obj.GetType().InvokeMember("Object", System.Reflection.BindingFlags.GetProperty, null, obj, null, System.Globalization.CultureInfo.CurrentUICulture);
						}
						catch (System.Exception E)
						{
							// One missing control is reported but does not stop the rest from
							// binding.
							MainModule.DoError(this, new ApplicationException("The '" + control.ControlName + "' is not found.", E));
						}
						finally
						{
							// Releases only the OLEObject wrapper. The inner Object now held by
							// the control is not released here.
							if (obj != null) System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
							// Reset each pass, so a later iteration whose lookup throws does not
							// release this object a second time.
							obj = null;
						}
					}
				}
			}
			catch (System.Exception Ex)
			{
				MainModule.DoError(this, Ex);
			}
			finally
			{
				// Activate is raised last, so handlers see controls that are already rebound.
				if (Activate != null)
				{
					try
					{
						Activate(this, System.EventArgs.Empty);
					}
					catch (System.Exception E)
					{
						// Subscriber exceptions are wrapped as external and go to the error
						// handler rather than back into Excel's event call.
						MainModule.DoError(this, ADXExternalException.Wrap(E));
					}
				}
			}
		}

		/// <summary>
		/// The method is called by the Add-in Express framework.
		/// </summary>
		public override string GetDocumentName()
		{
			// Returns the file-name-only form stored by the Document setter.
			return document;
		}

		internal override void SetMainModule(ADXAddinModule module)
		{
			base.SetMainModule(module);
			// The sink is created only on the first call. Later calls pass the module to the base
			// class but keep the existing sink, which still holds the first module.
			if (xlEvents == null)
				xlEvents = new ExcelWorksheetEvents(module, this);
		}
	}
}
