using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.CodeDom;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

using ObroVik.Projects.Common;
using ObroVik.MSO;

using Microsoft.CSharp;
using Microsoft.Win32;

namespace ObroVik.MSO {
	public partial class ADXAddinModule: Component, Extensibility.IDTExtensibility2, ICustomTaskPaneConsumer, IRibbonExtensibility, IFormRegionStartup, System.Runtime.InteropServices.ComTypes.IConnectionPointContainer, System.Runtime.InteropServices.ComTypes.IEnumConnectionPoints {

		#region Nested Classes

		#region SinkHelpers

#if OTHER_HOSTS // other hosts' event sinks: nothing creates them; not built (see README)
		#region Word EventSinkHelpers

		#region WordApplicationEvents_SinkHelper
		public partial class WordApplicationEvents3_SinkHelper : WordApplicationEvents_BaseLogic, IWordApplicationEvents3 {
			/// <summary>
			/// Every COM argument is released right after the handler runs, even when no events
			/// target is set. Handlers must not store these objects for later use.
			/// </summary>
			void IWordApplicationEvents3.MailMergeAfterMerge(object document, object documentResult) {
				if (this.events != null)
					this.events.DoMailMergeAfterMerge(document, documentResult);
				Globals.ReleaseComObject(document);
				Globals.ReleaseComObject(documentResult);
			}

			void IWordApplicationEvents3.MailMergeAfterRecordMerge(object document) {
				if (this.events != null)
					this.events.DoMailMergeAfterRecordMerge(document);
				Globals.ReleaseComObject(document);
			}

			void IWordApplicationEvents3.MailMergeBeforeMerge(object document, long startRecord, long endRecord, ref bool cancel) {
				if (this.events != null)
					this.events.DoMailMergeBeforeMerge(document, startRecord, endRecord, ref cancel);
				Globals.ReleaseComObject(document);
			}

			void IWordApplicationEvents3.MailMergeBeforeRecordMerge(object document, ref bool cancel) {
				if (this.events != null)
					this.events.DoMailMergeBeforeRecordMerge(document, ref cancel);
				Globals.ReleaseComObject(document);
			}

			void IWordApplicationEvents3.MailMergeDataSourceLoad(object document) {
				if (this.events != null)
					this.events.DoMailMergeDataSourceLoad(document);
				Globals.ReleaseComObject(document);
			}

			void IWordApplicationEvents3.MailMergeDataSourceValidate(object document, ref bool handled) {
				if (this.events != null)
					this.events.DoMailMergeDataSourceValidate(document, ref handled);
				Globals.ReleaseComObject(document);
			}

			void IWordApplicationEvents3.MailMergeWizardSendToCustom(object document) {
				if (this.events != null)
					this.events.DoMailMergeWizardSendToCustom(document);
				Globals.ReleaseComObject(document);
			}

			void IWordApplicationEvents3.MailMergeWizardStateChange(object document, ref int fromState, ref int toState, ref bool handled) {
				if (this.events != null)
					this.events.DoMailMergeWizardStateChange(document, ref fromState, ref toState, ref handled);
				Globals.ReleaseComObject(document);
			}

			void IWordApplicationEvents3.WindowSize(object document, object window) {
				if (this.events != null)
					this.events.DoWindowSize(document, window);
				Globals.ReleaseComObject(document);
				Globals.ReleaseComObject(window);
			}
		}

		/// <summary>
		/// This is a Word application sink. Handlers that call the base class Do methods leave the
		/// release of their arguments to those methods.
		/// </summary>
		[ClassInterface(ClassInterfaceType.None)]
		public class WordApplicationEvents4_SinkHelper: WordApplicationEvents_BaseLogic, IWordApplicationEvents4 {
			public WordApplicationEvents4_SinkHelper(ADXAddinModule owner) : base(owner) { }
			~WordApplicationEvents4_SinkHelper() {
				this.Dispose();
			}

			protected override string GetGUID() {
				// This is the source interface id this sink advises on.
				return "00020A01-0000-0000-C000-000000000046";
			}

			void IWordApplicationEvents4.DocumentBeforeClose(object doc, ref bool cancel) {
				// The base logic handles forwarding and any release for this event.
				DoDocumentBeforeClose(doc, ref cancel);
			}

			void IWordApplicationEvents4.DocumentBeforePrint(object doc, ref bool cancel) {
				if (this.events != null)
					this.events.DoDocumentBeforePrint(doc, ref cancel);
				Globals.ReleaseComObject(doc);
			}

			void IWordApplicationEvents4.DocumentBeforeSave(object doc, ref bool saveAsUI, ref bool cancel) {
				if (this.events != null)
					this.events.DoDocumentBeforeSave(doc, ref saveAsUI, ref cancel);
				Globals.ReleaseComObject(doc);
			}

