using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Collections.Generic;
using System.Reflection;
using ObroVik.Localization;
using ObroVik.OL;

namespace ObroVik.MSO
{
	/// <summary>
	/// Associates an instance of a Windows Forms user control to a type of custom folder page.
	/// </summary>
	/// <example><code lang="C#">
	/// // Permitted property value assignments
	/// this.aDXOlFolderPage1.PageType = "AdxMSOTestProject3.AdxMSOFolderPage1"; 
	/// this.aDXOlFolderPage1.PageTitle = "MultN";
	/// </code></example>
	[DesignTimeVisible(false)]
	[ToolboxItem(false)]
	[ComVisible(false)]
	public sealed class ADXOlFolderPage : System.ComponentModel.Component
	{
		private bool disposed = false;
		private Control pageControl = null;
		/// <summary>
		/// Set by SetCollection or SetModule. PageControl needs it to find the page type's assembly
		/// and to report creation errors.
		/// </summary>
		private ADXAddinModule addinModule = null;
		private ADXOlFolderPageCollection collection = null;
		private ADXFolderNamesCollection folderNames = null;
		private string folderName = "*";
		private string pageProgId = "";
		private string pageTitle = "";
		private string pageType = "";
		private ADXOlExplorerItemTypes itemTypes = ADXOlExplorerItemTypes.olMailItem;

		#region contructors
		/// <summary>
		/// Default constructor of the ADXOlFolderPage class. Required for Windows.Forms Class Composition Designer support.
		/// </summary>
		public ADXOlFolderPage(System.ComponentModel.IContainer container)
		{
			// Required for Windows.Forms Class Composition Designer support
			InitializeComponent();
		}

