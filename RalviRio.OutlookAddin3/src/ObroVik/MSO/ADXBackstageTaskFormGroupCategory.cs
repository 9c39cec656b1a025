/*
 * Describes a category inside a Backstage task form group. GetXmlType names the element category,
 * and GetAttributes returns its attributes in a SortedList. Most properties forward to AsRibbon,
 * and the child collection held here offers only ADXBackstageTaskFormGroupTask as a child type.
 * Unlike the group, a category also carries insert-before and insert-after positions, and
 * GetAttributes writes at most one of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace ObroVik.MSO {
	[
	   DesignTimeVisible(false),
	   ToolboxItem(false),
	   ComVisible(false)
	]
	public class ADXBackstageTaskFormGroupCategory : ADXRibbonCustomControl {
		/// <exclude/>
		private bool disposed;
		/// <exclude/>
		private IContainer components;
		/// <summary>
		/// Created by both constructors through InitializeComponent. Dispose disposes whatever
		/// collection is stored here when it runs.
		/// </summary>
		private ADXRibbonControlCollection controls;
		/// <exclude/>
		private int collectionRestricted = 1000;
		/// <exclude/>
		private Type[] allowedTypes = new Type[]{typeof(ADXBackstageTaskFormGroupTask)};

		/// <exclude/>
		public ADXBackstageTaskFormGroupCategory(System.ComponentModel.IContainer container) {
			// Adds this component to the given container before the child collection is built.
			container.Add(this);
			InitializeComponent();
		}
		/// <exclude/>
		public ADXBackstageTaskFormGroupCategory() {
			InitializeComponent();
		}
		/// <exclude/>
		protected override void Dispose(bool disposing) {
			// The flag keeps the child collection from being disposed twice; base.Dispose still
			// runs each time.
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
			get { return this.AsRibbon.Ribbons; }
			set { this.AsRibbon.Ribbons = value; }
		}

		[
		Browsable(false),
		SupportedInVisualDesigner,
		Editor("ObroVik.Design.ADXRibbonCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"),
		TypeConverter("ObroVik.Design.ADXRibbonControlCollectionConverter, ObroVik.Design.2005"),
		Description("Controls of the Backstage Task Form Group Category."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public ADXRibbonControlCollection Controls {
			get { return controls; }
			set { controls = value; }
		}
		[
		Browsable(true),
		SupportedInVisualDesigner,
		Description("A string value representing the control's Id."),
		DefaultValue("")
		]
		public string Id {
			get { return this.AsRibbon.Id; }
			set { this.AsRibbon.Id = value; }
		}
		[
		Browsable(true),
		SupportedInVisualDesigner,
		Description("A string value representing the Id of a built-in Ribbon control."),
		DefaultValue("")
		]
		public string IdMso {
			get { return this.AsRibbon.IdMso; }
			set { this.AsRibbon.IdMso = value; }
		}
		[
		Browsable(true),
		SupportedInVisualDesigner,
		RefreshProperties(RefreshProperties.Repaint),
		Description("The control will be inserted after a built-in Ribbon control identified by the IdMso specified in this property."),
		DefaultValue("")
		]
		public string InsertAfterIdMso {
			// The four position properties are stored independently. GetAttributes decides which
			// one is used when several are set.
			get { return this.AsRibbon.InsertAfterIdMso; }
			set { this.AsRibbon.InsertAfterIdMso = value; }
		}
		[
		Browsable(true),
		SupportedInVisualDesigner,
		RefreshProperties(RefreshProperties.Repaint),
		Description("The control will be inserted after a custom Ribbon control identified by the Id specified in this property."),
		DefaultValue("")
		]
		public string InsertAfterId {
			get { return this.AsRibbon.InsertAfterId; }
			set { this.AsRibbon.InsertAfterId = value; }
		}
		[
		Browsable(true),
		SupportedInVisualDesigner,
		RefreshProperties(RefreshProperties.Repaint),
		Description("The control will be inserted before a built-in Ribbon control identified by the IdMso specified in this property."),
		DefaultValue("")
		]
		public string InsertBeforeIdMso {
			get { return this.AsRibbon.InsertBeforeIdMso; }
			set { this.AsRibbon.InsertBeforeIdMso = value; }
		}
		[
		Browsable(true),
		SupportedInVisualDesigner,
		RefreshProperties(RefreshProperties.Repaint),
		Description("The control will be inserted before a custom Ribbon control identified by the Id specified in this property."),
		DefaultValue("")
		]
		public string InsertBeforeId {
			get { return this.AsRibbon.InsertBeforeId; }
			set { this.AsRibbon.InsertBeforeId = value; }
		}
		[
		Browsable(true),
		SupportedInVisualDesigner,
		Localizable(true),
		Description("The caption string of the control."),
		DefaultValue("")
		]
		public string Caption {
			get { return this.AsRibbon.Caption; }
			set { this.AsRibbon.Caption = value; }
		}
		[
		Browsable(true),
		SupportedInVisualDesigner,
		Description("True if the control is visible."),
		DefaultValue(true)
		]
		public bool Visible {
			get { return this.AsRibbon.Visible; }
			set { this.AsRibbon.Visible = value; }
		}
		protected override string GetXmlType() {
			return "category";
		}
		protected override SortedList GetAttributes() {
			SortedList sortedList = new SortedList();
			IADXRibbonComponent comp = this.AsRibbon;
			// With IdMso set, only idMso, visible and a non-empty label are written, all as
			// literal values.
			if (IdMso != string.Empty) {
				sortedList.Add("idMso", comp.IdMso);
				if (comp.Caption != string.Empty) sortedList.Add("label", comp.Caption);
				sortedList.Add("visible", (comp.Visible) ? "true" : "false");
			}
			else {
				// Without IdMso, the id goes out as idQ with a default: prefix when the module
				// namespace is non-empty, otherwise as a plain id. Label and visibility are named
				// as callbacks.
				if (comp.ADXModule.Namespace != string.Empty) sortedList.Add("idQ", "default:" + comp.Id);
				else sortedList.Add("id", comp.Id);
				sortedList.Add("getLabel", "getLabel_Callback");
				sortedList.Add("getVisible", "getVisible_Callback");
			}
			// Only the first non-empty value, in the order InsertAfterIdMso, InsertAfterId,
			// InsertBeforeIdMso, InsertBeforeId, is written, on both id paths. For example, with
			// InsertAfterId and InsertBeforeIdMso both set, only insertAfterQ appears.
			if (comp.InsertAfterIdMso != string.Empty) sortedList.Add("insertAfterMso", comp.InsertAfterIdMso);
			else if (comp.InsertAfterId != string.Empty) sortedList.Add("insertAfterQ", comp.InsertAfterId);
			else if (comp.InsertBeforeIdMso != string.Empty) sortedList.Add("insertBeforeMso", comp.InsertBeforeIdMso);
			else if (comp.InsertBeforeId != string.Empty) sortedList.Add("insertBeforeQ", comp.InsertBeforeId);
			return sortedList;
		}
		protected override ADXRibbonCustomControl GetRoot() {
			// Returns the root of the control that owns the collection holding this category, so
			// the category must already sit in an owned collection.
			return this.AsRibbon.Collection.Owner.AsRibbon.Root;
		}
		protected override ADXRibbonControlCollection GetControls() {
			return controls;
		}
		/// <summary>
		/// Categories expose only Controls; the other layout collections are reported as absent.
		/// </summary>
		protected override ADXRibbonControlCollection GetFirstColumn() {return null;}
		protected override ADXRibbonControlCollection GetSecondColumn() {return null;}
		protected override ADXRibbonControlCollection GetPrimaryItem() {return null;}
		protected override ADXRibbonControlCollection GetTopItems() {return null;}
		protected override ADXRibbonControlCollection GetBottomItems() {return null;}
		protected override ADXRibbonControlCollection GetItems() {return null;}
		protected override int GetControlsRestricted() {return collectionRestricted;}
		/// <summary>
		/// The name argument is ignored; every collection name gets the same task-only array.
		/// </summary>
		internal override Type[] GetAllowedTypes(string collectionName) {return allowedTypes;}
	}
}
