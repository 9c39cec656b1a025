#region ADXAddinModule.NET.cs
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;

using Extensibility;
using Microsoft.Win32;
using System.Runtime.InteropServices;

using ObroVik.Projects.Common;

namespace ObroVik.MSO
{
	/// <summary>
	///  Represents the root Add-in Express for Office component of your Microsoft Visual Studio project.
	/// </summary>
	[
	Guid("8373210C-24AF-4561-9AE9-C829C4922415"), ComVisible(true),
	Designer("ObroVik.Design.AddinModuleDesigner, ObroVik.Design.2005", "System.ComponentModel.Design.IRootDesigner, System"),
	ToolboxItem(false)
	]

	public partial class ADXAddinModule:
		System.ComponentModel.Component,
		Extensibility.IDTExtensibility2,
		ICustomTaskPaneConsumer, 
		IRibbonExtensibility, 
		IFormRegionStartup,
		System.Runtime.InteropServices.ComTypes.IConnectionPointContainer,
		System.Runtime.InteropServices.ComTypes.IEnumConnectionPoints
	{
		public ADXAddinModule()
		{
			// Every constructed module overwrites this static, so it refers to the most recently
			// created instance, not necessarily the one the host connected.
			CurrentInstance = this;
			InitializeComponent();
		}

		/// <summary>
		/// The finalizer calls the parameterless Dispose, which runs Dispose(true) on the finalizer
		/// thread; COM releases and hook removal in FinalizeComponent then happen off the UI
		/// thread.
		/// </summary>
		~ADXAddinModule()
		{
			base.Dispose();
		}

		/// <summary>
		/// The disposed flag makes a second Dispose, or a Dispose after OnDisconnection, skip the
		/// cleanup, so COM objects are not released twice.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && !this.disposed)
			{
				// FinalizeComponent sets disposed itself, so the OnDisconnection path and this
				// path share a single cleanup.
				FinalizeComponent();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The order matters: the collections and connection points below must exist before
		/// OnConnection or any component touches them.
		/// </summary>
		private void InitializeComponent()
		{
			folderPages = new ADXOlFolderPageCollection(this);
			modules = new ADXAddinAdditionalModuleCollection(this);
			
			cmdByIndex = new System.Collections.SortedList();
			crlByTag = new System.Collections.SortedList();
			evtByName = new System.Collections.SortedList();
			builtInByTag = new System.Collections.SortedList();
			crlByShortcut = new System.Collections.SortedList();

			explorerList = new System.Collections.ArrayList();
			inspectorList = new System.Collections.ArrayList();

			acsTimer = new System.Windows.Forms.Timer();
			acsTimer.Enabled = false;
			acsTimer.Interval = 250;
			acsTimer.Tick += new System.EventHandler(AccessTick);

			adxControlAdapterClasses = new Type[typeof(ADXOfficeHostApp).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetField).Length];
			connPoints = new TaggedObjectList();
			CreateConnectionPoint(Consts.ADXExtensionsID, new ADXSinkFactory());
			CreateConnectionPoint(Consts.ADXOfficeToolsID, new ADXOfficeToolsFactory());
			
			shortcutByIndex = new System.Collections.SortedList();
			taskPanes = new ADXCustomTaskPaneCollection(this);

			allRibbonControls = new System.Collections.SortedList();
			msoRibbonIds = new System.Collections.ArrayList();
		}

		/// <summary>
		/// Cleanup only runs if a host was set; a module that was created but never connected owns
		/// no COM or Win32 resources, so only the flag is set.
		/// </summary>
		private void FinalizeComponent()
		{
			this.disposed = true;

			// applicationType is ohaUnknown until SetHostApplication runs, so this guard skips
			// everything for an unconnected module.
			if (applicationType != ADXOfficeHostApp.ohaUnknown)
			{
				// The window hook handle is zeroed after unhooking so a repeated call cannot
				// unhook a stale handle.
				if (this.hostWndHook != 0)
				{
					Win32.UnhookWindowsHookEx(this.hostWndHook);
					this.hostWndHook = 0;
				}

				if (nativeWindow != null)
				{
					this.nativeWindow.Dispose();
				}

				// Only the event sink for the current host is disposed; the others were never
				// created for this host.
				switch (this.applicationType)
				{
					case ADXOfficeHostApp.ohaWord:
#if OTHER_HOSTS // another host's event sink: not built (see README)
						if (this.wordEvents != null) this.wordEvents.Dispose();
#endif
						break;
					case ADXOfficeHostApp.ohaOutlook:
						if (this.inspectorsEvents != null) this.inspectorsEvents.Dispose();
						if (this.explorersEvents != null) this.explorersEvents.Dispose();
						if (this.nameSpaceEvents != null) this.nameSpaceEvents.Dispose();
						if (this.outlookEvents != null) this.outlookEvents.Dispose();
						break;
					case ADXOfficeHostApp.ohaExcel:
#if OTHER_HOSTS // another host's event sink: not built (see README)
						if (this.excelEvents != null) this.excelEvents.Dispose();
#endif
						break;
					case ADXOfficeHostApp.ohaProject:
#if OTHER_HOSTS // another host's event sink: not built (see README)
						if (this.projectEvents != null) this.projectEvents.Dispose();
#endif
						break;
					case ADXOfficeHostApp.ohaPowerPoint:
#if OTHER_HOSTS // another host's event sink: not built (see README)
						if (this.pptEvents != null) this.pptEvents.Dispose();
#endif
						break;
					case ADXOfficeHostApp.ohaVisio:
#if OTHER_HOSTS // another host's event sink: not built (see README)
						if (this.visioEvents != null) this.visioEvents.Dispose();
#endif
						break;
					case ADXOfficeHostApp.ohaMapPoint:
#if OTHER_HOSTS // another host's event sink: not built (see README)
						if (this.mpEvents != null) this.mpEvents.Dispose();
#endif
						break;
					case ADXOfficeHostApp.ohaPublisher:
#if OTHER_HOSTS // another host's event sink: not built (see README)
						if (publisherEvents != null) this.publisherEvents.Dispose();
#endif
						break;
					case ADXOfficeHostApp.ohaFrontPage:
#if OTHER_HOSTS // another host's event sink: not built (see README)
						if (fpEvents != null) this.fpEvents.Dispose();
#endif
						break;
					case ADXOfficeHostApp.ohaAccess:
						// Access has no event sink; it is driven by the timer, so stopping the
						// timer and clearing the loaded flag is the whole teardown.
						this.dbLoaded = false;
						this.acsTimer.Enabled = false;
						break;
					case ADXOfficeHostApp.ohaInfoPath:
#if OTHER_HOSTS // another host's event sink: not built (see README)
						if (this.ipEvents != null ) this.ipEvents.Dispose();
#endif
						break;
				}

				if (icmdBars != null) Globals.ReleaseComObject(icmdBars);
				
				this.cmdByIndex.Clear();
				this.shortcutByIndex.Clear();
				this.crlByTag.Clear();
				this.evtByName.Clear();
				this.builtInByTag.Clear();
				this.crlByShortcut.Clear();

				this.allRibbonControls.Clear();
				this.msoRibbonIds.Clear();

				// Each pane is deleted in its own try so one failing pane does not stop the others
				// or the rest of the cleanup.
				foreach(ADXTaskPane tp in this.taskPanes)
				{
					try
					{
						if (tp.IsConnected)
						{
							tp.Delete();
						}
					}
					catch {}
				}

				// The collection is disposed after its panes are deleted from the host, not
				// before.
				this.taskPanes.Dispose();
				
				// ctpFactory may be a managed object rather than an RCW; ReleaseComObject throws
				// on non-COM objects, hence the check.
				if (this.ctpFactory != null && Marshal.IsComObject(this.ctpFactory))
				{
					Marshal.ReleaseComObject(this.ctpFactory);
				}

				if (this.ribbonUI != null)
				{
					Globals.ReleaseComObject(this.ribbonUI);
				}

				// Components are taken from index 0 and removed before Dispose so the loop always
				// progresses; each step is guarded so one failing component cannot stall the loop.
				if (this.GetContainer() != null)
				{
					while(this.GetContainer().Components.Count > 0)
					{
						try
						{
							System.ComponentModel.IComponent c = this.GetContainer().Components[0];
							this.GetContainer().Remove(c);
							c.Dispose();
						}
						catch {}
					}
					
					// folderPages and modules are disposed only when a container exists.
					folderPages.Dispose();
					modules.Dispose();
				}
				
				// The host application object is released last, after every sink, pane and
				// component that may still reference it.
				Globals.ReleaseComObject(this.applicationObject);
				this.applicationObject = null;
			}
		}

		/// <summary>
		/// The module keeps the host object and connect mode before anything else, since
		/// SetHostApplication and GetProgID read them.
		/// </summary>
		void Extensibility.IDTExtensibility2.OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst, ref System.Array custom)
		{
			this.applicationObject = application;
			this.connectMode = (ADXConnectMode)connectMode;

			if (this.applicationObject != null)
			{
				SetHostApplication();
				this.progID = GetProgID();
				this.adxComponents = GetContainer();

				// When loaded after startup (from the COM Add-ins dialog or by code) the host
				// never sends OnStartupComplete, so it is raised here.
				if (connectMode != Extensibility.ext_ConnectMode.ext_cm_Startup)
				{
					((Extensibility.IDTExtensibility2)this).OnStartupComplete(ref custom);
				}

				// The object published through ICOMAddIn.Object is what other programs get from
				// the COMAddIns collection.
				if (addInInst is ICOMAddIn)
				{
					this.comAddinObj = addInInst as ICOMAddIn;
					try
					{
						System.Runtime.Remoting.Channels.IChannel channel = null;
						string url = this.AddinName;
						object remoteObject = GetRemotingConfiguration(ref channel, ref url);
						// Without a remoting configuration an existing Object is left alone;
						// otherwise the module itself is exposed, or a remote wrapper when loaded
						// through a shim or loader.
						if (remoteObject == null)
						{
							if (this.comAddinObj.Object == null)
							{
								if ((this.shimProgID == null || this.shimProgID == string.Empty) && !IsLoader(this.progID))
								{
									this.comAddinObj.Object = this;
								}
								else
								{
									this.remoteModule = new ADXRemoteObject(this);
									this.comAddinObj.Object = this.remoteModule;
								}
							}
						}
						else
						{
							this.comAddinObj.Object = remoteObject;
							this.adxChannel = channel;
							// A null channel leaves channel registration to the caller; the
							// service type is still registered.
							if (this.adxChannel != null)
							{
								ChannelServices.RegisterChannel(this.adxChannel);
							}
							// An empty or null URL returned by the override falls back to the
							// add-in name.
							if (url == string.Empty || url == null)
							{
								url = this.AddinName;
							}
							RemotingConfiguration.RegisterWellKnownServiceType(remoteObject.GetType(), url, WellKnownObjectMode.Singleton);
						}
					}
					catch {}
				}
			}
		}

