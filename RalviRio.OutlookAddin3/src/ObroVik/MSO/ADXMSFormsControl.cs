using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;

using System.Runtime.InteropServices.ComTypes;
using System.Reflection;
using System.Globalization;

namespace ObroVik.MSO
{
	/// <summary>
	/// Represents a base class for all MSForms controls.
	/// </summary>
	[
   Guid("09419CED-D08D-4bb2-9FB7-EF6193E2E591"),
   ClassInterface(ClassInterfaceType.None),
   ToolboxItem(false),
   Designer("ObroVik.Design.ADXMSFormsControlDesigner, ObroVik.Design.2005"),
	]
	public abstract class ADXMSFormsControl : Component
	{
		private System.ComponentModel.Container components;
		private bool disposed = false;
		
		private IConnectionPoint m_oConnectionPoint = null;
		private int m_Cookie = 0;

		/// <summary>
		/// Returns a reference to an MSForms control
		/// which the current class instance is currently connected to.
		/// </summary>
		protected object msfControl;
        private string controlName = string.Empty;
		private ADXAddinAdditionalModule owner = null;

		internal abstract string GetGUID();
		/// <summary>
		/// Returns the "Version Independent ProgID" for the given class.
		/// </summary>
		/// <returns>The "Version Independent ProgID" for the given class.</returns>
		/// <remarks>The "Version Independent ProgID" is the ProgID which is defined for the given class in the registry. This ProgID references the most recent version of the class.</remarks>
		public abstract string GetVersionIndependentProgID();

		/// <summary>
		/// Occurs when the component is connected to a specified MSForms control.
		/// </summary>
		[Category("Module"), Description("Occurs when the component is connected to a specified MSForms control.")]
		public event EventHandler Connect;

