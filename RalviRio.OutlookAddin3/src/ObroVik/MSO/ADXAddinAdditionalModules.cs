/*
 * Groups the command bars and ribbon controls of an add-in, plus an item component that links one
 * such module into a collection. A subclass supplies the container through GetContainer.
 * InitializeComponents reads that container and fills three sorted tables: command bars by
 * container position, command bars by bar name, and ribbon controls by Id. The lookup methods read
 * only those tables, so InitializeComponents must run before them. The COM registration functions
 * choose 32- or 64-bit registry views, depending on the platform and on whether the class key
 * exists under the current user, and on WOW64 systems they run a second pass for the other
 * platform.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using ObroVik.Projects.Common;

namespace ObroVik.MSO {
  #region ADXAddinAdditionalModule
  [Guid("987EF6B9-91B0-4717-B6D8-5EE5AC658FD1")]
  [ToolboxItem(false), Designer("ObroVik.Design.AddinContainerDesigner, ObroVik.Design.2005", typeof(System.ComponentModel.Design.IRootDesigner))]
  public class ADXAddinAdditionalModule : System.ComponentModel.Component {
    /// <summary>
    /// Set on the first disposing call, so a later Dispose(true) skips the cleanup and only reaches
    /// the base call.
    /// </summary>
    private bool disposed;
    private string description = "";
    private string moduleName = "";
    /// <summary>
    /// Holds the container read by InitializeComponents; while it is null, the lookup methods
    /// return null or -1.
    /// </summary>
    private System.ComponentModel.IContainer adxComponents;
    /// <summary>
    /// Keyed by CommandBarName; if two bars share a name, the later one in the container replaces
    /// the earlier one.
    /// </summary>
    private SortedList cmdByName;
    /// <summary>
    /// Keyed by the bar's position in the container, so its ascending key order follows container
    /// order.
    /// </summary>
    private SortedList cmdByIndex;
    /// <summary>
    /// Keyed by ribbon control Id; if two controls share an Id, the later one replaces the earlier
    /// one.
    /// </summary>
    private SortedList allRibbonControls;
    private ADXAddinModule mainModule;

    public ADXAddinAdditionalModule() : base() {
      InitializeComponent();
    }
    /// <summary>
    /// Component.Dispose() calls Dispose(true), so the finalizer runs the same disposing branch as
    /// an explicit Dispose.
    /// </summary>
    ~ADXAddinAdditionalModule(){
      base.Dispose();
    }
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (!disposed) {
          disposed = true;
          if (cmdByIndex != null) {
            cmdByIndex.Clear();
          }
          if (cmdByName != null) {
            cmdByName.Clear();
          }
          if (allRibbonControls != null) {
            allRibbonControls.Clear();
          }
          // Each pass removes and disposes whatever component is currently first, until the
          // container is empty; exceptions from one component are swallowed so the rest still get
          // removed, and the container itself is disposed last.
          if (GetContainer() != null) {
            while (GetContainer().Components.Count > 0) {
              try {
                System.ComponentModel.IComponent component = GetContainer().Components[0];
                GetContainer().Remove(component);
                component.Dispose();
              }
              catch {}
            }
            GetContainer().Dispose();
          }
        }
      }
      base.Dispose(disposing);
    }
    
    private void InitializeComponent() {
    }
    
    /// <summary>
    /// Each call replaces the three tables with new ones, so they reflect only the container's
    /// current contents.
    /// </summary>
    internal virtual void InitializeComponents() {
      adxComponents = GetContainer();
      this.cmdByName = new SortedList();
      this.cmdByIndex = new SortedList();
      this.allRibbonControls = new SortedList();
      if (adxComponents != null) {
        IADXRibbonComponent irc = null;
        for (int i = 0; i < adxComponents.Components.Count; ++i) {
          System.ComponentModel.IComponent component = adxComponents.Components[i];
          // For example, a container holding [bar A, ribbon tab, bar B] stores keys 0 and 2 in
          // cmdByIndex, so CommandBars(1) later returns bar B.
          if (component is ObroVik.MSO.ADXCommandBar) {
            this.cmdByIndex[i] = component;
            this.cmdByName[(component as ObroVik.MSO.ADXCommandBar).CommandBarName] = component;
          }
          else {
            if (component is IADXRibbonComponent) {
              irc = component as IADXRibbonComponent;
              // Quick access toolbars, ribbon commands and controls with an empty Id are left out,
              // so FindRibbonControl cannot return them.
              if (!(irc is ADXRibbonQuickAccessToolbar) && !(irc is ADXRibbonCommand) && (irc.Id != string.Empty)) {
                this.allRibbonControls[irc.Id] = irc;
              }
            }
          }
        }
      }
    }

    [RefreshProperties(RefreshProperties.Repaint), Localizable(true), DefaultValue("")]
    [Browsable(true), Description("Returns the additional module description.")]
    public string Description {
      get {
        return this.description;
      }
      set {
        this.description = value;
      }
    }

    [RefreshProperties(RefreshProperties.Repaint), Localizable(true), DefaultValue("")]
    [Browsable(true), Description("Returns the additional module name.")]
    public string ModuleName {
      get {
        return this.moduleName;
      }
      set {
        // A null or empty value is ignored and the previous name is kept.
        if (value != string.Empty && value != null) {
          this.moduleName = value;
        }
      }
    }

    [Browsable(false), Description("Returns the add-in module instance.")]
    public ObroVik.MSO.ADXAddinModule MainModule {
      get {
        return this.mainModule;
      }
    }

    /// <summary>
    /// The base version returns null, so the tables stay empty and Dispose has no container to
    /// empty unless a subclass overrides this.
    /// </summary>
    public virtual System.ComponentModel.IContainer GetContainer() {
      return null;
    }

    [Browsable(false)]
    public int CommandBarsCount {
      get {
        // Counts only the bars indexed by the last InitializeComponents call.
        return this.cmdByIndex.Count;
      }
    }

    public ObroVik.MSO.ADXCommandBar CommandBars(int index){
      // The index is the bar's position in the sorted table, from 0 to Count-1, so gaps in the
      // keys do not matter.
      if ((this.adxComponents != null) && (index >= 0) && (index < this.cmdByIndex.Count)) {
        return this.cmdByIndex.GetByIndex(index) as ObroVik.MSO.ADXCommandBar;
      }
      return null;
    }

    /// <summary>
    /// Finds the bar by name, then its position; an unknown name yields a null bar, which
    /// CommandBarIndexOf turns into -1.
    /// </summary>
    public int CommandBarIndexByName(string commandBarName) {
      if ((this.adxComponents != null) && (commandBarName != string.Empty)) {
        return this.CommandBarIndexOf(this.cmdByName[commandBarName] as ObroVik.MSO.ADXCommandBar);
      }
      return -1;
    }

    public ObroVik.MSO.ADXCommandBar CommandBarByName(string commandBarName) {
      if ((this.adxComponents != null) && (commandBarName != string.Empty)) {
        return this.cmdByName[commandBarName] as ObroVik.MSO.ADXCommandBar;
      }
      return null;
    }

    /// <summary>
    /// Uses Equals on each stored bar and returns the first position that matches.
    /// </summary>
    public int CommandBarIndexOf(ObroVik.MSO.ADXCommandBar commandBar) {
      if ((this.adxComponents != null) && (commandBar != null)) {
        for (int i = 0; i < this.cmdByIndex.Count; ++i ){
          // This walks the positions 0..Count-1 of the sorted table, matching CommandBars(index).
          if (this.cmdByIndex.GetByIndex(i).Equals(commandBar)) {
            return i;
          }
        }

      }
      return -1;
    }

    /// <summary>
    /// An unknown id returns null, because SortedList's indexer returns null for a missing key.
    /// </summary>
    public object FindRibbonControl(string id) {
      return this.allRibbonControls[id];
    }

    /// <summary>
    /// Scans controls in ascending Id order and returns the first whose Tag matches, or null if
    /// none does.
    /// </summary>
    public object FindRibbonControl(int tag) {
      IList values = this.allRibbonControls.GetValueList();
      foreach (IADXRibbonComponent irc in values) {
        if (irc.Tag == tag) {
          return irc;
        }
      }
      return null;
    }

    /// <summary>
    /// Only stores the reference that MainModule returns; this class does not call it itself.
    /// </summary>
    internal virtual void SetMainModule(ObroVik.MSO.ADXAddinModule module) {
      this.mainModule = module;
    }

    [ComRegisterFunction()]
    public static void RegisterModuleInternal(Type t) {
      bool bSwap = false;
      bool bIsInstalled = false;
      ADXRegistry regLM = null;
      ADXRegistry regCU_CR = null;
      ADXRegistry regCU2 = null;
      try {
        bool using64 = true;
        // The return value decides whether a second pass for the other platform runs, and using64
        // decides which registry views are opened first.
        bSwap = Utilities.CheckSystemWow64Support(ref using64);
        using (ADXRegistry regCU = ADXRegistry.CurrentUser.OpenKey(@"Software\Classes\CLSID\" + t.GUID.ToString("B"), true)) {
          // bIsInstalled is true when the class key is missing under the current user; in that
          // case the ClassesRoot views are used instead of the current user's Software\Classes
          // key.
          if (regCU.CurrentKey == null) {
            bIsInstalled = true;
          }
        }
        if (bIsInstalled) {
          if (using64) {
            regCU2 = ADXRegistry.CurrentUser32;
            regCU_CR = ADXRegistry.ClassesRoot32;
            regLM = ADXRegistry.LocalMachine32;
          }
          else {
            regCU2 = ADXRegistry.CurrentUser64;
            regCU_CR = ADXRegistry.ClassesRoot64;
            regLM = ADXRegistry.LocalMachine64;
          }
        }
        else if (using64) {
          regCU2 = ADXRegistry.CurrentUser32;
          regLM = ADXRegistry.LocalMachine32;
          regCU_CR = ADXRegistry.CurrentUser32.OpenSubKey(@"Software\Classes", true);
        }
        else {
          regCU2 = ADXRegistry.CurrentUser64;
          regLM = ADXRegistry.LocalMachine64;
          regCU_CR = ADXRegistry.CurrentUser64.OpenSubKey(@"Software\Classes", true);
        }
        // With bSwap true, the first pass registers the type for the hive opposite to regCU_CR's
        // and swaps all three views, and the second pass stops the loop. With bSwap false, the
        // body runs once, takes the else branch and registers nothing here.
        bool doSwap = false;
        do {
          if (bSwap && !doSwap) {
            doSwap = true;
            if (regCU_CR.TargetRegistryHive == ADXTargetRegistryHive.trh64Bits)
              Utilities.Instance.RegisterType(t, true, bIsInstalled, ADXTargetRegistryHive.trh32Bits, false);
            else
              Utilities.Instance.RegisterType(t, true, bIsInstalled, ADXTargetRegistryHive.trh64Bits, false);
            if (regCU_CR != null)
              regCU_CR.SwapPlatform();
            if (regLM != null)
              regLM.SwapPlatform();
            if (regCU2 != null)
              regCU2.SwapPlatform();
          }
          else {
            doSwap = false;
          }
        }
        while (doSwap);
      }
      finally {
        // The views are disposed whether or not registration threw.
        if (regCU_CR != null) {
          regCU_CR.Dispose();
        }
        if (regLM != null) {
          regLM.Dispose();
        }
        if (regCU2 != null) {
          regCU2.Dispose();
        }
      }
    }

    [ComUnregisterFunction()]
    public static void UnregisterModuleInternal(Type t) {
      bool bSwap = false;
      bool bIsInstalled = false;
      ADXRegistry regLM = null;
      ADXRegistry regCU_CR = null;
      ADXRegistry regCU2 = null;
      try {
        bool using64 = true;
        bSwap = Utilities.CheckSystemWow64Support(ref using64);
        using (ADXRegistry regCU = ADXRegistry.CurrentUser.OpenKey(@"Software\Classes\CLSID\" + t.GUID.ToString("B"), true)) {
          if (regCU.CurrentKey == null) {
            bIsInstalled = true;
          }
        }
        if (bIsInstalled) {
          if (using64) {
            regCU2 = ADXRegistry.CurrentUser32;
            regCU_CR = ADXRegistry.ClassesRoot32;
            regLM = ADXRegistry.LocalMachine32;
          }
          else {
            regCU2 = ADXRegistry.CurrentUser64;
            regCU_CR = ADXRegistry.ClassesRoot64;
            regLM = ADXRegistry.LocalMachine64;
          }
        }
        else if (using64) {
          regCU2 = ADXRegistry.CurrentUser32;
          regLM = ADXRegistry.LocalMachine32;
          regCU_CR = ADXRegistry.CurrentUser32.OpenSubKey(@"Software\Classes", true);
        }
        else {
          regCU2 = ADXRegistry.CurrentUser64;
          regLM = ADXRegistry.LocalMachine64;
          regCU_CR = ADXRegistry.CurrentUser64.OpenSubKey(@"Software\Classes", true);
        }
        // With bSwap true, the first pass swaps the three views and the second pass unregisters
        // the type for the hive regCU_CR targets after the swap. With bSwap false, the body runs
        // once and unregisters nothing.
        bool doSwap = false;
        do {
          if (bSwap && !doSwap) {
            doSwap = true;
            if (regCU_CR != null)
              regCU_CR.SwapPlatform();
            if (regLM != null)
              regLM.SwapPlatform();
            if (regCU2 != null)
              regCU2.SwapPlatform();
          }
          else {
            doSwap = false;
            if (bSwap)
              Utilities.Instance.UnregisterType(t, bIsInstalled, regCU_CR.TargetRegistryHive, false);
          }
        }
        while (doSwap);
      }
      finally {
        if (regCU_CR != null) {
          regCU_CR.Dispose();
        }
        if (regLM != null) {
          regLM.Dispose();
        }
        if (regCU2 != null) {
          regCU2.Dispose();
        }
      }
    }

  }
  #endregion

  #region ADXAddinAdditionalModuleItem
  /// <summary>
  /// Holds one additional module's ProgID and enabled flag, together with the module instance and
  /// the owning collection, which are attached through the internal setters.
  /// </summary>
  [ComVisible(false), DesignTimeVisible(false), ToolboxItem(false)]
  public sealed class ADXAddinAdditionalModuleItem : System.ComponentModel.Component {
    private bool disposed;
    private string moduleProgId = string.Empty;
    private bool enabled = true;
    private ADXAddinAdditionalModuleCollection collection;
    private ObroVik.MSO.ADXAddinAdditionalModule module;

    public ADXAddinAdditionalModuleItem(System.ComponentModel.IContainer container) : base() {
      InitializeComponent();
    }
    public ADXAddinAdditionalModuleItem() : base() {
      InitializeComponent();
    }
    protected override void Dispose(bool disposing) {
      if (disposing) {
        // The item removes itself from its collection before disposing its module, and the flag
        // makes any later Dispose(true) skip both steps.
        if (!disposed) {
          disposed = true;
          if (this.collection != null) {
            this.collection.Remove(this);
          }
          if (this.module != null) {
            this.module.Dispose();
          }
        }
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
    }

    [Description("Returns the ProgID of the additional module.")]
    [Editor("ObroVik.Design.ADXProgIdEditor, ObroVik.Design.2005", typeof(System.Drawing.Design.UITypeEditor))]
    [DefaultValue(""), TypeConverter("ObroVik.Design.ADXForCheckingPurposesConverter, ObroVik.Design.2005"), Browsable(true)]
    public string ModuleProgID {
      get {
        return moduleProgId;
      }
      // Any value is stored as given, including null or an empty string.
      set {
        moduleProgId = value;
      }
    }

    [DefaultValue(true), Browsable(true), Description("Returns or sets whether the module is used.")]
    public bool Enabled {
      get {
        return enabled;
      }
      set {
        enabled = value;
      }
    }

    [Browsable(false)]
    public ObroVik.MSO.ADXAddinAdditionalModule Module {
      get {
        return module;
      }
    }

    /// <summary>
    /// The item owns this module: disposing the item also disposes the module.
    /// </summary>
    internal void SetModule(ObroVik.MSO.ADXAddinAdditionalModule module) {
      this.module = module;
    }

    [Browsable(false)]
    public ADXAddinAdditionalModuleCollection Collection {
      get {
        return collection;
      }
    }

    /// <summary>
    /// Stored so that Dispose can remove the item from this collection.
    /// </summary>
    internal void SetCollection(ADXAddinAdditionalModuleCollection collection) {
      this.collection = collection;
    }

  }
  #endregion

}
