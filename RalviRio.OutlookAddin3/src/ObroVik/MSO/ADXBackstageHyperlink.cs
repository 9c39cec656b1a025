/*
 * Describes one hyperlink entry of the Office Backstage view as a designer component and turns it
 * into the attributes of a "hyperlink" markup element. Most properties store nothing here; they
 * read and write the shared ribbon state reached through AsRibbon, and only Expand and TextAlign
 * live in fields of this class. The base class calls the GetXmlType and GetAttributes overrides
 * when it builds the markup. Most attribute values are callback names, so the label, tips and
 * enabled and visible state are asked for at run time instead of being fixed in the markup. A
 * click comes back through DoInternalAction, which raises OnClick, and the control is a leaf whose
 * child-collection getters all return null.
 */
namespace ObroVik.MSO {
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;


    /// <summary>
    /// The Add-in Express 2010 and Office 2010 Managed Object representing a button shown in the Backstage view Menu Bar. [C#]</summary>
    [ComVisible(false), DesignTimeVisible(false),
    ToolboxItem(false), DefaultEvent("OnClick")]
    public class ADXBackstageHyperlink : ADXRibbonCustomControl {
        /// <summary>
        /// Set by the first Dispose call made with disposing true; it only records that call, and
        /// base.Dispose runs on every call either way.
        /// </summary>
        private bool disposed;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Required by the Visual Component Manager.
        /// </summary>
        public ADXBackstageHyperlink(System.ComponentModel.IContainer container) {
            // A null container throws a NullReferenceException here, so InitializeComponent never
            // runs in that case; adding the control sites it in the container that created it.
            container.Add(this);
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            this.InitializeComponent();
        }
        /// <summary>
        /// Required by the Visual Component Manager.
        /// </summary>
        public ADXBackstageHyperlink() {
            this.InitializeComponent();
        }
        /// <summary>
        /// Only a disposing call while the flag is still clear changes the flag; a finalizer call
        /// with disposing false leaves it as is, and the base class does the actual cleanup in both
        /// cases.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (!this.disposed) {
                    this.disposed = true;
                }
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Forwarded to AsRibbon, so the value is held by the shared ribbon component and not by
        /// this object; the designer default is the six listed ribbon types combined as flags.
        /// </summary>
        [Description("Ribbon types for which the Ribbon control will be shown.")]
        [Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [Browsable(true), DefaultValue(
        ADXRibbons.msrOutlookMailRead |
        ADXRibbons.msrOutlookMailCompose |
        ADXRibbons.msrExcelWorkbook |
        ADXRibbons.msrWordDocument |
        ADXRibbons.msrAccessDatabase |
        ADXRibbons.msrPowerPointPresentation)]
        [TypeConverterAttribute("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005")]
        [SupportedInVisualDesigner]
        public ADXRibbons Ribbons {
            get {
                return this.AsRibbon.Ribbons;
            }
            set {
                this.AsRibbon.Ribbons = value;
            }
        }

        /// <summary>
        /// A string value representing the control's Id.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(true), DefaultValue(""),
        Description("A string value representing the control's Id.")]
        public string Id {
            // Id, Caption, Enabled, Visible, KeyTip, the tips and the image properties all work
            // this way: no copy is kept here, and every get or set goes straight through AsRibbon.
            get {
                return this.AsRibbon.Id;
            }
            set {
                this.AsRibbon.Id = value;
            }
        }
        /// <summary>
        /// The caption string of the control.
        /// </summary>
        [SupportedInVisualDesigner]
        [Localizable(true), Browsable(true), DefaultValue(""),
        Description("The caption string of the control.")]
        public string Caption {
            get {
                return this.AsRibbon.Caption;
            }
            set {
                this.AsRibbon.Caption = value;
            }
        }
        /// <summary>
        /// True if the control is enabled.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(true), DefaultValue(true),
        Description("True if the control is enabled.")]
        public bool Enabled {
            get {
                return this.AsRibbon.Enabled;
            }
            set {
                this.AsRibbon.Enabled = value;
            }
        }
        /// <summary>
        /// True if the control is visible.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(true), DefaultValue(true),
        Description("True if the control is visible.")]
        public bool Visible {
            get {
                return this.AsRibbon.Visible;
            }
            set {
                this.AsRibbon.Visible = value;
            }
        }
        /// <summary>
        /// Kept in this class, not on AsRibbon, and read only by GetAttributes; because it starts
        /// as Neither, an expand attribute is written even when the default is kept.
        /// </summary>
        private ADXBackstageControlExpandStyle expand = ADXBackstageControlExpandStyle.Neither;
        /// <summary>
        /// Specifies how this control expands within its container.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(true), DefaultValue(ADXBackstageControlExpandStyle.Neither),
        Description("Specifies how this control expands within its container.")]
        public ADXBackstageControlExpandStyle Expand {
            get {
                return this.expand;
            }
            set {
                this.expand = value;
            }
        }
        /// <summary>
        /// Has no initializer, so it starts at the enum's zero value; GetAttributes writes
        /// alignLabel only when the value matches one of its nine cases.
        /// </summary>
        private ADXBackstageContentAlignmentStyle textAlign;
        /// <summary>
        /// Specifies how the label of this control is aligned relative to the control.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(true), DefaultValue(ADXBackstageContentAlignmentStyle.TopLeft),
        Description("Specifies how the label of this control is aligned relative to the control.")]
        public ADXBackstageContentAlignmentStyle TextAlign {
            get {
                return this.textAlign;
            }
            set {
                this.textAlign = value;
            }
        }
        /// <summary>
        /// Returns or sets a string value indicating the key or key combination to be pressed on the keyboard in order to access the control.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(true), DefaultValue(""), Localizable(true),
        Description("Returns or sets a string value indicating the key or key combination to be pressed on the keyboard in order to access the control.")]
        public string KeyTip {
            get {
                return this.AsRibbon.KeyTip;
            }
            set {
                this.AsRibbon.KeyTip = value;
            }
        }
        /// <summary>
        /// The text string shown when the user moves the mouse pointer over the control.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(true), DefaultValue(""), Localizable(true),
        Description("The text string shown when the user moves the mouse pointer over the control.")]
        public string SuperTip {
            get {
                return this.AsRibbon.SuperTip;
            }
            set {
                this.AsRibbon.SuperTip = value;
            }
        }
        /// <summary>
        /// The text string shown when the user moves the mouse pointer over the control.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(true), DefaultValue(""), Localizable(true),
        Description("The text string shown when the user moves the mouse pointer over the control.")]
        public string ScreenTip {
            get {
                return this.AsRibbon.ScreenTip;
            }
            set {
                this.AsRibbon.ScreenTip = value;
            }
        }
        /// <summary>
        /// Specifies the index of an image in an Imagelist that supplies images for the control.
        /// </summary>
        [SupportedInVisualDesigner]
        [Editor("ObroVik.Design.ADXImageIndexEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), TypeConverter("ObroVik.Design.AdvancedImageIndexConverter, ObroVik.Design.2005")]
        [Browsable(true), DefaultValue(-1), RefreshProperties(RefreshProperties.Repaint),
        Description("Specifies the index of an image in an Imagelist that supplies images for the control.")]
        public int Image {
            // An index below zero, such as the default -1, means no list image, and GetAttributes
            // then falls back to ImageMso.
            get {
                return this.AsRibbon.Image;
            }
            set {
                this.AsRibbon.Image = value;
            }
        }
        /// <summary>
        /// Returns or sets the button image color to be transparent when the bitmap is drawn.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(true),
        Description("Returns or sets the button image color to be transparent when the bitmap is drawn.")]
        public System.Drawing.Color ImageTransparentColor {
            get {
                return this.AsRibbon.ImageTransparentColor;
            }
            set {
                this.AsRibbon.ImageTransparentColor = value;
            }
        }
        /// <summary>
        /// The ImageList component providing images for the control.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(true), DefaultValue(null), RefreshProperties(RefreshProperties.Repaint),
        Description("The ImageList component providing images for the control.")]
        public System.Windows.Forms.ImageList ImageList {
            get {
                return this.AsRibbon.ImageList;
            }
            set {
                this.AsRibbon.ImageList = value;
            }
        }
        /// <summary>
        /// The Id of a built-in image.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(true), DefaultValue(""), RefreshProperties(RefreshProperties.Repaint),
        Description("The Id of a built-in image.")]
        public string ImageMso {
            get {
                return this.AsRibbon.ImageMso;
            }
            set {
                this.AsRibbon.ImageMso = value;
            }
        }
        /// <summary>
        /// Blocks re-entry while an OnClick handler is still running; it is a plain field and not a
        /// lock.
        /// </summary>
        private bool inUse;
        /// <summary>
        /// Occurs when the user clicks the button.
        /// </summary>
        [Description("Occurs when the user clicks the button.")]
        public event ADXRibbonOnClick_EventHandler OnClick;

        /// <summary>
        /// Raises OnClick once per action unless a handler is already running, in which case the
        /// nested action is dropped, not queued. A handler exception does not reach the caller; it
        /// is wrapped and passed to the owning module's DoError. The finally block clears inUse
        /// even after an error, so a failing handler does not block later clicks.
        /// </summary>
        protected override void DoInternalAction(ADXRibbonOnActionEventArgs e) {
            if (this.OnClick != null && !this.inUse) {
                this.inUse = true;
                try {
                    // Handlers receive this control as sender and the Control object carried by
                    // the action arguments.
                    this.OnClick(this, e.Control);
                } catch (Exception ex) {
                    this.AsRibbon.ADXModule.DoError(this, ADXExternalException.Wrap(ex));
                } finally {
                    this.inUse = false;
                }
            }
        }


        /// <summary>
        /// Element name used for this control in the generated markup.
        /// </summary>
        protected override string GetXmlType() {
            return "hyperlink";
        }

        /// <summary>
        /// Returns a map from attribute name to value for the hyperlink element. A SortedList keeps
        /// its keys sorted, so whoever enumerates it sees the attributes by name, not in the order
        /// they are set here.
        /// </summary>
        protected override SortedList GetAttributes() {
            SortedList list = new SortedList();

            IADXRibbonComponent control = this.AsRibbon;

            // With a module namespace the id is qualified, so Id "link1" becomes idQ
            // "default:link1"; without one the plain id attribute is used, and exactly one of the
            // two keys is set.
            if (control.ADXModule.Namespace != string.Empty) {
                list["idQ"] = "default:" + control.Id;
            }
            else {
                list["id"] = control.Id;
            }
            
            // A list image wins: Image 2 emits getImage and ignores any ImageMso. Image -1 with
            // ImageMso "X" emits imageMso="X". If neither is set, no image attribute is written at
            // all.
            if (control.Image >= 0) {
                list["getImage"] = "getImage_Callback";
            } else if (control.ImageMso != string.Empty) {
                list["imageMso"] = control.ImageMso;
            }

            // Maps each alignment to its markup word; for example MiddleCenter gives "center" and
            // BottomCenter gives "bottom", while any other value adds no alignLabel key.
            switch (this.textAlign) {
                case ADXBackstageContentAlignmentStyle.BottomCenter:
                    list["alignLabel"] = "bottom";
                    break;
                case ADXBackstageContentAlignmentStyle.BottomLeft:
                    list["alignLabel"] = "bottomLeft";
                    break;
                case ADXBackstageContentAlignmentStyle.BottomRight:
                    list["alignLabel"] = "bottomRight";
                    break;
                case ADXBackstageContentAlignmentStyle.MiddleCenter:
                    list["alignLabel"] = "center";
                    break;
                case ADXBackstageContentAlignmentStyle.MiddleLeft:
                    list["alignLabel"] = "left";
                    break;
                case ADXBackstageContentAlignmentStyle.MiddleRight:
                    list["alignLabel"] = "right";
                    break;
                case ADXBackstageContentAlignmentStyle.TopCenter:
                    list["alignLabel"] = "top";
                    break;
                case ADXBackstageContentAlignmentStyle.TopLeft:
                    list["alignLabel"] = "topLeft";
                    break;
                case ADXBackstageContentAlignmentStyle.TopRight:
                    list["alignLabel"] = "topRight";
                    break;
            }

            // Each of the four expand styles maps to its lower-case markup word; a value outside
            // them adds no expand key.
            switch (this.expand) {
                case ADXBackstageControlExpandStyle.Both:
                    list["expand"] = "both";
                    break;
                case ADXBackstageControlExpandStyle.Horizontal:
                    list["expand"] = "horizontal";
                    break;
                case ADXBackstageControlExpandStyle.Neither:
                    list["expand"] = "neither";
                    break;
                case ADXBackstageControlExpandStyle.Vertical:
                    list["expand"] = "vertical";
                    break;
            }
            // These attributes name callbacks, not values, so the key tip, label, tips and enabled
            // state are supplied when Office calls back and can change after the markup is built.
            list["getKeytip"] = "getKeytip_Callback";
            list["getLabel"] = "getLabel_Callback";
            list["getSupertip"] = "getSuperTip_Callback";
            list["getScreentip"] = "getScreenTip_Callback";
            list["getEnabled"] = "getEnabled_Callback";

            // Clicks on this control go to the shared action callback named here, not to a
            // callback specific to this control.
            list["onAction"] = "OnActionCommon_Callback";
            list["getVisible"] = "getVisible_Callback";

            return list;
        }

        /// <summary>
        /// The control keeps no root of its own: it takes the owning collection's Owner and asks
        /// that for its Root, so it must already sit in a collection that has an owner.
        /// </summary>
        protected override ADXRibbonCustomControl GetRoot() {
            return this.AsRibbon.Collection.Owner.AsRibbon.Root;
        }

        /// <summary>
        /// A hyperlink holds no child controls, so this getter and the six below return null for
        /// every child slot.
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

        protected override ADXRibbonControlCollection GetItems() {
            return null;
        }

    }
}
