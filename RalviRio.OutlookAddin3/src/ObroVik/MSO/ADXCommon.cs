using System;
using System.Collections;
using System.Windows.Forms;
using ObroVik.Projects.Common;
using System.ComponentModel;
using System.Runtime.InteropServices;

// ReSharper disable once CheckNamespace
namespace ObroVik.MSO
{
    // /_//_//_/ 
    // Collections
    // /_//_//_/ 

    #region ADXCommandBarPopupControlCollection

    [ComVisible(false)]
    [Editor("ObroVik.Design.ADXCommandBarPopupControlCollectionEditor, ObroVik.Design.2005", typeof(System.Drawing.Design.UITypeEditor))]
    [TypeConverter("ObroVik.Design.ADXCommandBarControlCollectionConverter, ObroVik.Design.2005")]    
    public sealed class ADXCommandBarPopupControlCollection : ADXBaseControlCollection, IDisposable
    {
        private ADXCommandBarPopup owner = null;

        /// <summary>
        /// ADXCommandBarPopupControlCollection constructor
        /// </summary>
        /// <param name="commandBarPopup">The popup that will own the collection</param>
        public ADXCommandBarPopupControlCollection(ADXCommandBarPopup commandBarPopup)
        {
            this.owner = commandBarPopup;
        }

        /// <summary>
        /// ADXCommandBarPopupControlCollection destructor
        /// </summary>
		~ADXCommandBarPopupControlCollection() 
		{
			this.Dispose();
		}

        /// <summary>
        /// Releases the resources associated with an instance of this class
        /// </summary>
		public void Dispose()
		{
			if (!this.disposed) 
			{
				this.disposed = true;
				this.Clear();
			}
			GC.SuppressFinalize(this);
		}

