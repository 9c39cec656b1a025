/*
 * Wraps a native MSForms list box so .NET code can read and change it and can receive its events.
 * Every member in the property and method regions first checks IsConnected. It then reaches the
 * native object in msfControl through late-bound InvokeMember calls by member name and converts
 * the result to a .NET type. Any exception goes to Owner.MainModule.DoError, after which a fixed
 * fallback is returned. Events flow the other way: the native control calls the explicit
 * IMSFormsListBoxEvents members, which raise the matching public events. Until IsConnected is
 * true, setters do nothing and getters return their fallbacks.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using ObroVik.MSO;
namespace ObroVik.MSO {
	/// <summary>
	/// Add-in Express MSForms ListBox Control
	/// </summary>
	[Guid("25125928-3B94-462f-83E1-67E5C9591FBC")]
	[ClassInterface(ClassInterfaceType.None)]
	[DesignerAttribute("ObroVik.Design.ADXMSFormsControlDesigner, ObroVik.Design.2005")]
	[ToolboxBitmap(typeof(ADXMSFormsListBox),"MSFListBox.bmp")]
	[ToolboxItem(false)]
	public sealed class ADXMSFormsListBox : ADXMSFormsControl, IMSFormsListBoxEvents {
		/// <summary>
		/// Necessary designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Set the first time Dispose runs with disposing true, so that branch is entered at most
		/// once however often Dispose is called. The base Dispose still runs on every call.
		/// </summary>
		private bool disposed;
		#region MSFormsListBox events

		///<summary>
		/// Occurs when a drag-and-drop operation is in progress. 
		///</summary>
		[Category("Control")]
		[Description("Occurs when a drag-and-drop operation is in progress.")]
		public event ADXMsfBeforeDragOver_EventHandler BeforeDragOver;

		///<summary>
		/// Occurs when the user is about to drop or paste data onto an object.
		///</summary>
		[Category("Control")]
		[Description("Occurs when the user is about to drop or paste data onto an object.")]
		public event ADXMsfBeforeDropOrPaste_EventHandler BeforeDropOrPaste;
		/// <summary>
		/// Occurs when the Value property changes.
		/// </summary>
		[Category("Control")]
		[Description("Occurs when the Value property changes.")]
		public new event EventHandler Change;
		/// <summary>
		/// Occurs when the user clicks the control with the mouse. 
		/// </summary>
		[Category("Control")]
		[Description("Occurs when the user clicks the control with the mouse.")]
		public new event EventHandler Click;
		///<summary>
		/// Occurs when the user points to an object and then clicks a mouse button twice. 
		///</summary>
		[Category("Control")]
		[Description("Occurs when the user points to an object and then clicks a mouse button twice.")]
		public new event ADXMsfDblClick_EventHandler DblClick;

		///<summary>
		/// Occurs when a control detects an error and cannot return the error information to a calling program. 
		///</summary>
		[Category("Control")]
		[Description("Occurs when a control detects an error and cannot return the error information to a calling program.")]
		public event ADXMsfError_EventHandler Error;

		///<summary>
		/// Occurs when the user presses a key. 
		///</summary>
		[Category("Control")]
		[Description("Occurs when the user presses a key.")]
		public new event ADXMsfKeyDown_EventHandler KeyDown;

		///<summary>
		/// Occurs when the user presses an ANSI key. 
		///</summary>
		[Category("Control")]
		[Description("Occurs when the user presses an ANSI key.")]
		public new event ADXMsfKeyPress_EventHandler KeyPress;

		///<summary>
		/// Occurs when the user releases a key. 
		///</summary>
		[Category("Control")]
		[Description("Occurs when the user releases a key.")]
		public new event ADXMsfKeyUp_EventHandler KeyUp;

		///<summary>
		/// Occurs when the user presses the mouse button. 
		///</summary>
		[Category("Control")]
		[Description("Occurs when the user presses the mouse button.")]
		public new event ADXMsfMouseDown_EventHandler MouseDown;

		///<summary>
		/// Occurs when the user moves the mouse. 
		///</summary>
		[Category("Control")]
		[Description("Occurs when the user moves the mouse.")]
		public new event ADXMsfMouseMove_EventHandler MouseMove;

		///<summary>
		/// Occurs when the user releases the mouse button. 
		///</summary>
		[Category("Control")]
		[Description("Occurs when the user releases the mouse button.")]
		public new event ADXMsfMouseUp_EventHandler MouseUp;

		#endregion
		/// <summary>
		/// Creates a new <see cref="ADXMSFormsListBox"/> instance within a container
		/// </summary>
		public ADXMSFormsListBox(IContainer container) {
			// Adding to the container before InitializeComponent means the container holds this
			// instance from the start. A null container throws NullReferenceException here, and
			// InitializeComponent is then never reached.
			container.Add(this);
			// InitializeComponent only creates the components container. It neither creates nor
			// connects the native list box, so IsConnected depends on code outside these
			// constructors.
			this.InitializeComponent();
		}
		/// <summary>
		/// Creates a new <see cref="ADXMSFormsListBox"/> instance
		/// </summary>
		public ADXMSFormsListBox() {
			// Same setup as the container constructor, except that this class adds the instance to
			// no container, so whoever creates it decides when it is disposed.
			this.InitializeComponent();
		}
  
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// The flag check keeps the disposing branch from running twice. With disposing false,
			// as on a finalizer path, the flag is left untouched.
			if (disposing && !disposed) {
				disposed = true;
			}
			// Called on every path, including repeated calls and disposing false, so the base
			// class sees each Dispose request.
			base.Dispose(disposing);
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}
		#endregion
		/// <summary>
		/// Supplies the base class with the class identifier of the native control type this
		/// wrapper targets. The string is returned exactly as written, without braces.
		/// </summary>
		internal override string GetGUID() {
			return "8BD21D22-EC42-11CE-9E0D-00AA006002F3";
		}
		/// <summary>
		/// Returns the version independent ProgID of the ADXMSFormsListBox control
		/// </summary>
		/// <returns>The version independent ProgID of the ADXMSFormsListBox control</returns>
		public override string GetVersionIndependentProgID() {
			// A version-independent ProgID carries no version suffix, so COM resolves it to
			// whichever list box class version is currently registered.
			return "Forms.ListBox";
		}

		///<summary>
		/// Returns the type of a native MSForms control 
		///</summary>
		[Browsable(false)]
		[Description("")]
		public override ADXNativeMSFControl ControlType {
			// Fixed value that needs no connection and makes no native call, unlike the properties
			// below.
			get {
				return ADXNativeMSFControl.msfListBox;
			}
		}
		#region ADXMSFormsListBox Public Properties
		///<summary>
		/// Specifies the color of an object's border.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Specifies the color of an object's border.")]
		public Color BorderColor {
			// The native control stores colors as Win32 COLORREF integers laid out as 0x00BBGGRR.
			// For example, a native value of 255 passes through Convert.ToInt32 and FromWin32 and
			// comes back as red.
			get {
				try {
					if (this.IsConnected) {
						return System.Drawing.ColorTranslator.FromWin32(Convert.ToInt32(this.msfControl.GetType().InvokeMember("BorderColor",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null)));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				// Silver is returned both when disconnected and after DoError has reported a
				// failure. Nothing is cached on this side, so every get is a fresh native read.
				return Color.Silver;
			}
			set {
				try {
					if (this.IsConnected) {
						// ToWin32 packs the color back into the COLORREF layout and drops alpha,
						// so Color.Red is sent as 255 whatever its transparency.
						this.msfControl.GetType().InvokeMember("BorderColor",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{System.Drawing.ColorTranslator.ToWin32(value)});
					}
				}
				catch (Exception ex) {
					// A failed set is only reported. No local copy exists, so the next get shows
					// whatever value the native control actually holds.
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// The property is obsolete.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("The property is obsolete.")]
		public System.Boolean BordersSuppress {
			get {
				try {
					if (this.IsConnected) {
						// Convert.ToBoolean treats any nonzero number as true. A COM VARIANT_BOOL
						// of -1 therefore reads as true, and 0 reads as false.
						return (System.Boolean) Convert.ToBoolean(this.msfControl.GetType().InvokeMember("BordersSuppress",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				// The fallback false cannot be told apart from a real native false.
				return false;
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("BordersSuppress",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Specifies the type of border used by the control.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Specifies the type of border used by the control.")]
		public ADXMSFormsBorderStyle BorderStyle {
			get {
				try {
					if (this.IsConnected) {
						// Converting with Convert.ToInt32 and then casting does no range check. A
						// number the enum does not define comes back as that raw enum value
						// instead of failing.
						return (ADXMSFormsBorderStyle) Convert.ToInt32(this.msfControl.GetType().InvokeMember("BorderStyle",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				// Returned when disconnected or after an error, so a None border style may also
				// mean the read did not happen.
				return ADXMSFormsBorderStyle.fbsBorderStyleNone;
			}
			set {
				try {
					if (this.IsConnected) {
						// The enum is passed boxed. COM interop marshals an enum argument to the
						// native call as its underlying integer.
						this.msfControl.GetType().InvokeMember("BorderStyle",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Identifies the source of data in a multicolumn ComboBox or ListBox.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Identifies the source of data in a multicolumn ComboBox or ListBox.")]
		public object BoundColumn {
			get {
				try {
					if (this.IsConnected) {
						// Returned raw with no conversion, so callers get whatever type the native
						// property yields.
						return this.msfControl.GetType().InvokeMember("BoundColumn",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null);
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				return null;
			}
			set {
				try {
					if (this.IsConnected) {
						// Any object is forwarded. Whether it is acceptable is decided by the
						// native control, and a rejection surfaces as an exception that goes to
						// DoError.
						this.msfControl.GetType().InvokeMember("BoundColumn",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Specifies the number of columns to display in a list box or combo box.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Specifies the number of columns to display in a list box or combo box.")]
		public System.Int32 ColumnCount {
			get {
				try {
					if (this.IsConnected) {
						// Convert.ToInt32 turns a null native result into 0, the same as the
						// fallback.
						return (System.Int32) Convert.ToInt32(this.msfControl.GetType().InvokeMember("ColumnCount",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				// A count of 0 may mean a real zero, a disconnected control or a reported error.
				// Nothing here tells them apart.
				return 0;
			}
			set {
				try {
					if (this.IsConnected) {
						// The Int32 is boxed and passed as-is. Range rules are left to the native
						// control.
						this.msfControl.GetType().InvokeMember("ColumnCount",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Displays a single row of column headings for list boxes, combo boxes, and objects that accept column headings.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Displays a single row of column headings for list boxes, combo boxes, and objects that accept column headings.")]
		public System.Boolean ColumnHeads {
			get {
				try {
					if (this.IsConnected) {
						// Read through Convert.ToBoolean, so a numeric native result maps nonzero
						// to true.
						return (System.Boolean) Convert.ToBoolean(this.msfControl.GetType().InvokeMember("ColumnHeads",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				return false;
			}
			set {
				try {
					if (this.IsConnected) {
						// The bool is boxed and sent as the only argument of the native property
						// set.
						this.msfControl.GetType().InvokeMember("ColumnHeads",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Specifies the width of each column in a multicolumn combo box or list box.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Specifies the width of each column in a multicolumn combo box or list box.")]
		public System.String ColumnWidths {
			get {
				try {
					if (this.IsConnected) {
						// Convert.ToString of a null native result gives an empty string, the same
						// as the disconnected fallback.
						return Convert.ToString(this.msfControl.GetType().InvokeMember("ColumnWidths",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				// Empty string on disconnect or error, indistinguishable from a real empty
				// ColumnWidths value.
				return String.Empty;
			}
			set {
				try {
					if (this.IsConnected) {
						// The width string is forwarded unparsed. Its format is interpreted only
						// by the native control.
						this.msfControl.GetType().InvokeMember("ColumnWidths",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Returns a style that specifies the type of the MSForms control.
		///</summary>
		[Browsable(false)]
		[Description("Returns a style that specifies the type of the MSForms control.")]
		public ADXMSFormsDisplayStyle DisplayStyle {
			get {
				try {
					if (this.IsConnected) {
						// Read-only here: there is no setter, so display style can only be
						// observed through this wrapper.
						return (ADXMSFormsDisplayStyle) Convert.ToInt32(this.msfControl.GetType().InvokeMember("DisplayStyle",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				// default of an enum is its zero value, which is either the member defined as 0 or
				// the bare number 0.
				return default(ADXMSFormsDisplayStyle);
			}
		}
		
		///<summary>
		/// Specifies the font to use in the control.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Specifies the font to use in the control.")]
		public Font Font {
			get {
				try {
					if (this.IsConnected) {
						// The native font object is fetched once, and the seven reads below all go
						// to that same object.
						System.Object oFont = this.msfControl.GetType().InvokeMember("Font",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null);
						// A null font skips the whole build and falls through to return null
						// without reporting an error.
						if (oFont != null) {
							System.Boolean bBold = Convert.ToBoolean(oFont.GetType().InvokeMember("Bold",System.Reflection.BindingFlags.GetProperty,null,oFont,null));
							System.Int16 nCharSet = Convert.ToInt16(oFont.GetType().InvokeMember("CharSet",System.Reflection.BindingFlags.GetProperty,null,oFont,null));
							System.Boolean bItalic = Convert.ToBoolean(oFont.GetType().InvokeMember("Italic",System.Reflection.BindingFlags.GetProperty,null,oFont,null));
							System.String sName = Convert.ToString(oFont.GetType().InvokeMember("Name",System.Reflection.BindingFlags.GetProperty,null,oFont,null));
							// Size is read as Decimal and then narrowed to Single for the Font
							// constructor, so 8.25 stays 8.25.
							System.Decimal dSize = Convert.ToDecimal(oFont.GetType().InvokeMember("Size",System.Reflection.BindingFlags.GetProperty,null,oFont,null));
							System.Boolean bStrikethrough = Convert.ToBoolean(oFont.GetType().InvokeMember("Strikethrough",System.Reflection.BindingFlags.GetProperty,null,oFont,null));
							System.Boolean bUnderline = Convert.ToBoolean(oFont.GetType().InvokeMember("Underline",System.Reflection.BindingFlags.GetProperty,null,oFont,null));
							// Regular is the zero flag, so it vanishes once any other flag is
							// OR-ed in. Bold and Underline both true gives Bold | Underline.
							System.Drawing.FontStyle ffStyle = System.Drawing.FontStyle.Regular;
							if(bBold){ffStyle |=  System.Drawing.FontStyle.Bold;}
							// Same OR as the neighbouring lines, written in long form.
							if(bItalic){ffStyle = ffStyle | System.Drawing.FontStyle.Italic;}
							if(bStrikethrough){ffStyle |= System.Drawing.FontStyle.Strikeout;}
							if(bUnderline){ffStyle |= System.Drawing.FontStyle.Underline;}
							// The Font is built in GraphicsUnit.Point, so a size of 10 stays 10
							// points; CharSet is narrowed from Int16 to Byte.
							return new System.Drawing.Font(sName,(Single) dSize,ffStyle,System.Drawing.GraphicsUnit.Point,(Byte)nCharSet);
						}
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				// Null covers three cases: disconnected, native font missing, or a reported error.
				// Callers must check for null before using the result.
				return null;
			}
			set {
				try {
					if (this.IsConnected) {
						// The existing native font object is edited in place instead of replaced,
						// so any attribute not assigned below keeps its current native value.
						System.Object oFont = this.msfControl.GetType().InvokeMember("Font",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null);
						// If the native control has no font object, the new value is dropped
						// silently, without a call to DoError.
						if (oFont != null) {
							// A null value throws NullReferenceException on this first access. The
							// catch block reports it, and the font stays unchanged.
							oFont.GetType().InvokeMember("Name",System.Reflection.BindingFlags.SetProperty,null,oFont,new object[]{value.Name});
							// Size is sent in value.Unit without conversion. A Font built in
							// GraphicsUnit.Point therefore matches what the getter later rebuilds.
							oFont.GetType().InvokeMember("Size",System.Reflection.BindingFlags.SetProperty,null,oFont,new object[]{value.Size});
							// Weight is reset to 0 before Bold is set; this order lets the Bold
							// flag decide boldness instead of a leftover explicit weight.
							oFont.GetType().InvokeMember("Weight",System.Reflection.BindingFlags.SetProperty,null,oFont,new object[]{0});
							oFont.GetType().InvokeMember("Bold",System.Reflection.BindingFlags.SetProperty,null,oFont,new object[]{value.Bold});
							// GdiCharSet is a byte widened to short for the native CharSet, so a
							// value of 1 is sent as 1.
							oFont.GetType().InvokeMember("CharSet",System.Reflection.BindingFlags.SetProperty,null,oFont,new object[]{(short) value.GdiCharSet});
							oFont.GetType().InvokeMember("Italic",System.Reflection.BindingFlags.SetProperty,null,oFont,new object[]{value.Italic});
							oFont.GetType().InvokeMember("Strikethrough",System.Reflection.BindingFlags.SetProperty,null,oFont,new object[]{value.Strikeout});
							oFont.GetType().InvokeMember("Underline",System.Reflection.BindingFlags.SetProperty,null,oFont,new object[]{value.Underline});
							// The edited font object is assigned back to the control's Font
							// property after all attributes are set, so the control receives them
							// through a single property set.
							this.msfControl.GetType().InvokeMember("Font",System.Reflection.BindingFlags.SetProperty,null,this.msfControl,new object[]{oFont});
						}
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Specifies the visual attributes of text on a displayed MSForms control.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Specifies the visual attributes of text on a displayed MSForms control.")]
		public System.Boolean FontBold {
			get {
				try {
					if (this.IsConnected) {
						// Goes straight to the native FontBold property and does not touch the
						// font object that the Font property reads and edits.
						return (System.Boolean) Convert.ToBoolean(this.msfControl.GetType().InvokeMember("FontBold",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				// Fallback false, shared with the error path.
				return false;
			}
			set {
				try {
					if (this.IsConnected) {
						// Single native property set. No other font attribute is changed here.
						this.msfControl.GetType().InvokeMember("FontBold",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Specifies the visual attributes of text on a displayed MSForms control.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Specifies the visual attributes of text on a displayed MSForms control.")]
		public System.Boolean FontItalic {
			get {
				try {
					if (this.IsConnected) {
						// Reads the native FontItalic flag directly, independent of the Font
						// property's object.
						return (System.Boolean) Convert.ToBoolean(this.msfControl.GetType().InvokeMember("FontItalic",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				return false;
			}
			set {
				try {
					if (this.IsConnected) {
						// The bool is forwarded as the new native FontItalic value.
						this.msfControl.GetType().InvokeMember("FontItalic",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Specifies the name of the font used to display text.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Specifies the name of the font used to display text.")]
		public System.String FontName {
			get {
				try {
					if (this.IsConnected) {
						// Convert.ToString maps a null native name to an empty string.
						return Convert.ToString(this.msfControl.GetType().InvokeMember("FontName",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				return String.Empty;
			}
			set {
				try {
					if (this.IsConnected) {
						// The name is forwarded unchecked. An unknown font name is handled however
						// the native control handles it.
						this.msfControl.GetType().InvokeMember("FontName",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Specifies the font size for text displayed with an object.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Specifies the font size for text displayed with an object.")]
		public System.Decimal FontSize {
			get {
				try {
					if (this.IsConnected) {
						// Read as Decimal so fractional sizes survive. For example, a native 9.75
						// reads back as 9.75M.
						return Convert.ToDecimal(this.msfControl.GetType().InvokeMember("FontSize",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				// 0.0M signals disconnect or error, because a real font size would not be zero.
				return 0.0M;
			}
			set {
				try {
					if (this.IsConnected) {
						// The Decimal is boxed and passed unconverted to the native FontSize
						// property.
						this.msfControl.GetType().InvokeMember("FontSize",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Specifies the visual attributes of text on a displayed MSForms control.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Specifies the visual attributes of text on a displayed MSForms control.")]
		public System.Boolean FontStrikethru {
			get {
				try {
					if (this.IsConnected) {
						// The native member is spelled FontStrikethru, unlike Strikethrough on the
						// font object that the Font property reads.
						return (System.Boolean) Convert.ToBoolean(this.msfControl.GetType().InvokeMember("FontStrikethru",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				return false;
			}
			set {
				try {
					if (this.IsConnected) {
						// The bool is forwarded under the same FontStrikethru name.
						this.msfControl.GetType().InvokeMember("FontStrikethru",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Specifies the visual attributes of text on a displayed MSForms control.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Specifies the visual attributes of text on a displayed MSForms control.")]
		public System.Boolean FontUnderline {
			get {
				try {
					if (this.IsConnected) {
						// Direct read of the native underline flag. Nonzero numbers convert to
						// true.
						return (System.Boolean) Convert.ToBoolean(this.msfControl.GetType().InvokeMember("FontUnderline",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				return false;
			}
			set {
				try {
					if (this.IsConnected) {
						// Sets only the underline flag on the native control.
						this.msfControl.GetType().InvokeMember("FontUnderline",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Specifies the font weight of the text displayed by the control. 
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Specifies the font weight of the text displayed by the control.")]
		public System.Int16 FontWeight {
			get {
				try {
					if (this.IsConnected) {
						// Convert.ToInt16 throws OverflowException for a value outside Int16. That
						// exception lands in the catch and the getter returns 0. A weight such as
						// 700 fits.
						return (System.Int16) Convert.ToInt16(this.msfControl.GetType().InvokeMember("FontWeight",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				// Zero doubles as the disconnected and error result.
				return 0; 
			}
			set {
				try {
					if (this.IsConnected) {
						// Sent as a boxed Int16, the type the getter returns.
						this.msfControl.GetType().InvokeMember("FontWeight",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Specifies the default run time mode of the Input Method Editor (IME) for the control.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Specifies the default run time mode of the Input Method Editor (IME) for the control.")]
		public ADXMSFormsIMEMode IMEMode {
			get {
				try {
					if (this.IsConnected) {
						// Cast without a range check, like the other enum getters.
						return (ADXMSFormsIMEMode) Convert.ToInt32(this.msfControl.GetType().InvokeMember("IMEMode",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				// NoControl is the fallback for disconnected or failed reads.
				return ADXMSFormsIMEMode.fimIMEModeNoControl;
			}
			set {
				try {
					if (this.IsConnected) {
						// The IME mode enum is marshaled to the native call as its integer value.
						this.msfControl.GetType().InvokeMember("IMEMode",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Indicates whether a ListBox or TextBox displays full lines of text in a list or partial lines.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Indicates whether a ListBox or TextBox displays full lines of text in a list or partial lines.")]
		public System.Boolean IntegralHeight {
			get {
				try {
					if (this.IsConnected) {
						// Numeric native results convert to bool, with nonzero meaning true.
						return (System.Boolean) Convert.ToBoolean(this.msfControl.GetType().InvokeMember("IntegralHeight",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				return false;
			}
			set {
				try {
					if (this.IsConnected) {
						// Forwards the flag. Any resizing that follows happens on the native side.
						this.msfControl.GetType().InvokeMember("IntegralHeight",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Returns the number of list entries in a control.
		///</summary>
		[Browsable(false)]
		[Description("Returns the number of list entries in a control.")]
		public System.Int32 ListCount {
			get {
				try {
					if (this.IsConnected) {
						// Read-only: the list size changes only through AddItem, RemoveItem and
						// Clear, or on the native side.
						return (System.Int32) Convert.ToInt32(this.msfControl.GetType().InvokeMember("ListCount",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				// 0 is returned when disconnected or on error, the same value as an empty list, so
				// loops over ListCount simply do nothing in those cases.
				return 0;
			}
		}
		
		///<summary>
		/// The property is deprecated.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("The property is deprecated.")]
		public object ListCursor {
			get {
				try {
					if (this.IsConnected) {
						// Passed through raw as object with no conversion.
						return this.msfControl.GetType().InvokeMember("ListCursor",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null);
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				return null;
			}
			set {
				try {
					if (this.IsConnected) {
						// Any object is forwarded to the native ListCursor property.
						this.msfControl.GetType().InvokeMember("ListCursor",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Identifies the currently selected item in a ListBox or ComboBox.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Identifies the currently selected item in a ListBox or ComboBox.")]
		public object ListIndex {
			get {
				try {
					if (this.IsConnected) {
						// Returned raw rather than converted to int, so callers must convert the
						// boxed native value themselves.
						return this.msfControl.GetType().InvokeMember("ListIndex",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null);
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				// Null, not a numeric index, signals disconnect or error.
				return null;
			}
			set {
				try {
					if (this.IsConnected) {
						// The boxed index is forwarded. Out-of-range values raise a native error,
						// and DoError reports it.
						this.msfControl.GetType().InvokeMember("ListIndex",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Specifies the visual appearance of the list in a ListBox or ComboBox. 
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Specifies the visual appearance of the list in a ListBox or ComboBox.")]
		public ADXMSFormsListStyle ListStyle {
			get {
				try {
					if (this.IsConnected) {
						// Integer read cast to the list style enum without validation.
						return (ADXMSFormsListStyle) Convert.ToInt32(this.msfControl.GetType().InvokeMember("ListStyle",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				// Plain style stands in for disconnected or failed reads.
				return ADXMSFormsListStyle.flsListStylePlain;
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("ListStyle",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Specifies the width of the list in the ListBox.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Specifies the width of the list in the ListBox.")]
		public object ListWidth {
			get {
				try {
					if (this.IsConnected) {
						// Raw native value. Width units and format are whatever the control
						// returns.
						return this.msfControl.GetType().InvokeMember("ListWidth",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null);
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				return null;
			}
			set {
				try {
					if (this.IsConnected) {
						// Forwards any object as the new native list width.
						this.msfControl.GetType().InvokeMember("ListWidth",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Specifies whether a control can be edited.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Specifies whether a control can be edited.")]
		public System.Boolean Locked {
			get {
				try {
					if (this.IsConnected) {
						// Bool read from the native Locked property.
						return (System.Boolean) Convert.ToBoolean(this.msfControl.GetType().InvokeMember("Locked",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				return false;
			}
			set {
				try {
					if (this.IsConnected) {
						// Forwards the lock flag to the native control.
						this.msfControl.GetType().InvokeMember("Locked",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Returns or sets a value indicating how a ListBox or ComboBox searches its list as the user types. 
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Returns or sets a value indicating how a ListBox or ComboBox searches its list as the user types.")]
		public ADXMSFormsMatchEntry MatchEntry {
			get {
				try {
					if (this.IsConnected) {
						// Numeric native value cast to the match entry enum.
						return (ADXMSFormsMatchEntry) Convert.ToInt32(this.msfControl.GetType().InvokeMember("MatchEntry",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				// FirstLetter is the fallback for disconnected or failed reads.
				return ADXMSFormsMatchEntry.fmeMatchEntryFirstLetter;
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("MatchEntry",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Indicates whether the object permits multiple selections.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Indicates whether the object permits multiple selections.")]
		public ADXMSFormsMultiSelect MultiSelect {
			get {
				try {
					if (this.IsConnected) {
						// Numeric native value cast to the multi-select enum.
						return (ADXMSFormsMultiSelect) Convert.ToInt32(this.msfControl.GetType().InvokeMember("MultiSelect",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				// Single selection is the fallback, shared by the disconnected and error paths.
				return ADXMSFormsMultiSelect.fmsMultiSelectSingle;
			}
			set {
				try {
					if (this.IsConnected) {
						// Changing this affects how GetSelected and SetSelected results relate to
						// ListIndex on the native side.
						this.msfControl.GetType().InvokeMember("MultiSelect",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Specifies the visual appearance of the control.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Specifies the visual appearance of the control.")]
		public ADXMSFormsButtonEffect SpecialEffect {
			get {
				try {
					if (this.IsConnected) {
						// Read into ADXMSFormsButtonEffect, the enum type this property is
						// declared with.
						return (ADXMSFormsButtonEffect) Convert.ToInt32(this.msfControl.GetType().InvokeMember("SpecialEffect",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				// Flat is the fallback for disconnected or failed reads.
				return ADXMSFormsButtonEffect.fbeButtonEffectFlat;
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("SpecialEffect",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Returns or sets the text in a TextBox. Changes the selected row in a ComboBox or ListBox.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Returns or sets the text in a TextBox. Changes the selected row in a ComboBox or ListBox.")]
		public System.String Text {
			get {
				try {
					if (this.IsConnected) {
						// Convert.ToString turns a null native Text into an empty string, so it
						// matches the fallback.
						return Convert.ToString(this.msfControl.GetType().InvokeMember("Text",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				return String.Empty;
			}
			set {
				try {
					if (this.IsConnected) {
						// The string is forwarded. Per the summary, the native control may change
						// the selected row in response.
						this.msfControl.GetType().InvokeMember("Text",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Specifies how text is aligned in the control.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Specifies how text is aligned in the control.")]
		public ADXMSFormsTextAlign TextAlign {
			get {
				try {
					if (this.IsConnected) {
						// Numeric native value cast to the alignment enum.
						return (ADXMSFormsTextAlign) Convert.ToInt32(this.msfControl.GetType().InvokeMember("TextAlign",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				// The zero value of the enum is the fallback.
				return default(ADXMSFormsTextAlign);
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("TextAlign",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Identifies the column in a ComboBox or ListBox to store in the Text property when the user selects a row.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Identifies the column in a ComboBox or ListBox to store in the Text property when the user selects a row.")]
		public object TextColumn {
			get {
				try {
					if (this.IsConnected) {
						// Raw native column identifier, returned without conversion.
						return this.msfControl.GetType().InvokeMember("TextColumn",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null);
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				return null;
			}
			set {
				try {
					if (this.IsConnected) {
						this.msfControl.GetType().InvokeMember("TextColumn",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Sets and returns the item that appears in the topmost position in the list.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Sets and returns the item that appears in the topmost position in the list.")]
		public object TopIndex {
			get {
				try {
					if (this.IsConnected) {
						// Raw boxed native index of the first visible item.
						return this.msfControl.GetType().InvokeMember("TopIndex",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null);
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				return null;
			}
			set {
				try {
					if (this.IsConnected) {
						// Forwards the requested top item. Clamping or rejection is up to the
						// native control.
						this.msfControl.GetType().InvokeMember("TopIndex",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		
		///<summary>
		/// Returns a value that indicates if the specified form field object is a valid check box form field. 
		///</summary>
		[Browsable(false)]
		[Description("Returns a value that indicates if the specified form field object is a valid check box form field.")]
		public System.Boolean Valid {
			get {
				try {
					if (this.IsConnected) {
						// Read-only bool read from the native Valid property.
						return (System.Boolean) Convert.ToBoolean(this.msfControl.GetType().InvokeMember("Valid",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null));
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				// False also results from a disconnect or a reported error.
				return false;
			}
		}
		
		///<summary>
		/// Specifies the state or content of the control.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Specifies the state or content of the control.")]
		public object Value {
			get {
				try {
					if (this.IsConnected) {
						// Returned as the native object without conversion. Its type varies with
						// the native control's state.
						return this.msfControl.GetType().InvokeMember("Value",System.Reflection.BindingFlags.GetProperty,null,this.msfControl,null);
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
				return null;
			}
			set {
				try {
					if (this.IsConnected) {
						// Forwards any object as the new native Value.
						this.msfControl.GetType().InvokeMember("Value",System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[]{value});
					}
				}
				catch (Exception ex) {
					this.Owner.MainModule.DoError(this,ex);
				}
			}
		}
		#endregion
		#region ADXMSFormsListBox Methods
		///<summary>
		/// For a single-column list box or combo box, adds an item to the list. For a multicolumn list box or combo box, adds a row to the list.
		///</summary>
		[Description("For a single-column list box or combo box, adds an item to the list. For a multicolumn list box or combo box, adds a row to the list.")]
		public void AddItem(object pvargItem, object pvargIndex) {
			try {
				if (this.IsConnected) {
					// Item and index are forwarded in that order and are not checked here. What an
					// omitted or null index means is left to the native AddItem.
					this.msfControl.GetType().InvokeMember("AddItem",System.Reflection.BindingFlags.InvokeMethod, null, this.msfControl, new object[]{pvargItem, pvargIndex});
				}
			}
			catch (Exception ex) {
				// A rejected add is reported through DoError and is not rethrown to the caller.
				this.Owner.MainModule.DoError(this,ex);
			}
		}
		
		///<summary>
		/// Removes all objects from an object or collection.
		///</summary>
		[Description("Removes all objects from an object or collection.")]
		public void Clear() {
			try {
				if (this.IsConnected) {
					// A null argument array means the native Clear is invoked with no parameters.
					this.msfControl.GetType().InvokeMember("Clear",System.Reflection.BindingFlags.InvokeMethod, null, this.msfControl, null);
				}
			}
			catch (Exception ex) {
				this.Owner.MainModule.DoError(this,ex);
			}
		}
		
		///<summary>
		/// The method is obsolete.
		///</summary>
		[Description("The method is obsolete.")]
		public object GetColumn(object pvargColumn, object pvargIndex) {
			try {
				if (this.IsConnected) {
					// The indexed native Column property takes column first, then row, the same
					// order as this method's parameters.
					return this.msfControl.GetType().InvokeMember("Column",System.Reflection.BindingFlags.GetProperty,null,this.msfControl, new object[]{pvargColumn, pvargIndex});
				}
			}
			catch (Exception ex) {
				this.Owner.MainModule.DoError(this,ex);
			}
			// Null when disconnected or on error.
			return null;
		}
		
		///<summary>
		/// The method is obsolete.
		///</summary>
		[Description("The method is obsolete.")]
		public object GetList(object pvargIndex, object pvargColumn) {
			try {
				if (this.IsConnected) {
					// List takes the row index first and the column second, the reverse of
					// GetColumn's argument order.
					return this.msfControl.GetType().InvokeMember("List",System.Reflection.BindingFlags.GetProperty,null,this.msfControl, new object[]{pvargIndex, pvargColumn});
				}
			}
			catch (Exception ex) {
				this.Owner.MainModule.DoError(this,ex);
			}
			// Null fallback, the same as GetColumn.
			return null;
		}
		
		///<summary>
		/// Returns the selection state of items in a ListBox.
		///</summary>
		[Description("Returns the selection state of items in a ListBox.")]
		public bool GetSelected(object pvargIndex) {
			try {
				if (this.IsConnected) {
					// Reads the indexed native Selected property for one row and converts the
					// result to bool.
					return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("Selected",System.Reflection.BindingFlags.GetProperty,null,this.msfControl, new object[]{pvargIndex}));
				}
			}
			catch (Exception ex) {
				this.Owner.MainModule.DoError(this,ex);
			}
			// False cannot be told apart from an unselected row.
			return false;
		}
		
		///<summary>
		/// Removes a row from the list in a list box or combo box.
		///</summary>
		[Description("Removes a row from the list in a list box or combo box.")]
		public void RemoveItem(object pvargIndex) {
			try {
				if (this.IsConnected) {
					// The index is forwarded unchecked. A native error for a bad index is
					// reported, not thrown.
					this.msfControl.GetType().InvokeMember("RemoveItem",System.Reflection.BindingFlags.InvokeMethod, null, this.msfControl, new object[]{pvargIndex});
				}
			}
			catch (Exception ex) {
				this.Owner.MainModule.DoError(this,ex);
			}
		}
		
		///<summary>
		/// The method is obsolete.
		///</summary>
		[Description("The method is obsolete.")]
		public void SetColumn(object pvargColumn, object pvargIndex, object pvargValue) {
			try {
				if (this.IsConnected) {
					// For an indexed property set, InvokeMember takes the index arguments first
					// and the new value last. For example, SetColumn(1, 0, "x") sends {1, 0, "x"}.
					this.msfControl.GetType().InvokeMember("Column",System.Reflection.BindingFlags.SetProperty,null,this.msfControl, new object[]{pvargColumn, pvargIndex, pvargValue});
				}
			}
			catch (Exception ex) {
				this.Owner.MainModule.DoError(this,ex);
			}
		}
		
		///<summary>
		/// The method is obsolete.
		///</summary>
		[Description("The method is obsolete.")]
		public void SetList(object pvargIndex, object pvargColumn, object pvargValue) {
			try {
				if (this.IsConnected) {
					// Same layout as SetColumn but with row before column. SetList(0, 1, "x")
					// sends {0, 1, "x"}.
					this.msfControl.GetType().InvokeMember("List",System.Reflection.BindingFlags.SetProperty,null,this.msfControl, new object[]{pvargIndex, pvargColumn, pvargValue});
				}
			}
			catch (Exception ex) {
				this.Owner.MainModule.DoError(this,ex);
			}
		}
		
		///<summary>
		/// Sets the selection state of items in a ListBox.
		///</summary>
		[Description("Sets the selection state of items in a ListBox.")]
		public void SetSelected(object pvargIndex, System.Boolean pfvb) {
			try {
				if (this.IsConnected) {
					// Index first, new state last. SetSelected(2, true) sends {2, true} to the
					// native Selected property.
					this.msfControl.GetType().InvokeMember("Selected",System.Reflection.BindingFlags.SetProperty,null,this.msfControl, new object[]{pvargIndex, pfvb});
				}
			}
			catch (Exception ex) {
				this.Owner.MainModule.DoError(this,ex);
			}
		}
		#endregion

		/// <summary>
		/// Explicit interface members like this are called by the native event source. When no
		/// handler is attached, nothing runs.
		/// </summary>
		void IMSFormsListBoxEvents.BeforeDragOver(object cancel, object data, float x, float y, ObroVik.MSO.ADXDragState dragState, object effect, short shift) {
			if (this.BeforeDragOver != null) {
				try {
					// Arguments are forwarded unchanged, with this wrapper as the sender, so
					// handlers see the native cancel and effect objects directly.
					this.BeforeDragOver(this,cancel, data, x, y, dragState, effect, shift);
				}
				catch(Exception exception) { 
					// A handler's exception is wrapped with ADXExternalException.Wrap and sent to
					// DoError, so it never leaves this method.
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(exception));
				}
			}
		}

		void IMSFormsListBoxEvents.BeforeDropOrPaste(object cancel, ObroVik.MSO.ADXAction action, object data, float x, float y, object effect, short shift) {
			if (this.BeforeDropOrPaste != null) {
				try {
					this.BeforeDropOrPaste(this,cancel, action, data, x, y, effect, shift);
				}
				catch(Exception exception) { 
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(exception));
				}
			}
		}

		void IMSFormsListBoxEvents.Change() {
			// Raises this class's Change event, which is declared new. Handlers attached through a
			// base-class reference subscribe to the base event instead and are not called here.
			if (this.Change != null) {
				try {
					// EventArgs.Empty is used because the native Change notification carries no
					// arguments.
					this.Change(this, System.EventArgs.Empty);
				}
				catch(Exception exception) { 
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(exception));
				}
			}
		}

		void IMSFormsListBoxEvents.Click() {
			// Also declared new, so only subscribers of this class's Click field are invoked.
			if (this.Click != null) {
				try {
					this.Click(this, System.EventArgs.Empty);
				}
				catch(Exception exception) { 
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(exception));
				}
			}
		}

		/// <summary>
		/// The cancel object is passed through as received, so handlers get the native object
		/// itself.
		/// </summary>
		void IMSFormsListBoxEvents.DblClick(object cancel) {
			if (this.DblClick != null) {
				try {
					this.DblClick(this,cancel);
				}
				catch(Exception exception) { 
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(exception));
				}
			}
		}

		/// <summary>
		/// All seven native error arguments are forwarded in their original order after the sender.
		/// </summary>
		void IMSFormsListBoxEvents.Error(short number, object description, long sCode, string source, string helpFile, long helpContext, object cancelDisplay) {
			if (this.Error != null) {
				try {
					this.Error(this,number, description, sCode, source, helpFile, helpContext, cancelDisplay);
				}
				catch(Exception exception) { 
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(exception));
				}
			}
		}

		/// <summary>
		/// The key code comes as an object and the shift state as a short, both forwarded
		/// unchanged.
		/// </summary>
		void IMSFormsListBoxEvents.KeyDown(object keyCode, short shift) {
			if (this.KeyDown != null) {
				try {
					this.KeyDown(this,keyCode, shift);
				}
				catch(Exception exception) { 
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(exception));
				}
			}
		}

		/// <summary>
		/// Forwards the native key value object to KeyPress subscribers.
		/// </summary>
		void IMSFormsListBoxEvents.KeyPress(object keyAscii) {
			if (this.KeyPress != null) {
				try {
					this.KeyPress(this,keyAscii);
				}
				catch(Exception exception) { 
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(exception));
				}
			}
		}

		/// <summary>
		/// Same forwarding as KeyDown, for the key-release notification.
		/// </summary>
		void IMSFormsListBoxEvents.KeyUp(object keyCode, short shift) {
			if (this.KeyUp != null) {
				try {
					this.KeyUp(this,keyCode, shift);
				}
				catch(Exception exception) { 
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(exception));
				}
			}
		}

		/// <summary>
		/// Button and shift are shorts, and x and y are floats, all passed to MouseDown handlers as
		/// received.
		/// </summary>
		void IMSFormsListBoxEvents.MouseDown(short button, short shift, float x, float y) {
			if (this.MouseDown != null) {
				try {
					this.MouseDown(this,button, shift, x, y);
				}
				catch(Exception exception) { 
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(exception));
				}
			}
		}

		/// <summary>
		/// Raised for each native mouse-move notification, with no filtering.
		/// </summary>
		void IMSFormsListBoxEvents.MouseMove(short button, short shift, float x, float y) {
			if (this.MouseMove != null) {
				try {
					this.MouseMove(this,button, shift, x, y);
				}
				catch(Exception exception) { 
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(exception));
				}
			}
		}

		/// <summary>
		/// Same argument layout as MouseDown, sent to MouseUp subscribers.
		/// </summary>
		void IMSFormsListBoxEvents.MouseUp(short button, short shift, float x, float y) {
			if (this.MouseUp != null) {
				try {
					this.MouseUp(this,button, shift, x, y);
				}
				catch(Exception exception) { 
					// Handler failures here are wrapped and reported like those of every other
					// event in this class.
					this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(exception));
				}
			}
		}
	}
}
