/*
 * Wraps one command bar control of the Office host in a designer-friendly component that keeps its
 * own copy of every setting and forwards each read or write to the live COM control whenever one
 * is attached. Connect stores the COM object, IsConnected checks it before each forwarded call and
 * tries to reconnect through the add-in module using the GUID tag, and UpdateControlObj pushes the
 * cached values and position onto the live control. UpdateProperties decides from a per-control
 * registry key and the update counter whether that push is needed, then records the new state in
 * the registry. ADXCommandBarDropDownList is a sealed combo-box subclass that exposes list
 * properties and reports the dropdown control type.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ObroVik.Projects.Common;

namespace ObroVik.MSO
{
    /// <summary>
    /// Base component for command bar controls. Public properties read the live COM control while
    /// connected and the cached field otherwise. The internal underscore accessors read or write
    /// only the cache and never touch COM. Subclasses supply their control type through
    /// GetSupportedTypeControl and may extend Connect, Disconnect and UpdateProperties.
    /// </summary>
    [ComVisible(false)]
    [DesignerAttribute("ObroVik.Design.ADXCommandBarControlDesigner, ObroVik.Design.2005")]
    [DesignTimeVisible(false)]
    [ToolboxItem(false)]
    public class ADXCommandBarControl : Component
    {
        #region Private Fiels

        /// <summary>
        /// Set on the first disposing call so that the collection removal and the COM release in
        /// Dispose run once only.
        /// </summary>
        private bool disposed=false;
        /// <summary>
        /// Live COM control, or null while disconnected. Its reference is released in Connect and
        /// in Dispose.
        /// </summary>
        private ICommandBarControl control=null;
        private MsoControlOLEUsage oleUsage = MsoControlOLEUsage.msoControlOLEUsageNeither;
        private ADXOlExplorerItemTypes olExplItemTypes = ADXOlExplorerItemTypes.olMailItem;
        private ADXOLItemTypeAction olItemTypeAction = ADXOLItemTypeAction.adxOlActionNone;
        private ADXOlInspectorItemTypes olInspItemTypes = ADXOlInspectorItemTypes.olMail;
        private int height = 0;
        private int width = 0;
        /// <summary>
        /// Compared with the value stored in the registry by IsKeyChanged to decide whether the
        /// saved settings must be pushed again.
        /// </summary>
        private int updateCounter = 0;
        /// <summary>
        /// Internal so that the Temporary setter logic can be bypassed. When set, registry
        /// persistence is skipped and UpdateProperties always updates.
        /// </summary>
        internal bool temporary = false;
        private string onAction = "";
        private string tag = "";
        /// <summary>
        /// Tag written onto the live control to identify it. It starts as a new GUID per instance,
        /// names the registry subkey under Controls, and is the key TryReconnect searches by.
        /// </summary>
        private string officeTag = "";
        /// <summary>
        /// Cached control Id. The Id setter accepts only values of 1 or more, so this is never
        /// below 1.
        /// </summary>
        private int id = 1;
        /// <summary>
        /// Owning collection, set through SetCollection. Its Owner (a command bar or a popup)
        /// drives temporary inheritance, bar-name lookup and repositioning.
        /// </summary>
        private ADXBaseControlCollection collection = null;
        private string caption = "";
        private string descriptionText = "";
        internal bool enabled = true;
        private string helpFile = "";
        private string parameter = "";
        private string tooltipText = "";
        private bool visible = true;
        /// <summary>
        /// Before, BeforeID and AfterID are mutually exclusive position requests. Each setter
        /// zeroes the other two, and UpdateControlObj checks them in that order.
        /// </summary>
        private int before = 0;
        private ADXAddinModule addinModule=null;
        private int beforeID = 0;
        private int afterID = 0;
        private bool beginGroup = false;
        private int helpContextId = 0;
        private int priority = 0;
        /// <summary>
        /// True after Connect received a non-null control, and false after Disconnect. IsConnected
        /// may re-evaluate it by reconnecting.
        /// </summary>
        protected bool isConnectedControl = false;

        #endregion
        #region Constructor
        public ADXCommandBarControl(System.ComponentModel.IContainer container)
        {
            // The component is registered with the container before InitializeComponent runs, so
            // the GUID tag is assigned after container registration.
            container.Add(this);
            InitializeComponent();
        }

        public ADXCommandBarControl() 
        {
            InitializeComponent();
        }

        #endregion
        #region Finalize/Dispose

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            // The disposed guard makes a second Dispose(true) skip both the collection removal and
            // a second ReleaseComObject on the same reference.
            if (disposing == true && disposed == false)
            {
                disposed = true;
                // Removing this control keeps the owning collection from holding a disposed
                // component.
                if (collection != null)
                    collection.Remove(this);
                if (this.control != null)
                    Marshal.ReleaseComObject(this.control);
            }
            base.Dispose(disposing);
        }
		#endregion
        #region Component Designer generated code
        // Required method for Designer support - do not modify
		//the contents of this method with the code editor.
        protected System.ComponentModel.Container components = null;
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.officeTag = System.Guid.NewGuid().ToString();
        }

        #endregion
        #region Decalations and properties

        [Browsable(false)]
		[DefaultValue(0)]
        public int UpdateCounter { get {return this.updateCounter;} set {this.updateCounter = value;} }

        /// <summary>
        /// Module used for error reporting, reconnect lookups, the disconnect mode and the registry
        /// location. UpdateControlObj replaces it only with a non-null value.
        /// </summary>
        internal virtual ADXAddinModule AddinModule 
        {
            get {return this.addinModule;}
            set {this.addinModule = value;}
        }
        [RefreshProperties(RefreshProperties.Repaint)]
        [SupportedInVisualDesigner]
		[DefaultValue(0)]
        [Description("Indicates the position of the new control on the command bar. The new control will be inserted before the control with the specified ID. If this argument is omitted, the control is added at the end of the command bar.")]
        [Category("Position")]
        [Browsable(true)]
        public int BeforeID
        {
            get {return this.beforeID;}
            set 
            { 
                // Negative values are ignored and leave all three position fields unchanged. Zero
                // clears every position request, which leaves the control where it is.
                if (value >= 0)
                {
                    this.afterID = 0;
                    this.before=0;
                    this.beforeID = value;
                }
            }
        }
        [Description("Indicates the position of the new control on the command bar. The new control will be inserted after the control with the specified ID. If this argument is omitted, the control is added at the end of the command bar.")]
        [SupportedInVisualDesigner]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Position")]
		[DefaultValue(0)]
        [Browsable(true)]
        public int AfterID
        {
            get {return this.afterID;}
            set 
            { 
                if (value >= 0)
                {
                    this.before=0;
                    this.beforeID = 0;
                    this.afterID = value;
                }
            }
        }
        [Browsable(true)]
        [Category("Position")]
		[DefaultValue(0)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [SupportedInVisualDesigner]
        [Description("Indicates the position of the new control on the command bar. The new control will be inserted before the control with the specified ID. If this argument is omitted, the control is added at the end of the command bar.")]
        public int Before { get {return this.before;} set {if(value >= 0) {this.beforeID = 0; this.afterID = 0; this.before = value;}} }
        [SupportedInVisualDesigner]
		[DefaultValue(false)]
        [Browsable(true)]
        [Description("True if the command bar control appears at the beginning of a group of controls on the command bar.")]
        public bool BeginGroup
        { 
            get 
            {
            if (IsConnected)
                return control.BeginGroup;
            else
                return this.beginGroup;
            }
            set 
            {
                // The live control is written first. If that COM call throws, the exception is
                // swallowed before the cache line runs, so the cached value stays at its old
                // value.
                try
                {
                    if (IsConnected)
                        control.BeginGroup = value;
                    this.beginGroup = value;
                }
                catch
                {}                
            }
        }
        /// <summary>
        /// Cache-only access to the group flag, with no COM call and no connection probe.
        /// </summary>
        internal bool _BeginGroup { get { return this.beginGroup; } set { beginGroup = value; } }
        [Browsable(false)]
        public virtual bool BuiltIn
        {
            get
            {
                // A control that is not connected always reports false, because only a live
                // control can tell whether it is built in.
                if (!IsConnected)
                    return false;
                return control.BuiltIn;
            }
        }
        
        [SupportedInVisualDesigner]
        [Localizable(true)]
        [DefaultValue("")]
        [Browsable(true)]
        [Description("Returns or sets the caption text of the command bar control.")]
        public virtual string Caption 
        {
            get
            {
                if (IsConnected)
                    return control.Caption;
                else
                    return this.caption;
            }

            set
            {
                try
                {
                    if (IsConnected)
                        control.Caption = value;
                    this.caption = value;
                }
                catch
                { }
            }
        }
        internal string _Caption { get { return this.caption; } set { caption = value; } }
        [Browsable(false)]
        [DefaultValue((string)null)]
        public virtual object ControlObj 
        {
            // Returns the raw COM object, or null when none is attached. Assigning a value goes
            // through Connect, which releases any previous object first.
            get { return this.control;}
            set
            {
                this.Connect(value);
            }
        }
        [Browsable(true)]
		[DefaultValue("")]
        [Localizable(true)]
        [SupportedInVisualDesigner]
        [Description("Returns or sets the description of the command bar control.")]
        public string DescriptionText
        {
            get
            {
                if (IsConnected)
                    return control.DescriptionText;
                else
                    return this.descriptionText;
            }

            set
            {
                try
                {
                    if (IsConnected)
                        control.DescriptionText = value;
                    this.descriptionText = value;
                }
                catch
                { }
            }
        }
        [Browsable(true)]
		[DefaultValue(ADXOlExplorerItemTypes.olMailItem)]
        [SupportedInVisualDesigner]
        [Description("Returns or sets the Outlook item types that the control is shown for. Makes sense only if the control is placed on an Outlook Explorer command bar.")]
        [TypeConverter("ObroVik.Design.ADXOlExplorerItemTypesConvertor, ObroVik.Design.2005")]
        [Editor("ObroVik.Design.ADXOlExplorerItemTypesEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        public ADXOlExplorerItemTypes OlExplorerItemTypes { get { return this.olExplItemTypes; } set { this.olExplItemTypes = value; } }
        [Description("Returns or sets the Outlook item types that the control is shown for. Makes sense only if the control is placed on an Outlook Inspector command bar.")]
        [Editor("ObroVik.Design.ADXOlInspectorItemTypesEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [TypeConverter("ObroVik.Design.ADXOlInspectorItemTypesConvertor, ObroVik.Design.2005")]
        [DefaultValue(ADXOlInspectorItemTypes.olMail)]
        [SupportedInVisualDesigner]
        [Browsable(true)]
        public ADXOlInspectorItemTypes OlInspectorItemTypes { get { return this.olInspItemTypes; } set { this.olInspItemTypes = value; } }
        [Browsable(true)]
        [DefaultValue(ADXOLItemTypeAction.adxOlActionNone)]
        [SupportedInVisualDesigner]
        [Description("Returns or sets the action that Add-in Express executes if the type of the current Outlook item (for Outlook Inspector command bars) or the default item type of the current Outlook folder (for Outlook Explorer command bars) is specified in OlInspectorItemTypes or OlExplorerItemTypes, respectively.")]
        public ADXOLItemTypeAction OlItemTypeAction { get { return this.olItemTypeAction; } set { this.olItemTypeAction = value; } }
        internal string _DescriptionText { get { return this.descriptionText; } set { this.descriptionText = value; } }
        [Browsable(true)]
		[DefaultValue(true)]
        [SupportedInVisualDesigner]
        [Description("Enables or disables the control.")]
        public virtual bool Enabled
        {
            get
            {
                if (IsConnected)
                    return control.Enabled;
                else
                    return this.enabled;
            }

            set
            {
                try
                {
                    if (IsConnected)
                        control.Enabled = value;
                    this.enabled = value;
                }
                catch
                { }
            }
        }
        internal bool _Enabled { get { return this.enabled; } set { this.enabled = value; } }
        [DefaultValue(0)]
        [Browsable(true)]
        [Description("Returns or sets the height (in pixels) of the command bar control.")]
        [SupportedInVisualDesigner]
        public int Height
        {
            get
            {
                if (IsConnected)
                    return control.Height;
                else
                    return this.height;
            }

            set
            {
                try
                {
                    // Negative heights are ignored. Zero is stored but is not pushed by
                    // UpdateControlObj, which skips a zero height.
                    if (value >= 0)
                    {
                        if (IsConnected)
                            control.Height = value;
                        this.height = value;
                    }
                }
                catch
                { }
            }
        }
        [Browsable(true)]
		[DefaultValue(0)]
        [SupportedInVisualDesigner]
        [Description("Returns or sets the Help context Id number for the Help topic attached to the command bar control.")]
        public virtual int HelpContextID
        {
            get
            {
                if (IsConnected)
                    return control.HelpContextId;
                else
                    return this.helpContextId;
            }

            set
            {
                try
                {
                    if (value >= 0)
                    {
                        if (IsConnected)
                            control.HelpContextId = value;
                        this.helpContextId = value;
                    }
                }
                catch
                { }
            }
        }
        internal int _HelpContextID { get { return this.helpContextId; } set { this.helpContextId = value; } }
        [Description("Returns or sets the file name for the Help topic attached to the command bar control.")]
        [DefaultValue("")]
        [Browsable(true)]
        public virtual string HelpFile
        {
            get
            {
                if (IsConnected)
                    return control.HelpFile;
                else
                    return this.helpFile;
            }

            set
            {
                try
                {
                    if (IsConnected)
                        control.HelpFile = value;
                    this.helpFile = value;
                }
                catch
                { }
            }
        }
        internal string _HelpFile { get { return this.helpFile; } set { this.helpFile = value; } }
        [Browsable(true)]
		[DefaultValue(1)]
        [SupportedInVisualDesigner]
        [RefreshProperties(RefreshProperties.Repaint)]
        public virtual int Id
        {
            get
            {
                if (IsConnected)
                    return control.Id;
                else
                    return this.id;
            }

            // Only the cache is written, even while connected. The live Id cannot be changed here,
            // and values below 1 are ignored.
            set
            {
                if (value >= 1)
                    this.id = value;
            }
        }
        internal int _Id { get { return this.id; } }
        /// <summary>
        /// Position inside the parent bar while connected, and 0 otherwise. UpdateControlObj
        /// compares it with Before and uses it to inspect neighbouring controls.
        /// </summary>
        [Browsable(false)]
        public int Index
        {
            get
            {
                if (IsConnected)
                    return control.Index;
                return 0;
            }
        }
        [Browsable(false)]
        public bool IsPriorityDropped
        {
            get
            {
                if (IsConnected)
                    return control.IsPriorityDropped;
                return false;
            }
        }
        [Browsable(false)]
        public int Left
        {
            get
            {
                if (IsConnected)
                    return control.Left;
                return 0;
            }
        }
        [Browsable(false)]
        [DefaultValue(MsoControlOLEUsage.msoControlOLEUsageNeither)]
        public virtual object OLEUsage
        {
            get
            {
                if (IsConnected)
                    return control.OLEUsage;
                else
                    return this.oleUsage;
            }

            set
            {
                try
                {
                    // The object is cast to MsoControlOLEUsage. A value of another type throws,
                    // the exception is swallowed, and neither the live value nor the cached value
                    // changes.
                    if (IsConnected)
                        control.OLEUsage = (MsoControlOLEUsage)value;
                    this.oleUsage = (MsoControlOLEUsage)value;
                }
                catch
                { }
            }
        }
        [Browsable(false)]
        [DefaultValue("")]
        public virtual string OnAction
        {
            get
            {
                if (IsConnected)
                    return control.OnAction;
                else
                    return this.onAction;
            }

            set
            {
                try
                {
                    if (IsConnected)
                        control.OnAction = value;
                    this.onAction = value;
                }
                catch
                { }
            }
        }
        [SupportedInVisualDesigner]
        [Description("An additional property that the developer can use for custom purposes.")]
		[DefaultValue("")]
        [Browsable(true)]
        public string Parameter
        {
            get
            {
                if (IsConnected)
                    return control.Parameter;
                else
                    return this.parameter;
            }
            set
            {
                try
                {
                    if (IsConnected)
                        control.Parameter = value;
                    this.parameter = value;
                }
                catch
                { }
            }
        }
        internal string _Parameter { get { return this.parameter; } set { parameter = value; } }
        /// <summary>
        /// Parent COM object of the live control, or null when disconnected.
        /// </summary>
        [Browsable(false)]
        public object ParentObj
        {
            get
            {
                if (IsConnected)
                    return control.Parent;
                return null;
            }
        }
        [Browsable(true)]
		[DefaultValue(0)]
        [SupportedInVisualDesigner]
        [Description("Returns or sets the priority of a command bar control. A control's priority determines whether the control can be dropped from a docked command bar if the command bar controls can't fit in a single row. Controls that can't fit in a single row drop off command bars from right to left.")]
        public int Priority
        {
            get
            {
                if (IsConnected)
                    return control.Priority;
                else
                    return this.priority;
            }

            set
            {
                try
                {
                    if (value >= 0)
                    {
                        if (IsConnected)
                            control.Priority = value;
                        this.priority = value;
                    }
                }
                catch
                { }
            }
        }
        internal int _Priority { get { return this.priority; } set { priority = value; } }
        [DefaultValue("")]
        [Description("Returns or sets the user-defined string associated with the component.")]
        [Browsable(true)]
        [SupportedInVisualDesigner]
        public string Tag
        {
            // Purely local user data. Unlike ControlTag, it is never sent to the host control.
            get
            {
                return this.tag;
            }
            set
            {
                this.tag = value;
            }
        }
        [Description("Returns or sets the text displayed in the command bar control's ToolTip.")]
        [Localizable(true)]
        [DefaultValue("")]
        [Browsable(true)]
        [SupportedInVisualDesigner]
        public virtual string TooltipText
        {
            get
            {
                if (IsConnected)
                    return control.TooltipText;
                else
                    return this.tooltipText;
            }

            set
            {
                try
                {
                    if (IsConnected)
                        control.TooltipText = value;
                    this.tooltipText = value;
                }
                catch
                { }
            }
        }
        internal string _TooltipText { get { return this.tooltipText; } set { this.tooltipText = value; } }
        [Browsable(false)]
        public int Top
        {
            get
            {
                if (IsConnected)
                    return control.Top;
                return 0;
            }
        }
        [Browsable(false)]
        public object ControlType
        {
            // While disconnected, this reports the type the subclass supports, which is null for
            // the base class.
            get
            {
                if (IsConnected)
                    return control.Type;
                else
                    return GetSupportedTypeControl();
            }
        }
        internal object _ControlType { get { return GetSupportedTypeControl(); } }
        [Browsable(true)]
		[DefaultValue(true)]
        [SupportedInVisualDesigner]
        [Description("True if the command bar control is visible.")]
        public bool Visible
        {
            get
            {
                if (IsConnected)
                    return control.Visible;
                else
                    return this.visible;
            }

            set
            {
                try
                {
                    if (IsConnected)
                        control.Visible = value;
                    this.visible = value;
                }
                catch
                { }
            }
        }
        internal bool _Visible { get { return this.visible; } set { visible = value; } }
        [Browsable(true)]
		[DefaultValue(0)]
        [SupportedInVisualDesigner]
        [Description("Returns or sets the width (in pixels) of the command bar control.")]
        public int Width
        {
            get
            {
                if (IsConnected)
                    return control.Width;
                else
                    return this.width;
            }

            set
            {
                try
                {
                    if (value >= 0)
                    {
                        if (IsConnected)
                            control.Width = value;
                        this.width = value;
                    }
                }
                catch
                { }
            }
        }
        [Browsable(true)]
        [Description("The unique value that identifies the control in the command bar system of the host application.")]
        [DefaultValue("")]
        [SupportedInVisualDesigner]
        [Editor("ObroVik.Design.ADXNewGuidEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [TypeConverter("ObroVik.Design.ADXNewGuidConvertor, ObroVik.Design.2005")]
        public string ControlTag
        {
            // While connected, this returns the tag the live control actually carries, which
            // UpdateOfficeTag keeps equal to officeTag.
            get
            {
                if (IsConnected)
                    return control.Tag;
                return officeTag;
            }
            set
            {
                try
                {
                    // Null and empty tags are rejected, so the control always keeps a non-empty
                    // identifying tag, starting with the constructor GUID.
                    if (value != string.Empty && value != null)
                    {
                        if (IsConnected)
                            control.Tag = value;
                        this.officeTag = value;
                    }
                }
                catch
                { }
            }
        }
        internal string _ControlTag { get { return officeTag; } }
        [DefaultValue(false)]
        [Description("True if the control is temporary.")]
        [Browsable(true)]
        [SupportedInVisualDesigner]
        public virtual  bool Temporary
        {
            get
            {
                return temporary;
            }
            // The stored value is forced to true when the owning command bar or popup is
            // temporary, so a child of a temporary parent can never be permanent. With no
            // collection, the assigned value stands as given.
            set
            {
                temporary = value;
                if (collection != null)
                    if (collection.Owner is ADXCommandBar)
                    {
                        if ((collection.Owner as ADXCommandBar).Temporary == true)
                            temporary = true;
                    }
                    else if ((collection.Owner is ADXCommandBarPopup) && ((collection.Owner as ADXCommandBarPopup).Temporary == true))
                        temporary = true;
            }
        }
        [Browsable(false)]
        public ADXBaseControlCollection Collection
        {
            get
            {
                return collection;
            }
        }
        [Browsable(false)]
        public ADXCommandBarButton AsButton
        {
            get
            {
                return this as ADXCommandBarButton;
            }
        }
        [Browsable(false)]
        public ADXCommandBarPopup AsPopup
        {
            get
            {
                return this as ADXCommandBarPopup;
            }
        }
        [Browsable(false)]
        public ADXCommandBarEdit AsEdit
        {
            get
            {
                return this as ADXCommandBarEdit;
            }
        }
        [Browsable(false)]
        public ADXCommandBarComboBox AsComboBox
        {
            get
            {
                return this as ADXCommandBarComboBox;
            }
        }
        [Browsable(false)]
        public ADXCommandBarDropDownList AsDropDownList
        {
            get
            {
                return this as ADXCommandBarDropDownList;
            }
        }
        [Browsable(false)]
        public ADXCommandBarAdvancedControl AsAdvancedControl
        {
            get
            {
                return this as ADXCommandBarAdvancedControl;
            }
        }
        [Browsable(false)]
        [DefaultValue(false)]
        public bool IsConnected
        {
            // Probes the live control by rewriting HelpFile with the cached value. If the COM call
            // fails (for example, the control was removed in the host), TryReconnect searches for
            // it again by tag, and the result reflects whatever connection state that leaves.
            get 
            {
                if (isConnectedControl)
                {
                    try
                    {
                        control.HelpFile = helpFile;
                    }
                    catch 
                    {
                        this.TryReconnect();
                    }
                }
                return isConnectedControl;
            }
        }
        /// <summary>
        /// Same probe as IsConnected, but a failed COM call simply reports false and does not
        /// attempt a reconnect.
        /// </summary>
        internal bool _IsConnected 
        {
            get
            {
                if (isConnectedControl)
                {
                    try
                    {
                        control.HelpFile = helpFile;
                    }
                    catch
                    {
                        return false;
                    }
                }
                return isConnectedControl;
            }
        }
        /// <summary>
        /// Exposes the component's protected DesignMode flag to other code in the assembly.
        /// </summary>
        internal bool IsDesignMode { get { return DesignMode; } }
        #endregion
        #region Methods

        /// <summary>
        /// Reapplies the cached settings to the live control through the public setters, which also
        /// re-store each value. Empty strings and zero sizes are skipped, while flags,
        /// HelpContextID and Priority are always sent. It then moves the control if its requested
        /// position differs from where it actually is. Nothing happens beyond the tag update when
        /// the control is not connected.
        /// </summary>
        public virtual void UpdateControlObj(ADXAddinModule addinModule)
        {
            if (addinModule != null)
                this.addinModule=addinModule;
            // The tag is written before any other property, so the live control carries this
            // component's identity even if a later step fails.
            UpdateOfficeTag();
            if (IsConnected)
            {
                if (parameter != string.Empty)
                   this.Parameter=parameter;
                this.BeginGroup=this.beginGroup;
                if (caption != string.Empty)
                    this.Caption=this.caption;
                if (descriptionText != string.Empty)
                    this.DescriptionText = this.descriptionText;
                this.Enabled=enabled;
                if (height != 0)
                    this.Height=height;
                if (helpFile != string.Empty)
                    this.HelpFile=helpFile;
                this.HelpContextID = this.helpContextId;
                this.Priority = this.priority;
                if (tooltipText != string.Empty)
                    this.TooltipText=tooltipText;
                this.Visible=visible;
                if (width != 0)
                    this.Width=width;
                // Target index for Move. It stays 0, which means no move, when no position is
                // requested or the control is already in place.
                int index=0;
                if (before>0)
                 {
                     // Example: Before is 2 and the control is at index 2, so no move happens. If
                     // the control is at index 5, index becomes 2.
                     if (this.before != this.control.Index)
                         index = before; 
                 }
                else
                    if (beforeID>0)
                    {
                        bool nextControlAsIthought = true;
                        ICommandBar Bar = null;
                        ICommandBarControl cBar = null;
                        ICommandBarControl found = null;
                        // The bar to search is taken from the owner: a command bar's
                        // CommandBarObj, or the CommandBar under a popup's COM object.
                        if (this.collection.Owner is ADXCommandBar)
                            Bar = (this.collection.Owner as ADXCommandBar).CommandBarObj as ICommandBar;
                        else if (this.collection.Owner is ADXCommandBarPopup)
                            Bar = ((this.collection.Owner as ADXCommandBarPopup).ControlObj as ICommandBarPopup).CommandBar;
                        try
                        {
                            // Looks at the control right after this one. If the lookup throws
                            // (this is the last control), the Id check is skipped and a search
                            // runs instead.
                            cBar = Bar.Controls[this.control.Index+1];
                        }
                        catch
                        {
                            nextControlAsIthought = false;
                        }
                        // Example: this control is at index 3 and the control at index 4 already
                        // has Id beforeID, so index stays 0. Otherwise, FindControl locates that
                        // Id and the control is moved to the found control's index.
                        if (!nextControlAsIthought || cBar.Id != beforeID)
                        {
                            found = Bar.FindControl(System.Type.Missing, beforeID, System.Type.Missing, System.Type.Missing, false);
                            if (found != null)
                                index = found.Index;
                        }
                    }
                else
                    if (afterID>0)
                    {
                        bool nextControlAsIthought = true;
                        ICommandBar Bar = null;
                        ICommandBarControl cBar = null;
                        ICommandBarControl found = null;
                        if (this.collection.Owner is ADXCommandBar)
                            Bar = (this.collection.Owner as ADXCommandBar).CommandBarObj as ICommandBar;
                        else if (this.collection.Owner is ADXCommandBarPopup)
                            Bar = ((this.collection.Owner as ADXCommandBarPopup).ControlObj as ICommandBarPopup).CommandBar;
                        try
                        {
                            // Looks at the control right before this one. At index 1, there is no
                            // index 0, so the lookup throws and a search runs.
                            cBar = Bar.Controls[this.control.Index-1];
                        }
                        catch
                        {
                            nextControlAsIthought = false;
                        }
                        if (!nextControlAsIthought || cBar.Id != afterID)
                        {
                            found = Bar.FindControl(System.Type.Missing, this.afterID, System.Type.Missing, System.Type.Missing, false);
                            // Example: the control with Id afterID is found at index 2, so this
                            // control is moved to index 3, directly after it.
                            if (found != null)
                                index = found.Index + 1;
                        }
                    }
                // A failed Move is reported through the add-in module's DoError rather than
                // thrown, so the rest of the update has already been applied.
                if (index > 0)
                {
                    try
                    {
                        if (this.collection.Owner is ADXCommandBar)
                            this.control.Move(((ADXCommandBar)this.collection.Owner).CommandBarObj, index);
                        else if (this.collection.Owner is ADXCommandBarPopup)
                            this.control.Move(((this.collection.Owner as ADXCommandBarPopup).ControlObj as ICommandBarPopup).CommandBar, index);
                    }
                    catch (Exception Ex)
                    {
                        this.AddinModule.DoError(this, Ex);
                    }
                }

            }
        }
        /// <summary>
        /// After the owner is known, the current flag is reassigned through the Temporary setter,
        /// so a temporary parent forces this control to be temporary.
        /// </summary>
        internal void SetCollection(ADXBaseControlCollection collection)
        {
            this.collection = collection;
            this.Temporary = this.temporary;
        }
        /// <summary>
        /// Writes the cached tag onto the live control, only when the connection probe succeeds.
        /// </summary>
        internal void UpdateOfficeTag()
        {
            if (IsConnected)
                control.Tag = officeTag;
        }
        /// <summary>
        /// Connecting to a new object first disconnects and releases the old one. A null or
        /// non-control argument leaves the component with no control and, after a prior connection,
        /// not connected.
        /// </summary>
        protected virtual void Connect(object control)
        {
            if (this.control != null)
            {
                this.Disconnect();
                Marshal.ReleaseComObject(this.control);
            }
            this.control = control as ICommandBarControl;
            if (this.control != null)
                this.isConnectedControl = true;

        }
        /// <summary>
        /// Only clears the flag. The COM reference is kept until Connect or Dispose releases it.
        /// </summary>
        protected virtual void Disconnect()
        {
            isConnectedControl = false;
        }
        /// <summary>
        /// The flag is cleared first. The host control is deleted, and this component removed from
        /// the module's container, only when the module reports the user-closed disconnect mode.
        /// With no module, nothing happens.
        /// </summary>
        private void FinalizeControl(bool temp)
        {
            if (this.addinModule != null)                
            {
                this.Disconnect();
                if (this.addinModule.DisconnectMode == ADXDisconnectMode.adx_dm_UserClosed)
                {
                    this.addinModule.DeleteFromContainer(this);
                    control.Delete(temp);
                }
            }
        }
        /// <summary>
        /// The finally block clears ControlObj even when finalizing throws, which routes through
        /// Connect(null) and releases the COM reference.
        /// </summary>
        internal virtual void Delete(bool temp)
        {
            try
            {
                if (IsConnected)
                    this.FinalizeControl(temp);
            }
            finally
            {
                this.ControlObj = null;
            }
        }
        protected virtual ADXBaseControlCollection GetSubCollection()        
        {
            return null;
        }
        /// <summary>
        /// Subclasses return their control type here. It feeds ControlType while disconnected and
        /// the TryReconnect search.
        /// </summary>
        protected virtual object GetSupportedTypeControl()
        {
            return null;
        }
        /// <summary>
        /// Walks up through nested popups, one collection per level, until it reaches the owning
        /// command bar. It returns an empty string if the chain ends without one, for example when
        /// the control is not in a collection.
        /// </summary>
        public string GetCommandBarName()
        {
            if (this.Collection != null)
            {
                ADXBaseControlCollection collection = Collection;
                while (collection != null && collection.Owner is ADXCommandBarPopup)
                    collection = (collection.Owner as ADXCommandBarPopup).Collection;
                if (collection != null && collection.Owner is ADXCommandBar)
                    return (collection.Owner as ADXCommandBar).CommandBarName;
            }
            return string.Empty;
        }
        /// <summary>
        /// Same upward walk as GetCommandBarName, but returns the bar component itself or null.
        /// </summary>
        [DesignOnly(true)]
        public ADXCommandBar GetCommandBar()
        {
            if (this.Collection != null)
            {
                ADXBaseControlCollection collection = Collection;
                while (collection != null && collection.Owner is ADXCommandBarPopup)
                    collection = (collection.Owner as ADXCommandBarPopup).Collection;
                if (collection != null && collection.Owner is ADXCommandBar)
                    return collection.Owner as ADXCommandBar;
            }
            return null;
        }
        /// <summary>
        /// Records this control's state under the given current-user key so that a later
        /// IsKeyChanged with the same UpdateCounter reports no change. Registry failures are
        /// swallowed.
        /// </summary>
        protected void ApplyChanges(string regKey)
        {
            try
            {
                using (ADXRegistry reg = ADXRegistry.CurrentUser.CreateKey(regKey))
                {
                    if (reg.CurrentKey != null)
                    {
                        reg.CurrentKey.SetValue("CommandBarName", GetCommandBarName());
                        reg.CurrentKey.SetValue("UpdateCounter",UpdateCounter);
                        reg.CurrentKey.SetValue("Id", _Id);
                        reg.CurrentKey.SetValue("InPublisherPresent", 1);
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Defaults to true, so a missing key, a missing value or a registry error all count as
        /// changed. Example: stored 4 and current 4 gives false, while stored 3 and current 4 gives
        /// true.
        /// </summary>
        protected bool IsKeyChanged(string regKey)
        {
            bool result = true;
            try
            {
                using (ADXRegistry reg = ADXRegistry.CurrentUser.CreateKey(regKey))
                {
                    if (reg.CurrentKey != null)
                    {
                        if (reg.CurrentKey.GetValue("UpdateCounter") != null)
                            result = Convert.ToInt32(reg.CurrentKey.GetValue("UpdateCounter")) != this.updateCounter;
                    }
                }
            }
            catch { }
            return result;
        }
        internal bool SetProperties(string regKey, bool forceUpdate)
        {
            return this.UpdateProperties(regKey, forceUpdate);
        }
        /// <summary>
        /// Pushes settings when the control is temporary, forced or its counter changed. Only
        /// non-temporary controls are recorded in the registry, so temporary controls are re-pushed
        /// on every call. The return value tells the caller whether an update happened.
        /// </summary>
        protected virtual bool UpdateProperties(string regKey, bool forceUpdate)
        {
            // The registry key path is regKey followed by Controls and this control's tag, so each
            // control instance has its own subkey.
            bool update = this.Temporary || forceUpdate || this.IsKeyChanged(regKey + "\\Controls\\" + officeTag);
            if (update)
            {
                this.UpdateControlObj(this.addinModule);
                if(!this.Temporary)
                    this.ApplyChanges(regKey + "\\Controls\\" + officeTag);
            }
            return update;
        }
        /// <summary>
        /// Searches through the add-in module for a host control with this type and tag, and
        /// attaches it through ControlObj. Any error, including a missing module, is swallowed and
        /// leaves the state unchanged.
        /// </summary>
        internal void TryReconnect()
        {
            try
            {
                this.ControlObj = this.addinModule.FindControlObj(this.GetSupportedTypeControl(), this.officeTag);
            }
            catch { }
        }
        /// <summary>
        /// Reads LoadBehavior from the machine-wide hive when the module registers for all users,
        /// and from the current-user hive otherwise. It returns true only when the value equals
        /// 0x10. A missing module, key or value yields false.
        /// </summary>
        protected bool IsConnectFirstTime(string regKey)
        {
            if (this.addinModule != null)
            {
                if (this.addinModule.RegisterForAllUsers)
                {
                    using (ADXRegistry reg = ADXRegistry.LocalMachine.OpenKey(regKey, false))
                        if (reg.CurrentKey != null)
                            return ((Int32)reg.CurrentKey.GetValue("LoadBehavior", 0) == 0x10);
                }
                else
                {
                    using (ADXRegistry reg = ADXRegistry.CurrentUser.OpenKey(regKey, false))
                        if (reg.CurrentKey != null)
                            return ((Int32)reg.CurrentKey.GetValue("LoadBehavior", 0) == 0x10);
                }
            }
            return false;
                
        } 
        #endregion
    }

    /// <summary>
    /// Combo-box variant for a fixed dropdown list. Each property forwards to the base class
    /// accessors, and negative numeric values are ignored.
    /// </summary>
    [ComVisible(false)]
    [DesignerAttribute("ObroVik.Design.ADXCommandBarDropDownListDesigner, ObroVik.Design.2005")]
    [DesignTimeVisible(false)]
    [ToolboxItem(false)]
    [DefaultEvent("Change")]
    public sealed class ADXCommandBarDropDownList : ADXCustomCommandBarComboBox
    {
        #region Constructor
        public ADXCommandBarDropDownList(System.ComponentModel.IContainer container)
            : base(container)
        {
            InitializeComponent();
        }

        public ADXCommandBarDropDownList() : base()
        {
            InitializeComponent();
        }

        #endregion
        #region Finalize/Dispose

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion
        #region Component Designer generated code

        private void InitializeComponent()
        {
        }
        #endregion
        #region Decalations and properties
        [DefaultValue(0)]
        [Browsable(true)]
        [SupportedInVisualDesigner]
        [Description("Returns or sets the number of lines in the command bar dropdown list control.")]
        public int DropDownLines { get { return GetDropdownLines(); } set {if(value >= 0) SetDropdownLines(value);}}
        [Description("Returns or sets the width (in pixels) of the list.")]
        [SupportedInVisualDesigner]
		[DefaultValue(100)]
        [Browsable(true)]
        public int DropDownWidth { get { return GetDropDownWidth(); } set { if (value >= 0) SetDropDownWidth(value); } }
        [RefreshPropertiesList("ListIndex")]
        [Description("Provides access to the list of items (strings) in the list portion of the dropdown list.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [SupportedInVisualDesigner(false)]
        [Browsable(true)]
        public ADXStringCollection Items { get { return GetItems(); } }
        [Browsable(false)]
        public string this[int index]{ get { return GetItem(index); } set { SetItem(index,value); }}
        [Browsable(false)]
        public int ListCount { get { return GetListCount(); } }
        [DefaultValue(0)]
        [Browsable(false)]
        public int ListHeaderCount { get { return GetListHeaderCount(); } set {if(value >= 0) SetListHeaderCount(value);}}
        [Browsable(false)]
        [DefaultValue(0)]
        public int ListIndex { get { return GetListIndex(); } set { if (value >= 0) SetListIndex(value); } }
        [Browsable(false)]
        public string Text { get { return GetText(); } }
        /// <summary>
        /// Overridden as a no-op, so writes that reach SetText on this class are ignored and Text
        /// has no public setter.
        /// </summary>
        protected override void SetText(string value) { }
        /// <summary>
        /// This type is what TryReconnect searches for and what ControlType reports while the
        /// control is disconnected.
        /// </summary>
        protected override object GetSupportedTypeControl(){ return MsoControlType.msoControlDropdown; }
        #endregion
    }
}
