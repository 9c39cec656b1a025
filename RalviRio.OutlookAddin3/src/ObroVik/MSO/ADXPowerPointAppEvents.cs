/*
 * Exposes PowerPoint application events as .NET events on a component that can sit in a designer
 * container and appear in the property grid. Each internal Do method raises one event. It checks
 * whether anyone subscribed, invokes the handlers with this component as sender and the arguments
 * it was given, and catches any exception so it goes to AddinModule.DoError instead of back to the
 * caller. Methods with a ref bool cancel parameter wrap it in an event-args object, let handlers
 * change it, then copy the result back into the caller's variable. Nothing is shared between the
 * Do methods except the event fields; each can be called on its own, in any order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// ComVisible(false) keeps this type out of COM registration. ToolboxItem(false) keeps it off
    /// the toolbox, while DesignTimeVisible(true) still lets an instance show in a designer's
    /// component tray. ToolboxBitmap names the image resource shown for it.
    /// </summary>
    [ComVisible(false)]
    [ToolboxBitmap(typeof(ADXPowerPointAppEvents), "PowerPoint.bmp")]
    [DesignTimeVisible(true)]
    [ToolboxItem(false)]
    public class ADXPowerPointAppEvents : ADXBaseAppEvents
    {
        /// <summary>
        /// Container created by InitializeComponent. It is separate from any container passed to
        /// the constructor.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Every event here carries the Category "Application", so the property grid groups them
        /// together. Events typed ADXHostActiveObject_EventHandler receive the sender and one
        /// object argument from their Do method.
        /// </summary>
        [Category("Application"), Description("Occurs when the selection of text, a shape, or a slide in the active document window changes, whether through the user interface or through code.")]
        public event ADXHostActiveObject_EventHandler WindowSelectionChange;

        /// <summary>
        /// Events typed ADXHostBeforeAction_EventHandler receive an ADXHostBeforeActionEventArgs.
        /// Handlers can read the target from it and change its Cancel value, which the matching Do
        /// method writes back to its caller.
        /// </summary>
        [Description("Occurs when you right-click a shape, a slide, a notes page, or some text. This event is triggered by the MouseUp event."), Category("Application")]
        public event ADXHostBeforeAction_EventHandler WindowBeforeRightClick;

        [Description("Occurs when you double-click the items in the views listed in the following table."), Category("Application")]
        public event ADXHostBeforeAction_EventHandler WindowBeforeDoubleClick;

        [Description("Occurs immediately before any open presentation closes, as it is removed from the Presentations collection."), Category("Application")]
        public event ADXHostActiveObject_EventHandler PresentationClose;

        [Description("Occurs before any open presentation is saved."), Category("Application")]
        public event ADXHostActiveObject_EventHandler PresentationSave;

        [Category("Application"), Description("Occurs after an existing presentation is opened, as it is added to the Presentations collection.")]
        public event ADXHostActiveObject_EventHandler PresentationOpen;

        [Description("Occurs after a presentation is created, as it is added to the Presentations collection."), Category("Application")]
        public event ADXHostActiveObject_EventHandler NewPresentation;

        [Description("Occurs when a new slide is created in any open presentation, as the slide is added to the Slides collection."), Category("Application")]
        public event ADXHostActiveObject_EventHandler PresentationNewSlide;

        /// <summary>
        /// The window activation pair uses a delegate that receives two objects besides the sender:
        /// the presentation and the document window, in that order.
        /// </summary>
        [Category("Application"), Description("Occurs when the application window or any document window is activated.")]
        public event ADXHostWindow_EventHandler WindowActivate;

        [Category("Application"), Description("Occurs when the application window or any document window is deactivated.")]
        public event ADXHostWindow_EventHandler WindowDeactivate;

        [Description("Occurs when you start a slide show. Microsoft PowerPoint creates the slide show window and passes it to this event. If one slide show branches to another, the SlideShowBegin event does not occur again when the second slide show begins."), Category("Application")]
        public event ADXHostActiveObject_EventHandler SlideShowBegin;

        [Description("Occurs upon mouse-click or timing animation, but before the animated object becomes visible."), Category("Application")]
        public event ADXHostActiveObject_EventHandler SlideShowNextBuild;

        [Description("Occurs immediately before the transition to the next slide. For the first slide, occurs immediately after the SlideShowBegin event."), Category("Application")]
        public event ADXHostActiveObject_EventHandler SlideShowNextSlide;

        [Category("Application"), Description("Occurs after a slide show ends— immediately after the last SlideShowNextSlide event occurs.")]
        public event ADXHostActiveObject_EventHandler SlideShowEnd;

        [Description("Occurs before a presentation is printed."), Category("Application")]
        public event ADXHostActiveObject_EventHandler PresentationPrint;

        [Description("This event occurs at different times depending on the current view."), Category("Application")]
        public event ADXHostActiveObject_EventHandler SlideSelectionChanged;

        [Description("Occurs after a color scheme is changed."), Category("Application")]
        public event ADXHostActiveObject_EventHandler ColorSchemeChanged;

        [Category("Application"), Description("Occurs before a presentation is saved.")]
        public event ADXHostBeforeAction_EventHandler PresentationBeforeSave;

        /// <summary>
        /// This delegate receives two objects after the sender: the slide show window and the
        /// effect passed to DoSlideShowNextClick.
        /// </summary>
        [Category("Application"), Description("Occurs on the next click on the slide.")]
        public event ADXPowerPointSlideShowNextClick_EventHandler SlideShowNextClick;

        [Description("Occurs after a presentation is created."), Category("Application")]
        public event ADXHostActiveObject_EventHandler AfterNewPresentation;

        [Category("Application"), Description("Occurs after an existing presentation is opened.")]
        public event ADXHostActiveObject_EventHandler AfterPresentationOpen;

        /// <summary>
        /// The synchronization event forwards the presentation and the sync event type as untyped
        /// objects. DoPresentationSync does not inspect or convert the type value.
        /// </summary>
        [Category("Application"), Description("Occurs when the local copy of a presentation that is part of a Document Workspace is synchronized with the copy on the server. Provides important status information regarding the success or failure of the synchronization of the presentation.")]
        public event ADXPowerPointPresentationSync_EventHandler PresentationSync;

        [Description("Not documented."), Category("Application")]
        public event ADXPowerPointSlideShow_EventHandler SlideShowOnNext;

        [Category("Application"), Description("Not documented.")]
        public event ADXPowerPointSlideShow_EventHandler SlideShowOnPrevious;

        /// <summary>
        /// Unlike the other cancellable presentation events, the close check uses its own args
        /// type, built from the presentation and the incoming cancel value.
        /// </summary>
        [Category("Application"), Description("Not documented.")]
        public event ADXPowerPointPresentationBeforeClose_EventHandler PresentationBeforeClose;

        [Description("Not documented."), Category("Application")]
        public event ADXPowerPointPresentationCloseFinal_EventHandler PresentationCloseFinal;

        [Description("Not documented."), Category("Application")]
        public event ADXPowerPointProtectedViewWindowActivate_EventHandler ProtectedViewWindowActivate;

        /// <summary>
        /// The protected-view close event passes an integer close reason alongside the window and
        /// cancel flag, all packed into one args object.
        /// </summary>
        [Description("Not documented."), Category("Application")]
        public event ADXPowerPointProtectedViewWindowBeforeClose_EventHandler ProtectedViewWindowBeforeClose;

        [Description("Not documented."), Category("Application")]
        public event ADXPowerPointProtectedViewWindowBeforeEdit_EventHandler ProtectedViewWindowBeforeEdit;

        [Category("Application"), Description("Not documented.")]
        public event ADXPowerPointProtectedViewWindowDeactivate_EventHandler ProtectedViewWindowDeactivate;

        [Category("Application"), Description("Not documented.")]
        public event ADXPowerPointProtectedViewWindowOpen_EventHandler ProtectedViewWindowOpen;

        /// <summary>
        /// Adds this component to the given container before initializing, so the container owns it
        /// and disposes it along with its other components. A null container throws at the Add
        /// call, and InitializeComponent is not reached.
        /// </summary>
        public ADXPowerPointAppEvents(IContainer container)
        {
            container.Add(this);
            this.InitializeComponent();
        }

        /// <summary>
        /// Used when there is no container, for example when created directly in code. Only the
        /// inner components container is set up.
        /// </summary>
        public ADXPowerPointAppEvents()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gives the components field a fresh Container. Both constructors call this, so the field
        /// is never null once construction finishes.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
        }

        /// <summary>
        /// Browsable(false) hides this property from the property grid, since its value is fixed.
        /// </summary>
        [Browsable(false)]
        public override string ClassName
        {
            // Returns a constant display string. It does not depend on any instance state or on
            // which events have subscribers.
            get { return "Microsoft PowerPoint Events"; }
        }

        /// <summary>
        /// Raises WindowSelectionChange with the selection object exactly as received. Every Do
        /// method follows the same pattern. If the event has no subscribers, nothing runs and no
        /// exception can come from here. If one handler throws, handlers later in the invocation
        /// list are skipped for this call, because a multicast delegate stops at the first
        /// exception.
        /// </summary>
        internal void DoWindowSelectionChange(object selection)
        {
            if (this.WindowSelectionChange != null)
            {
                try
                {
                    // Delegates are immutable, so the invocation list in this local is fixed.
                    // Handlers added or removed while it runs only take effect on the next raise.
                    ADXHostActiveObject_EventHandler windowSelectionChange = this.WindowSelectionChange;
                    windowSelectionChange(this, selection);
                }
                catch (Exception exception)
                {
                    // The caught exception is wrapped by ADXExternalException.Wrap and passed,
                    // with this component as the source, to AddinModule.DoError. The Do method
                    // then returns normally, so a faulty handler never propagates an exception to
                    // whoever raised the event.
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Runs the cancellable right-click event. The args object starts with the caller's current
        /// cancel value. Handlers see it and may change e.Cancel, and the value left there is
        /// copied back. Trace: cancel arrives false, a handler sets e.Cancel to true, so cancel
        /// becomes true for the caller. With several handlers they share one args object, so later
        /// handlers see earlier changes.
        /// </summary>
        internal void DoWindowBeforeRightClick(object selection, ref bool cancel)
        {
            if (this.WindowBeforeRightClick != null)
            {
                try
                {
                    ADXHostBeforeActionEventArgs e = new ADXHostBeforeActionEventArgs(selection, cancel);
                    ADXHostBeforeAction_EventHandler windowBeforeRightClick = this.WindowBeforeRightClick;
                    windowBeforeRightClick(this, e);
                    // This copy-back sits inside the try after the handler call. If a handler
                    // throws, it is skipped and cancel keeps the value it had on entry, even if a
                    // handler had already set e.Cancel. The same holds when there are no
                    // subscribers.
                    cancel = e.Cancel;
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Same cancel handling as DoWindowBeforeRightClick, raising the double-click event with
        /// its own handler list.
        /// </summary>
        internal void DoWindowBeforeDoubleClick(object selection, ref bool cancel)
        {
            if (this.WindowBeforeDoubleClick != null)
            {
                try
                {
                    ADXHostBeforeActionEventArgs e = new ADXHostBeforeActionEventArgs(selection, cancel);
                    ADXHostBeforeAction_EventHandler windowBeforeDoubleClick = this.WindowBeforeDoubleClick;
                    windowBeforeDoubleClick(this, e);
                    cancel = e.Cancel;
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Forwards the presentation to PresentationClose subscribers. There is no cancel here;
        /// handlers cannot stop the close through this method.
        /// </summary>
        internal void DoPresentationClose(object presentation)
        {
            if (this.PresentationClose != null)
            {
                try
                {
                    ADXHostActiveObject_EventHandler presentationClose = this.PresentationClose;
                    presentationClose(this, presentation);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Notification only. Handlers receive the presentation but cannot cancel the save from
        /// here; DoPresentationBeforeSave is the cancellable path.
        /// </summary>
        internal void DoPresentationSave(object presentation)
        {
            if (this.PresentationSave != null)
            {
                try
                {
                    ADXHostActiveObject_EventHandler presentationSave = this.PresentationSave;
                    presentationSave(this, presentation);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Raises PresentationOpen with the presentation as received. Exceptions are routed to
        /// AddinModule.DoError like the others.
        /// </summary>
        internal void DoPresentationOpen(object presentation)
        {
            if (this.PresentationOpen != null)
            {
                try
                {
                    ADXHostActiveObject_EventHandler presentationOpen = this.PresentationOpen;
                    presentationOpen(this, presentation);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Raises NewPresentation. This is a separate event from AfterNewPresentation, with its own
        /// subscriber list and Do method.
        /// </summary>
        internal void DoNewPresentation(object presentation)
        {
            if (this.NewPresentation != null)
            {
                try
                {
                    ADXHostActiveObject_EventHandler newPresentation = this.NewPresentation;
                    newPresentation(this, presentation);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Passes the new slide object through as the single argument.
        /// </summary>
        internal void DoPresentationNewSlide(object slide)
        {
            if (this.PresentationNewSlide != null)
            {
                try
                {
                    ADXHostActiveObject_EventHandler presentationNewSlide = this.PresentationNewSlide;
                    presentationNewSlide(this, slide);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Both arguments go through to handlers in the same order they arrive: presentation, then
        /// document window.
        /// </summary>
        internal void DoWindowActivate(object presentation, object documentWindow)
        {
            if (this.WindowActivate != null)
            {
                try
                {
                    ADXHostWindow_EventHandler windowActivate = this.WindowActivate;
                    windowActivate(this, presentation, documentWindow);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Mirror of DoWindowActivate for deactivation, with the same argument order.
        /// </summary>
        internal void DoWindowDeactivate(object presentation, object documentWindow)
        {
            if (this.WindowDeactivate != null)
            {
                try
                {
                    ADXHostWindow_EventHandler windowDeactivate = this.WindowDeactivate;
                    windowDeactivate(this, presentation, documentWindow);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Hands the slide show window object to SlideShowBegin subscribers unchanged.
        /// </summary>
        internal void DoSlideShowBegin(object slideShowWindow)
        {
            if (this.SlideShowBegin != null)
            {
                try
                {
                    ADXHostActiveObject_EventHandler slideShowBegin = this.SlideShowBegin;
                    slideShowBegin(this, slideShowWindow);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Build notifications within a slide also carry the slide show window as their only
        /// argument.
        /// </summary>
        internal void DoSlideShowNextBuild(object slideShowWindow)
        {
            if (this.SlideShowNextBuild != null)
            {
                try
                {
                    ADXHostActiveObject_EventHandler slideShowNextBuild = this.SlideShowNextBuild;
                    slideShowNextBuild(this, slideShowWindow);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Raised per slide transition with the slide show window as the argument.
        /// </summary>
        internal void DoSlideShowNextSlide(object slideShowWindow)
        {
            if (this.SlideShowNextSlide != null)
            {
                try
                {
                    ADXHostActiveObject_EventHandler slideShowNextSlide = this.SlideShowNextSlide;
                    slideShowNextSlide(this, slideShowWindow);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Unlike the other slide show methods, the argument here is named as a presentation, not a
        /// window. It is forwarded unchanged either way.
        /// </summary>
        internal void DoSlideShowEnd(object presentation)
        {
            if (this.SlideShowEnd != null)
            {
                try
                {
                    ADXHostActiveObject_EventHandler slideShowEnd = this.SlideShowEnd;
                    slideShowEnd(this, presentation);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Notification before printing. There is no cancel parameter, so handlers cannot block the
        /// print through this method.
        /// </summary>
        internal void DoPresentationPrint(object presentation)
        {
            if (this.PresentationPrint != null)
            {
                try
                {
                    ADXHostActiveObject_EventHandler presentationPrint = this.PresentationPrint;
                    presentationPrint(this, presentation);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// The slide range object is forwarded as received. Handlers must cast it themselves, since
        /// the delegate takes object.
        /// </summary>
        internal void DoSlideSelectionChanged(object slideRange)
        {
            if (this.SlideSelectionChanged != null)
            {
                try
                {
                    ADXHostActiveObject_EventHandler slideSelectionChanged = this.SlideSelectionChanged;
                    slideSelectionChanged(this, slideRange);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Uses a parameter named slideRange, just like DoSlideSelectionChanged, and passes it as
        /// the single argument.
        /// </summary>
        internal void DoColorSchemeChanged(object slideRange)
        {
            if (this.ColorSchemeChanged != null)
            {
                try
                {
                    ADXHostActiveObject_EventHandler colorSchemeChanged = this.ColorSchemeChanged;
                    colorSchemeChanged(this, slideRange);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Cancellable counterpart of DoPresentationSave. It uses the same pattern as
        /// DoWindowBeforeRightClick: args built from the presentation and incoming cancel, with
        /// e.Cancel copied back only if no handler threw.
        /// </summary>
        internal void DoPresentationBeforeSave(object presentation, ref bool cancel)
        {
            if (this.PresentationBeforeSave != null)
            {
                try
                {
                    ADXHostBeforeActionEventArgs e = new ADXHostBeforeActionEventArgs(presentation, cancel);
                    ADXHostBeforeAction_EventHandler presentationBeforeSave = this.PresentationBeforeSave;
                    presentationBeforeSave(this, e);
                    cancel = e.Cancel;
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Forwards the window and the effect object in that order to the three-argument
        /// SlideShowNextClick delegate.
        /// </summary>
        internal void DoSlideShowNextClick(object slideShowWindow, object effect)
        {
            if (this.SlideShowNextClick != null)
            {
                try
                {
                    ADXPowerPointSlideShowNextClick_EventHandler slideShowNextClick = this.SlideShowNextClick;
                    slideShowNextClick(this, slideShowWindow, effect);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Raises AfterNewPresentation, with a subscriber list separate from NewPresentation's, so
        /// handlers must subscribe to each event they need.
        /// </summary>
        internal void DoAfterNewPresentation(object presentation)
        {
            if (this.AfterNewPresentation != null)
            {
                try
                {
                    ADXHostActiveObject_EventHandler afterNewPresentation = this.AfterNewPresentation;
                    afterNewPresentation(this, presentation);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Raises AfterPresentationOpen, which is separate from PresentationOpen in the same way.
        /// </summary>
        internal void DoAfterPresentationOpen(object presentation)
        {
            if (this.AfterPresentationOpen != null)
            {
                try
                {
                    ADXHostActiveObject_EventHandler afterPresentationOpen = this.AfterPresentationOpen;
                    afterPresentationOpen(this, presentation);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// syncEventType stays an object all the way to the handler. Interpreting it is left
        /// entirely to subscribers.
        /// </summary>
        internal void DoPresentationSync(object presentation, object syncEventType)
        {
            if (this.PresentationSync != null)
            {
                try
                {
                    ADXPowerPointPresentationSync_EventHandler presentationSync = this.PresentationSync;
                    presentationSync(this, presentation, syncEventType);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Forward and backward navigation share the ADXPowerPointSlideShow_EventHandler delegate
        /// type but keep separate subscriber lists.
        /// </summary>
        internal void DoSlideShowOnNext(object window)
        {
            if (this.SlideShowOnNext != null)
            {
                try
                {
                    ADXPowerPointSlideShow_EventHandler slideShowOnNext = this.SlideShowOnNext;
                    slideShowOnNext(this, window);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Same shape as DoSlideShowOnNext, raising SlideShowOnPrevious instead.
        /// </summary>
        internal void DoSlideShowOnPrevious(object window)
        {
            if (this.SlideShowOnPrevious != null)
            {
                try
                {
                    ADXPowerPointSlideShow_EventHandler slideShowOnPrevious = this.SlideShowOnPrevious;
                    slideShowOnPrevious(this, window);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Cancellable close. It builds an ADXPowerPointPresentationBeforeCloseEventArgs and writes
        /// e.Cancel back to cancel after the handlers, keeping the incoming value if any handler
        /// throws.
        /// </summary>
        internal void DoPresentationBeforeClose(object presentation, ref bool cancel)
        {
            if (this.PresentationBeforeClose != null)
            {
                try
                {
                    ADXPowerPointPresentationBeforeCloseEventArgs e = new ADXPowerPointPresentationBeforeCloseEventArgs(presentation, cancel);
                    ADXPowerPointPresentationBeforeClose_EventHandler presentationBeforeClose = this.PresentationBeforeClose;
                    presentationBeforeClose(this, e);
                    cancel = e.Cancel;
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Raised with only the presentation, so handlers get no way to cancel from this call.
        /// </summary>
        internal void DoPresentationCloseFinal(object presentation)
        {
            if (this.PresentationCloseFinal != null)
            {
                try
                {
                    ADXPowerPointPresentationCloseFinal_EventHandler presentationCloseFinal = this.PresentationCloseFinal;
                    presentationCloseFinal(this, presentation);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Passes the protected view window through as the sole argument.
        /// </summary>
        internal void DoProtectedViewWindowActivate(object protViewWindow)
        {
            if (this.ProtectedViewWindowActivate != null)
            {
                try
                {
                    ADXPowerPointProtectedViewWindowActivate_EventHandler protectedViewWindowActivate = this.ProtectedViewWindowActivate;
                    protectedViewWindowActivate(this, protViewWindow);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// The close reason is stored in the args object untouched, together with the window and
        /// the incoming cancel. After the handlers return, only Cancel is read back; changes to
        /// anything else in the args are not seen by the caller.
        /// </summary>
        internal void DoProtectedViewWindowBeforeClose(object protViewWindow, int protectedViewCloseReason, ref bool cancel)
        {
            if (this.ProtectedViewWindowBeforeClose != null)
            {
                try
                {
                    ADXPowerPointProtectedViewWindowBeforeCloseEventArgs e = new ADXPowerPointProtectedViewWindowBeforeCloseEventArgs(protViewWindow, protectedViewCloseReason, cancel);
                    ADXPowerPointProtectedViewWindowBeforeClose_EventHandler protectedViewWindowBeforeClose = this.ProtectedViewWindowBeforeClose;
                    protectedViewWindowBeforeClose(this, e);
                    cancel = e.Cancel;
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Cancellable edit request for a protected view window. The write-back rule is the same as
        /// the other before-action methods.
        /// </summary>
        internal void DoProtectedViewWindowBeforeEdit(object protViewWindow, ref bool cancel)
        {
            if (this.ProtectedViewWindowBeforeEdit != null)
            {
                try
                {
                    ADXPowerPointProtectedViewWindowBeforeEditEventArgs e = new ADXPowerPointProtectedViewWindowBeforeEditEventArgs(protViewWindow, cancel);
                    ADXPowerPointProtectedViewWindowBeforeEdit_EventHandler protectedViewWindowBeforeEdit = this.ProtectedViewWindowBeforeEdit;
                    protectedViewWindowBeforeEdit(this, e);
                    cancel = e.Cancel;
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Notification counterpart of DoProtectedViewWindowActivate, with no cancel.
        /// </summary>
        internal void DoProtectedViewWindowDeactivate(object protViewWindow)
        {
            if (this.ProtectedViewWindowDeactivate != null)
            {
                try
                {
                    ADXPowerPointProtectedViewWindowDeactivate_EventHandler protectedViewWindowDeactivate = this.ProtectedViewWindowDeactivate;
                    protectedViewWindowDeactivate(this, protViewWindow);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }

        /// <summary>
        /// Raises ProtectedViewWindowOpen with the window object, routing handler exceptions to
        /// AddinModule.DoError like every other Do method here.
        /// </summary>
        internal void DoProtectedViewWindowOpen(object protViewWindow)
        {
            if (this.ProtectedViewWindowOpen != null)
            {
                try
                {
                    ADXPowerPointProtectedViewWindowOpen_EventHandler protectedViewWindowOpen = this.ProtectedViewWindowOpen;
                    protectedViewWindowOpen(this, protViewWindow);
                }
                catch (Exception exception)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(exception));
                }
            }
        }
    }
}
