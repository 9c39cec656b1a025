using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing.Design;
using ObroVik.Localization;
using ObroVik.OL;

namespace ObroVik.MSO
{
	/// <summary>
	/// Represents a custom UI of the Microsoft Outlook Explorer window.
	/// </summary>
	[ToolboxItem(false)]
	[DesignerAttribute("ObroVik.Design.ADXCommandBarDesigner, ObroVik.Design.2005")]
	[DesignTimeVisible(true)]
	[ToolboxBitmap(typeof(ADXCommandBar), "OlExplorerCommandBar.bmp")]
	[ComVisible(false)]
	public class ADXOlExplorerCommandBar : ADXCommandBar
	{
		private System.ComponentModel.Container components = null;
		private ADXFolderNamesCollection folderNames = null;
		private ADXOlExplorerItemTypes itemTypes = ADXOlExplorerItemTypes.olMailItem;
		private bool disposed = false;
		private string folderName = "*";

		#region contructors
		/// <summary>
		/// Default constructor of the ADXOlExplorerCommandBar class. Required for Windows.Forms Class Composition Designer support.
		/// </summary>
		public ADXOlExplorerCommandBar(System.ComponentModel.IContainer container)
			: base(container)
		{
			// Required for Windows.Forms Class Composition Designer support
			InitializeComponent();
		}

		/// <summary>
		/// Default constructor of the ADXOlExplorerCommandBar class. 
		/// </summary>
		public ADXOlExplorerCommandBar()
		{
			InitializeComponent();
		}
		#endregion

		#region Inizialization
		/// <summary>
		/// Both constructors call this, and the menu subclasses run their own initializer after it,
		/// so the folder-name collection already exists when they start. Ribbon support is turned
		/// on for every explorer command bar.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.folderNames = new ADXFolderNamesCollection(this);
			this.ribbonSupport = true;
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Removes the command bar and releases memory.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The flag stops a second Dispose from clearing the folder names again. The base
			// dispose still runs on every call.
			if (disposing && !disposed)
			{
				disposed = true;
				if (this.folderNames != null)
					this.folderNames.Clear();
			}

			base.Dispose(disposing);
		}
		#endregion

		#region Base command bar members hiding
		/// <summary>
		/// The array of OfficeHostApps values that defines the host applications that the add-in supports.
		/// </summary>
		[Browsable(false)]
		public override ADXOfficeHostApp SupportedApps
		{
			get
			{
				return base.SupportedApps;
			}
			// Assignments are ignored, so the host applications reported by the base cannot be
			// changed through this bar.
			set
			{
			}
		}
		#endregion
		/// <summary>
		/// True if the command bar is visible. The default value is True.
		/// </summary>
		[SupportedInVisualDesigner]
		[DefaultValue(true)]
		[Browsable(true)]
		public override bool Visible
		{
			get	{ return base.Visible;	}
			set { base.Visible = value; }		
		}

		/// <summary>
		/// Represents a Microsoft Outlook item.
		/// </summary>
		[Description("Returns or sets the item types that the command bar will be shown for.")]
		[SupportedInVisualDesigner]
		[Editor("ObroVik.Design.ADXOlExplorerItemTypesEditor, ObroVik.Design.2005", typeof(UITypeEditor))]
		[TypeConverter("ObroVik.Design.ADXOlExplorerItemTypesConvertor, ObroVik.Design.2005")]
		[DefaultValue(ADXOlExplorerItemTypes.olMailItem)]
		[Browsable(true)]
		public virtual ADXOlExplorerItemTypes ItemTypes
		{
			get
			{
				return itemTypes;
			}
			// Any combination of item type flags is stored as given. The default covers mail items
			// only.
			set
			{
				itemTypes = value;
			}
		}

		/// <summary>
		/// The name of the folder that the command bar will be shown for.
		/// </summary>
		/// <example><code>
		/// this.adxOlExplorerCommandBar1.FolderName = "*";
		/// </code></example>
		[Description("The name of the folder that the command bar will be shown for.")]
		[SupportedInVisualDesigner]
		[Localizable(true)]
		[DefaultValue("*")]
		[Browsable(true)]
		public virtual string FolderName
		{
			get
			{
				return this.folderName;
			}
			set
			{
				// Null is stored as an empty string, so readers never get null. The default is
				// "*".
				if (value == null)
					this.folderName = string.Empty;
				else
					this.folderName = value;
			}
		}

		/// <summary>
		/// Returns the names of the folders that the command bar will be shown for.
		/// </summary>
		[Description("The names of the folders that the command bar will be shown for.")]
		[SupportedInVisualDesigner]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		public virtual ADXFolderNamesCollection FolderNames
		{
			// This collection is read-only. It is created once in InitializeComponent and only
			// cleared on dispose, never replaced.
			get
			{
				return this.folderNames;
			}
		}

		/// <summary>
		/// True if the command bar is shown in the Ribbon UI.
		/// </summary>
		[Description("True if the command bar is shown in the Ribbon UI.")]
		[SupportedInVisualDesigner]
		[DefaultValue(true)]
		[Browsable(false)]
		public override bool UseForRibbon
		{
			get
			{
				return base.UseForRibbon;
			}
			set
			{
				base.UseForRibbon = value;
			}
		}
	}
}