		/// <summary>
		/// Overrides return the object to publish and may set the channel and URL; the default of
		/// null turns remoting off.
		/// </summary>
		protected virtual object GetRemotingConfiguration(ref System.Runtime.Remoting.Channels.IChannel channel, ref string url)
		{
			return null;
		}

		/// <summary>
		/// Returning null gives the remoted module an infinite lease, so the remoting lifetime
		/// service never disconnects it while the host runs.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// The uninstall, registry and extension work below runs only on an explicit unload; on
		/// host shutdown only the mode is recorded and the Finalize event raised.
		/// </summary>
		void Extensibility.IDTExtensibility2.OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
		{
			try
			{
				if (disconnectMode != Extensibility.ext_DisconnectMode.ext_dm_HostShutdown)
				{
					((Extensibility.IDTExtensibility2)this).OnBeginShutdown(ref custom);
					this.disconnectMode = (ADXDisconnectMode)disconnectMode;

					// Event connections are cut before controls are uninstalled, so uninstalling
					// raises no host events into half-torn-down sinks.
					switch (this.applicationType)
					{
						case ADXOfficeHostApp.ohaWord:
#if OTHER_HOSTS // another host's event sink: not built (see README)
							if (this.wordEvents != null) this.wordEvents.RemoveConnection();
#endif
							break;
						case ADXOfficeHostApp.ohaOutlook:
							if (this.inspectorsEvents != null) this.inspectorsEvents.RemoveConnection();
							if (this.explorersEvents != null) this.explorersEvents.RemoveConnection();
							if (this.outlookEvents != null) this.outlookEvents.RemoveConnection();
							if (this.nameSpaceEvents != null) this.nameSpaceEvents.RemoveConnection();
							break;
						case ADXOfficeHostApp.ohaExcel:
#if OTHER_HOSTS // another host's event sink: not built (see README)
							if (this.excelEvents != null) this.excelEvents.RemoveConnection();
#endif
							break;
						case ADXOfficeHostApp.ohaProject:
#if OTHER_HOSTS // another host's event sink: not built (see README)
							if (this.projectEvents != null) this.projectEvents.RemoveConnection();
#endif
							break;
						case ADXOfficeHostApp.ohaPowerPoint:
#if OTHER_HOSTS // another host's event sink: not built (see README)
							if (this.pptEvents != null) this.pptEvents.RemoveConnection();
#endif
							break;
						case ADXOfficeHostApp.ohaVisio:
#if OTHER_HOSTS // another host's event sink: not built (see README)
							if (this.visioEvents != null) this.visioEvents.RemoveConnection();
#endif
							break;
						case ADXOfficeHostApp.ohaMapPoint:
#if OTHER_HOSTS // another host's event sink: not built (see README)
							if (this.mpEvents != null) this.mpEvents.RemoveConnection();
#endif
							break;
						case ADXOfficeHostApp.ohaPublisher:
#if OTHER_HOSTS // another host's event sink: not built (see README)
							if (this.publisherEvents != null) this.publisherEvents.RemoveConnection();
#endif
							break;
						case ADXOfficeHostApp.ohaFrontPage:
#if OTHER_HOSTS // another host's event sink: not built (see README)
							if (this.fpEvents != null) this.fpEvents.RemoveConnection();
#endif
							break;
						case ADXOfficeHostApp.ohaInfoPath:
#if OTHER_HOSTS // another host's event sink: not built (see README)
							if (this.ipEvents != null) this.ipEvents.RemoveConnection();
#endif
							break;
					}

					if (this.adxComponents != null)
					{
						object normalTemplate = null;
						string templateName = string.Empty;
						try
						{
							// InfoPath is excluded from the built-in control uninstall pass.
							if (this.applicationType != ADXOfficeHostApp.ohaInfoPath)
							{
								foreach (System.ComponentModel.IComponent component in this.adxComponents.Components)
								{
									if (component is ADXBuiltInControl)
									{
										(component as ADXBuiltInControl).Uninstall();
									}
								}
							}

							// In Word without the Ribbon, command bars live in the Normal
							// template, so its full name is needed to delete them through
							// OrganizerDelete below.
							if (this.applicationType == ADXOfficeHostApp.ohaWord && !this.IsRibbonPresent && this.insureCommandBarsSaved)
							{
								normalTemplate = this.applicationObject.GetType().InvokeMember("NormalTemplate", BindingFlags.GetProperty, null, this.applicationObject, null);
								templateName = Convert.ToString(normalTemplate.GetType().InvokeMember("FullName", BindingFlags.GetProperty, null, normalTemplate, null));
							}

							string barName = string.Empty;
							ADXCommandBar commandBar = null;
							foreach (System.ComponentModel.IComponent component in this.adxComponents.Components)
							{
								if (component is ADXOlBarShortcutManager)
								{
									if (this.applicationType == ADXOfficeHostApp.ohaOutlook)
									{
										(component as ADXOlBarShortcutManager).Uninstall();
									}
								}
								else if (component is ADXCommandBar && !(component is ADXOlInspectorCommandBar))
								{
									commandBar = component as ADXCommandBar;
									if ((commandBar.SupportedApps & this.applicationType) == this.applicationType)
									{
										barName = commandBar.CommandBarName;
										bool protectionChanged = false;
										ADXMsoBarProtection oldProtection = ADXMsoBarProtection.adxMsoBarNoCustomize;
										// A bar with NoCustomize protection is unprotected for the
										// uninstall and then given its old protection back, so the
										// component keeps its design-time value.
										if ((commandBar.Protection & ADXMsoBarProtection.adxMsoBarNoCustomize) == ADXMsoBarProtection.adxMsoBarNoCustomize)
										{
											protectionChanged = true;
											oldProtection = commandBar.Protection;
											commandBar.Protection = ADXMsoBarProtection.adxMsoBarNoProtection;
										}
										commandBar.Uninstall(false);
										if (protectionChanged)
										{
											commandBar.Protection = oldProtection;
										}
										if (normalTemplate != null)
										{
											try
											{
												// The final argument 2 is passed to OrganizerDelete
												// as is; failure is ignored because the bar may not
												// be in the template.
												this.applicationObject.GetType().InvokeMember("OrganizerDelete", BindingFlags.InvokeMethod, null, this.applicationObject, new object[] { templateName, barName, 2 });
											}
											catch {}
										}
									}
								}
							}
						}
						catch (Exception err)
						{
							DoError(this, err);
						}
						finally
						{
							// The Normal template RCW is released even if uninstalling fails
							// partway.
							if (normalTemplate != null)
							{
								Marshal.ReleaseComObject(normalTemplate);
							}
						}
					}

					try
					{
						// Each subtree is checked with a read-only open first; it is deleted only
						// if it exists, through a writable open of the parent key.
						using (ADXRegistry commandBarsKey = ADXRegistry.CurrentUser.OpenKey(ComposeRegKey(this.applicationType, this.progID) + "\\CommandBars", false))
						{
							if (commandBarsKey.CurrentKey != null)
							{
								commandBarsKey.CurrentKey.Close();
								using (ADXRegistry addinKey = ADXRegistry.CurrentUser.OpenKey(ComposeRegKey(this.applicationType, this.progID), true))
								{
									if (addinKey.CurrentKey != null)
									{
										addinKey.CurrentKey.DeleteSubKeyTree("CommandBars");
									}
								}
							}
						}
						using (ADXRegistry controlsKey = ADXRegistry.CurrentUser.OpenKey(ComposeRegKey(this.applicationType, this.progID) + "\\Controls", false))
						{
							if (controlsKey.CurrentKey != null)
							{
								controlsKey.CurrentKey.Close();
								using (ADXRegistry addinKey = ADXRegistry.CurrentUser.OpenKey(ComposeRegKey(this.applicationType, this.progID), true))
								{
									if (addinKey.CurrentKey != null)
									{
										addinKey.CurrentKey.DeleteSubKeyTree("Controls");
									}
								}
							}
						}
						using (ADXRegistry addinKey = ADXRegistry.CurrentUser.OpenKey(ComposeRegKey(this.applicationType, this.progID), true))
						{
							if (addinKey.CurrentKey != null)
							{
								// The start mode is reset so that the next load is treated as a
								// first start again.
								addinKey.CurrentKey.SetValue("ADXStartMode", ADXConstants.adxStartModeNames[IndexOfStartUp(ADXStartMode.smFirstStart)]);
								if (this.applicationType == ADXOfficeHostApp.ohaPublisher)
								{
									// The last argument false means a missing PublisherCounter
									// value is not an error.
									addinKey.CurrentKey.DeleteValue("PublisherCounter", false);
								}
							}
						}
					}
					catch (Exception err)
					{
						DoError(this, err);
					}

					try
					{
						ConnectionPoint sink = FindSink(Consts.ADXExtensionsID);
						if (sink != null)
						{
							// Extension errors are wrapped with the connection-point ID in "D"
							// format so the source shows in the error report.
							foreach (object extension in sink)
							{
								((ADXExtensionsSinkClass)extension).DoEvent("AddinFinalize", new object[] { this, EventArgs.Empty });
							}
						}
					}
					catch (Exception err)
					{
						DoError(this, ADXExtensionsException.Wrap(err, Consts.ADXExtensionsID.ToString("D")));
					}
				}
				else
				{
					this.disconnectMode = (ADXDisconnectMode)disconnectMode;
				}

				// This runs for both an explicit unload and host shutdown unless shutdown events
				// are suppressed; exceptions from handlers go through DoError rather than to the
				// host.
				if (!this.doNotRaiseShutdownEvents && AddinFinalize != null)
				{
					try
					{
						AddinFinalize(this, EventArgs.Empty);
					}
					catch (Exception err)
					{
						DoError(this, ADXExternalException.Wrap(err));
					}
				}
			}
			finally
			{
				// The finally makes sure resources are freed even when an earlier step throws.
				FinalizeComponent();
			}
		}

