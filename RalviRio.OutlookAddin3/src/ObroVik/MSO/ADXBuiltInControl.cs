/*
 * Wraps a built-in Office command bar control so the add-in can observe, and optionally suppress,
 * its standard action. Assigning ControlObj releases any previously held control and subscribes to
 * the new control's button Click or combo-box Change COM event. The handlers walk up the control's
 * parent chain to decide whether to raise Action or ActionEx, report subscriber exceptions through
 * the add-in module, and release the COM argument. For buttons, DisableStandardAction or a
 * cancelled ActionEx sets the handled flag the host reads back. Uninstall finds the control again
 * by Id and calls Reset on it when the standard action was disabled.
 */
using System;
using System.Runtime.InteropServices;

namespace ObroVik.MSO {

	[System.ComponentModel.DesignTimeVisible(true)]
  [System.Runtime.InteropServices.ComVisible(false)]
  [System.ComponentModel.ToolboxItem(false)]
  [System.ComponentModel.Designer("ObroVik.Design.ADXBuiltInControlDesigner, ObroVik.Design.2005")]
  [System.Drawing.ToolboxBitmap(typeof(ADXBuiltInControl), "BuiltinControl.bmp")]
  public sealed class ADXBuiltInControl :  System.ComponentModel.Component {
	  private System.ComponentModel.Container components = null;
    private ADXCommandBar commandBar = null;
    private bool disableStandardAction = false;
    private ICommandBarControl control = null;
    private bool isConnectedControl = false;
    private ADXAddinModule addinModule = null;

    #region IComponent
    public ADXBuiltInControl(System.ComponentModel.IContainer container) : base() {
		  container.Add(this);
		  InitializeComponent();
	  }
	  
	  public ADXBuiltInControl() : base() {
	  	InitializeComponent();
	  }

	  /// <summary>
	  /// Only the held COM control is released here; commandBar is dropped so the component no
	  /// longer refers to its bar.
	  /// </summary>
	  protected override void Dispose(bool disposing) {
      if (disposing) {
        if (control != null) {
          System.Runtime.InteropServices.Marshal.ReleaseComObject(control);
        }
        commandBar = null;
      }
      base.Dispose(disposing);
	  }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      officeTag = System.Guid.NewGuid().ToString();
    }
    #endregion Component Designer generated code
    #endregion
    
    #region ADXBuiltInControl Events
    [System.ComponentModel.Description("Occurs before the host application begins the standard action of the built-in control.")]
    public event ADXAction_EventHandler Action;
    [System.ComponentModel.Description("Occurs before the host application begins the standard action of the built-in control.")]
    public event ADXActionEx_EventHandler ActionEx;
	  #endregion
	  
	  #region ADXBuiltInControl Public Properties

	  [System.ComponentModel.Browsable(true)]
	  [System.ComponentModel.Description("Returns or sets the ADXCommandBar object the command bar control is located on.")]
	  public ADXCommandBar CommandBar {
	  	get {
	  		return commandBar;
	  	}
	  	set {
	  		commandBar = value;
	  	}
	  }
	  
