/*
 * Receives application events from Project, PowerPoint and Visio hosts through COM and forwards
 * each one to a handler object, releasing the COM arguments once the handlers return. The
 * PowerPoint and Visio sinks are built with their add-in module. ConnectTo then finds the host's
 * connection point and calls Advise, keeping the cookie that RemoveConnection later passes to
 * Unadvise, and Dispose comes last. Each sink holds one handler object in its events field and
 * calls the matching Do method on it, skipping the call when that field is null. Visio window
 * activation is deferred through a timer to DoWindowActivated, which re-binds the module's command
 * bars and built-in controls before handlers see the event. Closing Project or quitting Visio also
 * sends a Quit event to the connected office-tools sinks.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

using ObroVik.MSO;
using ObroVik.Projects;
using ObroVik.Projects.VSTO;
using ObroVik.Outlook;
using ObroVik.MSO.Office2011;

namespace ObroVik.MSO
{
    public partial class ADXAddinModule:
        System.ComponentModel.Component,
        Extensibility.IDTExtensibility2,
        ICustomTaskPaneConsumer,
        IRibbonExtensibility,
        IFormRegionStartup,
        System.Runtime.InteropServices.ComTypes.IConnectionPointContainer,
        System.Runtime.InteropServices.ComTypes.IEnumConnectionPoints
    {
        #region ProjectApplicationEvents_SinkHelper
        public partial class ProjectApplicationEvents2_SinkHelper : ProjectApplicationEvents_BaseLogic, MSPROJ.IProjectApplicationEvents2
        {
            #region MSPROJ.IProjectApplicationEvents2
            /// <summary>
            /// Each Project event is forwarded only when handlers are attached. The COM arguments
            /// passed in are released afterwards, so handlers must not keep them beyond the call.
            /// </summary>
            void MSPROJ.IProjectApplicationEvents2.ProjectBeforeClearBaseline([In] object project, bool interim, MSPROJ.ADXBaselines bl, MSPROJ.ADXSaveBaselineTo interimFrom, bool allTasks, [In] object info)
            {
                // When no handler object is set the forward call is skipped, but the two releases
                // below still run, so the host's argument references are dropped whether or not
                // anyone listens. The enumeration and bool arguments are plain values and need no
                // release.
                if (this.events != null)
                    this.events.DoProjectBeforeClearBaseline(project, interim, bl, interimFrom, allTasks, info);
                // Release comes after the forward call so handlers get live objects during the
                // call. Nothing here catches a handler exception, so if a handler throws, the
                // method exits before either release runs.
                Globals.ReleaseComObject(project);
                Globals.ReleaseComObject(info);
            }
            /// <summary>
            /// This event and the delete, change and new events below follow the baseline event's
            /// shape: forward with the info object, then release the Project object argument and
            /// info, in that order.
            /// </summary>
            void MSPROJ.IProjectApplicationEvents2.ProjectBeforeClose2([In] object project, [In] object info)
            {
                if (this.events != null)
                    this.events.DoProjectBeforeClose2(project, info);
                Globals.ReleaseComObject(project);
                Globals.ReleaseComObject(info);
            }
            void MSPROJ.IProjectApplicationEvents2.ProjectBeforePrint2([In] object project, [In] object info)
            {
                if (this.events != null)
                    this.events.DoProjectBeforePrint2(project, info);
                Globals.ReleaseComObject(project);
                Globals.ReleaseComObject(info);
            }
            /// <summary>
            /// saveAsUi is a plain bool passed by value. Handlers can read it, but any change they
            /// make never returns to the host.
            /// </summary>
            void MSPROJ.IProjectApplicationEvents2.ProjectBeforeSave2([In] object project, bool saveAsUi, [In] object info)
            {
                if (this.events != null)
                    this.events.DoProjectBeforeSave2(project, saveAsUi, info);
                Globals.ReleaseComObject(project);
                Globals.ReleaseComObject(info);
            }
            /// <summary>
            /// The task being deleted is forwarded and then released. A handler that needs its data
            /// after the call must copy the values out while the method is running.
            /// </summary>
            void MSPROJ.IProjectApplicationEvents2.ProjectBeforeTaskDelete2([In] object task, [In] object info)
            {
                if (this.events != null)
                    this.events.DoProjectBeforeTaskDelete2(task, info);
                Globals.ReleaseComObject(task);
                Globals.ReleaseComObject(info);
            }
            void MSPROJ.IProjectApplicationEvents2.ProjectBeforeResourceDelete2([In] object resource, [In] object info)
            {
                if (this.events != null)
                    this.events.DoProjectBeforeResourceDelete2(resource, info);
                Globals.ReleaseComObject(resource);
                Globals.ReleaseComObject(info);
            }
            void MSPROJ.IProjectApplicationEvents2.ProjectBeforeAssignmentDelete2([In] object assigment, [In] object info)
            {
                if (this.events != null)
                    this.events.DoProjectBeforeAssignmentDelete2(assigment, info);
                Globals.ReleaseComObject(assigment);
                Globals.ReleaseComObject(info);
            }
            /// <summary>
            /// Only the task and info objects are released here. The proposed value is passed
            /// through as it stands.
            /// </summary>
            void MSPROJ.IProjectApplicationEvents2.ProjectBeforeTaskChange2([In] object task, MSPROJ.ADXField field, [In] object newVal, [In] object info)
            {
                // field is an enumeration value, so it needs no release. The Project object
                // arguments released here are only task and info.
                if (this.events != null)
                    this.events.DoProjectBeforeTaskChange2(task, field, newVal, info);
                Globals.ReleaseComObject(task);
                Globals.ReleaseComObject(info);
            }
            void MSPROJ.IProjectApplicationEvents2.ProjectBeforeResourceChange2([In] object resource, MSPROJ.ADXField field, [In] object newVal, [In] object info)
            {
                if (this.events != null)
                    this.events.DoProjectBeforeResourceChange2(resource, field, newVal, info);
                Globals.ReleaseComObject(resource);
                Globals.ReleaseComObject(info);
            }
            /// <summary>
            /// Assignment changes carry an ADXAssignmentField rather than the ADXField used by the
            /// task and resource variants above. Otherwise the forward and release steps match.
            /// </summary>
            void MSPROJ.IProjectApplicationEvents2.ProjectBeforeAssignmentChange2([In] object assigment, MSPROJ.ADXAssignmentField field, [In] object newVal, [In] object info)
            {
                if (this.events != null)
                    this.events.DoProjectBeforeAssignmentChange2(assigment, field, newVal, info);
                Globals.ReleaseComObject(assigment);
                Globals.ReleaseComObject(info);
            }
            /// <summary>
            /// The argument here is named project, not task, and it is what the handlers receive
            /// and what is released. The resource and assignment "new" events below are built the
            /// same way.
            /// </summary>
            void MSPROJ.IProjectApplicationEvents2.ProjectBeforeTaskNew2([In] object project, [In] object info)
            {
                if (this.events != null)
                    this.events.DoProjectBeforeTaskNew2(project, info);
                Globals.ReleaseComObject(project);
                Globals.ReleaseComObject(info);
            }
            void MSPROJ.IProjectApplicationEvents2.ProjectBeforeResourceNew2([In] object project, [In] object info)
            {
                if (this.events != null)
                    this.events.DoProjectBeforeResourceNew2(project, info);
                Globals.ReleaseComObject(project);
                Globals.ReleaseComObject(info);
            }
            void MSPROJ.IProjectApplicationEvents2.ProjectBeforeAssignmentNew2([In] object project, [In] object info)
            {
                if (this.events != null)
                    this.events.DoProjectBeforeAssignmentNew2(project, info);
                Globals.ReleaseComObject(project);
                Globals.ReleaseComObject(info);
            }
            /// <summary>
            /// The host's Cancel flag is read only after the handlers have run, so a handler that
            /// cancels the close stops the "Quit" notice to connected tools.
            /// </summary>
            void MSPROJ.IProjectApplicationEvents2.ApplicationBeforeClose([In] object info)
            {
                // This call sits outside the try block below. An exception from a handler leaves
                // the method at once, so neither the Quit notice nor the release in finally runs.
                if (this.events != null)
                    this.events.DoApplicationBeforeClose(info);
                try
                {
                    // Cancel is read late-bound from the info object. Any failure while reading it
                    // or notifying tools is swallowed, so a close is never blocked by this code.
                    if (!System.Convert.ToBoolean(info.GetType().InvokeMember("Cancel", System.Reflection.BindingFlags.GetProperty, null, info, null)))
                    {
                        // cp may be null, and then no tool is notified. Each entry taken from it
                        // is cast to ADXOfficeToolsSinkClass. An entry of another type throws
                        // InvalidCastException, which the empty catch swallows, and that ends the
                        // loop for the remaining tools.
                        ConnectionPoint cp = this.owner.FindSink(Consts.ADXOfficeToolsID);
                        if (cp != null)
                        {
                            // Every tool receives the same "Quit" name with a null argument, one
                            // after another. If one tool's DoEvent throws, the tools after it are
                            // not notified, because the exception jumps straight to the catch.
                            foreach (object obj in cp)
                                ((ADXOfficeToolsSinkClass)obj).DoEvent("Quit", null);
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    // Released in finally so the info object is freed on every path, including a
                    // swallowed exception.
                    Globals.ReleaseComObject(info);
                }
            }
            /// <summary>
            /// The cube file name is passed by reference, so a handler may change it before the
            /// host goes on.
            /// </summary>
            void MSPROJ.IProjectApplicationEvents2.AfterCubeBuilt(ref string cubeFileName)
            {
                // No COM object is passed, so there is nothing to release. After the handlers
                // return, the ref parameter carries any new file name back to the host.
                if (this.events != null)
                    this.events.DoAfterCubeBuilt(ref cubeFileName);
            }
            /// <summary>
            /// online is a plain bool, so this event only forwards it and releases nothing.
            /// </summary>
            void MSPROJ.IProjectApplicationEvents2.ConnectionStatusChanged(bool online)
            {
                if (this.events != null)
                    this.events.DoConnectionStatusChanged(online);
            }
            /// <summary>
            /// functionality is a string and is left alone. Only the Info object is released after
            /// the handlers have returned.
            /// </summary>
            void MSPROJ.IProjectApplicationEvents2.IsFunctionalitySupported(string functionality, [In] object Info)
            {
                if (this.events != null)
                    this.events.DoIsFunctionalitySupported(functionality, Info);
                Globals.ReleaseComObject(Info);
            }
            /// <summary>
            /// jobType and lResult are forwarded as raw integers with no translation, and the GUIDs
            /// arrive as strings. No COM object is involved, so nothing is released.
            /// </summary>
            void MSPROJ.IProjectApplicationEvents2.JobCompleted(string name, string projGuid, string jobGuid, int jobType, int lResult)
            {
                if (this.events != null)
                    this.events.DoJobCompleted(name, projGuid, jobGuid, jobType, lResult);
            }
            /// <summary>
            /// Same shape as JobCompleted: plain strings and integers are forwarded, with no
            /// release step.
            /// </summary>
            void MSPROJ.IProjectApplicationEvents2.JobStart(string name, string projGuid, string jobGuid, int jobType, int lResult)
            {
                if (this.events != null)
                    this.events.DoJobStart(name, projGuid, jobGuid, jobType, lResult);
            }
            /// <summary>
            /// The target page is passed by reference, so a handler may redirect the pane. Only the
            /// window object is released.
            /// </summary>
            void MSPROJ.IProjectApplicationEvents2.LoadWebPane([In] object window, ref string targetPage)
            {
                if (this.events != null)
                    this.events.DoLoadWebPane(window, ref targetPage);
                Globals.ReleaseComObject(window);
            }
            /// <summary>
            /// label and GUID are strings and undo is a bool, so the event is forwarded with
            /// nothing to release.
            /// </summary>
            void MSPROJ.IProjectApplicationEvents2.OnUndoOrRedo(string label, string GUID, bool undo)
            {
                if (this.events != null)
                    this.events.DoOnUndoOrRedo(label, GUID, undo);
            }
            /// <summary>
            /// The event has no arguments at all, so the only work is the null check and the
            /// forward call.
            /// </summary>
            void MSPROJ.IProjectApplicationEvents2.PaneActivate()
            {
                if (this.events != null)
                    this.events.DoPaneActivate();
            }
            /// <summary>
            /// The cancel flag is passed by reference, so a handler can stop the publish.
            /// </summary>
            void MSPROJ.IProjectApplicationEvents2.ProjectBeforePublish([In] object pj, ref bool cancel)
            {
                // Handlers get the host's own cancel variable by reference. The value cancel holds
                // when this method returns is what the host receives, after pj has been released.
                if (this.events != null)
                    this.events.DoProjectBeforePublish(pj, ref cancel);
                Globals.ReleaseComObject(pj);
            }
            /// <summary>
            /// The server-save events carry only a name and a project GUID string, so they release
            /// nothing.
            /// </summary>
            void MSPROJ.IProjectApplicationEvents2.SaveCompletedToServer(string name, string projGuid)
            {
                if (this.events != null)
                    this.events.DoSaveCompletedToServer(name, projGuid);
            }
            void MSPROJ.IProjectApplicationEvents2.SaveStartingToServer(string name, string projGuid)
            {
                if (this.events != null)
                    this.events.DoSaveStartingToServer(name, projGuid);
            }
            void MSPROJ.IProjectApplicationEvents2.SecondaryViewChange([In] object window, [In] object prevView, [In] object newView, bool success)
            {
                // All three COM arguments, the window and both views, are released once handlers
                // return. Any handler that needs prevView or newView later must read what it needs
                // during the call.
                if (this.events != null)
                    this.events.DoSecondaryViewChange(window, prevView, newView, success);
                Globals.ReleaseComObject(window);
                Globals.ReleaseComObject(prevView);
                Globals.ReleaseComObject(newView);
            }
            #endregion
        }
        #endregion ProjectApplicationEvents_SinkHelper
        #region PowerPointApplicationEvents_SinkHelper
        /// <summary>
        /// Connects to the PowerPoint application event source by Advise and forwards each event to
        /// ADXPowerPointAppEvents. Each COM argument is released once the handlers return.
        /// </summary>
        [ClassInterface(ClassInterfaceType.None)]
        public class PowerPointApplicationEvents_SinkHelper : IPowerPointApplicationEvents, IDisposable
        {
            /// <summary>
            /// Guards Dispose so the connection point is released at most once, whether Dispose is
            /// called directly or by the finalizer.
            /// </summary>
            private bool disposed = false;
            /// <summary>
            /// Set through FindConnectionPoint in ConnectTo. Non-null means a connection point was
            /// found, not that Advise succeeded. Cleared to null by RemoveConnection.
            /// </summary>
            private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_oConnectionPoint = null;
            /// <summary>
            /// Advise cookie, where zero means not connected. ConnectTo refuses to run while it is
            /// non-zero, and RemoveConnection resets it to zero in its finally block.
            /// </summary>
            private int m_Cookie = 0;
            /// <summary>
            /// The add-in module this sink serves. WindowActivate reads its CTPFactory and
            /// HostVersion and calls its AddCustomTaskPanes.
            /// </summary>
            private ADXAddinModule owner;
            /// <summary>
            /// Handler target set by ConnectTo. It stays null if ConnectTo is given an object of
            /// another type, and then events are only released, never forwarded.
            /// </summary>
            private ADXPowerPointAppEvents events = null;

            public PowerPointApplicationEvents_SinkHelper(ADXAddinModule owner)
                : base()
            {
                // The constructor only stores owner. No connection exists until ConnectTo
                // succeeds, so no events arrive before that.
                this.owner = owner;
            }

            /// <summary>
            /// The finalizer releases the connection point if Dispose was never called.
            /// </summary>
            ~PowerPointApplicationEvents_SinkHelper()
            {
                // Runs on the finalizer thread when the sink was never disposed. It calls the same
                // Dispose, which releases the connection point without calling Unadvise.
                this.Dispose();
            }

            public void Dispose()
            {
                // Dispose calls no Unadvise and leaves m_Cookie unchanged. To stop events, call
                // RemoveConnection first; it clears m_oConnectionPoint, so a later Dispose finds
                // null and releases nothing twice.
                if (!this.disposed)
                {
                    this.disposed = true;
                    if (this.m_oConnectionPoint != null)
                        Marshal.ReleaseComObject(this.m_oConnectionPoint);
                }
                // Called on every Dispose call, including repeats. It only takes the object off
                // the finalization queue.
                GC.SuppressFinalize(this);
            }
            internal ADXAddinModule Owner
            {
                get { return this.owner; }
            }

            /// <summary>
            /// Returns false when already connected (cookie non-zero), when lookup or Advise
            /// throws, or when no connection point is found. A second call never replaces a live
            /// connection.
            /// </summary>
            internal bool ConnectTo(object app, object events)
            {
                // lock(this) makes ConnectTo and RemoveConnection on the same sink run one at a
                // time. Any other code that locks on this instance shares the same monitor.
                lock (this)
                {
                    // For example, after a successful connect the cookie holds some non-zero
                    // value, so a second ConnectTo returns false here before touching events. The
                    // first subscription and its handlers stay unchanged.
                    if (this.m_Cookie != 0)
                        return false;
                    // Handlers of any other type are ignored, and any handlers set earlier stay in
                    // place.
                    if (events is ADXPowerPointAppEvents)
                    {
                        this.events = events as ADXPowerPointAppEvents;
                    }
                    try
                    {
                        // Identifies the outgoing event interface to request from the host's
                        // connection point container.
                        System.Guid oGUID = new System.Guid("914934C2-5A91-11CF-8700-00AA0060263B");
                        ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)app).FindConnectionPoint(ref oGUID, out this.m_oConnectionPoint);
                        // The cast throws InvalidCastException if app does not implement
                        // IConnectionPointContainer, and the catch then returns false. If no point
                        // is found, Advise is skipped, the cookie stays zero and the final check
                        // returns false.
                        if (this.m_oConnectionPoint != null)
                            this.m_oConnectionPoint.Advise(this, out this.m_Cookie);
                    }
                    catch
                    {
                        // If Advise threw after FindConnectionPoint succeeded, m_oConnectionPoint
                        // keeps its reference. A later Dispose still releases it.
                        return false;
                    }
                    // A zero cookie means Advise did not register the sink.
                    return this.m_Cookie > 0;
                }
            }

            /// <summary>
            /// Unadvise must come before the connection point is released, because the cookie is
            /// only valid on that connection point. Cookie and reference are reset in finally even
            /// if Unadvise throws, so ConnectTo can connect again later.
            /// </summary>
            internal void RemoveConnection()
            {
                lock (this)
                {
                    try
                    {
                        // Both conditions must hold for this branch. With a zero cookie, Unadvise
                        // is not called and the reference is only set to null in finally.
                        if (this.m_Cookie != 0 && this.m_oConnectionPoint != null)
                        {
                            this.m_oConnectionPoint.Unadvise(this.m_Cookie);
                            // Released only after Unadvise has returned. An exception from
                            // Unadvise skips this line, and the finally block still clears both
                            // fields.
                            Marshal.ReleaseComObject(this.m_oConnectionPoint);
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        this.m_Cookie = 0;
                        this.m_oConnectionPoint = null;
                    }
                }
            }
            #region IPowerPointApplicationEvents
            /// <summary>
            /// These methods return 0 as the HRESULT, so exceptions must not be relied on to reach
            /// the host.
            /// </summary>
            int IPowerPointApplicationEvents.WindowSelectionChange(object selection)
            {
                if (this.events != null)
                    this.events.DoWindowSelectionChange(selection);
                // selection is released whether or not handlers ran, so a handler must copy any
                // values it needs while the call is running.
                Globals.ReleaseComObject(selection);
                return 0;
            }
            /// <summary>
            /// Handlers receive cancel by reference and can veto the right-click.
            /// </summary>
            int IPowerPointApplicationEvents.WindowBeforeRightClick(object selection, ref bool cancel)
            {
                if (this.events != null)
                    this.events.DoWindowBeforeRightClick(selection, ref cancel);
                // cancel already holds the handlers' decision here. Releasing selection afterwards
                // does not touch it, and the host reads the flag after the method returns 0.
                Globals.ReleaseComObject(selection);
                return 0;
            }
            int IPowerPointApplicationEvents.WindowBeforeDoubleClick(object selection, ref bool cancel)
            {
                // Same as the right-click event: handlers may set cancel through the reference
                // before the selection is released.
                if (this.events != null)
                    this.events.DoWindowBeforeDoubleClick(selection, ref cancel);
                Globals.ReleaseComObject(selection);
                return 0;
            }
            int IPowerPointApplicationEvents.PresentationClose(object presentation)
            {
                // The presentation events that follow forward one presentation object and then
                // release it, always after the handlers have returned.
                if (this.events != null)
                    this.events.DoPresentationClose(presentation);
                Globals.ReleaseComObject(presentation);
                return 0;
            }
            int IPowerPointApplicationEvents.PresentationSave(object presentation)
            {
                if (this.events != null)
                    this.events.DoPresentationSave(presentation);
                Globals.ReleaseComObject(presentation);
                return 0;
            }
            int IPowerPointApplicationEvents.PresentationOpen(object presentation)
            {
                if (this.events != null)
                    this.events.DoPresentationOpen(presentation);
                // Unlike its neighbours, this event calls Marshal.ReleaseComObject directly. That
                // method throws ArgumentException for an argument that is not a COM object, and
                // nothing here catches it.
                Marshal.ReleaseComObject(presentation);
                return 0;
            }
            int IPowerPointApplicationEvents.NewPresentation(object presentation)
            {
                if (this.events != null)
                    this.events.DoNewPresentation(presentation);
                Globals.ReleaseComObject(presentation);
                return 0;
            }
            int IPowerPointApplicationEvents.PresentationNewSlide(object slide)
            {
                // The new slide is forwarded and then released, so handlers must finish any work
                // on the slide during the call.
                if (this.events != null)
                    this.events.DoPresentationNewSlide(slide);
                Globals.ReleaseComObject(slide);
                return 0;
            }
            /// <summary>
            /// On hosts with major version 14 or later and a task pane factory present, custom task
            /// panes are attached to the newly active window before the handlers run.
            /// </summary>
            int IPowerPointApplicationEvents.WindowActivate(object presentation, object documentWindow)
            {
                // GetMajorHostVersion turns HostVersion into a major number. For example, a major
                // version of 16 passes the >= 14 test and panes are added, while 12 skips them.
                // Without a CTPFactory no panes are added at any version.
                if (this.Owner.CTPFactory != null && Projects.Common.Utilities.GetMajorHostVersion(this.Owner.HostVersion) >= 14)
                    this.Owner.AddCustomTaskPanes(documentWindow, String.Empty);
                if (this.events != null)
                    this.events.DoWindowActivate(presentation, documentWindow);
                // documentWindow is released only after both the task pane step and the handlers
                // have used it. Releasing it earlier would leave AddCustomTaskPanes with a
                // released object.
                Globals.ReleaseComObject(presentation);
                Globals.ReleaseComObject(documentWindow);
                return 0;
            }
            int IPowerPointApplicationEvents.WindowDeactivate(object presentation, object documentWindow)
            {
                // Deactivation adds no task pane work. It only forwards the presentation and
                // window, then releases both.
                if (this.events != null)
                    this.events.DoWindowDeactivate(presentation, documentWindow);
                Globals.ReleaseComObject(presentation);
                Globals.ReleaseComObject(documentWindow);
                return 0;
            }
            int IPowerPointApplicationEvents.SlideShowBegin(object slideShowWindow)
            {
                // The slide show events forward the slide show window and then release it.
                // SlideShowEnd receives the presentation instead.
                if (this.events != null)
                    this.events.DoSlideShowBegin(slideShowWindow);
                Globals.ReleaseComObject(slideShowWindow);
                return 0;
            }
            int IPowerPointApplicationEvents.SlideShowNextBuild(object slideShowWindow)
            {
                if (this.events != null)
                    this.events.DoSlideShowNextBuild(slideShowWindow);
                Globals.ReleaseComObject(slideShowWindow);
                return 0;
            }
            int IPowerPointApplicationEvents.SlideShowNextSlide(object slideShowWindow)
            {
                if (this.events != null)
                    this.events.DoSlideShowNextSlide(slideShowWindow);
                Globals.ReleaseComObject(slideShowWindow);
                return 0;
            }
            int IPowerPointApplicationEvents.SlideShowEnd(object presentation)
            {
                if (this.events != null)
                    this.events.DoSlideShowEnd(presentation);
                Globals.ReleaseComObject(presentation);
                return 0;
            }
            int IPowerPointApplicationEvents.PresentationPrint(object presentation)
            {
                if (this.events != null)
                    this.events.DoPresentationPrint(presentation);
                Globals.ReleaseComObject(presentation);
                return 0;
            }
            int IPowerPointApplicationEvents.SlideSelectionChanged(object slideRange)
            {
                // The slide range is released after forwarding. The color scheme event below does
                // the same with its own slide range.
                if (this.events != null)
                    this.events.DoSlideSelectionChanged(slideRange);
                Globals.ReleaseComObject(slideRange);
                return 0;
            }
            int IPowerPointApplicationEvents.ColorSchemeChanged(object slideRange)
            {
                if (this.events != null)
                    this.events.DoColorSchemeChanged(slideRange);
                Globals.ReleaseComObject(slideRange);
                return 0;
            }
            /// <summary>
            /// Handlers can cancel the save through the by-reference flag.
            /// </summary>
            int IPowerPointApplicationEvents.PresentationBeforeSave(object presentation, ref bool cancel)
            {
                if (this.events != null)
                    this.events.DoPresentationBeforeSave(presentation, ref cancel);
                Globals.ReleaseComObject(presentation);
                return 0;
            }
            /// <summary>
            /// Only the slide show window is released. The effect object is forwarded as it is.
            /// </summary>
            int IPowerPointApplicationEvents.SlideShowNextClick(object slideShowWindow, object effect)
            {
                if (this.events != null)
                    this.events.DoSlideShowNextClick(slideShowWindow, effect);
                Globals.ReleaseComObject(slideShowWindow);
                return 0;
            }
            int IPowerPointApplicationEvents.AfterNewPresentation(object presentation)
            {
                // The After events forward a presentation that handlers can use only during the
                // call, because it is released right after.
                if (this.events != null)
                    this.events.DoAfterNewPresentation(presentation);
                Globals.ReleaseComObject(presentation);
                return 0;
            }
            int IPowerPointApplicationEvents.AfterPresentationOpen(object presentation)
            {
                if (this.events != null)
                    this.events.DoAfterPresentationOpen(presentation);
                Globals.ReleaseComObject(presentation);
                return 0;
            }
            int IPowerPointApplicationEvents.PresentationSync(object presentation, object syncEventType)
            {
                // syncEventType arrives as an object and is forwarded without being released. Only
                // presentation is released.
                if (this.events != null)
                    this.events.DoPresentationSync(presentation, syncEventType);
                Globals.ReleaseComObject(presentation);
                return 0;
            }
            int IPowerPointApplicationEvents.SlideShowOnNext(object window)
            {
                // The slide show navigation events forward the window and then release it.
                if (this.events != null)
                    this.events.DoSlideShowOnNext(window);
                Globals.ReleaseComObject(window);
                return 0;
            }
            int IPowerPointApplicationEvents.SlideShowOnPrevious(object window)
            {
                if (this.events != null)
                    this.events.DoSlideShowOnPrevious(window);
                Globals.ReleaseComObject(window);
                return 0;
            }
            /// <summary>
            /// Handlers can cancel the close through the by-reference flag.
            /// </summary>
            void IPowerPointApplicationEvents.PresentationBeforeClose([In] object presentation, ref bool cancel)
            {
                // This method and the protected-view methods below return void, so, unlike the int
                // methods above, no status value goes back to the host.
                if (this.events != null)
                    this.events.DoPresentationBeforeClose(presentation, ref cancel);
                Globals.ReleaseComObject(presentation);
            }
            void IPowerPointApplicationEvents.PresentationCloseFinal([In] object presentation)
            {
                // No cancel flag is offered here. Handlers can only react, and the presentation is
                // released afterwards.
                if (this.events != null)
                    this.events.DoPresentationCloseFinal(presentation);
                Globals.ReleaseComObject(presentation);
            }
            void IPowerPointApplicationEvents.ProtectedViewWindowActivate([In] object protViewWindow)
            {
                // Protected-view events forward the protected view window and release it after the
                // handlers return.
                if (this.events != null)
                    this.events.DoProtectedViewWindowActivate(protViewWindow);
                Globals.ReleaseComObject(protViewWindow);
            }
            /// <summary>
            /// The close reason is forwarded as a raw integer, and handlers can cancel the close.
            /// </summary>
            void IPowerPointApplicationEvents.ProtectedViewWindowBeforeClose([In] object protViewWindow, int protectedViewCloseReason, ref bool cancel)
            {
                // protectedViewCloseReason is a plain int and needs no release. Handlers may set
                // cancel before the window is released.
                if (this.events != null)
                    this.events.DoProtectedViewWindowBeforeClose(protViewWindow, protectedViewCloseReason, ref cancel);
                Globals.ReleaseComObject(protViewWindow);
            }
            /// <summary>
            /// Handlers can stop the switch out of protected view into editing.
            /// </summary>
            void IPowerPointApplicationEvents.ProtectedViewWindowBeforeEdit([In] object protViewWindow, ref bool cancel)
            {
                if (this.events != null)
                    this.events.DoProtectedViewWindowBeforeEdit(protViewWindow, ref cancel);
                Globals.ReleaseComObject(protViewWindow);
            }
            void IPowerPointApplicationEvents.ProtectedViewWindowDeactivate([In] object protViewWindow)
            {
                if (this.events != null)
                    this.events.DoProtectedViewWindowDeactivate(protViewWindow);
                Globals.ReleaseComObject(protViewWindow);
            }
            void IPowerPointApplicationEvents.ProtectedViewWindowOpen([In] object protViewWindow)
            {
                if (this.events != null)
                    this.events.DoProtectedViewWindowOpen(protViewWindow);
                Globals.ReleaseComObject(protViewWindow);
            }
            #endregion
        }
        #endregion PowerPointApplicationEvents_SinkHelper
        #region VisioApplicationEvents_SinkHelper
        [ClassInterface(ClassInterfaceType.None)]
        public partial class VisioApplicationEvents_SinkHelper : IVisioApplicationEvents, IDisposable
        {
            /// <summary>
            /// Guards Dispose so the connection point is released at most once.
            /// </summary>
            private bool disposed = false;
            /// <summary>
            /// Filled by ConnectTo and cleared by RemoveConnection, with the same rules as in the
            /// PowerPoint sink.
            /// </summary>
            private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_oConnectionPoint = null;
            /// <summary>
            /// Advise cookie, where zero means not connected. ConnectTo checks it to refuse a
            /// second connection.
            /// </summary>
            private int m_Cookie = 0;
            /// <summary>
            /// Module whose HostApplication, HostType and command bar lists DoWindowActivated reads
            /// and updates.
            /// </summary>
            private ADXAddinModule owner;
            /// <summary>
            /// Handler target set only when ConnectTo gets an ADXVisioAppEvents. Otherwise it stays
            /// null and events are only released.
            /// </summary>
            private ADXVisioAppEvents events = null;

            /// <summary>
            /// Delays window-activation handling. See WindowActivated and timer_Elapsed.
            /// </summary>
            private MyTimer timer;

            /// <summary>
            /// The timer starts disabled with a 100 ms interval. Only the WindowActivated event
            /// starts it.
            /// </summary>
            public VisioApplicationEvents_SinkHelper(ADXAddinModule owner)
                : base()
            {
                this.owner = owner;

                // MyTimer offers Enabled, Interval and an Elapsed event of type
                // ElapsedEventHandler, plus a window field. WindowActivated and timer_Elapsed use
                // that field to hand over the window still waiting to be processed.
                this.timer = new MyTimer();
                this.timer.Enabled = false;
                // The interval is in milliseconds, so the deferred refresh runs about 100 ms after
                // WindowActivated enables the timer.
                this.timer.Interval = 100;
                this.timer.Elapsed += new System.Timers.ElapsedEventHandler(this.timer_Elapsed);
            }

            /// <summary>
            /// The finalizer releases the connection point if Dispose was never called.
            /// </summary>
            ~VisioApplicationEvents_SinkHelper()
            {
                // Calls the same Dispose as a direct call. That Dispose calls no Unadvise and does
                // not touch the timer.
                this.Dispose();
            }

            public void Dispose()
            {
                // Dispose touches only the connection point. The timer is left as it is, so an
                // activation already waiting can still reach timer_Elapsed afterwards.
                if (!this.disposed)
                {
                    this.disposed = true;
                    if (this.m_oConnectionPoint != null)
                        Marshal.ReleaseComObject(this.m_oConnectionPoint);
                }
                GC.SuppressFinalize(this);
            }
            internal ADXAddinModule Owner
            {
                get { return this.owner; }
            }

            /// <summary>
            /// Same contract as the PowerPoint sink: false when already connected, on error, or
            /// when no cookie was obtained.
            /// </summary>
            internal bool ConnectTo(object app, object events)
            {
                // Locks on the sink instance, so ConnectTo and RemoveConnection never overlap on
                // the same object.
                lock (this)
                {
                    // A non-zero cookie means an earlier connect succeeded. Returning here keeps
                    // that connection and the handlers set with it.
                    if (this.m_Cookie != 0)
                        return false;
                    // Handlers of any other type are ignored, and any handlers set earlier stay in
                    // place.
                    if (events is ADXVisioAppEvents)
                    {
                        this.events = events as ADXVisioAppEvents;
                    }
                    try
                    {
                        // Identifies the outgoing event interface to request from the host's
                        // connection point container.
                        System.Guid oGUID = new System.Guid("000D0B00-0000-0000-C000-000000000046");
                        ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)app).FindConnectionPoint(ref oGUID, out this.m_oConnectionPoint);
                        // A null point skips Advise, leaving the cookie at zero so the method
                        // returns false. If app is not a connection point container, the cast
                        // throws and the catch returns false.
                        if (this.m_oConnectionPoint != null)
                            this.m_oConnectionPoint.Advise(this, out this.m_Cookie);
                    }
                    catch
                    {
                        return false;
                    }
                    // For example, a cookie of 3 from Advise gives true. A cookie that stayed 0
                    // gives false.
                    return this.m_Cookie > 0;
                }
            }

            /// <summary>
            /// Unadvise comes first, then the release. The state is reset in finally so the sink
            /// can reconnect.
            /// </summary>
            internal void RemoveConnection()
            {
                lock (this)
                {
                    try
                    {
                        // Unadvise and release run only when both a cookie and a connection point
                        // exist. Otherwise the finally block just clears the fields.
                        if (this.m_Cookie != 0 && this.m_oConnectionPoint != null)
                        {
                            this.m_oConnectionPoint.Unadvise(this.m_Cookie);
                            // After this release, the null set in finally keeps Dispose from
                            // releasing the same connection point a second time.
                            Marshal.ReleaseComObject(this.m_oConnectionPoint);
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        this.m_Cookie = 0;
                        this.m_oConnectionPoint = null;
                    }
                }
            }
            /// <summary>
            /// Runs on a timer thread 100 ms after the timer is enabled. The timer is switched off
            /// first, so a burst of activations collapses into one refresh.
            /// </summary>
            private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
            {
                // Disabling first means that a WindowActivated arriving while the refresh runs
                // enables the timer again and causes one later refresh, rather than a nested one.
                this.timer.Enabled = false;
                object window = this.timer.window;
                // The field is cleared before DoWindowActivated runs, so a later WindowActivated
                // will not release a window that has already been handed on.
                this.timer.window = null;
                // DoWindowActivated now owns window and releases it in its finally block.
                DoWindowActivated(window);
            }
            /// <summary>
            /// Re-binds every command bar and built-in control meant for this host to the current
            /// window's CommandBars collection. It then forwards the activation to the handlers and
            /// releases the window. The finally block makes sure forwarding and release happen even
            /// if re-binding throws.
            /// </summary>
            internal void DoWindowActivated(object window)
            {
                try
                {
                    try
                    {
                        // CommandBars is read late-bound through reflection, so no typed host
                        // interface is needed. If the read fails, the property is left as it was
                        // and re-binding still goes ahead.
                        this.owner.CommandBarsObj = this.owner.HostApplication.GetType().InvokeMember("CommandBars", System.Reflection.BindingFlags.GetProperty, null, this.owner.HostApplication, null) as _ICommandBars;
                    }
                    catch
                    {
                    }
                    // Without a container there are no command bar or control components to
                    // re-bind, and only the finally block runs.
                    if (this.owner.GetContainer() != null)
                    {
                        // Holds the current bar while the loop runs. Each bar is handled in place,
                        // and nothing is kept after the loop.
                        ADXCommandBar adxCommandBar = null;
                        // The list supplies every registered command bar component. The type
                        // checks below choose which ones get re-bound.
                        foreach (System.ComponentModel.IComponent obj in this.owner.GetCommandBarList().GetValueList())
                        {
                            // Outlook explorer and inspector bars are skipped here. They derive
                            // from ADXCommandBar but do not belong to this host's windows.
                            if (obj is ADXOlExplorerCommandBar) continue;
                            if (obj is ADXOlInspectorCommandBar) continue;

                            // Components that are not ADXCommandBar are passed over without any
                            // change.
                            if (obj is ADXCommandBar)
                            {
                                adxCommandBar = obj as ADXCommandBar;

                                // AddinModule is set before the host check, so even bars for other
                                // hosts end up pointing at this module. Host check example: with
                                // HostType 0x4, SupportedApps 0x6 passes (0x6 & 0x4 = 0x4) and 0x3
                                // fails (0x3 & 0x4 = 0).
                                adxCommandBar.AddinModule = this.owner;
                                // SupportedApps is a flag set. The bar is handled only when every
                                // bit of HostType is present in it.
                                if ((adxCommandBar.SupportedApps & this.owner.HostType) == this.owner.HostType)
                                {
                                    // The native bar is looked up again on each activation. Bars
                                    // already connected only have their controls reattached, while
                                    // new ones are created.
                                    adxCommandBar.CommandBarObj = this.owner.FindCommandBarObj(adxCommandBar.CommandBarName);
                                    // _IsConnected decides between building the bar through
                                    // InternalAddCmdBar, with true as the second argument, and
                                    // only reattaching the controls of a bar already connected.
                                    if (!adxCommandBar._IsConnected)
                                        this.owner.InternalAddCmdBar(adxCommandBar, true);
                                    else
                                        adxCommandBar.ReconnectControls();
                                }
                            }
                        }
                        // Built-in controls are handled after all command bars. Each entry is read
                        // through an as cast to ADXBuiltInControl, so the list must hold only that
                        // type for Id to be readable.
                        foreach (System.ComponentModel.IComponent MyComponent in this.owner.GetBuiltInControlTagList().GetValueList())
                        {
                            // Only controls whose Id is greater than 1 are added. Lower ids are
                            // passed over.
                            if ((MyComponent as ADXBuiltInControl).Id > 1)
                                this.owner.InternalAddBuiltInControl(MyComponent as ADXBuiltInControl);
                        }
                    }
                }
                finally
                {
                    // Cleared so the CommandBars reference taken above does not outlive this
                    // refresh.
                    this.owner.CommandBarsObj = null;
                    // Handlers run after the refresh, whether it finished or threw. When it
                    // finished, they see the command bars already re-bound.
                    if (this.events != null)
                        this.events.DoWindowActivated(window);
                    // The window is released last, after handlers, which is why a handler must not
                    // keep it.
                    Globals.ReleaseComObject(window);
                }
            }
            #region IVisioApplicationEvents
            /// <summary>
            /// Visio events follow one pattern: forward when handlers exist, then release the COM
            /// argument. Handlers must not hold the argument after returning.
            /// </summary>
            void IVisioApplicationEvents.AppActivated(object app)
            {
                if (this.events != null)
                    this.events.DoAppActivated(app);
                Globals.ReleaseComObject(app);
            }
            void IVisioApplicationEvents.AppDeactivated(object app)
            {
                // The app events forward the application object and release it after handlers
                // return.
                if (this.events != null)
                    this.events.DoAppDeactivated(app);
                Globals.ReleaseComObject(app);
            }
            void IVisioApplicationEvents.AppObjActivated(object app)
            {
                if (this.events != null)
                    this.events.DoAppObjActivated(app);
                Globals.ReleaseComObject(app);
            }
            void IVisioApplicationEvents.AppObjDeactivated(object app)
            {
                if (this.events != null)
                    this.events.DoAppObjDeactivated(app);
                Globals.ReleaseComObject(app);
            }
            /// <summary>
            /// Connected tools are sent "Quit" before the add-in's own BeforeQuit handlers run. The
            /// app object is released even if either step throws.
            /// </summary>
            void IVisioApplicationEvents.BeforeQuit(object app)
            {
                try
                {
                    // cp may be null, and then no tool is told. Each entry is cast to
                    // ADXOfficeToolsSinkClass, so an entry of another type throws
                    // InvalidCastException here.
                    ConnectionPoint cp = this.owner.FindSink(Consts.ADXOfficeToolsID);
                    if (cp != null)
                    {
                        foreach (object obj in cp)
                            ((ADXOfficeToolsSinkClass)obj).DoEvent("Quit", null);
                    }
                    // The Quit loop and this call share one try block with no catch. An exception
                    // from a tool therefore skips the BeforeQuit handlers and carries on to the
                    // caller, while finally still releases app.
                    if (this.events != null)
                        this.events.DoBeforeQuit(app);
                }
                finally
                {
                    Globals.ReleaseComObject(app);
                }
            }
            void IVisioApplicationEvents.BeforeModal(object app)
            {
                // The modal events forward the application object before and after a modal state
                // and release it each time.
                if (this.events != null)
                    this.events.DoBeforeModal(app);
                Globals.ReleaseComObject(app);
            }
            void IVisioApplicationEvents.AfterModal(object app)
            {
                if (this.events != null)
                    this.events.DoAfterModal(app);
                Globals.ReleaseComObject(app);
            }
            void IVisioApplicationEvents.WindowOpened(object window)
            {
                // The window events forward the window object, then release it.
                if (this.events != null)
                    this.events.DoWindowOpened(window);
                Globals.ReleaseComObject(window);
            }
            void IVisioApplicationEvents.SelectionChanged(object window)
            {
                if (this.events != null)
                    this.events.DoSelectionChanged(window);
                Globals.ReleaseComObject(window);
            }
            void IVisioApplicationEvents.BeforeWindowClosed(object window)
            {
                if (this.events != null)
                    this.events.DoBeforeWindowClosed(window);
                Globals.ReleaseComObject(window);
            }
            /// <summary>
            /// Handled through the timer rather than at once, so command bar re-binding runs
            /// outside the host's event call. Handlers get the activation later from
            /// DoWindowActivated.
            /// </summary>
            void IVisioApplicationEvents.WindowActivated(object window)
            {
                // When a second activation arrives before the timer fires, the older waiting
                // window is released and replaced, so only the newest window is handled. If the
                // same object arrives again, it is kept and not released twice.
                if (this.timer.window != null && this.timer.window != window)
                    Globals.ReleaseComObject(this.timer.window);
                this.timer.window = window;
                // Enabling here and disabling in timer_Elapsed is what defers the handling.
                // Handlers therefore get WindowActivated from the timer's Elapsed call, not from
                // the host's event call.
                this.timer.Enabled = true;
            }
            void IVisioApplicationEvents.BeforeWindowSelDelete(object window)
            {
                if (this.events != null)
                    this.events.DoBeforeWindowSelDelete(window);
                Globals.ReleaseComObject(window);
            }
            void IVisioApplicationEvents.BeforeWindowPageTurn(object window)
            {
                if (this.events != null)
                    this.events.DoBeforeWindowPageTurn(window);
                Globals.ReleaseComObject(window);
            }
            void IVisioApplicationEvents.WindowTurnedToPage(object window)
            {
                if (this.events != null)
                    this.events.DoWindowTurnedToPage(window);
                Globals.ReleaseComObject(window);
            }
            void IVisioApplicationEvents.DocumentOpened(object doc)
            {
                // The document events forward the document object and release it afterwards. The
                // save and close events further down do the same.
                if (this.events != null)
                    this.events.DoDocumentOpened(doc);
                Globals.ReleaseComObject(doc);
            }
            void IVisioApplicationEvents.DocumentCreated(object doc)
            {
                if (this.events != null)
                    this.events.DoDocumentCreated(doc);
                Globals.ReleaseComObject(doc);
            }
            void IVisioApplicationEvents.DocumentSaved(object doc)
            {
                if (this.events != null)
                    this.events.DoDocumentSaved(doc);
                Globals.ReleaseComObject(doc);
            }
            void IVisioApplicationEvents.DocumentSavedAs(object doc)
            {
                if (this.events != null)
                    this.events.DoDocumentSavedAs(doc);
                Globals.ReleaseComObject(doc);
            }
            void IVisioApplicationEvents.DocumentChanged(object doc)
            {
                if (this.events != null)
                    this.events.DoDocumentChanged(doc);
                Globals.ReleaseComObject(doc);
            }
            void IVisioApplicationEvents.BeforeDocumentClose(object doc)
            {
                if (this.events != null)
                    this.events.DoBeforeDocumentClose(doc);
                Globals.ReleaseComObject(doc);
            }
            void IVisioApplicationEvents.StyleAdded(object style)
            {
                // The style events forward the style object and release it after handlers return.
                if (this.events != null)
                    this.events.DoStyleAdded(style);
                Globals.ReleaseComObject(style);
            }
            void IVisioApplicationEvents.StyleChanged(object style)
            {
                if (this.events != null)
                    this.events.DoStyleChanged(style);
                Globals.ReleaseComObject(style);
            }
            void IVisioApplicationEvents.BeforeStyleDelete(object style)
            {
                if (this.events != null)
                    this.events.DoBeforeStyleDelete(style);
                Globals.ReleaseComObject(style);
            }
            void IVisioApplicationEvents.MasterAdded(object master)
            {
                // The master events follow the same forward-then-release pattern with the master
                // object.
                if (this.events != null)
                    this.events.DoMasterAdded(master);
                Globals.ReleaseComObject(master);
            }
            void IVisioApplicationEvents.MasterChanged(object master)
            {
                if (this.events != null)
                    this.events.DoMasterChanged(master);
                Globals.ReleaseComObject(master);
            }
            void IVisioApplicationEvents.BeforeMasterDelete(object master)
            {
                if (this.events != null)
                    this.events.DoBeforeMasterDelete(master);
                Globals.ReleaseComObject(master);
            }
            void IVisioApplicationEvents.PageAdded(object page)
            {
                // The page events forward the page object and release it afterwards.
                if (this.events != null)
                    this.events.DoPageAdded(page);
                Globals.ReleaseComObject(page);
            }
            void IVisioApplicationEvents.PageChanged(object page)
            {
                if (this.events != null)
                    this.events.DoPageChanged(page);
                Globals.ReleaseComObject(page);
            }
            void IVisioApplicationEvents.BeforePageDelete(object page)
            {
                if (this.events != null)
                    this.events.DoBeforePageDelete(page);
                Globals.ReleaseComObject(page);
            }
            void IVisioApplicationEvents.ShapeAdded(object shape)
            {
                // The shape and selection events release their argument after handlers return, so
                // shape data must be read during the call.
                if (this.events != null)
                    this.events.DoShapeAdded(shape);
                Globals.ReleaseComObject(shape);
            }
            void IVisioApplicationEvents.BeforeSelectionDelete(object selection)
            {
                if (this.events != null)
                    this.events.DoBeforeSelectionDelete(selection);
                Globals.ReleaseComObject(selection);
            }
            void IVisioApplicationEvents.ShapeChanged(object shape)
            {
                if (this.events != null)
                    this.events.DoShapeChanged(shape);
                Globals.ReleaseComObject(shape);
            }
            void IVisioApplicationEvents.SelectionAdded(object selection)
            {
                if (this.events != null)
                    this.events.DoSelectionAdded(selection);
                Globals.ReleaseComObject(selection);
            }
            void IVisioApplicationEvents.BeforeShapeDelete(object shape)
            {
                if (this.events != null)
                    this.events.DoBeforeShapeDelete(shape);
                Globals.ReleaseComObject(shape);
            }
            void IVisioApplicationEvents.TextChanged(object shape)
            {
                if (this.events != null)
                    this.events.DoTextChanged(shape);
                Globals.ReleaseComObject(shape);
            }
            void IVisioApplicationEvents.CellChanged(object cell)
            {
                // The cell is released after forwarding. FormulaChanged below follows the same
                // steps.
                if (this.events != null)
                    this.events.DoCellChanged(cell);
                Globals.ReleaseComObject(cell);
            }
            /// <summary>
            /// Only the app object is released. The sequence number and context string are plain
            /// values.
            /// </summary>
            void IVisioApplicationEvents.MarkerEvent(object app, long sequenceNum, string contextString)
            {
                // sequenceNum is a long and contextString a string. Both go to handlers unchanged,
                // and only app is released.
                if (this.events != null)
                    this.events.DoMarkerEvent(app, sequenceNum, contextString);
                Globals.ReleaseComObject(app);
            }
            void IVisioApplicationEvents.NoEventsPending(object app)
            {
                // The idle and pending-event notices carry only the application object, which is
                // released afterwards.
                if (this.events != null)
                    this.events.DoNoEventsPending(app);
                Globals.ReleaseComObject(app);
            }
            void IVisioApplicationEvents.VisioIsIdle(object app)
            {
                if (this.events != null)
                    this.events.DoVisioIsIdle(app);
                Globals.ReleaseComObject(app);
            }
            void IVisioApplicationEvents.MustFlushScopeBeginning(object app)
            {
                // The flush scope notices forward the application object and release it, like the
                // other app events.
                if (this.events != null)
                    this.events.DoMustFlushScopeBeginning(app);
                Globals.ReleaseComObject(app);
            }
            void IVisioApplicationEvents.MustFlushScopeEnded(object app)
            {
                if (this.events != null)
                    this.events.DoMustFlushScopeEnded(app);
                Globals.ReleaseComObject(app);
            }
            void IVisioApplicationEvents.RunModeEntered(object doc)
            {
                // The run and design mode events forward the document and then release it.
                if (this.events != null)
                    this.events.DoRunModeEntered(doc);
                Globals.ReleaseComObject(doc);
            }
            void IVisioApplicationEvents.DesignModeEntered(object doc)
            {
                if (this.events != null)
                    this.events.DoDesignModeEntered(doc);
                Globals.ReleaseComObject(doc);
            }
            void IVisioApplicationEvents.BeforeDocumentSave(object doc)
            {
                if (this.events != null)
                    this.events.DoBeforeDocumentSave(doc);
                Globals.ReleaseComObject(doc);
            }
            void IVisioApplicationEvents.BeforeDocumentSaveAs(object doc)
            {
                if (this.events != null)
                    this.events.DoBeforeDocumentSaveAs(doc);
                Globals.ReleaseComObject(doc);
            }
            void IVisioApplicationEvents.FormulaChanged(object cell)
            {
                if (this.events != null)
                    this.events.DoFormulaChanged(cell);
                Globals.ReleaseComObject(cell);
            }
            void IVisioApplicationEvents.ConnectionsAdded(object connects)
            {
                // The connects object is forwarded and then released, which ends the Visio event
                // methods.
                if (this.events != null)
                    this.events.DoConnectionsAdded(connects);
                Globals.ReleaseComObject(connects);
            }
            #endregion
        }
        #endregion VisioApplicationEvents_SinkHelper
    }
}