			void IWordApplicationEvents4.DocumentChange() {
				DoDocumentChange();
			}

			void IWordApplicationEvents4.DocumentOpen(object doc) {
				DoDocumentOpen(doc);
			}

			void IWordApplicationEvents4.NewDocument(object doc) {
				DoNewDocument(doc);
			}

			void IWordApplicationEvents4.Quit() {
				DoQuit();
			}

			void IWordApplicationEvents4.Startup() {
				// Startup carries no COM arguments, so there is nothing to release.
				if (this.events != null)
					this.events.DoStartup();
			}

			void IWordApplicationEvents4.WindowActivate(object doc, object wn) {
				DoWindowActivate(doc, wn);
			}

			void IWordApplicationEvents4.WindowBeforeDoubleClick(object sel, ref bool cancel) {
				if (this.events != null)
					this.events.DoWindowBeforeDoubleClick(sel, ref cancel);
				Globals.ReleaseComObject(sel);
			}

			void IWordApplicationEvents4.WindowBeforeRightClick(object sel, ref bool cancel) {
				if (this.events != null)
					this.events.DoWindowBeforeRightClick(sel, ref cancel);
				Globals.ReleaseComObject(sel);
			}

			void IWordApplicationEvents4.WindowDeactivate(object doc, object wn) {
				if (this.events != null)
					this.events.DoWindowDeactivate(doc, wn);
				Globals.ReleaseComObject(doc);
				Globals.ReleaseComObject(wn);
			}

			void IWordApplicationEvents4.WindowSelectionChange(object sel) {
				if (this.events != null)
					this.events.DoWindowSelectionChange(sel);
				Globals.ReleaseComObject(sel);
			}

			void IWordApplicationEvents4.EPostagePropertyDialog(object document) {
				if (this.events != null)
					this.events.DoEPostagePropertyDialog(document);
				Globals.ReleaseComObject(document);
			}

			void IWordApplicationEvents4.EPostageInsert(object document) {
				if (this.events != null)
					this.events.DoEPostageInsert(document);
				Globals.ReleaseComObject(document);
			}

			void IWordApplicationEvents4.MailMergeAfterMerge(object document, object documentResult) {
				if (this.events != null)
					this.events.DoMailMergeAfterMerge(document, documentResult);
				Globals.ReleaseComObject(document);
				Globals.ReleaseComObject(documentResult);
			}

			void IWordApplicationEvents4.MailMergeAfterRecordMerge(object document) {
				if (this.events != null)
					this.events.DoMailMergeAfterRecordMerge(document);
				Globals.ReleaseComObject(document);
			}

			void IWordApplicationEvents4.MailMergeBeforeMerge(object document, long startRecord, long endRecord, ref bool cancel) {
				if (this.events != null)
					this.events.DoMailMergeBeforeMerge(document, startRecord, endRecord, ref cancel);
				Globals.ReleaseComObject(document);
			}

			void IWordApplicationEvents4.MailMergeBeforeRecordMerge(object document, ref bool cancel) {
				if (this.events != null)
					this.events.DoMailMergeBeforeRecordMerge(document, ref cancel);
				Globals.ReleaseComObject(document);
			}

			void IWordApplicationEvents4.MailMergeDataSourceLoad(object document) {
				if (this.events != null)
					this.events.DoMailMergeDataSourceLoad(document);
				Globals.ReleaseComObject(document);
			}

			void IWordApplicationEvents4.MailMergeDataSourceValidate(object document, ref bool handled) {
				if (this.events != null)
					this.events.DoMailMergeDataSourceValidate(document, ref handled);
				Globals.ReleaseComObject(document);
			}

			void IWordApplicationEvents4.MailMergeWizardSendToCustom(object document) {
				if (this.events != null)
					this.events.DoMailMergeWizardSendToCustom(document);
				Globals.ReleaseComObject(document);
			}

			void IWordApplicationEvents4.MailMergeWizardStateChange(object document, ref int fromState, ref int toState, ref bool handled) {
				if (this.events != null)
					this.events.DoMailMergeWizardStateChange(document, ref fromState, ref toState, ref handled);
				Globals.ReleaseComObject(document);
			}

			void IWordApplicationEvents4.WindowSize(object document, object window) {
				if (this.events != null)
					this.events.DoWindowSize(document, window);
				Globals.ReleaseComObject(document);
				Globals.ReleaseComObject(window);
			}

