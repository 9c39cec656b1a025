using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>
    /// Encapsulates a custom Ribbon button.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false), DefaultEvent("OnClick")]
    
	public class ADXRibbonButton : ADXRibbonCustomControl
	{ 
		/// <summary>
		/// Release resources
		/// </summary>
		private bool disposed = false;

        /// <summary>
        /// Holds only an empty container created by InitializeComponent; Dispose never touches it,
        /// so nothing is added to or released through it here.
        /// </summary>
        private System.ComponentModel.Container components = null;
		/// <summary>
		/// OnAction - called inside
		/// </summary>
		private bool inUse = false;
		/// <summary>
		/// Stored on this component rather than in AsRibbon, so GetXmlType and GetAttributes read
		/// it directly when choosing between toggleButton and button markup.
		/// </summary>
		private bool toggleButton = false;
		private ADXParseMsoXmlTypeAs parseMsoXmlTypeAs = ADXParseMsoXmlTypeAs.pxtDefault;

        /// <summary />
        public ADXRibbonButton(System.ComponentModel.IContainer container)
		{
			// Registering with the designer container first means a later failure in
			// InitializeComponent still leaves the component owned and disposed by that container.
			container.Add(this);
			InitializeComponent();
		}
        /// <summary />
        public ADXRibbonButton()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			// The disposed flag is set only on an explicit Dispose call; finalizer-driven calls
			// skip straight to the base class.
			if (disposing)
			{
				if (!this.disposed)
				{ 
					this.disposed = true;
				}
			}
			// Always forwarded, even on a second Dispose call, so the base class must tolerate
			// being disposed more than once.
			base.Dispose (disposing);
		}
        /// <summary />
        private void InitializeComponent() 
		{
            components = new Container();
		}
        /// <summary>
        /// Ribbon types for which the Ribbon control will be shown.
        /// </summary>
        [Browsable(true), TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005"),
        Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), 
        DefaultValue(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrExcelWorkbook | ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation),
        Description("Ribbon types for which the Ribbon control will be shown.")]
        public ADXRibbons Ribbons
		{
			get
			{
				// Every Ribbon-facing property delegates to AsRibbon, so state set here is what
				// the XML attribute and callback code later reads back.
				return AsRibbon.Ribbons;
			}
			set
			{
				AsRibbon.Ribbons = value;
			}
		}
        /// <summary>
        /// A string value representing the control's Id.
        /// </summary>
        [Browsable(true), DefaultValue(""), Description("A string value representing the control's Id.")]
        public string Id
		{
			get
			{
				return AsRibbon.Id;
			}
			set
			{
				AsRibbon.Id = value;
			}
		}
        /// <summary>
        /// A string value representing the Id of a built-in Ribbon control.
        /// </summary>
        [Browsable(true), DefaultValue(""), Description("A string value representing the Id of a built-in Ribbon control.")]
        public string IdMso
		{
			get
			{
				return AsRibbon.IdMso;
			}
			set
			{
				AsRibbon.IdMso = value;
			}
		}
        /// <summary>
        /// Specifies the index of an image in an Imagelist that supplies images for the custom control.
        /// </summary>
        [Browsable(true), DefaultValue(-1), Editor("ObroVik.Design.ADXImageIndexEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), RefreshProperties(RefreshProperties.Repaint), TypeConverter("ObroVik.Design.AdvancedImageIndexConverter, ObroVik.Design.2005"), SupportedInVisualDesigner, Description("Specifies the index of an image in an Imagelist that supplies images for the control.")]
        public int Image
		{
			get
			{
				return AsRibbon.Image;
			}
			set
			{
				AsRibbon.Image = value;
			}
		}
        /// <summary>
        /// Returns or sets the button image color to be transparent when the bitmap is drawn.
        /// </summary>
        [Browsable(true), SupportedInVisualDesigner, Description("Returns or sets the button image color to be transparent when the bitmap is drawn.")]
        public Color ImageTransparentColor
		{
			get
			{
				return AsRibbon.ImageTransparentColor;
			}
			set
			{
				AsRibbon.ImageTransparentColor = value;
			}
		}
        /// <summary>
        /// The ImageList component providing images for the control.
        /// </summary>
        [Browsable(true), DefaultValue(null), RefreshProperties(RefreshProperties.Repaint), SupportedInVisualDesigner, Description("The ImageList component providing images for the control.")]
        public ImageList ImageList
		{
			get 
			{
				return AsRibbon.ImageList;
			}
			set
			{
				AsRibbon.ImageList = value;
			}
		}
        /// <summary>
        /// The Id of a built-in image.
        /// </summary>
        [Browsable(true), DefaultValue(""), RefreshProperties(RefreshProperties.Repaint), Description("The Id of a built-in image.")]
        public String ImageMso
		{
			get 
			{
				return AsRibbon.ImageMso;
			}
			set
			{
				AsRibbon.ImageMso = value;
			}
		}
        /// <summary>
        /// The control will be inserted after a built-in Ribbon control identified by the IdMso specified in this property.
        /// </summary>
        [Browsable(true), DefaultValue(""), RefreshProperties(RefreshProperties.Repaint), Description("The control will be inserted after a built-in Ribbon control identified by the IdMso specified in this property.")]
        public string InsertAfterIdMso
		{
			get
			{
				return AsRibbon.InsertAfterIdMso;
			}
			set
			{
				AsRibbon.InsertAfterIdMso = value;
			}
		}
        /// <summary>
        /// The control will be inserted after a custom Ribbon control identified by the Id specified in this property.
        /// </summary>
        [Browsable(true), DefaultValue(""), RefreshProperties(RefreshProperties.Repaint), Description("The control will be inserted after a custom Ribbon control identified by the Id specified in this property.")]
        public string InsertAfterId
		{
			get
			{
				return AsRibbon.InsertAfterId;
			}
			set
			{
				AsRibbon.InsertAfterId = value;
			}
		}
        /// <summary>
        /// The control will be inserted before a built-in Ribbon control identified by the IdMso specified in this property.
        /// </summary>
        [Browsable(true), DefaultValue(""), RefreshProperties(RefreshProperties.Repaint), Description("The control will be inserted before a built-in Ribbon control identified by the IdMso specified in this property.")]
        public string InsertBeforeIdMso
		{
			get
			{
				return AsRibbon.InsertBeforeIdMso;
			}
			set
			{
				AsRibbon.InsertBeforeIdMso = value;
			}
		}
        /// <summary>
        /// The caption string of the control.
        /// </summary>
        [Browsable(true), DefaultValue(""), Localizable(true), SupportedInVisualDesigner, Description("The caption string of the control.")]
        public string Caption
		{
			get
			{
				return AsRibbon.Caption;
			}
			set
			{
				AsRibbon.Caption = value;
			}
		}
        /// <summary>
        /// True if the caption is visible.
        /// </summary>
        [Browsable(true), DefaultValue(true), SupportedInVisualDesigner, Description("True if the caption is visible.")]
        public bool ShowCaption
		{
			get
			{
				return AsRibbon.ShowCaption;
			}
			set
			{
				AsRibbon.ShowCaption = value;
			}
		}
        /// <summary>
        /// The control will be inserted before a custom Ribbon control identified by the Id specified in this property.
        /// </summary>
        [Browsable(true), DefaultValue(""), RefreshProperties(RefreshProperties.Repaint), Description("The control will be inserted before a custom Ribbon control identified by the Id specified in this property.")]
        public string InsertBeforeId
		{
			get
			{
				return AsRibbon.InsertBeforeId;
			}
			set
			{
				AsRibbon.InsertBeforeId = value;
			}
		}
        /// <summary>
        /// The description of the control.
        /// </summary>
        [Browsable(true), DefaultValue(""), Localizable(true), SupportedInVisualDesigner, Description("The description of the control.")]
        public string Description
		{
			get { return AsRibbon.Description; }
			set { AsRibbon.Description = value; }
		}
        /// <summary>
        /// Returns or sets the size of the control.
        /// </summary>
        [Browsable(true), DefaultValue(ADXRibbonXControlSize.Regular), SupportedInVisualDesigner, Description("Returns or sets the size of the control.")]
        public ADXRibbonXControlSize Size
		{
			get { return AsRibbon.Size; }
			set { AsRibbon.Size = value;}
		}
        /// <summary>
        /// True if the control is enabled.
        /// </summary>
        [Browsable(true), DefaultValue(true), SupportedInVisualDesigner, Description("True if the control is enabled.")]
        public bool Enabled
		{
			get { return AsRibbon.Enabled; }
			set { AsRibbon.Enabled = value; }
		}
        /// <summary>
        /// True if the control is visible.
        /// </summary>
        [Browsable(true), DefaultValue(true), SupportedInVisualDesigner, Description("True if the control is visible.")]
        public bool Visible
		{
			get { return AsRibbon.Visible; }
			set { AsRibbon.Visible = value; }
		}
        /// <summary>
        /// The text string shown when the user moves the mouse pointer over the control.
        /// </summary>
        [Browsable(true), DefaultValue(""), Localizable(true), SupportedInVisualDesigner, Description("The text string shown when the user moves the mouse pointer over the control.")]
        public string SuperTip
		{
			get { return AsRibbon.SuperTip; }
			set { AsRibbon.SuperTip = value; }
		}
        /// <summary>
        /// The text string shown when the user moves the mouse pointer over the control.
        /// </summary>
        [Browsable(true), DefaultValue(""), Localizable(true), SupportedInVisualDesigner, Description("The text string shown when the user moves the mouse pointer over the control.")]
        public string ScreenTip
		{
			get { return AsRibbon.ScreenTip; }
			set { AsRibbon.ScreenTip = value; }
		}
        /// <summary>
        /// Returns or sets a string value indicating the key or key combination to be pressed on the keyboard in order to access the control.
        /// </summary>
        [Browsable(true), DefaultValue(""), Localizable(true), SupportedInVisualDesigner, Description("Returns or sets a string value indicating the key or key combination to be pressed on the keyboard in order to access the control.")]
        public string KeyTip
		{
			get { return AsRibbon.KeyTip; }
			set { AsRibbon.KeyTip = value; }
		}
        /// <summary>
        /// Specifies if the control is a ToggleButton control.
        /// </summary>
        [Browsable(true), DefaultValue(false), RefreshPropertiesList("Pressed"), SupportedInVisualDesigner, Description("Specifies if the control is a ToggleButton control.")]
        public bool ToggleButton
		{
			get 
			{
                // Only the ToggleButton property and not Pressed is stored locally; Pressed goes
                // through AsRibbon like the other properties.
                return toggleButton;
			}
			set 
			{
				toggleButton = value;
			}
		}
        /// <summary>
        /// When adding a built-in control to a custom Ribbon tab, group, etc., it is required to specify the type of the control to be added. In rare cases, Ribbon XML requires the control type to be specified as 'control' rather than any specific type. Use this property to change the type of the Ribbon control to be added.
        /// </summary>
        [Browsable(true), DefaultValue(ADXParseMsoXmlTypeAs.pxtDefault), Description("When adding a built-in control to a custom Ribbon tab, group, etc., it is required to specify the type of the control to be added. In rare cases, Ribbon XML requires the control type to be specified as 'control' rather than any specific type. Use this property to change the type of the Ribbon control to be added.")]
        public ADXParseMsoXmlTypeAs ParseMsoXmlTypeAs
		{
			get { return parseMsoXmlTypeAs; }
			set { parseMsoXmlTypeAs = value; }
		}
        /// <summary>An overloaded method</summary>
        protected override string GetXmlType()
		{
			// A non-empty IdMso means a built-in control is being placed, so its XML element type
			// comes from ParseMsoXmlTypeAs and ToggleButton rather than from where it sits.
			if (this.IdMso != string.Empty)
			{
                // The generic "control" type is emitted only at run time; in the designer a
                // built-in button still reports "button" or "toggleButton".
                if (parseMsoXmlTypeAs == ADXParseMsoXmlTypeAs.pxtControl && !this.DesignMode)
				{
					return "control";
				}
				else if (toggleButton)
					return "toggleButton";
				else
					return "button";
			}
			// A button with no owning collection skips the owner checks and falls through to the
			// plain toggle rule.
			if (this.AsRibbon.Collection != null)
			{
				// On the Quick Access Toolbar or inside a custom drop-down the element is always
				// "button", even when ToggleButton is true.
				if (this.GetRoot() is ADXRibbonQuickAccessToolbar || 
					this.AsRibbon.Collection.Owner is ADXRibbonCustomDropDown)
					return "button";
				else if (toggleButton)
					return "toggleButton"; 
				else
                    return "button";
			}
			else
            {
				if (toggleButton)
					return "toggleButton"; 
				else
                    return "button";
			}
			
		}
        /// <summary>
        /// True if the control is pressed.
        /// </summary>
        [Browsable(true), DefaultValue(false), RefreshPropertiesList("ToggleButton"), SupportedInVisualDesigner, Description("True if the control is pressed.")]
        public bool Pressed
		{
			get
			{
				return AsRibbon.Pressed;
			}
			set
			{
				AsRibbon.Pressed = value; 
			}
		}
        /// <summary>An overloaded method</summary>
        protected override void DoInternalAction(ADXRibbonOnActionEventArgs e)
		{
            // The pressed state reported by Office is stored before the handler runs, so a handler
            // reading state sees the new value even if it throws.
            pressed_ = e.Pressed;
            // inUse blocks re-entry: if the handler causes another action on this control, that
            // nested action only records the pressed state and raises no event.
            if (this.OnClick != null && !this.inUse)
			{
				this.inUse = true;
				try
				{
					// Both the Office control and the new pressed state are passed, so one handler
					// can serve a plain and a toggle button.
					this.OnClick(this, e.Control, e.Pressed);
				}
				catch (Exception exc)
				{
					// Handler exceptions are routed to the module error handler instead of
					// propagating back into the Office callback.
					this.AsRibbon.ADXModule.DoError(this, ADXExternalException.Wrap(exc));
				}
				finally
				{
					// Cleared in finally so a throwing handler does not leave the button
					// permanently unable to raise OnClick.
					this.inUse = false;
				}
			}
		}
        /// <summary>An overloaded method</summary>
        protected override SortedList GetAttributes()
        {
            // SortedList keeps attribute names in ordinal key order, so the emitted XML attribute
            // order is stable regardless of insertion order.
            SortedList L = new SortedList();
            IADXRibbonComponent asRibbon = this.AsRibbon;
            if (this.IdMso != string.Empty)
            {
                L["idMso"] = asRibbon.IdMso;
                // When the parent is itself a built-in control, only idMso is written; label,
                // tips, enabled state and placement are all skipped by this early return.
                if (AsRibbon.Collection.Owner.AsRibbon.IdMso != string.Empty)
                {
                    return L;
                }
                // Built-in controls get static attribute values and only when non-empty, so an
                // empty caption keeps the built-in label.
                if (asRibbon.Caption != string.Empty)
                {
                    L["label"] = asRibbon.Caption;
                }
                if (asRibbon.SuperTip != string.Empty)
                {
                    L["supertip"] = asRibbon.SuperTip;
                }
                if (asRibbon.ScreenTip != string.Empty)
                {
                    L["screentip"] = asRibbon.ScreenTip;
                }
                // showLabel and enabled are always written for a built-in control, overriding its
                // defaults even when left at true.
                L["showLabel"] = asRibbon.ShowCaption ? "true" : "false";
                L["enabled"] = asRibbon.Enabled ? "true" : "false";
                if (asRibbon.Description != string.Empty)
                {
                    L["description"] = asRibbon.Description;
                }
            }
            else
            {
                // A module namespace makes the id qualified as "default:<Id>"; this takes priority
                // over the per-instance suffix below.
                if (asRibbon.ADXModule.Namespace != string.Empty)
                {
                    L["idQ"] = "default:" + asRibbon.Id;
                }
                else if (GetUniqueId() != 0)
                {
                    L["id"] = asRibbon.Id + "_adx_context_menu_" + GetUniqueId().ToString();
                }
                else
                {
                    L["id"] = asRibbon.Id;
                }
                // getImage is requested only for a valid image index; the default -1 leaves the
                // image to ImageMso or none.
                if (asRibbon.Image >= 0)
                {
                    L["getImage"] = "getImage_Callback";
                }
                L["getKeytip"] = "getKeytip_Callback";
                L["getLabel"] = "getLabel_Callback";
                L["getSupertip"] = "getSuperTip_Callback";
                L["getScreentip"] = "getScreenTip_Callback";
                L["getShowLabel"] = "getShowLabel_Callback";
                L["getEnabled"] = "getEnabled_Callback";
                L["getShowImage"] = "getShowImage_Callback";
                // These containers always get the common onAction with no getPressed, so
                // ToggleButton has no effect there; this matches the plain "button" type chosen in
                // GetXmlType for the toolbar.
                if (GetRoot() is ADXRibbonQuickAccessToolbar ||
                    asRibbon.Collection.Owner is ADXRibbonDropDown ||
                    asRibbon.Collection.Owner is ADXRibbonGallery)
                {
                    L["onAction"] = "onActionCommon_Callback";
                }
                else if (toggleButton)
                {
                    L["getPressed"] = "getPressed_Callback";
                    L["onAction"] = "onActionState_Callback";
                }
                else
                {
                    L["onAction"] = "onActionCommon_Callback";
                }
                L["getDescription"] = "getDescription_Callback";
            }
            // Only the first non-empty placement property is emitted, in the order built-in-after,
            // custom-after, built-in-before, custom-before; the rest are ignored.
            if (asRibbon.InsertAfterIdMso != string.Empty)
            {
                L["insertAfterMso"] = asRibbon.InsertAfterIdMso;
            }
            else if (asRibbon.InsertAfterId != string.Empty)
            {
                L["insertAfterQ"] = asRibbon.InsertAfterId;
            }
            else if (asRibbon.InsertBeforeIdMso != string.Empty)
            {
                L["insertBeforeMso"] = asRibbon.InsertBeforeIdMso;
            }
            else if (asRibbon.InsertBeforeId != string.Empty)
            {
                L["insertBeforeQ"] = asRibbon.InsertBeforeId;
            }
            // imageMso is written for built-in and custom buttons alike, alongside getImage when
            // both are set.
            if (asRibbon.ImageMso != string.Empty)
            {
                L["imageMso"] = asRibbon.ImageMso;
            }
            // getSize is omitted in these owners and roots, so Size only takes effect for buttons
            // placed directly elsewhere, such as in a group.
            if (!(asRibbon.Collection.Owner is ADXRibbonCustomDropDown ||
                asRibbon.Collection.Owner is ADXRibbonMenu ||
                asRibbon.Collection.Owner is ADXRibbonSplitButton ||
                asRibbon.Collection.Owner is ADXRibbonButtonGroup ||
                GetRoot() is ADXRibbonQuickAccessToolbar ||
                GetRoot() is ADXRibbonContextMenu ||
                GetRoot() is ADXRibbonOfficeMenu))
            {
                L["getSize"] = "getSize_Callback";
            }
            // Inside a split button the visibility callback is not emitted, so Visible has no
            // effect there.
            if (!(asRibbon.Collection.Owner is ADXRibbonSplitButton))
            {
                L["getVisible"] = "getVisible_Callback";
            }
            return L;
        }
        /// <summary>An overloaded method</summary>
        protected override ADXRibbonCustomControl GetRoot()
		{
			// Requires an owning collection whose owner has a root; a detached button throws here
			// and in GetAttributes.
			return this.AsRibbon.Collection.Owner.AsRibbon.Root;
		}
        /// <summary>An overloaded method</summary>
        protected override ADXRibbonControlCollection GetControls()
		{
			// A button has no child controls, so every child-collection accessor returns null.
			return null;
		}
        /// <summary>An overloaded method</summary>
        protected override ADXRibbonControlCollection GetFirstColumn()
		{
			return null;
		}
        /// <summary>An overloaded method</summary>
        protected override ADXRibbonControlCollection GetSecondColumn()
		{
			return null;
		}
        /// <summary>An overloaded method</summary>
        protected override ADXRibbonControlCollection GetPrimaryItem()
		{
			return null;
		}
        /// <summary>An overloaded method</summary>
        protected override ADXRibbonControlCollection GetTopItems()
		{
			return null;
		}
        /// <summary>An overloaded method</summary>
        protected override ADXRibbonControlCollection GetBottomItems()
		{
			return null;
		}
        /// <summary>An overloaded method</summary>
        protected override ADXRibbonControlCollection GetItems()
		{
			return null;
		}
        /// <summary>
        /// Occurs when the user clicks the button.
        /// </summary>
        [Description("Occurs when the user clicks the button.")]
        public event ADXRibbonOnAction_EventHandler OnClick;
	}
}
