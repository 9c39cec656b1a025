/*
 * Defines a ribbon group, the container that holds leaf controls such as buttons, boxes, galleries
 * and menus. The group keeps its children in an ADXRibbonControlCollection created at
 * construction, limits them to the types in allowedTypes, and turns its settings into the
 * attribute list of a "group" element through GetAttributes. Shared groups write fixed values.
 * Default-namespace groups either reference a built-in group by IdMso or declare a custom one
 * whose label, tips and image are named as callbacks. AutoScale and CenterVertically are written
 * only when the module reports host major version 14 or later together with the 2009/07 customui
 * namespace.
 */
using System;
using System.Collections;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	/// <summary>
	/// Only Shared, AutoScale, CenterVertically and the child collection are stored here; every
	/// other property forwards to the IADXRibbonComponent view of this object.
	/// </summary>
	[
	ToolboxItem(false)
	, ComVisible(false)
	, DesignTimeVisible(false)
	]
	public class ADXRibbonGroup : ADXRibbonCustomControl
	{
		#region private vars
		private bool disposed = false;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Created in InitializeComponent, exposed through Controls and GetControls, and disposed
		/// together with the group.
		/// </summary>
		private ADXRibbonControlCollection controls = null;
		/// <summary>
		/// Switches GetAttributes between fixed attribute values in the shared namespace and
		/// callback-driven values in the default namespace.
		/// </summary>
		private bool shared = false;
		private bool isAutoScale = false;
		private bool isCenterVetically = false;
		/// <summary>
		/// Maximum child count passed to the collection's constructor and also returned by
		/// GetControlsRestricted.
		/// </summary>
		private int collectionRestricted = 1000;
		/// <summary>
		/// Types a child of this group may have; GetAllowedTypes returns this same array whatever
		/// collection name it is asked about.
		/// </summary>
		private Type[] allowedTypes = new Type[] {
													typeof(ObroVik.MSO.ADXRibbonButton), 
													typeof(ObroVik.MSO.ADXRibbonCheckBox), 
													typeof(ObroVik.MSO.ADXRibbonLabel), 
													typeof(ObroVik.MSO.ADXRibbonSeparator), 
													typeof(ObroVik.MSO.ADXRibbonEditBox),
													typeof(ObroVik.MSO.ADXRibbonComboBox), 
													typeof(ObroVik.MSO.ADXRibbonDropDown), 
													typeof(ObroVik.MSO.ADXRibbonGallery), 
													typeof(ObroVik.MSO.ADXRibbonDialogBoxLauncher), 
													typeof(ObroVik.MSO.ADXRibbonMenu),
                                                    typeof(ObroVik.MSO.ADXRibbonSplitButton),
                                                    typeof(ObroVik.MSO.ADXRibbonButtonGroup),
                                                    typeof(ObroVik.MSO.ADXRibbonBox)
        };
		#endregion

		#region Designer
		/// <summary>
		/// Registers with the designer container before initialising; a null container throws
		/// before InitializeComponent runs.
		/// </summary>
		public ADXRibbonGroup(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			this.InitializeComponent();
		}

		public ADXRibbonGroup()
		{
			this.InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The flag means the child collection is disposed once, even if Dispose is called
			// repeatedly.
			if (disposing)
			{
				if (!this.disposed)
				{
					this.disposed = true;
					this.controls.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.controls = new ObroVik.MSO.ADXRibbonControlCollection(this, this.collectionRestricted, "Controls");
		}
		#endregion

		#endregion
		#region Properties
		[
		Description("Specifies if the control belongs to the 'shared' namespace."),
		DefaultValue(false),
		Browsable(true)
		]
		public bool Shared
		{
			get
			{
				return this.shared;
			}
			set
			{
				this.shared = value;
			}
		}

		/// <summary>
		/// Ribbon types for which the Ribbon control will be shown.
		/// </summary>
		[
		Description("Ribbon types for which the Ribbon control will be shown."),
		DefaultValue(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | 
		ADXRibbons.msrExcelWorkbook | ADXRibbons.msrWordDocument | 
		ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation),
		TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005"),
		Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", typeof(System.Drawing.Design.UITypeEditor)),
		Browsable(true)
		]
		public ADXRibbons Ribbons
		{
			get
			{
				return ((IADXRibbonComponent)this).Ribbons;
			}
			set
			{
				((IADXRibbonComponent)this).Ribbons = value;
			}
		}

		[
		Description("A string value representing the control's Id."),
		DefaultValue(""),
		Browsable(true)
		]
		public string Id
		{
			get
			{
				return ((IADXRibbonComponent)this).Id;
			}
			set
			{
				((IADXRibbonComponent)this).Id = value;
			}
		}

		[
		Description("A string value representing the Id of a built-in Ribbon control."),
		DefaultValue(""),
		Browsable(true)
		]
		public string IdMso
		{
			get
			{
				return ((IADXRibbonComponent)this).IdMso;
			}
			set
			{
				((IADXRibbonComponent)this).IdMso = value;
			}
		}

		[
		Description("Controls of the ribbon group."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		SupportedInVisualDesigner,
		Browsable(false)
		]
		public ADXRibbonControlCollection Controls
		{
			get
			{
				return this.controls;
			}
			// Assigning a new collection changes what GetControls returns and what Dispose
			// releases; the previous collection is not disposed here.
			set
			{
				this.controls = value;
			}
		}

		[
		Description("The control will be inserted after a built-in Ribbon control identified by the IdMso specified in this property."),
		DefaultValue(""),
		RefreshProperties(RefreshProperties.Repaint),
		Browsable(true)
		]
		public string InsertAfterIdMso
		{
			get
			{
				return ((IADXRibbonComponent)this).InsertAfterIdMso;
			}
			set
			{
				((IADXRibbonComponent)this).InsertAfterIdMso = value;
			}
		}

		[
		Description("The control will be inserted after a custom Ribbon control identified by the Id specified in this property."),
		DefaultValue(""),
		RefreshProperties(RefreshProperties.Repaint),
		Browsable(true)
		]
		public string InsertAfterId
		{
			get
			{
				return ((IADXRibbonComponent)this).InsertAfterId;
			}
			set
			{
				((IADXRibbonComponent)this).InsertAfterId = value;
			}
		}

		[
		Description("The control will be inserted before a built-in Ribbon control identified by the IdMso specified in this property."),
		DefaultValue(""),
		RefreshProperties(RefreshProperties.Repaint),
		Browsable(true)
		]
		public string InsertBeforeIdMso
		{
			get
			{
				return ((IADXRibbonComponent)this).InsertBeforeIdMso;
			}
			set
			{
				((IADXRibbonComponent)this).InsertBeforeIdMso = value;
			}
		}

		[
		Description("The control will be inserted before a custom Ribbon control identified by the Id specified in this property."),
		DefaultValue(""),
		RefreshProperties(RefreshProperties.Repaint),
		Browsable(true)
		]
		public string InsertBeforeId
		{
			get
			{
				return ((IADXRibbonComponent)this).InsertBeforeId;
			}
			set
			{
				((IADXRibbonComponent)this).InsertBeforeId = value;
			}
		}

		[
		Description("The caption string of the control."),
		SupportedInVisualDesigner,
		Localizable(true),
		DefaultValue(""),
		Browsable(true)
		]
		public string Caption
		{
			get
			{
				return ((IADXRibbonComponent)this).Caption;
			}
			set
			{
				((IADXRibbonComponent)this).Caption = value;
			}
		}
		
		[
		Description("True if the control is visible."),
		DefaultValue(true),
		SupportedInVisualDesigner,
		Browsable(true)
		]
		public bool Visible
		{
			get
			{
				return ((IADXRibbonComponent)this).Visible;
			}
			set
			{
				((IADXRibbonComponent)this).Visible = value;
			}
		}
		
		[
		Description("The text string shown when the user moves the mouse pointer over the control."),
		DefaultValue(""),
		SupportedInVisualDesigner,
		Localizable(true),
		Browsable(true)
		]
		public string SuperTip
		{
			get
			{
				return ((IADXRibbonComponent)this).SuperTip;
			}
			set
			{
				((IADXRibbonComponent)this).SuperTip = value;
			}
		}

		[
		Description("The text string shown when the user moves the mouse pointer over the control."),
		DefaultValue(""),
		SupportedInVisualDesigner,
		Localizable(true),
		Browsable(true)
		]
		public string ScreenTip
		{
			get
			{
				return ((IADXRibbonComponent)this).ScreenTip;
			}
			set
			{
				((IADXRibbonComponent)this).ScreenTip = value;
			}
		}

		[
		Description("Returns or sets a string value indicating the key or key combination to be pressed on the keyboard in order to access the control."),
		DefaultValue(""),
		SupportedInVisualDesigner,
		Localizable(true),
		Browsable(true)
		]
		public string KeyTip
		{
			get
			{
				return ((IADXRibbonComponent)this).KeyTip;
			}
			set
			{
				((IADXRibbonComponent)this).KeyTip = value;
			}
		}
		#endregion

		#region ADXRibbonCustomControl
		protected override ADXRibbonControlCollection GetControls()
		{
			return ((ADXRibbonControlCollection)this.controls);
		}
		protected override ADXRibbonControlCollection GetFirstColumn()
		{
			return null;
		}
		protected override ADXRibbonControlCollection GetSecondColumn()
		{
			return null;
		}
		protected override ADXRibbonControlCollection GetPrimaryItem()
		{
			return null;
		}
		protected override ADXRibbonControlCollection GetTopItems()
		{
			return null;
		}
		protected override ADXRibbonControlCollection GetBottomItems()
		{
			return null;
		}
		protected override ADXRibbonControlCollection GetItems()
		{
			return null;
		}

		protected override string GetXmlType()
		{
			return "group";
		}

		protected override SortedList GetAttributes()
		{
			SortedList res = new SortedList();
			// All values are read through the interface view, so both branches see the same data
			// the forwarding properties expose.
			IADXRibbonComponent ribbonComponent = ((IADXRibbonComponent)this);
			// Shared groups write visible as a fixed literal taken from the current value, rather
			// than asking through getVisible.
			if (this.shared)
			{
				res["visible"] = ribbonComponent.Visible ? "true" : "false";
                // With a module namespace set, the id is qualified and written as idQ; without
                // one, the plain Id goes to id. For example, Id "grpTools" becomes
                // idQ="shared:grpTools".
                if (ribbonComponent.ADXModule.Namespace != string.Empty)
                    res["idQ"] = "shared:" + ribbonComponent.Id;
                else
				    res["id"]	= ribbonComponent.Id;
				// Only the first non-empty position is written, in the order InsertAfterIdMso,
				// InsertAfterId, InsertBeforeIdMso, InsertBeforeId. If both an after value and a
				// before value are set, only the after one is written.
				if (ribbonComponent.InsertAfterIdMso != string.Empty)
					res["insertAfterMso"] = ribbonComponent.InsertAfterIdMso;
				else if (ribbonComponent.InsertAfterId != string.Empty)
					res["insertAfterQ"] = ribbonComponent.InsertAfterId;
				else if (ribbonComponent.InsertBeforeIdMso != string.Empty)
					res["insertBeforeMso"] = ribbonComponent.InsertBeforeIdMso;
				else if (ribbonComponent.InsertBeforeId != string.Empty)
					res["insertBeforeQ"] = ribbonComponent.InsertBeforeId;
				// Empty strings are skipped, so the element carries no empty keytip, label or tip
				// attributes.
				if (ribbonComponent.KeyTip != string.Empty)
					res["keytip"] = ribbonComponent.KeyTip;
				if (ribbonComponent.Caption != string.Empty)
					res["label"] = ribbonComponent.Caption;
				if (ribbonComponent.SuperTip != string.Empty)
					res["supertip"] = ribbonComponent.SuperTip;
				if (ribbonComponent.ScreenTip != string.Empty)
					res["screentip"] = ribbonComponent.ScreenTip;
			}
			else
			{
				// In the default namespace, visibility is always supplied by callback, including
				// for a referenced built-in group.
				res["getVisible"] = "getVisible_Callback";
				// A non-empty IdMso refers to an existing built-in group. Only idMso and
				// getVisible are written, and Id, position, image and text settings are ignored.
				if(this.IdMso != string.Empty)
					res["idMso"] = ribbonComponent.IdMso;
				else
				{
					// Same qualification as the shared case, but with the default: prefix; for
					// example, Id "grpTools" becomes idQ="default:grpTools".
					if (ribbonComponent.ADXModule.Namespace != string.Empty)
						res["idQ"] = "default:" + ribbonComponent.Id;
					else
                        res["id"]	= ribbonComponent.Id;
					if (ribbonComponent.InsertAfterIdMso != string.Empty)
						res["insertAfterMso"] = ribbonComponent.InsertAfterIdMso;
					else if (ribbonComponent.InsertAfterId != string.Empty)
						res["insertAfterQ"] = ribbonComponent.InsertAfterId;
					else if (ribbonComponent.InsertBeforeIdMso != string.Empty)
						res["insertBeforeMso"] = ribbonComponent.InsertBeforeIdMso;
					else if (ribbonComponent.InsertBeforeId != string.Empty)
						res["insertBeforeQ"] = ribbonComponent.InsertBeforeId;
					// A built-in image name is written as a fixed value, unlike the text
					// properties that follow.
					if (ribbonComponent.ImageMso != string.Empty)
						res["imageMso"] = ribbonComponent.ImageMso;
					// Key tip, label and both tips are written only as callback names, so their
					// current values are requested through those callbacks rather than fixed in
					// the element.
					res["getKeytip"] = "getKeytip_Callback";
					res["getLabel"] = "getLabel_Callback";
					res["getSupertip"] = "getSuperTip_Callback";
					res["getScreentip"] = "getScreenTip_Callback";
					// Image defaults to -1, so getImage appears only after an index of 0 or more
					// is chosen. imageMso and getImage can both be written.
					if(ribbonComponent.Image >= 0)
						res["getImage"] = "getImage_Callback";
				}
			}
            // The layout options need a non-null root with a module, host major version 14 or
            // later, and the 2009/07 customui namespace. If any check fails they are left out; for
            // example, AutoScale true under host version 12 writes nothing.
            ADXRibbonCustomControl ribbonTab = this.GetRoot();
            if (ribbonTab != null && ribbonTab.AsRibbon.ADXModule != null
                && ObroVik.Projects.Common.Utilities.GetMajorHostVersion(this.AsRibbon.ADXModule.HostVersion) >= 14
                && this.AsRibbon.ADXModule.OfficeXMLNS == "http://schemas.microsoft.com/office/2009/07/customui")
            {
                // Only true values produce an attribute; false writes nothing.
                if (this.AutoScale)
                    res["autoScale"] = "true";
                if (this.CenterVertically)
                    res["centerVertically"] = "true";
            }
			return res;
		}
		protected override ADXRibbonCustomControl GetRoot()
		{
			// The group has no root of its own and asks the owner of the collection it sits in, so
			// it must be inside an owned collection before GetRoot, and so GetAttributes, is
			// called.
			return ((IADXRibbonComponent)this).Collection.Owner.AsRibbon.Root;
		}
		protected override int GetControlsRestricted()
		{
			return this.collectionRestricted;
		}
		/// <summary>
		/// collectionName is ignored because the group has a single child collection.
		/// </summary>
		internal override Type[] GetAllowedTypes(string collectionName)
		{
			return this.allowedTypes;
		}
		#endregion

		#region ADXRibbonGroup Properties
        [
        Description("Specifies the index of an image in an Imagelist that supplies images for the control."),
        DefaultValue(-1),
        RefreshProperties(RefreshProperties.Repaint),
        Browsable(true),
        SupportedInVisualDesigner,
        Editor("ObroVik.Design.ADXImageIndexEditor, ObroVik.Design.2005", typeof(System.Drawing.Design.UITypeEditor)),
		TypeConverter("ObroVik.Design.AdvancedImageIndexConverter, ObroVik.Design.2005")
        ]
        public int Image
        {
            get
            {
                return ((IADXRibbonComponent)this).Image;
            }
            set
            {
                ((IADXRibbonComponent)this).Image = value;
            }
        }

		[
		Description("Returns or sets the button image color to be transparent when the bitmap is drawn."),
		Browsable(true),
		SupportedInVisualDesigner
		]
		public System.Drawing.Color ImageTransparentColor
		{
            get
            {
                return ((IADXRibbonComponent)this).ImageTransparentColor;
            }
            set
            {
                ((IADXRibbonComponent)this).ImageTransparentColor = value;
            }
		}

		[
		Description("The ImageList component providing images for the control."),
		DefaultValue(null),
		RefreshProperties(RefreshProperties.Repaint),
		Browsable(true),
		SupportedInVisualDesigner
		]
		public System.Windows.Forms.ImageList ImageList
		{
            get
            {
                return ((IADXRibbonComponent)this).ImageList;
            }
            set
            {
                ((IADXRibbonComponent)this).ImageList = value;
            }
		}

		/// <summary>
		/// Written as a fixed imageMso only for custom groups in the default namespace; shared
		/// groups and IdMso references do not write it.
		/// </summary>
		[
		Description("The Id of a built-in image."),
		DefaultValue(""),
		RefreshProperties(RefreshProperties.Repaint),
		Browsable(true)
		]
		public string ImageMso
		{
            get
            {
                return ((IADXRibbonComponent)this).ImageMso;
            }
            set
            {
                ((IADXRibbonComponent)this).ImageMso = value;
            }
		}

		/// <summary>
		/// Specifies whether the group should automatically scale its contents.
		/// </summary>
		[
		Description("Specifies whether the group should automatically scale its contents."),
		DefaultValue(false),
		RefreshProperties(RefreshProperties.Repaint),
		Browsable(true)
		]
		public bool AutoScale
		{
            get
            {
                return this.isAutoScale;
            }
            set
            {
                this.isAutoScale = value;
            }
		}

		/// <summary>
		/// Backed by isCenterVetically and written as centerVertically only under the checks made
		/// in GetAttributes.
		/// </summary>
		[
		Description("Specifies whether the group's contents should be vertically centered."),
		DefaultValue(false),
		RefreshProperties(RefreshProperties.Repaint),
		Browsable(true)
		]
		public bool CenterVertically
		{
            get
            {
                return this.isCenterVetically;
            }
            set
            {
                this.isCenterVetically = value;
            }
		}
        #endregion
	}
}
