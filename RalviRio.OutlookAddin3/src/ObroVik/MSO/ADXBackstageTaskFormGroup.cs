/*
 * Describes a Backstage task form group for the ribbon XML that the shared ADXRibbonCustomControl
 * code builds. GetXmlType names the element taskFormGroup, and GetAttributes returns its attribute
 * names and values in a SortedList. Most properties pass straight through to AsRibbon, so their
 * state lives in that component. Only the child collection and the allowed task sizes are held
 * here. The only child type offered is ADXBackstageTaskFormGroupCategory, which in turn holds
 * tasks.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace ObroVik.MSO {
	[
	   DesignTimeVisible(false),
	   ToolboxItem(false),
	   ComVisible(false)
	]
	public class ADXBackstageTaskFormGroup : ADXRibbonCustomControl
	{
		/// <exclude/>
		private bool disposed;
		/// <exclude/>
		private IContainer components;
		/// <summary>
		/// Both constructors create this in InitializeComponent. Dispose disposes whatever
		/// collection is stored here at that time, including one assigned through the Controls
		/// setter.
		/// </summary>
		private ADXRibbonControlCollection controls;
		/// <exclude/>
		private int collectionRestricted = 100;
		/// <exclude/>
		private ADXBackstageAllowedTaskSizes allowedTaskSizes = ADXBackstageAllowedTaskSizes.Small | ADXBackstageAllowedTaskSizes.Medium | ADXBackstageAllowedTaskSizes.Large;
		/// <exclude/>
		private Type[] allowedTypes = new Type[]{typeof(ADXBackstageTaskFormGroupCategory)};

		/// <exclude/>
		public ADXBackstageTaskFormGroup(System.ComponentModel.IContainer container) {
			// The container overload registers this component first, then builds the child
			// collection the same way as the parameterless constructor.
			container.Add(this);
			InitializeComponent();
		}
		/// <exclude/>
		public ADXBackstageTaskFormGroup() {
			InitializeComponent();
		}
		/// <exclude/>
		protected override void Dispose(bool disposing) {
			// The disposed flag stops a second Dispose(true) from disposing the child collection
			// again. The base class is called on every path.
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
			// Like the other pass-through properties, nothing is stored in this class; the value
			// is read from and written to AsRibbon.
			get { return this.AsRibbon.Ribbons;}
			set { this.AsRibbon.Ribbons = value;}
		}

		[
		Browsable(false),
		SupportedInVisualDesigner,
		Editor("ObroVik.Design.ADXRibbonCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"),
		TypeConverter("ObroVik.Design.ADXRibbonControlCollectionConverter, ObroVik.Design.2005"),
		Description("Controls of the Backstage Task Form Group."),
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
		Description("Specifies additional text that explains the functionality of this Backstage control."),
		DefaultValue("")
		]
		public string HelperText {
			get { return this.AsRibbon.HelperText;}
			set { this.AsRibbon.HelperText = value;}
		}

		[
		Browsable(true),
		SupportedInVisualDesigner,
		Description("True if the caption is visible."),
		DefaultValue(true)
		]
		public bool ShowCaption {
			get { return this.AsRibbon.ShowCaption;}
			set { this.AsRibbon.ShowCaption = value;}
		}

		[
		Browsable(true),
		SupportedInVisualDesigner,
		Description(""),
		Editor("ObroVik.Design.ADXBackstageAllowedTaskSizesEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"),
		TypeConverter("ObroVik.Design.ADXBackstageAllowedTaskSizesConvertor, ObroVik.Design.2005"),
		DefaultValue(ADXBackstageAllowedTaskSizes.Small | ADXBackstageAllowedTaskSizes.Medium | ADXBackstageAllowedTaskSizes.Large)
		]
		public ADXBackstageAllowedTaskSizes AllowedTaskSizes {
			get { return allowedTaskSizes;}
			set {
				// None and the Large|Small pair are rejected by keeping the previous value, with
				// no error. For example, assigning Large|Small to the default leaves
				// Small|Medium|Large in place.
				if (value != ADXBackstageAllowedTaskSizes.None &&
					value != (ADXBackstageAllowedTaskSizes.Large | ADXBackstageAllowedTaskSizes.Small))
					allowedTaskSizes = value;
			}
		}

		protected override string GetXmlType() {
			return "taskFormGroup";
		}
		/// <summary>
		/// Maps the stored flags to the attribute text by exact comparison. For example,
		/// Medium|Small fails the first five tests and yields mediumSmall. Any set not listed falls
		/// through to small.
		/// </summary>
		private string GetAllowedTaskSize() {
			if (ADXBackstageAllowedTaskSizes.Large == allowedTaskSizes) return "large";
			if (ADXBackstageAllowedTaskSizes.Medium == allowedTaskSizes) return "medium";
			if (ADXBackstageAllowedTaskSizes.Small == allowedTaskSizes) return "small";
			if ((ADXBackstageAllowedTaskSizes.Large | ADXBackstageAllowedTaskSizes.Medium) == allowedTaskSizes) return "largeMedium";
			if ((ADXBackstageAllowedTaskSizes.Large | ADXBackstageAllowedTaskSizes.Medium | ADXBackstageAllowedTaskSizes.Small) == allowedTaskSizes) return "largeMediumSmall";
			if ((ADXBackstageAllowedTaskSizes.Medium | ADXBackstageAllowedTaskSizes.Small) == allowedTaskSizes) return "mediumSmall";
			return "small";
		}
		protected override SortedList GetAttributes() {
			SortedList sortedList = new SortedList();
			IADXRibbonComponent comp = this.AsRibbon;
			// When IdMso is set, visible and showLabel are always written as literal values. Label
			// and helperText are left out when empty.
			if (IdMso != string.Empty) {
				sortedList.Add("idMso", comp.IdMso);
				if (comp.Caption != string.Empty) sortedList.Add("label", comp.Caption);
				sortedList.Add("visible", (comp.Visible) ? "true" : "false");
				if (comp.HelperText != string.Empty) sortedList.Add("helperText", comp.HelperText);
				sortedList.Add("showLabel", (comp.ShowCaption) ? "true" : "false");
				sortedList.Add("allowedTaskSizes", GetAllowedTaskSize());
			}
			else {
				// Without IdMso, the control is identified by id, or by idQ with a default: prefix
				// when the module has a namespace. Label, showLabel, visibility and helper text
				// are then given as callback names instead of values.
				if (comp.ADXModule.Namespace != string.Empty) sortedList.Add("idQ", "default:" + comp.Id);
				else sortedList.Add("id", comp.Id);
				sortedList.Add("getLabel", "getLabel_Callback");
				sortedList.Add("getShowLabel", "getShowLabel_Callback");
				sortedList.Add("getVisible", "getVisible_Callback");
				sortedList.Add("getHelperText", "getHelperText_Callback");
				// allowedTaskSizes is written on both paths. Each key is added only once per path,
				// since SortedList.Add throws on a repeated key.
				sortedList.Add("allowedTaskSizes", GetAllowedTaskSize());
			}
			return sortedList;
		}
		protected override ADXRibbonCustomControl GetRoot() {
			// Walks to the owner of the collection that holds this group and returns that owner's
			// root. This only works when the group sits inside a collection that has an owner.
			return this.AsRibbon.Collection.Owner.AsRibbon.Root;
		}
		protected override ADXRibbonControlCollection GetControls() {
			return controls;
		}
		/// <summary>
		/// Only the Controls collection is used; these other layout collections are reported as
		/// absent.
		/// </summary>
		protected override ADXRibbonControlCollection GetFirstColumn() {return null;}
		protected override ADXRibbonControlCollection GetSecondColumn() {return null;}
		protected override ADXRibbonControlCollection GetPrimaryItem() {return null;}
		protected override ADXRibbonControlCollection GetTopItems() {return null;}
		protected override ADXRibbonControlCollection GetBottomItems() {return null;}
		protected override ADXRibbonControlCollection GetItems() {return null;}
		/// <summary>
		/// Reports the same figure that was handed to the Controls collection.
		/// </summary>
		protected override int GetControlsRestricted() {return collectionRestricted;}
		/// <summary>
		/// collectionName is ignored; the same one-type array comes back for any name.
		/// </summary>
		internal override Type[] GetAllowedTypes(string collectionName) {return allowedTypes;}
	}
}