		void Extensibility.IDTExtensibility2.OnAddInsUpdate(ref System.Array custom)
		{
		}

		// component implementation
		/// <summary>
		/// Occurs when the add-in is connected to the host application.
		/// </summary>
		[Category("Office Add-in")]
		[Description("Occurs when the add-in is connected to the host application.")]
		public event ADXEvents_EventHandler AddinInitialize;

        /// <summary>
        /// Occurs when the startup of the host application is complete (after the AddInInitialize event).
        /// </summary>
        [Description("Occurs when the startup of the host application is complete (after the AddInInitialize event).")]
        [Category("Office Add-in")]
		public event ADXEvents_EventHandler AddinStartupComplete;

        /// <summary>
        /// Occurs when the add-in is disconnected from the host application, either programmatically or through the Add-in Manager.
        /// </summary>
        [Description("Occurs when the add-in is disconnected from the host application, either programmatically or through the Add-in Manager.")]
        [Category("Office Add-in")]
		public event ADXEvents_EventHandler AddinFinalize;

        /// <summary>
        /// Occurs before the host application begins its unloading procedures.
        /// </summary>
        [Description("Occurs before the host application begins its unloading procedures.")]
        [Category("Office Add-in")]
		public event ADXEvents_EventHandler AddinBeginShutdown;

