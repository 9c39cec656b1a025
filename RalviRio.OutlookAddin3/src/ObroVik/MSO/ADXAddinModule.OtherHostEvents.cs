/*
 * Receives COM events from several host applications and passes each one to a managed events
 * object by calling its matching Do method. Each sink is built with its owning ADXAddinModule.
 * ConnectTo attaches it by finding the host's connection point and calling Advise with the sink.
 * RemoveConnection detaches it with Unadvise, and Dispose or the finalizer then releases the
 * connection point. Most handlers pass their COM object arguments to Globals.ReleaseComObject
 * after forwarding, whether or not an events object is attached. Quit handlers notify the owner's
 * OfficeTools sinks before forwarding.
 */
namespace ObroVik.MSO
{
	using System;
	using Extensibility;
	using System.Runtime.InteropServices;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using ObroVik.MSO;
	using System.Timers;

  public partial class ADXAddinModule : System.ComponentModel.Component, IDTExtensibility2, ICustomTaskPaneConsumer, IRibbonExtensibility, IFormRegionStartup, System.Runtime.InteropServices.ComTypes.IConnectionPointContainer, System.Runtime.InteropServices.ComTypes.IEnumConnectionPoints
	{
	  public partial class VisioApplicationEvents_SinkHelper : IVisioApplicationEvents, IDisposable 
      {
	    private class MyTimer : System.Timers.Timer 
	    {
		    public object window;

		    public MyTimer() : base()
		    {
		    }
	    }

        /// <summary>
        /// Every handler in this sink has the same shape: forward to events when one is attached,
        /// then release the COM argument unconditionally. The release therefore also happens when
        /// no events object is attached.
        /// </summary>
        void IVisioApplicationEvents.ConnectionsDeleted (object connects)
        {
		    if (events != null)
			    events.DoConnectionsDeleted(connects);
		    Globals.ReleaseComObject(connects);
        }
        
        /// <summary>
        /// Only app is released. The scope id and description are plain values passed through
        /// unchanged, so a scope id of 7 reaches DoEnterScope as 7.
        /// </summary>
        void IVisioApplicationEvents.EnterScope (object app, long nScopeID, string bstrDescription)
        {
		    if (events != null)
			    events.DoEnterScope(app, (long)nScopeID, bstrDescription);
		    Globals.ReleaseComObject(app);
        }
        
        void IVisioApplicationEvents.ExitScope (object app, long nScopeID, string bstrDescription, bool bErrOrCancelled)
        {
		    if (events != null)
			    events.DoExitScope(app, (long)nScopeID, bstrDescription, bErrOrCancelled);
		    Globals.ReleaseComObject(app);
        }
        
        /// <summary>
        /// lpboolRet is passed by ref, so a value the handler sets is the cancel answer the host
        /// receives. With no events object, the flag keeps the value the host passed in.
        /// </summary>
        void IVisioApplicationEvents.QueryCancelQuit (object app, ref bool lpboolRet)
        {
		    if (events != null)
			    events.DoQueryCancelQuit(app, ref lpboolRet);
		    Globals.ReleaseComObject(app);
        }
        
        /// <summary>
        /// Notices such as QuitCanceled have no ref flag, so the handler can only observe. app is
        /// released afterwards.
        /// </summary>
        void IVisioApplicationEvents.QuitCanceled (object app)
        {
		    if (events != null)
			    events.DoQuitCanceled(app);
		    Globals.ReleaseComObject(app);
        }
        
        void IVisioApplicationEvents.WindowChanged (object window)
        {
		    if (events != null)
			    events.DoWindowChanged(window);
		    Globals.ReleaseComObject(window);
        }
        
        void IVisioApplicationEvents.ViewChanged (object window)
        {
		    if (events != null)
			    events.DoViewChanged(window);
		    Globals.ReleaseComObject(window);
        }
        
        /// <summary>
        /// As in the other QueryCancel handlers, the release comes only after the handler returns,
        /// so the handler decides before window is released.
        /// </summary>
        void IVisioApplicationEvents.QueryCancelWindowClose (object window, ref bool lpboolRet)
        {
		    if (events != null)
			    events.DoQueryCancelWindowClose(window, ref lpboolRet);
		    Globals.ReleaseComObject(window);
        }
        
        void IVisioApplicationEvents.WindowCloseCanceled (object window)
        {
		    if (events != null)
			    events.DoWindowCloseCanceled(window);
		    Globals.ReleaseComObject(window);
        }
        
        void IVisioApplicationEvents.QueryCancelDocumentClose (object doc, ref bool lpboolRet)
        {
		    if (events != null)
			    events.DoQueryCancelDocumentClose(doc, ref lpboolRet);
		    Globals.ReleaseComObject(doc);
        }
        
        void IVisioApplicationEvents.DocumentCloseCanceled (object doc)
        {
		    if (events != null)
			    events.DoDocumentCloseCanceled(doc);
		    Globals.ReleaseComObject(doc);
        }
        
        /// <summary>
        /// The style, master and page delete queries follow the same pattern: forward with
        /// lpboolRet by ref, then release the object.
        /// </summary>
        void IVisioApplicationEvents.QueryCancelStyleDelete (object style, ref bool lpboolRet)
        {
		    if (events != null)
			    events.DoQueryCancelStyleDelete(style, ref lpboolRet);
		    Globals.ReleaseComObject(style);
        }
        
