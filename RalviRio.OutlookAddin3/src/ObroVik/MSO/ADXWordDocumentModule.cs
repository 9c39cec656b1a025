using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Configuration.Install;
using System.Windows.Forms;
using System.Web.UI;
using System.IO;
using System.Reflection;
using System.Globalization;
using Microsoft.Win32;

namespace ObroVik.MSO
{
	/// <summary>
	/// Represents an Add-in Express document module for Word documents.
	/// </summary>
	[DesignerAttribute("ObroVik.Design.MSFormsWordDesigner, ObroVik.Design.2005", "System.ComponentModel.Design.IRootDesigner, System"), ToolboxItem(false)]
	public class ADXWordDocumentModule: ADXDocumentModule
	{
		/// <summary>
		/// Set on the first disposing call so the COM reference is released only once, however
		/// often Dispose runs.
		/// </summary>
		private bool disposed = false;
		/// <summary>
		/// Runtime callable wrapper for the attached document. It is null while detached, and every
		/// property and method checks IsConnected before touching it.
		/// </summary>
		private object documentObj = null;
		/// <summary>
		/// Design-time document file name. It holds the name only, never a directory (see the
		/// Document setter).
		/// </summary>
		private string document = "";

		/// <summary>
		/// Occurs when the module is connected to a specified Word document.
		/// </summary>
		[Category("Module"), Description("Occurs when the module is connected to a specified Word document.")]
		public event System.EventHandler Connect;
		/// <summary>
		/// Occurs when a new document is created. 
		/// </summary>
		[Category("Document"), Description("Occurs when a new document is created.")]
		public event System.EventHandler New;
		/// <summary>
		/// Occurs when a document is opened.
		/// </summary>
		[Category("Document"), Description("Occurs when a document is opened.")]
		public event System.EventHandler Open;
		/// <summary>
		/// Occurs when a document is closed.
		/// </summary>
		[Category("Document"), Description("Occurs when a document is closed.")]
		public event System.EventHandler Close;
		/// <summary>
		/// Occurs when the local copy of a document that is part of a Document Workspace is synchronized with the copy on the server.
		/// </summary>
		[Category("Document"), Description("Occurs when the local copy of a document that is part of a Document Workspace is synchronized with the copy on the server.")]		
		public event ADXWordDocumentSync_EventHandler Sync;

		/// <summary>
		/// You need only to declare an instance of the ADXWordDocumentModule class. The Add-in Express Module wizard adds the required code to the Designer.cs source file automatically. 
		/// </summary>
		/// <param name="container">A parent container.</param>
		public ADXWordDocumentModule(System.ComponentModel.IContainer container)
		{
			// Registering with the container lets the container's Dispose reach this module, which
			// then releases the document reference.
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// You need only to declare an instance of the ADXWordDocumentModule class. The Add-in Express Module wizard adds the required code to the Designer.cs source file automatically. 
		/// </summary>
		public ADXWordDocumentModule()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Releases the unmanaged resources used by the ADXWordDocumentModule and optionally releases the managed resources. 
		/// </summary>
		/// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// The document reference is released only on an explicit Dispose. A finalizer pass
			// with disposing false leaves it alone, because the wrapper may already be finalized.
			if (disposing)
				if (!disposed)
				{
					disposed = true;
					// RemoveConnection also detaches every form control wrapper, so it runs even
					// though the base class is disposed next.
					if (documentObj != null)
						RemoveConnection();
				}
			// Always forwarded, even when already disposed, so the base class can apply its own
			// once-only logic.
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
		}

		[ComVisible(false), DesignOnly(true), Category("Design"), Description("Returns or sets the Word document name."), DefaultValue(""), Editor(@"ObroVik.Design.ADXWordDocumentNameEditor, ObroVik.Design.2005", typeof(System.Drawing.Design.UITypeEditor)), RefreshProperties(RefreshProperties.Repaint)]		
		[Browsable(true)]
		[TypeConverter("ObroVik.Design.ADXForCheckingPurposesConverter, ObroVik.Design.2005")]
		public string Document
		{
			get
			{
				return document;
			}
			// Only the file name part of the value is kept, e.g. "C:\Docs\Report.docx" becomes
			// "Report.docx". A null value passes through Path.GetFileName as null.
			set
			{
				// A value with characters that are invalid in a path makes Path.GetFileName throw
				// here, and nothing catches it.
				this.document = System.IO.Path.GetFileName(value);
			}
		}

		[Description("If the module is connected to a Word document object, returns a reference to the Word.Document object (a COM object). Otherwise, returns null (Nothing)."), Browsable(false)]
		public object DocumentObj
		{
			// Goes through IsConnected, so a document that has gone away is detected and released
			// before the caller gets a stale reference.
			get
			{
				if (IsConnected)
					return this.documentObj;
				else
					return null;
			}
		}

		[Description("True if the current class instance is connected to the corresponding Word document."), Browsable(false)]
		public override bool IsConnected
		{
			// Every property and method below calls this first. Each access therefore costs one
			// extra late-bound call to Word before the real call is made.
			get
			{
				// In the designer no live document exists, so this always reports false there.
				if (!this.DesignMode)
					try
					{
						// ConsecutiveHyphensLimit serves only as a probe. It is only read, so a
						// protected document or one that refuses changes still counts as
						// connected; the read fails when the document is closed or the wrapper is
						// disconnected.
						this.documentObj.GetType().InvokeMember("ConsecutiveHyphensLimit", BindingFlags.GetProperty, null, this.documentObj, null);
						return true;
					}
					catch
					{
						// Any failure drops the connection, including the NullReferenceException
						// thrown when documentObj is already null. After this the module stays
						// detached until ConnectTo is called again.
						this.RemoveConnection();
						return false;
					}
				
				// Reached only in design mode.
				return false;
							
			}
		}

