/*
 * Exposes host-application events as .NET component events: web sites created, opened, closed and
 * published; pages created, opened, closed and saved; and windows activated and deactivated. One
 * internal Do method per event raises that event only when a handler is attached. Where the host
 * supplies ref flags, the Do method copies them into an event-args object, invokes the handlers,
 * and then copies the possibly changed flags back to its caller. An exception thrown by a handler
 * is wrapped with ADXExternalException.Wrap and reported through AddinModule.DoError instead of
 * propagating.
 */
namespace ObroVik.MSO
{
    /// <summary>
    /// Marked visible on a design surface but hidden from the toolbox and from COM; the toolbox
    /// bitmap is resolved as a resource next to this type.
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(ADXFrontPageAppEvents), "FrontPage.bmp"), System.ComponentModel.DesignTimeVisible(true), System.Runtime.InteropServices.ComVisible(false), System.ComponentModel.ToolboxItem(false)]
    public class ADXFrontPageAppEvents : ADXBaseAppEvents
    {
        /// <summary>
        /// Created by InitializeComponent, which both constructors call.
        /// </summary>
        private System.ComponentModel.Container components;

        // Events
        [System.ComponentModel.Description("Occurs when a new Web site is created."), System.ComponentModel.Category("Application")]
        public event ADXHostActiveObject_EventHandler OnWebNew;

        /// <summary>
        /// As with OnWebNew, DoOnWebOpen passes the web object itself as the handler's second
        /// argument rather than an event-args wrapper.
        /// </summary>
        [System.ComponentModel.Category("Application"), System.ComponentModel.Description("Occurs when a Web site is opened.")]
        public event ADXHostActiveObject_EventHandler OnWebOpen;

        /// <summary>
        /// Handlers receive a cancel flag that DoOnWebClose copies back to its caller, so setting
        /// Cancel lets a handler ask for the close to be stopped.
        /// </summary>
        [System.ComponentModel.Category("Application"), System.ComponentModel.Description("Occurs when a Web site is closed.")]
        public event ADXHostBeforeAction_EventHandler OnWebClose;

        /// <summary>
        /// Handlers see the publish destination and can set Cancel; DoOnBeforeWebPublish reports
        /// the final flag back.
        /// </summary>
        [System.ComponentModel.Description("Occurs before a Web site is published."), System.ComponentModel.Category("Application")]
        public event ADXFrontPageBeforeWebPublish_EventHandler OnBeforeWebPublish;

        [System.ComponentModel.Category("Application"), System.ComponentModel.Description("Occurs after a Web site is published.")]
        public event ADXHostAfterAction_EventHandler OnAfterWebPublish;

        [System.ComponentModel.Description("Occurs when a new page is created."), System.ComponentModel.Category("Application")]
        public event ADXHostActiveObject_EventHandler OnPageNew;

        [System.ComponentModel.Description("Occurs when a page is opened."), System.ComponentModel.Category("Application")]
        public event ADXHostActiveObject_EventHandler OnPageOpen;

        [System.ComponentModel.Description("Occurs when a page is closed."), System.ComponentModel.Category("Application")]
        public event ADXHostBeforeAction_EventHandler OnPageClose;

        /// <summary>
        /// This is the only event whose Do method carries two writable flags: handlers may change
        /// both SaveAsUI and Cancel.
        /// </summary>
        [System.ComponentModel.Description("Occurs before a page is saved."), System.ComponentModel.Category("Application")]
        public event ADXHostBeforeSave_EventHandler OnBeforePageSave;

        [System.ComponentModel.Description("Occurs after a page is saved."), System.ComponentModel.Category("Application")]
        public event ADXHostAfterAction_EventHandler OnAfterPageSave;

        [System.ComponentModel.Category("Application"), System.ComponentModel.Description("Occurs when a window is activated.")]
        public event ADXHostActiveObject_EventHandler WindowActivate;

        [System.ComponentModel.Category("Application"), System.ComponentModel.Description("Occurs when a Web window is deactivated.")]
        public event ADXHostActiveObject_EventHandler WindowDeactivate;

        // Methods
        public ADXFrontPageAppEvents(System.ComponentModel.IContainer container)
        {
            // Adds this component to the supplied container before initialization; a null
            // container throws NullReferenceException, so InitializeComponent is not reached.
            container.Add((System.ComponentModel.IComponent)this);
            this.InitializeComponent();
        }

        public ADXFrontPageAppEvents()
        {
            // This form is for use without a container, and it still creates the internal
            // components container.
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Copies success into the args, lets handlers change Success, then writes it back. For
        /// example, if success is true on entry and a handler sets Success to false, the caller
        /// sees false. With no handler attached, success is left as passed.
        /// </summary>
        internal void DoOnAfterPageSave(object pageWindow, ref bool success)
        {
            if (this.OnAfterPageSave != null)
            {
                try
                {
                    ObroVik.MSO.ADXHostAfterActionEventArgs args1 = new ObroVik.MSO.ADXHostAfterActionEventArgs(pageWindow, success);
                    this.OnAfterPageSave(this, args1);
                    success = args1.Success;
                }
                catch (System.Exception exception1)
                {
                    // Handler failures are reported, not rethrown. Because the write-back above is
                    // skipped, success keeps its incoming value, and any handlers after the
                    // failing one in the delegate list do not run.
                    this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(exception1));
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as DoOnAfterPageSave, with the web object as the args' source.
        /// </summary>
        internal void DoOnAfterWebPublish(object web, ref bool success)
        {
            if (this.OnAfterWebPublish != null)
            {
                try
                {
                    ObroVik.MSO.ADXHostAfterActionEventArgs args1 = new ObroVik.MSO.ADXHostAfterActionEventArgs(web, success);
                    this.OnAfterWebPublish(this, args1);
                    success = args1.Success;
                }
                catch (System.Exception exception1)
                {
                    this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(exception1));
                }
            }
        }

        /// <summary>
        /// Both flags travel through one ADXHostBeforeSaveEventArgs. If a handler throws, neither
        /// flag is updated, even if that handler had already changed one on the args.
        /// </summary>
        internal void DoOnBeforePageSave(object pageWindow, ref bool saveAsUI, ref bool cancel)
        {
            if (this.OnBeforePageSave != null)
            {
                try
                {
                    ObroVik.MSO.ADXHostBeforeSaveEventArgs args1 = new ObroVik.MSO.ADXHostBeforeSaveEventArgs(pageWindow, saveAsUI, cancel);
                    this.OnBeforePageSave(this, args1);
                    saveAsUI = args1.SaveAsUI;
                    cancel = args1.Cancel;
                }
                catch (System.Exception exception1)
                {
                    this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(exception1));
                }
            }
        }

        /// <summary>
        /// destination is passed in by value, so only Cancel can flow back to the caller.
        /// </summary>
        internal void DoOnBeforeWebPublish(object web, string destination, ref bool cancel)
        {
            if (this.OnBeforeWebPublish != null)
            {
                try
                {
                    ObroVik.MSO.ADXFrontPageBeforeWebPublishEventArgs args1 = new ObroVik.MSO.ADXFrontPageBeforeWebPublishEventArgs(web, destination, cancel);
                    this.OnBeforeWebPublish(this, args1);
                    cancel = args1.Cancel;
                }
                catch (System.Exception exception1)
                {
                    this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(exception1));
                }
            }
        }

        /// <summary>
        /// Shares ADXHostBeforeActionEventArgs with DoOnWebClose; only the object passed differs.
        /// </summary>
        internal void DoOnPageClose(object pageWindow, ref bool cancel)
        {
            if (this.OnPageClose != null)
            {
                try
                {
                    ObroVik.MSO.ADXHostBeforeActionEventArgs args1 = new ObroVik.MSO.ADXHostBeforeActionEventArgs(pageWindow, cancel);
                    this.OnPageClose(this, args1);
                    cancel = args1.Cancel;
                }
                catch (System.Exception exception1)
                {
                    this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(exception1));
                }
            }
        }

        /// <summary>
        /// This event is a notification only: there are no ref flags, so nothing from the handler
        /// reaches the caller, but errors are still routed to DoError.
        /// </summary>
        internal void DoOnPageNew(object pageWindow)
        {
            if (this.OnPageNew != null)
            {
                try
                {
                    // The page window is passed directly as the second argument, with no args
                    // object built.
                    this.OnPageNew(this, pageWindow);
                }
                catch (System.Exception exception1)
                {
                    this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(exception1));
                }
            }
        }

        internal void DoOnPageOpen(object pageWindow)
        {
            if (this.OnPageOpen != null)
            {
                try
                {
                    this.OnPageOpen(this, pageWindow);
                }
                catch (System.Exception exception1)
                {
                    this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(exception1));
                }
            }
        }

        internal void DoOnWebClose(object web, ref bool cancel)
        {
            if (this.OnWebClose != null)
            {
                try
                {
                    ObroVik.MSO.ADXHostBeforeActionEventArgs args1 = new ObroVik.MSO.ADXHostBeforeActionEventArgs(web, cancel);
                    this.OnWebClose(this, args1);
                    cancel = args1.Cancel;
                }
                catch (System.Exception exception1)
                {
                    this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(exception1));
                }
            }
        }

        internal void DoOnWebNew(object web)
        {
            if (this.OnWebNew != null)
            {
                try
                {
                    this.OnWebNew(this, web);
                }
                catch (System.Exception exception1)
                {
                    this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(exception1));
                }
            }
        }

        internal void DoOnWebOpen(object web)
        {
            if (this.OnWebOpen != null)
            {
                try
                {
                    this.OnWebOpen(this, web);
                }
                catch (System.Exception exception1)
                {
                    this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(exception1));
                }
            }
        }

        /// <summary>
        /// Like the other notification methods, this raises WindowActivate with the window object
        /// and returns nothing to the caller.
        /// </summary>
        internal void DoWindowActivate(object webWindow)
        {
            if (this.WindowActivate != null)
            {
                try
                {
                    this.WindowActivate(this, webWindow);
                }
                catch (System.Exception exception1)
                {
                    this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(exception1));
                }
            }
        }

        /// <summary>
        /// Mirrors DoWindowActivate for the deactivation event.
        /// </summary>
        internal void DoWindowDeactivate(object webWindow)
        {
            if (this.WindowDeactivate != null)
            {
                try
                {
                    this.WindowDeactivate(this, webWindow);
                }
                catch (System.Exception exception1)
                {
                    this.AddinModule.DoError(this, ObroVik.MSO.ADXExternalException.Wrap(exception1));
                }
            }
        }

        // Properties
        [System.ComponentModel.Browsable(false)]
        public override string ClassName
        {
            get
            {
                // Returns a fixed display name for this event class, which Browsable(false) hides
                // from the property grid.
                return "Microsoft FrontPage Events";
            }
        }
    }
}
