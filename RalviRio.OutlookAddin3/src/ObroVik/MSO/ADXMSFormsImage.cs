using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Reflection;

namespace ObroVik.MSO
{
	/// <summary>
	/// Represents the MSFormsImage control. 
	/// </summary>
	[
	Guid("AD5980F1-CAD1-4874-911D-3D950FDB76E0"),
	ClassInterface(ClassInterfaceType.None),
	ToolboxItem(false),
	ToolboxBitmap(typeof(ADXMSFormsImage), "MSFImage.bmp"),
	Designer("ObroVik.Design.ADXMSFormsControlDesigner, ObroVik.Design.2005"),
	]
	public sealed class ADXMSFormsImage : ObroVik.MSO.ADXMSFormsControl, IMSFormsImageEvents
	{
		private System.ComponentModel.Container components;
		private bool disposed = false;

		/// <summary>
		/// Occurs when a drag-and-drop operation is in progress.
		/// </summary>
		[Category("Control"), Description("Occurs when a drag-and-drop operation is in progress.")]
		public event ADXMsfBeforeDragOver_EventHandler BeforeDragOver;
		/// <summary>
		/// Occurs when the user is about to drop or paste data onto an object.
		/// </summary>
		[Category("Control"),  Description("Occurs when the user is about to drop or paste data onto an object.")]
		public event ADXMsfBeforeDropOrPaste_EventHandler BeforeDropOrPaste;
		/// <summary>
		/// Occurs when the user clicks the control with the mouse.
		/// </summary>
		[Category("Control"),  Description("Occurs when the user clicks the control with the mouse.")]
		public event System.EventHandler Click;
		/// <summary>
		/// Occurs when the user points to an object and then clicks a mouse button twice.
		/// </summary>
		[Category("Control"),  Description("Occurs when the user points to an object and then clicks a mouse button twice.")]
		public event ADXMsfDblClick_EventHandler DblClick;
		/// <summary>
		/// Occurs when a control detects an error and cannot return the error information to a calling program.
		/// </summary>
		[Category("Control"),  Description("Occurs when a control detects an error and cannot return the error information to a calling program.")]
		public event ADXMsfError_EventHandler Error;
		/// <summary>
		/// Occurs when the user presses the mouse button.
		/// </summary>
		[Category("Control"),  Description("Occurs when the user presses the mouse button.")]
		public event ADXMsfMouseDown_EventHandler MouseDown;
		/// <summary>
		/// Occurs when the user moves the mouse.
		/// </summary>
		[Category("Control"),  Description("Occurs when the user moves the mouse.")]
		public event ADXMsfMouseMove_EventHandler MouseMove;
		/// <summary>
		/// Occurs when the user releases the mouse button.
		/// </summary>
		[Category("Control"),  Description("Occurs when the user releases the mouse button.")]
		public event ADXMsfMouseUp_EventHandler MouseUp;

