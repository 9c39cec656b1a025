/*
 * Defines two Backstage View container controls that keep their settings on the shared AsRibbon
 * component and turn them into the attributes of a Ribbon XML element. ADXBackstageGroup holds
 * three child collections (PrimaryItem, TopItems, BottomItems) and emits a "group" element.
 * ADXBackstageTaskGroup holds one Controls collection and emits a "taskGroup" element with an
 * allowedTaskSizes value. In both, GetAttributes writes literal attributes when IdMso is set and
 * named callback attributes otherwise, then adds at most one insert-position attribute.
 * GetAllowedTypes tells each named child collection which control types it may accept, and GetRoot
 * walks up through the owning collection to the root control.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

using ObroVik.MSO;
using ObroVik.Projects.Common;

namespace ObroVik.MSO
{
	/// <summary>
	/// Represents a group of controls in a Backstage View.
	/// </summary>
	[DesignTimeVisible(false)]
	[ToolboxItem(false)]
	[ComVisible(false)]
	public class ADXBackstageGroup : ADXRibbonCustomControl
	{
		/// <summary>
		/// Set on the first disposing call, so the child collections are disposed once even if
		/// Dispose runs again.
		/// </summary>
		private bool disposed;
		private System.ComponentModel.Container components;
		/// <summary>
		/// Created with a count of 1 in InitializeComponent, where TopItems and BottomItems get
		/// collectionRestricted, and its accepted types depend on what it already holds (see
		/// GetAllowedTypes).
		/// </summary>
		private ADXRibbonControlCollection primaryItem;
		private ADXRibbonControlCollection topItems;
		private ADXRibbonControlCollection bottomItems;		
		/// <summary>
		/// Passed to the TopItems and BottomItems collections and returned by
		/// GetControlsRestricted; PrimaryItem is built with 1 instead.
		/// </summary>
		private int collectionRestricted = 1000;
		/// <summary>
		/// The three PrimaryItem type sets: menu only, regular button only, and either one;
		/// GetAllowedTypes picks one by the type of the item already present.
		/// </summary>
		private Type[] allowedPrimaryItemTypes1 = new Type[] { typeof(ADXBackstagePrimaryMenu) };
		private Type[] allowedPrimaryItemTypes2 = new Type[] { typeof(ADXBackstageRegularButton) };
		private Type[] allowedPrimaryItemTypes3 = new Type[] { typeof(ADXBackstagePrimaryMenu), 
															  typeof(ADXBackstageRegularButton) };
		/// <summary>
		/// The eleven child types accepted by both TopItems and BottomItems.
		/// </summary>
		private Type[] allowedTopBottomItemsTypes = new Type[] { typeof(ADXBackstageCheckBox), 
															  typeof(ADXBackstageGroupButton), 
															  typeof(ADXBackstageEditBox),
															  typeof(ADXBackstageComboBox), 
															  typeof(ADXBackstageDropDown), 
															  typeof(ADXBackstageRadioGroup),
															  typeof(ADXBackstageHyperlink), 
															  typeof(ADXBackstageLabelControl), 
															  typeof(ADXBackstageImageControl),
															  typeof(ADXBackstageGroupBox), 
															  typeof(ADXBackstageLayoutContainer)};
		/// <summary>
		/// Adds this group to the given container first, then creates the child collections, so the
		/// container argument must not be null.
		/// </summary>
		public ADXBackstageGroup(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			this.InitializeComponent();
		}
		public ADXBackstageGroup()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The flag makes the child-collection step run once: a second Dispose(true) skips it but
		/// still reaches base.Dispose. It disposes whatever collections the properties hold at that
		/// moment, including ones assigned through the setters.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && !this.disposed)
			{
				this.disposed = true;
				this.primaryItem.Dispose();
				this.topItems.Dispose();
				this.bottomItems.Dispose();				
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// The collection names passed here are the same strings GetAllowedTypes compares against,
		/// so renaming one here without the other makes that collection get null from
		/// GetAllowedTypes.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();

			this.primaryItem = new ADXRibbonControlCollection(this, 1, "PrimaryItem");
			this.topItems = new ADXRibbonControlCollection(this, this.collectionRestricted, "TopItems");
			this.bottomItems = new ADXRibbonControlCollection(this, this.collectionRestricted, "BottomItems");
		}
		#endregion

		#region  ADXBackstageGroup Properties
		/// <summary>
		/// Like the other simple properties below, this stores nothing on the group itself; reads
		/// and writes go straight to the AsRibbon component, which GetAttributes reads back.
		/// </summary>
		[SupportedInVisualDesigner]
		[Description("Ribbon types for which the Ribbon control will be shown.")]
		[Browsable(true)]
		[DefaultValue(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrExcelWorkbook | ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation)]
		[TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005")]
		[Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public ADXRibbons Ribbons
		{
			get
			{
				return this.AsRibbon.Ribbons;
			}
			set
			{
				this.AsRibbon.Ribbons = value;
			}
		}	

		/// <summary>
		/// Serialized by content, so the designer writes the collection's items rather than a new
		/// collection; a collection assigned through the setter becomes the one GetPrimaryItem
		/// returns and Dispose disposes.
		/// </summary>
		[SupportedInVisualDesigner]
		[Description("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		[Editor("ObroVik.Design.ADXRibbonCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[TypeConverter("ObroVik.Design.ADXRibbonControlCollectionConverter, ObroVik.Design.2005")]
		public ADXRibbonControlCollection PrimaryItem
		{
			get
			{
				return this.primaryItem;
			}
			set
			{
				this.primaryItem = value;
			}
		}	
	
		[SupportedInVisualDesigner]
		[Description("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		[Editor("ObroVik.Design.ADXRibbonCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[TypeConverter("ObroVik.Design.ADXRibbonControlCollectionConverter, ObroVik.Design.2005")]
		public ADXRibbonControlCollection TopItems
		{
			get
			{
				return this.topItems;
			}
			set
			{
				this.topItems = value;
			}
		}	
	
		[SupportedInVisualDesigner]
		[Description("")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		[Editor("ObroVik.Design.ADXRibbonCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[TypeConverter("ObroVik.Design.ADXRibbonControlCollectionConverter, ObroVik.Design.2005")]
		public ADXRibbonControlCollection BottomItems
		{
			get
			{
				return this.bottomItems;
			}
			set
			{
				this.bottomItems = value;
			}
		}	
	
		[SupportedInVisualDesigner]
		[Description("A string value representing the control's Id.")]
		[Browsable(true)]
		[DefaultValue("")]
		public string Id
		{
			get
			{
				return this.AsRibbon.Id;
			}
			set
			{
				this.AsRibbon.Id = value;
			}
		}	

		/// <summary>
		/// A non-empty value switches GetAttributes to the built-in form: literal label,
		/// visibility, helper text, caption and style attributes instead of callback names.
		/// </summary>
		[SupportedInVisualDesigner]
		[Description("A string value representing the Id of a built-in Ribbon control.")]
		[Browsable(true)]
		[DefaultValue("")]
		public string IdMso
		{
			get
			{
				return this.AsRibbon.IdMso;
			}
			set
			{
				this.AsRibbon.IdMso = value;
			}
		}	
	
		/// <summary>
		/// The four Insert* properties are independent, but GetAttributes writes only the first
		/// non-empty one in the order InsertAfterIdMso, InsertAfterId, InsertBeforeIdMso,
		/// InsertBeforeId.
		/// </summary>
		[SupportedInVisualDesigner]
		[Description("The control will be inserted after a built-in Ribbon control identified by the IdMso specified in this property.")]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue("")]
		public string InsertAfterIdMso
		{
			get
			{
				return this.AsRibbon.InsertAfterIdMso;
			}
			set
			{
				this.AsRibbon.InsertAfterIdMso = value;
			}
		}	
	
		[SupportedInVisualDesigner]
		[Description("The control will be inserted after a custom Ribbon control identified by the Id specified in this property.")]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue("")]
		public string InsertAfterId
		{
			get
			{
				return this.AsRibbon.InsertAfterId;
			}
			set
			{
				this.AsRibbon.InsertAfterId = value;
			}
		}	
	
		[SupportedInVisualDesigner]
		[Description("The control will be inserted before a built-in Ribbon control identified by the IdMso specified in this property.")]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue("")]
		public string InsertBeforeIdMso
		{
			get
			{
				return this.AsRibbon.InsertBeforeIdMso;
			}
			set
			{
				this.AsRibbon.InsertBeforeIdMso = value;
			}
		}	
	
		[SupportedInVisualDesigner]
		[Description("The control will be inserted before a custom Ribbon control identified by the Id specified in this property.")]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue("")]
		public string InsertBeforeId
		{
			get
			{
				return this.AsRibbon.InsertBeforeId;
			}
			set
			{
				this.AsRibbon.InsertBeforeId = value;
			}
		}	

		/// <summary>
		/// Emitted as a label attribute only in the IdMso form and only when non-empty; custom
		/// groups emit the getLabel callback name instead.
		/// </summary>
		[SupportedInVisualDesigner]
		[Description("The caption string of the control.")]
		[Browsable(true)]
		[DefaultValue("")]
		[Localizable(true)]
		public string Caption
		{
			get
			{
				return this.AsRibbon.Caption;
			}
			set
			{
				this.AsRibbon.Caption = value;
			}
		}	

		[SupportedInVisualDesigner]
		[Description("True if the control is visible.")]
		[Browsable(true)]
		[DefaultValue(true)]
		public bool Visible
		{
			get
			{
				return this.AsRibbon.Visible;
			}
			set
			{
				this.AsRibbon.Visible = value;
			}
		}	
	
		[SupportedInVisualDesigner]
		[Description("Specifies additional text that explains the functionality of this Backstage control.")]
		[Browsable(true)]
		[DefaultValue("")]
		[Localizable(true)]
		public string HelperText
		{
			get
			{
				return this.AsRibbon.HelperText;
			}
			set
			{
				this.AsRibbon.HelperText = value;
			}
		}	
	
		[SupportedInVisualDesigner]
		[Description("True if the caption is visible.")]
		[Browsable(true)]
		[DefaultValue(true)]
		public bool ShowCaption
		{
			get
			{
				return this.AsRibbon.ShowCaption;
			}
			set
			{
				this.AsRibbon.ShowCaption = value;
			}
		}	
	
		/// <summary>
		/// Written as a literal style attribute only when IdMso is set; otherwise GetAttributes
		/// emits only the getStyle callback name.
		/// </summary>
		[SupportedInVisualDesigner]
		[Description("Specifies the visual style of this Backstage group control.")]
		[Browsable(true)]
		[DefaultValue(ADXBackstageGroupStyle.Normal)]
		public ADXBackstageGroupStyle Style
		{
			get
			{
				return this.AsRibbon.GroupStyle;
			}
			set
			{
				this.AsRibbon.GroupStyle = value;
			}
		}	
		#endregion

		#region Abstract Properties
		/// <summary>
		/// Element name used for this control's Ribbon XML.
		/// </summary>
		protected override string GetXmlType()
		{
			return "group";
		}

		/// <summary>
		/// Returns a key-ordered table of XML attribute names to string values. Example: IdMso
		/// empty, Id "grpTools" and a non-empty module namespace give idQ "default:grpTools" plus
		/// the five callback names; with IdMso set it gives idMso, visible, showLabel and style,
		/// plus label and helperText only when they are non-empty.
		/// </summary>
		protected override SortedList GetAttributes()
		{
			SortedList attributestable = new SortedList();
			IADXRibbonComponent item = this.AsRibbon;
			// Tests the property while the branch reads item.IdMso; both read the same AsRibbon
			// value.
			if (this.IdMso != String.Empty)
			{
				attributestable["idMso"] = item.IdMso;
				if (item.Caption != String.Empty)
				{
					attributestable["label"] = item.Caption;
				}
				attributestable["visible"] = item.Visible ? "true" : "false";
				if (item.HelperText != String.Empty)
				{
					attributestable["helperText"] = item.HelperText;
				}
				attributestable["showLabel"] = item.ShowCaption ? "true" : "false";

				// Only these three style values map to a string; any other value leaves the style
				// attribute out.
				switch (item.GroupStyle)
				{
					case ObroVik.MSO.ADXBackstageGroupStyle.Error:
						attributestable["style"] = "error";
						break;
					case ObroVik.MSO.ADXBackstageGroupStyle.Normal:
						attributestable["style"] = "normal";
						break;
					case ObroVik.MSO.ADXBackstageGroupStyle.Warning:
						attributestable["style"] = "warning";
						break;
				}
			}
			else
			{
				// With a module namespace the Id is written qualified under the default prefix,
				// e.g. Id "grpTools" becomes idQ "default:grpTools"; without one it is written as
				// a plain id.
				if (item.ADXModule.Namespace != String.Empty)
				{
					attributestable["idQ"] = "default:" + item.Id;
				}
				else
				{
					attributestable["id"] = item.Id;
				}
				// In the custom form the Caption, Visible, Style, HelperText and ShowCaption
				// values are not written; only the matching callback names are.
				attributestable["getLabel"] = "getLabel_Callback";
				attributestable["getVisible"] = "getVisible_Callback";
				attributestable["getStyle"] = "getStyle_Callback";
				attributestable["getHelperText"] = "getHelperText_Callback";
				attributestable["getShowLabel"] = "getShowLabel_Callback";
			}

			// Only one position attribute is written. Example: InsertAfterId "a" and
			// InsertBeforeIdMso "b" both set give insertAfterQ "a" and no insertBeforeMso. The Q
			// forms take the Id unchanged, without the default: prefix used for idQ.
			if (item.InsertAfterIdMso != String.Empty)
			{
				attributestable["insertAfterMso"] = item.InsertAfterIdMso;
			}
			else if (item.InsertAfterId != String.Empty)
			{
				attributestable["insertAfterQ"] = item.InsertAfterId;
			}
			else if (item.InsertBeforeIdMso != String.Empty)
			{
				attributestable["insertBeforeMso"] = item.InsertBeforeIdMso;
			}
			else if (item.InsertBeforeId != String.Empty)
			{
				attributestable["insertBeforeQ"] = item.InsertBeforeId;
			}

			return attributestable;
		}

		/// <summary>
		/// Walks up one level: the collection this group sits in, that collection's owner, and the
		/// owner's root. It needs the group to already be in a collection that has an owner.
		/// </summary>
		protected override ADXRibbonCustomControl GetRoot()
		{
			return this.AsRibbon.Collection.Owner.AsRibbon.Root;
		}

		/// <summary>
		/// A group exposes its children only through the PrimaryItem, TopItems and BottomItems
		/// slots; the Controls, column and Items slots return null.
		/// </summary>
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
			return this.primaryItem;
		}

		protected override ADXRibbonControlCollection GetTopItems()
		{
			return this.topItems;
		}

		protected override ADXRibbonControlCollection GetBottomItems()
		{
			return this.bottomItems;
		}

		protected override ADXRibbonControlCollection GetItems()
		{
			return null;
		}

		/// <summary>
		/// 1000 for groups; the PrimaryItem collection was created with its own count of 1.
		/// </summary>
		protected override int GetControlsRestricted()
		{
			return this.collectionRestricted;
		}

		/// <summary>
		/// Returns the types a named child collection accepts, or null for names it does not
		/// handle. PrimaryItem is narrowed by its first item: a primary menu there allows only
		/// menus, a regular button allows only regular buttons, and an empty collection (or a first
		/// item of any other type) allows both. Example: after an ADXBackstageRegularButton is
		/// added, the next call for PrimaryItem returns allowedPrimaryItemTypes2.
		/// </summary>
		internal override Type[] GetAllowedTypes(string collectionName)
		{
			if (Utilities.CompareADXStrings(collectionName, "PrimaryItem"))
			{
				bool hasPrimaryMenu = false;
				bool hasRegularButton = false;
				// Count is checked first, so item 0 is read only from a non-empty collection.
				if (this.PrimaryItem.Count > 0)
				{
					if (this.PrimaryItem[0] is ADXBackstagePrimaryMenu)
					{
						hasPrimaryMenu = true;
					}
					else if (this.PrimaryItem[0] is ADXBackstageRegularButton)
					{
						hasRegularButton = true;
					}
				}
				if (hasPrimaryMenu)
				{
					return this.allowedPrimaryItemTypes1;
				}
				else if (hasRegularButton)
				{
					return this.allowedPrimaryItemTypes2;
				}
				else
				{
					return this.allowedPrimaryItemTypes3;
				}
			}
			else if (Utilities.CompareADXStrings(collectionName, "TopItems") || 
					   Utilities.CompareADXStrings(collectionName, "BottomItems"))
			{
				return this.allowedTopBottomItemsTypes;
			}
			else
			{
				return null;
			}
		}
		#endregion
	}

	/// <summary>
	/// Represents a group of controls on the Task tab in a Backstage View.
	/// </summary>
	[DesignTimeVisible(false)]
	[ToolboxItem(false)]
	[ComVisible(false)]
	public class ADXBackstageTaskGroup : ADXRibbonCustomControl
	{
		/// <summary>
		/// Same once-only dispose flag as in ADXBackstageGroup.
		/// </summary>
		private bool disposed;
		private System.ComponentModel.Container components;
		private ADXRibbonControlCollection controls;		
		/// <summary>
		/// Passed to the Controls collection and returned by GetControlsRestricted.
		/// </summary>
		private int collectionRestricted = 100;
		/// <summary>
		/// Starts with all three sizes, which GetAllowedTaskSize writes as "largeMediumSmall".
		/// </summary>
		private ADXBackstageAllowedTaskSizes allowedTaskSizes = ADXBackstageAllowedTaskSizes.Small | 
																ADXBackstageAllowedTaskSizes.Medium | 
																ADXBackstageAllowedTaskSizes.Large;
		/// <summary>
		/// The only child type, returned whatever collection name is asked for.
		/// </summary>
		private Type[] allowedTypes = new Type[] { typeof(ADXBackstageTaskGroupCategory) };

		public ADXBackstageTaskGroup(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			this.InitializeComponent();
		}
		public ADXBackstageTaskGroup()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Guarded by the flag so the Controls collection is disposed once; base.Dispose runs on
		/// every call.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && !this.disposed)
			{
				this.disposed = true;
				this.controls.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Controls is the single child collection; GetAllowedTypes here does not compare its name.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.controls = new ADXRibbonControlCollection(this, this.collectionRestricted, "Controls");
		}
		#endregion

		#region  ADXBackstageTaskGroup Properties
		[SupportedInVisualDesigner]
		[Description("Ribbon types for which the Ribbon control will be shown.")]
		[Browsable(true)]
		[DefaultValue(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrExcelWorkbook | ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation)]
		[TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005")]
		[Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public ADXRibbons Ribbons
		{
			get
			{
				return this.AsRibbon.Ribbons;
			}
			set
			{
				this.AsRibbon.Ribbons = value;
			}
		}	

		/// <summary>
		/// Used only when IdMso is empty, as id or as namespace-qualified idQ depending on the
		/// module namespace.
		/// </summary>
		[SupportedInVisualDesigner]
		[Description("A string value representing the control's Id.")]
		[Browsable(true)]
		[DefaultValue("")]
		public string Id
		{
			get
			{
				return this.AsRibbon.Id;
			}
			set
			{
				this.AsRibbon.Id = value;
			}
		}	

		[SupportedInVisualDesigner]
		[Description("A string value representing the Id of a built-in Ribbon control.")]
		[Browsable(true)]
		[DefaultValue("")]
		public string IdMso
		{
			get
			{
				return this.AsRibbon.IdMso;
			}
			set
			{
				this.AsRibbon.IdMso = value;
			}
		}	

		[SupportedInVisualDesigner]
		[Description("The control will be inserted after a built-in Ribbon control identified by the IdMso specified in this property.")]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]		
		[DefaultValue("")]
		public string InsertAfterIdMso
		{
			get
			{
				return this.AsRibbon.InsertAfterIdMso;
			}
			set
			{
				this.AsRibbon.InsertAfterIdMso = value;
			}
		}	

		[SupportedInVisualDesigner]
		[Description("The control will be inserted after a custom Ribbon control identified by the Id specified in this property.")]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]		
		[DefaultValue("")]
		public string InsertAfterId
		{
			get
			{
				return this.AsRibbon.InsertAfterId;
			}
			set
			{
				this.AsRibbon.InsertAfterId = value;
			}
		}	

		[SupportedInVisualDesigner]
		[Description("The control will be inserted before a built-in Ribbon control identified by the IdMso specified in this property.")]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]		
		[DefaultValue("")]
		public string InsertBeforeIdMso
		{
			get
			{
				return this.AsRibbon.InsertBeforeIdMso;
			}
			set
			{
				this.AsRibbon.InsertBeforeIdMso = value;
			}
		}	

		[SupportedInVisualDesigner]
		[Description("The control will be inserted before a custom Ribbon control identified by the Id specified in this property.")]
		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]		
		[DefaultValue("")]
		public string InsertBeforeId
		{
			get
			{
				return this.AsRibbon.InsertBeforeId;
			}
			set
			{
				this.AsRibbon.InsertBeforeId = value;
			}
		}	

		/// <summary>
		/// Also returned by GetControls, so a collection assigned here is the one GetControls hands
		/// out and Dispose later disposes.
		/// </summary>
		[SupportedInVisualDesigner]
		[Description("Controls of the Backstage Task Group.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("ObroVik.Design.ADXRibbonCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[TypeConverter("ObroVik.Design.ADXRibbonControlCollectionConverter, ObroVik.Design.2005")]
		public ADXRibbonControlCollection Controls
		{
			get
			{
				return this.controls;
			}
			set
			{
				this.controls = value;
			}
		}	

		[SupportedInVisualDesigner]
		[Description("The caption string of the control.")]
		[Browsable(true)]
		[DefaultValue("")]
		[Localizable(true)]
		public string Caption
		{
			get
			{
				return this.AsRibbon.Caption;
			}
			set
			{
				this.AsRibbon.Caption = value;
			}
		}	

		[SupportedInVisualDesigner]
		[Description("True if the control is visible.")]
		[Browsable(true)]
		[DefaultValue(true)]
		public bool Visible
		{
			get
			{
				return this.AsRibbon.Visible;
			}
			set
			{
				this.AsRibbon.Visible = value;
			}
		}	
	
		[SupportedInVisualDesigner]
		[Description("Specifies additional text that explains the functionality of this Backstage control.")]
		[Browsable(true)]
		[DefaultValue("")]
		[Localizable(true)]
		public string HelperText
		{
			get
			{
				return this.AsRibbon.HelperText;
			}
			set
			{
				this.AsRibbon.HelperText = value;
			}
		}	
	
		[SupportedInVisualDesigner]
		[Description("True if the caption is visible.")]
		[Browsable(true)]
		[DefaultValue(true)]
		public bool ShowCaption
		{
			get
			{
				return this.AsRibbon.ShowCaption;
			}
			set
			{
				this.AsRibbon.ShowCaption = value;
			}
		}	
	
		[SupportedInVisualDesigner]
		[Description("")]
		[Browsable(true)]
		[DefaultValue(ADXBackstageAllowedTaskSizes.Small | 
			ADXBackstageAllowedTaskSizes.Medium | 
			ADXBackstageAllowedTaskSizes.Large)]
		public ADXBackstageAllowedTaskSizes AllowedTaskSizes
		{
			get
			{
				return this.allowedTaskSizes;
			}
			set
			{
				// A zero value leaves the stored sizes unchanged, as does the combination rejected
				// below; neither case throws.
				if (value != 0)
				{
					// A value holding both Large and Small without Medium is ignored. For example,
					// Large | Small is ignored, while Large | Medium | Small, Large | Medium,
					// Medium | Small or Small alone are stored.
					if (((value & ADXBackstageAllowedTaskSizes.Large) != ADXBackstageAllowedTaskSizes.Large) ||
					    ((value & ADXBackstageAllowedTaskSizes.Small) != ADXBackstageAllowedTaskSizes.Small) ||
					    ((value & ADXBackstageAllowedTaskSizes.Medium) == ADXBackstageAllowedTaskSizes.Medium))
					{
						this.allowedTaskSizes = value;
					}
				}
			}
		}	
		#endregion

		#region Abstract Properties
		protected override string GetXmlType()
		{
			return "taskGroup";
		}

		/// <summary>
		/// Maps the stored flags to the allowedTaskSizes attribute text. Small alone and any
		/// combination not listed, such as flags with extra bits set, fall to the default "small".
		/// Example: Large | Medium gives "largeMedium".
		/// </summary>
		private string GetAllowedTaskSize()
		{
			switch(this.allowedTaskSizes)
			{
				case ADXBackstageAllowedTaskSizes.Medium:
					return "medium";
				case (ADXBackstageAllowedTaskSizes.Medium | ADXBackstageAllowedTaskSizes.Small):
					return "mediumSmall";
				case ADXBackstageAllowedTaskSizes.Large:
					return "large";
				case (ADXBackstageAllowedTaskSizes.Large | ADXBackstageAllowedTaskSizes.Medium):
					return "largeMedium";
				case (ADXBackstageAllowedTaskSizes.Large | ADXBackstageAllowedTaskSizes.Medium | ADXBackstageAllowedTaskSizes.Small):
					return "largeMediumSmall";
				default:
					return "small";
			}
		}

		/// <summary>
		/// Same shape as ADXBackstageGroup.GetAttributes but without style handling, and
		/// allowedTaskSizes is written as a literal in both branches because no callback name is
		/// emitted for it.
		/// </summary>
		protected override SortedList GetAttributes()
		{
			SortedList attributestable = new SortedList();
			IADXRibbonComponent item = this.AsRibbon;

			// A non-empty IdMso selects the built-in form with literal label, visibility, helper
			// text and caption attributes.
			if (this.IdMso != String.Empty)
			{
				attributestable["idMso"] = item.IdMso;
				if (item.Caption != String.Empty)
				{
					attributestable["label"] = item.Caption;
				}
				attributestable["visible"] = item.Visible ? "true" : "false";
				if (item.HelperText != String.Empty)
				{
					attributestable["helperText"] = item.HelperText;
				}
				attributestable["showLabel"] = item.ShowCaption ? "true" : "false";
				attributestable["allowedTaskSizes"] = this.GetAllowedTaskSize();
			}
			else
			{
				// Same qualified-id rule as the group: a non-empty module namespace yields idQ
				// with the default: prefix, otherwise a plain id.
				if (item.ADXModule.Namespace != String.Empty)
				{
					attributestable["idQ"] = "default:" + item.Id;
				}
				else
				{
					attributestable["id"] = item.Id;
				}
				// The custom form emits callback names for label, caption visibility, visibility
				// and helper text; the literal Caption, ShowCaption, Visible and HelperText values
				// are not written.
				attributestable["getLabel"] = "getLabel_Callback";
				attributestable["getShowLabel"] = "getShowLabel_Callback";
				attributestable["getVisible"] = "getVisible_Callback";
				attributestable["getHelperText"] = "getHelperText_Callback";
				attributestable["allowedTaskSizes"] = this.GetAllowedTaskSize();
			}

			// At most one position attribute, by the same precedence as the group: after-built-in,
			// after-custom, before-built-in, before-custom.
			if (item.InsertAfterIdMso != String.Empty)
			{
				attributestable["insertAfterMso"] = item.InsertAfterIdMso;
			}
			else if (item.InsertAfterId != String.Empty)
			{
				attributestable["insertAfterQ"] = item.InsertAfterId;
			}
			else if (item.InsertBeforeIdMso != String.Empty)
			{
				attributestable["insertBeforeMso"] = item.InsertBeforeIdMso;
			}
			else if (item.InsertBeforeId != String.Empty)
			{
				attributestable["insertBeforeQ"] = item.InsertBeforeId;
			}

			return attributestable;
		}

		/// <summary>
		/// Same upward walk as the group; requires this task group to be in a collection that has
		/// an owner.
		/// </summary>
		protected override ADXRibbonCustomControl GetRoot()
		{
			return this.AsRibbon.Collection.Owner.AsRibbon.Root;
		}

		/// <summary>
		/// The task group's children live only in Controls; the PrimaryItem, TopItems, BottomItems,
		/// column and Items slots return null.
		/// </summary>
		protected override ADXRibbonControlCollection GetControls()
		{
			return this.controls;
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

		/// <summary>
		/// 100 for task groups, the same count given to the Controls collection.
		/// </summary>
		protected override int GetControlsRestricted()
		{
			return this.collectionRestricted;
		}

		/// <summary>
		/// Ignores collectionName: every collection of a task group accepts only
		/// ADXBackstageTaskGroupCategory.
		/// </summary>
		internal override Type[] GetAllowedTypes(string collectionName)
		{
			return this.allowedTypes;
		}
		#endregion
	}
}
