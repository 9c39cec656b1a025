/*
 * Defines a Backstage drop-down control that the ribbon machinery renders as a "dropDown" XML
 * element with ADXBackstageItem children. Most display properties pass straight through to the
 * AsRibbon component. Expand, TextAlign and SizeString are kept in local fields, which
 * GetAttributes reads when it builds the element's attribute set. Values that can change at run
 * time are bound to named callbacks instead of being written inline. A user selection reaches
 * DoInternalAction, which records the text and raises OnChange. FireItemPropertyChanging lets
 * ItemPropertyChanging handlers replace an item value that is passed by reference.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;

namespace ObroVik.MSO {
    [DesignTimeVisible(false), ToolboxItem(false), DefaultEvent("OnChange")]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ADXBackstageDropDown : ADXRibbonCustomControl {
        /// <summary>
        /// Set on the first disposing call, so the items collection is disposed only once even if
        /// Dispose runs again.
        /// </summary>
        private bool disposed = false;
        private System.ComponentModel.Container components = null;
        private ADXBackstageContentAlignmentStyle textAlign = ADXBackstageContentAlignmentStyle.TopLeft;
        /// <summary>
        /// Reentrancy guard for DoInternalAction: while an OnChange handler is running, a nested
        /// action still updates the text but does not raise OnChange a second time.
        /// </summary>
        private bool inUse = false;
        /// <summary>
        /// Child ADXBackstageItem controls, created in InitializeComponent; every constructor must
        /// run it before Items, GetItems or Dispose touch this field.
        /// </summary>
        protected ADXRibbonControlCollection items;

        [Description("Occurs when the value in the control is changed and committed by the user.")]
        public event ADXRibbonOnActionChange_EventHandler OnChange;
        public event ADXRibbonItemPropertyChanging_EventHandler ItemPropertyChanging;

        /// <summary>
        /// Registers with the container before building the collection, so the container disposes
        /// this control together with its other components.
        /// </summary>
        public ADXBackstageDropDown(System.ComponentModel.IContainer container) {
            container.Add(this);
            InitializeComponent();
        }

        public ADXBackstageDropDown() {
            InitializeComponent();
        }

        /// <summary>
        /// Only a disposing call disposes items; a call with disposing false skips it, and the base
        /// Dispose runs in both cases.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && !disposed) {
                this.disposed = true;
                items.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the item collection owned by this control; Items and GetItems both return this
        /// same instance.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            this.items = new ADXRibbonControlCollection(this, 1000, "Items");
        }

        [DefaultValue(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrExcelWorkbook | ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation), Browsable(true), SupportedInVisualDesigner,
        TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005"), Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"),
        Description("Ribbon types for which the Ribbon control will be shown.")]
        public ADXRibbons Ribbons {
            // Stored on the AsRibbon component rather than in this class, as are Id, Caption,
            // Enabled, Visible, KeyTip, SelectedItemIndex and the two tips.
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
        /// Local field that GetAttributes turns into the "expand" attribute; the default gives
        /// "neither".
        /// </summary>
        private ADXBackstageControlExpandStyle expand = ADXBackstageControlExpandStyle.Neither;
        [DefaultValue(ADXBackstageControlExpandStyle.Neither), Browsable(true), SupportedInVisualDesigner,
        Description("Specifies how this control expands within its container.")]
        public ADXBackstageControlExpandStyle Expand {
            get { return expand; }
            set { expand = value; }
        }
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
        /// <summary>
        /// Local field, emitted as the "sizeString" attribute only when it is not empty.
        /// </summary>
        private string sizeString = string.Empty;
        [DefaultValue(""), Browsable(true), Localizable(true), SupportedInVisualDesigner,
        Description("A string, such as 'wwwwwwwwww', that determines the size of the control.")]
        public string SizeString {
            get { return sizeString; }
            set { sizeString = value; }
        }
        [Editor("ObroVik.Design.ADXBackstageItemCollectionEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), TypeConverter("ObroVik.Design.ADXBackstageItemCollectionConverter, ObroVik.Design.2005"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Category("Items"), Browsable(true), SupportedInVisualDesigner(false),
        Description("Items of the ribbon combo box."), CLSCompliant(false)]
        public ADXRibbonControlCollection Items {
            // No setter: callers change the contents of the collection, not the instance.
            get { return items; }
        }
        [DefaultValue(-1), Browsable(true), SupportedInVisualDesigner,
        RefreshProperties(RefreshProperties.Repaint),
        Description("Returns or sets the index of the item to be selected.")]
        public int SelectedItemIndex {
            // Defaults to -1; GetAttributes binds getSelectedItemIndex to a callback instead of
            // writing this value into the XML.
            get { return AsRibbon.SelectedItemIndex; }
            set { AsRibbon.SelectedItemIndex = value; }
        }
        /// <summary>
        /// The single child type accepted; GetAllowedTypes returns this array whatever collection
        /// name it is given.
        /// </summary>
        private System.Type[] allowedTypes = new System.Type[] { typeof(ADXBackstageItem) };

        [DefaultValue(""), Browsable(true), Localizable(true), SupportedInVisualDesigner,
        Description("The text string shown when the user moves the mouse pointer over the control.")]
        public string SuperTip {
            get { return AsRibbon.SuperTip; }
            set { AsRibbon.SuperTip = value; }
        }

        [DefaultValue(""), Browsable(true), Localizable(true), SupportedInVisualDesigner,
        Description("The text string shown when the user moves the mouse pointer over the control.")]
        public string ScreenTip {
            get { return AsRibbon.ScreenTip; }
            set { AsRibbon.ScreenTip = value; }
        }

        /// <summary>
        /// Stores the chosen text in the inherited textValue first, so it is updated even when no
        /// handler is attached or a nested call is suppressed. Handler exceptions are wrapped and
        /// passed to the module's DoError instead of propagating, and finally clears inUse in every
        /// case.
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
        /// Wraps the value in event args, raises ItemPropertyChanging, then copies any replacement
        /// back through the ref parameter; with no subscribers the value is left as passed.
        /// </summary>
        internal void FireItemPropertyChanging(ADXRibbonControlPropertyType propertyType, ref object value, object context, int index) {
            if (ItemPropertyChanging != null) {
                ADXRibbonItemPropertyChangingEventArgs e = new ADXRibbonItemPropertyChangingEventArgs(propertyType, value, context, index);
                ItemPropertyChanging(this, e);
                // Both operands are object, so this compares references: a handler that assigns a
                // new instance replaces value even if it is equal in content.
                if (value != e.Value) {
                    value = e.Value;
                }
            }
        }

        /// <summary>
        /// Element name used for this control in the generated ribbon XML.
        /// </summary>
        protected override string GetXmlType() {
            return "dropDown";
        }
        /// <summary>
        /// Builds the XML attributes as key/value pairs; SortedList keeps the keys sorted, so the
        /// order of the assignments below does not affect the result.
        /// </summary>
        protected override SortedList GetAttributes() {
            SortedList result = new SortedList();

            IADXRibbonComponent p = (IADXRibbonComponent)this.AsRibbon;
            // Example: with a module namespace and Id "dd1" the result holds idQ = "default:dd1";
            // without one it holds id = "dd1".
            if (p.ADXModule.Namespace != string.Empty)
                result["idQ"] = "default:" + p.Id;
            else
                result["id"] = p.Id;

            if (sizeString != string.Empty)
                result["sizeString"] = sizeString;

            // Maps each alignment to an alignLabel word; the three Center values become "bottom",
            // "center" and "top". A value outside these cases writes no alignLabel.
            switch (this.textAlign) {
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

            // Reads through the Expand property; an unlisted value writes no expand attribute.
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
            // These values are bound to callback names so they are fetched when needed rather than
            // fixed in the XML; onAction sends a selection to onActionSelected_Callback.
            result["getKeytip"] = "getKeytip_Callback";
            result["getLabel"] = "getLabel_Callback";
            result["getSupertip"] = "getSuperTip_Callback";
            result["getScreentip"] = "getScreenTip_Callback";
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
        /// Ignores collectionName, so every collection of this control accepts only
        /// ADXBackstageItem.
        /// </summary>
        internal override System.Type[] GetAllowedTypes(string collectionName) {
            return allowedTypes;
        }
        /// <summary>
        /// Reaches the root through the owner of the collection holding this control, so the
        /// control must already be in a collection.
        /// </summary>
        protected override ADXRibbonCustomControl GetRoot() {
            return AsRibbon.Collection.Owner.AsRibbon.Root;
        }
        /// <summary>
        /// This and the following child-collection getters return null; only GetItems yields
        /// children.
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
        /// Returns the same collection that Items exposes.
        /// </summary>
        protected override ADXRibbonControlCollection GetItems() {
            return items;
        }
    }
}