		/// <summary>
		/// Default constructor of the ADXOlFolderPage class. 
		/// </summary>
		public ADXOlFolderPage()
		{
			InitializeComponent();
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Removes the control and releases memory.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The page first removes itself from its owning collection, then disposes the hosted
			// control. The flag makes later calls skip both steps. An exception from the control's
			// Dispose is swallowed so the base dispose still runs.
			if (disposing && !disposed)
			{
				disposed = true;
				if (this.collection != null)
				{
					this.collection.Remove(this);
				}
				if (pageControl != null)
				{
					try 
					{
						pageControl.Dispose();
					}
					catch{}
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Inizialization
		private void InitializeComponent()
		{
			this.folderNames = new ADXFolderNamesCollection(this);
		}
		#endregion

		/// <summary>
		/// The folder that the property page will be shown for.
		/// </summary>
		/// <example><code>
		/// // Permitted property value assignments
		/// this.aDXOlFolderPage1.FolderName = "Test1"; 
		/// or
		/// Anadxolfolderpage1.FolderName = "*";
		/// </code></example>
		[Description("The folder that the property page will be shown for.")]
		[DefaultValue("*")]
		[Localizable(true)]
		[Browsable(true)]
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
		/// Returns the names of the folders that the property page will be shown for.
		/// </summary>
		[Description("The folders that the property page will be shown for.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		public ADXFolderNamesCollection FolderNames
		{
			get
			{
				return this.folderNames;
			}
		}

		/// <summary>
		/// Obsolete. Use the PageType property instead.
		/// Returns or sets the programmatic identifier (ProgID) for the property page.
		/// </summary>
		[Obsolete("The 'PageProgID' property is deprecated in the current Add-in Express version. Please use the PageType property instead.")]
		[DefaultValue("")]
		[Browsable(false)]
		[Description("The ProgID of the property page.")]
		public string PageProgID
		{
			get
			{
				return this.pageProgId;
			}
			set
			{
				// PageProgID and PageType exclude each other. A non-empty value clears the other
				// one, while an empty value leaves the other one unchanged.
				this.pageProgId = value;
				if (this.pageProgId != string.Empty)
				{
					this.pageType = string.Empty;
				}
			}
		}

		/// <summary>
		/// Returns or sets the type name of a Windows Forms user control (which is implenting the custom folder page).
		/// </summary>
		[Description("The type name of the property page.")]
		[Editor("ObroVik.Design.ADXProgIdEditor, ObroVik.Design.2005", typeof(UITypeEditor))]
		[TypeConverter("ObroVik.Design.ADXForCheckingPurposesConverter, ObroVik.Design.2005")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue("")]
		[Browsable(true)]
		public string PageType
		{
			get
			{
				return this.pageType;
			}
			set
			{
				// A non-empty type name clears PageProgID. An empty one leaves PageProgID as it
				// is.
				this.pageType = value;
				if (this.pageType != string.Empty)
				{
					this.pageProgId = string.Empty;
				}
			}
		}

		/// <summary>
		/// Returns or sets the title of a custom folder page tab.
		/// </summary>
		[Description("The title of the property page tab.")]
		[Localizable(true)]
		[DefaultValue("")]
		[Browsable(true)]
		public string PageTitle
		{
			get
			{
				return this.pageTitle;
			}
			set
			{
				this.pageTitle = value;
				// The caption is pushed only to a control that already exists for a PageType.
				// Otherwise PageControl applies the title when it creates the control. The control
				// needs a public string property named Caption, and any error from setting it is
				// ignored.
				if (pageControl != null && pageType != string.Empty)
				{
					PropertyInfo _findProp = pageControl.GetType().GetProperty("Caption", typeof(string));
					if (_findProp != null)
					{
						try
						{
							_findProp.SetValue(pageControl, this.pageTitle, null);
						}
						catch{}
					}

				}
				
			}
		}
		
		/// <summary>
		/// Returns a control (System.Windows.Forms.Control) that represents the property Page.
		/// </summary>
		/// <remarks>
		/// <para>1. The control returned through this property is instantiated at run time.</para>
		/// <para>2. The 'PageTitle' property will act on the control returned through this 'PageControl' property.</para>
		/// </remarks>
		[Description("Returns a control (System.Windows.Forms.Control) that represents the property Page.")]
		[Browsable(false)]
		public Control PageControl
		{
			get
			{
				// The control is created lazily on first read. The type name is looked up only in
				// the add-in module's assembly, without throwing. An unknown name, or a type that
				// is not a Control, leaves the result null, and the next read tries again. A
				// creation error goes to the module's DoError rather than to the caller.
				if (pageControl == null && this.PageType != string.Empty)
				{
					Type _findType = this.addinModule.GetType().Assembly.GetType(this.PageType, false);
					if (_findType != null)
					{
						try
						{
							pageControl = Activator.CreateInstance(_findType) as Control;
						}
						catch(Exception ex)
						{
							this.addinModule.DoError(this, ex);
						}
						// An empty PageTitle leaves the control's own Caption untouched.
						if (pageControl != null && this.PageTitle != string.Empty)
						{
							PropertyInfo _findProp = pageControl.GetType().GetProperty("Caption", typeof(string));
							if (_findProp != null)
							{
								try
								{
									_findProp.SetValue(pageControl, this.PageTitle, null);
								}
								catch{}
							}
						}
					}
				}
				return pageControl;
			}
			set
			{
				// An assigned control replaces lazy creation. Assigning null lets the next read
				// create one again.
				this.pageControl = value;
			}
		}

		/// <summary>
		/// The item types for which the property page will be shown.
		/// </summary>
		[Description("Item types for which the property page will be shown.")]
		[Editor("ObroVik.Design.ADXOlExplorerItemTypesEditor, ObroVik.Design.2005", typeof(UITypeEditor))]
		[TypeConverter("ObroVik.Design.ADXOlExplorerItemTypesConvertor, ObroVik.Design.2005")]
		[DefaultValue(ADXOlExplorerItemTypes.olMailItem)]
		[Browsable(true)]
		public ADXOlExplorerItemTypes ItemTypes
		{
			get
			{
				return itemTypes;
			}
			set
			{
				itemTypes = value;
			}
		}

		/// <summary>
		/// Returns the collection that the FolderPage belongs to.
		/// </summary>
		[Browsable(false)]
		public ADXOlFolderPageCollection Collection
		{
			get
			{
				return this.collection;
			}
		}

		internal void SetCollection(ADXOlFolderPageCollection collection)
		{
			// A null collection detaches the page but keeps the module it already had.
			this.collection = collection;
			if (collection != null)
				this.addinModule = collection.Owner; 
		}

		internal void SetModule(ADXAddinModule module)
		{
			this.addinModule = module;
		}

	}
}
