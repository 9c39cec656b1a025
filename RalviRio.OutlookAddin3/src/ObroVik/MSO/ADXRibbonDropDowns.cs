/*
 * Defines ribbon components that describe themselves as ribbon XML. Each class overrides
 * GetXmlType to give the element name and GetAttributes to build a SortedList of attribute names
 * and string values, and many of those values are callback names rather than literal data.
 * ADXRibbonItem is a leaf entry with no child collections. ADXRibbonCustomDropDown owns an Items
 * collection, writes either built-in or custom attributes, and passes selections to its OnAction
 * event with a reentrancy guard. ADXRibbonDropDown adds a restricted Controls collection, a
 * sizeString attribute and invalidation when items change. Both ADXRibbonComboBox and
 * ADXRibbonDropDown let ItemPropertyChanging handlers replace an item property value passed by
 * reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace ObroVik.MSO
{
	#region ADXRibbonItem
	/// <summary>
	/// Leaf entry placed in the Items collection of a combo box or drop-down; it writes an "item"
	/// element and returns no attributes and no child collections of its own.
	/// </summary>
	[DesignTimeVisible(false), ToolboxItem(false), ComVisible(false)]
	public class ADXRibbonItem : ADXRibbonCustomControl
	{
		/// <summary>
		/// Only records that the disposing branch has run; this class holds nothing else to
		/// release.
		/// </summary>
		private bool disposed = false;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Registers the component with the container before initializing, so the container already
		/// tracks it once construction ends.
		/// </summary>
		public ADXRibbonItem(IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		public ADXRibbonItem()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Sets the flag only on the first disposing call, and always hands off to base.Dispose,
		/// including on repeated calls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && !disposed)
			{
				disposed = true;
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// These `new` properties hide the base members and read and write through AsRibbon, so the
		/// values are kept in the ribbon component and not in fields of this class.
		/// </summary>
		[Browsable(true), DefaultValue(""), Description("A string value representing the control's Id.")]
		public new string Id { get { return this.AsRibbon.Id; } set { this.AsRibbon.Id = value; } }
		[RefreshProperties(RefreshProperties.Repaint), DefaultValue(-1), Browsable(true), Editor("ObroVik.Design.ADXImageIndexEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), TypeConverter("ObroVik.Design.AdvancedImageIndexConverter, ObroVik.Design.2005"), SupportedInVisualDesigner, Description("Specifies the index of an image in an Imagelist that supplies images for the control.")]
		public new int Image { get { return this.AsRibbon.Image; } set { this.AsRibbon.Image = value; } }
		[Browsable(true), SupportedInVisualDesigner, Description("Returns or sets the button image color to be transparent when the bitmap is drawn.")]
		public new System.Drawing.Color ImageTransparentColor { get { return this.AsRibbon.ImageTransparentColor; } set { this.AsRibbon.ImageTransparentColor = value; } }
		[Browsable(true), SupportedInVisualDesigner, RefreshProperties(RefreshProperties.Repaint), DefaultValue(null), Description("The ImageList component providing images for the control.")]
		public new ImageList ImageList { get { return this.AsRibbon.ImageList; } set { this.AsRibbon.ImageList = value; } }
		[Browsable(true), SupportedInVisualDesigner, Localizable(true), DefaultValue(""), Description("The caption string of the control.")]
		public new string Caption { get { return this.AsRibbon.Caption; } set { this.AsRibbon.Caption = value; } }
		/// <summary>
		/// SuperTip and ScreenTip carry the same Description text but map to different AsRibbon
		/// properties.
		/// </summary>
		[Browsable(true), SupportedInVisualDesigner, Localizable(true), DefaultValue(""), Description("The text string shown when the user moves the mouse pointer over the control.")]
		public string SuperTip { get { return this.AsRibbon.SuperTip; } set { this.AsRibbon.SuperTip = value; } }
		[Browsable(true), SupportedInVisualDesigner, Localizable(true), DefaultValue(""), Description("The text string shown when the user moves the mouse pointer over the control.")]
		public string ScreenTip { get { return this.AsRibbon.ScreenTip; } set { this.AsRibbon.ScreenTip = value; } }

		/// <summary>
		/// Element name used for this entry in the generated ribbon XML.
		/// </summary>
		protected override string GetXmlType()
		{
			return "item";
		}

		/// <summary>
		/// Returns null rather than an empty list.
		/// </summary>
		protected override SortedList GetAttributes()
		{ return null; }
		/// <summary>
		/// The root is found through the owner of the collection that holds this item, so the item
		/// must already belong to a collection that has an owner.
		/// </summary>
		protected override ADXRibbonCustomControl GetRoot()
		{ return this.AsRibbon.Collection.Owner.AsRibbon.Root; }
		/// <summary>
		/// Every child collection getter returns null because an item has no children.
		/// </summary>
		protected override ADXRibbonControlCollection GetControls()
		{ return null; }
		protected override ADXRibbonControlCollection GetFirstColumn()
		{ return null; }
		protected override ADXRibbonControlCollection GetSecondColumn()
		{ return null; }
		protected override ADXRibbonControlCollection GetPrimaryItem()
		{ return null; }
		protected override ADXRibbonControlCollection GetTopItems()
		{ return null; }
		protected override ADXRibbonControlCollection GetBottomItems()
		{ return null; }
		protected override ADXRibbonControlCollection GetItems()
		{ return null; }
	}
	#endregion

	#region ADXRibbonComboBox
	/// <summary>
	/// Combo box whose Items collection accepts only ADXRibbonItem entries.
	/// </summary>
	[DesignTimeVisible(false), ToolboxItem(false), ComVisible(false), DefaultEvent("OnChange")]
	public class ADXRibbonComboBox : ADXRibbonCustomComboBox
	{
		private bool disposed = false;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// One shared array returned for any collection name.
		/// </summary>
		private System.Type[] allowedTypes = new System.Type[] { typeof(ADXRibbonItem) };

		public event ObroVik.MSO.ADXRibbonItemPropertyChanging_EventHandler ItemPropertyChanging;

		public ADXRibbonComboBox(IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		public ADXRibbonComboBox()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && !disposed)
			{
				disposed = true;
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// Exposes the items field inherited from ADXRibbonCustomComboBox under a `new` property
		/// with its own designer attributes.
		/// </summary>
		[CLSCompliant(false), SupportedInVisualDesigner(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter("ObroVik.Design.ADXRibbonItemCollectionConverter, ObroVik.Design.2005"), Editor("ObroVik.Design.ADXRibbonItemCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), Browsable(true), Description("Items of the ribbon combo box.")]
		public new ADXRibbonControlCollection Items { get { return this.items; } }

		/// <summary>
		/// Outside the designer, a combo box with an IdMso is written as a generic "control"
		/// element. In design mode, or when IdMso is empty, it is written as "comboBox".
		/// </summary>
		protected override string GetXmlType()
		{
			if (this.IdMso != String.Empty && !DesignMode)
				return "control";
			else
				return "comboBox";
		}

		/// <summary>
		/// Starts from the base attributes and adds the item callbacks only for a custom combo box.
		/// With Id "cbx1" and an empty IdMso, seven entries are added. With any non-empty IdMso,
		/// the base list comes back unchanged.
		/// </summary>
		protected override SortedList GetAttributes()
		{
			SortedList lst = base.GetAttributes();
			var comp = this.AsRibbon;
			if (this.Id != String.Empty && this.IdMso == String.Empty)
			{
				lst["getItemCount"] = "getItemCount_Callback";
				lst["getItemID"] = "getItemID_Callback";
				lst["getItemImage"] = "getItemImage_Callback";
				lst["getItemLabel"] = "getItemLabel_Callback";
				lst["getItemScreentip"] = "getItemScreenTip_Callback";
				lst["getItemSupertip"] = "getItemSuperTip_Callback";
				// This is written as the literal string "true", not as a callback name.
				lst["invalidateContentOnDrop"] = "true";
			}
			return lst;
		}

		/// <summary>
		/// The collection name is ignored, so every collection of the combo box accepts the same
		/// types.
		/// </summary>
		internal override System.Type[] GetAllowedTypes(string collectionName)
		{
			return this.allowedTypes;
		}

		/// <summary>
		/// Wraps the value in event args and, after the handlers run, copies args.Value back into
		/// the ref parameter. With no subscribers the value is left untouched.
		/// </summary>
		internal void FireItemPropertyChanging(ADXRibbonControlPropertyType propertyType, ref object value, object context, int index)
		{
			if (this.ItemPropertyChanging != null)
			{
				ADXRibbonItemPropertyChangingEventArgs args = new ADXRibbonItemPropertyChangingEventArgs(propertyType, value, context, index);
				this.ItemPropertyChanging(this, args);
				// `!=` on object compares references, so a handler that stores a new boxed value
				// always counts as a change, even when the value is equal. Leaving Value as it was
				// keeps the original object.
				if(value != args.Value)
					value = args.Value;
			}
		}
	}
	#endregion

	#region ADXRibbonCustomDropDown

	/// <summary>
	/// Base drop-down that owns an Items collection and writes a "customDropDown" element. Derived
	/// classes change the element name and add attributes.
	/// </summary>
	[DesignTimeVisible(false), ToolboxItem(false), ComVisible(false)]
	public class ADXRibbonCustomDropDown : ADXRibbonCustomControl
	{
		private bool disposed = false;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Protected so derived classes can subscribe to collection events, as ADXRibbonDropDown
		/// does.
		/// </summary>
		protected ObroVik.MSO.ADXRibbonControlCollection items;
		/// <summary>
		/// Set while OnAction handlers run, so a nested action during that call is not delivered
		/// again.
		/// </summary>
		private bool inUse = false;
		/// <summary>
		/// Kept in this class rather than in AsRibbon and written as showItemLabel; defaults to
		/// true.
		/// </summary>
		private bool showItemCaption = true;

		[Description("Occurs when the user selects an item in the control.")]
		public event ADXRibbonOnActionSelected_EventHandler OnAction;

		public ADXRibbonCustomDropDown(IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		public ADXRibbonCustomDropDown()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Disposes the Items collection once, on the first disposing call, before the base class
		/// cleans up.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && !disposed)
			{
				disposed = true;
				this.items.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Runs inside the base constructor call of derived classes, so items exists before a
		/// derived InitializeComponent subscribes to it.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.items = new ADXRibbonControlCollection(this, 1000, "Items");
		}

		/// <summary>
		/// The default combines six ribbon flags with bitwise OR.
		/// </summary>
		[Browsable(true), Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005"), DefaultValue(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrExcelWorkbook | ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation), Description("Ribbon types for which the Ribbon control will be shown.")]
		public new ADXRibbons Ribbons { get { return this.AsRibbon.Ribbons; } set { this.AsRibbon.Ribbons = value; } }
		[Browsable(true), DefaultValue(""), Description("A string value representing the control's Id.")]
		public new string Id { get { return this.AsRibbon.Id; } set { this.AsRibbon.Id = value; } }
		[Browsable(true), DefaultValue(""), Description("A string value representing the Id of a built-in Ribbon control.")]
		public new string IdMso { get { return this.AsRibbon.IdMso; } set { this.AsRibbon.IdMso = value; } }
		[CLSCompliant(false), SupportedInVisualDesigner(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter("ObroVik.Design.ADXRibbonItemCollectionConverter, ObroVik.Design.2005"), Editor("ObroVik.Design.ADXRibbonItemCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), Browsable(true), Description("Items of the ribbon drop down.")]
		public new ADXRibbonControlCollection Items { get { return this.items; } }
		[Browsable(true), SupportedInVisualDesigner, RefreshProperties(RefreshProperties.Repaint), DefaultValue(-1), Editor("ObroVik.Design.ADXImageIndexEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), TypeConverter("ObroVik.Design.AdvancedImageIndexConverter, ObroVik.Design.2005"), Description("Specifies the index of an image in an Imagelist that supplies images for the control.")]
		public new int Image { get { return this.AsRibbon.Image; } set { this.AsRibbon.Image = value; } }
		[Browsable(true), SupportedInVisualDesigner, Description("Returns or sets the button image color to be transparent when the bitmap is drawn.")]
		public new System.Drawing.Color ImageTransparentColor { get { return this.AsRibbon.ImageTransparentColor; } set { this.AsRibbon.ImageTransparentColor = value; } }
		[Browsable(true), SupportedInVisualDesigner, RefreshProperties(RefreshProperties.Repaint), DefaultValue(null), Description("The ImageList component providing images for the control.")]
		public new ImageList ImageList { get { return this.AsRibbon.ImageList; } set { this.AsRibbon.ImageList = value; } }
		[Browsable(true), RefreshProperties(RefreshProperties.Repaint), DefaultValue(""), Description("The Id of a built-in image.")]
		public new string ImageMso { get { return this.AsRibbon.ImageMso; } set { this.AsRibbon.ImageMso = value; } }
		[Browsable(true), DefaultValue(""), RefreshProperties(RefreshProperties.Repaint), Description("The control will be inserted after a built-in Ribbon control identified by the IdMso specified in this property.")]
		public new string InsertAfterIdMso { get { return this.AsRibbon.InsertAfterIdMso; } set { this.AsRibbon.InsertAfterIdMso = value; } }
		[Browsable(true), DefaultValue(""), RefreshProperties(RefreshProperties.Repaint), Description("The control will be inserted after a custom Ribbon control identified by the Id specified in this property.")]
		public new string InsertAfterId { get { return this.AsRibbon.InsertAfterId; } set { this.AsRibbon.InsertAfterId = value; } }
		[Browsable(true), DefaultValue(""), RefreshProperties(RefreshProperties.Repaint), Description("The control will be inserted before a built-in Ribbon control identified by the IdMso specified in this property.")]
		public new string InsertBeforeIdMso { get { return this.AsRibbon.InsertBeforeIdMso; } set { this.AsRibbon.InsertBeforeIdMso = value; } }
		[Browsable(true), DefaultValue(""), RefreshProperties(RefreshProperties.Repaint), Description("The control will be inserted before a custom Ribbon control identified by the Id specified in this property.")]
		public new string InsertBeforeId { get { return this.AsRibbon.InsertBeforeId; } set { this.AsRibbon.InsertBeforeId = value; } }
		[Browsable(true), SupportedInVisualDesigner, Localizable(true), DefaultValue(""), Description("The caption string of the control.")]
		public new string Caption { get { return this.AsRibbon.Caption; } set { this.AsRibbon.Caption = value; } }
		[Browsable(true), SupportedInVisualDesigner, DefaultValue(true), Description("True if the caption is visible.")]
		public new bool ShowCaption { get { return this.AsRibbon.ShowCaption; } set { this.AsRibbon.ShowCaption = value; } }
		/// <summary>
		/// This is the only property in this class that is stored in a field here rather than
		/// passed through AsRibbon.
		/// </summary>
		[Browsable(true), SupportedInVisualDesigner, DefaultValue(true), Description("Indicates whether items should display labels.")]
		public bool ShowItemCaption { get { return this.showItemCaption; } set { this.showItemCaption = value; } }
		/// <summary>
		/// -1 means no selection by index. GetAttributes checks for a value greater than -1 before
		/// it writes the index callback.
		/// </summary>
		[Browsable(true), SupportedInVisualDesigner, RefreshProperties(RefreshProperties.Repaint), DefaultValue(-1), Description("Returns or sets the index of the item to be selected.")]
		public int SelectedItemIndex { get { return this.AsRibbon.SelectedItemIndex; } set { this.AsRibbon.SelectedItemIndex = value; } }
		[Browsable(true), SupportedInVisualDesigner, RefreshProperties(RefreshProperties.Repaint), DefaultValue(""), Description("Returns or sets the ID of the item to be selected.")]
		public string SelectedItemId { get { return this.AsRibbon.SelectedItemId; } set { this.AsRibbon.SelectedItemId = value; } }
		[Browsable(true), SupportedInVisualDesigner, DefaultValue(true), Description("True if the control is enabled.")]
		public new bool Enabled { get { return this.AsRibbon.Enabled; } set { this.AsRibbon.Enabled = value; } }
		[Browsable(true), SupportedInVisualDesigner, DefaultValue(true), Description("True if the control is visible.")]
		public new bool Visible { get { return this.AsRibbon.Visible; } set { this.AsRibbon.Visible = value; } }
		[Browsable(true), SupportedInVisualDesigner, Localizable(true), DefaultValue(""), Description("The text string shown when the user moves the mouse pointer over the control.")]
		public new string SuperTip { get { return this.AsRibbon.SuperTip; } set { this.AsRibbon.SuperTip = value; } }
		[Browsable(true), SupportedInVisualDesigner, Localizable(true), DefaultValue(""), Description("The text string shown when the user moves the mouse pointer over the control.")]
		public new string ScreenTip { get { return this.AsRibbon.ScreenTip; } set { this.AsRibbon.ScreenTip = value; } }
		[Browsable(true), SupportedInVisualDesigner, Localizable(true), DefaultValue(""), Description("Returns or sets a string value indicating the key or key combination to be pressed on the keyboard in order to access the control.")]
		public new string KeyTip { get { return this.AsRibbon.KeyTip; } set { this.AsRibbon.KeyTip = value; } }

		/// <summary>
		/// Element name used for this drop-down in the ribbon XML.
		/// </summary>
		protected override string GetXmlType()
		{
			return "customDropDown";
		}

		/// <summary>
		/// Stores the selected id and index before checking for handlers, so they are updated even
		/// when nobody is subscribed or a call is nested. A handler exception is wrapped and
		/// reported through the module's DoError instead of being thrown back, and inUse is cleared
		/// in finally so later actions still fire.
		/// </summary>
		protected override void DoInternalAction(ADXRibbonOnActionEventArgs e)
		{
			this.selectedId = e.SelectedId;
			this.selectedIndex = e.SelectedIndex;
			if (this.OnAction != null && !this.inUse)
			{
				this.inUse = true;
				try
				{
					this.OnAction(this, e.Control, e.SelectedId, e.SelectedIndex);
				}
				catch (Exception ex)
				{
					AsRibbon.ADXModule.DoError(this, ADXExternalException.Wrap(ex));
				}
				finally
				{
					this.inUse = false;
				}
			}
		}

		/// <summary>
		/// Writes one of two attribute sets. When IdMso is set, the built-in control is referenced
		/// with literal values. Otherwise a custom id and callback names are written. Both paths
		/// then add one insert position, imageMso and the getVisible callback.
		/// </summary>
		protected override SortedList GetAttributes()
		{
			SortedList lst = new SortedList();
			var comp = this.AsRibbon as IADXRibbonComponent;
			if (this.IdMso != String.Empty)
			{
				lst["idMso"] = comp.IdMso;
				// If the owning container is itself a built-in control, only idMso is written and
				// the method returns early, skipping the insert, imageMso and getVisible entries.
				if (!String.Empty.Equals(this.AsRibbon.Collection.Owner.AsRibbon.IdMso))
					return lst;
				// For a built-in control, showImage is "true" only when an ImageMso is given.
				if (comp.ImageMso != String.Empty)
					lst["showImage"] = "true";
				else 
					lst["showImage"] = "false";
				if (comp.KeyTip != String.Empty)
					lst["keytip"] = comp.KeyTip;
				if (comp.Caption != String.Empty)
					lst["label"] = comp.Caption;
				if (comp.SuperTip != String.Empty)
					lst["supertip"] = comp.SuperTip;
				if (comp.ScreenTip != String.Empty)
					lst["screentip"] = comp.ScreenTip;
				// showLabel and enabled are always written, as the strings "true" or "false".
				lst["showLabel"] = comp.ShowCaption ? "true" : "false";
				lst["enabled"] = comp.Enabled ? "true" : "false";
			}
			else
			{
				// The id is chosen in this order. A non-empty module Namespace gives idQ
				// "default:" plus Id. Otherwise a non-zero unique id is appended, so Id "dd1" with
				// unique id 3 gives "dd1_adx_context_menu_3". Otherwise the plain Id is used.
				if (comp.ADXModule.Namespace != String.Empty)
					lst["idQ"] = "default:" + comp.Id;
				else if (this.GetUniqueId() != 0)
					lst["id"] = comp.Id + "_adx_context_menu_" + this.GetUniqueId().ToString();
				else
					lst["id"] = comp.Id;
				// getImage is added only for an image index of 0 or more, while getShowImage is
				// always added.
				if (comp.Image >= 0)
					lst["getImage"] = "getImage_Callback";
				lst["getShowImage"] = "getShowImage_Callback";
				lst["getKeytip"] = "getKeytip_Callback";
				lst["getLabel"] = "getLabel_Callback";
				lst["getSupertip"] = "getSuperTip_Callback";
				lst["getScreentip"] = "getScreenTip_Callback";
				lst["getShowLabel"] = "getShowLabel_Callback";
				lst["getEnabled"] = "getEnabled_Callback";
				lst["getItemCount"] = "getItemCount_Callback";
				lst["getItemID"] = "getItemID_Callback";
				lst["getItemImage"] = "getItemImage_Callback";
				lst["getItemLabel"] = "getItemLabel_Callback";
				lst["getItemScreentip"] = "getItemScreenTip_Callback";
				lst["getItemSupertip"] = "getItemSuperTip_Callback";
				// The selected index takes precedence over the selected ID. With index -1 and an
				// empty ID, neither callback is written.
				if (this.SelectedItemIndex > -1)
					lst["getSelectedItemIndex"] = "getSelectedItemIndex_Callback";
				else if (String.Empty != this.SelectedItemId)
					lst["getSelectedItemID"] = "getSelectedItemId_Callback";
				lst["onAction"] = "onActionSelected_Callback";
				lst["showItemLabel"] = this.showItemCaption ? "true" : "false";
			}
			// At most one insert position is written, checked in this order: after a built-in id,
			// after a custom id, before a built-in id, before a custom id.
			if (comp.InsertAfterIdMso != String.Empty)
				lst["insertAfterMso"] = comp.InsertAfterIdMso;
			else if (comp.InsertAfterId != String.Empty)
				lst["insertAfterQ"] = comp.InsertAfterId;
			else if (comp.InsertBeforeIdMso != String.Empty)
				lst["insertBeforeMso"] = comp.InsertBeforeIdMso;
			else if (comp.InsertBeforeId != String.Empty)
				lst["insertBeforeQ"] = comp.InsertBeforeId;
			// imageMso is written in both branches whenever it is set.
			if (comp.ImageMso != String.Empty)
				lst["imageMso"] = comp.ImageMso;
			lst["getVisible"] = "getVisible_Callback";
			return lst;
		}

		/// <summary>
		/// Uses the same root lookup as an item, so this control also needs an owning collection.
		/// </summary>
		protected override ADXRibbonCustomControl GetRoot()
		{ return this.AsRibbon.Collection.Owner.AsRibbon.Root; }
		protected override ADXRibbonControlCollection GetControls()
		{ return null; }
		protected override ADXRibbonControlCollection GetFirstColumn()
		{ return null; }
		protected override ADXRibbonControlCollection GetSecondColumn()
		{ return null; }
		protected override ADXRibbonControlCollection GetPrimaryItem()
		{ return null; }
		protected override ADXRibbonControlCollection GetTopItems()
		{ return null; }
		protected override ADXRibbonControlCollection GetBottomItems()
		{ return null; }
		/// <summary>
		/// Only the Items collection is reported as children of this control.
		/// </summary>
		protected override ADXRibbonControlCollection GetItems()
		{ return this.items; }
	}
	#endregion

	#region ADXRibbonDropDown
	/// <summary>
	/// Drop-down whose collections accept items and buttons. It adds a Controls collection whose
	/// restriction value comes from collectionRestricted.
	/// </summary>
	[DesignTimeVisible(false), ToolboxItem(false), ComVisible(false), DefaultEvent("OnAction")]
	public class ADXRibbonDropDown : ADXRibbonCustomDropDown
	{
		private bool disposed = false;
		private System.ComponentModel.Container components = null;
		private ADXRibbonControlCollection controls;
		/// <summary>
		/// Passed to the Controls collection and also returned by GetControlsRestricted, so both
		/// see the same value, 16.
		/// </summary>
		private int collectionRestricted = 16;
		private string sizeString = string.Empty;
		/// <summary>
		/// Returned for any collection name, so Items and Controls accept the same two types.
		/// </summary>
		private System.Type[] allowedTypes = new System.Type[] { typeof(ADXRibbonItem), typeof(ADXRibbonButton) };

		public event ObroVik.MSO.ADXRibbonItemPropertyChanging_EventHandler ItemPropertyChanging;

		public ADXRibbonDropDown(IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		public ADXRibbonDropDown()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Disposes Controls here. Items is disposed by the base Dispose call that follows.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && !disposed)
			{
				disposed = true;
				this.controls.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Runs after the base constructor has created items, so the subscriptions below have a
		/// collection to attach to.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.controls = new ADXRibbonControlCollection(this, collectionRestricted, "Controls");
			this.items.OnCollectionChanged += new ObroVik.MSO.ADXRibbonControlCollection.ADXOnCollectionChanged_EventHandler(this.CollectionChanged);
			this.items.OnEndUpdate += new EventHandler(this.Updated);
		}

		/// <summary>
		/// Written as the sizeString attribute only for custom drop-downs.
		/// </summary>
		[Browsable(true), SupportedInVisualDesigner, DefaultValue(""), Localizable(true), Description("A string, such as 'wwwwwwwwww', that determines the size of the control.")]
		public string SizeString { get { return this.sizeString; } set { this.sizeString = value; } }
		/// <summary>
		/// Hidden from the property grid, but its contents are still serialized by the designer.
		/// </summary>
		[Browsable(false), SupportedInVisualDesigner, DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("Controls of the ribbon drop down.")]
		public ADXRibbonControlCollection Controls { get { return this.controls; } set { this.controls = value; } }

		/// <summary>
		/// Same rule as the combo box: "control" for a built-in id outside the designer, otherwise
		/// "dropDown".
		/// </summary>
		protected override string GetXmlType()
		{
			if (this.IdMso != String.Empty && !DesignMode)
				return "control";
			else
				return "dropDown";
		}

		/// <summary>
		/// Adds sizeString to the attribute list built by ADXRibbonCustomDropDown, only when Id is
		/// set, IdMso is empty and the string is non-empty.
		/// </summary>
		protected override SortedList GetAttributes()
		{
			SortedList lst = base.GetAttributes();
			var comp = this.AsRibbon;
			if (this.Id != String.Empty && this.IdMso == String.Empty && this.sizeString != String.Empty)
				lst["sizeString"] = this.sizeString;
			return lst;
		}

		protected override ADXRibbonControlCollection GetControls()
		{
			return this.controls;
		}

		/// <summary>
		/// Reports the same restriction value that was passed to the Controls collection.
		/// </summary>
		protected override int GetControlsRestricted()
		{
			return this.collectionRestricted;
		}

		internal override System.Type[] GetAllowedTypes(string collectionName)
		{
			return this.allowedTypes;
		}

		/// <summary>
		/// Index, value and action are ignored, so any change to Items invalidates the control.
		/// </summary>
		private void CollectionChanged(int index, object value, ADXRibbonControlCollection.Action action)
		{
			this.Invalidate();
		}

		/// <summary>
		/// Called when a batch update of Items ends, and invalidates the control.
		/// </summary>
		private void Updated(Object sender, EventArgs e)
		{
			this.Invalidate();
		}

		/// <summary>
		/// Same by-reference replacement as in the combo box: the value changes only when a handler
		/// stores a different object in args.Value.
		/// </summary>
		internal void FireItemPropertyChanging(ADXRibbonControlPropertyType propertyType, ref object value, object context, int index)
		{
			if (this.ItemPropertyChanging != null)
			{
				ADXRibbonItemPropertyChangingEventArgs args = new ADXRibbonItemPropertyChangingEventArgs(propertyType, value, context, index);
				this.ItemPropertyChanging(this, args);
				if (value != args.Value)
					value = args.Value;
			}
		}
	}
	#endregion
}
