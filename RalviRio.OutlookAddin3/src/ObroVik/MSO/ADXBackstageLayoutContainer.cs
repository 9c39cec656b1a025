/*
 * Describes a Backstage layout container that holds child controls and turns its settings into an
 * XML element. Children live in one collection created by InitializeComponent. GetAllowedTypes
 * limits which child types may go into it. GetAttributes maps the Expand, ChildrenAlign and
 * ChildrenLayout enum values to attribute strings when the element is built. Disposal cascades
 * from the container to its child collection once.
 */
#pragma warning disable CS1591
#pragma warning disable CS8019

using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace ObroVik.MSO
{
    [ToolboxItem(false), DesignTimeVisible(false), System.Runtime.InteropServices.ComVisible(false)]
    public class ADXBackstageLayoutContainer : ADXRibbonCustomControl
    {
        /// <summary>
        /// Keeps the child collection from being disposed a second time when Dispose(true) runs
        /// more than once.
        /// </summary>
        bool disposed;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Created in InitializeComponent rather than at declaration. Both constructors call that
        /// method, so the field is set before any property or override can read it. GetControls
        /// hands back this same instance.
        /// </summary>
        ADXRibbonControlCollection controls;
        /// <summary>
        /// The same number is passed to the child collection's constructor and returned by
        /// GetControlsRestricted, so changing it here changes both places together.
        /// </summary>
        int collectionRestricted = 1000;

        ADXBackstageChildrenAlignmentStyle childrenLayout = ADXBackstageChildrenAlignmentStyle.Vertical;

        ADXBackstageControlExpandStyle expand = ADXBackstageControlExpandStyle.Neither;

        /// <summary>
        /// Has no initializer, so it starts at the enum's zero value. GetAttributes emits an align
        /// attribute only for the nine named cases.
        /// </summary>
        ADXBackstageContentAlignmentStyle childrenAlign;

        /// <summary>
        /// Used for every collection name, since this control exposes only one child collection. It
        /// lists its own type and the group box type, so containers and group boxes can nest inside
        /// each other.
        /// </summary>
        Type[] allowedTopBottomItemsTypes = new Type[]
        {
            typeof (ADXBackstageCheckBox),
            typeof (ADXBackstageGroupButton),
            typeof (ADXBackstageEditBox),
            typeof (ADXBackstageComboBox),
            typeof (ADXBackstageDropDown),
            typeof (ADXBackstageRadioGroup),
            typeof (ADXBackstageHyperlink),
            typeof (ADXBackstageLabelControl),
            typeof (ADXBackstageImageControl),
            typeof (ADXBackstageGroupBox),
            typeof (ADXBackstageLayoutContainer)
        };

        /// <summary>
        /// Constructs a new instance of the ADXBackstageLayoutContainer class.
        /// </summary>
        /// <param name="container">a component container.</param>
        public ADXBackstageLayoutContainer(IContainer container)
        {
            // Required for Windows.Forms Class Composition Designer support
            container.Add(this);

            // Required for VS Forms Designer support
            InitializeComponent();
        }
        /// <summary>
        /// Constructs a new instance of the ADXBackstageLayoutContainer class.
        /// </summary>
        public ADXBackstageLayoutContainer()
        {
            // Required for VS Forms Designer support
            InitializeComponent();
        }
        /// <summary>
        /// Overrided. Disposes the resources used by the component.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed cleanup runs here, and only on the first disposing call. A
            // finalizer-style call with disposing false goes straight to the base.
            if (disposing && !disposed)
            {
                disposed = true;
                // Disposes whatever collection the Controls property holds at this moment, which
                // may be one assigned through the setter rather than the one built in
                // InitializeComponent.
                controls.Dispose();
            }
            // Called on every path so the base class can release its own state, even when this
            // instance was already disposed.
            base.Dispose(disposing);
        }
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support. Do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            controls = new ADXRibbonControlCollection(this, collectionRestricted, "Controls");
        }
        #endregion

        #region Properties
        /// <summary>
        /// Ribbon types for which the Ribbon control will be shown.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(true), DefaultValue(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrExcelWorkbook | ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation),
        TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005"),
        Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"),
        Description("Ribbon types for which the Ribbon control will be shown.")]
        public ADXRibbons Ribbons { get { return AsRibbon.Ribbons; } set { AsRibbon.Ribbons = value; } }
        /// <summary>
        /// Controls of the Backstage Layout Container.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        TypeConverter("ObroVik.Design.ADXRibbonControlCollectionConverter, ObroVik.Design.2005"),
        Editor("ObroVik.Design.ADXRibbonBackstageCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"),
        Description("Controls of the Backstage Layout Container.")]
        public ADXRibbonControlCollection Controls { get { return controls; } set { controls = value; } }
        /// <summary>
        /// Specifies how this control expands within its container.
        /// </summary>
        [Browsable(true), DefaultValue(ADXBackstageControlExpandStyle.Neither)]
        [SupportedInVisualDesigner]
        [Description("Specifies how this control expands within its container.")]
        public ADXBackstageControlExpandStyle Expand { get => expand; set => expand = value; }
        /// <summary>
        /// A string value representing the control's Id.
        /// </summary>
        [Browsable(true), DefaultValue(""), SupportedInVisualDesigner]
        [Description("A string value representing the control's Id.")]
        public string Id { get { return AsRibbon.Id; } set { AsRibbon.Id = value; } }
        /// <summary>
        /// Specifies where child controls are aligned within this container control.
        /// </summary>
        [Browsable(true), DefaultValue(ADXBackstageContentAlignmentStyle.TopLeft), SupportedInVisualDesigner]
        [Description("Specifies where child controls are aligned within this container control.")]
        public ADXBackstageContentAlignmentStyle ChildrenAlign { get => childrenAlign; set => childrenAlign = value; }
        /// <summary>
        /// Specifies the direction that child controls are laid out within this container.
        /// </summary>
        [Browsable(true), DefaultValue(ADXBackstageChildrenAlignmentStyle.Vertical), SupportedInVisualDesigner]
        [Description("Specifies the direction that child controls are laid out within this container.")]
        public ADXBackstageChildrenAlignmentStyle ChildrenLayout { get => childrenLayout; set => childrenLayout = value; }

        #endregion

        #region Generated functions

        /// <summary>
        /// A string representing the root tag of this instance.
        /// </summary>
        protected override string GetXmlType()
        {
            // Element name used for this control in the generated Backstage XML.
            return "layoutContainer";
        }

        /// <summary>
        /// A SortedList of the attributes specific to the instance.
        /// </summary>
        protected override System.Collections.SortedList GetAttributes()
        {
            // Each call returns a new list, so callers may change it without affecting later
            // calls.
            SortedList attributes = new SortedList();
            IADXRibbonComponent asRibbon = AsRibbon;

            // A non-empty module namespace switches the key from id to idQ and prefixes the Id.
            // For example, an Id of "lc1" becomes idQ = "default:lc1". With an empty namespace the
            // output is id = "lc1".
            if (asRibbon.ADXModule.Namespace != string.Empty)
                attributes["idQ"] = "default:" + asRibbon.Id;
            else
                attributes["id"] = asRibbon.Id;

            // Only the four named styles write an expand attribute. Any other value leaves the
            // attribute out.
            switch (expand)
            {
                case ADXBackstageControlExpandStyle.Both:
                    attributes["expand"] = "both";
                    break;
                case ADXBackstageControlExpandStyle.Horizontal:
                    attributes["expand"] = "horizontal";
                    break;
                case ADXBackstageControlExpandStyle.Neither:
                    attributes["expand"] = "neither";
                    break;
                case ADXBackstageControlExpandStyle.Vertical:
                    attributes["expand"] = "vertical";
                    break;
            }

            // Centre positions collapse to single words: MiddleCenter becomes "center", TopCenter
            // "top", BottomCenter "bottom", MiddleLeft "left" and MiddleRight "right". The four
            // corners keep both parts, such as TopLeft becoming "topLeft". An unlisted value
            // writes no align attribute.
            switch (childrenAlign)
            {
                case ADXBackstageContentAlignmentStyle.BottomCenter:
                    attributes["align"] = "bottom";
                    break;
                case ADXBackstageContentAlignmentStyle.BottomLeft:
                    attributes["align"] = "bottomLeft";
                    break;
                case ADXBackstageContentAlignmentStyle.BottomRight:
                    attributes["align"] = "bottomRight";
                    break;
                case ADXBackstageContentAlignmentStyle.MiddleCenter:
                    attributes["align"] = "center";
                    break;
                case ADXBackstageContentAlignmentStyle.MiddleLeft:
                    attributes["align"] = "left";
                    break;
                case ADXBackstageContentAlignmentStyle.MiddleRight:
                    attributes["align"] = "right";
                    break;
                case ADXBackstageContentAlignmentStyle.TopCenter:
                    attributes["align"] = "top";
                    break;
                case ADXBackstageContentAlignmentStyle.TopLeft:
                    attributes["align"] = "topLeft";
                    break;
                case ADXBackstageContentAlignmentStyle.TopRight:
                    attributes["align"] = "topRight";
                    break;
            }

            // Horizontal and Vertical map to lowercase strings. Any other value omits
            // layoutChildren.
            switch (childrenLayout)
            {
                case ADXBackstageChildrenAlignmentStyle.Horizontal:
                    attributes["layoutChildren"] = "horizontal";
                    break;
                case ADXBackstageChildrenAlignmentStyle.Vertical:
                    attributes["layoutChildren"] = "vertical";
                    break;
            }

            // SortedList keeps the keys ordered, so callers see align, expand, id or idQ, then
            // layoutChildren. Unlike the group box, no getLabel callback is added, so this element
            // carries no caption.
            return attributes;
        }

        /// <summary>
        /// Returns the root ribbon control.
        /// </summary>
        protected override ADXRibbonCustomControl GetRoot()
        {
            // Reaches the root through the collection that owns this control and then that
            // collection's owner. The container must already sit in a collection whose owner
            // reports a root, and the result is cast to ADXRibbonCustomControl.
            return (ADXRibbonCustomControl)(AsRibbon.Collection.Owner.AsRibbon.Root);
        }

        protected override ADXRibbonControlCollection GetControls()
        {
            // The only child collection this control reports. The other collection getters below
            // return null for it.
            return controls;
        }

        protected override ADXRibbonControlCollection GetFirstColumn()
        {
            // Null tells the caller this control has no first column.
            return null;
        }

        protected override ADXRibbonControlCollection GetSecondColumn()
        {
            // Null tells the caller this control has no second column.
            return null;
        }

        protected override ADXRibbonControlCollection GetPrimaryItem()
        {
            // Null tells the caller this control has no primary item.
            return null;
        }

        protected override ADXRibbonControlCollection GetTopItems()
        {
            // Null tells the caller this control has no top items.
            return null;
        }

        protected override ADXRibbonControlCollection GetBottomItems()
        {
            // Null tells the caller this control has no bottom items.
            return null;
        }

        protected override ADXRibbonControlCollection GetItems()
        {
            // Null tells the caller this control has no items collection.
            return null;
        }

        protected override int GetControlsRestricted()
        {
            // Returns the same number given to the child collection at construction.
            return collectionRestricted;
        }

        internal override Type[] GetAllowedTypes(string collectionName)
        {
            // The collectionName argument is ignored. Every caller receives the same shared array,
            // so changing its elements affects all later checks.
            return allowedTopBottomItemsTypes;
        }
        #endregion
    }
}