        void IVisioApplicationEvents.StyleDeleteCanceled (object style)
        {
		    if (events != null)
			    events.DoStyleDeleteCanceled(style);
		    Globals.ReleaseComObject(style);
        }
        
        void IVisioApplicationEvents.QueryCancelMasterDelete (object master, ref bool lpboolRet)
        {
		    if (events != null)
			    events.DoQueryCancelMasterDelete(master, ref lpboolRet);
		    Globals.ReleaseComObject(master);
        }
        
        void IVisioApplicationEvents.MasterDeleteCanceled (object master)
        {
		    if (events != null)
			    events.DoMasterDeleteCanceled(master);
		    Globals.ReleaseComObject(master);
        }
        
        void IVisioApplicationEvents.QueryCancelPageDelete (object page, ref bool lpboolRet)
        {
		    if (events != null)
			    events.DoQueryCancelPageDelete(page, ref lpboolRet);
		    Globals.ReleaseComObject(page);
        }
        
        void IVisioApplicationEvents.PageDeleteCanceled (object page)
        {
		    if (events != null)
			    events.DoPageDeleteCanceled(page);
		    Globals.ReleaseComObject(page);
        }
        
        /// <summary>
        /// Shape notifications carry one shape argument, which is released after forwarding.
        /// </summary>
        void IVisioApplicationEvents.ShapeParentChanged (object shape)
        {
		    if (events != null)
			    events.DoShapeParentChanged(shape);
		    Globals.ReleaseComObject(shape);
        }
        
        void IVisioApplicationEvents.BeforeShapeTextEdit (object shape)
        {
		    if (events != null)
			    events.DoBeforeShapeTextEdit(shape);
		    Globals.ReleaseComObject(shape);
        }
        
        void IVisioApplicationEvents.ShapeExitedTextEdit (object shape)
        {
		    if (events != null)
			    events.DoShapeExitedTextEdit(shape);
		    Globals.ReleaseComObject(shape);
        }
        
        /// <summary>
        /// Selection-based queries pass lpboolRet by ref to the handler, then release selection
        /// once the answer is set.
        /// </summary>
        void IVisioApplicationEvents.QueryCancelSelectionDelete (object selection, ref bool lpboolRet)
        {
		    if (events != null)
			    events.DoQueryCancelSelectionDelete(selection, ref lpboolRet);
		    Globals.ReleaseComObject(selection);
        }
        
        void IVisioApplicationEvents.SelectionDeleteCanceled (object selection)
        {
		    if (events != null)
			    events.DoSelectionDeleteCanceled(selection);
		    Globals.ReleaseComObject(selection);
        }
        
        void IVisioApplicationEvents.QueryCancelUngroup (object selection, ref bool lpboolRet)
        {
		    if (events != null)
			    events.DoQueryCancelUngroup(selection, ref lpboolRet);
		    Globals.ReleaseComObject(selection);
        }
        
        void IVisioApplicationEvents.UngroupCanceled (object selection)
        {
		    if (events != null)
			    events.DoUngroupCanceled(selection);
		    Globals.ReleaseComObject(selection);
        }
        
        void IVisioApplicationEvents.QueryCancelConvertToGroup (object selection, ref bool lpboolRet)
        {
		    if (events != null)
			    events.DoQueryCancelConvertToGroup(selection, ref lpboolRet);
		    Globals.ReleaseComObject(selection);
        }
        
        void IVisioApplicationEvents.ConvertToGroupCanceled (object selection)
        {
		    if (events != null)
			    events.DoConvertToGroupCanceled(selection);
		    Globals.ReleaseComObject(selection);
        }
        
        /// <summary>
        /// Suspend and resume events pass the application object itself, which is released after
        /// each call in the same way as document or shape arguments.
        /// </summary>
        void IVisioApplicationEvents.QueryCancelSuspend (object app, ref bool lpboolRet)
        {
		    if (events != null)
			    events.DoQueryCancelSuspend(app, ref lpboolRet);
		    Globals.ReleaseComObject(app);
        }
        
        void IVisioApplicationEvents.SuspendCanceled (object app)
        {
		    if (events != null)
			    events.DoSuspendCanceled(app);
		    Globals.ReleaseComObject(app);
        }
        
        void IVisioApplicationEvents.BeforeSuspend (object app)
        {
		    if (events != null)
			    events.DoBeforeSuspend(app);
		    Globals.ReleaseComObject(app);
        }
        
        void IVisioApplicationEvents.AfterResume (object app)
        {
		    if (events != null)
			    events.DoAfterResume(app);
		    Globals.ReleaseComObject(app);
        }
        
        /// <summary>
        /// msg is handled like the other object arguments and is released after the handler.
        /// lpboolRet carries the handler's answer back to the host.
        /// </summary>
        void IVisioApplicationEvents.OnKeystrokeMessageForAddon (object msg, ref bool lpboolRet)
        {
		    if (events != null)
			    events.DoOnKeystrokeMessageForAddon(msg, ref lpboolRet);
		    Globals.ReleaseComObject(msg);
        }
        