		#region MS Word Document Level Customization: General Properties 
		/// <summary>
		/// Returns the code name for the document.
		/// </summary>
		/// <value>The code name for the document. In the Visual Basic Editor, the code name for the document appears in the Properties windows as the value of the (Name) property.</value>
		[Description("Returns the code name for the document."), Browsable(false)]
		public string CodeName2
		{
			get
			{
				// The pattern below repeats for every wrapped member. When detached, or when Word
				// throws, the error goes to MainModule.DoError and a neutral default comes back:
				// an empty string, null, false, zero or a fixed enum member.
				try
				{
					// "_CodeName" is a separate member from "CodeName", and unlike CodeName it can
					// be written.
					if (this.IsConnected)
						return Convert.ToString(this.documentObj.GetType().InvokeMember("_CodeName", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return String.Empty;
			}
			set
			{
				try
				{
					// Setters do nothing when detached. The value is dropped and no error is
					// reported.
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("_CodeName", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
			}
		}
		/// <summary>
		/// Returns the name of the active theme for the document. Read-only String value.
		/// </summary>
		[Description("Returns the name of the active theme for the document."), Browsable(false)]
		public string ActiveTheme
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToString(this.documentObj.GetType().InvokeMember("ActiveTheme", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return String.Empty;
			}
		}
		/// <summary>
		/// Returns the display name of the active theme for the document. Read-only String value.
		/// </summary>
		[Description("Returns the display name of the active theme for the document."), Browsable(false)]
		public string ActiveThemeDisplayName
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToString(this.documentObj.GetType().InvokeMember("ActiveThemeDisplayName", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return String.Empty;
			}
		}
		/// <summary>
		/// Returns a Word.Window object that represents the active window (the window with the focus).
		/// </summary>
		/// <value>Returns a Word.Window object that represents the active window (the window with the focus).</value>
		[Description("Returns a Word.Window object that represents the active window (the window with the focus). "), Browsable(false)]
		public object ActiveWindow
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("ActiveWindow", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns or sets a Word.Template object that represents the template attached to the document.
		/// </summary>
		/// <value>A Word.Template object that represents the template attached to the document.</value>
		[Description("Returns or sets a Word.Template object that represents the template attached to the document. "), Browsable(false)]
		public object AttachedTemplate
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("AttachedTemplate", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("AttachedTemplate", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// True if automatic hyphenation is turned on for the document. Read/write Boolean.
		/// </summary>
		[Description("True if automatic hyphenation is turned on for the document."), Browsable(false)]
		public bool AutoHyphenation
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("AutoHyphenation", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("AutoHyphenation", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns a Word.Shape object that represents the background image for the document.
		/// </summary>
		/// <value>A Word.Shape object that represents the background image for the document.</value>
		[Description("Returns a Word.Shape object that represents the background image for the document. "), Browsable(false)]
		public object Background
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Background", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("Background", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns a Word.Bookmarks collection that represents all the bookmarks in the document. Read-only.
		/// </summary>
		/// <value>A Word.Bookmarks collection that represents all the bookmarks in the document. </value>
		[Description("Returns a Word.Bookmarks collection that represents all the bookmarks in the document. "), Browsable(false)]
		public object Bookmarks
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Bookmarks", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a DocumentProperties collection that represents all the built-in document properties for the document.
		/// </summary>
		/// <value>A DocumentProperties collection that represents all the built-in document properties for the document.</value>
		[Description("Returns a DocumentProperties collection that represents all the built-in document properties for the document."), Browsable(false)]
		public object BuiltInDocumentProperties
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("BuiltInDocumentProperties", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.Characters collection that represents the characters in the document.
		/// </summary>
		/// <value>A Word.Characters collection that represents the characters in the document.</value>
		[Description("Returns a Word.Characters collection that represents the characters in the document."), Browsable(false)]
		public object Characters
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Characters", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns or sets the default paragraph style applied to text by the Click and Type feature in the document.
		/// </summary>
		/// <value>The default paragraph style applied to text by the Click and Type feature in the document.</value>
		[Description("Returns or sets the default paragraph style applied to text by the Click and Type feature in the document."), Browsable(false)]
		public object ClickAndTypeParagraphStyle
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("ClickAndTypeParagraphStyle", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("ClickAndTypeParagraphStyle", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns the code name for the document.
		/// </summary>
		/// <value>A string representing the code name for the document. In the Microsoft Visual Basic Editor, the code name for the document appears in the Properties windows as the value of the (Name) property.</value>
		[Description("Returns the code name for the document."), Browsable(false)]
		public string CodeName
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToString(this.documentObj.GetType().InvokeMember("CodeName", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return String.Empty;
			}
		}
		/// <summary>
		/// Returns a CommandBars collection that represents the menu bar and all the toolbars in the Microsoft Word document. Read-only.
		/// </summary>
		/// <value>A CommandBars collection that represents the menu bar and all the toolbars in the Microsoft Word document.</value>
		[Description("Returns a CommandBars collection that represents the menu bar and all the toolbars in the Word document."), Browsable(false)]
		public object CommandBarsObj
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("CommandBars", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.Comments collection that represents all the comments in the document.
		/// </summary>
		/// <returns>A Word.Comments collection that represents all the comments in the document. </returns>
		[Description("Returns a Word.Comments collection that represents all the comments in the document."), Browsable(false)]
		public object Comments
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Comments", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns or sets the maximum number of consecutive lines that can end with hyphens. Read/write Integer.
		/// </summary>
		[Description("Returns or sets the maximum number of consecutive lines that can end with hyphens."), Browsable(false)]
		public int ConsecutiveHyphensLimit
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToInt32(this.documentObj.GetType().InvokeMember("ConsecutiveHyphensLimit", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return 0;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("ConsecutiveHyphensLimit", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns the object that represents the container application for the document.
		/// </summary>
		/// <value>The object that represents the container application for the document.</value>
		[Description("Returns the object that represents the container application for the document."), Browsable(false)]
		public object ContainerObj
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Container", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.Range object that represents the main document story. Read-only.
		/// </summary>
		/// <value>A Word.Range object that represents the main document story.</value>
		[Description("Returns a Word.Range object that represents the main document story."), Browsable(false)]
		public object Content
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Content", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a 32-bit integer that indicates the application in which this object was created. Read-only Long.
		/// </summary>
		[Description("Returns a 32-bit integer that indicates the application in which this object was created."), Browsable(false)]
		public int Creator
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToInt32(this.documentObj.GetType().InvokeMember("Creator", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return 0;
			}
		}
		/// <summary>
		/// Returns a DocumentProperties collection that represents all the custom document properties for the document. 
		/// </summary>
		/// <returns>A DocumentProperties collection that represents all the custom document properties for the document. </returns>
		[Description("Returns a DocumentProperties collection that represents all the custom document properties for the document."), Browsable(false)]
		public object CustomDocumentProperties
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("CustomDocumentProperties", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns or sets the interval (in points) between the default tab stops in the document.
		/// </summary>
		/// <value>The interval (in points) between the default tab stops in the document.</value>
		[Description("Returns or sets the interval (in points) between the default tab stops in the document."), Browsable(false)]
		public double DefaultTabStop
		{
			get
			{
				try
				{
					// The invariant format provider matters only if Word hands back the value as a
					// string. A boxed double converts directly.
					if (this.IsConnected)
						return Convert.ToDouble(this.documentObj.GetType().InvokeMember("DefaultTabStop", BindingFlags.GetProperty, null, this.documentObj, null), CultureInfo.InvariantCulture.NumberFormat);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return 0;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("DefaultTabStop", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns an Email object that contains all the e-mail–related properties of the document.
		/// </summary>
		/// <value>An Email object that contains all the e-mail–related properties of the document.</value>
		[Description("Returns an Email object that contains all the e-mail–related properties of the document."), Browsable(false)]
		public object Email
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Email", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// True if Microsoft Word embeds TrueType fonts in the document when it is saved.
		/// </summary>
		/// <returns>True if Microsoft Word embeds TrueType fonts in the document when it is saved. </returns>
		[Description("True if Microsoft Word embeds TrueType fonts in the document when it is saved."), Browsable(false)]
		public bool EmbedTrueTypeFonts
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("EmbedTrueTypeFonts", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("EmbedTrueTypeFonts", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns a Word.Endnotes collection that represents all the endnotes in the document.
		/// </summary>
		/// <returns>A Word.Endnotes collection that represents all the endnotes in the document. </returns>
		[Description("Returns a Word.Endnotes collection that represents all the endnotes in the document."), Browsable(false)]
		public object Endnotes
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Endnotes", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.Envelope object that represents an envelope and envelope features in the document.
		/// </summary>
		/// <returns>A Word.Envelope object that represents an envelope and envelope features in the document.</returns>
		[Description("Returns a Word.Envelope object that represents an envelope and envelope features in the document."), Browsable(false)]
		public object Envelope
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Envelope", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns or sets an ADXFarEastLineBreakLanguageID that represents the East Asian language to use when breaking lines of text in the document.
		/// </summary>
		/// <value>An ADXFarEastLineBreakLanguageID that represents the East Asian language to use when breaking lines of text in the document.</value>
		[Description("Returns or sets an ADXFarEastLineBreakLanguageID that represents the East Asian language to use when breaking lines of text in the document."), Browsable(false)]
		public ADXFarEastLineBreakLanguageID FarEastLineBreakLanguage
		{
			get
			{
				try
				{
					// The raw Word integer is cast without validation, so a value outside the ADX
					// enumeration passes through unchanged.
					if (this.IsConnected)
						return (ADXFarEastLineBreakLanguageID)Convert.ToInt32(this.documentObj.GetType().InvokeMember("FarEastLineBreakLanguage", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				// On failure this returns 0 cast to the enum, not a named member.
				return 0;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("FarEastLineBreakLanguage", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns or sets an ADXFarEastLineBreakLevel that represents the line break control level for the document.
		/// </summary>
		/// <value>An ADXFarEastLineBreakLevel that represents the line break control level for the document.</value>
		[Description("Returns or sets an ADXFarEastLineBreakLevel that represents the line break control level for the document."), Browsable(false)]
		public ADXFarEastLineBreakLevel FarEastLineBreakLevel
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return (ADXFarEastLineBreakLevel)Convert.ToInt32(this.documentObj.GetType().InvokeMember("FarEastLineBreakLevel", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				// The fallback member is returned both when detached and when the call fails, so
				// it cannot tell those cases apart from a real value.
				return ADXFarEastLineBreakLevel.ellFarEastLineBreakLevelNormal;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("FarEastLineBreakLevel", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns a Word.Fields collection that represents all the fields in the document.
		/// </summary>
		/// <returns>A Word.Fields collection that represents all the fields in the document. </returns>
		[Description("Returns a Word.Fields collection that represents all the fields in the document."), Browsable(false)]
		public object Fields
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Fields", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.Footnotes collection that represents all the footnotes in the document.
		/// </summary>
		/// <returns>A Word.Footnotes collection that represents all the footnotes in the document.</returns>
		[Description("Returns a Word.Footnotes collection that represents all the footnotes in the document."), Browsable(false)]
		public object Footnotes
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Footnotes", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.FormFields collection that represents all the form fields in the document.
		/// </summary>
		/// <value>A Word.FormFields collection that represents all the form fields in the document.</value>
		[Description("Returns a Word.FormFields collection that represents all the form fields in the document."), Browsable(false)]
		public object FormFields
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("FormFields", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// True if the document is in form design mode.
		/// </summary>
		/// <returns>True if the document is in form design mode. </returns>
		[Description("True if the document is in form design mode."), Browsable(false)]
		public bool FormsDesign
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("FormsDesign", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
		}
		/// <summary>
		/// Returns a Word.Frames collection that represents all the frames in the document.
		/// </summary>
		/// <returns>A Word.Frames collection that represents all the frames in the document. </returns>
		[Description("Returns a Word.Frames collection that represents all the frames in the document."), Browsable(false)]
		public object Frames
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Frames", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.Frameset object that represents an entire frames page or a single frame on a frames page.
		/// </summary>
		/// <returns>A Word.Frameset object that represents an entire frames page or a single frame on a frames page.</returns>
		[Description("Returns a Word.Frameset object that represents an entire frames page or a single frame on a frames page."), Browsable(false)]
		public object Frameset
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Frameset", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a string that represents the name of a document, including the path.
		/// </summary>
		/// <value>A string that represents the name of a document, including the path.</value>
		[Description("Returns a string that represents the name of a document, including the path."), Browsable(false)]
		public string FullName
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToString(this.documentObj.GetType().InvokeMember("FullName", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return String.Empty;
			}
		}
		/// <summary>
		/// True if a grammar check has been run on the document.
		/// </summary>
		/// <returns>True if a grammar check has been run on the document.</returns>
		[Description("True if a grammar check has been run on the document."), Browsable(false)]
		public bool GrammarChecked
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("GrammarChecked", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("GrammarChecked", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns a Word.ProofreadingErrors collection that represents the sentences that failed the grammar check in the document. Read-only.
		/// </summary>
		/// <returns> A Word.ProofreadingErrors collection that represents the sentences that failed the grammar check in the document.</returns>
		[Description("Returns a Word.ProofreadingErrors collection that represents the sentences that failed the grammar check in the document."), Browsable(false)]
		public object GrammaticalErrors
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("GrammaticalErrors", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns or sets a double that represents the amount of horizontal space between the invisible gridlines that Microsoft Word uses when you draw, move, and resize AutoShapes or East Asian characters in the document.
		/// </summary>
		/// <value>A Double that represents the amount of horizontal space between the invisible gridlines that Microsoft Word uses when you draw, move, and resize AutoShapes or East Asian characters in the document.</value>
		[Description("Returns or sets a double that represents the amount of horizontal space between the invisible gridlines that Microsoft Word uses when you draw, move, and resize AutoShapes or East Asian characters in the document."), Browsable(false)]
		public double GridDistanceHorizontal
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToDouble(this.documentObj.GetType().InvokeMember("GridDistanceHorizontal", BindingFlags.GetProperty, null, this.documentObj, null), CultureInfo.InvariantCulture.NumberFormat);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return 0;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("GridDistanceHorizontal", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns or sets a double that represents the amount of vertical space between the invisible gridlines that Microsoft Word uses when you draw, move, and resize AutoShapes or East Asian characters in the document.
		/// </summary>
		/// <value>A Double that represents the amount of vertical space between the invisible gridlines that Microsoft Word uses when you draw, move, and resize AutoShapes or East Asian characters in the document.</value>
		[Description("Returns or sets a double that represents the amount of vertical space between the invisible gridlines that Microsoft Word uses when you draw, move, and resize AutoShapes or East Asian characters in the document."), Browsable(false)]
		public double GridDistanceVertical
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToDouble(this.documentObj.GetType().InvokeMember("GridDistanceVertical", BindingFlags.GetProperty, null, this.documentObj, null), CultureInfo.InvariantCulture.NumberFormat);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return 0;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("GridDistanceVertical", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// True if Microsoft Word starts the character grid from the upper-left corner of the page. 
		/// </summary>
		/// <returns>True if Microsoft Word starts the character grid from the upper-left corner of the page. </returns>
		[Description("True if Word starts the character grid from the upper-left corner of the page."), Browsable(false)]
		public bool GridOriginFromMargin
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("GridOriginFromMargin", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("GridOriginFromMargin", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns or sets a double that represents the point, relative to the left edge of the page, where you want the invisible grid for drawing, moving, and resizing AutoShapes or East Asian characters to begin in the document.
		/// </summary>
		/// <value>A Double that represents the point, relative to the left edge of the page, where you want the invisible grid for drawing, moving, and resizing AutoShapes or East Asian characters to begin in the document.</value>
		[Description("Returns or sets a double that represents the point, relative to the left edge of the page, where you want the invisible grid for drawing, moving, and resizing AutoShapes or East Asian characters to begin in the document."), Browsable(false)]
		public double GridOriginHorizontal
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToDouble(this.documentObj.GetType().InvokeMember("GridOriginHorizontal", BindingFlags.GetProperty, null, this.documentObj, null), CultureInfo.InvariantCulture.NumberFormat);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return 0;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("GridOriginHorizontal", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns or sets a double that represents the point, relative to the top of the page, where you want the invisible grid for drawing, moving, and resizing AutoShapes or East Asian characters to begin in the document.
		/// </summary>
		/// <value>A Double that represents the point, relative to the top of the page, where you want the invisible grid for drawing, moving, and resizing AutoShapes or East Asian characters to begin in the document.</value>
		[Description("Returns or sets a double that represents the point, relative to the top of the page, where you want the invisible grid for drawing, moving, and resizing AutoShapes or East Asian characters to begin in the document."), Browsable(false)]
		public double GridOriginVertical
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToDouble(this.documentObj.GetType().InvokeMember("GridOriginVertical", BindingFlags.GetProperty, null, this.documentObj, null), CultureInfo.InvariantCulture.NumberFormat);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return 0;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("GridOriginVertical", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns or sets the interval at which Word displays horizontal character gridlines in print layout view.
		/// </summary>
		/// <value>The interval at which Word displays horizontal character gridlines in print layout view.</value>
		[Description("Returns or sets the interval at which Word displays horizontal character gridlines in print layout view."), Browsable(false)]
		public int GridSpaceBetweenHorizontalLines
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToInt32(this.documentObj.GetType().InvokeMember("GridSpaceBetweenHorizontalLines", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return 0;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("GridSpaceBetweenHorizontalLines", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns or sets the interval at which Word displays vertical character gridlines in print layout view.
		/// </summary>
		/// <value>The interval at which Word displays vertical character gridlines in print layout view.</value>
		[Description("Returns or sets the interval at which Word displays vertical character gridlines in print layout view."), Browsable(false)]
		public int GridSpaceBetweenVerticalLines
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToInt32(this.documentObj.GetType().InvokeMember("GridSpaceBetweenVerticalLines", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return 0;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("GridSpaceBetweenVerticalLines", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// The property is used in Microsoft Office Macintosh Edition only.
		/// </summary>
		/// <returns>The property is used in Microsoft Office Macintosh Edition only. </returns>
		[Description("The property is used in Microsoft Office Macintosh Edition only."), Browsable(false)]
		public bool HasMailer
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("HasMailer", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("HasMailer", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// True if a password is required to open the document.
		/// </summary>
		/// <returns>True if a password is required to open the document. </returns>
		[Description("True if a password is required to open the document."), Browsable(false)]
		public bool HasPassword
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("HasPassword", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
		}
		/// <summary>
		/// True if the document has a routing slip attached to it.
		/// </summary>
		/// <returns>True if the document has a routing slip attached to it. </returns>
		[Description("True if the document has a routing slip attached to it."), Browsable(false)]
		public bool HasRoutingSlip
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("HasRoutingSlip", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("HasRoutingSlip", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// The property is obsolete.
		/// </summary>
		/// <returns>The property is obsolete.</returns>
		[Description("The property is obsolete."), Browsable(false)]
		public object HTMLProject
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("HTMLProject", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.Hyperlinks collection that represents all the hyperlinks in the document.
		/// </summary>
		/// <returns>A Word.Hyperlinks collection that represents all the hyperlinks in the document.</returns>
		[Description("Returns a Word.Hyperlinks collection that represents all the hyperlinks in the document."), Browsable(false)]
		public object Hyperlinks
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// True if words in all capital letters can be hyphenated.
		/// </summary>
		/// <returns>True if words in all capital letters can be hyphenated.</returns>
		[Description("True if words in all capital letters can be hyphenated."), Browsable(false)]
		public bool HyphenateCaps
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("HyphenateCaps", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("HyphenateCaps", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns or sets the width of the hyphenation zone, in points.
		/// </summary>
		/// <value>The width of the hyphenation zone, in points.</value>
		[Description("Returns or sets the width of the hyphenation zone, in points."), Browsable(false)]
		public int HyphenationZone
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToInt32(this.documentObj.GetType().InvokeMember("HyphenationZone", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return 0;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("HyphenationZone", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns a Word.Indexes collection that represents all the indexes in the document.
		/// </summary>
		/// <value>A Word.Indexes collection that represents all the indexes in the document. </value>
		[Description("Returns a Word.Indexes collection that represents all the indexes in the document."), Browsable(false)]
		public object Indexes
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Indexes", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.InlineShapes collection that represents all the InlineShape objects in the document. Read-only.
		/// </summary>
		/// <value>A Word.InlineShapes collection that represents all the InlineShape objects in the document.</value>
		[Description("Returns a Word.InlineShapes collection that represents all the InlineShape objects in the document."), Browsable(false)]
		public object InlineShapes
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("InlineShapes", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// True if the document is a master document.
		/// </summary>
		/// <returns>True if the document is a master document.</returns>
		[Description("True if the document is a master document."), Browsable(false)]
		public bool IsMasterDocument
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("IsMasterDocument", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
		}
		/// <summary>
		/// True if the document is a subdocument of a master document.
		/// </summary>
		/// <returns>True if the document is a subdocument of a master document. </returns>
		[Description("True if the document is a subdocument of a master document."), Browsable(false)]
		public bool IsSubdocument
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("IsSubdocument", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false; 
			}
		}


		/// <summary>
		/// Returns or sets the character spacing adjustment for the document.
		/// </summary>
		/// <value>The character spacing adjustment for the document. May be one of the ADXJustificationMode constants.</value>
		[Description("Returns or sets the character spacing adjustment for the document."), Browsable(false)]
		public ADXJustificationMode JustificationMode
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return (ADXJustificationMode)Convert.ToInt32(this.documentObj.GetType().InvokeMember("JustificationMode", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				// This fallback is indistinguishable from a real document setting of the same
				// value.
				return ADXJustificationMode.jmJustificationModeExpand;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("JustificationMode", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// True if Word kerns half-width Latin characters and punctuation marks in the document.
		/// </summary>
		/// <value>True if Word kerns half-width Latin characters and punctuation marks in the document.</value>
		[Description("True if Word kerns half-width Latin characters and punctuation marks in the document."), Browsable(false)]
		public bool KerningByAlgorithm
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("KerningByAlgorithm", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("KerningByAlgorithm", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns or sets the format type that Word should use when automatically formatting the document. Read/write ADXDocumentKind.
		/// </summary>
		[Description("Returns or sets the format type that Word uses when automatically formatting the document."), Browsable(false)]
		public ADXDocumentKind Kind
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return (ADXDocumentKind)Convert.ToInt32(this.documentObj.GetType().InvokeMember("Kind", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				// dkDocumentNotSpecified doubles as the "not connected" answer.
				return ADXDocumentKind.dkDocumentNotSpecified;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("Kind", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns or sets a value that specifies whether Word has detected the language of the specified text.
		/// </summary>
		/// <returns>A value that specifies whether Word has detected the language of the specified text.</returns>
		[Description("Returns or sets a value that specifies whether Word has detected the language of the specified text."), Browsable(false)]
		public bool LanguageDetected
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("LanguageDetected", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("LanguageDetected", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns a Word.ListParagraphs object that represents all the numbered paragraphs in the document.
		/// </summary>
		/// <returns>A Word.ListParagraphs object that represents all the numbered paragraphs in the document.</returns>
		[Description("Returns a Word.ListParagraphs object that represents all the numbered paragraphs in the document."), Browsable(false)]
		public object ListParagraphs
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("ListParagraphs", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.Lists collection that contains all the formatted lists in the document. Read-only.
		/// </summary>
		/// <value>A Word.Lists collection that contains all the formatted lists in the document.</value>
		[Description("Returns a Word.Lists collection that contains all the formatted lists in the document."), Browsable(false)]
		public object Lists
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Lists", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.ListTemplates collection that represents all the list formats for the document. Read-only.
		/// </summary>
		/// <value>A Word.ListTemplates collection that represents all the list formats for the document.</value>
		[Description("Returns a Word.ListTemplates collection that represents all the list formats for the document."), Browsable(false)]
		public object ListTemplates
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("ListTemplates", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// The property is used in Microsoft Office Macintosh Edition only.
		/// </summary>
		/// <returns>The property is used in Microsoft Office Macintosh Edition only. </returns>
		[Description("The property is used in Microsoft Office Macintosh Edition only."), Browsable(false)]
		public object Mailer
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Mailer", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.MailMerge object that represents the mail merge functionality for the document. 
		/// </summary>
		/// <returns>A Word.MailMerge object that represents the mail merge functionality for the document. </returns>
		[Description("Returns a Word.MailMerge object that represents the mail merge functionality for the document."), Browsable(false)]
		public object MailMerge
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("MailMerge", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}

		/// <summary>
		/// Returns the name of the document.
		/// </summary>
		/// <returns>The name of the document.</returns>
		[Description("Returns the name of the document."), Browsable(false)]
		public string Name
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToString(this.documentObj.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return String.Empty;
			}
		}
		/// <summary>
		/// Returns or sets the kinsoku characters after which Word does not break a line.
		/// </summary>
		/// <value>The kinsoku characters after which Word does not break a line.</value>
		[Description("Returns or sets the kinsoku characters after which Word will not break a line."), Browsable(false)]
		public string NoLineBreakAfter
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToString(this.documentObj.GetType().InvokeMember("NoLineBreakAfter", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return String.Empty;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("NoLineBreakAfter", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns or sets the kinsoku characters before which Word will not break a line.
		/// </summary>
		/// <value>The kinsoku characters before which Word will not break a line.</value>
		[Description("Returns or sets the kinsoku characters before which Word will not break a line."), Browsable(false)]
		public string NoLineBreakBefore
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToString(this.documentObj.GetType().InvokeMember("NoLineBreakBefore", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return String.Empty;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("NoLineBreakBefore", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns the encoding used to open the document.
		/// </summary>
		/// <value>Returns the encoding used to open the document. The read-only value is based on the user's locale. The locale determines which languages are installed for editing and how text will be displayed. For example, the Cyrillic character set is not displayed on a system that is localized for a Western European language unless the language has been specifically installed. For more information about character sets and encoding, see the International Features part of the Help system.</value>
		[Description("Returns the encoding used to open the document."), Browsable(false)]
		public ADXEncoding OpenEncoding
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return (ADXEncoding)Convert.ToInt32(this.documentObj.GetType().InvokeMember("OpenEncoding", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				// 0 cast to ADXEncoding is the detached/failure value.
				return 0;
			}
		}
		/// <summary>
		/// True if Word optimizes the document for viewing in Microsoft Word 97 by disabling any incompatible formatting.
		/// </summary>
		/// <value>True if Word optimizes the document for viewing in Microsoft Word 97 by disabling any incompatible formatting.</value>
		[Description("True if Word optimizes the document for viewing in Microsoft Word 97 by disabling any incompatible formatting."), Browsable(false)]
		public bool OptimizeForWord97
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("OptimizeForWord97", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("OptimizeForWord97", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns or sets a Word.PageSetup object that is associated with the document. Read/write.
		/// </summary>
		/// <returns>A Word.PageSetup object that is associated with the document. </returns>
		[Description("Returns a Word.PageSetup object that is associated with the document."), Browsable(false)]
		public object PageSetup
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("PageSetup", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("PageSetup", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns a Word.Paragraphs collection that represents all the paragraphs in the document.
		/// </summary>
		/// <returns>A Word.Paragraphs collection that represents all the paragraphs in the document.</returns>
		[Description("Returns a Word.Paragraphs collection that represents all the paragraphs in the document."), Browsable(false)]
		public object Paragraphs
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Paragraphs", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns an Object that represents the parent object of the document. Read-only.
		/// </summary>
		/// <returns>An Object that represents the parent object of the document.</returns>
		[Description("Returns an Object that represents the parent object of the document."), Browsable(false)]
		public object Parent
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Parent", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Sets a password that must be supplied to open the document.
		/// </summary>
		[Description("Sets a password that must be supplied to open the document."), Browsable(false)]
		public string Password
		{
			// Write-only. The Word object model exposes no readable password.
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("Password", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns the disk or Web path to the document.
		/// </summary>
		/// <returns>The disk or Web path to the document.</returns>
		[Description("Returns the disk or Web path to the document."), Browsable(false)]
		public string Path
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToString(this.documentObj.GetType().InvokeMember("Path", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return String.Empty;
			}
		}
		/// <summary>
		/// True if Microsoft Word prints onto a preprinted form only the data entered in the corresponding online form.
		/// </summary>
		/// <returns>True if Microsoft Word prints onto a preprinted form only the data entered in the corresponding online form. </returns>
		[Description("True if Word prints onto a preprinted form only the data entered in the corresponding online form."), Browsable(false)]
		public bool PrintFormsData
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("PrintFormsData", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("PrintFormsData", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// True if the document is formatted to use fractional point spacing to display and print characters.
		/// </summary>
		/// <returns>True if the document is formatted to use fractional point spacing to display and print characters.</returns>
		[Description("True if the document is formatted to use fractional point spacing to display and print characters."), Browsable(false)]
		public bool PrintFractionalWidths
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("PrintFractionalWidths", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("PrintFractionalWidths", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// True if PRINT field instructions (such as PostScript commands) in the document are to be printed on top of text and graphics when a PostScript printer is used.
		/// </summary>
		/// <returns>True if PRINT field instructions (such as PostScript commands) in the document are to be printed on top of text and graphics when a PostScript printer is used.</returns>
		[Description("True if PRINT field instructions (such as PostScript commands) in the document are to be printed on top of text and graphics when a PostScript printer is used."), Browsable(false)]
		public bool PrintPostScriptOverText
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("PrintPostScriptOverText", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("PrintPostScriptOverText", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// True if revision marks are printed with the document. False if revision marks aren't printed (that is, tracked changes are printed as if they'd been accepted). 
		/// </summary>
		/// <returns>True if revision marks are printed with the document. False if revision marks aren't printed (that is, tracked changes are printed as if they'd been accepted).</returns>
		[Description("True if revision marks are printed with the document. False if revision marks aren't printed (that is, tracked changes are printed as if they'd been accepted)."), Browsable(false)]
		public bool PrintRevisions
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("PrintRevisions", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("PrintRevisions", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns an ADXProtectionType for the document.
		/// </summary>
		/// <value>An ADXProtectionType that represents the protection type for the document.</value>
		[Description("Returns the protection type for the document."), Browsable(false)]
		public ADXProtectionType ProtectionType
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return (ADXProtectionType)Convert.ToInt32(this.documentObj.GetType().InvokeMember("ProtectionType", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				// ptNoProtection is also returned when detached or when the call fails. Callers
				// must not read it as proof that the document is unprotected.
				return ADXProtectionType.ptNoProtection;
			}
		}
		/// <summary>
		/// Returns a Word.ReadabilityStatistics collection that represents the readability statistics for the document.
		/// </summary>
		/// <returns>A Word.ReadabilityStatistics collection that represents the readability statistics for the document.</returns>
		[Description("Returns a Word.ReadabilityStatistics collection that represents the readability statistics for the document."), Browsable(false)]
		public object ReadabilityStatistics
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("ReadabilityStatistics", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// True if changes to the document cannot be saved to the original document. Read-only Boolean.
		/// </summary>
		[Description("True if changes to the document cannot be saved to the original document."), Browsable(false)]
		public bool ReadOnly
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("ReadOnly", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
		}
		/// <summary>
		/// True if Microsoft Word displays a message box whenever a user opens the document, suggesting that it be opened as read-only.
		/// </summary>
		/// <returns>True if Microsoft Word displays a message box whenever a user opens the document, suggesting that it be opened as read-only. </returns>
		[Description("True if Word displays a message box whenever a user opens the document, suggesting that it be opened as read-only."), Browsable(false)]
		public bool ReadOnlyRecommended
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("ReadOnlyRecommended", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("ReadOnlyRecommended", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns a Word.Revisions collection that represents the tracked changes in the document.
		/// </summary>
		/// <returns>A Word.Revisions collection that represents the tracked changes in the document.</returns>
		[Description("Returns a Word.Revisions collection that represents the tracked changes in the document."), Browsable(false)]
		public object Revisions
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Revisions", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// True if the document been routed to the next recipient.
		/// </summary>
		/// <returns>True if the document has been routed to the next recipient. </returns>
		[Description("True if the document has been routed to the next recipient."), Browsable(false)]
		public bool Routed
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("Routed", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
		}
		/// <summary>
		/// Returns a Word.RoutingSlip object that represents the routing slip information for the document.
		/// </summary>
		/// <value>A Word.RoutingSlip object that represents the routing slip information for the document.</value>
		[Description("Returns a Word.RoutingSlip object that represents the routing slip information for the document."), Browsable(false)]
		public object RoutingSlip
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("RoutingSlip", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// True if the document or template has not changed since it was last saved. False if Word displays a prompt to save changes when the document is closed. Read/write Boolean. 
		/// </summary>
		/// <returns>True if the document or template has not changed since it was last saved. False if Word displays a prompt to save changes when the document is closed.</returns>
		[Description("True if the document or template has not changed since it was last saved. False if Word displays a prompt to save changes when the document is closed."), Browsable(false)]
		public bool Saved
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("Saved", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("Saved", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns or sets the encoding to use when saving the document.
		/// </summary>
		/// <value>The encoding to use when saving the document. The read-only value is based on the user's locale. The locale determines which languages are installed for editing and how text will be displayed. For example, the Cyrillic character set is not displayed on a system that is localized for a Western European language unless the language has been specifically installed. For more information about character sets and encoding, see the International Features part of the Help system.</value>
		[Description("Returns or sets the encoding to use when saving the document."), Browsable(false)]
		public ADXEncoding SaveEncoding
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return (ADXEncoding)Convert.ToInt32(this.documentObj.GetType().InvokeMember("SaveEncoding", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return 0;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("SaveEncoding", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns the file format of the document or file converter. Read-only Long. 
		/// </summary>
		[Description("Returns the file format of the document or file converter."), Browsable(false)]
		public int SaveFormat
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToInt32(this.documentObj.GetType().InvokeMember("SaveFormat", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return 0;
			}
		}
		/// <summary>
		/// True if Microsoft Word saves the data entered in a form as a tab-delimited record for use in a database.
		/// </summary>
		/// <returns>True if Microsoft Word saves the data entered in a form as a tab-delimited record for use in a database. </returns>
		[Description("True if Word saves the data entered in a form as a tab-delimited record for use in a database."), Browsable(false)]
		public bool SaveFormsData
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("SaveFormsData", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("SaveFormsData", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// True if Microsoft Word saves a subset of the embedded TrueType fonts with the document.
		/// </summary>
		/// <returns>True if Microsoft Word saves a subset of the embedded TrueType fonts with the document. </returns>
		[Description("True if Word saves a subset of the embedded TrueType fonts with the document."), Browsable(false)]
		public bool SaveSubsetFonts
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("SaveSubsetFonts", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("SaveSubsetFonts", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns an Office.Scripts collection that represents the collection of HTML scripts in the document.
		/// </summary>
		/// <returns>An Office.Scripts collection that represents the collection of HTML scripts in the document.</returns>
		[Description("Returns an Office.Scripts collection that represents the collection of HTML scripts in the document."), Browsable(false)]
		public object Scripts
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Scripts", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.Sections collection that represents the sections in the document.
		/// </summary>
		/// <returns>A Word.Sections collection that represents the sections in the document.</returns>
		[Description("Returns a Word.Section collection that represents the sections in the document."), Browsable(false)]
		public object Sections
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Sections", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.Sentences collection that represents all the sentences in the document.
		/// </summary>
		/// <returns>A Word.Sentences collection that represents all the sentences in the document.</returns>
		[Description("Returns a Word.Sentences collection that represents all the sentences in the document."), Browsable(false)]
		public object Sentences
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Sentences", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.Shapes collection that represents all the Shape objects in the document.
		/// </summary>
		/// <returns>A Word.Shapes collection that represents all the Shape objects in the document.</returns>
		[Description("Returns a Word.Shapes collection that represents all the Shape objects in the document."), Browsable(false)]
		public object Shapes
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Shapes", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// True if grammatical errors are marked by a wavy green line in the document.
		/// </summary>
		/// <returns>True if grammatical errors are marked by a wavy green line in the document.</returns>
		[Description("True if grammatical errors are marked by a wavy green line in the document."), Browsable(false)]
		public bool ShowGrammaticalErrors
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("ShowGrammaticalErrors", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("ShowGrammaticalErrors", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// True if tracked changes in the document are shown on the screen.
		/// </summary>
		/// <value>True if tracked changes in the document are shown on the screen.</value>
		[Description("True if tracked changes in the document are shown on the screen."), Browsable(false)]
		public bool ShowRevisions
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("ShowRevisions", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("ShowRevisions", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// True if an automatic spelling checker underlines spelling errors in the document.
		/// </summary>
		/// <value> True if an automatic spelling checker underlines spelling errors in the document.</value>
		[Description("True if Word underlines spelling errors in the document."), Browsable(false)]
		public bool ShowSpellingErrors
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("ShowSpellingErrors", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("ShowSpellingErrors", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// True if an automatic summary is displayed for the document.
		/// </summary>
		/// <value>True if an automatic summary is displayed for the document.</value>
		[Description("True if an automatic summary is displayed for the document."), Browsable(false)]
		public bool ShowSummary
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("ShowSummary", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("ShowSummary", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// True if AutoShapes or East Asian characters are automatically aligned with an invisible grid when they are drawn, moved, or resized in the document.
		/// </summary>
		/// <returns>True if AutoShapes or East Asian characters are automatically aligned with an invisible grid when they are drawn, moved, or resized in the document.</returns>
		[Description("True if AutoShapes or East Asian characters are automatically aligned with an invisible grid when they are drawn, moved, or resized in the document."), Browsable(false)]
		public bool SnapToGrid
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("SnapToGrid", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("SnapToGrid", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// True if Word automatically aligns AutoShapes or East Asian characters with invisible gridlines that go through the vertical and horizontal edges of other AutoShapes or East Asian characters in the document.
		/// </summary>
		/// <returns>True if Word automatically aligns AutoShapes or East Asian characters with invisible gridlines that go through the vertical and horizontal edges of other AutoShapes or East Asian characters in the document.</returns>
		[Description("True if Word automatically aligns AutoShapes or East Asian characters with invisible gridlines that go through the vertical and horizontal edges of other AutoShapes or East Asian characters in the document."), Browsable(false)]
		public bool SnapToShapes
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("SnapToShapes", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("SnapToShapes", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// True if spelling has been checked throughout the document. False if all or some of the range or document has not been checked for spelling.
		/// </summary>
		/// <returns>True if spelling has been checked throughout the document. False if all or some of the range or document has not been checked for spelling.</returns>
		[Description("True if spelling has been checked throughout the document. False if all or some of the range or document has not been checked for spelling."), Browsable(false)]
		public bool SpellingChecked
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("SpellingChecked", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("SpellingChecked", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns a Word.ProofreadingErrors collection that represents the words identified as spelling errors in the document.
		/// </summary>
		/// <returns>A Word.ProofreadingErrors collection that represents the words identified as spelling errors in the document.</returns>
		[Description("Returns a Word.ProofreadingErrors collection that represents the words identified as spelling errors in the document."), Browsable(false)]
		public object SpellingErrors
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("SpellingErrors", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.StoryRanges collection that represents all the stories in the document.
		/// </summary>
		/// <returns>A Word.StoryRanges collection that represents all the stories in the document.</returns>
		[Description("Returns a Word.StoryRanges collection that represents all the stories in the document."), Browsable(false)]
		public object StoryRanges
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("StoryRanges", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.Styles collection for the document.
		/// </summary>
		/// <returns>A Word.Styles collection for the document.</returns>
		[Description("Returns a Word.Styles collection for the document."), Browsable(false)]
		public object Styles
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Styles", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.Subdocuments collection that represents all the subdocuments in the document.
		/// </summary>
		/// <returns>A Word.Subdocuments collection that represents all the subdocuments in the document. </returns>
		[Description("Returns a Word.Subdocuments collection that represents all the subdocuments in the document."), Browsable(false)]
		public object Subdocuments
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Subdocuments", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns or sets the length of the summary as a percentage of the document length.
		/// </summary>
		/// <value>The length of the summary as a percentage of the document length.</value>
		[Description("Returns or sets the length of the summary as a percentage of the document length."), Browsable(false)]
		public int SummaryLength
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToInt32(this.documentObj.GetType().InvokeMember("SummaryLength", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return 0;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("SummaryLength", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns or sets an ADXSummaryMode that represents the way a summary is displayed.
		/// </summary>
		/// <value>An ADXSummaryMode that represents the way a summary is displayed.</value>
		[Description("Returns or sets the way a summary is displayed."), Browsable(false)]
		public ADXSummaryMode SummaryViewMode
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return (ADXSummaryMode)Convert.ToInt32(this.documentObj.GetType().InvokeMember("SummaryViewMode", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return ADXSummaryMode.smSummaryModeHighlight;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("SummaryViewMode", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns a Word.Tables collection that represents all the tables in the document.
		/// </summary>
		/// <returns>A Word.Tables collection that represents all the tables in the document.</returns>
		[Description("Returns a Word.Tables collection that represents all the tables in the document."), Browsable(false)]
		public object Tables
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Tables", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.TableOfAuthorities collection that represents the tables of authorities in the document.
		/// </summary>
		/// <returns>A Word.TableOfAuthorities collection that represents the tables of authorities in the document.</returns>
		[Description("Returns a Word.TableOfAuthorities collection that represents the tables of authorities in the document."), Browsable(false)]
		public object TablesOfAuthorities
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("TablesOfAuthorities", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.TablesOfAuthoritiesCategories collection that represents the available table of authorities categories for the document.
		/// </summary>
		/// <returns>A Word.TablesOfAuthoritiesCategories collection that represents the available table of authorities categories for the document.</returns>
		[Description("Returns a Word.TablesOfAuthoritiesCategories collection that represents the available table of authorities categories for the document."), Browsable(false)]
		public object TablesOfAuthoritiesCategories
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("TablesOfAuthoritiesCategories", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.TablesOfContents collection that represents the tables of contents in the document.
		/// </summary>
		/// <returns>A Word.TablesOfContents collection that represents the tables of contents in the document.</returns>
		[Description("Returns a Word.TablesOfContents collection that represents the tables of contents in the document."), Browsable(false)]
		public object TablesOfContents
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("TablesOfContents", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.TablesOfFigures collection that represents the tables of figures in the document.
		/// </summary>
		/// <returns>A Word.TablesOfFigures collection that represents the tables of figures in the document.</returns>
		[Description("Returns a Word.TablesOfFigures collection that represents the tables of figures in the document."), Browsable(false)]
		public object TablesOfFigures
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("TablesOfFigures", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// True if changes are tracked in the document.
		/// </summary>
		/// <returns>True if changes are tracked in the document.</returns>
		[Description("True if changes are tracked in the document."), Browsable(false)]
		public bool TrackRevisions
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("TrackRevisions", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("TrackRevisions", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns an ADXDocumentType that represents the document type (template or document). Read-only.
		/// </summary>
		[Description("Returns the document type (template or document)."), Browsable(false)]
		public ADXDocumentType Type
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return (ADXDocumentType)Convert.ToInt32(this.documentObj.GetType().InvokeMember("Type", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				// dtTypeDocument is the fallback when detached or on failure.
				return ADXDocumentType.dtTypeDocument;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("Type", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// True if the styles in the document are updated to match the styles in the attached template each time the document is opened.
		/// </summary>
		/// <returns>True if the styles in the document are updated to match the styles in the attached template each time the document is opened.</returns>
		[Description("True if the styles in the document are updated to match the styles in the attached template each time the document is opened."), Browsable(false)]
		public bool UpdateStylesOnOpen
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("UpdateStylesOnOpen", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("UpdateStylesOnOpen", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// True if the document was created or opened by the user.
		/// </summary>
		/// <returns>True if the document was created or opened by the user.</returns>
		[Description("True if the document was created or opened by the user."), Browsable(false)]
		public bool UserControl
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("UserControl", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("UserControl", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// Returns a Word.Variables collection that represents the variables stored in the document.
		/// </summary>
		/// <value>A Word.Variables collection that represents the variables stored in the document.</value>
		[Description("Returns a Word.Variables collection that represents the variables stored in the document."), Browsable(false)]
		public object Variables
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Variables", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// True if the Microsoft Visual Basic for Applications (VBA) project for the document has been digitally signed.
		/// </summary>
		/// <returns>True if the Microsoft Visual Basic for Applications (VBA) project for the document has been digitally signed. </returns>
		[Description("True if the Microsoft Visual Basic for Applications (VBA) project for the document has been digitally signed."), Browsable(false)]
		public bool VBASigned
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("VBASigned", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
		}
		/// <summary>
		/// Returns the Office.VBProject object for the template or document.
		/// </summary>
		/// <value>The Office.VBProject object for the template or document.</value>
		[Description("Returns the Office.VBProject object for the template or document."), Browsable(false)]
		public object VBProject
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("VBProject", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.Versions collection that represents all the versions of the document.
		/// </summary>
		/// <returns>A Word.Versions collection that represents all the versions of the document.</returns>
		[Description("Returns a Word.Versions collection that represents all the versions of the document."), Browsable(false)]
		public object Versions
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Versions", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.WebOptions object, which contains document-level attributes used by Microsoft Word when you save a document as a Web page or open a Web page.
		/// </summary>
		/// <value>A Word.WebOptions object, which contains document-level attributes used by Microsoft Word when you save a document as a Web page or open a Web page.</value>
		[Description("Returns a Word.WebOptions object, which contains document-level attributes used by Microsoft Word when you save a document as a Web page or open a Web page."), Browsable(false)]
		public object WebOptions
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("WebOptions", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.Windows collection that represents all windows for the document.
		/// </summary>
		/// <value>A Word.Windows collection that represents all windows for the document.</value>
		[Description("Returns a Word.Windows collection that represents all windows for the document."), Browsable(false)]
		public object Windows
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Windows", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Returns a Word.Words collection that represents all the words in the document.
		/// </summary>
		/// <returns>A Word.Words collection that represents all the words in the document.</returns>
		[Description("Returns a Word.Words collection that represents all the words in the document."), Browsable(false)]
		public object Words
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return this.documentObj.GetType().InvokeMember("Words", BindingFlags.GetProperty, null, this.documentObj, null);
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return null;
			}
		}
		/// <summary>
		/// Sets a password for saving changes to the document.
		/// </summary>
		/// <value>A password for saving changes to the document.</value>
		[Description("Sets a password for saving changes to the document."), Browsable(false)]
		public string WritePassword
		{
			// Write-only, like Password.
			set
			{
				try
				{
					if (this.IsConnected)
						this.documentObj.GetType().InvokeMember("WritePassword", BindingFlags.SetProperty, null, this.documentObj, new object[] {value});
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}
			}
		}
		/// <summary>
		/// True if the document is protected with a write password.
		/// </summary>
		/// <returns>True if the document is protected with a write password.</returns>
		[Description("True if the document is protected with a write password."), Browsable(false)]
		public bool WriteReserved
		{
			get
			{
				try
				{
					if (this.IsConnected)
						return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("WriteReserved", BindingFlags.GetProperty, null, this.documentObj, null));
				}
				catch(Exception ex)
				{
					MainModule.DoError(this, ex);
				}	
				return false;
			}
		}
		#endregion

		#region MS Word Document Level Customization: Methods 
		/// <summary>
		/// Accepts all revisions in the specified document.
		/// </summary>
		public void AcceptAllRevisions()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("AcceptAllRevisions", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Activates the specified document. 
		/// </summary>
		public void Activate()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("Activate", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Adds the document to your list of favorite documents.
		/// </summary>
		public void AddToFavorites()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("AddToFavorites", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Applies a theme to the specified document.
		/// </summary>
		/// <param name="name">Required String. The name of the theme to apply to the specified document. This can be the full path to a file or a query for the theme name returned by Theme.Name.</param>
		public void ApplyTheme(string name)
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("ApplyTheme", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {name});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Formats a document with the specified autoformat. Not available for Microsoft Internet Explorer 4.0.
		/// </summary>
		public void AutoFormat()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("AutoFormat", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Creates an abstract of the active document. The abstract may be an independent document or an annotation. 
		/// </summary>
		/// <param name="length">Optional Long. The length of the summary as a percentage of the length of the document.</param>
		/// <param name="mode">Optional Long. Determines how to present the document. Can be any wdSummaryMode constant.</param>
		/// <param name="updateProperties">Optional Variant. True to update the summary properties in the active document.</param>
		/// <returns>A Document object that represents the new document.</returns>
		public object AutoSummarize(object length, object mode, object updateProperties)
		{
			try
			{
				// Word receives the arguments positionally in this order. Callers pass
				// Type.Missing (or System.Reflection.Missing.Value) for arguments they want to
				// omit.
				if (this.IsConnected)
					return this.documentObj.GetType().InvokeMember("AutoSummarize", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {length, mode, updateProperties});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
			// Null means detached or failed, not an empty result.
			return null;
		}
		/// <summary>
		/// Checks the document for inconsistent use of spaces and tab marks, non-breaking spaces or hyphens, or spaces typed for indents.
		/// </summary>
		public void CheckConsistency()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("CheckConsistency", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Checks the document for grammatical errors.
		/// </summary>
		public void CheckGrammar()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("CheckGrammar", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Checks the contents of the document for errors in spelling.
		/// </summary>
		/// <param name="customDictionary">Optional Variant. The custom dictionary to be added to the spelling checker. It can be a string specifying the file name (no path) of the custom dictionary, or it can be a Dictionary object (DictionaryType).</param>
		/// <param name="ignoreUppercase">Optional Variant. True to have the spelling checker ignore all uppercase words.</param>
		/// <param name="alwaysSuggest">Optional Variant. True to have the spelling checker suggest alternative spellings for misspelled words.</param>
		/// <param name="customDictionary2">Optional Variant. The second custom dictionary to be used by the spelling checker. It can be either a text string specifying the file name (no path) of the custom dictionary, or it can be a Dictionary object. </param>
		/// <param name="customDictionary3">Optional Variant. Third custom dictionary.</param>
		/// <param name="customDictionary4">Optional Variant. Fourth custom dictionary.</param>
		/// <param name="customDictionary5">Optional Variant. Fifth custom dictionary.</param>
		/// <param name="customDictionary6">Optional Variant. Sixth custom dictionary.</param>
		/// <param name="customDictionary7">Optional Variant. Seventh custom dictionary.</param>
		/// <param name="customDictionary8">Optional Variant. Eighth custom dictionary.</param>
		/// <param name="customDictionary9">Optional Variant. Ninth custom dictionary.</param>
		/// <param name="customDictionary10">Optional Variant. Tenth custom dictionary.</param>
		public void CheckSpelling(object customDictionary, object ignoreUppercase, object alwaysSuggest, object customDictionary2, object customDictionary3, object customDictionary4, object customDictionary5, object customDictionary6, object customDictionary7, object customDictionary8, object customDictionary9, object customDictionary10)
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("CheckSpelling", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {customDictionary, ignoreUppercase, alwaysSuggest, customDictionary2, customDictionary3, customDictionary4, customDictionary5, customDictionary6, customDictionary7, customDictionary8, customDictionary9, customDictionary10});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		///  Closes the specified document.
		/// </summary>
		/// <param name="saveChanges">Optional Variant. Specifies whether to save changes. If this argument is omitted, the value of the Saved property is used to determine whether to save the changes.</param>
		/// <param name="originalFormat">Optional Variant. The format in which to save the documents. Can be any WdOriginalFormat constant.</param>
		/// <param name="routeDocument">Optional Variant. True to route the specified document to the next recipient. If the document doesn't have a routing slip, Microsoft Word starts the Routing Slip dialog box. If this argument is omitted, Word doesn't route the document.</param>
		public void CloseDocument(object saveChanges, object originalFormat, object routeDocument)
		{
			try
			{
				// The method is named CloseDocument because this class already has an event named
				// Close. The Word member invoked is still "Close".
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, this.documentObj, new object[] { saveChanges, originalFormat, routeDocument });
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Returns the print preview display to normal editing display.
		/// </summary>
		public void ClosePrintPreview()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("ClosePrintPreview", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Creates a comparison document that shows differences between the specified document and the active document.
		/// </summary>
		/// <param name="name">Required String. The name, including the fully qualified path, of the document to which the active document is compared. This argument can also be a Document object.</param>
		public void Compare(string name)
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("Compare", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {name});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Counts the specified item (words, lines, pages, or so on) in the document.
		/// </summary>
		/// <param name="statistic">Required ADXStatistic. The item to count.</param>
		/// <param name="includeFootnotesAndEndnotes">Optional Variant. True to include counts for text in footnotes and endnotes.</param>
		/// <returns>An Integer value.</returns>
		public int ComputeStatistics(ADXStatistic statistic, object includeFootnotesAndEndnotes)
		{
			try
			{
				// ADXStatistic is passed boxed, so its numeric values must match Word's own
				// statistic constants.
				if (this.IsConnected)
					return Convert.ToInt32(this.documentObj.GetType().InvokeMember("ComputeStatistics", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {statistic, includeFootnotesAndEndnotes}));
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
			// 0 is returned both for an actual count of zero and for failure.
			return 0;
		}
		/// <summary>
		/// Converts the specified numbers (or sequence identifiers) in the document to text and removes the fields.
		/// </summary>
		/// <param name="numberType">Optional Variant. The types of number to convert to text. Can be any WdNumberType constant.</param>
		public void ConvertNumbersToText(object numberType)
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("ConvertNumbersToText", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {numberType});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Copies the formatting of paragraphs and characters in the specified document, and adds (or updates) paragraph and character styles in the attached template with the same names as the copied styles. 
		/// </summary>
		/// <param name="template">Required String. The name of the template from which the styles were copied.</param>
		public void CopyStylesFromTemplate(string template)
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("CopyStylesFromTemplate", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {template});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Returns the number of numbered items, headings and numbered paragraphs, for instance, in the specified document.
		/// </summary>
		/// <param name="numberType">Optional Variant. The type of number. Can be any WdNumberType constant.</param>
		/// <param name="level">Optional Variant. The list level whose numbered list items you want to count; an integer from 0 through 9. Use 0 (zero) to count all the list levels. This argument is used only when numberType is wdNumberListNum.</param>
		/// <returns>An Integer value.</returns>
		public int CountNumberedItems(object numberType, object level)
		{
			try
			{
				if (this.IsConnected)
					return Convert.ToInt32(this.documentObj.GetType().InvokeMember("CountNumberedItems", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {numberType, level}));
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
			// As with ComputeStatistics, 0 does not separate "none" from "failed".
			return 0;
		}
		/// <summary>
		/// This parameterized method allows you to create a customized letter instead of using the default letter. See the Microsoft Word object model reference for more details.
		/// </summary>
		public object CreateLetterContent(string dateFormat, bool includeHeaderFooter, string pageDesign, ADXLetterStyle letterStyle, bool letterhead, ADXLetterheadLocation letterheadLocation, float letterheadSize, 
			string recipientName, string recipientAddress, string salutation, ADXSalutationType salutationType, string recipientReference, string mailingInstructions, string attentionLine, string subject, string ccList, 
			string returnAddress, string senderName, string closing, string senderCompany, string senderJobTitle, string senderInitials, int enclosureNumber, 
			object infoBlock, object recipientCode, object recipientGender, object returnAddressShortForm, object senderCity, object senderCode, object senderGender, object senderReference)
		{
			try
			{
				// All 31 arguments go in this exact order. Reordering the parameter list without
				// reordering this array would send values to the wrong slots.
				if (this.IsConnected)
					return this.documentObj.GetType().InvokeMember("CreateLetterContent", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {dateFormat, includeHeaderFooter, pageDesign, letterStyle, letterhead, letterheadLocation, letterheadSize,
																	recipientName, recipientAddress, salutation, salutationType, recipientReference, mailingInstructions, attentionLine, subject, ccList,
																	returnAddress, senderName, closing, senderCompany, senderJobTitle, senderInitials, enclosureNumber,
																	infoBlock, recipientCode, recipientGender, returnAddressShortForm, senderCity, senderCode, senderGender, senderReference});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
			return null;
		}
		/// <summary>
		/// Displays the data form of the specified document. If the document has not been formatted as a form, Microsoft Word displays an error message.
		/// </summary>
		public void DataForm()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("DataForm", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Detects the language of the document.
		/// </summary>
		public void DetectLanguage()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("DetectLanguage", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Use the EditionOptions method to perform editions for all fields. Valid options are: opening, closing, changing, sendingtoserver, 
		/// ole, and frequent. 
		/// </summary>
		/// <param name="option">Use either a constant or a string. Valid options are opening, closing, changing, sendingtoserver,ole,
		/// and frequent. </param>
		public void EditionOptions(ADXEditionType type, ADXEditionOption option, string name, object format)
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("EditionOptions", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {type, option, name, format});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Shortens or expands the document to fit the specified number of pages.
		/// </summary>
		public void FitToPages()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("FitToPages", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Jumps to a specified hyperlink.
		/// </summary>
		/// <param name="address">Required String. The Web address (URL) or file system path that identifies the document or file to jump to.</param>
		/// <param name="subAddress">Optional Variant. The sub-address of a PowerPoint slide if the document is presented by using Microsoft PowerPoint.</param>
		/// <param name="newWindow">Optional Variant. True to jump to a new document window.</param>
		/// <param name="addHistory">Optional Variant. True to record this jump in the Web toolbar history list.</param>
		/// <param name="extraInfo">Optional Variant. For Internet addresses, this argument sends additional information to the server. For instance, this information might include a specified username and password. For nonworking hyperlinks, this argument sends unknown information back to the applications (and possibly back to stylesheets and attributes) when following the link.</param>
		/// <param name="method">Optional Variant. For Internet addresses, this argument sets an HTTP method where valid values are UseDefault, wdMethodGet, or wdMethodPost.</param>
		/// <param name="headerInfo">Optional Variant. For Internet addresses, this argument specifies HTTP headers to send in the jump request.</param>
		public void FollowHyperlink(object address, object subAddress, object newWindow, object addHistory, object extraInfo, object method, object headerInfo)
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("FollowHyperlink", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {address, subAddress, newWindow, addHistory, extraInfo, method, headerInfo});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Forwards the specified document as an e-mail message or attachment to its recipients. Use the ForwardMailer method to forward a document to one recipient.
		/// </summary>
		public void ForwardMailer()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("ForwardMailer", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Returns an array of strings representing the specified cross-references that are available to be inserted into the document.
		/// </summary>
		/// <param name="referenceType">Required String. A cross-reference type that corresponds to an item in the Reference type list in the Cross-reference dialog box.</param>
		public object GetCrossReferenceItems(object referenceType)
		{
			try
			{
				if (this.IsConnected)
					return this.documentObj.GetType().InvokeMember("GetCrossReferenceItems", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {referenceType});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
			return null;
		}
		/// <summary>
		/// Returns an array of strings containing letter content for the document.
		/// </summary>
		public object GetLetterContent()
		{
			try
			{
				if (this.IsConnected)
					return this.documentObj.GetType().InvokeMember("GetLetterContent", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
			return null;
		}
		/// <summary>
		/// Returns a Range object that represents the specified item and reference. If there is no item at the specified location, this method returns Nothing.
		/// </summary>
		/// <param name="what">Optional Variant. The item to look for. Can be any WdGoToItem constant.</param>
		/// <param name="which">Optional Variant. Specifies which item to look for. Can be any WdGoToDirection constant.</param>
		/// <param name="count">Optional Variant. This parameter is ignored if which is wdGoToFirst or wdGoToLast.</param>
		/// <param name="name">Optional Variant. If the value of what is wdGoToBookmark, this is the bookmark name. If the value of what is wdGoToComment, this is the comment "author" value. If the value of what is wdGoToField, this is the one-based field number within the active document.</param>
		/// <returns>A Range object that represents the specified item and reference. If there is no item at the specified location, this method returns Nothing.</returns>
		public object GoTo(object what, object which, object count, object name)
		{
			try
			{
				if (this.IsConnected)
					return this.documentObj.GetType().InvokeMember("GoTo", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {what, which, count, name});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
			return null;
		}
		/// <summary>
		/// Makes the document's compatibility option settings codependent with the normal template.
		/// </summary>
		public void MakeCompatibilityDefault()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("MakeCompatibilityDefault", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Starts manual hyphenation of the specified document.
		/// </summary>
		public void ManualHyphenation()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("ManualHyphenation", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Combines the specified document with another document. Any unsaved changes in either document are saved. The changes appear as revision marks in the merged document.
		/// </summary>
		/// <param name="fileName">Required String. The name of the document with which to combine the specified document.</param>
		public void Merge(string fileName)
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("Merge", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {fileName});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Posts the specified document to a server. If the document resides on the server, the method replaces the document on the server. If the document doesn't reside on the server, the method enables the user to save the file to its location on the server. Use Posting to post a document.
		/// </summary>
		public void Post()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("Post", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Runs a slide show of one or more Word documents by using Microsoft PowerPoint. Use the PresentIt method to demonstrate a document as a presentation.
		/// </summary>
		public void PresentIt()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("PresentIt", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Prints the specified document.
		/// </summary>
		/// <param name="background">Optional Variant. True to print the document in the background.</param>
		/// <param name="append">Optional Variant. True to append the specified document to the file that's specified by the OutputFileName argument.</param>
		/// <param name="range">Optional Variant. Specifies which part of the document should be printed (see the PrintRange constants).</param>
		/// <param name="outputFileName">Optional Variant. The name of the file to which you want to print the document.</param>
		/// <param name="from">Optional Variant. The page to start printing from.</param>
		/// <param name="to">Optional Variant. The last page to print.</param>
		/// <param name="item">Optional Variant. The part of the document to print.</param>
		/// <param name="copies">Optional Variant. The number of copies to print.</param>
		/// <param name="pages">Optional Variant. The individual pages to print. Enclose the list of pages in double quotation marks (" ").</param>
		/// <param name="pageType">Optional Variant. The type of pages to print.</param>
		/// <param name="printToFile">Optional Variant. True to print to a file.</param>
		/// <param name="collate">Optional Variant. True to collate the copies when you print multiple copies of a document.</param>
		/// <param name="activePrinterMacGX">Optional Variant. The name of the active printer when running on the Macintosh operating system that has MacOS 8.5 or later installed.</param>
		/// <param name="manualDuplexPrint">Optional Variant. True to manually print on both sides of the page (for example, if the printer does not support duplex printing).</param>
		/// <param name="printZoomColumn">Optional Variant. The number of logical pages of the document placed on one physical page when printing; for example, 2 if two pages are to be printed side by side. </param>
		/// <param name="printZoomRow">Optional Variant. The number of logical pages of the document placed on one sheet; for example, 2 if two pages are to be printed one above the other.</param>
		/// <param name="printZoomPaperWidth">Optional Variant. The width of the printed page before shrinking.</param>
		/// <param name="printZoomPaperHeight">Optional Variant. The height of the printed page before shrinking.</param>
		public void PrintOut(object background, object append, object range, object outputFileName, object from, object to, 
			object item, object copies, object pages, object pageType, object printToFile, object collate, object activePrinterMacGX, 
			object manualDuplexPrint, object printZoomColumn, object printZoomRow, object printZoomPaperWidth, object printZoomPaperHeight)
		{
			try
			{
				// The 18 arguments are positional. The zoom arguments follow the 14 that
				// PrintOutOld takes.
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("PrintOut", BindingFlags.InvokeMethod, null, this.documentObj, new object[] 
																								{background, append, range, outputFileName, from,  to, item,
																								copies,  pages, pageType, printToFile, collate, activePrinterMacGX,
																								manualDuplexPrint, printZoomColumn, printZoomRow, printZoomPaperWidth, printZoomPaperHeight});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Prints the specified document.
		/// </summary>
		/// <param name="background">Optional Variant. True to print the document in the background.</param>
		/// <param name="append">Optional Variant. True to append the specified document to the file that's specified by the OutputFileName argument.</param>
		/// <param name="range">Optional Variant. Specifies which part of the document should be printed (see the PrintRange constants).</param>
		/// <param name="outputFileName">Optional Variant. The name of the file to which you want to print the document.</param>
		/// <param name="from">Optional Variant. The page to start printing from.</param>
		/// <param name="to">Optional Variant. The last page to print.</param>
		/// <param name="item">Optional Variant. The part of the document to print.</param>
		/// <param name="copies">Optional Variant. The number of copies to print.</param>
		/// <param name="pages">Optional Variant. The individual pages to print. Enclose the list of pages in double quotation marks (" ").</param>
		/// <param name="pageType">Optional Variant. The type of pages to print.</param>
		/// <param name="printToFile">Optional Variant. True to print to a file.</param>
		/// <param name="collate">Optional Variant. True to collate the copies when you print multiple copies of a document.</param>
		/// <param name="activePrinterMacGX">Optional Variant. The name of the active printer when running on the Macintosh operating system that has MacOS 8.5 or later installed.</param>
		/// <param name="manualDuplexPrint">Optional Variant. True to manually print on both sides of the page (for example, if the printer does not support duplex printing).</param>
		public void PrintOutOld(object background, object append, object range, object outputFileName, object from, object to, object item, 
			object copies, object pages, object pageType, object printToFile, object collate, object activePrinterMacGX, object manualDuplexPrint)
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("PrintOutOld", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {background, append, range, outputFileName, from,  to, item,
																								copies,  pages, pageType, printToFile, collate, activePrinterMacGX,
																								manualDuplexPrint});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Displays the specified document as it will look when printed.
		/// </summary>
		public void PrintPreview()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("PrintPreview", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Protects a document with a password or an ADXRestrictionType.
		/// </summary>
		/// <param name="type">Required ADXProtectionType. The type of protection for the document. See an ADXProtectionType for a list of allowable constants. </param>
		/// <param name="noReset">Optional Variant. True to prevent the creator and users with Reviewer or Editor rights from resetting the update chosen for noReset.</param>
		/// <param name="password">Optional Variant. A password that's required to unprotect a document. If this argument is omitted, anyone can 
		/// release protection and modify the document. This argument is case-sensitive.</param>
		public void Protect(ADXProtectionType type, object noReset, object password)
		{
			try
			{
				// The ADXProtectionType values are passed boxed, so they must mirror Word's
				// protection constants.
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("Protect", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {type, noReset, password});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Returns a Range object that represents part of the active document.
		/// </summary>
		/// <param name="start">Optional Variant. The character position of the first character in the range.</param>
		/// <param name="end">Optional Variant. The character position of the character following the last character in the range.</param>
		/// <returns> A Range object.</returns>
		public object Range(object start, object end)
		{
			try
			{
				if (this.IsConnected)
					return this.documentObj.GetType().InvokeMember("Range", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {start, end});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
			return null;
		}
		/// <summary>
		/// Repeats the most recently performed action. Approximately equivalent to pressing F4.
		/// </summary>
		/// <param name="times">Optional Variant. The number of times to repeat the action. If you omit this argument, this method repeats the most recent action one time.</param>
		public bool Redo(object times)
		{
			try
			{
				// False means either that Word reports the action could not be redone or that the
				// call failed.
				if (this.IsConnected)
					return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("Redo", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {times}));
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
			return false;
		}
		/// <summary>
		/// Rejects all revisions in the specified document.
		/// </summary>
		public void RejectAllRevisions()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("RejectAllRevisions", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Closes and reopens the specified document with the default encoding.
		/// </summary>
		public void Reload()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("Reload", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Closes and reopens the specified document with the specified encoding setting.
		/// </summary>
		/// <param name="encoding">Required ADXEncoding. The encoding to use when reopening the document.</param>
		public void ReloadAs(ADXEncoding encoding)
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("ReloadAs", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {encoding});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Removes numbers from all lists and converts them to plain text.
		/// </summary>
		/// <param name="numberType">Optional Variant. The types of list numbers to remove. Can be any WdNumberType constant.</param>
		public void RemoveNumbers(object numberType)
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("RemoveNumbers", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {numberType});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Removes the theme from the specified document.
		/// </summary>
		public void RemoveTheme()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("RemoveTheme", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Recalculates the page breaks in a document.
		/// </summary>
		public void Repaginate()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("Repaginate", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Starts an e-mail message reply to the author of the specified document.
		/// </summary>
		public void Reply()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("Reply", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Starts an e-mail message reply to the author of the specified document, with a carbon copy (Cc) sent to everyone else who received the original message.
		/// </summary>
		public void ReplyAll()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("ReplyAll", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Starts the routing of the specified document to the next recipient. This method also merges changes into the document.
		/// </summary>
		public void Route()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("Route", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Runs the specified macro if it's attached to the specified document or template. Macros that are stored in a document rather than in a template must be referred to using the syntax Document1.xls!Macro1.
		/// </summary>
		/// <param name="which">Required ADXAutoMacros. The macro to run. </param>
		public void RunAutoMacro(ADXAutoMacros which)
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("RunAutoMacro", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {which});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Displays the Letter Wizard, or, if LetterContent is specified, inserts Letter Wizard content into a Microsoft Word document.
		/// </summary>
		/// <param name="letterContent">Required ADXLetterWizard. The ADXLetterWizard that represents the content of the wizard.</param>
		/// <param name="wizardMode">Required ADXWizardMode. The mode of the LetterWizard. </param>
		public void RunLetterWizard(object letterContent, object wizardMode)
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("RunLetterWizard", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {letterContent, wizardMode});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Saves the specified document. Any autosave entries for the document are deleted. Equivalent to choosing Save from the File menu or clicking the Save button on the Standard toolbar.
		/// </summary>
		public void Save()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Saves changes to the specified document under a new name.
		/// </summary>
		/// <param name="fileName">Optional Variant. The new file name.</param>
		/// <param name="fileFormat">Optional Variant. The file format to use when the document is saved. Can be any WdSaveFormat constant.</param>
		/// <param name="lockComments">Optional Variant. True to lock the annotations for this document.</param>
		/// <param name="password">Optional Variant. The password required to open the document.</param>
		/// <param name="addToRecentFiles">Optional Variant. True to add the document to the most recently used (MRU) list.</param>
		/// <param name="writePassword">Optional Variant. The password required to save changes to the document.</param>
		/// <param name="readOnlyRecommended">Optional Variant. True to suggest RO when the document is opened.</param>
		/// <param name="embedTrueTypeFonts">Optional Variant. True to save TrueType fonts in the document.</param>
		/// <param name="saveNativePictureFormat">Optional Variant. True to save graphics in their native format. This argument is available only if you're saving in Macintosh Word 98 format.</param>
		/// <param name="saveFormsData">Optional Variant. True to save the data contained in the selected form as a delimited record to the specified file. </param>
		/// <param name="saveAsAOCELetter">Optional Variant. This parameter is required for Microsoft Word 98 for Japanese. If True, the selected document is saved as an Information Management Edition letter. If False or omitted, the document is saved as a Word document.</param>
		public void SaveAs(object fileName, object fileFormat, object lockComments, object password, object addToRecentFiles, 
			object writePassword, object readOnlyRecommended, object embedTrueTypeFonts, object saveNativePictureFormat, object saveFormsData, object saveAsAOCELetter)
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("SaveAs", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {fileName, fileFormat, lockComments, password, addToRecentFiles,
																	writePassword, readOnlyRecommended, embedTrueTypeFonts, saveNativePictureFormat, saveFormsData, saveAsAOCELetter});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Executes the appropriate macro.
		/// </summary>
		/// <param name="s">Required String. The string to hyphenate.</param>
		public void Sblt(string s)
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("sblt", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {s});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Selects the specified document.
		/// </summary>
		public void Select()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("Select", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Sends the document to a fax recipient.
		/// </summary>
		/// <param name="address">Required String. The recipient fax number.</param>
		/// <param name="subject">Optional Variant. The subject of the fax.</param>
		public void SendFax(string address, object subject)
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("SendFax", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {address, subject});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Sends the specified document as an e-mail message.
		/// </summary>
		public void SendMail()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("SendMail", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Sends the specified document as an e-mail message or attachment to one recipient. Use the ForwardMailer method to forward a document to multiple recipients.
		/// </summary>
		/// <param name="fileFormat">Optional Variant. The format of the document when sent to a recipient (for example, an HTML attachment, a MIME-encoded attachment, or unattached text). </param>
		/// <param name="priority">Optional Variant. True to flag the e-mail to show the recipient it has high priority.</param>
		public void SendMailer(object fileFormat, object priority)
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("SendMailer", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {fileFormat, priority});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Changes letter content for the document.
		/// </summary>
		/// <param name="letterContent">Required Variant. The content of the letter as represented by an ADXLetterContent.</param>
		public void SetLetterContent(object letterContent)
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("SetLetterContent", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {letterContent});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Toggles the value of the FormsDesign property for a form. If the form isn't in design mode, this method puts it there; if the form is in design mode, this method takes it out of design mode.
		/// </summary>
		public void ToggleFormsDesign()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("ToggleFormsDesign", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Reverses the most recent action or previously performed action.
		/// </summary>
		/// <param name="times">Optional Variant. The number of times to repeat the action. If you omit this argument, this method repeats the most recent action one time.</param>
		/// <returns>True if the method succeeded.</returns>
		public bool Undo(object times)
		{
			try
			{
				// False covers both an unsuccessful undo and a failed or detached call.
				if (this.IsConnected)
					return Convert.ToBoolean(this.documentObj.GetType().InvokeMember("Undo", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {times}));
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
			return false;
		}
		/// <summary>
		/// Clears the undo and redo stacks.
		/// </summary>
		public void UndoClear()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("UndoClear", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Removes document protection, if the document was protected without a password.
		/// </summary>
		/// <param name="password">Optional Variant. The password used to protect the document. If the document was protected without a password, omit this argument.</param>
		public void Unprotect(object password)
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("Unprotect", BindingFlags.InvokeMethod, null, this.documentObj, new object[] {password});
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Updates all styles in the specified document to match those in the attached template.
		/// </summary>
		public void UpdateStyles()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("UpdateStyles", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Updates the summary properties for the specified document.
		/// </summary>
		public void UpdateSummaryProperties()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("UpdateSummaryProperties", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Displays the Visual Basic Editor for the specified document.
		/// </summary>
		public void ViewCode()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("ViewCode", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Displays the Visual Basic Editor Properties window for the specified document.
		/// </summary>
		public void ViewPropertyBrowser()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("ViewPropertyBrowser", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		/// <summary>
		/// Displays the specified document as it will appear when viewed with a Web browser.
		/// </summary>
		public void WebPagePreview()
		{
			try
			{
				if (this.IsConnected)
					this.documentObj.GetType().InvokeMember("WebPagePreview", BindingFlags.InvokeMethod, null, this.documentObj, null);
			}
			catch(Exception ex)
			{
				MainModule.DoError(this, ex);
			}
		}
		#endregion

		#region Parent illumination
		/// <summary>
		/// Attaches the module to a Word document. Any previous document is released first. A null
		/// target just leaves the module detached.
		/// </summary>
		internal override bool ConnectTo(object target)
		{
			try
			{
				// Releasing first keeps the old wrapper from leaking when the module is
				// re-attached to another document.
				if (documentObj != null)
					RemoveConnection();
				if (target != null)
				{
					// This round trip through IUnknown yields a wrapper bound to the raw COM
					// identity, separate from the caller's reference. RemoveConnection can then
					// release it without invalidating the object the caller still holds.
					IntPtr IUnk = Marshal.GetIUnknownForObject(target);
					documentObj = Marshal.GetObjectForIUnknown(IUnk);
					// GetIUnknownForObject added a reference of its own; documentObj holds
					// its own, so the raw pointer is released at once.
					Marshal.Release(IUnk);
					// Runs only after documentObj is set, because it reads InlineShapes from it.
					// If it throws, ConnectTo returns false but documentObj stays assigned.
					DoReconnectControls();
				}
			}
			catch
			{
				// The finally block still runs before this return, so Connect fires even when
				// attaching failed.
				return false;
			}

			finally
			{
				// Connect fires on every call, including a null target and a failed attach.
				// Handlers should check IsConnected.
				if (Connect != null)
					try
					{
						Connect(this, System.EventArgs.Empty);
					}
					catch(Exception ex)
					{
						// Handler exceptions are wrapped and reported instead of thrown, so a
						// faulty handler cannot undo the attach result.
						ObroVik.MSO.MainModule.DoError(this, ADXExternalException.Wrap(ex));
					}
			}

			return true;
		}

		/// <summary>
		/// Detaches every form control first, so that no control wrapper keeps a child object of
		/// the document once the document reference is gone.
		/// </summary>
		internal void RemoveConnection()
		{
			try
			{
				// The controls are cleared before the release, while the document wrapper is still
				// valid.
				for(int i = 0; i < MSFControlsCount; i++)
					MSFControls(i).ControlObj = null;

				// Throws on a null documentObj (for instance when IsConnected fails after an
				// earlier detach). The empty catch absorbs that, so the method can be called
				// repeatedly.
				Marshal.ReleaseComObject(documentObj);
			}
			catch{}
			finally
			{
				// Nulled in finally, so the module always ends up detached, even if a control or
				// the release threw.
				documentObj = null;
			}
		}

		/// <summary>
		/// Raises New. A handler exception is reported through DoError and never propagates back
		/// into Word's event dispatch.
		/// </summary>
		internal void DoNew()
		{
			if (New != null)
				try
				{
					New(this, EventArgs.Empty);
				}
				catch(Exception ex)
				{
					ObroVik.MSO.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
		}

		/// <summary>
		/// Raises Open, with the same exception handling as DoNew.
		/// </summary>
		internal void DoOpen()
		{
			if (Open != null)
				try
				{
					Open(this, EventArgs.Empty);
				}
				catch(Exception ex)
				{
					ObroVik.MSO.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
		}

		/// <summary>
		/// Raises Close, with the same exception handling as DoNew. It does not detach the module
		/// itself.
		/// </summary>
		internal void DoClose()
		{
			if (Close != null)
				try
				{
					Close(this, EventArgs.Empty);
				}
				catch(Exception ex)
				{
					ObroVik.MSO.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
		}

		/// <summary>
		/// Passes DocumentObj rather than the field, so handlers receive null if the document has
		/// already gone away by the time Sync fires.
		/// </summary>
		internal void DoSync(ADXSyncEventType syncEventType)
		{
			if (Sync != null)
				try
				{
					Sync(this, this.DocumentObj, syncEventType);
				}
				catch(Exception ex)
				{
					ObroVik.MSO.MainModule.DoError(this, ADXExternalException.Wrap(ex));
				}
		}

		/// <summary>
		/// Walks the document's inline shapes and hands each embedded control whose Name matches a
		/// registered ADXMSFormsControl to that wrapper. It must run while documentObj is valid.
		/// Failures on the collection itself propagate to the caller.
		/// </summary>
		internal void DoReconnectControls()
		{
			object colObj = null;
			try
			{
				// Only inline shapes are scanned, so controls placed as floating shapes are not
				// re-linked.
				colObj = documentObj.GetType().InvokeMember("InlineShapes", BindingFlags.GetProperty, null, documentObj, null);
				int n = Convert.ToInt32(colObj.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, colObj, null));
				// Word collections are 1-based, so the loop runs from 1 through Count. An empty
				// document gives n = 0 and the loop body never runs.
				for (int i = 1; i <= n; i++)
				{
					object itemObj = null;
					object oleObj = null;
					string strProgID = string.Empty;

					try
					{
						// Shapes without OLEFormat (plain pictures, for example) throw here. The
						// exception is swallowed and strProgID stays empty, which skips the shape
						// below.
						try
						{
							itemObj = colObj.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, colObj, new object[] {i});
							oleObj = itemObj.GetType().InvokeMember("OLEFormat", BindingFlags.GetProperty, null, itemObj, null);
							strProgID = Convert.ToString(oleObj.GetType().InvokeMember("ProgID", BindingFlags.GetProperty, null, oleObj, null));
						}
						catch
						{
						}

						// An empty ProgID also covers a partial failure, where itemObj or oleObj
						// may already be set. The outer finally still releases them on continue.
						if (strProgID == null || strProgID == string.Empty)
							continue;

						object ctrlObj = null;

						try
						{
							ctrlObj = oleObj.GetType().InvokeMember("Object", BindingFlags.GetProperty, null, oleObj, null);
							string sName = Convert.ToString(ctrlObj.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, ctrlObj, null));
							// Matching is by the control's Name property. A control with no
							// registered wrapper of that name is released at once.
							ADXMSFormsControl theControl = MSFControlByName(sName);
							if (theControl != null)
							{
								// Ownership of the control reference passes to the wrapper.
								// Clearing the local keeps the finally block from releasing an
								// object the wrapper now uses.
								theControl.ControlObj = ctrlObj;
								ctrlObj = null;
							}
						}
						finally
						{
							// Releases the control reference only when no wrapper took it,
							// including when Name lookup threw.
							if (ctrlObj != null)
								Marshal.ReleaseComObject(ctrlObj);
						}
					}
					finally
					{
						// OLE format and shape references are released on each iteration, so the
						// document does not hold one per shape until garbage collection.
						if (oleObj != null)
							Marshal.ReleaseComObject(oleObj);
						if (itemObj != null)
							Marshal.ReleaseComObject(itemObj);
					}
				}
			}
			finally
			{
				// Released last, after all items taken from it, even if the Count call threw.
				if (colObj != null)
					Marshal.ReleaseComObject(colObj);
			}
		}
		#endregion

		/// <summary>
		/// Returns the document name.
		/// </summary>
		public override String GetDocumentName()
		{
			// Returns the design-time file name, not the live document's Name. It holds whatever
			// the Document property was set to, even while detached.
			return document;
		}

		internal override void SetMainModule(ADXAddinModule module)
		{
			base.SetMainModule(module);
		}
	}
}
