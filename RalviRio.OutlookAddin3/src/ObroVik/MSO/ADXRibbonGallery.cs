/*
 * Defines a Ribbon gallery control that holds item and button children and emits gallery markup.
 * Rows and Columns are kept on the gallery itself, while the other properties are read from and
 * written to AsRibbon. GetXmlType and GetAttributes change their output depending on whether the
 * gallery is custom (Id) or built-in (IdMso), and on where it sits. FireItemPropertyChanging lets
 * subscribers replace an item property value through its ref parameter.
 */
using System;
using System.ComponentModel;
using System.Collections;

namespace ObroVik.MSO
{
	[DesignTimeVisible(false), System.Runtime.InteropServices.ComVisible(false), ToolboxItem(false)]
	public class ADXRibbonGallery : ADXRibbonCustomDropDown
	{
		private bool disposed = false;
		private System.ComponentModel.Container components;
		private ADXRibbonControlCollection controls;
		public event ADXRibbonItemPropertyChanging_EventHandler ItemPropertyChanging;
		/// <summary>
		/// Passed to the Controls collection constructor and returned unchanged by
		/// GetControlsRestricted.
		/// </summary>
		private int collectionRestricted = 16;

		/// <summary>
		/// Kept locally rather than on AsRibbon, with no range check; 0 or negative values are
		/// written out as they are.
		/// </summary>
		private int rows = 1;
		private int columns = 1;

		public ADXRibbonGallery(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
		}

		public ADXRibbonGallery()
		{
			///
			/// This call is required by the Windows.Forms Designer.
			///
			InitializeComponent();
		}


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (disposed == false)
				{
					disposed = true;
					// Disposes the child collection once, on the first disposing call.
					controls.Dispose();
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
			components = new System.ComponentModel.Container();
			controls = new ADXRibbonControlCollection(this, collectionRestricted, "Controls");
		}
		#endregion

		[SupportedInVisualDesigner(), Browsable(true), Description("The description of the control."), DefaultValue(""), Localizable(true)]
		public string Description
		{
			get {return AsRibbon.Description;}
			set {AsRibbon.Description = value;}
		}

		[SupportedInVisualDesigner(), Browsable(true), DefaultValue(1), Description("The number of rows to display in the gallery.")]
		public int Rows
		{
			get {return this.rows;}
			set {this.rows = value;}
		}

		[SupportedInVisualDesigner(), Browsable(true), Description("The number of columns to display in the gallery."), DefaultValue(1)]
		public int Columns
		{
			get {return this.columns;}
			set {this.columns = value;}
		}

		[SupportedInVisualDesigner(), Browsable(true), DefaultValue(-1), Description("The height of items, in pixels.")]
		public int ItemHeight
		{
			get {return AsRibbon.ItemHeight;}
			set {AsRibbon.ItemHeight = value;}
		}

		[SupportedInVisualDesigner(), Browsable(true), DefaultValue(-1), Description("The width of items, in pixels.")]
		public int ItemWidth
		{
			get {return AsRibbon.ItemWidth;}
			set {AsRibbon.ItemWidth = value;}
		}
				
		[SupportedInVisualDesigner(), Browsable(true), DefaultValue(ADXRibbonXControlSize.Regular), Description("Returns or sets the size of the control.")]
		public ADXRibbonXControlSize Size
		{
			get {return AsRibbon.Size;}
			set {AsRibbon.Size = value;}
		}		

		/// <summary>
		/// Content serialization makes the designer save the items inside the collection, not just
		/// a reference to it.
		/// </summary>
		[SupportedInVisualDesigner(), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false), Description("Controls of the ribbon gallery.")]
		public ADXRibbonControlCollection Controls
		{
			get {return this.controls;}
			set {this.controls = value;}
		}		

		protected override string GetXmlType()
		{
			// A built-in gallery becomes a plain "control" element only at run time; in the
			// designer it stays "gallery".
			if (this.IdMso != string.Empty && !this.DesignMode)
				return "control";
			else
				return "gallery";
		}

		protected override SortedList GetAttributes()
		{
			SortedList attributes = base.GetAttributes();
			IADXRibbonComponent asRibbonComponent = AsRibbon;

			// Custom-gallery branch, e.g. rows 2 and columns 3 give "2" and "3". If both Id and
			// IdMso are empty, neither branch runs and only the base attributes are returned.
			if (this.Id != string.Empty && this.IdMso == string.Empty)
			{
				attributes["rows"] = this.rows.ToString();
				attributes["columns"] = this.columns.ToString();
				attributes["invalidateContentOnDrop"] = "true";
				attributes["getItemHeight"] = "getItemHeight_Callback";
				attributes["getItemWidth"] = "getItemWidth_Callback";

				// getSize is added only when the owner is not a menu or button group and the root
				// is not an Office menu or context menu.
				if (!((asRibbonComponent.Collection.Owner is ADXRibbonMenu) || (asRibbonComponent.Collection.Owner is ADXRibbonButtonGroup) ||
					(this.GetRoot() is ADXRibbonOfficeMenu) || 
					(this.GetRoot() is ADXRibbonContextMenu)))
				{
					attributes["getSize"] = "getSize_Callback";
				}
			}
			else if (this.IdMso != string.Empty)
			{
				if (!((asRibbonComponent.Collection.Owner is ADXRibbonMenu) || (asRibbonComponent.Collection.Owner is ADXRibbonButtonGroup) ||
					(this.GetRoot() is ADXRibbonOfficeMenu) || 
					(this.GetRoot() is ADXRibbonContextMenu)))
				{
					// A built-in gallery gets a fixed size: Large gives "large", and any other
					// size gives "normal".
					attributes["size"] = (asRibbonComponent.Size == ADXRibbonXControlSize.Large) ? "large" : "normal";
				}
			}
			return attributes;
		}

		protected override ADXRibbonControlCollection GetControls()
		{
			return this.controls;
		}

		protected override int GetControlsRestricted()
		{
			return this.collectionRestricted;
		}

		/// <summary>
		/// The same array is returned for every collection name, because GetAllowedTypes ignores
		/// its argument.
		/// </summary>
		private Type[] allowedTypes = new Type[] {
				typeof(ADXRibbonItem),
				typeof(ADXRibbonButton)
											};
		internal override Type[] GetAllowedTypes(string collectionName)
		{
			return this.allowedTypes;
		}
		/// <summary>
		/// The event args are built from the current value; after the handlers run, a different
		/// Value object is written back through ref. Because the comparison uses object references,
		/// an equal but newly boxed value is also copied. With no subscribers, value is left as it
		/// is.
		/// </summary>
		internal void FireItemPropertyChanging(ADXRibbonControlPropertyType propertyType, ref object value, object context, int index)
		{
			if (this.ItemPropertyChanging != null)
			{
				ADXRibbonItemPropertyChangingEventArgs eventArgs = new ADXRibbonItemPropertyChangingEventArgs(propertyType, value, context, index);
				this.ItemPropertyChanging(this, eventArgs);
				if (value != eventArgs.Value)
					value = eventArgs.Value;
			}
		}
	}
}