        void IVisioApplicationEvents.AfterRemoveHiddenInformation (object doc)
        {
		    if (events != null)
			    events.DoAfterRemoveHiddenInformation(doc);
		    Globals.ReleaseComObject(doc);
        }
        
        void IVisioApplicationEvents.AfterResumeEvents (object app)
        {
		    if (events != null)
			    events.DoAfterResumeEvents(app);
		    Globals.ReleaseComObject(app);
        }
        
        void IVisioApplicationEvents.BeforeDataRecordsetDelete (object dataRecordset)
        {
		    if (events != null)
			    events.DoBeforeDataRecordsetDelete(dataRecordset);
		    Globals.ReleaseComObject(dataRecordset);
        }
        
        void IVisioApplicationEvents.BeforeSuspendEvents (object app)
        {
		    if (events != null)
			    events.DoBeforeSuspendEvents(app);
		    Globals.ReleaseComObject(app);
        }
        
        /// <summary>
        /// Relationship events carry a shape-pair object, which is released after forwarding like
        /// any other COM argument.
        /// </summary>
        void IVisioApplicationEvents.CalloutRelationshipAdded (object shapePair)
        {
		    if (events != null)
			    events.DoCalloutRelationshipAdded(shapePair);
		    Globals.ReleaseComObject(shapePair);
        }
        
        void IVisioApplicationEvents.CalloutRelationshipDeleted (object shapePair)
        {
		    if (events != null)
			    events.DoCalloutRelationshipDeleted(shapePair);
		    Globals.ReleaseComObject(shapePair);
        }
        
        void IVisioApplicationEvents.ContainerRelationshipAdded (object shapePair)
        {
		    if (events != null)
			    events.DoContainerRelationshipAdded(shapePair);
		    Globals.ReleaseComObject(shapePair);
        }
        
        void IVisioApplicationEvents.ContainerRelationshipDeleted (object shapePair)
        {
		    if (events != null)
			    events.DoContainerRelationshipDeleted(shapePair);
		    Globals.ReleaseComObject(shapePair);
        }
        
        void IVisioApplicationEvents.DataRecordsetAdded (object dataRecordset)
        {
		    if (events != null)
			    events.DoDataRecordsetAdded(dataRecordset);
		    Globals.ReleaseComObject(dataRecordset);
        }
        
        void IVisioApplicationEvents.DataRecordsetChanged (object dataRecordsetChanged)
        {
		    if (events != null)
			    events.DoDataRecordsetChanged(dataRecordsetChanged);
		    Globals.ReleaseComObject(dataRecordsetChanged);
        }
        
        void IVisioApplicationEvents.GroupCanceled (object selection)
        {
		    if (events != null)
			    events.DoGroupCanceled(selection);
		    Globals.ReleaseComObject(selection);
        }
        
        /// <summary>
        /// Keyboard and mouse handlers take only value arguments, so nothing is released.
        /// cancelDefault is passed by ref so the handler can set it for the host.
        /// </summary>
        void IVisioApplicationEvents.KeyDown (int keyCode, int keyButtonState, ref bool cancelDefault)
        {
		    if (events != null)
			    events.DoKeyDown(keyCode, keyButtonState, ref cancelDefault);
        }
        
        void IVisioApplicationEvents.KeyPress (int keyAscii, ref bool cancelDefault)
        {
		    if (events != null)
			    events.DoKeyPress(keyAscii, ref cancelDefault);
        }
        
        void IVisioApplicationEvents.KeyUp (int keyCode, int keyButtonState, ref bool cancelDefault)
        {
		    if (events != null)
			    events.DoKeyUp(keyCode, keyButtonState, ref cancelDefault);
        }
        
        /// <summary>
        /// The x and y coordinates are forwarded unchanged as doubles, together with the button and
        /// key-state values.
        /// </summary>
        void IVisioApplicationEvents.MouseDown (int button, int keyButtonState, double x, double y, ref bool cancelDefault)
        {
		    if (events != null)
			    events.DoMouseDown(button, keyButtonState, x, y, ref cancelDefault);
        }
        
        void IVisioApplicationEvents.MouseMove (int button, int keyButtonState, double x, double y, ref bool cancelDefault)
        {
		    if (events != null)
			    events.DoMouseMove(button, keyButtonState, x, y, ref cancelDefault);
        }
        
        void IVisioApplicationEvents.MouseUp (int button, int keyButtonState, double x, double y, ref bool cancelDefault)
        {
		    if (events != null)
			    events.DoMouseUp(button, keyButtonState, x, y, ref cancelDefault);
        }
        
        /// <summary>
        /// This event returns its answer instead of using a ref parameter, so a local that starts
        /// at false takes its place. With no events object the result is false; otherwise it is
        /// whatever DoQueryCancelGroup left there, for example true if the handler set it.
        /// </summary>
        bool IVisioApplicationEvents.QueryCancelGroup (object selection)
        {
		    bool lpboolRet = false;
		    if (events != null)
			    events.DoQueryCancelGroup(selection, ref lpboolRet);
		    Globals.ReleaseComObject(selection);
		    return lpboolRet;
        }
        