		/// <summary>
		/// Occurs when the add-in code generates an exception.
		/// </summary>
		[Category("Office Add-in")]
		[Description("Occurs when the add-in code generates an exception.")]
		public virtual event ADXError_EventHandler OnError;

		/// <summary>
		/// Occurs before the ADX add-in wizard-generated controls are uninstalled from the host application.
		/// </summary>
		[Browsable(true), Category("Office Add-in")]
		[Description("Occurs before Add-in Express uninstalls controls from the host applications.")]
		public event ADXUninstallControls_EventHandler BeforeUninstallControls;

		/// <summary>
		/// Occurs after the wizard-generated controls are uninstalled from the host application.
		/// </summary>
		[Browsable(true), Category("Office Add-in")]
		[Description("Occurs after Add-in Express has uninstalled controls from the host applications.")]
		public event ADXUninstallControls_EventHandler AfterUninstallControls;
		
		/// <summary>
		/// Occurs after the SendMessage method is called.
		/// </summary>
		[Browsable(true), Category("Office Add-in")]
		[Description("Occurs after the SendMessage method is called.")]
		public event ADXSendMessage_EventHandler OnSendMessage;

		/// <summary>
		/// Occurs when a nonsystem key is pressed (the HandleShortcuts property should be set to True).
		/// </summary>
		[Browsable(true), Category("Office Add-in")]
		[Description("Occurs when a nonsystem key is pressed (the HandleShortcuts property should be set to True).")]
		public event ADXKeyDown_EventHandler OnKeyDown;

