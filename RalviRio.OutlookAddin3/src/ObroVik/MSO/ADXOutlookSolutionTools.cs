/*
 * Builds a tree of Outlook folders under a parent MAPI folder and registers the first top-level
 * folder with the Navigation Pane's solutions module. ADXOLSolutionModule.Install obtains the
 * parent folder, either from the ParentFolderRequest handler or as the parent of a default folder.
 * It installs each top-level ADXOLSolutionFolder, then configures the navigation module through
 * late-bound InvokeMember calls. Each folder finds or creates its MAPI folder by name under its
 * owner's folder, corrects the name, sets a custom icon and recurses into its own
 * ADXOLSolutionFolders. The collection links each folder back to itself on insert, so a folder can
 * reach its owner and remove itself on disposal.
 */
using System;
using Microsoft.Win32;
using System.ComponentModel;
using System.Runtime.InteropServices;
using ObroVik.Projects.Common;

namespace ObroVik.MSO
{
	/// <summary>
	/// Represents an Add-in Express module which contains a collection of Outlook folders
	/// shown in the Solutions module of the Navigation Pane.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(true)]
	[ComVisible(false)]
	[System.Drawing.ToolboxBitmap(typeof(ADXOLSolutionModule), "ADXSolutionModule.bmp")]
	public class ADXOLSolutionModule : System.ComponentModel.Component
	{
		/// <summary>
		/// Guards the disposing branch so a second Dispose call does not dispose the collection or
		/// release the parent folder again.
		/// </summary>
		private bool disposed = false;

		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (!this.disposed)
				{
					this.disposed = true;
					// Disposing the collection disposes every folder in it, and each folder in
					// turn releases its MAPI folder and disposes its own children.
					this.collection.Dispose();
					if (this.parentFolder != null)
					{
						// Releases the COM reference only when one is still held; Install already
						// clears this field in its finally block.
						Marshal.ReleaseComObject(this.parentFolder);
						this.parentFolder = null;
					}
				}
			}
			base.Dispose( disposing );
		}
		#endregion 
		
		#region Designer generated code
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The top-level collection is created with this module as owner, which is how a folder's
		/// Install and DefaultInterface know to take this module's ParentFolder as their parent
		/// MAPI folder.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.collection = new ADXOLSolutionFolders(this);
		}
		#endregion

		private ADXOLSolutionFolders collection;
		private bool visible = true;
		/// <summary>
		/// -1 leaves the Navigation Pane's displayed module count untouched; Install sets it only
		/// for values of zero or more.
		/// </summary>
		private int navigationPaneDisplayedModuleCount = -1;
		/// <summary>
		/// -1 keeps the solutions module at its current position; only values above -1 are passed
		/// to Position.
		/// </summary>
		private int navigationPanePosition = -1;
		private ADXAddinModule addinModule;
		/// <summary>
		/// MAPI folder under which top-level solution folders are created; it is filled during
		/// Install and released and set to null in Install's finally block.
		/// </summary>
		private object parentFolder;

		/// <summary>
		/// Occurs when the module is installed to get the Parent Folder instance.
		/// </summary>
		public event ADXOLSolutionModuleParentFolderRequest ParentFolderRequest;
		
		/// <summary>
		/// Creates an instance of the ADXOLSolutionModule class.
		/// </summary>
		/// <param name="container">An IContainer that represents the container for the component.</param>
		public ADXOLSolutionModule(System.ComponentModel.IContainer container)
		{
			// Registers with the designer container so the container disposes this module along
			// with its other components.
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// Creates an instance of the ADXOLSolutionModule class.
		/// </summary>
		public ADXOLSolutionModule()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Returns the collection of the solution folders.<br></br>
		/// With the collection of folders you can manage Outlook customized Solutions Navigation Pane.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[System.ComponentModel.Description("The collection of the solution folders.")]
		public ADXOLSolutionFolders Folders
		{
			get
			{
				return this.collection;
			}
		}

		/// <summary>
		/// Returns or sets the number of buttons to display in the Navigation Pane. 
		/// </summary>
		[DefaultValue(-1)]
		[System.ComponentModel.Description("The size of the Solutions module button in the Navigation Pane.")]
		public int NavigationPaneDisplayedModuleCount
		{
			get
			{
				return this.navigationPaneDisplayedModuleCount;
			}
			set
			{ 
				this.navigationPaneDisplayedModuleCount = value;
			}
		}

		/// <summary>
		/// Returns or sets the relative Navigation Pane button position of the Solutions module.
		/// </summary>
		[DefaultValue(-1)]
		[System.ComponentModel.Description("The position of the Solutions module button in the Navigation Pane.")]
		public int NavigationPanePosition
		{
			get
			{
				return this.navigationPanePosition;
			}
			set
			{ 
				this.navigationPanePosition = value;
			}
		}

		/// <summary>
		/// Returns or sets the visibility of the Solutions module button in the Navigation Pane.
		/// </summary>
		[DefaultValue(true)]
		[System.ComponentModel.Description("Determines the visibility of the Solutions module button in the Navigation Pane.")]
		public bool Visible
		{
			get
			{
				return this.visible;
			}
			set
			{ 
				this.visible = value;
			}
		}

		/// <summary>
		/// Obtains the parent folder, installs all folders, then adds the first folder to the
		/// solutions navigation module and applies visibility, position and displayed count. An
		/// exception in the main block is reported through AddinModule.DoError instead of being
		/// thrown, and the parent folder reference is dropped in every case.
		/// </summary>
		internal void Install()
		{
			object myNS = null;
			object folder = null;
			object explorer = null;
			object nsPane = null;
			object navigationModule = null;
			SolutionsModule solutionsModule = null;
			object @interface = null;
			object modules = null;
			// A handler receives the field by reference and may supply its own parent folder; if
			// the field is still null afterwards, the default lookup below runs.
			if (ParentFolderRequest != null)
			{
				try
				{
					ParentFolderRequest(this, ref this.parentFolder);
				}
				catch (System.Exception exc)
				{
					this.AddinModule.DoError(this, exc);
				}
			}
			try
			{
				// Setting AddinModule pushes the current add-in instance down through every folder
				// in the tree, which SetUpImage needs for the shared image list and for error
				// reporting.
				this.AddinModule = ObroVik.MSO.ADXAddinModule.CurrentInstance;
				@interface = this.AddinModule.HostApplication;
				if (this.ParentFolder == null)
				{
					// Without a handler-supplied folder, the parent is taken as the Parent of a
					// default folder from the MAPI namespace; the numeric argument selects which
					// default folder.
					myNS = AddinModule.HostApplication.GetType().InvokeMember("GetNamespace", System.Reflection.BindingFlags.InvokeMethod|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.Instance, null, AddinModule.HostApplication, new object[] { "MAPI" });	
					if (myNS != null) 
					{
						folder = myNS.GetType().InvokeMember("GetDefaultFolder", System.Reflection.BindingFlags.InvokeMethod|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.Instance, null, myNS, new object[] { 6 });	
						if (folder != null) 
						{
							try
							{
								try
								{
									// A failure reading Parent leaves parentFolder null, which
									// skips all installation below; the default folder and the
									// namespace are released either way.
									this.parentFolder = folder.GetType().InvokeMember("Parent", System.Reflection.BindingFlags.GetProperty|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.Instance, null, folder, null);
								}
								catch 
								{
									this.parentFolder = null;	
								}
								finally 
								{
									Marshal.ReleaseComObject(folder);
									folder = null;
								}
							}
							finally
							{
								Marshal.ReleaseComObject(myNS);
								myNS = null;
							}
						}
					}
				}
				if (this.parentFolder != null)
				{
					// Folders are installed before the navigation module is touched, because
					// Install caches each folder's MAPI interface, which DefaultInterface then
					// returns without another lookup.
					for (int i = 0; i < this.Folders.Count; i++)
					{
						this.Folders[i].Install();
					}
					try
					{
						// When ActiveExplorer returns null the Navigation Pane steps are skipped,
						// while the folders already created remain.
						explorer = @interface.GetType().InvokeMember("ActiveExplorer", System.Reflection.BindingFlags.InvokeMethod|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.Instance, null, @interface, null);
						if (explorer != null)
						{
							nsPane = explorer.GetType().InvokeMember("NavigationPane", System.Reflection.BindingFlags.GetProperty|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.Instance, null, explorer, null);
							if (nsPane != null)
							{
								try
								{
									modules = nsPane.GetType().InvokeMember("Modules", System.Reflection.BindingFlags.GetProperty|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.Instance, null, nsPane, null);
									// The numeric argument selects which navigation module to
									// fetch; the result is then used through the SolutionsModule
									// interop type.
									navigationModule = modules.GetType().InvokeMember("GetNavigationModule", System.Reflection.BindingFlags.InvokeMethod|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.Instance, null, modules, new object[] { 8 });	
									if (navigationModule != null)
									{
										try
										{
											solutionsModule = navigationModule as SolutionsModule;
											// Only the first top-level folder in Folders is
											// registered as a solution root; any other top-level
											// folders are created but not added here.
											solutionsModule.AddSolution(this.Folders[0].DefaultInterface, 0);
											solutionsModule.Visible(this.Visible);
											if (navigationPanePosition > -1)
											{
												solutionsModule.Position(navigationPanePosition);
											}
										}
										finally 
										{
											Marshal.ReleaseComObject(navigationModule);
											navigationModule = null;
											solutionsModule = null;
										}
									}
									// The displayed count is applied to the pane itself, whether
									// or not the navigation module was found.
									if (navigationPaneDisplayedModuleCount > -1)
									{
										nsPane.GetType().InvokeMember("DisplayedModuleCount", System.Reflection.BindingFlags.SetProperty|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.Instance, null, nsPane, new object[] { navigationPaneDisplayedModuleCount });
									}
								}
								finally 
								{
									if (nsPane != null)
									{
										Marshal.ReleaseComObject(nsPane);
										nsPane = null;
									}

									if (modules != null)
									{
										Marshal.ReleaseComObject(modules);
										modules = null;
									}
								}
							}
						}
					}
					finally 
					{
						if (explorer != null)
						{
							Marshal.ReleaseComObject(explorer);
							explorer = null;
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				AddinModule.DoError(this, ex);
			}
			finally 
			{
				// Runs whether Install succeeded or not, so afterwards ParentFolder is null and a
				// top-level folder's DefaultInterface returns null unless its interface was
				// already cached.
				if (this.parentFolder != null)
				    Marshal.ReleaseComObject(this.parentFolder);
				this.parentFolder = null;
			}
		}

		/// <summary>
		/// Setting this pushes the module to every folder currently in the collection, and each
		/// folder passes it on to its children; folders added later receive it only when it is set
		/// again.
		/// </summary>
		internal ADXAddinModule AddinModule
		{
			get
			{
				return this.addinModule;
			}
			set
			{
				this.addinModule = value;
				for (int i = 0; i < this.collection.Count; i++)
				{
					this.collection[i].AddinModule = value;
				}
			}
		}

        /// <summary>
        /// Non-null only while Install runs, between obtaining and releasing the parent folder.
        /// </summary>
        internal object ParentFolder
		{
			get 
			{
				return this.parentFolder;
			}
		}
	}

	/// <summary>
	/// Represents a collection of the solution module folders.
	/// </summary>
	[Description("Represents a collection of the solution module folders.")]
	[TypeConverterAttribute("ObroVik.Design.ADXOLSolutionsModuleFolderCollectionConverter, ObroVik.Design.2005")]
	[EditorAttribute("ObroVik.Design.ADXOLSolutionsModuleFolderCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
	public class ADXOLSolutionFolders : System.Collections.CollectionBase, System.IDisposable
	{
		/// <summary>
		/// Set on the first Dispose call so the finalizer and later calls do not clear the list
		/// again.
		/// </summary>
		protected bool disposed;
		/// <summary>
		/// The finalizer takes the same Dispose path, which disposes every folder still in the
		/// list.
		/// </summary>
		~ADXOLSolutionFolders()
		{
			this.Dispose();
		} 
	
		public void Dispose()
		{
			if(!this.disposed)
			{
				this.disposed = true;
				this.Clear();
			}
			// Called outside the guard, so finalization is suppressed even on repeated calls.
			GC.SuppressFinalize(this);
		}

        #region Fields and Constructors

        /// <summary>
        /// Either the ADXOLSolutionModule or the ADXOLSolutionFolder that owns this collection;
        /// folder code checks its type to decide where its parent MAPI folder comes from.
        /// </summary>
        private object owner;

		/// <summary>
		/// Creates an instance of the ADXOLSolutionFolders class.
		/// </summary>
		/// <param name="owner"></param>
		public ADXOLSolutionFolders(object owner)
		{
			this.owner = owner;
		}

        #endregion

        #region Properties

        /// <summary>
        /// Returns the owner object of a collection (the ADXOLSolutionModule or ADXOLSolutionFolder instance).
        /// </summary>
        public object Owner
		{
			get 
			{
				return this.owner;
			}
		}
		/// <summary>
		/// Returns the solution folder at the specified index.
		/// </summary>
		public ADXOLSolutionFolder this[int index]
		{
			get
			{
				return ((ADXOLSolutionFolder)(List[index]));
			}
		}

        #endregion

        #region Methods

        /// <summary>
        /// Appends an object onto the end of the collection
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        public ADXOLSolutionFolder Add(ADXOLSolutionFolder folder)
        {
            // Adding a folder already present returns it unchanged, so Add never stores the same
            // folder twice.
            if (this.List.Contains(folder))
            {
                return folder;
            }
            // IList.Add returns the new index; by this point OnInsertComplete has already linked
            // the folder to this collection.
            if (List.Add(folder) >= 0)
            {
                return folder;
            }

            return null;
        }

        /// <summary>
        /// Removes all objects from the collection
        /// </summary>
        public new void Clear()
        {
            // Each folder's Dispose removes the folder from this list through its owner link,
            // which is what shrinks the list; that is why index 0 is disposed on every pass.
            while (this.List.Count > 0)
            {
                this[0].Dispose();
            }
        }

        /// <summary>
        /// Removes the object at a specified index from the collection
        /// </summary>
        /// <param name="index"></param>
        public new void RemoveAt(int index)		
		{
			// Out-of-range indexes are ignored instead of throwing; an in-range folder is
			// disposed, which removes it from the list and releases its MAPI folder.
			if ((index >= 0) && (index < this.Count))
			{
				this[index].Dispose();
			}
		}

		/// <summary>
		/// Every insert through the underlying list, including those made by Add and Copy, points
		/// the folder's owner link at this collection.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete (index, value);
			if (value is ADXOLSolutionFolder)
			{
				(value as ADXOLSolutionFolder).SetCollection(this);
			}
		}

        /// <summary>
        /// Returns the zero-based index of the specified ADXOLSolutionFolder in the collection
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        public int IndexOf(ADXOLSolutionFolder folder)
        {
            return List.IndexOf(folder);
        }

        /// <summary>
        /// Returns the zero-based index of the ADXOLSolutionFolder with the specified name.
        /// </summary>
        /// <param name="folderName"></param>
        /// <returns></returns>
        public int IndexOf(string folderName)
        {
            int result = -1;
            for (int i = 0; i < this.Count; i++)
            {
                // Returns the first folder whose FolderName matches according to
                // Utilities.CompareADXStrings; with an empty collection or no match the result
                // stays -1.
                if (Utilities.CompareADXStrings(this[i].FolderName, folderName) == true)
                {
                    result = i;
                    break;
                }
            }			
            return result;
        }

        /// <summary>
        /// Determines whether an ADXOLSolutionFolder is in the collection. 
        /// </summary>
        /// <param name="folder">(Required) Object. The ADXOLSolutionFolder instance to locate in the collection.</param>
        /// <returns>True if the item has been found</returns>
        public bool Contains(object folder)
        {
            return List.Contains(folder);
        }

        /// <summary>
        /// Removes an ADXOLSolutionFolder from the collection
        /// </summary>
        /// <param name="folder"></param>
        public void Remove(ADXOLSolutionFolder folder)
        {
            // The owner link is cleared before removal and the folder is not disposed; a folder
            // that is not in the list is left untouched.
            if (this.List.IndexOf(folder) != -1)
            {
                folder.SetCollection(null);
                this.List.Remove(folder);
            }
        }

        /// <summary>
        /// Creates a copy of the collection.
        /// </summary>
        /// <returns>An ADXOLSolutionFolders collection</returns>
        public ADXOLSolutionFolders Copy()
        {
            // The copy holds the same folder instances, not clones, and adding them to it points
            // each folder's owner link at the copy through OnInsertComplete.
            ADXOLSolutionFolders result = new ADXOLSolutionFolders(this.owner);
            foreach (ADXOLSolutionFolder folder in List)
            {
                result.Add(folder);
            }
            return result;
        }

        #endregion
    }

	/// <summary>
	/// Represents the solution Navigation Pane folders.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	[ComVisible(false)]
	public class ADXOLSolutionFolder : System.ComponentModel.Component, System.IDisposable
	{
		/// <summary>
		/// Guards the disposing branch so the MAPI folder is released and the folder is removed
		/// from its collection only once.
		/// </summary>
		private bool disposed = false;

		#region Dispose
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (!this.disposed)
				{
					this.disposed = true;
					// Release and removal from the owning collection happen here; the collection's
					// Clear depends on this removal to make progress.
					if (this.mapiFolderInterface != null)
					{
						Marshal.ReleaseComObject(this.mapiFolderInterface);
						this.mapiFolderInterface = null;
					}

					this.collection.Dispose();
					if (ownerCollection != null)
					{
						ownerCollection.Remove(this);
					}
				}
			}
			base.Dispose( disposing );
		}
		#endregion 

		#region Designer generated code
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ImageList imageList;

		/// <summary>
		/// The child collection is owned by this folder, so children resolve their parent MAPI
		/// folder through this folder's DefaultInterface.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.collection = new ADXOLSolutionFolders(this);
		}
		#endregion

		private ADXOLSolutionFolders collection;
		private ADXAddinModule addinModule;
		/// <summary>
		/// Transparent is the no-op value; SetUpImage calls MakeTransparent only for any other
		/// color.
		/// </summary>
		private System.Drawing.Color imageTransparentColor = System.Drawing.Color.Transparent;
		/// <summary>
		/// -1 means no custom icon; SetUpImage acts only on indexes of 0 or more.
		/// </summary>
		private int imageIndex = -1;
		private string imageMso = string.Empty;
		private string folderName = string.Empty;
		/// <summary>
		/// Cast to int and passed as the second argument to Folders.Add when Install has to create
		/// the folder.
		/// </summary>
		private ADXOLSolutionFolderType folderType = ADXOLSolutionFolderType.Inbox;
        /// <summary>
        /// Cached MAPI folder for this node, set by Install or lazily by DefaultInterface, and
        /// released on Dispose.
        /// </summary>
        private object mapiFolderInterface;
        /// <summary>
        /// Back-link set by the collection on insert and cleared by Remove; used to reach the owner
        /// and to remove this folder on Dispose.
        /// </summary>
        private ADXOLSolutionFolders ownerCollection;
		
		/// <summary>
		/// Creates an instance of the ADXOLSolutionFolder class.
		/// </summary>
		/// <param name="container">An IContainer that represents the container for the component.</param>
		public ADXOLSolutionFolder(System.ComponentModel.IContainer container)
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Creates an instance of the ADXOLSolutionFolder class.
		/// </summary>
		public ADXOLSolutionFolder()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Returns or sets the collection of the solution folder items.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[System.ComponentModel.Description("Returns or sets the collection of the solution folder items.")]
		public ADXOLSolutionFolders Folders
		{
			get
			{
				return this.collection;
			}
			set
			{
				this.collection = value;
			}
		}

		public string FolderName
		{
			get
			{
				return this.folderName;
			}
			set
			{
				this.folderName = value;
			}
		}

		/// <summary>
		/// Returns or sets the solution folder image color to be transparent when the bitmap is drawn.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(typeof(System.Drawing.Color), "Transparent")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[System.ComponentModel.Description("Returns or sets the solution folder image color to be transparent when the bitmap is drawn.")]
		public System.Drawing.Color ImageTransparentColor
		{
			get
			{
				return this.imageTransparentColor;
			}
			set
			{
				this.imageTransparentColor = value;
			}
		}
		
		/// <summary>
		/// Returns or sets the ImageList component providing images for the solution folders.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(null)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[System.ComponentModel.Description("The ImageList component providing images for the solution folders.")]
		public System.Windows.Forms.ImageList ImageList
		{
			get
			{
				return this.imageList;
			}
			set
			{
				this.imageList = value;
			}
		}

		/// <summary>
		/// Returns or sets a value that specifies the index of an image in an Imagelist that supplies images for the folder.
		/// </summary>
		[Browsable(true), Editor("ObroVik.Design.ADXImageIndexEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), TypeConverter("ObroVik.Design.AdvancedImageIndexConverter, ObroVik.Design.2005")]
		[DefaultValue(-1)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[System.ComponentModel.Description("Specifies the index of an image in an Imagelist that supplies images for the folder.")]
		public int Image
		{
			get
			{
				return this.imageIndex;
			}
			set
			{
				this.imageIndex = value;
			}
		}
		
		/// <summary>
		/// Returns or sets the value which identifies the navigation folder type.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(typeof(ADXOLSolutionFolderType), "Inbox")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[System.ComponentModel.Description("Returns or sets the value which identifies the navigation folder type.")]
		public ADXOLSolutionFolderType FolderType
		{
			get
			{
				return this.folderType;
			}
			set
			{
				this.folderType = value;
			}
		}

		internal ADXAddinModule AddinModule
		{
			get
			{
				return this.addinModule;
			}
			set
			{
				this.addinModule = value;
				for (int i = 0; i < this.collection.Count; i++)
				{
					this.collection[i].AddinModule = value;
				}
			}
		}		
		
		internal object DefaultInterface
		{
			get
			{
				object owner = null;
				// The lookup runs only while no interface is cached; once set, the cached object
				// is returned without another MAPI call.
				if (!(this.mapiFolderInterface is object))
				{
					try
					{
						// Top-level folders use the module's ParentFolder; nested folders recurse
						// up the chain until a cached interface or the module's ParentFolder is
						// reached.
						if (this.ownerCollection.Owner is ADXOLSolutionModule)
						{
							owner = (this.ownerCollection.Owner as ADXOLSolutionModule).ParentFolder;
						} 
						else
						{
							owner = (this.ownerCollection.Owner as ADXOLSolutionFolder).DefaultInterface;
						}
					}
					catch 
					{
						this.mapiFolderInterface = null;
					}

					if (owner != null) 
					{
						try 
						{
							object folders = owner.GetType().InvokeMember("Folders", System.Reflection.BindingFlags.GetProperty|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.Instance, null, owner, null);
							// Looks up an existing subfolder by FolderName; any failure, including
							// a missing folder, leaves the result null.
							this.mapiFolderInterface = folders.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod|System.Reflection.BindingFlags.Instance, null, folders, new object[]{FolderName});
						}
						catch 
						{
							this.mapiFolderInterface = null;
						}
					}
				}
				return this.mapiFolderInterface;
			}
		}
		
		/// <summary>
		/// Finds or creates this folder's MAPI folder under its owner's folder, then corrects its
		/// name, sets its icon and installs its children. Errors are swallowed at each step, so a
		/// failure leaves mapiFolderInterface null and the children are skipped.
		/// </summary>
		internal void Install()
		{
			object owner = null;
			try
			{
				if (this.ownerCollection.Owner is ADXOLSolutionModule)
				{
					owner = (this.ownerCollection.Owner as ADXOLSolutionModule).ParentFolder;
				} 
				else
				{
					owner = (this.ownerCollection.Owner as ADXOLSolutionFolder).DefaultInterface;
				}
			}
			catch 
			{
				owner = null;
			}

			if (owner != null)
			{
				object innerFolders = null;
				try
				{
					innerFolders = owner.GetType().InvokeMember("Folders", System.Reflection.BindingFlags.GetProperty|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.Instance, null, owner, null);
					// Tries an existing subfolder with this name first; a failure here is how a
					// missing folder is detected.
					this.mapiFolderInterface = innerFolders.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.Instance, null, innerFolders, new object[] { folderName });	
				}
				catch 
				{
					this.mapiFolderInterface = null;
				}
				finally 
				{
					if (innerFolders != null)
					{
						Marshal.ReleaseComObject(innerFolders);
					}
					innerFolders = null;
				}

				// A new folder with the configured FolderType is created only when no existing one
				// was found.
				if (this.mapiFolderInterface == null) 
				{
					try
					{
						innerFolders = owner.GetType().InvokeMember("Folders", System.Reflection.BindingFlags.GetProperty|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.Instance, null, owner, null);
						this.mapiFolderInterface = innerFolders.GetType().InvokeMember("Add", System.Reflection.BindingFlags.InvokeMethod|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.Instance, null, innerFolders, new object[] { this.folderName, (int)FolderType });	
					}
					catch
					{
						this.mapiFolderInterface = null;
					}
					finally
					{
						if (innerFolders != null)
						{
							Marshal.ReleaseComObject(innerFolders);
						}
						innerFolders = null;
					}
				}

				if (this.mapiFolderInterface is object) 
				{
					try
					{
						// If the folder's actual Name differs according to CompareADXStrings, it
						// is set back to folderName; failures here are ignored and do not stop the
						// icon and child setup.
						string realName = this.mapiFolderInterface.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.Instance, null, this.mapiFolderInterface, null) as string;
						if (!Utilities.CompareADXStrings(realName, this.folderName))
						{
							this.mapiFolderInterface.GetType().InvokeMember("Name", System.Reflection.BindingFlags.SetProperty|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.Instance, null, this.mapiFolderInterface, new object[] { this.folderName });
						}
					}
					catch
					{}

					this.SetUpImage();

					// Children install only after this folder's interface exists, because their
					// owner lookup goes through this folder's DefaultInterface, which now returns
					// the cached value.
					for (int i = 0; i < this.Folders.Count; i++)
					{
						this.Folders[i].Install();
					}
				}
			}
		}

		/// <summary>
		/// Sets the folder's custom icon from this folder's ImageList if one is set, otherwise from
		/// the add-in module's Images. With Image = 2 and three images, the check 2 &lt; 3 passes
		/// and the third image is used; Image = 3 is skipped without an error.
		/// </summary>
		private void SetUpImage()
		{
			try
			{
				if (Image > -1)
				{
					System.Windows.Forms.ImageList images = null;
					if (ImageList == null) 
					{
						images = this.AddinModule.Images;
					} 
					else 
					{
						images = ImageList;
					}
					if (images == null)
						return;
					if ((images.Images.Count > 0) && (Image < images.Images.Count))
					{
						System.Drawing.Bitmap tmpBitmap = null;
						try 
						{
							System.Drawing.Image img = images.Images[Image];
							if (img != null)
							{
								// The image is cloned so that MakeTransparent changes only the
								// temporary copy, which the finally block disposes after
								// conversion.
								tmpBitmap = img.Clone() as System.Drawing.Bitmap; 
								if (tmpBitmap != null)
								{
									if (!ImageTransparentColor.Equals(System.Drawing.Color.Transparent))
										tmpBitmap.MakeTransparent(ImageTransparentColor);
									// The bitmap is converted to an OLE picture by
									// PictureConverter before it is passed to SetCustomIcon.
									this.mapiFolderInterface.GetType().InvokeMember("SetCustomIcon", System.Reflection.BindingFlags.InvokeMethod|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.Instance, null, this.mapiFolderInterface, new object[] {PictureConverter.ImageToPictureDisp(tmpBitmap)});
								}
							}
						}
						finally
						{
							if (tmpBitmap != null)
								 tmpBitmap.Dispose();
						}
					}
				}
			}
			catch(System.Exception ex)
			{
				// Errors are reported through the add-in module instead of being thrown, so
				// Install goes on to the children.
				this.AddinModule.DoError(this, ex);
			}
		}
		
		/// <summary>
		/// The collection calls this on insert, and calls it with null on Remove.
		/// </summary>
		internal void SetCollection(ADXOLSolutionFolders owner)
		{
			this.ownerCollection = owner;
		}
	}
}
