using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Xml;
using ObroVik.MSO;

namespace ObroVik.MSO
{
	/// <summary>
	/// Add-in Express Add-in Module
	/// </summary>
	public partial class ADXAddinModule : Component, Extensibility.IDTExtensibility2, ICustomTaskPaneConsumer, IRibbonExtensibility, IFormRegionStartup, System.Runtime.InteropServices.ComTypes.IConnectionPointContainer, System.Runtime.InteropServices.ComTypes.IEnumConnectionPoints 
	{
		static ADXAddinModule()
		{
		}

		/// <summary>
		/// Builds controls recursively from XML. Element names other than button, comboBox,
		/// dropDownList, edit and popup produce no control and are skipped.
		/// </summary>
		private static void PopulateCommandBar(System.Xml.XmlNodeList nodes, ADXBaseControlCollection controls, IContainer container)
		{
			for (int i = 0; i < nodes.Count; i++)
			{
				// Stays 1 when the id attribute is missing or not a number.
				int controlId = 1;
				ADXCommandBarControl control = null;
				string controlTag = string.Empty;
				XmlNode node = nodes[i];

				try
				{
					controlId = Convert.ToInt32(node.Attributes["id"].Value);
				}
				catch 
				{
				}

				controlTag = node.Attributes["controlTag"].Value;

				if (ObroVik.Projects.Common.Utilities.CompareADXStrings(node.Name, "button"))
				{
					control = new ADXCommandBarButton(container);
				}
				else if (ObroVik.Projects.Common.Utilities.CompareADXStrings(node.Name, "comboBox"))
				{
					control = new ADXCommandBarComboBox(container);
				}
				else if (ObroVik.Projects.Common.Utilities.CompareADXStrings(node.Name, "dropDownList"))
				{
					control = new ADXCommandBarDropDownList(container);
				}
				else if (ObroVik.Projects.Common.Utilities.CompareADXStrings(node.Name, "edit"))
				{
					control = new ADXCommandBarEdit(container);
				}
				else if (ObroVik.Projects.Common.Utilities.CompareADXStrings(node.Name, "popup"))
				{
					control = new ADXCommandBarPopup(container);
					if (node.HasChildNodes)
					{
						// A popup's child elements go into the popup's own control collection, not
						// into the parent's.
						PopulateCommandBar(node.ChildNodes, (control as ADXCommandBarPopup).Controls, container);
					}
				}

				if (control != null)
				{
					control.Id = controlId;
					control.ControlTag = controlTag;
					controls.Add(control);
				}
			}
		}

		internal void DoAfterInstall(System.Configuration.Install.InstallContext Context) {}

		private void DoErrorQuestion(string message, string source, int code)
		{
			// Clicking No aborts by throwing. Clicking Yes lets the caller continue.
			if (MessageBox.Show(
				message + " The error code is " + code.ToString() + ".\r\nClick 'Yes' to continue.",
				source,
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Error) == DialogResult.No)
				throw new Exception(message);
		}

