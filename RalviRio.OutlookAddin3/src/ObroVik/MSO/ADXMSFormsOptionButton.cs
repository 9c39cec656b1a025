/*
 * Wraps a host option button that is reached only through late-bound reflection on the inherited
 * msfControl object, exposing its properties as typed .NET properties and its notifications as
 * .NET events. Every property accessor first checks the inherited IsConnected flag. When that flag
 * is false, a getter returns a fixed fallback and a setter does nothing; when the reflective call
 * throws, the exception goes to Owner.MainModule.DoError and the getter falls back the same way.
 * Font and Picture translate between host objects and System.Drawing types. The explicit
 * IMSFormsOptionButtonEvents members forward each callback to the public event of the same name
 * and report subscriber exceptions after passing them through ADXExternalException.Wrap.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ObroVik.MSO {

	/// <summary>
	/// Sealed component with a fixed COM Guid and ClassInterfaceType.None, so no class interface is
	/// generated and COM reaches it only through the interfaces it implements. ToolboxItem(false)
	/// keeps it out of the toolbox, and the Designer attribute names its designer by string, so
	/// that type is resolved only when a design host asks for it.
	/// </summary>
	[
    Guid("AACD1460-BD1A-4c5f-86A3-92CA9460C29D"),
	Designer("ObroVik.Design.ADXMSFormsControlDesigner, ObroVik.Design.2005"),
    ClassInterface(ClassInterfaceType.None),
	ToolboxItem(false),
    ToolboxBitmap(typeof(ObroVik.MSO.ADXMSFormsOptionButton), "MSFOptionButton.bmp")
    ]
    public sealed class ADXMSFormsOptionButton : ADXMSFormsControl, IMSFormsOptionButtonEvents {
	    #region Designer generated code
        /// <summary>
        /// Created by InitializeComponent; nothing in this class adds any component to it.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Set by Dispose(true) so the disposing branch runs at most once; later Dispose calls
        /// still reach base.Dispose.
        /// </summary>
        private bool disposed;

		/// <summary>
		/// Each event here is raised only by the explicit IMSFormsOptionButtonEvents member of the
		/// same name at the end of the class, which passes this as sender and skips the call when
		/// there are no subscribers.
		/// </summary>
		[System.ComponentModel.Category("Control")]
		[System.ComponentModel.Description("Occurs when a drag-and-drop operation is in progress.")]
		public event ADXMsfBeforeDragOver_EventHandler BeforeDragOver;
		[System.ComponentModel.Category("Control")]
		[System.ComponentModel.Description("Occurs when the user is about to drop or paste data onto an object.")]
		public event ADXMsfBeforeDropOrPaste_EventHandler BeforeDropOrPaste;
		/// <summary>
		/// Change and Click use plain EventHandler because the interface members that raise them
		/// take no arguments, so subscribers always receive EventArgs.Empty.
		/// </summary>
		[System.ComponentModel.Category("Control")]
		[System.ComponentModel.Description("Occurs when the Value property changes.")]
		public event System.EventHandler Change;
		[System.ComponentModel.Category("Control")]
		[System.ComponentModel.Description("Occurs when the user clicks the control with the mouse.")]
		public event System.EventHandler Click;
		/// <summary>
		/// DblClick receives the host's cancel argument as an object, passed on untouched.
		/// </summary>
		[System.ComponentModel.Category("Control")]
		[System.ComponentModel.Description("Occurs when the user points to an object and then clicks a mouse button twice.")]
		public event ADXMsfDblClick_EventHandler DblClick;
		/// <summary>
		/// Error handlers receive the host's error fields in the same order the interface member
		/// gets them, with nothing converted on the way.
		/// </summary>
		[System.ComponentModel.Category("Control")]
		[System.ComponentModel.Description("Occurs when a control detects an error and cannot return the error information to a calling program.")]
		public event ADXMsfError_EventHandler Error;
		[System.ComponentModel.Category("Control")]
		[System.ComponentModel.Description("Occurs when the user presses a key.")]
		public event ADXMsfKeyDown_EventHandler KeyDown;
		[System.ComponentModel.Category("Control")]
		[System.ComponentModel.Description("Occurs when the user presses an ANSI key.")]
		public event ADXMsfKeyPress_EventHandler KeyPress;
		[System.ComponentModel.Category("Control")]
		[System.ComponentModel.Description("Occurs when the user releases a key.")]
		public event ADXMsfKeyUp_EventHandler KeyUp;
		[System.ComponentModel.Category("Control")]
		[System.ComponentModel.Description("Occurs when the user presses the mouse button.")]
		public event ADXMsfMouseDown_EventHandler MouseDown;
		[System.ComponentModel.Category("Control")]
		[System.ComponentModel.Description("Occurs when the user moves the mouse.")]
		public event ADXMsfMouseMove_EventHandler MouseMove;
		[System.ComponentModel.Category("Control")]
		[System.ComponentModel.Description("Occurs when the user releases the mouse button.")]
		public event ADXMsfMouseUp_EventHandler MouseUp;

        /// <summary>
        /// Designer constructor: adding this to the container before InitializeComponent lets the
        /// container dispose the component along with its others. A null container throws at Add,
        /// before any initialization runs.
        /// </summary>
        public ADXMSFormsOptionButton(System.ComponentModel.IContainer container) {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            // Runs after registration so both constructors end in the same initialized state.
            InitializeComponent();
        }

        /// <summary>
        /// Constructor for use outside a designer container; it only runs InitializeComponent.
        /// </summary>
        public ADXMSFormsOptionButton() {
            InitializeComponent();
        }

        /// <summary>
        /// Only the disposing path with the flag still clear sets the flag; a finalizer call
        /// (disposing false) leaves it alone.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && !disposed) {
                disposed = true;
            }
            // Reached on every call, whether disposing or not and whether or not the flag was
            // already set, so the base class decides what repeated disposal does.
            base.Dispose(disposing);
        }
 
        /// <summary>
        /// Shared by both constructors; it only allocates the components container.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }
		#endregion

		#region Methods
		/// <summary>
		/// Fixed identifier string supplied through the base member's override; it is the same for
		/// every instance and does not depend on the connection state.
		/// </summary>
		internal override string GetGUID() {return "8BD21D52-EC42-11CE-9E0D-00AA006002F3";}
		/// <summary>
		/// Fixed ProgID string returned through the base member's override; like GetGUID, it never
		/// touches msfControl.
		/// </summary>
		public override string GetVersionIndependentProgID() {return "Forms.OptionButton";}
		#endregion
		#region Properties
		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.Description("")]
		public sealed override ADXNativeMSFControl ControlType {
			get {
				// Returned without touching msfControl, so it is valid even when IsConnected is
				// false.
				return ADXNativeMSFControl.msfOptionButton;
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Sets or retrieves the accelerator key for the control.")]
		public string Accelerator {
			// Reads through InvokeMember with GetProperty, so the member is resolved by name at
			// run time against whatever object msfControl holds; Convert.ToString turns a null
			// result into an empty string.
			get {
				try {
					// When not connected, control skips straight to the empty-string fallback and
					// nothing is reported to DoError.
					if (this.IsConnected) {
						return Convert.ToString(this.msfControl.GetType().InvokeMember("Accelerator", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					// Any failure, including a member name the host object does not have, is
					// reported with the raw exception and then falls through to the fallback.
					this.Owner.MainModule.DoError(this, ex);
				}
				// The same value covers not connected, failure and a genuinely empty accelerator,
				// so callers cannot tell these apart from the result.
				return string.Empty;
			}
			// The new value travels as a one-element argument array; when not connected it is
			// dropped without error.
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("Accelerator", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Specifies the position of the control relative to its caption.")]
		public ADXMSFormsAlignment Alignment {
			get {
				try {
					if (this.IsConnected) {
						// The host result goes through Convert.ToInt32 and a cast, so a number
						// with no named member in ADXMSFormsAlignment still casts without error.
						return (ObroVik.MSO.ADXMSFormsAlignment)Convert.ToInt32(this.msfControl.GetType().InvokeMember("Alignment", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				// Fallback used both when not connected and after a reported failure.
				return ObroVik.MSO.ADXMSFormsAlignment.faAlignmentLeft;
			}
			set {
				try {
					if (this.IsConnected) {
						// The enum is passed boxed as is, not converted to int first.
						this.msfControl.GetType().InvokeMember("Alignment", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Specifies whether an object automatically resizes to display its entire contents.")]
		public bool AutoSize {
			get {
				try {
					if (this.IsConnected) {
						// Convert.ToBoolean also accepts numeric results: a host value of -1 or 1
						// gives true, and 0 gives false.
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("AutoSize", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				// False doubles as the fallback, so it matches a real false from the host.
				return false;
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("AutoSize", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Returns or sets the background style for an object.")]
		public ADXMSFormsBackStyle BackStyle {
			get {
				try {
					if (this.IsConnected) {
						// Same Int32-then-cast path as Alignment.
						return (ObroVik.MSO.ADXMSFormsBackStyle)Convert.ToInt32(this.msfControl.GetType().InvokeMember("BackStyle", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				// Transparent is returned when not connected or after a failure.
				return ObroVik.MSO.ADXMSFormsBackStyle.fbsBackStyleTransparent;
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("BackStyle", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("The property is obsolete.")]
		public bool BordersSuppress {
			get {
				try {
					if (this.IsConnected) {
						// Follows the shared getter pattern; false is both fallback and a possible
						// real value.
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("BordersSuppress", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("BordersSuppress", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Descriptive text that appears on an object to identify or describe it."), System.ComponentModel.Localizable(true)]
		public string Caption {
			get {
				try {
					if (this.IsConnected) {
						// A null host caption comes back as an empty string through
						// Convert.ToString.
						return Convert.ToString(this.msfControl.GetType().InvokeMember("Caption", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				return string.Empty;
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("Caption", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.Description("Returns a style that specifies the type of the MSForms control.")]
		public ADXMSFormsDisplayStyle DisplayStyle {
			get {
				try {
					if (this.IsConnected) {
						// Read-only: there is no setter, and the attributes do not hide it from
						// designer serialization.
						return (ObroVik.MSO.ADXMSFormsDisplayStyle)Convert.ToInt32(this.msfControl.GetType().InvokeMember("DisplayStyle", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				// The fallback is the enum's zero value, whether or not a named member has that
				// value.
				return (ObroVik.MSO.ADXMSFormsDisplayStyle)0;
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Specifies the font to use in the control.")]
		public System.Drawing.Font Font {
			get {
				try {
					if (this.IsConnected) {
                        // Fetches the host's font object, then reads each attribute from it by
                        // name; a null font skips to the null fallback without reporting anything.
                        object font = this.msfControl.GetType().InvokeMember("Font", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null);
                        if (font != null) {
                            bool fontBold = Convert.ToBoolean(font.GetType().InvokeMember("Bold", System.Reflection.BindingFlags.GetProperty, null, font, null));
                            // The charset is read as Int16 here and narrowed to byte only when the
                            // Font is built.
                            short fontCharSet = Convert.ToInt16(font.GetType().InvokeMember("CharSet", System.Reflection.BindingFlags.GetProperty, null, font, null));
                            bool fontItalic = Convert.ToBoolean(font.GetType().InvokeMember("Italic", System.Reflection.BindingFlags.GetProperty, null, font, null));
                            string fontName = Convert.ToString(font.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, font, null));
                            // Size is read as decimal and cast to float at construction; for
                            // example, 9.75 becomes 9.75f points.
                            decimal fontSize = Convert.ToDecimal(font.GetType().InvokeMember("Size", System.Reflection.BindingFlags.GetProperty, null, font, null));
                            bool fontStrikethru = Convert.ToBoolean(font.GetType().InvokeMember("Strikethrough", System.Reflection.BindingFlags.GetProperty, null, font, null));
                            bool fontUnderline = Convert.ToBoolean(font.GetType().InvokeMember("Underline", System.Reflection.BindingFlags.GetProperty, null, font, null));
                            // Flags start at Regular and are OR-ed in: Bold and Underline true
                            // with the other two false gives Bold|Underline, and all four false
                            // leaves Regular.
                            System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
                            if (fontBold) {
                                fontStyle = fontStyle | System.Drawing.FontStyle.Bold;
                            }
                            if (fontItalic) {
                                fontStyle = fontStyle | System.Drawing.FontStyle.Italic;
                            }
                            if (fontStrikethru) {
                                fontStyle = fontStyle | System.Drawing.FontStyle.Strikeout;
                            }
                            if (fontUnderline) {
                                fontStyle = fontStyle | System.Drawing.FontStyle.Underline;
                            }
                            // GraphicsUnit.Point treats the host size as points. The byte cast
                            // keeps only the low byte of the charset, so in the default unchecked
                            // context 300 would become 44.
                            return new System.Drawing.Font(fontName, (float)fontSize, fontStyle, System.Drawing.GraphicsUnit.Point, (byte)fontCharSet);
                        }
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				// Null is returned when not connected, when the host font is null, or after a
				// reported failure.
				return null;
			}
			set {
				try {
					if (this.IsConnected) {
                        // Edits the host's existing font object in place and then writes it back,
                        // so attributes not set below keep the host's values.
                        object font = this.msfControl.GetType().InvokeMember("Font", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null);
                        if (font != null) {
                            // A null value throws here before any host attribute has changed;
                            // DoError reports it and the host font stays as it was.
                            font.GetType().InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, font, new object[] { value.Name });
                            // Font.Size is in the Font's own Unit, so only a Font built in points
                            // keeps the same size on the host; fonts from the getter above are
                            // always in points.
                            font.GetType().InvokeMember("Size", System.Reflection.BindingFlags.SetProperty, null, font, new object[] { value.Size });
                            // Weight is set before Bold, so the last value the host receives for
                            // the weight comes from Bold.
                            font.GetType().InvokeMember("Weight", System.Reflection.BindingFlags.SetProperty, null, font, new object[] { 0 });
                            font.GetType().InvokeMember("Bold", System.Reflection.BindingFlags.SetProperty, null, font, new object[] { value.Bold });
                            // GdiCharSet is widened from byte to short to match what the getter
                            // reads back.
                            font.GetType().InvokeMember("CharSet", System.Reflection.BindingFlags.SetProperty, null, font, new object[] { (short)value.GdiCharSet });
                            font.GetType().InvokeMember("Italic", System.Reflection.BindingFlags.SetProperty, null, font, new object[] { value.Italic });
                            font.GetType().InvokeMember("Strikethrough", System.Reflection.BindingFlags.SetProperty, null, font, new object[] { value.Strikeout });
                            font.GetType().InvokeMember("Underline", System.Reflection.BindingFlags.SetProperty, null, font, new object[] { value.Underline });
                            // The last step, after every attribute is set; with a null host font
                            // nothing is written at all.
                            this.msfControl.GetType().InvokeMember("Font", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] { font });
                        }
                    }
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Specifies the visual attributes of text on a displayed MSForms control.")]
		public bool FontBold {
			get {
				try {
					if (this.IsConnected) {
						// Goes straight to the control's own FontBold member rather than through
						// the font object that the Font property edits.
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("FontBold", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("FontBold", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Specifies the visual attributes of text on a displayed MSForms control.")]
		public bool FontItalic {
			get {
				try {
					if (this.IsConnected) {
						// Same direct path as FontBold, with false as the fallback.
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("FontItalic", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("FontItalic", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Specifies the name of the font used to display text.")]
		public string FontName {
			get {
				try {
					if (this.IsConnected) {
						// Null from the host becomes an empty string, the same value as the
						// fallback.
						return Convert.ToString(this.msfControl.GetType().InvokeMember("FontName", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				return string.Empty;
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("FontName", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Specifies the font size for text displayed with an object.")]
		public decimal FontSize {
			get {
				try {
					if (this.IsConnected) {
						// Read as decimal; the fallback 0.0M also stands for not connected or
						// failed.
						return Convert.ToDecimal(this.msfControl.GetType().InvokeMember("FontSize", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				return 0.0M;
			}
			set {
				try {
					if (this.IsConnected) {
						// The decimal is passed boxed as it is, without the float conversion used
						// on the Font path.
						this.msfControl.GetType().InvokeMember("FontSize", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Specifies the visual attributes of text on a displayed MSForms control.")]
		public bool FontStrikethru {
			get {
				try {
					if (this.IsConnected) {
						// Shared boolean pattern, talking to the control's FontStrikethru member
						// directly.
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("FontStrikethru", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("FontStrikethru", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Specifies the visual attributes of text on a displayed MSForms control.")]
		public bool FontUnderline {
			get {
				try {
					if (this.IsConnected) {
						// Shared boolean pattern, talking to the control's FontUnderline member
						// directly.
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("FontUnderline", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("FontUnderline", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Specifies the font weight of the text displayed by the control.")]
		public short FontWeight {
			get {
				try {
					if (this.IsConnected) {
						// A host value outside the short range makes Convert.ToInt16 throw
						// OverflowException, which is reported, and the getter then returns 0.
						return Convert.ToInt16(this.msfControl.GetType().InvokeMember("FontWeight", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				return 0;
			}
			set {
				try {
					if (this.IsConnected) {
						// The short is passed boxed; the reflective call receives no other
						// conversion.
						this.msfControl.GetType().InvokeMember("FontWeight", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Creates a group of mutually exclusive controls.")]
		public string GroupName {
			get {
				try {
					if (this.IsConnected) {
						// The empty-string fallback is also what a host null gives through
						// Convert.ToString.
						return Convert.ToString(this.msfControl.GetType().InvokeMember("GroupName", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				return string.Empty;
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("GroupName", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Specifies whether a control can be edited.")]
		public bool Locked {
			get {
				try {
					if (this.IsConnected) {
						// Shared boolean pattern; a failed read reports to DoError and yields
						// false.
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("Locked", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("Locked", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Indicates whether the object permits multiple selections.")]
		public ADXMSFormsMultiSelect MultiSelect {
			get {
				try {
					if (this.IsConnected) {
						// Int32-then-cast like the other enum properties.
						return (ADXMSFormsMultiSelect)Convert.ToInt32(this.msfControl.GetType().InvokeMember("MultiSelect", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				// Single-selection value used as the fallback.
				return ADXMSFormsMultiSelect.fmsMultiSelectSingle;
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("MultiSelect", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Specifies the bitmap to display on the control.")]
		public System.Drawing.Image Picture {
			get {
				try {
					if (this.IsConnected) {
                        // The as-cast yields null for any result that is not an MSO.StdPicture,
                        // including no picture, so the next check returns null without an error.
                        object picture = (this.msfControl.GetType().InvokeMember("Picture", BindingFlags.GetProperty, null, this.msfControl, null)) as MSO.StdPicture;
                        if (picture is MSO.StdPicture) {
							// The picture's Handle is wrapped in an IntPtr, and Image.FromHbitmap
							// creates a GDI+ Bitmap from that bitmap handle.
							return System.Drawing.Image.FromHbitmap(new IntPtr((picture as MSO.StdPicture).Handle));
						}
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				return null;
			}
			set {
				try {
					if (this.IsConnected) {
						// Only a Bitmap works here: a null or non-Bitmap Image makes the as-cast
						// give null, the call throws, DoError reports it, and the control keeps
						// its picture.
						IntPtr hbitmap = (value as System.Drawing.Bitmap).GetHbitmap();
                        MSO.StdPicture pictureObj = null;
                        // The description struct is filled with fixed values before the picture
                        // object is created from it.
                        MSO.Win32.PICTDESC pd = new MSO.Win32.PICTDESC();
						pd.cbSizeOfStruct = 20;
						pd.picType = 1;
						// The handle is stored through ToInt64, so it fits whether the process
						// uses 32- or 64-bit handles.
						pd.handle1 = hbitmap.ToInt64();
						pd.handle2 = 0;
                        // The interface id comes from the Guid attribute on the StdPicture type
                        // rather than from a literal.
                        System.Guid IID_IPictureDisp = typeof(MSO.StdPicture).GUID;
                        // pictureObj starts null and is filled through the ref argument.
                        MSO.Win32.OleCreatePictureIndirect(ref pd, ref IID_IPictureDisp, true, ref pictureObj);
                        // The host property is assigned only when a picture object came back;
                        // otherwise the setter ends quietly.
                        if (pictureObj != null) {
                            this.msfControl.GetType().InvokeMember("Picture", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] { pictureObj });
                        }
                    }
                }
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Specifies the location of the picture relative to its caption.")]
		public ADXMSFormsPicturePosition PicturePosition {
			get {
				try {
					if (this.IsConnected) {
						// Same Int32-then-cast path; unnamed numbers still cast.
						return (ADXMSFormsPicturePosition)Convert.ToInt32(this.msfControl.GetType().InvokeMember("PicturePosition", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				// Left-top position is the fallback.
				return ADXMSFormsPicturePosition.fppPicturePositionLeftTop;
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("PicturePosition", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Specifies the visual appearance of the control.")]
		public ADXMSFormsButtonEffect SpecialEffect {
			get {
				try {
					if (this.IsConnected) {
						// Int32-then-cast like the other enum getters.
						return (ADXMSFormsButtonEffect)Convert.ToInt32(this.msfControl.GetType().InvokeMember("SpecialEffect", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				// Flat effect is the fallback when not connected or after a failure.
				return ADXMSFormsButtonEffect.fbeButtonEffectFlat;
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("SpecialEffect", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Specifies how text is aligned in the control.")]
		public ADXMSFormsTextAlign TextAlign {
			get {
				try {
					if (this.IsConnected) {
						// Int32-then-cast path again.
						return (ADXMSFormsTextAlign)Convert.ToInt32(this.msfControl.GetType().InvokeMember("TextAlign", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				// The fallback is the enum's zero value, named or not.
				return (ADXMSFormsTextAlign)0;
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("TextAlign", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Determines whether a user can specify, from the user interface, the Null state for a CheckBox or ToggleButton.")]
		public bool TripleState {
			get {
				try {
					if (this.IsConnected) {
						// Shared boolean pattern against the control's TripleState member.
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("TripleState", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("TripleState", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.Description("Returns a value that indicates if the specified form field object is a valid check box form field.")]
		public bool Valid {
			get {
				try {
					if (this.IsConnected) {
						// Read-only and not hidden from serialization; false covers not connected,
						// failure and a real false alike.
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("Valid", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Specifies the state or content of the control.")]
		public object Value {
			get {
				try {
					if (this.IsConnected) {
						// Returned unconverted, so callers get whatever boxed type the host
						// produces and must handle it themselves.
						return this.msfControl.GetType().InvokeMember("Value", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null);
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				// A host null and the not-connected or failed cases all give null here.
				return null;
			}
			set {
				try {
					if (this.IsConnected) {
						// Any object is forwarded as is; the host decides whether it accepts it,
						// and a rejection is reported through DoError.
						this.msfControl.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		[System.ComponentModel.Browsable(false), 
		System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		System.ComponentModel.Description("Indicates whether the contents of the control automatically wrap at the end of a line.")]
		public bool WordWrap {
			get {
				try {
					if (this.IsConnected) {
						// Shared boolean pattern against the control's WordWrap member.
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("WordWrap", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("WordWrap", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
					}
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}
		#endregion
		#region IMSFormsOptionButtonEvents implementation
		/// <summary>
		/// Reached only through the interface; it forwards every host argument in the same order,
		/// with this put in front as sender.
		/// </summary>
		void IMSFormsOptionButtonEvents.BeforeDragOver(object cancel, object data, float x, float y, ADXDragState dragState, object effect, short shift) {
			if (this.BeforeDragOver != null) {
				try {
					this.BeforeDragOver(this, cancel, data, x, y, dragState, effect, shift);
				}
				catch(Exception ex) {
					// Subscriber exceptions go through ADXExternalException.Wrap before DoError,
					// while property failures above pass the raw exception.
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}
		/// <summary>
		/// Forwards cancel, action, data, coordinates, effect and shift in the order received.
		/// </summary>
		void IMSFormsOptionButtonEvents.BeforeDropOrPaste(object cancel, ADXAction action, object data, float x, float y, object effect, short shift) {
			if (this.BeforeDropOrPaste != null) {
				try {
					this.BeforeDropOrPaste(this, cancel, action, data, x, y, effect, shift);
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}
		/// <summary>
		/// The host passes nothing, so subscribers get EventArgs.Empty.
		/// </summary>
		void IMSFormsOptionButtonEvents.Change() {
			if (this.Change != null) {
				try {
					this.Change(this, System.EventArgs.Empty);
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}
		/// <summary>
		/// Same shape as Change; a handler exception is wrapped and reported, not rethrown to the
		/// host.
		/// </summary>
		void IMSFormsOptionButtonEvents.Click() {
			if (this.Click != null) {
				try {
					this.Click(this, System.EventArgs.Empty);
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}
		/// <summary>
		/// The cancel object is handed to subscribers unchanged, so any change they make goes
		/// through the same object.
		/// </summary>
		void IMSFormsOptionButtonEvents.DblClick(object cancel) {
			if (this.DblClick != null) {
				try {
					this.DblClick(this, cancel);
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}
		/// <summary>
		/// All seven host error fields pass through without conversion.
		/// </summary>
		void IMSFormsOptionButtonEvents.Error(short number, object description, long sCode, string source, string helpFile, long helpContext, object cancelDisplay) {
			if (this.Error != null) {
				try {
					this.Error(this, number, description, sCode, source, helpFile, helpContext, cancelDisplay);
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}
		/// <summary>
		/// keyCode is forwarded as the same object the host supplied, alongside the shift state.
		/// </summary>
		void IMSFormsOptionButtonEvents.KeyDown(object keyCode, short shift) {
			if (this.KeyDown != null) {
				try {
					this.KeyDown(this, keyCode, shift);
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}
		/// <summary>
		/// keyAscii is forwarded as the host's own object, as with the other key events.
		/// </summary>
		void IMSFormsOptionButtonEvents.KeyPress(object keyAscii) {
			if (this.KeyPress != null) {
				try {
					this.KeyPress(this, keyAscii);
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}
		/// <summary>
		/// Mirrors KeyDown, including wrapping handler exceptions before DoError.
		/// </summary>
		void IMSFormsOptionButtonEvents.KeyUp(object keyCode, short shift) {
			if (this.KeyUp != null) {
				try {
					this.KeyUp(this, keyCode, shift);
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}
		/// <summary>
		/// Button, shift and coordinates keep the host's order and types.
		/// </summary>
		void IMSFormsOptionButtonEvents.MouseDown(short button, short shift, float x, float y) {
			if (this.MouseDown != null) {
				try {
					this.MouseDown(this, button, shift, x, y);
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}
		/// <summary>
		/// Same forwarding as MouseDown; with no subscribers the call does nothing.
		/// </summary>
		void IMSFormsOptionButtonEvents.MouseMove(short button, short shift, float x, float y) {
			if (this.MouseMove != null) {
				try {
					this.MouseMove(this, button, shift, x, y);
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}
		/// <summary>
		/// Same forwarding as the other mouse events; handler exceptions are wrapped and reported,
		/// not passed back to the host.
		/// </summary>
		void IMSFormsOptionButtonEvents.MouseUp(short button, short shift, float x, float y) {
			if (this.MouseUp != null) {
				try {
					this.MouseUp(this, button, shift, x, y);
				}
				catch(Exception ex) {
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}
		#endregion
    }
}