			/// <summary>
			/// All three XML arguments are released after the handler returns. The reason argument
			/// is passed by reference, so the handler can change it.
			/// </summary>
			void IWordApplicationEvents4.XMLSelectionChange(object selection, object oldXMLNode, object newXMLNode, ref long reason) {
				if (this.events != null)
					this.events.DoXMLSelectionChange(selection, oldXMLNode, newXMLNode, ref reason);
				Globals.ReleaseComObject(selection);
				Globals.ReleaseComObject(oldXMLNode);
				Globals.ReleaseComObject(newXMLNode);
			}

			void IWordApplicationEvents4.XMLValidationError(object xmlNode) {
				if (this.events != null)
					this.events.DoXMLValidationError(xmlNode);
				Globals.ReleaseComObject(xmlNode);
			}

			void IWordApplicationEvents4.DocumentSync(object document, ADXSyncEventType syncEventType) {
				DoDocumentSync(document, syncEventType);
			}

			void IWordApplicationEvents4.EPostageInsertEx(object document, int cpDeliveryAddrStart, int cpDeliveryAddrEnd, int cpReturnAddrStart, int cpReturnAddrEnd, int xaWidth, int yaHeight, string bstrPrinterName, string bstrPaperFeed, bool fPrint, ref bool fCancel) {
				if (this.events != null)
					this.events.DoEPostageInsertEx(document, cpDeliveryAddrStart, cpDeliveryAddrEnd, cpReturnAddrStart, cpReturnAddrEnd, xaWidth, yaHeight, bstrPrinterName, bstrPaperFeed, fPrint, ref fCancel);
				Globals.ReleaseComObject(document);
			}

			void IWordApplicationEvents4.MailMergeDataSourceValidate2(object doc, ref bool handled) {
				if (this.events != null)
					this.events.DoMailMergeDataSourceValidate2(doc, ref handled);
				Globals.ReleaseComObject(doc);
			}

			void IWordApplicationEvents4.ProtectedViewWindowActivate(object pvWindow) {
				if (this.events != null)
					this.events.DoProtectedViewWindowActivate(pvWindow);
				Globals.ReleaseComObject(pvWindow);
			}

			void IWordApplicationEvents4.ProtectedViewWindowBeforeClose(object pvWindow, int closeReason, ref bool cancel) {
				if (this.events != null)
					this.events.DoProtectedViewWindowBeforeClose(pvWindow, closeReason, ref cancel);
				Globals.ReleaseComObject(pvWindow);
			}

			void IWordApplicationEvents4.ProtectedViewWindowBeforeEdit(object pvWindow, ref bool cancel) {
				if (this.events != null)
					this.events.DoProtectedViewWindowBeforeEdit(pvWindow, ref cancel);
				Globals.ReleaseComObject(pvWindow);
			}

			void IWordApplicationEvents4.ProtectedViewWindowDeactivate(object pvWindow) {
				if (this.events != null)
					this.events.DoProtectedViewWindowDeactivate(pvWindow);
				Globals.ReleaseComObject(pvWindow);
			}

			void IWordApplicationEvents4.ProtectedViewWindowOpen(object pvWindow) {
				if (this.events != null)
					this.events.DoProtectedViewWindowOpen(pvWindow);
				Globals.ReleaseComObject(pvWindow);
			}

			void IWordApplicationEvents4.ProtectedViewWindowSize(object pvWindow) {
				if (this.events != null)
					this.events.DoProtectedViewWindowSize(pvWindow);
				Globals.ReleaseComObject(pvWindow);
			}
		}
		#endregion
		#endregion
#endif

		#region BelraVel_SinkHelper
		#region CommandBarsEvents_SinkHelper
		/// <summary>
		/// ClassInterfaceType.None exposes only the implemented event interfaces to COM, which
		/// keeps the host's Advise call working through the event interface.
		/// </summary>
		[ClassInterface(ClassInterfaceType.None)]
		public class CommandBarsEvents_SinkHelper : ICommandBarsEvents, IDisposable {
			private bool disposed;

			private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_oConnectionPoint;
			private int m_Cookie;
			private ADXAddinModule module;

			private ADXOutlookAppEvents events;

			public CommandBarsEvents_SinkHelper(ADXAddinModule module) {
				m_oConnectionPoint = null;
				m_Cookie = 0;
				this.module = module;
			}

			~CommandBarsEvents_SinkHelper() {
				this.Dispose();
			}

			/// <summary>
			/// The finalizer also calls this method. The disposed flag makes sure the connection
			/// point is released only once. Unadvise is not called here, so RemoveConnection is the
			/// way to detach from the source.
			/// </summary>
			public void Dispose() {
				if (!this.disposed) {
					this.disposed = true;
					if (m_oConnectionPoint != null)
						Globals.ReleaseComObject(m_oConnectionPoint);
				}
				GC.SuppressFinalize(this);
			}