		private void RemoveLibrary(string addinPath, string progIds)
		{
			bool removeProductKey = false;
			// A null or empty add-in path means nothing is removed.
			if (addinPath != null && addinPath != string.Empty)
			{
				// Both assemblies are loaded from disk. ObroVik.MSO.dll must sit in the
				// add-in's folder. A load failure escapes to the caller, which ignores it.
				System.Reflection.Assembly addinAssembly = System.Reflection.Assembly.LoadFrom(addinPath);
				System.Reflection.Assembly adxAssembly = System.Reflection.Assembly.LoadFrom(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(addinPath), "ObroVik.MSO.dll"));
				try
				{
					// The add-in's own entry under the product key is deleted first. The key is
					// then reopened read-only to see whether any other add-in still has an entry.
					using (ObroVik.Projects.Common.ADXRegistry productKey = ObroVik.Projects.Common.ADXRegistry.LocalMachine.OpenKey("SOFTWARE\\Add-in Express\\InstalledProducts\\Add-in Express 2010 for Microsoft Office and .NET\\", true))
					{
						if (productKey.CurrentKey != null)
						{
							productKey.CurrentKey.DeleteSubKey(addinAssembly.FullName);
						}
					}
					using (ObroVik.Projects.Common.ADXRegistry productKey = ObroVik.Projects.Common.ADXRegistry.LocalMachine.OpenKey("SOFTWARE\\Add-in Express\\InstalledProducts\\Add-in Express 2010 for Microsoft Office and .NET\\", false))
					{
						if (productKey.CurrentKey != null && productKey.CurrentKey.GetSubKeyNames().Length == 0)
						{
							removeProductKey = true;
						}
					}
					// The product key itself is deleted only when no add-in entries remain under
					// it.
					if (removeProductKey)
					{
						using (ObroVik.Projects.Common.ADXRegistry productsKey = ObroVik.Projects.Common.ADXRegistry.LocalMachine.OpenKey("SOFTWARE\\Add-in Express\\InstalledProducts\\", true))
						{
							if (productsKey.CurrentKey != null)
							{
								productsKey.CurrentKey.DeleteSubKey("Add-in Express 2010 for Microsoft Office and .NET", false);
							}
						}
					}
				}
				catch
				{
				}

				// Each unregistration step has its own try block, so one failing step does not
				// stop the later ones.
				RegistrationServices regServices = new RegistrationServices();
				try
				{
					regServices.UnregisterAssembly(addinAssembly);
				}
				catch
				{
				}

				int referenceCount = 0;
				try
				{
					referenceCount = GACInstall.GetReferenceCount(adxAssembly.FullName + ", processorArchitecture=" + adxAssembly.GetName().ProcessorArchitecture.ToString());
				}
				catch
				{
				}
				// Runs when at most one reference is left, or when the count could not be read and
				// stayed 0. For example, a count of 1 gives 0 and the shared parts are removed,
				// while a count of 3 gives 2 and they are kept for the other add-ins.
				if (referenceCount - 1 <= 0)
				{
					try
					{
						Guid typeLibId = Marshal.GetTypeLibGuidForAssembly(adxAssembly);
						try
						{
							Win32.UnRegisterTypeLib(ref typeLibId, (ushort)adxAssembly.GetName().Version.Major, (ushort)adxAssembly.GetName().Version.Minor, 0, System.Runtime.InteropServices.ComTypes.SYSKIND.SYS_WIN32);
						}
						catch
						{
						}
						// The shared library folder is named after the full assembly name, under
						// Common Program Files.
						string libraryFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
						libraryFolder = System.IO.Path.Combine(libraryFolder, "Add-in Express\\Add-in Express.NET\\" + adxAssembly.FullName);
						if (System.IO.Directory.Exists(libraryFolder))
						{
							System.IO.Directory.Delete(libraryFolder, true);
						}
						regServices.UnregisterAssembly(adxAssembly);
					}
					catch
					{
					}
				}
				// Only a positive count removes this add-in's cache reference. If the lookup
				// failed, the count stays 0 and the cache is left alone.
				if (referenceCount > 0)
				{
					try
					{
						GACInstall.RemoveAssemblyFromCache(adxAssembly.FullName + ", processorArchitecture=" + adxAssembly.GetName().ProcessorArchitecture.ToString(), addinPath);
					}
					catch
					{
					}
				}
			}
		}

		internal void DoBeforeUninstall(System.Configuration.Install.InstallContext Context)
		{
			try
			{
				// Cleanup errors are ignored so the uninstall itself is not blocked. Rollback does
				// the same.
				RemoveLibrary(Context.Parameters["Addin"], Context.Parameters["ProgId"]);
			}
			catch
			{
			}
		}

