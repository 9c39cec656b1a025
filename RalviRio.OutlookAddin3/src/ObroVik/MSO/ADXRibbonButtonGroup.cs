/*
 * Describes a ribbon button group as a "buttonGroup" element whose child controls sit in one
 * collection of up to 1000 buttons, menus, galleries, separators and split buttons.
 * InitializeComponent creates that collection, and GetControls, GetAllowedTypes and
 * GetControlsRestricted report it and its limits to the base class. GetAttributes turns the
 * settings held on AsRibbon into a sorted attribute map. The Shared flag chooses between a fixed
 * visibility value with a "shared"-prefixed id and a visibility callback with a "default"-prefixed
 * id or a built-in idMso. Each other property reads or writes the matching value on AsRibbon.
 */
#region

using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
#endregion

namespace ObroVik.MSO
{
    #region ADXRibbonButtonGroup
    [ToolboxItem(false)]
	[ComVisible(false)]
    [DesignTimeVisible(false)]
	public class ADXRibbonButtonGroup : ADXRibbonCustomControl
    {
        /// <summary>
        /// Set on the first disposing call so the child collection is disposed only once, even if
        /// Dispose runs again.
        /// </summary>
        private bool disposed = false;
        private bool shared = false;
        private Container components = null;
        /// <summary>
        /// Created in InitializeComponent, so both constructors must call it before anything reads
        /// Controls.
        /// </summary>
        private ADXRibbonControlCollection controls;

        /// <summary>
        /// Passed to the collection's constructor and also returned by GetControlsRestricted, so
        /// both report the same limit of 1000 children.
        /// </summary>
        private int collectionRestricted = 1000;
        /// <summary>
        /// Returned by GetAllowedTypes for every collection name, which limits what the Controls
        /// collection accepts.
        /// </summary>
        private Type[] allowedTypes = {typeof(ADXRibbonButton), typeof(ADXRibbonMenu), typeof(ADXRibbonGallery),
            typeof(ADXRibbonSeparator), typeof(ADXRibbonSplitButton)};

        /// <summary>
        /// Adds the group to the designer container first, then builds the child collection.
        /// </summary>
        public ADXRibbonButtonGroup(IContainer container)
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			container.Add(this);
			InitializeComponent();
		}
		public ADXRibbonButtonGroup()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
		}
		/// <summary>
		/// The child collection is disposed only when disposing is true and only the first time,
		/// while base.Dispose runs on every call.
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.controls = new ObroVik.MSO.ADXRibbonControlCollection(this, this.collectionRestricted, "Controls");
        }
        #endregion
    
