/*
 * Defines a Backstage radio group that the ribbon machinery renders as a "radioGroup" XML element
 * with ADXBackstageItem children, one of which is shown as selected. Most properties forward to
 * the AsRibbon component, while Expand and TextAlign are held locally and read by GetAttributes.
 * GetAttributes emits the id, label alignment, expand style and a set of callback bindings, with
 * no size string or tip attributes. A user selection reaches DoInternalAction, which stores the
 * text and raises OnChange under a reentrancy guard. FireItemPropertyChanging gives
 * ItemPropertyChanging handlers a chance to swap an item value passed by reference.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;

namespace ObroVik.MSO {
    [System.Runtime.InteropServices.ComVisible(false), DesignTimeVisible(false), ToolboxItem(false)]
    public class ADXBackstageRadioGroup : ADXRibbonCustomControl {
        /// <summary>
        /// Guards Dispose so the items collection is disposed on the first disposing call only.
        /// </summary>
        private bool disposed = false;
        private System.ComponentModel.Container components = null;
        private ADXBackstageContentAlignmentStyle textAlign = ADXBackstageContentAlignmentStyle.TopLeft;
        /// <summary>
        /// True while an OnChange handler runs; blocks a nested DoInternalAction from raising
        /// OnChange again.
        /// </summary>
        private bool inUse = false;
        /// <summary>
        /// Child items of the group, created by InitializeComponent, which both constructors call
        /// before anything else can use the field.
        /// </summary>
        protected ADXRibbonControlCollection items;

        [Description("Occurs when the value in the control is changed and committed by the user.")]
        public event ADXRibbonOnActionChange_EventHandler OnChange;
        public event ADXRibbonItemPropertyChanging_EventHandler ItemPropertyChanging;

        /// <summary>
        /// Adds itself to the container first, so the container disposes this control along with
        /// its other components.
        /// </summary>
        public ADXBackstageRadioGroup(System.ComponentModel.IContainer container) {
            container.Add(this);
            InitializeComponent();
        }

        public ADXBackstageRadioGroup() {
            InitializeComponent();
        }

        /// <summary>
        /// Items are disposed only when disposing is true and not done before; base.Dispose always
        /// runs.
        /// </summary>
        protected override void Dispose(bool disposing) {

            if (disposing && !disposed) {
                this.disposed = true;
                items.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the owned item collection; the same instance backs Items and GetItems.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.items = new ADXRibbonControlCollection(this, 1000, "Items");
        }

        [DefaultValue(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrExcelWorkbook | ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation), Browsable(true), SupportedInVisualDesigner,
        TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005"), Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"),
        Description("Ribbon types for which the Ribbon control will be shown.")]
        public ADXRibbons Ribbons {
            // Kept on the AsRibbon component, like Id, Caption, Enabled, Visible, KeyTip and
            // SelectedItemIndex.
            get { return this.AsRibbon.Ribbons; }
            set { this.AsRibbon.Ribbons = value; }
        }
        [DefaultValue(""), Browsable(true), SupportedInVisualDesigner,
        Description("A string value representing the control's Id.")]
        public string Id {
            get { return AsRibbon.Id; }
            set { AsRibbon.Id = value; }
        }
        [DefaultValue(""), Browsable(true), Localizable(true), SupportedInVisualDesigner,
        Description("The caption string of the control.")]
        public string Caption {
            get { return AsRibbon.Caption; }
            set { AsRibbon.Caption = value; }
        }
        [DefaultValue(true), Browsable(true), SupportedInVisualDesigner,
        Description("True if the control is enabled.")]
        public bool Enabled {
            get { return AsRibbon.Enabled; }
            set { AsRibbon.Enabled = value; }
        }
        [DefaultValue(true), Browsable(true), SupportedInVisualDesigner,
        Description("True if the control is visible.")]
        public bool Visible {
            get { return AsRibbon.Visible; }
            set { AsRibbon.Visible = value; }
        }
        /// <summary>
        /// Local field turned into the "expand" attribute by GetAttributes; the default writes
        /// "neither".
        /// </summary>
        private ADXBackstageControlExpandStyle expand = ADXBackstageControlExpandStyle.Neither;
        [DefaultValue(ADXBackstageControlExpandStyle.Neither), Browsable(true), SupportedInVisualDesigner,
        Description("Specifies how this control expands within its container.")]
        public ADXBackstageControlExpandStyle Expand {
            get { return expand; }
            set { expand = value; }
        }
        /// <summary>
        /// Local field that GetAttributes maps to the alignLabel attribute.
        /// </summary>
        [DefaultValue(ADXBackstageContentAlignmentStyle.TopLeft), Browsable(true), SupportedInVisualDesigner,
        Description("Specifies how the label of this control is aligned relative to the control.")]
        public ADXBackstageContentAlignmentStyle TextAlign {
            get { return textAlign; }
            set { textAlign = value; }
        }
        [DefaultValue(""), Browsable(true), Localizable(true), SupportedInVisualDesigner,
        Description("Returns or sets a string value indicating the key or key combination to be pressed on the keyboard in order to access the control.")]
        public string KeyTip {
            get { return AsRibbon.KeyTip; }
            set { AsRibbon.KeyTip = value; }
        }
        [Editor("ObroVik.Design.ADXBackstageItemCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), TypeConverter("ObroVik.Design.ADXBackstageItemCollectionConverter, ObroVik.Design.2005"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Category("Items"), Browsable(true), SupportedInVisualDesigner(false),
        Description("Items of the Backstage Drop Down."), CLSCompliant(false)]
        public ADXRibbonControlCollection Items {
            // Read-only: the contents change, the collection instance does not.
            get { return items; }
        }
        [DefaultValue(-1), Browsable(true), SupportedInVisualDesigner,
        RefreshProperties(RefreshProperties.Repaint),
        Description("Returns or sets the index of the item to be selected.")]
        public int SelectedItemIndex {
            // Default -1; the XML binds getSelectedItemIndex to a callback instead of embedding
            // this value.
            get { return AsRibbon.SelectedItemIndex; }
            set { AsRibbon.SelectedItemIndex = value; }
        }

        /// <summary>
        /// Saves the selected text in textValue before the guard check, so it changes even if
        /// OnChange is skipped. Handler exceptions go to the module's DoError wrapped by
        /// ADXExternalException, and inUse is reset in finally.
        /// </summary>
        protected override void DoInternalAction(ADXRibbonOnActionEventArgs e) {
            textValue = e.Text;
            if (this.OnChange != null && !inUse) {
                inUse = true;
                try {
                    this.OnChange(this, e.Control, e.Text);
                } catch (Exception ex) {
                    this.AsRibbon.ADXModule.DoError(this, ADXExternalException.Wrap(ex));
                } finally { inUse = false; }
            }
        }
        /// <summary>
        /// Raises ItemPropertyChanging with the current value and writes back whatever the handlers
        /// left in e.Value; with no subscribers nothing changes.
        /// </summary>
        internal void FireItemPropertyChanging(ADXRibbonControlPropertyType propertyType, ref object value, object context, int index) {
            if (ItemPropertyChanging != null) {
                ADXRibbonItemPropertyChangingEventArgs e = new ADXRibbonItemPropertyChangingEventArgs(propertyType, value, context, index);
                ItemPropertyChanging(this, e);
                // Reference comparison on object: any new instance assigned by a handler replaces
                // value.
                if (value != e.Value) {
                    value = e.Value;
                }
            }
        }


        /// <summary>
        /// Element name for this control in the ribbon XML.
        /// </summary>
        protected override string GetXmlType() {
            return "radioGroup";
        }
        /// <summary>
        /// Same scheme as the drop-down: sorted attribute keys, id or idQ, alignLabel, expand and
        /// callback names.
        /// </summary>
        protected override SortedList GetAttributes() {
            SortedList result = new SortedList();
            // With a module namespace and Id "rg1" this writes idQ = "default:rg1"; otherwise id =
            // "rg1".
            IADXRibbonComponent p = (IADXRibbonComponent)this.AsRibbon;
            if (p.ADXModule.Namespace != string.Empty)
                result["idQ"] = "default:" + p.Id;
            else
                result["id"] = p.Id;

            // Nine alignment values map to alignLabel words; any other value leaves alignLabel
            // out.
            switch (textAlign) {
                case ADXBackstageContentAlignmentStyle.BottomCenter:
                    result["alignLabel"] = "bottom";
                    break;
                case ADXBackstageContentAlignmentStyle.BottomLeft:
                    result["alignLabel"] = "bottomLeft";
                    break;
                case ADXBackstageContentAlignmentStyle.BottomRight:
                    result["alignLabel"] = "bottomRight";
                    break;
                case ADXBackstageContentAlignmentStyle.MiddleCenter:
                    result["alignLabel"] = "center";
                    break;
                case ADXBackstageContentAlignmentStyle.MiddleLeft:
                    result["alignLabel"] = "left";
                    break;
                case ADXBackstageContentAlignmentStyle.MiddleRight:
                    result["alignLabel"] = "right";
                    break;
                case ADXBackstageContentAlignmentStyle.TopCenter:
                    result["alignLabel"] = "top";
                    break;
                case ADXBackstageContentAlignmentStyle.TopLeft:
                    result["alignLabel"] = "topLeft";
                    break;
                case ADXBackstageContentAlignmentStyle.TopRight:
                    result["alignLabel"] = "topRight";
                    break;
            }

            // Values outside the four cases write no expand attribute.
            switch (this.Expand) {
                case ADXBackstageControlExpandStyle.Both:
                    result["expand"] = "both";
                    break;
                case ADXBackstageControlExpandStyle.Horizontal:
                    result["expand"] = "horizontal";
                    break;
                case ADXBackstageControlExpandStyle.Neither:
                    result["expand"] = "neither";
                    break;
                case ADXBackstageControlExpandStyle.Vertical:
                    result["expand"] = "vertical";
                    break;
            }

            // Only these callbacks are bound; unlike the drop-down, no tip callbacks are listed.
            result["getKeytip"] = "getKeytip_Callback";
            result["getLabel"] = "getLabel_Callback";
            result["getEnabled"] = "getEnabled_Callback";
            result["getSelectedItemIndex"] = "getSelectedItemIndex_Callback";
            result["getItemCount"] = "getItemCount_Callback";
            result["getItemID"] = "getItemID_Callback";
            result["getItemLabel"] = "getItemLabel_Callback";
            result["onAction"] = "onActionSelected_Callback";
            result["getVisible"] = "getVisible_Callback";
            return result;
        }
        /// <summary>
        /// Walks to the root through the owning collection's owner, so the control must belong to a
        /// collection first.
        /// </summary>
        protected override ADXRibbonCustomControl GetRoot() {
            return AsRibbon.Collection.Owner.AsRibbon.Root;
        }
        /// <summary>
        /// This and the following collection getters return null; GetItems is the only one that
        /// yields children.
        /// </summary>
        protected override ADXRibbonControlCollection GetControls() {
            return null;
        }
        protected override ADXRibbonControlCollection GetFirstColumn() {
            return null;
        }
        protected override ADXRibbonControlCollection GetSecondColumn() {
            return null;
        }
        protected override ADXRibbonControlCollection GetPrimaryItem() {
            return null;
        }
        protected override ADXRibbonControlCollection GetTopItems() {
            return null;
        }
        protected override ADXRibbonControlCollection GetBottomItems() {
            return null;
        }
        /// <summary>
        /// Returns the collection exposed as Items.
        /// </summary>
        protected override ADXRibbonControlCollection GetItems() {
            return items;
        }
        /// <summary>
        /// The one child type this group accepts.
        /// </summary>
        private System.Type[] allowedTypes = new System.Type[] { typeof(ADXBackstageItem) };
        /// <summary>
        /// Returns the same array whatever collectionName is passed.
        /// </summary>
        internal override System.Type[] GetAllowedTypes(string collectionName) {
            return allowedTypes;
        }
    }
}
