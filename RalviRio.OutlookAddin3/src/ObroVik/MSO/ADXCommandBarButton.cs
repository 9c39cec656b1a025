using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ObroVik.Projects.Common;

namespace ObroVik.MSO
{				
	// 2007 CommandBar types.
	#region ADXCommandBarAdvancedControl

	/// <summary>
	/// This is the Command Bar Advanced Control.
	/// </summary>
	[ToolboxItem(false)]
	[System.ComponentModel.DesignTimeVisible(false)]
	[Designer("ObroVik.Design.ADXCommandBarAdvancedControlDesigner, ObroVik.Design.2005")]
	[ComVisible(false)]
	public sealed class ADXCommandBarAdvancedControl : ADXCommandBarControl
	{
		private bool disposed;
		private object controlAdapter;
		private Control control;

		/// <summary>
		/// The constructor for the object.
		/// </summary>
		/// <param name="container">A System.ComponentModel.IContainer that represents the container for the ADXCommandBarAdvancedControl control.</param>
		public ADXCommandBarAdvancedControl(System.ComponentModel.IContainer container) : base(container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			InitializeComponent();
		}

		/// <summary>
		/// The constructor for the object.
		/// </summary>
		public ADXCommandBarAdvancedControl()
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			InitializeComponent();
		}

