/*
 * Wraps one late-bound MSForms TextBox COM object as a .NET component, exposing its properties,
 * its clipboard methods and its events. Every property accessor and clipboard method first checks
 * the inherited IsConnected flag. It then calls the inherited msfControl object by name through
 * Type.InvokeMember and converts the result with Convert or ColorTranslator. A getter on a
 * disconnected box returns a fixed fallback. Any exception is passed to Owner.MainModule.DoError
 * and does not reach the caller. COM events arrive through explicit IMSFormsTextBoxEvents
 * implementations, which forward their arguments to the matching public .NET events and report
 * handler exceptions wrapped in ADXExternalException.
 */
using System;
using System.IO.Compression;
using System.Web;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Configuration.Install;

namespace ObroVik.MSO
{    
	/// <summary>
	///   Represents a server MSForms control
	/// </summary>
	[ToolboxBitmap(typeof(ADXMSFormsTextBox), "MSFTextBox.bmp"),
	System.ComponentModel.ToolboxItem(false),
	ClassInterface(ClassInterfaceType.None),
	Guid("55447881-2D50-4170-8913-C5E2B0AB5BDF"),
	Designer("ObroVik.Design.ADXMSFormsControlDesigner, ObroVik.Design.2005")]
	public sealed class ADXMSFormsTextBox: ObroVik.MSO.ADXMSFormsControl, 
		IMSFormsTextBoxEvents
	{
		#region ADXMSFormsTextBox

		/// <summary>
		/// Starts false and becomes true on the first Dispose call with disposing set. It is never
		/// cleared afterwards.
		/// </summary>
		bool disposed = false;
		/// <summary>
		/// Stays null until InitializeComponent replaces it with an empty Container. Both
		/// constructors call InitializeComponent, so it is non-null after construction.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		///<summary>The ADXMsfBeforeDragOver_EventHandler delegate represents the method that will handle the BeforeDragOver Event event of the MSForms TextBox control</summary>
		[Description("Occurs when a drag-and-drop operation is in progress.")]
		[Category("Control")]
		public event ObroVik.MSO.ADXMsfBeforeDragOver_EventHandler BeforeDragOver;
		
		///<summary>The ADXMsfBeforeDropOrPaste_EventHandler delegate represents the method that will handle the BeforeDropOrPaste Event event of the MSForms TextBox control</summary>
		[Description("Occurs when the user is about to drop or paste data onto an object.")]
		[Category("Control")]
		public event ObroVik.MSO.ADXMsfBeforeDropOrPaste_EventHandler BeforeDropOrPaste;
		
		///<summary>The EventHandler delegate represents the method that will handle the Change Event event of the MSForms TextBox control</summary>
		[Description("Occurs when the Value property changes.")]
		[Category("Control")]
		public event System.EventHandler Change;
		
		///<summary>The ADXMsfDblClick_EventHandler delegate represents the method that will handle the DblClick Event event of the MSForms TextBox control</summary>
		[Description("Occurs when the user points to an object and then clicks a mouse button twice.")]
		[Category("Control")]
		public event ObroVik.MSO.ADXMsfDblClick_EventHandler DblClick;
		
		///<summary>The EventHandler delegate represents the method that will handle the DropButtonClick Event event of the MSForms TextBox control</summary>
		[Description("Occurs whenever the drop-down list appears or disappears.")]
		[Category("Control")]
		public event System.EventHandler DropButtonClick;
		
		///<summary>The ADXMsfError_EventHandler delegate represents the method that will handle the Error Event event of the MSForms TextBox control</summary>
		[Description("Occurs when a control detects an error and cannot return the error information to a calling program.")]
		[Category("Control")]
		public event ObroVik.MSO.ADXMsfError_EventHandler Error;
		
		///<summary>The ADXMsfKeyDown_EventHandler delegate represents the method that will handle the KeyDown Event event of the MSForms TextBox control</summary>
		[Description("Occurs when the user presses a key.")]
		[Category("Control")]
		public event ObroVik.MSO.ADXMsfKeyDown_EventHandler KeyDown;
		
		///<summary>The ADXMsfKeyPress_EventHandler delegate represents the method that will handle the KeyPress Event event of the MSForms TextBox control</summary>
		[Description("Occurs when the user presses an ANSI key.")]
		[Category("Control")]
		public event ObroVik.MSO.ADXMsfKeyPress_EventHandler KeyPress;
		
		///<summary>The ADXMsfKeyUp_EventHandler delegate represents the method that will handle the KeyUp Event event of the MSForms TextBox control</summary>
		[Description("Occurs when the user releases a key.")]
		[Category("Control")]
		public event ObroVik.MSO.ADXMsfKeyUp_EventHandler KeyUp;
		
		///<summary>The ADXMsfMouseDown_EventHandler delegate represents the method that will handle the MouseDown Event event of the MSForms TextBox control</summary>
		[Description("Occurs when the user presses the mouse button.")]
		[Category("Control")]
		public event ObroVik.MSO.ADXMsfMouseDown_EventHandler MouseDown;
		
		///<summary>The ADXMsfMouseMove_EventHandler delegate represents the method that will handle the MouseMove Event event of the MSForms TextBox control</summary>
		[Description("Occurs when the user moves the mouse.")]
		[Category("Control")]
		public event ObroVik.MSO.ADXMsfMouseMove_EventHandler MouseMove;
		
		///<summary>The ADXMsfMouseUp_EventHandler delegate represents the method that will handle the MouseUp Event event of the MSForms TextBox control</summary>
		[Description("Occurs when the user releases the mouse button.")]
		[Category("Control")]
		public event ObroVik.MSO.ADXMsfMouseUp_EventHandler MouseUp;

		/// <summary>
		///   M:ObroVik.MSO.ADXMSFormsTextBox.#ctor
		/// </summary>
		public ADXMSFormsTextBox(System.ComponentModel.IContainer container)
		{
			// The component is added to the container before initialization. A null container
			// throws here, before InitializeComponent runs.
			container.Add(this);
			InitializeComponent();
		}
		  
		/// <summary>
		///   M:ObroVik.MSO.ADXMSFormsTextBox.#ctor
		/// </summary>
		public ADXMSFormsTextBox()
		{
			// Used when no container is supplied, so the box is not added to any container. The
			// components container is still created, exactly as in the other constructor.
			InitializeComponent();
		}
		
		/// <summary>
		/// Overrides the base Dispose. Repeated calls are accepted, because the flag check only
		/// guards the assignment. A call with disposing false leaves the flag unchanged.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The flag only records that disposal with disposing set has happened once. The base
			// class Dispose is still called on every call.
			if (disposing && !disposed)
			{
				disposed = true;
			}
			// Runs after the flag update, so by the time the base class disposes, the flag already
			// reflects this call when disposing is true.
			base.Dispose( disposing );
		}
        
