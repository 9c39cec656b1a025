/*
 * Hosts an add-in for Excel: the host calls the IDTExtensibility2 methods, which store the
 * application object and raise the module's lifecycle events. Any exception a handler throws is
 * wrapped and passed to DoError, which raises OnError and shows a message box if no handler marks
 * it handled. The static register and unregister methods take the add-in type, pick per-user or
 * classes-root registry views, and add or remove an OPEN value naming its ProgId under each
 * installed version's Options key. When WOW64 is available they run twice, swapping the keys'
 * platform between passes. CVErr turns an error code into a COM error value.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Collections.Generic;
using System.IO;
using System.Security;

#pragma warning disable 1591
namespace ObroVik.MSO {
  /// <summary>
  /// Component root for the designer and a COM-creatable class with a fixed GUID; the host drives
  /// it through IDTExtensibility2, and registration creates a throwaway instance only to reach the
  /// instance helpers that edit the Options keys.
  /// </summary>
  [ToolboxItem(false)]
  [Designer("ObroVik.Design.ExcelAddinModuleDesigner, ObroVik.Design.2005",
                "System.ComponentModel.Design.IRootDesigner, System")]
  [Guid("AB1CAA5E-9924-463c-964C-36CC66EF8AB7")]
  public class ADXExcelAddinModule : Component, Extensibility.IDTExtensibility2 {
    /// <summary>
    /// Set on the first explicit Dispose; nothing else reads it.
    /// </summary>
    private bool disposed = false;

    /// <summary>
    /// Null until OnConnection runs; HostApplication returns whatever the host passed there,
    /// without a cast.
    /// </summary>
    private object applicationObject;
    private ADXConnectMode     connectMode = new ADXConnectMode();
    /// <summary>
    /// Backing delegates for the lifecycle events; the IDTExtensibility2 methods invoke them only
    /// when non-null, so an event with no subscriber is simply skipped.
    /// </summary>
    private ADXEvents_EventHandler addinInitialize;
    private ADXEvents_EventHandler addinStartupComplete;
    private ADXEvents_EventHandler addinFinalize;
    private ADXEvents_EventHandler addinBeginShutdown;

    [Description("Occurs when the add-in is connected to the host application.")]
    [Category("Excel Add-in")]
    public event ADXEvents_EventHandler AddinInitialize {
      // ComVisible(false) on the accessors keeps the add and remove methods out of the COM-visible
      // surface of the class.
      [ComVisible(false)]
      add { addinInitialize += value; }
      [ComVisible(false)]
      remove { addinInitialize -= value; }
    }

    /// <summary>
    /// Invoked by DoError; a handler can set Handled on the event args to suppress the default
    /// message box.
    /// </summary>
    private ADXError_EventHandler onError;

    [Description("Fires when the add-in code generates an exception.")]
    [Category("Excel Add-in")]
    public event ADXError_EventHandler OnError {
      [ComVisible(false)]
      add { onError += value; }
      [ComVisible(false)]
      remove { onError -= value; }
    }

    [Description("Fires when the startup of the host application is complete (after the AddInInitialize event).")]
    [Category("Excel Add-in")]
    public event ADXEvents_EventHandler AddinStartupComplete {
      [ComVisible(false)]
      add { addinStartupComplete += value; }
      [ComVisible(false)]
      remove { addinStartupComplete -= value; }
    }

    [Description("This event fires when the add-in is disconnected from the host application, either programmatically or through the Add-in Manager.")]
    [Category("Excel Add-in")]
    public event ADXEvents_EventHandler AddinFinalize {
      [ComVisible(false)]
      add { addinFinalize += value; }
      [ComVisible(false)]
      remove { addinFinalize -= value; }
    }

    [Description("This event fires before the host application begins its unloading process.")]
    [Category("Excel Add-in")]
    public event ADXEvents_EventHandler AddinBeginShutdown {
      [ComVisible(false)]
      add { addinBeginShutdown += value; }
      [ComVisible(false)]
      remove { addinBeginShutdown -= value; }
    }

    public ADXExcelAddinModule() {
    }
    [Browsable(false)]
    [ComVisible(false)]
    public object HostApplication {
      get { return applicationObject; }
    }
    protected override void Dispose(bool disposing) {   
      // Check to see if Dispose has already been called.
      if (disposing) {
        // If you need to do actions only if explicitly disposed 
        // then place it in this block
        if (!disposed) {
          disposed = true;
        }
      }
      base.Dispose(disposing);
    }
    /// <summary>
    /// Each override only calls the base; ComVisible(false) hides these inherited members from COM
    /// clients.
    /// </summary>
    [ComVisible(false)]
    public override int GetHashCode() {
      return base.GetHashCode();
    }
    [ComVisible(false)]
    public override bool Equals(object obj) {
      return base.Equals(obj);
    }
    [ComVisible(false)]
    public override string ToString() {
      return base.ToString();
    }
    [ComVisible(false)]
    public override System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType) {
      return base.CreateObjRef(requestedType);
    }
    [ComVisible(false)]
    public override object InitializeLifetimeService() {
      return base.InitializeLifetimeService();
    }
    #region Registration
    /// <summary>
    /// Called with the add-in type, it writes registration for the per-user view and, on WOW64
    /// systems, the other view as well. If the type has no ProgIdAttribute, or cannot be created as
    /// this class, no OPEN values are written.
    /// </summary>
    public static void ADXExcelAddinRegister(Type t) {
      bool Wow6432NodeIsAvailable = false;
      string pid = string.Empty;
      bool IsAddinTypeUsed = false;
      ADXExcelAddinModule AutomationObject = null;
      ObroVik.Projects.Common.ADXRegistryKey ClassRootHKKey = null;
      ObroVik.Projects.Common.ADXRegistryKey HKKey = null;     
      ObroVik.Projects.Common.ADXRegistryKey CUKey = null;
      try {
        bool usedCU = true;
        // The helper also sets usedCU through the ref argument, and that choice decides between
        // the 32-bit views and the 64-bit views below.
        Wow6432NodeIsAvailable = ObroVik.Projects.Common.Utilities.CheckSystemWow64Support(ref usedCU);
        ObroVik.Projects.Common.ADXRegistry root = ObroVik.Projects.Common.ADXRegistry.CurrentUser;
        using (ObroVik.Projects.Common.ADXRegistry key =
          root.OpenKey(@"Software\Classes\CLSID\" + t.GUID.ToString("B"), false)) {
          // A missing per-user CLSID key makes the method use the machine-wide classes root; when
          // the key exists, classes are taken from the user's Software\Classes instead.
          if (key.CurrentKey == null) {
            IsAddinTypeUsed = true;
          }
        }
        if (IsAddinTypeUsed) {
          if (usedCU) {
            CUKey = ObroVik.Projects.Common.ADXRegistry.CurrentUser32;
            ClassRootHKKey = ObroVik.Projects.Common.ADXRegistry.ClassesRoot32;
            HKKey = ObroVik.Projects.Common.ADXRegistry.LocalMachine32;
          }
          else {
            CUKey = ObroVik.Projects.Common.ADXRegistry.CurrentUser64;
            ClassRootHKKey = ObroVik.Projects.Common.ADXRegistry.ClassesRoot64;
            HKKey = ObroVik.Projects.Common.ADXRegistry.LocalMachine64;
          }
        }
        else {
          if (usedCU) {
            CUKey = ObroVik.Projects.Common.ADXRegistry.CurrentUser32;
            HKKey = ObroVik.Projects.Common.ADXRegistry.LocalMachine32;
            ClassRootHKKey = ObroVik.Projects.Common.ADXRegistry.CurrentUser32.OpenSubKey(@"Software\Classes", true);
          }
          else {
            CUKey = ObroVik.Projects.Common.ADXRegistry.CurrentUser64;
            HKKey = ObroVik.Projects.Common.ADXRegistry.LocalMachine64;
            ClassRootHKKey = ObroVik.Projects.Common.ADXRegistry.CurrentUser64.OpenSubKey(@"Software\Classes", true);
          }
        }     
        // The match is by attribute type name; if several matched, the last one would win.
        foreach (Attribute attr in t.GetCustomAttributes(false)) {
          if (ObroVik.Projects.Common.Utilities.CompareADXStrings(attr.GetType().FullName, "System.Runtime.InteropServices.ProgIdAttribute")) {
            pid = ((ProgIdAttribute)attr).Value;
          }
        }
        if (pid != string.Empty) {
          // An instance is needed because the Options-key helpers are instance methods; the
          // finally block disposes it.
          AutomationObject =  Activator.CreateInstance(t) as ADXExcelAddinModule;
          if (AutomationObject != null) {
            bool doTwoPass = false;
            do {
              // Unregistering first removes any OPEN value that already names this ProgId, so
              // repeated registration does not stack duplicate entries.
              AutomationObject.AutomationAddinUnregister(pid, CUKey);
              AutomationObject.AutomationAddinRegister(pid, CUKey);
              using (ObroVik.Projects.Common.ADXRegistryKey subKey = 
                      ClassRootHKKey.OpenSubKey(@"CLSID\" + t.GUID.ToString("B"), false)) {
                if (subKey != null) {
                  using (ObroVik.Projects.Common.ADXRegistryKey serverKey = subKey.OpenSubKey("InprocServer32", true)) {
                    if (serverKey != null) {
                        object val = string.Empty;
                        serverKey.GetValue("", ref val);
                        // A bare mscoree.dll default value is rewritten to its full path in the
                        // system folder; any other value is left unchanged.
                        if (ObroVik.Projects.Common.Utilities.CompareADXStrings(val.ToString(), "mscoree.dll")) {
                          serverKey.SetValue("", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "mscoree.dll"));
                        }
                    }
                  }
                }
              }
              // The first pass on a WOW64 system registers the type in the opposite hive, then
              // swaps every key's platform and loops once more; the second pass reaches the else
              // branch and ends the loop, so the body runs at most twice.
              if (Wow6432NodeIsAvailable && doTwoPass == false) {
                doTwoPass = true;
                if (ClassRootHKKey.TargetRegistryHive == ObroVik.Projects.Common.ADXTargetRegistryHive.trh64Bits) {
                  ObroVik.Projects.Common.Utilities.Instance.RegisterType(t, true, IsAddinTypeUsed, ObroVik.Projects.Common.ADXTargetRegistryHive.trh32Bits, false);
                }
                else {
                  ObroVik.Projects.Common.Utilities.Instance.RegisterType(t, true, IsAddinTypeUsed, ObroVik.Projects.Common.ADXTargetRegistryHive.trh64Bits, false);
                }
                if (ClassRootHKKey != null) ClassRootHKKey.SwapPlatform();
                if (HKKey != null) HKKey.SwapPlatform();
                if (CUKey != null) CUKey.SwapPlatform();
              }
              else {
                doTwoPass = false;
              }
            }
            while (doTwoPass);
          }
        }

      }
      finally {
        // The keys come from static properties or OpenSubKey, and all of them are disposed here
        // even when registration throws.
        if (AutomationObject != null) AutomationObject.Dispose();
        if (ClassRootHKKey != null) ClassRootHKKey.Dispose();
        if (HKKey != null) HKKey.Dispose();
        if (CUKey != null) CUKey.Dispose();
      }      
    }
    /// <summary>
    /// Mirrors registration with the same key selection and ProgId lookup, but only removes OPEN
    /// values and, on WOW64, the type registration.
    /// </summary>
    public static void ADXExcelAddinUnregister(Type t) {
      bool Wow6432NodeIsAvailable = false;
      string pid = string.Empty;
      bool IsAddinTypeUsed = false;
      ADXExcelAddinModule AutomationObject = null;
      ObroVik.Projects.Common.ADXRegistryKey ClassRootHKKey = null;
      ObroVik.Projects.Common.ADXRegistryKey HKKey = null;     
      ObroVik.Projects.Common.ADXRegistryKey CUKey = null;
      try {
        bool usedCU = true;
        Wow6432NodeIsAvailable = ObroVik.Projects.Common.Utilities.CheckSystemWow64Support(ref usedCU);
        ObroVik.Projects.Common.ADXRegistry root = ObroVik.Projects.Common.ADXRegistry.CurrentUser;
        using (ObroVik.Projects.Common.ADXRegistry key =
          root.OpenKey(@"Software\Classes\CLSID\" + t.GUID.ToString("B"), false)) {
          if (key.CurrentKey == null) {
            IsAddinTypeUsed = true;
          }
        }
        if (IsAddinTypeUsed) {
          if (usedCU) {
            CUKey = ObroVik.Projects.Common.ADXRegistry.CurrentUser32;
            ClassRootHKKey = ObroVik.Projects.Common.ADXRegistry.ClassesRoot32;
            HKKey = ObroVik.Projects.Common.ADXRegistry.LocalMachine32;
          }
          else {
            CUKey = ObroVik.Projects.Common.ADXRegistry.CurrentUser64;
            ClassRootHKKey = ObroVik.Projects.Common.ADXRegistry.ClassesRoot64;
            HKKey = ObroVik.Projects.Common.ADXRegistry.LocalMachine64;
          }
        }
        else {
          if (usedCU) {
            CUKey = ObroVik.Projects.Common.ADXRegistry.CurrentUser32;
            HKKey = ObroVik.Projects.Common.ADXRegistry.LocalMachine32;
            ClassRootHKKey = ObroVik.Projects.Common.ADXRegistry.CurrentUser32.OpenSubKey(@"Software\Classes", true);
          }
          else {
            CUKey = ObroVik.Projects.Common.ADXRegistry.CurrentUser64;
            HKKey = ObroVik.Projects.Common.ADXRegistry.LocalMachine64;
            ClassRootHKKey = ObroVik.Projects.Common.ADXRegistry.CurrentUser64.OpenSubKey(@"Software\Classes", true);
          }
        }     
        foreach (Attribute attr in t.GetCustomAttributes(false)) {
          if (ObroVik.Projects.Common.Utilities.CompareADXStrings(attr.GetType().FullName, "System.Runtime.InteropServices.ProgIdAttribute")) {
            pid = ((ProgIdAttribute)attr).Value;
          }
        }
        if (pid != string.Empty) {
          AutomationObject = Activator.CreateInstance(t) as ADXExcelAddinModule;
          if (AutomationObject != null) {
            bool doTwoPass = false;
            do {
              AutomationObject.AutomationAddinUnregister(pid, CUKey);
              if (Wow6432NodeIsAvailable && doTwoPass == false) {
                doTwoPass = true;
                if (ClassRootHKKey != null) ClassRootHKKey.SwapPlatform();
                if (HKKey != null) HKKey.SwapPlatform();
                if (CUKey != null) CUKey.SwapPlatform();
              }
              else {
                doTwoPass = false;
                // Runs on the final pass, after the swap, so the hive passed is the one the class
                // key targets at that point.
                if (Wow6432NodeIsAvailable) ObroVik.Projects.Common.Utilities.Instance.UnregisterType(t, IsAddinTypeUsed, ClassRootHKKey.TargetRegistryHive, false);
              }
            }
            while (doTwoPass);
          }
        }
      }
      finally {
        if (AutomationObject != null) AutomationObject.Dispose();
        if (ClassRootHKKey != null) ClassRootHKKey.Dispose();
        if (HKKey != null) HKKey.Dispose();
        if (CUKey != null) CUKey.Dispose();
      }      
    }
    #endregion
    #pragma warning restore 1591
    /// <summary>
    /// GetInstalledExcelVersions yields major version numbers as boxed ints; for version 16 the key
    /// becomes Software\Microsoft\Office\16.0\Excel\Options under HKKey.
    /// </summary>
    internal void AutomationAddinRegister(string pID, ObroVik.Projects.Common.ADXRegistryKey HKKey) {
      ArrayList vers = ObroVik.Projects.Common.Utilities.GetInstalledExcelVersions(false);
      for (int i = 0; i < vers.Count; i++) {
        if ((int)vers[i] >= 10) {       //starting with Excel 2002 (XP) automation add-ins are supported
          RegKey(pID, @"Software\Microsoft\Office\{0}.0\Excel\Options", (int)vers[i], HKKey);
        }
      }
    }
    /// <summary>
    /// Walks the same versions as AutomationAddinRegister, so register and unregister touch the
    /// same set of Options keys.
    /// </summary>
    internal void AutomationAddinUnregister(string pID, ObroVik.Projects.Common.ADXRegistryKey HKKey) {
      ArrayList vers = ObroVik.Projects.Common.Utilities.GetInstalledExcelVersions(false);
      for (int i = 0; i < vers.Count; i++) {
        if ((int)vers[i] >= 10) {        //starting with Excel 2002 (XP) automation add-ins are supported
          UnregKey(pID, @"Software\Microsoft\Office\{0}.0\Excel\Options", (int)vers[i], HKKey);
        }
      }
    }

    /// <summary>
    /// Reads the default value of Excel.Application\CurVer, defaulting to Excel.Application.9, and
    /// parses the text after the last dot: Excel.Application.16 gives 16. A missing key, a text
    /// without a dot or any exception gives 9.
    /// </summary>
    private int GetExcelVersion() {
      try {
        using (ObroVik.Projects.Common.ADXRegistry appkey = ObroVik.Projects.Common.ADXRegistry.ClassesRoot.OpenKey(@"Excel.Application\CurVer", false)) {
          if (appkey.CurrentKey != null) {
            string appVerVal = appkey.CurrentKey.GetValue("", "Excel.Application.9").ToString();
            int val = appVerVal.LastIndexOf(".");
            if (val >= 0) {
              appVerVal = appVerVal.Remove(0, val + 1);
              return Convert.ToInt32(appVerVal);
            }
          }
        }
      }
      catch {
      }
      return 9;
    }
    /// <summary>
    /// Adds one OPEN entry of the form /A "ProgId". A missing Options key means nothing is written.
    /// </summary>
    private void RegKey(string pID, string keyName, int version, ObroVik.Projects.Common.ADXRegistryKey HKKey) {
      using (ObroVik.Projects.Common.ADXRegistryKey OpenKey = HKKey.OpenSubKey(string.Format(keyName, version), true)) {
        if (OpenKey != null) {
          string[] OpenValues = OpenKey.GetValueNames();
          // Sorting puts the OPEN-prefixed names in order, so the loop keeps the index of the last
          // one in sort order.
          Array.Sort(OpenValues);
          int iExist = -1;
          for (int i = 0; i < OpenValues.Length; i++) {
            if (ObroVik.Projects.Common.Utilities.IndexOfADXString(OpenValues[i], "OPEN") == 0) {
              iExist = i;
            }
          }
          // With no OPEN value yet, the plain name is used.
          if (iExist == -1) {
            OpenKey.SetValue("OPEN", "/A \"" + pID + "\"");
            return;
          }
          // If only OPEN exists, the next name is OPEN1.
          if (ObroVik.Projects.Common.Utilities.CompareADXStrings(OpenValues[iExist], "OPEN")) {
            OpenKey.SetValue("OPEN1", "/A \"" + pID + "\"");
            return;
          }
          // Strips the four-letter prefix and parses the rest: with OPEN, OPEN1 and OPEN2 present
          // the last is OPEN2, j is 2 and OPEN3 is written. The suffix must be numeric, otherwise
          // Convert.ToInt32 throws.
          int j = Convert.ToInt32(OpenValues[iExist].Remove(0, 4));
          OpenKey.SetValue("OPEN" + (j + 1).ToString(), "/A \"" + pID + "\"");
        }
      }
    }
    /// <summary>
    /// Deletes every OPEN-prefixed value, dropping those whose data contains pID, then rewrites the
    /// survivors in sorted order as OPEN, OPEN1, OPEN2 and so on. Example: OPEN=/A "X", OPEN1=/A
    /// "P", OPEN2=/A "Y" with pID P leaves OPEN=/A "X", OPEN1=/A "Y".
    /// </summary>
    private void UnregKey(string pID, string keyName, int version, ObroVik.Projects.Common.ADXRegistryKey HKKey) {
      using (ObroVik.Projects.Common.ADXRegistryKey OpenKey = HKKey.OpenSubKey(string.Format(keyName, version), true)) {
        if (OpenKey != null) {
          string[] OpenValues = OpenKey.GetValueNames();
          Array.Sort(OpenValues);
          ArrayList OpenData = new ArrayList();
          for (int i = 0; i < OpenValues.Length; i++) {
            if (ObroVik.Projects.Common.Utilities.IndexOfADXString(OpenValues[i], "OPEN") == 0) {
              object val = string.Empty;
              OpenKey.GetValue(OpenValues[i], ref val);
              // A substring test, so any value whose data merely contains pID is dropped too.
              if (ObroVik.Projects.Common.Utilities.IndexOfADXString(val.ToString(), pID) >= 0) {
                OpenKey.DeleteValue(OpenValues[i]);
              }
              else {
                OpenData.Add(val.ToString());
                OpenKey.DeleteValue(OpenValues[i]);
              }
            }
          }
          // Renumbering from OPEN keeps the names contiguous after entries in the middle were
          // removed.
          if (OpenData.Count > 0) {
            for (int i = 0; i < OpenData.Count; i++) {
              string valName;
              if (i == 0) {
                valName = "OPEN";
              }
              else {
                valName = "OPEN" + i.ToString();
              }
              OpenKey.SetValue(valName, OpenData[i].ToString());
            }
          }
        }
      }
    }
    /// <summary>
    /// Receives the wrapped exceptions from the lifecycle methods, so they never reach the host.
    /// </summary>
    internal void DoError(Exception e) {
      ADXErrorEventArgs errEventArgs = new ADXErrorEventArgs(e);
      if (onError != null) {
        onError(errEventArgs);
      }
      // The message box title is the exception's Source, and the text starts with the runtime type
      // name of the module.
      if (!errEventArgs.Handled)
        System.Windows.Forms.MessageBox.Show(string.Format("{0} error: the add-in has fired an exception. ", this.GetType().Name) + ((Exception)e).Message,
          ((Exception)e).Source, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
    }
    #region IDTExtensibility2 Members
    /// <summary>
    /// Stores the host object before raising AddinInitialize, so handlers can already read
    /// HostApplication.
    /// </summary>
    void Extensibility.IDTExtensibility2.OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst, ref Array custom) {
      applicationObject = application;
      this.connectMode = (ADXConnectMode)connectMode;
      if (addinInitialize != null) {
        try {
          addinInitialize(this, EventArgs.Empty);
        }
        catch (Exception ex) {
          this.DoError(ADXExternalException.Wrap(ex));
        }
      }
    }

    void Extensibility.IDTExtensibility2.OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref Array custom) {
      // When the host shuts down it calls OnBeginShutdown itself, and this branch is skipped, so
      // AddinFinalize does not fire here. For any other disconnect, AddinBeginShutdown is raised
      // first and AddinFinalize after it.
      if (disconnectMode != Extensibility.ext_DisconnectMode.ext_dm_HostShutdown) {
        ((Extensibility.IDTExtensibility2)this).OnBeginShutdown(ref custom);
        if (addinFinalize != null) {
          try {
            addinFinalize(this, EventArgs.Empty);
          }
          catch (Exception ex) {
            this.DoError(ADXExternalException.Wrap(ex));
          }
        }
      }
    }

    /// <summary>
    /// Left empty; changes to the host's add-in list raise no event.
    /// </summary>
    void Extensibility.IDTExtensibility2.OnAddInsUpdate(ref Array custom) {
    }

    /// <summary>
    /// Fires AddinStartupComplete once the host reports its startup has finished, which follows
    /// OnConnection.
    /// </summary>
    void Extensibility.IDTExtensibility2.OnStartupComplete(ref Array custom) {
      if (addinStartupComplete != null) {
        try {
          addinStartupComplete(this, EventArgs.Empty);
        }
        catch (Exception ex) {
          this.DoError(ADXExternalException.Wrap(ex));
        }
      }
    }

    void Extensibility.IDTExtensibility2.OnBeginShutdown(ref Array custom) {
      if (addinBeginShutdown != null) {
        try {
          addinBeginShutdown(this, EventArgs.Empty);
        }
        catch (Exception ex) {
          this.DoError(ADXExternalException.Wrap(ex));
        }
      }
    }
    #endregion
    public object CVErr(ADXxlCVError xlError) {
      // ErrorWrapper marshals as a COM error value. The fixed high bits are combined with the
      // code, so an xlError of 2007 gives 0x800A07D7.
      return new ErrorWrapper(unchecked((int)0x800A0000) | (int)xlError);
    }
  }   
}
