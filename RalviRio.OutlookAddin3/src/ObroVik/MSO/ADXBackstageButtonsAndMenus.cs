using System;
using System.ComponentModel;
using System.Collections;

namespace ObroVik.MSO
{
	#region regions
	#region ADXBackstageSubMenu
	/// <summary>
	/// Serves as a base class for the <see cref="ADXBackstageSubMenu"/> component.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class ADXBackstageSubMenu : ADXBackstageMenuBase
	{
		private bool disposed = false;
		private System.ComponentModel.Container components = null; // Required by designer
		/// <summary>
		/// A submenu may hold only menu groups. GetAllowedTypes returns this array whatever the
		/// collection name is.
		/// </summary>
		private System.Type[] allowedTypes = new System.Type[] { typeof(ADXBackstageMenuGroup) };

		/// <summary>
		/// Creates an <see cref="ADXBackstageSubMenu"/> component within a specified container.
		/// </summary>
		/// <param name="container">An <b>IContainer</b> that contains an <b>ADXBackstageSubMenu</b>.</param>
		public ADXBackstageSubMenu(System.ComponentModel.IContainer container)
		{
			// The component is registered with the container before initialization, so the
			// container disposes it along with the other components it holds.
			container.Add(this);
			InitializeComponent();
		}
		/// <summary>
		/// Creates an <see cref="ADXBackstageSubMenu"/> component within a specified container.
		/// </summary>
		public ADXBackstageSubMenu()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before the <see cref="ADXBackstageSubMenu"/> is reclaimed by garbage collection.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// The flag ensures the managed cleanup runs once. The base class is still called on
			// every pass.
			if (this.disposed == false && disposing)
			{
				this.disposed = true;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required by Windows Form Designer support
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#region Properties
		/// <summary>
		/// The description of the control.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(true), Localizable(true), DefaultValue("")]
		[Description("The description of the control.")]
		public string Description
		{
			// The value is stored on the ribbon side, not in this class, so the getDescription
			// callback can read it.
			get { return this.AsRibbon.Description; }
			set { this.AsRibbon.Description = value; }
		}
		#endregion

		/// <summary>
		/// A submenu is serialized as a "menu" element.
		/// </summary>
		protected override string GetXmlType()
		{
			return "menu";
		}
		protected override SortedList GetAttributes()
		{
			SortedList atts = base.GetAttributes();
			// The submenu adds only the description callback to what the menu base emits. It is
			// written as a "menu" element in the XML.
			atts["getDescription"] = "getDescription_Callback";
			return atts;
		}

		internal override System.Type[] GetAllowedTypes(string collectionName)
		{
			// The collection name is ignored, because a submenu exposes a single child collection.
			return this.allowedTypes;
		}
	}
	#endregion

	#region ADXBackstageMenuGroup
	/// <summary>
	/// Serves as a base class for the <see cref="ADXBackstageMenuGroup"/> component.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ADXBackstageMenuGroup : ADXRibbonCustomControl
	{
		private bool disposed = false;
		private System.ComponentModel.Container components = null; // Required by designer
		private ADXRibbonControlCollection controls;
		private ADXRibbonXItemSize itemSize = ADXRibbonXItemSize.Normal;

		/// <summary>
		/// This is the capacity limit passed to the Controls collection and reported by
		/// GetControlsRestricted. Both read this one field, so they stay in step.
		/// </summary>
		private int collectionRestricted = 1000;
		/// <summary>
		/// A menu group accepts only menu buttons, menu check boxes, toggle buttons and submenus.
		/// Nesting a submenu here allows menus several levels deep.
		/// </summary>
		private System.Type[] allowedTypes = new System.Type[] {typeof(ADXBackstageMenuButton), 
																   typeof(ADXBackstageMenuCheckBox), 
																   typeof(ADXBackstageMenuToggleButton), 
																   typeof(ADXBackstageSubMenu)};
		/// <summary>
		/// Creates an <see cref="ADXBackstageMenuGroup"/> component within a specified container.
		/// </summary>
		/// <param name="container">An <b>IContainer</b> that contains an <b>ADXBackstageMenuGroup</b>.</param>
		public ADXBackstageMenuGroup(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}
		/// <summary>
		/// Creates an <see cref="ADXBackstageMenuGroup"/> component within a specified container.
		/// </summary>
		public ADXBackstageMenuGroup()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before the <see cref="ADXBackstageMenuGroup"/> is reclaimed by garbage collection.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (this.disposed == false && disposing)
			{
				this.disposed = true;
				// The group owns its Controls collection and disposes it once, on the first
				// managed dispose only.
				this.controls.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required by Windows Form Designer support
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.controls = new ADXRibbonControlCollection(this, this.collectionRestricted, "Controls");
		}

		#region Properties
		/// <summary>
		/// Ribbon types for which the Ribbon control will be shown.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(true)]
		[Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005")]
		[DefaultValue(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrExcelWorkbook | ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation)]
		[Description("Ribbon types for which the Ribbon control will be shown.")]
		public ADXRibbons Ribbons
		{
			get { return this.AsRibbon.Ribbons; }
			set { this.AsRibbon.Ribbons = value; }
		}
		/// <summary>
		/// Controls of the Backstage Menu Group.
		/// </summary>
		[SupportedInVisualDesigner]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		[Editor("ObroVik.Design.ADXRibbonCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[TypeConverter("ObroVik.Design.ADXRibbonControlCollectionConverter, ObroVik.Design.2005")]
		[Description("Controls of the Backstage Menu Group.")]
		public ADXRibbonControlCollection Controls
		{
			get { return this.controls; }
			// The setter replaces the collection without disposing the old one. Dispose later
			// releases only the collection current at that time.
			set { this.controls = value; }
		}
		/// <summary>
		/// A string value representing the control's Id.
		/// </summary>
		[Browsable(true)]
		[SupportedInVisualDesigner]
		[DefaultValue("")]
		[Description("A string value representing the control's Id.")]
		public string Id
		{
			get { return this.AsRibbon.Id; }
			set { this.AsRibbon.Id = value; }
		}
		/// <summary>
		/// The caption string of the control.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(true), Localizable(true), DefaultValue("")]
		[Description("The caption string of the control.")]
		public string Caption
		{
			get { return this.AsRibbon.Caption; }
			set { this.AsRibbon.Caption = value; }
		}
		/// <summary>
		/// The size of an item of a Ribbon control.
		/// </summary>
		[Browsable(true)]
		[SupportedInVisualDesigner]
		[DefaultValue(ADXRibbonXItemSize.Normal)]
		[Description("The size of an item of a Ribbon control.")]
		public ADXRibbonXItemSize ItemSize
		{
			// ItemSize is held locally and becomes the static itemSize attribute of the group.
			get { return this.itemSize; }
			set { this.itemSize = value; }
		}
		#endregion

		#region Overrides
		/// <summary>
		/// The group is written as a "menuGroup" element that contains its Controls.
		/// </summary>
		protected override string GetXmlType()
		{
			return "menuGroup";
		}
		protected override SortedList GetAttributes()
		{
			// A fresh list is built here rather than extending the base list, so the group emits
			// only id, label and itemSize.
			SortedList atts = new SortedList();
			IADXRibbonComponent asComponent = this.AsRibbon;
			// With a module namespace, the id is written as a qualified idQ under the default
			// prefix. For example, Id "grp1" becomes idQ="default:grp1". Otherwise a plain id is
			// written. Only one of the two attributes is ever emitted.
			if (asComponent.ADXModule.Namespace != string.Empty) atts["idQ"] = "default:" + asComponent.Id;
			else atts["id"] = asComponent.Id;
			atts["getLabel"] = "getLabel_Callback";
			// Only Normal maps to "normal". Every other ItemSize value is written as "large".
			atts["itemSize"] = (ItemSize == ADXRibbonXItemSize.Normal ? "normal" : "large");
			return atts;
		}
		protected override ADXRibbonCustomControl GetRoot()
		{
			// The root is found through the owning collection's owner. This assumes the group has
			// already been added to a collection whose owner is set.
			return this.AsRibbon.Collection.Owner.AsRibbon.Root;
		}
		protected override ADXRibbonControlCollection GetControls()
		{
			return this.controls;
		}

		/// <summary>
		/// Only Controls holds children. The column and item slots return null because a menu group
		/// has none of these layouts.
		/// </summary>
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

		protected override int GetControlsRestricted()
		{
			return this.collectionRestricted;
		}

		internal override System.Type[] GetAllowedTypes(string collectionName)
		{
			return this.allowedTypes;
		}
		#endregion
	}
	#endregion

	#region ADXBackstageMenuButton
	/// <summary>
	/// Serves as a base class for the <see cref="ADXBackstageMenuButton"/> component.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	[DefaultEvent("OnClick")]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class ADXBackstageMenuButton : ADXBackstageButtonBase
	{
		private bool disposed = false;
		private System.ComponentModel.Container components = null; // Required by designer

		/// <summary>
		/// Creates an <see cref="ADXBackstageMenuButton"/> component within a specified container.
		/// </summary>
		/// <param name="container">An <b>IContainer</b> that contains an <b>ADXBackstageMenuButton</b>.</param>
		public ADXBackstageMenuButton(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}
		/// <summary>
		/// Creates an <see cref="ADXBackstageMenuButton"/> component within a specified container.
		/// </summary>
		public ADXBackstageMenuButton()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before the <see cref="ADXBackstageMenuButton"/> is reclaimed by garbage collection.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (this.disposed == false && disposing)
			{
				this.disposed = true;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required by Windows Form Designer support
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#region Properties
		/// <summary>
		/// The description of the control.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(true), Localizable(true), DefaultValue("")]
		[Description("The description of the control.")]
		public string Description
		{
			get { return this.AsRibbon.Description; }
			set { this.AsRibbon.Description = value; }
		}
		#endregion

		#region Overrides
		/// <summary>
		/// This shares the "button" element name with the regular and group buttons. The attribute
		/// set is what tells them apart.
		/// </summary>
		protected override string GetXmlType()
		{
			return "button";
		}
		protected override SortedList GetAttributes()
		{
			SortedList atts = base.GetAttributes();
			// The description callback is added on top of the button base attributes, so a menu
			// button shows its Description under the label.
			atts["getDescription"] = "getDescription_Callback";
			return atts;
		}
		#endregion
	}
	#endregion

	#region ADXBackstageMenuCheckBox
	/// <summary>
	/// Serves as a base class for the <see cref="ADXBackstageMenuCheckBox"/> component.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	[DefaultEvent("OnClick")]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class ADXBackstageMenuCheckBox : ADXBackstageCheckBoxBase
	{
		private bool disposed = false;
		private System.ComponentModel.Container components = null; // Required by designer

		/// <summary>
		/// Creates an <see cref="ADXBackstageMenuCheckBox"/> component within a specified container.
		/// </summary>
		/// <param name="container">An <b>IContainer</b> that contains an <b>ADXBackstageMenuCheckBox</b>.</param>
		public ADXBackstageMenuCheckBox(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}
		/// <summary>
		/// Creates an <see cref="ADXBackstageMenuCheckBox"/> component within a specified container.
		/// </summary>
		public ADXBackstageMenuCheckBox()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before the <see cref="ADXBackstageMenuCheckBox"/> is reclaimed by garbage collection.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (this.disposed == false && disposing)
			{
				this.disposed = true;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required by Windows Form Designer support
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#region Properties
		/// <summary>
		/// The description of the control.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(true), Localizable(true), DefaultValue("")]
		[Description("The description of the control.")]
		public string Description
		{
			get { return this.AsRibbon.Description; }
			set { this.AsRibbon.Description = value; }
		}
		#endregion

		#region Overrides
		/// <summary>
		/// This is written as a check box element inside a menu group.
		/// </summary>
		protected override string GetXmlType()
		{
			return "checkBox";
		}
		protected override SortedList GetAttributes()
		{
			SortedList atts = base.GetAttributes();
			// The description callback is added on top of the check box base attributes.
			atts["getDescription"] = "getDescription_Callback";
			return atts;
		}
		#endregion
	}
	#endregion

	#region ADXBackstageMenuToggleButton
	/// <summary>
	/// Serves as a base class for the <see cref="ADXBackstageMenuToggleButton"/> component.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	[DefaultEvent("OnClick")]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class ADXBackstageMenuToggleButton : ADXBackstageMenuCheckBox
	{
		private bool disposed = false;
		private System.ComponentModel.Container components = null; // Required by designer

		/// <summary>
		/// Creates an <see cref="ADXBackstageMenuToggleButton"/> component within a specified container.
		/// </summary>
		/// <param name="container">An <b>IContainer</b> that contains an <b>ADXBackstageMenuToggleButton</b>.</param>
		public ADXBackstageMenuToggleButton(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}
		/// <summary>
		/// Creates an <see cref="ADXBackstageMenuToggleButton"/> component within a specified container.
		/// </summary>
		public ADXBackstageMenuToggleButton()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before the <see cref="ADXBackstageMenuToggleButton"/> is reclaimed by garbage collection.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (this.disposed == false && disposing)
			{
				this.disposed = true;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required by Windows Form Designer support
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#region Properties
		/// <summary>
		/// Specifies the index of an image in an Imagelist that supplies images for the control.
		/// </summary>
		[Editor("ObroVik.Design.ADXImageIndexEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[TypeConverter("ObroVik.Design.AdvancedImageIndexConverter, ObroVik.Design.2005")]
		[Browsable(true), DefaultValue(-1), RefreshProperties(RefreshProperties.Repaint)]
		[SupportedInVisualDesigner]
		[Description("Specifies the index of an image in an Imagelist that supplies images for the control.")]
		public int Image
		{
			// -1 means no image index. Any value of 0 or more switches the XML to the getImage
			// callback.
			get { return this.AsRibbon.Image; }
			set { this.AsRibbon.Image = value; }
		}
		/// <summary>
		/// Returns or sets the button image color to be transparent when the bitmap is drawn.
		/// </summary>
		[Browsable(true)]
		[SupportedInVisualDesigner]
		[Description("Returns or sets the button image color to be transparent when the bitmap is drawn.")]
		public System.Drawing.Color ImageTransparentColor
		{
			get { return this.AsRibbon.ImageTransparentColor; }
			set { this.AsRibbon.ImageTransparentColor = value; }
		}
		/// <summary>
		/// The ImageList component providing images for the control.
		/// </summary>
		[SupportedInVisualDesigner]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Browsable(true), DefaultValue(null)]
		[Description("The ImageList component providing images for the control.")]
		public System.Windows.Forms.ImageList ImageList
		{
			// The ImageList supplies the bitmap that the Image index selects.
			get { return this.AsRibbon.ImageList; }
			set { this.AsRibbon.ImageList = value; }
		}
		/// <summary>
		/// The Id of a built-in image.
		/// </summary>
		[RefreshProperties(RefreshProperties.Repaint)]
		[SupportedInVisualDesigner]
		[Browsable(true), DefaultValue("")]
		[Description("The Id of a built-in image.")]
		public string ImageMso
		{
			// The built-in image is used only while Image is negative.
			get { return this.AsRibbon.ImageMso; }
			set { this.AsRibbon.ImageMso = value; }
		}
		#endregion

		#region Overrides
		/// <summary>
		/// This overrides the check box type, so the same state-aware callbacks drive a toggle
		/// button.
		/// </summary>
		protected override string GetXmlType()
		{
			return "toggleButton";
		}
		protected override SortedList GetAttributes()
		{
			// The base attributes already include getDescription and the check box callbacks. Only
			// the image attributes are added here.
			SortedList atts = base.GetAttributes();
			IADXRibbonComponent asComponent = this.AsRibbon;
			// A non-negative image index takes precedence, and ImageMso is then ignored. The
			// default of -1 falls through to ImageMso. When ImageMso is also empty, no image
			// attribute is written at all.
			if (asComponent.Image >= 0)
			{
				// The image index is served through a callback, not written inline. This lets the
				// image come from the ImageList at run time.
				atts["getImage"] = "getImage_Callback";
			}
			else if (asComponent.ImageMso != string.Empty)
			{
				atts["imageMso"] = asComponent.ImageMso;
			}
			return atts;
		}

		#endregion
	}
	#endregion

	#region ADXBackstageRegularButton
	/// <summary>
	/// Serves as a base class for the <see cref="ADXBackstageRegularButton"/> component.
	/// </summary>
	[ToolboxItem(false)]
	[System.Runtime.InteropServices.ComVisible(false)]
	[DesignTimeVisible(false)]
	[DefaultEvent("OnClick")]
	public class ADXBackstageRegularButton : ADXBackstageButtonBase
	{
		private bool disposed = false;
		private System.ComponentModel.Container components = null; // Required by designer

		/// <summary>
		/// Creates an <see cref="ADXBackstageRegularButton"/> component within a specified container.
		/// </summary>
		/// <param name="container">An <b>IContainer</b> that contains an <b>ADXBackstageRegularButton</b>.</param>
		public ADXBackstageRegularButton(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}
		/// <summary>
		/// Creates an <see cref="ADXBackstageRegularButton"/> component within a specified container.
		/// </summary>
		public ADXBackstageRegularButton()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before the <see cref="ADXBackstageRegularButton"/> is reclaimed by garbage collection.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (this.disposed == false && disposing)
			{
				this.disposed = true;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required by Windows Form Designer support
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#region Properties
		/// <summary>
		/// The text string shown when the user moves the mouse pointer over the control.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(true), Localizable(true), DefaultValue("")]
		[Description("The text string shown when the user moves the mouse pointer over the control.")]
		public string SuperTip
		{
			get { return this.AsRibbon.SuperTip; }
			set { this.AsRibbon.SuperTip = value; }
		}
		/// <summary>
		/// The text string shown when the user moves the mouse pointer over the control.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(true), Localizable(true), DefaultValue("")]
		[Description("The text string shown when the user moves the mouse pointer over the control.")]
		public string ScreenTip
		{
			get { return this.AsRibbon.ScreenTip; }
			set { this.AsRibbon.ScreenTip = value; }
		}
		#endregion

		#region Overrides
		/// <summary>
		/// The regular button is written as a plain button element, with tooltip callbacks added to
		/// the base attributes.
		/// </summary>
		protected override string GetXmlType()
		{
			return "button";
		}
		protected override SortedList GetAttributes()
		{
			SortedList atts = base.GetAttributes();
			// Supertip and screentip are bound to callbacks so localized text is read at run time.
			// The attribute keys use the ribbon's lowercase-t spelling, while the callback names
			// keep the property casing.
			atts["getSupertip"] = "getSuperTip_Callback";
			atts["getScreentip"] = "getScreenTip_Callback";
			return atts;
		}
		#endregion
	}
	#endregion

	#region ADXBackstageCheckBoxBase
	/// <summary>
	/// Serves as a base class for the <see cref="ADXBackstageCheckBoxBase"/> component.
	/// </summary>
	[ToolboxItem(false)]
	[System.Runtime.InteropServices.ComVisible(false)]
	[DesignTimeVisible(false)]
	public class ADXBackstageCheckBoxBase : ADXRibbonCustomControl
	{
		private bool disposed = false;
		private System.ComponentModel.Container components = null; // Required by designer
		/// <summary>
		/// The guard is per instance, so clicks on different controls do not block each other.
		/// </summary>
		private bool inUse = false;

		/// <summary>
		/// Creates an <see cref="ADXBackstageCheckBoxBase"/> component within a specified container.
		/// </summary>
		/// <param name="container">An <b>IContainer</b> that contains an <b>ADXBackstageCheckBoxBase</b>.</param>
		public ADXBackstageCheckBoxBase(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}
		/// <summary>
		/// Creates an <see cref="ADXBackstageCheckBoxBase"/> component within a specified container.
		/// </summary>
		public ADXBackstageCheckBoxBase()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before the <see cref="ADXBackstageCheckBoxBase"/> is reclaimed by garbage collection.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (this.disposed == false && disposing)
			{
				this.disposed = true;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required by Windows Form Designer support
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#region Properties
		/// <summary>
		/// Ribbon types for which the Ribbon control will be shown.
		/// </summary>
		[Browsable(true)]
		[SupportedInVisualDesigner]
		[Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005")]
		[DefaultValue(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrExcelWorkbook | ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation)]
		[Description("Ribbon types for which the Ribbon control will be shown.")]
		public ADXRibbons Ribbons
		{
			get { return this.AsRibbon.Ribbons; }
			set { this.AsRibbon.Ribbons = value; }
		}
		/// <summary>
		/// A string value representing the control's Id.
		/// </summary>
		[Browsable(true)]
		[SupportedInVisualDesigner]
		[DefaultValue("")]
		[Description("A string value representing the control's Id.")]
		public string Id
		{
			get { return this.AsRibbon.Id; }
			set { this.AsRibbon.Id = value; }
		}
		/// <summary>
		/// The caption string of the control.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(true), Localizable(true), DefaultValue("")]
		[Description("The caption string of the control.")]
		public string Caption
		{
			get { return this.AsRibbon.Caption; }
			set { this.AsRibbon.Caption = value; }
		}
		/// <summary>
		/// True if the control is enabled.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(true), DefaultValue(true)]
		[Description("True if the control is enabled.")]
		public bool Enabled
		{
			get { return this.AsRibbon.Enabled; }
			set { this.AsRibbon.Enabled = value; }
		}
		/// <summary>
		/// True if the control is visible.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(true), DefaultValue(true)]
		[Description("True if the control is visible.")]
		public bool Visible
		{
			get { return this.AsRibbon.Visible; }
			set { this.AsRibbon.Visible = value; }
		}
		/// <summary>
		/// Returns or sets a string value indicating the key or key combination to be pressed on the keyboard in order to access the control.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(true), Localizable(true), DefaultValue("")]
		[Description("Returns or sets a string value indicating the key or key combination to be pressed on the keyboard in order to access the control.")]
		public string KeyTip
		{
			get { return this.AsRibbon.KeyTip; }
			set { this.AsRibbon.KeyTip = value; }
		}
		/// <summary>
		/// True if the control is pressed.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(true), DefaultValue(false)]
		[Description("True if the control is pressed.")]
		public bool Pressed
		{
			get { return this.AsRibbon.Pressed; }
			// Pressed is read by the getPressed callback, so it supplies the check state the host
			// shows.
			set { this.AsRibbon.Pressed = value; }
		}
		#endregion

		#region Overrides
		protected override void DoInternalAction(ADXRibbonOnActionEventArgs e)
		{
			// The host's new pressed state is stored before the handler runs, so a handler that
			// reads Pressed sees the state the user just chose, even when the handler is skipped.
			this.pressed_ = e.Pressed;
			// The inUse flag blocks reentry. A click that arrives while OnClick is still running
			// for this same control is dropped, not queued. With no subscribers, only the pressed
			// state is recorded.
			if (this.OnClick != null && !this.inUse)
			{
				this.inUse = true;
				try
				{
					this.OnClick(this, e.Control, e.Pressed);
				}
				catch (System.Exception exc)
				{
					this.AsRibbon.ADXModule.DoError(this, ADXExternalException.Wrap(exc));
				}
				finally
				{
					// The flag is cleared in finally, so a throwing handler does not leave the
					// control ignoring all later clicks.
					this.inUse = false;
				}
			}
		}
		protected override string GetXmlType()
		{
			// The empty type means this base is not emitted as an element of its own. Derived
			// classes supply "checkBox" or "toggleButton".
			return "";
		}

		protected override SortedList GetAttributes()
		{
			SortedList atts = new SortedList();
			IADXRibbonComponent asComponent = this.AsRibbon;
			// The id rule matches the menu group: a non-empty module namespace gives
			// idQ="default:" plus Id, otherwise id is the plain Id.
			if (asComponent.ADXModule.Namespace != string.Empty) atts["idQ"] = "default:" + asComponent.Id;
			else atts["id"] = asComponent.Id;
			// Every dynamic property is bound to a named callback rather than written as a literal
			// value. Label, enabled, visible, pressed and keytip are therefore read through
			// callbacks each time the host asks, and changes can appear without rebuilding the
			// XML.
			atts["getKeytip"] = "getKeytip_Callback";
			atts["getLabel"] = "getLabel_Callback";
			atts["getEnabled"] = "getEnabled_Callback";
			atts["getVisible"] = "getVisible_Callback";
			atts["getPressed"] = "getPressed_Callback";
			// Clicks use the state-aware action callback, which carries the pressed flag that
			// DoInternalAction stores.
			atts["onAction"] = "onActionState_Callback";
			return atts;
		}
		protected override ADXRibbonCustomControl GetRoot()
		{
			return this.AsRibbon.Collection.Owner.AsRibbon.Root;
		}
		protected override ADXRibbonControlCollection GetControls()
		{
			return null;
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
		#endregion

		#region Events
		/// <summary>
		/// Occurs when the user clicks the button.
		/// </summary>
		[Description("Occurs when the user clicks the button.")]
		public event ObroVik.MSO.ADXRibbonOnAction_EventHandler OnClick;
		#endregion
	}
	#endregion

	#region ADXBackstageCheckBox
	[System.Runtime.InteropServices.ComVisible(false)]
	[DefaultEvent("OnClick")]
	[DesignTimeVisible(false)]
	[ToolboxItem(false)]
	public class ADXBackstageCheckBox : ADXBackstageCheckBoxBase
	{
		private bool disposed = false;
		private System.ComponentModel.Container components = null; // Required by designer
		/// <summary>
		/// This defaults to Neither, which GetAttributes still writes out explicitly as "neither".
		/// </summary>
		private ADXBackstageControlExpandStyle expand = ADXBackstageControlExpandStyle.Neither;

		/// <summary>
		/// Creates an <see cref="ADXBackstageCheckBox"/> component within a specified container.
		/// </summary>
		/// <param name="container">An <b>IContainer</b> that contains an <b>ADXBackstageCheckBox</b>.</param>
		public ADXBackstageCheckBox(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}
		/// <summary>
		/// Creates an <see cref="ADXBackstageCheckBox"/> component within a specified container.
		/// </summary>
		public ADXBackstageCheckBox()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before the <see cref="ADXBackstageCheckBox"/> is reclaimed by garbage collection.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (this.disposed == false && disposing)
			{
				this.disposed = true;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required by Windows Form Designer support
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#region Properties
		/// <summary>
		/// The description of the control.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(true), Localizable(true), DefaultValue("")]
		[Description("The description of the control.")]
		public string Description
		{
			get { return this.AsRibbon.Description; }
			set { this.AsRibbon.Description = value; }
		}
		/// <summary>
		/// Specifies how this control expands within its container.
		/// </summary>
		[Browsable(true), DefaultValue(ADXBackstageControlExpandStyle.Neither)]
		[SupportedInVisualDesigner]
		[Description("Specifies how this control expands within its container.")]
		public ADXBackstageControlExpandStyle Expand
		{
			// Expand affects only the generated XML and has no callback.
			get { return this.expand; }
			set { this.expand = value; }
		}
		/// <summary>
		/// The text string shown when the user moves the mouse pointer over the control.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(true), Localizable(true), DefaultValue("")]
		[Description("The text string shown when the user moves the mouse pointer over the control.")]
		public string SuperTip
		{
			get { return this.AsRibbon.SuperTip; }
			set { this.AsRibbon.SuperTip = value; }
		}
		/// <summary>
		/// The text string shown when the user moves the mouse pointer over the control.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(true), Localizable(true), DefaultValue("")]
		[Description("The text string shown when the user moves the mouse pointer over the control.")]
		public string ScreenTip
		{
			get { return this.AsRibbon.ScreenTip; }
			set { this.AsRibbon.ScreenTip = value; }
		}
		#endregion

		#region Overrides
		protected override string GetXmlType()
		{
			return "checkBox";
		}
		protected override SortedList GetAttributes()
		{
			SortedList atts = base.GetAttributes();
			// Each Expand value is written as its lowercase XML word. A value outside the four
			// cases adds no expand attribute, so the host falls back to its own default.
			switch (this.expand)
			{
				case ADXBackstageControlExpandStyle.Both:
					atts["expand"] = "both";
					break;
				case ADXBackstageControlExpandStyle.Horizontal:
					atts["expand"] = "horizontal";
					break;
				case ADXBackstageControlExpandStyle.Neither:
					atts["expand"] = "neither";
					break;
				case ADXBackstageControlExpandStyle.Vertical:
					atts["expand"] = "vertical";
					break;
			}
			// The tooltip and description callbacks are set after the base attributes, so they add
			// to or replace the base entries under the same keys.
			atts["getSupertip"] = "getSuperTip_Callback";
			atts["getScreentip"] = "getScreenTip_Callback";
			atts["getDescription"] = "getDescription_Callback";
			return atts;
		}
		#endregion
	}
	#endregion

	#region ADXBackstageGroupButton
	/// <summary>
	/// Serves as a base class for the <see cref="ADXBackstageGroupButton"/> component.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	[DefaultEvent("OnClick")]
	public class ADXBackstageGroupButton : ADXBackstageRegularButton
	{
		private bool disposed = false;
		private System.ComponentModel.Container components = null; // Required by designer
		/// <summary>
		/// The field starts at the enum's zero value, not at an explicit Normal.
		/// </summary>
		private ADXBackstageGroupButtonStyle style;
		private ADXBackstageControlExpandStyle expand = ADXBackstageControlExpandStyle.Neither;

		/// <summary>
		/// Creates an <see cref="ADXBackstageGroupButton"/> component within a specified container.
		/// </summary>
		/// <param name="container">An <b>IContainer</b> that contains an <b>ADXBackstageGroupButton</b>.</param>
		public ADXBackstageGroupButton(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}
		/// <summary>
		/// Creates an <see cref="ADXBackstageGroupButton"/> component within a specified container.
		/// </summary>
		public ADXBackstageGroupButton()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before the <see cref="ADXBackstageGroupButton"/> is reclaimed by garbage collection.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (this.disposed == false && disposing)
			{
				this.disposed = true;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required by Windows Form Designer support
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#region Properties
		/// <summary>
		/// Specifies how this control expands within its container.
		/// </summary>
		[Browsable(true), DefaultValue(ADXBackstageControlExpandStyle.Neither)]
		[SupportedInVisualDesigner]
		[Description("Specifies how this control expands within its container.")]
		public ADXBackstageControlExpandStyle Expand
		{
			// Expand is kept in a local field and not on the ribbon side, because it is written
			// straight into the static XML.
			get { return this.expand; }
			set { this.expand = value; }
		}
		/// <summary>
		/// Specifies the visual style of this button control.
		/// </summary>
		[SupportedInVisualDesigner]
		[Browsable(true), DefaultValue(ADXBackstageGroupButtonStyle.Normal)]
		[Description("Specifies the visual style of this button control.")]
		public ADXBackstageGroupButtonStyle Style
		{
			// Style is also written straight into the static XML, so a change after the ribbon
			// loads does not update the host.
			get { return this.style; }
			set { this.style = value; }
		}
		#endregion

		#region Overrides
		/// <summary>
		/// The group button is written as a plain button. Its expand and style attributes are what
		/// set it apart.
		/// </summary>
		protected override string GetXmlType()
		{
			return "button";
		}
		protected override SortedList GetAttributes()
		{
			// The base call already adds the supertip and screentip callbacks from the regular
			// button. Only the layout attributes are added here.
			SortedList atts = base.GetAttributes();
			// The Expand mapping is the same as in the check box. An unlisted value leaves the
			// attribute out.
			switch (this.expand)
			{
				case ADXBackstageControlExpandStyle.Both:
					atts["expand"] = "both";
					break;
				case ADXBackstageControlExpandStyle.Horizontal:
					atts["expand"] = "horizontal";
					break;
				case ADXBackstageControlExpandStyle.Neither:
					atts["expand"] = "neither";
					break;
				case ADXBackstageControlExpandStyle.Vertical:
					atts["expand"] = "vertical";
					break;
			}
			// Style is mapped the same way. An unlisted value writes no style attribute.
			switch (this.style)
			{
				case ADXBackstageGroupButtonStyle.Borderless:
					atts["style"] = "borderless";
					break;
				case ADXBackstageGroupButtonStyle.Large:
					atts["style"] = "large";
					break;
				case ADXBackstageGroupButtonStyle.Normal:
					atts["style"] = "normal";
					break;
			}
			return atts;
		}
		#endregion
	}
	#endregion
	#endregion
}