		/// <summary>
		/// It only creates the components container. No designer-generated members are added here.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		
		/// <summary>
		/// Returns a constant and makes no COM call. It can therefore be used before the box is
		/// connected, and it never reaches DoError.
		/// </summary>
		internal override string GetGUID()
		{
			// The identifier is returned without braces.
			return "8BD21D12-EC42-11CE-9E0D-00AA006002F3";
		}
		
		/// <summary>
		/// Like GetGUID, this makes no late-bound call, so it cannot fail and does not depend on
		/// IsConnected.
		/// </summary>
		public override string GetVersionIndependentProgID()
		{
			// This version-independent ProgID is returned for every instance of the wrapper.
			return "Forms.TextBox";
		}
		
		///<summary>Represents the MSForms control type</summary>
		[Description(""),
		Browsable(false)]
		public override ADXNativeMSFControl ControlType
		{
			// Always reports the TextBox kind, whatever the connected COM object is.
			get {return ADXNativeMSFControl.msfTextBox;}
		}

		///<summary>Represents the AutoSize MSForms property</summary>
		[Description("Specifies whether an object automatically resizes to display its entire contents."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AutoSize
		{
			// Convert.ToBoolean maps a null result to false and any nonzero numeric result to
			// true. A COM value of -1 therefore reads as true.
			get
			{
				try
				{
					// Every accessor follows the same rule: while the box is not connected, a
					// getter returns a fixed fallback and a setter does nothing. Any late-bound
					// failure goes to the module's error handler instead of the caller, so reads
					// never throw.
					if (IsConnected)
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("AutoSize", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					// DoError receives this wrapper and whatever exception InvokeMember or Convert
					// threw, without wrapping. The getter then continues to the fallback below.
					Owner.MainModule.DoError(this, ex);
				}
				// This fallback is also returned after an error, so false does not mean the COM
				// property is false.
				return false;
			}
			set
			{
				try
				{
					// Setters pass the value boxed in a one-element array, which InvokeMember
					// requires for SetProperty. A disconnected box ignores the assignment
					// silently.
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("AutoSize", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					// A setter failure is reported here and then swallowed, so the caller has no
					// way to see that the control kept its old value.
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the AutoTab MSForms property</summary>
		[Description("Specifies whether an automatic tab occurs when a user enters the maximum allowable number of characters into a TextBox or the text box portion of a ComboBox."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AutoTab
		{
			// Follows the AutoSize pattern. False is returned when the box is disconnected, when
			// the read fails, and when the control really reports false.
			get
			{
				try
				{
					if (IsConnected)
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("AutoTab", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						// The bool is boxed as the single SetProperty argument, with no conversion
						// on the .NET side.
						this.msfControl.GetType().InvokeMember("AutoTab", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}
		
		///<summary>Represents the AutoWordSelect MSForms property</summary>
		[Description("Specifies whether a word or a character is the basic unit used to extend a selection."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AutoWordSelect
		{
			// Each access is a fresh late-bound read. The wrapper keeps no copy of the value
			// between calls.
			get
			{
				try
				{
					if (IsConnected)
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("AutoWordSelect", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						// Writes go straight to the control. Nothing in the wrapper changes, so a
						// later read shows what the control actually stored.
						this.msfControl.GetType().InvokeMember("AutoWordSelect", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the BackStyle MSForms property</summary>
		[Description("Returns or sets the background style for an object."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsBackStyle BackStyle
		{
			get
			{
				try
				{
					// Convert.ToInt32 turns the late-bound result into an int, and that int is
					// cast to the enum without a range check. An integer with no named member
					// comes back as that bare value.
					if (IsConnected)
						return (ADXMSFormsBackStyle)Convert.ToInt32(this.msfControl.GetType().InvokeMember("BackStyle", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				// The fallback is fbsBackStyleTransparent. A disconnected box or a failed read
				// therefore reports that member, whatever the real style is.
				return ADXMSFormsBackStyle.fbsBackStyleTransparent;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						// The value is boxed as the enum type itself, with no conversion to int
						// before the call.
						this.msfControl.GetType().InvokeMember("BackStyle", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the BorderColor MSForms property</summary>
		[Description("Specifies the color of an object's border."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color BorderColor
		{
			get
			{
				try
				{
					// FromWin32 reads the int as 0x00BBGGRR. For example, 255 gives a color with
					// red 255, and 16711680 gives a color with blue 255.
					if (IsConnected)
						return ColorTranslator.FromWin32(Convert.ToInt32(this.msfControl.GetType().InvokeMember("BorderColor", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null)));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				// Silver is only a fallback for a disconnected control or a failed read, and
				// callers cannot tell it apart from a real Silver border.
				return Color.Silver;
			}
			// ToWin32 packs the color back as 0x00BBGGRR, so Color.Blue is written as 16711680.
			set
			{
				try
				{
					if (IsConnected)
					{
						// The value is converted to a Win32 color before it is passed, and an
						// alpha value is dropped.
						this.msfControl.GetType().InvokeMember("BorderColor", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {ColorTranslator.ToWin32(value)});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the BordersSuppress MSForms property</summary>
		[Description("The property is obsolete."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool BordersSuppress
		{
			// The description calls this obsolete, but it is still forwarded by name. If the
			// control rejects the name, the failure goes to DoError and false is returned.
			get
			{
				try
				{
					if (IsConnected)
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("BordersSuppress", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("BordersSuppress", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the BorderStyle MSForms property</summary>
		[Description("Specifies the type of border used by the control."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsBorderStyle BorderStyle
		{
			get
			{
				try
				{
					// The int from the control is cast to ADXMSFormsBorderStyle unchecked, like
					// the other enum getters.
					if (IsConnected)
						return (ADXMSFormsBorderStyle)Convert.ToInt32(this.msfControl.GetType().InvokeMember("BorderStyle", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				// fbsBorderStyleNone is the fallback, so a failed read looks the same as a box
				// that reports no border.
				return ADXMSFormsBorderStyle.fbsBorderStyleNone;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("BorderStyle", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the CanPaste MSForms property</summary>
		[Description("Specifies whether the Clipboard contains data that the object supports."),
		Browsable(false)]
		public bool CanPaste
		{
			// Read-only, with no setter. The value is fetched from the control on every access and
			// is not cached.
			get
			{
				try
				{
					if (IsConnected)
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("CanPaste", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
		}

		///<summary>Represents the CurLine MSForms property</summary>
		[Description("Specifies the current line of a control."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int CurLine
		{
			get
			{
				try
				{
					// Every read goes straight to the control. Two reads can differ if the
					// control's state changes between them.
					if (IsConnected)
						return Convert.ToInt32(this.msfControl.GetType().InvokeMember("CurLine", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				// The fallback is 0. A caller cannot tell it apart from a real value of 0 returned
				// by the control.
				return 0;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("CurLine", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the CurTargetX MSForms property</summary>
		[Description("Retrieves the preferred horizontal position of the insertion point in a multiline TextBox or ComboBox."),
		Browsable(false)]
		public int CurTargetX
		{
			// Read-only. Convert.ToInt32 throws OverflowException for a result outside the int
			// range, and that exception is reported and turned into 0.
			get
			{
				try
				{
					if (IsConnected)
						return Convert.ToInt32(this.msfControl.GetType().InvokeMember("CurTargetX", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return 0;
			}
		}

		///<summary>Represents the CurTargetY MSForms property</summary>
		[Description("The property is obsolete."),
		Browsable(false)]
		public int CurTargetY
		{
			// The description marks this obsolete, but it is still read by name. Any failure
			// yields 0.
			get
			{
				try
				{
					if (IsConnected)
						return Convert.ToInt32(this.msfControl.GetType().InvokeMember("CurTargetY", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return 0;
			}
		}

		///<summary>Represents the CurX MSForms property</summary>
		[Description("Specifies the current horizontal position of the insertion point in a multiline TextBox or ComboBox."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int CurX
		{
			get
			{
				try
				{
					// If the late-bound result were a floating value, Convert.ToInt32 would round
					// it to the nearest integer, with ties to even. So 2.5 gives 2 and 3.5 gives
					// 4.
					if (IsConnected)
						return Convert.ToInt32(this.msfControl.GetType().InvokeMember("CurX", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return 0;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						// The int is boxed unchanged. No range check happens here, so any bounds
						// are left to the control.
						this.msfControl.GetType().InvokeMember("CurX", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the CurY MSForms property</summary>
		[Description("The property is obsolete."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int CurY
		{
			get
			{
				try
				{
					if (IsConnected)
						return Convert.ToInt32(this.msfControl.GetType().InvokeMember("CurY", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return 0;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						// Writes a boxed int, as CurX does. A value the control refuses ends in
						// DoError, not in an exception for the caller.
						this.msfControl.GetType().InvokeMember("CurY", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the DisplayStyle MSForms property</summary>
		[Description("Returns a style that specifies the type of the MSForms control."),
		Browsable(false)]
		public ADXMSFormsDisplayStyle DisplayStyle
		{
			get 
			{
				try
				{
					// Read-only. The int is cast to ADXMSFormsDisplayStyle without validation, so
					// the wrapper offers no way to change the style.
					if (IsConnected)
						return (ADXMSFormsDisplayStyle)Convert.ToInt32(this.msfControl.GetType().InvokeMember("DisplayStyle", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				// The fallback is the enum value 0, not a named member.
				return 0;
			}
		}

		///<summary>Represents the DragBehavior MSForms property</summary>
		[Description("Specifies whether the system enables the drag-and-drop feature for a TextBox or ComboBox."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsDragBehavior DragBehavior
		{
			get
			{
				try
				{
					if (IsConnected)
						return (ADXMSFormsDragBehavior)Convert.ToInt32(this.msfControl.GetType().InvokeMember("DragBehavior", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				// fdbDragBehaviorDisabled is the fallback, so a failed read reports dragging as
				// disabled.
				return ADXMSFormsDragBehavior.fdbDragBehaviorDisabled;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						// The enum is boxed as its own type and passed as the only argument.
						this.msfControl.GetType().InvokeMember("DragBehavior", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the DropButtonStyle MSForms property</summary>
		[Description("Specifies the symbol displayed on the drop button in the ComboBox."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsDropButtonStyle DropButtonStyle
		{
			get
			{
				try
				{
					if (IsConnected)
						return (ADXMSFormsDropButtonStyle)Convert.ToInt32(this.msfControl.GetType().InvokeMember("DropButtonStyle", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				// fdbsDropButtonStylePlain is returned when the box is disconnected and also after
				// a failed read.
				return ADXMSFormsDropButtonStyle.fdbsDropButtonStylePlain;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("DropButtonStyle", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the EnterFieldBehavior MSForms property</summary>
		[Description("Specifies the selection behavior when entering a TextBox or ComboBox."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsEnterFieldBehavior EnterFieldBehavior
		{
			get
			{
				try
				{
					if (IsConnected)
						return (ADXMSFormsEnterFieldBehavior)Convert.ToInt32(this.msfControl.GetType().InvokeMember("EnterFieldBehavior", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				// fefbEnterFieldBehaviorSelectAll is the fallback value for this getter.
				return ADXMSFormsEnterFieldBehavior.fefbEnterFieldBehaviorSelectAll;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("EnterFieldBehavior", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the EnterKeyBehavior MSForms property</summary>
		[Description("Defines the effect of pressing ENTER in a TextBox."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool EnterKeyBehavior
		{
			get
			{
				try
				{
					// Convert.ToBoolean also accepts a string result such as "True". A non-boolean
					// string throws FormatException, which is reported and gives false.
					if (IsConnected)
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("EnterKeyBehavior", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("EnterKeyBehavior", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the Font MSForms property</summary>
		[Description("Specifies the font to use in the control."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Font Font
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						// The getter reads the control's Font object and then each attribute on it
						// through late binding. It builds a new System.Drawing.Font each call, so
						// changing the returned Font never reaches the control.
						object msoFont = this.msfControl.GetType().InvokeMember("Font", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null);
							
						// A null font object from the control falls through to the null return,
						// the same result as when the box is not connected or a read fails.
						if (msoFont != null) {
							// Each attribute is a separate late-bound read. If any one of them
							// fails, the whole getter reports the error and returns null, not a
							// partial Font.
							bool bold = Convert.ToBoolean(msoFont.GetType().InvokeMember("Bold", System.Reflection.BindingFlags.GetProperty, null, msoFont, null));
							// CharSet is read as a short and later narrowed to byte. So 128 stays
							// 128, while 300 becomes 44.
							short charSet = Convert.ToInt16(msoFont.GetType().InvokeMember("CharSet", System.Reflection.BindingFlags.GetProperty, null, msoFont, null));
							bool italic = Convert.ToBoolean(msoFont.GetType().InvokeMember("Italic", System.Reflection.BindingFlags.GetProperty, null, msoFont, null));
							// Convert.ToString turns a null name into an empty string, and the
							// Font constructor receives that string.
							string name = Convert.ToString(msoFont.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, msoFont, null));
							// Size passes through decimal before float, so a COM Size of 9.75
							// becomes 9.75m and then 9.75f. A size of zero or less makes the Font
							// constructor throw ArgumentException, which leads to the null return.
							decimal size = Convert.ToDecimal(msoFont.GetType().InvokeMember("Size", System.Reflection.BindingFlags.GetProperty, null, msoFont, null));
							bool strikethru = Convert.ToBoolean(msoFont.GetType().InvokeMember("Strikethrough", System.Reflection.BindingFlags.GetProperty, null, msoFont, null));
							bool underline = Convert.ToBoolean(msoFont.GetType().InvokeMember("Underline", System.Reflection.BindingFlags.GetProperty, null, msoFont, null));
								
							// The four COM flags are OR-ed onto Regular, so bold plus underline
							// gives FontStyle.Bold | FontStyle.Underline, and all four false
							// leaves Regular.
							FontStyle fontStyle = FontStyle.Regular;
							if (bold)
								fontStyle = fontStyle | FontStyle.Bold;								
							if (italic)
								fontStyle = fontStyle | FontStyle.Italic;
							if (strikethru)
								fontStyle = fontStyle | FontStyle.Strikeout;
							if (underline)
								fontStyle = fontStyle | FontStyle.Underline;

							// The COM Size value is taken as points, so a Size of 12 yields a
							// Font whose Size is 12 with Unit Point. The short
							// CharSet is cast to byte, which in the default unchecked context
							// keeps only its low 8 bits.
							return new Font(name, (float)size, fontStyle, GraphicsUnit.Point, (byte)charSet);
						}
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				// Null is the only fallback for this property, so callers must check for it before
				// using the Font.
				return null;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						// The setter reads the control's current font object and edits it in
						// place, rather than creating a new one.
						object msoFont = this.msfControl.GetType().InvokeMember("Font", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null);
							
						// A null value makes value.Name throw before any attribute is written. The
						// catch below sends that to DoError, so no exception reaches the caller.
						if (msoFont != null) {
							// Attributes are written one by one onto the font object read from the
							// control. If one write fails, the ones before it have already been
							// applied, the rest are skipped, and the font is not assigned back.
							msoFont.GetType().InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, msoFont, new object[]{value.Name});
							// value.Size is written as the float it holds, without using
							// value.Unit. A Font built with size 10.5 writes 10.5.
							msoFont.GetType().InvokeMember("Size", System.Reflection.BindingFlags.SetProperty, null, msoFont, new object[]{value.Size});
							// Weight is set to 0 before Bold is written, so Bold decides the
							// final weight.
							msoFont.GetType().InvokeMember("Weight", System.Reflection.BindingFlags.SetProperty, null, msoFont, new object[]{0});
							msoFont.GetType().InvokeMember("Bold", System.Reflection.BindingFlags.SetProperty, null, msoFont, new object[]{value.Bold});
							// GdiCharSet is a byte and is widened to short because the COM CharSet
							// property is read back as a 16-bit value in the getter.
							msoFont.GetType().InvokeMember("CharSet", System.Reflection.BindingFlags.SetProperty, null, msoFont, new object[]{(short)value.GdiCharSet});
							// Italic, Strikeout and Underline map one to one onto the COM Italic,
							// Strikethrough and Underline properties, the same names the getter
							// reads.
							msoFont.GetType().InvokeMember("Italic", System.Reflection.BindingFlags.SetProperty, null, msoFont, new object[]{value.Italic});
							msoFont.GetType().InvokeMember("Strikethrough", System.Reflection.BindingFlags.SetProperty, null, msoFont, new object[]{value.Strikeout});
							msoFont.GetType().InvokeMember("Underline", System.Reflection.BindingFlags.SetProperty, null, msoFont, new object[]{value.Underline});
							
							// The changed font object is assigned back to the control's Font
							// property as the final step.
							this.msfControl.GetType().InvokeMember("Font", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{msoFont});
						}
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the FontBold MSForms property</summary>
		[Description("Specifies the visual attributes of text on a displayed MSForms control."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FontBold
		{
			get
			{
				try
				{
					// Reads the control's own FontBold directly. This takes one late-bound call
					// instead of the eight the Font getter makes.
					if (IsConnected)
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("FontBold", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("FontBold", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the FontItalic MSForms property</summary>
		[Description("Specifies the visual attributes of text on a displayed MSForms control."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FontItalic
		{
			get
			{
				try
				{
					// Like FontBold, this is independent of the Font property and touches only one
					// COM property per access.
					if (IsConnected)
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("FontItalic", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("FontItalic", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the FontName MSForms property</summary>
		[Description("Specifies the name of the font used to display text."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string FontName
		{
			get
			{
				try
				{
					// Convert.ToString returns an empty string for a null result, the same value
					// as the fallback below.
					if (IsConnected)
						return Convert.ToString(this.msfControl.GetType().InvokeMember("FontName", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				// The empty string is the fallback for a disconnected box or failed read, not
				// necessarily the real font name.
				return string.Empty;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						// A null value is boxed as null inside the array. How the control treats
						// it is decided on the COM side, and any failure goes to DoError.
						this.msfControl.GetType().InvokeMember("FontName", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the FontSize MSForms property</summary>
		[Description("Specifies the font size for text displayed with an object."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public decimal FontSize
		{
			get
			{
				try
				{
					// Convert.ToDecimal keeps fractional sizes, so 10.5 reads as 10.5m. A NaN or
					// infinite double would throw OverflowException, which is reported and turned
					// into 0.
					if (IsConnected)
						return Convert.ToDecimal(this.msfControl.GetType().InvokeMember("FontSize", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				// Zero is the fallback size for a disconnected box or a failed read.
				return 0.0m;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						// The decimal is boxed as decimal. This differs from the Font setter,
						// which passes a float size.
						this.msfControl.GetType().InvokeMember("FontSize", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the FontStrikethru MSForms property</summary>
		[Description("Specifies the visual attributes of text on a displayed MSForms control."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FontStrikethru
		{
			get
			{
				try
				{
					// The COM name here is FontStrikethru, while the Font getter reads
					// Strikethrough from the font object.
					if (IsConnected)
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("FontStrikethru", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("FontStrikethru", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the FontUnderline MSForms property</summary>
		[Description("Specifies the visual attributes of text on a displayed MSForms control."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FontUnderline
		{
			get
			{
				try
				{
					// Returns false both for a real false and for the fallback path.
					if (IsConnected)
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("FontUnderline", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("FontUnderline", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the FontWeight MSForms property</summary>
		[Description("Specifies the font weight of the text displayed by the control."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public short FontWeight
		{
			get
			{
				try
				{
					// Convert.ToInt16 throws OverflowException above 32767 or below -32768. That
					// exception is reported and 0 is returned.
					if (IsConnected)
						return Convert.ToInt16(this.msfControl.GetType().InvokeMember("FontWeight", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return 0;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						// The short is boxed as short, so the control receives a 16-bit value.
						this.msfControl.GetType().InvokeMember("FontWeight", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the HideSelection MSForms property</summary>
		[Description("Specifies whether selected text remains highlighted when a control does not have the focus."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HideSelection
		{
			get
			{
				try
				{
					// The value is fetched per access and has no local copy.
					if (IsConnected)
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("HideSelection", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("HideSelection", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the IMEMode MSForms property</summary>
		[Description("Specifies the default run time mode of the Input Method Editor (IME) for the control."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsIMEMode IMEMode
		{
			get
			{
				try
				{
					// The int is cast to ADXMSFormsIMEMode unchecked.
					if (IsConnected)
						return (ADXMSFormsIMEMode)Convert.ToInt32(this.msfControl.GetType().InvokeMember("IMEMode", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				// fimIMEModeNoControl is returned when the box is disconnected or the read fails.
				return ADXMSFormsIMEMode.fimIMEModeNoControl;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("IMEMode", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the IntegralHeight MSForms property</summary>
		[Description("Indicates whether a ListBox or TextBox displays full lines of text in a list or partial lines."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IntegralHeight
		{
			get
			{
				try
				{
					// Fetched on each access. A failed read reports false.
					if (IsConnected)
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("IntegralHeight", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("IntegralHeight", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the LineCount MSForms property</summary>
		[Description("Returns the number of text lines in a TextBox or ComboBox."),
		Browsable(false)]
		public int LineCount
		{
			get
			{
				try
				{
					// Read-only and fetched from the control on every access. A disconnected box
					// or a failed read gives 0, as does a control reporting 0.
					if (IsConnected)
						return Convert.ToInt32(this.msfControl.GetType().InvokeMember("LineCount", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return 0;
			}
		}

		///<summary>Represents the Locked MSForms property</summary>
		[Description("Specifies whether a control can be edited."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Locked
		{
			get
			{
				try
				{
					// False is the fallback, so a failed read reports the box as not locked.
					if (IsConnected)
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("Locked", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("Locked", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the MaxLength MSForms property</summary>
		[Description("Specifies the maximum number of characters a user can enter in a TextBox or ComboBox."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int MaxLength
		{
			get
			{
				try
				{
					if (IsConnected)
						return Convert.ToInt32(this.msfControl.GetType().InvokeMember("MaxLength", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return 0;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						// MaxLength is passed straight through. A negative value is not rejected
						// here, so the control decides, and a rejection is reported through
						// DoError.
						this.msfControl.GetType().InvokeMember("MaxLength", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the MultiLine MSForms property</summary>
		[Description("Specifies whether a control can accept and display multiple lines of text."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool MultiLine
		{
			get
			{
				try
				{
					// Fetched from the control on each access.
					if (IsConnected)
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("MultiLine", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("MultiLine", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the PasswordChar MSForms property</summary>
		[Description("Specifies whether placeholder characters are displayed instead of the characters actually entered in a TextBox."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string PasswordChar
		{
			get
			{
				try
				{
					// Typed as string, not char. The getter returns whatever Convert.ToString
					// makes of the result, and the setter passes the string unchanged, including
					// an empty one.
					if (IsConnected)
						return Convert.ToString(this.msfControl.GetType().InvokeMember("PasswordChar", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return string.Empty;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("PasswordChar", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the SelectionMargin MSForms property</summary>
		[Description("Specifies whether the user can select a line of text by clicking in the region to the left of the text."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SelectionMargin
		{
			get
			{
				try
				{
					// Read through the common bool path, with false as the fallback.
					if (IsConnected)
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("SelectionMargin", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("SelectionMargin", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the SelLength MSForms property</summary>
		[Description("The number of characters selected in a text box or the text portion of a combo box."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelLength
		{
			get
			{
				try
				{
					// A disconnected box or a failed read gives 0, which matches an empty
					// selection.
					if (IsConnected)
						return Convert.ToInt32(this.msfControl.GetType().InvokeMember("SelLength", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return 0;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("SelLength", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the SelStart MSForms property</summary>
		[Description("Indicates the starting point of selected text, or the insertion point if no text is selected."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelStart
		{
			get
			{
				try
				{
					if (IsConnected)
						return Convert.ToInt32(this.msfControl.GetType().InvokeMember("SelStart", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return 0;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						// SelStart and SelLength are separate late-bound calls. Setting a
						// selection therefore takes two writes, and the control sees the first
						// before the second arrives.
						this.msfControl.GetType().InvokeMember("SelStart", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the SelText MSForms property</summary>
		[Description("Returns or sets the selected text of a control."),
		Browsable(false),
		Localizable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SelText
		{
			get
			{
				try
				{
					// Convert.ToString maps a null result to an empty string, which is also the
					// fallback.
					if (IsConnected)
						return Convert.ToString(this.msfControl.GetType().InvokeMember("SelText", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return string.Empty;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						// The string is handed to the control in one call. What happens to the
						// current selection is up to the control.
						this.msfControl.GetType().InvokeMember("SelText", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the ShowDropButtonWhen MSForms property</summary>
		[Description("Specifies when to show the drop-down button for a ComboBox or TextBox."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsShowDropButtonWhen ShowDropButtonWhen
		{
			get
			{
				try
				{
					if (IsConnected)
						return (ADXMSFormsShowDropButtonWhen)Convert.ToInt32(this.msfControl.GetType().InvokeMember("ShowDropButtonWhen", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				// fsdbShowDropButtonWhenNever is the fallback value.
				return ADXMSFormsShowDropButtonWhen.fsdbShowDropButtonWhenNever;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("ShowDropButtonWhen", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the SpecialEffect MSForms property</summary>
		[Description("Specifies the visual appearance of the control."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsButtonEffect SpecialEffect
		{
			get
			{
				try
				{
					// The property type is ADXMSFormsButtonEffect, and the int from the control is
					// cast to it directly.
					if (IsConnected)
						return (ADXMSFormsButtonEffect)Convert.ToInt32(this.msfControl.GetType().InvokeMember("SpecialEffect", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				// fbeButtonEffectFlat is returned when the box is disconnected or the read fails.
				return ADXMSFormsButtonEffect.fbeButtonEffectFlat;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("SpecialEffect", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the TabKeyBehavior MSForms property</summary>
		[Description("Determines whether tabs are allowed in the edit region."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool TabKeyBehavior
		{
			get
			{
				try
				{
					// False is returned on failure, the same as a control that reports false.
					if (IsConnected)
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("TabKeyBehavior", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("TabKeyBehavior", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the Text MSForms property</summary>
		[Description("Returns or sets the text in a TextBox. Changes the selected row in a ComboBox or ListBox."),
		Browsable(false),
		Localizable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Text
		{
			get
			{
				try
				{
					// Convert.ToString maps a null result to an empty string and a numeric result
					// to its text, so a result of 42 reads as "42".
					if (IsConnected)
						return Convert.ToString(this.msfControl.GetType().InvokeMember("Text", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				// The empty string is returned both for an empty box and for a disconnected box or
				// failed read.
				return string.Empty;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						// The string is passed as is. A null value is boxed as null and left to
						// the control.
						this.msfControl.GetType().InvokeMember("Text", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the TextAlign MSForms property</summary>
		[Description("Specifies how text is aligned in the control."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsTextAlign TextAlign
		{
			get
			{
				try
				{
					// The int is cast to ADXMSFormsTextAlign without a range check.
					if (IsConnected)
						return (ADXMSFormsTextAlign)Convert.ToInt32(this.msfControl.GetType().InvokeMember("TextAlign", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				// The fallback is the enum value 0, not a named member.
				return 0;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("TextAlign", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the TextLength MSForms property</summary>
		[Description("Returns the length, in characters, of text in the edit region of a TextBox or ComboBox."),
		Browsable(false)]
		public int TextLength
		{
			get
			{
				try
				{
					// Read-only and fetched separately from Text. Reading both can give values
					// that disagree if the text changes between the two calls.
					if (IsConnected)
						return Convert.ToInt32(this.msfControl.GetType().InvokeMember("TextLength", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return 0;
			}
		}

		///<summary>Represents the Valid MSForms property</summary>
		[Description("Returns a value that indicates if the specified form field object is a valid check box form field."),
		Browsable(false)]
		public bool Valid
		{
			get
			{
				try
				{
					// Read-only. False is the fallback.
					if (IsConnected)
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("Valid", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
		}

		///<summary>Represents the Value MSForms property</summary>
		[Description("Specifies the state or content of the control."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Value
		{
			get
			{
				try
				{
					// This getter returns the raw object with no Convert call, so its runtime type
					// is whatever InvokeMember hands back. Null is both the fallback and a
					// possible real value.
					if (IsConnected)
						return this.msfControl.GetType().InvokeMember("Value", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null);
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return null;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						// Any object is accepted and boxed unchanged. The control decides whether
						// it can take that type.
						this.msfControl.GetType().InvokeMember("Value", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}

		///<summary>Represents the WordWrap MSForms property</summary>
		[Description("Indicates whether the contents of a control automatically wrap at the end of a line."),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool WordWrap
		{
			get
			{
				try
				{
					// The final property follows the same connected-check and DoError pattern as
					// every other property.
					if (IsConnected)
						return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("WordWrap", 
							System.Reflection.BindingFlags.GetProperty, 
							null, 
							this.msfControl, 
							null));
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						this.msfControl.GetType().InvokeMember("WordWrap", 
							System.Reflection.BindingFlags.SetProperty, 
							null, 
							this.msfControl,
							new object[] {value});
					}
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ex);
				}
			}
		}
		
		#region Methods


		///<summary>Copies the contents of an object to the Clipboard.</summary>
		[Description("Copies the contents of an object to the Clipboard.")]
		public void Copy()
		{
			try
			{
				// The clipboard commands do nothing while the box is not connected. Failures go to
				// the error handler and are not rethrown.
				if (IsConnected)
					this.msfControl.GetType().InvokeMember("Copy", 
						System.Reflection.BindingFlags.InvokeMethod, 
						null, 
						this.msfControl, 
						null);
			}
			catch (Exception ex)
			{
				Owner.MainModule.DoError(this, ex);
			}
		}
		
		///<summary>Removes selected information from an object and transfers it to the Clipboard.</summary>
		[Description("Removes selected information from an object and transfers it to the Clipboard.")]
		public void Cut()
		{
			try
			{
				// Uses InvokeMethod rather than GetProperty, and passes no arguments.
				if (IsConnected)
					this.msfControl.GetType().InvokeMember("Cut", 
						System.Reflection.BindingFlags.InvokeMethod, 
						null, 
						this.msfControl, 
						null);
			}
			catch (Exception ex)
			{
				Owner.MainModule.DoError(this, ex);
			}
		}
		
		///<summary>Transfers the contents of the Clipboard to an object.</summary>
		[Description("Transfers the contents of the Clipboard to an object.")]
		public void Paste()
		{
			try
			{
				// CanPaste can be read beforehand to learn whether the clipboard holds supported
				// data. Paste itself calls straight through to the control.
				if (IsConnected)
					this.msfControl.GetType().InvokeMember("Paste", 
						System.Reflection.BindingFlags.InvokeMethod, 
						null, 
						this.msfControl, 
						null);
			}
			catch (Exception ex)
			{
				Owner.MainModule.DoError(this, ex);
			}
		}

		#endregion Methods

		#region EventInvokers


		// IMSFormsTextBoxEvents Members
		
		void IMSFormsTextBoxEvents.BeforeDragOver(
			object cancel,
			object data,
			float x,
			float y,
			ObroVik.MSO.ADXDragState dragState,
			object effect,
			short shift)
		{
			// Nothing is raised when no handler is subscribed.
			if (BeforeDragOver != null)
			{
				try
				{
					// Handler exceptions are wrapped and sent to the error handler, so they never
					// leave this COM event callback.
					BeforeDragOver(this, cancel, data, x, y, dragState, effect, shift);
				}
				catch (Exception ex)
				{
					// The exception is wrapped with ADXExternalException before reporting, unlike
					// property errors, which are reported unwrapped.
					Owner.MainModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
				}
			}
		}

		/// <summary>
		/// Forwards the seven COM arguments after the sender, in the order they were received.
		/// </summary>
		void IMSFormsTextBoxEvents.BeforeDropOrPaste(
			object cancel,
			ObroVik.MSO.ADXAction action,
			object data,
			float x,
			float y,
			object effect,
			short shift)
		{
			if (BeforeDropOrPaste != null)
			{
				try
				{
					// Any handler exception is wrapped and reported below. It never propagates
					// back to the COM caller.
					BeforeDropOrPaste(this, cancel, action, data, x, y, effect, shift);
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
				}
			}
		}

		void IMSFormsTextBoxEvents.Change()
		{
			if (Change != null)
			{
				try
				{
					// The COM event carries no arguments, so EventArgs.Empty is passed.
					Change(this, System.EventArgs.Empty);
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
				}
			}
		}

		/// <summary>
		/// cancel is passed on as the object received from COM, without any conversion.
		/// </summary>
		void IMSFormsTextBoxEvents.DblClick(
			object cancel)
		{
			if (DblClick != null)
			{
				try
				{
					DblClick(this, cancel);
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
				}
			}
		}

		/// <summary>
		/// Raised with EventArgs.Empty. This and Change are the two events declared as plain
		/// System.EventHandler.
		/// </summary>
		void IMSFormsTextBoxEvents.DropButtonClick()
		{
			if (DropButtonClick != null)
			{
				try
				{
					DropButtonClick(this, System.EventArgs.Empty);
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
				}
			}
		}

		void IMSFormsTextBoxEvents.Error(
			short number,
			object description,
			long sCode,
			string source,
			string helpFile,
			long helpContext,
			object cancelDisplay)
		{
			if (Error != null)
			{
				try
				{
					// The COM arguments are forwarded unchanged. Cancel-style arguments stay as
					// the objects received from COM.
					Error(this, number, description, sCode, source, helpFile, helpContext, cancelDisplay);
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
				}
			}
		}

		/// <summary>
		/// keyCode stays an object and shift stays a short. Neither is converted to Windows Forms
		/// Keys values.
		/// </summary>
		void IMSFormsTextBoxEvents.KeyDown(
			object keyCode,
			short shift)
		{
			if (KeyDown != null)
			{
				try
				{
					KeyDown(this, keyCode, shift);
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
				}
			}
		}

		/// <summary>
		/// keyAscii is forwarded as the object received, with no conversion to char.
		/// </summary>
		void IMSFormsTextBoxEvents.KeyPress(
			object keyAscii)
		{
			if (KeyPress != null)
			{
				try
				{
					KeyPress(this, keyAscii);
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
				}
			}
		}

		/// <summary>
		/// Mirrors KeyDown, passing keyCode and shift unchanged.
		/// </summary>
		void IMSFormsTextBoxEvents.KeyUp(
			object keyCode,
			short shift)
		{
			if (KeyUp != null)
			{
				try
				{
					KeyUp(this, keyCode, shift);
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
				}
			}
		}

		/// <summary>
		/// The button, shift and float coordinates are passed through unchanged, in the order
		/// button, shift, x, y.
		/// </summary>
		void IMSFormsTextBoxEvents.MouseDown(
			short button,
			short shift,
			float x,
			float y)
		{
			// When several handlers are subscribed, they run in subscription order. If one throws,
			// the later ones are skipped and only that exception is reported.
			if (MouseDown != null)
			{
				try
				{
					MouseDown(this, button, shift, x, y);
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
				}
			}
		}

		void IMSFormsTextBoxEvents.MouseMove(
			short button,
			short shift,
			float x,
			float y)
		{
			// Same forwarding as MouseDown, with no filtering or conversion of the coordinates.
			if (MouseMove != null)
			{
				try
				{
					MouseMove(this, button, shift, x, y);
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
				}
			}
		}

		void IMSFormsTextBoxEvents.MouseUp(
			short button,
			short shift,
			float x,
			float y)
		{
			// Same forwarding as MouseDown. A handler exception is wrapped and reported, then the
			// callback returns normally.
			if (MouseUp != null)
			{
				try
				{
					MouseUp(this, button, shift, x, y);
				}
				catch (Exception ex)
				{
					Owner.MainModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(ex));
				}
			}
		}

		#endregion EventInvokers

		#endregion ADXMSFormsTextBox
	}
}