        /// <summary>
        /// Same pattern as QueryCancelGroup: the local starts at false, the handler may change it,
        /// and app is released before the value is returned.
        /// </summary>
        bool IVisioApplicationEvents.QueryCancelSuspendEvents (object app)
        {
		    bool lpboolRet = false;
		    if (events != null)
			    events.DoQueryCancelSuspendEvents(app, ref lpboolRet);
		    Globals.ReleaseComObject(app);
		    return lpboolRet;
        }
        
        void IVisioApplicationEvents.RuleSetValidated (object ruleSet)
        {
		    if (events != null)
			    events.DoRuleSetValidated(ruleSet);
		    Globals.ReleaseComObject(ruleSet);
        }
        
        void IVisioApplicationEvents.ShapeDataGraphicChanged (object shape)
        {
		    if (events != null)
			    events.DoShapeDataGraphicChanged(shape);
		    Globals.ReleaseComObject(shape);
        }
        
        /// <summary>
        /// Only shape is a COM object. The recordset and row ids are ints forwarded as given, so
        /// recordset 2 and row 15 reach DoShapeLinkAdded as 2 and 15.
        /// </summary>
        void IVisioApplicationEvents.ShapeLinkAdded (object shape, int dataRecordsetID, int dataRowID)
        {
		    if (events != null)
			    events.DoShapeLinkAdded(shape, (int)dataRecordsetID, (int)dataRowID);
		    Globals.ReleaseComObject(shape);
        }
        
        void IVisioApplicationEvents.ShapeLinkDeleted (object shape, int dataRecordsetID, int dataRowID)
        {
		    if (events != null)
			    events.DoShapeLinkDeleted(shape, (int)dataRecordsetID, (int)dataRowID);
		    Globals.ReleaseComObject(shape);
        }
        
        void IVisioApplicationEvents.SuspendEventsCanceled (object app)
        {
            if (events != null)
                events.DoSuspendCanceled(app);
            Globals.ReleaseComObject(app);
        }
    }
    		
		/// <summary>
		/// ClassInterfaceType.None means no class interface is generated. COM callers, including
		/// the connection point that Advise receives, see the sink only through the interfaces it
		/// implements.
		/// </summary>
		[ClassInterface(ClassInterfaceType.None)]
		public class MapPointApplicationEvents_SinkHelper : IMapPointApplicationEvents, IDisposable
		{
			/// <summary>
			/// Set on the first Dispose, so this path releases the connection point at most once.
			/// </summary>
			private bool disposed = false;		
			/// <summary>
			/// Obtained in ConnectTo and cleared by RemoveConnection. Null means there is no
			/// connection point to release.
			/// </summary>
			private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_oConnectionPoint = null;
			/// <summary>
			/// Advise cookie. Zero means not connected, and ConnectTo refuses to connect again
			/// while the cookie is nonzero.
			/// </summary>
			private int m_Cookie = 0;
			/// <summary>
			/// Quit uses this to find the OfficeTools sinks through FindSink.
			/// </summary>
			private ADXAddinModule owner = null;
			/// <summary>
			/// Stays null unless ConnectTo is passed an ADXMapPointAppEvents. While it is null,
			/// every handler skips forwarding.
			/// </summary>
			private ADXMapPointAppEvents events = null;
			
			public MapPointApplicationEvents_SinkHelper(ADXAddinModule owner) : base()
			{
				this.owner = owner;
			}
						
			/// <summary>
			/// The finalizer reuses Dispose, so a sink that was never disposed still releases its
			/// connection point when collected.
			/// </summary>
			~MapPointApplicationEvents_SinkHelper()
			{
				this.Dispose();
			}
			
			/// <summary>
			/// Dispose releases the connection point but does not call Unadvise, so
			/// RemoveConnection has to run first to detach the sink. Because RemoveConnection nulls
			/// the field, a later Dispose finds nothing left to release.
			/// </summary>
			public void Dispose()
			{
				if ( !disposed ) 
				{
					disposed = true;
					if (m_oConnectionPoint != null)
						Marshal.ReleaseComObject(m_oConnectionPoint);
				}
				// Called on every Dispose, including repeated ones, so the finalizer never runs
				// after the first explicit call.
				GC.SuppressFinalize(this);
			}
			/// <summary>
			/// Returns true only when a cookie was obtained. For example, if the host has no
			/// connection point for the interface, m_oConnectionPoint stays null, Advise is
			/// skipped, m_Cookie stays 0 and the result is false.
			/// </summary>
			internal bool ConnectTo(object app, object events)
			{
                // The lock serializes ConnectTo and RemoveConnection on one sink, so the cookie
                // and the connection point change together.
                lock (this)
                {
                    // A second call while connected returns false without advising again or
                    // replacing the events object.
                    if (m_Cookie != 0)
                        return false;
                    // The events field is set before the connection attempt, so it keeps the new
                    // object even if connecting fails below. An argument of any other type leaves
                    // the field as it was.
                    if (events is ADXMapPointAppEvents)
                        this.events = events as ADXMapPointAppEvents;
                    try
                    {
                        // The GUID identifies the event interface requested from the container. If
                        // app does not implement IConnectionPointContainer, the as cast yields
                        // null and the call throws, which the catch turns into false.
                        Guid _IMapPointApplicationEvents_4 = new Guid("91848759-5033-4956-8E9C-B840F11C6045");
                        (app as System.Runtime.InteropServices.ComTypes.IConnectionPointContainer).FindConnectionPoint(ref _IMapPointApplicationEvents_4, out m_oConnectionPoint);
                        if (m_oConnectionPoint != null)
                            m_oConnectionPoint.Advise(this, out m_Cookie);
                    }
                    catch
                    {
                        // Any exception during lookup or Advise makes the method return false.
                        return false;
                    }
                }
                return (m_Cookie > 0);
			}
			
