using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Diagnostics;
using System.Drawing.Design;
using System.IO;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Remoting;
using System.Security;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Extensibility;
using ObroVik.MSO;
using ObroVik.Projects.Common;

namespace ObroVik.MSO
{
	/// <summary>
	///		The ADXAddinModule class is an Add-in Express object
	///		that is used for integrating the add-in into Microsoft Office applications.
	///		By using this class you can configure the loading behavior of the add-in, access the host application,
	///		access command bars, file system, databases and the Windows registry.
	/// </summary>
	public partial class ADXAddinModule : Component, IDTExtensibility2, ICustomTaskPaneConsumer, IRibbonExtensibility, ObroVik.MSO.IFormRegionStartup, IConnectionPointContainer, IEnumConnectionPoints
	{
		/// <summary>
		/// if true, stores the information about all command bars in the adxloader.dll.manifest file. Designt-time only.
		/// </summary>
		[DesignOnly(true)]
		[Category("Deployment")]
		[DefaultValue(false), Description("If true, stores the information about all command bars in the adxloader.dll.manifest file. Designt-time only."), Browsable(true)]
		public bool GenerateInstallInfo
		{
			// Design-time setting. Turning it off calls RemoveInstallInfo, so the stored command
			// bar information is removed rather than left stale.
			get { return this.generateInstallInfo; }
			set
			{ 
#pragma warning disable CS0612, CS0618
				// The field is assigned before it is tested, so RemoveInstallInfo sees the new
				// value. Setting false again repeats the removal.
				generateInstallInfo = value;
				if(!generateInstallInfo)
#pragma warning restore CS0612, CS0618
				{
					this.RemoveInstallInfo();
				}
			}
		}

		/// <summary>
		/// When True (default), Word commandbars are moved from the template in which they were created to normal.dot. Otherwise, they remain in that template.
		/// </summary>
		[Browsable(false), Description("When True (default), Word commandbars are moved from the template in which they were created to normal.dot. Otherwise, they remain in that template.")]
		public bool InsureCommandBarsSaved
		{
			get { return this.insureCommandBarsSaved; }
			set { this.insureCommandBarsSaved = value; }
		}
		/// <summary>
		/// Returns the caption of the native window.
		/// </summary>
		[Description("Returns the caption of the native window."), Browsable(false)]
		public string NativeWindowCaption
		{
			get { return this.nativeCaption; }
		}
		/// <summary>
		/// Returns the handle of the native window.
		/// </summary>
		[Description("Returns the handle of the native window."), Browsable(false)]
		public IntPtr NativeWindowHandle
		{
			get 
			{ 
				// Returns IntPtr.Zero while shortcut handling is off and no messaging window
				// exists, so callers must check for zero before using the handle.
				if(nativeWindow != null) 
					return nativeWindow.Handle;
				return IntPtr.Zero;
			}
		}
		
		/// <summary>
		/// Returns the current Office 2007 color scheme.
		/// </summary>
		[Browsable(false)]
		[Description("Returns the current Office 2007 color scheme.")]
		public ObroVik.MSO.OfficeColorScheme OfficeColorScheme
		{
			get{return this.msoColorScheme;}
		}
		/// <summary>
		/// Returns Fast if the AddinBeforeShutdown and AddinFinalize events are not raised in Outlook 2010.
		/// </summary>
		[Description("Returns Fast if the AddinBeforeShutdown and AddinFinalize events are not raised in Outlook 2010.")]
		[Browsable(false)]
		public OutlookShutdownBehavior OutlookShutdownBehavior
		{
			// Fast is the default. Only Outlook can be Slow. Outlook below major version 14 is
			// always Slow. From 14 on, it becomes Slow when either the Outlook options value or
			// the add-in's own registry value equals 1, and the later check never resets it to
			// Fast.
			get
			{
				// Fast: RequireShutdownNotification is not set
				// Slow: RequireShutdownNotification is set to 1
				OutlookShutdownBehavior result = OutlookShutdownBehavior.Fast;
				// Every host other than Outlook gets Fast without any registry access.
				if (this.HostType != ADXOfficeHostApp.ohaOutlook)
					return result;
				// The major version comes from the host version string, so a host version of 14.x
				// gives 14 here.
				int majorHostVersion = Utilities.GetMajorHostVersion(this.hostVersion);
				if (majorHostVersion >= 14)
				{
					// 14.0 - 2010
					const string outlookFormatString = @"Software\Microsoft\Office\{0}.0\Outlook\Options\Shutdown";
					// With major version 14 this opens
					// Software\Microsoft\Office\14.0\Outlook\Options\Shutdown under HKCU,
					// read-only.
					using (ADXRegistry rk = ADXRegistry.CurrentUser.OpenKey(string.Format(outlookFormatString, majorHostVersion), false))
					{
						// A missing key leaves the result unchanged instead of throwing.
						if (rk.CurrentKey != null)
						{
							object behaviorValue = rk.CurrentKey.GetValue("AddinFastShutdownBehavior");
							// The value must be stored as a DWORD, because the unboxing cast to
							// Int32 throws for any other stored type. Any number other than 1
							// keeps Fast.
							if (behaviorValue != null && (System.Int32) behaviorValue == 1)
								result = OutlookShutdownBehavior.Slow;
						}
							
					}
					// An add-in registered for all users keeps its key under HKLM, a per-user
					// add-in keeps it under HKCU. Only one of the two hives is read.
					if (this.registerForAllUsers)
					{
						using (ADXRegistry rk = ADXRegistry.LocalMachine.OpenKey(this.RegistryKey, false))
						{
							if (rk.CurrentKey != null)
							{
								object behaviorValue = rk.CurrentKey.GetValue("RequireShutdownNotification");
								if (behaviorValue != null && (System.Int32) behaviorValue == 1)
									result = OutlookShutdownBehavior.Slow;
							}
								
						}
					}
					else
					{
						using (ADXRegistry rk = ADXRegistry.CurrentUser.OpenKey(this.RegistryKey, false))
						{
							if (rk.CurrentKey != null)
							{
								object behaviorValue = rk.CurrentKey.GetValue("RequireShutdownNotification");
								if (behaviorValue != null && (System.Int32) behaviorValue == 1)
									result = OutlookShutdownBehavior.Slow;
							}
								
						}
					}
				}
				else
					result = OutlookShutdownBehavior.Slow;
				return result;
			}
		}

