using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Reflection;
using System.Collections;
using System.Windows.Forms;
using Extensibility;
using ObroVik.Projects.Common;
using ObroVik.Projects.Common.Attributes;
using ObroVik.Projects.Common.Collections;
using System.Web.UI;
using ObroVik.Controls;

namespace ObroVik.MSO {
#region ADXAddinModule
public partial class ADXAddinModule {

#region OlInspectorEvents Helpers

#region OlInspectorsEvents_SinkHelper
// helps to connect to the Outlook Inspectors events
public partial class OlInspectorsEvents_SinkHelper : IInspectorsEvents, IDisposable {

	/// <summary>
	/// Ownership of the inspector reference: if a sink helper connects, the helper keeps and later
	/// releases it; otherwise the finally block releases it here.
	/// </summary>
	internal void DoNewInspector(object sender, object inspector) {
		bool bHandled = false;
		if (inspector == null)
			return;
		try {
			// -1 marks "class unknown". It stays -1 when CurrentItem or Class cannot be read, and
			// the method then returns without handling the window.
			int nItemClass = -1;
			object currentItem = null;
			try {
				currentItem = inspector.GetType().InvokeMember("CurrentItem", BindingFlags.GetProperty,
					null, inspector, null);
				nItemClass = Convert.ToInt32(currentItem.GetType().InvokeMember("Class",
					BindingFlags.GetProperty, null, currentItem, null));
			}
			catch {}
			finally {
				// Only the item is released. The inspector itself is still needed below.
				if (currentItem != null)
					Globals.ReleaseComObject(currentItem);
			}

			if (nItemClass == -1)
				return;

			ADXOlInspectorItemTypes fromWhat = ADXOlInspectorItemTypes.olRecipient | ADXOlInspectorItemTypes.olAppointment | ADXOlInspectorItemTypes.olMeetingRequest
				| ADXOlInspectorItemTypes.olMeetingCancellation | ADXOlInspectorItemTypes.olMeetingResponseNegative | ADXOlInspectorItemTypes.olMeetingResponsePositive
				| ADXOlInspectorItemTypes.olMeetingResponseTentative | ADXOlInspectorItemTypes.olContact | ADXOlInspectorItemTypes.olJournal
				| ADXOlInspectorItemTypes.olMail | ADXOlInspectorItemTypes.olPost | ADXOlInspectorItemTypes.olTask
				| ADXOlInspectorItemTypes.olTaskRequest | ADXOlInspectorItemTypes.olTaskRequestUpdate | ADXOlInspectorItemTypes.olTaskRequestAccept
				| ADXOlInspectorItemTypes.olTaskRequestDecline | ADXOlInspectorItemTypes.olDistributionList | ADXOlInspectorItemTypes.olReport;

			// Inspectors whose item class is not one of the listed types are left unhandled. They
			// still reach DoNewInspector with an empty folder name through the finally block.
			if (!module.CheckOlInspectorItemTypes(fromWhat, nItemClass))
				return;

			// CommandBars serves only as a probe. An inspector that cannot return it gets no sink,
			// and the reference is released at once.
			object commandBars = null;
			try {
				commandBars = (inspector as IOlInspector).CommandBars;
			}
			catch {}

			if (commandBars != null) {
				Globals.ReleaseComObject(commandBars);

				OlInspectorEvents_BaseLogic helper;
				// Host major version 9 gets the older InspectorEvents sink. Every other version
				// gets the InspectorEvents_10 sink, which adds the size, move, page and attachment
				// events.
				if (ObroVik.Projects.Common.Utilities.GetMajorHostVersion(module.HostVersion) == 9)
					helper = new OlInspectorEvents_SinkHelper(module, nItemClass);
				else
					helper = new OlInspectorEvents_10_SinkHelper(module, nItemClass);

				// ConnectTo returns false if this helper was already advised, or if the connection
				// point could not be found or advised.
				if (helper.ConnectTo(inspector, events)) {
					// From here the helper owns the inspector, so the finally block must not
					// release it.
					bHandled = true;
					module.GetInspectorList().Add(helper);
					object[] param = new object[] { inspector };
					for (int i = 0; i < module.CommandBarsCount; i++) {
						if (module.CommandBars(i) is ADXOlInspectorCommandBar) {
							ADXCommandBar obj = module.CommandBars(i);
							for (int j = 0; j < obj.Controls.Count; j++) {
								if (obj.Controls[j] is ADXCommandBarAdvancedControl) {
									ADXCommandBarAdvancedControl ctrl = obj.Controls[j] as ADXCommandBarAdvancedControl;
									if (ctrl.ControlAdapter != null) {
										ctrl.ControlAdapter.GetType().InvokeMember("NewInspector",
											BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
											null, ctrl.ControlAdapter, param);
									}
								}
							}
						}
					}
					if (events != null)
						events.DoNewInspector(inspector, helper.FolderName);
					if (helper.InspectorObj != null)
						helper.DoInspectorActivate();

					// This runs after the activation pass so that saved inspector bar state for
					// this item class is loaded once the bars exist.
					module.LoadInspCommandBars(nItemClass);
				}
			}
		}
		finally {
			// This covers both early returns and exceptions, so listeners see every new inspector,
			// even one that is not handled.
			if (!bHandled) {
				if (events != null)
					events.DoNewInspector(inspector, "");
				Globals.ReleaseComObject(inspector);
			}
		}
	}
	#region IInspectorsEvents methods
	void IInspectorsEvents.NewInspector(object inspector) {
		DoNewInspector(this, inspector);
	}
	#endregion
}
#endregion

#region OlInspectorEvents_BaseLogic and its child classes OlInspectorEvents_SinkHelper
// helps to connect to the individual Outlook inspector events
[ClassInterface(ClassInterfaceType.None)]
public abstract class OlInspectorEvents_BaseLogic : IDisposable {
	/// <summary>
	/// Once set, this makes Dispose idempotent. The finalizer and the explicit calls after
	/// RemoveConnection can both reach it.
	/// </summary>
	private bool disposed = false;
	private IConnectionPoint m_oConnectionPoint = null;
	private int m_Cookie = 0;
	protected ADXAddinModule module;
	private ArrayList installedCommandBars;
	private string folderName;
	protected ADXOutlookAppEvents events;
	protected IOlInspector inspectorObj;
	protected int itemClass;

