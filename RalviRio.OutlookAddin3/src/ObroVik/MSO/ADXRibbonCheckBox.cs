using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// Encapsulates a custom Ribbon checkbox.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(false), ComVisible(false), DefaultEvent("OnClick")]
    
	public class ADXRibbonCheckBox : ADXRibbonCustomControl
    { 
		/// <summary>
		/// Release resources
		/// </summary>
		private bool disposed = false;

        /// <summary>
        /// Holds only an empty container created by InitializeComponent; Dispose never touches it.
        /// </summary>
        private System.ComponentModel.Container components = null;
		/// <summary>
		/// OnAction - called inside
		/// </summary>
		private bool inUse = false;

        /// <summary>
		/// Called by Windows Forms Designer
		/// </summary>
		public ADXRibbonCheckBox(System.ComponentModel.IContainer container)
		{
			// Registering with the designer container first means the container owns and disposes
			// this component.
			container.Add(this);
			InitializeComponent();
			
		}
        /// <summary />
        public ADXRibbonCheckBox()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			// The disposed flag is set only on an explicit Dispose call; the base class is always
			// called afterwards.
			if (disposing)
			{
				if (!this.disposed)
				{ 
                    this.disposed = true;
				}
			}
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
        [Browsable(true), TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005"), EditorAttribute("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"), DefaultValueAttribute(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose | ADXRibbons.msrExcelWorkbook | ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase | ADXRibbons.msrPowerPointPresentation), Description("Ribbon types for which the Ribbon control will be shown.")]
        public ADXRibbons Ribbons
        {
            get
            {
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
        /// The control will be inserted after a built-in Ribbon control identified by the IdMso specified in this property.
        /// </summary>
        [Browsable(true), DefaultValue(""), RefreshProperties(System.ComponentModel.RefreshProperties.Repaint) , Description("The control will be inserted after a built-in Ribbon control identified by the IdMso specified in this property.")]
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
        [Browsable(true), DefaultValue(""), RefreshProperties(System.ComponentModel.RefreshProperties.Repaint) , Description("The control will be inserted after a custom Ribbon control identified by the Id specified in this property.")]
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
        [Browsable(true), DefaultValue(""), RefreshProperties(System.ComponentModel.RefreshProperties.Repaint) , Description("The control will be inserted before a built-in Ribbon control identified by the IdMso specified in this property.")]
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
        /// The control will be inserted before a custom Ribbon control identified by the Id specified in this property.
        /// </summary>
        [Browsable(true), DefaultValue(""), RefreshProperties(System.ComponentModel.RefreshProperties.Repaint) , Description("The control will be inserted before a custom Ribbon control identified by the Id specified in this property.")]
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
        /// The description of the control.
        /// </summary>
        [Browsable(true), DefaultValue(""), Localizable(true), SupportedInVisualDesigner, Description("The description of the control.")]
        public string Description
        {
            get { return AsRibbon.Description; }
            set { AsRibbon.Description = value; }
        }
        /// <summary>
        /// True if the control is pressed.
        /// </summary>
        [Browsable(true), DefaultValue(false), SupportedInVisualDesigner, Description("True if the control is pressed.")]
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
        /// <summary>An overloaded method</summary>
        protected override string GetXmlType()
        {
            // A built-in check box is emitted as the generic "control" element at run time, unlike
            // a button, which keeps its specific type; the designer still sees "checkBox".
            if (this.IdMso != string.Empty && !this.DesignMode)
            {
                return "control";
            }
            return "checkBox";
        }
        /// <summary>An overloaded method</summary>
        protected override void DoInternalAction(ADXRibbonOnActionEventArgs e)
        {
            // The new checked state is stored before the handler runs, so it is recorded even if
            // the handler throws or is skipped.
            pressed_ = e.Pressed;
            // inUse blocks re-entry: a nested action caused by the handler only records the state
            // and raises no second event.
            if (this.OnClick != null && !this.inUse)
            {
                this.inUse = true;
                try
                {
                    this.OnClick(this, e.Control, e.Pressed);
                }
                catch (Exception exc)
                {
                    // Handler exceptions are reported through the module error handler rather than
                    // returned to Office.
                    this.AsRibbon.ADXModule.DoError(this, ADXExternalException.Wrap(exc));
                }
                finally
                {
                    // Cleared in finally so a failing handler does not disable later clicks.
                    this.inUse = false;
                }
            }
        }
        /// <summary>An overloaded method</summary>
        protected override SortedList GetAttributes()
        {
            SortedList L = new SortedList();
            IADXRibbonComponent asRibbon = this.AsRibbon;
            if (this.IdMso != string.Empty)
            {
                L["idMso"] = asRibbon.IdMso;
                // Under a built-in parent only idMso is written, skipping tips, enabled state and
                // placement.
                if (this.AsRibbon.Collection.Owner.AsRibbon.IdMso != string.Empty)
                {
                    return L;
                }
                // Unlike a built-in button, a built-in check box also gets a static keytip when
                // one is set.
                if (asRibbon.KeyTip != string.Empty)
                {
                    L["keytip"] = asRibbon.KeyTip;
                }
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
                // enabled is always written for a built-in check box; no showLabel attribute
                // exists for check boxes here.
                L["enabled"] = asRibbon.Enabled ? "true" : "false";
                if (asRibbon.Description != string.Empty)
                {
                    L["description"] = asRibbon.Description;
                }
            }
            else
            {
                // A namespace qualifies the id as "default:<Id>" and takes priority over the
                // per-instance suffix.
                if (asRibbon.ADXModule.Namespace != string.Empty)
                {
                    L["idQ"] = "default:" + asRibbon.Id;
                }
                else if (this.GetUniqueId() != 0)
                {
                    L["id"] = asRibbon.Id + "_adx_context_menu_" + this.GetUniqueId().ToString();
                }
                else
                {
                    L["id"] = asRibbon.Id;
                }
                L["getKeytip"] = "getKeytip_Callback";
                L["getLabel"] = "getLabel_Callback";
                L["getSupertip"] = "getSuperTip_Callback";
                L["getScreentip"] = "getScreenTip_Callback";
                L["getEnabled"] = "getEnabled_Callback";
                L["getDescription"] = "getDescription_Callback";
                // A check box always uses getPressed and the state-carrying onAction so its
                // checked state reaches DoInternalAction.
                L["getPressed"] = "getPressed_Callback";
                L["onAction"] = "onActionState_Callback";
            }
            // Only the first non-empty placement property is used, in the order built-in-after,
            // custom-after, built-in-before, custom-before.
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
            // Unlike the button, getVisible is emitted for every owner, including under a built-in
            // control that is not the parent.
            L["getVisible"] = "getVisible_Callback";
            return L;
        }
        /// <summary>An overloaded method</summary>
        protected override ADXRibbonCustomControl GetRoot()
        {
            // Requires an owning collection whose owner has a root; a detached check box throws
            // here and in GetAttributes.
            return AsRibbon.Collection.Owner.AsRibbon.Root;
        }
        /// <summary>An overloaded method</summary>
        protected override ADXRibbonControlCollection GetControls()
        {
            // A check box has no child controls, so every child-collection accessor returns null.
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
        /// Occurs when the user clicks the control.
        /// </summary>
        [Description("Occurs when the user clicks the control.")]
        public event ADXRibbonOnAction_EventHandler OnClick;
    }
}