		/// <summary>
		/// Occurs before a task pane is added to the host application.
		/// </summary>
		[Browsable(true), Category("Office 2007 Custom Task Panes")]
		[Description("Occurs before a task pane is added to the host application.")]
		public event ADXTaskPaneBeforeCreate_EventHandler OnTaskPaneBeforeCreate;

		/// <summary>
		/// Occurs after a task pane is added to the host application.
		/// </summary>
		[Browsable(true), Category("Office 2007 Custom Task Panes")]
		[Description("Occurs after a task pane is added to the host application.")]
		public event ADXTaskPaneAfterCreate_EventHandler OnTaskPaneAfterCreate;

		/// <summary>
		/// Occurs before a task pane is shown in the host application.
		/// </summary>
		[Browsable(true), Category("Office 2007 Custom Task Panes")]
		[Description("Occurs before a task pane is shown in the host application.")]
		public event ADXTaskPaneBeforeShow_EventHandler OnTaskPaneBeforeShow;

		/// <summary>
		/// Occurs after a task pane is shown in the host application.
		/// </summary>
		[Browsable(true), Category("Office 2007 Custom Task Panes")]
		[Description("Occurs after a task pane is shown in the host application.")]
		public event ADXTaskPaneAfterShow_EventHandler OnTaskPaneAfterShow;

