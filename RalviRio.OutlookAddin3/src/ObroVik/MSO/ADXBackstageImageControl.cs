/*
 * Describes one image entry of the Office Backstage view as a designer component and produces the
 * attributes of an "imageControl" markup element. Id, Enabled, Visible and the image properties
 * forward to the shared ribbon state behind AsRibbon, and only AltText is stored in this class.
 * GetXmlType and GetAttributes supply the element name and attributes, with callbacks standing in
 * for the enabled state, visibility and alternative text. The control has no children, and each
 * collection getter returns null.
 */
namespace ObroVik.MSO {
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// The Add-in Express 2010 and Office 2010 Managed Object representing an image shown in the Backstage view Menu Bar. [C#]</summary>
    [ComVisible(false), DesignTimeVisible(false),
    ToolboxItem(false)]
    public class ADXBackstageImageControl : ADXRibbonCustomControl {
        /// <summary>
        /// Set by the first Dispose call made with disposing true; it only records that call.
        /// </summary>
        private bool disposed;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Required by the Visual Component Manager.
        /// </summary>
        public ADXBackstageImageControl(System.ComponentModel.IContainer container) {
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
        public ADXBackstageImageControl() {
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
        /// Forwarded to AsRibbon like the other control properties; the designer default is the six
        /// listed ribbon types combined as flags.
        /// </summary>
        [SupportedInVisualDesigner,
        Browsable(true),
        Description("Ribbon types for which the Ribbon control will be shown."),
        Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"),
        DefaultValue(
        ADXRibbons.msrOutlookMailRead |
        ADXRibbons.msrOutlookMailCompose |
        ADXRibbons.msrExcelWorkbook |
        ADXRibbons.msrWordDocument |
        ADXRibbons.msrAccessDatabase |
        ADXRibbons.msrPowerPointPresentation),
        TypeConverterAttribute("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005")]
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
        [SupportedInVisualDesigner,
        Browsable(true), DefaultValue(""),
        Description("A string value representing the control's Id.")]
        public string Id {
            // Id, Enabled, Visible and the image properties keep no copy here; each get or set
            // goes straight through AsRibbon.
            get {
                return this.AsRibbon.Id;
            }
            set {
                this.AsRibbon.Id = value;
            }
        }
        /// <summary>
        /// True if the control is enabled.
        /// </summary>
        [SupportedInVisualDesigner,
        Browsable(true), DefaultValue(true),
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
        [SupportedInVisualDesigner,
        Browsable(true), DefaultValue(true),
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
        /// Specifies the index of an image in an Imagelist that supplies images for the control.
        /// </summary>
        [SupportedInVisualDesigner,
        Browsable(true), DefaultValue(-1),
        Editor("ObroVik.Design.ADXImageIndexEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"),
        RefreshProperties(RefreshProperties.Repaint), 
        TypeConverter("ObroVik.Design.AdvancedImageIndexConverter, ObroVik.Design.2005"),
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
        [SupportedInVisualDesigner,
        Browsable(true), Description("Returns or sets the button image color to be transparent when the bitmap is drawn.")]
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
        [SupportedInVisualDesigner,
        Browsable(true), DefaultValue(null), RefreshProperties(RefreshProperties.Repaint),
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
        [SupportedInVisualDesigner,
        Browsable(true), DefaultValue(""), RefreshProperties(RefreshProperties.Repaint),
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
        /// Held in this class with an empty default; GetAttributes does not write this text into
        /// the markup, only the name of the getAltText callback.
        /// </summary>
        private string altText = string.Empty;
        [Description("")]
        [SupportedInVisualDesigner, Localizable(true), Browsable(true), DefaultValue("")]
        public string AltText {
            get { return this.altText; }
            set { this.altText = value; }
        }

        protected override string GetXmlType() {
            return "imageControl";
        }

        /// <summary>
        /// Builds the attribute map for the imageControl element, sorted by key. Compared with the
        /// hyperlink control it sets no label, tip, alignment, expand or action attributes.
        /// </summary>
        protected override SortedList GetAttributes() {
            SortedList list = new SortedList();

            IADXRibbonComponent control = this.AsRibbon;

            // With a module namespace, Id "img1" becomes idQ "default:img1"; otherwise the plain
            // id attribute is used, and exactly one of the two keys is set.
            if (control.ADXModule.Namespace != string.Empty) {
                list["idQ"] = "default:" + control.Id;
            }
            else {
                list["id"] = control.Id;
            }
            
            // Image 0 or above emits getImage and ignores ImageMso. Image -1 with ImageMso "X"
            // emits imageMso="X", and with both unset no image attribute appears.
            if (control.Image >= 0) {
                list["getImage"] = "getImage_Callback";
            } else if (control.ImageMso != string.Empty) {
                list["imageMso"] = control.ImageMso;
            }
            // Enabled state, visibility and alternative text are given as callback names, so they
            // are read when Office calls back, not when the markup is built.
            list["getEnabled"] = "getEnabled_Callback";
            list["getVisible"] = "getVisible_Callback";
            list["getAltText"] = "getAltText_Callback";

            return list;
        }

        /// <summary>
        /// Reaches the root through the owning collection's Owner, so the control must already
        /// belong to an owned collection when this is called.
        /// </summary>
        protected override ADXRibbonCustomControl GetRoot() {
            return this.AsRibbon.Collection.Owner.AsRibbon.Root;
        }

        /// <summary>
        /// An image control holds no child controls, so this getter and the six below return null
        /// for every child slot.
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
