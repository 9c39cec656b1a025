using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace ObroVik.MSO
{
	/// <summary>
	/// Windows Forms representation of a Ribbon control (abstract class). 
	/// </summary>
	[Designer("ObroVik.Design.ADXRibbonComponentDesigner, ObroVik.Design.2005")]
	[ComVisible(false), ToolboxItem(false)]
	public abstract class ADXRibbonCustomControl: System.ComponentModel.Component, IADXRibbonComponent
	{
		#region Private fields
	    /// <summary>
	    /// Set once in Dispose to stop the control being removed from its collection twice.
	    /// </summary>
	    private bool disposed;
	    private ADXRibbonControlCollection collection;
        private ADXRibbons ribbons = ADXRibbons.msrOutlookMailRead 
			| ADXRibbons.msrOutlookMailCompose 
			| ADXRibbons.msrExcelWorkbook 
			| ADXRibbons.msrWordDocument
            | ADXRibbons.msrAccessDatabase 
			| ADXRibbons.msrPowerPointPresentation;

        private string insertAfterIdMso = String.Empty;
	    private string insertAfterId = String.Empty;
	    private string insertBeforeIdMso = String.Empty;
	    private string insertBeforeId = String.Empty;
	    private string id = String.Empty;
	    private string idMso = String.Empty;
	    private string keytip = String.Empty;
	    private string caption = String.Empty;
	    private bool visible = true;
	    private string supertip = String.Empty;
	    private string screentip = String.Empty;
	    /// <summary>
	    /// -1 means no image index is selected.
	    /// </summary>
	    private int image = -1;
	    private Color imageTransparentColor = Color.Transparent;
	    private ImageList imageList;
	    private string imageMso = String.Empty;
	    private string description = String.Empty;
	    private bool enabled = true;
	    private bool showCaption = true;
	    /// <summary>
		/// Ribbon callback event.
		/// </summary>
		[Description("Occurs when the Ribbon requests a property value of the Ribbon control.")]
		public event ObroVik.MSO.ADXRibbonPropertyChanging_EventHandler PropertyChanging;

	    private ADXAddinModule adxModule;

	    private ADXRibbonXControlSize size;
	    protected bool pressed_;
	    protected string textValue = String.Empty;
	    /// <summary>
	    /// -1 means nothing is selected by index; it is reset whenever an item is selected by Id.
	    /// </summary>
	    protected int selectedIndex = -1;
	    protected string selectedId = String.Empty;
	    /// <summary>
	    /// -1 for item height and width is the unset state.
	    /// </summary>
	    private int itemHeight = -1;
	    private int itemWidth = -1;
	    private string context = string.Empty;
	    private int tag;
        private int uniqueId;
	    private string title = String.Empty;
	    private string target = String.Empty;
	    private string altText = String.Empty;
	    private string helperText = String.Empty;
	    private ADXBackstageGroupStyle groupStyle;
	    #endregion

        #region Abstract members
        /// <summary>
        /// Returns root control of the Ribbon XML fragment.
        /// </summary>
        protected abstract ADXRibbonCustomControl GetRoot();
        /// <summary>
        /// Returns the type value of the Ribbon XML node generated for the collapsed version of the Ribbon control.
        /// </summary>
        protected abstract string GetXmlType();
        /// <summary>
        /// Returns the list of attributes of the Ribbon XML node generated for the collapsed version of the Ribbon control.
        /// </summary>
        protected abstract SortedList GetAttributes();
        /// <summary>
        /// Returns a child controls of the Ribbon XML node generated for the collapsed version of the Ribbon control.
        /// </summary>
        protected abstract ADXRibbonControlCollection GetControls();
        /// <summary>
        /// Returns a child controls of the Ribbon XML node generated for the first column of the gallery.
        /// </summary>
        protected abstract ADXRibbonControlCollection GetFirstColumn();
        /// <summary>
        /// Returns a child controls of the Ribbon XML node generated for the second column of the gallery.
        /// </summary>
        protected abstract ADXRibbonControlCollection GetSecondColumn();
        /// <summary>
        /// Returns a child controls of the Ribbon XML parent node generated for the largest preview of the gallery.
        /// </summary>
        protected abstract ADXRibbonControlCollection GetPrimaryItem();
        /// <summary>
        /// Returns a child controls of the Ribbon XML parent node generated for the top items of the gallery.
        /// </summary>
        protected abstract ADXRibbonControlCollection GetTopItems();
        /// <summary>
        /// Returns a child controls of the Ribbon XML parent node generated for the bottom items of the gallery.
        /// </summary>
        protected abstract ADXRibbonControlCollection GetBottomItems();
        /// <summary>
        /// Returns a child controls of the Ribbon XML parent node generated for the gallery in non-collapsed state.
        /// </summary>
        protected abstract ADXRibbonControlCollection GetItems();
        #endregion

        #region Internal methods
	    /// <summary>
        /// Returns or sets the custom value associated with the Ribbon control.
        /// </summary>
        [Description("Returns or sets the custom value associated with the Ribbon control.")]
        [DefaultValue(0)]
        [Browsable(true)]
        public int Tag
	    {
	        get { return this.tag; }
            set { this.tag = value; }
	    }

        ADXRibbons IADXRibbonComponent.Ribbons
		{
			get { return this.ribbons; }
			set 
			{ 
				this.ribbons = value;
				// The Ribbons flags are pushed down to every child at run time, and each child's
				// setter repeats the step for its own children, so a whole subtree shares the
				// value. In design mode, children keep their own value.
				if(!this.DesignMode && (this.AsRibbon.Controls != null))
					for(int i = 0; i < this.AsRibbon.Controls.Count; i++)
						this.AsRibbon.Controls[i].AsRibbon.Ribbons = this.ribbons;
			}
		}
	    string IADXRibbonComponent.Id
		{
			get { return this.id; }
			set 
			{ 
                // An empty or null Id is ignored and the previous Id is kept. Any other value is
                // stored trimmed, for example " btn1 " becomes "btn1".
                if(value != String.Empty && value != null)
				    this.id = value.Trim();
			}
		}
	    string IADXRibbonComponent.IdMso
		{
			get { return this.idMso; }
			set { this.idMso = CheckValue(value); }
		}
	    string IADXRibbonComponent.InsertAfterIdMso
		{
			get { return this.insertAfterIdMso; }
			set 
			{ 
				// The four insert positions exclude one another. Setting any one clears the other
				// three, so at most one is non-empty at a time. Setting an empty or null value
				// therefore leaves all four empty.
				this.insertAfterIdMso = CheckValue(value);
				this.insertAfterId = String.Empty;
				this.insertBeforeIdMso = String.Empty;
				this.insertBeforeId = String.Empty;
				this.Invalidate();
			}
		}
	    string IADXRibbonComponent.InsertAfterId
		{
			get { return this.insertAfterId; }
			set 
			{ 
				this.insertAfterId = CheckValue(value);
				this.insertAfterIdMso = String.Empty;
				this.insertBeforeIdMso = String.Empty;
				this.insertBeforeId = String.Empty;
				this.Invalidate();
			}
		}
	    string IADXRibbonComponent.InsertBeforeIdMso
		{
			get { return this.insertBeforeIdMso; }
			set 
			{ 
				this.insertBeforeIdMso = CheckValue(value);
				this.insertAfterId = String.Empty;
				this.insertAfterIdMso = String.Empty;
				this.insertBeforeId = String.Empty;
				this.Invalidate();
			}
		}
	    string IADXRibbonComponent.InsertBeforeId
		{
			get { return this.insertBeforeId; }
			set 
			{
				this.insertBeforeId = CheckValue(value);
				this.insertBeforeIdMso = String.Empty;
				this.insertAfterId = String.Empty;
				this.insertAfterIdMso = String.Empty;
				this.Invalidate();
			}
		}
	    string IADXRibbonComponent.Caption
		{
			get { return this.caption; }
			set 
			{
				this.caption = CheckValue(value);
				this.Invalidate();
			}
		}
	    bool IADXRibbonComponent.Visible
		{
			get { return this.visible; }
			set 
			{
				this.visible = value;
				this.Invalidate();
			}
		}
	    bool IADXRibbonComponent.Enabled
		{
			get { return this.enabled; }
			set 
			{
				this.enabled = value;
				this.Invalidate();	
			}
		}
	    bool IADXRibbonComponent.ShowCaption
		{
			get { return this.showCaption; }
			set 
			{
				this.showCaption = value;
				this.Invalidate();		
			}
		}
	    string IADXRibbonComponent.KeyTip
		{
			get { return this.keytip; }
			set 
			{ 
				this.keytip = CheckValue(value);
				// A key tip is cut to its first three characters, for example "ABCD" becomes
				// "ABC".
				if(this.keytip != String.Empty && this.keytip.Length > 3)
					this.keytip = this.keytip.Substring(0, 3);
				this.Invalidate();
			}
		}
	    string IADXRibbonComponent.SuperTip
		{
			get { return this.supertip; }
			set 
			{ 
				this.supertip = CheckValue(value);
				this.Invalidate();			
			}
		}
	    string IADXRibbonComponent.ScreenTip
		{
			get { return this.screentip; }
			set 
			{ 
				this.screentip = CheckValue(value);
				this.Invalidate();			
			}
		}
        ADXRibbonCustomControl IADXRibbonComponent.Root
		{
			get { return this.GetRoot(); }
		}
        string IADXRibbonComponent.XmlType
		{
			get { return this.GetXmlType(); }
		}
	    [Browsable(false)]
	    public ADXRibbonControlCollection Collection
		{
			get { return this.collection; }
		}
	    [Browsable(false)]
	    public IADXRibbonComponent AsRibbon
		{
			get { return (IADXRibbonComponent)this; }
		}
		SortedList IADXRibbonComponent.Attributes
		{
			get 
			{
                return GetAttributes();
			}
		}
		ADXRibbonControlCollection IADXRibbonComponent.Controls
		{
			get 
			{
                return GetControls();
			}
		}
	    ADXRibbonControlCollection IADXRibbonComponent.FirstColumn
		{
			get 
			{
                return GetFirstColumn();
			}
		}
	    ADXRibbonControlCollection IADXRibbonComponent.SecondColumn
		{
			get 
			{
                return GetSecondColumn();
			}
		}
	    ADXRibbonControlCollection IADXRibbonComponent.PrimaryItem
		{
			get 
			{
                return GetPrimaryItem();
			}
		}
	    ADXRibbonControlCollection IADXRibbonComponent.TopItems
		{
			get 
			{
                return GetTopItems();
			}
		}
	    ADXRibbonControlCollection IADXRibbonComponent.BottomItems
		{
			get 
			{
                return GetBottomItems();
			}
		}
	    ADXRibbonControlCollection IADXRibbonComponent.Items
		{
			get 
			{
                return GetItems();
			}
		}
	    void IADXRibbonComponent.DoAction(ADXRibbonOnActionEventArgs e)
		{
			this.DoInternalAction(e);	
		}
	    protected virtual void DoInternalAction(ADXRibbonOnActionEventArgs e)
	    {
	    }
	    void IADXRibbonComponent.DoCreateMenu(ADXRibbonOnCreateMenuEventArgs e)
		{
				this.DoInternalCreateMenu(e);	
			}
	    protected virtual void DoInternalCreateMenu(ADXRibbonOnCreateMenuEventArgs e)
	    {
	    }
        /// <summary>
        /// Routes a value request from the host to the handlers. For combo boxes, galleries and
        /// drop-downs, the item properties (ItemID, ItemCaption, ItemScreenTip, ItemSuperTip,
        /// ItemGlyph) go to the control's own item handler with the index; every other property
        /// raises PropertyChanging. Any exception a handler throws is wrapped and passed to the
        /// module's DoError rather than escaping back to the host, so the module must be set before
        /// a handler can fail.
        /// </summary>
        void IADXRibbonComponent.DoChangeProperty(ADXRibbonControlPropertyType propertyType, ref object value, object context, int index)
		{
			if(this is ADXRibbonComboBox)
			{
				try
				{
				if(propertyType == ADXRibbonControlPropertyType.ItemID ||
				    propertyType == ADXRibbonControlPropertyType.ItemCaption ||
				    propertyType == ADXRibbonControlPropertyType.ItemScreenTip ||
				    propertyType == ADXRibbonControlPropertyType.ItemSuperTip ||
				    propertyType == ADXRibbonControlPropertyType.ItemGlyph)
				    ((ADXRibbonComboBox)this).FireItemPropertyChanging(propertyType, ref value, context, index);
				else if (this.PropertyChanging != null)
					{
						ADXRibbonPropertyChangingEventArgs e = new ADXRibbonPropertyChangingEventArgs(propertyType, value, context);
						this.PropertyChanging.Invoke(this, e);
						// The handler may replace the value in the event args; only the returned
						// e.Value reaches the caller through the ref parameter. The comparison is
						// by reference, so an equal but distinct boxed value is still copied back.
						if(value != e.Value) value = e.Value;
					}
				}
				catch(System.Exception ex)
				{
				    AsRibbon.ADXModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
			else if(this is ADXRibbonGallery)
			{
				try
				{
				if(propertyType == ADXRibbonControlPropertyType.ItemID ||
				    propertyType == ADXRibbonControlPropertyType.ItemCaption ||
				    propertyType == ADXRibbonControlPropertyType.ItemScreenTip ||
				    propertyType == ADXRibbonControlPropertyType.ItemSuperTip ||
				    propertyType == ADXRibbonControlPropertyType.ItemGlyph)
				    ((ADXRibbonGallery)this).FireItemPropertyChanging(propertyType, ref value, context, index);
				else if (this.PropertyChanging != null)
					{
						ADXRibbonPropertyChangingEventArgs e = new ADXRibbonPropertyChangingEventArgs(propertyType, value, context);
						this.PropertyChanging.Invoke(this, e);
						if(value != e.Value) value = e.Value;
					}
				}
				catch(System.Exception ex)
				{
				    AsRibbon.ADXModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
			else if(this is ADXRibbonDropDown)
			{
				try
				{
				if(propertyType == ADXRibbonControlPropertyType.ItemID ||
				    propertyType == ADXRibbonControlPropertyType.ItemCaption ||
				    propertyType == ADXRibbonControlPropertyType.ItemScreenTip ||
				    propertyType == ADXRibbonControlPropertyType.ItemSuperTip ||
				    propertyType == ADXRibbonControlPropertyType.ItemGlyph)
				    ((ADXRibbonDropDown)this).FireItemPropertyChanging(propertyType, ref value, context, index);
				else if (this.PropertyChanging != null)
				{
					ADXRibbonPropertyChangingEventArgs e = new ADXRibbonPropertyChangingEventArgs(propertyType, value, context);
					this.PropertyChanging.Invoke(this, e);
					if(value != e.Value) value = e.Value;
				}
				}
				catch(System.Exception ex)
				{
				    AsRibbon.ADXModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
			else if(this.PropertyChanging != null)
			{
				try
				{
					ADXRibbonPropertyChangingEventArgs e = new ADXRibbonPropertyChangingEventArgs(propertyType, value, context);
					this.PropertyChanging.Invoke(this, e);
					if(value != e.Value) value = e.Value;
				}
				catch(System.Exception ex)
				{
				    AsRibbon.ADXModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}
	    int IADXRibbonComponent.Image
		{
			get { return this.image; }
			set 
			{
				// Values below -1 are ignored and leave the image unchanged. Setting an index,
				// including -1, clears ImageMso, so an image index and ImageMso are never both in
				// use after this setter runs.
				if(value >= -1)
				{
					this.image = value;
					this.imageMso = String.Empty;
					this.Invalidate();
				}
			}
		}
	    Color IADXRibbonComponent.ImageTransparentColor
		{
			get { return this.imageTransparentColor; }
			set 
			{
				this.imageTransparentColor = value;
				this.Invalidate();
			}
		}
	    ImageList IADXRibbonComponent.ImageList
		{
			get { return this.imageList; }
			set 
			{
				this.imageList = value;
				// Removing the image list resets the index to -1 through the Image setter, which
				// also clears ImageMso.
				if (this.imageList == null)
					this.AsRibbon.Image = -1;
				this.Invalidate();
			}
		}
	    string IADXRibbonComponent.ImageMso
		{
			get { return this.imageMso; }
			set 
			{
				this.imageMso = value;
				// A non-empty ImageMso resets the image index to -1. An empty value leaves the
				// index untouched. This setter does not pass the value through CheckValue, so a
				// null value is stored as is.
				if (this.imageMso != string.Empty)
					this.image = -1;
				this.Invalidate();
			}
		}
	    string IADXRibbonComponent.Description
		{
			get { return this.description; }
			set 
			{ 
				this.description = CheckValue(value);
				this.Invalidate();
			}
		}
	    ADXRibbonXControlSize IADXRibbonComponent.Size
		{
			get { return this.size; }
			set 
			{ 
				this.size = value;
				this.Invalidate();
			}
		}
	    bool IADXRibbonComponent.Pressed
		{
			get { return this.pressed_; }
			set
			{
				this.pressed_ = value;
				this.Invalidate();
			}
		}
		string IADXRibbonComponent.Text
		{
			get { return this.textValue; }
			set 
			{ 
				this.textValue = CheckValue(value);
				this.Invalidate();
			}
		}
	    string IADXRibbonComponent.Title
		{
            get { return GetTitle(); }
			set 
			{ 
				this.title = CheckValue(value);
				this.Invalidate();
			}
		}

        /// <summary>
        /// Subclasses may override this to compute the title; the Title setter still stores into
        /// the base field.
        /// </summary>
        protected virtual string GetTitle()
        {
            return this.title;
        }

        int IADXRibbonComponent.UniqueId
        {
            get { return GetUniqueId(); }
            set { this.uniqueId = value; }
        }

        /// <summary>
        /// Subclasses may override this to derive the id; the UniqueId setter still stores into the
        /// base field.
        /// </summary>
        protected virtual int GetUniqueId()
        {
            return this.uniqueId;
        }

        ADXAddinModule IADXRibbonComponent.ADXModule
		{
			get { return this.adxModule; }
			set { this.adxModule = value; }
		}
	    int IADXRibbonComponent.SelectedItemIndex
		{
			get { return this.selectedIndex; }
			set 
			{
				// Selection by index and selection by Id exclude one another. Choosing an index
				// clears the Id, and choosing an Id resets the index to -1. An unchanged value
				// causes no refresh.
				if(value != selectedIndex)
				{
					this.selectedIndex = value;
					this.selectedId = String.Empty;
					this.Invalidate();
				}
			}
		}
		string IADXRibbonComponent.SelectedItemId
		{
			get { return this.selectedId; }
			set 
			{ 
				// The comparison is made before CheckValue, so a null value differs from the empty
				// string, stores the empty string and still resets the index.
				if(value != selectedId)
				{
					this.selectedId = CheckValue(value);
					this.selectedIndex = -1;
					this.Invalidate();				
				}
			}
		}
	    int IADXRibbonComponent.ItemHeight
		{
			get { return this.itemHeight; }
			set 
			{
				this.itemHeight = value;
				this.Invalidate();
			}
		}
	    int IADXRibbonComponent.ItemWidth
		{
			get { return this.itemWidth; }
			set 
			{
				this.itemWidth = value;
				this.Invalidate();
			}
		}
	    string IADXRibbonComponent.Context
		{
			get { return this.context; }
			set { this.context = CheckValue(value); }
		}
	    string IADXRibbonComponent.WrappedXmlType
		{
			get { return this.GetWrappedXmlType(); }
		}
	    string IADXRibbonComponent.Target
		{
			get { return this.target; }
			set { this.target = CheckValue(value); }
		}
	    string IADXRibbonComponent.AltText
		{
			get { return this.altText; }
			set { this.altText = CheckValue(value); }
		}
	    string IADXRibbonComponent.HelperText
		{
			get { return this.helperText; }
			set { this.helperText = CheckValue(value); }
		}
	    ADXBackstageGroupStyle IADXRibbonComponent.GroupStyle
		{
			get	{ return this.groupStyle; }
			set { this.groupStyle = value; }
		}
	    protected virtual string GetWrappedXmlType()
		{
			return string.Empty;
		}
		SortedList IADXRibbonComponent.WrappedAttributes
		{
			get { return this.GetWrappedAttributes(); }
		}
        /// <summary>
        /// Returns null by default, meaning there are no wrapped attributes. Callers must check for
        /// null.
        /// </summary>
        protected virtual SortedList GetWrappedAttributes()
	    {
	        return null;
	    }

        bool IADXRibbonComponent.IsValid
        {
            get { return this.Validate(); }
        }

        /// <summary>
        /// Base controls are always valid; subclasses narrow this.
        /// </summary>
        protected virtual bool Validate()
	    {
	        return true;
	    }

        int IADXRibbonComponent.ControlsRestricted
        {
            get { return this.GetControlsRestricted(); }
        }

        /// <summary>
        /// Zero by default; subclasses return their own value.
        /// </summary>
        protected virtual int GetControlsRestricted()
	    {
            return 0;
        }

        void IADXRibbonComponent.SetCollection(ADXRibbonControlCollection collection)
        {
            this.collection = collection;
        }
	    #endregion

        #region Public methods
	    /// <summary>
		/// Refreshes the Ribbon control.
		/// </summary>
		public void Invalidate()
		{
			// Nothing is refreshed until the control belongs to a module whose RibbonUI is
			// available, so setters that run earlier only store the value.
			if(this.adxModule != null && this.adxModule.RibbonUI != null)
			{
				// A control with IdMso refreshes the whole ribbon instead of a single control.
				// IdMso takes precedence here even when Id is also set.
				if(this.idMso != string.Empty)
				{
					this.adxModule.RibbonUI.Invalidate();
				}
				else if(this.id != string.Empty)
				{
					// A control with neither IdMso nor Id causes no refresh at all.
					this.adxModule.RibbonUI.InvalidateControl(this.id);
					// A split button also triggers a full ribbon refresh on top of its own control
					// refresh.
					if(this is ADXRibbonSplitButton)
						this.adxModule.RibbonUI.Invalidate();
					// A control held in a drop-down's collection refreshes the drop-down as well,
					// so the owner picks up the change.
					if(this.collection != null && this.collection.Owner is ADXRibbonDropDown)
						this.collection.Owner.Invalidate();
				}
			}
		}
        #endregion

        #region Private and protected methods
        /// <summary>
        /// Initializes the new instance of the <see cref="ADXRibbonCustomControl"/> class.
        /// </summary>
        /// <param name="container">An object implementing the IContainer interface.</param>
        public ADXRibbonCustomControl(IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
            this.InitializeComponent();
		}
        /// <summary>
        /// Initializes the new instance of the <see cref="ADXRibbonCustomControl"/> class.
        /// </summary>
        public ADXRibbonCustomControl()
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            this.InitializeComponent();
        }
        private void InitializeComponent()
		{
		}
        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="ADXRibbonCustomControl"/>
        /// and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; false to release only unmanaged resources.
        /// </param>
        protected override void Dispose( bool disposing )
		{
			// The flag makes removal from the owning collection happen only once, even if Dispose
			// is called again.
			if(disposing && !this.disposed)
			{
				this.disposed = true;
                if(this.collection != null)
				    this.collection.Remove(this);
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Maps null and the empty string to the empty string, so the string fields this method
        /// sets never hold null.
        /// </summary>
        private string CheckValue(string value_)
		{
			if(value_ != string.Empty && value_ != null)
				return value_;
			return string.Empty;
		}
		#region As collection members
		/// <summary>
        /// Returns the <see cref="ADXRibbonTab"/>.
        /// </summary>
        [Browsable(false)]
		public ADXRibbonTab AsRibbonTab
		{
			get { return this as ADXRibbonTab; }
		}
        /// <summary>
        /// Returns the <see cref="ADXRibbonGroup"/>.
        /// </summary>
        [Browsable(false)]
		public ADXRibbonGroup AsRibbonGroup
		{
			get { return this as ADXRibbonGroup; }
		}
        /// <summary>
        /// Returns the <see cref="ADXRibbonButton"/>.
        /// </summary>
        [Browsable(false)]
		public ADXRibbonButton AsRibbonButton
		{
			get { return this as ADXRibbonButton; }
		}
        /// <summary>
        /// Returns the <see cref="ADXRibbonCheckBox"/>.
        /// </summary>
        [Browsable(false)]
		public ADXRibbonCheckBox AsRibbonCheckBox
		{
			get { return this as ADXRibbonCheckBox; }
		}
        /// <summary>
        /// Returns the <see cref="ADXRibbonLabel"/>.
        /// </summary>
        [Browsable(false)]
		public ADXRibbonLabel AsRibbonLabel
		{
			get { return this as ADXRibbonLabel; }
		}
        /// <summary>
        /// Returns the <see cref="ADXRibbonSeparator"/>.
        /// </summary>
        [Browsable(false)]
		public ADXRibbonSeparator AsRibbonSeparator
		{
			get { return this as ADXRibbonSeparator; }
		}
        /// <summary>
        /// Returns the <see cref="ADXRibbonEditBox"/>.
        /// </summary>
        [Browsable(false)]
		public ADXRibbonEditBox AsRibbonEditBox
		{
			get { return this as ADXRibbonEditBox; }
		}
        /// <summary>
        /// Returns the <see cref="ADXRibbonItem"/>.
        /// </summary>
        [Browsable(false)]
		public ADXRibbonItem AsRibbonItem
		{
			get { return this as ADXRibbonItem; }
		}
        /// <summary>
        /// Returns the <see cref="ADXRibbonComboBox"/>.
        /// </summary>
        [Browsable(false)]
		public ADXRibbonComboBox AsRibbonComboBox
		{
			get { return this as ADXRibbonComboBox; }
		}
        /// <summary>
        /// Returns the <see cref="ADXRibbonDropDown"/>.
        /// </summary>
        [Browsable(false)]
		public ADXRibbonDropDown AsRibbonDropDown
		{
			get { return this as ADXRibbonDropDown; }
		}
        /// <summary>
        /// Returns the <see cref="ADXRibbonGallery"/>.
        /// </summary>
        [Browsable(false)]
		public ADXRibbonGallery AsRibbonGallery
		{
			get { return this as ADXRibbonGallery; }
		}
        /// <summary>
        /// Returns the <see cref="ADXRibbonDialogBoxLauncher"/>.
        /// </summary>
        [Browsable(false)]
		public ADXRibbonDialogBoxLauncher AsRibbonDialogBoxLauncher
		{
			get { return this as ADXRibbonDialogBoxLauncher; }
		}
		/// <summary>
        /// Returns the <see cref="ADXRibbonMenu"/>.
        /// </summary>
        [Browsable(false)]
		public ADXRibbonMenu AsRibbonMenu
		{
			get { return this as ADXRibbonMenu; }
		}
		/// <summary>
        /// Returns the <see cref="ADXRibbonMenuSeparator"/>.
        /// </summary>
        [Browsable(false)]
		public ADXRibbonMenuSeparator AsRibbonMenuSeparator
		{
			get { return this as ADXRibbonMenuSeparator; }
		}
		/// <summary>
        /// Returns the <see cref="ADXRibbonSplitButton"/>.
        /// </summary>
        [Browsable(false)]
		public ADXRibbonSplitButton AsRibbonSplitButton
		{
			get { return this as ADXRibbonSplitButton; }
		}
        /// <summary>
        /// Returns the <see cref="ADXRibbonButtonGroup"/>.
        /// </summary>
        [Browsable(false)]
		public ADXRibbonButtonGroup AsRibbonButtonGroup
		{
			get { return this as ADXRibbonButtonGroup; }
		}
        /// <summary>
        /// Returns the <see cref="ADXRibbonBox"/>.
        /// </summary>
        [Browsable(false)]
		public ADXRibbonBox AsRibbonBox
		{
			get { return this as ADXRibbonBox; }
		}
		/// <summary>
        /// Returns the <see cref="ADXRibbonCommand"/>.
        /// </summary>
        [Browsable(false)]
		public ADXRibbonCommand AsRibbonCommand
		{
			get { return this as ADXRibbonCommand; }
		}
        /// <summary>
        /// Returns the <see cref="ADXBackstageTab"/>.
        /// </summary>
        [Browsable(false)]
		public ADXBackstageTab AsBackstageTab
		{
			get { return this as ADXBackstageTab; }
		}
		/// <summary>
		/// Returns the <see cref="ADXBackstageFastCommandButton"/>.
		/// </summary>
		[Browsable(false)]
		public ADXBackstageFastCommandButton AsBackstageFastCommandButton
		{
			get { return this as ADXBackstageFastCommandButton; }
		}
		/// <summary>
		/// Returns the <see cref="ADXBackstageTaskFormGroup"/>.
		/// </summary>
		[Browsable(false)]
		public ADXBackstageTaskFormGroup AsBackstageTaskFormGroup
		{
			get { return this as ADXBackstageTaskFormGroup; }
		}
		/// <summary>
		/// Returns the <see cref="ADXBackstageTaskFormGroupCategory"/>.
		/// </summary>
		[Browsable(false)]
		public ADXBackstageTaskFormGroupCategory AsBackstageTaskFormGroupCategory
		{
			get { return this as ADXBackstageTaskFormGroupCategory; }
		}
		/// <summary>
		/// Returns the <see cref="ADXBackstageTaskFormGroupTask"/>.
		/// </summary>
		[Browsable(false)]
		public ADXBackstageTaskFormGroupTask AsBackstageTaskFormGroupTask
		{
			get { return this as ADXBackstageTaskFormGroupTask; }
		}
		/// <summary>
        /// Returns the <see cref="ADXBackstageGroup"/>.
        /// </summary>
        [Browsable(false)]
		public ADXBackstageGroup AsBackstageGroup
		{
			get { return this as ADXBackstageGroup; }
		}
		/// <summary>
		/// Returns the <see cref="ADXBackstageTaskGroup"/>.
		/// </summary>
		[Browsable(false)]
		public ADXBackstageTaskGroup AsBackstageTaskGroup
		{
			get { return this as ADXBackstageTaskGroup; }
		}
		/// <summary>
		/// Returns the <see cref="ADXBackstageTaskGroupCategory"/>.
		/// </summary>
		[Browsable(false)]
		public ADXBackstageTaskGroupCategory AsBackstageTaskGroupCategory
		{
			get { return this as ADXBackstageTaskGroupCategory; }
		}
		/// <summary>
		/// Returns the <see cref="ADXBackstageTaskGroupTask"/>.
		/// </summary>
		[Browsable(false)]
		public ADXBackstageTaskGroupTask AsBackstageTaskGroupTask
		{
			get { return this as ADXBackstageTaskGroupTask; }
		}
		/// <summary>
        /// Returns the <see cref="ADXBackstagePrimaryMenu"/>.
        /// </summary>
        [Browsable(false)]
		public ADXBackstagePrimaryMenu AsBackstagePrimaryMenu
		{
			get { return this as ADXBackstagePrimaryMenu; }
		}
        /// <summary>
        /// Returns the <see cref="ADXBackstageSubMenu"/>.
        /// </summary>
        [Browsable(false)]
		public ADXBackstageSubMenu AsBackstageSubMenu
		{
			get { return this as ADXBackstageSubMenu; }
		}
        /// <summary>
        /// Returns the <see cref="ADXBackstageMenuGroup"/>.
        /// </summary>
        [Browsable(false)]
		public ADXBackstageMenuGroup AsBackstageMenuGroup
		{
			get { return this as ADXBackstageMenuGroup; }
		}
        /// <summary>
        /// Returns the <see cref="ADXBackstageMenuButton"/>.
        /// </summary>
        [Browsable(false)]
		public ADXBackstageMenuButton AsBackstageMenuButton
		{
			get { return this as ADXBackstageMenuButton; }
		}
        /// <summary>
        /// Returns the <see cref="ADXBackstageMenuCheckBox"/>.
        /// </summary>
        [Browsable(false)]
		public ADXBackstageMenuCheckBox AsBackstageMenuCheckBox
		{
			get { return this as ADXBackstageMenuCheckBox; }
		}
        /// <summary>
        /// Returns the <see cref="ADXBackstageMenuToggleButton"/>.
        /// </summary>
        [Browsable(false)]
		public ADXBackstageMenuToggleButton AsBackstageMenuToggleButton
		{
			get { return this as ADXBackstageMenuToggleButton; }
		}
        /// <summary>
        /// Returns the <see cref="ADXBackstageRegularButton"/>.
        /// </summary>
        [Browsable(false)]
		public ADXBackstageRegularButton AsBackstageRegularButton
		{
			get { return this as ADXBackstageRegularButton; }
		}
        /// <summary>
        /// Returns the <see cref="ADXBackstageCheckBox"/>.
        /// </summary>
        [Browsable(false)]
		public ADXBackstageCheckBox AsBackstageCheckBox
		{
			get { return this as ADXBackstageCheckBox; }
		}
        /// <summary>
        /// Returns the <see cref="ADXBackstageGroupButton"/>.
        /// </summary>
        [Browsable(false)]
		public ADXBackstageGroupButton AsBackstageGroupButton
		{
			get { return this as ADXBackstageGroupButton; }
		}
        /// <summary>
        /// Returns the <see cref="ADXBackstageEditBox"/>.
        /// </summary>
        [Browsable(false)]
		public ADXBackstageEditBox AsBackstageEditBox
		{
			get { return this as ADXBackstageEditBox; }
		}
        /// <summary>
        /// Returns the <see cref="ADXBackstageComboBox"/>.
        /// </summary>
        [Browsable(false)]
		public ADXBackstageComboBox AsBackstageComboBox
		{
			get { return this as ADXBackstageComboBox; }
		}
        /// <summary>
        /// Returns the <see cref="ADXBackstageDropDown"/>.
        /// </summary>
        [Browsable(false)]
		public ADXBackstageDropDown AsBackstageDropDown
		{
			get { return this as ADXBackstageDropDown; }
		}
        /// <summary>
        /// Returns the <see cref="ADXBackstageRadioGroup"/>.
        /// </summary>
        [Browsable(false)]
		public ADXBackstageRadioGroup AsBackstageRadioGroup
		{
			get { return this as ADXBackstageRadioGroup; }
		}
        /// <summary>
        /// Returns the <see cref="ADXBackstageHyperlink"/>.
        /// </summary>
        [Browsable(false)]
		public ADXBackstageHyperlink AsBackstageHyperlink
		{
			get { return this as ADXBackstageHyperlink; }
		}
        /// <summary>
        /// Returns the <see cref="ADXBackstageLabelControl"/>.
        /// </summary>
        [Browsable(false)]
		public ADXBackstageLabelControl AsBackstageLabelControl
		{
			get { return this as ADXBackstageLabelControl; }
		}
		/// <summary>
        /// Returns the <see cref="ADXBackstageImageControl"/>.
        /// </summary>
        [Browsable(false)]
		public ADXBackstageImageControl AsBackstageImageControl
		{
			get { return this as ADXBackstageImageControl; }
		}
        /// <summary>
        /// Returns the <see cref="ADXBackstageGroupBox"/>.
        /// </summary>
        [Browsable(false)]
		public ADXBackstageGroupBox AsBackstageGroupBox
		{
			get { return this as ADXBackstageGroupBox; }
		}
        /// <summary>
        /// Returns the <see cref="ADXBackstageLayoutContainer"/>.
        /// </summary>
        [Browsable(false)]
		public ADXBackstageLayoutContainer AsBackstageLayoutContainer
		{
			get { return this as ADXBackstageLayoutContainer; }
		}
        /// <summary>
        /// Returns the <see cref="ADXBackstageItem"/>.
        /// </summary>
        [Browsable(false)]
		public ADXBackstageItem AsBackstageItem
		{
			get { return this as ADXBackstageItem; }
		}
		#endregion
        /// <summary>
        /// Returns null by default, which makes IsControlAllowed reject every child. Subclasses
        /// list the exact types each named collection accepts.
        /// </summary>
        internal virtual System.Type[] GetAllowedTypes(string collectionName)
		{
			return null;
		}
	    internal bool IsDesignMode { get { return this.DesignMode; } }
        /// <summary>
        /// A child is allowed only when this control exposes at least one child collection and the
        /// subclass lists the child's exact run-time type for the named collection. Derived types
        /// do not match, and a null list of allowed types rejects every child.
        /// </summary>
        bool IADXRibbonComponent.IsControlAllowed(IADXRibbonComponent control, string collectionName)
        {
            if(AsRibbon.Controls != null || AsRibbon.Items != null 
                || AsRibbon.FirstColumn != null || AsRibbon.SecondColumn != null || AsRibbon.PrimaryItem != null || AsRibbon.TopItems != null || AsRibbon.BottomItems != null)
            {
                Type[] allowedTypes = GetAllowedTypes(collectionName);
                if(allowedTypes != null)
                    return Array.IndexOf(allowedTypes, control.GetType()) > -1;
            }
            return false;
        }
        #endregion
	}
}
