/*
 * Manages one logical task pane that the host shows as a separate COM pane in each window, keyed
 * in a SortedList by a long window ID and holding one adapter per window. Connect registers a new
 * per-window pane and applies the stored dock position, restriction and sizes. The Visible,
 * Height, Width, DockPosition and DockPositionRestrict setters store their value and then push it
 * to every connected instance. The lockUpdates flag is shared with the adapters through
 * ICustomTaskPane.LockUpdates, so visibility writes made here are not recorded a second time when
 * the pane raises its event. Update, IsTaskPaneAdded, DeleteByKey, RemovePaneRegistration and
 * Delete keep the map in step with windows that activate, change or close, and AddinModule must be
 * assigned before any of them run.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Reflection;

// ReSharper disable once CheckNamespace
namespace ObroVik.MSO
{
  /// <summary>
  /// Holds design-time settings in plain fields and runtime state in the instances map. Every
  /// runtime member reads that map, and ICustomTaskPane members are reached through AsCTP.
  /// </summary>
  [ToolboxItem(false)]
  [DesignTimeVisible(false)]
  [ComVisible(false)]
  public class ADXTaskPane : Component, ICustomTaskPane
  {
    /// <summary>
    /// Last requested visibility. Connect passes it to each new instance as that instance's initial
    /// visibility flag.
    /// </summary>
    private bool visible = true;
    private bool disposed = false;
    /// <summary>
    /// Set to true only by a successful Connect. IsConnected lowers it once the map is empty.
    /// </summary>
    private bool isConnectedPane = false;
    private string controlProgID = string.Empty;
    private string title = string.Empty;
    /// <summary>
    /// Zero means not set: Connect applies width and height to a new instance only when they are
    /// above 0.
    /// </summary>
    private int width;
    private int height;
    private ADXCTPDockPosition dockPosition = ADXCTPDockPosition.ctpDockPositionRight;
    private ADXCustomTaskPaneCollection collection = null;
    private ADXOfficeHostApp supportedApps = ADXOfficeHostApp.ohaExcel | ADXOfficeHostApp.ohaWord | ADXOfficeHostApp.ohaOutlook | 
      ADXOfficeHostApp.ohaPowerPoint | ADXOfficeHostApp.ohaAccess | ADXOfficeHostApp.ohaProject | ADXOfficeHostApp.ohaInfoPath;
    private ADXCTPOutlookWindow outlookWindows = ADXCTPOutlookWindow.olExplorers | ADXCTPOutlookWindow.olInspectors;
    /// <summary>
    /// Assigned through ICustomTaskPane.AddinModule. GetWindowID reads HostType from it, so it must
    /// be set before anything computes a window key.
    /// </summary>
    private ADXAddinModule addinModule;
    private ADXCTPDockPositionRestrict dockPositionRestrict = ADXCTPDockPositionRestrict.ctpDockPositionRestrictNone;
    /// <summary>
    /// Maps window keys from GetWindowID to adapter objects. Keys stay in ascending order, so
    /// GetValueList()[0] is always the entry with the smallest key.
    /// </summary>
    protected System.Collections.SortedList instances;
    /// <summary>
    /// Set during internal visibility updates. While it is set, OnVisibleStateChange does not copy
    /// pane visibility into the stored flag, and the adapters' Visible and DockPosition setters do
    /// nothing.
    /// </summary>
    private bool lockUpdates;
    /// <summary>
    /// One guard shared by both events: a handler running for either event stops the other event,
    /// or the same one, from being raised again until it returns.
    /// </summary>
    private bool inUse;

    /// <summary>
    /// Raised from the COM pane's events, with this component as sender and the CustomTaskPane that
    /// fired the event.
    /// </summary>
    public virtual event ADXCustomTaskPane_EventHandler DockPositionStateChange;
    public virtual event ADXCustomTaskPane_EventHandler VisibleStateChange;

    /// <summary>
    /// The container argument is not used; both constructors only create the instances map.
    /// </summary>
    public ADXTaskPane(System.ComponentModel.IContainer container)
    {
      InitializeComponent();
    }

    public ADXTaskPane()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The disposed flag makes sure the pane leaves its collection only once, however many times
    /// Dispose runs. base.Dispose is called on every call.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && !disposed)
      {
        disposed = true;
        if (this.collection != null)
          this.collection.Remove(this);
      } 
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.instances = new SortedList();
    }

    [
    DefaultValue(ADXOfficeHostApp.ohaExcel | ADXOfficeHostApp.ohaWord | ADXOfficeHostApp.ohaOutlook | ADXOfficeHostApp.ohaPowerPoint | ADXOfficeHostApp.ohaAccess | ADXOfficeHostApp.ohaProject | ADXOfficeHostApp.ohaInfoPath),
    Description("Specifies what host applications will be supported by the task pane."),
    Editor("ObroVik.Design.ADXSupportedAppsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"),
    TypeConverter("ObroVik.Design.ADXHostAppSetConvertor, ObroVik.Design.2005"),
    Browsable(true),
    RefreshProperties(RefreshProperties.Repaint)
    ]
    public ADXOfficeHostApp SupportedApps
    {
        get
        {
            return supportedApps;
        }
        set
        {
            supportedApps = value;
        }
    }
    [
    TypeConverter("ObroVik.Design.ADXCTPOutlookWindowsConvertor, ObroVik.Design.2005"),
    Description("Returns or sets the Outlook window types supported by the task pane."),
    Editor("ObroVik.Design.ADXCTPOutlookWindowsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"),
    Browsable(true), DefaultValue(ADXCTPOutlookWindow.olExplorers | ADXCTPOutlookWindow.olInspectors)
    ]
    public ADXCTPOutlookWindow OutlookWindows
    {
        get
        {
            return outlookWindows;
        }
        set
        {
            outlookWindows = value;
        }
    }
    [
    Browsable(true),
    Description("Returns or sets the title of the task pane."), 
    DefaultValue(""),
    Localizable(true)
    ]
    public string Title
    {
      get
      {
        return title;
      }
      set
      {
        title = value;
      }
    }
    [
    Description("Returns or sets a boolean value specifying if the task pane is visible."),
    DefaultValue(true), Browsable(true)
    ]
    public bool Visible
    {
        get
        {
            return visible;
        }
        set
        {
            // Held outside the try so the finally block can release the COM window object fetched
            // in the else branch.
            object activeWindow = null;
            try
            {
                visible = value;
                // The value is always stored. It reaches the panes only when an instance exists
                // and this setter is not already running inside another update.
                if (this.IsConnected && !lockUpdates)
                {
                    lockUpdates = true;
                    // In this mode every window's pane takes the new value, and its stored flag is
                    // set to the same value.
                    if (this.AsCTP.AddinModule.ShowWindowsInTaskbar)
                    {
                        // Each instance has its own try block, so one failing pane does not stop
                        // the rest from being updated.
                        foreach (long key in this.instances.GetKeyList())
                            try
                            {
                                var inst = this.instances[key] as IADXCustomTaskPaneInstanceAdapter;
                                if (inst.VisibleRuntime != value)
                                    inst.VisibleRuntime = value;
                            }
                            catch
                            {
                            }
                    }
                    else
                    {
                        // The host's ActiveWindow is read by late binding through reflection. Its
                        // key tells which window's pane is shown right away.
                        activeWindow = this.AsCTP.AddinModule.HostApplication.GetType().InvokeMember("ActiveWindow",
                            System.Reflection.BindingFlags.GetProperty, null, this.AsCTP.AddinModule.HostApplication, null);
                        long key = GetWindowID(activeWindow, true);
                        foreach (long enumKey in this.instances.GetKeyList())
                        {
                            try
                            {
                                // Panes in other windows are hidden now, but their flag records
                                // the value. Update later applies that flag with ApplyVisibility
                                // when their window becomes current.
                                if (key != enumKey)
                                {
                                    (this.instances[enumKey] as IADXCustomTaskPaneInstanceAdapter).VisibleInternal = false;
                                    (this.instances[enumKey] as IADXCustomTaskPaneInstanceAdapter).Visibility = value;
                                }
                            }
                            catch
                            {
                            }
                        }
                        try
                        {
                            // Only the active window's pane is set to the value at once, and its
                            // flag is updated too.
                            if (this.instances.ContainsKey(key))
                                (this.instances[key] as IADXCustomTaskPaneInstanceAdapter).VisibleRuntime = value;
                        }
                        catch
                        {
                        }
                    }
                }
            }
            finally
            {
                // Clears the guard on every exit path, including when an exception is thrown.
                lockUpdates = false;
                if (activeWindow != null)
                    Marshal.ReleaseComObject(activeWindow);
            }
        }
    }

    [
    Editor("ObroVik.Design.ADXProgIdEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"),
    Description("Specifies a UserControl that is shown as a task pane."), 
    Browsable(true), DefaultValue(null)
    ]
    public string ControlProgID
    {
        get
        {
            return this.controlProgID;
        }
        set
        {
            this.controlProgID = value;
        }
    }
    [
    Browsable(true),
    DefaultValue(0),
    Description("Returns the initial height of a custom task pane (as set at design-time) or sets the height of all task pane instances at run-time. ")
    ]
    public int Height
    {
        get
        {
            return this.height;
        }
        set
        {
            // Negative values are dropped entirely. For example, Height = -5 leaves both the field
            // and the panes unchanged.
            if (value >= 0)
            {
                this.height = value;
                if (this.IsConnected)
                    foreach (long key in this.instances.GetKeyList())
                        try
                        {
                            ADXCustomTaskPaneInstance inst = this.instances[key] as ADXCustomTaskPaneInstance;
                            // The adapter getter returns -1 when reading the pane fails, so a
                            // failed read still leads to a write attempt.
                            if (inst.Height != value)
                                inst.Height = value;
                        }
                        catch
                        {
                        }
            }
        }
    }
    [
	Description("Returns the ADXCustomTaskPaneInstance associated with the specified window."),
	Browsable(false)
    ]
    public ADXCustomTaskPaneInstance this[object window]
    {
        get
        {
			// Key 0 is used when the window is null or not a COM object, or when computing its ID
			// throws.
			long wnd = 0;
			try
			{
				if (window != null && window.GetType().IsCOMObject)
					wnd = GetWindowID(window, true);
			}
			catch
			{
			}
			// With no exact match, the instance with the smallest key is returned. For example,
			// with keys {100, 250} and a window key of 300, the instance at 100 is returned. Null
			// comes back only when the map is empty.
			if (this.instances.ContainsKey(wnd))
				return this.instances[wnd] as ADXCustomTaskPaneInstance;
			else
				if (this.instances.Count > 0)
					return this.instances.GetValueList()[0] as ADXCustomTaskPaneInstance;
			return null;
        }
    }
    [
    Browsable(true),
    DefaultValue(0),
    Description("Returns the initial width of a custom task pane (as set at design-time) or sets the width of all task pane instances at run-time.")
    ]
    public int Width
    {
        get
        {
            return this.width;
        }
        set
        {
            // Same rule as Height: a negative value is neither stored nor applied.
            if (value >= 0)
            {
                this.width = value;
                if (this.IsConnected)
                    foreach (long key in this.instances.GetKeyList())
                        try
                        {
                            ADXCustomTaskPaneInstance inst = this.instances[key] as ADXCustomTaskPaneInstance;
                            if (inst.Width != value)
                                inst.Width = value;
                        }
                        catch
                        {
                        }
            }
        }
    }
    [
    Browsable(true),
    DefaultValue(ADXCTPDockPosition.ctpDockPositionRight),
    Description("Returns the initial dock position of a custom task pane (as set at design-time) or sets the dock position of all task pane instances at run-time.")
    ]
    public ADXCTPDockPosition DockPosition
    {
      get
      {
        return dockPosition;
      }
      set
      {
        dockPosition = value;
        // The adapter's DockPosition setter does nothing while LockUpdates is set, so during a
        // locked update the instances keep their old position even though the field has changed.
        if (this.IsConnected)
            foreach (long key in this.instances.GetKeyList())
                try
                {
                    ADXCustomTaskPaneInstance inst = this.instances[key] as ADXCustomTaskPaneInstance;
                    if (inst.DockPosition != value)
                        inst.DockPosition = value;
                }
                catch
                {
                }
        }
    }
    [
    DefaultValue(ADXCTPDockPositionRestrict.ctpDockPositionRestrictNone),
    Description("Returns the initial dock position restriction of a custom task pane (as set at design-time) or sets the dock position restriction of all task pane instances at run-time."),
    Browsable(true)
    ]
    public ADXCTPDockPositionRestrict DockPositionRestrict
    {
      get
      {
        return dockPositionRestrict;
      }
      set
      {
        dockPositionRestrict = value;
        if (this.IsConnected)
            foreach (long key in this.instances.GetKeyList())
                try
                {
                    ADXCustomTaskPaneInstance inst = this.instances[key] as ADXCustomTaskPaneInstance;
                    if (inst.DockPositionRestrict != value)
                        inst.DockPositionRestrict = value;
                }
                catch
                {
                }
      }
    }
    [
    DefaultValue(false),
    Browsable(false)
    ]
    public bool IsConnected
    {
        get
        {
            // The flag can only go from true to false here. With the map empty it reads false
            // until the next successful Connect sets it again.
            if (this.isConnectedPane)
                this.isConnectedPane = this.instances.Count > 0;
            return this.isConnectedPane;
        }
    }
    [Browsable(false)]
    public ADXCustomTaskPaneCollection Collection
    {
        get
        {
            return collection;
        }
    }
    /// <summary>
    /// Dispose uses this collection to take the pane out of it.
    /// </summary>
    internal void SetCollection(ADXCustomTaskPaneCollection collection)
    {
        this.collection = collection;
    }
    internal ADXAddinModule Module 
    {
        get
        {
            return this.addinModule;
        }
    }
    internal void Delete()
    {
        try
        {
            // Each adapter's Dispose deletes its pane and releases it. Errors are ignored per
            // instance, and the finally block empties the map whatever happened.
            if (this.IsConnected)
                foreach (long key in this.instances.GetKeyList())
                {
                    try
                    {
                        (this.instances[key] as IADXCustomTaskPaneInstanceAdapter).AsDisposable.Dispose();
                    }
                    catch
                    {
                    }
                }
        }
        finally
        {
            this.instances.Clear();
        }
    }
    internal void DeleteByKey(long hwnd)
    {
        try
        {
            // Errors from disposing are swallowed. The entry is removed anyway, and removing a
            // missing key does nothing.
            if (this.instances.Contains(hwnd))
                try
                {
                    (this.instances[hwnd] as IADXCustomTaskPaneInstanceAdapter).AsDisposable.Dispose();
                }
                catch
                {
                }
            this.instances.Remove(hwnd);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Can be overridden to supply another instance type. The default adapter throws when the
    /// pane's content is not a UserControl, and Connect turns that into deleting the pane and
    /// returning null.
    /// </summary>
    protected virtual ADXCustomTaskPaneInstance CreateCustomTaskPaneInstance(object pane, bool state)
    {
      return new ADXCustomTaskPaneInstanceAdapter(this, pane as CustomTaskPane, state);
    }

    /// <summary>
    /// Can be overridden for other pane objects. A null result makes Connect return null without
    /// touching paneObj.
    /// </summary>
    protected virtual CustomTaskPane CastCustomTaskPane(object paneObj) 
    {
        return paneObj as CustomTaskPane;
    }

    /// <summary>
    /// Returns the new instance, or null if the pane could not be cast, the window already has a
    /// pane, or setup failed. In every failure after the cast, the new pane is deleted and its COM
    /// object released.
    /// </summary>
    internal ADXCustomTaskPaneInstance Connect(object paneObj, object window)
    {
        ADXCustomTaskPaneInstance inst = null;
        CustomTaskPane pane = CastCustomTaskPane(paneObj);
        if (pane != null)
        {
            // The key stays 0 when neither the window argument nor the pane's own Window gives an
            // object.
            long wnd = 0;
            try
            {
                if (window != null) 
                    wnd = GetWindowID(window, true);
                else 
                {
                    object winObj = pane.Window;
                    if (winObj != null) 
                    {
                        wnd = GetWindowID(winObj, true);
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(winObj);
                    }
                }
                // One pane per window: a second pane for a key that is already registered is
                // deleted, and the existing instance is kept.
                if (this.instances.ContainsKey(wnd))
                {
                    pane.Delete();
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(pane);
                    return null;
                }
                try
                {
                    // The new instance starts with the component's current Visible value as its
                    // flag.
                    inst = this.CreateCustomTaskPaneInstance(pane, this.visible);
                } 
                catch (Exception ex) 
                {
                    try
                    {
                        pane.Delete();
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(pane);
                    } 
                    catch 
                    {
                    }
                    // The inner catch has already deleted and released the pane. The outer catch
                    // tries again and ignores any failure, so Connect returns null.
                    throw new Exception("Invalid type.", ex);
                }
                // The instance is registered before settings are applied. Height and width are
                // copied only when a positive value was set.
                this.instances[wnd] = inst;
                inst.DockPosition = this.dockPosition;
                inst.DockPositionRestrict = this.dockPositionRestrict;
                if (this.height > 0)
                    inst.Height = this.height;
                if (this.width > 0)
                    inst.Width = this.width;
                // Subscribes this component's handlers to the pane events, so OnVisibleStateChange
                // and OnDockPositionStateChange run for this pane.
                AddEvents(inst as IADXCustomTaskPaneInstanceAdapter);
                // The flag is set last, so IsConnected turns true only after a complete
                // registration.
                this.isConnectedPane = true;
            }
            catch
            {
                try
                {
                    pane.Delete();
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(pane);
                }
                catch
                {
                }
                inst = null;
            }
        }
        return inst;
    }
    protected virtual void AddEvents(IADXCustomTaskPaneInstanceAdapter instance)
    {
        instance.AddEvents(new CustomTaskPaneEvents_DockPositionStateChangeEventHandler(OnDockPositionStateChange),
            new CustomTaskPaneEvents_VisibleStateChangeEventHandler(OnVisibleStateChange));
    }
    /// <summary>
    /// For the ohaPowerPoint host type at major version 14 or higher, the key is the window's HWND.
    /// Otherwise it is the numeric value of the object's IUnknown pointer, which COM identity makes
    /// equal for every reference to the same object. With releaseObject set, the AddRef made by
    /// GetIUnknownForObject is undone, and the number is kept only as a key.
    /// </summary>
    private long GetWindowID(object window, bool releaseObject)
    {
        if (this.addinModule.HostType == ADXOfficeHostApp.ohaPowerPoint && (ObroVik.Projects.Common.Utilities.GetMajorHostVersion(this.addinModule.HostVersion) >= 14))
        {
            return (window as IPPTDocumentWindow).HWND;
        }
        else
        {
            IntPtr ptrWnd = IntPtr.Zero;
            try
            {
                ptrWnd = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(window);
                return ptrWnd.ToInt64();
            }
            finally
            {
                if (ptrWnd != IntPtr.Zero & releaseObject)
                    Marshal.Release(ptrWnd);
            }
        }
    }
    /// <summary>
    /// Returns true only when the window has an entry whose pane still reports the same window. An
    /// entry whose pane reports another window, or whose Window read throws, is disposed and
    /// removed. An entry whose Window is null is removed without being disposed. All three of these
    /// cases return false.
    /// </summary>
    internal bool IsTaskPaneAdded(object parent)
    {
        if (parent != null)
        {
            long key = GetWindowID(parent, true);
            bool result = this.instances.ContainsKey(key);
            if (result)
            {
                // Starts by assuming removal. Only a matching window key clears the removed flag.
                bool changed = false, removed = true;
                var inst = this.instances[key] as ADXCustomTaskPaneInstance;
                try
                {
                    object p = inst.Window;
                    if (p != null)
                    {   
                        if (GetWindowID(p, true) != key)
                            changed = true;
                        else
                            removed = false;
                        Marshal.ReleaseComObject(p);
                    }
                }
                catch
                {
                    changed = true;
                }
                if (removed)
                {
                    try
                    {
                        if (changed)
                            (inst as IADXCustomTaskPaneInstanceAdapter).AsDisposable.Dispose();
                    }
                    catch
                    {
                    }
                    this.instances.Remove(key);
                }
                result = !removed;
            }
            return result;
        }
        else
            return false;
    }
    internal void Update(object window)
    {
        long key = 0;
        try
        {
            // A null window means every instance's stored flag is written back to its pane.
            if (window == null)
            {
                this.lockUpdates = true;
                foreach (long winHwnd in this.instances.GetKeyList())
                    (this.instances[winHwnd] as IADXCustomTaskPaneInstanceAdapter).ApplyVisibility();
            }
            else
            {
                if (this.AsCTP.AddinModule.ShowWindowsInTaskbar)
                {
                    this.lockUpdates = true;
                    key = GetWindowID(window, true);
                    // Loops over a copied key array, so removing broken entries inside the loop
                    // does not upset the loop.
                    foreach (long winHwnd in this.AsCTP.InstancesList)
                    {
                        IADXCustomTaskPaneInstanceAdapter inst = this.instances[winHwnd] as IADXCustomTaskPaneInstanceAdapter;
                        try
                        {
                            // A shown pane gets its flag set to true. A hidden pane whose flag is
                            // true is shown again. A hidden pane whose flag is false stays hidden.
                            bool visLocal = inst.VisibleInternal;
                            if (visLocal)
                                inst.Visibility = visLocal;
                            else
                                if (visLocal != inst.Visibility)
                                    inst.VisibleInternal = inst.Visibility;
                        }
                        catch
                        {
                            // A pane that throws is treated as dead: its COM object is released,
                            // the adapter is disposed and the entry is dropped.
                            inst.ReleasePane();
                            inst.AsDisposable.Dispose();
                            this.instances.Remove(winHwnd);
                        }
                    }
                }
                else
                {
                    this.lockUpdates = true;
                    key = GetWindowID(window, true);
                    // Every other window's pane is hidden without touching its flag. Then the
                    // current window's flag decides whether its own pane is shown.
                    foreach (long winHwnd in this.AsCTP.InstancesList)
                        if (key != winHwnd)
                        {
                            IADXCustomTaskPaneInstanceAdapter inst = this.instances[winHwnd] as IADXCustomTaskPaneInstanceAdapter;
                            try
                            {
                                inst.VisibleInternal = false;
                            }
                            catch
                            {
                                inst.ReleasePane();
                                inst.AsDisposable.Dispose();
                                this.instances.Remove(winHwnd);
                            }
                        }
                    if (this.instances.ContainsKey(key))
                        (this.instances[key] as IADXCustomTaskPaneInstanceAdapter).ApplyVisibility();
                }
            }
        }
        finally
        {
            lockUpdates = false;
        }
    }

    [Browsable(false)]
    public ICustomTaskPane AsCTP
    {
        get
        {
            return this;
        }
    }

    #region ICustomTaskPane Members

    ADXAddinModule ICustomTaskPane.AddinModule
    {
      get
      {
        return this.addinModule;
      }
      set
      {
        this.addinModule = value;
      }
    }

    /// <summary>
    /// Returns a copy of the keys in ascending order, so callers can change the map while they loop
    /// over the result.
    /// </summary>
    long[] ICustomTaskPane.InstancesList
    {
        get
        {
            long[] res = new long[this.instances.GetKeyList().Count];
            this.instances.GetKeyList().CopyTo(res, 0);
            return res;
        }
    }

    /// <summary>
    /// Changes only the stored flag for that window's instance, not the pane itself. An unknown
    /// window, or any error, leaves everything unchanged.
    /// </summary>
    internal void ChangeVisibilityFlag(object window, bool state)
    {
        try
        {
            long key = GetWindowID(window, true);
            if (this.instances.ContainsKey(key))
                (this.instances[key] as IADXCustomTaskPaneInstanceAdapter).Visibility = state;
        }
        catch
        {
        }
    }
    /// <summary>
    /// Adapters set this around their own pane writes. The events those writes fire synchronously
    /// then see it set.
    /// </summary>
    bool ICustomTaskPane.LockUpdates
    {
        get
        {
            return this.lockUpdates;
        }
        set
        {
            this.lockUpdates = value;
        }
    }
    #endregion

    private void OnDockPositionStateChange(CustomTaskPane taskPane)
    {
      // Exceptions from subscribers go to the module's DoError instead of back into the COM event
      // source.
      if (this.DockPositionStateChange != null && !this.inUse)
      {
        this.inUse = true;
        try
        {
          this.DockPositionStateChange(this, taskPane);
        }
        catch (Exception ex)
        {
          this.AsCTP.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
        }
        finally
        {
          this.inUse = false;
        }
      }
      // ReleaseComObject returns the remaining count, and releasing stops once that count is 1 or
      // less. For example, a count of 3 becomes 2 on the first call, which enters the loop, and 1
      // on the second call, which ends it.
      if (Marshal.ReleaseComObject(taskPane) > 1)
      {
          do { } while (Marshal.ReleaseComObject(taskPane) > 1);
      }
    }

    /// <summary>
    /// Finds the instance whose pane has the same IUnknown pointer as the given pane. It then
    /// releases that pane, disposes the adapter and removes the entry.
    /// </summary>
    internal void RemovePaneRegistration(CustomTaskPane pane)
    {
        // -1 marks "not found", so only entries with a non-negative key can match.
        long winHandle = -1;
        long hWindow = 0;
        try
        {
            hWindow = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(pane).ToInt64();
            foreach (long key in this.AsCTP.InstancesList)
            {
                long hWindowLocal = 0;
                try
                {
                    // The extra reference taken by GetIUnknownForObject is released in the finally
                    // block, whether or not the pointers match.
                    hWindowLocal = System.Runtime.InteropServices.Marshal.GetIUnknownForObject((this.instances[key] as IADXCustomTaskPaneInstanceAdapter).CTP).ToInt64();
                    if (hWindow == hWindowLocal)
                    {
                        winHandle = key;
                        break;
                    }
                }
                finally
                {
                    if (hWindowLocal != 0)
                        System.Runtime.InteropServices.Marshal.Release(new IntPtr(hWindowLocal));
                }
            }
            if (winHandle >= 0)
            {
                IADXCustomTaskPaneInstanceAdapter inst = this.instances[winHandle] as IADXCustomTaskPaneInstanceAdapter;
                // ReleasePane clears the adapter's pane field first, so the following Dispose
                // finds no pane and does not call Delete on it.
                inst.ReleasePane();
                inst.AsDisposable.Dispose();
                this.instances.Remove(winHandle);
            }
        }
        catch
        {
        }
        finally
        {
            if (hWindow != 0)
                System.Runtime.InteropServices.Marshal.Release(new System.IntPtr(hWindow));
        }
    }
    /// <summary>
    /// Uses the same pointer-identity lookup as RemovePaneRegistration and copies the pane's actual
    /// Visible value into the matching instance's flag.
    /// </summary>
    private void ChangePaneVisibility(CustomTaskPane pane)
    {
        long winHandle = -1;
        long hWindow = 0;
        try
        {
            hWindow = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(pane).ToInt64();
            foreach (long key in this.AsCTP.InstancesList)
            {
                long hWindowLocal = 0;
                try
                {
                    hWindowLocal = System.Runtime.InteropServices.Marshal.GetIUnknownForObject((this.instances[key] as IADXCustomTaskPaneInstanceAdapter).CTP).ToInt64();
                    if (hWindow == hWindowLocal)
                    {
                        winHandle = key;
                        break;
                    }
                }
                finally
                {
                    if (hWindowLocal != 0)
                        System.Runtime.InteropServices.Marshal.Release(new IntPtr(hWindowLocal));
                }
            }
            if (winHandle >= 0)
                (this.instances[winHandle] as IADXCustomTaskPaneInstanceAdapter).Visibility = pane.Visible;
        }
        catch
        {
        }
        finally
        {
            if (hWindow != 0)
                System.Runtime.InteropServices.Marshal.Release(new System.IntPtr(hWindow));
        }
    }

    private void OnVisibleStateChange(CustomTaskPane taskPane)
    {
        // Only changes that happen outside an internal update are recorded, so Update later
        // restores what the user last chose.
        if (!lockUpdates)
            this.ChangePaneVisibility(taskPane);
        if (this.VisibleStateChange != null && !this.inUse)
        {
            this.inUse = true;
            try
            {
                this.VisibleStateChange(this, taskPane);
            }
            catch (Exception ex)
            {
                this.addinModule.DoError(this, ADXExternalException.Wrap(ex));
            }
            finally
            {
                this.inUse = false;
            }
        }
      if (Marshal.ReleaseComObject(taskPane) > 1)
      {
          do { } while (Marshal.ReleaseComObject(taskPane) > 1);
      }
    }
    /// <summary>
    /// Called by the adapter when its UserControl is disposed. It is passed on only if the module
    /// has been assigned.
    /// </summary>
    protected void DoDisposeContentControl(ADXCustomTaskPaneInstance instance)
    {
        if (this.addinModule != null)
            this.addinModule.DoDisposeContentControl(this, instance);
    }

    [ComVisible(false)]
    public abstract class ADXCustomTaskPaneInstance
    {
        public abstract ADXTaskPane Parent
        {
            get;
        }
        public abstract object Window
        {
            get;
        }
        public abstract object Control
        {
            get;
        }
        public abstract ADXCTPDockPosition DockPosition
        {
            get;
            set;
        }
        public abstract ADXCTPDockPositionRestrict DockPositionRestrict
        {
            get;
            set;
        }
        public abstract int Height
        {
            get;
            set;
        }
        public abstract string Title
        {
            get;
        }
        public abstract bool Visible
        {
            get;
            set;
        }
        public abstract int Width
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Wraps one CustomTaskPane and keeps a stored visibility flag separate from the pane's actual
    /// Visible state.
    /// </summary>
    private class ADXCustomTaskPaneInstanceAdapter : ADXCustomTaskPaneInstance, IADXCustomTaskPaneInstanceAdapter, IDisposable
    {
        private bool disposed;
        private bool disposedControl;
        private ADXTaskPane parent;
        private CustomTaskPane pane;
        /// <summary>
        /// The visibility wanted for this window. ApplyVisibility and Update write it to the pane,
        /// while VisibleInternal changes the pane without touching it.
        /// </summary>
        private bool visibility;
        internal ADXCustomTaskPaneInstanceAdapter(ADXTaskPane parent, CustomTaskPane pane, bool visibility)
        {
            this.parent = parent;
            this.pane = pane;
            this.visibility = visibility;
            // Content that is not a UserControl makes the constructor throw, and the Disposed
            // handler is attached only for UserControl content.
            if (pane.ContentControl is UserControl)
                (pane.ContentControl as UserControl).Disposed += new System.EventHandler(DisposeContentControl);
            else
                throw new System.Runtime.InteropServices.COMException("The 'ContentControl' of the '" + pane.Title + "' task pane doesn't inherit the UserControl class.");
        }
        #region IDisposable Members
        void IDisposable.Dispose()
        {
            // The first call deletes and releases the pane. Later calls only repeat
            // SuppressFinalize.
            if (!this.disposed)
            {
                this.disposed = true;
                this.AsPaneAdapter.Delete();
            }
            System.GC.SuppressFinalize(this);
        }
        #endregion

        #region IADXCustomTaskPaneInstanceAdapter Members
        void IADXCustomTaskPaneInstanceAdapter.AddEvents(object dockPositionStateChange, object visibleStateChange)
        {
            // The object arguments are cast to the pane's delegate types. Passing any other type
            // throws InvalidCastException.
            this.pane.DockPositionStateChange += (CustomTaskPaneEvents_DockPositionStateChangeEventHandler)dockPositionStateChange;
            this.pane.VisibleStateChange += (CustomTaskPaneEvents_VisibleStateChangeEventHandler)visibleStateChange;
        }
        private void DisposeContentControl(object sender, EventArgs e)
        {
            // The disposedControl flag passes the dispose on to the parent at most once.
            if (!disposedControl)
            {
                disposedControl = true;
                this.parent.DoDisposeContentControl(this);
            }
        }
        System.IDisposable IADXCustomTaskPaneInstanceAdapter.AsDisposable
        {
            get
            {
                return this;
            }
        }
        object IADXCustomTaskPaneInstanceAdapter.CTP
        {
            get 
            {
                return this.pane;
            }
        }
        #endregion

        public override ADXTaskPane Parent
        {
            get
            {
                return this.parent;
            }
        }
        public override object Window
        {
            get
            {
                // Returns null when the COM call fails, and IsTaskPaneAdded treats that as a
                // window that has gone.
                try
                {
                    return this.pane.Window;
                }
                catch
                {
                    return null;
                }
            }
        }
        public override object Control
        {
            get
            {
                try
                {
                    return this.pane.ContentControl;
                }
                catch
                {
                    return null;
                }
            }
        }
        public override ADXCTPDockPosition DockPosition
        {
            get
            {
                return this.pane.DockPosition;
            }
            set
            {
                // The write is skipped while the parent is locked; otherwise the parent is locked
                // around it. The getter is not wrapped, so its errors reach the caller.
                if (!this.parent.AsCTP.LockUpdates)
                {
                    this.parent.AsCTP.LockUpdates = true;
                    try
                    {
                        this.pane.DockPosition = value;
                    }
                    finally
                    {
                        this.parent.AsCTP.LockUpdates = false;
                    }
                }
            }
        }
        public override ADXCTPDockPositionRestrict DockPositionRestrict
        {
            get
            {
                try
                {
                    return this.pane.DockPositionRestrict;
                }
                catch
                {
                    return ADXCTPDockPositionRestrict.ctpDockPositionRestrictNone;
                }
            }
            set
            {
                try
                {
                    this.pane.DockPositionRestrict = value;
                }
                catch
                {
                }
            }
        }
        public override int Height
        {
            get
            {
                try
                {
                    return this.pane.Height;
                }
                catch
                {
                    // -1 reports a failed read, and the parent's Height setter then attempts a
                    // write.
                    return -1;
                }
            }
            set
            {
                try
                {
                    this.pane.Height = value;
                }
                catch
                {
                }
            }
        }
        public override string Title
        {
            get
            {
                try
                {
                    return this.pane.Title;
                }
                catch
                {
                    return System.String.Empty;
                }
            }
        }
        public override bool Visible
        {
            get
            {
                try
                {
                    return this.pane.Visible;
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                // The setter is ignored while the parent is locked. The pane event fired by the
                // write therefore skips ChangePaneVisibility. The finally block records the flag
                // even if the write failed.
                if (!this.parent.AsCTP.LockUpdates)
                {
                    this.parent.AsCTP.LockUpdates = true;
                    try
                    {
                        this.pane.Visible = value;
                    }
                    catch
                    {
                    }
                    finally
                    {
                        this.visibility = value;
                        this.parent.AsCTP.LockUpdates = false;
                    }
                }
            }
        }
        bool IADXCustomTaskPaneInstanceAdapter.VisibleInternal
        {
            get
            {
                return this.pane.Visible;
            }
            // Changes only the pane, not the flag. It writes only when the value differs, so no
            // event is raised needlessly.
            set
            {
                if (this.pane.Visible != value)
                    this.pane.Visible = value;
            }
        }
        bool IADXCustomTaskPaneInstanceAdapter.VisibleRuntime
        {
            get
            {
                return this.pane.Visible;
            }
            // Changes the pane and also records the value as the flag. The parent's Visible setter
            // uses it for windows whose panes must take effect right away.
            set
            {
                if (this.pane.Visible != value)
                    this.pane.Visible = value;
                this.visibility = value;
            }
        }
        bool IADXCustomTaskPaneInstanceAdapter.Visibility
        {
            get
            {
                return this.visibility;
            }
            set
            {
                this.visibility = value;
            }
        }
        void IADXCustomTaskPaneInstanceAdapter.ApplyVisibility()
        {
            try
            {
                // Writes the stored flag to the pane through VisibleInternal. Errors are ignored.
                this.AsPaneAdapter.VisibleInternal = this.visibility;
            }
            catch
            {
            }
        }

        public override int Width
        {
            get
            {
                try
                {
                    return this.pane.Width;
                }
                catch
                {
                    return -1;
                }
            }
            set
            {
                try
                {
                    this.pane.Width = value;
                }
                catch
                {
                }
            }
        }

        void IADXCustomTaskPaneInstanceAdapter.ReleasePane()
        {
            try
            {
                if (this.pane != null)
                {
                    // Releases until the runtime wrapper's count reaches zero, and then clears the
                    // field so later Delete or Dispose calls skip the pane.
                    do { } while (Marshal.ReleaseComObject(this.pane) > 0);
                    this.pane = null;
                }
            }
            catch
            {
            }

        }
        void IADXCustomTaskPaneInstanceAdapter.Delete()
        {
            if (this.pane != null)
            {
                try
                {
                    // If Delete throws, the finally block still fully releases the pane and clears
                    // the field, and the exception then reaches the caller.
                    this.pane.Delete();
                }
                finally
                {
                    do { } while (Marshal.ReleaseComObject(this.pane) > 0);
                    this.pane = null;
                }
            }
        }
    
        internal IADXCustomTaskPaneInstanceAdapter AsPaneAdapter
        {
            get
            {
                return this;
            }
        }
    }
    /// <summary>
    /// The contract between the parent and its adapters. It separates three visibility operations:
    /// VisibleInternal changes only the pane, Visibility changes only the flag, and VisibleRuntime
    /// changes both.
    /// </summary>
    [ComVisible(false)]
    public interface IADXCustomTaskPaneInstanceAdapter
    {
        void AddEvents(object dockPositionStateChange, object visibleStateChange);
        System.IDisposable AsDisposable
        {
            get;
        }
        object CTP
        {
            get;
        }
        bool VisibleInternal
        {
            get;
            set;
        }
        bool VisibleRuntime
        {
            get;
            set;
        }
        bool Visibility
        {
            get;
            set;
        }
        void ApplyVisibility();
        void ReleasePane();
        void Delete(); 
    }
  }
}
