using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Reflection;
using ObroVik.MSO;

namespace ObroVik.MSO
{
	/// <summary>
    /// Encapsulates the actual MSForms ComboBox control. 
	/// <para>Represents the ComboBox control on an Add-in Express Office Control Collection Designer.</para>
	/// <para>Add-in Express Add-in Module Designer is the Microsoft Excel/Outlook equivalent of Microsoft Visual Studio's Form Designer. When the Microsoft Excel/Outlook Designer is active, the Toolbox is dynamically populated with controls that can be dropped onto it.
	/// These controls derive from the VBA extensibility library. The ComboBox control is a combo box with an optional drop-down list from which a user selects an item.</para>
	/// </summary>
	/// <example>The following example demonstrates the ComboBox control on a Microsoft Excel Add-in Module Designer.
	/// <para></para>
    /// <img alt="MSForms ComboBox Control" src="../Screenshots/xcMSForms/xfMSFormsControl.ComboBox.png" />
	/// <code>
	/// private void adxMSFormsComboBox1_BeforeDragOver(bool Cancel, IMSData Data, float X, float Y, ADXDragState dragState, IMSReturnEffect Effect, short Shift)
	/// {
	///		MessageBox.Show("BeforeDragOver fired!");
	/// }
	/// </code>
	/// </example>
	[Guid("C7CD6FE3-201F-4966-9DD5-15ABEBA0B6DE")]
	[ToolboxItem(false)]
	[Designer("ObroVik.Design.ADXMSFormsControlDesigner, ObroVik.Design.2005")]
	[ClassInterface(ClassInterfaceType.None)]
	[ToolboxBitmap(typeof(ADXMSFormsComboBox), "MSFComboBox.bmp")]
	public sealed class ADXMSFormsComboBox : ADXMSFormsControl, IMSFormsComboBoxEvents
	{
		private System.ComponentModel.Container components = null;   
		private bool disposed = false;

		#region Events
		/// <summary>
		/// Occurs when a drag-and-drop operation is in progress.
		/// </summary>
		[Description("Occurs when a drag-and-drop operation is in progress.")]
		[Category("Control")]
		public event ADXMsfBeforeDragOver_EventHandler BeforeDragOver;

		/// <summary>
		/// Occurs when the user is about to drop or paste data onto an object.
		/// </summary>
		[Description("Occurs when the user is about to drop or paste data onto an object.")]
		[Category("Control")]
		public event ADXMsfBeforeDropOrPaste_EventHandler BeforeDropOrPaste;

		/// <summary>
		/// Occurs when the Value property changes.
		/// </summary>
		[Description("Occurs when the Value property changes.")]
		[Category("Control")]
		public event EventHandler Change;

		/// <summary>
		/// Occurs when the user clicks the control with the mouse.
		/// </summary>
		[Category("Control")]
		[Description("Occurs when the user clicks the control with the mouse.")]
		public new event EventHandler Click;

		/// <summary>
		/// Occurs when the user points to an object and then clicks a mouse button twice.
		/// </summary>
		[Category("Control")]
		[Description("Occurs when the user points to an object and then clicks a mouse button twice.")]
		public new event ADXMsfDblClick_EventHandler DblClick;

		/// <summary>
		/// Occurs whenever the drop-down list appears or disappears.
		/// </summary>
		[Category("Control")]
		[Description("Occurs whenever the drop-down list appears or disappears.")]
		public event EventHandler DropButtonClick;

		/// <summary>
		/// Occurs when a control detects an error and cannot return the error information to a calling program.
		/// </summary>
		[Description("Occurs when a control detects an error and cannot return the error information to a calling program.")]
		[Category("Control")]
		public event ADXMsfError_EventHandler Error;

		/// <summary>
		/// Occurs when the user presses a key.
		/// </summary>
		[Category("Control")]
		[Description("Occurs when the user presses a key.")]
		public new event ADXMsfKeyDown_EventHandler KeyDown;

		/// <summary>
		/// Occurs when the user presses an ANSI key.
		/// </summary>
		[Category("Control")]
		[Description("Occurs when the user presses an ANSI key.")]
		public new event ADXMsfKeyPress_EventHandler KeyPress;

		/// <summary>
		/// Occurs when the user releases a key.
		/// </summary>
		[Category("Control")]
		[Description("Occurs when the user releases a key.")]
		public new event ADXMsfKeyUp_EventHandler KeyUp;

		/// <summary>
		/// Occurs when the user presses the mouse button.
		/// </summary>
		[Category("Control")]
		[Description("Occurs when the user presses the mouse button.")]
		public new event ADXMsfMouseDown_EventHandler MouseDown;

		/// <summary>
		/// Occurs when the user moves the mouse.
		/// </summary>
		[Category("Control")]
		[Description("Occurs when the user moves the mouse.")]
		public new event ADXMsfMouseMove_EventHandler MouseMove;

		/// <summary>
		/// Occurs when the user releases the mouse button.
		/// </summary>
		[Category("Control")]
		[Description("Occurs when the user releases the mouse button.")]
		public new event ADXMsfMouseUp_EventHandler MouseUp;

		#endregion
		#region CTORs

        /// <exclude/>
		public ADXMSFormsComboBox()
		{
			// InitializeComponent creates the components container that this class holds.
			InitializeComponent();
		}

