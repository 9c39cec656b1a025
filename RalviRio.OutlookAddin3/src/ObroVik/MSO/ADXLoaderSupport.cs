/*
 * Runs COM registration and unregistration of an add-in assembly. Each public entry point hooks
 * AssemblyResolve and loads the target assembly. It then calls Utilities.Instance.RegisterAssembly
 * or UnregisterAssembly once for the 32-bit registry hive, and a second time for the 64-bit hive
 * when CheckSystemWow64Support returns true, unhooking the resolver in a finally block.
 * RegistrationService_2 reports failure through its return code and an optional log file. The
 * ClickOnce methods call a progress callback, then show an error dialog or throw an
 * ApplicationException, and can also run a module's DoClickOnceAction with caller-supplied flags.
 */
using System;
using Microsoft.Win32;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Reflection;
using System.IO;
using ObroVik.Projects.Common;
using System.Text;

namespace ObroVik.MSO
{
    [ToolboxItem(false)]
    public class ADXLoaderSupport : System.ComponentModel.Component
    {
        /// <summary>
        /// The log is written only when this file already exists at the chosen location;
        /// RegistrationService_2 opens it but never creates it.
        /// </summary>
        private string logFileName = "adxloader.log";
        private FileStream logFile = null;
        private static ADXLoaderSupport loaderSupportInst = null;

        public ADXLoaderSupport()
        { 
            loaderSupportInst = this; 
        }

		#region wrappers
		/// <summary>
		/// Runs administrator registration: adminRegistration is fixed to true.
		/// </summary>
		public int RegistrationService(bool register, string assemblyIdentity, bool generateLogFile)
		{
			return RegistrationService_2(register, assemblyIdentity, generateLogFile, true);
		}

		/// <summary>
		/// Passes zero flags, so ClickOnceRegistrationService_2 registers or unregisters without
		/// looking for a DoClickOnceAction to run.
		/// </summary>
		public bool ClickOnceRegistrationService(bool register, string assemblyIdentity, bool showExceptions,
		    System.EventHandler closeProgress)
		{
		    return ClickOnceRegistrationService_2(register, assemblyIdentity, showExceptions, closeProgress, 0);
		}
		#endregion

		#region Wrappers
        private void WriteToLog(string text)
        {
            // Locking on the instance serializes writes so lines from different threads do not
            // interleave, and any write failure is swallowed so logging cannot abort registration.
            lock (this)
            {
                try
                {
                    if (logFile != null)
                    {
                        // Width-2 fields pad with spaces, which the next line turns into zeros.
                        // Example: 9:05:07 formats as ' 9: 5: 7' and becomes '09:05:07'.
                        string str0 = string.Format("{0,2:d}:{1,2:d}:{2,2:d}", System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Second);
                        str0 = str0.Replace(' ', '0');
                        // Each line also carries the log file's OS handle value as a decimal
                        // number.
                        str0 += " " + logFile.SafeFileHandle.DangerousGetHandle().ToInt32().ToString("d") + "  ";
                        byte[] strBuff = System.Text.Encoding.UTF8.GetBytes(str0 +
                            text + System.Environment.NewLine);
                        logFile.Write(strBuff, 0, strBuff.Length);
                    }
                }
                catch
                {
                }
            }
        }