    [System.ComponentModel.Description("True if the standard action of the built-in command bar control is disabled.")]
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.DefaultValue(false)]
    public bool DisableStandardAction {
      get {
        return disableStandardAction;
      }
      set {
        disableStandardAction = value;
      }
    }
	  
    private int id = 1;

	  [System.ComponentModel.DefaultValue(1)]
    [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint)]
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.Description("Returns or sets an integer that specifies the built-in control.")]
	  public int Id {
  		get {
			  return id;		
		  }
  		// Values of zero or below are clamped to 1: setting -5 stores 1. Uninstall treats Id 1 as
  		// nothing to restore.
  		set {
	  		id = value;
		  	if (id <= 0) {
			  	id = 1;
  			}
      }
	  }
	  
    private string officeTag = "";
    /// <summary>
    /// Starts as a fresh GUID string made in InitializeComponent, so each instance gets its own tag
    /// unless one is assigned.
    /// </summary>
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.TypeConverterAttribute("ObroVik.Design.ADXNewGuidConvertor, ObroVik.Design.2005")]
      [System.ComponentModel.EditorAttribute("ObroVik.Design.ADXNewGuidEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [System.ComponentModel.Description("Returns or sets a string value that uniquely identifies the command bar control.")]
    public string ControlTag {
      get {
        return officeTag;
      }
      set {
        officeTag = value;
      }
    }
    internal string _ControlTag {
      get {return officeTag;}
    }

    [System.ComponentModel.Browsable(false)]
    [System.ComponentModel.DefaultValue(false)]
    public bool IsConnected {
      get {return isConnectedControl;}
    }
    
    [System.ComponentModel.Browsable(false)]
    [System.ComponentModel.DefaultValue(null)]
    public object ControlObj {
      get {return control;}
      // Setting goes through Connect. Assigning a new object releases and unsubscribes the old
      // one, and assigning null leaves the component with no control and IsConnected false.
      set {Connect(value);}
    }
    
    #endregion
    
    #region ADXBuiltInControl Internal Properties
    internal ADXAddinModule AddinModule {
      get {return addinModule;}
      set {addinModule = value;}
    }
    #endregion
    #region ADXBuiltInControl Public Methods
    /// <summary>
    /// A null argument leaves the current module link unchanged.
    /// </summary>
    public void UpdateControlObj(ADXAddinModule addinModule){ // used internally
      if (addinModule != null){
        this.addinModule = addinModule;
      }
    }
    #endregion

    #region OnTAction
    /// <summary>
    /// Click handler for a built-in button. With no Action or ActionEx subscriber it only copies
    /// DisableStandardAction into handled. With no CommandBar assigned the event is raised
    /// directly; otherwise the parent walk below decides.
    /// </summary>
    private void OnButtonClick(ICommandBarButton button, ref bool handled) {
      if (ActionEx != null || Action != null) {
        bool proceedWithOnAction = true;
        if (CommandBar != null) {
          proceedWithOnAction = false;
          // containing popups
          ICommandBar parentCommandBar = null;
          // Walks upward from the button's parent. Another command bar continues the walk, and a
          // popup is stepped over to its own parent. Any other object, including null, ends the
          // walk after its late-bound Name is compared with CommandBar.CommandBarName. Each
          // intermediate wrapper is released as the walk moves on.
          try {
            ICommandBar current = button.Parent;
            if (current != null) {
              do {
                parentCommandBar = current;
                object obj = null;
                try {
                  obj = current.Parent;
                }
                catch {
                  obj = null;
                }
                if (obj is ICommandBar) {
                  Marshal.ReleaseComObject(current);
                  current = null;
                  current = obj as ICommandBar;
                }
                else if (obj is ICommandBarPopup) {
                  ICommandBarPopup popup = null;
                  try {
                    Marshal.ReleaseComObject(current);
                    current = null;
                    popup = obj as ICommandBarPopup;
                    current = popup.Parent;
                  }
                  finally {
                    if (popup != null) {
                      Marshal.ReleaseComObject(popup);
                    }
                  }
                }
                else {
                  string Name = string.Empty;
                  try {
                    try {
                      Name = obj.GetType().InvokeMember("Name", 
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty, 
                        null, obj, null) as string;
                    }
                    catch {
                    }
                  }
                  finally {
                    if (Name != string.Empty || Name != null) {
                      if (ObroVik.Projects.Common.Utilities.CompareADXStrings(Name, CommandBar.CommandBarName)) {
                        proceedWithOnAction = true;
                      }
                    }
                    // Exit loop
                    current = null;
                    if (obj != null) {
                      Marshal.ReleaseComObject(obj);
                    }
                  }
                }
                if (current != null) {
                  parentCommandBar = current;
                }
              }
              while (current != null);
            }
            // parentCommandBar is set as soon as the button has a parent, so reaching here without
            // an exception makes proceedWithOnAction true whether or not the name comparison
            // matched.
            if (parentCommandBar != null) {
              proceedWithOnAction = true;
            }
          }
          catch { // shortcuts menu. Make OnAction working
          }
          finally {
            // Releasing the last bar reached in finally covers both a normal exit and an exception
            // thrown part way through the walk.
            if (parentCommandBar != null) {
              Marshal.ReleaseComObject(parentCommandBar);
            }
          }
        }

        if (proceedWithOnAction) {
          if (ActionEx != null) {
            ADXCancelEventArgs e = new ADXCancelEventArgs(button);
            try {
              ActionEx(this, e);
            }
            catch(System.Exception ex) {
              // Subscriber exceptions are wrapped and sent to the module's error handling instead
              // of propagating back into the COM event.
              AddinModule.DoError(this, ADXExternalException.Wrap(ex));
            }
            finally {
              // Cancel from a subscriber suppresses the standard action; otherwise
              // DisableStandardAction decides. If neither is true, handled keeps the value the
              // host passed in.
              if (e.Cancel) {
                handled = e.Cancel;
              }
              else if (disableStandardAction) {
                handled = disableStandardAction;
              }
            }
          }
          else if (Action != null) {
            try {
              Action(this);
            }
            catch(System.Exception ex) {
              AddinModule.DoError(this, ADXExternalException.Wrap(ex));
            }
            finally {
              // With only Action subscribed, handled always takes DisableStandardAction, replacing
              // the host's value.
              handled = disableStandardAction;
            }
          }
        }
      }
      else {
        handled = disableStandardAction;
      }
      // Release RCW
      Marshal.ReleaseComObject(button);
    }
    
    /// <summary>
    /// Change handler for built-in combo boxes. It runs the same parent walk as OnButtonClick but
    /// without stepping over popups, and Change has no handled flag, so neither Cancel nor
    /// DisableStandardAction affects the host here.
    /// </summary>
    private void OnControlChange(ICommandBarComboBox combo) {
      if (ActionEx != null || Action != null) {
        bool proceedWithOnAction = true;
        if (CommandBar != null) {
          proceedWithOnAction = false;
          ICommandBar parentCommandBar = null;
          try {
            ICommandBar current = combo.Parent;
            if (current != null) {
              do {
                parentCommandBar = current;
                object obj;
                try {
                  obj = current.Parent;
                }
                catch {
                  obj = null;
                }
                if (obj is ICommandBar) {
                  Marshal.ReleaseComObject(current);
                  current = null;
                  current = obj as ICommandBar;
                }
                else {
                  string Name = string.Empty;
                  try {
                    try {
                      Name = obj.GetType().InvokeMember("Name", 
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty, 
                        null, obj, null) as string;
                    }
                    catch {
                    }
                  }
                  finally {
                    if (Name != string.Empty || Name != null) {
                      if (ObroVik.Projects.Common.Utilities.CompareADXStrings(Name, CommandBar.CommandBarName)) {
                        proceedWithOnAction = true;
                      }
                    }
                    // Exit loop
                    current = null;
                    if (obj != null) {
                      Marshal.ReleaseComObject(obj);
                    }
                  }
                }
                if (current != null) {
                  parentCommandBar = current;
                }
              }
              while (current != null);
            }
            if (parentCommandBar != null) {
              proceedWithOnAction = true;
            }
          }

          catch { // shortcuts menu. Make OnAction working
          }
          finally {
            if (parentCommandBar != null) {
              Marshal.ReleaseComObject(parentCommandBar);
            }
          }
        }
        if (proceedWithOnAction) {
          if (ActionEx != null) {
            ADXCancelEventArgs e = new ADXCancelEventArgs(combo);
            try {
              ActionEx(this, e);
            }
            catch(System.Exception ex) {
              AddinModule.DoError(this, ADXExternalException.Wrap(ex));
            }
          }
          else if(Action != null) {
            try {
              Action(this);
            }
            catch(System.Exception ex) {
              AddinModule.DoError(this, ADXExternalException.Wrap(ex));
            }
          }
        }
      }
      // Release RCW
      Marshal.ReleaseComObject(combo);
    }
    #endregion
    
    #region Connect
    /// <summary>
    /// The previous control is unsubscribed before its wrapper is released. Only button and
    /// combo-box controls get a subscription; any other control is stored but leaves IsConnected
    /// false.
    /// </summary>
    private void Connect(object control) {
      if (this.control != null) {
        Disconnect();
        Marshal.ReleaseComObject(this.control);
      }
      this.control = control as ICommandBarControl;
      if (this.control != null) {
        if (this.control is _ICommandBarButtonEvents_Event) {
          (this.control as _ICommandBarButtonEvents_Event).Click += new _CommandBarButtonEvents_ClickEventHandler(OnButtonClick);
          isConnectedControl = true;
        }
        else if(this.control is _ICommandBarComboBoxEvents_Event) {
          (this.control as _ICommandBarComboBoxEvents_Event).Change += new _CommandBarComboBoxEvents_ChangeEventHandler(OnControlChange);
          isConnectedControl = true;
        }
      }
    }

    internal void Disconnect(){
      if (isConnectedControl) {
        // Unsubscribe event listener
        try {
          if (this.control is _ICommandBarButtonEvents_Event) {
            (control as _ICommandBarButtonEvents_Event).Click -= new _CommandBarButtonEvents_ClickEventHandler(OnButtonClick);
    	    }
    	    else if(this.control is _ICommandBarComboBoxEvents_Event) {
            (control as _ICommandBarComboBoxEvents_Event).Change -= new _CommandBarComboBoxEvents_ChangeEventHandler(OnControlChange);
    	    }
        }
        catch {}
        // Cleared even when unsubscribing throws, so a later Connect starts from a disconnected
        // state.
        isConnectedControl = false;
      }
    }

    #endregion
    
    #region Uninstall
    /// <summary>
    /// Does nothing without a module or when Id is 1, and restores only when DisableStandardAction
    /// is on. The control is found on its own command bar, connecting that bar first if needed, or
    /// across the application's CommandBars when no bar is set. It is then reset and released by
    /// assigning null to ControlObj.
    /// </summary>
    internal void Uninstall() {
      if (addinModule != null) {
        if (id == 1) {
          return;
        }
        // Restore
        if (DisableStandardAction) {
          if (commandBar != null) {
            if (!commandBar.IsConnected) {
              commandBar.CommandBarObj = addinModule.FindCommandBarObj(commandBar.CommandBarName);
            }
            if (commandBar._IsConnected) {
              ControlObj = (commandBar.CommandBarObj as ICommandBar).FindControl(
                Type.Missing,
                id,
                Type.Missing,
                Type.Missing,
                true
                );
            }
          }
          else {
            // The application's CommandBars are fetched only when the module does not already hold
            // them.
            if (addinModule.CommandBarsObj == null) {
              addinModule.CommandBarsObj = addinModule.GetAppCommandBars();
            }
            if (addinModule.CommandBarsObj != null) {
              ControlObj = (addinModule.CommandBarsObj as _ICommandBars).FindControl(
                Type.Missing,
                id,
                Type.Missing,
                Type.Missing
                );
            }
          }
          if (IsConnected) {
            (ControlObj as ICommandBarControl).Reset();
            // Nullify
            ControlObj = null;
          }
        }
      }
    }
    #endregion
    
  }
}