        /// <exclude/>
		public ADXMSFormsComboBox(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
		}
		#endregion
		#region Component Designer generated code
		/// <exclude/>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (!this.disposed)
				{
					disposed = true;
				}
			}
			// The base Dispose runs on every call, whether disposing or not.
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

        /// <exclude/>
		internal override string GetGUID()
		{
			// This event interface identifier goes with the ProgID below. Both must name the same
			// control type.
			return "8BD21D32-EC42-11CE-9E0D-00AA006002F3";
		}

        /// <exclude/>
		public override string GetVersionIndependentProgID()
		{
			// This version-independent ProgID is given without a version suffix.
			return "Forms.ComboBox";
		}

        /// <exclude/>
		[Browsable(false)]
		[Description("")]
		public override ADXNativeMSFControl ControlType
		{
			// This member returns a fixed value, always the combo box kind.
			get { return ADXNativeMSFControl.msfComboBox; }
		}

        /// <exclude/>
		internal override void OnConnection(bool connected)
		{
		}
		#endregion
		#region Event Handlers
		private void ItemInsertComplete(int index, string value)
		{
		}

		private void ItemRemoveComplete(int index)
		{
		}

		#endregion
		#region Properties

		/// <summary>
		/// Specifies whether an object automatically resizes to display its entire contents. 
		/// </summary>
		[Description("Specifies whether an object automatically resizes to display its entire contents.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool AutoSize
		{
			get
			{
				try
				{
					// Every member follows the same rule. It talks to the control only while it is
					// connected, sends any failure to the owning module's DoError instead of
					// throwing, and falls back to a fixed value. Callers therefore cannot tell a
					// real false from a disconnected or failed read.
					if (IsConnected)
					{
						// The call is late bound by name, so a misspelt member name fails only at
						// run time. That failure then reaches DoError like any other error.
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("AutoSize", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					// Failures are reported through the owner's main module, so Owner must be set
					// whenever a failure can happen.
					Owner.MainModule.DoError(this, exc);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("AutoSize", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies whether an automatic tab occurs when a user enters the maximum allowable number of characters into a TextBox or the text box portion of a ComboBox.
		/// </summary>
		[Description("Specifies whether an automatic tab occurs when a user enters the maximum allowable number of characters into a TextBox or the text box portion of a ComboBox.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AutoTab
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("AutoTab", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("AutoTab", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies whether a word or a character is the basic unit used to extend a selection.
		/// </summary>
		[Description("Specifies whether a word or a character is the basic unit used to extend a selection.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AutoWordSelect
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("AutoWordSelect", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("AutoWordSelect", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Returns or sets the background style for an object. 
		/// </summary>
		[Description("Returns or sets the background style for an object.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsBackStyle BackStyle
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						// The late-bound result is converted to int and cast to the enum without a
						// range check. A number that has no named member comes through as an
						// unnamed enum value.
						return (ADXMSFormsBackStyle) Convert.ToInt32(msfControl.GetType().InvokeMember("BackStyle", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return ADXMSFormsBackStyle.fbsBackStyleTransparent;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						// The enum is passed boxed, and the late-bound call converts it to the
						// control's numeric type.
						msfControl.GetType().InvokeMember("BackStyle", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[]{value} );
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies the color of an object's border. 
		/// </summary>
		[Description("Specifies the color of an object's border.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color BorderColor
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						// The control stores a Win32 colour value, with red in the low byte. For
						// example, 255 becomes pure red and 0xFF0000 becomes pure blue.
						return ColorTranslator.FromWin32(Convert.ToInt32(msfControl.GetType().InvokeMember("BorderColor", System.Reflection.BindingFlags.GetProperty, null, msfControl, null)));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				// Silver is the fallback only when the box is disconnected or the read fails. It
				// is not read from the control.
				return Color.Silver;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						// The colour is converted back to the Win32 layout. Any alpha channel is
						// dropped in the process.
						msfControl.GetType().InvokeMember("BorderColor", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {ColorTranslator.ToWin32(value)});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// The property is obsolete. 
		/// </summary>
		[Description("The property is obsolete.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool BordersSuppress
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("BordersSuppress", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("BordersSuppress", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[]{value} );
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies the type of border used by the control.
		/// </summary>
		[Description("Specifies the type of border used by the control.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsBorderStyle BorderStyle
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return (ADXMSFormsBorderStyle) Convert.ToInt32(msfControl.GetType().InvokeMember("BorderStyle", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return ADXMSFormsBorderStyle.fbsBorderStyleNone;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("BorderStyle", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[]{value} );
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Identifies the source of data in a multicolumn ComboBox or ListBox. 
		/// </summary>
		[Description("Identifies the source of data in a multicolumn ComboBox or ListBox.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object BoundColumn
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						// The value is returned in whatever type the control uses, with no
						// conversion. The getter gives null when the box is disconnected or the
						// read fails.
						return msfControl.GetType().InvokeMember("BoundColumn", System.Reflection.BindingFlags.GetProperty, null, msfControl, null);
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return null;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("BoundColumn", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[]{value} );
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies whether the Clipboard contains data that the object supports.
		/// </summary>
		[Description("Specifies whether the Clipboard contains data that the object supports.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool CanPaste
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("CanPaste", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return false;
			}
		}

		/// <summary>
		/// Specifies the number of columns to display in a list box or combo box.
		/// </summary>
		[Description("Specifies the number of columns to display in a list box or combo box.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ColumnCount
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						// When the box is disconnected or the read fails, 0 is returned, which is
						// also a possible real value.
						return Convert.ToInt32(msfControl.GetType().InvokeMember("ColumnCount", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return 0;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("ColumnCount", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Displays a single row of column headings for list boxes, combo boxes, and objects that accept column headings.
		/// </summary>
		[Description("Displays a single row of column headings for list boxes, combo boxes, and objects that accept column headings.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ColumnHeads
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("ColumnHeads", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("ColumnHeads", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies the width of each column in a multicolumn combo box or list box.
		/// </summary>
		[Description("Specifies the width of each column in a multicolumn combo box or list box.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string ColumnWidths
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						// Convert.ToString turns a null from the control into an empty string, so
						// this getter does not return null.
						return Convert.ToString(msfControl.GetType().InvokeMember("ColumnWidths", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return string.Empty;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("ColumnWidths", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Retrieves the preferred horizontal position of the insertion point in a multiline TextBox or ComboBox.
		/// </summary>
		[Description("Retrieves the preferred horizontal position of the insertion point in a multiline TextBox or ComboBox.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int CurTargetX
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return Convert.ToInt32(msfControl.GetType().InvokeMember("CurTargetX", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return 0;
			}
		}

		/// <summary>
		/// The property is obsolete.
		/// </summary>
		[Description("The property is obsolete.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int CurTargetY
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return Convert.ToInt32(msfControl.GetType().InvokeMember("CurTargetY", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return 0;
			}
		}

		/// <summary>
		/// Specifies the current horizontal position of the insertion point in a multiline TextBox or ComboBox.
		/// </summary>
		[Description("Specifies the current horizontal position of the insertion point in a multiline TextBox or ComboBox.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int CurX
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return Convert.ToInt32(msfControl.GetType().InvokeMember("CurX", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return 0;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("CurX", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Returns a style that specifies the type of the MSForms control.
		/// </summary>
		[Description("Returns a style that specifies the type of the MSForms control.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsDisplayStyle DisplayStyle
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return (ADXMSFormsDisplayStyle) Convert.ToInt32(msfControl.GetType().InvokeMember("DisplayStyle", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				// The fallback is the enum's zero value, not a named choice.
				return default(ADXMSFormsDisplayStyle);
			}
		}

		/// <summary>
		/// Specifies whether the system enables the drag-and-drop feature for a TextBox or ComboBox.
		/// </summary>
		[Description("Specifies whether the system enables the drag-and-drop feature for a TextBox or ComboBox.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsDragBehavior DragBehavior
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return (ADXMSFormsDragBehavior) Convert.ToInt32(msfControl.GetType().InvokeMember("DragBehavior", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return ADXMSFormsDragBehavior.fdbDragBehaviorDisabled;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("DragBehavior", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies the symbol displayed on the drop button in the ComboBox.
		/// </summary>
		[Description("Specifies the symbol displayed on the drop button in the ComboBox.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsDropButtonStyle DropButtonStyle
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return (ADXMSFormsDropButtonStyle) Convert.ToInt32(msfControl.GetType().InvokeMember("DropButtonStyle", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return ADXMSFormsDropButtonStyle.fdbsDropButtonStylePlain;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("DropButtonStyle", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[]{value} );
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies the selection behavior when entering a TextBox or ComboBox.
		/// </summary>
		[Description("Specifies the selection behavior when entering a TextBox or ComboBox.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsEnterFieldBehavior EnterFieldBehavior
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return (ADXMSFormsEnterFieldBehavior) Convert.ToInt32(msfControl.GetType().InvokeMember("EnterFieldBehavior", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return ADXMSFormsEnterFieldBehavior.fefbEnterFieldBehaviorSelectAll;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("EnterFieldBehavior", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[]{value} );
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies the font to use in the control.
		/// </summary>
		[Description("Specifies the font to use in the control.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Font Font
		{
			get
			{
				try
				{
					if (IsConnected)
					{
                        // The control's font is read as a separate object. When it is null, or the
                        // box is not connected, the getter returns null, so callers must check for
                        // null before using the result.
                        object iFont = msfControl.GetType().InvokeMember("Font", System.Reflection.BindingFlags.GetProperty, null, msfControl, null);
                        if (iFont != null)
                        {
                            bool bold = Convert.ToBoolean(iFont.GetType().InvokeMember("Bold", System.Reflection.BindingFlags.GetProperty, null, iFont, null));
                            short charSet = Convert.ToInt16(iFont.GetType().InvokeMember("CharSet", System.Reflection.BindingFlags.GetProperty, null, iFont, null));
							bool italic = Convert.ToBoolean(iFont.GetType().InvokeMember("Italic", System.Reflection.BindingFlags.GetProperty, null, iFont, null));
                            string name = Convert.ToString(iFont.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, iFont, null));
                            decimal size = Convert.ToDecimal(iFont.GetType().InvokeMember("Size", System.Reflection.BindingFlags.GetProperty, null, iFont, null));
                            bool strikeTrough = Convert.ToBoolean(iFont.GetType().InvokeMember("Strikethrough", System.Reflection.BindingFlags.GetProperty, null, iFont, null));
							bool underline = Convert.ToBoolean(iFont.GetType().InvokeMember("Underline", System.Reflection.BindingFlags.GetProperty, null, iFont, null));

							// The four style flags are combined bit by bit. For example, bold plus
							// underline gives FontStyle.Bold | FontStyle.Underline, with Regular
							// as the zero base.
							FontStyle fs = FontStyle.Regular;
							if (bold)
							{
								fs |= FontStyle.Bold;
							}
							if (italic)
							{
								fs |= FontStyle.Italic;
							}
							if (strikeTrough)
							{
								fs |= FontStyle.Strikeout;
							}
							if (underline)
							{
								fs |= FontStyle.Underline;
							}

							// Each call builds a new Font from the control's current font object,
							// and the caller owns it. The size is read as points, so a reported
							// Size of 8.25 gives an 8.25-point Font. CharSet is
							// cut to a byte, so only values 0 to 255 pass through unchanged.
							return new Font(name, (float)size, fs, GraphicsUnit.Point, (byte)charSet);
						}
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return null;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
                        // The setter changes the font object the control already has instead of
                        // creating one. Only attributes the Font type exposes are copied. A null
                        // value throws at value.Name, and the catch below reports that to the
                        // module.
                        object iFont = msfControl.GetType().InvokeMember("Font", System.Reflection.BindingFlags.GetProperty, null, msfControl, null);
                        if (iFont != null)
                        {
                            // Size is passed as the Font's float Size in its own unit. The getter
                            // reads the value back as points, so a round trip keeps the number
                            // only when the Font was made in points.
                            iFont.GetType().InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, iFont, new object[] { value.Name });
                            iFont.GetType().InvokeMember("Size", System.Reflection.BindingFlags.SetProperty, null, iFont, new object[] { value.Size });
                            // Weight is written before Bold, so the Bold write that follows
                            // decides the final weight.
                            iFont.GetType().InvokeMember("Weight", System.Reflection.BindingFlags.SetProperty, null, iFont, new object[] { 0 });
                            iFont.GetType().InvokeMember("Bold", System.Reflection.BindingFlags.SetProperty, null, iFont, new object[] { value.Bold });
                            iFont.GetType().InvokeMember("CharSet", System.Reflection.BindingFlags.SetProperty, null, iFont, new object[] { (short) value.GdiCharSet });
							iFont.GetType().InvokeMember("Italic", System.Reflection.BindingFlags.SetProperty, null, iFont, new object[] { value.Italic });
                            iFont.GetType().InvokeMember("Strikethrough", System.Reflection.BindingFlags.SetProperty, null, iFont, new object[] { value.Strikeout });
                            iFont.GetType().InvokeMember("Underline", System.Reflection.BindingFlags.SetProperty, null, iFont, new object[] { value.Underline });
							// The changed font object is assigned back to the control as the final
							// step, so that the control takes up all the attribute writes above in
							// one go.
							msfControl.GetType().InvokeMember("Font", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] { iFont });
						}
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies the visual attributes of text on a displayed MSForms control. 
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
					if (IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("FontBold", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("FontBold", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[]{value} );
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies the visual attributes of text on a displayed MSForms control. 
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
					if (IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("FontItalic", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("FontItalic", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[]{value} );
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies the name of the font used to display text.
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
					if (IsConnected)
					{
						return Convert.ToString(msfControl.GetType().InvokeMember("FontName", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return string.Empty;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("FontName", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[]{value} );
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies the font size for text displayed with an object. 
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
					if (IsConnected)
					{
						// The font size comes back as a decimal. When the box is disconnected or
						// the read fails, the fallback is 0.0.
						return Convert.ToDecimal(msfControl.GetType().InvokeMember("FontSize", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return 0.0m;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("FontSize", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[]{value} );
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies the visual attributes of text on a displayed MSForms control.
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
					if (IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("FontStrikethru", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("FontStrikethru", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[]{value} );
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies the visual attributes of text on a displayed MSForms control. 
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
					if (IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("FontUnderline", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("FontUnderline", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[]{value} );
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies the font weight of the text displayed by the control.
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
					if (IsConnected)
					{
						// This throws OverflowException when the control's value falls outside the
						// short range. That exception is reported like any other failure, and 0 is
						// returned.
						return Convert.ToInt16(msfControl.GetType().InvokeMember("FontWeight", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return 0;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("FontWeight", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[]{value} );
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies whether selected text remains highlighted when a control does not have the focus.
		/// </summary>
		[Description("Specifies whether selected text remains highlighted when a control does not have the focus.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HideSelection
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("HideSelection", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("HideSelection", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies the default run time mode of the Input Method Editor (IME) for the control.
		/// </summary>
		[Description("Specifies the default run time mode of the Input Method Editor (IME) for the control.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsIMEMode IMEMode
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return (ADXMSFormsIMEMode) Convert.ToInt32(msfControl.GetType().InvokeMember("IMEMode", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return ADXMSFormsIMEMode.fimIMEModeNoControl;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("IMEMode", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[]{value} );
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Returns the number of text lines in a TextBox or ComboBox.
		/// </summary>
		[Description("Returns the number of text lines in a TextBox or ComboBox.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int LineCount
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return Convert.ToInt32(msfControl.GetType().InvokeMember("LineCount", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return 0;
			}
		}

		/// <summary>
		/// Returns the number of list entries in a control. 
		/// </summary>
		[Description("Returns the number of list entries in a control.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ListCount
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						// The count is 0 when the box is disconnected or the read fails, so it
						// cannot be told apart from an empty list.
						return Convert.ToInt32(msfControl.GetType().InvokeMember("ListCount", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return 0;
			}
		}

		/// <summary>
		/// The property is deprecated. 
		/// </summary>
		[Description("The property is deprecated.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object ListCursor
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return msfControl.GetType().InvokeMember("ListCursor", System.Reflection.BindingFlags.GetProperty, null, msfControl, null);
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return null;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("ListCursor", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Identifies the currently selected item in a ListBox or ComboBox. 
		/// </summary>
		[Description("Identifies the currently selected item in a ListBox or ComboBox.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ListIndex
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return Convert.ToInt32(msfControl.GetType().InvokeMember("ListIndex", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				// The fallback is -1, not 0, so a failed or disconnected read cannot look like the
				// first row being selected.
				return -1;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("ListIndex", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies the maximum number of rows to display in the list. 
		/// </summary>
		[Description("Specifies the maximum number of rows to display in the list.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ListRows
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return Convert.ToInt32(msfControl.GetType().InvokeMember("ListRows", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return 0;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("ListRows", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies the visual appearance of the list in a ListBox or ComboBox.
		/// </summary>
		[Description("Specifies the visual appearance of the list in a ListBox or ComboBox.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsListStyle ListStyle
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return (ADXMSFormsListStyle) Convert.ToInt32(msfControl.GetType().InvokeMember("ListStyle", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return ADXMSFormsListStyle.flsListStylePlain;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("ListStyle", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[]{value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies the width of the list in the ComboBox.
		/// </summary>
		[Description("Specifies the width of the list in the ComboBox.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object ListWidth
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return msfControl.GetType().InvokeMember("ListWidth", System.Reflection.BindingFlags.GetProperty, null, msfControl, null);
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return null;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("ListWidth", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies whether a control can be edited. 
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
					if (IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("Locked", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("Locked", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Returns or sets a value indicating how a ListBox or ComboBox searches its list as the user types. 
		/// </summary>
		[Description("Returns or sets a value indicating how a ListBox or ComboBox searches its list as the user types.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsMatchEntry MatchEntry
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return (ADXMSFormsMatchEntry) Convert.ToInt32(msfControl.GetType().InvokeMember("MatchEntry", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return ADXMSFormsMatchEntry.fmeMatchEntryFirstLetter;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("MatchEntry", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Indicates whether the text that a user has typed into a combo box matches any of the entries in the list. 
		/// </summary>
		[Description("Indicates whether the text that a user has typed into a combo box matches any of the entries in the list.")]
		[Browsable(false)]
		public bool MatchFound
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("MatchFound", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return false;
			}
		}

		/// <summary>
		/// Specifies whether a value entered in the text portion of a ComboBox must match an entry in the existing list portion of the control.
		/// </summary>
		[Description("Specifies whether a value entered in the text portion of a ComboBox must match an entry in the existing list portion of the control.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool MatchRequired
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("MatchRequired", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("MatchRequired", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies the maximum number of characters a user can enter in a TextBox or ComboBox.
		/// </summary>
		[Description("Specifies the maximum number of characters a user can enter in a TextBox or ComboBox.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int MaxLength
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return Convert.ToInt32(msfControl.GetType().InvokeMember("MaxLength", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return 0;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("MaxLength", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies whether the user can select a line of text by clicking in the region to the left of the text.
		/// </summary>
		[Description("Specifies whether the user can select a line of text by clicking in the region to the left of the text.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SelectionMargin
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("SelectionMargin", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return false;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("SelectionMargin", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// The number of characters selected in a text box or the text portion of a combo box.
		/// </summary>
		[Description("The number of characters selected in a text box or the text portion of a combo box.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelLength
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return Convert.ToInt32(msfControl.GetType().InvokeMember("SelLength", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return 0;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("SelLength", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Indicates the starting point of selected text, or the insertion point if no text is selected.
		/// </summary>
		[Description("Indicates the starting point of selected text, or the insertion point if no text is selected.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelStart
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return Convert.ToInt32(msfControl.GetType().InvokeMember("SelStart", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return 0;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("SelStart", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Returns or sets the selected text of a control.
		/// </summary>
		[Description("Returns or sets the selected text of a control.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Localizable(true)]
		public string SelText
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						// A null selection from the control becomes an empty string.
						return Convert.ToString(msfControl.GetType().InvokeMember("SelText", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return string.Empty;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("SelText", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies when to show the drop-down button for a ComboBox or TextBox.
		/// </summary>
		[Description("Specifies when to show the drop-down button for a ComboBox or TextBox.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsShowDropButtonWhen ShowDropButtonWhen
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return (ADXMSFormsShowDropButtonWhen) Convert.ToInt32(msfControl.GetType().InvokeMember("ShowDropButtonWhen", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return ADXMSFormsShowDropButtonWhen.fsdbShowDropButtonWhenNever;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("ShowDropButtonWhen", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies the visual appearance of the control.
		/// </summary>
		[Description("Specifies the visual appearance of the control.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsButtonEffect SpecialEffect
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return (ADXMSFormsButtonEffect) Convert.ToInt32(msfControl.GetType().InvokeMember("SpecialEffect", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return ADXMSFormsButtonEffect.fbeButtonEffectFlat;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("SpecialEffect", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[]{value} );
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies how the user can choose or set the control's value.
		/// </summary>
		[Description("Specifies how the user can choose or set the control's value.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsStyle Style
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return (ADXMSFormsStyle) Convert.ToInt32(msfControl.GetType().InvokeMember("Style", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				// The fallback is the drop-down combo style. It is not read from the control.
				return ADXMSFormsStyle.fsStyleDropDownCombo;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("Style", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Returns or sets the text in a TextBox. Changes the selected row in a ComboBox or ListBox.
		/// </summary>
		[Description("Returns or sets the text in a TextBox. Changes the selected row in a ComboBox or ListBox.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Localizable(true)]
		public string Text
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						// A null text from the control becomes an empty string. An empty result
						// can also mean the box is disconnected or the read failed.
						return Convert.ToString(msfControl.GetType().InvokeMember("Text", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return string.Empty;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("Text", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Specifies how text is aligned in the control.
		/// </summary>
		[Description("Specifies how text is aligned in the control.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ADXMSFormsTextAlign TextAlign
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return (ADXMSFormsTextAlign) Convert.ToInt32(msfControl.GetType().InvokeMember("TextAlign", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				// The fallback is the enum's zero value.
				return default(ADXMSFormsTextAlign);
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("TextAlign", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[]{value} );
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Identifies the column in a ComboBox or ListBox to store in the Text property when the user selects a row. 
		/// </summary>
		[Description("Identifies the column in a ComboBox or ListBox to store in the Text property when the user selects a row.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object TextColumn
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return msfControl.GetType().InvokeMember("TextColumn", System.Reflection.BindingFlags.GetProperty, null, msfControl, null);
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return null;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("TextColumn", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Returns the length, in characters, of text in the edit region of a TextBox or ComboBox. 
		/// </summary>
		[Description("Returns the length, in characters, of text in the edit region of a TextBox or ComboBox.")]
		[Browsable(false)]
		public int TextLength
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return Convert.ToInt32(msfControl.GetType().InvokeMember("TextLength", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return 0;
			}
		}


		/// <summary>
		/// Sets and returns the item that appears in the topmost position in the list.
		/// </summary>
		[Description("Sets and returns the item that appears in the topmost position in the list.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object TopIndex
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						// The getter returns the control's raw object, or null when the box is
						// disconnected or the read fails.
						return msfControl.GetType().InvokeMember("TopIndex", System.Reflection.BindingFlags.GetProperty, null, msfControl, null);
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return null;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						msfControl.GetType().InvokeMember("TopIndex", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}

		/// <summary>
		/// Returns a value that indicates if the specified form field object is a valid check box form field.
		/// </summary>
		[Description("Returns a value that indicates if the specified form field object is a valid check box form field.")]
		[Browsable(false)]
		public bool Valid
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						return Convert.ToBoolean(msfControl.GetType().InvokeMember("Valid", System.Reflection.BindingFlags.GetProperty, null, msfControl, null));
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return false;
			}
		}


		/// <summary>
		/// Specifies the state or content of the control.
		/// </summary>
		[Description("Specifies the state or content of the control.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Value
		{
			get
			{
				try
				{
					if (IsConnected)
					{
						// The raw value is returned without conversion and can be null. Null is
						// also returned when the box is disconnected or the read fails.
						return msfControl.GetType().InvokeMember("Value", System.Reflection.BindingFlags.GetProperty, null, msfControl, null);
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
				return null;
			}
			set
			{
				try
				{
					if (IsConnected)
					{
						// The value is passed as it is, and any type conversion is left to the
						// control.
						msfControl.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {value});
					}
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, exc);
				}
			}
		}
		#endregion
		#region Methods
		/// <summary>
		/// For a single-column list box or combo box, adds an item to the list. For a multicolumn list box or combo box, adds a row to the list.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="index"></param>
		[Description("For a single-column list box or combo box, adds an item to the list. For a multicolumn list box or combo box, adds a row to the list.")]
		public void AddItem(string text, int index)
		{
			try
			{
				if (IsConnected)
				{
					// The text and index are passed straight to the control without checking the
					// range. An index outside the list makes the call fail, and the failure is
					// reported instead of thrown.
					msfControl.GetType().InvokeMember("AddItem", System.Reflection.BindingFlags.InvokeMethod, null, msfControl, new object[]{text, index} );
				}
			}
			catch (Exception exc)
			{
				Owner.MainModule.DoError(this, exc);
			}
		}

		/// <summary>
		/// For a single-column list box or combo box, adds an item to the list. For a multicolumn list box or combo box, adds a row to the list.
		/// </summary>
		/// <param name="text"></param>
		[Description("For a single-column list box or combo box, adds an item to the list. For a multicolumn list box or combo box, adds a row to the list.")]
		public void AddItem(string text)
		{
			// This appends at the end by using the current count as the index. For example, with 3
			// items the new one goes in at index 3. When the box is disconnected, nothing is
			// added. If reading ListCount fails, that is reported and 0 is used, so the item goes
			// in at the front.
			AddItem(text, ListCount);
		}

		/// <summary>
		/// Removes all objects from an object or collection. 
		/// </summary>
		[Description("Removes all objects from an object or collection.")]
		public void Clear()
		{
			try
			{
				if (IsConnected)
				{
					msfControl.GetType().InvokeMember("Clear", System.Reflection.BindingFlags.InvokeMethod, null, msfControl, null);
				}
			}
			catch (Exception exc)
			{
				Owner.MainModule.DoError(this, exc);
			}
		}

		/// <summary>
		/// Copies the contents of an object to the Clipboard.
		/// </summary>
		[Description("Copies the contents of an object to the Clipboard.")]
		public void Copy()
		{
			try
			{
				if (IsConnected)
				{
					msfControl.GetType().InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, msfControl, null);
				}
			}
			catch (Exception exc)
			{
				Owner.MainModule.DoError(this, exc);
			}
		}

		/// <summary>
		/// Removes selected information from an object and transfers it to the Clipboard.
		/// </summary>
		[Description("Removes selected information from an object and transfers it to the Clipboard.")]
		public void Cut()
		{
			try
			{
				if (IsConnected)
				{
					msfControl.GetType().InvokeMember("Cut", System.Reflection.BindingFlags.InvokeMethod, null, msfControl, null);
				}
			}
			catch (Exception exc)
			{
				Owner.MainModule.DoError(this, exc);
			}
		}

		/// <summary>
		/// Displays the list portion of a ComboBox. 
		/// </summary>
		[Description("Displays the list portion of a ComboBox.")]
		public void DropDown()
		{
			try
			{
				if (IsConnected)
				{
					msfControl.GetType().InvokeMember("DropDown", System.Reflection.BindingFlags.InvokeMethod, null, msfControl, null);
				}
			}
			catch (Exception exc)
			{
				Owner.MainModule.DoError(this, exc);
			}
		}

		/// <summary>
		/// Transfers the contents of the Clipboard to an object.
		/// </summary>
		[Description("Transfers the contents of the Clipboard to an object.")]
		public void Paste()
		{
			try
			{
				if (IsConnected)
				{
					msfControl.GetType().InvokeMember("Paste", System.Reflection.BindingFlags.InvokeMethod, null, msfControl, null);
				}
			}
			catch (Exception exc)
			{
				Owner.MainModule.DoError(this, exc);
			}
		}

		/// <summary>
		/// The method is obsolete.
		/// </summary>
		/// <param name="pvargColumn"></param>
		/// <param name="pvargIndex"></param>
		/// <returns></returns>
		[Description("The method is obsolete.")]
		public object GetColumn(object pvargColumn, object pvargIndex)
		{
			try
			{
				if (IsConnected)
				{
					// Column takes the column first and then the row index. This is the reverse of
					// List below, so keep the argument order as it is.
					return msfControl.GetType().InvokeMember("Column", System.Reflection.BindingFlags.GetProperty, null, msfControl, new object[] {pvargColumn, pvargIndex});
				}
			}
			catch (Exception exc)
			{
				Owner.MainModule.DoError(this, exc);
			}
			return null;
		}

		/// <summary>
		/// The method is obsolete. 
		/// </summary>
		/// <param name="pvargIndex"></param>
		/// <param name="pvargColumn"></param>
		/// <returns></returns>
		[Description("The method is obsolete.")]
		public object GetList(object pvargIndex, object pvargColumn)
		{
			try
			{
				if (IsConnected)
				{
					// List takes the row index first and then the column. This is the reverse of
					// Column above.
					return msfControl.GetType().InvokeMember("List", System.Reflection.BindingFlags.GetProperty, null, msfControl, new object[] {pvargIndex, pvargColumn});
				}
			}
			catch (Exception exc)
			{
				Owner.MainModule.DoError(this, exc);
			}
			return null;
		}

		/// <summary>
		/// Removes a row from the list in a list box or combo box. 
		/// </summary>
		/// <param name="pvargIndex"></param>
		[Description("Removes a row from the list in a list box or combo box.")]
		public void RemoveItem(object pvargIndex)
		{
			try
			{
				if (IsConnected)
				{
					// The index is passed as an object so the control does its own conversion. A
					// bad index is reported instead of thrown.
					msfControl.GetType().InvokeMember("RemoveItem", System.Reflection.BindingFlags.InvokeMethod, null, msfControl, new object[] {pvargIndex} );
				}
			}
			catch (Exception exc)
			{
				Owner.MainModule.DoError(this, exc);
			}
		}

		/// <summary>
		/// The method is obsolete. 
		/// </summary>
		/// <param name="pvargColumn"></param>
		/// <param name="pvargIndex"></param>
		/// <param name="pvargValue"></param>
		[Description("The method is obsolete.")]
		public void SetColumn(object pvargColumn, object pvargIndex, object pvargValue)
		{
			try
			{
				if (IsConnected)
				{
					// The value is the last of the three late-bound arguments, after the column
					// and the index.
					msfControl.GetType().InvokeMember("Column", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {pvargColumn, pvargIndex, pvargValue});
				}
			}
			catch (Exception exc)
			{
				Owner.MainModule.DoError(this, exc);
			}
		}

		/// <summary>
		/// The method is obsolete.
		/// </summary>
		/// <param name="pvargIndex"></param>
		/// <param name="pvargColumn"></param>
		/// <param name="pvargValue"></param>
		[Description("The method is obsolete.")]
		public void SetList(object pvargIndex, object pvargColumn, object pvargValue)
		{
			try
			{
				if (IsConnected)
				{
					// The value is the last of the three late-bound arguments, after the index and
					// the column.
					msfControl.GetType().InvokeMember("List", System.Reflection.BindingFlags.SetProperty, null, msfControl, new object[] {pvargIndex, pvargColumn, pvargValue});
				}
			}
			catch (Exception exc)
			{
				Owner.MainModule.DoError(this, exc);
			}
		}
		#endregion

		#region IMSFormsComboBoxEvents Members

		void IMSFormsComboBoxEvents.BeforeDragOver(object cancel, object data, float x, float y, ADXDragState dragState, object effect, short shift)
		{
			// Events from the control are forwarded only when a handler is attached. With no
			// handler, nothing runs.
			if (BeforeDragOver != null)
			{
				try
				{
					// The cancel, data and effect arguments are passed on as the objects they
					// arrive as, so a handler works on those same objects.
					BeforeDragOver(this, cancel, data, x, y, dragState, effect, shift);
				}
				catch (Exception exc)
				{
					// An exception from a handler is wrapped before it is reported, and it never
					// goes back into the control's event call.
					Owner.MainModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}

		void IMSFormsComboBoxEvents.BeforeDropOrPaste(object cancel, ADXAction action, object data, float x, float y, object effect, short shift)
		{
			if (BeforeDropOrPaste != null)
			{
				try
				{
					// The arguments are passed on in the order the control gives them, with the
					// sender added first.
					BeforeDropOrPaste(this, cancel, action, data, x, y, effect, shift);
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}

		void IMSFormsComboBoxEvents.Change()
		{
			if (Change != null)
			{
				try
				{
					// Change carries no data, so the handler gets EventArgs.Empty.
					Change(this, EventArgs.Empty);
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}

		/// <summary>
		/// Each bridge below uses the same order: a null check, then the call inside a try, then
		/// the report of any failure.
		/// </summary>
		void IMSFormsComboBoxEvents.Click()
		{
			if (Click != null)
			{
				try
				{
					// This raises the hiding Click event declared here, not a Click from the base
					// class.
					Click(this, EventArgs.Empty);
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}

		void IMSFormsComboBoxEvents.DblClick(object cancel)
		{
			if (DblClick != null)
			{
				try
				{
					// The cancel object is passed through unchanged for the handler to use.
					DblClick(this, cancel);
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}

		void IMSFormsComboBoxEvents.DropButtonClick()
		{
			if (DropButtonClick != null)
			{
				try
				{
					DropButtonClick(this, EventArgs.Empty);
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}

		void IMSFormsComboBoxEvents.Error(short number, object description, long sCode, string source, string helpFile, long helpContext, object cancelDisplay)
		{
			if (Error != null)
			{
				try
				{
					// The control's error details are forwarded field by field in the order they
					// arrive.
					Error(this, number, description, sCode, source, helpFile, helpContext, cancelDisplay);
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}

		void IMSFormsComboBoxEvents.KeyDown(object keyCode, short shift)
		{
			if (KeyDown != null)
			{
				try
				{
					// The key code arrives as an object and is passed on unconverted.
					KeyDown(this, keyCode, shift);
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}

		void IMSFormsComboBoxEvents.KeyPress(object keyAscii)
		{
			if (KeyPress != null)
			{
				try
				{
					// The key value arrives as an object and is passed on unconverted.
					KeyPress(this, keyAscii);
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}

		void IMSFormsComboBoxEvents.KeyUp(object keyCode, short shift)
		{
			if (KeyUp != null)
			{
				try
				{
					KeyUp(this, keyCode, shift);
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}

		void IMSFormsComboBoxEvents.MouseDown(short button, short shift, float x, float y)
		{
			if (MouseDown != null)
			{
				try
				{
					// The button, shift state and position are forwarded exactly as the control
					// reports them.
					MouseDown(this, button, shift, x, y);
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}

		void IMSFormsComboBoxEvents.MouseMove(short button, short shift, float x, float y)
		{
			if (MouseMove != null)
			{
				try
				{
					// MouseMove is forwarded on every call from the control, so its handlers run
					// often.
					MouseMove(this, button, shift, x, y);
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}

		void IMSFormsComboBoxEvents.MouseUp(short button, short shift, float x, float y)
		{
			if (MouseUp != null)
			{
				try
				{
					// The button, shift state and position are forwarded exactly as the control
					// reports them.
					MouseUp(this, button, shift, x, y);
				}
				catch (Exception exc)
				{
					Owner.MainModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		#endregion
	}
}
