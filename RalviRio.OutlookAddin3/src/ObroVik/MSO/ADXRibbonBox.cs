/*
 * Describes a ribbon box, a nested container that groups other ribbon controls and may itself hold
 * boxes. Its identity, placement, Ribbons and Visible settings are stored on the ribbon component
 * reached through AsRibbon, while Shared and BoxStyle live in local fields. GetAttributes turns
 * these settings into a key/value set for the "box" element. It chooses between two layouts based
 * on Shared and, when not shared, on whether IdMso is set. Unlike the top-level controls, GetRoot
 * does not return the box itself: it climbs to the owner of the collection holding the box and
 * returns that owner's root.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace ObroVik.MSO
{
    /// <summary>
    /// Represents a Ribbon box that groups Ribbon controls.
    /// </summary>
    [global::System.ComponentModel.ToolboxItem(false)]
    [global::System.ComponentModel.DesignTimeVisible(false)]
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public class ADXRibbonBox : ADXRibbonCustomControl
    {
        /// <summary>
        /// Guards the single disposal of the control collection.
        /// </summary>
        private bool disposed;
        private global::System.ComponentModel.Container components;
        private ADXRibbonControlCollection controls;
        private ADXRibbonXBoxStyle boxStyle;
        /// <summary>
        /// Selects the branch GetAttributes takes. True writes a literal visible value and a
        /// "shared:" qualified id; false writes a getVisible callback name and a "default:"
        /// qualified id, or only idMso.
        /// </summary>
        private bool shared;
        /// <summary>
        /// Handed to the collection constructor and returned by GetControlsRestricted.
        /// </summary>
        private int collectionRestricted = 1000;
        /// <summary>
        /// Children a box accepts. ADXRibbonBox is in the list, so boxes can nest. GetAllowedTypes
        /// returns this array for any collection name.
        /// </summary>
        private Type[] allowedTypes = new Type[] { 
            typeof(ADXRibbonBox), typeof(ADXRibbonButton), 
            typeof(ADXRibbonButtonGroup), typeof(ADXRibbonCheckBox), 
            typeof(ADXRibbonComboBox), typeof(ADXRibbonDropDown), 
            typeof(ADXRibbonEditBox), typeof(ADXRibbonGallery),
            typeof(ADXRibbonLabel), typeof(ADXRibbonMenu),
            typeof(ADXRibbonSplitButton)};
        /// <summary>
        /// Initializes a new instance of the ADXRibbonBox class
        /// </summary>
        /// <param name="container">The container of this instance</param>
        public ADXRibbonBox(System.ComponentModel.IContainer container)
        {
            // Registers with the container before initialization. A null container throws here.
            container.Add(this);
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the ADXRibbonBox class
        /// </summary>
        public ADXRibbonBox()
        {
            // No container registration on this path, so disposing the box is left to its creator.
            this.InitializeComponent();
        }

        /// <summary>
        /// A method called when the instance is disposing.
        /// </summary>
        /// <param name="disposing">Whether the instance is disposing or not</param>
        protected override void Dispose(bool disposing)
        {
            // Children are disposed only when disposing is true, and only once because of the
            // disposed flag.
            if (disposing)
            {
                if (!this.disposed)
                {
                    this.disposed = true;
                    this.controls.Dispose();
                }
            }
            // Always reached, even on a repeated call.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the child collection owned by this box, using the restriction value and the name
        /// "Controls".
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.controls = new ADXRibbonControlCollection(this, this.collectionRestricted, "Controls");
        }

        /// <summary>
        /// Specifies if the control belongs to the 'shared' namespace.
        /// </summary>
        [global::System.ComponentModel.Description("Specifies if the control belongs to the 'shared' namespace.")]
        [global::System.ComponentModel.DefaultValue(false)]
        [global::System.ComponentModel.Browsable(true)]
        public bool Shared
        {
            get
            {
                return this.shared;
            }
            set
            {
                // Read only by GetAttributes. GetAttributes builds a new list on each call, so a
                // change shows up the next time it runs.
                this.shared = value;
            }
        }

        /// <summary>
        /// Ribbon types for which the Ribbon control will be shown.
        /// </summary>
        [global::System.ComponentModel.TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005")]
        [global::System.ComponentModel.Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [global::System.ComponentModel.DefaultValue(ADXRibbons.msrOutlookMailRead |
                 ADXRibbons.msrOutlookMailCompose |
                 ADXRibbons.msrExcelWorkbook |
                 ADXRibbons.msrWordDocument |
                 ADXRibbons.msrAccessDatabase |
                 ADXRibbons.msrPowerPointPresentation)]
        [global::System.ComponentModel.Description("Ribbon types for which the Ribbon control will be shown.")]
        [global::System.ComponentModel.Browsable(true)]
        public ADXRibbons Ribbons
        {
            get
            {
                // Ribbons stores nothing here and goes through AsRibbon, as do Id, IdMso, Visible
                // and the four insert properties.
                return this.AsRibbon.Ribbons;
            }
            set
            {
                this.AsRibbon.Ribbons = value;
            }
        }

        /// <summary>
        /// A string value representing the control's Id.
        /// </summary>
        [global::System.ComponentModel.DefaultValue("")]
        [global::System.ComponentModel.Description("A string value representing the control's Id.")]
        [global::System.ComponentModel.Browsable(true)]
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
        /// A string value representing the Id of a built-in Ribbon control.
        /// </summary>
        [global::System.ComponentModel.DefaultValue("")]
        [global::System.ComponentModel.Description("A string value representing the Id of a built-in Ribbon control.")]
        [global::System.ComponentModel.Browsable(true)]
        public string IdMso
        {
            get
            {
                // When this is non-empty and Shared is false, GetAttributes writes only idMso and
                // getVisible, leaving out id, position and boxStyle.
                return this.AsRibbon.IdMso;
            }
            set
            {
                this.AsRibbon.IdMso = value;
            }
        }

        /// <summary>
        /// The control will be inserted after a built-in Ribbon control 
        /// identified by the IdMso specified in this property.
        /// </summary>
        [global::System.ComponentModel.RefreshProperties(global::System.ComponentModel.RefreshProperties.Repaint)]
        [global::System.ComponentModel.DefaultValue("")]
        [global::System.ComponentModel.Description("The control will be inserted after a built-in Ribbon control identified by the IdMso specified in this property.")]
        [global::System.ComponentModel.Browsable(true)]
        public string InsertAfterIdMso
        {
            get
            {
                // All four insert properties can be set at once, but GetAttributes writes at most
                // one of them, checking InsertAfterIdMso, InsertAfterId, InsertBeforeIdMso and
                // InsertBeforeId in that order.
                return this.AsRibbon.InsertAfterIdMso;
            }
            set
            {
                this.AsRibbon.InsertAfterIdMso = value;
            }
        }

        /// <summary>
        /// The control will be inserted after a custom Ribbon control 
        /// identified by the Id specified in this property.
        /// </summary>
        [global::System.ComponentModel.RefreshProperties(global::System.ComponentModel.RefreshProperties.Repaint)]
        [global::System.ComponentModel.DefaultValue("")]
        [global::System.ComponentModel.Description("The control will be inserted after a custom Ribbon control identified by the Id specified in this property.")]
        [global::System.ComponentModel.Browsable(true)]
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

        /// <summary>
        /// The control will be inserted before a built-in Ribbon control 
        /// identified by the IdMso specified in this property.
        /// </summary>
        [global::System.ComponentModel.RefreshProperties(global::System.ComponentModel.RefreshProperties.Repaint)]
        [global::System.ComponentModel.DefaultValue("")]
        [global::System.ComponentModel.Description("The control will be inserted before a built-in Ribbon control identified by the IdMso specified in this property.")]
        [global::System.ComponentModel.Browsable(true)]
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

        /// <summary>
        /// The control will be inserted before a custom Ribbon control 
        /// identified by the Id specified in this property.
        /// </summary>
        [global::System.ComponentModel.RefreshProperties(global::System.ComponentModel.RefreshProperties.Repaint)]
        [global::System.ComponentModel.DefaultValue("")]
        [global::System.ComponentModel.Description("The control will be inserted before a custom Ribbon control identified by the Id specified in this property.")]
        [global::System.ComponentModel.Browsable(true)]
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
        /// True if the control is visible.
        /// </summary>
        [global::System.ComponentModel.DefaultValue(true)]
        [SupportedInVisualDesigner]
        [global::System.ComponentModel.Description("True if the control is visible.")]
        [global::System.ComponentModel.Browsable(true)]
        public bool Visible
        {
            get
            {
                // Written as a literal attribute only on the shared branch. The non-shared branch
                // names getVisible_Callback instead.
                return this.AsRibbon.Visible;
            }
            set
            {
                this.AsRibbon.Visible = value;
            }
        }

        /// <summary>
        /// Controls of the ribbon box.
        /// </summary>
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        [SupportedInVisualDesigner]
        [global::System.ComponentModel.Description("Controls of the ribbon box.")]
        [global::System.ComponentModel.Browsable(false)]
        public ADXRibbonControlCollection Controls
        {
            get 
            {
                return this.controls;
            }
            set
            {
                // Replaces the reference without disposing the previous collection; Dispose later
                // acts on whichever one is held.
                this.controls = value;
            }
        }

        /// <summary>
        /// Returns or sets the Ribbon box style.
        /// </summary>
        [global::System.ComponentModel.Description("Returns or sets the Ribbon box style.")]
        [SupportedInVisualDesigner]
        [global::System.ComponentModel.DefaultValue(ADXRibbonXBoxStyle.Horizontal)]
        [global::System.ComponentModel.Browsable(true)]
        public ADXRibbonXBoxStyle BoxStyle
        {
            get
            {
                // Only Horizontal and Vertical produce a boxStyle attribute; any other value
                // leaves the key out.
                return this.boxStyle;
            }
            set
            {
                this.boxStyle = value;
            }
        }

        protected override string GetXmlType()
        {
            return "box";
        }
        /// <summary>
        /// Builds a fresh attribute set on each call. SortedList keeps keys in sorted order,
        /// whatever order they are added in.
        /// </summary>
        protected override global::System.Collections.SortedList GetAttributes()
        {
            global::System.Collections.SortedList sl = new global::System.Collections.SortedList();
            IADXRibbonComponent c = this.AsRibbon;
            // Shared example: Namespace "ns", Id "box1", Visible false, InsertAfterId "g1" and
            // BoxStyle Vertical give boxStyle=vertical, idQ=shared:box1, insertAfterQ=g1 and
            // visible=false. IdMso is not consulted on this branch.
            if (shared)
            {
                if (c.Visible)
                    sl["visible"] = "true";
                else
                    sl["visible"] = "false";
                // With an empty module namespace, the plain id key is used and no prefix is added.
                if (c.ADXModule.Namespace != string.Empty)
                    sl["idQ"] = "shared:" + c.Id;
                else
                    sl["id"] = c.Id;
                // Else-if chain: if InsertAfterIdMso is "a" and InsertBeforeId is "b", only
                // insertAfterMso=a is written.
                if (c.InsertAfterIdMso != string.Empty)
                    sl["insertAfterMso"] = c.InsertAfterIdMso;
                else if (c.InsertAfterId != string.Empty)
                    sl["insertAfterQ"] = c.InsertAfterId;
                else if (c.InsertBeforeIdMso != string.Empty)
                    sl["insertBeforeMso"] = c.InsertBeforeIdMso;
                else if (c.InsertBeforeId != string.Empty)
                    sl["insertBeforeQ"] = c.InsertBeforeId;
                if (boxStyle == ADXRibbonXBoxStyle.Horizontal) sl["boxStyle"] = "horizontal";
                else if (boxStyle == ADXRibbonXBoxStyle.Vertical) sl["boxStyle"] = "vertical";
            }
            else
            {
                // Non-shared boxes always get this callback name instead of a literal visible
                // value.
                sl["getVisible"] = "getVisible_Callback";
                // A box naming a built-in control gets only idMso besides getVisible. Its Id,
                // insert properties and BoxStyle are not written.
                if (this.IdMso != string.Empty)
                    sl["idMso"] = c.IdMso;
                else
                {
                    // Same id rule as the shared branch, but with the "default:" prefix. Namespace
                    // "ns" and Id "box1" give idQ=default:box1.
                    if (c.ADXModule.Namespace != string.Empty)
                        sl["idQ"] = "default:" + c.Id;
                    else
                        sl["id"] = c.Id;
                    if (c.InsertAfterIdMso != string.Empty)
                        sl["insertAfterMso"] = c.InsertAfterIdMso;
                    else if (c.InsertAfterId != string.Empty)
                        sl["insertAfterQ"] = c.InsertAfterId;
                    else if (c.InsertBeforeIdMso != string.Empty)
                        sl["insertBeforeMso"] = c.InsertBeforeIdMso;
                    else if (c.InsertBeforeId != string.Empty)
                        sl["insertBeforeQ"] = c.InsertBeforeId;
                    // Same boxStyle mapping as the shared branch.
                    if (boxStyle == ADXRibbonXBoxStyle.Horizontal) sl["boxStyle"] = "horizontal";
                    else if (boxStyle == ADXRibbonXBoxStyle.Vertical) sl["boxStyle"] = "vertical";
                }                
            }
            return sl;
        }
        protected override ADXRibbonCustomControl GetRoot()
        {
            // Walks up from the collection holding this box to that collection's owner, then
            // returns the owner's root. The result therefore depends on the box already sitting in
            // a collection.
            return this.AsRibbon.Collection.Owner.AsRibbon.Root;
        }
        protected override ADXRibbonControlCollection GetControls()
        {
            return this.controls;
        }
        /// <summary>
        /// A box exposes only Controls; the column, primary item, top items, bottom items and items
        /// slots return null.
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
        /// <summary>
        /// Returns the value the collection was built with, 1000 unless changed.
        /// </summary>
        protected override int GetControlsRestricted()
        {
            return this.collectionRestricted;
        }

        /// <summary>
        /// collectionName is ignored; the same array is returned for any collection.
        /// </summary>
        internal override Type[] GetAllowedTypes(string collectionName)
        {
            return this.allowedTypes;
        }
        
    }
}