			/// <summary>
			/// Detaches the sink: Unadvise with the stored cookie, then release the connection
			/// point.
			/// </summary>
			internal void RemoveConnection()
			{
                lock (this)
                {
                    try 
                    {
                        if (m_Cookie != 0 && m_oConnectionPoint != null)
                        {
                            m_oConnectionPoint.Unadvise(m_Cookie);
                            Marshal.ReleaseComObject(m_oConnectionPoint);
                        }
                    }
                    catch{}
                    finally
                    {
                        // The reset runs in finally even when Unadvise or the release throws. The
                        // sink then always counts as disconnected, and ConnectTo can attach it
                        // again.
                        m_Cookie = 0;
                        m_oConnectionPoint = null;
                    }
                }
			}
			
			void IMapPointApplicationEvents.New()
			{
				if (events != null)
					events.DoNew();
			}
			
			void IMapPointApplicationEvents.Open()
			{
				if (events != null)
					events.DoOpen();
			}
			
			/// <summary>
			/// Every OfficeTools sink the owner holds receives the event name Quit with no
			/// argument. This happens first, and only then is the call forwarded to events.
			/// </summary>
			void IMapPointApplicationEvents.Quit()
			{
                            // FindSink may return null. The loop is then skipped and only events
                            // is notified.
                            var sink = owner.FindSink(Consts.ADXOfficeToolsID);
                            if (sink != null)
                            {
                                foreach (Object obj in sink)
                                    (obj as ADXOfficeToolsSinkClass).DoEvent("Quit", null);
                            }
		            if (events != null)
					events.DoQuit();
			}
			
			/// <summary>
			/// saveAsUI is passed by value and cancel by ref, so cancel is the only value the
			/// handler can change for the host.
			/// </summary>
			void IMapPointApplicationEvents.BeforeSave(bool saveAsUI, ref bool cancel)
			{
				if (events != null)
					events.DoBeforeSave(saveAsUI, ref cancel);
			}
			
			void IMapPointApplicationEvents.BeforeClose(ref bool cancel)
			{
				if (events != null)
					events.DoBeforeClose(ref cancel);
			}
		}
		
    
		/// <summary>
		/// Same lifecycle as the MapPoint sink: built with the owner, attached through the
		/// application's connection point container and detached by RemoveConnection. Handlers here
		/// also release their window, view or document argument after forwarding.
		/// </summary>
		[ClassInterface(ClassInterfaceType.None)]
		public class PublisherApplicationEvents_SinkHelper : IPublisherApplicationEvents, IDisposable
		{
			private bool disposed = false;		
			private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_oConnectionPoint = null;
			private int m_Cookie = 0;
			private ADXAddinModule owner = null;
			private ADXPublisherAppEvents events = null;
			
			public PublisherApplicationEvents_SinkHelper(ADXAddinModule owner) : base()
			{
				this.owner = owner;
			}
						
			~PublisherApplicationEvents_SinkHelper()
			{
				this.Dispose();
			}
			
			public void Dispose()
			{
				if ( !disposed ) 
				{
					disposed = true;
					if (m_oConnectionPoint != null)
						Marshal.ReleaseComObject(m_oConnectionPoint);
				}
				GC.SuppressFinalize(this);
			}
			/// <summary>
			/// Works like the MapPoint ConnectTo, apart from the events type and the interface
			/// identifier it looks up.
			/// </summary>
			internal bool ConnectTo(object app, object events)
			{
                lock (this)
                {
                    if (m_Cookie != 0)
                        return false;
                    if (events is ADXPublisherAppEvents)
                        this.events = events as ADXPublisherAppEvents;
                    try
                    {
                        Guid _PublisherApp__AppEvents = new Guid("00021240-0000-0000-C000-000000000046");
                        (app as System.Runtime.InteropServices.ComTypes.IConnectionPointContainer).FindConnectionPoint(ref _PublisherApp__AppEvents, out m_oConnectionPoint);
                        if (m_oConnectionPoint != null)
                            m_oConnectionPoint.Advise(this, out m_Cookie);
                    }
                    catch
                    {
                        return false;
                    }
                }
                return (m_Cookie > 0);
			}
			
			/// <summary>
			/// Same detach order: Unadvise, release, then reset the fields in finally so the sink
			/// can connect again.
			/// </summary>
			internal void RemoveConnection()
			{
                lock (this)
                {
                    try 
                    {
                        if (m_Cookie != 0 && m_oConnectionPoint != null)
                        {
                            m_oConnectionPoint.Unadvise(m_Cookie);
                            Marshal.ReleaseComObject(m_oConnectionPoint);
                        }
                    }
                    catch{}
                    finally
                    {
                        m_Cookie = 0;
                        m_oConnectionPoint = null;
                    }
                }
			}
			
