/*
 * Describes a task inside a task form group category. GetXmlType names the element task, and
 * GetAttributes returns its attributes in a SortedList. Properties forward to AsRibbon, including
 * image source, enabled state, description and key tip. The child collection held here offers
 * ADXBackstageGroup as its only child type. When IdMso is empty, label, enabled state, visibility,
 * description, key tip and an image-list image are named as callbacks, while a built-in image name
 * is written directly. Position attributes follow the same first-set-wins order as the category.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
namespace ObroVik.MSO {
	[
	   DesignTimeVisible(false),
	   ToolboxItem(false),
	   ComVisible(false)
	]
	public class ADXBackstageTaskFormGroupTask : ADXRibbonCustomControl {
		/// <exclude/>
		private bool disposed;
		/// <exclude/>
		private IContainer components;
		/// <summary>
		/// Built by both constructors in InitializeComponent and disposed by Dispose along with
		/// this task.
		/// </summary>
		private ADXRibbonControlCollection controls;
		/// <exclude/>
		private int collectionRestricted = 1000;
		/// <exclude/>
		private Type[] allowedTypes = new Type[]{typeof(ADXBackstageGroup)};

		/// <exclude/>
		public ADXBackstageTaskFormGroupTask(System.ComponentModel.IContainer container) {
			// Registers with the container first, then initializes exactly as the parameterless
			// constructor does.
			container.Add(this);
			InitializeComponent();
		}
		/// <exclude/>
		public ADXBackstageTaskFormGroupTask() {
			InitializeComponent();
		}
		/// <exclude/>
		protected override void Dispose(bool disposing) {
			// The flag prevents a repeated Dispose(true) from disposing the child collection
			// again; the base class is always called.
			if(disposing && !disposed) {
				disposed = true;
				this.controls.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			controls = new ADXRibbonControlCollection(this, collectionRestricted, "Controls");
		}

		[
		Browsable(true),
		SupportedInVisualDesigner,
		Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"),
		TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005"),
		Description("Ribbon types for which the Ribbon control will be shown."),
		DefaultValue(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrExcelWorkbook |
			 ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation)
		]
		public ADXRibbons Ribbons {
			get { return this.AsRibbon.Ribbons;}
			set { this.AsRibbon.Ribbons = value;}
		}

		[
		Browsable(false),
		SupportedInVisualDesigner,
		Editor("ObroVik.Design.ADXRibbonCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"),
		TypeConverter("ObroVik.Design.ADXRibbonControlCollectionConverter, ObroVik.Design.2005"),
		Description("Controls of the Backstage Task Form Group Task."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public ADXRibbonControlCollection Controls {
			get {return controls;}
			set {controls = value;}
		}
		[
		Browsable(true),
		SupportedInVisualDesigner,
		Description("A string value representing the control's Id."),
		DefaultValue("")
		]
		public string Id {
			get { return this.AsRibbon.Id;}
			set { this.AsRibbon.Id = value;}
		}
		[
		Browsable(true),
		SupportedInVisualDesigner,
		Description("A string value representing the Id of a built-in Ribbon control."),
		DefaultValue("")
		]
		public string IdMso {
			get { return this.AsRibbon.IdMso;}
			set { this.AsRibbon.IdMso = value;}
		}
		[
		Browsable(true),
		TypeConverter("ObroVik.Design.AdvancedImageIndexConverter, ObroVik.Design.2005"),
		Editor("ObroVik.Design.ADXImageIndexEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"),
		SupportedInVisualDesigner,
		RefreshProperties(RefreshProperties.Repaint),
		Description("Specifies the index of an image in an Imagelist that supplies images for the control."),
		DefaultValue(-1)
		]
		public int Image {
			// The default is -1. GetAttributes treats any negative value as having no image-list
			// image and falls back to ImageMso.
			get { return this.AsRibbon.Image;}
			set { this.AsRibbon.Image = value;}
		}

		[
		Browsable(true),
		SupportedInVisualDesigner,
		Description("Returns or sets the button image color to be transparent when the bitmap is drawn.")
		]
		public Color ImageTransparentColor {
			// Stored only on AsRibbon; GetAttributes does not read it.
			get { return this.AsRibbon.ImageTransparentColor;}
			set { this.AsRibbon.ImageTransparentColor = value;}
		}
		[
		Browsable(true),
		SupportedInVisualDesigner,
		RefreshProperties(RefreshProperties.Repaint),
		Description("The ImageList component providing images for the control."),
		DefaultValue(null)
		]
		public ImageList ImageList {
			// Not read by GetAttributes; only Image decides whether getImage is emitted.
			get { return this.AsRibbon.ImageList;}
			set { this.AsRibbon.ImageList = value;}
		}
		[
		Browsable(true),
		SupportedInVisualDesigner,
		RefreshProperties(RefreshProperties.Repaint),
		Description("The Id of a built-in image."),
		DefaultValue("")
		]
		public string ImageMso {
			get { return this.AsRibbon.ImageMso;}
			set { this.AsRibbon.ImageMso = value;}
		}
		[
		Browsable(true),
		SupportedInVisualDesigner,
		RefreshProperties(RefreshProperties.Repaint),
		Description("The control will be inserted after a built-in Ribbon control identified by the IdMso specified in this property."),
		DefaultValue("")
		]
		public string InsertAfterIdMso {
			get { return this.AsRibbon.InsertAfterIdMso;}
			set { this.AsRibbon.InsertAfterIdMso = value;}
		}
		[
		Browsable(true),
		SupportedInVisualDesigner,
		RefreshProperties(RefreshProperties.Repaint),
		Description("The control will be inserted after a custom Ribbon control identified by the Id specified in this property."),
		DefaultValue("")
		]
		public string InsertAfterId {
			get { return this.AsRibbon.InsertAfterId;}
			set { this.AsRibbon.InsertAfterId = value;}
		}
		[
		Browsable(true),
		SupportedInVisualDesigner,
		RefreshProperties(RefreshProperties.Repaint),
		Description("The control will be inserted before a built-in Ribbon control identified by the IdMso specified in this property."),
		DefaultValue("")
		]
		public string InsertBeforeIdMso {
			get { return this.AsRibbon.InsertBeforeIdMso;}
			set { this.AsRibbon.InsertBeforeIdMso = value;}
		}
		[
		Browsable(true),
		SupportedInVisualDesigner,
		RefreshProperties(RefreshProperties.Repaint),
		Description("The control will be inserted before a custom Ribbon control identified by the Id specified in this property."),
		DefaultValue("")
		]
		public string InsertBeforeId {
			get { return this.AsRibbon.InsertBeforeId;}
			set { this.AsRibbon.InsertBeforeId = value;}
		}

		[
		Browsable(true),
		SupportedInVisualDesigner,
		Localizable(true),
		Description("The caption string of the control."),
		DefaultValue("")
		]
		public string Caption {
			get { return this.AsRibbon.Caption;}
			set { this.AsRibbon.Caption = value;}
		}
		[
		Browsable(true),
		SupportedInVisualDesigner,
		Localizable(true),
		Description("The description of the control."),
		DefaultValue("")
		]
		public string Description {
			get { return this.AsRibbon.Description;}
			// Written as a literal only on the IdMso path and only when non-empty. On the other
			// path, getDescription is emitted whatever this holds.
			set { this.AsRibbon.Description = value;}
		}

		[
		Browsable(true),
		SupportedInVisualDesigner,
		Description("True if the control is enabled."),
		DefaultValue(true)
		]
		public bool Enabled {
			// The IdMso path writes no enabled attribute; only the custom-id path emits
			// getEnabled.
			get { return this.AsRibbon.Enabled;}
			set { this.AsRibbon.Enabled = value;}
		}

		[
		Browsable(true),
		SupportedInVisualDesigner,
		Description("True if the control is visible."),
		DefaultValue(true)
		]
		public bool Visible {
			get { return this.AsRibbon.Visible;}
			set { this.AsRibbon.Visible = value;}
		}

		[
		Browsable(true),
		SupportedInVisualDesigner,
		Localizable(true),
		Description("Returns or sets a string value indicating the key or key combination to be pressed on the keyboard in order to access the control."),
		DefaultValue("")
		]
		public string KeyTip {
			// Appears only as the getKeytip callback on the custom-id path; the IdMso path writes
			// no key tip.
			get { return this.AsRibbon.KeyTip;}
			set { this.AsRibbon.KeyTip = value;}
		}

		protected override string GetXmlType() {return "task";}
		protected override SortedList GetAttributes() {
			SortedList sortedList = new SortedList();
			IADXRibbonComponent comp = this.AsRibbon;
			// With IdMso set, no image, enabled or key tip attribute is written. Label and
			// description are added only when non-empty, and visible is always written.
			if (IdMso != string.Empty) {
				sortedList.Add("idMso", comp.IdMso);
				if (comp.Caption != string.Empty) sortedList.Add("label", comp.Caption);
				sortedList.Add("visible", (comp.Visible) ? "true" : "false");
				if (comp.Description != string.Empty) sortedList.Add("description", comp.Description);
			}
			else {
				// The id goes out as idQ with a default: prefix when the module namespace is
				// non-empty, otherwise as a plain id.
				if (comp.ADXModule.Namespace != string.Empty) sortedList.Add("idQ", "default:" + comp.Id);
				else sortedList.Add("id", comp.Id);
				// Image takes precedence over ImageMso. Image 2 with ImageMso set gives getImage
				// only. Image -1 with ImageMso set gives imageMso. Image -1 with no ImageMso gives
				// neither.
				if (comp.Image >= 0) sortedList.Add("getImage", "getImage_Callback");
				else if (comp.ImageMso != string.Empty) sortedList.Add("imageMso", comp.ImageMso);
				// These five callbacks are added even when the underlying values are empty or left
				// at their defaults.
				sortedList.Add("getEnabled", "getEnabled_Callback");
				sortedList.Add("getLabel", "getLabel_Callback");
				sortedList.Add("getVisible", "getVisible_Callback");
				sortedList.Add("getDescription", "getDescription_Callback");
				sortedList.Add("getKeytip", "getKeytip_Callback");
			}
			// Only the first non-empty position is written, checked in the order after-built-in,
			// after-custom, before-built-in, before-custom, on both id paths.
			if (comp.InsertAfterIdMso != string.Empty) sortedList.Add("insertAfterMso", comp.InsertAfterIdMso);
			else if (comp.InsertAfterId != string.Empty) sortedList.Add("insertAfterQ", comp.InsertAfterId);
			else if (comp.InsertBeforeIdMso != string.Empty) sortedList.Add("insertBeforeMso", comp.InsertBeforeIdMso);
			else if (comp.InsertBeforeId != string.Empty) sortedList.Add("insertBeforeQ", comp.InsertBeforeId);
			return sortedList;
		}
		protected override ADXRibbonCustomControl GetRoot() {
			// Reaches the root through the owner of the collection that contains this task, so the
			// task must be inside an owned collection.
			return this.AsRibbon.Collection.Owner.AsRibbon.Root;
		}
		protected override ADXRibbonControlCollection GetControls() {
			return controls;
		}
		/// <summary>
		/// Tasks use only the Controls collection; these other layout collections are reported as
		/// absent.
		/// </summary>
		protected override ADXRibbonControlCollection GetFirstColumn() {return null;}
		protected override ADXRibbonControlCollection GetSecondColumn() {return null;}
		protected override ADXRibbonControlCollection GetPrimaryItem() {return null;}
		protected override ADXRibbonControlCollection GetTopItems() {return null;}
		protected override ADXRibbonControlCollection GetBottomItems() {return null;}
		protected override ADXRibbonControlCollection GetItems() {return null;}
		protected override int GetControlsRestricted() {return collectionRestricted;}
		/// <summary>
		/// collectionName is not consulted; every call returns the same single-type array.
		/// </summary>
		internal override Type[] GetAllowedTypes(string collectionName) {return allowedTypes;}
	}
}