			public bool IsConnected {
				get {
					return m_Cookie > 0;
				}
			}

			/// <summary>
			/// Returns false when already connected, so a second call neither re-advises nor swaps
			/// the events target. An events argument of another type leaves the current target
			/// unchanged.
			/// </summary>
			internal bool ConnectTo(object commandBars, object events) {
				lock (this) {
					if (m_Cookie != 0) return false;
					if (events is ADXOutlookAppEvents)
						this.events = events as ADXOutlookAppEvents;
					try {
						if (commandBars != null) {
							// This is the source interface id used to find the connection point on
							// the command bars object.
							Guid guid = new Guid("000C0352-0000-0000-C000-000000000046");
							System.Runtime.InteropServices.ComTypes.IConnectionPointContainer startupcpc = commandBars as System.Runtime.InteropServices.ComTypes.IConnectionPointContainer;
							if (startupcpc != null) {
								startupcpc.FindConnectionPoint(ref guid, out m_oConnectionPoint);
								if (m_oConnectionPoint != null) {
									m_oConnectionPoint.Advise(this, out m_Cookie);
								}
								startupcpc = null;
							}
						}
					} catch {
						// A failure in FindConnectionPoint or Advise is reported only as false. A
						// connection point found before the failure remains stored until
						// RemoveConnection or Dispose runs.
						return false;
					}
				}
				// IsConnected and this result both treat only a positive cookie as connected.
				return (m_Cookie > 0);
			}

			/// <summary>
			/// The cookie and connection point are always reset, even if Unadvise throws, so a
			/// later ConnectTo call can try again.
			/// </summary>
			internal void RemoveConnection() {
				lock (this) {
					try {
						if ((m_Cookie != 0) && (m_oConnectionPoint != null)) {
							m_oConnectionPoint.Unadvise(m_Cookie);
							Globals.ReleaseComObject(m_oConnectionPoint);
						}
					} catch {
					} finally {
						m_Cookie = 0;
						m_oConnectionPoint = null;
					}
				}
			}

			void ICommandBarsEvents.OnUpdate() {
				// Runs only for a version 11 Outlook host with a container present. Before the
				// context menus are reconnected, CommandBarsObj is cleared so that
				// FindCommandBarObj looks the bar up again, because the host may have rebuilt it
				// since the last update.
				if (module.HostType == ADXOfficeHostApp.ohaOutlook && (Utilities.GetMajorHostVersion(module.HostVersion) == 11) && module.GetContainer() != null) {
					try {
						foreach (System.ComponentModel.IComponent comp in module.GetCommandBarList().GetValueList()) {
							if (comp is ADXContextMenu) {
								ADXContextMenu contextMenu = comp as ADXContextMenu;
								if (contextMenu.SupportedApp == ADXOfficeHostApp.ohaOutlook) {
									if (Utilities.CompareADXStrings(contextMenu.CommandBarName, "Context Menu") ||
										Utilities.CompareADXStrings(contextMenu.CommandBarName, "Folder Context Menu")) {
										module.CommandBarsObj = null;
										contextMenu.AddinModule = module;
										contextMenu.CommandBarObj = module.FindCommandBarObj(contextMenu.CommandBarName);
										if (contextMenu.CommandBarObj != null) {
											StringBuilder sb = new StringBuilder(256);
											// Controls are reconnected only when GetClassName
											// succeeds and the focused window's class is not
											// "RichEdit20W". If the class name cannot be read, the
											// menu is skipped as well.
											if (Interops.GetClassName(Interops.GetFocus(), sb, sb.Capacity) != 0 && !sb.ToString().Equals(@"RichEdit20W")) {
												// The current protection is saved and then lifted so
												// that ReconnectControls can change the bar. The
												// finally block puts it back even if reconnecting
												// throws.
												ADXMsoBarProtection po = contextMenu.Protection;
												try {
													contextMenu.Protection = ADXMsoBarProtection.adxMsoBarNoProtection;
													contextMenu.ReconnectControls();
												} finally {
													contextMenu.Protection = po;
												}
											}
										}
									}
								}
							}
						}
						// Built-in controls with an Id of 1 or less are skipped. The cast assumes
						// every entry in the tag list is an ADXBuiltInControl. If one is not, the
						// cast yields null and the outer catch swallows the exception, which ends
						// the loop early.
						foreach (System.ComponentModel.IComponent comp in module.GetBuiltInControlTagList().GetValueList()) {
							if ((comp as ADXBuiltInControl).Id > 1) {
								module.InternalAddBuiltInControl(comp as ADXBuiltInControl);
							}
						}
					} catch { }
				}
				if (events != null) {
					events.DoCommandBarsUpdate();
				}
			}
		}
		#endregion