			/// <summary>
			/// window is released whether or not events is attached.
			/// </summary>
			void IPublisherApplicationEvents.WindowActivate(object window)
			{
				if (events != null)
					events.DoWindowActivate(window);
				Globals.ReleaseComObject(window);
			}
			
			void IPublisherApplicationEvents.WindowDeactivate(object window)
			{
				if (events != null)
					events.DoWindowDeactivate(window);
				Globals.ReleaseComObject(window);
			}
			
			void IPublisherApplicationEvents.WindowPageChange(object view)
			{
				if (events != null)
					events.DoWindowPageChange(view);
				Globals.ReleaseComObject(view);
			}
			
			/// <summary>
			/// As in the MapPoint sink, OfficeTools sinks hear Quit before the events object does.
			/// Quit carries no COM argument, so nothing is released.
			/// </summary>
			void IPublisherApplicationEvents.Quit()
			{
                            var sink = owner.FindSink(Consts.ADXOfficeToolsID);
                            if (sink != null)
                            {
                                foreach (Object obj in sink)
                                    (obj as ADXOfficeToolsSinkClass).DoEvent("Quit", null);
                            }
				if (events != null)
					events.DoQuit();
			}
			
			void IPublisherApplicationEvents.NewDocument(object document)
			{
				if (events != null)
					events.DoNewDocument(document);
				Globals.ReleaseComObject(document);
			}
			
			void IPublisherApplicationEvents.DocumentOpen(object document)
			{
				if (events != null)
					events.DoDocumentOpen(document);
				Globals.ReleaseComObject(document);
			}
			
			/// <summary>
			/// cancel flows back to the host through ref. document is released only after the
			/// handler has set it.
			/// </summary>
			void IPublisherApplicationEvents.DocumentBeforeClose(object document, ref bool cancel)
			{
				if (events != null)
					events.DoDocumentBeforeClose(document, ref cancel);
				Globals.ReleaseComObject(document);
			}
			
			void IPublisherApplicationEvents.MailMergeAfterMerge(object document)
			{
				if (events != null)
					events.DoMailMergeAfterMerge(document);
				Globals.ReleaseComObject(document);
			}
			
			void IPublisherApplicationEvents.MailMergeAfterRecordMerge(object document)
			{
				if (events != null)
					events.DoMailMergeAfterRecordMerge(document);
				Globals.ReleaseComObject(document);
			}
			
			/// <summary>
			/// startRecord and endRecord are 64-bit values forwarded unchanged, so a range of 1 to
			/// 50 reaches DoMailMergeBeforeMerge as 1 and 50.
			/// </summary>
			void IPublisherApplicationEvents.MailMergeBeforeMerge(object document, System.Int64 startRecord, System.Int64 endRecord, ref bool cancel)
			{
				if (events != null)
					events.DoMailMergeBeforeMerge(document, startRecord, endRecord, ref cancel);
				Globals.ReleaseComObject(document);
			}
			
			void IPublisherApplicationEvents.MailMergeBeforeRecordMerge(object document, ref bool cancel)
			{
				if (events != null)
					events.DoMailMergeBeforeRecordMerge(document, ref cancel);
				Globals.ReleaseComObject(document);
			}
			
			void IPublisherApplicationEvents.MailMergeDataSourceLoad(object document)
			{
				if (events != null)
					events.DoMailMergeDataSourceLoad(document);
				Globals.ReleaseComObject(document);
			}
			
			void IPublisherApplicationEvents.MailMergeWizardSendToCustom(object document)
			{
				if (events != null)
					events.DoMailMergeWizardSendToCustom(document);
				Globals.ReleaseComObject(document);
			}
			
			/// <summary>
			/// fromState is an int forwarded as given; only document is released.
			/// </summary>
			void IPublisherApplicationEvents.MailMergeWizardStateChange(object document, System.Int32 fromState)
			{
				if (events != null)
					events.DoMailMergeWizardStateChange(document, fromState);
				Globals.ReleaseComObject(document);
			}
			
			void IPublisherApplicationEvents.MailMergeDataSourceValidate(object document, ref bool handled)
			{
				if (events != null)
					events.DoMailMergeDataSourceValidate(document, ref handled);
				Globals.ReleaseComObject(document);
			}
			
			/// <summary>
			/// okToInsert, like handled in the handler above, is a ref flag the handler may set.
			/// </summary>
			void IPublisherApplicationEvents.MailMergeInsertBarcode(object document, ref bool okToInsert)
			{
				if (events != null)
					events.DoMailMergeInsertBarcode(document, ref okToInsert);
				Globals.ReleaseComObject(document);
			}
			
			void IPublisherApplicationEvents.MailMergeRecipientListClose(object document)
			{
				if (events != null)
					events.DoMailMergeRecipientListClose(document);
				Globals.ReleaseComObject(document);
			}
			
			/// <summary>
			/// bstrString is passed by ref, so a string the handler assigns replaces the host's
			/// string once the call returns.
			/// </summary>
			void IPublisherApplicationEvents.MailMergeGenerateBarcode(object document, ref string bstrString)
			{
				if (events != null)
					events.DoMailMergeGenerateBarcode(document, ref bstrString);
				Globals.ReleaseComObject(document);
			}
			
