/*
 * Holds the add-in's command bar control components for one command bar. The abstract base
 * provides typed indexing and an Add that avoids duplicates. Its Remove first detaches the control
 * from its bar through RemoveControl and then unlinks it; Clear and RemoveAt dispose controls
 * instead of removing them directly. The sealed command-bar collection reuses or creates a control
 * component by ControlTag, finds or creates the matching Office control on the connected bar,
 * installs the component, and appends it. Each insert links the control back to the collection and
 * the owner's add-in module, and lookups by Tag or ControlTag can descend into popup
 * sub-collections.
 */
using System;

namespace ObroVik.MSO {

  #region ADXBaseControlCollection
  [System.Runtime.InteropServices.ComVisible(false)]
	public abstract class ADXBaseControlCollection : System.Collections.CollectionBase {
		protected bool disposed = false;
    public abstract object Owner {get;}
    public ADXCommandBarControl this[int index]{
      get{return (ADXCommandBarControl)this.List[index];}
  	}
  	/// <summary>
  	/// An instance already in the list is returned without a second entry. IList.Add returns the
  	/// new index, so null follows only a negative index.
  	/// </summary>
  	public ADXCommandBarControl Add(ADXCommandBarControl control) {
      if (this.List.Contains(control)) {
        return control;
      }
      else if (this.List.Add(control) >= 0) {
        return control;
      }
      return null;
    }
    public ADXCommandBarControl Add(System.Type controlType) {
      return Add(controlType, Guid.NewGuid().ToString(), 1, 0, false);
    }
    // internal whenever you add a control to a command bar
    public abstract ADXCommandBarControl Add(System.Type controlType, string controlTag, int id, int before, bool temporary);
    /// <summary>
    /// Nothing in this loop removes entries itself; it ends only once disposing the first control
    /// has taken it out of the list.
    /// </summary>
    public void Clear() {
      while (this.List.Count > 0) {
        this[0].Dispose();
      }
    }
    /// <summary>
    /// Out-of-range indexes are ignored instead of throwing.
    /// </summary>
    public void RemoveAt(int index) {
      if(index >= 0 && index < this.Count) {
        this[index].Dispose();
      }
    }
    public abstract ADXCommandBarControl GetControlByTag(string tag, bool recursive);
    public abstract ADXCommandBarControl GetControlByControlTag(string controlTag, bool recursive);
    public int IndexOf(ADXCommandBarControl control) {
      return this.List.IndexOf(control);
    }
    public bool Contains(object control) {
      return this.List.Contains(control);
    }
    /// <summary>
    /// Order matters: the Office control is removed from its bar while the component is still in
    /// the collection, then the back-reference is cleared and the entry dropped. Controls not in
    /// the list are ignored.
    /// </summary>
    public void Remove(ADXCommandBarControl control){
      if(this.List.IndexOf(control) != -1) {
        // Remove control from command bar:
        RemoveControl(control); // vital
        // then detach from collection
        control.SetCollection(null);
        this.List.Remove(control);
      }
    }
    protected abstract void RemoveControl(ADXCommandBarControl control);
  }
	#endregion ADXBaseControlCollection