		#region Component Designer generated code
		/// <summary>
		/// The Dispose method for the object.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// The disposed flag makes a second Dispose skip the adapter. The adapter's Dispose is
			// reached by reflection because its type is only known at run time.
			if (disposing && !disposed)
			{
				disposed = true;
				/// For the ControlAdapter
				if (controlAdapter != null)
				{
					controlAdapter.GetType().InvokeMember(
						"Dispose", BindingFlags.InvokeMethod,
						null, controlAdapter, null);
				}
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// Returns a reference to a ControlAdapter object.
		/// </summary>
		[Browsable(false)]
		public object ControlAdapter
		{
			get
			{
				return controlAdapter;
			}
		}

		/// <summary>
		/// Returns a reference to an embedded Control object.
		/// </summary>
		[Browsable(false)]
		public Control ActiveInstance
		{
			get
			{
				if (controlAdapter != null)
				{
					// This returns null when no adapter exists, or when the adapter returns
					// something that is not a Control.
					return controlAdapter.GetType().InvokeMember(
						"GetActiveInstance",
						BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
						null, controlAdapter, null) as Control;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets or sets the Control object.
		/// </summary>
		[Browsable(true)]
		[System.ComponentModel.Description("Returns or sets an instance of the control embedded onto the command bar.")]
		public Control Control
		{
			get
			{
				return control;
			}

            set
			{
				control = value;

				if (control != null)
				{
					// At design time the control is only checked for size. A host instance is
					// created only at run time, and only once an adapter has been set.
					if (DesignMode)
					{
						///
						/// check size
						///
						if (control.Width > 600 || control.Height > 480)
						{
							MessageBox.Show("The size of the control is more than 600x480. It may be displayed incorrectly.", "Add-in Express .NET", MessageBoxButtons.OK, MessageBoxIcon.Information);
						}
					}
					else
					{
						///
						/// create ControlObj for this adapter
						///
						if (controlAdapter != null)
						{
							ControlObj = controlAdapter.GetType().InvokeMember(
								"CreateInstance", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
								null, controlAdapter, null);
							UpdateOfficeTag();
						}
					}
				}
			}
		}

		#endregion	 	

		#region Override members

		/// <summary>
		/// Gets or sets the AddinModule object.
		/// </summary>
		internal override ADXAddinModule AddinModule
		{
			get
			{
				return base.AddinModule;
			}
			set
			{
				base.AddinModule = value;
			}
		}

        /// <summary>
        /// Gets the control type.
        /// </summary>
        /// <returns>boxed value of MsoControlType enum.</returns>
        protected override object GetSupportedTypeControl()
        {
            // This slot is always a custom control type, so the caption, help, tooltip and action
            // properties below are fixed and ignore writes.
            return MsoControlType.msoControlCustom;
        }

		/// <summary>
		/// Returns true if this is a built-in control.
		/// </summary>
        [Browsable(false)]
        public override bool BuiltIn {
            get {
                return false;
            }
        }

		/// <summary>
		/// Gets or sets the caption for the control.
		/// </summary>
		[Browsable(false)]
		public override string Caption
		{
			get
			{
				return string.Empty;
			}
			set
			{}
		}

		/// <summary>
		/// Gets or sets HelpContextID.
		/// </summary>
        [Browsable(false)]
        public override int HelpContextID {
            get {
                return 0;
            }
            set {}
        }

		/// <summary>
		/// Gets or sets HelpFile.
		/// </summary>
		[Browsable(false)]
		public override string HelpFile
		{
			get
			{
				return string.Empty;
			}
            set
            {}
		}

        /// <summary>
        /// Gets or sets OLEUsage property.
        /// </summary>
        [Browsable(false)]
        public override object OLEUsage {
            get {
                return MsoControlOLEUsage.msoControlOLEUsageNeither;
            }
            set
            {}
        }

		/// <summary>
		/// Gets or sets action to perform when the button is clicked.
		/// </summary>
		[Browsable(false)]
		public override string OnAction
		{
			get
			{
				return string.Empty;
			}
			set
			{}
		}

		/// <summary>
		/// Gets or sets the tip text.
		/// </summary>
		[Browsable(false)]
		public override string TooltipText
		{
			get
			{
				return string.Empty;
			}
			set
			{}
		}

		/// <summary>
		/// Sets the control adapter.
		/// </summary>
		/// <param name="adapter">Adapter object.</param>
		internal void SetControlAdapter(object adapter)
		{
			controlAdapter = adapter;
		}			
	
		/// <summary>
		/// Updates the control object.
		/// </summary>
		/// <param name="addinModule">AddinMoudle object.</param>
		public override void UpdateControlObj(ADXAddinModule addinModule)
		{
			if (addinModule != null)
			{
				AddinModule = addinModule;

				// The adapter is created only once, through a constructor taking this control and
				// an int. If the module has no adapter class, the control gets no ControlObj.
				if (AddinModule.ControlAdapterClass != null && controlAdapter == null)
				{
					System.Reflection.ConstructorInfo constructor =
						AddinModule.ControlAdapterClass.GetConstructor(new Type[] {this.GetType(), typeof(int)});
					// A missing constructor with that signature leaves constructor null, and the
					// Invoke call then throws.
					controlAdapter = constructor.Invoke(new object[] {this, 0});
				}
			}
			
			// A fresh host control instance is created on every update, from the adapter's
			// non-public CreateInstance.
			if (ControlAdapter != null)
			{
				ControlObj = ControlAdapter.GetType().InvokeMember(
					"CreateInstance", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
					null, ControlAdapter, null);
			}
			UpdateOfficeTag();

			// Stored properties are reapplied only when a host control exists. Caption, HelpFile
			// and TooltipText are fixed to empty on this class, so those branches do not change
			// them.
			if (IsConnected)
			{
				BeginGroup = _BeginGroup;

				if (Caption != string.Empty)
					Caption = _Caption;

				if (DescriptionText != string.Empty)
					DescriptionText = _DescriptionText;

				HelpContextID = _HelpContextID;

				if (HelpFile != string.Empty)
					HelpFile = _HelpFile;

				if (Parameter != string.Empty)
					Parameter = _Parameter;

				Priority = _Priority;

				if (TooltipText != string.Empty)
					TooltipText = _TooltipText;

				Visible = _Visible;
			}
		}

		#endregion
	}
	#endregion

	#region ADXCommandBarButton
	/// <summary>
	/// This is the Command Bar Button.
	/// </summary>
	[ToolboxItem(false)]
	[System.ComponentModel.DesignTimeVisible(false)]
	[System.ComponentModel.DefaultEvent("Click")]
	[Designer("ObroVik.Design.ADXCommandBarButtonDesigner, ObroVik.Design.2005")]
	[ComVisible(false)]
	public sealed class ADXCommandBarButton : ADXCommandBarControl
	{
		private ICommandBarButton button;
		private int faceId;
		private ADXMsoCommandBarButtonHyperlinkType hyperlinkType;
		private string shortcutText = "";
		private ADXMsoButtonState state;
		private ADXMsoButtonStyle style = ADXMsoButtonStyle.adxMsoButtonCaption;
		private bool builtInFace = true;
		private System.Windows.Forms.ImageList imageList ;
		private int image = -1;
		private Color imageTransparent = Color.Transparent;
		private bool disableStandardAction;

		[Description("Occurs when the user clicks the button.")]
		public event ADXClick_EventHandler Click;
		private bool inUse = false;

		/// <summary>
		/// The constructor for the object.
		/// </summary>
		/// <param name="container">A System.ComponentModel.IContainer that represents the container for the ADXCommandBarButton control.</param>
		public ADXCommandBarButton(System.ComponentModel.IContainer container) : base(container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			InitializeComponent();
		}

		/// <summary>
		/// The constructor for the object.
		/// </summary>
		public ADXCommandBarButton()
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			InitializeComponent();
		}

		#region Component Designer generated code
		/// <summary>
		/// The Dispose method for the object.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}


		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// Returns or sets the bitmap displayed on the button.
        /// VSTO 2005-6.2.11 -- System.ComponentModel.Browsable(true),
        /// </summary>
        [SupportedInVisualDesigner()]
        [System.ComponentModel.Description("Returns or sets the bitmap displayed on the button."), Browsable(true)]
		[DefaultValue(-1),
		TypeConverter("ObroVik.Design.AdvancedImageIndexConverter, ObroVik.Design.2005") ,
		Editor("ObroVik.Design.ADXImageIndexEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public int Image
		{
			get { return image; }
			set{ 
				try
				{
					if( value >= -1) 
					{
						image = value; 
						if( IsConnected ) 
						{
							PutImage();
							// Setting Image stores any value from -1 up; values below -1 are
							// ignored and keep the old index. The width is bumped up and back down
							// after a new picture is set, which makes the host redraw the button
							// face.
							button.Width +=1;
							button.Width -=1; 
						}
					}
				}
				catch{}
			}	
		}

		/// <summary>
		/// Returns or sets the button image color to be transparent when the bitmap is drawn. 
        /// VSTO 2005-6.2.11 -- System.ComponentModel.Browsable(true),
        /// </summary>
        [SupportedInVisualDesigner()]
        [System.ComponentModel.Description("Returns or sets the button image color to be transparent when the bitmap is drawn."), Browsable(true)]
        public Color ImageTransparentColor
        {
            get { return imageTransparent; }
            set { imageTransparent = value; }
        }

		/// <summary>
		/// An ImageList component providing images for command bar buttons. 
        /// VSTO 2005-6.2.11 -- System.ComponentModel.Browsable(true),
        /// </summary>
        [SupportedInVisualDesigner()]
        [System.ComponentModel.DefaultValue(null), RefreshProperties(RefreshProperties.Repaint),
        System.ComponentModel.Description("An ImageList component providing images for command bar buttons."), Browsable(true)]
        public ImageList ImageList {
            get { return imageList;  }
            set {
                imageList = value;
                if(imageList == null) {
                    // Clearing the ImageList also resets the image index to -1, so no stale index
                    // points into AddinModule.Images.
                    this.Image = -1;
                }
            }
        }


		/// <summary>
		/// Returns or sets the ID number for the face (built-in image) of a command bar button control.
        /// VSTO 2005-6.2.11 -- System.ComponentModel.Browsable(true),
        /// </summary>
		[SupportedInVisualDesigner()]
        [DefaultValue(0),
        System.ComponentModel.Description("Returns or sets the ID number for the face (built-in image) of a command bar button control."), Browsable(true)]
		public int FaceID
		{
			get
			{
				// While connected, these getters read the live button. Otherwise they return the
				// value stored locally.
				if(IsConnected)
					return button.FaceId;
				else
					return faceId;
			}
			set
			{
				try
				{
					// Negative FaceIDs are ignored. The local copy is updated only after the live
					// button accepts the value, so a COM failure leaves both unchanged.
					if(value >= 0)
					{
						if(IsConnected)
							button.FaceId = value;
						faceId = value;
					}
				}
				catch{}
			}
		}

		/// <summary>
		/// For built-in buttons, disables the action specified by the Id property. 
        /// VSTO 2005-6.2.11 -- System.ComponentModel.Browsable(true),
        /// </summary>
		[SupportedInVisualDesigner()]
        [DefaultValue(false),
        System.ComponentModel.Description("For built-in buttons, disables the action specified by the Id property."), Browsable(true)]
		public bool DisableStandardAction
		{
			get { return disableStandardAction; }
			set { disableStandardAction = value; }
		}


		/// <summary>
		/// Returns or sets the type of hyperlink associated with the command bar button. 
        /// VSTO 2005-6.2.11 -- System.ComponentModel.Browsable(true),
        /// </summary>
		[SupportedInVisualDesigner()]
        [DefaultValue(ADXMsoCommandBarButtonHyperlinkType.adxMsoCommandBarButtonHyperlinkNone),
        System.ComponentModel.Description("Returns or sets the type of hyperlink associated with the command bar button."), Browsable(true)]
        public ADXMsoCommandBarButtonHyperlinkType HyperlinkType {
			get
			{
				if(IsConnected)
					return button.HyperlinkType;
				else
					return hyperlinkType;
			}
			set
			{
				try
				{
					if(IsConnected)
						button.HyperlinkType = value;
					hyperlinkType = value;
				}
				catch{}
			}
		}

		/// <summary>
		/// Returns or sets the shortcut key text displayed next to a button control when the button appears on a menu, submenu, or shortcut menu. 
        /// VSTO 2005-6.2.11 -- System.ComponentModel.Browsable(true),
        /// </summary>
		[SupportedInVisualDesigner()]
        [DefaultValue(""), Editor("ObroVik.Design.ADXShortcutEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing"),
        System.ComponentModel.Description("Returns or sets the shortcut key text displayed next to a button control when the button appears on a menu, submenu, or shortcut menu."), System.ComponentModel.Localizable(true), Browsable(true)]
		public string ShortcutText
		{
			get
			{
				if(IsConnected)
					return button.ShortcutText;
				else
					return shortcutText;
			}
			set
			{
				try
				{
					// A null value clears the text. Text that is only whitespace trims to empty
					// and is kept as empty.
					if (value != null)
					{
						shortcutText = value.Trim();
						if (shortcutText != string.Empty)
						{
							string key = string.Empty;
							int k = -1;
							// Modifiers are taken out of the text and rebuilt in a fixed order:
							// Ctrl, Shift, Alt. Only the first occurrence of each is removed.
							// After that only letters and digits are kept, in upper case. Example:
							// "CTRL+SHIFT+s" becomes "+SHIFT+s", then "++s", and the result is
							// "Ctrl+Shift+S". "alt f4" gives "Alt+F4".
							k = Utilities.IndexOfADXString(shortcutText, "CTRL");
							if (k >= 0)
							{
								key += "Ctrl+";						
								shortcutText = shortcutText.Remove(k, "CTRL".Length);
							}
							k = Utilities.IndexOfADXString(shortcutText, "SHIFT");
							if (k >= 0)
							{
								key += "Shift+";						
								shortcutText = shortcutText.Remove(k, "SHIFT".Length);
							}
							k = Utilities.IndexOfADXString(shortcutText, "ALT");
							if (k >= 0)
							{
								key += "Alt+";						
								shortcutText = shortcutText.Remove(k, "ALT".Length);
							}
							
							shortcutText = Utilities.ToUpperADXString(shortcutText);
							for(int i = 0; i < shortcutText.Length; i++)
								if (char.IsLetterOrDigit(shortcutText[i]))
									key += shortcutText[i].ToString();
							shortcutText = key;
						}
					}
					else
						shortcutText = string.Empty;

					// The normalized text is always kept locally, and is also pushed to the live
					// button when one is connected.
					if (IsConnected)
						button.ShortcutText = shortcutText;
				}
				catch{}
			}
		}
		internal string _ShortcutText
		{
			get{ return shortcutText; }
		}

		/// <summary>
		/// Returns or sets the state of the command bar button control. 
        /// VSTO 2005-6.2.11 -- System.ComponentModel.Browsable(true),
        /// </summary>
		[SupportedInVisualDesigner()]
        [DefaultValue(ADXMsoButtonState.adxMsoButtonUp),
        System.ComponentModel.Description("Returns or sets the state of the command bar button control."), Browsable(true)]
        public ADXMsoButtonState State {
			get
			{
				if(IsConnected)
					return button.State;
				else
					return state;
			}
			set
			{
				try
				{
					if(IsConnected)
						button.State = value;
					state = value;
				}
				catch{}
			}
		}


		/// <summary>
		/// Enables or disables the control. 
        /// VSTO 2005-6.2.11 -- System.ComponentModel.Browsable(true),
        /// </summary>
		[SupportedInVisualDesigner()]
        [System.ComponentModel.Browsable(true), DefaultValue(true),
        System.ComponentModel.Description("Enables or disables the control.")]
        public override bool Enabled {
			get{return base.Enabled;}
			set
			{
				try
				{
					if(IsConnected)
					{
						ICommandBarControl control = this.ControlObj as ICommandBarControl;
						if(control.Enabled != value)
						{
							control.Enabled = value;
							// The width is bumped up and back down only when the enabled state
							// actually changes, so the host redraws the control. Repeating the
							// same value does no COM work.
							control.Width +=1;
							control.Width -=1; 
						}
					}
					enabled = value;
				}
				catch{}
			}
		}

		/// <summary>
		/// Returns or sets the way the command bar button control is displayed. 
        /// VSTO 2005-6.2.11 -- System.ComponentModel.Browsable(true),
        /// </summary>
		[SupportedInVisualDesigner()]
        [DefaultValue(ADXMsoButtonStyle.adxMsoButtonCaption),
        System.ComponentModel.Description("Returns or sets the way the command bar button control is displayed."), Browsable(true)]
		public ADXMsoButtonStyle Style
		{
			get
			{
				if(IsConnected)
					return button.Style;
				else
					return style;
			}
			set
			{
				try
				{
					if(IsConnected)
						button.Style = value;
					style = value;
				}
				catch{}
			}
		}

		/// <summary>
		/// Returns true, if the button is a built-in button. Otherwise - false.
        /// VSTO 2005-6.2.11 -- System.ComponentModel.Browsable(false),
        /// </summary>
        [System.ComponentModel.Browsable(false), DefaultValue(true)]
        public bool BuiltInFace {
            get {
                if(IsConnected)
                    return button.BuiltInFace;
                else
                    return builtInFace;
            }
            set {
                try {
                    if(IsConnected)
                        button.BuiltInFace = value;
                    builtInFace = value;
                }
                catch {}
            }
        }

		/// <summary>
		/// Gets or sets the ICommandBarButton object.
		/// </summary>
        [Browsable(false), DefaultValue(null)]
        public override object ControlObj {
            // Setting ControlObj connects to the given COM button rather than just storing it.
            get { return button; }
            set { Connect(value); }
        }

		/// <summary>
		/// Executes the Click event.
		/// </summary>
		internal void DoClick()
        {
			// DoClick shares the inUse guard with OnButtonClick, so a programmatic click during a
			// user click does nothing. Handler exceptions go to AddinModule.DoError instead of
			// propagating.
			if (this.Click != null && inUse == false)
			{
				inUse = true;
				try {
					Click(this);
				}
				catch(Exception ex)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
				finally
				{
					inUse = false;
				}
			}
		}

		#endregion

		#region Override members

		private void OnButtonClick(ICommandBarButton button, ref bool handled)
		{
			handled = false;
			// Only the click whose Tag matches this control is handled. The inUse flag stops a
			// re-entrant click from running the handlers again while they are still running.
			if (button.Tag == this._ControlTag && inUse == false)
			{
				// handled reports DisableStandardAction only for the matching button. Every other
				// button gets false, so its own action still runs.
				handled = this.DisableStandardAction;
				if(Click != null)
				{
					inUse = true;
					try
					{
						Click(this);
					}
					catch(Exception ex)
					{
						AddinModule.DoError(this, ADXExternalException.Wrap(ex));
					}
					finally
					{
						inUse = false;
					}
				}
			}
			// The button RCW passed into the event is released on every call, whether it matched
			// or not.
			Marshal.ReleaseComObject(button);
		}
		/// <summary>
		/// Tries to connect the command bar control to existing command bar control.
		/// </summary>
		/// <param name="button">ICommandBarButton instance.</param>
		protected override void Connect(object button)
		{
			// Any previous button is disconnected first, so its Click handler is removed before
			// the new one is attached.
			if(this.button != null)
				Disconnect();

			base.Connect(button);			

			this.button = button as ICommandBarButton;

			if(this.button != null)
			{
				try
				{
					// A failed subscription is swallowed. The control stays connected but will not
					// raise Click.
					this.button.Click += new _CommandBarButtonEvents_ClickEventHandler(this.OnButtonClick);
				}
				catch{}
			}
		}

		/// <summary>
		/// Disconnects the command bar control from a regular command bar control.
		/// </summary>
		protected override void Disconnect()
		{
			// The Click handler is removed only while the control is connected, before the base
			// class drops the link.
			if(isConnectedControl)
			{
				if(button != null)
				{
					try
					{
						this.button.Click -= new _CommandBarButtonEvents_ClickEventHandler(this.OnButtonClick);
					}
					catch{}
				}
				base.Disconnect();
			}
		}

		/// <summary>
		/// Gets the subcollection of the control.
		/// </summary>
		/// <returns>The collection of ADXBaseControl objects.</returns>
		protected override ADXBaseControlCollection GetSubCollection()
		{
			return null;
		}

        /// <summary>
        /// Gets the control type.
        /// </summary>
        /// <returns>boxed value of MsoControlType enum.</returns>
        protected override object GetSupportedTypeControl()
        {
            return MsoControlType.msoControlButton;
        }

		/// <summary>
		/// Updates the control object.
		/// </summary>
		/// <param name="addinModule">AddinMoudle object.</param>
		public override void UpdateControlObj(ADXAddinModule addinModule)
		{
			// InitButton must run before the base update so the live button gets the stored
			// settings.
			if(this.IsConnected)
				InitButton();
			base.UpdateControlObj(addinModule);
		}

		private void PutImage()
		{
			// A custom image is drawn only when no built-in FaceID is set, and only once the
			// add-in module is known and an index other than -1 is chosen.
			if ((AddinModule != null) && (this.Image != -1) && faceId == 0)
			{
				if (this.ImageList == null) 
				{
					if (AddinModule.Images == null)
						return;
					// An index past the end is clamped to the last image. With an empty list the
					// clamp gives -1 and the check below returns early. The clamp goes through the
					// Image setter, so the stored index changes as well.
					if (this.Image > AddinModule.Images.Images.Count - 1) 
						this.Image = AddinModule.Images.Images.Count - 1;
				}
				else
				{
					if (this.Image > this.ImageList.Images.Count - 1) 
						this.Image = this.ImageList.Images.Count - 1;
				}

				if (this.Image < 0)
					return;
				
				object picture = null;
				IntPtr hWnd = IntPtr.Zero;
				bool fSuccess = true;

				try 
				{
					// Reading Picture through late binding only tests whether this host exposes
					// the property. If it does, the Picture/Mask path is used; otherwise the code
					// falls back to the clipboard and PasteFace.
					picture = button.GetType().InvokeMember("Picture",
						System.Reflection.BindingFlags.GetProperty, null, button, null);
				}
				catch 
				{
					fSuccess = false;
				}
				finally 
				{
					if (picture != null)
						Marshal.ReleaseComObject(picture);
				}
				// Protection stays -1 if the parent bar cannot be read. The finally block then
				// leaves it alone, and restores it only when it was actually read and lifted here.
				int itemProtection = -1;
				try
				{
					itemProtection = (int)button.Parent.Protection;
					button.Parent.Protection = ADXMsoBarProtection.adxMsoBarNoProtection;
				}
				catch{}
				try 
				{
					if (fSuccess)
					{
						// Get the icon from the AddinModule.Images imageList
						Bitmap bm = null;
						IntPtr hBmSrc = IntPtr.Zero;
						IntPtr hdc = IntPtr.Zero;
						IntPtr hBmDest = IntPtr.Zero;
						IntPtr hBmPicture = IntPtr.Zero;
						IntPtr hBmTemp = IntPtr.Zero;
						IntPtr hOldBmDest = IntPtr.Zero;
						IntPtr hOldBmSrc = IntPtr.Zero;
						IntPtr hTempDC = IntPtr.Zero;
						IntPtr hPictDest = IntPtr.Zero;
						IntPtr hPictTemp = IntPtr.Zero;

						// Two HBITMAPs come from the same image. One becomes the Picture, and the
						// other is the source for the 16x16 mask work. Each one is deleted with
						// DeleteObject after use.
						if (this.ImageList == null)
						{
							hBmSrc = (AddinModule.Images.Images[this.Image] as Bitmap).GetHbitmap();
							hBmPicture = (AddinModule.Images.Images[this.Image] as Bitmap).GetHbitmap();
						}
						else
						{
							hBmSrc = (this.ImageList.Images[this.Image] as Bitmap).GetHbitmap();
							hBmPicture = (this.ImageList.Images[this.Image] as Bitmap).GetHbitmap();
						}

						hdc = Win32.GetDC(hWnd);

						hPictDest = Win32.CreateCompatibleDC(hdc);
						hPictTemp = Win32.CreateCompatibleDC(hdc);
						hBmDest = Win32.CreateCompatibleBitmap(hdc, 16, 16);
						hBmTemp = Win32.CreateCompatibleBitmap(hdc, 16, 16);

						hOldBmDest = Win32.SelectObject(hPictDest, hBmDest);
						hOldBmSrc = Win32.SelectObject(hPictTemp, hBmTemp);

						hTempDC = Win32.CreateCompatibleDC(hdc);
						IntPtr hSrcBmpOld = Win32.SelectObject(hTempDC, hBmSrc);

						// The previous background colour is saved here and restored after the
						// inverted copy is made.
						int colr=Win32.SetBkColor(hTempDC, System.Drawing.ColorTranslator.ToWin32(this.ImageTransparentColor));
						
						// Draw icon to little button sized image
						Win32.TransparentBlt(hPictDest, 0,0, 16,16, hTempDC, 0,0, 16,16, (uint)ColorTranslator.ToWin32(this.ImageTransparentColor));
						
						// Copy the inverted image to the temporary bitmap
						Win32.BitBlt(hPictTemp, 0,0, 16,16, hPictDest, 0, 0, 0x00330008u);
						
						Win32.SetBkColor(hTempDC, colr);

						Win32.RECT r = new Win32.RECT();
						Win32.SetRect(ref r, 0, 0, 16, 16);
						// The destination is filled white before the image is drawn again, so the
						// combined result below becomes the mask.
						IntPtr ptrBlackBrush = Win32.CreateSolidBrush(0xFFFFFF);
						Win32.FillRect(hPictDest, ref r, ptrBlackBrush);
						Win32.DeleteObject(ptrBlackBrush);

						Win32.TransparentBlt(hPictDest, 0,0, 16,16, hTempDC, 0,0, 16,16, (uint)ColorTranslator.ToWin32(this.ImageTransparentColor));
						Win32.BitBlt(hPictDest, 0, 0, 16, 16, hPictTemp, 0, 0, 0x008800C6u);
						
						Microsoft.Office.Interop.Excel.IPictureDisp pictdispTemp =null;

						Win32.PICTDESC pictdesc = new Win32.PICTDESC();

						// A PICTDESC for a bitmap has a 20-byte size field, and picType 1 marks a
						// bitmap handle. handle2 (the palette) is left at zero.
						pictdesc.cbSizeOfStruct = 20;
						pictdesc.picType = 1; //PICTYPE_BITMAP
						pictdesc.handle1 = hBmPicture.ToInt64();
						pictdesc.handle2 = 0;

						Guid iidIPictureDisp = typeof(IPictureDisp).GUID;

						Win32.OleCreatePictureIndirect(ref pictdesc, ref iidIPictureDisp, false, ref pictdispTemp);
						if (pictdispTemp != null)
						{
							try
							{
								button.Picture = pictdispTemp;
							}
							catch{}
						}
						Win32.DeleteObject(hBmPicture);
						
						// The mask is built from the 16x16 destination bitmap through a managed
						// Bitmap so that it gets its own HBITMAP. That handle is deleted after the
						// mask has been assigned.
						bm = System.Drawing.Image.FromHbitmap(hBmDest);
						hBmPicture = bm.GetHbitmap();
						
						pictdesc.handle1 = hBmPicture.ToInt64();
						
						pictdispTemp =null;
						Win32.OleCreatePictureIndirect(ref pictdesc, ref iidIPictureDisp, false, ref pictdispTemp);
						if (pictdispTemp != null)
						{
							try
							{
								button.Mask = pictdispTemp;
							}
							catch{}
						}
						Win32.DeleteObject(hBmPicture);
						hWnd=IntPtr.Zero;

						// The original bitmaps are selected back into each DC before the DCs and
						// bitmaps are deleted.
						Win32.SelectObject(hTempDC, hSrcBmpOld);
						Win32.SelectObject(hPictDest, hOldBmDest);
						Win32.SelectObject(hPictTemp, hOldBmSrc);
						Win32.DeleteDC(hTempDC);
						Win32.DeleteDC(hPictDest);
						Win32.DeleteDC(hPictTemp);
						Win32.DeleteObject(hBmDest);
						Win32.DeleteObject(hBmTemp);
						Win32.DeleteObject(hBmSrc);
						Win32.ReleaseDC(IntPtr.Zero, hdc);
						bm.Dispose();
					}
					else 
					{
						// The picture cannot be set directly on this path, so the face is pasted
						// from the clipboard. Any string on the clipboard is saved here and put
						// back in the finally block below. Only string content is kept; other
						// clipboard formats are not saved.
						object oldClipboardBmp = string.Empty;
						try
						{		
							// back up what is in the clipboard
							if(System.Windows.Forms.Clipboard.GetDataObject().GetDataPresent("System.String", true) == true)
								oldClipboardBmp = System.Windows.Forms.Clipboard.GetDataObject().GetData("System.String", true);
						}
						catch{}

						try
						{		
							// Get the icon from the AddinModule.Images imageList
							IntPtr hBmSrc = IntPtr.Zero;
							IntPtr hdc = IntPtr.Zero;
							IntPtr hTempDC = IntPtr.Zero;
							IntPtr hSrcBmpOld = IntPtr.Zero;
							IntPtr hDestDC = IntPtr.Zero;
							IntPtr hDestBmp = IntPtr.Zero;
							IntPtr hDestOldBmp = IntPtr.Zero;

							if (this.ImageList == null)
								hBmSrc = (AddinModule.Images.Images[this.Image] as Bitmap).GetHbitmap();	
							else
								hBmSrc = (this.ImageList.Images[this.Image] as Bitmap).GetHbitmap();	

							hdc = Win32.GetDC(hWnd);
							hTempDC = Win32.CreateCompatibleDC(hdc);
							hSrcBmpOld = Win32.SelectObject(hTempDC, hBmSrc);

							hDestDC = Win32.CreateCompatibleDC(hdc);
							hDestBmp = Win32.CreateCompatibleBitmap(hdc, 16, 16);
							hDestOldBmp = Win32.SelectObject(hDestDC, hDestBmp);
							Win32.RECT rec = new Win32.RECT();
							Win32.SetRect(ref rec, 0, 0, 16, 16);
							Win32.FillRect(hDestDC, ref rec, Win32.GetSysColorBrush(15)); // COLOR_BTNFACE

							Win32.TransparentBlt(hDestDC, 0,0, 16,16, hTempDC, 0,0, 16,16, (uint)ColorTranslator.ToWin32(this.ImageTransparentColor));

							// The clipboard must be opened, emptied, filled and closed in this
							// order before PasteFace reads it. The 16x16 bitmap is first painted
							// on the button-face colour so that transparent pixels match the
							// toolbar.
							Win32.OpenClipboard(0);
							Win32.EmptyClipboard();
							Win32.SetClipboardData(Win32.CF_BITMAP, hDestBmp);
							Win32.CloseClipboard();
							hWnd=IntPtr.Zero;
							Win32.SelectObject(hDestDC, hDestOldBmp);
							Win32.SelectObject(hTempDC, hSrcBmpOld);
							Win32.DeleteDC(hDestDC);
							Win32.DeleteDC(hTempDC);
							Win32.ReleaseDC(IntPtr.Zero, hdc);
							Win32.DeleteObject(hDestBmp);
							Win32.DeleteObject(hBmSrc);
							
							try
							{
								button.PasteFace();
							}
							catch{}
						}
						finally
						{
							// Restore what was in the clipboard
							try
							{
								System.Windows.Forms.Clipboard.SetDataObject(oldClipboardBmp, true);
							}
							catch{}
						}								
					}
				}
				catch (Exception ex)
				{
					AddinModule.DoError(this, ex);
				}
				finally
				{
					if (itemProtection != -1)
					{
						try
						{
							button.Parent.Protection = (ADXMsoBarProtection)itemProtection;
						}
						catch{}
					}
				}
			}
		}
		private void InitButton()
		{
			// Saved values are pushed to the newly connected button. FaceID and ShortcutText are
			// only applied when they are set, so the host's defaults are not overwritten with 0 or
			// empty. The image is applied last, after Style, so it uses the final style.
			if(faceId != 0)
				FaceID = faceId;
			if(shortcutText != string.Empty)
				ShortcutText = shortcutText;
			State = state;
			Style = style;
			HyperlinkType = hyperlinkType;
			PutImage();
		}

		/// <summary>
		/// Set properties of the command bar control based on the parameters. 
		/// </summary>
		/// <param name="regKey">Registry Key.</param>
		/// <param name="forceUpdate">Forced update flag.</param>
		/// <returns>Returns true if it is the first connection to Microsoft Office Application; otherwise false.</returns>
		protected override bool UpdateProperties(string regKey, bool forceUpdate)
		{
			bool firstTime = base.UpdateProperties(regKey, forceUpdate);
			// OnAction is written only on the first connection for this registry key, and only for
			// the control whose Id is 1. It points the host at this add-in's ProgID.
			if(firstTime && this.Id == 1 && 
				IsConnectFirstTime(regKey) && this.button is ICommandBarControl)
			{
				try
				{
					(this.button as ICommandBarControl).OnAction =  "!<" + AddinModule.GetProgID() + ">";	
				}
				catch{}
			}
			return firstTime;
		}		
	
		#endregion
    }
	#endregion

	#region ADXCommandBarComboBox

	/// <summary>
	/// This is the CommandBarComboBox.
	/// </summary>
	[ToolboxItem(false)]
	[System.ComponentModel.DesignTimeVisible(false)]
	[System.ComponentModel.DefaultEvent("Change")]
	[Designer("ObroVik.Design.ADXCommandBarComboBoxDesigner, ObroVik.Design.2005")]
	[ComVisible(false)]
	public sealed class ADXCommandBarComboBox : ADXCustomCommandBarComboBox
	{
		/// <summary>
		/// The constructor for the object.
		/// </summary>
		/// <param name="container">A System.ComponentModel.IContainer that represents the container for the ADXCommandBarComboBox control.</param>
		public ADXCommandBarComboBox(System.ComponentModel.IContainer container) : base(container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			InitializeComponent();
		}

		/// <summary>
		/// The constructor for the object.
		/// </summary>
		public ADXCommandBarComboBox()
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			InitializeComponent();
		}

		#region Component Designer generated code
		/// <summary>
		/// The Dispose method for the object.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}


		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// Returns or sets the number of lines in the command bar combo box control. 
        /// VSTO 2005-6.2.11 -- System.ComponentModel.Browsable(true),
        /// </summary>
		[SupportedInVisualDesigner()]
        [DefaultValue(0),
        System.ComponentModel.Description("Returns or sets the number of lines in the command bar combo box control."), Browsable(true)]
		public int DropDownLines
		{
			get{ return this.GetDropdownLines();}
			set
			{
				// Negative values are ignored by these setters, and the current setting stays as
				// it was.
				if(value >= 0)
					this.SetDropdownLines(value);
			}
		}

        /// <summary>
        /// Returns or sets the width (in pixels) of the list portion of the combo box.
        /// VSTO 2005-6.2.11 -- System.ComponentModel.Browsable(true),
        /// </summary>
        [SupportedInVisualDesigner()]
        [DefaultValue(100),
        System.ComponentModel.Description("Returns or sets the width (in pixels) of the list portion of the combo box."), Browsable(true)]
        public int DropDownWidth {
			get{return this.GetDropDownWidth();}
			set
			{
				if(value >= 0)
					this.SetDropDownWidth(value);
			}
		}

		/// <summary>
		/// Provides access to the list of items (strings) in the list portion of the combo box. 
        /// VSTO 2005-6.2.11 -- System.ComponentModel.Browsable(true),
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), SupportedInVisualDesigner(false), RefreshPropertiesList("ListIndex"),
        System.ComponentModel.Description("Provides access to the list of items (strings) in the list portion of the combo box."), Browsable(true)]
        public ADXStringCollection Items {
            get { return this.GetItems(); }
		}

		/// <summary>
		/// Returns or sets a string in the list portion of the combo box control. 
        /// VSTO 2005-6.2.11 -- System.ComponentModel.Browsable(false),
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string this[int index] {
			get{ return GetItem(index); }
			set{ SetItem(index, value);	}
		}

		/// <summary>
		/// Returns the number of strings in the list portion of the combo box control. 
        /// VSTO 2005-6.2.11 -- System.ComponentModel.Browsable(false),
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public int ListCount {
			get{return GetListCount();}
		}

		/// <summary>
		/// Returns or sets the number of list items in the command bar combo box control that appears above the separator line. 
        /// VSTO 2005-6.2.11 -- System.ComponentModel.Browsable(true),
        /// </summary>
		[SupportedInVisualDesigner()]
        [DefaultValue(0),
        System.ComponentModel.Description("Returns or sets the number of list items in the command bar combo box control that appears above the separator line."), Browsable(true)]
        public int ListHeaderCount
		{
			get{return GetListHeaderCount();}
			set
			{
				if(value >= 0)
					this.SetListHeaderCount(value);
			}
		}

		/// <summary>
		/// Returns or sets the index number of the selected item in the list portion of the command bar combo box controls. 
        /// VSTO 2005-6.2.11 -- System.ComponentModel.Browsable(true),
        /// </summary>
		[SupportedInVisualDesigner()]
        [DefaultValue(0),
        System.ComponentModel.Description("Returns or sets the index number of the selected item in the list portion of the command bar combo box controls."), Browsable(true)]
		public int ListIndex
		{
			get{return GetListIndex();}
			set
			{
				// ListIndex ignores negative values, so this property cannot set -1.
				if(value >= 0)
					this.SetListIndex(value);
			}
		}

		/// <summary>
		/// The text associated with the combo box. 
        /// VSTO 2005-6.2.11 -- System.ComponentModel.Browsable(true),
        /// </summary>
		[SupportedInVisualDesigner()]
        [DefaultValue(""),
        System.ComponentModel.Description("The text associated with the combo box."), System.ComponentModel.Localizable(true), Browsable(true)]
		public string Text
		{
			get{return GetText();}
			set
			{
				SetText(value);
			}
		}

		#endregion
	}
	#endregion
}