			void IPublisherApplicationEvents.MailMergeWizardFollowUpCustom(object document)
			{
				if (events != null)
					events.DoMailMergeWizardFollowUpCustom(document);
				Globals.ReleaseComObject(document);
			}
			
			void IPublisherApplicationEvents.BeforePrint(object document, ref bool cancel)
			{
				if (events != null)
					events.DoBeforePrint(document, ref cancel);
				Globals.ReleaseComObject(document);
			}
			
			void IPublisherApplicationEvents.AfterPrint(object document)
			{
				if (events != null)
					events.DoAfterPrint(document);
				Globals.ReleaseComObject(document);
			}

			/// <summary>
			/// Catalog UI events carry no arguments, so there is nothing to release.
			/// </summary>
			void IPublisherApplicationEvents.ShowCatalogUI()
			{
				if (events != null)
					events.DoShowCatalogUI();
			}
			
			void IPublisherApplicationEvents.HideCatalogUI()
			{
				if (events != null)
					events.DoHideCatalogUI();
			}
		}

    
		/// <summary>
		/// The same connection pattern again, for the application events interface identified in
		/// ConnectTo.
		/// </summary>
		[ClassInterface(ClassInterfaceType.None)]
		public class FrontPageApplicationEvents_SinkHelper : IFrontPageApplicationEvents, IDisposable
		{
			private bool disposed = false;		
			private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_oConnectionPoint = null;
			private int m_Cookie = 0;
			private ADXAddinModule owner = null;
			private ADXFrontPageAppEvents events = null;
			
			public FrontPageApplicationEvents_SinkHelper(ADXAddinModule owner) : base()
			{
				this.owner = owner;
			}
						
			~FrontPageApplicationEvents_SinkHelper()
			{
				this.Dispose();
			}
			
			public void Dispose()
			{
				if ( !disposed ) 
				{
					disposed = true;
					if (m_oConnectionPoint != null)
						Marshal.ReleaseComObject(m_oConnectionPoint);
				}
				GC.SuppressFinalize(this);
			}
			/// <summary>
			/// As in the other sinks, a nonzero cookie blocks reconnection, and any exception
			/// during lookup or Advise yields false.
			/// </summary>
			internal bool ConnectTo(object app, object events)
			{
                lock (this)
                {
                    if (m_Cookie != 0)
                        return false;
                    if (events is ADXFrontPageAppEvents)
                        this.events = events as ADXFrontPageAppEvents;
                    try
                    {
                        Guid IID_IFrontPageApplicationEvents = new Guid("F5D15700-E9D8-11D1-B0DF-00C04FA30A8B");
                        (app as System.Runtime.InteropServices.ComTypes.IConnectionPointContainer).FindConnectionPoint(ref IID_IFrontPageApplicationEvents, out m_oConnectionPoint);
                        if (m_oConnectionPoint != null)
                            m_oConnectionPoint.Advise(this, out m_Cookie);
                    }
                    catch
                    {
                        return false;
                    }
                }
                return (m_Cookie > 0);
			}
			
			internal void RemoveConnection()
			{
                lock (this)
                {
                    try 
                    {
                        if (m_Cookie != 0 && m_oConnectionPoint != null)
                        {
                            m_oConnectionPoint.Unadvise(m_Cookie);
                            Marshal.ReleaseComObject(m_oConnectionPoint);
                        }
                    }
                    catch{}
                    finally
                    {
                        m_Cookie = 0;
                        m_oConnectionPoint = null;
                    }
                }
			}
			
			void IFrontPageApplicationEvents.OnWebNew(object web)
			{
				if (events != null)
					events.DoOnWebNew(web);
				Globals.ReleaseComObject(web);
			}
			
			void IFrontPageApplicationEvents.OnWebOpen(object web)
			{
				if (events != null)
					events.DoOnWebOpen(web);
				Globals.ReleaseComObject(web);
			}
			
			/// <summary>
			/// The close, publish and save handlers pass cancel or success by ref, so the value the
			/// handler leaves is what the host reads back.
			/// </summary>
			void IFrontPageApplicationEvents.OnWebClose(object web, ref bool cancel)
			{
				if (events != null)
					events.DoOnWebClose(web, ref cancel);
				Globals.ReleaseComObject(web);
			}
			
			/// <summary>
			/// destination is a string forwarded unchanged; only web is released.
			/// </summary>
			void IFrontPageApplicationEvents.OnBeforeWebPublish(object web, string destination, ref bool cancel)
			{
				if (events != null)
					events.DoOnBeforeWebPublish(web, destination, ref cancel);
				Globals.ReleaseComObject(web);
			}
			
			void IFrontPageApplicationEvents.OnAfterWebPublish(object web, ref bool success)
			{
				if (events != null)
					events.DoOnAfterWebPublish(web, ref success);
				Globals.ReleaseComObject(web);
			}
			
			void IFrontPageApplicationEvents.OnPageNew(object pageWindow)
			{
				if (events != null)
					events.DoOnPageNew(pageWindow);
				Globals.ReleaseComObject(pageWindow);
			}
			
