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
	///<summary>
	/// Represents a menu bar in the Microsoft Outlook Inspector window.
	///</summary>
	[DesignerAttribute("ObroVik.Design.ADXCommandBarDesigner, ObroVik.Design.2005")]
	[DesignTimeVisible(true)]
	[ToolboxItem(false)]
	[ToolboxBitmap(typeof(ADXOlInspectorMainMenu), "OlInspectorMainMenu.bmp")]
	[ComVisible(false)]
	public class ADXOlInspectorMainMenu : ADXOlInspectorCommandBar
	{
		/// <summary>
		/// Default constructor of the ADXOlInspectorMainMenu class. Required for Windows.Forms Class Composition Designer support.
		/// </summary>
		public ADXOlInspectorMainMenu(System.ComponentModel.IContainer container)
			: base(container)
		{
			// Required for Windows.Forms Class Composition Designer support
			InitializeComponent();
		}
		/// <summary>
		/// Default constructor of the ADXOlInspectorMainMenu class. 
		/// </summary>
		public ADXOlInspectorMainMenu()
		{
			InitializeComponent();
		}

		/// <summary>
		/// This runs after the base initializer. ItemTypes is set through base because the override
		/// ignores assignments. It covers every inspector item class listed, including the meeting
		/// and task request variants and reports. Unlike the explorer menu, this menu turns ribbon
		/// use off.
		/// </summary>
		private void InitializeComponent()
		{
			base.ItemTypes = ADXOlInspectorItemTypes.olRecipient | ADXOlInspectorItemTypes.olAppointment | ADXOlInspectorItemTypes.olMeetingRequest | ADXOlInspectorItemTypes.olMeetingCancellation |
				ADXOlInspectorItemTypes.olMeetingResponseNegative | ADXOlInspectorItemTypes.olMeetingResponsePositive | ADXOlInspectorItemTypes.olMeetingResponseTentative | ADXOlInspectorItemTypes.olContact |
				ADXOlInspectorItemTypes.olJournal | ADXOlInspectorItemTypes.olMail | ADXOlInspectorItemTypes.olPost | ADXOlInspectorItemTypes.olTask | ADXOlInspectorItemTypes.olTaskRequest |
				ADXOlInspectorItemTypes.olTaskRequestUpdate | ADXOlInspectorItemTypes.olTaskRequestAccept | ADXOlInspectorItemTypes.olTaskRequestDecline | ADXOlInspectorItemTypes.olDistributionList |
				ADXOlInspectorItemTypes.olReport;
			this.CommandBarName = "Menu Bar";
			this.UseForRibbon = false;
		}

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
			// Like every empty setter in this region, this one drops assignments. That keeps the
			// values fixed by the base or by InitializeComponent.
			set
			{
			}
		}
		/// <summary>
		/// True if the command bar is visible. The default value is True.
		/// </summary>
		[Browsable(false)]
		public override bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
			}
		}
		/// <summary>
		/// Represents an Microsoft Outlook item.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(ADXOlInspectorItemTypes.olRecipient | ADXOlInspectorItemTypes.olAppointment | ADXOlInspectorItemTypes.olMeetingRequest | ADXOlInspectorItemTypes.olMeetingCancellation |
			ADXOlInspectorItemTypes.olMeetingResponseNegative | ADXOlInspectorItemTypes.olMeetingResponsePositive | ADXOlInspectorItemTypes.olMeetingResponseTentative | ADXOlInspectorItemTypes.olContact |
			ADXOlInspectorItemTypes.olJournal | ADXOlInspectorItemTypes.olMail | ADXOlInspectorItemTypes.olPost | ADXOlInspectorItemTypes.olTask | ADXOlInspectorItemTypes.olTaskRequest |
			ADXOlInspectorItemTypes.olTaskRequestUpdate | ADXOlInspectorItemTypes.olTaskRequestAccept | ADXOlInspectorItemTypes.olTaskRequestDecline | ADXOlInspectorItemTypes.olDistributionList |
			ADXOlInspectorItemTypes.olReport)]
		public override ADXOlInspectorItemTypes ItemTypes
		{
			get
			{
				return base.ItemTypes;
			}
			// The value stays as set in InitializeComponent. Only a write to base.ItemTypes
			// changes it.
			set
			{
			}
		}
		/// <summary>
		/// The name of the folder that the command bar will be shown for. 
		/// </summary>
		/// <example>
		/// <code>
		/// this.adxOlInspectorMainMenu1.FolderName = "*";
		/// </code>
		/// </example>
		[Browsable(false)]
		public override string FolderName
		{
			get
			{
				return base.FolderName;
			}
			// The folder name keeps the base value, "*" unless set through base.
			set
			{
			}
		}

		/// <summary>
		/// Returns the names of the folders that the command bar will be shown for.
		/// </summary>
		[Browsable(false)]
		public override ADXFolderNamesCollection FolderNames
		{
			get
			{
				return base.FolderNames;
			}
		}
		/// <summary>
		/// True if the command bar is shown in the Ribbon UI.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		public override bool UseForRibbon
		{
			get
			{
				return base.UseForRibbon;
			}
			// Unlike most hidden members, this setter still passes values through, so code can
			// change ribbon use.
			set
			{
				base.UseForRibbon = value;
			}
		}
		/// <summary>
		/// Specifies the left part of a docked command bar.
		/// </summary>
		[Browsable(false)]
		public override int Left
		{
			get
			{
				return base.Left;
			}
			set
			{
			}
		}
		/// <summary>
		/// The name of the command bar.
		/// </summary>
		[Browsable(false)]
		public override string CommandBarName
		{
			get
			{
				return base.CommandBarName;
			}
			set
			{
				// Passed through because InitializeComponent uses it to name the menu "Menu Bar".
				base.CommandBarName = value;
			}
		}
		/// <summary>
		/// Command bar controls.
		/// </summary>
		[Description("Controls on the command bar.")]
		[SupportedInVisualDesigner]
		[Editor("ObroVik.Design.ADXMainMenuCollectionEditor, ObroVik.Design.2005", typeof(UITypeEditor))]
		[TypeConverter("ObroVik.Design.ADXCommandBarControlCollectionConverter, ObroVik.Design.2005")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(true)]
		public override ADXCommandBarControlCollection Controls
		{
			// Controls stays browsable and writable. The menu's items are the only content the
			// designer edits on this class.
			get { return base.Controls;	}
			set { base.Controls = value; }
		}
		/// <summary>
		/// Specifies the top part of a docked command bar.
		/// </summary>
		[Browsable(false)]
		public override int Top
		{
			get
			{
				return base.Top;
			}
			set
			{
			}
		}
		/// <summary>
		/// True if the command bar is enabled (default).
		/// </summary>
		[Browsable(false)]
		public override bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
			}
		}
		/// <summary>
		/// Returns or sets the position and appearance of a command bar (toolbar or menu bar).
		/// </summary>
		[Browsable(false)]
		public override ADXMsoBarPosition Position
		{
			get
			{
				return base.Position;
			}
			set
			{
			}
		}
		/// <summary>
		/// True if the command bar cannot be moved or customized. 
		/// </summary>
		[Browsable(false)]
		public override ADXMsoBarProtection Protection
		{
			get
			{
				return base.Protection;
			}
			set
			{
			}
		}
		/// <summary>
		/// Specifies the vertical position of a non-docked command bar.
		/// </summary>
		[Browsable(false)]
		public override int RowIndex
		{
			get
			{
				return base.RowIndex;
			}
			set
			{
			}
		}
		/// <summary>
		/// A description of the command bar for accessibility purposes.
		/// </summary>
		[Browsable(false)]
		public override string Description
		{
			get
			{
				return base.Description;
			}
			set
			{
			}
		}
		/// <summary>
		/// Indicates if the command bar is built-in.
		/// </summary>
		[Browsable(false)]
		public override bool BuiltIn
		{
			get
			{
				// This is always true, whatever the base holds.
				return true;
			}
		}
		#endregion
	}
}
