/*
 * Receives the host's application-level COM events for Excel and Project and forwards each one to
 * the `events` object when it is set. After forwarding, it releases the COM arguments the host
 * passed in. The Excel sink does more on two events. On window activation it connects sheet
 * modules from `owner.Modules`, matching a workbook custom document property and a worksheet name.
 * Before a workbook closes it disconnects the modules bound to that workbook. The Project sinks
 * share a base class that finds a connection point by a GUID from the subclass, advises itself,
 * and keeps the cookie until `RemoveConnection` unadvises and clears it.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Web.UI;
using System.Resources;
using System.Globalization;
using Extensibility;
using ObroVik.Projects.Common;
using System.Runtime.InteropServices.ComTypes;

namespace ObroVik.MSO
{
	// ADD-IN EXPRESS ADD-IN MODULE

	/// <summary>
	///   Add-in Express Component
	/// </summary>
	public partial class ADXAddinModule : System.ComponentModel.Component, Extensibility.IDTExtensibility2, ICustomTaskPaneConsumer, IRibbonExtensibility, IFormRegionStartup, IConnectionPointContainer, IEnumConnectionPoints
	{
		public partial class ExcelApplicationEvents_SinkHelper : IExcelApplicationEvents, IDisposable
		{
			#region IExcelApplicationEvents Members

			/// <summary>
			/// Nearly every handler here forwards first and releases afterwards, so the COM
			/// arguments stay usable during the `events` call; swapping the order would hand
			/// `events` wrappers that may already be released.
			/// </summary>
			void IExcelApplicationEvents.SheetCalculate(object sheet)
			{
				if (events != null)
					events.DoSheetCalculate(sheet);
				Globals.ReleaseComObject(sheet);
			}

			void IExcelApplicationEvents.SheetChange(object sheet, object range)
			{
				if (events != null)
					events.DoSheetChange(sheet, range);
				Globals.ReleaseComObject(sheet);
				// The range is released through `Marshal.ReleaseComObject` directly, while the
				// sheet goes through `Globals.ReleaseComObject` like the other arguments in this
				// file.
				Marshal.ReleaseComObject(range);
			}
			/// <summary>
			/// The internal `Do` method releases the workbook itself, so anything that calls it
			/// hands over ownership of the reference, and the interface method below must not
			/// release it again.
			/// </summary>
			internal void DoWorkbookOpen(object workbook)
			{
				if (events != null)
					events.DoWorkbookOpen(workbook);
				Globals.ReleaseComObject(workbook);
			}
			void IExcelApplicationEvents.WorkbookOpen(object workbook)
			{
				this.DoWorkbookOpen(workbook);
			}
			/// <summary>
			/// Unlike `DoWorkbookOpen`, this does not release the workbook; the interface method
			/// releases it after the call, and other callers keep ownership of the reference.
			/// </summary>
			internal void DoWorkbookActivate(object workbook)
			{
				if (events != null)
					events.DoWorkbookActivate(workbook);
			}
			void IExcelApplicationEvents.WorkbookActivate(object workbook)
			{
				this.DoWorkbookActivate(workbook);
				Globals.ReleaseComObject(workbook);
			}

			void IExcelApplicationEvents.WorkbookDeactivate(object workbook)
			{
				if (events != null)
					events.DoWorkbookDeactivate(workbook);
				Globals.ReleaseComObject(workbook);
			}
			/// <summary>
			/// Forwards first so the handler can set `cancel`; a cancelled close returns right away
			/// and skips both the module cleanup and the final release of the workbook.
			/// </summary>
			internal void DoWorkbookBeforeClose(object workbook, ref bool cancel)
			{
				object eSheet = null;
				string fName = String.Empty;
				ADXExcelSheetModule currentModule = null;
				if (events != null)
					events.DoWorkbookBeforeClose(workbook, ref cancel);
				if (cancel) return;
				try
				{
					if (workbook != null)
					{
						// Visible is read by late binding; when the host is not visible, no
						// modules are disconnected here.
						bool isHostAppVisible = Convert.ToBoolean(this.owner.HostApplication.GetType().InvokeMember("Visible", BindingFlags.GetProperty, null, this.owner.HostApplication, null));
						{
							if (isHostAppVisible)
							{
								// The closing workbook's FullName is compared with each connected
								// module's Parent FullName through `CompareADXStrings`; both are
								// read with CurrentUICulture.
								fName = Convert.ToString(workbook.GetType().InvokeMember("FullName", BindingFlags.GetProperty, null, workbook, null, CultureInfo.CurrentUICulture));
								// Every connected sheet module whose parent workbook has the same
								// FullName is cleared and disconnected.
								foreach (ADXAddinAdditionalModuleItem item in owner.Modules)
								{
									if (item.Module is ADXExcelSheetModule)
									{
										currentModule = item.Module as ADXExcelSheetModule;
										if (currentModule.IsConnected)
										{
											eSheet = currentModule.Parent;
											if (Utilities.CompareADXStrings(Convert.ToString(eSheet.GetType().InvokeMember("FullName", BindingFlags.GetProperty, null, eSheet, null, CultureInfo.CurrentUICulture)), fName))
											{
												currentModule.ClearControls();
												currentModule.RemoveConnection();
												continue;
											}
										}
									}
								}
							}
						}
					}
				}
				catch {}
                // Any failure in the late-bound calls above is swallowed, so modules after the
                // failing one stay connected, but this release still runs.
                Globals.ReleaseComObject(workbook);
			}
			/// <summary>
			/// No release here, because `DoWorkbookBeforeClose` releases the workbook unless the
			/// close was cancelled.
			/// </summary>
			void IExcelApplicationEvents.WorkbookBeforeClose(object workbook, ref bool cancel)
			{
				this.DoWorkbookBeforeClose(workbook, ref cancel);
			}
			void IExcelApplicationEvents.WorkbookBeforeSave(object workbook, bool saveAsUI, ref bool cancel)
			{
				if (events != null)
					events.DoWorkbookBeforeSave(workbook, saveAsUI, ref cancel);
				Globals.ReleaseComObject(workbook);
			}
			void IExcelApplicationEvents.WorkbookBeforePrint(object workbook, ref bool cancel)
			{
				if (events != null)
					events.DoWorkbookBeforePrint(workbook, ref cancel);
				Globals.ReleaseComObject(workbook);
			}
			void IExcelApplicationEvents.WorkbookNewSheet(object workbook, object sheet)
			{
				if (events != null)
					events.DoWorkbookNewSheet(workbook, sheet);
                Globals.ReleaseComObject(workbook);
			}
			void IExcelApplicationEvents.WorkbookAddinInstall(object workbook)
			{
				if (events != null)
					events.DoWorkbookAddinInstall(workbook);
				Globals.ReleaseComObject(workbook);
			}
			void IExcelApplicationEvents.WorkbookAddinUninstall(object workbook)
			{
				if (events != null)
					events.DoWorkbookAddinUninstall(workbook);
				Globals.ReleaseComObject(workbook);
			}
			void IExcelApplicationEvents.WindowResize(object workbook, object window)
			{
				if (events != null)
					events.DoWindowResize(workbook, window);
				Globals.ReleaseComObject(workbook);
				Globals.ReleaseComObject(window);
			}
			/// <summary>
			/// Binds the sheet modules to the activated workbook and then calls `DoSheetActivate`
			/// on the module for the active sheet. Example: the workbook has custom property
			/// "X"="1", module A has PropertyId "X", PropertyValue "1", Worksheet "Sheet1", and
			/// Sheet1 is active. Then `nn`="X" and `vv`="1", A matches, `Worksheets.Item("Sheet1")`
			/// is found, A is connected, and it becomes `activeModule`.
			/// </summary>
			internal void DoWindowActivate(object workbook, object window)
			{
				object eSheet = null;
				object eWorkbook = null;
				object ePr = null;
				string nn = String.Empty;
				string vv = String.Empty;
				string currName = String.Empty;
				string wbPath = String.Empty;
				ADXExcelSheetModule activeModule = null;

				try
				{
					bool isHostAppVisible = Convert.ToBoolean(this.owner.HostApplication.GetType().InvokeMember("Visible", BindingFlags.GetProperty, null, this.owner.HostApplication, null));
					{
						if (isHostAppVisible)
						{
							// `ePr` holds the Worksheets collection for every module lookup in the
							// loop; it is released in the finally block.
							ePr = workbook.GetType().InvokeMember("Worksheets", BindingFlags.GetProperty, null, workbook, null);
							wbPath = Convert.ToString(workbook.GetType().InvokeMember("FullName", BindingFlags.GetProperty, null, workbook, null, CultureInfo.CurrentUICulture));
							// Reading ActiveSheet may fail; `eSheet` then stays null and
							// `currName` stays empty, so no module can become the active one.
							try { eSheet = workbook.GetType().InvokeMember("ActiveSheet", BindingFlags.GetProperty, null, workbook, null); }
							catch {}
							if (eSheet != null)
							{
								currName = Convert.ToString(eSheet.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, eSheet, null));
								Marshal.ReleaseComObject(eSheet);
							}
							foreach (ADXAddinAdditionalModuleItem item in this.owner.Modules)
							{
								if (item.Module is ADXExcelSheetModule)
								{
									ADXExcelSheetModule currentModule = item.Module as ADXExcelSheetModule;

									// The custom property is looked up only while `nn` is empty.
									// The first successful lookup uses that module's PropertyId,
									// and its name and value are cached in `nn`/`vv` and compared
									// against all later modules.
									if (nn == String.Empty)
									{
										IDocumentProperty p = null;
										IDocumentProperties pps = null;
										try
										{
											pps = workbook.GetType().InvokeMember("CustomDocumentProperties", BindingFlags.GetProperty, null, workbook, null) as IDocumentProperties;
											// Any failure here is swallowed, such as an absent
											// property or a failed cast to `IDocumentProperty`. If
											// reading Value fails after Name was read, `nn` keeps
											// the name and `vv` stays empty.
											p = pps[currentModule.PropertyId] as IDocumentProperty;
											nn = p.Name;
											vv = p.Value.ToString();
										}
										catch {}
										finally
										{
											if (p != null) Marshal.ReleaseComObject(p);
											if (pps != null) Marshal.ReleaseComObject(pps);
										}

										// A module whose lookup found nothing is skipped, and the
										// next sheet module retries with its own PropertyId.
										if (nn == String.Empty) continue;
									}
									object wSheet = null;
									// A module matches only when both its PropertyId and its
									// PropertyValue equal the cached name and value.
									if (Utilities.CompareADXStrings(nn, currentModule.PropertyId) && Utilities.CompareADXStrings(vv, currentModule.PropertyValue))
									{
										// The worksheet is fetched by the module's Worksheet name;
										// if it does not exist, the call throws, `wSheet` stays
										// null and the module is skipped.
										try { wSheet = ePr.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, ePr, new object[] { currentModule.Worksheet }); }
										catch {}
										if (wSheet != null)
										{
											// A module already connected to a sheet of this same
											// workbook (Parent FullName equals `wbPath`) is
											// skipped, so it is neither reconnected nor chosen as
											// the active module. One connected to another workbook
											// is reconnected to this one.
											if (currentModule.IsConnected)
											{
												eWorkbook = currentModule.WorksheetObj;
												eWorkbook = eWorkbook.GetType().InvokeMember("Parent", BindingFlags.GetProperty, null, eWorkbook, null);
												if (Utilities.CompareADXStrings(Convert.ToString(eWorkbook.GetType().InvokeMember("FullName", BindingFlags.GetProperty, null, eWorkbook, null, CultureInfo.CurrentUICulture)), wbPath))
													continue;
											}
											// Every matching module is connected, but only one
											// whose Worksheet equals the active sheet's name is
											// remembered; with several such modules the last one
											// wins.
											if (currentModule.ConnectTo(wSheet) && Utilities.CompareADXStrings(currentModule.Worksheet, currName))
												activeModule = currentModule;
										}	
									}
								}
							}
						}
					}
					// Forwarding happens after the modules are connected. An exception outside the
					// inner try blocks skips the forward and propagates to the caller, but the
					// finally block still runs.
					if (events != null)
						events.DoWindowActivate(workbook, window);
				}
				finally 
				{
					if (ePr != null)
						Marshal.ReleaseComObject(ePr);

					// The module's sheet activation runs last, after the event has been forwarded,
					// even when an exception is propagating.
					if (activeModule != null)
						activeModule.DoSheetActivate();
				}
			}
			void IExcelApplicationEvents.WindowActivate(object workbook, object window)
			{
				// `DoWindowActivate` does not release its arguments, so the workbook and window
				// are released here once it returns.
				this.DoWindowActivate(workbook, window);
                Globals.ReleaseComObject(workbook);
                Globals.ReleaseComObject(window);
            }
			void IExcelApplicationEvents.WindowDeactivate(object workbook, object window)
			{
				if (events != null)
					events.DoWindowDeactivate(workbook, window);
				Globals.ReleaseComObject(workbook);
				Globals.ReleaseComObject(window);
			}
			void IExcelApplicationEvents.SheetFollowHyperlink(object sheet, object hyperlink)
			{
				if (events != null)
					events.DoSheetFollowHyperlink(sheet, hyperlink);
				Globals.ReleaseComObject(sheet);
				Globals.ReleaseComObject(hyperlink);
			}
			void IExcelApplicationEvents.SheetPivotTableUpdate(object sheet, object target)
			{
				if (events != null)
					events.DoSheetPivotTableUpdate(sheet, target);
				Globals.ReleaseComObject(sheet);
				Globals.ReleaseComObject(target);
			}
			void IExcelApplicationEvents.WorkbookPivotTableCloseConnection(object workbook, object target)
			{
				if (events != null)
					events.DoWorkbookPivotTableCloseConnection(workbook, target);
				Globals.ReleaseComObject(workbook);
				Globals.ReleaseComObject(target);
			}
			void IExcelApplicationEvents.WorkbookPivotTableOpenConnection(object workbook, object target)
			{
				if (events != null)
					events.DoWorkbookPivotTableOpenConnection(workbook, target);
				Globals.ReleaseComObject(workbook);
				Globals.ReleaseComObject(target);
			}
			void IExcelApplicationEvents.WorkbookSync(object workbook, ADXSyncEventType syncEventType)
			{
				if (events != null)
					events.DoWorkbookSync(workbook, syncEventType);
				Globals.ReleaseComObject(workbook);
			}
			void IExcelApplicationEvents.WorkbookBeforeXmlImport(object workbook, object map, string url, bool isRefresh, ref bool cancel)
			{
				if (events != null)
					events.DoWorkbookBeforeXmlImport(workbook, map, url, isRefresh, ref cancel);
				Globals.ReleaseComObject(workbook);
				Globals.ReleaseComObject(map);
			}
			void IExcelApplicationEvents.WorkbookAfterXmlImport(object workbook, object map, bool isRefresh, ADXxlXmlImportResult result)
			{
				if (events != null)
					events.DoWorkbookAfterXmlImport(workbook, map, isRefresh, result);
				Globals.ReleaseComObject(workbook);
				Globals.ReleaseComObject(map);
			}
			void IExcelApplicationEvents.WorkbookBeforeXmlExport(object workbook, object map, string url, ref bool cancel)
			{
				if (events != null)
					events.DoWorkbookBeforeXmlExport(workbook, map, url, ref cancel);
				Globals.ReleaseComObject(workbook);
				Globals.ReleaseComObject(map);
			}
			void IExcelApplicationEvents.WorkbookAfterXmlExport(object workbook, object map, string url, ADXxlXmlExportResult result)
			{
				if (events != null)
					events.DoWorkbookAfterXmlExport(workbook, map, url, result);
				Globals.ReleaseComObject(workbook);
				Globals.ReleaseComObject(map);
			}
			void IExcelApplicationEvents.WorkbookRowsetComplete(object workbook, string description, string sheet, bool success)
			{
				if (events != null)
					events.DoWorkbookRowsetComplete(workbook, description, sheet, success);
				Globals.ReleaseComObject(workbook);
			}
			/// <summary>
			/// `AfterCalculate` has no COM arguments, so there is nothing to release.
			/// </summary>
			void IExcelApplicationEvents.AfterCalculate()
			{
				if (events != null)
					events.DoAfterCalculate();
			}
			void IExcelApplicationEvents.SheetPivotTableAfterValueChange(object sheet, object targetPivotTable, object targetRange)
			{
				if (events != null)
					events.DoSheetPivotTableAfterValueChange(sheet, targetPivotTable, targetRange);
				Globals.ReleaseComObject(sheet);
                Globals.ReleaseComObject(targetPivotTable);
                Globals.ReleaseComObject(targetRange);
            }
			void IExcelApplicationEvents.SheetPivotTableBeforeAllocateChanges(object sheet, object targetPivotTable, int valueChangeStart, int valueChangeEnd, ref bool cancel)
			{
				if (events != null)
					events.DoSheetPivotTableBeforeAllocateChanges(sheet, targetPivotTable, valueChangeStart, valueChangeEnd, ref cancel);
				Globals.ReleaseComObject(sheet);
                Globals.ReleaseComObject(targetPivotTable);
            }
			void IExcelApplicationEvents.SheetPivotTableBeforeCommitChanges(object sheet, object targetPivotTable, int valueChangeStart, int valueChangeEnd, ref bool cancel)
			{
				if (events != null)
					events.DoSheetPivotTableBeforeCommitChanges(sheet, targetPivotTable, valueChangeStart, valueChangeEnd, ref cancel);
				Globals.ReleaseComObject(sheet);
                Globals.ReleaseComObject(targetPivotTable);
            }
			void IExcelApplicationEvents.SheetPivotTableBeforeDiscardChanges(object sheet, object targetPivotTable, int valueChangeStart, int valueChangeEnd)
			{
				if (events != null)
					events.DoSheetPivotTableBeforeDiscardChanges(sheet, targetPivotTable, valueChangeStart, valueChangeEnd);
				Globals.ReleaseComObject(sheet);
                Globals.ReleaseComObject(targetPivotTable);
            }
			void IExcelApplicationEvents.ProtectedViewWindowOpen(object protectedViewWindow)
			{
				if (events != null)
					events.DoProtectedViewWindowOpen(protectedViewWindow);
				Globals.ReleaseComObject(protectedViewWindow);
			}
			void IExcelApplicationEvents.ProtectedViewWindowBeforeEdit(object protectedViewWindow, ref bool cancel)
			{
				if (events != null)
					events.DoProtectedViewWindowBeforeEdit(protectedViewWindow, ref cancel);
				Globals.ReleaseComObject(protectedViewWindow);
			}
			void IExcelApplicationEvents.ProtectedViewWindowBeforeClose(object protectedViewWindow, int reason, ref bool cancel)
			{
				if (events != null)
					events.DoProtectedViewWindowBeforeClose(protectedViewWindow, reason, ref cancel);
				Globals.ReleaseComObject(protectedViewWindow);
			}
			void IExcelApplicationEvents.ProtectedViewWindowResize(object protectedViewWindow)
			{
				if (events != null)
					events.DoProtectedViewWindowResize(protectedViewWindow);
				Globals.ReleaseComObject(protectedViewWindow);
			}
			void IExcelApplicationEvents.ProtectedViewWindowActivate(object protectedViewWindow)
			{
				if (events != null)
					events.DoProtectedViewWindowActivate(protectedViewWindow);
				Globals.ReleaseComObject(protectedViewWindow);
			}
			void IExcelApplicationEvents.ProtectedViewWindowDeactivate(object protectedViewWindow)
			{
				if (events != null)
					events.DoProtectedViewWindowDeactivate(protectedViewWindow);
				Globals.ReleaseComObject(protectedViewWindow);
			}
			void IExcelApplicationEvents.WorkbookAfterSave(object workbook, bool success)
			{
				if (events != null)
					events.DoWorkbookAfterSave(workbook, success);
				Globals.ReleaseComObject(workbook);
			}
			void IExcelApplicationEvents.WorkbookNewChart(object workbook, object chart)
			{
				if (events != null)
					events.DoWorkbookNewChart(workbook, chart);
                Globals.ReleaseComObject(workbook);
                Globals.ReleaseComObject(chart);
            }
			#endregion
		}

		/// <summary>
		/// Shared connection logic for the Project sinks. A zero `m_Cookie` means not advised; the
		/// subclass supplies the event interface GUID.
		/// </summary>
		[ClassInterface(ClassInterfaceType.None)]
		public abstract class ProjectApplicationEvents_BaseLogic : IDisposable
		{
			private bool disposed = false;
			private IConnectionPoint m_oConnectionPoint;
			private int m_Cookie;
			protected ADXAddinModule owner;
			protected ADXProjectAppEvents events;

			protected abstract string GetGUID();

			public ProjectApplicationEvents_BaseLogic(ADXAddinModule owner)
			{
				this.m_oConnectionPoint = null;
				this.m_Cookie = 0;
				this.owner = owner;
			}
			/// <summary>
			/// The finalizer and `Dispose` only release the connection point wrapper; unadvising is
			/// done by `RemoveConnection`.
			/// </summary>
			~ProjectApplicationEvents_BaseLogic()
			{
				this.Dispose();
			}
			public void Dispose()
			{
				if (!this.disposed)
				{
					this.disposed = true;
					if (this.m_oConnectionPoint != null)
						Marshal.ReleaseComObject(this.m_oConnectionPoint);
				}
				// `GC.SuppressFinalize` runs on every call, including repeated ones after
				// `disposed` is already set.
				GC.SuppressFinalize(this);
			}
			internal ADXAddinModule Owner
			{
				get { return owner; }
			}
			/// <summary>
			/// Returns false when already advised (non-zero cookie). `events` is replaced only when
			/// the argument is an `ADXProjectAppEvents`, and it is set before the connection
			/// attempt, so it stays set even if advising fails. `Advise` registers this object as
			/// the sink for the GUID's interface; any exception yields false.
			/// </summary>
			internal bool ConnectTo(object app, object events)
			{
				lock (this)
				{
					if (this.m_Cookie != 0)
						return false;
					if (events is ADXProjectAppEvents)
						this.events = events as ADXProjectAppEvents;

					try
					{
						Guid eventGUID = new Guid(this.GetGUID());
						((IConnectionPointContainer)app).FindConnectionPoint(ref eventGUID, out this.m_oConnectionPoint);
						if (this.m_oConnectionPoint != null)
							this.m_oConnectionPoint.Advise(this, out this.m_Cookie);
					}
					catch
					{
						return false;
					}
				}
				// If `FindConnectionPoint` gave no point, the cookie stays 0 and the result is
				// false.
				return this.m_Cookie > 0;
			}
			/// <summary>
			/// Unadvises and releases only when both cookie and point are set. The finally block
			/// always zeroes them, even after a swallowed failure, so `ConnectTo` can be called
			/// again and `Dispose` will not release the same point twice.
			/// </summary>
			internal void RemoveConnection()
			{
				lock (this)
				{
					try
					{
						if (this.m_Cookie != 0 && this.m_oConnectionPoint != null)
						{
							this.m_oConnectionPoint.Unadvise(this.m_Cookie);
							Marshal.ReleaseComObject(this.m_oConnectionPoint);
						}
					}
					catch {}
					finally
					{
						this.m_Cookie = 0;
						this.m_oConnectionPoint = null;
					}
				}
			}
		}

		/// <summary>
		/// Sink for the first Project event interface. `Advise` asks this object for the interface
		/// named by the GUID, so `GetGUID` must name the interface this class implements.
		/// </summary>
		[ClassInterface(ClassInterfaceType.None)]
		public class ProjectApplicationEvents_SinkHelper : ProjectApplicationEvents_BaseLogic, IProjectApplicationEvents
		{
			public ProjectApplicationEvents_SinkHelper(ADXAddinModule owner) : base(owner){}
			~ProjectApplicationEvents_SinkHelper()
			{
				this.Dispose();
			}
			protected override string GetGUID()
			{
				return "7B7597D0-0C9F-11D0-8C43-00A0C904DCD4";
			}
			#region IProjectApplicationEvents Members
			/// <summary>
			/// Each handler forwards to `events` when it is set, then releases its COM arguments;
			/// values passed as `ref` `cancel` go back to the host after the handler has run.
			/// </summary>
			void IProjectApplicationEvents.NewProject(object project)
			{
				if (events != null)
					events.DoNewProject(project);
				Globals.ReleaseComObject(project);
			}
			void IProjectApplicationEvents.ProjectBeforeTaskDelete(object task, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforeTaskDelete(task, ref cancel);
				Globals.ReleaseComObject(task);
			}
			void IProjectApplicationEvents.ProjectBeforeResourceDelete(object resource, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforeResourceDelete(resource, ref cancel);
				Globals.ReleaseComObject(resource);
			}
			void IProjectApplicationEvents.ProjectBeforeAssignmentDelete(object assignment, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforeAssignmentDelete(assignment, ref cancel);
				Globals.ReleaseComObject(assignment);
			}
			/// <summary>
			/// `pjField` and `newVal` are passed through; only the task object is released.
			/// </summary>
			void IProjectApplicationEvents.ProjectBeforeTaskChange(object task, ADXField pjField, object newVal, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforeTaskChange(task, pjField, newVal, ref cancel);
				Globals.ReleaseComObject(task);
			}
			void IProjectApplicationEvents.ProjectBeforeResourceChange(object resource, ADXField pjField, object newVal, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforeResourceChange(resource, pjField, newVal, ref cancel);
				Globals.ReleaseComObject(resource);
			}
			void IProjectApplicationEvents.ProjectBeforeAssignmentChange(object assignment, ADXAssignmentField pjAssignmentField, object newVal, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforeAssignmentChange(assignment, pjAssignmentField, newVal, ref cancel);
				Globals.ReleaseComObject(assignment);
			}
			void IProjectApplicationEvents.ProjectBeforeTaskNew(object project, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforeTaskNew(project, ref cancel);
				Globals.ReleaseComObject(project);
			}
			void IProjectApplicationEvents.ProjectBeforeResourceNew(object project, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforeResourceNew(project, ref cancel);
				Globals.ReleaseComObject(project);
			}
			void IProjectApplicationEvents.ProjectBeforeAssignmentNew(object project, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforeAssignmentNew(project, ref cancel);
				Globals.ReleaseComObject(project);
			}
			void IProjectApplicationEvents.ProjectBeforeClose(object project, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforeClose(project, ref cancel);
				Globals.ReleaseComObject(project);
			}
			void IProjectApplicationEvents.ProjectBeforePrint(object project, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforePrint(project, ref cancel);
				Globals.ReleaseComObject(project);
			}
			/// <summary>
			/// `saveAsUi` is a plain flag, so only the project is released.
			/// </summary>
			void IProjectApplicationEvents.ProjectBeforeSave(object project, bool saveAsUi, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforeSave(project, saveAsUi, ref cancel);
				Globals.ReleaseComObject(project);
			}
			void IProjectApplicationEvents.ProjectCalculate(object project)
			{
				if (events != null)
					events.DoProjectCalculate(project);
				Globals.ReleaseComObject(project);
			}
			#endregion
		}

		[ClassInterface(ClassInterfaceType.None)]
		public partial class ProjectApplicationEvents2_SinkHelper : ProjectApplicationEvents_BaseLogic, IProjectApplicationEvents2
		{
			/// <summary>
			/// Sink for the second Project event interface. It repeats the first sink's handlers
			/// and adds window, side pane, web page, save and new-item events; connecting and
			/// disconnecting come from the shared base.
			/// </summary>
			public ProjectApplicationEvents2_SinkHelper(ADXAddinModule owner) : base(owner){}

			~ProjectApplicationEvents2_SinkHelper()
			{
				this.Dispose();
			}
			/// <summary>
			/// Must name `IProjectApplicationEvents2` for the same reason as in the first sink,
			/// since `Advise` queries this object for it.
			/// </summary>
			protected override string GetGUID()
			{
				return "5066D7C4-1ED7-48C4-ACE7-299E109D368C";
			}
			#region IProjectApplicationEvents2 Members
			void IProjectApplicationEvents2.NewProject(object project)
			{
				if (events != null)
					events.DoNewProject(project);
				Globals.ReleaseComObject(project);
			}
			void IProjectApplicationEvents2.ProjectBeforeTaskDelete(object task, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforeTaskDelete(task, ref cancel);
				Globals.ReleaseComObject(task);
			}
			void IProjectApplicationEvents2.ProjectBeforeResourceDelete(object resource, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforeResourceDelete(resource, ref cancel);
				Globals.ReleaseComObject(resource);
			}
			void IProjectApplicationEvents2.ProjectBeforeAssignmentDelete(object assignment, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforeAssignmentDelete(assignment, ref cancel);
				Globals.ReleaseComObject(assignment);
			}
			void IProjectApplicationEvents2.ProjectBeforeTaskChange(object task, ADXField pjField, object newVal, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforeTaskChange(task, pjField, newVal, ref cancel);
				Globals.ReleaseComObject(task);
			}
			void IProjectApplicationEvents2.ProjectBeforeResourceChange(object resource, ADXField pjField, object newVal, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforeResourceChange(resource, pjField, newVal, ref cancel);
				Globals.ReleaseComObject(resource);
			}
			void IProjectApplicationEvents2.ProjectBeforeAssignmentChange(object assignment, ADXAssignmentField pjAssignmentField, object newVal, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforeAssignmentChange(assignment, pjAssignmentField, newVal, ref cancel);
				Globals.ReleaseComObject(assignment);
			}
			void IProjectApplicationEvents2.ProjectBeforeTaskNew(object project, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforeTaskNew(project, ref cancel);
				Globals.ReleaseComObject(project);
			}
			void IProjectApplicationEvents2.ProjectBeforeResourceNew(object project, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforeResourceNew(project, ref cancel);
				Globals.ReleaseComObject(project);
			}
			void IProjectApplicationEvents2.ProjectBeforeAssignmentNew(object project, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforeAssignmentNew(project, ref cancel);
				Globals.ReleaseComObject(project);
			}
			void IProjectApplicationEvents2.ProjectBeforeClose(object project, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforeClose(project, ref cancel);
				Globals.ReleaseComObject(project);
			}
			void IProjectApplicationEvents2.ProjectBeforePrint(object project, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforePrint(project, ref cancel);
				Globals.ReleaseComObject(project);
			}
			void IProjectApplicationEvents2.ProjectBeforeSave(object project, bool saveAsUi, ref bool cancel)
			{
				if (events != null)
					events.DoProjectBeforeSave(project, saveAsUi, ref cancel);
				Globals.ReleaseComObject(project);
			}
			void IProjectApplicationEvents2.ProjectCalculate(object project)
			{
				if (events != null)
					events.DoProjectCalculate(project);
				Globals.ReleaseComObject(project);
			}
			void IProjectApplicationEvents2.WindowGoalAreaChange(object window, int goalArea)
			{
				if (events != null)
					events.DoWindowGoalAreaChange(window, goalArea);
				Globals.ReleaseComObject(window);
			}
			/// <summary>
			/// All three window-selection arguments are released after forwarding.
			/// </summary>
			void IProjectApplicationEvents2.WindowSelectionChange(object window, object selection, object selType)
			{
				if (events != null)
					events.DoWindowSelectionChange(window, selection, selType);
                Globals.ReleaseComObject(window);
                Globals.ReleaseComObject(selection);
                Globals.ReleaseComObject(selType);
            }
			/// <summary>
			/// The window, both views and `info` are released; `projectHasViewWindow` is a value
			/// and needs no release.
			/// </summary>
			void IProjectApplicationEvents2.WindowBeforeViewChange(object window, object prevView, object newView, bool projectHasViewWindow, object info)
			{
				if (events != null)
					events.DoWindowBeforeViewChange(window, prevView, newView, projectHasViewWindow, info);
                Globals.ReleaseComObject(window);
                Globals.ReleaseComObject(prevView);
                Globals.ReleaseComObject(newView);
                Globals.ReleaseComObject(info);
            }
			void IProjectApplicationEvents2.WindowViewChange(object window, object prevView, object newView, bool success)
			{
				if (events != null)
					events.DoWindowViewChange(window, prevView, newView, success);
                Globals.ReleaseComObject(window);
                Globals.ReleaseComObject(prevView);
                Globals.ReleaseComObject(newView);
            }
			void IProjectApplicationEvents2.WindowActivate(object activatedWindow)
			{
				if (events != null)
					events.DoWindowActivate(activatedWindow);
                Globals.ReleaseComObject(activatedWindow);
            }
			void IProjectApplicationEvents2.WindowDeactivate(object deactivatedWindow)
			{
				if (events != null)
					events.DoWindowDeactivate(deactivatedWindow);
                Globals.ReleaseComObject(deactivatedWindow);
            }
			void IProjectApplicationEvents2.WindowSidepaneDisplayChange(object window, bool close)
			{
				if (events != null)
					events.DoWindowSidepaneDisplayChange(window, close);
				Globals.ReleaseComObject(window);
			}
			void IProjectApplicationEvents2.WindowSidepaneTaskChange(object window, int id, bool isGoalArea)
			{
				if (events != null)
					events.DoWindowSidepaneTaskChange(window, id, isGoalArea);
				Globals.ReleaseComObject(window);
			}
			/// <summary>
			/// This event carries only a bool, so there is no COM object to release.
			/// </summary>
			void IProjectApplicationEvents2.WorkpaneDisplayChange(bool displayState)
			{
				if (events != null)
					events.DoWorkpaneDisplayChange(displayState);
			}
			/// <summary>
			/// `targetPage` is passed by `ref`, so a handler may replace the page string, and the
			/// new value goes back to the host.
			/// </summary>
			void IProjectApplicationEvents2.LoadWebPage(object window, ref string targetPage)
			{
				if (events != null)
					events.DoLoadWebPage(window, ref targetPage);
				Globals.ReleaseComObject(window);
			}
			/// <summary>
			/// No arguments are passed, so nothing is released after forwarding.
			/// </summary>
			void IProjectApplicationEvents2.ProjectAfterSave()
			{
				if (events != null)
					events.DoProjectAfterSave();
			}
			/// <summary>
			/// `id` is a plain integer, so only the project is released.
			/// </summary>
			void IProjectApplicationEvents2.ProjectTaskNew(object project, int id)
			{
				if (events != null)
					events.DoProjectTaskNew(project, id);
                Globals.ReleaseComObject(project);
            }
			void IProjectApplicationEvents2.ProjectResourceNew(object project, int id)
			{
				if (events != null)
					events.DoProjectResourceNew(project, id);
                Globals.ReleaseComObject(project);
            }
			void IProjectApplicationEvents2.ProjectAssignmentNew(object project, int id)
			{
				if (events != null)
					events.DoProjectAssignmentNew(project, id);
                Globals.ReleaseComObject(project);
            }
			/// <summary>
			/// Only `project` and `info` are released; the enum and bool arguments are values.
			/// </summary>
			void IProjectApplicationEvents2.ProjectBeforeSaveBaseline(object project, bool interim, ADXBaselines bl, ADXSaveBaselineFrom interimCopy, ADXSaveBaselineTo interimInto, bool allTasks, bool rollupToSummaryTasks, bool rollupFromSubtasks, object info)
			{
				if (events != null)
					events.DoProjectBeforeSaveBaseline(project, interim, bl, interimCopy, interimInto, allTasks, rollupToSummaryTasks, rollupFromSubtasks, info);
                Globals.ReleaseComObject(project);
                Globals.ReleaseComObject(info);
            }
			#endregion
		}
	}
}
