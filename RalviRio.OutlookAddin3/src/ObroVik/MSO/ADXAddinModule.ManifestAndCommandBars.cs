using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Reflection;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Runtime.InteropServices.ComTypes;

namespace ObroVik.MSO
{
    public partial class ADXAddinModule :
		Component,
		Extensibility.IDTExtensibility2,
        ICustomTaskPaneConsumer,
        IRibbonExtensibility,
        IFormRegionStartup,
        IConnectionPointContainer,
        IEnumConnectionPoints
    {
        #region Designer Properties

        /// <summary>
        /// Returns or sets the add-in description.
        /// </summary>
        [DefaultValue("")]
		[Localizable(true)]
		[Browsable(true)]
		[Description("Returns or sets the add-in description.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public string Description
		{
			get{return description;}
			set{description = value;}
		}

		/// <summary>
		/// Returns or sets the ProgID of the shim.
		/// </summary>
		[DefaultValue("")]
		[Browsable(false)]
		[Obsolete("The 'ShimProgID' property is deprecated in the current Add-in Express version. Please use the Add-in Express Loader as a shim for your Add-in Express project.")]
		[Description("Returns or sets the ProgID of the shim.")]
		public string ShimProgID
		{
			get{return shimProgID;}
			set{shimProgID = value;}
		}

		/// <summary>
		/// Specifies to show alerts when the add-in is being installed and the host is not closed.
		/// </summary>
		[DefaultValue(true)]
		[Browsable(true)]
		[Description("Specifies to show alerts when the add-in is being installed and the host is not closed.")]
		public bool DisplayAlerts
		{
			get{return displayAlerts;}
			set{displayAlerts = value;}
		}

		/// <summary>
		/// Returns or sets host applications supported by the add-in.
		/// </summary>		
		[DefaultValue(ADXOfficeHostApp.ohaUnknown)]
		[Browsable(true)]
		[Description("Returns or sets host applications supported by the add-in.")]
		[Editor("ObroVik.Design.ADXSupportedAppsEditor, ObroVik.Design.2005", typeof(UITypeEditor))]
		[TypeConverter("ObroVik.Design.ADXHostAppSetConvertor, ObroVik.Design.2005")]
		[RefreshProperties(RefreshProperties.Repaint)]
		public ADXOfficeHostApp SupportedApps
		{
			get{return adxHostAppSet;}
			set{adxHostAppSet = value;}
		}

		/// <summary>
		/// Returns or sets the ProgID of the property page that will be added to the Tools | Options dialog box in Outlook.
		/// </summary>
		[DefaultValue("")]
		[Browsable(false)]
		[Category("Microsoft Outlook")]
		[Obsolete("The 'PageProgID' property is deprecated in the current Add-in Express version. Please use the PageType property instead.")]
		[Description("Returns or sets the ProgID of the property page that will be added to the Tools | Options dialog box in Outlook.")]		
		public string PageProgID
		{
			get{return pageProgID;}
			set
			{
				pageProgID = value;
				// PageProgID and PageType exclude each other. Setting one to a non-empty value
				// clears the other.
				if (pageProgID != string.Empty)
					pageType = string.Empty;
			}
		}

        /// <summary>
        /// Returns or sets the type name of the property page that will be added to the Tools | Options dialog box in Outlook.
        /// </summary>
        [DefaultValue("")]
        [Browsable(true)]
        [Category("Microsoft Outlook")]
        [Description("Returns or sets the type name of the property page that will be added to the Tools | Options dialog box in Outlook.")]
        [Editor("ObroVik.Design.ADXProgIdEditor, ObroVik.Design.2005", typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.Repaint)]
        public string PageType
        {
            get { return pageType; }
            set
            {
                pageType = value;
                // Setting a non-empty type name clears PageProgID, so only one way of supplying
                // the page is ever in effect.
                if (pageType != string.Empty)
                    pageProgID = string.Empty;
            }
        }

		/// <summary>
		/// Returns or sets the title of the property page that will be added to the Tools | Options dialog box in Outlook.
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[Localizable(true)]
		[Category("Microsoft Outlook")]
		[Description("Returns or sets the title of the property page that will be added to the Tools | Options dialog box in Outlook.")]
		public string PageTitle
		{
			get{return pageTitle;}
			set
			{
				pageTitle = value;
                // The title is pushed into an existing page only when it came from PageType. The
                // page's Caption property is set through reflection, and any failure is ignored.
                if (pageControl != null && pageType != string.Empty)
				{
					PropertyInfo prop = pageControl.GetType().GetProperty("Caption", typeof(string));
					if (prop != null)
					{
						try { prop.SetValue(pageControl, pageTitle, null); }
						catch {}
					}
				}
			}
		}

		/// <summary>
		/// Returns a control representing an Outlook Property Page.
		/// </summary>		
		[Browsable(false)]
		[Description("Returns a control representing an Outlook Property Page.")]		
		public Control PageControl
		{
			get
			{
                // The page is created lazily, and only once. The type is looked up only in this
                // module's own assembly, and it must have a public parameterless constructor and
                // derive from Control; otherwise pageControl stays null. A failure in the
                // constructor is reported through DoError.
                if (this.pageControl == null && !String.Equals(this.PageType, String.Empty))
				{
					Type pageType = this.GetType().Assembly.GetType(this.PageType, false);
					if (pageType != null)
					{
						try 
						{
							this.pageControl = Activator.CreateInstance(pageType) as Control;
						}
						catch(Exception ee)
						{
							this.DoError(this, ee);
						}
						if (this.pageControl != null && !String.Equals(this.PageTitle, String.Empty))
						{
							PropertyInfo prop = this.pageControl.GetType().GetProperty("Caption", typeof(string));
							if (prop != null)
							{
								try { prop.SetValue(this.pageControl, this.PageTitle, null); }
								catch {}
							}
						}
					}
				}
				return this.pageControl;
			}
			set{this.pageControl = value;}
		}

		/// <summary>
		/// Returns or sets the name of the add-in.
		/// </summary>		
		[DefaultValue("")]
		[Browsable(true)]
		[Localizable(true)]
		[Description("Returns or sets the name of the add-in.")]
		public string AddinName
		{
			get{return addinName;}
			set{addinName = value;}
		}

		/// <summary>
		/// Returns or sets a value specifying whether the add-in is registered for all users on the current PC.
		/// </summary>
		[DefaultValue(false)]
		[Browsable(true)]
		[Description("Returns or sets a value specifying whether the add-in is registered for all users on the current PC.")]
		public virtual bool RegisterForAllUsers
		{
			get{return registerForAllUsers;}
			set{registerForAllUsers = value;}
		}

		/// <summary>
		/// Updates the add-in loader files: Adxloader.dll.manifest
		/// </summary>
		public void UpdateLoaderManifest()
		{
			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host != null)
			{
				IDesigner rootDesigner = host.GetDesigner(this);
				if (rootDesigner != null)
				{
					// The designer method is called through reflection, so the designer only needs
					// to expose a method with this name. The manifest path is fixed relative to
					// the project folder, and the method does nothing if that file does not exist.
					string projectFolder = Convert.ToString(rootDesigner.GetType().InvokeMember("GetProjectFolder", BindingFlags.InvokeMethod, null, rootDesigner, null));
					projectFolder = Path.Combine(projectFolder, @"Loader\adxloader.dll.manifest");

					if (File.Exists(projectFolder))
					{
						try
						{
							XmlDocument doc = new XmlDocument();
							XmlTextReader reader = null;
							try
							{
								reader = new XmlTextReader(projectFolder);
								// With the resolver set to null, external DTDs and entities are
								// not fetched while the manifest loads.
								reader.XmlResolver = null;
								doc.Load(reader);
							}
							finally
							{
								if (reader != null) reader.Close();
							}
							bool documentModified = false;
							bool installInfoRewritten = false;

							XmlElement rootElem =  doc.DocumentElement;
							for (int i = 0; i < rootElem.ChildNodes.Count; i++)
							{
								XmlNode node = rootElem.ChildNodes[i];
								// Install information is written only when generateInstallInfo is
								// set, and only into the first assemblyIdentity node found. Each
								// element is removed and appended again, so running this twice
								// leaves the manifest in the same state instead of adding
								// duplicates.
								if (generateInstallInfo && !installInfoRewritten && Projects.Common.Utilities.CompareADXStrings(node.Name, "assemblyIdentity"))
								{
									installInfoRewritten = true;
									XmlElement child = node["addinName"];
									if (child != null) 
										node.RemoveChild(child);
									child = doc.CreateElement("addinName");
									child.AppendChild(doc.CreateTextNode(addinName));
									node.AppendChild(child);
									child = node["supportedApps"];
									if (child != null) 
										node.RemoveChild(child);
									child = doc.CreateElement("supportedApps");
									// The host set is written as its integer value.
									child.AppendChild(doc.CreateTextNode(((int)SupportedApps).ToString()));
									node.AppendChild(child);
									child = node["displayAlerts"];
									if (child != null) 
										node.RemoveChild(child);
									child = doc.CreateElement("displayAlerts");
									child.AppendChild(doc.CreateTextNode(displayAlerts ? "true" : "false"));
									node.AppendChild(child);
									child = node["description"];
									if (child != null) 
										node.RemoveChild(child);
									child = doc.CreateElement("description");
									child.AppendChild(doc.CreateTextNode(description));
									node.AppendChild(child);
									child = node["loadBehavior"];
									if (child != null) 
										node.RemoveChild(child);
									child = doc.CreateElement("loadBehavior");
									child.AppendChild(doc.CreateTextNode(((int)loadBehavior).ToString()));
									node.AppendChild(child);

									child = node["container"];
									if (child != null) 
										node.RemoveChild(child);
									child = doc.CreateElement("container");
									// The container element is rebuilt from this module's
									// components and then from every enabled additional module
									// that has a ProgID. A module that cannot be found or created
									// is skipped silently.
									if (this.Container != null)
									{
										this.ScanContainer(this.Container, doc, child);
										if (this.Modules.Count > 0)
										{
											Type additionalModuleType = null;
											ADXAddinAdditionalModule additionalModule = null;
											string outputFileName = Convert.ToString(rootDesigner.GetType().InvokeMember("GetOutputAssembly", BindingFlags.InvokeMethod, null, rootDesigner, null));
											for (int idx = 0; idx < this.Modules.Count; idx ++)
											{
												if (this.Modules[idx].Enabled && this.Modules[idx].ModuleProgID != string.Empty)
												{
													try
													{
														// The module type is looked up first in the
														// project's output assembly. If it is not found
														// there, the lookup falls back to the registered COM
														// CodeBase, reached through ProgID, then CLSID, then
														// InprocServer32.
														additionalModuleType = TryToFindInAssembly2(outputFileName, this.Modules[idx].ModuleProgID);
														if (additionalModuleType == null)
														{
															using (Projects.Common.ADXRegistry key = Projects.Common.ADXRegistry.ClassesRoot.OpenKey(this.Modules[idx].ModuleProgID + "\\CLSID", false))
															{
																if (key.CurrentKey != null)
																{
																	string clsid = (string)key.CurrentKey.GetValue(string.Empty, string.Empty);
																	if (clsid != string.Empty)
																	{
																		using (Projects.Common.ADXRegistry key2 = Projects.Common.ADXRegistry.ClassesRoot.OpenKey("CLSID\\" + clsid + "\\InprocServer32", false))
																		{
																			if (key2.CurrentKey != null)
																			{
																				string codeBase = (string)key2.CurrentKey.GetValue("CodeBase", string.Empty);
																				if (codeBase != string.Empty)
																				{
																					// The file-URI prefix is stripped so that CodeBase
																					// becomes a plain file path.
																					codeBase = Path.GetFullPath(codeBase.Replace(@"file:///", string.Empty));
																					additionalModuleType = this.TryToFindInAssembly2(codeBase, this.Modules[idx].ModuleProgID);
																				}
																			}
																		}
																	}
																}
															}
														}

														if (additionalModuleType != null)
														{
															additionalModule = Activator.CreateInstance(additionalModuleType) as ADXAddinAdditionalModule;
															if (additionalModule != null)
															{
																this.ScanContainer(additionalModule.GetContainer(), doc, child);
															}
														}
													}
													catch {}
												}
											}
										}
									}

									node.AppendChild(child);
								}
								else if (Projects.Common.Utilities.CompareADXStrings(node.Name, "loaderSettings"))
								{
									// The privileges attribute follows RegisterForAllUsers:
									// "administrator" when it is set, "user" otherwise. It is
									// written only when it is missing or different, so an
									// unchanged manifest is not rewritten.
									XmlNode attr = node.Attributes.GetNamedItem("privileges");
									if (attr == null)
									{
										attr = doc.CreateAttribute("privileges");
										attr.Value = registerForAllUsers ? "administrator" : "user";
										node.Attributes.Append(attr as XmlAttribute);
										documentModified = true;
									}
									else if (!Projects.Common.Utilities.CompareADXStrings(attr.Value, registerForAllUsers ? "administrator" : "user"))
									{
										attr.Value = registerForAllUsers ? "administrator" : "user";
										documentModified = true;
									}
								}
							}

							// The file is saved only if something changed. It is written in UTF-8
							// with indentation.
							if (documentModified || installInfoRewritten)
							{
								XmlTextWriter xmlW = null;
								try
								{
									xmlW = new XmlTextWriter(projectFolder, System.Text.Encoding.UTF8);
									xmlW.Formatting = Formatting.Indented;
									doc.WriteTo(xmlW);
									xmlW.Flush();
								}
								finally
								{
									if (xmlW != null) xmlW.Close();
								}
							}
						}
						catch(Exception ee)
						{
							// Errors are reported to the user in a message box instead of being
							// thrown back into the designer.
							MessageBox.Show(ee.Message, ee.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
						}
					}
				}
			}
		}

		private void ScanContainer(System.ComponentModel.IContainer container, XmlDocument doc, XmlElement child)
		{
			for (int i = 0; i < container.Components.Count; i ++)
			{
				IComponent comp = container.Components[i];
				// Outlook explorer and inspector bars are left out of the manifest, and so are
				// temporary bars. Built-in controls are listed only when they disable the standard
				// action.
				if (!(comp is ADXOlExplorerCommandBar) && !(comp is ADXOlInspectorCommandBar))
				{
					if (comp is ADXCommandBar)
					{
						ADXCommandBar cmdBar = comp as ADXCommandBar;
						if (!cmdBar.Temporary)
						{
							XmlElement cmdBar_element = doc.CreateElement("commandBar");
							XmlAttribute cmdBar_attr = doc.CreateAttribute("name");
							cmdBar_attr.Value = cmdBar.CommandBarName;
							cmdBar_element.Attributes.Append(cmdBar_attr);
							cmdBar_attr = doc.CreateAttribute("supportedApps");
							cmdBar_attr.Value = ((int)cmdBar.SupportedApps).ToString();
							cmdBar_element.Attributes.Append(cmdBar_attr);
							this.GenerateControls(doc, cmdBar_element, cmdBar.Controls);
							child.AppendChild(cmdBar_element);                            
						}
					}
					else if (comp is ADXBuiltInControl)
					{
						ADXBuiltInControl ctrl = comp as ADXBuiltInControl;
						if (ctrl.DisableStandardAction)
						{							
							XmlElement ctrl_element = doc.CreateElement("builtInControl");
							if (ctrl.CommandBar != null)
							{
								XmlAttribute ctrl_attr = doc.CreateAttribute("commandBarName");
								ctrl_attr.Value = ctrl.CommandBar.CommandBarName;
								ctrl_element.Attributes.Append(ctrl_attr);
							}
							XmlAttribute ctrl_attr2 = doc.CreateAttribute("id");
							ctrl_attr2.Value = ctrl.Id.ToString();
							ctrl_element.Attributes.Append(ctrl_attr2);
							child.AppendChild(ctrl_element);
						}
					}
					else if (comp is ADXOlBarShortcutManager)
					{
						ADXOlBarShortcutManager sm = comp as ADXOlBarShortcutManager;
						XmlElement sm_element = doc.CreateElement("olbarShortcutManager");
						for (int j = 0; j < sm.Groups.Count; j++)
						{
							ADXOlBarGroup group = sm.Groups[j];
							XmlElement group_element = doc.CreateElement("group");
							XmlAttribute group_attr = doc.CreateAttribute("caption");
							group_attr.Value = group.Caption;
							group_element.Attributes.Append(group_attr);
							for (int k = 0; k < group.Shortcuts.Count; k++)
							{
								ADXOlBarShortcut sh = group.Shortcuts[k];
								XmlElement sh_element = doc.CreateElement("shortcut");
								XmlAttribute sh_attr = doc.CreateAttribute("caption");
								sh_attr.Value = sh.Caption;
								sh_element.Attributes.Append(sh_attr);
								group_element.AppendChild(sh_element);
							}
							sm_element.AppendChild(group_element);
						}
						child.AppendChild(sm_element);
					}
				}
			}
		}

		private void GenerateControls(XmlDocument doc, XmlElement rootElem, ADXBaseControlCollection collection)
		{
			for (int i = 0; i < collection.Count; i++)
			{
				ADXCommandBarControl control = collection[i];
				XmlElement current_elem;

				// Only these five control kinds are written; any other kind is skipped. Popups
				// recurse so that nested controls stay nested in the XML.
				if (control is ADXCommandBarButton)
					current_elem = doc.CreateElement("button");
				else if (control is ADXCommandBarEdit)
					current_elem = doc.CreateElement("edit");
				else if (control is ADXCommandBarComboBox)
					current_elem = doc.CreateElement("comboBox");
				else if (control is ADXCommandBarDropDownList)
					current_elem = doc.CreateElement("dropDownList");
				else if (control is ADXCommandBarPopup)
					current_elem = doc.CreateElement("popup");
				else continue;

				XmlAttribute attr = doc.CreateAttribute("id");
				attr.Value = control.Id.ToString();
				current_elem.Attributes.Append(attr);

				attr = doc.CreateAttribute("controlTag");
				attr.Value = control.ControlTag;
				current_elem.Attributes.Append(attr);

				if (control is ADXCommandBarPopup)
					this.GenerateControls(doc, current_elem, (control as ADXCommandBarPopup).Controls);

				rootElem.AppendChild(current_elem);
			}
		}

		private void RemoveInstallInfo()
		{
			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host != null)
			{
				IDesigner rootDesigner = host.GetDesigner(this);
				if (rootDesigner != null)
				{
					string projectFolder = Convert.ToString(rootDesigner.GetType().InvokeMember("GetProjectFolder", BindingFlags.InvokeMethod, null, rootDesigner, null));
					projectFolder = Path.Combine(projectFolder, @"Loader\adxloader.dll.manifest");

					if (File.Exists(projectFolder))
					{
						try
						{
							XmlDocument doc = new XmlDocument();
							XmlTextReader reader = null;
							try
							{
								reader = new XmlTextReader(projectFolder);
								reader.XmlResolver = null;
								doc.Load(reader);
							}
							finally
							{
								if (reader != null) reader.Close();
							}
							bool documentModified = false;

							XmlElement rootElem =  doc.DocumentElement;
							for (int i = 0; i < rootElem.ChildNodes.Count; i++)
							{
								XmlNode node = rootElem.ChildNodes[i];
								// Only the first assemblyIdentity node is cleared. The loop stops
								// there whether or not the node had any children.
								if (Projects.Common.Utilities.CompareADXStrings(node.Name, "assemblyIdentity"))
								{
									if (!node.HasChildNodes) 
										break;
									documentModified = true;
									while (node.ChildNodes.Count > 0) node.RemoveChild(node.ChildNodes[0]);
									break;
								}
							}

							if (documentModified)
							{
								XmlTextWriter xmlW = null;
								try
								{
									xmlW = new XmlTextWriter(projectFolder, System.Text.Encoding.UTF8);
									xmlW.Formatting = Formatting.Indented;
									doc.WriteTo(xmlW);
									xmlW.Flush();
								}
								finally
								{
									if (xmlW != null) xmlW.Close();
								}
							}
						}
						catch(Exception ee)
						{
							MessageBox.Show(ee.Message, ee.Source, MessageBoxButtons.OK, MessageBoxIcon.Stop);
						}
					}
				}
			}
		}
		#endregion

		#region Common Methods

		/// <summary>
		/// Gets the ProgID of the ADXAddinModule object.
		/// </summary>
		public string GetProgID()
		{
			// An explicit shim ProgID wins. Otherwise the ProgId attribute on the class is used,
			// matched by full type name, and if there is none the empty shimProgID is returned.
			if (this.shimProgID == string.Empty)
			{
				foreach (Attribute attr in this.GetType().GetCustomAttributes(false))
				{
					if (Projects.Common.Utilities.CompareADXStrings(attr.GetType().FullName, "System.Runtime.InteropServices.ProgIdAttribute"))
					{
						return ((ProgIdAttribute)attr).Value;
					}
				}
			}
			return this.shimProgID;
		}

        #endregion

		#region Runtime Properties

        /// <summary>
        /// Returns or sets a container for the command bars.
        /// </summary>
        [Browsable(false)]
		public object CommandBarsObj
		{
			get { return this.icmdBars; }
			set
			{
				// The previous COM reference is released before it is replaced. A value that is
				// not an _ICommandBars is stored as null.
				if(this.icmdBars != null)
					Marshal.ReleaseComObject(this.icmdBars);
				this.icmdBars = value as _ICommandBars;
			}
		}

		/// <summary>
		/// Returns the way the add-in was initialized.
		/// </summary>
		[Browsable(false)]
		public ADXStartMode StartMode
		{
			get{return this.startMode;}
		}

		/// <summary>
		/// Gets the COMAddIn object.
		/// </summary>
		[Browsable(false)]
		public object COMAddinObj
		{
			get{return this.comAddinObj;}
		}

		/// <summary>
		/// Gets a number of command bars created in Add-in Express.
		/// </summary>
		[Browsable(false)]
		public int CommandBarsCount
		{
			get{return this.cmdByIndex.Count;}
		}
        
		/// <summary>
		/// Gets the name of a registry key the add-in is registered at.
		/// </summary>
		[Browsable(false)]
		public string RegistryKey
		{
			get 
			{
				// An empty string is returned until the host application type is known.
				if (this.applicationType != ADXOfficeHostApp.ohaUnknown)
					return ComposeRegKey(this.applicationType, this.GetProgID());
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets a reference to a command bar in the ADXCommandBars collection by its index. 
		/// </summary>
		/// <param name="index">A unique number of the command bar.</param>
        /// <remarks>
        /// Using this public method, you can get a reference to a command bar by its index.
        /// </remarks>
		public ADXCommandBar CommandBars(int index)
		{
			// Null is returned for an index outside 0..Count-1, or when adxComponents is null.
			if (this.adxComponents != null && index >= 0 && index < this.cmdByIndex.Count)
				return this.cmdByIndex[index] as ADXCommandBar;
			return null;
		}

		/// <summary>
		/// Gets a zero-based index of a command bar in the ADXCommandBars collection by a command bar name. 
		/// </summary>
		/// <param name="commandBarName">A command bar name.</param>
        /// <remarks>
        /// Using the method, you can identify a position of a command bar in the ADXCommandBars collection.
        /// </remarks>
		public int CommandBarIndexByName(string commandBarName)
		{
			if (this.adxComponents != null && commandBarName != string.Empty)
			{
				for (int i = 0; i < this.cmdByIndex.Count; i++)
				{
					ADXCommandBar cmdBar = this.cmdByIndex[i] as ADXCommandBar;
					if (cmdBar != null && Projects.Common.Utilities.CompareADXStrings(cmdBar.CommandBarName, commandBarName))
						return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Gets a reference to a command bar in the ADXCommandBars collection by its name. 
		/// </summary>
		/// <param name="commandBarName">A command bar name.</param>
		public ADXCommandBar CommandBarByName(string commandBarName)
		{
			if (this.adxComponents != null && commandBarName != string.Empty)
			{
				for (int i = 0; i < this.cmdByIndex.Count; i++)
				{
					ADXCommandBar cmdBar = this.cmdByIndex[i] as ADXCommandBar;
					if (cmdBar != null && Projects.Common.Utilities.CompareADXStrings(cmdBar.CommandBarName, commandBarName))
						return cmdBar;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets a reference to a command bar in the ADXCommandBars collection by a command bar tag. 
		/// </summary>
		/// <param name="commandBarTag">A string expression specifying a command bar tag.</param>
		public ADXCommandBar CommandBarByTag(string commandBarTag)
		{
			if (this.adxComponents != null && commandBarTag != string.Empty)
			{
				for (int i = 0; i < this.cmdByIndex.Count; i++)
				{
					ADXCommandBar cmdBar = this.cmdByIndex[i] as ADXCommandBar;
					if (cmdBar != null && Projects.Common.Utilities.CompareADXStrings(cmdBar.CommandBarTag, commandBarTag))
						return cmdBar;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets a zero-based index of a command bar in the ADXCommandBars collection. 
		/// </summary>
		/// <param name="commandBar">A command bar instance.</param>
        /// <remarks>
        /// Using the method, you can identify a position of a command bar in the ADXCommandBars collection.
        /// </remarks>
		public int CommandBarIndexOf(ADXCommandBar commandBar)
		{
			if (this.adxComponents != null && commandBar != null)
			{
				for (int i = 0; i < this.cmdByIndex.Count; i++)
				{
                    // Matching uses Equals, not the bar's name.
                    if (this.cmdByIndex[i].Equals(commandBar))
						return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Creates a new command bar.
		/// </summary>
		/// <param name="commandBarType">A type of a command bar to create.</param>
		/// <param name="commandBarName">A command bar name.</param>
		/// <remarks>If a command bar with the specified name already exists, you will get back a reference to the existing command bar.</remarks>
		/// <returns>A reference to a newly created command bar.</returns>
		public ADXCommandBar CommandBarAdd(System.Type commandBarType, string commandBarName)
		{
			return this.CommandBarAdd(commandBarType, commandBarName, ADXMsoBarPosition.adxMsoBarFloating, false);
		}

		/// <summary>
		/// Creates a new command bar specifying a position of the command bar and whether or not the command bar is temporary. 
		/// </summary>
		/// <param name="commandBarType">A type of a command bar to create.</param>
		/// <param name="commandBarName">A command bar name.</param>
		/// <param name="position">A position of the command bar.</param> 
		/// <param name="temporary">True if the command bar is temporary; otherwise False.</param>
		/// <remarks>
		/// <para>If a command bar with the specified name already exists, you will get back a reference to the existing command bar.</para>
		/// </remarks>
        /// <returns>A reference to a newly created command bar.</returns>
		public ADXCommandBar CommandBarAdd(System.Type commandBarType, string commandBarName, ADXMsoBarPosition position, bool temporary)
		{
			if (this.adxComponents != null && commandBarName != string.Empty)
			{
				// The type is checked by its simple name only. Explorer and inspector bars are
				// created only when Outlook is the host; in any other host the method returns null
				// without showing a message.
				if (!Projects.Common.Utilities.CompareADXStrings(commandBarType.Name, "ADXCommandBar")
					&& !Projects.Common.Utilities.CompareADXStrings(commandBarType.Name, "ADXOlExplorerCommandBar")
					&& !Projects.Common.Utilities.CompareADXStrings(commandBarType.Name, "ADXOlInspectorCommandBar"))
				{
					MessageBox.Show("Unsupported type.", "Add-in Express .NET", MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return null;
				}

				// When a bar with this name is already tracked, that same instance is reconfigured
				// and returned, not replaced.
				ADXCommandBar cmdBar = this.CommandBarByName(commandBarName);
				try
				{
					switch (commandBarType.Name)
					{
						case "ADXCommandBar":
							if (cmdBar == null)
								cmdBar = new ADXCommandBar();
							break;
						case "ADXOlExplorerCommandBar":
							if (this.HostType == ADXOfficeHostApp.ohaOutlook)
							{
								if (cmdBar == null)
									cmdBar = new ADXOlExplorerCommandBar();
							}
							else return null;
							break;
						case "ADXOlInspectorCommandBar":
							if (this.HostType == ADXOfficeHostApp.ohaOutlook)
							{
								if (cmdBar == null)
									cmdBar = new ADXOlInspectorCommandBar();
							}
							else return null;
							break;
						default:
							MessageBox.Show("Unsupported type.", "Add-in Express .NET", MessageBoxButtons.OK, MessageBoxIcon.Stop);
							break;
					}

					if (cmdBar != null)
					{
						cmdBar.AddinModule = this;
						cmdBar.CommandBarName = commandBarName;
						cmdBar.Position = position;
						cmdBar.Temporary = temporary;
						cmdBar.CommandBarObj = this.FindCommandBarObj(commandBarName);
						// The existing host bar is tried first so that a bar left over from an
						// earlier session gets reused, not duplicated.
						if (!cmdBar._IsConnected)
						{
							try
							{
								// This point is reached only when no bar with this name was found
								// in the host. If the newly added bar still does not connect, the
								// throw sends control to the catch, which disposes the wrapper so
								// that a half-built bar is never handed back.
								cmdBar.CommandBarObj = this.icmdBars.Add(commandBarName, position, System.Type.Missing, temporary);
								if (!cmdBar._IsConnected)
									throw new ApplicationException();
							}
							catch
							{
								if (cmdBar != null) cmdBar.Dispose();
								return null;
							}
						}
						if (cmdBar._IsConnected)
						{
                            this.AddToContainer(cmdBar);
                            cmdBar.CommandBarNameLocal = cmdBar.CommandBarName;
                            // The steps below run only in Word with no Ribbon and only when
                            // insureCommandBarsSaved is set. A bar created in another template is
                            // copied into Normal and deleted from its source, and that template is
                            // then marked saved. Failures here are ignored, and the bar is still
                            // returned.
                            if (this.HostType == ADXOfficeHostApp.ohaWord && !this.IsRibbonPresent)
                            {
								if (this.insureCommandBarsSaved)
								{
									object normalTemplate = this.applicationObject.GetType().InvokeMember("NormalTemplate", BindingFlags.GetProperty, null, this.applicationObject, null);
									if (normalTemplate != null)
									{
										string normalTemplateName = Convert.ToString(normalTemplate.GetType().InvokeMember("FullName", BindingFlags.GetProperty, null, normalTemplate, null));
										if (cmdBar.Context != normalTemplateName)
										{
											string fromTemplateName = cmdBar.Context;
											try
											{
												// The final argument 2 is the organizer object kind
												// passed to both OrganizerCopy and OrganizerDelete.
												// Copy runs before delete so that the bar is never
												// missing from both templates.
												this.applicationObject.GetType().InvokeMember("OrganizerCopy", BindingFlags.InvokeMethod, null, this.applicationObject, new object[] {fromTemplateName, normalTemplateName, cmdBar.CommandBarName, 2});
												this.applicationObject.GetType().InvokeMember("OrganizerDelete", BindingFlags.InvokeMethod, null, this.applicationObject, new object[] {fromTemplateName, cmdBar.CommandBarName, 2});
												object template = this.FindWordTemplate(fromTemplateName);
												if (template != null)
												{
													template.GetType().InvokeMember("Saved", BindingFlags.SetProperty, null, template, new object[] {true});
													Marshal.ReleaseComObject(template);
												}
											}
											catch {}
										}
									}
								}
                            }
							return cmdBar;
						}
					}
				}
				catch 
				{
					if (cmdBar != null) cmdBar.Dispose();
				}
			}
			return null;
		}

		/// <summary>
		/// Adds a command bar instance to the internal collection. 
		/// </summary>
		/// <param name="cmdBar">The instance of the command bar instance.</param>
		public ADXCommandBar AddToContainer(ADXCommandBar cmdBar)
		{
			if (this.GetContainer() != null && this.CommandBarByName(cmdBar.CommandBarName) == null)
			{
				// The next key is the current key count, so indexes stay dense: with three bars at
				// keys 0..2 the new bar goes in at key 3. The name check above keeps the same bar
				// name from being registered twice.
				this.cmdByIndex[this.cmdByIndex.GetKeyList().Count] = cmdBar;
				this.GetContainer().Add(cmdBar);
				return cmdBar;
			}
			return null;
		}

		/// <summary>
		/// Adds a command bar control instance to the internal collection. 
		/// </summary>
		/// <param name="control">The instance of the command bar control.</param>
		public ADXCommandBarControl AddToContainer(ADXCommandBarControl control)
		{
			// Controls are tracked by tag. A second control with a tag that is already registered
			// is not added, and null comes back.
			if (this.GetContainer() != null && this.crlByTag[control._ControlTag] == null)
			{
				this.crlByTag[control._ControlTag] = control;
				this.GetContainer().Add(control);
				return control;
			}
			return null;
		}

		/// <summary>
		/// Deletes a command bar instance from the internal collection. 
		/// </summary>
		/// <param name="cmdBar">The instance of the command bar instance.</param>
		public void DeleteFromContainer(ADXCommandBar cmdBar)
		{
			// Nothing is removed when the connect mode is adx_cm_External.
			if (this.GetContainer() != null && (this.connectMode != ADXConnectMode.adx_cm_External))
			{
				// The list is searched by value and then removed by position. Keys after it are
				// renumbered, so removing a bar from the middle leaves no gap.
				int i = this.cmdByIndex.IndexOfValue(cmdBar);
				if (i >= 0)
				{
					this.cmdByIndex.RemoveAt(i);
					for (int j = i; j < this.cmdByIndex.Count; j++)
					{
						object bar = this.cmdByIndex.GetByIndex(j);
						this.cmdByIndex.RemoveAt(j);
						this.cmdByIndex[j] = bar;
					}
				}
				this.GetContainer().Remove(cmdBar);
			}
		}

		/// <summary>
		/// Deletes a command bar control instance from the internal collection. 
		/// </summary>
		/// <param name="control">The instance of the command bar control.</param>
		public void DeleteFromContainer(ADXCommandBarControl control)
		{
			if (this.GetContainer() != null && (this.connectMode != ADXConnectMode.adx_cm_External))
			{
				this.crlByTag.Remove(control.ControlTag);
				this.GetContainer().Remove(control);
			}
		}

		/// <summary>
		/// Finds a command bar of the host application by its name.
		/// </summary>
		/// <param name="cmdBarName">A command bar name.</param>
		public object FindCommandBarObj(string cmdBarName)
		{
			if (this.CommandBarsObj == null)
				this.CommandBarsObj = this.GetAppCommandBars();
			if (this.CommandBarsObj != null)
			{
				_ICommandBars commandBars = this.CommandBarsObj as _ICommandBars;
				try
				{
					// Version 9 hosts are searched by walking the collection one by one (1-based)
					// and comparing names; later hosts look the bar up directly through the name
					// indexer. If the name is missing, the indexer throws, the catch swallows it,
					// and the method returns null.
					if (Projects.Common.Utilities.GetMajorHostVersion(this.hostVersion) == 9)
					{
						for (int i = 1; i <= commandBars.Count; i++)
						{
							if (Projects.Common.Utilities.CompareADXStrings(commandBars[i].Name, cmdBarName))
								return commandBars[i];
						}
					}
					else
						return commandBars[cmdBarName];
				}
				catch {}
			}
			return null;
		}

		/// <summary>
		/// Finds a control on the specified command bar by its id.
		/// </summary>
		/// <param name="cmdBar">The command bar to search.</param>
		/// <param name="type">The control type, or null for any type.</param>
		/// <param name="id">The control id.</param>
		public object FindControlObj(object cmdBar, object type, int id)
		{
			if (cmdBar != null)
			{
				try
				{
					// A control type of null, Missing or msoControlCustom means the search is not
					// filtered by type. The final true limits the search to visible controls. Any
					// COM error gives null.
					if (type != null && type != System.Type.Missing && !type.Equals(MsoControlType.msoControlCustom))
						return (cmdBar as ICommandBar).FindControl((MsoControlType)type, id, System.Type.Missing, System.Type.Missing, true);
					return (cmdBar as ICommandBar).FindControl(System.Type.Missing, id, System.Type.Missing, System.Type.Missing, true);
				}
				catch {}
			}
			return null;
		}

		/// <summary>
		/// Finds a control on the specified command bar by its tag.
		/// </summary>
		/// <param name="cmdBar">The command bar to search.</param>
		/// <param name="type">The control type, or null for any type.</param>
		/// <param name="tag">The control tag.</param>
		public object FindControlObj(object cmdBar, object type, string tag)
		{
			if (cmdBar != null)
			{
				try
				{
					if (type != null && type != System.Type.Missing && !type.Equals(MsoControlType.msoControlCustom))
						return (cmdBar as ICommandBar).FindControl((MsoControlType)type, System.Type.Missing, tag, System.Type.Missing, true);
					return (cmdBar as ICommandBar).FindControl(System.Type.Missing, System.Type.Missing, tag, System.Type.Missing, true);
				}
				catch {}
			}
			return null;
		}

		/// <summary>
		/// Finds a control in the command bars of the host application by its id.
		/// </summary>
		/// <param name="type">The control type, or null for any type.</param>
		/// <param name="id">The control id.</param>
		public object FindControlObj(object type, int id)
		{
			if (this.CommandBarsObj == null)
				this.CommandBarsObj = this.GetAppCommandBars();
			if (this.CommandBarsObj != null)
			{
				try
				{
					// The search runs across all of the host's bars. A null, Missing or custom
					// type means any type.
					if (type != null && type != System.Type.Missing && !type.Equals(MsoControlType.msoControlCustom))
						return this.icmdBars.FindControl((MsoControlType)type, id, System.Type.Missing, System.Type.Missing);
					return this.icmdBars.FindControl(System.Type.Missing, id, System.Type.Missing, System.Type.Missing);
				}
				catch {}
			}
			return null;
		}
        #endregion
    }
}
