using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
namespace ObroVik.MSO
{
	/// <summary>
	///   Microsoft Forms 2.0 CommandButton Control                                                             
	/// </summary>
	/// <remarks>
	/// Use the ADXMSFormsCommandButton to initiate an event, such as an Exit or Update command.
	///  <para>
	/// This ADXMSFormsCommandButton is represented by a toolbar button control.
	/// </para>
	/// </remarks>
	[ToolboxItem(false)]
	[ToolboxBitmap(typeof(ADXMSFormsCommandButton), "MSFCommandButton.bmp")]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("C639ACEE-7193-4de2-8810-F1D78DAB98EE")]
	[Designer("ObroVik.Design.ADXMSFormsControlDesigner, ObroVik.Design.2005")]
    public sealed class ADXMSFormsCommandButton : ADXMSFormsControl, IMSFormsButtonEvents
    {
		private IContainer components = null;
		private bool disposed = false;
		#region Designer Events

		/// <summary>
		///   Occurs when a drag-and-drop operation is in progress.                                             
		/// </summary>
		/// <remarks>                                                                              
		///  Returns an ADXMsfBeforeDragOver_EventArgs object.
		/// </remarks>
		[Category("Control")]
		[Description("Occurs when a drag-and-drop operation is in progress.")]
		public event ADXMsfBeforeDragOver_EventHandler BeforeDragOver;

		/// <summary>
		///   Occurs when the user is about to drop or paste data onto an object.                               
		/// </summary>
		/// <remarks>                                                                              
		///  Returns an ADXMsfBeforeDropOrPaste_EventArgs object.
		/// </remarks>
		[Category("Control")]
		[Description("Occurs when the user is about to drop or paste data onto an object.")]
		public event ADXMsfBeforeDropOrPaste_EventHandler BeforeDropOrPaste;

		/// <summary>
		///   Occurs when the user clicks the control with the mouse.                                          
		/// </summary>
		/// <remarks>                                                                              
		///  <para>
		///    Use the Click event when an action should occur no matter how the user invokes it. 
		///  </para>
		/// </remarks>
		[Category("Control")]
		[Description("Occurs when the user clicks the control with the mouse.")]
		public new event EventHandler Click;

		/// <summary>
		///   Occurs when the user points to an object and then clicks a mouse button twice.                   
		/// </summary>
		/// <remarks>                                                                              
		///  Returns an ADXMsfCancel_EventArgs object.
		/// </remarks>
		[Category("Control")]
		[Description("Occurs when the user points to an object and then clicks a mouse button twice.")]
		public event ADXMsfDblClick_EventHandler DblClick;

		/// <summary>
		///   Occurs when a control detects an error and cannot return the error information to a calling program.
		/// </summary>
		/// <remarks>                                                                              
		///  Returns an ADXMsfError_EventArgs object.
		/// </remarks>
		[Category("Control")]
		[Description("Occurs when a control detects an error and cannot return the error information to a calling program.")]
		public event ADXMsfError_EventHandler Error;

		/// <summary>
		///   Occurs when the user presses a key.                                                               
		/// </summary>
		/// <remarks>                                                                              
		///  Returns an ADXMsfKeyDown_EventArgs object.
		/// </remarks>
		[Category("Control")]
		[Description("Occurs when the user presses a key.")]
		public event ADXMsfKeyDown_EventHandler KeyDown;

		/// <summary>
		///   Occurs when the user presses an ANSI key.                                                         
		/// </summary>
		/// <remarks>                                                                              
		///  Returns an ADXMsfKeyPress_EventArgs object.
		/// </remarks>
		[Category("Control")]
		[Description("Occurs when the user presses an ANSI key.")]
		public event ADXMsfKeyPress_EventHandler KeyPress;

		/// <summary>
		///   Occurs when the user releases a key.                                                              
		/// </summary>
		/// <remarks>                                                                              
		///  <para>
		///    Returns an ADXMsfKeyUp_EventArgs object.
		///  </para>
		/// </remarks>
		[Category("Control")]
		[Description("Occurs when the user releases a key.")]
		public event ADXMsfKeyUp_EventHandler KeyUp;

		/// <summary>
		///   Occurs when the user presses the mouse button.                                                    
		/// </summary>
		/// <remarks>
		///  Returns an ADXMsfMouseDown_EventArgs object.
		/// </remarks>
		[Category("Control")]
		[Description("Occurs when the user presses the mouse button.")]
		public event ADXMsfMouseDown_EventHandler MouseDown;

		/// <summary>
		///   Occurs when the user moves the mouse.                                                             
		/// </summary>
		/// <remarks>                                                                              
		///  Returns an ADXMsfMouseMove_EventArgs object.
		/// </remarks>
		[Category("Control")]
		[Description("Occurs when the user moves the mouse.")]
		public event ADXMsfMouseMove_EventHandler MouseMove;

		/// <summary>
		///   Occurs when the user releases the mouse button.                                                   
		/// </summary>
		/// <remarks>                                                                              
		///  Returns an ADXMsfMouseUp_EventArgs object.
		/// </remarks>
		[Category("Control")]
		[Description("Occurs when the user releases the mouse button.")]
		public event ADXMsfMouseUp_EventHandler MouseUp;
		#endregion Designer Events
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the disposed flag is tracked here. The base class does the actual cleanup in
			// both paths, and it must always be called.
			if (disposing)
			{
				if (!disposed)
				{
					disposed = true;
				}
			}
			// The base class Dispose runs on every call, including repeat calls and finalizer
			// calls where disposing is false.
			base.Dispose(disposing);
		}

		#region Designer generated code 
		/// <summary>
		/// This GUID identifies the native control that this wrapper binds to. The base class uses
		/// it through this override.
		/// </summary>
		internal override string GetGUID()
		{
			return "7B020EC1-AF6C-11CE-9F46-00AA00574A4F";
		}

		/// <summary>
		///  Gets the ProgID of an external Microsoft Forms 2.0 control, version independent.
		/// </summary>
		/// <returns>The ProgID of the external control.</returns>
		public override string GetVersionIndependentProgID()
		{
			// This version-independent ProgID names the Microsoft Forms control class that this
			// wrapper stands for.
			return "Forms.CommandButton";
		}
		/// <summary>
		/// Constructors
		/// </summary>
        /// <param name="container">Specifies the container instance</param>
		public ADXMSFormsCommandButton(IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			// The container has to be registered before InitializeComponent runs, so the designer
			// tracks this component. A null container throws here.
			InitializeComponent();
		}
		/// <summary>
		/// Constructors
		/// </summary>
		public ADXMSFormsCommandButton()
		{
			///
			/// This call is required by the Windows.Forms Designer.
			///
			InitializeComponent();
		}
		#endregion Designer generated code

		#region ADXMSFormsCommandButton

		/// <summary>
		/// Specifies the native Microsoft Forms 2.0 ActiveX control type.
		/// </summary>
		[Browsable(false)]
		[Description("")]
		public override ADXNativeMSFControl ControlType
		{
			get
			{
				// This constant tells the base class which native Microsoft Forms control type
				// this wrapper hosts.
				return ADXNativeMSFControl.msfCommandButton;
			}
		}

		/// <summary>                                                                              
		///   Sets or retrieves the accelerator key for the control.                               
		/// </summary>
		/// <remarks>                                                                              
		/// <b>Accelerator</b> indicates the character to be used as an accelerator for the control. An accelerator is typically used in conjunction with the ALT key to provide keyboard access to an option, button or check box.
		/// </remarks>
		[Description("Sets or retrieves the accelerator key for the control.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Accelerator
		{
			get
			{
				try
				{
					if (this.IsConnected)
					{
						// Every property below follows one pattern. It reads or writes by late
						// binding only while connected. Any failure goes to the add-in's error
						// handler instead of the caller, and a getter then returns a fixed default
						// value.
						return Convert.ToString(msfControl.GetType().InvokeMember("Accelerator", BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				// An empty string is returned when the control is not connected or the read
				// failed. The caller cannot tell this apart from a real empty accelerator.
				return string.Empty;
			}
			set 
			{ 
				try
				{
					if (this.IsConnected)
					{
						msfControl.GetType().InvokeMember("Accelerator", BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		/// <summary>
		///   Specifies whether an object automatically resizes to display its entire contents. 
		/// </summary>
		/// <remarks>                                                                              
		///  Use the <b>AutoSize</b> property to determine whether the object resizes to fit its contents.
		/// </remarks>
		[Description("Specifies whether an object automatically resizes to display its entire contents.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AutoSize
		{
			get
			{
				try
				{
					if (this.IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("AutoSize", BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set 
			{ 
				try
				{
					if (this.IsConnected)
					{
						msfControl.GetType().InvokeMember("AutoSize", BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		/// <summary>
		///   Returns or sets the background style for an object.
		/// </summary>
		/// <remarks>                                                                              
		///   Set to the Office <see cref="ObroVik.MSO.ADXMSFormsBackStyle">ADXMSFormsBackStyle</see> object model enumeration:
		///  <para>
		///    <b>fbsBackStyleOpaque</b>
		///  </para>
		///  <para>
		///    <b>fbsBackStyleTransparent</b>
		///  </para>
		///  <para>
		///    If <b>BackStyle</b> is <b>fbsBackStyleOpaque</b>, the object's <see cref="BackColor">BackColor</see> property determines the color of the object's background.
		///  </para>
		/// </remarks>
		[Description("Returns or sets the background style for an object.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsBackStyle BackStyle
		{
			get
			{
				try
				{
					if (this.IsConnected)
					{
						// The value is read as an integer and cast to the enum. No range check is
						// made, so an unknown native value still produces an enum value.
						return (ADXMSFormsBackStyle)Convert.ToInt32(msfControl.GetType().InvokeMember("BackStyle", BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				// fbsBackStyleTransparent is the value returned when disconnected or after an
				// error. It does not report the control's actual state.
				return ADXMSFormsBackStyle.fbsBackStyleTransparent;
			}
			set 
			{ 
				try
				{
					if (this.IsConnected)
					{
						msfControl.GetType().InvokeMember("BackStyle", BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		/// <summary>                                                                              
		///   Descriptive text that appears on an object to identify or describe it.                               
		/// </summary>
		/// <remarks>                                                                              
		///   For example, the checkbox label or button title.
		/// </remarks>
		[Description("Descriptive text that appears on an object to identify or describe it.")]
		[Localizable(true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Caption
		{
			get
			{
				try
				{
					if (this.IsConnected)
					{
						return Convert.ToString(msfControl.GetType().InvokeMember("Caption", BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				return string.Empty;
			}
			set 
			{ 
				try
				{
					if (this.IsConnected)
					{
						msfControl.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		/// <summary>                                                                              
		///   Specifies the font to use in the control.                                            
		/// </summary>
		/// <remarks>                                                                              
		///  The <b>Font</b> property lets you set the font on a control contained in a custom form. By default, the text inherits the font of the parent container or document.
		/// </remarks>
		[Description("Specifies the font to use in the control.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Font Font
		{
			get
			{
				try
				{
					if (this.IsConnected)
					{
						object objFont;
						// Font is read as a live COM font object. Each attribute below is fetched
						// from it by late binding, one member at a time.
						objFont = msfControl.GetType().InvokeMember("Font", BindingFlags.GetProperty, null, msfControl, null);
						if (objFont != null)
						{
							bool Bold;
							short CharSet;
							bool Italic;
							string Name;
							decimal Size;
							bool Strikethru;
							bool Underline;
							Bold = Convert.ToBoolean(objFont.GetType().InvokeMember("Bold", BindingFlags.GetProperty, null, objFont, null));
							CharSet = Convert.ToInt16(objFont.GetType().InvokeMember("CharSet", BindingFlags.GetProperty, null, objFont, null));
							Italic = Convert.ToBoolean(objFont.GetType().InvokeMember("Italic", BindingFlags.GetProperty, null, objFont, null));
							Name = Convert.ToString(objFont.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, objFont, null));
							// Size arrives as a COM currency or number. It goes through decimal
							// and then float for the Font constructor. For example, a size of 10.5
							// becomes 10.5f.
							Size = Convert.ToDecimal(objFont.GetType().InvokeMember("Size", BindingFlags.GetProperty, null, objFont, null));
							// The COM member is named "Strikethrough", while the flag on the
							// control itself is "FontStrikethru". The two spellings must not be
							// swapped.
							Strikethru = Convert.ToBoolean(objFont.GetType().InvokeMember("Strikethrough", BindingFlags.GetProperty, null, objFont, null));
							Underline = Convert.ToBoolean(objFont.GetType().InvokeMember("Underline", BindingFlags.GetProperty, null, objFont, null));
							// The style starts as Regular and each true flag is OR-ed in. Bold and
							// Underline together give FontStyle.Bold | FontStyle.Underline.
							FontStyle style = FontStyle.Regular;
							if (Bold)
							{
								style = style | FontStyle.Bold;
							}
							if (Italic)
							{
								style = style | FontStyle.Italic;
							}
							if (Strikethru)
							{
								style = style | FontStyle.Strikeout;
							}
							if (Underline)
							{
								style = style | FontStyle.Underline;
							}
							// The Font is built with GraphicsUnit.Point, and the charset is
							// narrowed from short to byte. The returned Font is a new managed
							// object that is not linked to the control, so changing it does not
							// change the form.
							return new Font(Name, (float)Size, style, GraphicsUnit.Point, (byte)CharSet);
						}
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				// Null is returned when the control is not connected, when it has no font object,
				// or when any read failed and was passed to the error handler.
				return null;
			}
			set 
			{ 
				try
				{
					if (this.IsConnected)
					{
						object objFont;
						// The setter reads the control's current font object and edits it in
						// place. It does not build a new font. Any font attribute not listed below
						// keeps the value it already had.
						objFont = msfControl.GetType().InvokeMember("Font", BindingFlags.GetProperty, null, msfControl, null);
						if (objFont != null)
						{
							// Name and Size are written before the style flags. Every attribute of
							// the managed Font is copied, so the form font ends up matching the
							// value passed in.
							objFont.GetType().InvokeMember("Name", BindingFlags.SetProperty, null, objFont, new object[] {value.Name});
							objFont.GetType().InvokeMember("Size", BindingFlags.SetProperty, null, objFont, new object[] {value.Size});
							// Weight is set before Bold, so the Bold write decides the final
							// weight.
							objFont.GetType().InvokeMember("Weight", BindingFlags.SetProperty, null, objFont, new object[] {0});
							objFont.GetType().InvokeMember("Bold", BindingFlags.SetProperty, null, objFont, new object[] {value.Bold});
							// GdiCharSet is a byte in System.Drawing. It is widened to short
							// because the COM CharSet property is read back with Convert.ToInt16
							// in the getter.
							objFont.GetType().InvokeMember("CharSet", BindingFlags.SetProperty, null, objFont, new object[] {(short)value.GdiCharSet});
							objFont.GetType().InvokeMember("Italic", BindingFlags.SetProperty, null, objFont, new object[] {value.Italic});
							objFont.GetType().InvokeMember("Strikethrough", BindingFlags.SetProperty, null, objFont, new object[] {value.Strikeout});
							objFont.GetType().InvokeMember("Underline", BindingFlags.SetProperty, null, objFont, new object[] {value.Underline});
							// The edited font object is assigned back to the control's Font
							// property. Without this step the control might not pick up the
							// changes made to the object it returned.
							msfControl.GetType().InvokeMember("Font", BindingFlags.SetProperty, null, msfControl, new object[] {objFont});
						}
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>                                                                              
		///   Specifies the visual attributes of text on a displayed MSForms control.               
		/// </summary>
		[Description("Specifies the visual attributes of text on a displayed MSForms control.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FontBold
		{
			get
			{
				try
				{
					if (this.IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("FontBold", BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set 
			{ 
				try
				{
					if (this.IsConnected)
					{
						msfControl.GetType().InvokeMember("FontBold", BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		/// <summary>                                                                              
		///   Specifies the visual attributes of text on a displayed MSForms control.               
		/// </summary>
		[Description("Specifies the visual attributes of text on a displayed MSForms control.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FontItalic
		{
			get
			{
				try
				{
					if (this.IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("FontItalic", BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set 
			{ 
				try
				{
					if (this.IsConnected)
					{
						msfControl.GetType().InvokeMember("FontItalic", BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		/// <summary>                                                                              
		///   Specifies the name of the font used to display text.                                 
		/// </summary>
		[Description("Specifies the name of the font used to display text.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string FontName
		{
			get
			{
				try
				{
					if (this.IsConnected)
					{
						return Convert.ToString(msfControl.GetType().InvokeMember("FontName", BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				return string.Empty;
			}
			set 
			{ 
				try
				{
					if (this.IsConnected)
					{
						msfControl.GetType().InvokeMember("FontName", BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		/// <summary>                                                                              
		///  Specifies the font size for text displayed with an object.                            
		/// </summary>
		[Description("Specifies the font size for text displayed with an object.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public decimal FontSize
		{
			get
			{
				try
				{
					if (this.IsConnected)
					{
						return Convert.ToDecimal(msfControl.GetType().InvokeMember("FontSize", BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				// Zero is returned when the size cannot be read. Callers should not treat 0 as a
				// real font size.
				return (new decimal(0));
			}
			set 
			{ 
				try
				{
					if (this.IsConnected)
					{
						msfControl.GetType().InvokeMember("FontSize", BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		/// <summary>                                                                              
		///   Specifies the visual attributes of text on a displayed MSForms control.               
		/// </summary>
		[Description("Specifies the visual attributes of text on a displayed MSForms control.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FontStrikethru
		{
			get
			{
				try
				{
					if (this.IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("FontStrikethru", BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set 
			{ 
				try
				{
					if (this.IsConnected)
					{
						msfControl.GetType().InvokeMember("FontStrikethru", BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		/// <summary>                                                                              
		///   Specifies the visual attributes of text on a displayed MSForms control.                
		/// </summary>
		[Description("Specifies the visual attributes of text on a displayed MSForms control.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FontUnderline
		{
			get
			{
				try
				{
					if (this.IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("FontUnderline", BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set 
			{ 
				try
				{
					if (this.IsConnected)
					{
						msfControl.GetType().InvokeMember("FontUnderline", BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}
		
		/// <summary>                                                                              
		///   Specifies the font weight of the text displayed by the control.                
		/// </summary>
		[Description("Specifies the font weight of the text displayed by the control.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public short FontWeight
		{
			get
			{
				try
				{
					if (this.IsConnected)
					{
						return Convert.ToInt16(msfControl.GetType().InvokeMember("FontWeight", BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				// Zero is returned here both on failure and when disconnected.
				return 0;
			}
			set 
			{ 
				try
				{
					if (this.IsConnected)
					{
						msfControl.GetType().InvokeMember("FontWeight", BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		/// <summary>                                                                              
		///   Specifies whether a control can be edited.                                           
		/// </summary>
		[Description("Specifies whether a control can be edited.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Locked
		{
			get
			{
				try
				{
					if (this.IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("Locked", BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set 
			{ 
				try
				{
					if (this.IsConnected)
					{
						msfControl.GetType().InvokeMember("Locked", BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		/// <summary>                                                                              
		///   Specifies the bitmap to display on the control.                                       
		/// </summary>
		/// <remarks>                                                                              
		///   If <b>Picture</b> isn't specified, the control doesn't display a picture.
		/// </remarks>
		[Description("Specifies the bitmap to display on the control.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image Picture
		{
			get
			{
				try
				{
					if (this.IsConnected)
					{
						object ret;
						// The "as" cast turns any value that is not a StdPicture, including null,
						// into null. The check below then skips it, and the getter falls through
						// to return null.
						ret = msfControl.GetType().InvokeMember("Picture", BindingFlags.GetProperty, null, msfControl, null) as StdPicture;
						if (ret is StdPicture)
						{
							// A StdPicture exposes its bitmap handle as an int. It is widened to
							// an IntPtr so that GDI+ can build an Image from it. Image.FromHbitmap
							// makes a managed copy, so the Image returned here does not own or
							// free the handle the form control holds.
							return Image.FromHbitmap(new IntPtr((int) (ret as StdPicture).Handle));
						}
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				return null;
			}
			set 
			{ 
				try
				{
					if (this.IsConnected)
					{
						IntPtr HBMP;
						// GetHbitmap creates a new GDI bitmap from the managed Bitmap. That handle
						// is what gets wrapped in the OLE picture below.
						HBMP = (value as Bitmap).GetHbitmap();
						StdPicture pict = null;
						Win32.PICTDESC pictDesc;
						pictDesc = new Win32.PICTDESC();
						// The PICTDESC fields are filled in this order before the struct is passed
						// by reference to OleCreatePictureIndirect, which reads them to build the
						// picture object.
						pictDesc.cbSizeOfStruct = 20;
						pictDesc.picType = 1;
						pictDesc.handle1 = HBMP.ToInt64();
						pictDesc.handle2 = 0;
						// The interface id passed to OleCreatePictureIndirect is taken from the
						// StdPicture interop type, so the object it returns can be assigned
						// straight to the StdPicture reference.
						Guid gid = typeof(StdPicture).GUID;
						// The picture is created with ownership set to true, so it frees the GDI
						// bitmap handle when it is released.
						Win32.OleCreatePictureIndirect(ref pictDesc, ref gid, true, ref pict);
						// The control's Picture is assigned only when OleCreatePictureIndirect
						// filled in the reference. If creation yields null, the control keeps its
						// previous picture and no error is reported.
						if (pict != null)
						{
							msfControl.GetType().InvokeMember("Picture", BindingFlags.SetProperty, null, msfControl, new object[] {pict});
						}
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		///   Specifies the location of the picture relative to its caption.
		/// </summary>
		[Description("Specifies the location of the picture relative to its caption.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsPicturePosition PicturePosition
		{
			get
			{
				try
				{
					if (this.IsConnected)
					{
						return (ADXMSFormsPicturePosition)Convert.ToInt32(msfControl.GetType().InvokeMember("PicturePosition", BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				// fppPicturePositionLeftTop is a fallback value, not a value read from the
				// control.
				return ADXMSFormsPicturePosition.fppPicturePositionLeftTop;
			}
			set 
			{ 
				try
				{
					if (this.IsConnected)
					{
						msfControl.GetType().InvokeMember("PicturePosition", BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}
		
		/// <summary>                                                                              
		///   Specifies whether a control takes the focus when clicked                             
		/// </summary>
		[Description("Specifies whether a control takes the focus when clicked")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool TakeFocusOnClick
		{
			get
			{
				try
				{
					if (this.IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("TakeFocusOnClick", BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set 
			{ 
				try
				{
					if (this.IsConnected)
					{
						msfControl.GetType().InvokeMember("TakeFocusOnClick", BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>                                                                              
		///   Specifies the state or content of the control.                                       
		/// </summary>
		/// <remarks>                                                                              
		///   Every control has a default property that represents the data that the control holds or contains.
		/// </remarks>
		[Description("Specifies the state or content of the control.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Value
		{
			get
			{
				try
				{
					if (this.IsConnected)
					{
						// Value is returned as an untyped object straight from COM, with no
						// conversion.
						return msfControl.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, msfControl, null);
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				// Null means the control is disconnected or the read failed.
				return null;
			}
			set 
			{
				try
				{
					if (this.IsConnected)
					{
						msfControl.GetType().InvokeMember("Value", BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>                                                                              
		///   Indicates whether the contents of the control automatically wrap at the end of a line.               
		/// </summary>
		[Description("Indicates whether the contents of the control automatically wrap at the end of a line.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool WordWrap
		{
			get
			{
				try
				{
					if (this.IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("WordWrap", BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set 
			{ 
				try
				{
					if (this.IsConnected)
					{
						msfControl.GetType().InvokeMember("WordWrap", BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

		#region IMSFormsButtonEvents
		/// <summary>
		/// Each event sink below forwards the native event only when a handler is attached. The
		/// cancel and effect arguments are passed through as the objects COM supplied, so handlers
		/// can change them.
		/// </summary>
		void IMSFormsButtonEvents.BeforeDragOver(object cancel, object data, float x, float y, ADXDragState dragState, object effect, short shift)
		{
			if (this.BeforeDragOver != null)
			{
				try
				{
					this.BeforeDragOver.Invoke(this, cancel, data, x, y, dragState, effect, shift);
				}
				catch (Exception ex)
				{
					// A handler's exception is wrapped before it reaches the central error
					// handler. It is never rethrown into the COM caller that raised the event.
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		void IMSFormsButtonEvents.BeforeDropOrPaste(object cancel, ADXAction action, object data, float x, float y, object effect, short shift)
		{
			if (this.BeforeDropOrPaste != null)
			{
				try
				{
					this.BeforeDropOrPaste.Invoke(this, cancel, action, data, x, y, effect, shift);
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		/// <summary>
		/// Click is raised with EventArgs.Empty. The native click supplies no arguments, and the
		/// event hides the inherited Click with "new".
		/// </summary>
		void IMSFormsButtonEvents.Click()
		{
			if (this.Click != null)
			{
				try
				{
					this.Click.Invoke(this, EventArgs.Empty);
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		void IMSFormsButtonEvents.DblClick(object cancel)
		{
			if (this.DblClick != null)
			{
				try
				{
					this.DblClick.Invoke(this, cancel);
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		/// <summary>
		/// The native error arguments, including cancelDisplay, are passed through unchanged to
		/// subscribers of the Error event.
		/// </summary>
		void IMSFormsButtonEvents.Error(short number, object description, long sCode, string source, string helpFile, long helpContext, object cancelDisplay)
		{
			if (this.Error != null)
			{
				try
				{
					this.Error.Invoke(this, number, description, sCode, source, helpFile, helpContext, cancelDisplay);
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		void IMSFormsButtonEvents.KeyDown(object keyCode, short shift)
		{
			if (this.KeyDown != null)
			{
				try
				{
					this.KeyDown.Invoke(this, keyCode, shift);
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		void IMSFormsButtonEvents.KeyPress(object keyAscii)
		{
			if (this.KeyPress != null)
			{
				try
				{
					this.KeyPress.Invoke(this, keyAscii);
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		void IMSFormsButtonEvents.KeyUp(object keyCode, short shift)
		{
			if (this.KeyUp != null)
			{
				try
				{
					this.KeyUp.Invoke(this, keyCode, shift);
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		void IMSFormsButtonEvents.MouseDown(short button, short shift, float x, float y)
		{
			if (this.MouseDown != null)
			{
				try
				{
					this.MouseDown.Invoke(this, button, shift, x, y);
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		void IMSFormsButtonEvents.MouseMove(short button, short shift, float x, float y)
		{
			if (this.MouseMove != null)
			{
				try
				{
					this.MouseMove.Invoke(this, button, shift, x, y);
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		void IMSFormsButtonEvents.MouseUp(short button, short shift, float x, float y)
		{
			if (this.MouseUp != null)
			{
				try
				{
					this.MouseUp.Invoke(this, button, shift, x, y);
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}
		#endregion IMSFormsButtonEvents
		#endregion ADXMSFormsCommandButton
    }
}