	// returns a IID of the corresponded connection point
	protected abstract string GetGUID();

	public OlInspectorEvents_BaseLogic(ADXAddinModule module, int itemClass) {
		this.module = module;
		installedCommandBars = new ArrayList();
		this.itemClass = itemClass;
	}
	public void Dispose() {
		if (!this.disposed) {
			this.disposed = true;
			m_Cookie = 0;
			installedCommandBars.Clear();
			if (inspectorObj != null)
				Globals.ReleaseComObject(inspectorObj);
			if (m_oConnectionPoint != null)
				Globals.ReleaseComObject(m_oConnectionPoint);
		}
		// This is called even on a repeated Dispose, which is harmless.
		GC.SuppressFinalize(this);
	}

	internal string FolderName {
		get { return folderName; }
	}
	internal IOlInspector InspectorObj {
		get { return inspectorObj; }
	}
	/// <summary>
	/// Returns true only when Advise produced a cookie. A second call on a connected helper returns
	/// false and changes nothing.
	/// </summary>
	internal bool ConnectTo(object inspector, object events) {
		lock (this) {
			if (m_Cookie != 0)
				return false;

			if (events is ADXOutlookAppEvents)
				this.events = events as ADXOutlookAppEvents;

			try {
				inspectorObj = inspector as IOlInspector;
				if (inspectorObj != null) {
					Guid eventGuid = new Guid(GetGUID());
					// could be InspectorEvents or InspectorEvents_10 connection point
					(inspector as IConnectionPointContainer).FindConnectionPoint(ref eventGuid, out m_oConnectionPoint);
					if (m_oConnectionPoint != null) {
						m_oConnectionPoint.Advise(this, out m_Cookie);
						// The folder name comes from the active explorer's current folder, not
						// from the item. With no explorer open, it stays null.
						object activeExplorer = null;
						try {
							activeExplorer = module.HostApplication.GetType().InvokeMember("ActiveExplorer", BindingFlags.GetProperty,
									null, module.HostApplication, null);
							if (activeExplorer != null)
								folderName = module.GetFullFolderName(activeExplorer.GetType().InvokeMember("CurrentFolder",
									BindingFlags.GetProperty, null, activeExplorer, null), true);
						}
						finally {
							if (activeExplorer != null)
								Globals.ReleaseComObject(activeExplorer);
						}
					}
				}
			}
			catch {
				// Any COM failure means "not connected". Fields set before the failure stay as
				// they are until RemoveConnection or Dispose.
				return false;
			}
		}
		return m_Cookie > 0;
	}
	/// <summary>
	/// The finally block clears the cookie and references even if Unadvise or a release throws, so
	/// a later ConnectTo can start fresh.
	/// </summary>
	internal void RemoveConnection() {
		lock (this) {
			try {
				if (m_Cookie != 0) {
					if (m_oConnectionPoint != null) {
						m_oConnectionPoint.Unadvise(m_Cookie);
						Globals.ReleaseComObject(m_oConnectionPoint);
					}
				}
				if (inspectorObj != null)
					Globals.ReleaseComObject(inspectorObj);
			}
			catch {}
			finally {
				m_Cookie = 0;
				inspectorObj = null;
				m_oConnectionPoint = null;
			}
		}
	}
	internal bool CheckInspectorValidity() {
		// A released or closed inspector throws when Class is read. The catch turns that into
		// false instead of an exception.
		object inspectorObjCopy = inspectorObj;
		if (inspectorObj == null)
			return false;

		bool result = false;
		try {
			if (Convert.ToInt32(inspectorObjCopy.GetType().InvokeMember("Class",
				BindingFlags.GetProperty, null, inspectorObjCopy, new object[]{})) > 0)
					result = true;
		}
		catch {
			result = false;
		}
		return result;
	}
	/// <summary>
	/// module.CommandBarsObj points at this inspector's bars only for the length of this call, and
	/// is reset to null at the end.
	/// </summary>
	internal void DoInspectorActivate() {
		try {
			module.CommandBarsObj = inspectorObj.CommandBars;
		}
		catch {}

		if (events != null)
			events.DoInspectorAddCommandBars(inspectorObj, folderName);

		// With no container or an empty folder name, custom bars are not touched. The activate
		// event and task panes still run.
		if (module.GetContainer() != null && (folderName != string.Empty)) {
			try {
				object[] parms = new object[] { inspectorObj };

				foreach (IComponent item in module.GetCommandBarList().GetValueList()) {
					if (item is ADXOlInspectorCommandBar) {
						ADXOlInspectorCommandBar cmdBar = item as ADXOlInspectorCommandBar;
						cmdBar.AddinModule = module;
						// When a ribbon is present, only bars marked UseForRibbon are processed.
						if (!(module.IsRibbonPresent && !cmdBar.UseForRibbon)) {
							// The bar object is cleared before the visibility check, so a hidden
							// bar keeps no reference to an earlier inspector's bar.
							cmdBar.CommandBarObj = null;
							if (!cmdBar.BuiltIn) {
								if (!module.CheckInspectorCommandBarVisible(cmdBar.FolderName,
									folderName, cmdBar.FolderNames, cmdBar.ItemTypes, itemClass)) {
										cmdBar.SetVisible(false);
										// A bar that is hidden for this folder and item type is
										// not connected or tracked for this inspector.
										continue;
								}
								else
									cmdBar.SetVisible(true);
							}
							cmdBar.CommandBarObj = module.FindCommandBarObj(cmdBar.CommandBarName);

							if (!cmdBar._IsConnected) {
								module.InternalAddCmdBar(cmdBar, true);
								installedCommandBars.Add(cmdBar);
							}
							else {
								cmdBar.ReconnectControls();
								// Reconnected bars are added only once, so ReleaseCommandBars does
								// not release them twice.
								if (installedCommandBars.IndexOf(cmdBar) < 0)
									installedCommandBars.Add(cmdBar);
							}

							for (int i = 0; i < cmdBar.Controls.Count; i++) {
								if (cmdBar.Controls[i] is ADXCommandBarAdvancedControl) {
									ADXCommandBarAdvancedControl ctrl = cmdBar.Controls[i] as ADXCommandBarAdvancedControl;
									if (ctrl.ControlAdapter != null) {
										ctrl.ControlAdapter.GetType().InvokeMember("InspectorActivate",
											BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
												null, ctrl.ControlAdapter, parms);
									}
								}
							}

							module.ScanOlInspectorControls(itemClass, cmdBar, cmdBar.Controls);
						}						
					}
				}
				foreach (IComponent item in module.GetBuiltInControlTagList().GetValueList()) {
					// Only built-in controls with an Id above 1 are added.
					if ((item as ADXBuiltInControl).Id > 1) {
						module.InternalAddBuiltInControl(item as ADXBuiltInControl);
					}
				}
			}
			catch {}
		}

		if (events != null)
			events.DoInspectorActivate(inspectorObj, folderName);

		if (module.CTPFactory != null)
			module.AddCustomTaskPanes(inspectorObj, folderName);

		// This clears the reference taken at the top of the method.
		module.CommandBarsObj = null;
	}
	/// <summary>
	/// Advanced controls always get InspectorClose and lose their control object. Buttons, combo
	/// boxes and popups, including nested popups reached by recursion, are cleared only when
	/// canCleaned is true.
	/// </summary>
	private void ReleaseInterfaces(ADXBaseControlCollection controls, bool canCleaned) {
		object[] parms = new object[] {inspectorObj};
		for (int j = 0; j < controls.Count; j++) {
			ADXCommandBarControl ctrl = controls[j];
			if (canCleaned && ctrl is ADXCommandBarButton)
				ctrl.ControlObj = null;
			else if (canCleaned && ctrl is ADXCustomCommandBarComboBox)
				ctrl.ControlObj = null;
			else if (ctrl is ADXCommandBarAdvancedControl) {
				ctrl.AsAdvancedControl.ControlAdapter.GetType().InvokeMember("InspectorClose",
						BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
						null, ctrl.AsAdvancedControl.ControlAdapter, parms);
				ctrl.ControlObj = null;
			}
			else if (canCleaned && ctrl is ADXCommandBarPopup) {
				ReleaseInterfaces(ctrl.AsPopup.Controls, canCleaned);
				ctrl.ControlObj = null;
			}
		}
	}
	/// <summary>
	/// canCleaned is true only when this is the last tracked inspector, so bars shared with other
	/// open inspectors keep their objects.
	/// </summary>
	private void ReleaseCommandBars(bool canCleaned) {
		for (int i = 0; i < installedCommandBars.Count; i++) {
			try {
				ReleaseInterfaces((installedCommandBars[i] as ADXCommandBar).Controls, canCleaned);
				if (canCleaned)
					(installedCommandBars[i] as ADXCommandBar).CommandBarObj = null;
			}
			catch {}
		}
	}
	/// <summary>
	/// For Outlook below 12, a mail inspector with an explorer open counts as closed only when its
	/// window is hidden. In every other case this returns true.
	/// </summary>
	private bool CanHandleInspectorClose() {
		if (ObroVik.Projects.Common.Utilities.GetMajorHostVersion(module.HostVersion) < 12 &&
			this.InspectorObj is OutlookWindowHandle.IOLEWindow && module.GetExplorerList().Count > 0 &&
			module.CheckOlInspectorItemTypes(ADXOlInspectorItemTypes.olMail, this.itemClass)) {
				OutlookWindowHandle.IOLEWindow ioleWindow = this.InspectorObj as OutlookWindowHandle.IOLEWindow;
				IntPtr windowHandle = IntPtr.Zero;
				ioleWindow.GetWindow(out windowHandle);
				if (windowHandle != System.IntPtr.Zero)
					return !Win32.IsWindowVisible(windowHandle);
		}

		return true;
	}
	/// <summary>
	/// Order matters: listeners and task panes see the inspector first, then bar state is saved
	/// while CommandBars is still reachable, and only then are references released.
	/// </summary>
	internal void DoInspectorClose() {
		if (!CanHandleInspectorClose())
			return;
		object X = null;
		if (events != null)
			events.DoInspectorClose(inspectorObj, this.FolderName, this.itemClass);

		// task panes cleanup at first...
		if (module.CTPFactory != null)
			module.SynchronizePanes(inspectorObj);

		try {
			X = inspectorObj.CommandBars;
			module.SaveInspCommandBars(X as _ICommandBars, this.itemClass);
		}
		catch {}
		finally {
			if (X != null)
				Globals.ReleaseComObject(X);
		}

		int pos = module.GetInspectorList().IndexOf(this);
		// A negative position means this helper was already removed, so a repeated Close does not
		// release or dispose it again.
		if (pos >= 0) {
			// The count is read before RemoveAt, so 1 means this is the last inspector.
			ReleaseCommandBars(module.GetInspectorList().Count == 1);
			module.GetInspectorList().RemoveAt(pos);
			RemoveConnection();
			// RemoveConnection has already cleared the references, so Dispose only marks the
			// helper and clears the bar list.
			Dispose();
		}
	}
}
/// <summary>
/// The OlInspectorEvents_SinkHelper class is used in Outlook 2000.
/// </summary>
[ClassInterface(ClassInterfaceType.None)]
public class OlInspectorEvents_SinkHelper : OlInspectorEvents_BaseLogic, IInspectorEvents {
	public OlInspectorEvents_SinkHelper(ADXAddinModule module, int itemClass) : base(module, itemClass) {}
	~OlInspectorEvents_SinkHelper() {
		this.Dispose();
	}
	protected override string GetGUID() {
		return "0006307D-0000-0000-C000-000000000046";
	}
	#region IInspectorEvents methods
	void IInspectorEvents.Activate() {
		this.DoInspectorActivate();
	}
	void IInspectorEvents.Deactivate() {
		if (events != null)
			events.DoInspectorDeactivate(inspectorObj, this.FolderName);
	}
	void IInspectorEvents.Close() {
		this.DoInspectorClose();
	}
	#endregion
}
/// <summary>
/// The OlInspectorEvents_10_SinkHelper class is used in Outlook 2002 and above.
/// </summary>
[ClassInterface(ClassInterfaceType.None)]
public class OlInspectorEvents_10_SinkHelper : OlInspectorEvents_BaseLogic, IInspectorEvents_10 {
	public OlInspectorEvents_10_SinkHelper(ADXAddinModule module, int itemClass) : base(module, itemClass) {}
	~OlInspectorEvents_10_SinkHelper() {
		this.Dispose();
	}
	protected override string GetGUID() {
		return "0006302A-0000-0000-C000-000000000046";
	}
	#region IInspectorEvents_10 methods
	int IInspectorEvents_10.Activate() {
		DoInspectorActivate();
		return 0;
	}
	int IInspectorEvents_10.Deactivate() {
		if (events != null)
			events.DoInspectorDeactivate(inspectorObj, this.FolderName);
		return 0;
	}
	int IInspectorEvents_10.Close() {
		DoInspectorClose();
		return 0;
	}
	int IInspectorEvents_10.BeforeMaximize(ref bool cancel) {
		if (events != null)
			events.DoInspectorBeforeMaximize(ref cancel);
		return 0;
	}
	int IInspectorEvents_10.BeforeMinimize(ref bool cancel) {
		if (events != null)
			events.DoInspectorBeforeMinimize(ref cancel);
		return 0;
	}
	int IInspectorEvents_10.BeforeMove(ref bool cancel) {
		if (events != null)
			events.DoInspectorBeforeMove(ref cancel);
		return 0;
	}
	int IInspectorEvents_10.BeforeSize(ref bool cancel) {
		if (events != null)
			events.DoInspectorBeforeSize(ref cancel);
		return 0;
	}
	void IInspectorEvents_10.PageChange(ref string activePageName) {
		if (events != null)
			events.DoPageChange(ref activePageName);
	}
	void IInspectorEvents_10.AttachmentSelectionChange() {
		if (events != null)
			events.DoInspectorAttachmentSelectionChange(inspectorObj);
	}
	#endregion
}
#endregion

#endregion OlInspectorEvents Helpers

#region OlNamespaceEvents Helpers
// helps to connect to Outlook SyncObject events
[ClassInterface(ClassInterfaceType.None)]
public sealed class ADXSyncObjectEvents_SinkHelper : ISyncObjectEvents, IDisposable {
	private int m_Cookie = 0;
	private bool disposed = false;
	private object syncObject;
	private IConnectionPoint m_oConnectionPoint = null;
	private ADXAddinModule owner;
	private ADXOutlookAppEvents events;
	internal ADXSyncObjectEvents_SinkHelper(ADXAddinModule owner) {
		this.owner = owner;
	}
	~ADXSyncObjectEvents_SinkHelper() {
		this.Dispose();
	}
	public void Dispose() {
		if (!this.disposed) {
			this.disposed = true;
			if (m_oConnectionPoint != null)
				Globals.ReleaseComObject(m_oConnectionPoint);
			if (syncObject != null)
				Globals.ReleaseComObject(syncObject);
		}
		GC.SuppressFinalize(this);
	}
	/// <summary>
	/// The helper takes ownership of sobject and releases it in RemoveConnection or Dispose.
	/// Failures are swallowed, and the cookie then stays 0.
	/// </summary>
	internal void ConnectTo(object sobject, object events) {
		lock (this) {
			if (m_Cookie != 0)
				return;

			if (events is ADXOutlookAppEvents)
				this.events = events as ADXOutlookAppEvents;

			try {
				syncObject = sobject;
				Guid eventGuid = new Guid("00063085-0000-0000-C000-000000000046");
				(((IConnectionPointContainer) syncObject)).FindConnectionPoint(ref eventGuid, out m_oConnectionPoint);
				if (m_oConnectionPoint != null)
					m_oConnectionPoint.Advise(this, out m_Cookie);
			}
			catch {}
		}
	}
	internal void RemoveConnection() {
		lock (this) {
			try {
				if (m_Cookie != 0) {
					if (m_oConnectionPoint != null) {
						m_oConnectionPoint.Unadvise(m_Cookie);
						Globals.ReleaseComObject(m_oConnectionPoint);
					}
				}
				if (syncObject != null)
					Globals.ReleaseComObject(syncObject);
			}
			catch {}
			finally {
				m_Cookie = 0;
				syncObject = null;
				m_oConnectionPoint = null;
			}
		}
	}
	void ISyncObjectEvents.OnError(int code, string description) {
		if (events != null)
			events.DoSyncError(syncObject, code, description);
	}
	void ISyncObjectEvents.Progress(ADXOlSyncState state, string description, int value, int max) {
		if (events != null)
			events.DoSyncProgress(syncObject, state, description, value, max);
	}
	void ISyncObjectEvents.SyncEnd() {
		if (events != null)
			events.DoSyncEnd(syncObject);
	}
	void ISyncObjectEvents.SyncStart() {
		if (events != null)
			events.DoSyncStart(syncObject);
	}
}
// helps to connect to Outlook NameSpace events
[ClassInterface(ClassInterfaceType.None)]
public class OlNameSpaceEvents_SinkHelper : INameSpaceEvents, IDisposable {
	private bool disposed = false;
	private IConnectionPoint m_oConnectionPoint = null;
	private int m_Cookie = 0;
	private ADXAddinModule owner;
	private object _namespace;
	private ADXOutlookAppEvents events;
	ArrayList syncObjects;