		/// <summary>
		/// Occurs before a task pane is destroyed.
		/// </summary>
		[Browsable(true), Category("Office 2007 Custom Task Panes")]
		[Description("Occurs before a task pane is destroyed.")]
		public event ADXTaskPaneBeforeDestroy_EventHandler OnTaskPaneBeforeDestroy;

		/// <summary>
		/// Occurs once, before the Ribbon markup file is about to be created.
		/// </summary>
		[Browsable(true), Category("Ribbon UI")]
		[Description("Occurs once, before the Ribbon markup file is about to be created.")]
		public event ADXRibbonBeforeCreate_EventHandler OnRibbonBeforeCreate;

		/// <summary>
		/// Occurs once, when the Ribbon markup file is about to be loaded.
		/// </summary>
		[Browsable(true), Category("Ribbon UI")]
		[Description("Occurs once, when the Ribbon markup file is about to be loaded.")]
		public event ADXRibbonBeforeLoad_EventHandler OnRibbonBeforeLoad;

		/// <summary>
		/// Occurs once, when the Ribbon markup file is successfully loaded.
		/// </summary>
		[Browsable(true), Category("Ribbon UI")]
		[Description("Occurs once, when the Ribbon markup file is successfully loaded.")]
		public event ADXRibbonLoaded_EventHandler OnRibbonLoaded;

