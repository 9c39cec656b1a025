/*
 * Defines a ribbon tab, whose child collection accepts only ADXRibbonGroup instances.
 * GetAttributes builds the attribute list of a "tab" element in one of three forms: fixed values
 * in the shared namespace, a reference to a built-in tab by IdMso, or a custom tab whose
 * visibility, key tip and label are named as callbacks. The tab reports itself as root, and
 * Activate asks the module at run time to switch to the tab by its Id, reporting failures through
 * the module's DoError.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Collections;
using System.Drawing;
namespace ObroVik.MSO
{
	/// <summary>
	/// Sealed, so the three attribute forms and the self-root cannot be changed by a subclass. It
	/// stores only Shared and the child collection; the other properties forward to the interface
	/// view.
	/// </summary>
	[
	ToolboxItem(false)
	, ComVisible(false)
	, DesignTimeVisible(true)
	, ToolboxBitmap(typeof(ADXRibbonTab), "RibbonTab.bmp")
	]
	public sealed class ADXRibbonTab : ADXRibbonCustomControl
	{
		#region private vars
		private bool disposed = false;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Created in InitializeComponent with this tab as owner, exposed through Controls and
		/// GetControls, and disposed with the tab.
		/// </summary>
		private ADXRibbonControlCollection controls = null;
		/// <summary>
		/// Chooses the fixed-value shared form in GetAttributes over the callback-driven default
		/// forms.
		/// </summary>
		private bool shared = false;
		/// <summary>
		/// Maximum child count passed to the collection and also returned by GetControlsRestricted.
		/// </summary>
		private int collectionRestricted = 1000;
		/// <summary>
		/// Groups are the only child type; GetAllowedTypes returns this array for any collection
		/// name.
		/// </summary>
		private System.Type[] allowedTypes = new System.Type[] {
																   typeof(ObroVik.MSO.ADXRibbonGroup)};
		#endregion

		#region Designer
		/// <summary>
		/// Registers with the designer container before initialising; a null container throws
		/// before InitializeComponent runs.
		/// </summary>
		public ADXRibbonTab(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			this.InitializeComponent();
		}

		public ADXRibbonTab()
		{
			this.InitializeComponent();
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

		/// <summary>
		/// Stored through the interface view; GetAttributes in this class does not write it.
		/// </summary>
		[
		Description("The contextual tab set the tab will be shown for."),
		Editor("ObroVik.Design.ADXRibbonContextEditor, ObroVik.Design.2005", typeof(System.Drawing.Design.UITypeEditor)),
		TypeConverter("ObroVik.Design.ADXRibbonContextConverter, ObroVik.Design.2005"),
		DefaultValue(""),
		Browsable(true)
		]
		public string Context
		{
			get
			{
				return ((IADXRibbonComponent)this).Context;
			}
			set
			{
				((IADXRibbonComponent)this).Context = value;
			}
		}

		[
		Description("Controls of the ribbon tab."),
		SupportedInVisualDesigner,
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Editor("ObroVik.Design.ADXRibbonCollectionEditor, ObroVik.Design.2005", typeof(System.Drawing.Design.UITypeEditor)),
		TypeConverter("ObroVik.Design.ADXRibbonControlCollectionConverter, ObroVik.Design.2005"),
		Browsable(true)
		]
		public ADXRibbonControlCollection Controls
		{
			get
			{
				return this.controls;
			}
			// Assigning a new collection changes what GetControls returns and what Dispose
			// releases; the old one is not disposed here.
			set
			{
				this.controls = value;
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
			return "tab";
		}
		protected override SortedList GetAttributes()
		{
			SortedList res = new SortedList();
			IADXRibbonComponent ribbonComponent = ((IADXRibbonComponent)this);
			// Shared tabs write visible as a fixed literal from the current Visible value, instead
			// of the getVisible callback.
			if (this.shared)
			{
				res["visible"] = this.Visible ? "true" : "false";
                // With a module namespace set, Id becomes idQ with the shared: prefix, for example
                // "tabMain" to "shared:tabMain"; otherwise it is written plainly as id.
                if (ribbonComponent.ADXModule.Namespace != string.Empty)
                    res["idQ"] = "shared:" + ribbonComponent.Id;
                else
				    res["id"]	= ribbonComponent.Id;
				// Only the first non-empty position is written, in the order InsertAfterIdMso,
				// InsertAfterId, InsertBeforeIdMso, InsertBeforeId.
				if (this.InsertAfterIdMso != string.Empty)
					res["insertAfterMso"] = this.InsertAfterIdMso;
				else if (this.InsertAfterId != string.Empty)
					res["insertAfterQ"] = this.InsertAfterId;
				else if (this.InsertBeforeIdMso != string.Empty)
					res["insertBeforeMso"] = this.InsertBeforeIdMso;
				else if (this.InsertBeforeId != string.Empty)
					res["insertBeforeQ"] = this.InsertBeforeId;
				// Empty values are skipped. Unlike a shared group, a shared tab writes no supertip
				// or screentip.
				if (this.KeyTip != string.Empty)
					res["keytip"] = this.KeyTip;
				if (this.Caption != string.Empty)
					res["label"] = this.Caption;
			}
			else if (this.IdMso != string.Empty)
			{
				// A non-shared tab with IdMso set only references the built-in tab: idMso plus
				// getVisible, with Id, position, key tip and caption ignored.
				res["idMso"] = ribbonComponent.IdMso;
				res["getVisible"] = "getVisible_Callback";
			}
			else
			{
				// Custom tab: visibility comes from a callback, and the id takes the default:
				// prefix when the module has a namespace.
				res["getVisible"] = "getVisible_Callback";
                if (ribbonComponent.ADXModule.Namespace != string.Empty)
                    res["idQ"] = "default:" + ribbonComponent.Id;
                else
				    res["id"] = ribbonComponent.Id;
				// Same position precedence as the shared branch, so at most one insert attribute
				// is written.
				if (this.InsertAfterIdMso != string.Empty)
					res["insertAfterMso"] = this.InsertAfterIdMso;
				else if (this.InsertAfterId != string.Empty)
					res["insertAfterQ"] = this.InsertAfterId;
				else if (this.InsertBeforeIdMso != string.Empty)
					res["insertBeforeMso"] = this.InsertBeforeIdMso;
				else if (this.InsertBeforeId != string.Empty)
					res["insertBeforeQ"] = this.InsertBeforeId;
				// Key tip and label are named as callbacks, and no image or tip attributes are
				// written for a tab.
				res["getKeytip"] = "getKeytip_Callback";
				res["getLabel"] = "getLabel_Callback";
			}
			return res;
		}
		protected override ADXRibbonCustomControl GetRoot()
		{
			// A tab is the root of its own tree, so it returns itself.
			return this;
		}
		protected override int GetControlsRestricted()
		{
			return this.collectionRestricted;
		}
		/// <summary>
		/// collectionName is ignored because the tab has a single child collection.
		/// </summary>
		internal override Type[] GetAllowedTypes(string collectionName)
		{
			return this.allowedTypes;
		}
		#endregion

		#region Ribbon Methods
		/// <summary>
		/// Activates the Tab at run time.
		/// </summary>
		[
		Browsable(false),
		Description("")
		]
		public void Activate()
		{
			// Does nothing when the tab has no ribbon view or module to call.
			if(this.AsRibbon != null && this.AsRibbon.ADXModule != null)
			{
				try
				{
					// The tab is identified to the module by Id, not IdMso.
					this.AsRibbon.ADXModule.ActivateRibbonTab(this.Id);
				}
				catch(System.Exception ex)
				{
					// Failures go to DoError with the original exception and are not thrown to the
					// caller.
					this.AsRibbon.ADXModule.DoError(this, ex);
				}
			}
		}
		#endregion
	}
}
