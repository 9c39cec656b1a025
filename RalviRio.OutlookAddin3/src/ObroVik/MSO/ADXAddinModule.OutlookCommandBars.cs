/*
 * Manages Outlook command bar layout, control visibility and add-in uninstall for the partial
 * module class. SaveExplCommandBars and LoadExplCommandBars store the layout of temporary,
 * non-built-in explorer bars under a CommandBars\Positions key in the current user's hive.
 * SaveInspCommandBars and LoadInspCommandBars do the same for inspector bars, with one subkey per
 * item class. The Scan methods set each control's Visible or Enabled state from the item type
 * being shown. UninstallControls loads the enabled additional modules, gathers their command bar
 * components, marks the add-in's registry entries for uninstall, then gets or starts each
 * supported host to remove controls, raising BeforeUninstallControls and AfterUninstallControls
 * around the removal.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Permissions;
using System.Windows.Forms;
using Extensibility;
using Microsoft.Office.Core;
using ObroVik.MSO;
using OutlookNativeObjectClasses = ObroVik.MSO.OlObjectClass;
using ObroVik.ExpressApp;
using ObroVik.WF;
using ObroVik.Projects.Common;
using System.Collections.Generic;

namespace ObroVik.MSO {
	public partial class ADXAddinModule : Component, IDTExtensibility2, ICustomTaskPaneConsumer, IRibbonExtensibility, IFormRegionStartup, IConnectionPointContainer, IEnumConnectionPoints {

		/// <summary>
		/// Builds a backslash-separated path by walking Parent links up from folder. Example:
		/// Inbox, whose parent is Personal, whose parent fails the interface test below, gives
		/// "\Personal\Inbox", which is then trimmed to "Personal\Inbox". When clearFolderInterface
		/// is true, the caller's own folder reference is walked and released. Otherwise an object
		/// obtained through GetObjectForIUnknown on its pointer is used instead.
		/// </summary>
		internal string GetFullFolderName(object folder, bool clearFolderInterface) {
			object owner = null;
			object tempItem = null;
			IntPtr folderItem = IntPtr.Zero;
			string result = string.Empty;
			// Only objects that answer QueryInterface for this id add a name, and the first
			// ancestor that does not ends the walk.
			Guid iid = new Guid("00063006-0000-0000-C000-000000000046");
			IntPtr pUnk = Marshal.GetIUnknownForObject(folder);
			if (pUnk == System.IntPtr.Zero) {
				return string.Empty;
			}
			try {
				if (clearFolderInterface) {
					tempItem = folder;
				}
				else {
					tempItem = Marshal.GetObjectForIUnknown(pUnk);
				}
				owner = tempItem;
				Marshal.QueryInterface(pUnk, ref iid, out folderItem);
				// Balances the reference taken by GetIUnknownForObject. The QueryInterface result
				// is released at the top of the loop, so it serves only as a yes/no test.
				Marshal.Release(pUnk);
				while (folderItem != IntPtr.Zero) {
					Marshal.Release(folderItem);
					folderItem = IntPtr.Zero;
					string tempName = Convert.ToString(tempItem.GetType().InvokeMember("Name",
						BindingFlags.GetProperty, null, tempItem, null));
					result = "\\" + tempName + result;
					try {
						owner = tempItem.GetType().InvokeMember("Parent",
							BindingFlags.GetProperty, null, tempItem, null);
					}
					catch {
						// If reading Parent fails, the walk ends at the current folder with the
						// path built so far.
						owner = null;
					}
					finally {
						// Each visited object is released once its Name and Parent have been read,
						// and the parent becomes the next tempItem.
						Marshal.ReleaseComObject(tempItem);
						tempItem = null;
					}
					if (owner != null) {
						pUnk = Marshal.GetIUnknownForObject(owner);
						Marshal.QueryInterface(pUnk, ref iid, out folderItem);
						Marshal.Release(pUnk);
						tempItem = owner;
					}
				}
				// Every name is prefixed with a separator, so only the outermost one is stripped
				// here.
				if (result != string.Empty ) {
					if (result[0] == '\\') {
						result = result.Remove(0, 1);
					}
				}
			}
			finally {
				// Releases the ancestor that ended the walk, or the starting object when it failed
				// the interface test at once.
				if (tempItem != null) {
					Marshal.ReleaseComObject(tempItem);
				}
			}
			return result;
		}

		/// <summary>
		/// Reads Position, Left, Top and RowIndex from each temporary, non-built-in explorer bar
		/// object in cmdByIndex. It writes them to Positions\&lt;CommandBarName&gt;, the layout
		/// LoadExplCommandBars reads back. CreateKey creates the key if it is missing.
		/// </summary>
		internal void SaveExplCommandBars() {
			ADXOlExplorerCommandBar ocb = null;
			using (ADXRegistry key = ADXRegistry.CurrentUser.CreateKey(
			 ComposeRegKey(applicationType, progID) + "\\CommandBars\\Positions")) {
				for (int i = 0; i < cmdByIndex.Count; i++) {
					if (cmdByIndex[i] is ADXOlExplorerCommandBar) {
						ocb = cmdByIndex[i] as ADXOlExplorerCommandBar;
						if (!ocb.BuiltIn && ocb.Temporary) {
							using (ADXRegistry subKey = ADXRegistry.CreateSubKey(key, ocb.CommandBarName)) {
								subKey.CurrentKey.SetValue("Position", (int)ocb.Position);
								subKey.CurrentKey.SetValue("Left", ocb.Left);
								subKey.CurrentKey.SetValue("Top", ocb.Top);
								subKey.CurrentKey.SetValue("RowIndex", ocb.RowIndex);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Unlike the explorer version, reads the live values from the matching bar in cmdBars. It
		/// stores them under Positions\&lt;CommandBarName&gt;\&lt;item class name&gt;, so each item
		/// class keeps its own layout.
		/// </summary>
		internal void SaveInspCommandBars(_ICommandBars cmdBars, int itemClass) {
			ADXOlInspectorCommandBar ocb = null;
			using (ADXRegistry key = ADXRegistry.CurrentUser.CreateKey(
			 ComposeRegKey(applicationType, progID) + "\\CommandBars\\Positions")) {
				for (int i = 0; i < cmdByIndex.Count; i++) {
					if (cmdByIndex[i] is ADXOlInspectorCommandBar) {
						ICommandBar cmdBar = null;
						try {
							ocb = cmdByIndex[i] as ADXOlInspectorCommandBar;
							if (ocb.BuiltIn || !ocb.Temporary) continue;
							try {
								// For host major version 9, finds the bar by scanning indexes 1 to
								// Count and comparing names. Other versions index the collection
								// by name.
								if (Utilities.GetMajorHostVersion(hostVersion) == 9) {
									for (int k = 1; k <= cmdBars.Count; k++) {
										if(Utilities.CompareADXStrings(cmdBars[k].Name, ocb.CommandBarName)) {
											cmdBar = cmdBars[k];
											break;
										}
									}
								}
								else {
									cmdBar = cmdBars[ocb.CommandBarName];
								}
							}
							catch { }
							if (cmdBar != null) {
								using (ADXRegistry subKey = ADXRegistry.CreateSubKey(
									key, ocb.CommandBarName + "\\" + ((OutlookNativeObjectClasses)itemClass).ToString())) {
									subKey.CurrentKey.SetValue("Position", (int)cmdBar.Position);
									subKey.CurrentKey.SetValue("Left", cmdBar.Left);
									subKey.CurrentKey.SetValue("Top", cmdBar.Top);
									subKey.CurrentKey.SetValue("RowIndex", cmdBar.RowIndex);
								}
							}
						}
						finally {
							// Runs on every path, including the continue for built-in or permanent
							// bars, where cmdBar is still null.
							if (cmdBar != null) {
								Marshal.ReleaseComObject(cmdBar);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies the values saved by SaveExplCommandBars to the bar objects. It opens the key
		/// read-only and returns at once when no layout was ever saved.
		/// </summary>
		internal void LoadExplCommandBars() {
			ADXOlExplorerCommandBar ocb = null;
			using (ADXRegistry key = ADXRegistry.CurrentUser.OpenKey(
			 ComposeRegKey(applicationType, progID) + "\\CommandBars\\Positions", false)) {
				if (key.CurrentKey == null){
					return;
				}
				for (int i = 0; i < cmdByIndex.Count; i++) {
					if (cmdByIndex[i] is ADXOlExplorerCommandBar) {
						ocb = cmdByIndex[i] as ADXOlExplorerCommandBar;
						if (!ocb.BuiltIn && ocb.Temporary) {
							using (ADXRegistry subKey = ADXRegistry.OpenSubKey(key, ocb.CommandBarName, false)) {
								// A bar without a saved subkey keeps its current settings; the
								// using block still disposes the subkey.
								if (subKey.CurrentKey == null) {
									continue;
								}
								try {
									// A missing Position falls back to floating, and missing Left,
									// Top and RowIndex fall back to -1. Each property is assigned
									// only when it differs, so unchanged values cause no setter
									// call.
									int tmp = (int)subKey.CurrentKey.GetValue("Position", (int)ADXMsoBarPosition.msoBarFloating);
									if ((int)ocb.Position != tmp) {
										ocb.Position = (ADXMsoBarPosition)tmp;
									}
									tmp = (int)subKey.CurrentKey.GetValue("Left", -1);
									if (ocb.Left != tmp) {
										ocb.Left = tmp;
									}
									tmp = (int)subKey.CurrentKey.GetValue("Top", -1);
									if (ocb.Top != tmp) {
										ocb.Top = tmp;
									}
									tmp = (int)subKey.CurrentKey.GetValue("RowIndex", -1);
									if (ocb.RowIndex != tmp) {
										ocb.RowIndex = tmp;
									}
								}
								catch {
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Same as LoadExplCommandBars, but reads the per-class subkey written by
		/// SaveInspCommandBars for the same itemClass. It applies the values to the bar objects,
		/// not to a live host bar.
		/// </summary>
		internal void LoadInspCommandBars(int itemClass) {
			ADXOlInspectorCommandBar ocb = null;
			using (ADXRegistry key = ADXRegistry.CurrentUser.OpenKey(
			 ComposeRegKey(applicationType, progID) + "\\CommandBars\\Positions", false)) {
				if (key.CurrentKey == null) {
					return;
				}
				for (int i = 0; i < cmdByIndex.Count; i++) {
					if (cmdByIndex[i] is ADXOlInspectorCommandBar) {
						ocb = cmdByIndex[i] as ADXOlInspectorCommandBar;
						if (!ocb.BuiltIn && ocb.Temporary) {
							using (ADXRegistry subKey = ADXRegistry.OpenSubKey(
									key, ocb.CommandBarName + "\\" + ((OutlookNativeObjectClasses)itemClass).ToString(), false)) {
								if (subKey.CurrentKey == null) {
									continue;
								}
								try {
									int tmp = (int)subKey.CurrentKey.GetValue("Position", (int)ADXMsoBarPosition.msoBarFloating);
									if ((int)ocb.Position != tmp) {
										ocb.Position = (ADXMsoBarPosition)tmp;
									}
									tmp = (int)subKey.CurrentKey.GetValue("Left", -1);
									if (ocb.Left != tmp) {
										ocb.Left = tmp;
									}
									tmp = (int)subKey.CurrentKey.GetValue("Top", -1);
									if (ocb.Top != tmp) {
										ocb.Top = tmp;
									}
									tmp = (int)subKey.CurrentKey.GetValue("RowIndex", -1);
									if (ocb.RowIndex != tmp) {
										ocb.RowIndex = tmp;
									}
								}
								catch {
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Walks the controls depth-first. Only controls whose OlExplorerItemTypes differ from the
		/// bar's ItemTypes are considered. Non-built-in ones get Visible or Enabled set from
		/// CheckOlExplorerItemTypes, according to OlItemTypeAction. Any other action leaves them
		/// unchanged.
		/// </summary>
		internal void ScanOlExplorerControls(int itemType, ADXOlExplorerCommandBar cmb, ADXBaseControlCollection collection) {
			for (int i = 0; i < collection.Count; i++) {
				if (collection[i].OlExplorerItemTypes != cmb.ItemTypes) {
					if (!collection[i].BuiltIn) {
						switch (collection[i].OlItemTypeAction) {
							case ADXOLItemTypeAction.adxOlActionShow:
								collection[i].Visible = CheckOlExplorerItemTypes(collection[i].OlExplorerItemTypes, itemType);
								break;
							case ADXOLItemTypeAction.adxOlActionEnable:
								collection[i].Enabled = CheckOlExplorerItemTypes(collection[i].OlExplorerItemTypes, itemType);
								break;
						}
					}
					// The recursion happens only inside the type-mismatch branch, so a popup whose
					// types equal the bar's is skipped together with its children. Built-in popups
					// are descended into but not changed themselves.
					if (collection[i] is ADXCommandBarPopup) {
						ScanOlExplorerControls(itemType, cmb, collection[i].AsPopup.Controls);
					}
				}
			}
		}

		/// <summary>
		/// Mirrors ScanOlExplorerControls using OlInspectorItemTypes and CheckOlInspectorItemTypes,
		/// with the same rule for popups.
		/// </summary>
		internal void ScanOlInspectorControls(int itemType, ADXOlInspectorCommandBar cmb, ADXBaseControlCollection collection) {
			for (int i = 0; i < collection.Count; i++) {
				if (collection[i].OlInspectorItemTypes != cmb.ItemTypes) {
					if (!collection[i].BuiltIn) {
						switch (collection[i].OlItemTypeAction) {
							case ADXOLItemTypeAction.adxOlActionShow:
								collection[i].Visible = CheckOlInspectorItemTypes(collection[i].OlInspectorItemTypes, itemType);
								break;
							case ADXOLItemTypeAction.adxOlActionEnable:
								collection[i].Enabled = CheckOlInspectorItemTypes(collection[i].OlInspectorItemTypes, itemType);
								break;
						}
					}
					if (collection[i] is ADXCommandBarPopup) {
						ScanOlInspectorControls(itemType, cmb, collection[i].AsPopup.Controls);
					}
				}
			}
		}

		/// <summary>
		/// Used when the COM ProgID does not resolve to a type. Returns the first public class in
		/// this module's own assembly that derives from ADXAddinAdditionalModule and carries a
		/// ProgIdAttribute equal to typeProgID under CompareADXStrings. An error on one type skips
		/// only that type. Any other error returns null.
		/// </summary>
		private Type TryToFindInAssembly(string typeProgID) {
			Assembly ass = null;
			try {
				ass = this.GetType().Assembly;
				if (ass != null) {
					foreach (Module module in ass.GetModules()) {
						foreach (Type type in module.GetTypes()) {
							if ((type.IsPublic) && (type.IsClass)) {
								try {
									if (type.IsSubclassOf(typeof(ADXAddinAdditionalModule))) {
										foreach (Attribute attr in type.GetCustomAttributes(false)) {
											// Matches the attribute by its full type name before
											// casting, so the cast only runs on a real
											// ProgIdAttribute.
											if (Utilities.CompareADXStrings(attr.GetType().FullName, "System.Runtime.InteropServices.ProgIdAttribute")
												&& Utilities.CompareADXStrings(((ProgIdAttribute)attr).Value, typeProgID))
												return type;
										}
									}
								}
								catch {
								}
							}
						}
					}
				}
			}
			catch {
			}
			finally {
				ass = null;
			}
			return null;
		}

		/// <summary>
		/// Reads the whole file into a byte array with a single Read call. FileMode.Open throws
		/// when the file is missing, which is why TryToFindInAssembly2 checks File.Exists first.
		/// </summary>
		private byte[] LoadFile(string filename) {
			FileStream fs = null;
			byte[] b = null;

			try {
				fs = new FileStream(filename, FileMode.Open);
				b = new byte[(int)fs.Length];
				fs.Read(b, 0, b.Length);
			}
			finally {
				if (fs != null) {
					fs.Close();
				}
			}
			return b;
		}

		/// <summary>
		/// Same search as TryToFindInAssembly, but over an assembly loaded from the bytes of
		/// outputFile. The stream is closed by LoadFile before the types are scanned. A missing
		/// file or any load error returns null.
		/// </summary>
		private Type TryToFindInAssembly2(string outputFile, string typeProgID) {
			Assembly ass = null;
			try {
				if (File.Exists(outputFile)) {
					ass = Assembly.Load(LoadFile(outputFile));
					if (ass != null) {
						foreach (Module module in ass.GetModules()) {
							foreach (Type type in module.GetTypes()) {
								if ((type.IsPublic) && (type.IsClass)) {
									try {
										if (type.IsSubclassOf(typeof(ADXAddinAdditionalModule))) {
											foreach (Attribute attr in type.GetCustomAttributes(false)) {
												if (Utilities.CompareADXStrings(attr.GetType().FullName, "System.Runtime.InteropServices.ProgIdAttribute")
													&& Utilities.CompareADXStrings(((ProgIdAttribute)attr).Value, typeProgID))
													return type;
											}
										}
									}
									catch {
									}
								}
							}
						}
					}
				}
			}
			catch {
			}
			finally {
				ass = null;
			}
			return null;
		}

		public virtual void UninstallControls() {
			Type t = null;
			bool needToQuit = false;
			string typeProgID = GetProgID();
			adxComponents = this.GetContainer();
			ADXAddinAdditionalModule module = null;
			// The mode is set to external before any module is loaded.
			connectMode = ADXConnectMode.adx_cm_External;

			// First phase: for each enabled module with a ProgID, resolve its type through the
			// registry, falling back to this assembly. Create it, link it to this main module and
			// initialise it. Then collect its command bars, controls, built-in controls and
			// shortcut managers into adxComponents. A failure with one module skips only that
			// module.
			for (int i = 0; i < Modules.Count; i++) {
				if (adxComponents == null) {
					adxComponents = new Container();
				}
				if (Modules[i].Enabled && (Modules[i].ModuleProgID != string.Empty)) {
					try {
						t = Type.GetTypeFromProgID(Modules[i].ModuleProgID, false);
						if (t == null) {
							t = TryToFindInAssembly(Modules[i].ModuleProgID);
						}
						if (t != null) {
							module = Activator.CreateInstance(t) as ADXAddinAdditionalModule;
							if (module != null) {
								Modules[i].SetModule(module);
								module.SetMainModule(this);
								module.InitializeComponents();
								foreach (System.ComponentModel.Component tmpC in module.GetContainer().Components) {
									if ((tmpC is ADXCommandBar) || (tmpC is ADXCommandBarControl) ||
										(tmpC is ADXBuiltInControl) || (tmpC is ADXOlBarShortcutManager)) {
										adxComponents.Add(tmpC);
									}
								}
							}
						}
					}
					catch {
					}
				}
			}

			// isWow6432 selects which registry view is opened first. When s64support is true, the
			// do-loop below swaps both objects to the other platform and runs once more, so both
			// views are updated.
			bool isWow6432 = true;
			bool s64support = Utilities.CheckSystemWow64Support(ref isWow6432);
			ADXRegistry otherHkcu = null;
			ADXRegistry otherHklm = null;

			try {
				if (isWow6432) {
					otherHkcu = ADXRegistry.CurrentUser32;
					otherHklm = ADXRegistry.LocalMachine32;
				}
				else {
					otherHkcu = ADXRegistry.CurrentUser64;
					otherHklm = ADXRegistry.LocalMachine64;
				}

				// i takes the single-bit values 1, 2, 4 up to 1024, eleven in all. Each bit set in
				// SupportedApps is handled as one ADXOfficeHostApp.
				for (int i = 1; i <= 1024; i *= 2) {
					if (((int)SupportedApps & i) == i) {
						if (typeProgID != string.Empty) {
							// First pass: swap becomes true only when s64support is true, which
							// forces a second pass. That second pass resets swap to false, so
							// there are at most two passes. The objects stay swapped afterwards,
							// so the next host starts on the other view, and both views are still
							// covered.
							bool swap = false;
							do {
								using (ADXRegistry subKey = otherHkcu.OpenSubKey(ComposeRegKey((ADXOfficeHostApp)i, typeProgID), true)) {
									if (subKey != null) {
										// Existing keys get the uninstall start-mode name and
										// LoadBehavior 0. Absent keys come back null and are
										// skipped.
										subKey.SetValue("ADXStartMode", ADXConstants.adxStartModeNames[this.IndexOfStartUp(ADXStartMode.smUninstall)]);
										subKey.SetValue("LoadBehavior", 0);
									}
								}
								using (ADXRegistry subKey = otherHklm.OpenSubKey(ComposeRegKey((ADXOfficeHostApp)i, typeProgID), true)) {
									if (subKey != null) {
										subKey.SetValue("ADXStartMode", ADXConstants.adxStartModeNames[this.IndexOfStartUp(ADXStartMode.smUninstall)]);
										subKey.SetValue("LoadBehavior", 0);
									}
								}
								if (s64support && !swap) {
									swap = true;
									if (otherHklm != null) {
										otherHklm.SwapPlatform();
									}
									if (otherHkcu != null) {
										otherHkcu.SwapPlatform();
									}
								}
								else {
									swap = false;
								}
							} while (swap);
						}

						object app = null;
						bool launchHostApp = true;

						// Without Before or After handlers, the host is started only if something
						// needs a live host. For Outlook that means any shortcut manager. For
						// other hosts it means a permanent command bar supporting this host, or a
						// built-in control with DisableStandardAction. With a handler set,
						// launchHostApp stays true.
						if ((this.BeforeUninstallControls == null) && (this.AfterUninstallControls == null)) {
							launchHostApp = false;
							// Outlook
							if (i == (int)ADXOfficeHostApp.ohaOutlook) {
								foreach (object tmpC in adxComponents.Components) {
									System.ComponentModel.IComponent tmpComp = tmpC as System.ComponentModel.IComponent;
									if (tmpComp is ADXOlBarShortcutManager) {
										launchHostApp = true;
										break;
									}
								}
							}
							// other apps
							else {
								ADXCommandBar cmb = null;
								foreach (System.ComponentModel.IComponent tmpC in adxComponents.Components) {
									if (!(tmpC is ADXOlInspectorCommandBar) && !(tmpC is ADXOlExplorerCommandBar)) {
										if (tmpC is ADXCommandBar) {
											cmb = tmpC as ADXCommandBar;
											if (((cmb.SupportedApps & (ADXOfficeHostApp)i) != (ADXOfficeHostApp)i) || cmb.Temporary)
												continue;
											launchHostApp = true;
											break;
										}
										else {
											if (tmpC is ADXBuiltInControl) {
												if ((tmpC as ADXBuiltInControl).DisableStandardAction) {
													launchHostApp = true;
													break;
												}
											}
										}
									}
								}
							}
						}

						string hostP = ADXConstants.adxOfficeProgIDs[Utilities.IndexOfApp((ADXOfficeHostApp)i)];

						try {
							// Loops until no running instance is found. Each time one is found, it
							// is released and the user is asked to close it. app is then nulled,
							// so the code below starts a fresh instance.
							if (DisplayAlerts) {
								bool again = true;
								do {
									again = true;
									app = null;
									try {
										app = Marshal.GetActiveObject(hostP);
									}
									catch { }
									if (app != null) {
										again = false;
										Marshal.ReleaseComObject(app);
										MessageBox.Show("You have " + ADXConstants.adxOfficeAppNames[Utilities.IndexOfApp((ADXOfficeHostApp)i)] + " running at the moment. "
													+ "Please close the application.", this.AddinName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
									}

								} while (!again);
								app = null;
							}

							if (launchHostApp) {
								try {
									// Without alerts, a running instance is reused and needToQuit
									// stays false, so that instance is not quit later. Only an
									// instance created below sets needToQuit. When launchHostApp
									// is false, app stays null and nothing more is done for this
									// host.
									if (!DisplayAlerts) {
										needToQuit = false;
										app = Marshal.GetActiveObject(hostP);
									}
								}
								catch { }
								try {
									if (app == null) {
										app = Activator.CreateInstance(Type.GetTypeFromProgID(hostP, false));
										needToQuit = true;
									}
								}
								catch { }
							}

							if (app != null) {
								// The host must be set as applicationObject before
								// SetHostApplication and GetAppCommandBars act on it.
								this.applicationObject = app;
								this.SetHostApplication();
								if (this.BeforeUninstallControls != null) {
									try {
										this.BeforeUninstallControls(this, (ADXOfficeHostApp)i, app);
									}
									catch (Exception exc) {
										this.DoError(this, exc);
									}
								}
								try {
									if (i == (int)ADXOfficeHostApp.ohaOutlook) {
										// Gets an explorer for the default Inbox through the MAPI
										// namespace. The namespace and folder are released at
										// once. Without an explorer, no shortcut manager is
										// uninstalled.
										object findKeyOutlook2013 = null;
										try {
											object ns = null;
											object defFolder = null;
											try {
												ns = this.applicationObject.GetType().InvokeMember(
													"GetNamespace", BindingFlags.InvokeMethod, null, this.applicationObject, new object[] { "MAPI" });
												defFolder = ns.GetType().InvokeMember(
													"GetDefaultFolder", BindingFlags.InvokeMethod, null, ns, new object[] { ADXOlDefaultFolders.olFolderInbox });
												findKeyOutlook2013 = defFolder.GetType().InvokeMember("GetExplorer", BindingFlags.InvokeMethod, null, defFolder, null);
											}
											catch { }
											finally {
												if (ns != null) {
													Marshal.ReleaseComObject(ns);
												}
												if (defFolder != null) {
													Marshal.ReleaseComObject(defFolder);
												}
											}
											if (findKeyOutlook2013 != null) {
												foreach (System.ComponentModel.IComponent tmpC in adxComponents.Components) {
													if (tmpC is ADXOlBarShortcutManager) {
														(tmpC as ADXOlBarShortcutManager).AddinModule = this;
														ADXOlBarShortcutManager man = tmpC as ADXOlBarShortcutManager;
														man.Connect(findKeyOutlook2013);
														man.Uninstall();
													}
												}
											}
										}
										finally {
											// Outlook raises AfterUninstallControls here rather
											// than in the outer finally. It then closes the
											// explorer and releases the host. needToQuit is reset,
											// so Quit is never called on Outlook.
											if (this.AfterUninstallControls != null) {
												try {
													this.AfterUninstallControls(this, (ADXOfficeHostApp)i, app);
												}
												catch (Exception exc) {
													this.DoError(this, exc);
												}
											}
											if (findKeyOutlook2013 != null) {
												findKeyOutlook2013.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, findKeyOutlook2013, null);
												Marshal.ReleaseComObject(findKeyOutlook2013);
											}
											Marshal.ReleaseComObject(app);
											app = null;
											this.applicationObject = null;
											needToQuit = false;
										}
									}
									else {
										// Cleared first so that a failed GetAppCommandBars does
										// not leave a previous host's bars in place.
										this.CommandBarsObj = null;
										this.CommandBarsObj = this.GetAppCommandBars();
										if ((this.CommandBarsObj != null) && (this.adxComponents != null)) {
											// Built-in controls are uninstalled on every
											// non-Outlook host except InfoPath.
											if (this.HostType != ADXOfficeHostApp.ohaInfoPath) {
												foreach (System.ComponentModel.IComponent tmpC in this.adxComponents.Components) {
													if (tmpC is ADXBuiltInControl) {
														(tmpC as ADXBuiltInControl).AddinModule = this;
														(tmpC as ADXBuiltInControl).Uninstall();
													}
												}
											}

											object xtp = null;
											string xlFileNameToDelete = string.Empty;
											// For Word without a Ribbon and with
											// insureCommandBarsSaved set, the full name of the
											// normal template is read. Each removed bar can then
											// also be deleted from that template with
											// OrganizerDelete.
											if ((i == (int)ADXOfficeHostApp.ohaWord) && (!this.IsRibbonPresent) && insureCommandBarsSaved) {
												xtp = this.applicationObject.GetType().InvokeMember(
													"NormalTemplate", BindingFlags.GetProperty, null, this.applicationObject, null);
												xlFileNameToDelete = Convert.ToString(xtp.GetType().InvokeMember(
													"FullName", BindingFlags.GetProperty, null, xtp, null));
											}

											ADXCommandBar cb = null;
											foreach (System.ComponentModel.IComponent tmpC in this.adxComponents.Components) {
												// Outlook explorer and inspector bars are excluded,
												// and only bars whose SupportedApps include the
												// current host are removed.
												if (!(tmpC is ADXOlInspectorCommandBar) && !(tmpC is ADXOlExplorerCommandBar) && (tmpC is ADXCommandBar)) {
													cb = tmpC as ADXCommandBar;
													if ((cb.SupportedApps & this.HostType) == this.HostType) {
														cb.AddinModule = this;
														cb.Uninstall(false);
														if (xtp != null) {
															string xlToolBarName = (tmpC as ADXCommandBar).CommandBarName;
															try {
																this.applicationObject.GetType().InvokeMember("OrganizerDelete", BindingFlags.InvokeMethod, null, this.applicationObject,
																	new object[] { xlFileNameToDelete, xlToolBarName, 2 });
															}
															catch { }
														}
													}
												}
											}
										}
									}
								}
								finally {
									// For non-Outlook hosts: raise AfterUninstallControls, drop
									// the command bars, and quit the host only if it was started
									// here. Excel waits 1000 ms before Quit. The host reference is
									// released in every case.
									if (i != (int)ADXOfficeHostApp.ohaOutlook) {
										if (this.AfterUninstallControls != null) {
											try {
												this.AfterUninstallControls(this, (ADXOfficeHostApp)i, app);
											}
											catch (Exception exc) {
												this.DoError(this, exc);
											}
										}
										this.CommandBarsObj = null;
										if (needToQuit) {
											if (this.HostType == ADXOfficeHostApp.ohaExcel) {
												System.Threading.Thread.Sleep(1000);
											}
											applicationObject.GetType().InvokeMember(
												"Quit", BindingFlags.InvokeMethod, null, applicationObject, new object[] { });
										}
										Marshal.ReleaseComObject(app);
										applicationObject = null;
										app = null;
									}
								}
							}
						}
						catch { }
					}
				}
			}
			finally {
				// Both registry objects are disposed even when a host throws outside the per-host
				// catch.
				if (otherHklm != null)
					otherHklm.Dispose();
				if (otherHkcu != null)
					otherHkcu.Dispose();
			}
		}

		/// <summary>
		/// Depth-first search that returns true at the first non-temporary control at any depth,
		/// including a popup that is itself permanent. An empty collection returns false.
		/// </summary>
		private bool FindPermanentControls(ADXBaseControlCollection controls) {
			for (int i = 0; i < controls.Count; i++) {
				ADXCommandBarControl tmp = controls[i];
				if (!tmp.Temporary)
					return true;
				if (tmp is ADXCommandBarPopup) {
					if (FindPermanentControls(tmp.AsPopup.Controls))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Opens an explorer on the given default folder and points CommandBarsObj at its bars, so
		/// that Uninstall(false) of every ADXCommandBar component acts there. It then clears
		/// CommandBarsObj, closes the explorer and releases both objects. adxComponents must
		/// already be filled.
		/// </summary>
		private void RemoveOutlookExplorerCommandBars(object olNameSpace, ADXOlDefaultFolders defFolders) {
			object defFolder = olNameSpace.GetType().InvokeMember(
				"GetDefaultFolder", BindingFlags.InvokeMethod, null, olNameSpace, new object[] { defFolders });
			// Type.Missing leaves the optional argument of GetExplorer unset.
			object current = defFolder.GetType().InvokeMember("GetExplorer", BindingFlags.InvokeMethod, null, defFolder, new object[] { System.Type.Missing });
			CommandBarsObj = current.GetType().InvokeMember(
				"CommandBars", BindingFlags.GetProperty, null, current, null);
			if (this.CommandBarsObj != null) {
				foreach (System.ComponentModel.IComponent tmpC in this.adxComponents.Components) {
					if (tmpC is ADXCommandBar) {
						(tmpC as ADXCommandBar).AddinModule = this;
						(tmpC as ADXCommandBar).Uninstall(false);
					}
				}
				CommandBarsObj = null;
			}

			current.GetType().InvokeMember(
				"Close", BindingFlags.InvokeMethod, null, current, null);
			Marshal.ReleaseComObject(current);
			Marshal.ReleaseComObject(defFolder);
		}

		/// <summary>
		/// Creates a new item of itemType on applicationObject, which must hold Outlook, and opens
		/// its inspector. Only ADXOlInspectorCommandBar components are uninstalled from that
		/// inspector's bars.
		/// </summary>
		private void RemoveOutlookInspectorCommandBars(OlExplorerItemTypes itemType) {
			object olItem = this.applicationObject.GetType().InvokeMember(
				"CreateItem", BindingFlags.InvokeMethod, null, this.applicationObject, new object[] { itemType });
			object current = olItem.GetType().InvokeMember(
				"GetInspector", BindingFlags.GetProperty, null, olItem, null);
			CommandBarsObj = current.GetType().InvokeMember(
				"CommandBars", BindingFlags.GetProperty, null, current, null);
			if (this.CommandBarsObj != null) {
				foreach (System.ComponentModel.IComponent tmpC in this.adxComponents.Components) {
					if (tmpC is ADXOlInspectorCommandBar) {
						(tmpC as ADXOlInspectorCommandBar).AddinModule = this;
						(tmpC as ADXOlInspectorCommandBar).Uninstall(false);
					}
				}
				CommandBarsObj = null;
			}

			// Both the item and the inspector are closed with olDiscard, so the throwaway item is
			// not saved.
			olItem.GetType().InvokeMember(
				"Close", BindingFlags.InvokeMethod, null, olItem, new object[] { OlInspectorClose.olDiscard });
			current.GetType().InvokeMember(
				"Close", BindingFlags.InvokeMethod, null, current, new object[] { OlInspectorClose.olDiscard });
			Marshal.ReleaseComObject(current);
			Marshal.ReleaseComObject(olItem);
		}

		/// <summary>
		/// Reads the default value of Outlook.Application\CurVer and keeps the text after its last
		/// dot. Example: "Outlook.Application.16" gives 16. A missing value falls back to
		/// "Outlook.Application.9", giving 9. A missing key, no dot or a non-numeric tail also
		/// returns 9.
		/// </summary>
		internal static int GetOutlookVersion() {
			try {
				using (ADXRegistry key = ADXRegistry.ClassesRoot.OpenKey("Outlook.Application\\CurVer", false)) {
					if (key.CurrentKey != null) {
						string result = key.CurrentKey.GetValue("", "Outlook.Application.9").ToString();
						int index = result.LastIndexOf(".");
						if (index >= 0) {
							result = result.Remove(0, index + 1);
							return Convert.ToInt32(result);
						}
					}
				}
			}
			catch { }
			return 9;
		}
	}
}