		/// <summary>
		/// Occurs when Office 2007 color scheme is changed.
		/// </summary>
		[Category("Office Add-in")]
		[Description("Occurs when Office 2007 color scheme is changed.")]
		public event OfficeColorSchemeChanged_EventHandler OfficeColorSchemeChanged;

		private bool disposed;
		private object applicationObject;
		private int startupCompleteCounter;
		private ADXOlFolderPageCollection folderPages;
		private ADXAddinAdditionalModuleCollection modules;
		private ADXOfficeHostApp applicationType;
		private ICOMAddIn comAddinObj;
		private System.ComponentModel.IContainer adxComponents;
		private ADXOfficeHostApp adxHostAppSet;
		private ADXStartMode startMode;
		private _ICommandBars icmdBars;
#if OTHER_HOSTS // another host's event sink: not built (see README)
		internal ADXAddinModule.WordApplicationEvents_BaseLogic wordEvents;
#endif
		internal ADXAddinModule.OlApplicationEvents_BaseLogic outlookEvents;
		internal ADXAddinModule.OlExplorersEvents_SinkHelper explorersEvents;
		internal ADXAddinModule.OlInspectorsEvents_SinkHelper inspectorsEvents;
		internal ADXAddinModule.OlNameSpaceEvents_SinkHelper nameSpaceEvents;
#if OTHER_HOSTS // another host's event sink: not built (see README)
		internal ADXAddinModule.ExcelApplicationEvents_SinkHelper excelEvents;
		internal ADXAddinModule.ProjectApplicationEvents_BaseLogic projectEvents;
		internal ADXAddinModule.PowerPointApplicationEvents_SinkHelper pptEvents;
		internal ADXAddinModule.VisioApplicationEvents_SinkHelper visioEvents;
		internal ADXAddinModule.MapPointApplicationEvents_SinkHelper mpEvents;
		internal ADXAddinModule.PublisherApplicationEvents_SinkHelper publisherEvents;
		internal ADXAddinModule.FrontPageApplicationEvents_SinkHelper fpEvents;
		internal ADXAddinModule.InfoPathApplicationEvents_SinkHelper ipEvents;
#endif
		private System.Collections.ArrayList explorerList;
		private System.Collections.ArrayList inspectorList;
		private string applicationName = "";
		private string progID = string.Empty;
		private ADXLoadBehavior loadBehavior = ADXLoadBehavior.lbConnected | ADXLoadBehavior.lbLoadAtStartup;
		private string description = string.Empty;
		private bool displayAlerts = true;
		private System.Windows.Forms.Control pageControl;
		private System.Windows.Forms.ImageList imageList;
		private string pageProgID = "";
		private string pageTitle = "";
		private string pageType = "";
		private System.Collections.SortedList cmdByIndex;
		private System.Collections.SortedList crlByTag;
		private System.Collections.SortedList builtInByTag;
		private System.Collections.SortedList shortcutByIndex;
		private System.Collections.SortedList evtByName;
		private System.Collections.SortedList crlByShortcut;
		private bool registerForAllUsers;
		private string addinName = "";
		private string shimProgID = string.Empty;
		private System.Windows.Forms.Timer acsTimer;
		private bool dbLoaded;
		private bool timerLocked;
		private string dbFullName = "";
		private string currentObjectName = "";
		private ADXAcObjectType currentObjectType = ADXAcObjectType.adxAcDefault;
		private ADXAcObjectState currentObjectState;
		private ADXConnectMode connectMode;
		private ADXDisconnectMode disconnectMode = ADXDisconnectMode.adx_dm_UserClosed;
		private System.Type[] adxControlAdapterClasses;
		private string nativeCaption = string.Empty;
		/// <summary>
		/// Zero means no window hook is installed.
		/// </summary>
		private int hostWndHook;
		private ADXAddinModule.InternalMessaging nativeWindow;
		/// <summary>
		/// The hook delegates are kept in fields so the garbage collector does not collect them
		/// while native code still holds the callbacks.
		/// </summary>
		private Win32.KeyboardHookProc keyboardProc;
		private Win32.SendAsyncProc sendAsyncProc;
		private bool handleShortcuts;
		private string hostVersion = string.Empty;
		private ADXRemoteObject remoteModule;
		private TaggedObjectList connPoints;
		/// <summary>
		/// -1 means no connection is current.
		/// </summary>
		private int currentConnection = -1;
		private System.Runtime.Remoting.Channels.IChannel adxChannel;
		private ADXCustomTaskPaneCollection taskPanes = null;
		private ADXRibbons startFromScratch = ADXRibbons.msrNone;
		private System.Collections.SortedList allRibbonControls;
		private System.Collections.ArrayList msoRibbonIds;
		private ICTPFactory ctpFactory;
		private bool isRibbonPresent;
		private bool ctpFactoryCreated;
		internal OfficeColorScheme msoColorScheme;
		internal int WM_MSO_BROADCASTCHANGE;
		private bool generateInstallInfo;
		private bool insureCommandBarsSaved = true;
		private string ribbonNamespace = string.Empty;
		private System.ComponentModel.Container defaultContainer;
		private bool doNotRaiseShutdownEvents = false;
		protected bool showWindowsInTaskbar = true;
		private bool isFirstCallToGetCustomUI = true;
		internal string OfficeXMLNS = string.Empty;
		internal string CurrentRibbonID = string.Empty;
		public static ADXAddinModule CurrentInstance = null;
		private IRibbonUI ribbonUI;
		private int exitCode;
	}
}
#endregion
