using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>
    /// Represents a Add-in Express Backstage ComboBox control.
    /// </summary>
    [ComVisible(false), ToolboxItem(false), DesignTimeVisible(false), DefaultEvent("OnChange")]
    public class ADXBackstageComboBox : ADXRibbonCustomControl
    {
        /// <summary>
        /// Set on the first disposing call so the item collection is disposed at most once.
        /// </summary>
        bool disposed;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Occurs when the value in the control is changed and committed by the user.
        /// </summary>
        [Description("Occurs when the value in the control is changed and committed by the user.")]
        public event ADXRibbonOnActionChange_EventHandler OnChange;
        /// <summary>
        /// Default matches the DefaultValue attribute on Expand, so an untouched control emits
        /// expand="neither".
        /// </summary>
        private ADXBackstageControlExpandStyle expand = ADXBackstageControlExpandStyle.Neither;
        /// <summary>
        /// Default matches the DefaultValue attribute on TextAlign, so an untouched control emits
        /// alignLabel="topLeft".
        /// </summary>
        private ADXBackstageContentAlignmentStyle textAlign = ADXBackstageContentAlignmentStyle.TopLeft;
        /// <summary>
        /// Re-entrancy guard for DoInternalAction: a change raised from inside an OnChange handler
        /// does not raise the event again.
        /// </summary>
        private bool inUse;
        /// <summary>
        /// Controls of the Backstage Combo Box.
        /// </summary>
        [CLSCompliant(false), SupportedInVisualDesigner(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter("ObroVik.Design.ADXBackstageItemCollectionConverter, ObroVik.Design.2005")]
        [Editor("ObroVik.Design.ADXBackstageItemCollectionEditor, ObroVik.Design.2005", 
            "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [Browsable(true), Description("Controls of the Backstage Combo Box.")]
        public ADXRibbonControlCollection Items
        {
            // Only a getter is exposed: the collection is created once in InitializeComponent and
            // its contents are serialized in place, as the Content serialization attribute
            // requires.
            get
            {
                return this.items;
            }
        }

        /// <summary>
        /// Lets subscribers change an item property value before it is used;
        /// FireItemPropertyChanging writes their replacement back through a ref parameter.
        /// </summary>
        public event ADXRibbonItemPropertyChanging_EventHandler ItemPropertyChanging;
        protected ADXRibbonControlCollection items;
        private string sizeString = string.Empty;
        /// <summary>
        /// Only ADXBackstageItem children may be added, whatever collection name GetAllowedTypes is
        /// asked about.
        /// </summary>
        private System.Type[] allowedTypes = new System.Type[] {typeof(ADXBackstageItem)}; 

        /// <summary>
        /// Initializes a new instance of the <see cref="ADXBackstageComboBox"/> class.
        /// </summary>
        /// <param name="container">The <see cref="System.ComponentModel.IContainer"/> that contains the component.</param>
        public ADXBackstageComboBox(System.ComponentModel.IContainer container)
        {
            // The container takes ownership, so disposing the container also disposes this control
            // and, through Dispose, its items.
            container.Add(this);
            InitializeComponent();
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ADXBackstageComboBox"/> class.
        /// </summary>
        public ADXBackstageComboBox()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="ADXBackstageComboBox"/> control and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose( bool disposing )
        {
            if (disposing && (!this.disposed))
            {
                this.disposed = true;
                // Relies on InitializeComponent having created items; both constructors call it,
                // so this field is set for any constructed instance.
                this.items.Dispose();
            }
            base.Dispose( disposing );
        }
        
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
			this.items = new ObroVik.MSO.ADXRibbonControlCollection(this, 1000, "Items");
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
            // even when no handler runs.
            this.textValue = e.Text;
            // A nested action while a handler runs updates textValue but raises no event.
            if (this.OnChange != null && !this.inUse)
            {
                this.inUse = true;
                // Handler exceptions go to the module's error reporting instead of escaping into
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
                    // Cleared in finally so a throwing handler does not leave later changes
                    // permanently suppressed.
                    this.inUse = false;
                }
            }
        }
        
        /// <summary>
        /// Raises ItemPropertyChanging for one item property; with no subscribers the value passes
        /// through unchanged.
        /// </summary>
        internal void FireItemPropertyChanging(ADXRibbonControlPropertyType propertyType, ref object value, object context, int index)
        {
            if (this.ItemPropertyChanging != null)
            {
                ADXRibbonItemPropertyChangingEventArgs e = new ADXRibbonItemPropertyChangingEventArgs(propertyType, value, context, index);
                this.ItemPropertyChanging(this, e);
                // Reference comparison on boxed objects: a handler that sets an equal but newly
                // boxed value still replaces the caller's value, which has the same effect.
                if (value != e.Value)
                {
                    value = e.Value;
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
            return "comboBox";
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
            // prefix; otherwise a plain id is written.
            if (origin.ADXModule.Namespace != string.Empty)
            {
                a["idQ"] = "default:" + origin.Id;
            }
            else
            {
                a["id"] = origin.Id;
            }
            // Unlike the edit box, no maxLength attribute is written for the combo box.
            if (this.sizeString != string.Empty)
            {
                a["sizeString"] = this.sizeString;
            }
            // Same alignLabel mapping as the edit box, e.g. BottomCenter becomes "bottom" and
            // MiddleRight becomes "right".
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
            // The item count, ids and labels come from callbacks, so the item list is read at run
            // time rather than fixed in the XML.
            a["getKeytip"] = "getKeytip_Callback";
            a["getLabel"] = "getLabel_Callback";
            a["getEnabled"] = "getEnabled_Callback";
            a["getText"] = "getText_Callback";
            a["getItemCount"] = "getItemCount_Callback";
            a["getItemID"] = "getItemID_Callback";
            a["getItemLabel"] = "getItemLabel_Callback";
            a["onChange"] = "OnChange_Callback";
            a["getVisible"] = "getVisible_Callback";
            return a;
        }

        /// <summary>
        /// The collectionName argument is ignored, because Items is the only child collection.
        /// </summary>
        internal override Type[] GetAllowedTypes(string collectionName)
        {
            return this.allowedTypes;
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
            // Items is the only child collection; every other child accessor returns null so the
            // builder emits nothing there.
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
        /// Returns this.items. 
        /// </summary>
        protected override ADXRibbonControlCollection GetItems()
        {
            // Exposes the child items to the XML builder; they may hold only ADXBackstageItem
            // instances, as GetAllowedTypes enforces.
            return this.items;
        }
        #endregion
    }       
}