		/// <summary>
		/// Initializes a new instance of the ADXMSFormsControl class with the specified container.
		/// </summary>
		/// <param name="container">An object that implements IContainer to which the new ADXMSFormsControl class must belong.</param>
		public ADXMSFormsControl(System.ComponentModel.IContainer container)
		{
			// Adding to the container first lets the container dispose this component together
			// with its other components.
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// Initializes a new instance of the ADXMSFormsControl class.
		/// </summary>
		public ADXMSFormsControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Releases the unmanaged resources and, optionally, releases the managed resources, before the ADXMSFormsControl object is reclaimed by garbage collection.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose( bool disposing )
		{
			// Disconnection runs only once and only on an explicit Dispose; a finalizer call with
			// disposing false leaves the COM sink untouched.
			if( disposing && !disposed )
			{
				disposed = true;

				// Unadvising here stops the control from calling back into a component that is
				// being disposed.
				this.RemoveConnection();
			}

			base.Dispose( disposing );
		}
		
		private void InitializeComponent()
		{
			this.components = new Container();
		}
		#region Properties
		/// <summary>
		/// Returns or sets the name of an MSForms control.
		/// </summary>
		[Category("Excel"), Description("Returns or sets the name of an MSForms control."),
		DefaultValue(""), Browsable(true), Localizable(true)]
		[Editor("ObroVik.Design.ADXMSFormsControlNameEditor, ObroVik.Design.2005", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public string ControlName
		{
			get { return this.controlName; }
			set { this.controlName = value; }
		}

		/// <summary>
		/// Returns a reference to an MSForms control (a COM object).
		/// </summary>
		[DefaultValue(null), Browsable(false), 
		Description("Returns a reference to an MSForms control (a COM object).")]
		public object ControlObj
		{
			get 
			{
				return this.msfControl;
			}
			set 
			{
				// Assigning a new control always drops any existing connection first, so at most
				// one sink is advised at a time; assigning null just disconnects.
				this.ConnectTo(value);
				return;
			}
		}

        /// <summary>
        ///  True if the current class instance is connected to the corresponding MSForms control.
        /// </summary>
		[Description("True if the current class instance is connected to the corresponding MSForms control."), 
		Browsable(false)]
		public bool IsConnected
		{
			get 
			{
				// A zero cookie means not connected, because Advise never hands out zero for a
				// live connection.
				if (this.m_Cookie != 0) 
				{
					try
					{
                        // The Enabled value is read and written back unchanged only to probe
                        // whether the COM control is still alive; any failure is taken as a lost
                        // connection.
                        string vEnabled = Convert.ToString(msfControl.GetType().InvokeMember("Enabled",
                            System.Reflection.BindingFlags.GetProperty, null, msfControl, null, CultureInfo.CurrentUICulture));
                        msfControl.GetType().InvokeMember("Enabled",
                            System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] { vEnabled },
                            CultureInfo.CurrentUICulture);
					}
					catch 
					{
						// Dropping the connection here makes IsConnected return false, so every
						// property accessor falls back to its default value.
						this.RemoveConnection();
					}
				}
				return this.m_Cookie != 0;
			}
		}

		/// <summary>
		/// Returns an instance of the ADXAddinAdditionalModule class.
		/// </summary>
		[Description("Returns an instance of the ADXAddinAdditionalModule class."), 
		Browsable(false)]
		public ADXAddinAdditionalModule Owner
        {
            get { return this.owner; }
		}
		#endregion

		/// <summary>
		/// Called after every connect attempt with true only if a sink was advised; derived classes
		/// may react to a failed connect too.
		/// </summary>
		internal virtual void OnConnection(bool connected)
		{
			//do nothing in the base class
		}

		private void ConnectTo(object control)
		{
			// Reconnecting without unadvising first would leave the old sink advised and leak the
			// old connection point.
			if (m_Cookie != 0) 
			{
				RemoveConnection();
			}
			
			try 
			{
				lock(this) 
				{
					msfControl = control;
					if (msfControl!=null)
					{
						// GetGUID supplies the IID of the derived class's event interface; the
						// control must implement IConnectionPointContainer or the cast throws.
						Guid iid = new Guid(GetGUID());
						((IConnectionPointContainer) msfControl).FindConnectionPoint(ref iid, out m_oConnectionPoint);
						if (m_oConnectionPoint != null) 
						{
							// This object receives events, so it must implement the event
							// interface named by GetGUID.
							m_oConnectionPoint.Advise(this, out m_Cookie);
						}
					}
				}
			}
			catch
			{
				// On any failure the control reference is dropped so Connect is not raised; a
				// cookie set before the failure stays set.
				msfControl = null;
			}
			finally
			{
				// Runs even after a failure, so OnConnection and Connect see the final state of
				// the attempt.
				OnConnection(m_Cookie > 0);

				if (this.Connect != null && this.msfControl != null)
				{
					try 
					{
						this.Connect(this, EventArgs.Empty);
					}
					catch (Exception ex)
					{
						// Errors from user handlers go to the main module and do not propagate
						// back into ConnectTo.
						this.Owner.MainModule.DoError(this, ex);
					}	
				}
			}
            return;
        }

		private void RemoveConnection() 
		{
			lock(this) 
			{
				// Without a cookie nothing was advised, so the control reference is neither
				// unadvised nor released here.
				if (m_Cookie != 0 && m_oConnectionPoint != null) 
				{
					try
					{
						// Unadvise can fail if the control has already gone away; the release
						// below must still run.
						m_oConnectionPoint.Unadvise(m_Cookie);
					}
					catch{}

					Marshal.ReleaseComObject(m_oConnectionPoint);
					m_oConnectionPoint = null;
					m_Cookie = 0;

					// This also releases the control object passed to ConnectTo, so callers should
					// not use their own reference afterwards.
					Marshal.ReleaseComObject(msfControl);
					msfControl = null;
				}
			}
		}

		#region IControlBase properties
		/// <summary>
		/// Specifies the background color of the object
		/// </summary>
		[Description("Specifies the background color of the object"), 
		Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color BackColor
		{
			get
			{
				try
				{
					// MSForms stores colours as OLE colour integers, which ColorTranslator
					// converts to and from System.Drawing.Color.
					if (this.IsConnected)
						return ColorTranslator.FromWin32(
							Convert.ToInt32(msfControl.GetType().InvokeMember("BackColor", System.Reflection.BindingFlags.GetProperty,
							null, msfControl, null)));
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
				// Silver is what is returned when not connected or when the read fails.
				return Color.Silver;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						msfControl.GetType().InvokeMember("BackColor", System.Reflection.BindingFlags.SetProperty,
							 null, msfControl, new object[]{ColorTranslator.ToWin32(value)});  
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
			}
		}
		
		/// <summary>
		/// Specifies whether a control can receive the focus and respond to user-generated events
		/// </summary>
		[Description("Specifies whether a control can receive the focus and respond to user-generated events"), 
		Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Enabled
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("Enabled", System.Reflection.BindingFlags.GetProperty,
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
						msfControl.GetType().InvokeMember("Enabled", System.Reflection.BindingFlags.SetProperty,
							null, msfControl, new object[]{value}); 
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// Specifies the foreground color of an object.
		/// </summary>
		[Description("Specifies the foreground color of an object."), 
		Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color ForeColor
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return ColorTranslator.FromWin32(
							Convert.ToInt32(msfControl.GetType().InvokeMember("ForeColor", System.Reflection.BindingFlags.GetProperty,
							null, msfControl, null))); 
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
				return Color.Black;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						msfControl.GetType().InvokeMember("ForeColor", System.Reflection.BindingFlags.SetProperty,
							null, msfControl, new object[]{ColorTranslator.ToWin32(value)});        
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
			}
		}

		/// <summary>
		/// Assigns a custom icon to an object.
		/// </summary>
		[Description("Assigns a custom icon to an object."), 
		Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image MouseIcon
		{
			get
			{
				Object res = null;
				try
				{
					if (this.IsConnected)
					{
						// Only a picture exposed as StdPicture is converted; any other value
						// yields null.
						res = msfControl.GetType().InvokeMember("MouseIcon", System.Reflection.BindingFlags.GetProperty,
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
						// Only a Bitmap is accepted; any other Image or null makes the cast result
						// null and the call throws, which is reported via DoError.
						IntPtr pic = (value as Bitmap).GetHbitmap();
						StdPicture ipic = null;
						Win32.PICTDESC pictdesc = new Win32.PICTDESC();
						// The size field is 20 bytes as set here for the PICTDESC layout used with
						// a bitmap handle.
						pictdesc.cbSizeOfStruct = 20;
						pictdesc.picType = Win32.PICTYPE_BITMAP;
						pictdesc.handle1 = pic.ToInt64();
						pictdesc.handle2 = 0;
						Guid IID_IPicture = typeof(StdPicture).GUID;
						// Passing true for ownership means the created picture frees the GDI
						// bitmap handle when it is released.
						Win32.OleCreatePictureIndirect(ref pictdesc, ref IID_IPicture, true, ref ipic);
						if (ipic != null)
							msfControl.GetType().InvokeMember("MouseIcon", System.Reflection.BindingFlags.SetProperty,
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
		/// Specifies the type of pointer displayed when the user positions the mouse over a particular object.
		/// </summary>
		[Description("Specifies the type of pointer displayed when the user positions the mouse over a particular object."), 
		Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsMousePointer MousePointer
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return (ADXMSFormsMousePointer)Convert.ToInt32(msfControl.GetType().InvokeMember("MousePointer", System.Reflection.BindingFlags.GetProperty,
							null, msfControl, null)); 
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
				return ADXMSFormsMousePointer.fmpMousePointerDefault;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						msfControl.GetType().InvokeMember("MousePointer", System.Reflection.BindingFlags.SetProperty,
							null, msfControl, new object[]{value}); 
				}
				catch (Exception e)
				{
					this.Owner.MainModule.DoError(this, e);
				}
			}
		}
		#endregion

		#region IControlBase methods
		/// <summary>
		/// Returns an appropriate enumerator value.
		/// </summary>
		public abstract ADXNativeMSFControl ControlType
		{
			get;
		}
        #endregion


        /// <summary>
        /// The owner supplies MainModule for error reporting; every accessor and event handler
        /// depends on it being set before an error occurs.
        /// </summary>
        internal virtual void SetOwner(ADXAddinAdditionalModule owner)
	    {
		    this.owner = owner;
	    }
	}
}