  #region ADXCommandBarControlCollection
  [System.Runtime.InteropServices.ComVisible(false)]
  public sealed class ADXCommandBarControlCollection: ADXBaseControlCollection, System.IDisposable
  {
    private ADXCommandBar owner = null;
    #region Constructor/Destructor
    public ADXCommandBarControlCollection(ADXCommandBar commandBar)
    {
      owner = commandBar;
    }
    ~ADXCommandBarControlCollection()
    {
      // The finalizer runs the same Dispose, so a collection never disposed explicitly still
      // disposes its controls when collected.
      Dispose();
    }
    public void Dispose()
    {
      if (!this.disposed) {
        this.disposed = true;
        Clear(); // included
      }
      // Suppressing finalization here stops the finalizer from running Dispose a second time.
      System.GC.SuppressFinalize(this);
    }
    #endregion
    #region Public Properties
    public override object Owner
    {
      get { return owner; }
    }
    #endregion
    #region Public Methods
    /// <summary>
    /// Throws, naming the bar, unless the owning bar is connected and has a module whose container
    /// exists. ControlTag must be non-empty, Id at least 1 and Before at least 0.
    /// </summary>
    public override ADXCommandBarControl Add(System.Type controlType, string controlTag, int id, int before, bool temporary){
      if (this.owner.IsConnected && this.owner.AddinModule != null && this.owner.AddinModule.GetContainer() != null) {
        if (controlTag == string.Empty || controlTag == null) {
          throw new System.ApplicationException("The 'ControlTag' field can not be empty.");
        }
        else if (id < 1) {
          throw new System.ApplicationException("The 'Id' field can not be less than 1.");
        }
        else if (before < 0) {
          throw new System.ApplicationException("The 'Before' field can not be less than 0.");
        }
        MsoControlType controlTypeObj = MsoControlType.msoControlButton;
        // A component already registered under this ControlTag in the module's tag list is reused;
        // otherwise one of the type named by controlType is created below.
        ADXCommandBarControl control = this.owner.AddinModule.GetControlTagList()[controlTag] as ADXCommandBarControl;

        ICommandBar commandBar = owner.CommandBarObj as ICommandBar;

        // Matching uses the simple type name only. An unknown name shows an error box and keeps
        // whatever the tag lookup returned; that case, ADXCommandBarControl and
        // ADXCommandBarAdvancedControl all keep msoControlButton as the Office type.
        switch (controlType.Name) {
            case "ADXCommandBarButton": 
              controlTypeObj = MsoControlType.msoControlButton;
              if (control == null) {
                  control = new ADXCommandBarButton();
              }
              break;

            case "ADXCommandBarComboBox": 
                controlTypeObj = MsoControlType.msoControlComboBox;
                if (control == null) {
                    control = new ADXCommandBarComboBox();
                }
                break;

            case "ADXCommandBarDropDownList": 
                controlTypeObj = MsoControlType.msoControlDropdown;
                if (control == null) {
                    control = new ADXCommandBarDropDownList();
                }
                break;

            case "ADXCommandBarEdit": 
                controlTypeObj = MsoControlType.msoControlEdit;
                if (control == null) {
                    control = new ADXCommandBarEdit();
                }
                break;

            case "ADXCommandBarPopup": 
                controlTypeObj = MsoControlType.msoControlPopup;
                if (control == null) {
                    control = new ADXCommandBarPopup();
                }
                break;

            case "ADXCommandBarControl": 
                if (control == null) {
                    control = new ADXCommandBarControl();
                }
                break;

            case "ADXCommandBarAdvancedControl": 
              if (control == null) {
                  control = new ADXCommandBarAdvancedControl();
              }
              break;

            default: 
                System.Windows.Forms.MessageBox.Show(
                    "Unsupported type.",
                    "Add-in Express .NET",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error
                    );
                break;
        }
        
        if (control != null) {
          ICommandBarControl newControl = null;
          try {
            bool popup = control is ADXCommandBarPopup;
            // A popup with Id above 1 is a built-in popup found by Id, first on this bar and then
            // across the application. Other controls are found by tag in the same order, and are
            // created on the bar only when both searches fail and the owner reports its Controls
            // collection exists.
            if (popup && id > 1) {
              newControl = owner.AddinModule.FindControlObj(commandBar, MsoControlType.msoControlPopup, id) as ICommandBarControl;
              if (newControl == null) { // built-in from Toolbar
                newControl = owner.AddinModule.FindControlObj(MsoControlType.msoControlPopup, id) as ICommandBarControl;
              }
            }
            else {
              newControl = owner.AddinModule.FindControlObj(commandBar, controlTypeObj, controlTag) as ICommandBarControl;
              if (newControl == null) {
                newControl = owner.AddinModule.FindControlObj(controlTypeObj, controlTag) as ICommandBarControl;
                if (newControl == null && owner.IsCollectionExists) { // add new control
                  // Id 1 and Before 0 are passed as Type.Missing so Office applies its defaults; a
                  // temporary owner bar makes every new control temporary.
                  newControl = commandBar.Controls.Add(controlTypeObj,
                    id > 1 ? id : Type.Missing,
                    "",
                    before == 0 ? Type.Missing : before, // before
                    owner.Temporary ? true : temporary
                    );
                }
              }
            }
            if (newControl != null) {
              // Install
              control.AddinModule = owner.AddinModule;
              control.ControlTag = controlTag;
              owner.AddinModule.AddToContainer(control);
              control.Before = before;
              control.Temporary = owner.Temporary ? true : temporary;
              // For built-in only
              control.Id = id;
              control.ControlObj = newControl;
              control.UpdateOfficeTag(); // after ControlObj
              // Add returns this same instance and triggers OnInsertComplete, which links it to
              // this collection.
              return Add(control);
            }
            else {
              // When no Office control was found or created, the component is disposed and the
              // method returns null.
              if (control != null) {
                control.Dispose();
              }
            }
          }
          catch (System.Exception ex) {
            // Any failure disposes the component and rethrows as ApplicationException, naming the
            // Id for built-in controls (Id above 1) and the ControlTag otherwise.
            if (control != null) {
              control.Dispose();
            }
            if (id > 1) {
              throw new System.ApplicationException("The built-in control with Id=" + id.ToString() + " can not be added to a command bar: " + ex.Message);
            }
            else {
              throw new System.ApplicationException("The control with ControlTag=" + controlTag + " can not be added to a command bar: " + ex.Message);
            }
          }
        }
      }
      else {
        throw new System.ApplicationException("The '" + owner.CommandBarName + "' command bar is not connected.");
      }
      return null; // nothing
    }

