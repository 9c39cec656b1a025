/*
 * Wraps a native check box control held in the inherited msfControl field and presents it as a
 * designer component with typed properties and .NET events. Every property is a late-bound bridge:
 * when IsConnected is true it reads or writes the member of the same name on msfControl through
 * Type.InvokeMember and converts the result to the declared type. On failure it hands the
 * exception to Owner.MainModule.DoError and falls back to a fixed default. Nothing is cached, so
 * each read goes to the live control. Incoming notifications arrive through the explicit
 * IMSFormsCheckBoxEvents methods, which raise the matching public events and send handler
 * exceptions to the same error sink.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using ObroVik.MSO;

// ReSharper disable once CheckNamespace
namespace ObroVik.MSO
{
    /// <summary>
    /// Wraps an MSForms CheckBox control and exposes its properties and events.
    /// </summary>
    [Designer("ObroVik.Design.ADXMSFormsControlDesigner, ObroVik.Design.2005")]
    [Guid("30D7D9B7-6F30-4ade-A56F-8A141E7150C9")]
    [ClassInterface(ClassInterfaceType.None)]
    [ToolboxItem(false)]
    [ToolboxBitmap(typeof(ADXMSFormsCheckBox), "MSFCheckBox.bmp")]
    public sealed class ADXMSFormsCheckBox : ADXMSFormsControl, IMSFormsCheckBoxEvents
    {
        /// <summary>
        /// Component container allocated by InitializeComponent, so it is non-null once either
        /// constructor has returned.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Lets Dispose flip this flag from false to true only on the first managed disposal; later
        /// calls find it already set.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Initializes a new instance of the ADXMSFormsCheckBox class 
        /// </summary>
        /// <param name="container">An IContainer that represents the container for the component.</param>
        public ADXMSFormsCheckBox(System.ComponentModel.IContainer container)
        {
            // Registers this component with the supplied container before initialization, so a
            // container that disposes its components also disposes this wrapper. A null container
            // throws here, and InitializeComponent is never reached.
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the ADXMSFormsCheckBox class 
        /// </summary>
        public ADXMSFormsCheckBox()
        {
            // Creates the wrapper without registering it with any container, so whoever creates it
            // is responsible for disposing it.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">A boolean value indicating whether the unmanaged resources should be disposed.</param>
        protected override void Dispose( bool disposing )
        {
            // Only a managed disposal (disposing true) marks the wrapper as disposed; a call with
            // disposing false leaves the flag unchanged, and repeated Dispose(true) calls skip the
            // assignment after the first.
            if (disposing && !disposed)
                disposed = true;

            // Runs on every call whatever the flag holds, so base cleanup sees each Dispose call,
            // including repeats and the disposing false path.
            base.Dispose( disposing );
        }

        /// <summary>
        /// Called by both constructors. It only allocates the components container and touches no
        /// native control, so construction succeeds before any connection exists.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #region Events

        /// <summary>
        /// Occurs when a drag-and-drop operation is in progress.
        /// </summary>
        [Category("Control")]
        [Description("Occurs when a drag-and-drop operation is in progress.")]
        public event ADXMsfBeforeDragOver_EventHandler BeforeDragOver;
        /// <summary>
        /// Occurs when the user is about to drop or paste data onto an object.
        /// </summary>
        [Category("Control")]
        [Description("Occurs when the user is about to drop or paste data onto an object.")]
        public event ADXMsfBeforeDropOrPaste_EventHandler BeforeDropOrPaste;
        /// <summary>
        /// Occurs when the Value property changes.
        /// </summary>
        [Category("Control")]
        [Description("Occurs when the Value property changes.")]
        public event EventHandler Change;
        /// <summary>
        /// Occurs when the user clicks the control with the mouse.
        /// </summary>
        [Category("Control")]
        [Description("Occurs when the user clicks the control with the mouse.")]
        public event EventHandler Click;
        /// <summary>
        /// Occurs when the user points to an object and then clicks a mouse button twice.
        /// </summary>
        [Category("Control")]
        [Description("Occurs when the user points to an object and then clicks a mouse button twice.")]
        public event ADXMsfDblClick_EventHandler DblClick;
        /// <summary>
        /// Occurs when a control detects an error and cannot return the error information to a calling program.
        /// </summary>
        [Category("Control")]
        [Description("Occurs when a control detects an error and cannot return the error information to a calling program.")]
        public event ADXMsfError_EventHandler Error;
        /// <summary>
        /// Occurs when the user presses a key.
        /// </summary>
        [Category("Control")]
        [Description("Occurs when the user presses a key.")]
        public event ADXMsfKeyDown_EventHandler KeyDown;
        /// <summary>
        /// Occurs when the user presses an ANSI key.
        /// </summary>
        [Category("Control")]
        [Description("Occurs when the user presses an ANSI key.")]
        public event ADXMsfKeyPress_EventHandler KeyPress;
        /// <summary>
        /// Occurs when the user releases a key.
        /// </summary>
        [Category("Control")]
        [Description("Occurs when the user releases a key.")]
        public event ADXMsfKeyUp_EventHandler KeyUp;
        /// <summary>
        /// Occurs when the user presses the mouse button.
        /// </summary>
        [Category("Control")]
        [Description("Occurs when the user presses the mouse button.")]
        public event ADXMsfMouseDown_EventHandler MouseDown;
        /// <summary>
        /// Occurs when the user moves the mouse.
        /// </summary>
        [Category("Control")]
        [Description("Occurs when the user moves the mouse.")]
        public event ADXMsfMouseMove_EventHandler MouseMove;
        /// <summary>
        /// Occurs when the user releases the mouse button.
        /// </summary>
        [Category("Control")]
        [Description("Occurs when the user releases the mouse button.")]
        public event ADXMsfMouseUp_EventHandler MouseUp;
		#endregion

        #region Internal implementation
        /// <summary>
        /// Overrides the base member with a constant string, so every instance returns the same
        /// identifier, written without braces.
        /// </summary>
        internal override string GetGUID()
        {
            // Fixed event interface identifier the base class uses to connect this wrapper to the
            // embedded native control. It must stay identical to the IID of the control's event
            // interface, or the wrapper never binds.
            return "8BD21D42-EC42-11CE-9E0D-00AA006002F3";
        }

        public override string GetVersionIndependentProgID()
        {
            // A fixed version-independent ProgID, a COM class name with no trailing version
            // number, so the same string resolves whichever version of the control library is
            // registered.
            return "Forms.CheckBox";
        }        
        #endregion

        #region MSFCheckBox implementation
        /// <summary>
        /// Returns the enumerator that represents the current ADXMSFormsCheckBox object. Read-only.
        /// </summary>
        [Description("")]
        [Browsable(false)]
        public override ADXNativeMSFControl ControlType
        {
            get
            {
                // A constant answer that needs no connection, unlike the late-bound properties
                // below, so it is valid before the native control exists and after a failed
                // connection.
                return ADXNativeMSFControl.msfCheckBox;
            }
        }		
        # region Properties

        /// <summary>
        /// Sets or retrieves the accelerator key for the control. 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Sets or retrieves the accelerator key for the control.")]
        public string Accelerator
        {
            // Shows the pattern every property below follows. The getter checks IsConnected first;
            // if false it skips the call and falls through to the default return. If true it asks
            // msfControl's runtime type to read the member by name, which for a COM object is a
            // late-bound IDispatch call, and converts the boxed result. Any exception, from the
            // call or the conversion, goes to DoError, and the getter then returns the default
            // instead of throwing.
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // Convert.ToString turns a null result into an empty string, so callers
                        // never see null from this getter; a one-character value such as "C" comes
                        // back unchanged.
                        return Convert.ToString(this.msfControl.GetType().InvokeMember("Accelerator", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
                    }
                }
                catch (Exception ex)
                {
                    // Errors are reported with this wrapper as the source and the raw exception,
                    // unlike the event forwarders below, which wrap subscriber exceptions first.
                    this.Owner.MainModule.DoError(this, ex);
                }
                // Reached when disconnected or after an error, so an empty string here looks the
                // same as a control that has no accelerator set.
                return String.Empty;
            }
            // Setters mirror the getter: when disconnected the assignment is dropped without
            // error, and a failed write is only reported through DoError, so the caller cannot
            // tell from the setter whether the value took effect.
            set
            {
                try
                {
                    if (IsConnected)
                    {
                        // The value is passed as the single argument of a property put. No
                        // validation or length check happens here, so whatever the call throws is
                        // what gets reported.
                        this.msfControl.GetType().InvokeMember("Accelerator", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
            }
        }

        /// <summary>
        /// Specifies the position of the control relative to its caption.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Specifies the position of the control relative to its caption.")]
        public ADXMSFormsAlignment Alignment
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // Reads the member as a number through Convert.ToInt32 and casts it to the
                        // enum. The cast does not check membership, so a number that no enum
                        // member names is returned as that raw value rather than failing.
                        return (ADXMSFormsAlignment)Convert.ToInt32(this.msfControl.GetType().InvokeMember("Alignment", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
                // Fallback used when disconnected or after an error; callers cannot distinguish it
                // from a connected control that reports this same alignment.
                return ADXMSFormsAlignment.faAlignmentLeft;
            }
            set
            {
                try
                {
                    if (IsConnected)
                    {
                        // The enum is boxed as its enum type and handed to InvokeMember, which
                        // passes it to the control as its underlying integer.
                        this.msfControl.GetType().InvokeMember("Alignment", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
            }
        }

        /// <summary>
        /// Specifies whether an object automatically resizes to display its entire contents.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Specifies whether an object automatically resizes to display its entire contents.")]
        public bool AutoSize
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // Convert.ToBoolean accepts a boolean or numeric result; any nonzero
                        // number maps to true, so a reported -1 reads as true and 0 as false.
                        return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("AutoSize", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
                // False on disconnection or error, the same value a connected control reports when
                // auto-sizing is off.
                return false;
            }
            set
            {
                try
                {
                    if (IsConnected)
                    {
                        this.msfControl.GetType().InvokeMember("AutoSize", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
            }
        }

        /// <summary>
        /// Returns or sets the background style for an object.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Returns or sets the background style for an object.")]
        public ADXMSFormsBackStyle BackStyle
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // Uses the same integer-then-cast path as Alignment; any number the
                        // control returns is accepted without a range check.
                        return (ADXMSFormsBackStyle)Convert.ToInt32(this.msfControl.GetType().InvokeMember("BackStyle", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
                // The fallback here is a named member, not a cast of zero as in DisplayStyle and
                // TextAlign.
                return ADXMSFormsBackStyle.fbsBackStyleTransparent;
            }
            set
            {
                try
                {
                    if (IsConnected)
                    {
                        this.msfControl.GetType().InvokeMember("BackStyle", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
            }
        }

        /// <summary>
        /// The property is obsolete.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("The property is obsolete.")]
        public bool BordersSuppress
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // Reading requires the control to expose a member with this exact name;
                        // otherwise InvokeMember throws, DoError is called, and false is returned.
                        return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("BordersSuppress", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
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
                    if (IsConnected)
                    {
                        this.msfControl.GetType().InvokeMember("BordersSuppress", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
            }
        }

        /// <summary>
        /// Descriptive text that appears on an object to identify or describe it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Descriptive text that appears on an object to identify or describe it.")]
        [Localizable(true)]
        public string Caption
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // A null result becomes an empty string through Convert.ToString, the same
                        // rule as Accelerator.
                        return Convert.ToString(this.msfControl.GetType().InvokeMember("Caption", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
                return String.Empty;
            }
            set
            {
                try
                {
                    if (IsConnected)
                    {
                        // A null value is forwarded unchanged as the property-put argument; no
                        // empty-string substitution happens on the write side.
                        this.msfControl.GetType().InvokeMember("Caption", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
            }
        }

        /// <summary>
        /// Returns a style that specifies the type of the MSForms control. 
        /// </summary>
        [Browsable(false)]
        [Description("Returns a style that specifies the type of the MSForms control.")]
        public ADXMSFormsDisplayStyle DisplayStyle
        {
            // Get-only: no setter exists, so the display style can only be read, through the same
            // integer-then-enum path as Alignment.
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        return (ADXMSFormsDisplayStyle)Convert.ToInt32(this.msfControl.GetType().InvokeMember("DisplayStyle", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
                // The default is the enum value zero produced by a cast, which need not match any
                // named member.
                return (ADXMSFormsDisplayStyle)0;
            }
        }

        /// <summary>
        /// Specifies the font to use in the control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Specifies the font to use in the control.")]
        public System.Drawing.Font Font
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // Reads the control's font object. If it is null, conversion is skipped
                        // and the getter returns null, the same result as disconnection or an
                        // error, so callers must null-check.
                        object stdFont = this.msfControl.GetType().InvokeMember("Font", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null);
                        if (stdFont != null)
                        {
                            // Each attribute is read by name through its own late-bound call on
                            // the font object's runtime type; if any one of them fails, the whole
                            // conversion is abandoned and null is returned.
                            bool bold = Convert.ToBoolean(stdFont.GetType().InvokeMember("Bold", System.Reflection.BindingFlags.GetProperty, null, stdFont, null));
                            short charset = Convert.ToInt16(stdFont.GetType().InvokeMember("CharSet", System.Reflection.BindingFlags.GetProperty, null, stdFont, null));
                            bool italic = Convert.ToBoolean(stdFont.GetType().InvokeMember("Italic", System.Reflection.BindingFlags.GetProperty, null, stdFont, null));
                            string name = Convert.ToString(stdFont.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, stdFont, null));
                            // Size is normalised to decimal whatever numeric type the font object
                            // reports, then narrowed to float when the Font is built; for example
                            // 8.25 stays 8.25.
                            decimal size = Convert.ToDecimal(stdFont.GetType().InvokeMember("Size", System.Reflection.BindingFlags.GetProperty, null, stdFont, null));
                            bool strikethru = Convert.ToBoolean(stdFont.GetType().InvokeMember("Strikethrough", System.Reflection.BindingFlags.GetProperty, null, stdFont, null));
                            bool underline = Convert.ToBoolean(stdFont.GetType().InvokeMember("Underline", System.Reflection.BindingFlags.GetProperty, null, stdFont, null));
                            // Style flags start from Regular and are OR-ed in; bold plus underline
                            // yields Bold | Underline, and all four false leaves Regular.
                            FontStyle style = FontStyle.Regular;
                            if (bold) style |= FontStyle.Bold;
                            if (italic) style |= FontStyle.Italic;
                            if (strikethru) style |= FontStyle.Strikeout;
                            if (underline) style |= FontStyle.Underline;
                            // The unit is given as points and the size is passed unchanged, so the
                            // number the control reports becomes the point size of the returned
                            // Font. The charset is narrowed from short to byte; for example 204
                            // stays 204, but values above 255 would wrap.
                            return new Font(name, (float)size, style, GraphicsUnit.Point, (byte)charset);
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
                return null;
            }
            // Updates the control's existing font object in place and then assigns it back, rather
            // than creating a new font object. If the control returns no font object, nothing is
            // written. A null value throws on its first member access, and DoError reports it.
            set
            {
                try
                {
                    if (IsConnected)
                    {
                        object stdFont = this.msfControl.GetType().InvokeMember("Font", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null);
                        if (stdFont != null)
                        {
                            stdFont.GetType().InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, stdFont, new object[] { value.Name });
                            // Size is in the .NET Font's own Unit, so a point-based Font
                            // round-trips with the getter: a 12 point Font writes 12 and reads
                            // back as 12.
                            stdFont.GetType().InvokeMember("Size", System.Reflection.BindingFlags.SetProperty, null, stdFont, new object[] { value.Size });
                            // Weight is written before Bold, so the Bold write decides the final
                            // weight.
                            stdFont.GetType().InvokeMember("Weight", System.Reflection.BindingFlags.SetProperty, null, stdFont, new object[] { 0 });
                            stdFont.GetType().InvokeMember("Bold", System.Reflection.BindingFlags.SetProperty, null, stdFont, new object[] { value.Bold });
                            // GdiCharSet is a byte and is widened to short here, the reverse of
                            // the narrowing in the getter, so any byte value such as 0 or 204
                            // passes unchanged.
                            stdFont.GetType().InvokeMember("CharSet", System.Reflection.BindingFlags.SetProperty, null, stdFont, new object[] { (short)value.GdiCharSet });
                            stdFont.GetType().InvokeMember("Italic", System.Reflection.BindingFlags.SetProperty, null, stdFont, new object[] { value.Italic });
                            stdFont.GetType().InvokeMember("Strikethrough", System.Reflection.BindingFlags.SetProperty, null, stdFont, new object[] { value.Strikeout });
                            stdFont.GetType().InvokeMember("Underline", System.Reflection.BindingFlags.SetProperty, null, stdFont, new object[] { value.Underline });
                            // Assigning the modified font object back to the control's Font
                            // property hands the changes to the control; the earlier writes only
                            // touch the object fetched at the top.
                            this.msfControl.GetType().InvokeMember("Font", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] { stdFont });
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
        /// Specifies the visual attributes of text on a displayed MSForms control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Specifies the visual attributes of text on a displayed MSForms control.")]
        public bool FontBold
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // Reads the control's own FontBold member directly instead of going
                        // through the font object used by the Font property.
                        return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("FontBold", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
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
                    if (IsConnected)
                    {
                        this.msfControl.GetType().InvokeMember("FontBold", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
            }
        }

        /// <summary>
        /// Specifies the visual attributes of text on a displayed MSForms control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Specifies the visual attributes of text on a displayed MSForms control.")]
        public bool FontItalic
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // Same direct-member read as FontBold; false is returned on disconnection
                        // or error.
                        return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("FontItalic", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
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
                    if (IsConnected)
                    {
                        this.msfControl.GetType().InvokeMember("FontItalic", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
            }
        }

        /// <summary>
        /// Specifies the name of the font used to display text.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Specifies the name of the font used to display text.")]
        public string FontName
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // A null result becomes an empty string, which is also the value returned
                        // when disconnected or after an error.
                        return Convert.ToString(this.msfControl.GetType().InvokeMember("FontName", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
                return String.Empty;
            }
            set
            {
                try
                {
                    if (IsConnected)
                    {
                        // The string is passed unchanged; if the control rejects the name, the
                        // exception thrown by the call is reported through DoError and the setter
                        // returns normally.
                        this.msfControl.GetType().InvokeMember("FontName", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {value});
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
            }
        }

        /// <summary>
        /// Specifies the font size for text displayed with an object.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Specifies the font size for text displayed with an object.")]
        public decimal FontSize
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // Converting to decimal keeps fractional sizes exact. Convert.ToDecimal
                        // throws for values outside decimal's range, which would be reported and
                        // turn into 0.0M.
                        return Convert.ToDecimal(this.msfControl.GetType().InvokeMember("FontSize", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
                return 0.0M;
            }
            set
            {
                try
                {
                    if (IsConnected)
                    {
                        // The decimal is boxed as decimal for the late-bound put; no conversion to
                        // a floating type is done here.
                        this.msfControl.GetType().InvokeMember("FontSize", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
            }
        }

        /// <summary>
        /// Specifies the visual attributes of text on a displayed MSForms control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Specifies the visual attributes of text on a displayed MSForms control.")]
        public bool FontStrikethru
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // Plain boolean pass-through read straight from the control's
                        // FontStrikethru member, independent of the Font property's font object.
                        return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("FontStrikethru", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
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
                    if (IsConnected)
                    {
                        this.msfControl.GetType().InvokeMember("FontStrikethru", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
            }
        }

        /// <summary>
        /// Specifies the visual attributes of text on a displayed MSForms control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Specifies the visual attributes of text on a displayed MSForms control.")]
        public bool FontUnderline
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // Same direct boolean read as FontStrikethru; false on disconnection or
                        // error.
                        return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("FontUnderline", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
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
                    if (IsConnected)
                    {
                        this.msfControl.GetType().InvokeMember("FontUnderline", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
            }
        }

        /// <summary>
        /// Specifies the font weight of the text displayed by the control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Specifies the font weight of the text displayed by the control.")]
        public short FontWeight
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // Convert.ToInt16 throws OverflowException for values outside -32768 to
                        // 32767, which is reported and turns into 0. A reported 700 passes through
                        // unchanged.
                        return Convert.ToInt16(this.msfControl.GetType().InvokeMember("FontWeight", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
                    }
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
                    if (IsConnected)
                    {
                        // The short is boxed as Int16 and forwarded without range checks.
                        this.msfControl.GetType().InvokeMember("FontWeight", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
            }
        }

        /// <summary>
        /// Creates a group of mutually exclusive controls.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Creates a group of mutually exclusive controls.")]
        public string GroupName
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // A null result and a disconnected control both read as an empty string,
                        // through Convert.ToString and the fallback below.
                        return Convert.ToString(this.msfControl.GetType().InvokeMember("GroupName", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
                return String.Empty;
            }
            set
            {
                try
                {
                    if (IsConnected)
                    {
                        this.msfControl.GetType().InvokeMember("GroupName", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
            }
        }

        /// <summary>
        /// Specifies whether a control can be edited.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Specifies whether a control can be edited.")]
        public bool Locked
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // Boolean pass-through; false is returned on disconnection or error, the
                        // same as an unlocked control.
                        return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("Locked", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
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
                    if (IsConnected)
                    {
                        this.msfControl.GetType().InvokeMember("Locked", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
            }
        }

        /// <summary>
        /// Indicates whether the object permits multiple selections. 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Indicates whether the object permits multiple selections.")]
        public ADXMSFormsMultiSelect MultiSelect
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // Integer-then-enum read like Alignment; unknown numbers are returned as
                        // raw enum values.
                        return (ADXMSFormsMultiSelect)Convert.ToInt32(this.msfControl.GetType().InvokeMember("MultiSelect", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
                // The fallback is the named single-selection member.
                return ADXMSFormsMultiSelect.fmsMultiSelectSingle;
            }
            set
            {
                try
                {
                    if (IsConnected)
                    {
                        this.msfControl.GetType().InvokeMember("MultiSelect", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
            }
        }

        /// <summary>
        /// Specifies the bitmap to display on the control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Specifies the bitmap to display on the control.")]
        public System.Drawing.Image Picture
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // The result is cast to StdPicture with as, so a missing picture or an
                        // object of another type becomes null and the getter ends with null.
                        object pictureDispatch = this.msfControl.GetType().InvokeMember("Picture", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null) as StdPicture;
                        if (pictureDispatch is StdPicture)
                        {
                            // StdPicture.Handle is an integer handle; it is wrapped in an IntPtr,
                            // and Image.FromHbitmap builds a GDI+ Image from it. If the handle is
                            // rejected, the exception is reported and null is returned.
                            return Image.FromHbitmap(new IntPtr((pictureDispatch as StdPicture).Handle));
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
                    if (IsConnected)
                    {
                        // The value is cast to Bitmap with as; a null value or an Image that is
                        // not a Bitmap yields null, GetHbitmap then throws, and the catch reports
                        // it so nothing is written.
                        IntPtr hBitmap = ((object) value as Bitmap).GetHbitmap();
                        StdPicture pictureDispatch = null;
                        // Fills the OLE picture description passed to the native call: the bitmap
                        // handle goes into handle1 as a 64-bit integer and handle2 is set to zero.
                        Win32.PICTDESC pictureDesc = new Win32.PICTDESC();
                        pictureDesc.cbSizeOfStruct = 20;
                        pictureDesc.picType = 1;
                        pictureDesc.handle1 = hBitmap.ToInt64();
                        pictureDesc.handle2 = 0;
                        Guid guidControl = typeof(StdPicture).GUID;
                        // OleCreatePictureIndirect builds a picture object for the interface whose
                        // GUID is passed and returns it through the ref argument; passing false as
                        // the ownership flag means the picture object does not take ownership of
                        // the bitmap handle.
                        Win32.OleCreatePictureIndirect(ref pictureDesc, ref guidControl, false, ref pictureDispatch);
                        // If creation left the reference null, the control's picture stays as it
                        // was and no error is reported.
                        if (pictureDispatch != null)
                        {
                            this.msfControl.GetType().InvokeMember("Picture", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] {pictureDispatch});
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
        /// Specifies the location of the picture relative to its caption.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Specifies the location of the picture relative to its caption.")]
        public ADXMSFormsPicturePosition PicturePosition
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // Integer-then-enum read; a number with no matching member comes back as a
                        // raw enum value.
                        return (ADXMSFormsPicturePosition)Convert.ToInt32(this.msfControl.GetType().InvokeMember("PicturePosition", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
                // Named fallback returned when disconnected or after an error.
                return ADXMSFormsPicturePosition.fppPicturePositionLeftTop;
            }
            set
            {
                try
                {
                    if (IsConnected)
                    {
                        this.msfControl.GetType().InvokeMember("PicturePosition", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
            }
        }

        /// <summary>
        /// Specifies the visual appearance of the control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Specifies the visual appearance of the control.")]
        public ADXMSFormsButtonEffect SpecialEffect
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // Same integer-then-enum path as the other enum properties, without a
                        // membership check.
                        return (ADXMSFormsButtonEffect)Convert.ToInt32(this.msfControl.GetType().InvokeMember("SpecialEffect", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
                // The flat effect is what callers see whenever the control cannot be read.
                return ADXMSFormsButtonEffect.fbeButtonEffectFlat;
            }
            set
            {
                try
                {
                    if (IsConnected)
                    {
                        this.msfControl.GetType().InvokeMember("SpecialEffect", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
            }
        }

        /// <summary>
        /// Specifies how text is aligned in the control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Specifies how text is aligned in the control.")]
        public ADXMSFormsTextAlign TextAlign
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // Integer-then-enum read like Alignment.
                        return (ADXMSFormsTextAlign)Convert.ToInt32(this.msfControl.GetType().InvokeMember("TextAlign", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
                // Like DisplayStyle, the fallback is a cast of zero, not a named member.
                return (ADXMSFormsTextAlign)0;
            }
            set
            {
                try
                {
                    if (IsConnected)
                    {
                        this.msfControl.GetType().InvokeMember("TextAlign", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
            }
        }

        /// <summary>
        /// Determines whether a user can specify, from the user interface, the Null state for a CheckBox or ToggleButton.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Determines whether a user can specify, from the user interface, the Null state for a CheckBox or ToggleButton.")]
        public bool TripleState
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // Boolean pass-through; false on disconnection or error.
                        return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("TripleState", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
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
                    if (IsConnected)
                    {
                        this.msfControl.GetType().InvokeMember("TripleState", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
            }
        }

        /// <summary>
        /// Returns a value that indicates if the specified form field object is a valid check box form field.
        /// </summary>
        [Browsable(false)]
        [Description("Returns a value that indicates if the specified form field object is a valid check box form field.")]
        public bool Valid
        {
            // Get-only: nothing in this wrapper writes this member, and false is returned when the
            // control cannot be read.
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("Valid", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
                return false;
            }
        }

        /// <summary>
        /// Specifies the state or content of the control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Specifies the state or content of the control.")]
        public object Value
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // Returned as the raw boxed result with no conversion, so its type is
                        // whatever the late-bound call produced; null also comes back when
                        // disconnected or after an error.
                        return this.msfControl.GetType().InvokeMember("Value", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null);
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
                    if (IsConnected)
                    {
                        // Any object, including null, is forwarded as the single property-put
                        // argument without type checks.
                        this.msfControl.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
            }
        }

        /// <summary>
        /// Indicates whether the contents of the control automatically wrap at the end of a line. 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Indicates whether the contents of the control automatically wrap at the end of a line.")]
        public bool WordWrap
        {
            get
            {
                try
                {
                    if (IsConnected)
                    {
                        // Boolean pass-through with false as the fallback.
                        return Convert.ToBoolean(this.msfControl.GetType().InvokeMember("WordWrap", System.Reflection.BindingFlags.GetProperty, null, this.msfControl, null));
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
                    if (IsConnected)
                    {
                        this.msfControl.GetType().InvokeMember("WordWrap", System.Reflection.BindingFlags.SetProperty, null, this.msfControl, new object[] { value });
                    }
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ex);
                }
            }
        }

        # endregion

        /// <summary>
        /// Explicit interface implementations are reachable only through an IMSFormsCheckBoxEvents
        /// reference, not through the class's public surface. Each one checks whether the matching
        /// public event has subscribers and, if so, raises it with this wrapper as sender and the
        /// incoming arguments in the same order.
        /// </summary>
        void IMSFormsCheckBoxEvents.BeforeDragOver(object cancel, object data, float x, float y, ADXDragState dragState, object effect, short shift)
        {
            // With no subscribers, the notification is ignored, so no delegate call or error
            // handling runs.
            if (this.BeforeDragOver != null )
            {
                try
                {
                    this.BeforeDragOver(this, cancel, data, x, y, dragState, effect, shift);
                }
                catch (Exception ex)
                {
                    // A subscriber's exception is wrapped by ADXExternalException.Wrap before
                    // reaching DoError, which sets it apart from the raw exceptions the property
                    // accessors report; it does not propagate back to whoever called this method.
                    this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }

        /// <summary>
        /// Arguments are forwarded unchanged, with action placed between cancel and data as in the
        /// interface signature.
        /// </summary>
        void IMSFormsCheckBoxEvents.BeforeDropOrPaste(object cancel, ADXAction action, object data, float x, float y, object effect, short shift)
        {
            if (this.BeforeDropOrPaste != null )
            {
                try
                {
                    this.BeforeDropOrPaste(this, cancel, action, data, x, y, effect, shift);
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }

        /// <summary>
        /// Change carries no data, so subscribers receive EventArgs.Empty and must read Value
        /// themselves to learn the new state.
        /// </summary>
        void IMSFormsCheckBoxEvents.Change()
        {
            if (this.Change != null )
            {
                try
                {
                    this.Change(this, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }

        /// <summary>
        /// Same argument-free forwarding as Change.
        /// </summary>
        void IMSFormsCheckBoxEvents.Click()
        {
            if (this.Click != null)
            {
                try
                {
                    this.Click(this, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }

        /// <summary>
        /// Subscribers receive the same cancel object reference that arrived here.
        /// </summary>
        void IMSFormsCheckBoxEvents.DblClick(object cancel)
        {
            if (this.DblClick != null )
            {
                try
                {
                    this.DblClick(this, cancel);
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }

        /// <summary>
        /// All seven error details are passed through unchanged, and the 64-bit sCode and
        /// helpContext are not narrowed.
        /// </summary>
        void IMSFormsCheckBoxEvents.Error(short number, object description, long sCode, string source, string helpFile, long helpContext, object cancelDisplay)
        {
            if (this.Error != null )
            {
                try
                {
                    this.Error(this, number, description, sCode, source, helpFile, helpContext, cancelDisplay);
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }

        /// <summary>
        /// keyCode stays boxed as object and shift stays short, exactly as received.
        /// </summary>
        void IMSFormsCheckBoxEvents.KeyDown(object keyCode, short shift)
        {
            if (this.KeyDown != null)
            {
                try
                {
                    this.KeyDown(this, keyCode, shift);
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }

        /// <summary>
        /// keyAscii is forwarded as the received object without conversion.
        /// </summary>
        void IMSFormsCheckBoxEvents.KeyPress(object keyAscii)
        {
            if (this.KeyPress != null )
            {
                try
                {
                    this.KeyPress(this, keyAscii);
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }

        /// <summary>
        /// Forwards its arguments the same way KeyDown does.
        /// </summary>
        void IMSFormsCheckBoxEvents.KeyUp(object keyCode, short shift)
        {
            if (this.KeyUp != null )
            {
                try
                {
                    this.KeyUp(this, keyCode, shift);
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }

        /// <summary>
        /// Forwards button, shift and the x and y floats in the received order.
        /// </summary>
        void IMSFormsCheckBoxEvents.MouseDown(short button, short shift, float x, float y)
        {
            if (this.MouseDown != null)
            {
                try
                {
                    this.MouseDown(this, button, shift, x, y);
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }

        /// <summary>
        /// Same forwarding as MouseDown, raised for movement notifications.
        /// </summary>
        void IMSFormsCheckBoxEvents.MouseMove(short button, short shift, float x, float y)
        {
            if (this.MouseMove != null)
            {
                try
                {
                    this.MouseMove(this, button, shift, x, y);
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }

        /// <summary>
        /// Same forwarding as MouseDown, raised for button-release notifications.
        /// </summary>
        void IMSFormsCheckBoxEvents.MouseUp(short button, short shift, float x, float y)
        {
            if (this.MouseUp != null)
            {
                try
                {
                    this.MouseUp(this, button, shift, x, y);
                }
                catch (Exception ex)
                {
                    this.Owner.MainModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }

        #endregion
    }
}
