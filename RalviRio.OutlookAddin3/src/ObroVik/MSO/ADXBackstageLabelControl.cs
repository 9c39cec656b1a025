/*
 * Describes one text label of the Office Backstage view as a designer component and produces the
 * attributes of a "labelControl" markup element. Id, Caption, Enabled and Visible forward to the
 * shared ribbon state behind AsRibbon, while Expand, TextAlign and WordWrap are stored in fields
 * here. GetAttributes reads those three fields directly, turns alignment and expansion into markup
 * words and inverts WordWrap into noWrap. The label text itself is supplied through a callback.
 * The control has no children, and each collection getter returns null.
 */
namespace ObroVik.MSO {
    using System.Collections;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;


    /// <summary>
    /// The Add-in Express 2010 and Office 2010 Managed Object representing a text label shown in the Backstage view Menu Bar. [C#]</summary>
    [ComVisible(false), DesignTimeVisible(false),
    ToolboxItem(false)]
    public class ADXBackstageLabelControl : ADXRibbonCustomControl {
        /// <summary>
        /// Set by the first Dispose call made with disposing true; it only records that call.
        /// </summary>
        private bool disposed;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Required by the Visual Component Manager.
        /// </summary>
        public ADXBackstageLabelControl(System.ComponentModel.IContainer container) {
            // A null container throws here before InitializeComponent runs; adding the control
            // sites it in the container that created it.
            container.Add(this);
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            this.InitializeComponent();
        }
        /// <summary>
        /// Required by the Visual Component Manager.
        /// </summary>
        public ADXBackstageLabelControl() {
            this.InitializeComponent();
        }
        /// <summary>
        /// The flag changes only on a disposing call, and base.Dispose runs in every case and does
        /// the actual cleanup.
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
        /// Forwarded to AsRibbon; the designer default is the six listed ribbon types combined as
        /// flags.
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
            // The caption is not written into the markup; GetAttributes only emits the getLabel
            // callback name, so the text is fetched when Office calls back.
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
        /// Stored here and read only by GetAttributes; since it starts as Neither, expand="neither"
        /// is written even when the default is kept.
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
        /// Has no initializer, so it starts at the enum's zero value; an alignLabel attribute
        /// appears only when the value matches one of GetAttributes' nine cases.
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
        /// Defaults to true, which GetAttributes writes as noWrap="false".
        /// </summary>
        private bool wordWrap = true;
        /// <summary>
        /// Gets or sets a value indicating whether the text in a label automatically continues on the next line when it reaches the end of the container.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(true), DefaultValue(true),
        Description("Gets or sets a value indicating whether the text in a label automatically continues on the next line when it reaches the end of the container.")]
        public bool WordWrap {
            get {
                return this.wordWrap;
            }
            set {
                this.wordWrap = value;
            }
        }
        /// <summary>
        /// Element name used for this control in the generated markup.
        /// </summary>
        protected override string GetXmlType() {
            return "labelControl";
        }

        /// <summary>
        /// Builds the attribute map for the labelControl element, sorted by key. It has no image or
        /// action attributes, only id, alignment, expansion, wrapping and the label, enabled and
        /// visible callbacks.
        /// </summary>
        protected override SortedList GetAttributes() {
            SortedList list = new SortedList();

            IADXRibbonComponent control = this.AsRibbon;

            // With a module namespace, Id "lbl1" becomes idQ "default:lbl1"; otherwise the plain
            // id attribute is used, and exactly one of the two keys is set.
            if (control.ADXModule.Namespace != string.Empty) {
                list["idQ"] = "default:" + control.Id;
            }
            else {
                list["id"] = control.Id;
            }
            
            // Each alignment maps to its markup word, for example TopRight to "topRight" and
            // MiddleLeft to "left"; any unmatched value adds no alignLabel key.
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
            list["getLabel"] = "getLabel_Callback";
            list["getEnabled"] = "getEnabled_Callback";
            list["getVisible"] = "getVisible_Callback";
            // The markup attribute has the opposite sense of the property: WordWrap true gives
            // noWrap "false", and WordWrap false gives noWrap "true".
            list["noWrap"] = this.wordWrap ? "false" : "true";

            return list;
        }

        /// <summary>
        /// Reaches the root through the owning collection's Owner, so the label must already belong
        /// to an owned collection when this is called.
        /// </summary>
        protected override ADXRibbonCustomControl GetRoot() {
            return this.AsRibbon.Collection.Owner.AsRibbon.Root;
        }

        /// <summary>
        /// A label holds no child controls, so this getter and the six below return null for every
        /// child slot.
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