		#region RemindersEvents_SinkHelper
		[ClassInterface(ClassInterfaceType.None)]
		public class RemindersEvents_SinkHelper : IRemindersEvents, IDisposable {
			private bool disposed;

			private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_oConnectionPoint;
			private int m_Cookie;
			private object remindersObj;
			private ADXAddinModule owner;
			private ADXOutlookAppEvents events;

			public RemindersEvents_SinkHelper(ADXAddinModule owner) {
				m_oConnectionPoint = null;
				m_Cookie = 0;
				this.owner = owner;
			}

			~RemindersEvents_SinkHelper() {
				this.Dispose();
			}

			public void Dispose() {
				if (!this.disposed) {
					this.disposed = true;
					if (remindersObj != null)
						Globals.ReleaseComObject(remindersObj);
					if (m_oConnectionPoint != null)
						Globals.ReleaseComObject(m_oConnectionPoint);
				}
				GC.SuppressFinalize(this);
			}

			public bool IsConnected {
				get {
					return m_Cookie > 0;
				}
			}

			/// <summary>
			/// The reminders object is stored before the connection is tried and is kept even if
			/// that fails. This sink becomes its owner and releases it in RemoveConnection or
			/// Dispose.
			/// </summary>
			internal bool ConnectTo(object reminders, object events) {
				lock (this) {
					if (m_Cookie != 0) return false;
					if (events is ADXOutlookAppEvents)
						this.events = events as ADXOutlookAppEvents;
					try {
						remindersObj = reminders;
						if (remindersObj != null) {
							// This is the source interface id used to find the connection point on
							// the Reminders object.
							Guid guid = new Guid("000630B2-0000-0000-C000-000000000046");
							System.Runtime.InteropServices.ComTypes.IConnectionPointContainer cpc = remindersObj as System.Runtime.InteropServices.ComTypes.IConnectionPointContainer;
							if (cpc != null) {
								cpc.FindConnectionPoint(ref guid, out m_oConnectionPoint);
								if (m_oConnectionPoint != null) {
									m_oConnectionPoint.Advise(this, out m_Cookie);
								}
								cpc = null;
							}
						}
					} catch {
						return false;
					}
				}
				return !(m_Cookie <= 0);
			}

			internal void RemoveConnection() {
				lock (this) {
					try {
						if ((m_Cookie != 0) && (m_oConnectionPoint != null)) {
							m_oConnectionPoint.Unadvise(m_Cookie);
							Globals.ReleaseComObject(m_oConnectionPoint);
						}
						// The reminders object is released whether or not Advise succeeded
						// earlier.
						if (remindersObj != null) {
							Globals.ReleaseComObject(remindersObj);
						}
					} catch {
					} finally {
						m_Cookie = 0;
						remindersObj = null;
						m_oConnectionPoint = null;
					}
				}
			}

			#region IRemindersEvents Members

			/// <summary>
			/// BeforeReminderShow and ReminderRemove carry no COM arguments, so nothing is released
			/// after forwarding them.
			/// </summary>
			void IRemindersEvents.BeforeReminderShow(ref bool cancel) {
				if (events != null)
					events.DoBeforeReminderShow(ref cancel);
			}

			/// <summary>
			/// Each reminder argument is released after the handler returns, so handlers must not
			/// keep the reference.
			/// </summary>
			void IRemindersEvents.ReminderAdd(object reminderObj) {
				if (events != null) {
					events.DoReminderAdd(reminderObj);
				}
				Globals.ReleaseComObject(reminderObj);
			}

			void IRemindersEvents.ReminderChange(object reminderObj) {
				if (events != null) {
					events.DoReminderChange(reminderObj);
				}
				Globals.ReleaseComObject(reminderObj);
			}

			void IRemindersEvents.ReminderFire(object reminderObj) {
				if (events != null) {
					events.DoReminderFire(reminderObj);
				}
				Globals.ReleaseComObject(reminderObj);
			}

			void IRemindersEvents.ReminderRemove() {
				if (events != null)
					events.DoReminderRemove();
			}

			void IRemindersEvents.Snooze(object reminderObj) {
				if (events != null) {
					events.DoSnooze(reminderObj);
				}
				Globals.ReleaseComObject(reminderObj);
			}

			#endregion
		}
		#endregion
		#endregion

		#region BelraVel_BaseLogic
		#region OlApplicationEvents_BaseLogic
		/// <summary>
		/// This is shared connection logic for the Outlook application sinks. Each derived class
		/// supplies the interface id through GetGUID, and every sink owns its own reminders sink.
		/// </summary>
		[ClassInterface(ClassInterfaceType.None)]
		public abstract class OlApplicationEvents_BaseLogic : IDisposable {
			private bool disposed;

