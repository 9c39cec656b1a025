using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using Microsoft.Office.Core;
using ObroVik.MSForms;

namespace ObroVik.MSO
{
	/// <summary>
	/// Used to display text or an image, often as a label for another control.
	/// <para>This component represents the Microsoft Forms Label Control.</para>
	/// <para><b>Note:</b> This control components supported both the Exchange form regions and the Outlook Data File (*.oft) templates.</para>
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("76148EA0-CB39-43e9-8B1F-81A81D9174AB"),
	Designer("ObroVik.Design.ADXMSFormsControlDesigner, ObroVik.Design.2005"),
	ToolboxBitmap(typeof(ADXMSFormsLabelControl), "MSFLabel.bmp"),
	ToolboxItem(false)]
	public sealed class ADXMSFormsLabelControl: ADXMSFormsControl, IMSFormsLabelControlEvents
	{
		#region ObroVik.MSO events (.NET)

		/// <summary>
		/// Occurs when a drag-and-drop operation is in progress.
		/// </summary>
		[Description("Occurs when a drag-and-drop operation is in progress."),
		Category("Control")]
		public event ADXMsfBeforeDragOver_EventHandler BeforeDragOver = null;

		/// <summary>
		/// Occurs when the user is about to drop or paste data onto an object.
		/// </summary>
		[Description("Occurs when the user is about to drop or paste data onto an object."),
		Category("Control")]
		public event ADXMsfBeforeDropOrPaste_EventHandler BeforeDropOrPaste = null;

		/// <summary>
		/// Occurs when the user clicks the control with the mouse.
		/// </summary>
		[Category("Control"),
		Description("Occurs when the user clicks the control with the mouse.")]
		public new event EventHandler Click = null;

		/// <summary>
		/// Occurs when the user points to an object and then clicks a mouse button twice.
		/// </summary>
		[Category("Control"),
		Description("Occurs when the user points to an object and then clicks a mouse button twice.")]
		public new event ADXMsfDblClick_EventHandler DblClick = null;

		/// <summary>
		/// Occurs when a control detects an error and cannot return the error information to a calling program.
		/// </summary>
		[Description("Occurs when a control detects an error and cannot return the error information to a calling program."),
		Category("Control")]
		public event ADXMsfError_EventHandler Error = null;

		/// <summary>
		/// Occurs when the user presses the mouse button.
		/// </summary>
		[Category("Control"),
		Description("Occurs when the user presses the mouse button.")]
		public new event ADXMsfMouseDown_EventHandler MouseDown = null;

		/// <summary>
		/// Occurs when the user moves the mouse.
		/// </summary>
		[Category("Control"),
		Description("Occurs when the user moves the mouse.")]
		public new event ADXMsfMouseMove_EventHandler MouseMove = null;

		/// <summary>
		/// Occurs when the user releases the mouse button.
		/// </summary>
		[Category("Control"),
		Description("Occurs when the user releases the mouse button.")]
		public new event ADXMsfMouseUp_EventHandler MouseUp = null;

		#endregion
		#region Constructor, destructor, initialization

		/// <summary>
		/// Creates a new instance of the ADXMSFormsLabelControl.
		/// </summary>
		public ADXMSFormsLabelControl(System.ComponentModel.IContainer container)
		{
			// The component is added to the container before it is initialized. The container's
			// disposal therefore also disposes this label.
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// Creates a new instance of the ADXMSFormsLabelControl.
		/// </summary>
		public ADXMSFormsLabelControl()
		{
			InitializeComponent();
		}

		private System.ComponentModel.Container components;
		private bool disposed;

		/// <summary>
		/// Releases all resources used by this component.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The disposed flag stops repeated Dispose(true) calls from repeating the work. The
			// base is still called every time.
			if (disposing && !this.disposed)
			{
				this.disposed = true;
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
		}

		#endregion

		/// <summary>
		/// This is the fixed identifier of the Forms Label control's event interface, which the base
		/// class connects to.
		/// </summary>
		internal override string GetGUID()
		{
			return ("978C9E22-D4B0-11CE-BF2D-00AA003F40D0");
		}

		/// <summary>
		/// Returns the progid for the version-independent class identifier, without the version number.
		/// </summary>
		/// <returns>Progid for the version-independent class identifier.</returns>
		public override string GetVersionIndependentProgID()
		{
			// This must name the same control as the class identifier above.
			return "Forms.Label";
		}

		/// <summary>
		/// Returns the Microsoft Forms control type.
		/// </summary>
		[Browsable(false),Description("")]
		public override ADXNativeMSFControl ControlType
		{
			// This must agree with GetGUID and the ProgID so the label is recognised as the right
			// native control type.
			get {return (ADXNativeMSFControl.msfLabel);}
		}

		/// <summary>
		/// Sets or retrieves the accelerator key for the control.
		/// </summary>
		[Browsable(false), Description("Sets or retrieves the accelerator key for the control.")]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public string Accelerator
		{
			get
			{
				try
				{
					// Every property below has the same shape. When the control is connected, the
					// value is read or written through late-bound COM reflection. Any exception
					// goes to the module's DoError and is not thrown to the caller. When the
					// control is disconnected or a call fails, the getter returns a fixed default.
					if (this.IsConnected) return Convert.ToString(this.msfControl.GetType().InvokeMember("Accelerator", BindingFlags.GetProperty,null, msfControl, null));
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
				return string.Empty;
			}
			set
			{
				try
				{
					if (this.IsConnected) this.msfControl.GetType().InvokeMember("Accelerator", BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
			}
		}

		/// <summary>
		/// Specifies whether an object automatically resizes to display its entire contents.
		/// </summary>
		[Browsable(false), Description("Specifies whether an object automatically resizes to display its entire contents.")]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public bool AutoSize
		{
			get
			{
				try
				{
					if (this.IsConnected) return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("AutoSize", BindingFlags.GetProperty,null, msfControl, null));
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected) this.msfControl.GetType().InvokeMember("AutoSize", BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
			}
		}

		/// <summary>
		/// Returns or sets the background style for an object.
		/// </summary>
		[Browsable(false), Description("Returns or sets the background style for an object.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsBackStyle BackStyle
		{
			get
			{
				try
				{
					if (this.IsConnected) return (ADXMSFormsBackStyle)Convert.ToInt32(this.msfControl.GetType().InvokeMember("BackStyle", BindingFlags.GetProperty,null, msfControl, null));
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
				// This default is also what callers get after an error, so it cannot be told apart
				// from a real transparent background.
				return ADXMSFormsBackStyle.fbsBackStyleTransparent;
			}
			set
			{
				try
				{
					if (this.IsConnected) this.msfControl.GetType().InvokeMember("BackStyle", BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
			}
		}

		/// <summary>
		/// Specifies the color of an object's border.
		/// </summary>
		[Browsable(false), Description("Specifies the color of an object's border.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color BorderColor
		{
			get
			{
				try
				{
					// The COM colour is an OLE/Win32 integer, so it is converted both ways with
					// ColorTranslator. Silver is returned when the control is disconnected or the
					// read failed.
					if (this.IsConnected) return ColorTranslator.FromWin32(Convert.ToInt32(this.msfControl.GetType().InvokeMember("BorderColor", BindingFlags.GetProperty,null, msfControl, null)));
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
				return Color.Silver;
			}
			set
			{
				try
				{
					if (this.IsConnected) this.msfControl.GetType().InvokeMember("BorderColor", BindingFlags.SetProperty, null, this.msfControl, new object[] { ColorTranslator.ToWin32(value) });
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
			}
		}

		/// <summary>
		/// Specifies the type of border used by the control.
		/// </summary>
		[Browsable(false), Description("Specifies the type of border used by the control.")]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsBorderStyle BorderStyle
		{
			get
			{
				try
				{
					if (this.IsConnected) return (ADXMSFormsBorderStyle)Convert.ToInt32(this.msfControl.GetType().InvokeMember("BorderStyle", BindingFlags.GetProperty,null, msfControl, null));
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
				return ADXMSFormsBorderStyle.fbsBorderStyleNone;
			}
			set
			{
				try
				{
					if (this.IsConnected) this.msfControl.GetType().InvokeMember("BorderStyle", BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
			}
		}

		/// <summary>
		/// Descriptive text that appears on an object to identify or describe it.
		/// </summary>
		[Browsable(false), Description("Descriptive text that appears on an object to identify or describe it.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Localizable(true)]
		public string Caption
		{
			get
			{
				try
				{
					if (this.IsConnected) return Convert.ToString(this.msfControl.GetType().InvokeMember("Caption", BindingFlags.GetProperty,null, msfControl, null));
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
				return string.Empty;
			}
			set
			{
				try
				{
					if (this.IsConnected) this.msfControl.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
			}
		}

		/// <summary>
		/// Specifies the font to use in the control.
		/// </summary>
		[Browsable(false), Description("Specifies the font to use in the control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Font Font
		{
			get
			{
				try
				{
					if (this.IsConnected)
					{
						// The label's Font is read as a separate COM font object and each
						// attribute is fetched by late binding. This works without a compiled
						// reference to the Forms font interface.
						object font = this.msfControl.GetType().InvokeMember("Font", BindingFlags.GetProperty,null, msfControl, null);
						if (font != null)
						{
							bool bold = Convert.ToBoolean(font.GetType().InvokeMember("Bold", BindingFlags.GetProperty,null, font, null));
							short charSet = Convert.ToInt16(font.GetType().InvokeMember("CharSet", BindingFlags.GetProperty,null, font, null));
							bool italic = Convert.ToBoolean(font.GetType().InvokeMember("Italic", BindingFlags.GetProperty,null, font, null));
							string fontName = Convert.ToString(font.GetType().InvokeMember("Name", BindingFlags.GetProperty,null, font, null));
							// The size comes back as a COM value. Going through decimal keeps
							// fractional point sizes, for example 8.25, before the cast to float.
							decimal fontSize = Convert.ToDecimal(font.GetType().InvokeMember("Size", BindingFlags.GetProperty,null, font, null));
							bool strikethrough = Convert.ToBoolean(font.GetType().InvokeMember("Strikethrough", BindingFlags.GetProperty,null, font, null));
							bool underline = Convert.ToBoolean(font.GetType().InvokeMember("Underline", BindingFlags.GetProperty,null, font, null));
							// The four COM flags are combined into one FontStyle. For example,
							// Bold plus Underline gives FontStyle.Bold | FontStyle.Underline, and
							// no flags gives Regular.
							FontStyle fontStyle = FontStyle.Regular;
							if (bold) fontStyle |= FontStyle.Bold;
							if (italic) fontStyle |= FontStyle.Italic;
							if (strikethrough) fontStyle |= FontStyle.Strikeout;
							if (underline) fontStyle |= FontStyle.Underline;
							// The size is passed in GraphicsUnit.Point, so a COM size of 8.25
							// becomes an 8.25-point font. The stored character set is narrowed to
							// a byte.
							return new Font(fontName, (float)(float)fontSize, fontStyle, GraphicsUnit.Point, (byte)charSet);
						}
					}
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
				// Returned when the control is not connected, when the COM font is null, or when
				// any read above failed.
				return null;
			}
			set
			{
				try
				{
					if (this.IsConnected)
					{
						// The control's existing font object is changed in place and then assigned
						// back. If the control has no font object, nothing is changed.
						object font = this.msfControl.GetType().InvokeMember("Font", BindingFlags.GetProperty,null, msfControl, null);
						if (font != null)
						{
							// A null value throws here, and the exception is reported by the catch
							// below.
							font.GetType().InvokeMember("Name", BindingFlags.SetProperty, null, font, new object[] { value.Name });
							// Font.Size is in the Font's own unit, and the getter builds fonts in
							// points. Round trips are therefore exact only when the unit matches
							// what the COM side expects.
							font.GetType().InvokeMember("Size", BindingFlags.SetProperty, null, font, new object[] { value.Size });
							// Weight is cleared before Bold is set. This leaves Bold as the only
							// setting for how heavy the text is.
							font.GetType().InvokeMember("Weight", BindingFlags.SetProperty, null, font, new object[] { 0 });
							font.GetType().InvokeMember("Bold", BindingFlags.SetProperty, null, font, new object[] { value.Bold });
							font.GetType().InvokeMember("CharSet", BindingFlags.SetProperty, null, font, new object[] { Convert.ToInt16(value.GdiCharSet) });
							font.GetType().InvokeMember("Italic", BindingFlags.SetProperty, null, font, new object[] { value.Italic });
							font.GetType().InvokeMember("Strikethrough", BindingFlags.SetProperty, null, font, new object[] { value.Strikeout });
							font.GetType().InvokeMember("Underline", BindingFlags.SetProperty, null, font, new object[] { value.Underline });
							// Assigning the font back makes the control pick up the changed
							// attributes.
							this.msfControl.GetType().InvokeMember("Font", BindingFlags.SetProperty, null, this.msfControl, new object[] { font });
						}
					}
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
			}
		}

		/// <summary>
		/// Specifies the visual attributes of text on a displayed MSForms control.
		/// </summary>
		[Browsable(false), Description("Specifies the visual attributes of text on a displayed MSForms control.")]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public bool FontBold
		{
			get
			{
				try
				{
					if (this.IsConnected) return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("FontBold", BindingFlags.GetProperty,null, msfControl, null));
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected) this.msfControl.GetType().InvokeMember("FontBold", BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
			}
		}

		/// <summary>
		/// Specifies the visual attributes of text on a displayed MSForms control.
		/// </summary>
		[Browsable(false), Description("Specifies the visual attributes of text on a displayed MSForms control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FontItalic
		{
			get
			{
				try
				{
					if (this.IsConnected) return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("FontItalic", BindingFlags.GetProperty,null, msfControl, null));
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected) this.msfControl.GetType().InvokeMember("FontItalic", BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
			}
		}

		/// <summary>
		/// Specifies the name of the font used to display text.
		/// </summary>
		[Browsable(false), Description("Specifies the name of the font used to display text.")]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public string FontName
		{
			get
			{
				try
				{
					if (this.IsConnected) return Convert.ToString(this.msfControl.GetType().InvokeMember("FontName", BindingFlags.GetProperty,null, msfControl, null));
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
				return string.Empty;
			}
			set
			{
				try
				{
					if (this.IsConnected) this.msfControl.GetType().InvokeMember("FontName", BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
			}
		}

		/// <summary>
		/// Specifies the font size for text displayed with an object.
		/// </summary>
		[Browsable(false), Description("Specifies the font size for text displayed with an object.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public decimal FontSize
		{
			get
			{
				try
				{
					if (this.IsConnected) return Convert.ToDecimal(this.msfControl.GetType().InvokeMember("FontSize", BindingFlags.GetProperty,null, msfControl, null));
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
				return 0.0m;
			}
			set
			{
				try
				{
					if (this.IsConnected) this.msfControl.GetType().InvokeMember("FontSize", BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
			}
		}

		/// <summary>
		/// Specifies the visual attributes of text on a displayed MSForms control.
		/// </summary>
		[Browsable(false), Description("Specifies the visual attributes of text on a displayed MSForms control.")]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public bool FontStrikethru
		{
			get
			{
				try
				{
					if (this.IsConnected) return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("FontStrikethru", BindingFlags.GetProperty,null, msfControl, null));
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected) this.msfControl.GetType().InvokeMember("FontStrikethru", BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
			}
		}

		/// <summary>
		/// Specifies the visual attributes of text on a displayed MSForms control.
		/// </summary>
		[Browsable(false), Description("Specifies the visual attributes of text on a displayed MSForms control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FontUnderline
		{
			get
			{
				try
				{
					if (this.IsConnected) return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("FontUnderline", BindingFlags.GetProperty,null, msfControl, null));
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected) this.msfControl.GetType().InvokeMember("FontUnderline", BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
			}
		}

		/// <summary>
		/// Specifies the font weight of the text displayed by the control.
		/// </summary>
		[Browsable(false), Description("Specifies the font weight of the text displayed by the control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public short FontWeight
		{
			get
			{
				try
				{
					if (this.IsConnected) return Convert.ToInt16(this.msfControl.GetType().InvokeMember("FontWeight", BindingFlags.GetProperty,null, msfControl, null));
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
				return 0;
			}
			set
			{
				try
				{
					if (this.IsConnected) this.msfControl.GetType().InvokeMember("FontWeight", BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
			}
		}

		/// <summary>
		/// Specifies the bitmap to display on the control.
		/// </summary>
		[Browsable(false), Description("Specifies the bitmap to display on the control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image Picture
		{
			get 
			{
				try
				{
					if (this.IsConnected)
					{
						// The "as" cast turns any value that is not a StdPicture, including an
						// empty picture, into null, so the getter then returns null instead of
						// throwing.
						object stdPicture = this.msfControl.GetType().InvokeMember("Picture", BindingFlags.GetProperty,null, msfControl, null) as StdPicture;
						// FromHbitmap copies the pixels into a new managed Bitmap. The caller owns
						// the returned Image and should dispose it.
						if (stdPicture is StdPicture) return Image.FromHbitmap(new IntPtr((stdPicture as StdPicture).Handle));
					}
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
				return null;
			}
			set
			{
				try
				{
					if (this.IsConnected)
					{
						// Only a Bitmap is accepted: any other Image gives null from the "as"
						// cast, and the GetHbitmap call then throws, which the catch below reports
						// through DoError. A null value is reported the same way, so the picture
						// is left as it was.
						IntPtr pict = ((object)value as Bitmap).GetHbitmap();
						StdPicture stdPicture =  null;
						// Builds an OLE picture description around the GDI bitmap handle so that
						// OleCreatePictureIndirect can wrap it in a StdPicture, the type the Forms
						// Picture property takes. The true argument means the picture object takes
						// ownership of the handle and frees it when released.
						var pictDesc = new Win32.PICTDESC();
						// The structure size is passed as a fixed 20 rather than measured from the
						// struct. Any change to the PICTDESC layout has to keep these two in
						// agreement.
						pictDesc.cbSizeOfStruct = 20;
						pictDesc.picType = 1;
						// The handle is widened to 64 bits so that the same field holds it in both
						// 32-bit and 64-bit processes. The second handle field is set to zero.
						pictDesc.handle1 = pict.ToInt64();
						pictDesc.handle2 = 0;
						Guid iidIPicture = typeof(StdPicture).GUID;
						Win32.OleCreatePictureIndirect(ref pictDesc, ref iidIPicture, true, ref stdPicture);
						// The Forms control is only assigned when the OLE call produced a picture.
						// If it did not, the old picture stays and no error is reported.
						if (stdPicture != null)
						{
							this.msfControl.GetType().InvokeMember("Picture", BindingFlags.SetProperty, null, this.msfControl, new object[] { stdPicture});
						}
					}
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
			}
		}

		/// <summary>
		/// Specifies the location of the picture relative to its caption.
		/// </summary>
		[Browsable(false), Description("Specifies the location of the picture relative to its caption.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsPicturePosition PicturePosition
		{
			get
			{
				try
				{
					if (this.IsConnected) return (ADXMSFormsPicturePosition)Convert.ToInt32(this.msfControl.GetType().InvokeMember("PicturePosition", BindingFlags.GetProperty,null, msfControl, null));
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
				return ADXMSFormsPicturePosition.fppPicturePositionLeftTop;
			}
			set
			{
				try
				{
					if (this.IsConnected) this.msfControl.GetType().InvokeMember("PicturePosition", BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
			}
		}

		/// <summary>
		/// Specifies the visual appearance of the control.
		/// </summary>
		[Browsable(false), Description("Specifies the visual appearance of the control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsButtonEffect SpecialEffect
		{
			get
			{
				try
				{
					if (this.IsConnected) return (ADXMSFormsButtonEffect)Convert.ToInt32(this.msfControl.GetType().InvokeMember("SpecialEffect", BindingFlags.GetProperty,null, msfControl, null));
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
				return ADXMSFormsButtonEffect.fbeButtonEffectFlat;
			}
			set
			{
				try
				{
					if (this.IsConnected) this.msfControl.GetType().InvokeMember("SpecialEffect", BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
			}
		}

		/// <summary>
		/// Specifies how text is aligned in a control.
		/// </summary>
		[Browsable(false), Description("Specifies how text is aligned in a control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsTextAlign TextAlign
		{
			get
			{
				try
				{
					if (this.IsConnected) return (ADXMSFormsTextAlign)Convert.ToInt32(this.msfControl.GetType().InvokeMember("TextAlign", BindingFlags.GetProperty,null, msfControl, null));
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
				// Zero is cast to the enum, so whichever ADXMSFormsTextAlign member has the value
				// zero is the fallback.
				return 0;
			}
			set
			{
				try
				{
					if (this.IsConnected) this.msfControl.GetType().InvokeMember("TextAlign", BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
			}
		}

		/// <summary>
		/// Specifies the state or content of the control.
		/// </summary>
		[Browsable(false), Description("Specifies the state or content of the control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Value
		{
			get
			{
				try
				{
					// The Forms property is named "_Value". The getter and setter must both use
					// this exact name.
					if (this.IsConnected) return Convert.ToString(this.msfControl.GetType().InvokeMember("_Value", BindingFlags.GetProperty,null, msfControl, null));
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
				return string.Empty;
			}
			set
			{
				try
				{
					if (this.IsConnected) this.msfControl.GetType().InvokeMember("_Value", BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
				}
				catch (Exception ex){Owner.MainModule.DoError(this, ex);}
			}
		}

		/// <summary>
		/// Indicates whether the contents of the control automatically wrap at the end of a line.
		/// </summary>
		[Browsable(false), Description("Indicates whether the contents of the control automatically wrap at the end of a line.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool WordWrap
		{
			get
			{
				try
				{
					if (this.IsConnected) return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("WordWrap", BindingFlags.GetProperty,null, msfControl, null));
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected) this.msfControl.GetType().InvokeMember("WordWrap", BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
				}
				catch(Exception ex){Owner.MainModule.DoError(this, ex);}
			}
		}

		#region Implementation of IMSFormsLabelControlEvents

		/// <summary>
		/// This and the handlers below are raised by the Forms label. Each one forwards to the
		/// matching .NET event only when it has subscribers. An exception thrown by a subscriber is
		/// wrapped and reported through DoError, so it never travels back into the COM caller.
		/// </summary>
		void IMSFormsLabelControlEvents.BeforeDragOver(object Cancel, object Data, float X, float Y, ADXDragState State, object Effect, short Shift)
		{			
			if (this.BeforeDragOver != null)
				try{this.BeforeDragOver(this, Cancel, Data, X, Y, State, Effect, Shift);}
				catch(System.Exception ex){Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));}
		}

		void IMSFormsLabelControlEvents.BeforeDropOrPaste(object Cancel, ADXAction Action, object Data, float X, float Y, object Effect, short Shift)
		{			
			if (this.BeforeDropOrPaste != null)
				try{this.BeforeDropOrPaste(this, Cancel, Action, Data, X, Y, Effect, Shift);}
				catch(System.Exception ex){Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));}
		}

		void IMSFormsLabelControlEvents.Click()
		{			
			if (this.Click != null)
				try{this.Click(this, EventArgs.Empty);}
				catch(System.Exception ex){Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));}
		}

		void IMSFormsLabelControlEvents.DblClick(object Cancel)
		{			
			if (this.DblClick != null)
				try{this.DblClick(this, Cancel);}
				catch(System.Exception ex){Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));}
		}

		void IMSFormsLabelControlEvents.Error(short number, object description, long sCode, string source, string helpFile, long helpContext, object cancelDisplay)
		{			
			if (this.Error != null)
				try{this.Error(this, number, description, sCode, source, helpFile, helpContext, cancelDisplay);}
				catch(System.Exception ex){Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));}
		}

		void IMSFormsLabelControlEvents.MouseDown(short Button, short Shift, float X, float Y)
		{			
			if (this.MouseDown != null)
				try{this.MouseDown(this, Button, Shift, X, Y);}
				catch(System.Exception ex){Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));}
		}

		void IMSFormsLabelControlEvents.MouseMove(short Button, short Shift, float X, float Y)
		{			
			if (this.MouseMove != null)
				try{this.MouseMove(this, Button, Shift, X, Y);}
				catch(System.Exception ex){Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));}
		}

		void IMSFormsLabelControlEvents.MouseUp(short Button, short Shift, float X, float Y)
		{			
			if (this.MouseUp != null)
				try{this.MouseUp(this, Button, Shift, X, Y);}
				catch(System.Exception ex){Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));}
		}

		#endregion ObroVik.MSForms.IMSFormsLabelControlEvents
	}
}