        public int RegistrationService_2(bool register, string assemblyIdentity, bool generateLogFile, bool adminRegistration)
        {
            Assembly assembly = null;
            AppDomain domain = null; 
            // Keeps this value unless every step in the try block completes, so any caught
            // exception makes the method return 2.
            int hr = 2; // FILE NOT FOUND
            
            try
            {
                if (generateLogFile)
                {
                    // The log folder is looked up from the loader manifest in the application base
                    // directory. If none is found, the log goes in a subfolder of the user's
                    // Personal folder.
                    string reportPath = Utilities.GetLoaderLogPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"adxloader.dll.manifest"));

                    if (string.IsNullOrEmpty(reportPath))
                        reportPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"Add-in Express\" + logFileName);
                    else
                        reportPath = Path.Combine(reportPath, logFileName);

                    if (File.Exists(reportPath))
                    {
                        // Opened for shared read and write and positioned at the end, so each run
                        // appends to the existing log.
                        logFile = new FileStream(reportPath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                        logFile.Seek(0, SeekOrigin.End);
                    }
                }

                WriteToLog("Connecting to the application domain of the Add-in Express loader.");
                domain = AppDomain.CurrentDomain;
                // Hooked before Load so that failed assembly lookups during loading and
                // registration reach AssemblyResolveEventHandler.
                domain.AssemblyResolve += new System.ResolveEventHandler(AssemblyResolveEventHandler); 
                WriteToLog("Success.");
                
                WriteToLog("Loading the '" + assemblyIdentity + "' assembly.");
                // Load takes an assembly display name, not a file path; a failure throws and is
                // logged by the catch block.
                assembly = domain.Load(assemblyIdentity);
                WriteToLog("Success.");

                // callOnceMore drives at most two passes. The first uses the 32-bit hive, and a
                // second pass with the 64-bit hive happens only when CheckSystemWow64Support
                // returns true. On the second pass the else branch clears the flag and the loop
                // ends. Progress messages are logged only on the first pass.
                bool callOnceMore = false;
                bool bSystemWow64Supported = true;
                ADXTargetRegistryHive regHive = ADXTargetRegistryHive.trh32Bits;

                do
                {
                    {
                        if (register)
                        {
                            if (!callOnceMore)
                            {
                                if (adminRegistration)
                                    WriteToLog("Registering the '" + assemblyIdentity + "' assembly (administrator).");
                                else
                                    WriteToLog("Registering the '" + assemblyIdentity + "' assembly (user).");
                            }
                            Utilities.Instance.RegisterAssembly(assembly, true, adminRegistration, regHive, true);
                            if (!callOnceMore) 
                                WriteToLog("The ' " + assemblyIdentity + "' assembly has been registered successfully.");
                        }
                        else
                        {
                            if (!callOnceMore)
                            {
                                if (adminRegistration)
                                    WriteToLog("Unregistering the '" + assemblyIdentity + "' assembly (administrator).");
                                else
                                    WriteToLog("Unregistering the '" + assemblyIdentity + "' assembly (user).");
                            }
                            Utilities.Instance.UnregisterAssembly(assembly, adminRegistration, regHive, true);
                            if (!callOnceMore) 
                                WriteToLog("The ' " + assemblyIdentity + "' assembly has been unregistered successfully.");
                        }
                    }

                    if (!callOnceMore)
                    {
						if (Utilities.CheckSystemWow64Support(ref bSystemWow64Supported))
						{
							callOnceMore = true;
							regHive = ADXTargetRegistryHive.trh64Bits;
						}
					}
					else
						callOnceMore = false;
                } while (callOnceMore);
                
                hr = (int)ObroVik_Setup_Error_Codes.S_OK;
            }
            catch (Exception E)
            {
                // Errors are logged and not rethrown, so the caller learns of failure only from
                // the returned code.
                WriteToLog("Error: " + E.Message);
                if (E.InnerException != null)
                    WriteToLog("       Inner Exception: " + E.InnerException.Message);
            }
            finally
            {
                // Runs on success and on failure, so the final HRESULT line is written whenever
                // the log file is open.
                if (register)
                    WriteToLog("The managed registration process is complete with HRESULT = " + hr.ToString() + ".");
                else
                    WriteToLog("The managed unregistration process is complete with HRESULT = " + hr.ToString() + ".");

                // A new delegate for the same static method compares equal to the one added
                // earlier, so this removes that subscription.
                if (domain != null)
                    domain.AssemblyResolve -= new System.ResolveEventHandler(AssemblyResolveEventHandler);

                if (logFile != null)
                    logFile.Close();
            }

            return hr;
        }

		/// <summary>
		/// Uses user-level registration, with adminRegistration false, and writes no log. When
		/// flags is above zero, each class whose base type name contains 'ADXClickOnceModule' is
		/// instantiated, and its base type's non-public DoClickOnceAction is invoked with flags as
		/// the single argument.
		/// </summary>
		public bool ClickOnceRegistrationService_2(bool register, string assemblyIdentity, bool showExceptions,
			System.EventHandler closeProgress, int flags)
        {
            Assembly assembly = null;
            AppDomain domain = null;

            try
            {
                domain = AppDomain.CurrentDomain;
                domain.AssemblyResolve += new System.ResolveEventHandler(AssemblyResolveEventHandler); 
                assembly = domain.Load(assemblyIdentity);

                bool callOnceMore = false;
                bool bSystemWow64Supported = true;
                ADXTargetRegistryHive regHive = ADXTargetRegistryHive.trh32Bits;

                do
                {
                    if (register)
                        Utilities.Instance.RegisterAssembly(assembly, true, false, regHive, true);
                    else
                        Utilities.Instance.UnregisterAssembly(assembly, false, regHive, true);

                    if (!callOnceMore)
                    {
                        if (Utilities.CheckSystemWow64Support(ref bSystemWow64Supported))
                        {
                            callOnceMore = true;
                            regHive = ADXTargetRegistryHive.trh64Bits;
                        }
                    }
                    else
                        callOnceMore = false;
                } while (callOnceMore);

                // flags 
                if (flags > 0)
                {
                    object oAddin = null;
                    object[] args = new object[1] {flags};
                    Type [] types = assembly.GetTypes();

                    for (Int32 i = 0; i < types.Length; i++)
                    {
                        if (types[i].IsClass && types[i].BaseType != null &&
                            Utilities.IndexOfADXString(types[i].BaseType.Name, "ADXClickOnceModule") >= 0)
                        {
                            // invoke DoClickOnceAction
                            MethodInfo oMethod = types[i].BaseType.GetMethod(
                                "DoClickOnceAction",
                                BindingFlags.Instance | BindingFlags.IgnoreCase |
                                BindingFlags.NonPublic | BindingFlags.InvokeMethod);
                            
                            if (oMethod != null)
                            {
                                try
                                {
                                    // Needs a public parameterless constructor; the instance is
                                    // disposed through reflection in the finally block even if the
                                    // invoke throws.
                                    oAddin = Activator.CreateInstance(types[i]);
                                    if (oAddin != null)
                                        oMethod.Invoke(oAddin, args);
                                }
                                finally
                                {
                                    if (oAddin != null)
                                        oAddin.GetType().InvokeMember("Dispose", System.Reflection.BindingFlags.InvokeMethod, null, oAddin, null);
                                }                                
                            }
                        } 
                    }
                }
            }
            catch (Exception E)
            {
                // close progress
                if (closeProgress != null)
                    closeProgress(this, System.EventArgs.Empty);

                // With showExceptions the error dialog is shown and false is returned. Otherwise
                // the exception is wrapped in an ApplicationException with the same message and
                // thrown, so the return below is not reached. The progress callback has already
                // been called in both cases.
                if (showExceptions)
                    DoError(this, E);
                else
                    throw new ApplicationException(E.Message, E);

                return false;
            }
            finally
            {
                if (domain != null)
                    domain.AssemblyResolve -= new System.ResolveEventHandler(AssemblyResolveEventHandler);
            }

            return true;
        }

