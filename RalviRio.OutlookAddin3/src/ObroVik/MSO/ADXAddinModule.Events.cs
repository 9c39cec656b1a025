/*
 * Receives Outlook COM events for the application, the Explorers and Inspectors collections and
 * each explorer window, and forwards them to an optional ADXOutlookAppEvents listener while
 * keeping the add-in's command bars, advanced controls and custom task panes in step. Each sink
 * gets its event source through a late-bound property get, finds a connection point by a fixed
 * GUID and Advises itself; a nonzero cookie marks a live connection and makes a second ConnectTo
 * return false. A NewExplorer event creates a per-explorer sink chosen by host major version,
 * connects it, adds it to the module's explorer list and replays activation. Explorer close runs
 * in reverse: it notifies, saves command bars, removes the sink from the list, unadvises and
 * disposes it. Many handlers pass the COM arguments they receive to Globals.ReleaseComObject after
 * forwarding them.
 */
using ObroVik.OL.Dev;
using ObroVik.Projects.Common;
using ObroVik.WSM;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

using stdole;
using Microsoft.Office.Core;
using Extensibility;

using _IMsoDispObj = Microsoft.Office.Core._IMsoDispObj;
using CommandBar = Microsoft.Office.Core.CommandBar;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace ObroVik.MSO
{
    public partial class ADXAddinModule : Component, IDTExtensibility2, ICustomTaskPaneConsumer, IRibbonExtensibility, IFormRegionStartup, IConnectionPointContainer, IEnumConnectionPoints
    {
        #region Outlook Events Sink Helpers

        #region _OlApplicationEvents
        public partial class OlApplicationEvents_11_SinkHelper : OlApplicationEvents_BaseLogic, IOutlookApplicationEvents_11
        {
            #region _ApplicationEvents_11 Members

            /// <summary>
            /// Forwards only when a listener was attached; the 0 result is returned whether or not
            /// a listener exists.
            /// </summary>
            int IOutlookApplicationEvents_11.MAPILogonComplete()
            {

                if (events != null)
                {
                    events.DoMAPILogonComplete();
                }

                return 0;
            }


            /// <summary>
            /// The entry ID collection is a plain string, so it is forwarded unchanged and nothing
            /// is released.
            /// </summary>
            void IOutlookApplicationEvents_11.NewMailEx(string EntryIDCollection)
            {

                if (events != null)
                {
                    events.DoNewMailEx(EntryIDCollection);
                }

            }

            /// <summary>
            /// The order matters: the listener sees both arguments first, DoAddContextMenu then
            /// adds the add-in's items to the same CommandBar, and only after that are both
            /// references handed to Globals.ReleaseComObject.
            /// </summary>
            int IOutlookApplicationEvents_11.AttachmentContextMenuDisplay(object CommandBar, object Attachment)
            {
                if (events != null)
                {
                    events.DoAttachmentContextMenuDisplay(CommandBar, Attachment);
                }
                // DoAddContextMenu picks the add-in's items by this menu name string; each
                // context-menu handler below passes its own name.
                this.DoAddContextMenu("Attachment Context Menu", CommandBar);
                Globals.ReleaseComObject(CommandBar);
                Globals.ReleaseComObject(Attachment);
                return 0;
            }

            /// <summary>
            /// Same sequence as the attachment menu: listener, then DoAddContextMenu with the
            /// folder menu name, then release of both arguments.
            /// </summary>
            void IOutlookApplicationEvents_11.FolderContextMenuDisplay(object CommandBar, object Folder)
            {

                if (events != null)
                {
                    events.DoFolderContextMenuDisplay(CommandBar, Folder);
                }
                this.DoAddContextMenu("Folder Context Menu", CommandBar);
                Globals.ReleaseComObject(CommandBar);
                Globals.ReleaseComObject(Folder);
            }

            /// <summary>
            /// Same listener, add, release sequence, keyed by the store menu name.
            /// </summary>
            void IOutlookApplicationEvents_11.StoreContextMenuDisplay(object CommandBar, object Store)
            {

                if (events != null)
                {
                    events.DoStoreContextMenuDisplay(CommandBar, Store);
                }
                this.DoAddContextMenu("Store Context Menu", CommandBar);
                Globals.ReleaseComObject(CommandBar);
                Globals.ReleaseComObject(Store);
            }

            /// <summary>
            /// Same listener, add, release sequence, keyed by the shortcut menu name.
            /// </summary>
            void IOutlookApplicationEvents_11.ShortcutContextMenuDisplay(object CommandBar, object Shortcut)
            {

                if (events != null)
                {
                    events.DoShortcutContextMenuDisplay(CommandBar, Shortcut);
                }
                this.DoAddContextMenu("Shortcut Context Menu", CommandBar);
                Globals.ReleaseComObject(CommandBar);
                Globals.ReleaseComObject(Shortcut);
            }

            /// <summary>
            /// Same listener, add, release sequence, keyed by the view menu name.
            /// </summary>
            void IOutlookApplicationEvents_11.ViewContextMenuDisplay(object CommandBar, object View)
            {

                if (events != null)
                {
                    events.DoViewContextMenuDisplay(CommandBar, View);
                }
                this.DoAddContextMenu("View Context Menu", CommandBar);
                Globals.ReleaseComObject(CommandBar);
                Globals.ReleaseComObject(View);
            }

            /// <summary>
            /// The item selection menu is looked up under the plain name "Context Menu", not a name
            /// with an item prefix.
            /// </summary>
            void IOutlookApplicationEvents_11.ItemContextMenuDisplay(object CommandBar, object Selection)
            {

                if (events != null)
                {
                    events.DoItemContextMenuDisplay(CommandBar, Selection);
                }
                this.DoAddContextMenu("Context Menu", CommandBar);
                Globals.ReleaseComObject(CommandBar);
                Globals.ReleaseComObject(Selection);
            }

            /// <summary>
            /// Only forwards; the contextMenu argument is not released here.
            /// </summary>
            void IOutlookApplicationEvents_11.ContextMenuClose(ADXOlContextMenu contextMenu)
            {
                if (events != null)
                {
                    events.DoContextMenuClose(contextMenu);
                }
            }


            /// <summary>
            /// The item reference is released after the listener returns, so a listener that needs
            /// the item later must get its own reference during the call.
            /// </summary>
            void IOutlookApplicationEvents_11.ItemLoad(object Item)
            {
                if (events != null)
                {
                    events.DoItemLoad(Item);
                }
                Globals.ReleaseComObject(Item);
            }

            /// <summary>
            /// Cancel is passed by ref, so a value the listener sets flows straight back to Outlook
            /// through this handler's parameter.
            /// </summary>
            void IOutlookApplicationEvents_11.BeforeFolderSharingDialog(object FolderToShare, ref bool Cancel)
            {
                if (events != null)
                {
                    events.DoBeforeFolderSharingDialog(FolderToShare, ref Cancel);
                }
                Globals.ReleaseComObject(FolderToShare);
            }

            #endregion
        }
        #endregion

        #region _OlExplorersEvents
        /// <summary>
        /// ClassInterfaceType.None keeps COM from generating a class interface, so callers see this
        /// sink only through the interfaces it implements.
        /// </summary>
        [ClassInterface(ClassInterfaceType.None)]
        public class OlExplorersEvents_SinkHelper : IExplorersEvents, IDisposable
        {
            /// <summary>
            /// Set on the first Dispose call so later calls, including the finalizer's, release
            /// nothing twice.
            /// </summary>
            private bool disposed = false;
            private IConnectionPoint m_oConnectionPoint = null;
            /// <summary>
            /// Advise cookie; 0 means not connected, and RemoveConnection sets it back to 0.
            /// </summary>
            private int m_Cookie = 0;
            private ADXAddinModule module = null;
            /// <summary>
            /// The Explorers collection read in ConnectTo, held until RemoveConnection or Dispose
            /// releases it.
            /// </summary>
            private Object explorersObj;
            /// <summary>
            /// Stays null unless ConnectTo is given an ADXOutlookAppEvents, in which case every
            /// forward below is skipped.
            /// </summary>
            private ADXOutlookAppEvents events;

            #region Constructor, Destructor

            /// <summary>
            /// Only stores the module; no connection is made until ConnectTo.
            /// </summary>
            public OlExplorersEvents_SinkHelper(ADXAddinModule module)
            {
                this.module = module;
            }

            // Use C# destructor syntax for finalization code.
            // This destructor will run only if the Dispose method 
            // does not get called.
            ~OlExplorersEvents_SinkHelper()
            {
                // Finalizer path; Dispose releases the COM references but does not Unadvise.
                Dispose();
            }

            #endregion

            #region Dispose

            /// <summary>
            /// Releases the collection and the connection point at most once; unlike
            /// RemoveConnection it neither unadvises nor touches the module's explorer list.
            /// </summary>
            public void Dispose()
            {
                if (!this.disposed)
                {
                    this.disposed = true;
                    if (explorersObj != null)
                        Globals.ReleaseComObject(explorersObj);

                    if (m_oConnectionPoint != null)
                        Globals.ReleaseComObject(m_oConnectionPoint);
                }
                // Runs on every call so the finalizer is skipped once Dispose has been called
                // directly.
                GC.SuppressFinalize(this);
            }

            #endregion

            #region Connection routines

            /// <summary>
            /// Returns true only when Advise yields a positive cookie; an existing connection or
            /// any exception on the way gives false.
            /// </summary>
            internal bool ConnectTo(Object app, Object events)
            {
                lock (this)
                {
                    if (this.m_Cookie != 0)
                        return false;
                    // The listener is stored before the try, so it is kept even when the
                    // connection attempt then fails.
                    if (events is ADXOutlookAppEvents)
                        this.events = events as ADXOutlookAppEvents;
                    // starting connecting...
                    try
                    {
                        System.Type type = app.GetType();
                        // Late-bound property get through reflection reads Explorers by name from
                        // whatever object app is.
                        explorersObj = type.InvokeMember("Explorers", BindingFlags.GetProperty, null, app, null);
                        if (explorersObj != null)
                        {
                            // The fixed IID for FindConnectionPoint; the connection point calls
                            // back through the interface with this IID, which this class must
                            // implement for Advise to succeed.
                            Guid guid = new Guid("00063078-0000-0000-C000-000000000046");
                            ((IConnectionPointContainer)explorersObj).FindConnectionPoint(ref guid, out m_oConnectionPoint);
                            if (m_oConnectionPoint != null)
                                m_oConnectionPoint.Advise(this, out m_Cookie);
                        }
                    }
                    catch
                    {
                        // explorersObj and m_oConnectionPoint may already hold references when
                        // this path returns false.
                        return false;// was not able to connect...
                    }
                }
                return m_Cookie > 0;
            }

            /// <summary>
            /// Tears down every per-explorer sink first, then unadvises this sink; errors are
            /// swallowed and the finally block resets state so ConnectTo can run again.
            /// </summary>
            internal void RemoveConnection()
            {
                lock (this)
                {
                    try
                    {
                        if ((this.m_Cookie != 0) && (this.m_oConnectionPoint != null))
                        {
                            // Entries are not removed during the loop; the whole list is cleared
                            // in the finally block.
                            for (int i = 0; i < module.GetExplorerList().Count; i++)
                            {
                                OlExplorerEvents_BaseLogic baseLogic = module.GetExplorerList()[i] as OlExplorerEvents_BaseLogic;
                                // Each explorer sink is unadvised before it is disposed, matching
                                // the order DoExplorerClose uses.
                                baseLogic.RemoveConnection();
                                baseLogic.Dispose();
                            }
                            m_oConnectionPoint.Unadvise(this.m_Cookie);
                            Globals.ReleaseComObject(m_oConnectionPoint);
                        }
                        if (explorersObj != null)
                            Globals.ReleaseComObject(explorersObj);
                    }
                    catch
                    {/*nop*/}
                    finally
                    {
                        // Reset even after an exception, so the cookie check in ConnectTo no
                        // longer blocks a new connection.
                        this.m_Cookie = 0;
                        explorersObj = null;
                        this.m_oConnectionPoint = null;
                        // Cleared regardless of success, which drops every remaining explorer sink
                        // from the module.
                        module.GetExplorerList().Clear();
                    }
                }

            }
            #endregion

            /// <summary>
            /// sender is null when called directly and this sink when called from the NewExplorer
            /// event; that choice decides how activation is replayed below.
            /// </summary>
            internal void DoNewExplorer(object sender, object explorer)
            {
                if (explorer != null)
                {
                    // Argument array built once and reused for every adapter call.
                    object[] prms = new object[] { explorer };
                    OlExplorerEvents_BaseLogic Expl;
                    // Major version 9 selects the sink for the older explorer event interface; any
                    // other value selects the _10 variant.
                    if (ObroVik.Projects.Common.Utilities.GetMajorHostVersion(module.HostVersion) == 9)
                        Expl = new OlExplorerEvents_SinkHelper(module);
                    else
                        Expl = new OlExplorerEvents_10_SinkHelper(module);

                    if (Expl != null)
                    {
                        // Only a sink whose ConnectTo succeeds is added to the list and gets the
                        // rest of the setup; otherwise nothing more happens for this explorer.
                        if (Expl.ConnectTo(explorer, events))
                        {
                            module.GetExplorerList().Add(Expl);

                            // Inspector-only bars and context menus are skipped because only
                            // explorer-side controls need to learn about a new explorer.
                            for (int n = 0; n < module.CommandBarsCount; n++)
                            {
                                if (!(module.CommandBars(n) is ADXOlInspectorCommandBar) && !(module.CommandBars(n) is ADXContextMenu))
                                {
                                    ADXCommandBar commandBar = module.CommandBars(n);
                                    // Bitwise subset test: with SupportedApps 0b0110 and HostType
                                    // 0b0010 the AND gives 0b0010, equal to HostType, so the bar
                                    // is used; with SupportedApps 0b0100 the AND is 0 and it is
                                    // skipped.
                                    if ((commandBar.SupportedApps & module.HostType) == module.HostType)
                                    {
                                        for (int i = 0; i < commandBar.Controls.Count; i++)
                                        {
                                            if (commandBar.Controls[i] is ADXCommandBarAdvancedControl)
                                            {
                                                ADXCommandBarAdvancedControl advControl = commandBar.Controls[i] as ADXCommandBarAdvancedControl;
                                                // Calls the adapter's non-public instance method
                                                // NewExplorer by name through reflection; an adapter
                                                // without that method makes InvokeMember throw, and
                                                // nothing here catches it.
                                                if (advControl.ControlAdapter != null)
                                                    advControl.ControlAdapter.GetType().InvokeMember("NewExplorer", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
                                                                                                     null, advControl.ControlAdapter, prms);
                                            }
                                        }
                                    }
                                }
                            }
                            // notify
                            if (events != null)
                                events.DoNewExplorer(explorer);
                            // Command bar loading runs after the listener has been told about the
                            // new explorer.
                            module.LoadExplCommandBars();
                            //Adding Custom Task Panes
                            if (module.CTPFactory != null)
                                module.AddCustomTaskPanes(explorer, string.Empty);
                            // A direct call always activates; an event call replays Activate and
                            // then FolderSwitch only when the ribbon is present.
                            if (sender == null)
                                Expl.DoExplorerActivate();
                            else
                            {
                                if (module.IsRibbonPresent)
                                {
                                    Expl.DoExplorerActivate();
                                    Expl.DoExplorerFolderSwitch();
                                }
                            }
                        }
                    }
                }
            }

            #region _IExplorersEvents

            /// <summary>
            /// Passes this as sender so the ribbon-dependent branch in DoNewExplorer applies.
            /// </summary>
            void IExplorersEvents.NewExplorer(object explorer)
            {
                this.DoNewExplorer(this, explorer);
            }
            #endregion
        }
        #endregion

        #region _OlExplorerEvents
        /// <summary>
        /// Shared logic for both explorer sink variants: subclasses supply the connection point
        /// GUID and route their interface's events to the Do methods here.
        /// </summary>
        [ClassInterface(ClassInterfaceType.None)]
        public abstract class OlExplorerEvents_BaseLogic : IDisposable
        {
            /// <summary>
            /// Guards Dispose so the command bar sink and COM references are released only once.
            /// </summary>
            private bool disposed = false;
            private IConnectionPoint m_oConnectionPoint = null;
            private int m_Cookie = 0;
            protected ADXAddinModule module = null;
            protected object explorerObj;

            /// <summary>
            /// Set after a successful connect; whichever of Activate or FolderSwitch runs first
            /// clears it and then runs the other, so a new explorer gets both exactly once.
            /// </summary>
            private bool firstStart;
            protected ADXOutlookAppEvents events;
            /// <summary>
            /// Created in the constructor so Dispose and RemoveConnection always have an instance
            /// to work on.
            /// </summary>
            private CommandBarsEvents_SinkHelper commandBarsUpdate;

            #region Constructor, Destructor

            public OlExplorerEvents_BaseLogic(ADXAddinModule module)
            {
                this.module = module;
                // Each explorer sink owns its own command bar event sink.
                this.commandBarsUpdate = new CommandBarsEvents_SinkHelper(module);
            }

            /// <summary>
            /// Parsed by new Guid inside ConnectTo's try, so a malformed string makes ConnectTo
            /// return false instead of throwing.
            /// </summary>
            protected abstract string GetGUID();

            #endregion

            #region Dispose

            public void Dispose()
            {
                // Check to see if Dispose has already been called.
                if (!this.disposed)
                {
                    this.disposed = true;
                    // The command bar sink is disposed before this sink's own COM references are
                    // released.
                    this.commandBarsUpdate.Dispose();

                    if (explorerObj != null)
                        Globals.ReleaseComObject(explorerObj);

                    if (m_oConnectionPoint != null)
                        Globals.ReleaseComObject(m_oConnectionPoint);

                }

                // Use SupressFinalize in case a subclass
                // of this type implements a finalizer.
                GC.SuppressFinalize(this);
            }
            #endregion

            #region Connection routines

            /// <summary>
            /// Takes ownership of the explorer reference, advises this sink, and on success
            /// connects the command bar sink to the explorer's CommandBars; returns true only for a
            /// positive cookie.
            /// </summary>
            internal bool ConnectTo(Object explorer, Object events)
            {
                lock (this)
                {
                    // A nonzero cookie means already connected, so a second call changes nothing
                    // and returns false.
                    if (this.m_Cookie != 0)
                        return false;
                    if (events is ADXOutlookAppEvents)
                        this.events = events as ADXOutlookAppEvents;
                    // starting connecting...
                    try
                    {
                        if (explorer != null)
                        {
                            // From here the reference belongs to this sink and is released by
                            // RemoveConnection or Dispose.
                            this.explorerObj = explorer;
                            // Subclasses choose the event interface through GetGUID, which keeps
                            // the rest of the connection logic shared.
                            System.Guid guid = new System.Guid(GetGUID());
                            ((IConnectionPointContainer)explorerObj).FindConnectionPoint(ref guid, out m_oConnectionPoint);
                            if (m_oConnectionPoint != null)
                            {
                                m_oConnectionPoint.Advise(this, out this.m_Cookie);
                                // The CommandBars hookup and firstStart are set only after Advise
                                // has produced a cookie.
                                if (m_Cookie > 0)
                                {
                                    Object objCmdBars = null;
                                    try
                                    {
                                        // Any failure in reading CommandBars or connecting to them
                                        // is swallowed, so the explorer connection still counts as
                                        // made; DoExplorerActivate retries through IsConnected.
                                        objCmdBars = explorerObj.GetType().InvokeMember("CommandBars", BindingFlags.GetProperty, null, explorerObj, null);
                                        commandBarsUpdate.ConnectTo(objCmdBars, this.events);
                                    }
                                    catch { }
                                    finally
                                    {
                                        // The local CommandBars reference is released whether or
                                        // not the connect succeeded.
                                        if (objCmdBars != null)
                                            Globals.ReleaseComObject(objCmdBars);
                                    }
                                    // Arms the one-time Activate and FolderSwitch pairing
                                    // described on firstStart.
                                    this.firstStart = true;

                                }
                            }
                        }
                    }
                    catch
                    {
                        return false;// was not able to connect...
                    }
                }
                return m_Cookie > 0;
            }

            /// <summary>
            /// Does not remove this sink from the module's explorer list; DoExplorerClose and the
            /// Explorers sink's RemoveConnection take care of that.
            /// </summary>
            internal void RemoveConnection()
            {
                // Cleared first so no pending first-start pairing runs against a sink that is
                // being torn down.
                this.firstStart = false;
                // The command bar sink is disconnected outside the lock, before the explorer
                // connection.
                this.commandBarsUpdate.RemoveConnection();
                lock (this)
                {
                    try
                    {
                        // Both the cookie and the connection point are needed to unadvise;
                        // otherwise only the explorer reference is released.
                        if ((this.m_Cookie != 0) && (this.m_oConnectionPoint != null))
                        {
                            m_oConnectionPoint.Unadvise(this.m_Cookie);
                            Globals.ReleaseComObject(m_oConnectionPoint);
                        }
                        if (explorerObj != null)
                            Globals.ReleaseComObject(explorerObj);
                    }
                    catch
                    {/*nop*/}
                    finally
                    {
                        // Reset even when unadvise or release throws, so ConnectTo can succeed
                        // again later.
                        this.m_Cookie = 0;
                        explorerObj = null;
                        this.m_oConnectionPoint = null;
                    }
                }

            }

            #endregion

            #region Additional Methods

            /// <summary>
            /// Points module.CommandBarsObj at this explorer's CommandBars for the command bar
            /// work, notifies listeners, adds or reconnects explorer command bars and built-in
            /// controls, adds task panes, and on the first activation runs the folder switch logic.
            /// </summary>
            internal void DoExplorerActivate()
            {
                try
                {
                    System.Type type = explorerObj.GetType();
                    // module.CommandBarsObj is module-wide state; it becomes null if the value is
                    // not an _ICommandBars, and it is cleared only in the finally below, which
                    // runs only when GetContainer is not null.
                    module.CommandBarsObj = type.InvokeMember("CommandBars", BindingFlags.GetProperty, null, explorerObj, null) as _ICommandBars;
                }
                catch
                {
                    System.Diagnostics.Debug.WriteLine("DoExplorerActivate 1");
                }

                // notify
                if (events != null)
                    events.DoExplorerAddCommandBars(explorerObj);

                // Without a container all command bar and built-in control work is skipped, but
                // the notifications and task panes below still run.
                if (module.GetContainer() != null)
                {
                    try
                    {
                        ADXCommandBar commandBar = null;
                        object[] aPrms = new object[] { explorerObj };
                        // Covers the case where ConnectTo could not connect the command bar sink;
                        // here it is connected to the collection just read.
                        if (!commandBarsUpdate.IsConnected)
                            commandBarsUpdate.ConnectTo(module.CommandBarsObj, events);
                        //
                        foreach (IComponent component in module.GetCommandBarList().GetValueList())
                        {/*no inspector only command bars*/
                            // Only ordinary explorer-side command bars: inspector bars, context
                            // menus and components that are not ADXCommandBar are skipped.
                            if (!(component is ADXOlInspectorCommandBar) && !(component is ADXContextMenu) && component is ADXCommandBar)
                            {
                                commandBar = component as ADXCommandBar;
                                commandBar.AddinModule = module;
                                // With no ribbon present every bar is processed; with a ribbon
                                // only bars marked UseForRibbon are.
                                if (!module.IsRibbonPresent || commandBar.UseForRibbon)
                                {
                                    // Same subset test on SupportedApps and HostType as in
                                    // DoNewExplorer.
                                    if ((commandBar.SupportedApps & module.HostType) == module.HostType)
                                    {
                                        // Rebinds CommandBarObj to the bar found by name in the
                                        // current CommandBarsObj before it is either added or
                                        // reconnected, so both paths use this explorer's bar
                                        // object.
                                        commandBar.CommandBarObj = module.FindCommandBarObj(commandBar.CommandBarName);// important...
                                        // An unconnected bar is added through the module; a
                                        // connected one only has its controls reconnected.
                                        if (!commandBar._IsConnected)
                                            module.InternalAddCmdBar(commandBar, true);
                                        else
                                            commandBar.ReconnectControls();
                                        // Each advanced control's adapter gets its non-public
                                        // ExplorerActivate method called by reflection with this
                                        // explorer.
                                        for (int i = 0; i < commandBar.Controls.Count; i++)
                                        {
                                            if (commandBar.Controls[i] is ADXCommandBarAdvancedControl)
                                            {
                                                ADXCommandBarAdvancedControl advControl = commandBar.Controls[i] as ADXCommandBarAdvancedControl;
                                                if (advControl.ControlAdapter != null)
                                                    advControl.ControlAdapter.GetType().InvokeMember("ExplorerActivate", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
                                                                                                     null, advControl.ControlAdapter, aPrms);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Built-in control tags are re-added for each activation.
                        foreach (IComponent component in module.GetBuiltInControlTagList().GetValueList())
                        {
                            // Only controls with Id above 1 are added: Id 1 is skipped, Id 2 is
                            // added.
                            if ((component as ADXBuiltInControl).Id > 1)
                                module.InternalAddBuiltInControl(component as ADXBuiltInControl);
                        }
                    }
                    catch
                    {
                        System.Diagnostics.Debug.WriteLine("DoExplorerActivate 2");
                    }
                    finally
                    {
                        // Clears the shared collection so later code does not keep using this
                        // explorer's CommandBars.
                        module.CommandBarsObj = null;
                    }
                }

                // The Activate notification comes after the command bar work, unlike the
                // add-command-bars notification above.
                if (events != null)
                    events.DoExplorerActivate(explorerObj);

                //Try to adding Custom Task Panes
                if (module.CTPFactory != null)
                    module.AddCustomTaskPanes(explorerObj, string.Empty);
                // firstStart is cleared before the call, so DoExplorerFolderSwitch does not call
                // back into this method.
                if (firstStart)
                {
                    firstStart = false;
                    this.DoExplorerFolderSwitch();
                }

            }

            /// <summary>
            /// Recomputes which explorer command bars are enabled for the active explorer's current
            /// folder, rescans their controls and then notifies listeners.
            /// </summary>
            internal void DoExplorerFolderSwitch()
            {
                // Mirror of the guard in DoExplorerActivate: if a folder switch arrives first,
                // activation runs once first.
                if (firstStart)
                {
                    firstStart = false;
                    this.DoExplorerActivate();
                }


                // Stays empty, with olFolderType at 0, when there is no current folder or any
                // lookup throws.
                String folderName = String.Empty;
                if (module.GetContainer() != null)
                {
                    int olFolderType = 0;
                    object objActExpl = null;
                    object objCurFolder = null;
                    try
                    {
                        // Folder data comes from the host application's ActiveExplorer, not from
                        // explorerObj, so it reflects whichever explorer is active.
                        System.Type type = module.HostApplication.GetType();
                        objActExpl = type.InvokeMember("ActiveExplorer", BindingFlags.GetProperty, null, module.HostApplication, null);
                        type = objActExpl.GetType();
                        objCurFolder = type.InvokeMember("CurrentFolder", BindingFlags.GetProperty, null, objActExpl, null);
                        if (objCurFolder != null)
                        {
                            type = objCurFolder.GetType();
                            // DefaultItemType comes back as an object and is converted to int for
                            // the visibility check and the control scan.
                            olFolderType = Convert.ToInt32(type.InvokeMember("DefaultItemType", BindingFlags.GetProperty, null, objCurFolder, null));
                            // Full folder name, with false passed as the second argument, for
                            // matching against each bar's folder names.
                            folderName = module.GetFullFolderName(objCurFolder, false);

                        }
                    }
                    catch
                    {
                        System.Diagnostics.Debug.WriteLine("DoExplorerFolderSwitch 1");
                    }
                    finally
                    {
                        // Both late-bound references are released whether or not the lookups
                        // succeeded.
                        if (objCurFolder != null)
                            Globals.ReleaseComObject(objCurFolder);
                        if (objActExpl != null)
                            Globals.ReleaseComObject(objActExpl);
                    }

                    // Only ADXOlExplorerCommandBar components take part in folder-based
                    // visibility.
                    foreach (IComponent component in module.GetCommandBarList().GetValueList())
                    {
                        if (component is ADXOlExplorerCommandBar)
                        {
                            ADXOlExplorerCommandBar commandBar = component as ADXOlExplorerCommandBar;
                            try
                            {
                                // Custom bars are enabled or disabled per folder; built-in bars
                                // are never toggled, only reconnected.
                                if (!commandBar.BuiltIn)
                                {
                                    bool prevEnabled = commandBar.Enabled;
                                    // Matches the bar's FolderName, FolderNames and ItemTypes
                                    // against the current folder's name and type.
                                    commandBar.Enabled = module.CheckExplorerCommandBarVisible(commandBar.FolderName,
                                        folderName, commandBar.FolderNames, commandBar.ItemTypes, olFolderType);
                                    // Visibility mirrors the enabled state computed above.
                                    commandBar.Visible = commandBar.Enabled;
                                    // Extra work happens only when the enabled state actually
                                    // changed.
                                    if (prevEnabled != commandBar.Enabled)
                                    {
                                        bool wasAdvControl = false;
                                        foreach (object obj in commandBar.Controls)
                                        {
                                            if (obj is ADXCommandBarAdvancedControl)
                                            {
                                                wasAdvControl = true;
                                                break;
                                            }
                                        }
                                        // The nudge is applied only to bars with no advanced
                                        // controls.
                                        if (!wasAdvControl)
                                        {
                                            // Moves Left by one and straight back, so the property
                                            // is assigned twice and ends at its original value.
                                            commandBar.Left = commandBar.Left + 1;
                                            commandBar.Left = commandBar.Left - 1;
                                        }
                                    }
                                }
                                else
                                {
                                    // A built-in bar that is connected has its controls
                                    // reconnected.
                                    if (commandBar._IsConnected)
                                        commandBar.ReconnectControls();
                                }
                                // Runs for every explorer bar, custom or built-in, unless an
                                // earlier step in this try threw.
                                module.ScanOlExplorerControls(olFolderType, commandBar, commandBar.Controls);
                            }
                            catch
                            {
                                // A failure on one bar is logged and the loop continues with the
                                // next.
                                System.Diagnostics.Debug.WriteLine("DoExplorerFolderSwitch 2");
                            }
                        }
                    }
                }
                // notify
                if (events != null)
                    events.DoExplorerFolderSwitch(explorerObj);
            }

            /// <summary>
            /// Notifies listeners, syncs task panes, tells advanced control adapters, saves command
            /// bars, then removes, unadvises and disposes this sink.
            /// </summary>
            internal void DoExplorerClose()
            {
                // notify
                if (events != null)
                    events.DoExplorerClose(explorerObj);
                // Panes are synchronized while explorerObj still holds its reference, before
                // RemoveConnection releases it.
                if (module.CTPFactory != null)
                    module.SynchronizePanes(explorerObj);

                // Argument array shared by every adapter call below.
                object[] aPrms = new object[] { explorerObj };
                // Only inspector bars are skipped here, so context menu controls are also told
                // about the close, unlike in DoNewExplorer.
                for (int n = 0; n < module.CommandBarsCount; n++)
                {
                    if (!(module.CommandBars(n) is ADXOlInspectorCommandBar))
                    {
                        ADXCommandBar commandBar = module.CommandBars(n);
                        if ((commandBar.SupportedApps & module.HostType) == module.HostType)
                        {
                            for (int i = 0; i < commandBar.Controls.Count; i++)
                            {
                                if (commandBar.Controls[i] is ADXCommandBarAdvancedControl)
                                {
                                    ADXCommandBarAdvancedControl advControl = commandBar.Controls[i] as ADXCommandBarAdvancedControl;
                                    if (advControl.ControlAdapter != null)
                                        advControl.ControlAdapter.GetType().InvokeMember("ExplorerClose", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
                                                                                         null, advControl.ControlAdapter, aPrms);
                                }
                            }
                        }
                    }
                }
                // Command bars are saved before this sink leaves the list.
                module.SaveExplCommandBars();
                // A sink not found in the list (index -1) is left connected and undisposed by this
                // method.
                int ind = module.GetExplorerList().IndexOf(this);
                if (ind >= 0)
                {
                    // Removed from the list before RemoveConnection, so the Count check below sees
                    // the list without this explorer.
                    module.GetExplorerList().RemoveAt(ind);
                    this.RemoveConnection();
                    if (module.GetExplorerList().Count == 0)
                    {
                        // Runs from the end and rechecks i < Count on each step, so the loop stays
                        // in range even if the list shrinks while it runs.
                        for (int i = module.GetInspectorList().Count - 1; i >= 0; i--)
                        {
                            // Only inspectors whose CheckInspectorValidity returns false are
                            // closed once the last explorer is gone.
                            if ((i < module.GetInspectorList().Count) && !(module.GetInspectorList()[i] as OlInspectorEvents_BaseLogic).CheckInspectorValidity())
                                (module.GetInspectorList()[i] as OlInspectorEvents_BaseLogic).DoInspectorClose();
                        }
                    }
                    // Dispose comes after RemoveConnection, so it finds the COM references already
                    // null and only disposes the command bar sink.
                    this.Dispose();
                }
            }

            #endregion
        }

        /// <summary>
        /// Explorer sink used when the host major version is 9; its handlers return nothing.
        /// </summary>
        [ClassInterface(ClassInterfaceType.None)]
        public class OlExplorerEvents_SinkHelper : OlExplorerEvents_BaseLogic, IExplorerEvents
        {
            #region Constructor, Destructor

            /// <summary>
            /// All connection state lives in the base class.
            /// </summary>
            public OlExplorerEvents_SinkHelper(ADXAddinModule module)
                : base(module)
            {
            }

            // Use C# destructor syntax for finalization code.
            // This destructor will run only if the Dispose method 
            // does not get called.
            ~OlExplorerEvents_SinkHelper()
            {
                // Finalizer path into the base class Dispose.
                Dispose();
            }

            #endregion

            /// <summary>
            /// Connection point GUID for this variant's event interface; ConnectTo parses it.
            /// </summary>
            protected override string GetGUID()
            {
                return "0006304F-0000-0000-C000-000000000046";
            }

            #region _IExplorerEvents
            /// <summary>
            /// Activate and FolderSwitch share the firstStart pairing in the base class.
            /// </summary>
            void IExplorerEvents.Activate()
            {
                this.DoExplorerActivate();
            }

            void IExplorerEvents.FolderSwitch()
            {
                this.DoExplorerFolderSwitch();
            }

            /// <summary>
            /// Cancel flows back through the ref parameter; NewFolder is released after the
            /// listener returns.
            /// </summary>
            void IExplorerEvents.BeforeFolderSwitch(object NewFolder, ref bool Cancel)
            {
                if (events != null)
                {
                    events.DoExplorerBeforeFolderSwitch(explorerObj, NewFolder, ref Cancel);
                }
                // The listener must take its own reference if it needs the new folder after this
                // call.
                Globals.ReleaseComObject(NewFolder);
            }

            void IExplorerEvents.ViewSwitch()
            {

                if (events != null)
                {
                    events.DoExplorerViewSwitch(explorerObj);
                }
            }

            void IExplorerEvents.BeforeViewSwitch(object NewView, ref bool Cancel)
            {
                if (events != null)
                {
                    events.DoExplorerBeforeViewSwitch(explorerObj, NewView, ref Cancel);
                }
                Globals.ReleaseComObject(NewView);
            }

            void IExplorerEvents.Deactivate()
            {

                if (events != null)
                {
                    events.DoExplorerDeactivate(explorerObj);
                }
            }

            void IExplorerEvents.SelectionChange()
            {

                if (events != null)
                {
                    events.DoExplorerSelectionChange(explorerObj);
                }
            }

            void IExplorerEvents.Close()
            {
                this.DoExplorerClose();
            }
            #endregion
        }

        /// <summary>
        /// Explorer sink used for every host major version other than 9; most of its handlers
        /// return 0 as the interface signature requires.
        /// </summary>
        [ClassInterface(ClassInterfaceType.None)]
        public class OlExplorerEvents_10_SinkHelper : OlExplorerEvents_BaseLogic, IExplorerEvents_10
        {
            #region Constructor

            public OlExplorerEvents_10_SinkHelper(ADXAddinModule module)
                : base(module)
            {
            }

            ~OlExplorerEvents_10_SinkHelper()
            {
                Dispose();
            }
            #endregion

            /// <summary>
            /// Connection point GUID for this variant's event interface; ConnectTo parses it.
            /// </summary>
            protected override string GetGUID()
            {
                return "0006300F-0000-0000-C000-000000000046";
            }

            #region _IExplorerEvents_10

            /// <summary>
            /// Same shared logic as the older variant, with a 0 result added.
            /// </summary>
            int IExplorerEvents_10.Activate()
            {
                this.DoExplorerActivate();
                return 0;
            }

            int IExplorerEvents_10.FolderSwitch()
            {
                this.DoExplorerFolderSwitch();
                return 0;
            }

            /// <summary>
            /// Same ref Cancel pass-through and release of NewFolder as the older variant.
            /// </summary>
            int IExplorerEvents_10.BeforeFolderSwitch(object NewFolder, ref bool Cancel)
            {

                if (events != null)
                {
                    events.DoExplorerBeforeFolderSwitch(explorerObj, NewFolder, ref Cancel);
                }
                Globals.ReleaseComObject(NewFolder);
                return 0;
            }

            int IExplorerEvents_10.ViewSwitch()
            {

                if (events != null)
                {
                    events.DoExplorerViewSwitch(explorerObj);
                }

                return 0;
            }

            int IExplorerEvents_10.BeforeViewSwitch(object NewView, ref bool Cancel)
            {

                if (events != null)
                {
                    events.DoExplorerBeforeViewSwitch(explorerObj, NewView, ref Cancel);
                }
                Globals.ReleaseComObject(NewView);
                return 0;
            }

            int IExplorerEvents_10.Deactivate()
            {

                if (events != null)
                {
                    events.DoExplorerDeactivate(explorerObj);
                }

                return 0;
            }

            int IExplorerEvents_10.SelectionChange()
            {

                if (events != null)
                {
                    events.DoExplorerSelectionChange(explorerObj);
                }

                return 0;
            }

            int IExplorerEvents_10.Close()
            {
                this.DoExplorerClose();
                return 0;
            }

            /// <summary>
            /// The window-size and move events pass only Cancel; the listener is not told which
            /// explorer raised them.
            /// </summary>
            int IExplorerEvents_10.BeforeMaximize(ref bool Cancel)
            {

                if (events != null)
                {
                    events.DoExplorerBeforeMaximize(ref Cancel);
                }

                return 0;
            }

            int IExplorerEvents_10.BeforeMinimize(ref bool Cancel)
            {

                if (events != null)
                {
                    events.DoExplorerBeforeMinimize(ref Cancel);
                }

                return 0;
            }

            int IExplorerEvents_10.BeforeMove(ref bool Cancel)
            {

                if (events != null)
                {
                    events.DoExplorerBeforeMove(ref Cancel);
                }

                return 0;
            }

            int IExplorerEvents_10.BeforeSize(ref bool Cancel)
            {

                if (events != null)
                {
                    events.DoExplorerBeforeSize(ref Cancel);
                }

                return 0;
            }

            /// <summary>
            /// Clipboard events forward only Cancel, with no explorer argument.
            /// </summary>
            void IExplorerEvents_10.BeforeItemCopy(ref bool Cancel)
            {

                if (events != null)
                {
                    events.DoExplorerBeforeItemCopy(ref Cancel);
                }
            }

            void IExplorerEvents_10.BeforeItemCut(ref bool Cancel)
            {

                if (events != null)
                {
                    events.DoExplorerBeforeItemCut(ref Cancel);
                }
            }

            /// <summary>
            /// ClipboardContent and Folder are forwarded without being released here.
            /// </summary>
            void IExplorerEvents_10.BeforeItemPaste(object ClipboardContent, object Folder, ref bool Cancel)
            {

                if (events != null)
                {
                    events.DoExplorerBeforeItemPaste(ClipboardContent, Folder, ref Cancel);
                }
            }

            /// <summary>
            /// Forwards with explorerObj so the listener knows which explorer's attachment
            /// selection changed.
            /// </summary>
            void IExplorerEvents_10.AttachmentSelectionChange()
            {

                if (events != null)
                {
                    events.DoExplorerAttachmentSelectionChange(explorerObj);
                }
            }

            #endregion
        }

        #endregion

        #region _OlInspectorsEvents
        [ClassInterface(ClassInterfaceType.None)]
        public partial class OlInspectorsEvents_SinkHelper : IInspectorsEvents, IDisposable
        {
            /// <summary>
            /// Guards Dispose so the COM references are released at most once.
            /// </summary>
            private bool disposed = false;
            private IConnectionPoint m_oConnectionPoint = null;
            /// <summary>
            /// Advise cookie; 0 means not connected.
            /// </summary>
            private int m_Cookie = 0;
            private ADXAddinModule module = null;
            /// <summary>
            /// The Inspectors collection read in ConnectTo, held until RemoveConnection or Dispose
            /// releases it.
            /// </summary>
            private Object inspectorsObj;
            /// <summary>
            /// Stays null unless ConnectTo is given an ADXOutlookAppEvents.
            /// </summary>
            private ADXOutlookAppEvents events;

            #region Constructor, Destructor

            /// <summary>
            /// Only stores the module; no connection is made until ConnectTo.
            /// </summary>
            public OlInspectorsEvents_SinkHelper(ADXAddinModule module)
            {
                this.module = module;
            }

            // Use C# destructor syntax for finalization code.
            // This destructor will run only if the Dispose method 
            // does not get called.
            ~OlInspectorsEvents_SinkHelper()
            {
                // Finalizer path; Dispose releases references but does not Unadvise.
                Dispose();
            }

            #endregion

            #region Dispose

            /// <summary>
            /// Releases the collection and connection point once, without unadvising or touching
            /// the inspector list.
            /// </summary>
            public void Dispose()
            {
                // Check to see if Dispose has already been called.
                if (!this.disposed)
                {
                    this.disposed = true;
                    if (inspectorsObj != null)
                        Globals.ReleaseComObject(inspectorsObj);
                    if (m_oConnectionPoint != null)
                        Globals.ReleaseComObject(m_oConnectionPoint);
                }

                // Use SupressFinalize in case a subclass
                // of this type implements a finalizer.
                GC.SuppressFinalize(this);
            }
            #endregion

            #region Connection routines
            /// <summary>
            /// Same pattern as the Explorers sink, reading Inspectors instead; returns true only
            /// for a positive cookie.
            /// </summary>
            internal bool ConnectTo(Object app, Object events)
            {
                lock (this)
                {
                    // A nonzero cookie blocks reconnection until RemoveConnection resets it.
                    if (this.m_Cookie != 0)
                        return false;
                    if (events is ADXOutlookAppEvents)
                        this.events = events as ADXOutlookAppEvents;
                    // starting connecting...
                    try
                    {
                        System.Type type = app.GetType();
                        // Late-bound property get reads Inspectors by name from the application
                        // object.
                        inspectorsObj = type.InvokeMember("Inspectors", BindingFlags.GetProperty, null, app, null);

                        if (inspectorsObj != null)
                        {
                            // Fixed IID of the event interface this sink implements, used to find
                            // the connection point.
                            Guid guid = new Guid("00063079-0000-0000-C000-000000000046");
                            ((IConnectionPointContainer)inspectorsObj).FindConnectionPoint(ref guid, out m_oConnectionPoint);

                            if (m_oConnectionPoint != null)
                                m_oConnectionPoint.Advise(this, out m_Cookie);
                        }
                    }
                    catch
                    {
                        // Partially set fields may still hold references when this returns false.
                        return false;// was not able to connect...
                    }
                }
                return m_Cookie > 0;
            }

            /// <summary>
            /// Tears down each inspector sink, then unadvises this one; errors are swallowed and
            /// the finally block resets state and clears the inspector list.
            /// </summary>
            internal void RemoveConnection()
            {
                lock (this)
                {
                    try
                    {
                        if ((this.m_Cookie != 0) && (this.m_oConnectionPoint != null))
                        {
                            // Entries stay in the list during the loop and are cleared together in
                            // the finally block.
                            for (int i = 0; i < module.GetInspectorList().Count; i++)
                            {
                                OlInspectorEvents_BaseLogic baseLogic = module.GetInspectorList()[i] as OlInspectorEvents_BaseLogic;
                                baseLogic.RemoveConnection();
                                baseLogic.Dispose();
                            }
                            m_oConnectionPoint.Unadvise(this.m_Cookie);
                            Globals.ReleaseComObject(m_oConnectionPoint);
                        }
                        if (inspectorsObj != null)
                            Globals.ReleaseComObject(inspectorsObj);
                    }
                    catch
                    {/*nop*/}
                    finally
                    {
                        // Reset even after an exception so ConnectTo can run again.
                        this.m_Cookie = 0;
                        inspectorsObj = null;
                        this.m_oConnectionPoint = null;
                        // Cleared regardless of success, which drops every inspector sink from the
                        // module.
                        module.GetInspectorList().Clear();
                    }
                }

            }
            #endregion
        }
        #endregion
        #endregion
    }
}
