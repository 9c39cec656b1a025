/*
 * Wraps a native Microsoft Forms spin button, exposing its numeric settings through late-bound
 * reflection and relaying its notifications, including the two arrow clicks, as .NET events. Every
 * property accessor touches msfControl only while IsConnected is true. Otherwise reads return
 * fixed defaults and writes are discarded. Property-access failures are handed to
 * Owner.MainModule.DoError as raised, while exceptions from event subscribers are wrapped with
 * ADXExternalException.Wrap before reporting. Unlike the scroll bar wrapper, this class has no
 * LargeChange or ProportionalThumb property and adds SpinUp and SpinDown events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using ObroVik.MSO;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	/// <summary>
	///   Represents the Add-in Express Microsoft Forms 2.0 <b>SpinButton</b> control.
	/// </summary>
	[ ToolboxItem(false)]
	[ Designer("ObroVik.Design.ADXMSFormsControlDesigner, ObroVik.Design.2005") ]
	[ ToolboxBitmap(typeof(ObroVik.MSO.ADXMSFormsSpinButton), "MSFSpinButton.bmp") ]
	[ Guid("E59C3FFE-54BF-4f21-A830-9A4922632703"), ClassInterface(ClassInterfaceType.None) ]
	public sealed class ADXMSFormsSpinButton : ObroVik.MSO.ADXMSFormsControl, IMSFormsSpinButtonEvents
	{
		/// <summary>
		/// Designer container built in InitializeComponent; no other member of this class uses it.
		/// </summary>
		private System.ComponentModel.Container components;
		/// <summary>
		/// Becomes true on the first disposing call and blocks the guarded branch from running
		/// again. The finalizer path never sets it.
		/// </summary>
		private bool disposed;

		#region Events
		/// <summary>
		///   Occurs when a drag-and-drop operation is in progress.
		/// </summary>
		[ Category("Control"), Description("Occurs when a drag-and-drop operation is in progress.") ]
		public event ObroVik.MSO.ADXMsfBeforeDragOver_EventHandler BeforeDragOver;
		/// <summary>
		///   Occurs when the user is about to drop or paste data onto an object.
		/// </summary>
		[ Category("Control"), Description("Occurs when the user is about to drop or paste data onto an object.") ]
		public event ObroVik.MSO.ADXMsfBeforeDropOrPaste_EventHandler BeforeDropOrPaste;
		/// <summary>
		///   Occurs when the Value property changes.
		/// </summary>
		[ Category("Control"), Description("Occurs when the Value property changes.") ]
		public event System.EventHandler Change;
		/// <summary>
		///   Occurs when a control detects an error and cannot return the error information to a calling program.
		/// </summary>
		[ Category("Control"), Description("Occurs when a control detects an error and cannot return the error information to a calling program.") ]
		public event ObroVik.MSO.ADXMsfError_EventHandler Error;
		/// <summary>
		///   Occurs when the user presses a key.
		/// </summary>
		[ Category("Control"), Description("Occurs when the user presses a key.") ]
		public event ObroVik.MSO.ADXMsfKeyDown_EventHandler KeyDown;
		/// <summary>
		///   Occurs when the user presses an ANSI key.
		/// </summary>
		[ Category("Control"), Description("Occurs when the user presses an ANSI key.") ]
		public event ObroVik.MSO.ADXMsfKeyPress_EventHandler KeyPress;
		/// <summary>
		///   Occurs when the user releases a key.
		/// </summary>
		[ Category("Control"), Description("Occurs when the user releases a key.") ]
		public event ObroVik.MSO.ADXMsfKeyUp_EventHandler KeyUp;
		/// <summary>
		///   Occurs when the user clicks the upper or right spin-button arrow.
		/// </summary>
		[ Category("Control"), Description("Occurs when the user clicks the upper or right spin-button arrow.") ]
		public event System.EventHandler SpinUp;
		/// <summary>
		///   Occurs when the user clicks the lower or left spin-button arrow.
		/// </summary>
		[ Category("Control"), Description("Occurs when the user clicks the lower or left spin-button arrow.") ]
		public event System.EventHandler SpinDown;
		#endregion

		#region Constructors and destructors
		/// <param name="container">The container of the component.</param>
		public ADXMSFormsSpinButton(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			// The container argument must not be null, since Add is called on it before any
			// initialization.
			InitializeComponent();
		}

		/// <summary>
		/// Constructor for code that creates the component without a container; no registration
		/// happens.
		/// </summary>
		public ADXMSFormsSpinButton()
		{
			///
			/// This call is required by the Windows.Forms Designer.
			///
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only an explicit dispose with disposing true flips the flag, and later calls skip
			// this branch.
			if (disposing && !disposed)
			{
				disposed = true;
			}
			// The base implementation is called every time, including repeated calls and the
			// disposing false case.
			base.Dispose(disposing);
		}
		#endregion
  
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region Overriden members
		internal override string GetGUID()
		{
			// GetGUID returns the event interface ID of the native Forms spin button. It differs
			// from the Guid attribute on this class, which identifies the wrapper itself for COM.
			return "79176FB2-B7F2-11CE-97EF-00AA006D2776";
		}

        /// <summary>
        ///   Returns a String that identifies the version-independent programmatic identifier (ProgID) for the development tool-generated 
        ///   control wrapper that is mapped to the license key at design time.
        /// </summary>
		public override string GetVersionIndependentProgID()
		{
		  // Constant ProgID without a version number, independent of connection state.
		  return "Forms.SpinButton";
		}

		/// <summary>
		/// Not shown in the property grid; the getter is a constant tag and does not consult the
		/// native control.
		/// </summary>
		[Browsable(false)]
		[ System.ComponentModel.Description("") ]
		public override ADXNativeMSFControl ControlType
		{
			get { return ADXNativeMSFControl.msfSpinButton; }
		}
		#endregion

		#region Properties

        /// <summary>
        /// Not persisted by the designer, so any value set here lives only in the connected native
        /// control.
        /// </summary>
        [ Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), System.ComponentModel.Description("Specifies the delay for the SpinUp, SpinDown, and Change events on a SpinButton or ScrollBar.") ]  
		public int Delay
		{
			get
			{
				try
				{
					// InvokeMember looks the property up by name at run time. Convert.ToInt32
					// rounds fractions to the nearest even integer (3.5 becomes 4) and turns null
					// into 0.
					if (this.IsConnected)
						return Convert.ToInt32(msfControl.GetType().InvokeMember("Delay", System.Reflection.BindingFlags.GetProperty, 
							null, msfControl, null));
				}
				catch (Exception ex)
				{
					// The exception is reported as raised, without wrapping, and the getter then
					// returns its fallback.
					this.Owner.MainModule.DoError(this, ex);
				}
				// The same 0 is returned both when disconnected and after an error,
				// indistinguishable from a real zero delay.
				return 0;
			}
			set
			{
				try
				{
					// Writes made while disconnected are lost; nothing stores them for a later
					// connection.
					if (this.IsConnected)
						msfControl.GetType().InvokeMember("Delay", System.Reflection.BindingFlags.SetProperty, 
							null, msfControl, new object[]{value});      
  				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

        /// <summary>
        /// Max and Min are sent independently; the wrapper performs no check that one bounds the
        /// other.
        /// </summary>
        [ Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        [ System.ComponentModel.Description("Specify the maximum acceptable value for the Value property of a ScrollBar or SpinButton.") ]  
		public int Max
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToInt32(msfControl.GetType().InvokeMember("Max", System.Reflection.BindingFlags.GetProperty, 
							null, msfControl, null));
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				return 0;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						msfControl.GetType().InvokeMember("Max", System.Reflection.BindingFlags.SetProperty, 
							null, msfControl, new object[]{value});      
  				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

        /// <summary>
        /// Shares the 0 fallback with Max, so a disconnected control reports an empty range of 0 to
        /// 0.
        /// </summary>
        [ Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), System.ComponentModel.Description("Specify the minimum acceptable value for the Value property of a ScrollBar or SpinButton.") ]  
		public int Min
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToInt32(msfControl.GetType().InvokeMember("Min", System.Reflection.BindingFlags.GetProperty, 
							null, msfControl, null));
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				return 0;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						msfControl.GetType().InvokeMember("Min", System.Reflection.BindingFlags.SetProperty, 
							null, msfControl, new object[]{value});      
  				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

        [ Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), System.ComponentModel.Description("Specifies whether the SpinButton or ScrollBar is oriented vertically or horizontally.") ]  
		public ADXMSFormsOrientation Orientation
		{
			get
			{
				try
				{
					// The integer result is cast to ADXMSFormsOrientation without validation, so
					// an unexpected number is returned as an unnamed enum value.
					if (this.IsConnected)
						return (ADXMSFormsOrientation)Convert.ToInt32(msfControl.GetType().InvokeMember("Orientation", System.Reflection.BindingFlags.GetProperty, 
							null, msfControl, null));
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				// The fallback is foOrientationVertical rather than a numeric zero.
				return ADXMSFormsOrientation.foOrientationVertical;
			}
			set
			{
				try
				{
					// The enum is passed boxed as its own type, not as an int.
					if (this.IsConnected)
						msfControl.GetType().InvokeMember("Orientation", System.Reflection.BindingFlags.SetProperty, 
							null, msfControl, new object[]{value});      
  				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

        /// <summary>
        /// The step applied per arrow click lives in the native control; this getter only reads it
        /// through the connected-only path.
        /// </summary>
        [ Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), System.ComponentModel.Description("Specifies the amount of movement that occurs when the user clicks either scroll arrow in a ScrollBar or SpinButton.") ]  
		public int SmallChange
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToInt32(msfControl.GetType().InvokeMember("SmallChange", System.Reflection.BindingFlags.GetProperty, 
							null, msfControl, null));
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				return 0;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						msfControl.GetType().InvokeMember("SmallChange", System.Reflection.BindingFlags.SetProperty, 
							null, msfControl, new object[]{value});      
  				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

        /// <summary>
        /// A fallback read of 0 is reported as though it were a valid spin value.
        /// </summary>
        [ Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), System.ComponentModel.Description("Specifies the state or content of the control.") ]  
		public int Value
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToInt32(msfControl.GetType().InvokeMember("Value", System.Reflection.BindingFlags.GetProperty, 
							null, msfControl, null));
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				return 0;
			}
			set
			{
				try
				{
					// The int is forwarded unchanged, with no clamping to Min or Max here.
					if (this.IsConnected)
						msfControl.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, 
							null, msfControl, new object[]{value});      
  				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}
		#endregion

		#region IMSFormsSpinButtonEvents Members
		/// <summary>
		/// Native drag-over notification; Cancel, Effect and the other arguments reach subscribers
		/// exactly as received, with this wrapper as sender.
		/// </summary>
		void IMSFormsSpinButtonEvents.BeforeDragOver(object Cancel, object Data, Single x, Single y, ADXDragState DragState, object Effect, short Shift)
		{
			// Without subscribers the notification is dropped and nothing is reported.
			if(this.BeforeDragOver != null)
			{
				try
				{
					this.BeforeDragOver(this, Cancel, Data, x, y, DragState, Effect, Shift);
				}
				catch(Exception ex)
				{
					// Handler exceptions are wrapped by ADXExternalException.Wrap before DoError,
					// which separates them from the unwrapped errors raised by property access.
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		void IMSFormsSpinButtonEvents.BeforeDropOrPaste(object Cancel, ADXAction Action, object Data, Single x, Single y, object Effect, short Shift)
		{
			if(this.BeforeDropOrPaste != null)
			{
				try
				{
					this.BeforeDropOrPaste(this, Cancel, Action, Data, x, y, Effect, Shift);
				}
				catch(Exception ex)
				{
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		void IMSFormsSpinButtonEvents.Change()
		{
			if(this.Change != null)
			{
				try
				{
					this.Change(this, EventArgs.Empty);
				}
				catch(Exception ex)
				{
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		/// <summary>
		/// The long SCode and HelpContext values and the object-typed Description and CancelDisplay
		/// are forwarded unchanged.
		/// </summary>
		void IMSFormsSpinButtonEvents.Error(short Number, object Description, long SCode, string Source, string HelpFile, long HelpContext, object CancelDisplay)
		{
			if(this.Error != null)
			{
				try
				{
					this.Error(this, Number, Description, SCode, Source, HelpFile, HelpContext, CancelDisplay);
				}
				catch(Exception ex)
				{
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		/// <summary>
		/// KeyCode is delivered as an object; no key-type conversion is done here.
		/// </summary>
		void IMSFormsSpinButtonEvents.KeyDown(object KeyCode, short Shift)
		{
			if(this.KeyDown != null)
			{
				try
				{
					this.KeyDown(this, KeyCode, Shift);
				}
				catch(Exception ex)
				{
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		/// <summary>
		/// Subscribers receive the same KeyAscii object that the native event passed in.
		/// </summary>
		void IMSFormsSpinButtonEvents.KeyPress(object KeyAscii)
		{
			if(this.KeyPress != null)
			{
				try
				{
					this.KeyPress(this, KeyAscii);
				}
				catch(Exception ex)
				{
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		void IMSFormsSpinButtonEvents.KeyUp(object KeyCode, short Shift)
		{
			if(this.KeyUp != null)
			{
				try
				{
					this.KeyUp(this, KeyCode, Shift);
				}
				catch(Exception ex)
				{
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		/// <summary>
		/// Each arrow click arrives as a parameterless call and is raised with EventArgs.Empty;
		/// subscribers read Value to see the result.
		/// </summary>
		void IMSFormsSpinButtonEvents.SpinUp()
		{
			if(this.SpinUp != null)
			{
				try
				{
					this.SpinUp(this, EventArgs.Empty);
				}
				catch(Exception ex)
				{
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		/// <summary>
		/// Mirrors SpinUp for the lower or left arrow, with the same subscriber check and wrapped
		/// error reporting.
		/// </summary>
		void IMSFormsSpinButtonEvents.SpinDown()
		{
			if(this.SpinDown != null)
			{
				try
				{
					this.SpinDown(this, EventArgs.Empty);
				}
				catch(Exception ex)
				{
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}
		#endregion
	}
}