			void IFrontPageApplicationEvents.OnPageOpen(object pageWindow)
			{
				if (events != null)
					events.DoOnPageOpen(pageWindow);
				Globals.ReleaseComObject(pageWindow);
			}
			
			void IFrontPageApplicationEvents.OnPageClose(object pageWindow, ref bool cancel)
			{
				if (events != null)
					events.DoOnPageClose(pageWindow, ref cancel);
				Globals.ReleaseComObject(pageWindow);
			}
			
			/// <summary>
			/// Both saveAsUI and cancel are by ref here, so the handler may change either one.
			/// </summary>
			void IFrontPageApplicationEvents.OnBeforePageSave(object pageWindow, ref bool saveAsUI, ref bool cancel)
			{
				if (events != null)
					events.DoOnBeforePageSave(pageWindow, ref saveAsUI, ref cancel);
				Globals.ReleaseComObject(pageWindow);
			}
			
			void IFrontPageApplicationEvents.OnAfterPageSave(object pageWindow, ref bool success)
			{
				if (events != null)
					events.DoOnAfterPageSave(pageWindow, ref success);
				Globals.ReleaseComObject(pageWindow);
			}
			
			/// <summary>
			/// webWindow is released after forwarding, as with the page and web handlers above.
			/// </summary>
			void IFrontPageApplicationEvents.WindowActivate(object webWindow)
			{
				if (events != null)
					events.DoWindowActivate(webWindow);
				Globals.ReleaseComObject(webWindow);
			}
			
			void IFrontPageApplicationEvents.WindowDeactivate(object webWindow)
			{
				if (events != null)
					events.DoWindowDeactivate(webWindow);
				Globals.ReleaseComObject(webWindow);
			}
		}

    
		[ClassInterface(ClassInterfaceType.None)]
		public partial class InfoPathApplicationEvents_SinkHelper : IInfoPathApplicationEvents, IDisposable
		{
			/// <summary>
			/// These fields mean the same as in the other sinks. ConnectTo differs in where it
			/// finds the connection point.
			/// </summary>
			private bool disposed = false;		
			private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_oConnectionPoint = null;
			private int m_Cookie = 0;
			private ADXAddinModule owner = null;
			private ADXInfoPathAppEvents events = null;
			
			public InfoPathApplicationEvents_SinkHelper(ADXAddinModule owner) : base()
			{
				this.owner = owner;
			}
						
			~InfoPathApplicationEvents_SinkHelper()
			{
				this.Dispose();
			}
			
			public void Dispose()
			{
				if ( !disposed ) 
				{
					disposed = true;
					if (m_oConnectionPoint != null)
						Marshal.ReleaseComObject(m_oConnectionPoint);
					// events is also released, but only when Marshal.IsComObject reports it as a
					// COM wrapper. A plain managed object is left alone.
					if (events != null && Marshal.IsComObject(events))
						Marshal.ReleaseComObject(events);
				}
				GC.SuppressFinalize(this);
			}
			/// <summary>
			/// Unlike the other sinks, the connection point is looked up on the object returned by
			/// app's Events property, not on app itself.
			/// </summary>
			internal bool ConnectTo(object app, object events)
			{
                lock (this)
                {
                    if (m_Cookie != 0)
                        return false;
                    // The field is set from the argument here, before the parameter is reused
                    // below.
                    if (events is ADXInfoPathAppEvents)
                        this.events = events as ADXInfoPathAppEvents;
                    try
                    {
                        Guid _InfoPathXMLDocumentEvents_DelegateParent = new Guid("096CD72D-0786-11D1-95FA-0080C78EE3BB");
                        // A late-bound property read through reflection. Its result replaces the
                        // local events parameter, not the field, and serves as the container for
                        // FindConnectionPoint. If the property cannot be read, the exception is
                        // caught and the method returns false.
                        events = app.GetType().InvokeMember("Events", System.Reflection.BindingFlags.GetProperty, null, app, null);
                        (events as System.Runtime.InteropServices.ComTypes.IConnectionPointContainer).FindConnectionPoint(ref _InfoPathXMLDocumentEvents_DelegateParent, out m_oConnectionPoint);
                        // Advise receives this sink, so the host can call it only through the
                        // interfaces it implements.
                        if (m_oConnectionPoint != null)
                            m_oConnectionPoint.Advise(this, out m_Cookie);
                    }
                    catch
                    {
                        return false;
                    }
                }
                // As in the other sinks, a cookie above zero is the only sign of success.
                return (m_Cookie > 0);
			}
			
			internal void RemoveConnection()
			{
                lock (this)
                {
                    try 
                    {
                        if (m_Cookie != 0 && m_oConnectionPoint != null)
                        {
                            m_oConnectionPoint.Unadvise(m_Cookie);
                            Marshal.ReleaseComObject(m_oConnectionPoint);
                            Marshal.ReleaseComObject(events);
                        }
                    }
                    catch{}
                    finally
                    {
                        // The reset runs in finally, so a failed Unadvise still leaves the sink
                        // marked as disconnected.
                        m_Cookie = 0;
                        m_oConnectionPoint = null;
                    }
                }
			}
		}
	}
}
