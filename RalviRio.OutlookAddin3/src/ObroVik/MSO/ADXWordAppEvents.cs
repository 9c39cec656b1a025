using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
	/// <summary>
	/// ObroVik %Word Events designer stub.
	/// </summary>
	[ToolboxBitmap(typeof(ADXWordAppEvents), "Word.bmp")]
	[DesignTimeVisible(true), ComVisible(false), ToolboxItem(false)]
	public class ADXWordAppEvents : ADXBaseAppEvents
	{
		/// <summary>
		/// This stays null until InitializeComponent runs, which happens in both constructors.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Add-in Express Events
		/// <summary>
		/// Occurs immediately before any open document closes.
		/// </summary>
		[Category("Application"), Description("Occurs immediately before any open document closes.")]
		public event ADXHostBeforeAction_EventHandler DocumentBeforeClose;

		/// <summary>
		/// Occurs before any open document is printed.
		/// </summary>
		[Category("Application"), Description("Occurs before any open document is printed.")]
		public event ADXHostBeforeAction_EventHandler DocumentBeforePrint;

		/// <summary>
		/// Occurs before any open document is saved.
		/// </summary>
		[Category("Application"), Description("Occurs before any open document is saved.")]
		public event ADXHostBeforeSave_EventHandler DocumentBeforeSave;

		/// <summary>
		/// Occurs when a new document is created, when an existing document is opened, or 
		/// when another document is made the active document.
		/// </summary>
		[Category("Application"), Description("Occurs when a new document is created, when an existing document is opened, or when another document is made the active document.")]
		public event System.EventHandler DocumentChange;

		/// <summary>
		/// Occurs when a document is opened. 
		/// </summary>
		[Category("Application"), Description("Occurs when a document is opened.")]
		public event ADXHostActiveObject_EventHandler DocumentOpen;

		/// <summary>
		/// Occurs when a new document is created. 
		/// </summary>
		[Category("Application"), Description("Occurs when a new document is created.")]
		public event ADXHostActiveObject_EventHandler NewDocument;

		/// <summary>
		/// Occurs when the user quits Word. 
		/// </summary>
		[Category("Application"), Description("Occurs when the user quits Word.")]
		public event System.EventHandler Quit;

		/// <summary>
		/// Occurs when Word starts
		/// </summary>
		[Category("Application"), Description("Occurs when Word starts")]
		public event System.EventHandler Startup;

		/// <summary>
		/// Occurs when any document window is activated. 
		/// </summary>
		[Category("Application"), Description("Occurs when any document window is activated.")]
		public event ADXHostWindow_EventHandler WindowActivate;

		/// <summary>
		/// Occurs when the editing area of a document window is double-clicked, before the 
		/// default double-click action. 
		/// </summary>
		[Category("Application"), Description("Occurs when the editing area of a document window is double-clicked, before the default double-click action.")]
		public event ADXHostBeforeAction_EventHandler WindowBeforeDoubleClick;

		/// <summary>
		/// Occurs when the editing area of a document window is right-clicked, before the 
		/// default right-click action. 
		/// </summary>
		[Category("Application"), Description("Occurs when the editing area of a document window is right-clicked, before the default right-click action.")]
		public event ADXHostBeforeAction_EventHandler WindowBeforeRightClick;

		/// <summary>
		/// Occurs when any document window is deactivated. 
		/// </summary>
		[Category("Application"), Description("Occurs when any document window is deactivated.")]
		public event ADXHostWindow_EventHandler WindowDeactivate;

		/// <summary>
		/// Occurs when the selection changes in the active document window. 
		/// </summary>
		[Category("Application"), Description("Occurs when the selection changes in the active document window.")]
		public event ADXHostActiveObject_EventHandler WindowSelectionChange;

		/// <summary>
		/// Occurs when a user clicks the E-postage Properties (Labels and Envelopes dialog box) 
		/// button or Print Electronic Postage toolbar button. 
		/// </summary>
		[Category("Application"), Description("Occurs when a user clicks the E-postage Properties (Labels and Envelopes dialog box) button or Print Electronic Postage toolbar button.")]
		public event ADXHostActiveObject_EventHandler EPostagePropertyDialog;

		/// <summary>
		/// Occurs when a user inserts electronic postage into a document. 
		/// </summary>
		[Category("Application"), Description("Occurs when a user inserts electronic postage into a document.")]
		public event ADXHostActiveObject_EventHandler EPostageInsert;

		/// <summary>
		/// Occurs after all records in a mail merge have merged successfully. 
		/// </summary>
		[Category("Application"), Description("Occurs after all records in a mail merge have merged successfully.")]
		public event ADXWordMailAfterMerge_EventHandler MailMergeAfterMerge;

		/// <summary>
		/// Occurs after each record in the data source successfully merges in a mail merge. 
		/// </summary>
		[Category("Application"), Description("Occurs after each record in the data source successfully merges in a mail merge.")]
		public event ADXWordMailMerge_EventHandler MailMergeAfterRecordMerge;

		/// <summary>
		/// Occurs when a merge is executed before any records merge. 
		/// </summary>
		[Category("Application"), Description("Occurs when a merge is executed before any records merge.")]
		public event ADXWordMailBeforeMerge_EventHandler MailMergeBeforeMerge;

		/// <summary>
		/// Occurs as a merge is executed for the individual records in a merge. 
		/// </summary>
		[Category("Application"), Description("Occurs as a merge is executed for the individual records in a merge.")]
		public event ADXHostBeforeAction_EventHandler MailMergeBeforeRecordMerge;

		/// <summary>
		/// Occurs when the data source is loaded for a mail merge. 
		/// </summary>
		[Category("Application"), Description("Occurs when the data source is loaded for a mail merge.")]
		public event ADXWordMailMerge_EventHandler MailMergeDataSourceLoad;

		/// <summary>
		/// Occurs when a user performs address verification by clicking Validate in the Mail Merge Recipients dialog box. 
		/// </summary>
		[Category("Application"), Description("Occurs when a user performs address verification by clicking Validate in the Mail Merge Recipients dialog box.")]
		public event ADXHostAfterAction_EventHandler MailMergeDataSourceValidate;

		/// <summary>
		/// Occurs when the custom button is clicked on step six of the Mail Merge Wizard. 
		/// </summary>
		[Category("Application"), Description("Occurs when the custom button is clicked on step six of the Mail Merge Wizard.")]
		public event ADXWordMailMerge_EventHandler MailMergeWizardSendToCustom;

		/// <summary>
		/// Occurs when a user changes from a specified step to a specified step in the Mail Merge Wizard. 
		/// </summary>
		[Category("Application"), Description("Occurs when a user changes from a specified step to a specified step in the Mail Merge Wizard.")]
		public event ADXWordMailMergeStateChange_EventHandler MailMergeWizardStateChange;

		/// <summary>
		/// Occurs when the application window is resized or moved. 
		/// </summary>
		[Category("Application"), Description("Occurs when the application window is resized or moved.")]
		public event ADXHostWindow_EventHandler WindowSize;

		/// <summary>
		/// Occurs when the parent XML node of the current selection changes. 
		/// </summary>
		[Category("Application"), Description("Occurs when the parent XML node of the current selection changes.")]
		public event ADXWordXMLSelectionChange_EventHandler XMLSelectionChange;

		/// <summary>
		/// Occurs when there is a validation error in the document. 
		/// </summary>
		[Category("Application"), Description("Occurs when there is a validation error in the document.")]
		public event ADXWordXMLValidationError_EventHandler XMLValidationError;

		/// <summary>
		/// Occurs when the local copy of a document that is part of a Document Workspace is synchronized with the copy on the server.
		/// Added in Word 2010.
		/// </summary>
		[Category("Application"), Description("Occurs when the local copy of a document that is part of a Document Workspace is synchronized with the copy on the server.")]
		public event ADXWordDocumentSync_EventHandler DocumentSync;

		/// <summary>
		/// Occurs when a user inserts electronic postage into a document. Added in Word 2010.
		/// </summary>
		[Category("Application"), Description("Occurs when a user inserts electronic postage into a document.")]
		public event ADXWordEPostageInsertEx_EventHandler EPostageInsertEx;

		/// <summary>
		/// Occurs when a user performs address verification by clicking Validate in the Mail Merge Recipients dialog box. Added in Word 2010.
		/// </summary>
		[Category("Application"), Description("Occurs when a user performs address verification by clicking Validate in the Mail Merge Recipients dialog box.")]
		public event ADXHostAfterAction_EventHandler MailMergeDataSourceValidate2;

		/// <summary>
		/// Occurs when any protected view window is activated.Added in Word 2010.
		/// Added in Word 2010.
		/// </summary>
		[Category("Application"), Description("Occurs when any protected view window is activated.Added in Word 2010. Added in Word 2010.")]
		public event ADXWordProtectedViewWindowActivate_EventHandler ProtectedViewWindowActivate;

		/// <summary>
		/// Occurs immediately before a protected view window or a document in a protected view window closes. Added in Word 2010.
		/// </summary>
		[Category("Application"), Description("Occurs immediately before a protected view window or a document in a protected view window closes. Added in Word 2010.")]
		public event ADXWordProtectedViewWindowBeforeClose_EventHandler ProtectedViewWindowBeforeClose;

		/// <summary>
		/// Occurs immediately before editing is enabled on the document in the specified protected view window. Added in Word 2010.
		/// </summary>
		[Category("Application"), Description("Occurs immediately before editing is enabled on the document in the specified protected view window. Added in Word 2010.")]
		public event ADXWordProtectedViewWindowBeforeEdit_EventHandler ProtectedViewWindowBeforeEdit;

		/// <summary>
		/// Occurs when a protected view window is deactivated. Added in Word 2010.
		/// </summary>
		[Category("Application"), Description("Occurs when a protected view window is deactivated. Added in Word 2010.")]
		public event ADXWordProtectedViewWindowDeactivate_EventHandler ProtectedViewWindowDeactivate;

		/// <summary>
		/// Occurs when a protected view window is opened. Added in Word 2010.
		/// </summary>
		[Category("Application"), Description("Occurs when a protected view window is opened. Added in Word 2010.")]
		public event ADXWordProtectedViewWindowOpen_EventHandler ProtectedViewWindowOpen;

		/// <summary>
		/// Occurs when a protected view window is is resized or moved.  Added in Word 2010.
		/// </summary>
		[Category("Application"), Description("Occurs when a protected view window is is resized or moved.  Added in Word 2010.")]
		public event ADXWordProtectedViewWindowSize_EventHandler ProtectedViewWindowSize;

		#endregion Add-in Express Events
    
		#region Constructors & Destructor
		/// <summary>
		/// A constructor.
		/// </summary>
		public ADXWordAppEvents(System.ComponentModel.IContainer container)
		{
			// Adding the component to the designer container ties its disposal to that container's
			// lifetime. The component is added before InitializeComponent creates the internal
			// container.
			container.Add(this);
			InitializeComponent();
		}
		/// <summary>
		/// A constructor.
		/// </summary>
		public ADXWordAppEvents()
		{
			// This parameterless constructor does not register the component with any container,
			// so its owner must dispose it.
			InitializeComponent();
		}
		#endregion Constructors & Destructor
    
		#region Component Designer generated code
		/// <summary>
		/// This creates the private components container, which replaces the null field
		/// initializer. It runs in both constructors.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion Component Designer generated code

		/// <summary>
		/// The property is hidden from the property grid because it returns a fixed display name.
		/// </summary>
		[Browsable(false)]
		public override string ClassName
		{
			// This is a fixed label used to name this event source.
			get { return "Microsoft Word Events"; }
		}

		#region Event launchers
		/// <summary>
		/// Each launcher returns early when nothing is subscribed, so with no handlers every ref
		/// argument, such as cancel, goes back to the host exactly as it came in.
		/// </summary>
		internal void DoDocumentBeforeClose(object doc, ref bool cancel)
		{
			if( null != DocumentBeforeClose)
			{
				try
				{
					// The args object starts with the host's current cancel value. A handler that
					// leaves it alone therefore passes that value through unchanged.
					ADXHostBeforeActionEventArgs lArgs = new ADXHostBeforeActionEventArgs(doc, cancel);
					this.DocumentBeforeClose( this, lArgs);
					// The flag is copied back only after every handler has run, so the last
					// handler to set Cancel decides. If a handler throws, this line is skipped and
					// the host gets its original value back.
					cancel = lArgs.Cancel;
				}
				catch (Exception exc)
				{
					// Handler exceptions are caught here rather than passed to the host caller.
					// They are wrapped and reported through AddinModule.DoError, so a failing
					// handler cannot stop the host from finishing the action.
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoDocumentBeforePrint(object doc, ref bool cancel)
		{
			if( null != DocumentBeforePrint)
			{
				try
				{
					ADXHostBeforeActionEventArgs lArgs = new ADXHostBeforeActionEventArgs(doc, cancel);
					this.DocumentBeforePrint( this, lArgs);
					cancel = lArgs.Cancel;
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		/// <summary>
		/// Two ref values travel both ways here: saveAsUI and cancel. Both are read back from the
		/// args only when the handlers finish without throwing.
		/// </summary>
		internal void DoDocumentBeforeSave(object doc, ref bool saveAsUI, ref bool cancel)
		{
			if( null != DocumentBeforeSave)
			{
				try
				{
					ADXHostBeforeSaveEventArgs lArgs = new ADXHostBeforeSaveEventArgs(doc, saveAsUI, cancel);
					this.DocumentBeforeSave( this, lArgs);
					// SaveAsUI is copied back before Cancel. If a handler throws, neither value is
					// assigned, so the host never receives one updated value without the other.
					saveAsUI = lArgs.SaveAsUI;
					cancel = lArgs.Cancel;
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		/// <summary>
		/// Notification-only launchers pass EventArgs.Empty and return nothing to the host. Their
		/// only job is to isolate and report handler exceptions.
		/// </summary>
		internal void DoDocumentChange()
		{
			if( null != DocumentChange)
			{
				try
				{
					this.DocumentChange( this, System.EventArgs.Empty);
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		/// <summary>
		/// The document goes straight to the handler delegate without an args object, so handlers
		/// cannot return any result here.
		/// </summary>
		internal void DoDocumentOpen(object doc)
		{
			if( null != DocumentOpen)
			{
				try
				{
					this.DocumentOpen( this, doc);
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoNewDocument(object doc)
		{
			if( null != NewDocument)
			{
				try
				{
					this.NewDocument( this, doc);
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoQuit()
		{
			if( null != Quit)
			{
				try
				{
					this.Quit( this, System.EventArgs.Empty);
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoStartup()
		{
			if( null != Startup)
			{
				try
				{
					this.Startup( this, System.EventArgs.Empty);
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		/// <summary>
		/// The document and the window are both passed through unchanged. Nothing is written back.
		/// </summary>
		internal void DoWindowActivate(object doc, object wn)
		{
			if( null != WindowActivate)
			{
				try
				{
					this.WindowActivate( this, doc, wn);
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoWindowBeforeDoubleClick(object sel, ref bool cancel)
		{
			if( null != WindowBeforeDoubleClick)
			{
				try
				{
					ADXHostBeforeActionEventArgs lArgs = new ADXHostBeforeActionEventArgs(sel, cancel);
					this.WindowBeforeDoubleClick( this, lArgs);
					cancel = lArgs.Cancel;
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoWindowBeforeRightClick(object sel, ref bool cancel)
		{
			if( null != WindowBeforeRightClick)
			{
				try
				{
					ADXHostBeforeActionEventArgs lArgs = new ADXHostBeforeActionEventArgs(sel, cancel);
					this.WindowBeforeRightClick( this, lArgs);
					cancel = lArgs.Cancel;
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoWindowDeactivate(object doc, object wn)
		{
			if( null != WindowDeactivate)
			{
				try
				{
					this.WindowDeactivate( this, doc, wn);
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoWindowSelectionChange(object sel)
		{
			if( null != WindowSelectionChange)
			{
				try
				{
					this.WindowSelectionChange( this, sel);
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoEPostagePropertyDialog(object doc)
		{
			if( null != EPostagePropertyDialog)
			{
				try
				{
					this.EPostagePropertyDialog( this, doc);
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoEPostageInsert(object doc)
		{
			if( null != EPostageInsert)
			{
				try
				{
					this.EPostageInsert( this, doc);
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoMailMergeAfterMerge(object doc, object docResult)
		{
			if( null != MailMergeAfterMerge)
			{
				try
				{
					this.MailMergeAfterMerge( this, doc, docResult);
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoMailMergeAfterRecordMerge(object doc)
		{
			if( null != MailMergeAfterRecordMerge)
			{
				try
				{
					this.MailMergeAfterRecordMerge( this, doc);
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		/// <summary>
		/// The start and end values are inputs only. Only cancel is written back to the caller.
		/// </summary>
		internal void DoMailMergeBeforeMerge(object doc, long start, long end, ref bool cancel)
		{
			if( null != MailMergeBeforeMerge)
			{
				try
				{
					ADXWordMailBeforeMergeEventArgs lArgs = new ADXWordMailBeforeMergeEventArgs(doc, start, end, cancel);
					this.MailMergeBeforeMerge( this, lArgs);
					cancel = lArgs.Cancel;
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoMailMergeBeforeRecordMerge(object doc, ref bool cancel)
		{
			if( null != MailMergeBeforeRecordMerge)
			{
				try
				{
					ADXHostBeforeActionEventArgs lArgs = new ADXHostBeforeActionEventArgs(doc, cancel);
					this.MailMergeBeforeRecordMerge( this, lArgs);
					cancel = lArgs.Cancel;
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoMailMergeDataSourceLoad(object doc)
		{
			if( null != MailMergeDataSourceLoad)
			{
				try
				{
					this.MailMergeDataSourceLoad( this, doc);
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		/// <summary>
		/// The host's handled flag is sent in through the args and read back from Success. Any
		/// handler that changes it must set the Success property.
		/// </summary>
		internal void DoMailMergeDataSourceValidate(object doc, ref bool handled)
		{
			if( null != MailMergeDataSourceValidate)
			{
				try
				{
					ADXHostAfterActionEventArgs lArgs = new ADXHostAfterActionEventArgs(doc, handled);
					this.MailMergeDataSourceValidate( this, lArgs);
					// Success is mapped back to handled. If there are no subscribers or a handler
					// throws, handled keeps the value the host passed in.
					handled = lArgs.Success;
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoMailMergeWizardSendToCustom(object doc)
		{
			if( null != MailMergeWizardSendToCustom)
			{
				try
				{
					this.MailMergeWizardSendToCustom( this, doc);
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		/// <summary>
		/// Handlers may change fromState, toState and handled, and all three go back to the host.
		/// With no subscribers, all three are returned unchanged.
		/// </summary>
		internal void DoMailMergeWizardStateChange(object doc, ref int fromState, ref int toState, ref bool handled)
		{
			if( null != MailMergeWizardStateChange)
			{
				try
				{
					ADXWordMailMergeStateChangeEventArgs lArgs = new ADXWordMailMergeStateChangeEventArgs(doc, fromState, toState, handled);
					this.MailMergeWizardStateChange( this, lArgs);
					// These three assignments run together only when no handler throws. An
					// exception leaves all three ref values as the host supplied them.
					fromState = lArgs.FromState;
					toState = lArgs.ToState;
					handled = lArgs.Handled;
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoWindowSize(object doc, object wn)
		{
			if( null != WindowSize)
			{
				try
				{
					this.WindowSize( this, doc, wn);
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		/// <summary>
		/// Only reason is passed by ref and written back. The selection and the old and new nodes
		/// are inputs to the handlers only.
		/// </summary>
		internal void DoXMLSelectionChange(object sel, object oldXMLNode, object newXMLNode, ref long reason)
		{
			if( null != XMLSelectionChange)
			{
				try
				{
					ADXWordXMLSelectionChangeEventArgs lArgs = new ADXWordXMLSelectionChangeEventArgs(sel, oldXMLNode, newXMLNode, reason);
					this.XMLSelectionChange( this, lArgs);
					// Reason goes back to the host only when the handlers finish without throwing.
					// Otherwise the incoming value is kept.
					reason = lArgs.Reason;
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoXMLValidationError(object xmlNode)
		{
			if( null != XMLValidationError)
			{
				try
				{
					this.XMLValidationError( this, xmlNode);
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoDocumentSync(object doc, ADXSyncEventType syncEventType)
		{
			if( null != DocumentSync)
			{
				try
				{
					this.DocumentSync( this, doc, syncEventType);
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		/// <summary>
		/// Of all the values passed to the handlers, only fCancel is returned to the host. Handler
		/// changes to the address ranges, sizes, printer or paper feed are not sent back.
		/// </summary>
		internal void DoEPostageInsertEx(object doc, int cpDeliveryAddrStart, int cpDeliveryAddrEnd, int cpReturnAddrStart, int cpReturnAddrEnd, int xaWidth, int yaHeight, string bstrPrinterName, string bstrPaperFeed, bool fPrint, ref bool fCancel)
		{
			if( null != EPostageInsertEx)
			{
				try
				{
					ADXWordEPostageInsertExEventArgs lArgs = new ADXWordEPostageInsertExEventArgs(doc, cpDeliveryAddrStart, cpDeliveryAddrEnd, cpReturnAddrStart, cpReturnAddrEnd, xaWidth, yaHeight, bstrPrinterName, bstrPaperFeed, fPrint, fCancel);
					this.EPostageInsertEx( this, lArgs);
					// If a handler throws, fCancel keeps the host's original value.
					fCancel = lArgs.Cancel;
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		/// <summary>
		/// This launcher works the same way as DoMailMergeDataSourceValidate but raises the
		/// separate MailMergeDataSourceValidate2 event.
		/// </summary>
		internal void DoMailMergeDataSourceValidate2(object doc, ref bool handled)
		{
			if( null != MailMergeDataSourceValidate2)
			{
				try
				{
					ADXHostAfterActionEventArgs lArgs = new ADXHostAfterActionEventArgs(doc, handled);
					this.MailMergeDataSourceValidate2( this, lArgs);
					handled = lArgs.Success;
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoProtectedViewWindowActivate(object pvWindow)
		{
			if( null != ProtectedViewWindowActivate)
			{
				try
				{
					this.ProtectedViewWindowActivate( this, pvWindow);
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		/// <summary>
		/// CloseReason is passed to the handlers for information only. Only Cancel comes back to
		/// the host.
		/// </summary>
		internal void DoProtectedViewWindowBeforeClose(object pvWindow, int closeReason, ref bool cancel)
		{
			if( null != ProtectedViewWindowBeforeClose)
			{
				try
				{
					ADXWordProtectedViewWindowBeforeCloseEventArgs lArgs = new ADXWordProtectedViewWindowBeforeCloseEventArgs(pvWindow, closeReason, cancel);
					this.ProtectedViewWindowBeforeClose( this, lArgs);
					cancel = lArgs.Cancel;
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoProtectedViewWindowBeforeEdit(object pvWindow, ref bool cancel)
		{
			if( null != ProtectedViewWindowBeforeEdit)
			{
				try
				{
					ADXWordProtectedViewWindowBeforeEditEventArgs lArgs = new ADXWordProtectedViewWindowBeforeEditEventArgs(pvWindow, cancel);
					this.ProtectedViewWindowBeforeEdit( this, lArgs);
					cancel = lArgs.Cancel;
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoProtectedViewWindowDeactivate(object pvWindow)
		{
			if( null != ProtectedViewWindowDeactivate)
			{
				try
				{
					this.ProtectedViewWindowDeactivate( this, pvWindow);
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoProtectedViewWindowOpen(object pvWindow)
		{
			if( null != ProtectedViewWindowOpen)
			{
				try
				{
					this.ProtectedViewWindowOpen( this, pvWindow);
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		internal void DoProtectedViewWindowSize(object pvWindow)
		{
			if( null != ProtectedViewWindowSize)
			{
				try
				{
					this.ProtectedViewWindowSize( this, pvWindow);
				}
				catch (Exception exc)
				{
					AddinModule.DoError(this, ADXExternalException.Wrap(exc));
				}
			}
		}
		#endregion Event launchers
	}
}