	public OlNameSpaceEvents_SinkHelper(ADXAddinModule owner) {
		this.owner = owner;
		syncObjects = new ArrayList();
	}
	~OlNameSpaceEvents_SinkHelper() {
		this.Dispose();
	}
	public void Dispose() {
		if (!this.disposed) {
			this.disposed = true;
			if (syncObjects != null && syncObjects.Count > 0) {
				for (int i = 0; i < syncObjects.Count; i++) {
					ADXSyncObjectEvents_SinkHelper obj = syncObjects[i] as ADXSyncObjectEvents_SinkHelper;
					if (obj != null) obj.Dispose();
				}
				syncObjects.Clear();
			}
			if (_namespace != null)
				Globals.ReleaseComObject(_namespace);
			if (m_oConnectionPoint != null)
				Globals.ReleaseComObject(m_oConnectionPoint);
		}
		GC.SuppressFinalize(this);
	}
	internal bool ConnectTo(object app, object events) {
		lock (this) {
			if (m_Cookie != 0)
				return false;

			if (events is ADXOutlookAppEvents)
				this.events = events as ADXOutlookAppEvents;

			try {
				// Events are connected to a particular instance of the Application Object.
				// There can be multiple instances of a single Application created. 
				// This is why we need to track which instance we need to connect to.
				_namespace = app.GetType().InvokeMember("GetNamespace", BindingFlags.InvokeMethod, null, app,
															new object[] { "MAPI" });
				if (_namespace != null) {
					Guid eventGuid = new Guid("0006308C-0000-0000-C000-000000000046");
					(((IConnectionPointContainer)_namespace)).FindConnectionPoint(ref eventGuid, out m_oConnectionPoint);
					if (m_oConnectionPoint != null) {
						m_oConnectionPoint.Advise(this, out m_Cookie);

						// Sync objects are not hooked for host major versions 9 and 15.
						if (m_Cookie != 0 && ObroVik.Projects.Common.Utilities.GetMajorHostVersion(owner.HostVersion) != 9 &&
							ObroVik.Projects.Common.Utilities.GetMajorHostVersion(owner.HostVersion) != 15) {
							object syncObj = null;
							object syncObjs = null;
							try {
								eventGuid = new Guid("00063085-0000-0000-C000-000000000046");
								// Get all objects to be synchronized.
								syncObjs = _namespace.GetType().InvokeMember("SyncObjects", BindingFlags.GetProperty,
												null, _namespace, null);
								int syncObjsCount = Convert.ToInt32(syncObjs.GetType().InvokeMember("Count", BindingFlags.GetProperty,
														null, syncObjs, null));
								// The SyncObjects collection is indexed from 1 to Count inclusive.
								for (int i = 1; i <= syncObjsCount; i++) {
									syncObj = null;
									try {
										// Get an object to be synchronized.
										syncObj = syncObjs.GetType().InvokeMember("Item", BindingFlags.InvokeMethod,
													null, syncObjs, new object[] { i });
										if (syncObj != null) {
											// The caller does not release syncObj here because the
											// new helper owns it. A failed item is skipped without
											// stopping the loop.
											ADXSyncObjectEvents_SinkHelper syncEvents = new ADXSyncObjectEvents_SinkHelper(owner);
											syncEvents.ConnectTo(syncObj, events);
											syncObjects.Add(syncEvents);
										}
									}
									catch {}
								}
							}
							catch {}
							finally {
								if (syncObjs != null) Globals.ReleaseComObject(syncObjs);
							}
						}
					}
				}
			}
			catch {
				return false;
			}
		}
		return m_Cookie > 0;
	}
	internal void RemoveConnection() {
		lock (this) {
			try {
				// Sync helpers are unadvised before the namespace they came from is released.
				if (syncObjects.Count > 0) {
					for (int i = 0; i < syncObjects.Count; i++) {
						ADXSyncObjectEvents_SinkHelper obj = syncObjects[i] as ADXSyncObjectEvents_SinkHelper;
						if (obj != null)  obj.RemoveConnection();
					}
				}
				if (m_Cookie != 0) {
					if (m_oConnectionPoint != null) {
						m_oConnectionPoint.Unadvise(m_Cookie);
						Globals.ReleaseComObject(m_oConnectionPoint);
					}
				}
				if (_namespace != null)
					Globals.ReleaseComObject(_namespace);
			}
			catch {}
			finally {
				m_Cookie = 0;
				_namespace = null;
				m_oConnectionPoint = null;
			}
		}
	}
	#region INameSpaceEvents methods
	void INameSpaceEvents.OptionsPagesAdd(object pages, object folder) {
		Guid guidXXX = new Guid("00063006-0000-0000-C000-000000000046");
		string folderPath = string.Empty;
		try {
			int defaultItemType = Convert.ToInt32(folder.GetType().InvokeMember("DefaultItemType",
				BindingFlags.GetProperty, null, folder, null));
			folderPath = owner.GetFullFolderName(folder, false);
			// Pages are added only when the folder path is not empty.
			if (folderPath != string.Empty) {
				string nextName = "";
				int nextNumber = 1;				
				foreach (ADXOlFolderPage obj in owner.FolderPages) {
					// A page matches on its own folder name, "*", an empty name, or membership in
					// FolderNames, and also on the folder's default item type.
					if (obj.FolderName == folderPath || ObroVik.Projects.Common.Utilities.CompareADXStrings(obj.FolderName, "*") ||
						obj.FolderName == string.Empty || obj.FolderNames.IndexOf(folderPath) >= 0) {
						if (owner.CheckOlExplorerItemTypes(obj.ItemTypes, defaultItemType)) {
							bool skip = false;
							if (events != null) events.DoNamespaceBeforeOptionPageAdd(obj, folder, ref skip);
							if (skip) continue;
							if (obj.PageProgID != string.Empty) {
								// Untitled pages are numbered in order, and only they advance the
								// counter. For example, untitled, titled "X", untitled gives "New
								// Page 1", "X", "New Page 2".
								nextName = "New Page " + nextNumber.ToString();
								if (obj.PageTitle != string.Empty)
									nextName = obj.PageTitle;
								else
									nextNumber++;
								pages.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null,
									pages, new object[] { obj.PageProgID, nextName });
							}
							else if (obj.PageType != string.Empty) {
								pages.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null,
									pages, new object[] { obj.PageControl, obj.PageTitle });
							}
						}
					}
				}
			}
		}
		catch (Exception exception) {
			// An error stops adding further pages, but the listener call and the releases below
			// still run.
			owner.DoError(this, exception);
		}
		if (events != null) events.DoNamespaceOptionPagesAdd(pages, folder);
		// The folder and pages arguments are released after every listener has run, so handlers
		// must not keep them.
		Globals.ReleaseComObject(folder);
		Globals.ReleaseComObject(pages);
	}
	void INameSpaceEvents.AutoDiscoverComplete() {
		if (events != null) events.DoAutoDiscoverComplete();
	}
	#endregion
}
#endregion

