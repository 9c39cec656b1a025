/*
 * Registers and unregisters an Office add-in's COM class and its per-host AddIns registry keys,
 * and can also remove the add-in's command bar and Outlook bar controls. ADXRegister and
 * ADXUnregister reach these steps directly or through UnmanagedCallToRegisterClass. They first
 * choose per-user or machine-wide registry handles, depending on whether the class has a per-user
 * CLSID key. They then follow one of two paths. If an adxloader.dll.manifest beside the assembly
 * holds install data, the static _XML methods are used. Otherwise a module instance is created,
 * reads manifest overrides into its own fields, and does the work itself. On systems where
 * CheckSystemWow64Support reports support, the work runs twice, and every handle is swapped to the
 * other registry view between passes.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections;
using Office = Microsoft.Office.Core;
using System.IO;
using System.Reflection;
using System.Security.Permissions;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Xml;
using System.Diagnostics;
using System.Runtime.Versioning;

using ObroVik.Projects.Common;
using ADXAddIn_Interop;

namespace ObroVik.MSO {
  #region Add-in's module class
  /// <summary>
  /// A base class that contains implementation of add-in proxy's code
  /// </summary>
  public partial class ADXAddinModule: Component, Extensibility.IDTExtensibility2, ICustomTaskPaneConsumer, IRibbonExtensibility, IFormRegionStartup {

    /// <summary>
    /// Returns true only when the manifest exists and loads. The out values keep -1 or null when an
    /// element is missing, empty or not numeric, and callers treat those values as "leave the
    /// current setting".
    /// </summary>
    private bool GetManifestSettings(string manifestFile, out string allUsers, out int hosts, out int behavior) {
      bool result = false;
      allUsers = null;
      hosts = -1;
      behavior = -1;
      if (File.Exists(manifestFile)) {
        try {
          XmlDocument doc = new XmlDocument();
          XmlTextReader reader = null;
          try {
            reader = new XmlTextReader(manifestFile);
            // With a null resolver the reader fetches no external resources, such as DTDs or
            // entities named in the file.
            reader.XmlResolver = null;
            doc.Load(reader);
            // Set right after a good load. Any later exception, such as a missing document
            // element, is caught by the outer catch, which returns false instead.
            result = true;
          } finally {
            if (reader != null) {
              reader.Close();
            }
          }

          XmlElement root = doc.DocumentElement;

          // Only direct children of the root are scanned. If an element appears more than once,
          // the last one wins.
          for (int i = 0; i < root.ChildNodes.Count; i++) {
            XmlNode node = root.ChildNodes[i];
            if (Utilities.CompareADXStrings(node.Name, "assemblyIdentity")) {
              XmlElement tmp = node["supportedApps"];
              if (tmp != null) {
                try {
                  // An empty element has a null FirstChild. The resulting exception is swallowed,
                  // so hosts stays -1. For example, the text "8" gives 8.
                  hosts = Convert.ToInt32((tmp.FirstChild.Value));
                } catch {
                }
              }
              tmp = node["loadBehavior"];
              if (tmp != null) {
                try {
                  behavior = Convert.ToInt32((tmp.FirstChild.Value));
                } catch {
                }
              }
            } else if (Utilities.CompareADXStrings(node.Name, "loaderSettings")) {
              // The raw attribute text is returned. The callers compare it with "administrator"
              // themselves.
              XmlNode attr1 = node.Attributes.GetNamedItem("privileges");
              if (attr1 != null) {
                allUsers = attr1.Value;
              }
            }
          }

        } catch {
          return false;
        }
      }
      return result;
    }

    /// <summary>
    /// Manifest values overwrite adxHostAppSet, loadBehavior and registerForAllUsers before the
    /// loop reads SupportedApps, LoadBehavior and RegisterForAllUsers. A missing manifest leaves
    /// all three as they are.
    /// </summary>
    internal void AddinRegister(ADXRegistry hkcr, ADXRegistry hklm, ADXRegistry hkcu, string pID, Type t, bool isFromVS, bool adminRegistration) {
      // CodeBase is a file URI. LocalPath turns it into a file system path, so the manifest is
      // looked for in the assembly's own folder.
      Uri localUri = new Uri(t.Assembly.CodeBase);
      string manifestPath = Path.Combine(Path.GetDirectoryName(localUri.LocalPath), "adxloader.dll.manifest");

      string allUser;
      int hosts;
      int behavior;
      if (GetManifestSettings(manifestPath, out allUser, out hosts, out behavior)) {
        // A value of -1 means the element was missing or not numeric, so the field keeps its
        // current value.
        if (hosts > -1) {
          this.adxHostAppSet = (ADXOfficeHostApp)hosts;
        }
        if (behavior > -1) {
          this.loadBehavior = (ADXLoadBehavior)behavior;
        }
        if (!string.IsNullOrEmpty(allUser)) {
          this.registerForAllUsers = Utilities.CompareADXStrings(allUser, "administrator");
        }
      }

      // The loop takes num through 1, 2, 4 … 1024, which is eleven single-bit host flags. Keys are
      // written for each bit set in SupportedApps. For example, SupportedApps 5 writes keys for
      // hosts 1 and 4 only.
      for (int num = 1; num <= 1024; num *= 2) {
        if ((this.SupportedApps & ((ADXOfficeHostApp)num)) == (ADXOfficeHostApp)num) {
          //register "user" settings with the add-in's initial start mode
          ADXRegistry loadModeWriter = hkcu;
          // Values are written to HKLM only when the module asks for all users and the
          // registration runs in admin mode. In every other case they go to HKCU.
          if (this.RegisterForAllUsers && adminRegistration) {
            loadModeWriter = hklm;
          }
          // The start mode always goes under hkcu, even when the values below are sent to hklm.
          using (ADXRegistry hkcuLoadModeKey = hkcu.CreateSubKey(ComposeRegKey((ADXOfficeHostApp)num, pID))) {
            if (hkcuLoadModeKey != null) {
              hkcuLoadModeKey.SetValue("ADXStartMode", ADXConstants.adxStartModeNames[0]);
            }
          }

          // register the add-in's load behaviour and friendly name and description
          using (ADXRegistry hkcu_or_hklm = loadModeWriter.CreateSubKey(ComposeRegKey((ADXOfficeHostApp)num, pID))) {
            if (hkcu_or_hklm != null) {
              // An empty AddinName or Description falls back to the runtime type name.
              hkcu_or_hklm.SetValue("FriendlyName", (!string.IsNullOrEmpty(this.AddinName)) ? this.AddinName : this.GetType().Name);
              hkcu_or_hklm.SetValue("Description", (!string.IsNullOrEmpty(this.Description)) ? this.Description : this.GetType().Name);
              hkcu_or_hklm.SetValue("CommandLineSafe", 0);
              // The enum is stored as its integer value.
              hkcu_or_hklm.SetValue("LoadBehavior", (int)this.LoadBehavior);
            }
          }
        }
      }


      ADXTaskPane taskPane = null;
      int num_ = 0;
      // Every task pane that has a ControlProgID gets its control type registered in the same 32-
      // or 64-bit hive that hkcr currently targets.
      while (num_ < this.TaskPanes.Count) {
        taskPane = this.TaskPanes[num_];
        if (!Utilities.IsNullOrEmpty(taskPane.ControlProgID)) {
          this.RegisterTaskPane(taskPane.ControlProgID, hkcr, adminRegistration);
        }
        num_++;
      }

    }

    /// <summary>
    /// ControlProgID is used as a type name in this module's assembly. GetType with throwOnError
    /// true throws when no such type exists, and that exception reaches AddinRegister's caller.
    /// </summary>
    private void RegisterTaskPane(string typeProgID, ADXRegistry hkcr, bool adminRegistration) {
      try {
        Type type = this.GetType().Assembly.GetType(typeProgID, true);
        Utilities.Instance.RegisterType(type, true, adminRegistration, hkcr.TargetRegistryHive, false);
      } finally {
      }
    }

    /// <summary>
    /// True registers and false unregisters. Both use the runtime type of this instance, not
    /// ADXAddinModule itself.
    /// </summary>
    public void UnmanagedCallToRegisterClass(bool mode) {
      if (mode) {
        ADXRegister(this.GetType());
      } else {
        ADXUnregister(this.GetType());
      }
    }

    /// <summary>
    /// The type t must have a ProgIdAttribute and a public parameterless constructor. The instance
    /// it creates must be an ADXAddinModule whenever the non-manifest path runs.
    /// </summary>
    public static void ADXRegister(Type t) {
      bool systemWow64Support = false;
      string progID = string.Empty;
      bool adminRegistration = false;

      ADXAddinModule moduleInstance = null;

      ADXRegistry hklm = null,
                     hkcr = null,
                     hkcu = null;
      try {
        bool checkDefaultRegistryView = true;
        // The flag is passed by ref. When it comes back true, the 32-bit handles are used for the
        // first pass.
        systemWow64Support = Utilities.CheckSystemWow64Support(ref checkDefaultRegistryView);

        // If the class has no CLSID key under HKCU\Software\Classes, the run is treated as
        // machine-wide, and adminRegistration becomes true.
        using (ADXRegistry regClsid = ADXRegistry.CurrentUser.OpenKey("Software\\Classes\\CLSID\\" + t.GUID.ToString("B"), true)) {
          if (regClsid.CurrentKey == null) {
            adminRegistration = true;
          }
        }

        // Admin mode uses HKCR and HKLM. Per-user mode points hkcr at HKCU\Software\Classes, so
        // the same "CLSID\…" subpaths below work in both modes.
        if (adminRegistration) {
          if (checkDefaultRegistryView) {
            hkcu = ADXRegistry.CurrentUser32;
            hkcr = ADXRegistry.ClassesRoot32;
            hklm = ADXRegistry.LocalMachine32;
          } else {
            hkcu = ADXRegistry.CurrentUser64;
            hkcr = ADXRegistry.ClassesRoot64;
            hklm = ADXRegistry.LocalMachine64;
          }
        } else {
          if (checkDefaultRegistryView) {
            hkcu = ADXRegistry.CurrentUser32;
            hklm = ADXRegistry.LocalMachine32;
            hkcr = ADXRegistry.CurrentUser32.OpenSubKey("Software\\Classes", true);
          } else {
            hkcu = ADXRegistry.CurrentUser64;
            hklm = ADXRegistry.LocalMachine64;
            hkcr = ADXRegistry.CurrentUser64.OpenSubKey("Software\\Classes", true);
          }
        }

        string processName = string.Empty;
        // The process name is only read in admin mode. In per-user mode it stays empty, which
        // makes the check at the loop's filter pass.
        if (adminRegistration) {
          processName = Process.GetCurrentProcess().MainModule.ModuleName;
        }

        // The first pass works in the current view. A second pass runs only after SwapPlatform has
        // switched all three handles.
        bool doRepeat = false;
        do {
          bool createInprocServer32Key = false;
          // If the CLSID key is missing, createInprocServer32Key stays false, and registration
          // falls through to the module-instance path.
          using (ADXRegistry regInprocKey = hkcr.OpenSubKey("CLSID\\" + t.GUID.ToString("B"), true)) {
            if (regInprocKey != null) {
              createInprocServer32Key = Utilities.SetInprocServer(regInprocKey, t, "{4BA250A6-8BCA-46A6-982A-F340081187C3}", string.Empty, checkDefaultRegistryView);
            }
          }

          // Add-in keys are skipped when the host process name contains DEVENV, REGADDIN,
          // VCSEXPRESS or VBEXPRESS. The InprocServer step above and the WOW64 step below still
          // run.
          if (processName == string.Empty || (Utilities.IndexOfADXString(processName, "DEVENV") == -1) && (Utilities.IndexOfADXString(processName, "REGADDIN") == -1 && (Utilities.IndexOfADXString(processName, "VCSEXPRESS") == -1) && (Utilities.IndexOfADXString(processName, "VBEXPRESS") == -1))) {
            Attribute[] attibutes = System.Attribute.GetCustomAttributes(t, false);
            // The attribute is matched by full type name. If several match, the last one wins, and
            // an empty progID skips key registration entirely.
            foreach (Attribute attr in attibutes) {
              if (Utilities.CompareADXStrings(attr.GetType().FullName, "System.Runtime.InteropServices.ProgIdAttribute")) {
                progID = ((ProgIdAttribute)attr).Value;
              }
            }
            if (progID != string.Empty) {
              bool xmlManifestMode = false;
              string manifestPath = string.Empty;
              // Manifest mode is used only when SetInprocServer returned true and the manifest has
              // an assemblyIdentity element with children.
              if (createInprocServer32Key) {
                Uri localUri = new Uri(t.Assembly.CodeBase);
                manifestPath = Path.Combine(Path.GetDirectoryName(localUri.LocalPath), "adxloader.dll.manifest");
                xmlManifestMode = IsInstallInfoExists(manifestPath);
              }

              if (xmlManifestMode) {
                AddinRegister_XML(hkcr, hklm, hkcu, progID, manifestPath, false, adminRegistration);
              } else {
                // The instance is created once and reused on the second pass. The finally block
                // disposes it.
                if (moduleInstance == null) {
                  moduleInstance = Activator.CreateInstance(t) as ADXAddinModule;
                }
                moduleInstance.AddinRegister(hkcr, hklm, hkcu, progID, t, false, adminRegistration);
              }
            }
          }

          // After the first pass on a WOW64 system, the type is registered for the opposite hive
          // and the handles are swapped, so the second pass writes the add-in keys into the other
          // view. For example, if hkcr targets 64 bits, RegisterType targets 32 bits, and the
          // second pass then writes into the 32-bit view.
          if (systemWow64Support && !doRepeat) {
            doRepeat = true;

            if (hkcr.TargetRegistryHive == ADXTargetRegistryHive.trh64Bits) {
              Utilities.Instance.RegisterType(t, true, adminRegistration, ADXTargetRegistryHive.trh32Bits, false);
            } else {
              Utilities.Instance.RegisterType(t, true, adminRegistration, ADXTargetRegistryHive.trh64Bits, false);
            }

            if (hkcr != null) {
              hkcr.SwapPlatform();
            }
            if (hklm != null) {
              hklm.SwapPlatform();
            }
            if (hkcu != null) {
              hkcu.SwapPlatform();
            }
          } else {
            doRepeat = false;
          }
        } while (doRepeat);

      } finally {
        if (moduleInstance != null) {
          moduleInstance.Dispose();
        }
        if (hkcr != null) {
          hkcr.Dispose();
        }
        if (hklm != null) {
          hklm.Dispose();
        }
        if (hkcu != null) {
          hkcu.Dispose();
        }
      }
    }

    /// <summary>
    /// Returns true when the root has an assemblyIdentity child with child nodes. A missing file or
    /// any read or parse error returns false.
    /// </summary>
    private static bool IsInstallInfoExists(string manifestFile) {
      if (File.Exists(manifestFile)) {
        try {
          XmlDocument doc = new XmlDocument();
          XmlTextReader reader = null;
          try {
            reader = new XmlTextReader(manifestFile);
            reader.XmlResolver = null;
            doc.Load(reader);
          } finally {
            if (reader != null) {
              reader.Close();
            }
          }

          XmlElement root = doc.DocumentElement;
          for (int i = 0; i < root.ChildNodes.Count; i++) {
            XmlNode node = root.ChildNodes[i];
            if (Utilities.CompareADXStrings(node.Name, "assemblyIdentity") && node.HasChildNodes) {
              return true;
            }
          }
        } catch {
        }
      }
      return false;
    }

    /// <summary>
    /// Every setting comes from the manifest, and no module instance is used. The defaults are load
    /// behavior 0, no hosts, no alerts, empty name and description, and per-user only.
    /// </summary>
    private static void AddinRegister_XML(ADXRegistry hkcr, ADXRegistry hklm, ADXRegistry hkcu, string progID, string manifestFile, bool isFromVS, bool adminRegistration) {
      // load our manifest file
      int loadBehaviorVal = 0;
      int hosts = 0;
      bool displayAlertsVal = false;
      string appName = string.Empty;
      bool allUsers = false;
      string description = string.Empty;
      if (File.Exists(manifestFile)) {
        try {
          XmlDocument doc = new XmlDocument();
          XmlTextReader reader = null;
          try {
            reader = new XmlTextReader(manifestFile);
            reader.XmlResolver = null;
            doc.Load(reader);
          } finally {
            if (reader != null) {
              reader.Close();
            }
          }

          // Only the first assemblyIdentity element is read. Later elements with that name match
          // neither branch.
          bool readOnce = false;
          XmlElement root = doc.DocumentElement;
          for (int i = 0; i < root.ChildNodes.Count; i++) {
            XmlNode node = root.ChildNodes[i];
            if (!readOnce && Utilities.CompareADXStrings(node.Name, "assemblyIdentity")) {
              readOnce = true;
              if (node.HasChildNodes) {
                XmlElement tmp = node["addinName"];
                if ((tmp != null) && tmp.HasChildNodes) {
                  appName = tmp.FirstChild.Value;
                }
                tmp = node["supportedApps"];
                if ((tmp != null) && tmp.HasChildNodes) {
                  try {
                    hosts = Convert.ToInt32(tmp.FirstChild.Value);
                  } catch {
                  }
                }
                tmp = node["displayAlerts"];
                if ((tmp != null) && tmp.HasChildNodes) {
                  // Alerts are turned on only when the text matches "true" under
                  // CompareADXStrings. Any other text leaves them off.
                  displayAlertsVal = Utilities.CompareADXStrings(tmp.FirstChild.Value, "true");
                }
                tmp = node["description"];
                if ((tmp != null) && tmp.HasChildNodes) {
                  description = tmp.FirstChild.Value;
                }
                tmp = node["loadBehavior"];
                if ((tmp != null) && tmp.HasChildNodes) {
                  try {
                    loadBehaviorVal = Convert.ToInt32(tmp.FirstChild.Value);
                  } catch {
                  }
                }
              }
            } else if (Utilities.CompareADXStrings(node.Name, "loaderSettings")) {
              XmlAttribute attr1 = node.Attributes["privileges"];
              if (attr1 != null) {
                allUsers = Utilities.CompareADXStrings(attr1.Value, "administrator");
              }
            }
          }
        } catch {
        }
      }

      // A hosts value of 0 writes no keys at all. That happens when the file or element is
      // missing, or when the value is not numeric.
      if (hosts != 0) {
        for (int num = 1; num <= 1024; num *= 2) {
          if ((hosts & num) == num) {
            // For each selected host that is already running, a warning is shown again and again
            // until GetActiveObject no longer finds it. Registration of that host waits for this.
            if (displayAlertsVal && !isFromVS) {
              // check if the host is running
              string progIdToCheck = ADXConstants.adxOfficeProgIDs[Utilities.IndexOfApp((ADXOfficeHostApp)num)];
              bool stopLoop;
              do {
                stopLoop = true;
                object objectToRelease = null;
                try {
                  // GetActiveObject throws when no instance of the ProgID is running. The
                  // exception is swallowed, the object stays null, and the loop ends.
                  objectToRelease = Marshal.GetActiveObject(progIdToCheck);
                } catch {
                }
                if (objectToRelease != null) {
                  stopLoop = false;
                  // The reference is released at once, so this check does not itself hold the
                  // running host.
                  Marshal.ReleaseComObject(objectToRelease);

                  MessageBox.Show(string.Concat("You have ", ADXConstants.adxOfficeAppNames[Utilities.IndexOfApp((ADXOfficeHostApp)num)], " running at the moment. Please close the application."), appName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
              } while (!stopLoop);
            }

            // register the add-in's load behaviour and friendly name and description
            using (ADXRegistry hkcu_or_hklm = hkcu.CreateSubKey(ComposeRegKey((ADXOfficeHostApp)num, progID))) {
              if (hkcu_or_hklm != null) {
                hkcu_or_hklm.SetValue("FriendlyName", appName);
                hkcu_or_hklm.SetValue("Description", description);
                hkcu_or_hklm.SetValue("CommandLineSafe", 0);
                hkcu_or_hklm.SetValue("ADXStartMode", ADXConstants.adxStartModeNames[0]);
                hkcu_or_hklm.SetValue("LoadBehavior", loadBehaviorVal);
              }
            }

            // only write to HKEY_LOCAL_MACHINE if you want the add-in to load for all users
            if (allUsers && (adminRegistration)) {
              using (ADXRegistry userLocalMachineKey = hklm.CreateSubKey(ComposeRegKey((ADXOfficeHostApp)num, progID))) {
                if (userLocalMachineKey != null) {
                  userLocalMachineKey.SetValue("FriendlyName", appName);
                  userLocalMachineKey.SetValue("Description", description);
                  userLocalMachineKey.SetValue("CommandLineSafe", 0);
                  userLocalMachineKey.SetValue("LoadBehavior", loadBehaviorVal);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// IndexOfApp maps a host flag to its index in adxOfficeAppKeys. MapPoint and Visio are keyed
    /// directly under Software\Microsoft, and every other host under Software\Microsoft\Office. An
    /// empty pID gives a path ending in "AddIns\", which the unregister methods open as the parent
    /// key.
    /// </summary>
    private static string ComposeRegKey(ADXOfficeHostApp host, string pID) {
      int hostIndex = Utilities.IndexOfApp(host);
      // combine host subkeys to get strings like "Software\\Microsoft\\Office\\Word\\Addins\\MyAddin.Register"
      if ((host == ADXOfficeHostApp.ohaMapPoint) || (host == ADXOfficeHostApp.ohaVisio)) {
        return string.Format("Software\\Microsoft\\{0}\\AddIns\\{1}", new object[] { ADXConstants.adxOfficeAppKeys[hostIndex], pID });
      }
      return string.Format("Software\\Microsoft\\Office\\{0}\\AddIns\\{1}", new object[] { ADXConstants.adxOfficeAppKeys[hostIndex], pID });
    }

    /// <summary>
    /// This mirrors AddinRegister. Manifest overrides are applied first, and then the keys named
    /// pID are deleted under each host's AddIns parent.
    /// </summary>
    internal void AddinUnregister(Type t, ADXRegistry hkcr, ADXRegistry hklm, ADXRegistry hkcu, string pID, bool adminRegistration) {
      Uri localUri = new Uri(t.Assembly.CodeBase);
      string manifestPath = Path.Combine(Path.GetDirectoryName(localUri.LocalPath), "adxloader.dll.manifest");

      string allUser;
      int hosts;
      int behavior;
      if (GetManifestSettings(manifestPath, out allUser, out hosts, out behavior)) {
        if (hosts > -1) {
          this.adxHostAppSet = (ADXOfficeHostApp)hosts;
        }
        if (behavior > -1) {
          this.loadBehavior = (ADXLoadBehavior)behavior;
        }
        if (!string.IsNullOrEmpty(allUser)) {
          this.registerForAllUsers = Utilities.CompareADXStrings(allUser, "administrator");
        }
      }


      // Every host bit is visited regardless of SupportedApps, so stale keys for hosts no longer
      // supported are also removed. DeleteSubKey skips a host where the add-in has no key.
      for (int num = 1; num <= 1024; num *= 2) {
        using (ADXRegistry hkcu_ = hkcu.OpenSubKey(ComposeRegKey((ADXOfficeHostApp)num, ""), true)) {
          if (hkcu_ != null) {
            hkcu_.DeleteSubKey(pID, true);
          }
        }

        // HKLM keys are removed only under the same condition that allowed them to be written.
        if (this.RegisterForAllUsers && adminRegistration) {
          using (ADXRegistry hkcu_hklm = hklm.OpenSubKey(ComposeRegKey((ADXOfficeHostApp)num, ""), true)) {
            if (hkcu_hklm != null) {
              hkcu_hklm.DeleteSubKey(pID, true);
            }
          }
        }
      }

      ADXTaskPane taskPane = null;
      int num_ = 0;
      // Every task pane with a ControlProgID has its control type unregistered in the hive that
      // hkcr currently targets.
      while (num_ < this.TaskPanes.Count) {
        taskPane = this.TaskPanes[num_];
        if (!Utilities.IsNullOrEmpty(taskPane.ControlProgID)) {
          this.UnregisterTaskPane(taskPane.ControlProgID, hkcr, adminRegistration);
        }
        num_++;
      }

    }

    /// <summary>
    /// An unknown type name throws TypeLoadException, which reaches AddinUnregister's caller.
    /// </summary>
    private void UnregisterTaskPane(string typeProgID, ADXRegistry hkcr, bool adminRegistration) {
      try {
        Type type = this.GetType().Assembly.GetType(typeProgID, true);
        Utilities.Instance.UnregisterType(type, adminRegistration, hkcr.TargetRegistryHive, false);
      } finally {
      }
    }

    /// <summary>
    /// The hive is chosen the same way as in ADXRegister. The ProgID and the manifest's existence
    /// are worked out once, before the per-view loop.
    /// </summary>
    public static void ADXUnregister(Type t) {
      bool systemWow64Support = false;
      bool adminRegistration = false;

      ADXAddinModule moduleInstance = null;

      ADXRegistry hklm = null,
                     hkcr = null,
                     hkcu = null;
      try {
        bool checkDefaultRegistryView = true;
        systemWow64Support = Utilities.CheckSystemWow64Support(ref checkDefaultRegistryView);

        using (ADXRegistry regClsid = ADXRegistry.CurrentUser.OpenKey("Software\\Classes\\CLSID\\" + t.GUID.ToString("B"), true)) {
          if (regClsid.CurrentKey == null) {
            adminRegistration = true;
          }
        }

        if (adminRegistration) {
          if (checkDefaultRegistryView) {
            hkcu = ADXRegistry.CurrentUser32;
            hkcr = ADXRegistry.ClassesRoot32;
            hklm = ADXRegistry.LocalMachine32;
          } else {
            hkcu = ADXRegistry.CurrentUser64;
            hkcr = ADXRegistry.ClassesRoot64;
            hklm = ADXRegistry.LocalMachine64;
          }
        } else {
          if (checkDefaultRegistryView) {
            hkcu = ADXRegistry.CurrentUser32;
            hklm = ADXRegistry.LocalMachine32;
            hkcr = ADXRegistry.CurrentUser32.OpenSubKey("Software\\Classes", true);
          } else {
            hkcu = ADXRegistry.CurrentUser64;
            hklm = ADXRegistry.LocalMachine64;
            hkcr = ADXRegistry.CurrentUser64.OpenSubKey("Software\\Classes", true);
          }
        }

        Uri localUri = new Uri(t.Assembly.CodeBase);
        string manifestPath = Path.Combine(Path.GetDirectoryName(localUri.LocalPath), "adxloader.dll.manifest");
        bool manifestExists = File.Exists(manifestPath);

        string progID = string.Empty;
        Attribute[] attibutes = System.Attribute.GetCustomAttributes(t, false);
        foreach (Attribute attr in attibutes) {
          if (Utilities.CompareADXStrings(attr.GetType().FullName, "System.Runtime.InteropServices.ProgIdAttribute")) {
            progID = ((ProgIdAttribute)attr).Value;
          }
        }

        // Without a ProgID nothing is removed, including the WOW64 type unregistration at the end
        // of the loop.
        if (progID != string.Empty) {
          string processName = string.Empty;
          if (adminRegistration) {
            processName = Process.GetCurrentProcess().MainModule.ModuleName;
          }

          bool doRepeat = false;
          do {
            if (processName == string.Empty || (Utilities.IndexOfADXString(processName, "DEVENV") == -1) && (Utilities.IndexOfADXString(processName, "REGADDIN") == -1 && (Utilities.IndexOfADXString(processName, "VCSEXPRESS") == -1) && (Utilities.IndexOfADXString(processName, "VBEXPRESS") == -1))) {
              bool xmlManifestMode = false;
              if (manifestExists) {
                xmlManifestMode = IsInstallInfoExists(manifestPath);
              }
              // Controls are removed only on the first pass. They are not tied to a registry view,
              // so a second pass would only repeat the removal.
              if (xmlManifestMode) {
                bool registerForAllUsers = false;
                // registerForAllUsers is filled from the manifest's privileges attribute and then
                // passed on to the controls cleanup.
                AddinUnregister_XML(hkcr, hklm, hkcu, manifestPath, progID, adminRegistration, ref registerForAllUsers);
                if (!doRepeat) {
                  UninstallControls_XML(manifestPath, registerForAllUsers);
                }
              } else {
                if (moduleInstance == null) {
                  moduleInstance = Activator.CreateInstance(t) as ADXAddinModule;
                }

                if (!doRepeat) {
                  moduleInstance.UninstallControls();
                }
                moduleInstance.AddinUnregister(t, hkcr, hklm, hkcu, progID, adminRegistration);
              }
            }

            // Unlike registration, the other-view type unregistration happens at the end of the
            // second pass, after the swap. At that point hkcr.TargetRegistryHive names the swapped
            // view.
            if (systemWow64Support && !doRepeat) {
              doRepeat = true;
              if (hkcr != null) {
                hkcr.SwapPlatform();
              }
              if (hklm != null) {
                hklm.SwapPlatform();
              }
              if (hkcu != null) {
                hkcu.SwapPlatform();
              }
            } else {
              doRepeat = false;
              if (systemWow64Support) {
                Utilities.Instance.UnregisterType(t, adminRegistration, hkcr.TargetRegistryHive, false);
              }
            }
          } while (doRepeat);
        }

      } finally {
        if (moduleInstance != null) {
          moduleInstance.Dispose();
        }
        if (hkcr != null) {
          hkcr.Dispose();
        }
        if (hklm != null) {
          hklm.Dispose();
        }
        if (hkcu != null) {
          hkcu.Dispose();
        }
      }
    }

    /// <summary>
    /// Loading is not wrapped in a catch here. A malformed manifest makes the exception leave
    /// ADXUnregister.
    /// </summary>
    private static void AddinUnregister_XML(ADXRegistry hkcr, ADXRegistry hklm, ADXRegistry hkcu, string manifestFile, string progID, bool adminRegistration, ref bool registerForAllUsers) {
      int hosts = 0;
      registerForAllUsers = false;
      if (File.Exists(manifestFile)) {
        XmlDocument doc = new XmlDocument();
        XmlTextReader reader = null;
        try {
          reader = new XmlTextReader(manifestFile);
          reader.XmlResolver = null;
          doc.Load(reader);
        } finally {
          if (reader != null) {
            reader.Close();
          }
        }

        bool readOnce = false;
        XmlElement root = doc.DocumentElement;
        for (int i = 0; i < root.ChildNodes.Count; i++) {
          XmlNode node = root.ChildNodes[i];
          if (!readOnce && Utilities.CompareADXStrings(node.Name, "assemblyIdentity")) {
            readOnce = true;
            if (node.HasChildNodes) {
              XmlElement tmp = node["supportedApps"];
              if ((tmp != null) && tmp.HasChildNodes) {
                try {
                  hosts = Convert.ToInt32(tmp.FirstChild.Value);
                } catch {
                }
              }
            }
          } else if (Utilities.CompareADXStrings(node.Name, "loaderSettings")) {
            XmlAttribute attr1 = node.Attributes["privileges"];
            if (attr1 != null) {
              registerForAllUsers = Utilities.CompareADXStrings(attr1.Value, "administrator");
            }
          }
        }
      }

      // hosts only acts as an on/off switch. Once it is nonzero, all eleven host bits are cleaned,
      // not just the bits set in hosts.
      if (hosts != 0) {
        for (int num = 1; num <= 1024; num *= 2) {
          using (ADXRegistry regHKCUVersion = hkcu.OpenSubKey(ComposeRegKey((ADXOfficeHostApp)num, ""), true)) {
            if (regHKCUVersion != null) {
              regHKCUVersion.DeleteSubKey(progID, true);
            }
          }

          if (registerForAllUsers && adminRegistration) {
            using (ADXRegistry regHKLMVersion = hklm.OpenSubKey(ComposeRegKey((ADXOfficeHostApp)num, ""), true)) {
              if (regHKLMVersion != null) {
                regHKLMVersion.DeleteSubKey(progID, true);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// A throwaway module is built that holds the command bars, Outlook bar groups and built-in
    /// controls described in the manifest's container element. Its UninstallControls is then called
    /// under the manifest's supported hosts. Any exception, including a missing required attribute,
    /// ends the method quietly.
    /// </summary>
    private static void UninstallControls_XML(string manifestFile, bool registerForAllUsers) {
      if (File.Exists(manifestFile)) {
        SortedList entries = new SortedList();
        try {
          XmlDocument doc = new XmlDocument();
          XmlTextReader reader = null;
          try {
            reader = new XmlTextReader(manifestFile);
            reader.XmlResolver = null;
            doc.Load(reader);
          } finally {
            if (reader != null) {
              reader.Close();
            }
          }

          System.ComponentModel.IContainer mainContainer = null;
          ADXAddinModule moduleInstance = null;
          ADXOfficeHostApp app = ADXOfficeHostApp.ohaUnknown;
          XmlElement root = doc.DocumentElement;
          for (int i = 0; i < root.ChildNodes.Count; i++) {
            XmlNode node = root.ChildNodes[i];
            if (Utilities.CompareADXStrings(node.Name, "assemblyIdentity") && node.HasChildNodes) {
              XmlElement tmp = node["supportedApps"];
              if ((tmp != null) && tmp.HasChildNodes) {
                try {
                  // app stays ohaUnknown when the element is missing or not numeric.
                  app = (ADXOfficeHostApp)Convert.ToInt32(tmp.FirstChild.Value);
                } catch {
                }
              }
              tmp = node["container"];
              if ((tmp != null) && tmp.HasChildNodes) {
                try {
                  // The module and its container are created only when a non-empty container
                  // element exists.
                  moduleInstance = new ADXAddinModule();
                  mainContainer = moduleInstance.GetContainer();
                  for (int j = 0; j < tmp.ChildNodes.Count; j++) {
                    node = tmp.ChildNodes[j];
                    if (Utilities.CompareADXStrings(node.Name, "commandBar")) {
                      ADXCommandBar commandBar = new ADXCommandBar(mainContainer);
                      // The name attribute is required. If it is missing, the exception is handled
                      // by the catch below, which disposes the module and rethrows to the outer
                      // catch that returns.
                      commandBar.CommandBarName = node.Attributes["name"].Value;
                      // Bars are keyed by name, so a later bar with the same name replaces the
                      // earlier entry.
                      entries[commandBar.CommandBarName] = commandBar;
                      try {
                        commandBar.SupportedApps = (ADXOfficeHostApp)Convert.ToInt32(node.Attributes["supportedApps"].Value);
                      } catch {
                      }
                      // Control elements nested under the bar are turned into controls in its
                      // collection, all created in the same container.
                      PopulateCommandBar(node.ChildNodes, commandBar.Controls, mainContainer);
                    } else if (Utilities.CompareADXStrings(node.Name, "olbarShortcutManager")) {
                      ADXOlBarShortcutManager shortcutManager = new ADXOlBarShortcutManager(mainContainer);
                      if (node.HasChildNodes) {
                        // Each child element is a group with a caption, and each grandchild is a
                        // shortcut in that group. Both caption attributes are required.
                        for (int g = 0; g < node.ChildNodes.Count; g++) {
                          XmlNode node1 = node.ChildNodes[g];
                          ADXOlBarGroup grp = new ADXOlBarGroup(mainContainer);
                          grp.Caption = node1.Attributes["caption"].Value;
                          shortcutManager.Groups.Add(grp);

                          if (node1.HasChildNodes) {
                            for (int h = 0; h < node1.ChildNodes.Count; h++) {
                              XmlNode node2 = node1.ChildNodes[h];
                              ADXOlBarShortcut shortcut = new ADXOlBarShortcut(mainContainer);
                              shortcut.Caption = node2.Attributes["caption"].Value;
                              grp.Shortcuts.Add(shortcut);
                            }
                          }
                        }
                      }
                    }
                  }
                  // This second pass runs after every command bar is already in entries. That way
                  // builtInControl elements can refer to a bar defined later in the file.
                  for (int j = 0; j < tmp.ChildNodes.Count; j++) {
                    node = tmp.ChildNodes[j];
                    if (Utilities.CompareADXStrings(node.Name, "builtInControl")) {
                      ADXBuiltInControl builtInControl = new ADXBuiltInControl(mainContainer);
                      builtInControl.DisableStandardAction = true;
                      try {
                        builtInControl.Id = Convert.ToInt32(node.Attributes["id"].Value);
                      } catch {
                      }

                      XmlAttribute attr = node.Attributes["commandBarName"];
                      if (attr != null) {
                        // An unknown commandBarName leaves the control without a CommandBar.
                        ADXCommandBar commandBar = entries[attr.Value] as ADXCommandBar;
                        if (commandBar != null) {
                          builtInControl.CommandBar = commandBar;
                        }
                      }
                    }
                  }
                  // Only the first assemblyIdentity element that has a container is used.
                  break;
                } catch {
                  if (moduleInstance != null) {
                    moduleInstance.Dispose();
                  }
                  throw;
                }
              }
            }
          }

          try {
            // UninstallControls runs only when the container received at least one component. A
            // non-null mainContainer always means moduleInstance was created too.
            if (mainContainer != null && mainContainer.Components.Count > 0) {
              moduleInstance.SupportedApps = app;
              moduleInstance.UninstallControls();
            }
          } finally {
            if (moduleInstance != null) {
              moduleInstance.Dispose();
            }
          }
          return;
        } catch {
          return;
        } finally {
          // The name lookup is cleared on every exit path, including the quiet return after an
          // exception.
          entries.Clear();
        }
      }
    }
  }

  #endregion

} // namespace