		/// <summary>
		/// Initializes a new instance of the ADXMSFormsImage class with the specified container.
		/// </summary>
		/// <param name="container">An object that implements IContainer to which the new ADXMSFormsImage class must belong.</param>
		public ADXMSFormsImage(System.ComponentModel.IContainer container)
		{
			// Registering with the container makes it dispose this control together with the rest
			// of the form's components.
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// Initializes a new instance of the ADXMSFormsImage class.
		/// </summary>
		public ADXMSFormsImage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Releases the unmanaged resources and, optionally, releases the managed resources, before the ADXMSFormsImage object is reclaimed by garbage collection.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose( bool disposing )
		{
			// This override only marks the instance; the base Dispose does the unadvising of the
			// event sink.
			if( disposing && !disposed )
			{
				disposed = true;
			}

			base.Dispose( disposing );
		}
		
		private void InitializeComponent()
		{
			this.components = new Container();
		}
		#region base class methods
		internal override string GetGUID()
		{
			// This IID names the event interface the base class looks up through
			// FindConnectionPoint; it must match the events this class implements.
			return "4C5992A5-6926-101B-9992-00000B65C6F9";
		}
		
		/// <summary>
		/// Returns the "Version Independent ProgID" for the ADXMSFormsImage control class.
		/// </summary>
		/// <returns>The "Version Independent ProgID" for the ADXMSFormsImage control class.</returns>
		/// <remarks>The "Version Independent ProgID" is the ProgID which is defined for the ADXMSFormsImage control class in the registry. This ProgID references the most recent version of the ADXMSFormsImage control class.</remarks>
		public override string GetVersionIndependentProgID()
		{
			// Version-independent ProgID under which the Image control class is registered.
			return "Forms.Image";
		}
		
		/// <summary>
		/// Returns an appropriate enumerator value.
		/// </summary>
		[Description(""),
		Browsable(false)]
		public override ADXNativeMSFControl ControlType
		{
			get
			{
				return ADXNativeMSFControl.msfImage;
			}
		}
		#endregion

		#region additional properties
		/// <summary>
		/// Specifies whether an object automatically resizes to display its entire contents.
		/// </summary>
		[Description("Specifies whether an object automatically resizes to display its entire contents."), 
		Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AutoSize
		{
			get
			{
				try
				{
					// Each accessor talks to the COM control only while connected; otherwise the
					// getter returns a fixed default and the setter does nothing.
					if (this.IsConnected)
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("AutoSize", System.Reflection.BindingFlags.GetProperty,
							null, msfControl, null)); 
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						msfControl.GetType().InvokeMember("AutoSize", System.Reflection.BindingFlags.SetProperty,
							null, msfControl, new object[]{value}); 
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// Returns or sets the background style for an object.
		/// </summary>
		[Description("Returns or sets the background style for an object."), 
		Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsBackStyle BackStyle
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return (ADXMSFormsBackStyle)Convert.ToInt32(msfControl.GetType().InvokeMember("BackStyle", System.Reflection.BindingFlags.GetProperty,
							null, msfControl, null)); 
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
				// Transparent is what is returned when not connected or when the read fails.
				return ADXMSFormsBackStyle.fbsBackStyleTransparent;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						msfControl.GetType().InvokeMember("BackStyle", System.Reflection.BindingFlags.SetProperty,
							null, msfControl, new object[]{value}); 
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
			}
		}
		
		/// <summary>
		/// Specifies the color of an object's border.
		/// </summary>
		[Description("Specifies the color of an object's border."), 
		Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color BorderColor
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return ColorTranslator.FromWin32(
							Convert.ToInt32(msfControl.GetType().InvokeMember("BorderColor", System.Reflection.BindingFlags.GetProperty,
							null, msfControl, null))); 
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
				return Color.Silver;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						msfControl.GetType().InvokeMember("BorderColor", System.Reflection.BindingFlags.SetProperty,
							null, msfControl, new object[]{ColorTranslator.ToWin32(value)});        
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// Specifies the type of border used by the control.
		/// </summary>
		[Description("Specifies the type of border used by the control."), 
		Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsBorderStyle BorderStyle
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return (ADXMSFormsBorderStyle)Convert.ToInt32(msfControl.GetType().InvokeMember("BorderStyle", System.Reflection.BindingFlags.GetProperty,
							null, msfControl, null)); 
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
				// No border is reported when not connected or when the read fails.
				return ADXMSFormsBorderStyle.fbsBorderStyleNone;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						msfControl.GetType().InvokeMember("BorderStyle", System.Reflection.BindingFlags.SetProperty,
							null, msfControl, new object[]{value}); 
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
			}
		}
		
		/// <summary>
		/// Specifies the bitmap to display on the control.
		/// </summary>
		[Description("Specifies the bitmap to display on the control."), 
		Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image Picture
		{
			get
			{
				Object res = null;
				try
				{
					if (this.IsConnected)
					{
						// Only a picture exposed as StdPicture is converted to an Image; any other
						// or missing picture gives null.
						res = msfControl.GetType().InvokeMember("Picture", System.Reflection.BindingFlags.GetProperty,
							null, msfControl, null) as StdPicture;
						if (res is StdPicture)
							return Image.FromHbitmap(new IntPtr((res as StdPicture).Handle));
					}
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
				return null;
			}
			set
			{
				try
				{
					if (this.IsConnected)
					{
						// Only a Bitmap is accepted; null or another Image type makes this cast
						// result null, and the exception is passed to DoError.
						IntPtr pic = (value as Bitmap).GetHbitmap();
						StdPicture ipic = null;
						Win32.PICTDESC pictdesc = new Win32.PICTDESC();
						// The size field is set to 20 bytes for the PICTDESC layout used with a
						// bitmap handle.
						pictdesc.cbSizeOfStruct = 20;
						pictdesc.picType = Win32.PICTYPE_BITMAP;
						pictdesc.handle1 = pic.ToInt64();
						pictdesc.handle2 = 0;
						Guid IID_IPicture = typeof(StdPicture).GUID;
						// Ownership is handed over, so the created picture frees the GDI bitmap
						// handle when it is released.
						Win32.OleCreatePictureIndirect(ref pictdesc, ref IID_IPicture, true, ref ipic);
						// If picture creation fails, the control's current Picture is left
						// unchanged.
						if (ipic != null)
							msfControl.GetType().InvokeMember("Picture", System.Reflection.BindingFlags.SetProperty,
								null, msfControl, new object[]{ipic});
					}
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
			}
		}
		
		/// <summary>
		/// Specifies the location of the picture relative to its caption.
		/// </summary>
		[Description("Specifies the location of the picture relative to its caption."), 
		Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsPictureAlignment PictureAlignment
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return (ADXMSFormsPictureAlignment)Convert.ToInt32(msfControl.GetType().InvokeMember("PictureAlignment", System.Reflection.BindingFlags.GetProperty,
							null, msfControl, null)); 
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
				return ADXMSFormsPictureAlignment.fpaPictureAlignmentTopLeft;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						msfControl.GetType().InvokeMember("PictureAlignment", System.Reflection.BindingFlags.SetProperty,
							null, msfControl, new object[]{value}); 
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// Specifies how to display the background picture on a control.
		/// </summary>
		[Description("Specifies how to display the background picture on a control."), 
		Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsPictureSizeMode PictureSizeMode
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return (ADXMSFormsPictureSizeMode)Convert.ToInt32(msfControl.GetType().InvokeMember("PictureSizeMode", System.Reflection.BindingFlags.GetProperty,
							null, msfControl, null)); 
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
				// Clip is reported when not connected or when the read fails.
				return ADXMSFormsPictureSizeMode.fpsmPictureSizeModeClip;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						msfControl.GetType().InvokeMember("PictureSizeMode", System.Reflection.BindingFlags.SetProperty,
							null, msfControl, new object[]{value}); 
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
			}
		}
		
		/// <summary>
		/// Lets you tile a picture in a form or page.
		/// </summary>
		[Description("Lets you tile a picture in a form or page."), 
		Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool PictureTiling
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("PictureTiling", System.Reflection.BindingFlags.GetProperty,
							null, msfControl, null)); 
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						msfControl.GetType().InvokeMember("PictureTiling", System.Reflection.BindingFlags.SetProperty,
							null, msfControl, new object[]{value}); 
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
			}
		}
		
		/// <summary>
		/// Specifies the visual appearance of the control.
		/// </summary>
		[Description("Specifies the visual appearance of the control."), 
		Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsButtonEffect SpecialEffect
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return (ADXMSFormsButtonEffect)Convert.ToInt32(msfControl.GetType().InvokeMember("SpecialEffect", System.Reflection.BindingFlags.GetProperty,
							null, msfControl, null)); 
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
				// Flat is reported when not connected or when the read fails.
				return ADXMSFormsButtonEffect.fbeButtonEffectFlat;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						msfControl.GetType().InvokeMember("SpecialEffect", System.Reflection.BindingFlags.SetProperty,
							null, msfControl, new object[]{value}); 
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
			}
		}
		#endregion

		#region MSForms events
		/// <summary>
		/// Called by the control through the advised connection point; without subscribers the
		/// event is ignored.
		/// </summary>
		void IMSFormsImageEvents.BeforeDragOver(object cancel, object data, float x, float y, ADXDragState dragState, object effect, short shift) 
        {
			if (this.BeforeDragOver != null)
			{
				try 
				{
					// Cancel and effect are passed as received, so handlers can change them
					// through the objects they reference.
					this.BeforeDragOver(this, cancel, data, x, y, dragState, effect, shift);
				}
				catch (Exception ex)
				{
					// Handler exceptions are wrapped and reported instead of being thrown back
					// across the COM boundary into the control.
					this.Owner.MainModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
				}	
			}
        }

		void IMSFormsImageEvents.BeforeDropOrPaste(object cancel, ADXAction action, object data, float x, float y, object effect, short shift) 
        {
			if (this.BeforeDropOrPaste != null)
			{
				try 
				{
					this.BeforeDropOrPaste(this, cancel, action, data, x, y, effect, shift);
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
				}	
			}
        }

		/// <summary>
		/// Each event method checks for subscribers, then catches any handler exception in the same
		/// way.
		/// </summary>
		void IMSFormsImageEvents.Click()
        {
			if (this.Click != null)
			{
				try 
				{
					this.Click(this, EventArgs.Empty);
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
				}	
			}
        }

		void IMSFormsImageEvents.DblClick(object cancel)
        {
			if (this.DblClick != null)
			{
				try 
				{
					this.DblClick(this, cancel);
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
				}	
			}
        }

		/// <summary>
		/// The error details are passed to subscribers as received; cancelDisplay is passed on as
		/// given.
		/// </summary>
		void IMSFormsImageEvents.Error(short number, object description, long sCode, string source, string helpFile, long helpContext, object cancelDisplay)
        {
			if (this.Error != null)
			{
				try 
				{
					this.Error(this, number, description, sCode, source, helpFile, helpContext, cancelDisplay);
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
				}	
			}
        }

		/// <summary>
		/// Button and shift are the numeric codes sent by the control; x and y are passed on
		/// without conversion.
		/// </summary>
		void IMSFormsImageEvents.MouseDown(short button, short shift, float x, float y)
        {
			if (this.MouseDown != null)
			{
				try 
				{
					this.MouseDown(this, button, shift, x, y);
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
				}	
			}
        }

		void IMSFormsImageEvents.MouseMove(short button, short shift, float x, float y)
        {
			if (this.MouseMove != null)
			{
				try 
				{
					this.MouseMove(this, button, shift, x, y);
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
				}	
			}
        }
		
		void IMSFormsImageEvents.MouseUp(short button, short shift, float x, float y)
        {
			if (this.MouseUp != null)
			{
				try 
				{
					this.MouseUp(this, button, shift, x, y);
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
				}	
			}
        }
		#endregion
	}
}
