/*
 * Exposes Microsoft Publisher application events as ordinary .NET events on a designer component,
 * each paired with an internal launcher that raises it. Every launcher does nothing when the event
 * has no subscribers. Otherwise it invokes the handlers inside a try block, wraps any exception
 * with ADXExternalException.Wrap and passes it to AddinModule.DoError, so the caller never sees
 * it. Launchers for cancellable or value-returning events copy the incoming ref value into an args
 * object, raise the event, then copy the result back. Apart from the subscriber lists, the
 * launchers share no state and need no particular call order.
 */
using System;
namespace ObroVik.MSO
{
    /// <summary>
    /// The attributes give the component a Publisher toolbox bitmap, keep it out of the toolbox,
    /// hide it from COM and leave it visible on a design surface.
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(ObroVik.MSO.ADXPublisherAppEvents), "Publisher.bmp")]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.ComponentModel.DesignTimeVisible(true)]
    public class ADXPublisherAppEvents : ADXBaseAppEvents
    {
        /// <summary>
        /// Designer container, created in InitializeComponent.
        /// </summary>
        private System.ComponentModel.Container components;

        /// <summary>
        /// Category and Description group each event under "Application" in a property grid and
        /// supply its help text. The handler type decides what the second argument carries: a plain
        /// object, a before-action args object or a Publisher-specific args type.
        /// </summary>
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("Occurs when the application window is activated.")]
        public event ObroVik.MSO.ADXHostActiveObject_EventHandler WindowActivate;
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("Occurs when the application window is deactivated.")]
        public event ObroVik.MSO.ADXHostActiveObject_EventHandler WindowDeactivate;
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("Occurs when switching the view from one page to another page in a publication.")]
        public event ObroVik.MSO.ADXHostActiveObject_EventHandler WindowPageChange;        
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("Occurs when the user quits Microsoft Publisher.")]
        public event ObroVik.MSO.ADXHostActiveObject_EventHandler Quit;
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("Occurs when a new publication is created.")]
        public event ObroVik.MSO.ADXHostActiveObject_EventHandler NewDocument;
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("Occurs when a document is being opened.")]
        public event ObroVik.MSO.ADXHostActiveObject_EventHandler DocumentOpen;
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("Occurs immediately before any open document closes.")]
        public event ObroVik.MSO.ADXHostBeforeAction_EventHandler DocumentBeforeClose;
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("Occurs after all records in a mail merge have merged successfully.")]
        public event ObroVik.MSO.ADXHostActiveObject_EventHandler MailMergeAfterMerge;
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("Occurs after each record in the data source successfully merges in a mail merge.")]
        public event ObroVik.MSO.ADXHostActiveObject_EventHandler MailMergeAfterRecordMerge;
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("Occurs when a merge is executed before any records in a mail merge have merged.")]
        public event ObroVik.MSO.ADXPublisherBeforeMerge_EventHandler MailMergeBeforeMerge;
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("Occurs as a merge is executed for the individual records in a merge.")]
        public event ObroVik.MSO.ADXHostBeforeAction_EventHandler MailMergeBeforeRecordMerge;
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("Occurs when the data source is loaded for a mail merge.")]
        public event ObroVik.MSO.ADXHostActiveObject_EventHandler MailMergeDataSourceLoad;
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("Occurs when the custom button is clicked on step six of the Mail Merge Wizard.")]
        public event ObroVik.MSO.ADXHostActiveObject_EventHandler MailMergeWizardSendToCustom;
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("Occurs when a user changes from a specified step to a specified step in the Mail Merge Wizard.")]
        public event ObroVik.MSO.ADXPublisherWizardStateChange_EventHandler MailMergeWizardStateChange;
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("Occurs when a user performs address verification by clicking Validate in the Mail Merge Recipients dialog box.")]
        public event ObroVik.MSO.ADXHostBeforeAction_EventHandler MailMergeDataSourceValidate;
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("Occurs when the user issues the command to insert postal barcodes into a mail-merge publication, either in the Microsoft Office Publisher user interface (UI), or programmatically.")]
        public event ObroVik.MSO.ADXHostBeforeAction_EventHandler MailMergeInsertBarcode;
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("Fires when the user closes the Mail Merge Recipients dialog box. (From the Mail Merge or E-mail Merge task pane, click Edit Recipient List). Also fires when the user closes the Catalog Merge Product List dialog box, which opens when the user clicks Edit Product List in the Catalog Merge task pane.")]
        public event ObroVik.MSO.ADXHostActiveObject_EventHandler MailMergeRecipientListClose;
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("Occurs when Microsoft Office Publisher requires data to generate barcodes in a mail-merge publication, in particular when the mail-merge recipient list changes.")]
        public event ObroVik.MSO.ADXPublisherGenerateBarcode_EventHandler MailMergeGenerateBarcode;
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("Fires when the string that appears as the fourth item under Prepare to follow-up on this mailing on the third Mail Merge task pane in the Microsoft Office Publisher user interface is clicked.")]
        public event ObroVik.MSO.ADXHostActiveObject_EventHandler MailMergeWizardFollowUpCustom;
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("Occurs before the publication is printed or previewed. This event fires only after the document fully loads and the onload events are returned. Printing does not occur until the event handler executes.")]
        public event ObroVik.MSO.ADXHostBeforeAction_EventHandler BeforePrint;
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("This event is fired after all variables and fields are printed. User interface control does not return to the user until the event handler is executed. The event is called after all the drawing operations are complete (in other words, after the software's job is complete and the printing hardware takes over).")]
        public event ObroVik.MSO.ADXHostActiveObject_EventHandler AfterPrint;
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("Fires when the catalog of publication wizards is displayed in the Microsoft Office Publisher user interface.")]
        public event System.EventHandler ShowCatalogUI;
        [System.ComponentModel.Category("Application")]
        [System.ComponentModel.Description("Occurs when the catalog of publication wizards is hidden in the Microsoft Office Publisher user interface.")]
        public event System.EventHandler HideCatalogUI;

        /// <summary>
        /// Adding the component to the container ties its disposal to the container's, as
        /// System.ComponentModel containers dispose their components. Initialization then runs the
        /// same way as in the parameterless constructor.
        /// </summary>
        public ADXPublisherAppEvents(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// Used when the component is created without a container, so nothing else manages its
        /// disposal.
        /// </summary>
        public ADXPublisherAppEvents()
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        /// <summary>
        /// Fixed display name for this event set, hidden from the property grid by
        /// Browsable(false).
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override string ClassName { get { return "Microsoft Publisher Events"; } }
        #region Event launchers
        /// <summary>
        /// Pattern shared by the simple launchers: with no subscribers the call returns at once.
        /// Otherwise the handlers run in subscription order with this component as sender. If one
        /// throws, the rest of the invocation list is skipped, and the error is reported through
        /// AddinModule.DoError instead of reaching the caller.
        /// </summary>
        internal void DoWindowActivate(object window)
        {
            if (null != WindowActivate)
                try { WindowActivate(this, window); }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }
        internal void DoWindowDeactivate(object window)
        {
            if (null != WindowDeactivate)
                try { WindowDeactivate(this, window); }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }
        /// <summary>
        /// The view object is passed through as the handler's second argument.
        /// </summary>
        internal void DoWindowPageChange(object view)
        {
            if (null != WindowPageChange)
                try { WindowPageChange(this, view); }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }        
        /// <summary>
        /// Quit uses the object-argument handler type, but this launcher passes EventArgs.Empty as
        /// that argument rather than a document or window.
        /// </summary>
        internal void DoQuit()
        {
            if (null != Quit)
                try { Quit(this, System.EventArgs.Empty); }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }
        /// <summary>
        /// The document object reaches handlers unchanged.
        /// </summary>
        internal void DoNewDocument(object document)
        {
            if (null != NewDocument)
                try { NewDocument(this, document); }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }
        internal void DoDocumentOpen(object document)
        {
            if (null != DocumentOpen)
                try { DocumentOpen(this, document); }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }
        /// <summary>
        /// Cancellable launcher: the incoming cancel seeds args.Cancel, and the handlers share that
        /// one args object, so the last handler to set it decides the result. Example: cancel comes
        /// in false and a handler sets Cancel to true, so cancel leaves as true.
        /// </summary>
        internal void DoDocumentBeforeClose(object document, ref bool cancel)
        {
            if (null != DocumentBeforeClose)
                try
                {
                    ObroVik.MSO.ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(document, cancel);
                    DocumentBeforeClose(this, args);
                    // Copying back after invocation carries the handlers' decision to the caller
                    // through the ref parameter. If a handler throws, this line is skipped and
                    // cancel keeps its incoming value.
                    cancel = args.Cancel;
                }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }
        /// <summary>
        /// Raised with only the document, so handlers can't affect the merge from here.
        /// </summary>
        internal void DoMailMergeAfterMerge(object document)
        {
            if (null != MailMergeAfterMerge)
                try { MailMergeAfterMerge(this, document); }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }
        internal void DoMailMergeAfterRecordMerge(object document)
        {
            if (null != MailMergeAfterRecordMerge)
                try { MailMergeAfterRecordMerge(this, document); }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }
        /// <summary>
        /// startRecord and endRecord go into the args as given. For example, 1 and 50 reach
        /// handlers as 1 and 50, and only Cancel comes back out.
        /// </summary>
        internal void DoMailMergeBeforeMerge(object document, long startRecord, long endRecord, ref bool cancel)
        {
            if (null != MailMergeBeforeMerge)
                try
                {
                    ObroVik.MSO.ADXPublisherBeforeMergeEventArgs args = new ADXPublisherBeforeMergeEventArgs(document, startRecord, endRecord, cancel);
                    MailMergeBeforeMerge(this, args);
                    // The record range is not copied back; only the cancel flag returns to the
                    // caller.
                    cancel = args.Cancel;
                }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }
        /// <summary>
        /// Same flow as DoDocumentBeforeClose, applied to a single record of the merge.
        /// </summary>
        internal void DoMailMergeBeforeRecordMerge(object document, ref bool cancel)
        {
            if (null != MailMergeBeforeRecordMerge)
                try
                {
                    ObroVik.MSO.ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(document, cancel);
                    MailMergeBeforeRecordMerge(this, args);
                    cancel = args.Cancel;
                }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }
        /// <summary>
        /// Simple notification: no value flows back from handlers.
        /// </summary>
        internal void DoMailMergeDataSourceLoad(object document)
        {
            if (null != MailMergeDataSourceLoad)
                try { MailMergeDataSourceLoad(this, document); }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }
        internal void DoMailMergeWizardSendToCustom(object document)
        {
            if (null != MailMergeWizardSendToCustom)
                try { MailMergeWizardSendToCustom(this, document); }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }
        /// <summary>
        /// fromState is passed through unchanged as the third handler argument, with no range check
        /// here.
        /// </summary>
        internal void DoMailMergeWizardStateChange(object document, int fromState)
        {
            if (null != MailMergeWizardStateChange)
                try { MailMergeWizardStateChange(this, document, fromState); }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }
        /// <summary>
        /// The handled flag travels through the args' Cancel property. Its incoming value seeds
        /// Cancel, and whatever Cancel holds after the handlers becomes the new handled.
        /// </summary>
        internal void DoMailMergeDataSourceValidate(object document, ref bool handled)
        {
            if (null != MailMergeDataSourceValidate)
                try
                {
                    ObroVik.MSO.ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(document, handled);
                    MailMergeDataSourceValidate(this, args);
                    // If no handler touches Cancel, handled leaves with the value it came in with.
                    handled = args.Cancel;
                }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }
        /// <summary>
        /// okToInsert also travels through Cancel. Example: it arrives true and no handler changes
        /// Cancel, so it leaves true; a handler setting Cancel to false makes it false.
        /// </summary>
        internal void DoMailMergeInsertBarcode(object document, ref bool okToInsert)
        {
            if (null != MailMergeInsertBarcode)
                try
                {
                    ObroVik.MSO.ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(document, okToInsert);
                    MailMergeInsertBarcode(this, args);
                    // Skipped when a handler throws, so okToInsert then keeps its incoming value.
                    okToInsert = args.Cancel;
                }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }
        /// <summary>
        /// Raised with the document only; nothing is returned to the caller.
        /// </summary>
        internal void DoMailMergeRecipientListClose(object document)
        {
            if (null != MailMergeRecipientListClose)
                try { MailMergeRecipientListClose(this, document); }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }
        /// <summary>
        /// The incoming string seeds args.BarCode, and the handlers' final BarCode value replaces
        /// bstrString.
        /// </summary>
        internal void DoMailMergeGenerateBarcode(object document, ref string bstrString)
        {
            if (null != MailMergeGenerateBarcode)
                try
                {
                    ObroVik.MSO.ADXPublisherGenerateBarcodeEventArgs args = new ADXPublisherGenerateBarcodeEventArgs(document, bstrString);
                    MailMergeGenerateBarcode(this, args);
                    // Runs only when every handler returns normally; after an exception bstrString
                    // keeps the string passed in.
                    bstrString = args.BarCode;
                }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }
        internal void DoMailMergeWizardFollowUpCustom(object document)
        {
            if (null != MailMergeWizardFollowUpCustom)
                try { MailMergeWizardFollowUpCustom(this, document); }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }
        /// <summary>
        /// Same cancel round trip as DoDocumentBeforeClose. The caller sees Cancel as the last
        /// handler left it.
        /// </summary>
        internal void DoBeforePrint(object document, ref bool cancel)
        {
            if (null != BeforePrint)
                try
                {
                    ObroVik.MSO.ADXHostBeforeActionEventArgs args = new ADXHostBeforeActionEventArgs(document, cancel);
                    BeforePrint(this, args);
                    cancel = args.Cancel;
                }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }
        /// <summary>
        /// Simple notification with the document as argument.
        /// </summary>
        internal void DoAfterPrint(object document)
        {
            if (null != AfterPrint)
                try { AfterPrint(this, document); }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }
        /// <summary>
        /// No document is involved, so the handlers get EventArgs.Empty.
        /// </summary>
        internal void DoShowCatalogUI()
        {
            if (null != ShowCatalogUI)
                try { ShowCatalogUI(this, System.EventArgs.Empty); }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }
        /// <summary>
        /// Counterpart of DoShowCatalogUI, with the same empty arguments and the same error
        /// routing.
        /// </summary>
        internal void DoHideCatalogUI()
        {
            if (null != HideCatalogUI)
                try { HideCatalogUI(this, System.EventArgs.Empty); }
                catch (Exception exn)
                { AddinModule.DoError(this, ADXExternalException.Wrap(exn)); }
        }
        #endregion
    }
}