        /// <summary>
        /// The popup that owns the collection
        /// </summary>
        public override object Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Adds a button, combobox, dropdown list, edit box, or popup to a ADXCommandBarControl or a ADXCommandBarPopup.
        /// </summary>
        /// <param name="controlType">Type of a button, combobox, dropdown list, edit box, or popup. Supported types: ADXCommandBarButton, ADXCommandBarComboBox, ADXCommandBarDropDownList, ADXCommandBarEdit, ADXCommandBarPopup, ADXCommandBarControl</param>
        /// <param name="controlTag">The runtime ID of the new control. An empty string is not allowed if a custom item is going to be added.</param>
        /// <param name="id">The ID of the control</param>
        /// <param name="before">The position where control will be added</param>
        /// <param name="temporary">Indicates whether the control is temporary</param>
        public override ADXCommandBarControl Add(Type controlType, string controlTag, int id, int before, bool temporary)
        {            
            // Controls can only be created while the owning popup is connected and its add-in
            // module has a container. Otherwise the method throws, naming the popup caption,
            // instead of returning null.
            if (owner.IsConnected && owner.AddinModule != null && owner.AddinModule.GetContainer() != null)
            {
                // Both null and empty tags are rejected. The tag is the key used to reuse an
                // existing wrapper and to find the Office control again.
                if ((controlTag == string.Empty) || (controlTag == null))
                {
                    throw new System.ApplicationException("The 'ControlTag' field can not be empty.");
                }

                // An id of 1 is allowed here. The lookups below treat only id > 1 as referring to
                // a built-in control.
                if (id < 1)
                {
                    throw new System.ApplicationException("The 'Id' field can not be less than 1.");
                }

                // A value of 0 means no position is given and is passed to Office as Type.Missing.
                // Negative values are rejected.
                if (before < 0)
                {
                    throw new System.ApplicationException("The 'Before' field can not be less than 0.");
                }

                MsoControlType controlFriendlyType = MsoControlType.msoControlButton;
                // A wrapper already registered under this tag is reused, so repeated Add calls
                // with the same tag do not create a second wrapper.
                ADXCommandBarControl commandbarControl = owner.AddinModule.GetControlTagList()[controlTag] as ADXCommandBarControl;
                ICommandBarPopup cPopup = owner.ControlObj as ICommandBarPopup;

                switch (controlType.Name)
                {
                    case "ADXCommandBarButton":
                        controlFriendlyType = MsoControlType.msoControlButton;
                        if (commandbarControl == null)
                        {
                            commandbarControl = new ADXCommandBarButton();
                        }
                        break;
                    case "ADXCommandBarComboBox":
                        controlFriendlyType = MsoControlType.msoControlComboBox;
                        if (commandbarControl == null)
                        {
                            commandbarControl = new ADXCommandBarComboBox();
                        }
                        break;
                    case "ADXCommandBarDropDownList":
                        controlFriendlyType = MsoControlType.msoControlDropdown;
                        if (commandbarControl == null)
                        {
                            commandbarControl = new ADXCommandBarDropDownList();
                        }
                        break;
                    case "ADXCommandBarEdit":
                        controlFriendlyType = MsoControlType.msoControlEdit;
                        if (commandbarControl == null)
                        {
                            commandbarControl = new ADXCommandBarEdit();
                        }
                        break;
                    case "ADXCommandBarPopup":
                        controlFriendlyType = MsoControlType.msoControlPopup;
                        if (commandbarControl == null)
                        {
                            commandbarControl = new ADXCommandBarPopup();
                        }
                        break;
                    case "ADXCommandBarControl":
                        // ADXCommandBarControl keeps the default button type set above, because no
                        // case sets controlFriendlyType for it.
                        if (commandbarControl == null)
                        {
                            commandbarControl = new ADXCommandBarControl();
                        }
                        break;
                    // For an unsupported type, commandbarControl stays null unless a tagged
                    // wrapper was found. With null, the method skips creation and returns null
                    // after the message box.
                    default:                        
                        MessageBox.Show("Unsupported type.", "Add-in Express .NET", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                }

                if (commandbarControl != null)
                {
                    ICommandBarControl cmdBarControl = null;

                    try
                    {
                        // Built-in popups (id > 1) are located by id rather than by tag. The
                        // search tries the owner's command bar first and then everything else.
                        if (commandbarControl is ADXCommandBarPopup && id > 1)
                        {
                            cmdBarControl = owner.AddinModule.FindControlObj(owner.CommandBarObj, MsoControlType.msoControlPopup, id) as ICommandBarControl;
                            if (cmdBarControl == null)
                            {
                                cmdBarControl = owner.AddinModule.FindControlObj(MsoControlType.msoControlPopup, id) as ICommandBarControl;
                            }
                        }
                        else
                        {
                            // The search order is the owner's command bar, then any command bar,
                            // and only then a new Office control. This stops duplicates from being
                            // added on each connect.
                            cmdBarControl = owner.AddinModule.FindControlObj(owner.CommandBarObj, controlFriendlyType, controlTag) as ICommandBarControl;
                            if (cmdBarControl == null)
                            {
                                cmdBarControl = owner.AddinModule.FindControlObj(controlFriendlyType, controlTag) as ICommandBarControl;
                                // A new Office control is created only when the popup's Controls
                                // collection exists. If it does not, cmdBarControl stays null and
                                // the wrapper is disposed below.
                                if (cmdBarControl == null && owner.IsCollectionExists)
                                {                                    
                                    // A temporary parent forces its children to be temporary,
                                    // whatever the caller passed.
                                    bool isTmp = owner.Temporary ? true : temporary;
                                    // An id of 1 or less and a before of 0 are sent as
                                    // Type.Missing, so Office uses its defaults: a custom control
                                    // appended at the end.
                                    cmdBarControl = cPopup.Controls.Add(controlFriendlyType, id > 1 ? (object)id : System.Type.Missing, "", before == 0 ? Type.Missing : (object)before, (object)isTmp) as ICommandBarControl;
                                }
                            }
                        }
                        if (cmdBarControl != null)
                        {
                            // The module must be set before AddToContainer and UpdateOfficeTag,
                            // which may depend on it. ControlObj is assigned last, once all other
                            // properties are in place.
                            commandbarControl.AddinModule = owner.AddinModule;
                            commandbarControl.ControlTag = controlTag;
                            owner.AddinModule.AddToContainer(commandbarControl);
                            commandbarControl.Before = before;
                            commandbarControl.Temporary = owner.Temporary ? true : temporary;
                            commandbarControl.Id = id;
                            commandbarControl.ControlObj = cmdBarControl;
                            commandbarControl.UpdateOfficeTag();
                            return this.Add(commandbarControl);
                        }
                        else
                        {
                            // No Office control was found or created. The wrapper is disposed and
                            // the method returns null without throwing.
                            if (commandbarControl != null)
                            {
                                commandbarControl.Dispose();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure disposes the wrapper, which may be a reused one from the tag
                        // list, and rethrows. The message names the id for built-ins or the tag
                        // for custom controls.
                        if (commandbarControl != null)
                        {
                            commandbarControl.Dispose();
                        }

                        if (id > 1)
                        {
                            throw new System.ApplicationException("The built-in control with Id=" + id.ToString() + " can not be added to a command bar: " + ex.Message);
                        }
                        else
                        {
                            throw new System.ApplicationException("The control with ControlTag=" + controlTag + " can not be added to a command bar: " + ex.Message);
                        }
                    }
                }
            }
            else
            {
                 throw new System.ApplicationException("The '" + this.owner.Caption + "' popup is not connected.");
            }
            return null;
        }

        /// <summary>
        /// Removes the control that exist in the collection
        /// </summary>
        /// <param name="control">Control that will be removed</param>
        protected override void RemoveControl(ADXCommandBarControl control)
        {
            this.owner.UninstallControl(control);
        }
        
        /// <summary>
        /// Gets the control by Microsoft Office tag property from the collection
        /// </summary>
        /// <param name="tag">Searched Office tag</param>
        /// <param name="recursive">True if search in subcontrols</param>
        /// <returns>The control with the given Office tag or null if the control was not found.</returns>
        public override ADXCommandBarControl GetControlByTag(string tag, bool recursive)
        {
            ADXCommandBarControl control = null;
            for(int i = 0; i < this.Count; i++)
            {
                control = this[i];

                if (Utilities.CompareADXStrings(control.Tag, tag))
                {                
                    return this[i];
                }
                else
                {
                    if(recursive && control is ADXCommandBarPopup)
                    {
                        control = ((ADXCommandBarPopup) control).Controls.GetControlByTag(tag, true);
                        if (control != null)
                        {
                            return control;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the control by runtime ID from the collection
        /// </summary>
        /// <param name="controlTag">Searched runtime ID</param>
        /// <param name="recursive">True if search in subcontrols</param>
        /// <returns>The control with the given runtime ID or null if the control was not found.</returns>
        public override ADXCommandBarControl GetControlByControlTag(string controlTag, bool recursive)
        {
            ADXCommandBarControl control = null;
            for(int i = 0; i < this.Count; i++)
            {
                control = this[i];

                if (Utilities.CompareADXStrings(control.ControlTag, controlTag))
                {                
                    return this[i];
                }
                else
                {
                    if(recursive && control is ADXCommandBarPopup)
                    {
                        control = ((ADXCommandBarPopup) control).Controls.GetControlByControlTag(controlTag, true);
                        if (control != null)
                        {
                            return control;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Performs additional custom processes after insertion complete
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value</param>
        /// <param name="value">The new control</param>
        protected override void OnInsertComplete(int index, object value)
        {
	        base.OnInsertComplete(index, value);
	        ADXCommandBarControl control = value as ADXCommandBarControl;
	        if(control != null)
	        {
		        control.SetCollection(this);
		        control.AddinModule = this.owner.AddinModule;
	        }
        }
        
        /// <summary>
        /// Creates a copy of the collection.
        /// </summary>
        /// <returns>Copy</returns>
        public ADXCommandBarPopupControlCollection Copy()
        {
	        ADXCommandBarPopupControlCollection res = new ADXCommandBarPopupControlCollection(this.owner);
	        GC.SuppressFinalize(res);
	        foreach (ADXCommandBarControl item in this.List)
	        {
		        res.InnerList.Add(item);
	        }
	        return res; 
        }
    }

    #endregion

    #region ADXStringCollection
    /// <summary>
    /// Represents a collection of the System.String type values.
    /// </summary>
	[ComVisible(false)]
    [TypeConverter("ObroVik.Design.ADXStringCollectionConverter, ObroVik.Design.2005")]
    [Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
	public sealed class ADXStringCollection : System.Collections.Specialized.StringCollection
    {
        #region Private members

		private bool disposed = false;
		private object owner = null;

        private void InsertComplete(int index, string value)
        {
            if (this.OnInsertComplete != null)
                this.OnInsertComplete(index, value);
        }

        private void RemoveComplete(int index)
        {
            if (this.OnRemoveComplete != null)
                this.OnRemoveComplete(index);
        }

        internal delegate void ADXOnInsertComplete_EventHandler(int index, string value);

        internal delegate void ADXOnRemoveComplete_EventHandler(int index);

        internal event ADXOnInsertComplete_EventHandler OnInsertComplete;

        internal event ADXOnRemoveComplete_EventHandler OnRemoveComplete;
        
        #endregion

        #region Public members

        /// <summary>
        /// Returns the text representation of this StringCollection.
        /// </summary>
        /// <returns>A text representation of this StringCollection.</returns>
        public override string ToString()
        {
            string corectRet = string.Empty;
            if (this.Count > 0)
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (i > 0)
						corectRet += "\r\n";
					corectRet += this[i];
                }
            }
            return corectRet;
        }

		/// <summary>
		/// Releases all resources used by this object
		/// </summary>
		public void Dispose()
		{
			if (!this.disposed)
			{
				this.disposed = true;
			}
            GC.SuppressFinalize(this);
		}

		/// <summary>
		/// ADXStringCollection destructor
		/// </summary>
		~ADXStringCollection()
		{
			this.Dispose();
		}

        /// <summary>
        /// Constructor. Initializes new instance of the ADXStringCollection class.
        /// </summary>
        /// <param name="owner"></param>
		public ADXStringCollection(object owner)
        {
			this.owner = owner;            
        }

        /// <summary>
        /// Adds a string to the end of the StringCollection.
        /// </summary>
        /// <param name="value">The object to add to the end of the StringCollection.</param>
        /// <returns>The zero-based index at which the value has been added.</returns>
        public new int Add(string value)
        {
            int ret = base.Add(value);
            if ( ret >= 0 )
                this.InsertComplete(ret, value);
            return ret;            
        }

        /// <summary>
        /// Adds the range of the strings to the end of the StringCollection.
        /// </summary>
        /// <param name="value">The array of strings be added.</param>
        /// <returns></returns>
        public new void AddRange(string[] value)
        {
            foreach ( string item in value )
            {
                int ret = base.Add(item);
                if ( ret >= 0 )
                    this.InsertComplete(ret, item);
            }            
        }

        /// <summary>
        /// Inserts a string into the StringCollection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which value should be inserted.</param>
        /// <param name="value">The object to insert.</param>
        public new void Insert(int index, string value)
        {
            // Out-of-range indexes are clamped rather than rejected. For example, -3 inserts at 0
            // and 10 with Count 4 inserts at 4, the end.
            if (index < 0)
                index = 0;
            else if (index >= this.Count)
                index = this.Count;
            
            base.Insert(index, value);
            this.InsertComplete(index, value);
        }

        /// <summary>
        /// Removes all elements from the StringCollection.
        /// </summary>
        public new void Clear()
        {             
            while ( this.Count > 0) 
                this.RemoveAt(0);
        }

        /// <summary>
        /// Removes the string at the specified index of the StringCollection.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        public new void RemoveAt(int index)
        {
            base.RemoveAt(index);
            this.RemoveComplete(index);
        }

        /// <summary>
        /// Gets parent object of collection
        /// </summary>
        public object Owner
        {
            get { return this.owner; }
        }

        #endregion
    }
    #endregion

    #region ADXOlFolderPageCollection
    /// <summary>
    /// Represents a collection of the ADXOlFolderPage. 
    /// </summary>
	[ComVisible(false)]
    [TypeConverter("ObroVik.Design.ADXOlFolderPageCollectionConverter, ObroVik.Design.2005")]
    [Editor("ObroVik.Design.ADXOlFolderPageCollectionEditor, ObroVik.Design.2005", typeof(System.Drawing.Design.UITypeEditor))]
    public class ADXOlFolderPageCollection : CollectionBase, IDisposable
	{
		private bool disposed = false;
        private ADXAddinModule owner = null;

        /// <summary>
		/// Releases all resources used by this ADXOlFolderPageCollection.
		/// </summary>
		public void Dispose()
		{			
			if (!this.disposed) 
			{
				this.disposed = true;
                this.Clear();
			}
            GC.SuppressFinalize(this);
		}

		/// <summary>
		/// ADXOlFolderPageCollection destructor
		/// </summary>
		~ADXOlFolderPageCollection()
		{
			this.Dispose();
		}

        /// <summary>
        /// ADXOlFolderPageCollection constructor.
        /// </summary>
        /// <param name="owner"></param>
		public ADXOlFolderPageCollection(ADXAddinModule owner)
        {						
            this.owner = owner;            
        }

        /// <summary>
        /// Parent object
        /// </summary>
        public ADXAddinModule Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Gets the ADXOlFolderPage at the specified index.
        /// </summary>
        public ADXOlFolderPage this[int index]
        {
            get { return (ADXOlFolderPage)this.List[index]; }
        }        

        /// <summary>
        /// Adds a ADXOlFolderPage to the end of the ADXOlFolderPageCollection.
        /// </summary>
        /// <param name="page">The ADXOlFolderPage to be added to the end of the ADXOlFolderPageCollection.</param>
        /// <returns>The ADXOlFolderPage that was added. If the ADXOlFolderPage is already in the ADXOlFolderPageCollection it will be returned in the function, but will nor be added.</returns>
		public ADXOlFolderPage Add(ADXOlFolderPage page) 
		{
			if(this.List.Contains(page))
			{
				return page;
			}
			if(this.List.Add(page) >= 0)
			{
				return page;
			}
			return null;			
		}

        /// <summary>
        /// Removes all elements from the ADXOlFolderPageCollection.
        /// </summary>
        public void Clear()
        {
            while( this.Count > 0) 
            {
                this[0].Dispose();
            }
        }

        /// <summary>
        /// Removes the ADXOlFolderPage at the specified index of the ADXOlFolderPageCollection.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        public void RemoveAt(int index)
        {
            this[index].Dispose();			
        }

        /// <summary>
        /// Gets the index of specified ADXOlFolderPage.
        /// </summary>
        /// <param name="page">The ADXOlFolderPage whose index will be returned.</param>
        /// <returns>The zero-based index of the value parameter if the ADXOlFolderPage is found in the collection; otherwise, -1. </returns>
		public int IndexOf(ADXOlFolderPage page) 
		{			
			return this.List.IndexOf(page);
		}

        /// <summary>
        /// Gets the index of specified ADXOlFolderPage.
        /// </summary>
        /// <param name="pageName">The page name.</param>
        /// <returns>The zero-based index of the ADXOlFolderPage if it is found in the collection; otherwise, -1.</returns>
		public int IndexOf(string pageName) 
		{
			int Result = -1;
            for (int i = 0; i < Count; i++) 
			{
                if (Utilities.CompareADXStrings(this[i].FolderName, pageName))
                {
                    Result = i;
                    break;
                }
			}
			return Result;
		}

        /// <summary>
        /// Indicates whether the collection contains the specified ADXOlFolderPage. 
        /// </summary>
        /// <param name="page">The ADXOlFolderPage to search for.</param>
        /// <returns> true if the collection contains the specified ADXOlFolderPage otherwise false.</returns>
        public bool Contains(object page) 
		{
			return this.List.Contains(page);
		}

        /// <summary>
        /// Removes the specified ADXOlFolderPage from the collection.
        /// </summary>
        /// <param name="page">The ADXOlFolderPage to remove from the collection.</param>
		public void Remove(ADXOlFolderPage page)
		{
			// The page's collection link is cleared before it leaves the list. Removing a page
			// that is not in the collection does nothing.
			if(this.List.IndexOf(page) != -1)
			{
				page.SetCollection(null);
				this.List.Remove(page);								
			}					
		}

        /// <summary>
        /// Performs additional custom processes after inserting a new element into the ADXOlFolderPageCollection instance.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="value">The new value of the element at index.</param>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			ADXOlFolderPage newPage = value as ADXOlFolderPage;
			if(newPage != null)
			{
				newPage.SetCollection(this);
			}
		}
    }
    #endregion

    #region ADXFolderNamesCollection
    /// <summary>
    /// Represents a collection of the System.String type values.
    /// </summary>
    [ComVisible(false)]
    [TypeConverter("ObroVik.Design.ADXFolderNamesCollectionConverter, ObroVik.Design.2005")]
	[Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design", typeof(System.Drawing.Design.UITypeEditor))]
	public sealed class ADXFolderNamesCollection : System.Collections.Specialized.StringCollection
	{
        #region Private members

		private bool disposed = false;
		private object owner = null;

        #endregion

        #region Public members

        /// <summary>
		/// Releases all resources used by this StringCollection.
		/// </summary>
		public void Dispose()
		{
			if (!this.disposed)
			{
				this.disposed = true;
			}
            GC.SuppressFinalize(this);
		}

		/// <summary>
		/// ADXFolderNamesCollection destructor
		/// </summary>
		~ADXFolderNamesCollection()
		{
			this.Dispose();
		}
        /// <summary>
		/// Constructor. Initializes new instance of the ADXFolderNamesCollection class.
		/// </summary>
		/// <param name="owner"></param>
        public ADXFolderNamesCollection(object owner)
		{
			this.owner = owner;            
		}

		/// <summary>
		/// Parent object
		/// </summary>
		public object Owner
		{
			get { return this.owner; }
		}

        /// <summary>
        /// Gets the zero-based index of the first occurrence of a value in the ADXFolderNamesCollection
        /// </summary>
        public int IndexOfString(string str)
        {
            for(int i = 0; i < this.Count; i++)
            {
                if(Utilities.CompareADXStrings(this[i], str)) return i;
            }
            return -1;
        }

        #endregion
    }
    #endregion

    #region ADXAddinAdditionalModuleCollection
    /// <summary>
    /// Represents a collection of the ADXAddinAdditionalModuleItem instances 
    /// </summary>
	[ComVisible(false)]
    [TypeConverter("ObroVik.Design.ADXAddinAdditionalModuleCollectionConverter, ObroVik.Design.2005")]
    [Editor("ObroVik.Design.ADXAddinAdditionalModuleCollectionEditor, ObroVik.Design.2005", typeof(System.Drawing.Design.UITypeEditor))]
    public class ADXAddinAdditionalModuleCollection : CollectionBase, IDisposable
	{
		private bool disposed = false;
        private ADXAddinModule owner = null;
        
        /// <summary>
		/// Releases all resources used by this ADXAddinAdditionalModuleCollection.
		/// </summary>
		public void Dispose()
		{
			if (!this.disposed) 
			{
				this.disposed = true;
                this.Clear();
			}
            GC.SuppressFinalize(this);
		}

		/// <summary>
		/// ADXAddinAdditionalModuleCollection destructor
		/// </summary>
		~ADXAddinAdditionalModuleCollection()
		{
			this.Dispose();
		}

        /// <summary>
        /// ADXAddinAdditionalModuleCollection constructor
        /// </summary>
        /// <param name="owner"></param>
		public ADXAddinAdditionalModuleCollection(ADXAddinModule owner)
        {						
            this.owner = owner;            
        }

        /// <summary>
        /// Gets the parent object.
        /// </summary>
        public ADXAddinModule Owner
        {
            get { return this.owner; }
        }

        /// <summary>
        /// Gets the ADXAddinAdditionalModuleItem at the specified index.
        /// </summary>
        public ADXAddinAdditionalModuleItem this[int index]
        {
            get { return (ADXAddinAdditionalModuleItem)this.List[index]; }
        }

        /// <summary>
        /// Gets the ADXAddinAdditionalModuleItem with the specified module name.
        /// </summary>
        public ADXAddinAdditionalModuleItem this[string moduleName]
        {
            get 
            {
                // Returns the first item whose Module.ModuleName matches, or null. Every item is
                // expected to have a non-null Module.
                foreach(ADXAddinAdditionalModuleItem item in this.List)
                {
                    if(Utilities.CompareADXStrings(item.Module.ModuleName, moduleName))
                    {
                        return item;
                    }
                }
                return null;
            }
        }
        
        /// <summary>
        /// Adds a ADXAddinAdditionalModuleItem to the end of the ADXAddinAdditionalModuleCollection.
        /// </summary>
        /// <param name="module">The ADXAddinAdditionalModuleItem to be added to the end of the ADXAddinAdditionalModuleCollection.</param>
        /// <returns>Returns the module that was added.</returns>
		public ADXAddinAdditionalModuleItem Add(ADXAddinAdditionalModuleItem module) 
		{
			if(this.List.Contains(module))
			{
				return module;
			}
			if(this.List.Add(module) >= 0)
			{
				return module;
			}
			return null;			
		}

        /// <summary>
        /// Removes all elements from the ADXAddinAdditionalModuleCollection.
        /// </summary>
        public void Clear()
        {
            while( this.Count > 0) 
            {
                this[0].Dispose();
            }
        }

        /// <summary>
        /// Removes the ADXAddinAdditionalModuleItem at the specified index of the ADXAddinAdditionalModuleCollection.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        public void RemoveAt(int index)
        {
            this[index].Dispose();			
        }

        /// <summary>
        /// Gets the index of specified ADXAddinAdditionalModuleItem.
        /// </summary>
        /// <param name="module">The ADXAddinAdditionalModuleItem whose index will be returned.</param>
        /// <returns></returns>
        public int IndexOf(ADXAddinAdditionalModuleItem module) 
		{			
			return this.List.IndexOf(module);
		}

        /// <summary>
        /// Indicates whether the collection contains the specified ADXAddinAdditionalModuleItem. 
        /// </summary>
        /// <param name="module">The ADXAddinAdditionalModuleItem to search for.</param>
        /// <returns>true if the collection contains the specified ADXAddinAdditionalModuleItem otherwise false.</returns>
        public bool Contains(object module) 
		{
			return this.List.Contains(module);
		}

        /// <summary>
        /// Removes the specified ADXAddinAdditionalModuleItem from the collection.
        /// </summary>
        /// <param name="module"></param>
		public void Remove(ADXAddinAdditionalModuleItem module)
		{
			if(this.List.IndexOf(module) != -1)
			{
				module.SetCollection(null);
				this.List.Remove(module);								
			}					
		}

        /// <summary>
        /// Performs additional custom processes after inserting a new element into the ADXAddinAdditionalModuleCollection instance.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="value">The new value of the element at index</param>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			ADXAddinAdditionalModuleItem newModule = value as ADXAddinAdditionalModuleItem;
			if(newModule != null)
			{
				newModule.SetCollection(this);
			}
		}
    }
    #endregion

    #region ADXOlBarShortcutCollection
    /// <summary>
    /// Represents a collection of the ADXOlBarShortcut. 
    /// </summary>
	[ComVisible(false)]
    [TypeConverter("ObroVik.Design.ADXOlBarShortcutCollectionConverter, ObroVik.Design.2005")]
    [Editor("ObroVik.Design.ADXOlBarShortcutCollectionEditor, ObroVik.Design.2005", typeof(System.Drawing.Design.UITypeEditor))]
    public class ADXOlBarShortcutCollection : CollectionBase, IDisposable
	{
		private bool disposed = false;
        private ADXOlBarGroup owner = null;

        /// <summary>
		/// Releases all resources used by this ADXOlBarShortcutCollection.
		/// </summary>
		public void Dispose()
		{			
			if (!this.disposed) 
			{
				this.disposed = true;
                this.Clear();
			}
            GC.SuppressFinalize(this);
		}

		/// <summary>
		/// ADXOlBarShortcutCollection destructor
		/// </summary>
		~ADXOlBarShortcutCollection()
		{
			this.Dispose();
		}

        /// <summary>
        /// ADXOlBarShortcutCollection constructor
        /// </summary>
        /// <param name="owner"></param>
		public ADXOlBarShortcutCollection(ADXOlBarGroup owner)
        {						
            this.owner = owner;            
        }

        /// <summary>
        /// Parent object
        /// </summary>
        public ADXOlBarGroup Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Gets the ADXOlBarShortcut at the specified index.
        /// </summary>
        public ADXOlBarShortcut this[int index]
        {
            get { return (ADXOlBarShortcut)this.List[index]; }
        }
        
        /// <summary>
        /// Adds a ADXOlBarShortcut to the end of the ADXOlBarShortcutCollection.
        /// </summary>
        /// <param name="shortcut">The ADXOlBarShortcut to be added to the end of the ADXOlBarShortcutCollection.</param>
        /// <returns>Returns the shortcut that was added.</returns>
		public ADXOlBarShortcut Add(ADXOlBarShortcut shortcut) 
		{
			if(this.List.Contains(shortcut))
			{
				return shortcut;
			}
			if(this.List.Add(shortcut) >= 0)
			{
				return shortcut;
			}
			return null;			
		}

        /// <summary>
        /// Adds a new shortcut to the Outlook Bar Group programmatically.
        /// </summary>
        /// <param name="target">Specifies the object to which the new shortcut points.</param>
        /// <param name="name">Specifies the caption of the OlBarShortcut object.</param>
        /// <param name="iconFileName">Specifies the Icon file that will be set to the shotcut</param>
        public ADXOlBarShortcut Add(object target, string name, string iconFileName)
        {
            if (this.owner.IsConnected)
            {
                object obj = null;
                try
                {
                    obj = this.owner.GroupObj.GetType().InvokeMember("Shortcuts", System.Reflection.BindingFlags.GetProperty, null, this.owner.GroupObj, null);
                    object objOBar = this.owner.AddShortcut(obj, target, name);
                    if (objOBar != null)
                    {
                        // Matching is by caption. An existing wrapper with the same caption is
                        // rebound to the new Outlook shortcut instead of getting a duplicate.
                        int index = this.IndexOf(name);
                        if (index == -1)
                        {
                            ADXOlBarShortcut shortcut = new ADXOlBarShortcut(this.owner.Collection.Owner.AddinModule.GetContainer());
                            shortcut.ShortcutObj = objOBar;
                            shortcut.IconFileName = iconFileName;
                            this.List.Add(shortcut);
                            return shortcut;
                        }
                        else
                        {
                            this[index].ShortcutObj = objOBar;
                            this[index].IconFileName = iconFileName;
                            return this[index];
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.owner.Collection.Owner.AddinModule.DoError(this, ex);
                }
                finally
                {
                    // The Shortcuts COM object was obtained here, so it is released here on every
                    // path.
                    if (obj != null) System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
                }
            }
            return null;
        }

        /// <summary>
        /// Removes all elements from the ADXOlBarShortcutCollection.
        /// </summary>
        public void Clear()
        {
            while( this.Count > 0) 
            {
                this[0].Dispose();
            }
        }

        /// <summary>
        /// Removes the ADXOlBarShortcut at the specified index of the ADXOlBarShortcutCollection.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        public void RemoveAt(int index)
        {
            this[index].Dispose();			
        }

        /// <summary>
        /// Gets the index of specified ADXOlBarShortcut.
        /// </summary>
        /// <param name="shortcut">The ADXOlBarShortcut whose index will be returned.</param>
        /// <returns>The zero-based index of the value parameter if the ADXOlBarShortcut is found in the collection; otherwise, -1. </returns>
        public int IndexOf(ADXOlBarShortcut shortcut) 
		{			
			return this.List.IndexOf(shortcut);
		}

        /// <summary>
        /// Gets the index of the ADXOlBarShortcut with the specified caption.
        /// </summary>
        /// <param name="caption">The shortcut caption.</param>
        /// <returns>The zero-based index of the ADXOlBarShortcut if it is found in the collection; otherwise, -1.</returns>
		public int IndexOf(string caption) 
		{
			int Result = -1;
            for (int i = 0; i < Count; i++) 
			{
				if(Utilities.CompareADXStrings(this[i].Caption, caption))
				{
					Result = i;
					break;
				}
			}
			return Result;
		}

        /// <summary>
        /// Indicates whether the collection contains the specified ADXOlBarShortcut. 
        /// </summary>
        /// <param name="shortcut">The ADXOlBarShortcut to search for.</param>
        /// <returns>true if the collection contains the specified ADXOlBarShortcut otherwise false.</returns>
        public bool Contains(object shortcut) 
		{
			return this.List.Contains(shortcut);
		}

        /// <summary>
        /// Removes the specified ADXOlBarShortcut from the collection.
        /// </summary>
        /// <param name="shortcut"></param>
		public void Remove(ADXOlBarShortcut shortcut)
		{
			if(this.List.IndexOf(shortcut) != -1)
			{
                // The Outlook shortcut is uninstalled before the wrapper is unlinked and removed
                // from the list.
                this.owner.Collection.Owner.UninstallShortcut(shortcut);
				shortcut.SetCollection(null);
				this.List.Remove(shortcut);								
			}					
		}

        /// <summary>
        /// Performs additional custom processes after inserting a new element into the ADXOlBarShortcutCollection instance.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="value">The new value of the element at index.</param>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			ADXOlBarShortcut newShortcut = value as ADXOlBarShortcut;
			if(newShortcut != null)
			{
				newShortcut.SetCollection(this);
			}
		}
    }
    #endregion

    #region ADXOlBarGroupCollection
    /// <summary>
    /// Represents a collection of the ADXOlBarGroup. 
    /// </summary>
	[ComVisible(false)]
    [TypeConverter("ObroVik.Design.ADXOlBarGroupCollectionConverter, ObroVik.Design.2005")]
    [Editor("ObroVik.Design.ADXOlBarGroupCollectionEditor, ObroVik.Design.2005", typeof(System.Drawing.Design.UITypeEditor))]
    public class ADXOlBarGroupCollection : CollectionBase, IDisposable
	{
		private bool disposed = false;
        private ADXOlBarShortcutManager owner = null;

        /// <summary>
        /// Releases all resources used by this ADXOlBarGroupCollection.
		/// </summary>
		public void Dispose()
		{			
			if (!this.disposed) 
			{
				this.disposed = true;
                this.Clear();
			}
            GC.SuppressFinalize(this);
		}

		/// <summary>
		/// ADXOlBarGroupCollection destructor
		/// </summary>
		~ADXOlBarGroupCollection()
		{
			this.Dispose();
		}

        /// <summary>
        /// ADXOlBarGroupCollection constructor
        /// </summary>
        /// <param name="owner"></param>
		public ADXOlBarGroupCollection(ADXOlBarShortcutManager owner)
        {						
            this.owner = owner;            
        }

        /// <summary>
        /// Parent object
        /// </summary>
        public ADXOlBarShortcutManager Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Gets the ADXOlBarGroup at the specified index.
        /// </summary>
        public ADXOlBarGroup this[int index]
        {
            get { return (ADXOlBarGroup)this.List[index]; }
        }

        /// <summary>
        /// Adds a ADXOlBarGroup to the end of the ADXOlBarGroupCollection.
        /// </summary>
        /// <param name="group">The ADXOlBarGroup to be added to the end of the ADXOlBarGroupCollection.</param>
        /// <returns>Returns the group that was added.</returns>
		public ADXOlBarGroup Add(ADXOlBarGroup group) 
		{
			if(this.List.Contains(group))
			{
				return group;
			}
			if(this.List.Add(group) >= 0)
			{
				return group;
			}
			return null;			
		}

        /// <summary>
        /// Adds a new group to the Outlook Bar programmatically.
        /// </summary>
        /// <param name="name">Specifies the caption of the OlBarGroup object.</param>
        public ADXOlBarGroup Add(string name)
        {
            if (this.owner.IsConnected)
            {
                object obj = null;

                try
                {
                    // If no group with this name exists, Item throws. That exception is swallowed
                    // so that the group is created below.
                    try
                    {
                        obj = this.owner.OutlookGroupsObj.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, this.owner.OutlookGroupsObj, new object[]{name});
                    }
                    catch
                    {
                    }
                    if (obj == null)
                    {
                        // A newly created Outlook group always gets a new wrapper, even if a
                        // wrapper with the same caption is already in the list.
                        obj = this.owner.OutlookGroupsObj.GetType().InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod, null, this.owner.OutlookGroupsObj, new object[]{name, Type.Missing});
                        if (obj != null)
                        {         
                            ADXOlBarGroup corectRet = new ADXOlBarGroup(this.owner.AddinModule.GetContainer());
                            corectRet.GroupObj = obj;
                            this.List.Add(corectRet);
                            return corectRet;
                        }
                    }
                    else
                    {
                        // An existing Outlook group is matched to a wrapper by caption. If one is
                        // found it is rebound, otherwise a new wrapper is added.
                        int index = this.IndexOf(name);
                        if (index == -1)
                        {
                            ADXOlBarGroup corectRet = new ADXOlBarGroup(this.owner.AddinModule.GetContainer());
                            corectRet.GroupObj = obj;
                            this.List.Add(corectRet);
                            return corectRet;
                        }
                        else
                        {
                            this[index].GroupObj = obj;
                            return this[index];
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.owner.AddinModule.DoError(this, ex);
                }
            }
            return null;
        }

        /// <summary>
        /// Removes all elements from the ADXOlBarGroupCollection.
        /// </summary>
        public void Clear()
        {
            while( this.Count > 0) 
            {
                this[0].Dispose();
            }
        }

        /// <summary>
        /// Removes the ADXOlBarGroup at the specified index of the ADXOlBarGroupCollection.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        public void RemoveAt(int index)
        {
            this[index].Dispose();			
        }

        /// <summary>
        /// Gets the index of specified ADXOlBarGroup.
        /// </summary>
        /// <param name="group">The ADXOlBarGroup whose index will be returned.</param>
        /// <returns></returns>
        public int IndexOf(ADXOlBarGroup group)
		{			
			return this.List.IndexOf(group);
		}

        /// <summary>
        /// Gets the index of specified ADXOlBarGroup.
        /// </summary>
        /// <param name="caption">The group caption.</param>
        /// <returns></returns>
		public int IndexOf(string caption) 
		{
			int Result = -1;
            for (int i = 0; i < Count; i++) 
			{
				if(Utilities.CompareADXStrings(this[i].Caption, caption))
				{
					Result = i;
					break;
				}
			}
			return Result;
		}

        /// <summary>
        /// Indicates whether the collection contains the specified ADXOlBarGroup. 
        /// </summary>
        /// <param name="group">The ADXOlBarGroup to search for.</param>
        /// <returns>true if the collection contains the specified ADXOlBarGroup otherwise false.</returns>
		public bool Contains(object group) 
		{
			return this.List.Contains(group);
		}

        /// <summary>
        /// Removes the specified ADXOlBarGroup from the collection.
        /// </summary>
        /// <param name="group">The instance of the ADXOlBarGroup to remove.</param>
		public void Remove(ADXOlBarGroup group)
		{
			if(this.List.IndexOf(group) != -1)
			{
                // The Outlook group is uninstalled before the wrapper is unlinked and removed.
                this.owner.UninstallGroup(group);
				group.SetCollection(null);
				this.List.Remove(group);								
			}					
		}

        /// <summary>
        /// Performs additional custom processes after inserting a new element into the ADXOlBarGroupCollection instance.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="value">The new value of the element at index.</param>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			ADXOlBarGroup newGroup = value as ADXOlBarGroup;
			if(newGroup != null)
			{
				newGroup.SetCollection(this);
			}
		}
    }
    #endregion

    #region ADXCustomTaskPaneCollection
    /// <summary>
    /// Represents a base collection of the ADXTaskPane. 
    /// </summary>
    [Serializable]
	[ComVisible(false)]
    [TypeConverter("ObroVik.Design.ADXTaskPaneCollectionConverter, ObroVik.Design.2005")]
    public class ADXCustomTaskPaneCollection : CollectionBase, IDisposable
    {
        private bool disposed = false;
        private ADXAddinModule owner = null;

        /// <summary>
		/// Releases all resources used by this ADXCustomTaskPaneCollection.
		/// </summary>
		public void Dispose()
		{			
			if (!this.disposed) 
			{
				this.disposed = true;
                this.Clear();
			}
            GC.SuppressFinalize(this);
		}

		/// <summary>
		/// ADXCustomTaskPaneCollection destructor
		/// </summary>
		~ADXCustomTaskPaneCollection()
		{
			this.Dispose();
		}

        /// <summary>
        /// ADXCustomTaskPaneCollection constructor
        /// </summary>
        /// <param name="owner"></param>
		public ADXCustomTaskPaneCollection(ADXAddinModule owner)
        {						
            this.owner = owner;            
        }

        /// <summary>
        /// Parent object
        /// </summary>        
        public ADXAddinModule Owner
        {
            get { return owner; }
        }

        /// <summary>
        /// Gets the ADXTaskPane at the specified index.
        /// </summary>
        public ADXTaskPane this[int index]
        {
            get { return (ADXTaskPane)this.List[index]; }
        }
        
        /// <summary>
        /// Adds a ADXTaskPane to the end of the ADXCustomTaskPaneCollection.
        /// </summary>
        /// <param name="pane">The ADXTaskPane to be added to the end of the ADXCustomTaskPaneCollection.</param>
        /// <returns>Returns the pane that was added.</returns>
		public ADXTaskPane Add(ADXTaskPane pane) 
		{
			if(this.List.Contains(pane))
			{
				return pane;
			}
			if(this.List.Add(pane) >= 0)
			{
				return pane;
			}
			return null;			
		}

        /// <summary>
        /// Removes all elements from the ADXCustomTaskPaneCollection.
        /// </summary>
        public void Clear()
        {
            while( this.Count > 0) 
            {
                this[0].Dispose();
            }
        }

        /// <summary>
        /// Removes the ADXTaskPane at the specified index of the ADXCustomTaskPaneCollection.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        public void RemoveAt(int index)
        {
            this[index].Dispose();			
        }

        /// <summary>
        /// Gets the index of specified ADXTaskPane.
        /// </summary>
        /// <param name="pane">The ADXTaskPane whose index will be returned.</param>
        /// <returns></returns>
        public int IndexOf(ADXTaskPane pane) 
		{			
			return this.List.IndexOf(pane);
		}

        /// <summary>
        /// Indicates whether the collection contains the specified ADXTaskPane. 
        /// </summary>
        /// <param name="pane">The ADXTaskPane to search for.</param>
        /// <returns>true if the collection contains the specified ADXTaskPane otherwise false.</returns>
        public bool Contains(object pane) 
		{
			return this.List.Contains(pane);
		}

        /// <summary>
        /// Removes the specified ADXTaskPane from the collection.
        /// </summary>
        /// <param name="pane">The instance of the ADXTaskPane to remove.</param>
		public void Remove(ADXTaskPane pane)
		{
			if(this.List.IndexOf(pane) != -1)
			{
				pane.SetCollection(null);
				this.List.Remove(pane);								
			}					
		}

        /// <summary>
        /// Performs additional custom processes after inserting a new element into the ADXCustomTaskPaneCollection instance.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="value">The new value of the element at index.</param>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			ADXTaskPane newPane = value as ADXTaskPane;
			if(newPane != null)
			{
				newPane.SetCollection(this);
			}
		}
    }
    #endregion
}