		internal void DoBeforeRollback(System.Configuration.Install.InstallContext Context)
		{
			try
			{
				RemoveLibrary(Context.Parameters["Addin"], Context.Parameters["ProgId"]);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Hidden native window that receives posted messages and runs module work on the thread
		/// that owns the window.
		/// </summary>
		internal class InternalMessaging : NativeWindow, IDisposable
		{
			private bool disposed;
			ADXAddinModule module;
			public int resultValue = 0;

			public InternalMessaging(string caption, ADXAddinModule module)
			{
				this.module = module;
				CreateParams p = new CreateParams();
				p.Caption = caption;
				CreateHandle(p);
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			private void Dispose(bool disposing)
			{
				if(!disposed)
				{
					// The handle is destroyed at most once, whether this runs from Dispose or from
					// the finalizer.
					if(!Handle.Equals(IntPtr.Zero))
					{
						DestroyHandle();
					}
				}
				disposed = true;
			}

			~InternalMessaging()
			{
				Dispose(false);
			}

			protected override void WndProc(ref System.Windows.Forms.Message m)
			{
				try
				{
					IntPtr lpdata;
					if (m.Msg == Win32.WM_ADXKEYDOWN)
					{
						lpdata = m.WParam;
						Int32 data = lpdata.ToInt32();
						System.Collections.SortedList ctrlShortcuts = this.module.GetControlShortcutList();
						// WParam is an index into the sorted key list. Each key is a shortcut text
						// and each value is the control bound to it.
						object ctrl = ctrlShortcuts[ctrlShortcuts.GetKeyList()[data]];
						if (ctrl is ADXCommandBarButton)
						{
							ADXCommandBarButton button = ctrl as ADXCommandBarButton;
							if (button.Enabled && button._IsConnected)
							{
								bool doClick = true;
								// When the pressed shortcut differs from the button's own shortcut
								// text, the click happens only if the button is visible and its
								// parent is visible, enabled and not a popup.
								if (!ObroVik.Projects.Common.Utilities.CompareADXStrings(button._ShortcutText, ctrlShortcuts.GetKeyList()[data] as string))
								{
									doClick = false;
									ICommandBarControl objButton = button.ControlObj as ICommandBarControl;
									if (objButton.Parent.Type != ADXMsoBarType.adxMsoBarTypePopup &&
										objButton.Parent.Enabled && objButton.Parent.Visible &&
										objButton.Visible)
									{
										doClick = true;
									}
								}
								if (doClick)
									button.DoClick();
							}
						}
						else if (ctrl is ADXKeyboardShortcut)
						{
							(ctrl as ADXKeyboardShortcut).DoAction();
						}
					}
					else if (m.Msg == 1624)
					{
						lock(this)
						{
							bool handled = false;
							this.module.DoOnKeyDown(m.WParam.ToInt32(), m.LParam.ToInt32(), ref handled);
							// The handled flag is kept in resultValue so the code that sent the
							// message can read it.
							this.resultValue = handled ? 1 : 0;
						}
					}
					else if (m.Msg == 1224)
					{
						lock(this)
						{
							if (this.module.RibbonUI != null)
							{
								this.module.RibbonUI.Invalidate();
							}
						}
					}
					else if (m.Msg == 1324)
					{
						lock(this)
						{
							if (this.module.RibbonUI != null)
							{
								// WParam points to a string in unmanaged global memory that holds
								// the ribbon control id.
								string controlId = Marshal.PtrToStringAuto(m.WParam);
								this.module.RibbonUI.InvalidateControl(controlId);
								Marshal.FreeHGlobal(m.WParam);
							}
						}
					}
					else if (m.Msg == 1424)
					{
						lock(this)
							this.module.AddCustomTaskPanes(null, string.Empty);
					}
					else if (m.Msg == this.module.WM_MSO_BROADCASTCHANGE)
					{
						int newValue = 0;
						OfficeColorScheme msoColorScheme = OfficeColorScheme.Unknown;
						using (ObroVik.Projects.Common.ADXRegistry key = ObroVik.Projects.Common.ADXRegistry.CurrentUser.OpenKey(@"Software\Microsoft\Office\" + ObroVik.Projects.Common.Utilities.GetMajorHostVersion(this.module.HostVersion) + ".0\\Common",false))
						{
							if (key.CurrentKey != null)
							{
								// Theme values 1, 2 and 3 map to Blue, Silver and Black. A missing
								// value reads as 0 and falls through to the default branch.
								newValue = (int)key.CurrentKey.GetValue("Theme", 0);
							}
						}
						switch(newValue)
						{
							case 1:
								msoColorScheme = OfficeColorScheme.Blue;
								break;
							case 2:
								msoColorScheme = OfficeColorScheme.Silver;
								break;
							case 3:
								msoColorScheme = OfficeColorScheme.Black;
								break;
							default:
								// With no theme value, host version 12 gives Blue and 14 gives
								// Silver. Any other version stays Unknown.
								if (this.module.HostMajorVersion == 12)
									msoColorScheme = OfficeColorScheme.Blue;
								else if (this.module.HostMajorVersion == 14)
									msoColorScheme = OfficeColorScheme.Silver;
								break;
						}
						// The change event is raised only when the scheme actually differs from
						// the stored one.
						if (this.module.msoColorScheme != msoColorScheme)
						{
							this.module.msoColorScheme = msoColorScheme;
							this.module.DoOfficeColorSchemeChanged(msoColorScheme);
						}
					}
					else if(m.Msg == 1524)
					{
#if OTHER_HOSTS // another host's event sink: not built (see README)
						if(this.module.visioEvents != null)
							this.module.visioEvents.DoWindowActivated(null);
#endif
					}
					else if (m.Msg > 1024)
					{
						// Any other message above 1024 is forwarded to the module.
						lock(this)
							this.module.DoOnSendMessage(this, m);
					}
				}
				catch { }
				finally
				{
					// The base handler always runs, even when one of the branches above threw and
					// the exception was ignored.
					base.WndProc(ref m);
				}
			}
		}

#if OTHER_HOSTS // other hosts' event sinks: nothing creates them; not built (see README)
		#region Data available to all sinks
		/// <summary>
		/// Common logic for the word-processor application event sinks. Subclasses supply only the
		/// connection point interface id.
		/// </summary>
		[ClassInterface(ClassInterfaceType.None)]
		public abstract class WordApplicationEvents_BaseLogic : IDisposable
		{
			private bool disposed;
			private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_oConnectionPoint;
			private int m_Cookie;
			private ADXAddinModule owner;
			protected ADXWordAppEvents events;
			private bool beforeDeleteOccured;

			protected abstract string GetGUID();

			public WordApplicationEvents_BaseLogic(ADXAddinModule owner)
			{
				m_oConnectionPoint = null;
				m_Cookie = 0;
				this.owner = owner;
			}

			public void Dispose()
			{
				if(!disposed)
				{
					disposed = true;
					if(m_oConnectionPoint != null)
					{
						Marshal.ReleaseComObject(m_oConnectionPoint);
					}
				}
				GC.SuppressFinalize(this);
			}

			internal ADXAddinModule Owner
			{
				get 
				{
					return owner;
				}
			}

			private bool specificStart = false;
			internal bool SpecificStart
			{
				get
				{
					return specificStart;
				}
				set
				{
					specificStart = value;
				}
			}

			internal bool ConnectTo(object app, object events)
			{
				lock(this)
				{
					// A nonzero cookie means the sink is already advised, so a second connect
					// returns false until RemoveConnection runs.
					if(m_Cookie != 0)
						return false;

					if (events is ADXWordAppEvents)
						this.events = events as ADXWordAppEvents;
					try
					{
						Guid id = new Guid(this.GetGUID());
						(app as System.Runtime.InteropServices.ComTypes.IConnectionPointContainer).FindConnectionPoint(ref id, out m_oConnectionPoint);
						if (m_oConnectionPoint != null)
							m_oConnectionPoint.Advise(this, out m_Cookie);
					}
					catch
					{
						return false;
					}
					// Startup is raised only after Advise succeeded.
					if (m_Cookie > 0 && this.events != null)
						this.events.DoStartup();
				}
				return m_Cookie > 0;
			}

			internal void RemoveConnection()
			{
				lock(this)
				{
					try
					{
						if(m_Cookie != 0 && m_oConnectionPoint != null)
						{
							m_oConnectionPoint.Unadvise(m_Cookie);
							Marshal.ReleaseComObject(m_oConnectionPoint);
						}
					}
					catch
					{
						// m_Cookie and the associated IConnectionPoint object
						// are assumed invalid from this point on
					}
					finally
					{
						// Cleared in finally so that a later ConnectTo can advise again even if
						// Unadvise failed.
						m_Cookie = 0;
						m_oConnectionPoint = null;
					}
				}
			}

			private enum DocumentActivateType{atNew = 0, atOpen = 1, atWindowActivate = 2, atClose = 3, atSync = 4};

			// Connect built-in controls to the appropriate document module
			internal void DoDocumentOpen(object doc)
			{
				DoConnectToControls(doc, DocumentActivateType.atOpen);

				// One-shot flag: only the first document opened after a specific start adds task
				// panes. Any window activation also clears it.
				if (specificStart)
				{
					specificStart = false;
					object xWindow = null;
					try
					{
						if (this.owner.CTPFactory != null)
						{
							this.owner.ShowWindowsInTaskbar = Convert.ToBoolean(this.owner.HostApplication.GetType().InvokeMember("ShowWindowsInTaskbar", System.Reflection.BindingFlags.GetProperty, null, this.owner.HostApplication, null));
							xWindow = doc.GetType().InvokeMember("ActiveWindow", System.Reflection.BindingFlags.GetProperty, null, doc, null);
							this.owner.AddCustomTaskPanes(xWindow, string.Empty);
						}
					}
					catch
					{
					}
					finally
					{
						if (xWindow != null)
							Marshal.ReleaseComObject(xWindow);
					}
				}

				if (events != null)
				{
					events.DoDocumentOpen(doc);
				}
				// The document is released after all handlers have run, so handlers must not keep
				// the reference.
				Globals.ReleaseComObject(doc);
			}

			internal void DoNewDocument(object doc)
			{
				DoConnectToControls(doc, DocumentActivateType.atNew);

				if (events != null)
				{
					events.DoNewDocument(doc);
				}
				Globals.ReleaseComObject(doc);
			}

			internal void DoDocumentChange()
			{
				if (events != null)
				{
					events.DoDocumentChange();
				}

				// A close earlier in the sequence makes the next document change resynchronize the
				// task panes.
				if (this.beforeDeleteOccured)
				{
					this.beforeDeleteOccured = false;
					if (this.owner.CTPFactory != null)
					{
						this.owner.ShowWindowsInTaskbar = Convert.ToBoolean(this.owner.HostApplication.GetType().InvokeMember("ShowWindowsInTaskbar", System.Reflection.BindingFlags.GetProperty, null, this.owner.HostApplication, null));
						this.owner.SynchronizePanes(null);
					}
				}
			}

			internal void DoDocumentBeforeClose(object document, ref bool cancel)
			{
				object xDocument = null;
				string xFullName = string.Empty;
				string docFullName = string.Empty;
				ADXWordDocumentModule dmItem = null;

				// Disconnect built-in control
				this.beforeDeleteOccured = true;
				if (events != null)
				{
					events.DoDocumentBeforeClose(document, ref cancel);
				}
				if (!cancel)
				{
					try
					{
						if (document != null)
						{
							if (Convert.ToBoolean(this.owner.HostApplication.GetType().InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, this.owner.HostApplication, null)))
							{
								docFullName = Convert.ToString(document.GetType().InvokeMember("FullName", System.Reflection.BindingFlags.GetProperty, null, document, null));

								// Modules are matched by the document's full name. Only the first
								// connected module with that name is closed and disconnected.
								foreach (ADXAddinAdditionalModuleItem adxDmItem in this.owner.Modules)
								{
									if (adxDmItem.Module is ADXWordDocumentModule)
									{
										dmItem = adxDmItem.Module as ADXWordDocumentModule;
										if (dmItem.IsConnected)
										{
											xDocument = dmItem.DocumentObj;
											xFullName = Convert.ToString(xDocument.GetType().InvokeMember("FullName", System.Reflection.BindingFlags.GetProperty, null, xDocument, null));
											if (ObroVik.Projects.Common.Utilities.CompareADXStrings(xFullName, docFullName))
											{
												dmItem.DoClose();
												dmItem.RemoveConnection();
												break;
											}
										}
									}
								}
							}
						}
					}
					catch
					{
					}
				}
				Globals.ReleaseComObject(document);
			}

			internal void DoDocumentSync(object document, ADXSyncEventType syncEventType)
			{
				object xDocument = null;
				string xFullName = string.Empty;
				string docFullName = string.Empty;
				ADXWordDocumentModule dmItem = null;

				try
				{
					if (document != null)
					{
						if (Convert.ToBoolean(this.owner.HostApplication.GetType().InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, this.owner.HostApplication, null)))
						{
							docFullName = Convert.ToString(document.GetType().InvokeMember("FullName", System.Reflection.BindingFlags.GetProperty, null, document, null));

							// Only the first connected module whose document has the same full
							// name receives the sync.
							foreach (ADXAddinAdditionalModuleItem adxDmItem in this.owner.Modules)
							{
								if (adxDmItem.Module is ADXWordDocumentModule)
								{
									dmItem = adxDmItem.Module as ADXWordDocumentModule;
									if (dmItem.IsConnected)
									{
										xDocument = dmItem.DocumentObj;
										xFullName = Convert.ToString(xDocument.GetType().InvokeMember("FullName", System.Reflection.BindingFlags.GetProperty, null, xDocument, null));
										if (ObroVik.Projects.Common.Utilities.CompareADXStrings(xFullName, docFullName))
										{
											dmItem.DoSync(syncEventType);
											break;
										}
									}
								}
							}
						}
					}
				}
				catch
				{
				}
				// Module sync runs before the application-level handler, and errors in it are
				// ignored.
				if (events != null)
				{
					events.DoDocumentSync(document, syncEventType);
				}
				Globals.ReleaseComObject(document);
			}

			private void DoConnectToControls(object document, DocumentActivateType atType)
			{
				object xDocument = null;
				string propertyName = string.Empty;
				string propertyValue = string.Empty;
				string xFullName = string.Empty;
				string docFullName = string.Empty;
				ADXWordDocumentModule dmItem = null;

				// Connect built-in control
				try
				{
					if (document != null)
					{
						// Nothing is connected while the host application is hidden.
						if (Convert.ToBoolean(this.owner.HostApplication.GetType().InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, this.owner.HostApplication, null)))
						{
							docFullName = Convert.ToString(document.GetType().InvokeMember("FullName", System.Reflection.BindingFlags.GetProperty, null, document, null));

							foreach (ADXAddinAdditionalModuleItem adxDmItem in this.owner.Modules)
							{
								if (adxDmItem.Module is ADXWordDocumentModule)
								{
									dmItem = adxDmItem.Module as ADXWordDocumentModule;
									// The custom property is read from the document only once,
									// using the PropertyId of the first module that finds a
									// property. Later modules compare against that same name and
									// value.
									if (propertyName == string.Empty)
									{
										IDocumentProperty xProperty = null;
										IDocumentProperties xProperties = null;
										try
										{
											xProperties = document.GetType().InvokeMember("CustomDocumentProperties", System.Reflection.BindingFlags.GetProperty, null, document, null) as IDocumentProperties;
											xProperty = xProperties[dmItem.PropertyId];
											propertyName = xProperty.Name;
											propertyValue = xProperty.Value.ToString();
										}
										catch
										{
										}
										finally
										{
											if (xProperty != null)
												Marshal.ReleaseComObject(xProperty);
											if (xProperties != null)
												Marshal.ReleaseComObject(xProperties);
										}
										// If no property was found, the next module's PropertyId
										// is tried.
										if (propertyName == string.Empty)
											continue;
									}

									if (ObroVik.Projects.Common.Utilities.CompareADXStrings(propertyName, dmItem.PropertyId) &&
										ObroVik.Projects.Common.Utilities.CompareADXStrings(propertyValue, dmItem.PropertyValue))
									{
										// On window activation, a module already connected to this
										// same document is left alone.
										if (atType == DocumentActivateType.atWindowActivate)
										{
											if (dmItem.IsConnected)
											{
												xDocument = dmItem.DocumentObj;
												xFullName = Convert.ToString(xDocument.GetType().InvokeMember("FullName", System.Reflection.BindingFlags.GetProperty, null, xDocument, null));
												if (ObroVik.Projects.Common.Utilities.CompareADXStrings(xFullName, docFullName))
													continue;
											}
										}

										// DoNew and DoOpen are raised only when ConnectTo
										// succeeds.
										if (dmItem.ConnectTo(document))
										{
											switch (atType)
											{
												case DocumentActivateType.atNew:
													dmItem.DoNew();
													break;
												case DocumentActivateType.atOpen:
													dmItem.DoOpen();
													break;
											}
										}
									}
								}
							}
						}
					}
				}
				catch
				{
				}
			}

			internal void DoWindowActivate(object doc, object wn)
			{
				specificStart = false;
				try
				{
					if (doc != null)
					{
						try
						{
							// The command bars come from the document when one is given, otherwise
							// from the application.
							this.owner.CommandBarsObj = doc.GetType().InvokeMember("CommandBars", System.Reflection.BindingFlags.GetProperty, null, doc, null) as _ICommandBars;
						}
						catch
						{
						}
					}
					else
					{
						try
						{
							this.owner.CommandBarsObj = this.owner.HostApplication.GetType().InvokeMember("CommandBars", System.Reflection.BindingFlags.GetProperty, null, this.owner.HostApplication, null) as _ICommandBars;
						}
						catch
						{
						}
					}
					// Display CommandBars
					if (this.owner.GetContainer() != null)
					{
						ADXCommandBar cmdBarItem = null;

						foreach (IComponent component in this.owner.GetCommandBarList().GetValueList())
						{
							// Explorer and inspector bars are skipped here.
							if (component is ADXOlExplorerCommandBar ||
								component is ADXOlInspectorCommandBar)
								continue;
							if (component is ADXCommandBar)
							{
								cmdBarItem = component as ADXCommandBar;
								cmdBarItem.AddinModule = this.owner;
								if (!this.owner.IsRibbonPresent || cmdBarItem.UseForRibbon)
								{
									// Every host bit of the current host must be set in
									// SupportedApps.
									if ((cmdBarItem.SupportedApps & this.owner.HostType) == this.owner.HostType)
									{
										cmdBarItem.CommandBarObj = this.owner.FindCommandBarObj(cmdBarItem.CommandBarName);
										if (!cmdBarItem._IsConnected)
										{
											// A bar that is not connected is added. A bar that is
											// already connected only reconnects its controls.
											this.owner.InternalAddCmdBar(cmdBarItem, true);
										}
										else
										{
											cmdBarItem.ReconnectControls();
										}
									}
								}
							}
						}
						foreach (IComponent component in this.owner.GetBuiltInControlTagList().GetValueList())
						{
							// Only built-in controls with an Id above 1 are attached.
							if ((component as ADXBuiltInControl).Id > 1)
							{
								this.owner.InternalAddBuiltInControl(component as ADXBuiltInControl);
							}
						}
					}
				}
				finally
				{
					// Runs in finally so document modules, handlers and task panes are processed
					// even if the command bar setup throws. CommandBarsObj is cleared afterwards.
					this.DoConnectToControls(doc, DocumentActivateType.atWindowActivate);
					this.owner.CommandBarsObj = null;
					if (this.events != null)
					{
						this.events.DoWindowActivate(doc, wn);
					}
					if (this.owner.CTPFactory != null)
					{
						this.owner.ShowWindowsInTaskbar = Convert.ToBoolean(this.owner.HostApplication.GetType().InvokeMember("ShowWindowsInTaskbar", System.Reflection.BindingFlags.GetProperty, null, this.owner.HostApplication, null));
						this.owner.AddCustomTaskPanes(wn, string.Empty);
					}
					Globals.ReleaseComObject(doc);
					Globals.ReleaseComObject(wn);
				}
			}

			internal void DoQuit()
			{
				// Tool sinks receive Quit before the module's own Quit handler runs.
				ConnectionPoint xConnectionPoint = owner.FindSink(Consts.ADXOfficeToolsID);
				if (xConnectionPoint != null)
				{
					foreach (object xSink in xConnectionPoint)
					{
						(xSink as ADXOfficeToolsSinkClass).DoEvent("Quit", null);
					}
				}
				if (events != null)
					events.DoQuit();
			}
		}

		[ClassInterface(ClassInterfaceType.None)]
		public class WordApplicationEvents2_SinkHelper : WordApplicationEvents_BaseLogic, IWordApplicationEvents2
		{
			public WordApplicationEvents2_SinkHelper(ADXAddinModule owner) : base(owner) {}

			/// <summary>
			/// The finalizer calls Dispose, which releases the connection point if one is still
			/// held.
			/// </summary>
			~WordApplicationEvents2_SinkHelper()
			{
				Dispose();
			}

			/// <summary>
			/// Interface id of the event interface this sink advises on.
			/// </summary>
			protected override string GetGUID()
			{
				return "000209fe-0000-0000-c000-000000000046";
			}

			void IWordApplicationEvents2.DocumentBeforeClose(object doc, ref bool cancel)
			{
				DoDocumentBeforeClose(doc, ref cancel);
			}

			void IWordApplicationEvents2.DocumentBeforePrint(object doc, ref bool cancel)
			{
				if (events != null)
					events.DoDocumentBeforePrint(doc, ref cancel);
				Globals.ReleaseComObject(doc);
			}

			void IWordApplicationEvents2.DocumentBeforeSave(object doc,ref bool saveAsUI, ref bool cancel)
			{
				if (events != null)
					events.DoDocumentBeforeSave(doc, ref saveAsUI, ref cancel);
				Globals.ReleaseComObject(doc);
			}

			void IWordApplicationEvents2.DocumentChange()
			{
				DoDocumentChange();
			}

			void IWordApplicationEvents2.DocumentOpen(object doc)
			{
				DoDocumentOpen(doc);
			}

			void IWordApplicationEvents2.NewDocument(object doc)
			{
				DoNewDocument(doc);
			}

			void IWordApplicationEvents2.Quit()
			{
				DoQuit();
			}

			void IWordApplicationEvents2.Startup()
			{
				if (events != null)
					events.DoStartup();
			}

			void IWordApplicationEvents2.WindowActivate(object doc, object wn)
			{
				DoWindowActivate(doc, wn);
			}

			void IWordApplicationEvents2.WindowBeforeDoubleClick(object sel, ref bool cancel)
			{
				if (events != null)
					events.DoWindowBeforeDoubleClick(sel, ref cancel);
				Globals.ReleaseComObject(sel);
			}

			void IWordApplicationEvents2.WindowBeforeRightClick(object sel, ref bool cancel)
			{
				if (events != null)
					events.DoWindowBeforeRightClick(sel, ref cancel);
				Globals.ReleaseComObject(sel);
			}

			void IWordApplicationEvents2.WindowDeactivate(object doc, object wn)
			{
				if (events != null)
					events.DoWindowDeactivate(doc, wn);
				Globals.ReleaseComObject(doc);
				Globals.ReleaseComObject(wn);
			}

			void IWordApplicationEvents2.WindowSelectionChange(object sel)
			{
				if (events != null)
					events.DoWindowSelectionChange(sel);
				Globals.ReleaseComObject(sel);
			}
		}

		[ClassInterface(ClassInterfaceType.None)]
		public partial class WordApplicationEvents3_SinkHelper : WordApplicationEvents_BaseLogic, IWordApplicationEvents3
		{
			public WordApplicationEvents3_SinkHelper(ADXAddinModule owner) : base(owner) {}

			~WordApplicationEvents3_SinkHelper()
			{
				Dispose();
			}

			protected override string GetGUID()
			{
				return "00020A00-0000-0000-C000-000000000046";
			}

			void IWordApplicationEvents3.DocumentBeforeClose(object doc, ref bool cancel)
			{
				DoDocumentBeforeClose(doc, ref cancel);
			}

			void IWordApplicationEvents3.DocumentBeforePrint(object doc, ref bool cancel)
			{
				if (events != null)
					events.DoDocumentBeforePrint(doc, ref cancel);
				Globals.ReleaseComObject(doc);
			}

			void IWordApplicationEvents3.DocumentBeforeSave(object doc,ref bool saveAsUI, ref bool cancel)
			{
				if (events != null)
					events.DoDocumentBeforeSave(doc, ref saveAsUI, ref cancel);
				Globals.ReleaseComObject(doc);
			}

			void IWordApplicationEvents3.DocumentChange()
			{
				DoDocumentChange();
			}

			void IWordApplicationEvents3.DocumentOpen(object doc)
			{
				DoDocumentOpen(doc);
			}

			void IWordApplicationEvents3.NewDocument(object doc)
			{
				DoNewDocument(doc);
			}

			void IWordApplicationEvents3.Quit()
			{
				DoQuit();
			}

			void IWordApplicationEvents3.Startup()
			{
				if (events != null)
					events.DoStartup();
			}

			void IWordApplicationEvents3.WindowActivate(object doc, object wn)
			{
				DoWindowActivate(doc, wn);
			}

			void IWordApplicationEvents3.WindowBeforeDoubleClick(object sel, ref bool cancel)
			{
				if (events != null)
					events.DoWindowBeforeDoubleClick(sel, ref cancel);
				Globals.ReleaseComObject(sel);
			}

			void IWordApplicationEvents3.WindowBeforeRightClick(object sel, ref bool cancel)
			{
				if (events != null)
					events.DoWindowBeforeRightClick(sel, ref cancel);
				Globals.ReleaseComObject(sel);
			}

			void IWordApplicationEvents3.WindowDeactivate(object doc, object wn)
			{
				if (events != null)
					events.DoWindowDeactivate(doc, wn);
				Globals.ReleaseComObject(doc);
				Globals.ReleaseComObject(wn);
			}

			void IWordApplicationEvents3.WindowSelectionChange(object sel)
			{
				if (events != null)
					events.DoWindowSelectionChange(sel);
				Globals.ReleaseComObject(sel);
			}

			void IWordApplicationEvents3.EPostagePropertyDialog(object document)
			{
				if (events != null)
					events.DoEPostagePropertyDialog(document);
				Globals.ReleaseComObject(document);
			}

			void IWordApplicationEvents3.EPostageInsert(object document)
			{
				if (events != null)
					events.DoEPostageInsert(document);
				Globals.ReleaseComObject(document);
			}
		}
		#endregion
#endif
	}
}