		/// <summary>
		/// Returns or sets a value specifying if the <b>StartFromScratch</b> mode is set. It's a mode that hides almost all of the standard UI.
		/// </summary>
		[TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005")]
		[DefaultValue(ADXRibbons.msrNone)]
		[Description("Returns or sets a value specifying if the StartFromScratch mode is set. It's a mode that hides almost all of the standard UI.")]
		[Category("Ribbon UI")]
		[Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[Browsable(true)]
		public ADXRibbons StartFromScratch
		{
			get { return this.startFromScratch; }
			set { this.startFromScratch = value; }
		}
		/// <summary>
		/// Specifies the shared namespace for the add-in.
		/// </summary>
		[DefaultValue("")]
		[Description("Specifies the shared namespace for the add-in.")]
		[Category("Ribbon UI")]
		[Browsable(true)]
		public string Namespace
		{
			get { return this.ribbonNamespace; }
			set
			{ 
				// Null and empty both store string.Empty, and spaces become underscores. For
				// example, "My Addin" is stored as "My_Addin".
				if(value != string.Empty && value != null)
					ribbonNamespace = value.Replace(" ","_");
				else
					ribbonNamespace = string.Empty; 
			}
		}

		#region ClickOnce deployment
		/// <summary>
		/// Checks if the add-in is ClickOnce network-deployed.
		/// </summary>
		/// <returns>true if the add-in is ClickOnce network-deployed.</returns>
		public bool IsNetworkDeployed()
		{
			// Network deployment counts as confirmed only when appconfig.xml next to the assembly
			// and the ClickOnce products.config both name the same application and publisher. Any
			// exception gives false.
			string appName = string.Empty;
			string publisher = string.Empty;
			try
			{
				// get application name and publisher
				Uri asmPath = new Uri(this.GetType().Assembly.CodeBase);
				string adxConfigFile = Path.Combine(Path.GetDirectoryName(asmPath.LocalPath), "appconfig.xml");
				// load appconfig.xml
				if (File.Exists(adxConfigFile))
				{
					XmlTextReader xr = null;
					XmlDocument xdoc = new XmlDocument();
					try
					{
						xr = new XmlTextReader(adxConfigFile);
						// With no resolver, loading never fetches external DTDs or entities
						// referenced by the file.
						xr.XmlResolver = null;
						xdoc.Load(xr);
					}
					finally
					{
						// The reader is closed in finally so the config file is not left locked
						// when parsing throws.
						if(xr != null) xr.Close();
					}
				
					XmlElement doc = xdoc.DocumentElement;
					if(doc != null)
					{
						for(int i = 0; i < doc.ChildNodes.Count; i++)
						{
							XmlNode n = doc.ChildNodes[i];
							
							// Only the first application element is read, and the loop stops there
							// even when it has no publisher attribute.
							if(Utilities.CompareADXStrings(n.Name, "application"))
							{
								XmlAttribute p;
								p = n.Attributes["name"];
								if (p != null) appName = p.Value;
								p = n.Attributes["publisher"];
								if (p == null)
									break;
								publisher = p.Value;
								break;
							}
						}
					}
				}
				// check network deployment
				if(publisher != string.Empty && appName != string.Empty)
				{
					// Both the name and the publisher must be present. Otherwise the method falls
					// through to false.
					string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
					// "My ClickOnce Applications" folder under Application Data
					if(!Directory.Exists(appDataFolder))
						Directory.CreateDirectory(appDataFolder);
					string rootFolder = Path.Combine(appDataFolder, "My ClickOnce Applications");
					if(!Directory.Exists(rootFolder))
						Directory.CreateDirectory(rootFolder);
					// "products.config" xml-file in that folder
					string productsFile = Path.Combine(rootFolder, "products.config");
					// load xml-file
					if(File.Exists(productsFile))
					{
						XmlTextReader xr = null;
						XmlDocument xdoc = new XmlDocument();
						try
						{
							xr = new XmlTextReader(productsFile);
							xr.XmlResolver = null;
							xdoc.Load(xr);
						}
						finally
						{
							if(xr != null) xr.Close();
						}
					
						XmlNode xRoot = null;
						XmlNodeList nl = xdoc.GetElementsByTagName("installedProducts");
						if (nl.Count > 0)
						{
							xRoot = nl[0];
							if (xRoot.HasChildNodes)
							{
								XmlNodeList nl1 = xRoot.ChildNodes;
								for(int i = 0; i < nl1.Count; i++)
								{
									XmlNode n = nl1[i];
									// Product elements without child nodes are skipped even when
									// name and publisher match.
									if(n.HasChildNodes && Utilities.CompareADXStrings(n.Name, "product"))
									{
										XmlAttribute p;
										p = n.Attributes["name"];
										// Name and publisher are matched with
										// Utilities.CompareADXStrings, the same comparison used
										// when reading appconfig.xml.
										if (p != null && Utilities.CompareADXStrings(p.Value, appName))
										{
											p = n.Attributes["publisher"];
											if (p != null && Utilities.CompareADXStrings(p.Value, publisher))
											{
												return true;
											}
										}
									}
								}
							}
						}
					}
				}
			}
// ReSharper disable EmptyGeneralCatchClause
			catch{}
// ReSharper restore EmptyGeneralCatchClause
			return false;
		}
		/// <summary>
		/// Checks if there are any new versions of the add-in on the network server.
		/// </summary>
		public void CheckForUpdates()
		{
			this.StartUpdates(false, false);
		}
		/// <summary>
		/// silent and checkOnly choose extra launches that wait for adxlauncher. The final launch
		/// always runs without waiting. Every error goes to DoError and gives false.
		/// </summary>
		private bool StartUpdates(bool silent, bool checkOnly)
		{
			string appName = string.Empty;
			string culture = string.Empty;
			string publisher = string.Empty;
			string providerURL = string.Empty;
			// These fields fall back to empty when their attributes are absent, and end up empty
			// inside the generated reference string.
			string publicKeyToken = string.Empty;
			string architecture = string.Empty;
			string result;
			try
			{
				// get ProviderURL, Culture, PublicKeyToken and Architecture values
				Uri asmPath = new Uri(this.GetType().Assembly.CodeBase);
				string lrPath = Path.GetDirectoryName(asmPath.LocalPath);
				string adxConfigFile = Path.Combine(lrPath, "appconfig.xml");
				// load appconfig.xml
				if (File.Exists(adxConfigFile))
				{
					XmlTextReader xr = null;
					XmlDocument xdoc = new XmlDocument();
					try
					{
						xr = new XmlTextReader(adxConfigFile);
						xr.XmlResolver = null;
						xdoc.Load(xr);
					}
					finally
					{
						if(xr != null) xr.Close();
					}
				
					XmlElement doc = xdoc.DocumentElement;
					if(doc != null)
					{
						for(int i = 0; i < doc.ChildNodes.Count; i++)
						{
							XmlNode n = doc.ChildNodes[i];
							
							if(Utilities.CompareADXStrings(n.Name, "application"))
							{
								XmlAttribute p;
								p = n.Attributes["name"];
								if (p != null) appName = p.Value;
								p = n.Attributes["publisher"];
								if (p != null) publisher = p.Value;
								p = n.Attributes["providerUrl"];
								if (p != null) providerURL = p.Value;
								p = n.Attributes["culture"];
								if (p != null) culture = p.Value;
								p = n.Attributes["processorArchitecture"];
								if (p != null) architecture = p.Value;
								p = n.Attributes["publicKeyToken"];
								// Reading stops at the first application element. publicKeyToken
								// stays empty when that attribute is absent.
								if (p == null)
									break;
								publicKeyToken = p.Value;
								break;
							}
						}
					}
				}
				// check network deployment
				if(publisher != string.Empty && appName != string.Empty && providerURL != string.Empty)
				{
					string appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
					// "My ClickOnce Applications" folder under Application Data
					if(!Directory.Exists(appDataFolder))
						Directory.CreateDirectory(appDataFolder);
					string rootFolder = Path.Combine(appDataFolder, "My ClickOnce Applications");
					if(!Directory.Exists(rootFolder))
						Directory.CreateDirectory(rootFolder);
					// "products.config" xml-file in that folder
					string productsFile = Path.Combine(rootFolder, "products.config");
					// load xml-file
					if(File.Exists(productsFile))
					{
						XmlTextReader xr = null;
						XmlDocument xdoc = new XmlDocument();
						try
						{
							xr = new XmlTextReader(productsFile);
							xr.XmlResolver = null;
							xdoc.Load(xr);
						}
						finally
						{
							if(xr != null) xr.Close();
						}
					
						XmlNode xRoot = null;
						XmlNodeList nl = xdoc.GetElementsByTagName("installedProducts");
						if (nl.Count > 0)
						{
							xRoot = nl[0];
							if (xRoot.HasChildNodes)
							{
								XmlNodeList nl1 = xRoot.ChildNodes;
								for(int i = 0; i < nl1.Count; i++)
								{
									XmlNode n = nl1[i];
									if(n.HasChildNodes && Utilities.CompareADXStrings(n.Name, "product"))
									{
										XmlAttribute p;
										p = n.Attributes["name"];
										if (p != null && Utilities.CompareADXStrings(p.Value, appName))
										{
											p = n.Attributes["publisher"];
											if (p != null && Utilities.CompareADXStrings(p.Value, publisher))
											{
												// network deployment confirmed!
												// generate "appname.appref-ms" file
												string appRefFile = Path.Combine(lrPath, appName + ".appref-ms");
												// The reference has the form provider#name,
												// Culture=c, PublicKeyToken=t,
												// processorArchitecture=a. For example, provider P,
												// name App, culture neutral, token T and arch msil
												// give "P#App, Culture=neutral, PublicKeyToken=T,
												// processorArchitecture=msil".
												providerURL = providerURL + "#" + appName + ", Culture=" + culture + ", PublicKeyToken="  + publicKeyToken + ", processorArchitecture=" + architecture;
												// The reference is written as UTF-16 little-endian,
												// matching Encoding.Unicode.
												byte[] byarFN = Encoding.Unicode.GetBytes(providerURL);
												if (byarFN.Length != 0)
												{
													FileStream appRefFS = null;
													try
													{
														// FileMode.Create overwrites any earlier appref-ms
														// file with the same name in the add-in folder.
														appRefFS = new FileStream(appRefFile,System.IO.FileMode.Create,FileAccess.ReadWrite);
														// The bytes 0xFF 0xFE are the UTF-16 LE byte order
														// mark, so the shell reads the following
														// Encoding.Unicode bytes correctly. The mark must
														// come before the text.
														appRefFS.WriteByte(0xff);
														appRefFS.WriteByte(0xfe);
														appRefFS.Write(byarFN, 0, byarFN.Length);
														appRefFS.Flush();
													}
													finally
													{
														if (appRefFS != null)
														{appRefFS.Close();appRefFS.Dispose();}
													}
												}
												// The file is only launched if writing it succeeded.
												// Otherwise an ApplicationException is thrown and
												// reported through DoError.
												if(File.Exists(appRefFile))
												{
													XmlAttribute runAttr = null;
													// set "runUpdates" attribute
													runAttr = n.Attributes["runUpdates"];
													if(runAttr == null)
													{
														runAttr = xdoc.CreateAttribute("runUpdates");
														runAttr.Value = "true";
														n.Attributes.Append(runAttr);
													}
													else
													{
														runAttr.Value = "true";
													}
													// save "products.config" file
													XmlTextWriter xw = null;
													try
													{
														// products.config is rewritten in full as indented
														// UTF-8.
														xw = new XmlTextWriter(productsFile, Encoding.UTF8);
														xw.Formatting = System.Xml.Formatting.Indented;
														xdoc.WriteTo(xw);
														xw.Flush();
													}
													finally
													{
														if (xw != null) xw.Close();
													}
													if(checkOnly)
													{
														Process procUpdCnt = null;
														try
														{
															procUpdCnt = new Process();
															procUpdCnt.StartInfo.FileName = appRefFile;
															// The shell must open the .appref-ms file, because
															// it is not an executable, so UseShellExecute has to
															// stay true.
															procUpdCnt.StartInfo.UseShellExecute = true;
															procUpdCnt.StartInfo.RedirectStandardOutput = false;
															procUpdCnt.EnableRaisingEvents = true;
															procUpdCnt.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
															procUpdCnt.Start();
															int counter = 0;
															Process[] procs = null;
															// Polls for adxlauncher up to 20 times at 500 ms
															// intervals, so about 10 seconds at most.
															while((procs == null || procs.Length == 0) && counter < 20)
															{
																++counter;
																Thread.Sleep(500);
																procs = Process.GetProcessesByName("adxlauncher");
															}
															if(procs != null && procs.Length != 0)
															{
																procs[0].EnableRaisingEvents = true;
																// p_Exited stores the launcher's exit code in
																// exitCode before WaitForExit returns control here.
																procs[0].Exited += new EventHandler(p_Exited);
																procs[0].WaitForExit();
																// Exit code 10 from the launcher is the only outcome
																// that returns true from this path.
																if(exitCode == 10)
																	return true;
															}
															// break leaves the product loop, so at most one
															// matching product is processed.
															break;
														}
														finally
														{
															// The temporary appref-ms file is deleted after
															// waiting. Failures to delete are ignored so that
															// they don't hide the launch result.
															if(File.Exists(appRefFile))
															{
																try{File.Delete(appRefFile);}
																catch{}
															}
															if (procUpdCnt != null)
																procUpdCnt.Dispose();
														}
													}
													if(silent)
													{
														Process procUpdC = null;
														try
														{
															procUpdC = new Process();
															procUpdC.StartInfo.FileName = appRefFile;
															procUpdC.StartInfo.UseShellExecute = true;
															procUpdC.StartInfo.RedirectStandardOutput = false;
															procUpdC.EnableRaisingEvents = true;
															procUpdC.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
															procUpdC.Start();
															int counter = 0;
															Process[] procs = null;
															while((procs == null || procs.Length == 0) && counter < 20)
															{
																++counter;
																Thread.Sleep(500);
																procs = Process.GetProcessesByName("adxlauncher");
															}
															if(procs != null && procs.Length != 0)
															{
																procs[0].EnableRaisingEvents = true;
																procs[0].Exited += new EventHandler(p_Exited);
																procs[0].WaitForExit();
																if(exitCode == 10)
																	return true;
															}
															break;
														}
														finally
														{
															if(File.Exists(appRefFile))
															{
																try{File.Delete(appRefFile);}
																catch{}
															}
															if (procUpdC != null)
																procUpdC.Dispose();
														}
													}
													// start Updates
													Process procUpd = null;
													try
													{
														procUpd = new Process();
														procUpd.StartInfo.FileName = appRefFile;
														procUpd.StartInfo.UseShellExecute = true;
														procUpd.StartInfo.RedirectStandardOutput = false;
														procUpd.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
														procUpd.Start();
														// Launches without waiting and leaves the product
														// loop. The appref-ms file is not deleted on this
														// path.
														break;
													}
													finally
													{
														if (procUpd != null)
															procUpd.Dispose();
													}
												}
												else
												{
													// the file doesn't exist
													throw new System.ApplicationException("The '" + Path.GetFileName(appRefFile) + "' file doesn't exist in the application directory.");
												}
											}
										}
									}
								}
							}
						}
					}
				}
				// Reached on every path that neither returned nor threw.
				result = "";
			}
			catch(Exception ex)
			{
				// Errors are reported through the module's error handling, not rethrown, so
				// callers only see false.
				DoError(this, ex);
				return false;
			}
			return result == "ok";
		}
		private void p_Exited(object sender, EventArgs e)
		{
			// Only Process senders are handled. The handler unsubscribes itself and disposes the
			// process after reading ExitCode, so the exit is recorded once per process.
			Process p = sender as Process;
			if (p != null) 
			{
				exitCode = p.ExitCode;
				p.Exited -= new EventHandler(p_Exited);
				p.Dispose();
			}
		}

		/// <summary>
		/// Kills every running dfsvc process. An exception from any Kill stops the loop, so later
		/// processes are left running, and the exception is swallowed.
		/// </summary>
		private void KillDfSvc(bool wait)
		{
			Process[] procs = Process.GetProcessesByName("dfsvc");
			if(procs.Length != 0)
			{
				try
				{
					for(int i = 0; i < procs.Length; i++)
					{
						Process p = procs[i];
						p.Kill();

						// Polls HasExited every 500 ms with no timeout, so a process that never
						// exits blocks this thread.
						if(wait)
						{
							// Process.WaitForExit() doesn't work properly
							while(!p.HasExited)
								Thread.Sleep(500);
						}
					}
				}
// ReSharper disable EmptyGeneralCatchClause
				catch{}
// ReSharper restore EmptyGeneralCatchClause
			}
		}
		#endregion

#if MSI_UPDATES // MSI update checks and process start: nothing calls them; they need Windows Installer and token APIs (see README)
		#region MSI deployment
		/// <summary>
		/// Checks if the add-in is MSI network-deployed.
		/// </summary>
		/// <returns>true if the add-in is MSI network-deployed.</returns>
		public bool IsMSINetworkDeployed()
		{
			try
			{
				// MSI checks route exceptions to DoError and return false, so a failed check is
				// not distinguishable from "not deployed".
				return Utilities.IsNetworkDeployed(this);
			}
			catch(Exception ex)
			{
				DoError(this, ex);
				return false;
			}
		}
		/// <summary>
		/// Checks if the add-in is MSI updatable.
		/// </summary>
		/// <returns>true if the add-in is MSI updatable.</returns>
		public bool IsMSIUpdatable()
		{
			try
			{
				return Utilities.IsUpdatable(this);
			}
			catch(Exception ex)
			{
				DoError(this, ex);
				return false;
			}
		}
		/// <summary>
		/// Checks if there are any new versions of the add-in on the network server.
		/// </summary>
		/// <returns>the add-in version installed on the network server</returns>
		public string CheckForMSIUpdates()
		{
			try
			{
				// Errors give string.Empty, which callers must treat as "no version known".
				return Utilities.CheckForUpdates(this);
			}
			catch(Exception ex)
			{
				DoError(this, ex);
				return string.Empty;
			}
		}
		#endregion

		#region Create Process As User
		/// <summary>
		/// Creates a new process in the user context.
		/// </summary>
		/// <param name="fullPath">Full path to the executable file.</param>
		public void CreateProcess(string fullPath)
		{
			Utilities.CreateProcessAsUser(fullPath);
		}
		#endregion
#endif

		/// <summary>
		/// Sends a native message via PostMessage.
		/// </summary>
		/// <param name="message">Message code.</param>
		/// <param name="wParam">wParam.</param>
		/// <param name="lParam">lParam.</param>
		public void SendMessage(int message, IntPtr wParam, IntPtr lParam)
		{
			// Posts asynchronously and does not wait for the message to be handled. This uses
			// nativeWindow, which HandleShortcuts creates when it is turned on; while nativeWindow
			// is null this call throws.
			Win32.PostMessage(nativeWindow.Handle, (uint)message, wParam, lParam);
		}
		/// <summary>
		/// Sends a native message via PostMessage.
		/// </summary>
		/// <param name="message">Message code.</param>
		public void SendMessage(int message)
		{
			// Same as the overload above, with wParam and lParam both zero.
			Win32.PostMessage(nativeWindow.Handle, (uint)message, IntPtr.Zero, IntPtr.Zero);
		}
		/// <summary>
		/// The <b>ShowErrorDialog</b> method displays the default Add-in Express error dialog box.
		///</summary>
		/// <param name="sender">The object, where the error occured.</param>
		/// <param name="e">The <see cref="System.Exception"/> that occured.</param>
		/// <example>
		/// The C# example demonstrates how to call a procedure of an external assembly and catch/process its exceptions.
		/// <code>
		/// public System.Int32 CalculateAlphaFlux(System.String value)
		/// {
		///		try
		///		{
		///			System.Type type = System.Type.GetTypeFromProgID("SomeProgID.Programm");
		///			System.Object actObj = System.Activator.CreateInstance(type);
		///			return (System.Int32)type.InvokeMember("CalculateAlphaFlux", System.Reflection.BindingFlags.InvokeMethod, null, actObj, new System.Object[]{value});
		///		}
		///		catch(System.Runtime.InteropServices.COMException exp)
		///		{
		///			addinModule1.ShowErrorDialog(this, exp);
		///			return 0;
		///		}
		/// }
		/// </code>
		/// <code lang="vbnet">
		/// Function CalculateAlphaFlux(ByVal value As String) As Integer
		///		Try
		///			Dim type As Type = Type.GetTypeFromProgID("SomeProgID.Programm")
		///			Dim actObj As Object = Activator.CreateInstance(type)
		///			Return type.InvokeMember("CalculateAlphaFlux", BindingFlags.InvokeMethod, Nothing, actObj, New Object() {value})
		///		Catch exp As System.Runtime.InteropServices.COMException
		///			AddinModule1.ShowErrorDialog(Me, exp)
		///			Return 0
		///		End Try
		/// End Function
		///</code>
		/// </example>
		public void ShowErrorDialog(object sender, Exception e)
		{
			// The exception is wrapped as external before reporting, so it is presented as coming
			// from add-in code rather than from the module itself.
			DoError(sender, ADXExternalException.Wrap(e));
		}

		#region Proxy methods - deprecated stuff
		/// <summary>
		/// Deprecated. Do not use.
		/// </summary>
		[Obsolete("The 'CallProxyMethod' method is deprecated in the current Add-in Express version. Please access the addin directly using the 'Object' property of the 'Microsoft.Office.Core.COMAddIn' interface.")]
		public static object CallProxyMethod(object proxy, string name, object[] args)
		{
			// Anything other than a remoting transparent proxy, including null, gives null without
			// a call. The target method name is passed as the first argument to CallMethod.
			if(proxy != null && RemotingServices.IsTransparentProxy(proxy))
			{
				return proxy.GetType().InvokeMember("CallMethod", BindingFlags.InvokeMethod, null, proxy, new object[]{name, args});
			}
			return null;
		}

		/// <summary>
		/// Deprecated. Do not use.
		/// </summary>
		[Obsolete("The 'CallProxyMethod0' method is deprecated in the current Add-in Express version. Please access the addin directly using the 'Object' property of the 'Microsoft.Office.Core.COMAddIn' interface.")]
		public static object CallProxyMethod0(object proxy, string name)
		{
			if(proxy != null && RemotingServices.IsTransparentProxy(proxy))
			{
				return proxy.GetType().InvokeMember("CallMethod0", BindingFlags.InvokeMethod, null, proxy, new object[]{name});
			}
			return null;
		}

		/// <summary>
		/// Deprecated. Do not use.
		/// </summary>
		[Obsolete("The 'CallProxyMethod1' method is deprecated in the current Add-in Express version. Please access the addin directly using the 'Object' property of the 'Microsoft.Office.Core.COMAddIn' interface.")]
		public static object CallProxyMethod1(object proxy, string name, object arg)
		{
			if(proxy != null && RemotingServices.IsTransparentProxy(proxy))
			{
				return proxy.GetType().InvokeMember("CallMethod1", BindingFlags.InvokeMethod, null, proxy, new object[]{name, arg});
			}
			return null;
		}

		/// <summary>
		/// Deprecated. Do not use.
		/// </summary>
		[Obsolete("The 'CallProxyMethod2' method is deprecated in the current Add-in Express version. Please access the addin directly using the 'Object' property of the 'Microsoft.Office.Core.COMAddIn' interface.")]
		public static object CallProxyMethod2(object proxy, string name, object arg1, object arg2)
		{
			if(proxy != null && RemotingServices.IsTransparentProxy(proxy))
			{
				return proxy.GetType().InvokeMember("CallMethod2", BindingFlags.InvokeMethod, null, proxy, new object[]{name, arg1, arg2});
			}
			return null;
		}

		/// <summary>
		/// Deprecated. Do not use.
		/// </summary>
		[Obsolete("The 'CallProxyMethod3' method is deprecated in the current Add-in Express version. Please access the addin directly using the 'Object' property of the 'Microsoft.Office.Core.COMAddIn' interface.")]
		public static object CallProxyMethod3(object proxy, string name, object arg1, object arg2, object arg3)
		{
			if(proxy != null && RemotingServices.IsTransparentProxy(proxy))
			{
				return proxy.GetType().InvokeMember("CallMethod3", BindingFlags.InvokeMethod, null, proxy, new object[]{name, arg1, arg2, arg3});
			}
			return null;
		}

		/// <summary>
		/// Deprecated. Do not use.
		/// </summary>
		[Obsolete("The 'CallProxyMethod4' method is deprecated in the current Add-in Express version. Please access the addin directly using the 'Object' property of the 'Microsoft.Office.Core.COMAddIn' interface.")]
		public static object CallProxyMethod4(object proxy, string name, object arg1, object arg2, object arg3, object arg4)
		{
			if(proxy != null && RemotingServices.IsTransparentProxy(proxy))
			{
				return proxy.GetType().InvokeMember("CallMethod4", BindingFlags.InvokeMethod, null, proxy, new object[]{name, arg1, arg2, arg3, arg4});
			}
			return null;
		}

		/// <summary>
		/// Deprecated. Do not use.
		/// </summary>
		[Obsolete("The 'CallProxyMethod5' method is deprecated in the current Add-in Express version. Please access the addin directly using the 'Object' property of the 'Microsoft.Office.Core.COMAddIn' interface.")]
		public static object CallProxyMethod5(object proxy, string name, object arg1, object arg2, object arg3, object arg4, object arg5)
		{
			if(proxy != null && RemotingServices.IsTransparentProxy(proxy))
			{
				return proxy.GetType().InvokeMember("CallMethod5", BindingFlags.InvokeMethod, null, proxy, new object[]{name, arg1, arg2, arg3, arg4, arg5});
			}
			return null;
		}

		/// <summary>
		/// Deprecated. Do not use.
		/// </summary>
		[Obsolete("The 'GetProxyProperty' method is deprecated in the current Add-in Express version. Please access the addin directly using the 'Object' property of the 'Microsoft.Office.Core.COMAddIn' interface.")]
		public static object GetProxyProperty(object proxy, string name, object[] index)
		{
			if(proxy != null && RemotingServices.IsTransparentProxy(proxy))
			{
				// Uses GetProperty binding on the proxy with the property name and index array as
				// arguments.
				return proxy.GetType().InvokeMember("GetProperty", BindingFlags.GetProperty, null, proxy, new object[]{name, index});
			}
			return null;
		}

		/// <summary>
		/// Deprecated. Do not use.
		/// </summary>
		[Obsolete("The 'GetProxyProperty' method is deprecated in the current Add-in Express version. Please access the addin directly using the 'Object' property of the 'Microsoft.Office.Core.COMAddIn' interface.")]
		public static object GetProxyProperty(object proxy, string name)
		{
			if(proxy != null && RemotingServices.IsTransparentProxy(proxy))
			{
				return proxy.GetType().InvokeMember("GetProperty", BindingFlags.GetProperty, null, proxy, new object[]{name});
			}
			return null;
		}

		/// <summary>
		/// Deprecated. Do not use.
		/// </summary>
		[Obsolete("The 'SetProxyProperty' method is deprecated in the current Add-in Express version. Please access the addin directly using the 'Object' property of the 'Microsoft.Office.Core.COMAddIn' interface.")]
		public static void SetProxyProperty(object proxy, string name, object value)
		{
			if(proxy != null && RemotingServices.IsTransparentProxy(proxy))
			{
				// A value that is not a transparent proxy makes this a silent no-op.
				proxy.GetType().InvokeMember("SetProperty", BindingFlags.SetProperty, null, proxy, new object[]{name, value});
			}
		}

		/// <summary>
		/// Deprecated. Do not use.
		/// </summary>
		[Obsolete("The 'SetProxyProperty' method is deprecated in the current Add-in Express version. Please access the addin directly using the 'Object' property of the 'Microsoft.Office.Core.COMAddIn' interface.")]
		public static void SetProxyProperty(object proxy, string name, object value, object[] index)
		{
			if(proxy != null && RemotingServices.IsTransparentProxy(proxy))
			{
				proxy.GetType().InvokeMember("SetProperty", BindingFlags.SetProperty, null, proxy, new object[]{name, value, index});
			}
		}
		#endregion

		/// <summary>
		/// Returns or sets a value specifying if keyboard shortcuts are processed by the add-in.
		/// </summary>
		[Description("Returns or sets a value specifying if keyboard shortcuts are processed by the add-in.")]
		[DefaultValue(false)]
		[Browsable(true)]
		public bool HandleShortcuts
		{
			get { return this.handleShortcuts; }
			set
			{ 
				// Only a real change rebuilds the hook and window, so assigning the same value has
				// no effect.
				if(this.handleShortcuts != value)
				{
					this.handleShortcuts = value;
					// Nothing is hooked in the designer or before a host is known. The flag is
					// still stored and applies on a later change.
					if(!DesignMode && this.applicationType != ADXOfficeHostApp.ohaUnknown)
					{
						// Any existing hook and messaging window are removed first, so turning the
						// flag off leaves none, and turning it on never stacks two hooks.
						if(this.hostWndHook != 0)
						{
							Win32.UnhookWindowsHookEx(this.hostWndHook);
							this.hostWndHook = 0;
						}
						if(this.nativeWindow != null)
						{
							this.nativeWindow.Dispose();
							this.nativeWindow = null;
						}
						if(this.handleShortcuts == true)
						{
							// Each enable gets a new window caption as a braced GUID, so
							// NativeWindowCaption changes every time handling is turned on.
							this.nativeCaption = Guid.NewGuid().ToString("B");
							this.nativeWindow = new ObroVik.MSO.ADXAddinModule.InternalMessaging(this.nativeCaption, this);
							// The delegates are kept in fields so the garbage collector cannot
							// collect them while native code still holds the hook callback.
							this.keyboardProc = new Win32.KeyboardHookProc(this.GetMsgProc);
							this.sendAsyncProc = new Win32.SendAsyncProc(this.SendAsyncProcHandler);
							// The keyboard hook covers only the thread that sets this property, so
							// it should be set on the host's UI thread.
#pragma warning disable CS0618
							this.hostWndHook = Win32.SetWindowsHookEx(Win32.WH_KEYBOARD, keyboardProc, IntPtr.Zero, AppDomain.GetCurrentThreadId());
#pragma warning restore CS0618
						}
					}
				}
			}
		}
		/// <summary>
		/// Returns the current add-in <see cref="System.AppDomain"/>.
		/// </summary>
		[Browsable(false)]
		public AppDomain ADXAppDomain
		{
			get { return AppDomain.CurrentDomain; }
		}
		/// <summary>
		/// Returns the current connect mode.
		/// </summary>
		[Browsable(false)]
		public ADXConnectMode ConnectMode
		{
			get { return this.connectMode; }
		}
		/// <summary>
		/// Set by the host on disconnect, and read internally to tell shutdown modes apart.
		/// </summary>
		internal ADXDisconnectMode DisconnectMode
		{
			get {  return this.disconnectMode; }
		}

		/// <summary>
		/// Returns or sets an ImageList that will be used for adding icons to command bar buttons.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(null)]
		[Description("Returns or sets an ImageList that will be used for adding icons to command bar buttons.")]
		public System.Windows.Forms.ImageList Images
		{
			get{return this.imageList;}
			set{this.imageList = value;}
		}
		/// <summary>
		/// Returns an ADXOlFolderPageCollection collection of Outlook property pages for the <b>Folder Properties</b> dialog.
		/// </summary>
		[Category("Microsoft Outlook")]
		[Description("Returns an ADXOlFolderPageCollection collection of Outlook property pages for the Folder Properties dialog.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		public ADXOlFolderPageCollection FolderPages
		{
			get{return folderPages;}
		}
		/// <summary>
		/// Returns an ADXCustomTaskPaneCollection collection of custom task panes.
		/// </summary>
		[Editor("ObroVik.Design.ADXTaskPaneCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[Description("Returns an ADXCustomTaskPaneCollection collection of custom task panes.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		public virtual ADXCustomTaskPaneCollection TaskPanes
		{
			get{return taskPanes;}
		}
		/// <summary>
		///  Returns an ADXAddinAdditionalModuleCollection collection of additional add-in modules.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Returns an ADXAddinAdditionalModuleCollection collection of additional add-in modules.")]
		[Browsable(true)]
		public ADXAddinAdditionalModuleCollection Modules{get{return modules;}}
		/// <summary>
		/// Returns the host application object.
		/// </summary>
		[Browsable(false)]
		public object HostApplication{get{return this.applicationObject;}}
		/// <summary>
		/// Returns the host application name.
		/// </summary>
		[Browsable(false)]
		public string HostName{get{return this.applicationName;}}
		/// <summary>
		/// Returns the host application type.
		/// </summary>
		[Browsable(false)]
		public ADXOfficeHostApp HostType{get{return this.applicationType;}}
		/// <summary>
		/// Returns the host application version.
		/// </summary>
		[Browsable(false)]
		public string HostVersion{get{return this.hostVersion;}}

		/// <summary>
		/// Returns or sets a value specifying how the add-in will be loaded by the host application.
		/// </summary>
		[TypeConverter("ObroVik.Design.ADXLoadBehaviorConvertor, ObroVik.Design.2005")]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(ADXLoadBehavior.lbConnected | ADXLoadBehavior.lbLoadAtStartup)]
		[Editor("ObroVik.Design.ADXLoadBehaviorEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[Description("Returns or sets a value specifying how the add-in will be loaded by the host application.")]
		public ADXLoadBehavior LoadBehavior
		{
			get	{return this.loadBehavior;}
			set	{this.loadBehavior = value;}
		}
	}
}
