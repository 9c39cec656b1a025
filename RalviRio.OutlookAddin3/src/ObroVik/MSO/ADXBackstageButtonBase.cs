/*
 * Defines a clickable button for the Office Backstage view that turns its settings into ribbon XML
 * attributes and routes user clicks to an OnClick event. Every property except IsDefinitive reads
 * and writes through AsRibbon, so the shared ribbon state lives there, while IsDefinitive is kept
 * in this class. GetXmlType and GetAttributes supply the element name and attributes for the
 * markup, and DoInternalAction runs when the host reports an action on the button. The button
 * holds no child controls, and GetRoot reaches the tree's root through the collection that
 * contains it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>
    /// Provides the base functionality
    /// </summary>
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ADXBackstageButtonBase: ADXRibbonCustomControl
    {
        #region Members
        private bool disposed;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Set while an OnClick handler is running, so that a nested action on the same button
        /// during that call is ignored instead of re-entering the handler.
        /// </summary>
        private bool inUse;
        /// <summary>
        /// Kept in this class rather than through AsRibbon; GetAttributes writes it into the markup
        /// as isDefinitive.
        /// </summary>
        private bool isDefinitive;
        #endregion

        #region Events
        [System.ComponentModel.Description("Occurs when the user clicks the button.")]
		public event ADXRibbonOnClick_EventHandler OnClick;
        #endregion

        #region Constructors
        /// <summary>
        /// Registering with the container lets it dispose this component together with its other
        /// members.
        /// </summary>
        public ADXBackstageButtonBase(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            this.InitializeComponent();
        }

        public ADXBackstageButtonBase()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Dispose
        /// <summary>
        /// The disposed flag makes the guarded block run only on the first disposing call; disposal
        /// then always continues in the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                disposed = true;
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Each property in this region except IsDefinitive forwards straight to AsRibbon, so its
        /// value is whatever that object holds.
        /// </summary>
        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrExcelWorkbook
            | ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation)]
        [TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005")]
        [Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [System.ComponentModel.Description("Ribbon types for which the Ribbon control will be shown.")]
        public ADXRibbons Ribbons
        {
            get { return this.AsRibbon.Ribbons; }
            set { this.AsRibbon.Ribbons = value; }
        }

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue("")]
        [System.ComponentModel.Description("A string value representing the control's Id.")]
        public string Id
        {
            get { return this.AsRibbon.Id; }
            set { this.AsRibbon.Id = value; }
        }

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue(-1)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [TypeConverter("ObroVik.Design.AdvancedImageIndexConverter, ObroVik.Design.2005")]
        [Editor("ObroVik.Design.ADXImageIndexEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [System.ComponentModel.Description("Specifies the index of an image in an Imagelist that supplies images for the control.")]
        public int Image
        {
            // The default -1 means no image-list entry; GetAttributes emits getImage only when
            // this is 0 or more.
            get { return this.AsRibbon.Image; }
            set { this.AsRibbon.Image = value; }
        }

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [System.ComponentModel.Description("Returns or sets the button image color to be transparent when the bitmap is drawn.")]
        public Color ImageTransparentColor
        {
            get { return this.AsRibbon.ImageTransparentColor; }
            set { this.AsRibbon.ImageTransparentColor = value; }
        }

        [Browsable(true)]
        [DefaultValue(null)]
        [SupportedInVisualDesigner]
        [RefreshProperties(RefreshProperties.Repaint)]
        [System.ComponentModel.Description("The ImageList component providing images for the control.")]
        public ImageList ImageList
        {
            get { return this.AsRibbon.ImageList; }
            set { this.AsRibbon.ImageList = value; }
        }

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [System.ComponentModel.Description("The Id of a built-in image.")]
        public string ImageMso
        {
            get { return this.AsRibbon.ImageMso; }
            set { this.AsRibbon.ImageMso = value; }
        }

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue("")]
        [Localizable(true)]
        [System.ComponentModel.Description("The caption string of the control.")]
        public string Caption
        {
            get { return this.AsRibbon.Caption; }
            set { this.AsRibbon.Caption = value; }
        }

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue(true)]
        [System.ComponentModel.Description("True if the control is enabled.")]
        public bool Enabled
        {
            get { return this.AsRibbon.Enabled; }
            set { this.AsRibbon.Enabled = value; }
        }

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue(true)]
        [System.ComponentModel.Description("True if the control is visible.")]
        public bool Visible
        {
            get { return this.AsRibbon.Visible; }
            set { this.AsRibbon.Visible = value; }
        }

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue("")]
        [Localizable(true)]
        [System.ComponentModel.Description("Returns or sets a string value indicating the key or key combination to be pressed on the keyboard in order to access the control.")]
        public string KeyTip
        {
            get { return this.AsRibbon.KeyTip; }
            set { this.AsRibbon.KeyTip = value; }
        }

        [Browsable(true)]
        [SupportedInVisualDesigner]
        [DefaultValue(false)]
        [System.ComponentModel.Description("If true, closes the Backstage view and return to the worksheet.")]
        public bool IsDefinitive
        {
            get { return this.isDefinitive; }
            set { this.isDefinitive = value; }
        }
        #endregion
        
        #region GetXmlType
        protected override string GetXmlType()
        {
            return "button";
        }
        #endregion

        #region DoInternalAction
        protected override void DoInternalAction(ADXRibbonOnActionEventArgs e)
        {
            // The handler runs only when there are subscribers and no earlier call on this button
            // is still in progress; otherwise the action is dropped without notice.
            if (this.OnClick != null && !this.inUse)
            {
                this.inUse = true;
                try
                {
                    // Passes this button and the control object carried by the event arguments to
                    // the subscribers.
                    this.OnClick(this, e.Control);
                }
                catch (Exception err)
                {
                    // Exceptions from a handler do not reach the caller; they are wrapped and
                    // reported through the owning module's DoError.
                    this.AsRibbon.ADXModule.DoError(this, ADXExternalException.Wrap(err));
                }
                finally
                {
                    // Clearing the flag in finally keeps the button usable after a handler throws;
                    // without it every later click would be ignored.
                    this.inUse = false;
                }
            }
        }
        #endregion

        #region GetAttributes
        /// <summary>
        /// Builds the attribute set for the button element. SortedList orders entries by key, so
        /// the attributes come out in alphabetical order no matter in which order they are added.
        /// </summary>
        protected override SortedList GetAttributes()
		{
            SortedList list = new SortedList();
            var ribbon = this.AsRibbon;
			// With a module namespace the Id is written as a qualified idQ with the default:
			// prefix, e.g. Id btnSave becomes idQ default:btnSave; with an empty namespace it is
			// written as a plain id.
			if (ribbon.ADXModule.Namespace != string.Empty)
			{
				list["idQ"] = "default:" + ribbon.Id;
			}
			else
				list["id"] = ribbon.Id;

            // Written in both cases, so the markup always states isDefinitive explicitly as true
            // or false.
            if (isDefinitive)
            {
                list["isDefinitive"] = "true";
            }
            else
            {
                list["isDefinitive"] = "false";
            }
			// Keytip, label, enabled and visible state are not written as fixed values; the host
			// asks for them through these named callbacks.
			list["getKeytip"] = "getKeytip_Callback";
			list["getLabel"] = "getLabel_Callback";
			list["getEnabled"] = "getEnabled_Callback";
			list["getVisible"] = "getVisible_Callback";
			// An image-list index takes precedence: with Image 3 and ImageMso also set, only
			// getImage is emitted; ImageMso is used only when Image is negative.
			if (ribbon.Image >= 0)
            {
                list["getImage"] = "getImage_Callback";
			}
			else if (ribbon.ImageMso != string.Empty)
			{
                list["imageMso"] = ribbon.ImageMso;
			}
            list["onAction"] = "onActionCommon_Callback";
            return list;
		}
		#endregion

        #region Internal Controls Base
        /// <summary>
        /// Reaches the root through the collection holding this button and that collection's owner,
        /// so the button must already sit in an owned collection when this is called.
        /// </summary>
        protected override ADXRibbonCustomControl GetRoot()
		{ 
			return this.AsRibbon.Collection.Owner.AsRibbon.Root;
		}
        /// <summary>
        /// A button has no child collections, so every collection accessor returns null.
        /// </summary>
        protected override ADXRibbonControlCollection GetControls() { return null; }
        protected override ADXRibbonControlCollection GetFirstColumn() { return null; }
        protected override ADXRibbonControlCollection GetSecondColumn() { return null; }
        protected override ADXRibbonControlCollection GetPrimaryItem() { return null; }
        protected override ADXRibbonControlCollection GetTopItems() { return null; }
        protected override ADXRibbonControlCollection GetBottomItems() { return null; }
        protected override ADXRibbonControlCollection GetItems() { return null; }
        #endregion
    }
}
