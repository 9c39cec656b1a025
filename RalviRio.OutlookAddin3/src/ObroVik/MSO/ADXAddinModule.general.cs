/*
 * Raises the Office colour-scheme event, tests Outlook item types against flag sets, and installs
 * the add-in's command bars, controls and helper components in the host application. Install
 * gathers components from the enabled additional modules into one container and indexes them by
 * tag or by position. It then calls FindDebris, which uses those indexes to remove registry
 * records and host bars or controls that no current component owns. After that it wires event,
 * shortcut-manager and adapter components, adds command bars through InternalAddCmdBar, and adds
 * built-in controls last. The bar and control records live in the current user's registry under
 * the path from ComposeRegKey, in the CommandBars and Controls subkeys.
 */
using System;
using System.Data;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.Resources;
using Microsoft.Win32;
using Extensibility;

namespace ObroVik.MSO
{
	#region ADXAddinModule
	public partial class ADXAddinModule : System.ComponentModel.Component, Extensibility.IDTExtensibility2, ICustomTaskPaneConsumer, IRibbonExtensibility, IFormRegionStartup, System.Runtime.InteropServices.ComTypes.IConnectionPointContainer, System.Runtime.InteropServices.ComTypes.IEnumConnectionPoints
	{
		#region Internal methods
		/// <summary>
		/// Raises OfficeColorSchemeChanged only when a handler is attached. Any exception thrown by
		/// a handler is wrapped with ADXExternalException.Wrap and passed to DoError, so it does
		/// not propagate to the caller.
		/// </summary>
		internal void DoOfficeColorSchemeChanged(OfficeColorScheme theme)
		{
			if (this.OfficeColorSchemeChanged != null)
			{
				try
				{
					this.OfficeColorSchemeChanged(this, theme);
				}
				catch (Exception error)
				{
					this.DoError(this, ADXExternalException.Wrap(error));
				}
			}
		}
		/// <summary>
		/// Maps an OlExplorerItemTypes value, given as an int, to the matching
		/// ADXOlExplorerItemTypes flag and tests whether that flag is set in items. Example: item
		/// is olContactItem and items is olMailItem|olContactItem, so the AND keeps olContactItem
		/// and the method returns true. Any number outside the eight handled cases returns false.
		/// </summary>
		internal bool CheckOlExplorerItemTypes(ADXOlExplorerItemTypes items, int item)
		{
			// Only the default branch reads this, so unknown item numbers always give false.
			bool result = false;
			switch (item)
			{
				case (int)OlExplorerItemTypes.olMailItem:
					// Comparing against the flag itself requires all of its bits to be present,
					// not just an overlap.
					if ((items & ADXOlExplorerItemTypes.olMailItem) != ADXOlExplorerItemTypes.olMailItem)
						return false;
					else
						return true;
				case (int)OlExplorerItemTypes.olAppointmentItem:
					if ((items & ADXOlExplorerItemTypes.olAppointmentItem) != ADXOlExplorerItemTypes.olAppointmentItem)
						return false;
					else
						return true;
				case (int)OlExplorerItemTypes.olContactItem:
					if ((items & ADXOlExplorerItemTypes.olContactItem) != ADXOlExplorerItemTypes.olContactItem)
						return false;
					else
						return true;
				case (int)OlExplorerItemTypes.olTaskItem:
					if ((items & ADXOlExplorerItemTypes.olTaskItem) != ADXOlExplorerItemTypes.olTaskItem)
						return false;
					else
						return true;
				case (int)OlExplorerItemTypes.olJournalItem:
					if ((items & ADXOlExplorerItemTypes.olJournalItem) != ADXOlExplorerItemTypes.olJournalItem)
						return false;
					else
						return true;
				case (int)OlExplorerItemTypes.olNoteItem:
					if ((items & ADXOlExplorerItemTypes.olNoteItem) != ADXOlExplorerItemTypes.olNoteItem)
						return false;
					else
						return true;
				case (int)OlExplorerItemTypes.olPostItem:
					if ((items & ADXOlExplorerItemTypes.olPostItem) != ADXOlExplorerItemTypes.olPostItem)
						return false;
					else
						return true;
				case (int)OlExplorerItemTypes.olDistributionListItem:
					if ((items & ADXOlExplorerItemTypes.olDistributionListItem) != ADXOlExplorerItemTypes.olDistributionListItem)
						return false;
					else
						return true;
				default:
					return result;
			}
		}
		/// <summary>
		/// Same pattern as CheckOlExplorerItemTypes, but item is an OlObjectClass value tested
		/// against ADXOlInspectorItemTypes flags. Eighteen classes are recognised; any other class,
		/// for example one with no case below, yields false.
		/// </summary>
		internal bool CheckOlInspectorItemTypes(ADXOlInspectorItemTypes items, int item)
		{
			bool result = false;
			switch (item)
			{
				case (int)OlObjectClass.olRecipient:
					if ((items & ADXOlInspectorItemTypes.olRecipient) != ADXOlInspectorItemTypes.olRecipient)
						return false;
					else
						return true;
				case (int)OlObjectClass.olAppointment:
					if ((items & ADXOlInspectorItemTypes.olAppointment) != ADXOlInspectorItemTypes.olAppointment)
						return false;
					else
						return true;
				case (int)OlObjectClass.olMeetingRequest:
					if ((items & ADXOlInspectorItemTypes.olMeetingRequest) != ADXOlInspectorItemTypes.olMeetingRequest)
						return false;
					else
						return true;
				case (int)OlObjectClass.olMeetingCancellation:
					if ((items & ADXOlInspectorItemTypes.olMeetingCancellation) != ADXOlInspectorItemTypes.olMeetingCancellation)
						return false;
					else
						return true;
				case (int)OlObjectClass.olMeetingResponseNegative:
					if ((items & ADXOlInspectorItemTypes.olMeetingResponseNegative) != ADXOlInspectorItemTypes.olMeetingResponseNegative)
						return false;
					else
						return true;
				case (int)OlObjectClass.olMeetingResponsePositive:
					if ((items & ADXOlInspectorItemTypes.olMeetingResponsePositive) != ADXOlInspectorItemTypes.olMeetingResponsePositive)
						return false;
					else
						return true;
				case (int)OlObjectClass.olMeetingResponseTentative:
					if ((items & ADXOlInspectorItemTypes.olMeetingResponseTentative) != ADXOlInspectorItemTypes.olMeetingResponseTentative)
						return false;
					else
						return true;
				case (int)OlObjectClass.olContact:
					if ((items & ADXOlInspectorItemTypes.olContact) != ADXOlInspectorItemTypes.olContact)
						return false;
					else
						return true;
				case (int)OlObjectClass.olJournal:
					if ((items & ADXOlInspectorItemTypes.olJournal) != ADXOlInspectorItemTypes.olJournal)
						return false;
					else
						return true;
				case (int)OlObjectClass.olMail:
					if ((items & ADXOlInspectorItemTypes.olMail) != ADXOlInspectorItemTypes.olMail)
						return false;
					else
						return true;
				case (int)OlObjectClass.olPost:
					if ((items & ADXOlInspectorItemTypes.olPost) != ADXOlInspectorItemTypes.olPost)
						return false;
					else
						return true;
				case (int)OlObjectClass.olTask:
					if ((items & ADXOlInspectorItemTypes.olTask) != ADXOlInspectorItemTypes.olTask)
						return false;
					else
						return true;
				case (int)OlObjectClass.olTaskRequest:
					if ((items & ADXOlInspectorItemTypes.olTaskRequest) != ADXOlInspectorItemTypes.olTaskRequest)
						return false;
					else
						return true;
				case (int)OlObjectClass.olTaskRequestUpdate:
					if ((items & ADXOlInspectorItemTypes.olTaskRequestUpdate) != ADXOlInspectorItemTypes.olTaskRequestUpdate)
						return false;
					else
						return true;
				case (int)OlObjectClass.olTaskRequestAccept:
					if ((items & ADXOlInspectorItemTypes.olTaskRequestAccept) != ADXOlInspectorItemTypes.olTaskRequestAccept)
						return false;
					else
						return true;
				case (int)OlObjectClass.olTaskRequestDecline:
					if ((items & ADXOlInspectorItemTypes.olTaskRequestDecline) != ADXOlInspectorItemTypes.olTaskRequestDecline)
						return false;
					else
						return true;
				case (int)OlObjectClass.olDistributionList:
					if ((items & ADXOlInspectorItemTypes.olDistributionList) != ADXOlInspectorItemTypes.olDistributionList)
						return false;
					else
						return true;
				case (int)OlObjectClass.olReport:
					if ((items & ADXOlInspectorItemTypes.olReport) != ADXOlInspectorItemTypes.olReport)
						return false;
					else
						return true;
				default:
					return result;
			}
		}
		#endregion
		#region Private methods
		#region Install methods
		/// <summary>
		/// Removes leftovers: registry records under CommandBars and Controls, and the matching
		/// host bars and controls, that no longer correspond to a component indexed in this
		/// session. It reads crlByTag and CommandBarByTag, so it must run after Install's first
		/// indexing pass. Every stage swallows exceptions, so cleanup never stops installation.
		/// </summary>
		private void FindDebris()
		{
			// Passed as the object-kind argument to Word's OrganizerDelete below.
			const int wdOrganizerObjectCommandBars = 2;
			bool isCmdBarFound;
			Object normalTemplate = null;
			string normalTemplatePath = String.Empty;
			// The Normal template is looked up only for Word without a ribbon when
			// insureCommandBarsSaved is set. Otherwise normalTemplate stays null and the template
			// purge further down is skipped.
			if ((this.applicationType == ADXOfficeHostApp.ohaWord) && !this.IsRibbonPresent && this.insureCommandBarsSaved)
			{
				try
				{
					normalTemplate = this.applicationObject.GetType().InvokeMember("NormalTemplate", BindingFlags.GetProperty, null, this.applicationObject, null);
					normalTemplatePath = Convert.ToString(normalTemplate.GetType().InvokeMember("FullName", BindingFlags.GetProperty, null, normalTemplate, null));
				}
				catch
				{
				}
			}
			try
			{		
				// Each subkey here is named by a command bar tag, and its default value holds the
				// bar name recorded for that tag.
				using (ObroVik.Projects.Common.ADXRegistry cmdBarsKey = ObroVik.Projects.Common.ADXRegistry.CurrentUser.OpenKey(ComposeRegKey(this.applicationType, this.progID) + "\\CommandBars", true))
				{
					if (cmdBarsKey.CurrentKey != null)
					{
						string cmdBarName = String.Empty;
						string[] cmdBarSubKeys = cmdBarsKey.CurrentKey.GetSubKeyNames();
						for (int x = 0; x < cmdBarSubKeys.Length; x++)
						{
							using (ObroVik.Projects.Common.ADXRegistry cmdBar = ObroVik.Projects.Common.ADXRegistry.OpenSubKey(cmdBarsKey, cmdBarSubKeys[x], false))
							{
								if (cmdBar.CurrentKey != null)
								{
									// The Positions subkey holds saved bar positions, which
									// Install reads for temporary bars. It is not a bar record, so
									// it is skipped.
									if (ObroVik.Projects.Common.Utilities.CompareADXStrings(cmdBarSubKeys[x], "POSITIONS"))
										continue;
									// Reads the default (unnamed) value, which is the recorded bar
									// name, or an empty string if it is absent.
									cmdBarName = (string)cmdBar.CurrentKey.GetValue(String.Empty, String.Empty);
									cmdBar.CurrentKey.Close();
									isCmdBarFound = false;
									// The bar counts as owned only if a component with this tag
									// exists and its current CommandBarName equals the recorded
									// name. A tag whose component now carries a different name is
									// therefore treated as debris.
									ADXCommandBar addinCmdBar = this.CommandBarByTag(cmdBarSubKeys[x]);
									if (addinCmdBar != null)
									{
										if (ObroVik.Projects.Common.Utilities.CompareADXStrings(addinCmdBar.CommandBarName, cmdBarName))
											isCmdBarFound = true;
									}
									if (!isCmdBarFound)
									{
										// The tag record is removed first, and the host bar is
										// then looked up by the recorded name.
										cmdBarsKey.CurrentKey.DeleteSubKey(cmdBarSubKeys[x], false);
										ICommandBar cmdBarObj = this.FindCommandBarObj(cmdBarName) as ICommandBar;
										if (cmdBarObj != null)
										{
											// delete the command bar's controls first
											try
											{
												// Controls are recorded under Controls, one subkey
												// per control tag, each with a CommandBarName value.
												// Entries that point at this bar are removed from
												// both the registry and the host.
												using (ObroVik.Projects.Common.ADXRegistry ctrlsKey = ObroVik.Projects.Common.ADXRegistry.CurrentUser.OpenKey(ComposeRegKey(this.applicationType, this.progID) + "\\Controls", true))
												{
													if (ctrlsKey.CurrentKey != null)
													{
														string[] ctrlsSubKeys = ctrlsKey.CurrentKey.GetSubKeyNames();
														for (int y = 0; y < ctrlsSubKeys.Length; y++)
														{
															using (ObroVik.Projects.Common.ADXRegistry ctrlKey = ObroVik.Projects.Common.ADXRegistry.OpenSubKey(ctrlsKey, ctrlsSubKeys[y], true))
															{
																if (ctrlKey.CurrentKey != null)
																{
																	string keyCmdBarName = (string)ctrlKey.CurrentKey.GetValue("CommandBarName", String.Empty);
																	ctrlKey.CurrentKey.Close();
																	if (keyCmdBarName == cmdBarName)
																	{
																		ctrlsKey.CurrentKey.DeleteSubKey(ctrlsSubKeys[y], false);
																		// The tag is searched on this bar first, then with
																		// no bar given, so a control that sits on another
																		// bar is still found.
																		ICommandBarControl cmdBarControl = this.FindControlObj(cmdBarObj, Type.Missing, ctrlsSubKeys[y]) as ICommandBarControl;
																		if (cmdBarControl == null)
																		{
																		    cmdBarControl = this.FindControlObj(Type.Missing, ctrlsSubKeys[y]) as ICommandBarControl;
																		}
																		if (cmdBarControl != null)
																		{
																			// Popups go through DeletePopup so their child
																			// controls are removed before the popup itself.
																			if (cmdBarControl.Type == MsoControlType.msoControlPopup)
																				this.DeletePopup(cmdBarControl as ICommandBarPopup);
																			else
																				cmdBarControl.Delete(false);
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
											// Built-in bars only lose the add-in's controls above;
											// only custom bars are deleted.
											if (!cmdBarObj.BuiltIn)
											{
												// now delete the command bar
												try
												{
													for (int i = 1; i <= cmdBarObj.Controls.Count; i++)
													{
														if (cmdBarObj.Controls[i].Type == MsoControlType.msoControlPopup)
															this.DeletePopup(cmdBarObj.Controls[i] as ICommandBarPopup);
														else
															cmdBarObj.Controls[i].Delete(false);
													}
												}
												catch
												{
												}
												// If Delete throws, control leaves the outer try and
												// the first pass ends, but the Controls pass below
												// still runs.
												cmdBarObj.Delete();
												if (normalTemplate != null)
												{
													// we will purge the debris of the polymorphic menu
													try
													{
														// Also removes the bar named cmdBarName from the
														// Normal template found earlier; any failure is
														// ignored.
														this.applicationObject.GetType().InvokeMember("OrganizerDelete", BindingFlags.InvokeMethod, null, this.applicationObject, new object[] { normalTemplatePath, cmdBarName, wdOrganizerObjectCommandBars });
													}
													catch
													{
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
			}
			catch
			{
			}
			// Second pass: each Controls entry whose tag is not in crlByTag belongs to no current
			// control. Its record is deleted, and the host control is looked up on the bar it was
			// recorded against, then anywhere, and removed.
			try
			{
				using (ObroVik.Projects.Common.ADXRegistry ctrlsKey = ObroVik.Projects.Common.ADXRegistry.CurrentUser.OpenKey(ComposeRegKey(this.applicationType, this.progID) + "\\Controls", true))
				{
					if (ctrlsKey.CurrentKey != null)
					{
						string cmdBarName = string.Empty;
						string[] ctrlsSubKeys = ctrlsKey.CurrentKey.GetSubKeyNames();
						for (int x = 0; x < ctrlsSubKeys.Length; x++)
						{
							if (this.crlByTag[ctrlsSubKeys[x]] == null)
							{
								using (ObroVik.Projects.Common.ADXRegistry ctrlKey = ObroVik.Projects.Common.ADXRegistry.OpenSubKey(ctrlsKey, ctrlsSubKeys[x], true))
								{
									if (ctrlKey.CurrentKey != null)
									{
										cmdBarName = (string)ctrlKey.CurrentKey.GetValue("CommandBarName", string.Empty);
										ctrlKey.CurrentKey.Close();
										ctrlsKey.CurrentKey.DeleteSubKey(ctrlsSubKeys[x], false);
									}
								}
								ICommandBarControl cmdBarControl = null;
								ICommandBar cmdBarObj = this.FindCommandBarObj(cmdBarName) as ICommandBar;
								if (cmdBarObj != null)
								{
									cmdBarControl = this.FindControlObj(cmdBarObj, Type.Missing, ctrlsSubKeys[x]) as ICommandBarControl;
								}
								if (cmdBarControl == null)
								{
								    cmdBarControl = this.FindControlObj(Type.Missing, ctrlsSubKeys[x]) as ICommandBarControl;
								}
								if (cmdBarControl != null)
								{
									if (cmdBarControl.Type == MsoControlType.msoControlPopup)
										this.DeletePopup(cmdBarControl as ICommandBarPopup);
									else
										cmdBarControl.Delete(false);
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

		#region Main method
		/// <summary>
		/// Builds the working component set and installs it. Supported components are copied out of
		/// every enabled additional module, creating the module from its ProgID if needed. The
		/// components are then indexed, FindDebris runs, and components are wired and added. An
		/// exception for one module is reported through DoError and the loop moves on to the next
		/// module.
		/// </summary>
		private void Install()
		{
			// Used when the saved-position key has no Position value.
			const int floatingBarPosition = 4;
			Type moduleType = null;
			ADXAddinAdditionalModuleItem item = null;
			ADXAddinAdditionalModule module = null;
			for (int i = 0; i < this.Modules.Count; i ++)
			{
				// The container is created only when at least one module entry exists and none was
				// set before. With no modules and no container, the whole indexing and
				// installation block below is skipped.
				if (this.adxComponents == null)
					this.adxComponents = new System.ComponentModel.Container();
				item = this.Modules[i];
				if (item.Enabled && item.ModuleProgID != string.Empty)
					try
					{
						if (item.Module == null)
						{
							// Resolves the type from the registered ProgID and falls back to
							// TryToFindInAssembly. An instance that is not an
							// ADXAddinAdditionalModule is ignored.
							moduleType = Type.GetTypeFromProgID(item.ModuleProgID, false);
							if (moduleType == null)
								moduleType = this.TryToFindInAssembly(item.ModuleProgID);
							if (moduleType != null)
							{
								module = Activator.CreateInstance(moduleType) as ADXAddinAdditionalModule;
								if (module != null)
								{
									// The module is attached to the item and linked back to this
									// module before its components are initialised.
									this.Modules[i].SetModule(module);
									module.SetMainModule(this);
									module.InitializeComponents();
								}
							}
						}
						// Only six component kinds are copied into adxComponents. If no module
						// instance exists, this access throws and the catch below reports the
						// error.
						foreach (System.ComponentModel.Component component in item.Module.GetContainer().Components) 
							if ((component as ADXCommandBar) != null)
								this.adxComponents.Add(component);
							else if ((component as ADXCommandBarControl) != null)
								this.adxComponents.Add(component);
							else if ((component as ADXBuiltInControl) != null)
								this.adxComponents.Add(component);
							else if ((component as ADXKeyboardShortcut) != null)
								this.adxComponents.Add(component);
							else if ((component as ADXOlBarShortcutManager) != null)
								this.adxComponents.Add(component);
							else if ((component as ADXOLSolutionModule) != null)
								this.adxComponents.Add(component);
					}
					catch(System.Exception error)
					{
						this.DoError(this, error);
					}
			}
			// The indexes are rebuilt from scratch on every Install, so entries from an earlier
			// run are dropped.
			this.cmdByIndex.Clear();
			this.shortcutByIndex.Clear();
			this.crlByTag.Clear();
			this.builtInByTag.Clear();
			if (this.adxComponents != null)
			{
				// Named bars get consecutive keys from 0 in container order. Example: bars A
				// (named), B (unnamed) and C (named) get keys 0 and 1.
				int cmdByIndx = -1;
				int precomponenter, component;
				System.ComponentModel.IComponent currentComponent;
				String key;
				ADXCommandBar currentCmdBar;

				// first pass to index the components
				for(component = 0; component < this.adxComponents.Components.Count; component++)
				{
					currentComponent = this.adxComponents.Components[component];
					if(currentComponent as ADXCommandBarControl != null)
					{
						key = (currentComponent as ADXCommandBarControl).ControlTag;
						// Tags are the keys, so a later control with the same tag replaces the
						// earlier one.
						this.crlByTag[key] = currentComponent;
					}
					else if (currentComponent as ADXCommandBar != null)
					{
						currentCmdBar = currentComponent as ADXCommandBar;
						if (currentCmdBar.CommandBarName != String.Empty)
						{
							this.cmdByIndex[++cmdByIndx] = currentComponent;
						}
					}
					else if (currentComponent as ADXBuiltInControl != null)
					{
						key = (currentComponent as ADXBuiltInControl).ControlTag;
						this.builtInByTag[key] = currentComponent;
					}
					else if (currentComponent as ADXKeyboardShortcut != null)
					{
						(currentComponent as ADXKeyboardShortcut).AddinModule = this;
						// The next key is the current count, giving 0, 1, 2 and so on in the order
						// the shortcuts are found.
						this.shortcutByIndex[this.shortcutByIndex.Keys.Count] = currentComponent;
					}
					else if(ObroVik.Projects.Common.Utilities.IndexOfADXString(currentComponent.ToString(), "ADXControlAdapter") >= 0)
					{
						string[] words = currentComponent.ToString().Split('.');
						// Adapters are recognised by their ToString text. The second dot-separated
						// segment names a public static field on HostType's type, and that field's
						// index in the field list becomes the slot in adxControlAdapterClasses.
						int innerAdapter = Array.IndexOf(this.HostType.GetType().GetFields(BindingFlags.Static|BindingFlags.Public|BindingFlags.GetField), this.HostType.GetType().GetField(words[1], BindingFlags.Static|BindingFlags.Public|BindingFlags.GetField));
						this.adxControlAdapterClasses[innerAdapter] = currentComponent.GetType();
					}
					else if((ObroVik.Projects.Common.Utilities.IndexOfADXString(currentComponent.ToString(), "ADXMAPIManager") >= 0) && (this.applicationType == ADXOfficeHostApp.ohaOutlook))
					{
						// The MAPI manager is initialised only in Outlook, by calling its
						// non-public Initialize method with this module.
						currentComponent.GetType().InvokeMember("Initialize", BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, null, currentComponent, new object[] { this});
					}
				}
				// Runs here because it needs the tag and bar indexes built above.
				this.FindDebris();
				// These defaults mean no known folder: type 0 and an empty parent name. They are
				// used for other hosts or when the folder can't be read.
				string currentFolderParent = "";
				int currentFolderType = 0;
				Object excelExplorer = null;
				Object currentFolder = null;
				try
				{
					// other controls (explorer) and initializing of event consumers
					if (this.applicationType == ADXOfficeHostApp.ohaOutlook)
					{
						try
						{
							// excelExplorer holds the active explorer. It stays null for other
							// hosts or when the lookup fails, and a null value makes
							// explorer-dependent bars disabled below.
							excelExplorer = this.applicationObject.GetType().InvokeMember("ActiveExplorer", BindingFlags.GetProperty, null, this.applicationObject, null);
							if (excelExplorer != null)
							{
								currentFolder = excelExplorer.GetType().InvokeMember("CurrentFolder", BindingFlags.GetProperty, null, excelExplorer, null);
								if (currentFolder != null)
								{
									currentFolderType = Convert.ToInt32(currentFolder.GetType().InvokeMember("DefaultItemType", BindingFlags.GetProperty, null, currentFolder, null));
									currentFolderParent = this.GetFullFolderName(currentFolder, false);
								}
							}
						}
						catch
						{
						}
					}
					// Second pass over the same container; the first matching branch wins, so
					// inspector and explorer bars are handled before the general ADXCommandBar
					// branch. Inspector bars get no action in this pass.
					for(precomponenter = 0; precomponenter < this.adxComponents.Components.Count; precomponenter++)
					{
						currentComponent = this.adxComponents.Components[precomponenter];
						if(currentComponent as ADXBaseAppEvents != null)
						{
							(currentComponent as ADXBaseAppEvents).AddinModule = this;
							// Event components are keyed by ClassName, so a duplicate name
							// replaces the earlier component.
							this.evtByName[(currentComponent as ADXBaseAppEvents).ClassName] = currentComponent;
						}
						else if(currentComponent as ADXOlBarShortcutManager != null)
						{
							if(this.applicationType == ADXOfficeHostApp.ohaOutlook)
							{
								ADXOlBarShortcutManager obj = currentComponent as ADXOlBarShortcutManager;
								obj.AddinModule = this;
								// The shortcut manager installs only if Connect succeeds for the
								// explorer, which may be null.
								if (obj.Connect(excelExplorer))
									obj.Install();
							}
						}
						else if((currentComponent as ADXCommandBarAdvancedControl) != null)
						{
							ADXCommandBarAdvancedControl obj = currentComponent as ADXCommandBarAdvancedControl;
							obj.AddinModule = this;
							// An adapter is created only when a control-adapter class is set and
							// the control has no adapter yet.
							if((this.ControlAdapterClass != null) && (obj.ControlAdapter == null))
							{
								try
								{
									ConstructorInfo ci = this.ControlAdapterClass.GetConstructor(new Type[]{obj.GetType(), typeof(Int32)});
									// The adapter is created with the advanced control's type as the
									// first constructor parameter type, and the control itself is
									// passed as the argument. If the constructor is missing or
									// fails, the control is left without an adapter.
									obj.SetControlAdapter(ci.Invoke(new object[]{obj, 0}));
								}
								catch
								{
								}
							}
						}
						else if(currentComponent as ADXOlInspectorCommandBar != null)
						{
						}
						else if(currentComponent as ADXOlExplorerCommandBar != null)
						{
							if((this.applicationType == ADXOfficeHostApp.ohaOutlook) && (excelExplorer != null))
							{
								ADXOlExplorerCommandBar obj = currentComponent as ADXOlExplorerCommandBar;
								// Handled when there is no ribbon or the bar is marked
								// UseForRibbon, and only when it has a name.
								if((!this.isRibbonPresent || obj.UseForRibbon) && (obj.CommandBarName != String.Empty))
								{
									// outlook explorer
									if(!obj.BuiltIn)
									{
										// For temporary bars, Position, Left, Top and RowIndex are
										// read back from CommandBars\Positions\<name>. A missing
										// value gives floatingBarPosition or -1, and each property
										// is assigned only when it differs.
										if(obj.Temporary)
										{
											using (ObroVik.Projects.Common.ADXRegistry rkey = ObroVik.Projects.Common.ADXRegistry.CurrentUser.OpenKey(ComposeRegKey(this.applicationType, this.progID) + "\\CommandBars\\Positions\\" + obj.CommandBarName, false))
											{
												if(rkey.CurrentKey != null)
												{
													int tmpVal = (int)rkey.CurrentKey.GetValue("Position", floatingBarPosition);
													if((int)obj.Position != tmpVal)
														obj.Position = (ADXMsoBarPosition)tmpVal;
													tmpVal = (int)rkey.CurrentKey.GetValue("Left", -1);
													if(obj.Left != tmpVal)
														obj.Left = tmpVal;
													tmpVal = (int)rkey.CurrentKey.GetValue("Top", -1);
													if(obj.Top != tmpVal)
														obj.Top = tmpVal;
													tmpVal = (int)rkey.CurrentKey.GetValue("RowIndex", -1);
													if(obj.RowIndex != tmpVal)
														obj.RowIndex = tmpVal;
												}
											}
										}
										// The bar is shown and enabled only when its folder and
										// item-type filters match the current folder; built-in
										// bars skip this step.
										obj.Enabled = this.CheckExplorerCommandBarVisible(obj.FolderName, currentFolderParent, obj.FolderNames, obj.ItemTypes, currentFolderType);
										obj.Visible = obj.Enabled;
									}
									// Controls are checked against the current folder type before
									// the bar is added with registry checks on.
									this.ScanOlExplorerControls(currentFolderType, obj, obj.Controls);
									InternalAddCmdBar(obj, true);
								}
							}
							else
								(currentComponent as ADXOlExplorerCommandBar).Enabled = false;
						}
						else if(currentComponent as ADXCommandBar != null)
						{
							currentCmdBar = currentComponent as ADXCommandBar;
							if((!this.isRibbonPresent || currentCmdBar.UseForRibbon) && (currentCmdBar.CommandBarName != String.Empty))
							{
								// Any host other than Outlook passes this test. In Outlook, only
								// bars that are not context menus pass, and only when an explorer
								// was found. Example: an ADXContextMenu in Outlook is skipped.
								if((this.applicationType == ADXOfficeHostApp.ohaWord) ||
									(this.applicationType != ADXOfficeHostApp.ohaOutlook) ||
									(((currentCmdBar as ADXContextMenu) == null) && (excelExplorer != null)))
								{
									// SupportedApps must contain the current host's flag. Registry
									// checks are turned off only for Access.
									if((currentCmdBar.SupportedApps & this.applicationType) == this.applicationType)
										InternalAddCmdBar(currentCmdBar, (this.applicationType != ADXOfficeHostApp.ohaAccess));
								}
							}
						}
					}
					// Built-in controls are hooked after all bars are added, and never for
					// InfoPath.
					if(this.HostType != ADXOfficeHostApp.ohaInfoPath)
					{
						// final installation
						foreach(System.ComponentModel.Component bic in this.builtInByTag.GetValueList())
						{
							if(bic as ADXBuiltInControl != null)
								InternalAddBuiltInControl(bic as ADXBuiltInControl);
						}
					}
				}
				finally
				{
					// Releases the folder and explorer references taken above, even if
					// installation throws.
					if (currentFolder != null)
						Globals.ReleaseComObject(currentFolder);
					if (excelExplorer != null)
						Globals.ReleaseComObject(excelExplorer);
				}
			}
		}
		#endregion
		#region Methods to delete a popup object
		/// <summary>
		/// Deletes child controls depth-first, then the popup itself. Errors while walking the
		/// children are ignored, but the final Delete sits outside the try, so its exception
		/// reaches the caller.
		/// </summary>
		private void DeletePopup(ICommandBarPopup popup)
		{
			try
			{
				for (int i = 1; i <= popup.Controls.Count; i++)
				{
					if (popup.Controls[i].Type == MsoControlType.msoControlPopup)
						this.DeletePopup(popup.Controls[i] as ICommandBarPopup);
					else
						popup.Controls[i].Delete(false);
				}
			}
			catch
			{
			}
			popup.Delete(false);
		}
		#endregion

		#region FindWordTemplate method
		/// <summary>
		/// Walks Word's 1-based Templates collection for a template whose FullName matches and
		/// returns it without releasing it; the caller must release it, as InternalAddCmdBar does.
		/// Non-matching templates and the collection are released. The method returns null when
		/// nothing matches or an error occurs.
		/// </summary>
		private object FindWordTemplate(string fullName)
		{
			object result = null;
			Object templates = null;
			Object template = null;
			try
			{
				templates = this.applicationObject.GetType().InvokeMember("Templates", BindingFlags.GetProperty, null, this.applicationObject, null);
				int templatesCnt = Convert.ToInt32(templates.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, templates, null));
				for (int i = 1; i <= templatesCnt; i++)
				{
					template = templates.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, templates, new Object[] { i });
					if (ObroVik.Projects.Common.Utilities.CompareADXStrings(Convert.ToString(template.GetType().InvokeMember("FullName", BindingFlags.GetProperty, null, template, null)), fullName))
					{
						result = template;
						break;
					}
					else
						Marshal.ReleaseComObject(template);
				}
				Marshal.ReleaseComObject(templates);
			}
			catch
			{
				if(template != null)
					Marshal.ReleaseComObject(template);
				if(templates != null)
					Marshal.ReleaseComObject(templates);
			}
			return result;
        }
		#endregion

		#region InternalAddCommandBar method
		/// <summary>
		/// Inner procedure to add a command bar and its controls
		/// </summary>
		/// <param name="commandBar">A command bar</param>
		private void InternalAddCmdBar(ADXCommandBar commandBar, bool checkRegistry)
		{
			// Both checks throw before any host or registry work is done.
			if(commandBar.CommandBarName == String.Empty)
				throw new Exception("Can't add a command bar. You need to specify the CommandBarName property.");
			if(this.applicationType == ADXOfficeHostApp.ohaMapPoint)
				throw new Exception("Can't add a control to MS MapPoint.");
			const int wdOrganizerObjectCommandBars = 2;
			// Set only when a new bar is created in Access; it is passed to SetProperties and to
			// every InternalAddControl call.
			bool shouldresetBarProps = false;
			try
			{
				bool cmdbarRenamed = false;
				commandBar.AddinModule = this;
				string oCmdBarName = commandBar.CommandBarName;
				// First looks the bar up in the host by its current name.
				commandBar.CommandBarObj = this.FindCommandBarObj(commandBar.CommandBarName);
				if(commandBar.CommandBarObj == null && !commandBar.BuiltIn)
				{
					// The registry record under the bar's tag keeps the name last used. If that
					// name differs and a host bar still exists under it, the old bar is adopted
					// and cmdbarRenamed is set, so no new bar is created.
					if (checkRegistry)
					{
						// check the registry see whether it was renamed
						try
						{
							using (ObroVik.Projects.Common.ADXRegistry rkey = ObroVik.Projects.Common.ADXRegistry.CurrentUser.OpenKey(ComposeRegKey(this.applicationType, this.progID) + "\\CommandBars\\" + commandBar.CommandBarTag, false))
							{
								if (rkey.CurrentKey != null)
								{
									oCmdBarName = (string)rkey.CurrentKey.GetValue(String.Empty, commandBar.CommandBarName);
									if (oCmdBarName != commandBar.CommandBarName)
									{
										string ncmdBarName = commandBar.CommandBarName;
										commandBar.CommandBarObj = this.FindCommandBarObj(oCmdBarName);
										if (commandBar.CommandBarObj != null)
										{
											commandBar.CommandBarName = ncmdBarName;
											commandBar.CommandBarNameLocal = commandBar.CommandBarName;
											cmdbarRenamed = true;
										}
									}
									else if (this.applicationType == ADXOfficeHostApp.ohaPublisher)
									{
										// The recorded name matches but no host bar exists.
										// Publisher returns early when InPublisherPresent is 0,
										// and every host other than Access returns without
										// creating the bar.
										if ((int)rkey.CurrentKey.GetValue("InPublisherPresent", 1) == 0)
											return;
									}
									else if (this.applicationType != ADXOfficeHostApp.ohaAccess)
										return;
								}
							}
						}
						catch
						{
						}
					}
					if (!cmdbarRenamed)
					{
						// doesn't exist - create it
						try
						{
							// If the host refuses the new bar, the method returns silently and
							// adds no controls.
							commandBar.CommandBarObj = this.icmdBars.Add(commandBar.CommandBarName, commandBar.Position, Type.Missing, commandBar.Temporary);
						}
						catch
						{
							return;
						}
						commandBar.CommandBarNameLocal = commandBar.CommandBarName;
						if ((this.applicationType == ADXOfficeHostApp.ohaWord) && !this.IsRibbonPresent)
						{
							// In Word without a ribbon, a bar whose Context is a template other
							// than Normal is copied into Normal and deleted from the old template.
							// The old template is then marked Saved. A failure in the Normal
							// template lookup goes to the outer catch.
							if(this.insureCommandBarsSaved)
							{
								// for Polymorphic menus (Word dependent)
								Object normalTemplate = this.applicationObject.GetType().InvokeMember("NormalTemplate", BindingFlags.GetProperty, null, this.applicationObject, null);
								if(normalTemplate != null)
								{
									string normalTemplatePath = Convert.ToString(normalTemplate.GetType().InvokeMember("FullName", BindingFlags.GetProperty, null, normalTemplate, null));
									if(commandBar.Context != normalTemplatePath)
									{
										string oldtmplatePath = commandBar.Context;
										try
										{
											this.applicationObject.GetType().InvokeMember("OrganizerCopy", BindingFlags.InvokeMethod, null, this.applicationObject, new object[] { oldtmplatePath, normalTemplatePath, commandBar.CommandBarName, wdOrganizerObjectCommandBars });
											this.applicationObject.GetType().InvokeMember("OrganizerDelete", BindingFlags.InvokeMethod, null, this.applicationObject, new object[] { oldtmplatePath, commandBar.CommandBarName, wdOrganizerObjectCommandBars });
											Object template = this.FindWordTemplate(oldtmplatePath);
											if (template != null)
											{
												template.GetType().InvokeMember("Saved", BindingFlags.SetProperty, null, template, new Object[] { true });
												Marshal.ReleaseComObject(template);
											}
										}
										catch
										{
										}
									}
								}
							}
						}
						else if(this.applicationType == ADXOfficeHostApp.ohaAccess)
						{
							shouldresetBarProps = true;
						}
					}
				}
				// By this point the host bar has been found, adopted or created, or it is still
				// null.
				if (commandBar.CommandBarObj != null)
				{
					if(!commandBar.BuiltIn)
					{
						// Custom bars get their properties applied from the registry path.
						// Built-in bars instead keep or refresh their tag record below.
						commandBar.SetProperties(ComposeRegKey(this.applicationType, this.progID), shouldresetBarProps);
					}
					else
					{
						// set the reference
						try
						{
							// CreateKey makes the tag record if it is missing. If its recorded
							// name differs from the current one, the add-in's controls are moved
							// from the old-named bar back onto this one, and the current name is
							// then stored.
							using (ObroVik.Projects.Common.ADXRegistry rkey = ObroVik.Projects.Common.ADXRegistry.CurrentUser.CreateKey(ComposeRegKey(this.applicationType, this.progID) + "\\CommandBars\\" + commandBar.CommandBarTag))
							{
								if (rkey.CurrentKey != null)
								{
									oCmdBarName = (string)rkey.CurrentKey.GetValue(String.Empty, commandBar.CommandBarName);
									if (oCmdBarName != commandBar.CommandBarName)
									{
										// was renamed
										ICommandBar newBar = commandBar.CommandBarObj as ICommandBar;
										ICommandBar oBar = this.FindCommandBarObj(oCmdBarName) as ICommandBar;
										if (oBar != null)
										{
											// move controls back
											int ctrlTotal = 0;
											try
											{
												for (int j = 1; j <= newBar.Controls.Count; j++)
												{
													if (newBar.Controls[j].Visible)
														ctrlTotal++;
												}
											}
											catch
											{
											}
											int iPosition = 0;
											ICommandBarControl cmdBarControl = null;
											for (int j = 0; j < commandBar.Controls.Count; j++)
											{
												cmdBarControl = this.FindControlObj(oBar, commandBar.Controls[j]._ControlType, commandBar.Controls[j]._ControlTag) as ICommandBarControl;
												// Only controls with _Id 1 are moved. Example: with
												// ctrlTotal 3, a stored position of 6 is clamped to
												// 4, and 0 passes Type.Missing. Each moved visible
												// control increases ctrlTotal.
												if (cmdBarControl != null && commandBar.Controls[j]._Id == 1)
												{
													iPosition = this.GetControlPosition(oBar, commandBar.Controls[j]);
													cmdBarControl.Move(newBar, (iPosition == 0) ? Type.Missing : ((iPosition > (ctrlTotal + 1)) ? (ctrlTotal + 1) : iPosition));
													if (commandBar.Controls[j].Visible)
														ctrlTotal++;
												}
											}
										}
										cmdbarRenamed = true;
									}
									rkey.CurrentKey.SetValue(String.Empty, commandBar.CommandBarName);
								}
							}
						}
						catch
						{
						}
					}
					// After a rename, every Controls record whose CommandBarName equals the old
					// name is updated to the new name.
					if (cmdbarRenamed)
					{
						try
						{
							using (ObroVik.Projects.Common.ADXRegistry ctrlsKey = ObroVik.Projects.Common.ADXRegistry.CurrentUser.OpenKey(ComposeRegKey(this.applicationType, this.progID) + "\\Controls", true))
							{
								if (ctrlsKey.CurrentKey != null)
								{
									string[] ctrlsSubKeys = ctrlsKey.CurrentKey.GetSubKeyNames();
									for (int i = 0; i < ctrlsSubKeys.Length; i++)
									{
										using (ObroVik.Projects.Common.ADXRegistry ctrlKey = ObroVik.Projects.Common.ADXRegistry.OpenSubKey(ctrlsKey, ctrlsSubKeys[i], true))
										{
											if (ctrlKey.CurrentKey != null)
											{
												if ((string)ctrlKey.CurrentKey.GetValue("CommandBarName", String.Empty) == oCmdBarName)
												{
													ctrlKey.CurrentKey.SetValue("CommandBarName", commandBar.CommandBarName);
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
				}
			}
			catch(System.Exception error)
			{
				// Setup errors are reported here, but execution continues into adding the
				// controls.
				this.DoError(this, error);
			}
			// Controls are added whenever a host bar was obtained, even if setup threw.
			// checkRegistry and shouldresetBarProps are passed on to each InternalAddControl call.
			if (commandBar.CommandBarObj != null)
			{
				// contextmenus are before controls and after properties 
				if (commandBar as ADXContextMenu != null)
				{
					commandBar.DoBeforeAddControls();
				}
				// controls
				for(int i = 0; i < commandBar.Controls.Count; i++)
						InternalAddControl(commandBar.Controls[i], commandBar, null, checkRegistry, shouldresetBarProps);
			}
		}
		#endregion
		#endregion
		#endregion
	}
	#endregion
}