    #region RemoveControl
    protected override void RemoveControl(ADXCommandBarControl control){
      owner.UninstallControl(control);
    }
    #endregion

    #region GetControlByTag
    /// <summary>
    /// Searches in list order. A popup whose own Tag does not match is searched to full depth
    /// before its next sibling, so the first match in that depth-first order is returned.
    /// </summary>
    public override ADXCommandBarControl GetControlByTag(string tag, bool recursive){
      ADXCommandBarControl control = null;
      for (int index = 0; index < this.Count; index++) {
        control = this[index];
        if (!ObroVik.Projects.Common.Utilities.CompareADXStrings(control.Tag, tag)) {
          if (recursive && control is ADXCommandBarPopup) {
            control = (control as ADXCommandBarPopup).Controls.GetControlByTag(tag, true);
            // done
            if (control != null) {
              return control;
            }
          }
        }
        else {
          return this[index];
        }
      }
      return null;
    }
    #endregion
    #region GetControlByControlTag
    /// <summary>
    /// Same search as GetControlByTag, comparing ControlTag instead of Tag.
    /// </summary>
    public override ADXCommandBarControl GetControlByControlTag(string controlTag, bool recursive){
      ADXCommandBarControl control = null;
      for (int index = 0; index < this.Count; index++) {
        control = this[index];
        if (!ObroVik.Projects.Common.Utilities.CompareADXStrings(control.ControlTag, controlTag)) {
          if (recursive && control is ADXCommandBarPopup) {
            control = (control as ADXCommandBarPopup).Controls.GetControlByControlTag(controlTag, true);
            // done
            if (control != null) {
              return control;
            }
          }
        }
        else {
          return this[index];
        }
      }
      return null;
    }
    #endregion
    #region OnInsertComplete
    /// <summary>
    /// Runs after every insert made through List, so controls added by Add are linked to this
    /// collection and to the owner's module.
    /// </summary>
    protected override void OnInsertComplete(int index, object value) {
      base.OnInsertComplete(index, value);
      ADXCommandBarControl control = value as ADXCommandBarControl;
      if (control != null) {
          control.SetCollection(this);
          control.AddinModule = owner.AddinModule;
      }
    }
    #endregion
    /// <summary>
    /// The copy is a shallow copy. It shares the same control instances, leaves them linked to
    /// this collection, and does not dispose them when finalized.
    /// </summary>
    public ADXCommandBarControlCollection Copy()
    {
      ADXCommandBarControlCollection newControlCollection = new ADXCommandBarControlCollection(owner);
      System.GC.SuppressFinalize(newControlCollection);
      foreach (ADXCommandBarControl control in this.List) {
        // InnerList bypasses OnInsertComplete, which is why the copied controls are not relinked
        // to the copy.
        newControlCollection.InnerList.Add(control);
      }
      return newControlCollection;
    }
    #endregion
  }
  #endregion ADXCommandBarControlCollection
}