        /// <summary>
        /// Registers only when dllType compares equal to 'assembly', loading the file from dllPath
        /// with LoadFrom instead of by display name; the hive loop and error handling match
        /// ClickOnceRegistrationService_2.
        /// </summary>
        public bool ClickOnceRegisterForComInterop(bool register, string dllType, string dllPath,
            bool showExceptions, System.EventHandler closeProgress)
        {
            Assembly assembly = null;
            AppDomain domain = null;

            try
            {
                if (Utilities.CompareADXStrings(dllType, "assembly"))
                {
                    domain = AppDomain.CurrentDomain;
                    domain.AssemblyResolve += new System.ResolveEventHandler(AssemblyResolveEventHandler); 
                    assembly = Assembly.LoadFrom(dllPath);

                    bool callOnceMore = false;
                    bool bSystemWow64Supported = true;
                    ADXTargetRegistryHive regHive = ADXTargetRegistryHive.trh32Bits;

                    do
                    {
                        if (register)
                            Utilities.Instance.RegisterAssembly(assembly, true, false, regHive, true);
                        else
                            Utilities.Instance.UnregisterAssembly(assembly, false, regHive, true);

                        if (!callOnceMore)
                        {
                            if (Utilities.CheckSystemWow64Support(ref bSystemWow64Supported))
                            {
                                callOnceMore = true;
                                regHive = ADXTargetRegistryHive.trh64Bits;
                            }
                        }
                        else
                            callOnceMore = false;
                    } while (callOnceMore);
                }
				else if (Utilities.CompareADXStrings(dllType, "dll"))
				{
				}
            }
            catch (Exception E)
            {
                // close progress
                if (closeProgress != null)
                    closeProgress(this, System.EventArgs.Empty);

                if (showExceptions)
                    DoError(this, E);
                else
                    throw new ApplicationException(E.Message, E);

                return false;
            }
            finally
            {
                if (domain != null)
                    domain.AssemblyResolve -= new System.ResolveEventHandler(AssemblyResolveEventHandler);
            }

            return true;
        }
		#endregion

		/// <summary>
		/// Shows a modal error dialog whose heading names the sender's full type name, with the
		/// exception passed along for the details section.
		/// </summary>
		private void DoError(object sender, Exception e)
		{
            const string errCloseMessage = @"The add-in registration fails. See 'Details' section to get more detailed information about the error.";

            ADXExceptionManager.ShowDialog(
                string.Format("{0} error: the setup has fired an exception. ", sender.GetType().FullName),
                errCloseMessage, e, MessageBoxButtons.OK, MessageBoxIcon.Hand, ADXExceptionManager.UserErrorDefaultButton.Default);
		}

        /// <summary>
        /// Static, so the same method can be added and removed across calls and instances. It never
        /// loads anything new: it returns either this assembly or null, which lets the resolution
        /// fail.
        /// </summary>
        public static System.Reflection.Assembly AssemblyResolveEventHandler(object sender, System.ResolveEventArgs args)
        {
            // A failed resolve gets this assembly back only when its simple name was requested.
            Assembly loaderAssembly = typeof(ADXLoaderSupport).Assembly;
            if (string.Equals(new AssemblyName(args.Name).Name, loaderAssembly.GetName().Name, StringComparison.OrdinalIgnoreCase))
                return loaderAssembly;
            return null;
        }
    }
}