#region Ribbons

		///<summary>Ribbon types for which the Ribbon control will be shown</summary>
		[DefaultValue(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrExcelWorkbook
			| ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation)]
		[TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005")]
		[Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[Browsable(true)]
		[Description("Ribbon types for which the Ribbon control will be shown.")]
		public ADXRibbons Ribbons
		{
			// Kept on AsRibbon, not in a field here, so the base class sees the same value.
			get {return this.AsRibbon.Ribbons;}
			set {this.AsRibbon.Ribbons = value;}
		}
#endregion			
		/// <summary>
		/// Element name used when this control is written out.
		/// </summary>
		protected override string GetXmlType()
		{
			return "buttonGroup";
		}

        /// <summary>
        /// SortedList keeps the attribute names in alphabetical order. Of the four insert
        /// properties, only the first non-empty one in the order after-Mso, after, before-Mso,
        /// before is emitted. For example, setting both InsertAfterId and InsertBeforeIdMso yields
        /// only insertAfterQ.
        /// </summary>
        protected override SortedList GetAttributes()
        {
            SortedList list = new SortedList();

            IADXRibbonComponent component = this.AsRibbon;

            // Shared groups get a fixed visible value taken at build time rather than a getVisible
            // callback.
            if (this.Shared)
            {
                list["visible"] = component.Visible ? "true" : "false";

                // With a module namespace the id is qualified, e.g. Id "grp1" becomes idQ
                // "shared:grp1". Without one, the plain id is used.
                if (component.ADXModule.Namespace != string.Empty)
                    list["idQ"] = string.Format("{0}:{1}", "shared", component.Id);
                else
                    list["id"] = (object)component.Id;

                if (component.InsertAfterIdMso != string.Empty)
                    list["insertAfterMso"] = component.InsertAfterIdMso;
                else if (component.InsertAfterId != string.Empty)
                    list["insertAfterQ"] = component.InsertAfterId;
                else if (component.InsertBeforeIdMso != string.Empty)
                    list["insertBeforeMso"] = component.InsertBeforeIdMso;
                else if (component.InsertBeforeId != string.Empty)
                    list["insertBeforeQ"] = component.InsertBeforeId;
            }
            else
            {
                // Non-shared groups always get their visibility through the callback.
                list["getVisible"] = "getVisible_Callback";

                // When a built-in IdMso is set, only idMso is written and the id and insert
                // attributes are skipped.
                if (this.IdMso != string.Empty)
                    list["idMso"] = component.IdMso;
                else
                {
                    if (component.ADXModule.Namespace != string.Empty)
                        list["idQ"] = string.Format("{0}:{1}", "default", component.Id);
                    else
                        list["id"] = (object)component.Id;

                    if (component.InsertAfterIdMso != string.Empty)
                        list["insertAfterMso"] = component.InsertAfterIdMso;
                    else if (component.InsertAfterId != string.Empty)
                        list["insertAfterQ"] = component.InsertAfterId;
                    else if (component.InsertBeforeIdMso != string.Empty)
                        list["insertBeforeMso"] = component.InsertBeforeIdMso;
                    else if (component.InsertBeforeId != string.Empty)
                        list["insertBeforeQ"] = component.InsertBeforeId;
                }
            }
            return list;
        }

        /// <summary>
        /// Reads the root from the owner of the collection holding this group, so the group must
        /// already be in a collection that has an owner.
        /// </summary>
        protected override ADXRibbonCustomControl GetRoot()
        {
            return this.AsRibbon.Collection.Owner.AsRibbon.Root;
        }

		protected override ADXRibbonControlCollection GetControls()
		{
			return this.controls;
		}

		/// <summary>
		/// This group uses only the Controls slot. The other collection getters return null.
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

        #region Custom Properties
		///<summary>Specifies if the control belongs to the 'shared' namespace</summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[Description("Specifies if the control belongs to the 'shared' namespace.")]
		public bool Shared
		{
			// Plain field, not stored on AsRibbon. It switches the branch taken in GetAttributes.
			get {return this.shared;}
			set {this.shared = value;}
		}

		///<summary>A string value representing the Id of a built-in Ribbon control</summary>
		[DefaultValue("")]
		[Browsable(true)]
		[Description("A string value representing the Id of a built-in Ribbon control.")]
		public string IdMso
		{
			get {return this.AsRibbon.IdMso;}
			set {this.AsRibbon.IdMso = value;}
		}

		[Browsable(false)]
		[SupportedInVisualDesigner]
		[Description("Controls of the ribbon button group.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ADXRibbonControlCollection Controls
		{
			// The setter replaces the collection that Dispose and GetControls use.
			get {return this.controls;}
			set {this.controls = value;}
		}

		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue("")]
		[Description("The control will be inserted after a built-in Ribbon control identified by the IdMso specified in this property.")]
		public string InsertAfterIdMso
		{
			get {return this.AsRibbon.InsertAfterIdMso;}
			set {this.AsRibbon.InsertAfterIdMso = value;}
		}

		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue("")]
		[Description("The control will be inserted after a custom Ribbon control identified by the Id specified in this property.")]
		public string InsertAfterId
		{
			get {return this.AsRibbon.InsertAfterId;}
			set {this.AsRibbon.InsertAfterId = value;}
		}

		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue("")]
		[Description("The control will be inserted before a built-in Ribbon control identified by the IdMso specified in this property.")]
		public string InsertBeforeIdMso
		{
			get {return this.AsRibbon.InsertBeforeIdMso;}
			set {this.AsRibbon.InsertBeforeIdMso = value;}
		}

		[Browsable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue("")]
		[Description("The control will be inserted before a custom Ribbon control identified by the Id specified in this property.")]
		public string InsertBeforeId
		{
			get {return this.AsRibbon.InsertBeforeId;}
			set {this.AsRibbon.InsertBeforeId = value;}
		}
		#endregion

#region Standard Properties
		[Browsable(true)]
		[DefaultValue("")]
		[Description("A string value representing the control's Id.")]
		public string Id
		{
			get {return this.AsRibbon.Id;}
			set {this.AsRibbon.Id = value;}
		}

		[Browsable(true)]
		[SupportedInVisualDesigner]
		[DefaultValue(true)]
		[Description("True if the control is visible.")]
		public bool Visible
		{
			get {return this.AsRibbon.Visible;}
			set {this.AsRibbon.Visible = value;}
		}
        #endregion
        /// <summary>
        /// The collectionName argument is ignored.
        /// </summary>
        internal override Type[] GetAllowedTypes(string collectionName)
        {
            return this.allowedTypes;
        }

        protected override int GetControlsRestricted()
        {
            return collectionRestricted;
        }
    }
    #endregion
}