			private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_oConnectionPoint;
			private int m_Cookie;
			protected ADXAddinModule owner;

			protected ADXOutlookAppEvents	events;

			private ADXAddinModule.RemindersEvents_SinkHelper remindersCollection;

			protected abstract string GetGUID();

			private string hostVersion;

			public OlApplicationEvents_BaseLogic(ADXAddinModule owner, string hostVersion) {
				m_oConnectionPoint = null;
				m_Cookie = 0;
				this.owner = owner;
				this.remindersCollection = new ADXAddinModule.RemindersEvents_SinkHelper(this.owner);
				this.hostVersion = hostVersion;
			}

			/// <summary>
			/// Disposing also disposes the owned reminders sink. As with the other sinks, it does
			/// not unadvise.
			/// </summary>
			public void Dispose() {
				if (!this.disposed) {
					this.disposed = true;
					this.remindersCollection.Dispose();
					if (m_oConnectionPoint != null)
						Globals.ReleaseComObject(m_oConnectionPoint);
				}
				GC.SuppressFinalize(this);
			}

			/// <summary>
			/// Throws if app is not a connection point container, and that exception is turned into
			/// a false result.
			/// </summary>
			internal virtual bool ConnectTo(object app, object events) {
				lock (this) {
					if (m_Cookie != 0) return false;
					if (events is ADXOutlookAppEvents)
						this.events = events as ADXOutlookAppEvents;
					try {

						Guid guid = new Guid(GetGUID());
						((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)app).FindConnectionPoint(ref guid, out m_oConnectionPoint);
						if (m_oConnectionPoint != null) {
							m_oConnectionPoint.Advise(this, out m_Cookie);
						}
					} catch {
						return false;
					}
				}
				// DoStartup is raised outside the lock and only after Advise has produced a
				// cookie. Sinks whose Startup member is empty rely on this call instead.
				if (m_Cookie > 0 && this.events != null) {
					this.events.DoStartup();
				}
				return (m_Cookie > 0);
			}

			/// <summary>
			/// The reminders connection is removed first, outside this sink's lock.
			/// </summary>
			internal void RemoveConnection() {
				this.remindersCollection.RemoveConnection();
				lock (this) {
					try {
						if ((m_Cookie != 0) && (m_oConnectionPoint != null)) {
							m_oConnectionPoint.Unadvise(m_Cookie);
							Globals.ReleaseComObject(m_oConnectionPoint);
						}
					} catch {
					} finally {
						m_Cookie = 0;
						m_oConnectionPoint = null;
					}
				}
			}

			/// <summary>
			/// The item is released after the handler runs, so a handler that sets cancel must not
			/// keep the item.
			/// </summary>
			internal void DoItemSend(object item, ref bool cancel) {
				if (events!=null) {
					events.DoItemSend(item, ref cancel);
				}
				Globals.ReleaseComObject(item);
			}

			internal void DoOptionsPagesAdd(object pages) {
				// The ProgID branch takes priority over PageType. Its PageControl is cleared
				// before the host's Add is called, because the page is identified only by ProgID
				// and title.
				if (owner.PageProgID != string.Empty) {
					bool fCancel = false;
					ADXOlFolderPage pg = new ADXOlFolderPage();
					pg.SetModule(this.owner);
					pg.PageTitle = owner.PageTitle;
					pg.PageProgID = owner.PageProgID;

					if (events != null) {
						events.DoBeforeOptionPageAdd(pg, ref fCancel);
					}
					pg.PageControl = null;
					if (!fCancel)
						try {
							// When the handler leaves the title empty, the page is added under
							// "New Page".
							string strPageTitle = "New Page";
							if (pg.PageTitle != string.Empty)
								strPageTitle = pg.PageTitle;
							// Add is called late-bound through reflection, so this code needs no
							// compile-time type for the host's pages collection. Any failure is
							// passed to owner.DoError instead of escaping to the host.
							pages.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null,
								pages, new object[] { pg.PageProgID, strPageTitle });
						} catch (Exception ex) {
							owner.DoError(this, ex);
						}
				}
				else if (owner.PageType != string.Empty) {
					bool fCancel = false;
					ADXOlFolderPage pg = new ADXOlFolderPage();
					pg.SetModule(this.owner);
					pg.PageTitle = owner.PageTitle;
					pg.PageType = owner.PageType;
					pg.PageControl = owner.PageControl;
					if (events != null) {
						events.DoBeforeOptionPageAdd(pg, ref fCancel);
					}
					if (!fCancel)
						try {
							pages.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null,
								pages, new object[] { pg.PageControl, pg.PageTitle });
						} catch (Exception ex) {
							owner.DoError(this, ex);
						}
					// PageControl is cleared after the Add attempt whether it succeeded, failed or
					// was cancelled, so the helper page does not keep holding the control.
					pg.PageControl = null;
				}
				// DoOptionsPagesAdd is raised even when neither a ProgID nor a PageType is set.
				// The pages collection is released only after that handler returns.
				if (events != null)
					events.DoOptionPagesAdd(pages);
				Globals.ReleaseComObject(pages);
			}