#if OTHER_HOSTS // other hosts' event sinks: nothing creates them; not built (see README)
#region ADXAddinModule.ExcelApplicationEvents_SinkHelper
// helps to connect to Excel Application events
[ClassInterface(ClassInterfaceType.None)]
public partial class ExcelApplicationEvents_SinkHelper : IExcelApplicationEvents, IDisposable {
	private bool disposed = false;
	private IConnectionPoint m_oConnectionPoint = null;
	private int m_Cookie = 0;
	private ADXAddinModule owner;
	private ADXExcelAppEvents events;

	public ExcelApplicationEvents_SinkHelper(ADXAddinModule owner) {
		m_oConnectionPoint = null;
		m_Cookie = 0;
		this.owner = owner;
	}
	~ExcelApplicationEvents_SinkHelper() {
		this.Dispose();
	}
	public void Dispose() {
		if (!this.disposed) {
			this.disposed = true;
			if (m_oConnectionPoint != null)
				Globals.ReleaseComObject(m_oConnectionPoint);
		}
		GC.SuppressFinalize(this);
	}
	internal ADXAddinModule Owner {
		get { return owner; }
	}
	/// <summary>
	/// Returns true only when Advise produced a cookie. A second call while connected returns
	/// false.
	/// </summary>
	internal bool ConnectTo(object app, object events) {
		lock (this) {
			if (m_Cookie != 0)
				return false;

			if (events is ADXExcelAppEvents)
				this.events = events as ADXExcelAppEvents;

			try {
				Guid eventGuid = new Guid("00024413-0000-0000-C000-000000000046");
				(((IConnectionPointContainer)app)).FindConnectionPoint(ref eventGuid, out m_oConnectionPoint);
				if (m_oConnectionPoint != null) {
					m_oConnectionPoint.Advise(this, out m_Cookie);
				}
			}
			catch {
				return false;
			}
		}
		return m_Cookie > 0;
	}
	internal void RemoveConnection() {
		lock (this) {
			try {
				if (m_Cookie != 0) {
					if (m_oConnectionPoint != null) {
						m_oConnectionPoint.Unadvise(m_Cookie);
						Globals.ReleaseComObject(m_oConnectionPoint);
					}
				}
			}
			catch {}
			finally {
				m_Cookie = 0;
				m_oConnectionPoint = null;
			}
		}
	}
	/// <summary>
	/// Listeners must not keep the workbook. It is released right after this returns when the call
	/// arrives as a COM event.
	/// </summary>
	internal void DoNewWorkbook(object workbook) {
		if (events != null) events.DoNewWorkbook(workbook);
	}
	void IExcelApplicationEvents.NewWorkbook(object workbook) {
		DoNewWorkbook(workbook);
		Globals.ReleaseComObject(workbook);
	}
	/// <summary>
	/// The sheet and range arguments are released after the listener runs, so listeners must use
	/// them only during the call.
	/// </summary>
	void IExcelApplicationEvents.SheetSelectionChange(object sheet, object range) {
		if (events != null) events.DoSheetSelectionChange(sheet, range);
		Globals.ReleaseComObject(sheet);
		Globals.ReleaseComObject(range);
	}
	void IExcelApplicationEvents.SheetBeforeDoubleClick(object sheet, object range, ref bool cancel) {
		if (events != null) events.DoSheetBeforeDoubleClick(sheet, range, ref cancel);
		Globals.ReleaseComObject(sheet);
		Globals.ReleaseComObject(range);
	}
	void IExcelApplicationEvents.SheetBeforeRightClick(object sheet, object range, ref bool cancel) {
		if (events != null) events.DoSheetBeforeRightClick(sheet, range, ref cancel);
		Globals.ReleaseComObject(sheet);
		Globals.ReleaseComObject(range);
	}
	void IExcelApplicationEvents.SheetActivate(object sheet) {
		if (events != null) events.DoSheetActivate(sheet);
		Globals.ReleaseComObject(sheet);
	}
	void IExcelApplicationEvents.SheetDeactivate(object sheet) {
		if (events != null) events.DoSheetDeactivate(sheet);
		Globals.ReleaseComObject(sheet);
	}
}
#endregion
#endif

}
#endregion ADXAddinModule
}
