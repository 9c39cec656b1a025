/*
 * Works out which Office application hosts the add-in and its version, reaches that host's command
 * bars and controls, and routes key presses to the add-in's shortcuts. SetHostApplication fills
 * applicationName, applicationType, hostVersion and isRibbonPresent, and the other methods read
 * those fields afterwards. The keyboard hook GetMsgProc turns a key press into text such as
 * "Ctrl+Shift+K" and rebuilds the crlByShortcut table through FindShortcuts and CollectControls.
 * It then posts WM_ADXKEYDOWN with the matching position to nativeWindow. For Access, the timer
 * handler AccessTick polls the current project and object to raise database and object events, and
 * errors go through DoError.
 */
namespace ObroVik.MSO
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Collections;
	using System.Text;
	using System.Windows.Forms;
	using Extensibility;
	using System.Runtime.InteropServices;
	using System.Reflection;
	using Microsoft.Win32;
	using System.Collections.Generic;
	using ObroVik.Projects.Common;

	/// <summary>
	/// Represents a component containing an application-level event used to create, destroy and control all the add-in functionality. 
	/// </summary>
	public partial class ADXAddinModule : System.ComponentModel.Component, IDTExtensibility2, ICustomTaskPaneConsumer, IRibbonExtensibility, IFormRegionStartup, System.Runtime.InteropServices.ComTypes.IConnectionPointContainer, System.Runtime.InteropServices.ComTypes.IEnumConnectionPoints
	{
		/// <summary>
		/// Looks up the adapter type for the running host by its position from
		/// Utilities.IndexOfApp. In design mode it returns null instead of indexing
		/// adxControlAdapterClasses.
		/// </summary>
		internal System.Type ControlAdapterClass
		{
			get
			{
				if (!this.DesignMode)
				{
					return adxControlAdapterClasses[Utilities.IndexOfApp(HostType)];
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// This getter and the ones below return the module's own lists rather than copies, so a
		/// caller that changes a list changes the module's state.
		/// </summary>
		internal SortedList GetControlTagList()
		{
			return this.crlByTag;
		}

		internal SortedList GetBuiltInControlTagList()
		{
			return this.builtInByTag;
		}

		internal SortedList GetCommandBarList()
		{
			return this.cmdByIndex;
		}

		internal SortedList GetControlShortcutList()
		{
			return this.crlByShortcut;
		}

		internal ArrayList GetExplorerList()
		{
			return this.explorerList;
		}

		internal ArrayList GetInspectorList()
		{
			return this.inspectorList;
		}

		/// <summary>
		/// Returns a reference to a CommandBarControl object representing a 
		/// specified control. 
		/// See also FinCommandBarControl(object, string) method of the ADXAddinModule class.
		/// See also FindCommandBarControl(MsoControlType, string) method of the ADXAddinModule class.
		/// </summary>
		/// <param name="type">Specifies the controls type you would like find. Set to nothing to find any.</param>
		/// <param name="tag">Require. Specifies the  tag string of the control you would like find.</param>
		public object FindControlObj(object type, string tag)
		{
			// The host's command bars are fetched on first use and then kept in CommandBarsObj.
			if (this.CommandBarsObj == null)
			{
				this.CommandBarsObj = GetAppCommandBars();
			}
			if (this.CommandBarsObj != null)
			{
				try
				{
					// A null type, Type.Missing or msoControlCustom all mean "any type", so the
					// search then uses only the tag.
					if (!((type == null) || ((type == Type.Missing)) || ((type.Equals(MsoControlType.msoControlCustom)))))
					{
						return this.icmdBars.FindControl((MsoControlType)type, Type.Missing, tag, Type.Missing);
					}
					return this.icmdBars.FindControl(Type.Missing, Type.Missing, tag, Type.Missing);
				}
				catch
				{
				}
			}
			// Null is returned when the host gives no command bars, when FindControl throws, or
			// when nothing matches.
			return null;
		}

		/// <summary>
		/// Returns the container holding all controls and events of an add-in.
		/// </summary>
		public virtual System.ComponentModel.IContainer GetContainer()
		{
			// The container is created lazily, so every later call returns the same instance.
			if (this.defaultContainer == null)
			{
				this.defaultContainer = new System.ComponentModel.Container();
			}
			return this.defaultContainer;
		}

		/// <summary>
		/// Works only when Outlook is the host; other hosts get IntPtr.Zero. Major version 9 maps
		/// to v2000, 10 to v2002, 11 to v2003 and 12 to v2007, and any other value such as 14 is
		/// treated as v2010. The temporary OutlookWindowHandle is disposed in finally, and errors
		/// go to DoError before IntPtr.Zero is returned.
		/// </summary>
		public IntPtr GetOutlookWindowHandle(object outlookWindow)
		{
			OutlookWindowHandle owh = null;
			try
			{
				if (this.HostType == ADXOfficeHostApp.ohaOutlook)
				{
					owh = new OutlookWindowHandle(this);
					OutlookWindowHandle.ADXOutlookVersion ov = OutlookWindowHandle.ADXOutlookVersion.vUnknown;
					if (Utilities.GetMajorHostVersion(this.HostVersion) == 9)
						ov = OutlookWindowHandle.ADXOutlookVersion.v2000;
					else if (Utilities.GetMajorHostVersion(this.hostVersion) == 10)
						ov = OutlookWindowHandle.ADXOutlookVersion.v2002;
					else if (Utilities.GetMajorHostVersion(this.hostVersion) == 11)
						ov = OutlookWindowHandle.ADXOutlookVersion.v2003;
					else if (Utilities.GetMajorHostVersion(this.hostVersion) == 12)
						ov = OutlookWindowHandle.ADXOutlookVersion.v2007;
					else
						ov = OutlookWindowHandle.ADXOutlookVersion.v2010;
					if (ov == OutlookWindowHandle.ADXOutlookVersion.vUnknown)
						throw new Exception("Outlook version has not recognized.");
					return owh.GetOutlookWindowHandle(outlookWindow, ov);
				}
			}
			catch (Exception exc)
			{
				DoError(this, exc);
			}
			finally
			{
				if (owh != null)
					owh.Dispose();
			}
			return IntPtr.Zero;
		}

		private bool IsRibbonPresent
		{
			get
			{
				return this.isRibbonPresent;
			}
		}

		/// <summary>
		/// Resolves the ProgID to its CLSID and reads the default value of InprocServer32. It
		/// returns true when that value's file name is adxloader.dll or adxloader.&lt;assembly
		/// name&gt;.dll, so an assembly named MyAddin matches adxloader.MyAddin.dll. An unknown
		/// ProgID, a missing key or an empty value gives false.
		/// </summary>
		private bool IsLoader(string progID)
		{
			Type tp = Type.GetTypeFromProgID(progID, false);
			if (tp != null)
			{
				// The "B" format writes the GUID in braces, which is how CLSID subkeys are named.
				using (ADXRegistry cr = ADXRegistry.ClassesRoot.OpenKey(@"CLSID\" + tp.GUID.ToString("B") + @"\InprocServer32", false))
				{
					if (cr.CurrentKey != null)
					{
						string loader = (string)cr.CurrentKey.GetValue(string.Empty, string.Empty);
						if (loader != string.Empty)
						{
							string fName = System.IO.Path.GetFileName(loader);
							if (Utilities.CompareADXStrings(fName, "adxloader.dll") || Utilities.CompareADXStrings(fName, "adxloader." + this.GetType().Assembly.GetName().Name + ".dll"))
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Every sink on the extension's connection point receives the event in turn. The first
		/// exception stops the loop, is wrapped as ADXExtensionsException under the extensions ID,
		/// and is reported through DoError.
		/// </summary>
		private void DoExtensionEvent(Guid extID,  string eventName, object[] args)
		{
			try
			{
				ConnectionPoint cp = this.FindSink(extID);
				if (cp != null)
				{
					foreach (ADXExtensionsSinkClass s in cp)
					{
						s.DoEvent(eventName, args);
					}
				}
			}
			catch (Exception err)
			{
				this.DoError(this, ADXExtensionsException.Wrap(err, Consts.ADXExtensionsID.ToString("D")));
			}
		}

		/// <summary>
		/// Adds buttons to crlByShortcut recursively, keyed by their upper-cased ShortcutText and
		/// by "ALT+" plus the character after the first '&amp;' in the caption. For example, a
		/// caption of "&amp;Save" gives "ALT+S". Popups are searched in depth, and a later control
		/// with the same key replaces the earlier entry.
		/// </summary>
		private void CollectControls(ADXBaseControlCollection controls)
		{
			for (int i = 0; i < controls.Count; i++)
			{
				ADXCommandBarControl c = controls[i];
				if (c._ControlType != null)
				{
					if (c._ControlType.Equals(MsoControlType.msoControlButton))
					{
						string s = c.AsButton._ShortcutText;
						if (s != null && s != string.Empty)
							crlByShortcut[Utilities.ToUpperADXString(c.AsButton._ShortcutText)] = c;
						s = c.AsButton._Caption;
						int loc = Utilities.IndexOfADXString(s, "&");
						// A caption that ends in '&' adds no Alt key because no character follows
						// it.
						if (loc >= 0 && s.Length > loc + 1)
						{
							string us = Utilities.ToUpperADXString(s.Substring(loc + 1, 1));
							crlByShortcut["ALT+" + us] = c;
						}
					}
					if (c._ControlType.Equals(MsoControlType.msoControlPopup))
					{
						CollectControls(c.AsPopup.Controls);
					}
				}
			}
		}

		/// <summary>
		/// The item types must match first. After that, a bar folder of "*" matches any folder;
		/// otherwise the explorer's folder must be in folders or equal barFolderName. Unlike the
		/// inspector check, an empty barFolderName does not match everything.
		/// </summary>
		internal bool CheckExplorerCommandBarVisible(string barFolderName, string expFolderName,
			ADXFolderNamesCollection folders, ADXOlExplorerItemTypes barItemTypes, int expItemClass)
		{
			bool visClass = false;
			if (CheckOlExplorerItemTypes(barItemTypes, expItemClass))
			{
				if (Utilities.CompareADXStrings(barFolderName, "*"))
					visClass = true;
				else if (folders.IndexOfString(expFolderName) >= 0 ||
					Utilities.CompareADXStrings(barFolderName, expFolderName))
					visClass = true;
			}
			return visClass;
		}

		internal bool CheckInspectorCommandBarVisible(string barFolderName, string insFolderName,
			ADXFolderNamesCollection folderNames, ADXOlInspectorItemTypes barItemTypes, int itemClass)
		{
			// The folder test passes for an empty bar folder, "*", the same folder name, or a name
			// listed in folderNames. The item types must match as well.
			return ((barFolderName == string.Empty) || Utilities.CompareADXStrings(barFolderName, "*") ||
				Utilities.CompareADXStrings(barFolderName, insFolderName) || folderNames.IndexOfString(insFolderName) >= 0)
				&& CheckOlInspectorItemTypes(barItemTypes, itemClass);
		}

		/// <summary>
		/// Rebuilds crlByShortcut from scratch. Keyboard-shortcut components for this host go in
		/// first, then controls from the command bars relevant to the active window. In Outlook,
		/// only bars for the active window's kind (explorer or inspector) count; in other hosts,
		/// every bar that isn't Outlook-specific counts.
		/// </summary>
		private void FindShortcuts()
		{
			// Clearing first stops entries left from an earlier window from matching the current
			// key press.
			this.crlByShortcut.Clear();
			for (int i = 0; i < this.shortcutByIndex.Count; i++)
			{
				ADXKeyboardShortcut k = this.shortcutByIndex[i] as ADXKeyboardShortcut;
				// This is a flag test: the current host must be one of the shortcut's
				// SupportedApps.
				if ((k.SupportedApps & HostType) == HostType)
				{
					if (k.ShortcutText != string.Empty)
						this.crlByShortcut[Utilities.ToUpperADXString(k.ShortcutText)] = k;
				}
			}
			// Controls are collected after keyboard shortcuts, so a control with the same key text
			// replaces the shortcut component.
			if (this.HostType == ADXOfficeHostApp.ohaOutlook)
			{
				Object wnd = null;
				IntPtr owp = IntPtr.Zero;
				try
				{
					bool useInspector = false;
					Object exp = null;
					Object ins = null;
					try
					{
						// If ActiveWindow fails, wnd stays null and only the keyboard-shortcut
						// entries remain.
						wnd = ((IOutlookApp)(this.HostApplication)).ActiveWindow();
					}
					catch { }
					if (wnd != null)
					{
						Guid g = Guid.Empty;
						IntPtr i = IntPtr.Zero;
						// A raw IUnknown pointer lets QueryInterface test which window interface
						// the object supports. The outer finally releases it.
						owp = Marshal.GetIUnknownForObject(wnd);
						try
						{
							g = new Guid("00063003-0000-0000-C000-000000000046");	// IID_Explorer
							Marshal.QueryInterface(owp, ref g, out i);
							if (i != IntPtr.Zero)
							{
								// The name is misleading: this flag marks that the window is an
								// explorer, which makes the inspector pass below return at once.
								useInspector = true;
								for (int j = 0; j < this.CommandBarsCount; j++)
								{
									ADXCommandBar adxCmdBar = this.cmdByIndex[j] as ADXCommandBar;
									// For an explorer, every host bar except inspector bars is
									// considered. Plain bars are collected without any folder or
									// item filtering.
									if ((adxCmdBar.SupportedApps & HostType) == HostType && !(adxCmdBar is ADXOlInspectorCommandBar))
									{
										if (adxCmdBar is ADXOlExplorerCommandBar)
										{
											// When the ribbon is present, only bars flagged
											// UseForRibbon contribute shortcuts.
											if (!isRibbonPresent || adxCmdBar.UseForRibbon)
											{
												if (!adxCmdBar.BuiltIn)
												{
													int itemClass = 0;
													exp = null;
													ADXOlExplorerCommandBar eCmdBar = adxCmdBar as ADXOlExplorerCommandBar;
													try
													{
														// The item class comes from the current folder's
														// DefaultItemType. If the lookup fails, itemClass
														// stays 0 and is still checked against the bar's
														// ItemTypes.
														exp = wnd.GetType().InvokeMember("CurrentFolder", BindingFlags.GetProperty, null, wnd, null);
														itemClass = Convert.ToInt32(exp.GetType().InvokeMember("DefaultItemType", BindingFlags.GetProperty, null, exp, null));
													}
													catch { }
													finally
													{
														if (exp != null)
															Marshal.ReleaseComObject(exp);
													}
													// Only enabled, connected bars whose ItemTypes
													// accept the folder's item class add their controls.
													// Folder names are not checked here.
													if (adxCmdBar.Enabled && adxCmdBar._IsConnected && CheckOlExplorerItemTypes((adxCmdBar as ADXOlExplorerCommandBar).ItemTypes, itemClass))
													{
														this.CollectControls(eCmdBar.Controls);
													}
												}
												else
												{
													// Built-in explorer bars skip the item-type test.
													this.CollectControls(adxCmdBar.Controls);
												}
											}
										}
										else
										{
											this.CollectControls(adxCmdBar.Controls);
										}
									}
								}
							}
						}
						finally
						{
							// Releases the extra reference that a successful QueryInterface added.
							if (i != IntPtr.Zero)
								Marshal.Release(i);
						}
						i = IntPtr.Zero;
						// This return still runs the outer finally, which releases owp and wnd.
						if (useInspector) return;
						try
						{
							g = new Guid("00063005-0000-0000-C000-000000000046");	// IID_Inspector
							Marshal.QueryInterface(owp, ref g, out i);
							if (i != IntPtr.Zero)
							{
								for (int j = 0; j < this.CommandBarsCount; j++)
								{
									ADXCommandBar adxCmdBar = this.cmdByIndex[j] as ADXCommandBar;
									if ((adxCmdBar.SupportedApps & HostType) == HostType && adxCmdBar is ADXOlInspectorCommandBar)
									{
										if (!isRibbonPresent || adxCmdBar.UseForRibbon)
										{
											if (!adxCmdBar.BuiltIn)
											{
												int itemClass = 0;
												try
												{
													// For an inspector, the item class comes from
													// CurrentItem.Class, and it stays 0 if that read
													// fails.
													ins = wnd.GetType().InvokeMember("CurrentItem", BindingFlags.GetProperty, null,
														wnd, null);
													itemClass = Convert.ToInt32(ins.GetType().InvokeMember("Class", BindingFlags.GetProperty, null, ins, null));
												}
												catch { }
												finally
												{
													if (ins != null)
														Marshal.ReleaseComObject(ins);
												}
												if (adxCmdBar.Enabled && adxCmdBar._IsConnected && CheckOlInspectorItemTypes((adxCmdBar as ADXOlInspectorCommandBar).ItemTypes, itemClass))
												{
													this.CollectControls(adxCmdBar.Controls);
												}
											}
											else
											{
												this.CollectControls(adxCmdBar.Controls);
											}
										}
									}
								}
							}
							// Reached whether or not the window was an inspector, so a window that
							// is neither gets only keyboard shortcuts.
							return;
						}
						finally
						{
							if (i != IntPtr.Zero)
								Marshal.Release(i);
						}
					}
				}
				finally
				{
					// Releases the raw pointer and the window's runtime wrapper on every exit
					// path.
					if (owp != IntPtr.Zero)
						Marshal.Release(owp);
					if (wnd != null)
						Marshal.ReleaseComObject(wnd);
				}
			}
			else
			{
				// In hosts other than Outlook, every bar that isn't an Outlook bar and supports
				// this host contributes, subject to the ribbon filter.
				for (int i = 0; i < this.CommandBarsCount; i++)
				{
					ADXCommandBar c = this.cmdByIndex[i] as ADXCommandBar;
					if (!isRibbonPresent || c.UseForRibbon)
					{
						if (!((c is ADXOlExplorerCommandBar) || (c is ADXOlInspectorCommandBar)) && ((c.SupportedApps & HostType) == HostType))
						{
							this.CollectControls(c.Controls);
						}
					}
				}
			}
		}

		private void SendAsyncProcHandler(int hwnd, uint uMsg, uint dwData, int lResult)
		{
		}

		/// <summary>
		/// A keyboard hook procedure. Negative codes must go straight to the next hook. Only
		/// HC_ACTION (0) calls with non-zero parameters are examined.
		/// </summary>
		private int GetMsgProc(int nCode, IntPtr wParam, IntPtr lParam)
		{
			if (nCode < 0)
			{
				return Win32.CallNextHookEx(this.hostWndHook, nCode, wParam, lParam);
			}
			try
			{
				if (nCode == 0 && wParam != IntPtr.Zero && lParam != IntPtr.Zero)
				{
					// Bit 30 of lParam holds the previous key state, so pm equals 0 only on the
					// first press and auto-repeats are ignored.
					UInt32 pm = (UInt32)((lParam.ToInt32() & 0x40000000) >> 30);
					if (nativeWindow != null)
					{
						int wParamKey = wParam.ToInt32();
						if (!nativeWindow.Handle.Equals(IntPtr.Zero))
						{
							// Each modifier counts as down if either its left or its right key is
							// down.
							bool bCtrlKeyDown = ((Win32.GetKeyState(Win32.VK_LCONTROL) & 0x100) == 0x100) || ((Win32.GetKeyState(Win32.VK_RCONTROL) & 0x100) == 0x100);
							bool bShiftKeyDown = ((Win32.GetKeyState(Win32.VK_LSHIFT) & 0x100) == 0x100) || ((Win32.GetKeyState(Win32.VK_RSHIFT) & 0x100) == 0x100);
							bool bAltKeyDown = ((Win32.GetKeyState(Win32.VK_LMENU) & 0x100) == 0x100) || ((Win32.GetKeyState(Win32.VK_RMENU) & 0x100) == 0x100);

							// A press of Shift, Ctrl or Alt on its own is never looked up as a
							// shortcut.
							if ((wParamKey != Win32.VK_SHIFT) && (wParamKey != Win32.VK_CONTROL) && (wParamKey != Win32.VK_MENU) && (pm == 0))
							{
								IntPtr hFocus = Win32.GetActiveWindow();
								if (hFocus != IntPtr.Zero)
								{
									StringBuilder sb = new StringBuilder(256);
									Win32.GetClassName(hFocus, sb, sb.Capacity);
									// Key presses are not matched while the active window has the
									// class wndclass_desked_gsk.
									if (!Utilities.CompareADXStrings(sb.ToString(), "wndclass_desked_gsk"))
									{
										string keyCode = this.TranslateToString(bCtrlKeyDown, bShiftKeyDown, bAltKeyDown, wParamKey);
										// The table is rebuilt on every matching key press, so it
										// always follows the window that is active now.
										this.FindShortcuts();
										int index = this.crlByShortcut.IndexOfKey(Utilities.ToUpperADXString(keyCode));
										// This is a fallback for Enter; for example, "Ctrl+Return"
										// is looked up again as "CTRL+ENTER".
										if (index == -1 && Utilities.IndexOfADXString(keyCode, "return") > -1)
										{
											index = this.crlByShortcut.IndexOfKey(Utilities.ToUpperADXString(keyCode).Replace("RETURN", "ENTER"));
										}
										if (index >= 0)
										{
											// The value posted as wParam is the entry's position
											// in the sorted crlByShortcut, not a key code.
											Object oKey = this.crlByShortcut[this.crlByShortcut.GetKeyList()[index]];
											if (oKey is ADXKeyboardShortcut)
											{
												// A disabled keyboard shortcut is not posted, and
												// the key continues down the hook chain.
												if ((oKey as ADXKeyboardShortcut).Enabled)
												{
													Win32.PostMessage(this.nativeWindow.Handle, (uint)Win32.WM_ADXKEYDOWN, new IntPtr(index), IntPtr.Zero);
													// Returning 1 without calling CallNextHookEx
													// swallows the key, so the host does not handle it
													// as well.
													return 1;
												}
											}
											else
											{
												Win32.PostMessage(this.nativeWindow.Handle, (uint)Win32.WM_ADXKEYDOWN, new IntPtr(index), IntPtr.Zero);
												return 1;
											}
										}
										else
										{
											// An unmatched key pressed without Alt is sent
											// synchronously to nativeWindow as message 1624. If
											// the window sets resultValue to 1, the key is
											// swallowed.
											if (!bAltKeyDown)
											{
												Win32.SendMessage(this.nativeWindow.Handle, 1624u, wParam, lParam);
												if (this.nativeWindow.resultValue == 1)
												{
													return this.nativeWindow.resultValue;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			catch {}
			// Exceptions are ignored so the hook chain always continues.
			return Win32.CallNextHookEx(this.hostWndHook, nCode, wParam, lParam);
		}

		/// <summary>
		/// Builds text in the order Ctrl, Shift, Alt, then the Keys name. For example, Ctrl and
		/// Shift with key 0x4B give "Ctrl+Shift+K", and Alt alone with F gives "Alt+F". Callers
		/// upper-case the result before looking it up.
		/// </summary>
		private string TranslateToString(bool ctrl, bool shift, bool alt, int key)
		{
			string shortcut = string.Empty;
			Keys k = (Keys)key;
			if (!(ctrl || shift) && alt == true)
			{
				shortcut = "Alt+" + k.ToString();
				return shortcut;
			}
			if (ctrl == true)
			{
				shortcut = shortcut + "Ctrl+";
			}
			if (shift == true)
			{
				shortcut += "Shift+";
			}
			if (alt == true)
			{
				shortcut += "Alt+";
			}
			shortcut = shortcut + k.ToString();
			return shortcut;
		}

		/// <summary>
		/// Polls Access on a timer. timerLocked keeps a new tick from working while an earlier one
		/// is still running. A connected project is either a newly opened database or the same one,
		/// whose current object is then compared; a disconnected project closes the database once.
		/// </summary>
		private void AccessTick(object sender, EventArgs e)
		{
			if (!this.timerLocked)
			{
				this.timerLocked = true;
				Object oCurrentProject = this.applicationObject.GetType().InvokeMember("CurrentProject", BindingFlags.GetProperty, null, this.applicationObject, null);
				if (oCurrentProject != null)
				{
					string s = "";
					bool b = false;
					try
					{
						b = Convert.ToBoolean(oCurrentProject.GetType().InvokeMember("IsConnected", BindingFlags.GetProperty, null, oCurrentProject, null));
						s = Convert.ToString(oCurrentProject.GetType().InvokeMember("FullName", BindingFlags.GetProperty, null, oCurrentProject, null));
					}
					catch { }
					if (b)
					{
						// When the database changes while another one is loaded, the old one's
						// close event runs and its command bar objects are cleared before the new
						// one opens.
						if (this.dbLoaded && this.dbFullName != s)
						{
							if (this.evtByName["Microsoft Access Events"] is ADXAccessAppEvents)
							{
								(this.evtByName["Microsoft Access Events"] as ADXAccessAppEvents).DoCloseDatabase();
							}
							this.ClearAccessCommandBarsInterfaces();
						}
						// Runs on the first load and on every change of database name.
						if (!this.dbLoaded || this.dbFullName != s)
						{
							this.dbLoaded = true;
							if (this.adxComponents != null)
							{
								// Registers only the first ADXAccessAppEvents component, under its
								// ClassName. The event calls then look it up by the "Microsoft
								// Access Events" key.
								for (int i = 0; i < this.adxComponents.Components.Count; i++)
								{
									System.ComponentModel.IComponent cmp = this.adxComponents.Components[i];
									if (cmp is ADXAccessAppEvents)
									{
										(cmp as ADXAccessAppEvents).AddinModule = this;
										this.evtByName[(cmp as ADXAccessAppEvents).ClassName] = cmp;
										break;
									}
								}
							}
							if (this.evtByName["Microsoft Access Events"] is ADXAccessAppEvents)
							{
								(this.evtByName["Microsoft Access Events"] as ADXAccessAppEvents).DoOpenDatabase();
							}
							this.dbFullName = s;
							try
							{
								// Errors from Install are ignored, so the tick carries on and
								// dbFullName is already updated.
								this.Install();
							}
							catch { }
						}
						else
						{
							string newObj = null;
							ADXAcObjectType newObjType = ADXAcObjectType.adxAcDefault;
							ADXAcObjectState newObjState = ADXAcObjectState.acObjStateDefault;
							try
							{
								newObj = Convert.ToString(this.applicationObject.GetType().InvokeMember("CurrentObjectName", BindingFlags.GetProperty, null, this.applicationObject, null));
								newObjType = (ADXAcObjectType)Convert.ToInt32(this.applicationObject.GetType().InvokeMember("CurrentObjectType", BindingFlags.GetProperty, null, this.applicationObject, null));
								// The object state is asked for only when there is an object name;
								// otherwise it stays acObjStateDefault.
								if (newObj != null && newObj != string.Empty)
								{
									newObjState = (ADXAcObjectState)Convert.ToInt32(this.applicationObject.GetType().InvokeMember("SysCmd", BindingFlags.InvokeMethod, null, this.applicationObject, new object[] { (int)ADXAcSysCmdAction.acSysCmdAccessObjState, newObjType, newObj }));
								}
							}
							catch { }
							// A change in name, type or state raises DoCurrentObjectChanged. An
							// unchanged tick raises DoAccessIdle instead.
							if ((newObj != this.currentObjectName) || (newObjType != this.currentObjectType) || (newObjState != this.currentObjectState))
							{
								this.currentObjectName = newObj;
								this.currentObjectType = newObjType;
								this.currentObjectState = newObjState;
								if (this.evtByName["Microsoft Access Events" ] is ADXAccessAppEvents)
								{
									(this.evtByName["Microsoft Access Events"] as ADXAccessAppEvents).DoCurrentObjectChanged(
										this.currentObjectName, this.currentObjectType, this.currentObjectState);
								}
							}
							else
							{
								if (this.evtByName["Microsoft Access Events"] as ADXAccessAppEvents != null)
								{
									(this.evtByName["Microsoft Access Events"] as ADXAccessAppEvents).DoAccessIdle();
								}
							}
						}
					}
					else
					{
						// The close event fires only on the change from loaded to not loaded, not
						// on every tick without a project.
						if (this.dbLoaded)
						{
							this.dbLoaded = false;
							this.dbFullName = s;
							if (this.evtByName["Microsoft Access Events"] is ADXAccessAppEvents)
							{
								(this.evtByName["Microsoft Access Events"] as ADXAccessAppEvents).DoCloseDatabase();
							}
							this.ClearAccessCommandBarsInterfaces();
						}
					}
					// Releases the project object on every path where it was obtained.
					Marshal.ReleaseComObject(oCurrentProject);
				}
				this.timerLocked = false;
			}
		}

		/// <summary>
		/// Sets the cached host object to null on every command bar, control and built-in control
		/// component after a database closes.
		/// </summary>
		private void ClearAccessCommandBarsInterfaces()
		{
			if (this.adxComponents != null)
			{
				foreach (IComponent cmp in this.adxComponents.Components)
				{
					if (cmp is ADXCommandBar)
					{
						(cmp as ADXCommandBar).CommandBarObj = null;
					}
					else if (cmp is ADXCommandBarControl)
					{
						(cmp as ADXCommandBarControl).ControlObj = null;
					}
					else if (cmp is ADXBuiltInControl)
					{
						(cmp as ADXBuiltInControl).ControlObj = null;
					}
				}
			}
		}

		/// <summary>
		/// Reads the host's Name, or ProductName if Name fails. It takes the first entry in
		/// adxOfficeAppNames for which the name contains either that entry or the entry in
		/// adxOfficeAppKeys at the same position. It then sets the version and the ribbon flag.
		/// </summary>
		private void SetHostApplication()
		{
			Object name = null;
			try
			{
				name = this.applicationObject.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, this.applicationObject, null);
			}
			catch { }
			if (name == null)
			{
				try
				{
					name = this.applicationObject.GetType().InvokeMember("ProductName", BindingFlags.GetProperty, null, this.applicationObject, null);
				}
				catch { }
			}
			if (name != null)
			{
				this.applicationName = (string)name;
				for (int iter = 0; iter < ObroVik.Projects.Common.ADXConstants.adxOfficeAppNames.Length; iter++)
				{
					int pos = Utilities.IndexOfADXString(this.applicationName, ObroVik.Projects.Common.ADXConstants.adxOfficeAppNames[iter]);
					if (pos == -1)
					{
						pos = Utilities.IndexOfADXString(this.applicationName, ObroVik.Projects.Common.ADXConstants.adxOfficeAppKeys[iter]);
					}
					if (pos >= 0)
					{
						this.applicationName = ObroVik.Projects.Common.ADXConstants.adxOfficeAppNames[iter];
						// The enum member is chosen by position, so the field order of
						// ADXOfficeHostApp must match adxOfficeAppNames index for index.
						FieldInfo[] fiList = this.applicationType.GetType().GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.GetField);
						this.applicationType = (ADXOfficeHostApp)fiList[iter].GetValue(this.applicationType);
						break;
					}
				}
				// For an unknown host, a warning is shown and the method returns without setting
				// hostVersion or isRibbonPresent.
				if (this.applicationType == ADXOfficeHostApp.ohaUnknown)
				{
					MessageBox.Show("Unknown application (" + name + ").", "Add-in Express .NET", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				else
				{
					if (this.applicationType != ADXOfficeHostApp.ohaAccess)
					{
						try
						{
							if (this.applicationType == ADXOfficeHostApp.ohaExcel)
							{
									// For Excel, Version is read with CurrentUICulture passed to
									// the call.
									this.hostVersion = Convert.ToString(this.applicationObject.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, this.applicationObject, null, System.Globalization.CultureInfo.CurrentUICulture));	
							}
							else
							{
								this.hostVersion = Convert.ToString(this.applicationObject.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, this.applicationObject, null));
							}
						}
						catch
						{
							// If reading Version fails, the version comes from the registry
							// instead.
							this.hostVersion = GetAppVersion(this.applicationType);
						}
					}
					else
					{
						this.hostVersion = GetAppVersion(this.applicationType);
					}
					// The ribbon flag is set for Access, Excel, Word, Outlook or PowerPoint at
					// major version 12, or for any host at major version 14 or above.
					if ((this.applicationType == ADXOfficeHostApp.ohaAccess || this.applicationType == ADXOfficeHostApp.ohaExcel || this.applicationType == ADXOfficeHostApp.ohaWord
						|| this.applicationType == ADXOfficeHostApp.ohaOutlook || this.applicationType == ADXOfficeHostApp.ohaPowerPoint)
						&& (Utilities.GetMajorHostVersion(this.hostVersion) == 12) || Utilities.GetMajorHostVersion(this.hostVersion) >= 14)
					{
						this.isRibbonPresent = true;
					}
				}
			}
			else
			{
				MessageBox.Show("Unknown application (" + name + ").", "Add-in Express .NET", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
		}

		/// <summary>
		/// Reads the CurVer value of the host's ProgID and keeps the text after its last dot. For
		/// example, "X.Application.14" gives "14.0". A missing key, or a suffix longer than two
		/// characters, gives an empty string.
		/// </summary>
		private string GetAppVersion(ADXOfficeHostApp app)
		{
			string ret = string.Empty;
			using (ADXRegistry cr = ADXRegistry.ClassesRoot.OpenKey(ObroVik.Projects.Common.ADXConstants.adxOfficeProgIDs[Utilities.IndexOfApp(app)], false))
			{
				if (cr.CurrentKey != null)
				{
					using (ADXRegistry crn = ADXRegistry.OpenSubKey(cr, "CurVer", false))
					{
						if (crn.CurrentKey != null)
						{
							ret = (string)crn.CurrentKey.GetValue(string.Empty, string.Empty);
						}
					}
				}
			}
			if (ret != string.Empty)
			{
				int i = ret.LastIndexOf('.');
				if (i > 0 && ret.Length > i + 1)
				{
					ret = ret.Substring(i + 1, ret.Length - (i + 1));
					if (ret.Length > 0 && ret.Length <= 2)
					{
						ret += ".0";
						return ret;
					}
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// For MapPoint it returns null. For Outlook it needs at least one open explorer or
		/// inspector and uses the ActiveWindow's command bars. For InfoPath it uses window 0, and
		/// for other hosts the application's own CommandBars. Any failure gives null.
		/// </summary>
		internal _ICommandBars GetAppCommandBars()
		{
			if (this.applicationType != ADXOfficeHostApp.ohaMapPoint)
			{
				try
				{
					if (this.applicationType == ADXOfficeHostApp.ohaOutlook)
					{
						Object exp = null;
						Object app = null;
						Object wnd = null;
						try
						{
							// The names are swapped: app holds Explorers and exp holds Inspectors,
							// but only their counts are used.
							app = this.applicationObject.GetType().InvokeMember("Explorers", BindingFlags.GetProperty, null, this.applicationObject, null);
							exp = this.applicationObject.GetType().InvokeMember("Inspectors", BindingFlags.GetProperty, null, this.applicationObject, null);
							int expCnt = 0;
							int appCnt = 0;
							if (app != null)
							{
								appCnt = Convert.ToInt32(app.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, app, null));
							}
							if (exp != null)
							{
								expCnt = Convert.ToInt32(exp.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, exp, null));
							}
							if (expCnt > 0 || appCnt > 0)
							{
								Object cb = null;
								wnd = this.applicationObject.GetType().InvokeMember("ActiveWindow", BindingFlags.GetProperty, null, this.applicationObject, null);
								if (wnd != null)
								{
									cb = wnd.GetType().InvokeMember("CommandBars", BindingFlags.GetProperty, null, wnd, null);
									if (cb != null)
									{
										return cb as _ICommandBars;
									}
								}
							}
							return null;
						}
						finally
						{
							// Only the intermediate objects are released here; the returned
							// command bars stay alive.
							if (wnd != null)
								Marshal.ReleaseComObject(wnd);
							if (exp != null)
								Marshal.ReleaseComObject(exp);
							if (app != null)
								Marshal.ReleaseComObject(app);
						}
					}
					else if (this.applicationType == ADXOfficeHostApp.ohaInfoPath)
					{
						Object wndItem = null;
						Object wndColl = null;
						try
						{
							wndColl = this.applicationObject.GetType().InvokeMember("Windows", BindingFlags.GetProperty, null, this.applicationObject, null);
							int cnt = Convert.ToInt32(wndColl.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, wndColl, null));
							if (cnt > 0)
							{
								wndItem = wndColl.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, wndColl, new object[] { 0 });
								return wndItem.GetType().InvokeMember("CommandBars", BindingFlags.GetProperty, null, wndItem, null) as _ICommandBars;
							}
							return null;
						}
						finally
						{
							if (wndItem != null)
								Marshal.ReleaseComObject(wndItem);
							if (wndColl != null)
								Marshal.ReleaseComObject(wndColl);
						}
					}
					return this.applicationObject.GetType().InvokeMember("CommandBars", BindingFlags.GetProperty, null, this.applicationObject, null) as _ICommandBars;
				}
				catch { }
			}
			return null;
		}

		/// <summary>
		/// Passes the window message on to OnSendMessage subscribers. Exceptions in handlers are
		/// wrapped as ADXExternalException, so DoError blames the add-in's own code.
		/// </summary>
		private void DoOnSendMessage(object sender, System.Windows.Forms.Message msg)
		{
			if (this.OnSendMessage != null)
			{
				try
				{
					ADXSendMessageEventArgs e = new ADXSendMessageEventArgs(msg.Msg, msg.WParam, msg.LParam);
					OnSendMessage(sender, e);
				}
				catch (Exception exc)
				{
					this.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}

		/// <summary>
		/// handled works both ways: it seeds the event args and takes back whatever the subscriber
		/// set. Modifier state is read the same way as in GetMsgProc.
		/// </summary>
		private void DoOnKeyDown(int wParam, int lParam, ref bool handled)
		{
			if (this.OnKeyDown != null)
			{
				try
				{
					bool bCtrlKeyDown = ((Win32.GetKeyState(Win32.VK_LCONTROL) & 0x100) == 0x100) || ((Win32.GetKeyState(Win32.VK_RCONTROL) & 0x100) == 0x100);
					bool bShiftKeyDown = ((Win32.GetKeyState(Win32.VK_LSHIFT) & 0x100) == 0x100) || ((Win32.GetKeyState(Win32.VK_RSHIFT) & 0x100) == 0x100);
					ADXKeyDownEventArgs e = new ADXKeyDownEventArgs(wParam, lParam, bCtrlKeyDown, bShiftKeyDown, handled);
					OnKeyDown(this, e);
					handled = e.Handled;
				}
				catch (Exception exc)
				{
					this.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}

		/// <summary>
		/// Raises OnError first. A dialog is shown only if no subscriber set Handled.
		/// ADXExternalException errors name the add-in, other errors name the library, and the
		/// dialog title uses the sender's full type name.
		/// </summary>
		internal void DoError(object sender, Exception e)
		{
			ADXErrorEventArgs ee = new ADXErrorEventArgs(e);
			if (this.OnError != null)
			{
				this.OnError(ee);
			}
			if (ee.Handled == false)
			{
				string details;
				if (e is ADXExternalException)
				{
					details = string.Format("An error occured in the code of the {0} add-in. See 'Details' section to get more detailed information about the error.", this.AddinName);
				}
				else
				{
					details = "An error occured in the code of Add-in Express .NET (MS Office) library. See 'Details' section to get more detailed information about the error.";
				}
				ADXExceptionManager.ShowDialog(string.Format("{0} error: the add-in has fired an exception. ", sender.GetType().FullName), details, e,
						System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, ADXExceptionManager.UserErrorDefaultButton.Default);
			}
		}
	}
}