			internal void DoConnectToReminders(object app, object events) {
				object oReminders = null;
				try {
					// If reading the Reminders property fails, oReminders stays null. ConnectTo
					// then does nothing and returns false.
					oReminders = app.GetType().InvokeMember("Reminders", BindingFlags.GetProperty, null, app, null);
				} catch { }
				// The reminders sink receives this sink's own events field rather than the events
				// argument. Both are the same object when the application connection has
				// succeeded.
				this.remindersCollection.ConnectTo(oReminders, this.events);
			}

			internal void DoAddContextMenu(string commandBarName, object commandBar) {
				if (owner.GetContainer() != null) {
					try {
						foreach (System.ComponentModel.IComponent comp in owner.GetCommandBarList().GetValueList()) {
							if (comp is ADXContextMenu) {
								ADXContextMenu contextMenu = comp as ADXContextMenu;
								// Once a ribbon is present, a context menu that is not marked
								// UseForRibbon is skipped. Menus after it are still reconnected,
								// and the built-in controls are still added.
								if (owner.isRibbonPresent && !contextMenu.UseForRibbon) continue;
								if (contextMenu.SupportedApp == ADXOfficeHostApp.ohaOutlook) {
									if (Utilities.CompareADXStrings(contextMenu.CommandBarName, commandBarName)) {
										contextMenu.AddinModule = owner;
										contextMenu.CommandBarObj = commandBar;
										if (contextMenu.CommandBarObj != null) {
											// Protection is lifted only for the length of
											// ReconnectControls and always restored, as in the
											// command bar update handler.
											ADXMsoBarProtection po = contextMenu.Protection;
											try {
												contextMenu.Protection = ADXMsoBarProtection.adxMsoBarNoProtection;
												contextMenu.ReconnectControls();
											} finally {
												contextMenu.Protection = po;
											}
										}
									}
								}
							}
						}
						foreach (System.ComponentModel.IComponent comp in owner.GetBuiltInControlTagList().GetValueList()) {
							if ((comp as ADXBuiltInControl).Id > 1)
								owner.InternalAddBuiltInControl(comp as ADXBuiltInControl);
						}
					} catch { }
				}
			}
		}
		#endregion

		#region OlApplicationEvents_SinkHelper
		[ClassInterface(ClassInterfaceType.None)]
		public class OlApplicationEvents_SinkHelper : OlApplicationEvents_BaseLogic, IOutlookApplicationEvents {

			public OlApplicationEvents_SinkHelper(ADXAddinModule owner, string hostVersion) : base(owner, hostVersion) { }
			~OlApplicationEvents_SinkHelper() {
				this.Dispose();
			}

			protected override string GetGUID() {
				// This is the source interface id for this application sink.
				return "0006304E-0000-0000-C000-000000000046";
			}

			#region IOutlookApplicationEvents members

			void IOutlookApplicationEvents.ItemSend(object item, ref bool cancel) {
				DoItemSend(item,ref cancel);
			}

			void IOutlookApplicationEvents.NewMail() {
				if (events != null)
					events.DoNewMail();
			}

			void IOutlookApplicationEvents.Reminder(object item) {
				if (events!=null)
					events.DoReminder(item);
				Globals.ReleaseComObject(item);
			}

			void IOutlookApplicationEvents.OptionsPagesAdd(object pages) {
				DoOptionsPagesAdd(pages);
			}

			/// <summary>
			/// Startup is left empty because ConnectTo raises DoStartup once advising succeeds.
			/// </summary>
			void IOutlookApplicationEvents.Startup() {}

			void IOutlookApplicationEvents.Quit() {
				if (events!=null)
					events.DoQuit();
			}
			#endregion
		}
		#endregion

		#region OlApplicationEvents_10_SinkHelper
		[ClassInterface(ClassInterfaceType.None)]
		public class OlApplicationEvents_10_SinkHelper : OlApplicationEvents_BaseLogic, IOutlookApplicationEvents_10 {

			public OlApplicationEvents_10_SinkHelper(ADXAddinModule owner, string hostVersion) : base(owner, hostVersion) { }
			~OlApplicationEvents_10_SinkHelper() {
				this.Dispose();
			}

			protected override string GetGUID() {
				// This is the source interface id for this application sink.
				return "0006300E-0000-0000-C000-000000000046";
			}

			/// <summary>
			/// Reminders are connected only after the application connection succeeds, and only
			/// after DoStartup has been raised.
			/// </summary>
			internal override bool ConnectTo(object app, object events) {
				bool success = base.ConnectTo(app, events);
				if (success)
					DoConnectToReminders(app, events);
				return success;
			}

			#region IOutlookApplicationEvents_10 Members

			/// <summary>
			/// Returns 0 to the host for every event on this interface.
			/// </summary>
			int IOutlookApplicationEvents_10.ItemSend(object item, ref bool cancel) {
				DoItemSend(item,ref cancel);
				return 0;
			}

			int IOutlookApplicationEvents_10.NewMail() {
				if (events!=null)
					events.DoNewMail();
				return 0;
			}

			int IOutlookApplicationEvents_10.Reminder(object item) {
				if (events != null)
					events.DoReminder(item);
				Globals.ReleaseComObject(item);
				return 0;
			}

			int IOutlookApplicationEvents_10.OptionsPagesAdd(object pages) {
				DoOptionsPagesAdd(pages);
				return 0;
			}

			int IOutlookApplicationEvents_10.Startup() {
				return 0;
			}

			int IOutlookApplicationEvents_10.Quit() {
				if (events!=null)
					events.DoQuit();
				return 0;
			}

			void IOutlookApplicationEvents_10.AdvancedSearchComplete(object searchObject) {
				if (events!=null)
					events.DoAdvancedSearchComplete(searchObject);
				Globals.ReleaseComObject(searchObject);
			}

			void IOutlookApplicationEvents_10.AdvancedSearchStopped(object searchObject) {
				if (events != null)
					events.DoAdvancedSearchStopped(searchObject);
				Globals.ReleaseComObject(searchObject);
			}

			void IOutlookApplicationEvents_10.MAPILogonComplete() {
				if (events != null)
					events.DoMAPILogonComplete();
			}

			#endregion
		}
		#endregion

		#region OlApplicationEvents_11_SinkHelper
		[ClassInterface(ClassInterfaceType.None)]
		public partial class OlApplicationEvents_11_SinkHelper : OlApplicationEvents_BaseLogic, IOutlookApplicationEvents_11 {

			public OlApplicationEvents_11_SinkHelper(ADXAddinModule owner, string hostVersion) : base(owner, hostVersion) { }
			~OlApplicationEvents_11_SinkHelper()
			{
				this.Dispose();
			}

			protected override string GetGUID()
			{
				// This is the source interface id for this application sink.
				return "0006302C-0000-0000-C000-000000000046";
			}

			internal override bool ConnectTo(object app, object events)
			{
				bool success = base.ConnectTo(app, events);
				if (success)
					DoConnectToReminders(app, events);
				return success;
			}

			#region IOutlookApplicationEvents_11 Members

			int IOutlookApplicationEvents_11.ItemSend(object item, ref bool cancel)
			{
				DoItemSend(item, ref cancel);
				return 0;
			}

			int IOutlookApplicationEvents_11.NewMail()
			{
				if (events != null)
					events.DoNewMail();
				return 0;
			}

			int IOutlookApplicationEvents_11.Reminder(object item)
			{
				if (events != null)
					events.DoReminder(item);
				Globals.ReleaseComObject(item);
				return 0;
			}

			int IOutlookApplicationEvents_11.OptionsPagesAdd(object pages)
			{
				DoOptionsPagesAdd(pages);
				return 0;
			}

			int IOutlookApplicationEvents_11.Startup()
			{
				return 0;
			}

			int IOutlookApplicationEvents_11.Quit()
			{
				if (events != null)
					events.DoQuit();
				// Only the version 11 sink tells the owner module about Outlook quitting, and it
				// does so after the add-in's Quit handlers have run.
				owner.DoOutlookQuit();
				return 0;
			}

			int IOutlookApplicationEvents_11.AdvancedSearchComplete(object searchObject)
			{
				if (events != null)
					events.DoAdvancedSearchComplete(searchObject);
				Globals.ReleaseComObject(searchObject);
				return 0;
			}

			int IOutlookApplicationEvents_11.AdvancedSearchStopped(object searchObject)
			{
				if (events != null)
					events.DoAdvancedSearchStopped(searchObject);
				Globals.ReleaseComObject(searchObject);
				return 0;
			}

			#endregion
		}
		#endregion
		#endregion
		#endregion

		#endregion
	}
}
