using System;
using System.Resources;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>
    /// Represents a Add-in Express Backstage EditBox control.
    /// </summary>
    [ComVisible(false), ToolboxItem(false), DesignTimeVisible(false), DefaultEvent("OnChange")]
    public class ADXBackstageEditBox : ADXRibbonCustomControl
    {
        /// <summary>
        /// Set on the first disposing call so later Dispose calls skip this block; base.Dispose
        /// still runs every time.
        /// </summary>
        bool disposed;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Occurs when the value in the control is changed and committed by the user.
        /// </summary>
        [Description("Occurs when the value in the control is changed and committed by the user.")]
        public event ADXRibbonOnActionChange_EventHandler OnChange;
        /// <summary>
        /// Default matches the DefaultValue attribute on Expand, so the designer does not serialize
        /// it and GetAttributes emits expand="neither".
        /// </summary>
        private ADXBackstageControlExpandStyle expand = ADXBackstageControlExpandStyle.Neither;
        /// <summary>
        /// Default matches the DefaultValue attribute on TextAlign, so an untouched control emits
        /// alignLabel="topLeft".
        /// </summary>
        private ADXBackstageContentAlignmentStyle textAlign = ADXBackstageContentAlignmentStyle.TopLeft;
        /// <summary>
        /// Re-entrancy guard for DoInternalAction: while an OnChange handler is running, a nested
        /// action does not raise OnChange again.
        /// </summary>
        private bool inUse;
        /// <summary>
        /// Zero or negative means no limit; GetAttributes writes maxLength only when this is above
        /// zero and caps it at 1024.
        /// </summary>
        private int maxLength;
        /// <summary>
        /// Empty means no sizeString attribute is written, so the control takes its default width.
        /// </summary>
        private string sizeString = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="ADXBackstageEditBox"/> class.
        /// </summary>
        /// <param name="container">The <see cref="System.ComponentModel.IContainer"/> that contains the component.</param>
        public ADXBackstageEditBox(System.ComponentModel.IContainer container)
        {
            // The container takes ownership, so disposing the container also disposes this
            // control.
            container.Add(this);
            InitializeComponent();
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ADXBackstageEditBox"/> class.
        /// </summary>
        public ADXBackstageEditBox()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="ADXBackstageEditBox"/> control and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Only managed cleanup is guarded; this control holds nothing of its own to release
            // beyond what the base class handles.
            if (disposing && (!this.disposed))
            {
                this.disposed = true;
            }
            base.Dispose(disposing);
        }
        
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
        }
        
        /// <summary>
        /// Ribbon types for which the Ribbon control will be shown.
        /// </summary>
        [SupportedInVisualDesigner, DefaultValue(ADXRibbons.msrOutlookMailRead 
            | ADXRibbons.msrOutlookMailCompose  | ADXRibbons.msrExcelWorkbook | ADXRibbons.msrWordDocument | ADXRibbons.msrAccessDatabase 
            | ADXRibbons.msrPowerPointPresentation)]
        [TypeConverter("ObroVik.Design.ADXRibbonsConvertor, ObroVik.Design.2005")]
        [Editor("ObroVik.Design.ADXRibbonsEditor, ObroVik.Design.2005", 
            "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [Browsable(true), Description("Ribbon types for which the Ribbon control will be shown.")]
        public ADXRibbons Ribbons
        {
            get
            {
                // Ribbons, Id, Caption, Enabled, Visible, KeyTip and Text are stored on AsRibbon
                // rather than in this class, so the runtime callbacks read the same values.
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
        [SupportedInVisualDesigner]
        [Browsable(true), DefaultValue("")]
        [Description("A string value representing the control's Id.")]
        public new string Id
        {
            get
            {
                return this.AsRibbon.Id;
            }
            set
            {
                AsRibbon.Id = value;
            }
        }
        
        /// <summary>
        /// The caption string of the control.
        /// </summary>
        [SupportedInVisualDesigner]
        [Localizable(true), Browsable(true), DefaultValue("")]
        [Description("The caption string of the control.")]
        public new string Caption
        {
            get
            {
                return this.AsRibbon.Caption;
            }
            set
            {
                AsRibbon.Caption = value;
            }
        }
        
        /// <summary>
        /// True if the control is enabled.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(true), DefaultValue(true)]
        [Description("True if the control is enabled.")]
        public new bool Enabled
        {
            get
            {
                return this.AsRibbon.Enabled;
            }
            set
            {
                AsRibbon.Enabled = value;
            }
        }
        
        /// <summary>
        /// True if the control is visible.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(true), DefaultValue(true)]
        [Description("True if the control is visible.")]
        public new bool Visible
        {
            get
            {
                return this.AsRibbon.Visible;
            }
            set
            {
                AsRibbon.Visible = value;
            }
        }

        /// <summary>
        /// Specifies how this control expands within its container.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(true), DefaultValue(ADXBackstageControlExpandStyle.Neither)]
        [Description("Specifies how this control expands within its container.")]
        public ADXBackstageControlExpandStyle Expand
        {
            get
            {
                return this.expand;
            }
            set
            {
                this.expand = value;
            }
        }
        
        /// <summary>
        /// Specifies how the label of this control is aligned relative to the control.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(true), DefaultValue(ADXBackstageContentAlignmentStyle.TopLeft)]
        [Description("Specifies how the label of this control is aligned relative to the control.")]
        public ADXBackstageContentAlignmentStyle TextAlign
        {
            get
            {
                return this.textAlign;
            }
            set
            {
                this.textAlign = value;
            }
        }   
        
        /// <summary>
        /// Returns or sets a string value indicating the key or key combination to be pressed on the keyboard in order to access the control.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(true), Localizable(true), DefaultValue("")]
        [Description("Returns or sets a string value indicating the key or key combination to be pressed on the keyboard in order to access the control.")]
        public string KeyTip
        {
            get
            {
                return this.AsRibbon.KeyTip;
            }
            set
            {
                AsRibbon.KeyTip = value;
            }
        }  
        
        /// <summary>
        /// Returns or sets the text displayed in the control.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(true), Localizable(true), DefaultValue("")]
        [Description("Returns or sets the text displayed in the control.")]
        public string Text
        {
            get
            {
                return this.AsRibbon.Text;
            }
            set
            {
                AsRibbon.Text = value;
            }
        }     
        
        /// <summary>
        /// Returns or sets the maximum size of the string, in characters, that the user may type in an edit box or combo box.
        /// </summary>
        [SupportedInVisualDesigner]
        [Browsable(true), DefaultValue(0)]
        [Description("Returns or sets the maximum size of the string, in characters, that the user may type in an edit box or combo box.")]
        public int MaxLength
        {
            get
            {
                return this.maxLength;
            }
            set
            {
                this.maxLength = value;
            }
        }   
        
        /// <summary>
        /// A string, such as 'wwwwwwwwww', that determines the size of the control.
        /// </summary>
        [SupportedInVisualDesigner]
        [Localizable(true), Browsable(true), DefaultValue("")]
        [Description("A string, such as 'wwwwwwwwww', that determines the size of the control.")]
        public string SizeString
        {
            get
            {
                return this.sizeString;
            }
            set
            {
                this.sizeString = value;
            }
        }
        
        /// <summary>
        /// Raises the <see cref="ADXRibbonCustomControl.InternalAction"/> event.
        /// </summary>
        /// <param name="e">A <see cref="ADXRibbonOnActionEventArgs"/> that contains the event data.</param>
        protected override void DoInternalAction(ADXRibbonOnActionEventArgs e)
        {
            // The text is stored before the handler check, so Text reflects the committed value
            // even when no handler is attached or a nested call is skipped.
            this.textValue = e.Text;
            // A second action that arrives while a handler is still running updates textValue but
            // raises no event.
            if (this.OnChange != null && !this.inUse)
            {
                this.inUse = true;
                // A handler exception is reported to the add-in module instead of propagating into
                // the ribbon callback.
                try
                {
                    this.OnChange(this, e.Control, e.Text);
                }
                catch (Exception ex)
                {
                    this.AsRibbon.ADXModule.DoError(this, ADXExternalException.Wrap(ex));
                }
                finally
                {
                    // Cleared in finally so a throwing handler does not leave the guard set and
                    // block every later change.
                    this.inUse = false;
                }
            }
        }

        #region ADXRibbonBuilder

        /// <summary>
        /// Returns a string value of control's type.
        /// </summary>
        /// <returns>A string value of control's type</returns>
        protected override string GetXmlType()
        {
            return "editBox";
        }

        /// <summary>
        /// Returns a collection of control's attributes.
        /// </summary>
        /// <returns>A collection of control's attributes</returns>
        protected override SortedList GetAttributes()
        {
            var origin = this.AsRibbon;
            var a = new SortedList();
            // With a module namespace the id is written as a qualified idQ in the "default"
            // prefix, so it can be shared across add-ins; otherwise a plain id is written.
            if (origin.ADXModule.Namespace != string.Empty)
            {
                a["idQ"] = "default:" + origin.Id;
            }
            else
            {
                a["id"] = origin.Id;
            }
            // Values above 1024 are clamped, e.g. 5000 is written as "1024" and 300 as "300"; zero
            // or negative omits the attribute.
            if (this.maxLength > 0)
            {
                if (this.maxLength > 1024)
                {
                    a["maxLength"] = "1024";
                }
                else
                {
                    a["maxLength"] = this.maxLength.ToString();
                }
            }
            if (this.sizeString != string.Empty)
            {
                a["sizeString"] = this.sizeString;
            }
            // Maps the nine alignment values to alignLabel tokens; the middle row uses plain side
            // names, e.g. MiddleLeft becomes "left" and TopCenter becomes "top". Any other enum
            // value writes no alignLabel.
            switch (this.textAlign)
            {
                case ADXBackstageContentAlignmentStyle.BottomCenter:
                    a["alignLabel"] = "bottom";
                    break;
                case ADXBackstageContentAlignmentStyle.BottomLeft:
                    a["alignLabel"] = "bottomLeft";
                    break;
                case ADXBackstageContentAlignmentStyle.BottomRight:
                    a["alignLabel"] = "bottomRight";
                    break;
                case ADXBackstageContentAlignmentStyle.MiddleCenter:
                    a["alignLabel"] = "center";
                    break;
                case ADXBackstageContentAlignmentStyle.MiddleLeft:
                    a["alignLabel"] = "left";
                    break;
                case ADXBackstageContentAlignmentStyle.MiddleRight:
                    a["alignLabel"] = "right";
                    break;
                case ADXBackstageContentAlignmentStyle.TopCenter:
                    a["alignLabel"] = "top";
                    break;
                case ADXBackstageContentAlignmentStyle.TopLeft:
                    a["alignLabel"] = "topLeft";
                    break;
                case ADXBackstageContentAlignmentStyle.TopRight:
                    a["alignLabel"] = "topRight";
                    break;
            }
            // Expand is always written when it is one of the four named values, including the
            // default "neither".
            switch (expand)
            {
                case ADXBackstageControlExpandStyle.Both:
                    a["expand"] = "both";
                    break;
                case ADXBackstageControlExpandStyle.Horizontal:
                    a["expand"] = "horizontal";
                    break;
                case ADXBackstageControlExpandStyle.Neither:
                    a["expand"] = "neither";
                    break;
                case ADXBackstageControlExpandStyle.Vertical:
                    a["expand"] = "vertical";
                    break;
            }
            // Every dynamic property is bound to a shared callback name, so label, text, enabled,
            // visible and key tip are read at run time through AsRibbon instead of being fixed in
            // the XML.
            a["getKeytip"] = "getKeytip_Callback";
            a["getLabel"] = "getLabel_Callback";
            a["getEnabled"] = "getEnabled_Callback";
            a["getText"] = "getText_Callback";
            a["onChange"] = "OnChange_Callback";
            a["getVisible"] = "getVisible_Callback";
            return a;
        }

        /// <summary>
        /// Returns the root XML control.
        /// </summary>
        protected override ADXRibbonCustomControl GetRoot()
        {
            // Assumes the control is already in a collection whose owner has a root; an unparented
            // control fails here.
            return this.AsRibbon.Collection.Owner.AsRibbon.Root;
        }

        /// <summary>
        /// Returns null. 
        /// </summary>
        protected override ADXRibbonControlCollection GetControls()
        {
            // An edit box has no child collections, so every child accessor returns null and the
            // builder emits no nested elements.
            return null;
        }

        /// <summary>
        /// Returns null. 
        /// </summary>
        protected override ADXRibbonControlCollection GetFirstColumn()
        {
            return null;
        }

        /// <summary>
        /// Returns null. 
        /// </summary>
        protected override ADXRibbonControlCollection GetSecondColumn()
        {
            return null;
        }

        /// <summary>
        /// Returns null. 
        /// </summary>
        protected override ADXRibbonControlCollection GetPrimaryItem()
        {
            return null;
        }

        /// <summary>
        /// Returns null. 
        /// </summary>
        protected override ADXRibbonControlCollection GetTopItems()
        {
            return null;
        }

        /// <summary>
        /// Returns null. 
        /// </summary>
        protected override ADXRibbonControlCollection GetBottomItems()
        {
            return null;
        }

        /// <summary>
        /// Returns null. 
        /// </summary>
        protected override ADXRibbonControlCollection GetItems()
        {
            return null;
        }
        #endregion
    }       
}
