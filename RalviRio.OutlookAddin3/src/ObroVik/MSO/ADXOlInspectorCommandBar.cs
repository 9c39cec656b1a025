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
	/// Represents a custom UI of the Microsoft Outlook Inspector window.
	/// </summary>
	[ToolboxItem(false)]
	[DesignerAttribute("ObroVik.Design.ADXCommandBarDesigner, ObroVik.Design.2005")]
	[DesignTimeVisible(true)]
	[ToolboxBitmap(typeof(ADXCommandBar), "OlInspectorCommandBar.bmp")]
	[ComVisible(false)]
	public class ADXOlInspectorCommandBar : ADXCommandBar
	{
		private System.ComponentModel.Container components = null;
		private ADXFolderNamesCollection folderNames = null;
		private ADXOlInspectorItemTypes objClass = ADXOlInspectorItemTypes.olMail;
		private string folderName = "*";
		private bool disposed = false;

		#region contructors
		/// <summary>
		/// Default constructor of the ADXOlInspectorCommandBar class. Required for Windows.Forms Class Composition Designer support.
		/// </summary>
		public ADXOlInspectorCommandBar(System.ComponentModel.IContainer container)
			: base(container)
		{
			// Required for Windows.Forms Class Composition Designer support
			InitializeComponent();
		}
		
		/// <summary>
		/// Default constructor of the ADXOlInspectorCommandBar class. 
		/// </summary>
		public ADXOlInspectorCommandBar()
		{
			InitializeComponent();
		}
		#endregion

		#region Inizialization
		/// <summary>
		/// The folder-name collection is created here. Unlike on the explorer bar, ribbon support
		/// is not set here.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.folderNames = new ADXFolderNamesCollection(this);
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Removes the command bar and releases memory.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The flag stops a second Dispose from clearing the folder names again. The base
			// dispose runs on every call.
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
			// Assignments are ignored, so the host applications reported by the base stay as they
			// are.
			set
			{
			}
		}
		#endregion

		/// <summary>
		/// True if the command bar is visible. The default value is True.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(true)]
		[SupportedInVisualDesigner]
		public override bool Visible
		{
			get	{ return base.Visible; }
			set { base.Visible = value; }		
		}
		/// <summary>
		/// Represents a Microsoft Outlook item.
		/// </summary>	
		/// <example><code>
		/// this.adxOlInspectorCommandBar1.ItemTypes = ADXOlInspectorItemTypes.olMail;
		/// </code></example>          
		[Description("Returns or sets the item types that the command bar is be shown for.")]
		[Editor("ObroVik.Design.ADXOlInspectorItemTypesEditor, ObroVik.Design.2005", typeof(UITypeEditor))]
		[TypeConverter("ObroVik.Design.ADXOlInspectorItemTypesConvertor, ObroVik.Design.2005")]
		[DefaultValue(ADXOlInspectorItemTypes.olMail)]
		[SupportedInVisualDesigner]
		[Browsable(true)]
		public virtual ADXOlInspectorItemTypes ItemTypes
		{
			get
			{
				return objClass;
			}
			// Any combination of inspector item flags is stored as given. The default is mail
			// only.
			set
			{
				objClass = value;
			}
		}
		/// <summary>
		/// The name of the folder that the command bar will be shown for. 
		/// </summary>
		/// <example><code>
		/// this.adxOlInspectorCommandBar1.FolderName = "*";
		/// </code></example>
		[Description("The name of the folder that the command bar will be shown for.")]
		[Localizable(true)]
		[DefaultValue("*")]
		[SupportedInVisualDesigner]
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
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[SupportedInVisualDesigner]
		[Browsable(true)]
		public virtual ADXFolderNamesCollection FolderNames
		{
			get
			{
				// This collection is read-only. It is created once in InitializeComponent and
				// cleared on dispose.
				return this.folderNames;
			}
		}
	}
}
