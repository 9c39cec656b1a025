/*
 * Exposes InfoPath application events as .NET events on a designer component and raises them
 * through internal Do methods that take the raw document and window objects. Each Do method does
 * nothing when no handler is attached. Any exception from a handler is caught, wrapped with
 * ADXExternalException.Wrap and passed to AddinModule.DoError, so it does not reach the caller.
 * The before-close, before-print and before-save methods give handlers a fresh ADXCancelEventArgs
 * and copy its Cancel value back into the caller's ref flag, so a handler can stop the action.
 * Quit and XDocumentChange carry no document and pass EventArgs.Empty.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.ComponentModel.Design; 


namespace ObroVik.MSO
{
	// Add-in Express Application Events
	[ToolboxBitmap(typeof(ADXExcelAppEvents), "InfoPath.bmp")]
	[DesignTimeVisible(true)]
	[ComVisible(false)]
	[ToolboxItem(false)]
    public class ADXInfoPathAppEvents : ADXBaseAppEvents
    {

        private System.ComponentModel.Container components;
        /// <summary>
        /// Window events pass the document and then the window to the handler, both as untyped
        /// objects.
        /// </summary>
        [Category("Application")][Description("Occurs when any document window is activated.")] public event ObroVik.MSO.ADXInfoPathWindow_EventHandler WindowActivate;
        [Category("Application")][Description("Occurs when any document window is deactivated.")] public event ObroVik.MSO.ADXInfoPathWindow_EventHandler WindowDeactivate;
        [Category("Application")][Description("Occurs when any document window is resized or moved.")] public event ObroVik.MSO.ADXInfoPathWindow_EventHandler WindowSize;

        /// <summary>
        /// Before-action handlers receive an ADXCancelEventArgs, and the matching Do method copies
        /// its Cancel value back to its caller.
        /// </summary>
        [Category("Application")][Description("Occurs immediately before any open document closes.")] public event ObroVik.MSO.ADXInfoPathDocumentBeforeAction_EventHandler XDocumentBeforeClose;
        [Category("Application")][Description("Occurs immediately before any open document is printed.")] public event ObroVik.MSO.ADXInfoPathDocumentBeforeAction_EventHandler XDocumentBeforePrint;
        [Category("Application")][Description("Occurs immediately before any open document is saved.")] public event ObroVik.MSO.ADXInfoPathDocumentBeforeAction_EventHandler XDocumentBeforeSave;

        [Category("Application")][Description("Occurs when a new form is created.")] public event ObroVik.MSO.ADXInfoPathDocument_EventHandler NewXDocument;
        [Category("Application")][Description("Occurs when a document is opened.")] public event ObroVik.MSO.ADXInfoPathDocument_EventHandler XDocumentOpen;
        [Category("Application")][Description("Occurs when the user quits InfoPath.")] public event System.EventHandler Quit;
        [Category("Application")][Description("Occurs when a new form is created, when an existing form is opened, or when another form is made the active form.")] public event System.EventHandler XDocumentChange;


		/// <summary>
		/// Adds the component to the given container so it is disposed with it; a null container
		/// throws NullReferenceException before InitializeComponent runs.
		/// </summary>
		public ADXInfoPathAppEvents(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// Used when no container is given, so no container tracks or disposes this component.
		/// </summary>
		public ADXInfoPathAppEvents()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Fixed display name, hidden from the property grid by Browsable(false).
		/// </summary>
		[Browsable(false)]
		public override string ClassName
		{
			get
			{
				return "Microsoft InfoPath Events";
			}
		}

        internal void DoWindowActivate(Object doc, Object wnd)
        { 
            if (WindowActivate != null)
            {
                // Handlers run in subscription order, and an exception in one stops the handlers
                // after it; the exception is reported, not rethrown.
                try { WindowActivate(this, doc, wnd); }
                catch (Exception ex) { AddinModule.DoError(this, ADXExternalException.Wrap(ex)); }
            }
        }

        internal void DoWindowDeactivate(Object doc, Object wnd)
        {
            if (WindowDeactivate != null)
            {
                try { WindowDeactivate(this, doc, wnd); }
                catch (Exception ex) { AddinModule.DoError(this, ADXExternalException.Wrap(ex)); }
            }
        }

        internal void DoWindowSize(Object doc, Object wnd)
        {
            if (WindowSize != null)
            {
                try { WindowSize(this, doc, wnd); }
                catch (Exception ex) { AddinModule.DoError(this, ADXExternalException.Wrap(ex)); }
            }
        }

        /// <summary>
        /// fcancel is left unchanged when no handler is attached or when a handler throws, because
        /// the assignment after the call is then skipped. Example: a caller passing false, with one
        /// handler that sets Cancel to true, gets true back.
        /// </summary>
        internal void DoXDocumentBeforeClose(Object doc, ref bool fcancel)
        {
            if (XDocumentBeforeClose != null)
            {
                try
                {
                    // All handlers of one call share this args object, so the Cancel value left
                    // after the last handler runs is the one copied back.
                    ADXCancelEventArgs e = new ADXCancelEventArgs();
                    XDocumentBeforeClose(this, doc, e);
                    fcancel = e.Cancel;
                }
                catch (Exception ex) { AddinModule.DoError(this, ADXExternalException.Wrap(ex)); }
            }
        }

        internal void DoXDocumentBeforePrint(Object doc, ref bool fcancel)
        {
            if (XDocumentBeforePrint != null)
            {
                try
                {
                    ADXCancelEventArgs e = new ADXCancelEventArgs();
                    XDocumentBeforePrint(this, doc, e);
                    fcancel = e.Cancel;
                }
                catch (Exception ex) { AddinModule.DoError(this, ADXExternalException.Wrap(ex)); }
            }
        }

        internal void DoXDocumentBeforeSave(Object doc, ref bool fcancel)
        {
            if (XDocumentBeforeSave != null)
            {
                try
                {
                    ADXCancelEventArgs e = new ADXCancelEventArgs();
                    XDocumentBeforeSave(this, doc, e);
                    fcancel = e.Cancel;
                }
                catch (Exception ex) { AddinModule.DoError(this, ADXExternalException.Wrap(ex)); }
            }
        }

        internal void DoNewXDocument(Object doc)
        {
            if (NewXDocument != null)
            {
                try { NewXDocument(this, doc); }
                catch (Exception ex) { AddinModule.DoError(this, ADXExternalException.Wrap(ex)); }
            }
        }

        internal void DoXDocumentOpen(Object doc)
        {
            if (XDocumentOpen != null)
            {
                try { XDocumentOpen(this, doc); }
                catch (Exception ex) { AddinModule.DoError(this, ADXExternalException.Wrap(ex)); }
            }
        }

        internal void DoXDocumentChange()
        {
            if (XDocumentChange != null)
            {
                try { XDocumentChange(this, System.EventArgs.Empty); }
                catch (Exception ex) { AddinModule.DoError(this, ADXExternalException.Wrap(ex)); }
            }
        }

        internal void DoQuit()
        {
            if (Quit != null)
            {
                try { Quit(this, System.EventArgs.Empty); }
                catch (Exception ex) { AddinModule.DoError(this, ADXExternalException.Wrap(ex)); }
            }
        }


		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
        }
	}

}
