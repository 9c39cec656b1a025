/*
 * Wraps a native Microsoft Forms scroll bar as a component. Property reads and writes are
 * forwarded by late-bound reflection to msfControl, and the control's events are relayed to .NET
 * subscribers. Each accessor checks IsConnected first, so a wrapper that is not connected reads
 * back fixed defaults and drops writes. Errors from property access go to Owner.MainModule.DoError
 * unwrapped. Exceptions thrown by event subscribers are passed through ADXExternalException.Wrap
 * first. The overrides GetGUID, GetVersionIndependentProgID and ControlType return fixed
 * identifiers for the native scroll bar.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using ObroVik.MSO;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	/// <summary>
	///   Represents the Add-in Express Microsoft Forms 2.0 <b>ScrollBar</b> control.
	/// </summary>
	[ ToolboxItem(false)]
	[ Designer("ObroVik.Design.ADXMSFormsControlDesigner, ObroVik.Design.2005") ]
	[ ToolboxBitmap(typeof(ObroVik.MSO.ADXMSFormsScrollBar), "MSFScrollBar.bmp") ]
	[ Guid("8E2A6489-1502-42c8-A335-A06FE23EEFBC"), ClassInterface(ClassInterfaceType.None) ]
	public sealed class ADXMSFormsScrollBar : ObroVik.MSO.ADXMSFormsControl, IMSFormsScrollBarEvents
	{
		/// <summary>
		/// Designer container created in InitializeComponent; nothing else in this class adds to it
		/// or reads it.
		/// </summary>
		private System.ComponentModel.Container components;
		/// <summary>
		/// Set by the first Dispose call made with disposing true, so the guarded block runs at
		/// most once. A call with disposing false leaves it unchanged.
		/// </summary>
		private bool disposed;

		#region ADXMSFormsScrollBar events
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
		///   Occurs when the scroll box is repositioned.
		/// </summary>
		[ Category("Control"), Description("Occurs when the scroll box is repositioned.") ]
		public event System.EventHandler Scroll;
		#endregion

		#region Constructors and destructors
		/// <param name="container">The container of the component.</param>
		public ADXMSFormsScrollBar(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			// The container must be non-null, because container.Add runs before
			// InitializeComponent and would throw before the components field is created.
			InitializeComponent();
		}

		/// <summary>
		/// Used when no designer container owns the component, so the control is not registered
		/// anywhere and only the components container is created.
		/// </summary>
		public ADXMSFormsScrollBar()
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
			// The flag is set only on the disposing path, which keeps this block from running
			// again on repeated explicit Dispose calls.
			if (disposing && !disposed)
			{
				disposed = true;
			}
			// Base cleanup is reached on every call, including repeated ones and those with
			// disposing false, whatever the disposed flag says.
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
		/// <summary>
		/// GetGUID returns the event interface identifier of the native Forms scroll bar control.
		/// This is a different GUID from the one in the Guid attribute on this class, which
		/// identifies the wrapper itself for COM.
		/// </summary>
		internal override string GetGUID()
		{
			return "7B020EC2-AF6C-11CE-9F46-00AA00574A4F";
		}

        /// <summary>
        ///   Returns a String that identifies the version-independent programmatic identifier (ProgID) for the development tool-generated 
        ///   control wrapper that is mapped to the license key at design time.
        /// </summary>
		public override string GetVersionIndependentProgID()
		{
		  // Fixed ProgID with no version suffix, returned whether or not the wrapper is connected.
		  return "Forms.ScrollBar";
		}

		/// <summary>
		/// Hidden from the property grid; the getter returns a constant type tag that never depends
		/// on connection state.
		/// </summary>
		[Browsable(false)]
		[ System.ComponentModel.Description("") ]
		public override ADXNativeMSFControl ControlType
		{
			get { return ADXNativeMSFControl.msfScrollBar; }
		}
		#endregion

		#region Properties

        /// <summary>
        /// Hidden from both the grid and designer serialization, so the value exists only inside
        /// the connected native control and is not written into generated form code.
        /// </summary>
        [ Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), System.ComponentModel.Description("Specifies the delay for the SpinUp, SpinDown, and Change events on a SpinButton or ScrollBar.") ]  
		public int Delay
		{
			get
			{
				try
				{
					// InvokeMember resolves the property by name on the native object at run time.
					// Convert.ToInt32 rounds a fractional result to the nearest even integer (for
					// example, 2.5 becomes 2) and turns null into 0.
					if (this.IsConnected)
						return Convert.ToInt32(msfControl.GetType().InvokeMember("Delay", System.Reflection.BindingFlags.GetProperty, 
							null, msfControl, null));
				}
				catch (Exception ex)
				{
					// Read errors are reported unwrapped, unlike the event-handler errors below,
					// and execution then falls through to the default.
					this.Owner.MainModule.DoError(this, ex);
				}
				// Reached when disconnected or after a reported failure, so a caller cannot tell a
				// real 0 from an unavailable control.
				return 0;
			}
			set
			{
				try
				{
					// When disconnected, the assignment is dropped silently; no field keeps the
					// value for a later connection.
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
		/// Same connected-only pattern as Delay. The SpinButton wrapper has no counterpart to
		/// LargeChange, so this property is specific to the scroll bar.
		/// </summary>
		[ Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), System.ComponentModel.Description("Specifies the amount of movement that occurs when the user clicks between the scroll box and scroll arrow.") ]  
		public int LargeChange
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToInt32(msfControl.GetType().InvokeMember("LargeChange", System.Reflection.BindingFlags.GetProperty, 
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
						msfControl.GetType().InvokeMember("LargeChange", System.Reflection.BindingFlags.SetProperty, 
							null, msfControl, new object[]{value});      
  				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

        /// <summary>
        /// Min and Max are written independently and this wrapper never compares them; each
        /// assignment goes straight to the native property.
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

        [ Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        [ System.ComponentModel.Description("Specify the minimum acceptable value for the Value property of a ScrollBar or SpinButton.") ]  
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
					// The native value is converted to int and then cast to ADXMSFormsOrientation.
					// A C# enum cast does not validate, so a number outside the enum's members
					// still comes back without error.
					if (this.IsConnected)
						return (ADXMSFormsOrientation)Convert.ToInt32(msfControl.GetType().InvokeMember("Orientation", System.Reflection.BindingFlags.GetProperty, 
							null, msfControl, null));
				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
				// The fallback here is foOrientationVertical rather than the numeric zero used by
				// the integer properties.
				return ADXMSFormsOrientation.foOrientationVertical;
			}
			set
			{
				try
				{
					// The enum is boxed as ADXMSFormsOrientation, not converted to int before
					// being passed to InvokeMember.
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
        /// Only the scroll bar wrapper exposes this property; it follows the same read, fallback
        /// and drop-when-disconnected rules as the others.
        /// </summary>
        [ Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), System.ComponentModel.Description("Specifies whether the size of the scroll box is proportional to the scrolling region or fixed.") ]  
		public bool ProportionalThumb
		{
			get
			{
				try
				{
					// Convert.ToBoolean maps any nonzero numeric result to true, so -1 becomes
					// true, and it maps null to false.
					if (this.IsConnected)
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("ProportionalThumb", System.Reflection.BindingFlags.GetProperty, 
							null, msfControl, null));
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
						msfControl.GetType().InvokeMember("ProportionalThumb", System.Reflection.BindingFlags.SetProperty, 
							null, msfControl, new object[]{value});      
  				}
				catch (Exception ex)
				{
					this.Owner.MainModule.DoError(this, ex);
				}
			}
		}

        [ Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
        [ System.ComponentModel.Description("Specifies the amount of movement that occurs when the user clicks either scroll arrow in a ScrollBar or SpinButton.") ]  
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
        /// A fallback read of 0 can fall inside the Min to Max range and so look like a real scroll
        /// position.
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
					// The int is sent unchanged; no clamping to Min or Max happens in this
					// wrapper.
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

		#region IMSFormsScrollBarEvents Members
		/// <summary>
		/// Entry point for the native drag-over notification. Every argument, including the Cancel
		/// and Effect objects, is handed to subscribers as received, with this wrapper as sender.
		/// </summary>
		void IMSFormsScrollBarEvents.BeforeDragOver(object Cancel, object Data, Single x, Single y, ADXDragState DragState, object Effect, short Shift)
		{
			// With no subscribers, the notification is ignored and nothing is reported.
			if(this.BeforeDragOver != null)
			{
				try
				{
					this.BeforeDragOver(this, Cancel, Data, x, y, DragState, Effect, Shift);
				}
				catch(Exception ex)
				{
					// Subscriber exceptions go through ADXExternalException.Wrap before DoError,
					// so they reach it in a different form from the unwrapped property-access
					// errors.
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}

		void IMSFormsScrollBarEvents.BeforeDropOrPaste(object Cancel, ADXAction Action, object Data, Single x, Single y, object Effect, short Shift)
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

		/// <summary>
		/// Parameterless notifications such as Change and Scroll are raised as standard
		/// EventHandler calls with EventArgs.Empty.
		/// </summary>
		void IMSFormsScrollBarEvents.Change()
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
		/// SCode and HelpContext are 64-bit long values here and are forwarded unchanged, along
		/// with the object-typed Description and CancelDisplay.
		/// </summary>
		void IMSFormsScrollBarEvents.Error(short Number, object Description, long SCode, string Source, string HelpFile, long HelpContext, object CancelDisplay)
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
		/// KeyCode stays an object all the way to subscribers; no conversion to a key type happens
		/// in this wrapper.
		/// </summary>
		void IMSFormsScrollBarEvents.KeyDown(object KeyCode, short Shift)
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
		/// KeyAscii is passed on as the same object reference the native event supplied.
		/// </summary>
		void IMSFormsScrollBarEvents.KeyPress(object KeyAscii)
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

		void IMSFormsScrollBarEvents.KeyUp(object KeyCode, short Shift)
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
		/// Raised separately from Change; subscribers who need the new position read Value, which
		/// goes back through the connected-only getter.
		/// </summary>
		void IMSFormsScrollBarEvents.Scroll()
		{
			if(this.Scroll != null)
			{
				try
				{
					this.Scroll(this, EventArgs.Empty);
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
