/*
 * Publishes notifications from the host application as .NET events on a designer component, with
 * one internal Do method per event that code in the same assembly calls to raise it. Every Do
 * method first checks whether the event has any subscribers and returns at once if it has none.
 * Otherwise it calls all handlers with this component as sender and the host object unchanged. Any
 * exception from a handler is caught and passed through ADXExternalException.Wrap to
 * AddinModule.DoError, so it never returns to the caller. The query-cancel, key and mouse methods
 * build an event-args object and copy the handlers' cancel flag back into the caller's ref bool.
 * Each Do method touches only its own event, so the methods can be called in any order.
 */
namespace ObroVik.MSO {
    
    
    /// <summary>
    /// Visio Events class
    /// This class provides access to the Visio appliction level events.
    /// <p><b>Valid in:</b> all add-in project types.</p>
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    [System.Drawing.ToolboxBitmap(typeof(ADXVisioAppEvents), "Visio.bmp")]
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.ComponentModel.DesignTimeVisibleAttribute(true)]
    public class ADXVisioAppEvents : ADXBaseAppEvents {
        
        /// <summary>
        /// Holds the container that InitializeComponent creates. Both constructors call
        /// InitializeComponent exactly once, so each instance gets its own container and the field
        /// is never null after construction.
        /// </summary>
        private System.ComponentModel.Container components;
        /// <summary>
        /// Occurs after a Microsoft Office Visio instance becomes active. 
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs after a Microsoft Office Visio instance becomes active.")]
        public event ADXHostActiveObject_EventHandler AppActivated;
        
        /// <summary>
        /// Occurs after a Microsoft Office Visio instance becomes inactive.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs after a Microsoft Office Visio instance becomes inactive.")]
        public event ADXHostActiveObject_EventHandler AppDeactivated;
        
        /// <summary>
        /// Occurs after a Microsoft Office Visio instance becomes active.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs after a Microsoft Office Visio instance becomes active.")]
        public event ADXHostActiveObject_EventHandler AppObjActivated;
        
        /// <summary>
        /// Occurs after a Microsoft Office Visio instance becomes inactive.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after a Microsoft Office Visio instance becomes inactive.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler AppObjDeactivated;
        
        /// <summary>
        /// Occurs before a Microsoft Office Visio instance terminates.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs before a Microsoft Office Visio instance terminates.")]
        public event ADXHostActiveObject_EventHandler BeforeQuit;
        
        /// <summary>
        /// Occurs before a Microsoft Office Visio instance enters a modal state.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs before a Microsoft Office Visio instance enters a modal state.")]
        public event ADXHostActiveObject_EventHandler BeforeModal;
        
        /// <summary>
        /// Occurs after the Microsoft Office Visio instance leaves a modal state.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs after the Microsoft Office Visio instance leaves a modal state.")]
        public event ADXHostActiveObject_EventHandler AfterModal;
        
        /// <summary>
        /// Occurs after a window is opened.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after a window is opened.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler WindowOpened;
        
        /// <summary>
        /// Occurs after a set of shapes selected in a window changes.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after a set of shapes selected in a window changes.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler SelectionChanged;
        
        /// <summary>
        /// Occurs before a window is closed.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs before a window is closed.")]
        public event ADXHostActiveObject_EventHandler BeforeWindowClosed;
        
        /// <summary>
        /// Occurs after the active window changes in a Microsoft Office Visio instance.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs after the active window changes in a Microsoft Office Visio instance.")]
        public event ADXHostActiveObject_EventHandler WindowActivated;
        
        /// <summary>
        /// Occurs before the shapes in the selection of a window are deleted.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs before the shapes in the selection of a window are deleted.")]
        public event ADXHostActiveObject_EventHandler BeforeWindowSelDelete;
        
        /// <summary>
        /// Occurs before a window is about to show a different page.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs before a window is about to show a different page.")]
        public event ADXHostActiveObject_EventHandler BeforeWindowPageTurn;
        
        /// <summary>
        /// Occurs after a window shows a different page.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs after a window shows a different page.")]
        public event ADXHostActiveObject_EventHandler WindowTurnedToPage;
        
        /// <summary>
        /// Occurs after a document is opened.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs after a document is opened.")]
        public event ADXHostActiveObject_EventHandler DocumentOpened;
        
        /// <summary>
        /// Occurs after a document is created.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after a document is created.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler DocumentCreated;
        
        /// <summary>
        /// Occurs after a document is saved.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after a document is saved.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler DocumentSaved;
        
        /// <summary>
        /// Occurs after a document is saved by using the Save As command.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after a document is saved by using the Save As command.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler DocumentSavedAs;
        
        /// <summary>
        /// Occurs after certain properties of a document are changed.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs after certain properties of a document are changed.")]
        public event ADXHostActiveObject_EventHandler DocumentChanged;
        
        /// <summary>
        /// Occurs before a document is closed.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs before a document is closed.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler BeforeDocumentClose;
        
        /// <summary>
        /// Occurs after a new style is added to a document.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after a new style is added to a document.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler StyleAdded;
        
        /// <summary>
        /// Occurs after the name of a style is changed or a change to the style propagates to objects to which the style is applied.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after the name of a style is changed or a change to the style propagates " +
            "to objects to which the style is applied.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler StyleChanged;
        
        /// <summary>
        /// Occurs before a style is deleted.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs before a style is deleted.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler BeforeStyleDelete;
        
        /// <summary>
        /// Occurs after a new master is added to a document.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs after a new master is added to a document.")]
        public event ADXHostActiveObject_EventHandler MasterAdded;
        
        /// <summary>
        /// Occurs after properties of a master are changed and propagated to its instances.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs after properties of a master are changed and propagated to its instances.")]
        public event ADXHostActiveObject_EventHandler MasterChanged;
        
        /// <summary>
        /// Occurs before a master is deleted from a document.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs before a master is deleted from a document.")]
        public event ADXHostActiveObject_EventHandler BeforeMasterDelete;
        
        /// <summary>
        /// Occurs after a new page is added to a document.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs after a new page is added to a document.")]
        public event ADXHostActiveObject_EventHandler PageAdded;
        
        /// <summary>
        /// Occurs after the name of a page, the background page associated with a page, or the page type (foreground or background) changes.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after the name of a page, the background page associated with a page, or " +
            "the page type (foreground or background) changes.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler PageChanged;
        
        /// <summary>
        /// Occurs before a page is deleted.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs before a page is deleted.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler BeforePageDelete;
        
        /// <summary>
        /// Occurs after one or more shapes are added to a document.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs after one or more shapes are added to a document.")]
        public event ADXHostActiveObject_EventHandler ShapeAdded;
        
        /// <summary>
        /// Occurs before selected objects are deleted.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs before selected objects are deleted.")]
        public event ADXHostActiveObject_EventHandler BeforeSelectionDelete;
        
        /// <summary>
        /// Occurs after a property of a shape that is not stored in a cell is changed in a document.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs after a property of a shape that is not stored in a cell is changed in a document.")]
        public event ADXHostActiveObject_EventHandler ShapeChanged;
        
        /// <summary>
        /// Occurs after one or more shapes are added to a document.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after one or more shapes are added to a document.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler SelectionAdded;
        
        /// <summary>
        /// Occurs before a shape is deleted.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs before a shape is deleted.")]
        public event ADXHostActiveObject_EventHandler BeforeShapeDelete;
        
        /// <summary>
        /// Occurs after the text of a shape is changed in a document.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs after the text of a shape is changed in a document.")]
        public event ADXHostActiveObject_EventHandler TextChanged;
        
        /// <summary>
        /// Occurs after the value changes in a cell in a document.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after the value changes in a cell in a document.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler CellChanged;
        
        /// <summary>
        /// Caused by calling the QueueMarkerEvent method.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Caused by calling the QueueMarkerEvent method.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXVisioMarker_EventHandler MarkerEvent;
        
        /// <summary>
        /// Occurs after the Microsoft Office Visio instance flushes its event queue.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs after the Microsoft Office Visio instance flushes its event queue.")]
        public event ADXHostActiveObject_EventHandler NoEventsPending;
        
        /// <summary>
        /// Occurs after the application empties its message queue.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after the application empties its message queue.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler VisioIsIdle;
        
        /// <summary>
        /// Occurs before the Microsoft Office Visio instance is forced to flush its event queue.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs before the Microsoft Office Visio instance is forced to flush its event queue.")]
        public event ADXHostActiveObject_EventHandler MustFlushScopeBeginning;
        
        /// <summary>
        /// Occurs after the Microsoft Office Visio instance forces a flush of its event queue.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs after the Microsoft Office Visio instance forces a flush of its event queue.")]
        public event ADXHostActiveObject_EventHandler MustFlushScopeEnded;
        
        /// <summary>
        /// Occurs after a document enters run mode.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after a document enters run mode.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler RunModeEntered;
        
        /// <summary>
        /// Occurs before a document enters design mode.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs before a document enters design mode.")]
        public event ADXHostActiveObject_EventHandler DesignModeEntered;
        
        /// <summary>
        /// Occurs before a document is saved.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs before a document is saved.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler BeforeDocumentSave;
        
        /// <summary>
        /// Occurs just before a document is saved using the Save As command.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs just before a document is saved using the Save As command.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler BeforeDocumentSaveAs;
        
        /// <summary>
        /// Occurs after a formula changes in a cell in the object that receives the event.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs after a formula changes in a cell in the object that receives the event.")]
        public event ADXHostActiveObject_EventHandler FormulaChanged;
        
        /// <summary>
        /// Occurs after connections have been established between shapes.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after connections have been established between shapes.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler ConnectionsAdded;
        
        /// <summary>
        /// Occurs after connections between shapes have been removed.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after connections between shapes have been removed.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler ConnectionsDeleted;
        
        /// <summary>
        /// Queued when an internal command begins, or when an Automation client opens a scope by using the BeginUndoScope method.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Queued when an internal command begins, or when an Automation client opens a scope" +
            " by using the BeginUndoScope method.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXVisioEnterScope_EventHandler EnterScope;
        
        /// <summary>
        /// Queued when an internal command ends, or when an Automation client exits a scope using the EndUndoScope method.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Queued when an internal command ends, or when an Automation client exits a scope us" +
            "ing the EndUndoScope method.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXVisioExitScope_EventHandler ExitScope;
        
        /// <summary>
        /// Occurs before the application terminates in response to a user action in the interface. If any event handler returns True, the operation is canceled.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs before the application terminates in response to a user action in the inter" +
            "face. If any event handler returns True, the operation is canceled.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostBeforeAction_EventHandler QueryCancelQuit;
        
        /// <summary>
        /// Occurs after an event handler has returned True (cancel) to a QueryCancelQuit event.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after an event handler has returned True (cancel) to a QueryCancelQuit event" +
            ".")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler QuitCanceled;
        
        /// <summary>
        /// Occurs when the size or position of a window changes.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs when the size or position of a window changes.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler WindowChanged;
        
        /// <summary>
        /// Occurs when the zoom level or scroll position of a drawing window changes.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs when the zoom level or scroll position of a drawing window changes.")]
        public event ADXHostActiveObject_EventHandler ViewChanged;
        
        /// <summary>
        /// Occurs before the application closes a window in response to a user action in the interface. If any event handler returns True, the operation is canceled.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs before the application closes a window in response to a user action in the interf" +
            "ace. If any event handler returns True, the operation is canceled.")]
        public event ADXHostBeforeAction_EventHandler QueryCancelWindowClose;
        
        /// <summary>
        /// Occurs after an event handler has returned True (cancel) to a QueryCancelWindowClose event.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after an event handler has returned True (cancel) to a QueryCancelWindowClos" +
            "e event.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler WindowCloseCanceled;
        
        /// <summary>
        /// Occurs before the application closes a document in response to a user action in the interface. If any event handler returns True, the operation is canceled.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs before the application closes a document in response to a user action in the inte" +
            "rface. If any event handler returns True, the operation is canceled.")]
        public event ADXHostBeforeAction_EventHandler QueryCancelDocumentClose;
        
        /// <summary>
        /// Occurs after an event handler has returned True (cancel) to a QueryCancelDocumentClose event.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after an event handler has returned True (cancel) to a QueryCancelDocumentCl" +
            "ose event.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler DocumentCloseCanceled;
        
        /// <summary>
        /// Occurs before the application deletes a style in response to a user action in the interface. If any event handler returns True, the operation is canceled.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs before the application deletes a style in response to a user action in the interfac" +
            "e. If any event handler returns True, the operation is canceled.")]
        public event ADXHostBeforeAction_EventHandler QueryCancelStyleDelete;
        
        /// <summary>
        /// Occurs after an event handler has returned True (cancel) to a QueryCancelStyleDelete event.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after an event handler has returned True (cancel) to a QueryCancelStyleDelete" +
            " event.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler StyleDeleteCanceled;
        
        /// <summary>
        /// Occurs before the application deletes a master in response to a user action in the interface. If any event handler returns True, the operation is canceled.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs before the application deletes a master in response to a user action in the inter" +
            "face. If any event handler returns True, the operation is canceled.")]
        public event ADXHostBeforeAction_EventHandler QueryCancelMasterDelete;
        
        /// <summary>
        /// Occurs after an event handler has returned True (cancel) to a QueryCancelMasterDelete event.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after an event handler has returned True (cancel) to a QueryCancelMasterDele" +
            "te event.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler MasterDeleteCanceled;
        
        /// <summary>
        /// Occurs before the application deletes a page in response to a user action in the interface. If any event handler returns True, the operation is canceled.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs before the application deletes a page in response to a user action in the interfac" +
            "e. If any event handler returns True, the operation is canceled.")]
        public event ADXHostBeforeAction_EventHandler QueryCancelPageDelete;
        
        /// <summary>
        /// Occurs after an event handler has returned True (cancel) to a QueryCancelPageDelete event.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after an event handler has returned True (cancel) to a QueryCancelPageDelete" +
            " event.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler PageDeleteCanceled;
        
        /// <summary>
        /// Occurs after shapes are grouped or a group is ungrouped.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after shapes are grouped or a group is ungrouped.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler ShapeParentChanged;
        
        /// <summary>
        /// Occurs before a shape is opened for text editing in the user interface.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs before a shape is opened for text editing in the user interface.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler BeforeShapeTextEdit;
        
        /// <summary>
        /// Occurs after a shape is no longer open for interactive text editing.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after a shape is no longer open for interactive text editing.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler ShapeExitedTextEdit;
        
        /// <summary>
        /// Occurs before the application deletes a selection of shapes in response to a user action in the interface. If any event handler returns True, the operation is canceled.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs before the application deletes a selection of shapes in response to a user " +
            "action in the interface. If any event handler returns True, the operation is ca" +
            "nceled.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostBeforeAction_EventHandler QueryCancelSelectionDelete;
        
        /// <summary>
        /// Occurs before the application deletes a selection of shapes in response to a user action in the interface. If any event handler returns True, the operation is canceled.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs before the application deletes a selection of shapes in response to a user " +
            "action in the interface. If any event handler returns True, the operation is ca" +
            "nceled.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler SelectionDeleteCanceled;
        
        /// <summary>
        /// Occurs before the application ungroups a selection of shapes in response to a user action in the interface. If any event handler returns True, the operation is canceled.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs before the application ungroups a selection of shapes in response to a user" +
            " action in the interface. If any event handler returns True, the operation is ca" +
            "nceled.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostBeforeAction_EventHandler QueryCancelUngroup;
        
        /// <summary>
        /// Occurs after an event handler has returned True (cancel) to a QueryCancelUngroup event.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after an event handler has returned True (cancel) to a QueryCancelUngroup even" +
            "t.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler UngroupCanceled;
        
        /// <summary>
        /// Occurs before the application converts a selection of shapes to a group in response to a user action in the interface. If any event handler returns True, the operation is canceled.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs before the application converts a selection of shapes to a group in respons" +
            "e to a user action in the interface. If any event handler returns True, the operat" +
            "ion is canceled.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostBeforeAction_EventHandler QueryCancelConvertToGroup;
        
        /// <summary>
        /// Occurs after an event handler has returned True (cancel) to a QueryCancelConvertToGroup event.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after an event handler has returned True (cancel) to a QueryCancelConvertTo" +
            "Group event.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler ConvertToGroupCanceled;
        
        /// <summary>
        /// Occurs before the operating system enters a suspended state. If any event handler returns True, the Microsoft Office Visio instance will deny the operating system's request.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs before the operating system enters a suspended state. If any event handler returns" +
            " True, the Microsoft Office Visio instance will deny the operating system's reque" +
            "st.")]
        public event ADXHostBeforeAction_EventHandler QueryCancelSuspend;
        
        /// <summary>
        /// Occurs after an event handler has returned True (cancel) to a QueryCancelSuspend event.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs after an event handler has returned True (cancel) to a QueryCancelSuspend event.")]
        public event ADXHostActiveObject_EventHandler SuspendCanceled;
        
        /// <summary>
        /// Occurs before the operating system enters a suspended state.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs before the operating system enters a suspended state.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler BeforeSuspend;
        
        /// <summary>
        /// Occurs when the operating system resumes normal operation after having been suspended.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs when the operating system resumes normal operation after having been suspe" +
            "nded.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXHostActiveObject_EventHandler AfterResume;
        
        /// <summary>
        /// Occurs when Microsoft Office Visio receives a keystroke message from Microsoft Windows that is targeted at an add-on window or child of an add-on window.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs when Microsoft Office Visio receives a keystroke message from Microsoft Windows th" +
            "at is targeted at an add-on window or child of an add-on window.")]
        public event ADXHostBeforeAction_EventHandler OnKeystrokeMessageForAddon;
        
        /// <summary>
        /// Occurs when hidden information is removed from the document. Added in Visio 2007.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs when hidden information is removed from the document. Added in Visio 2007.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXVisioAfterRemoveHiddenInformation_EventHandler AfterRemoveHiddenInformation;
        
        /// <summary>
        /// Occurs after firing of events is resumed. Added in Visio 2007.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after firing of events is resumed. Added in Visio 2007.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXVisioAfterResumeEvents_EventHandler AfterResumeEvents;
        
        /// <summary>
        /// Occurs before a DataRecordset object is deleted from the DataRecordsets collection. Added in Visio 2007.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs before a DataRecordset object is deleted from the DataRecordsets collection. Adde" +
            "d in Visio 2007.")]
        public event ADXVisioBeforeDataRecordsetDelete_EventHandler BeforeDataRecordsetDelete;
        
        /// <summary>
        /// Occurs before firing of events is suspended. Added in Visio 2007.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs before firing of events is suspended. Added in Visio 2007.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXVisioBeforeSuspendEvents_EventHandler BeforeSuspendEvents;
        
        /// <summary>
        /// Occurs when a new callout relationship is added to the application. Added in Visio 2010.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs when a new callout relationship is added to the application. Added in Visio" +
            " 2010.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXVisioCalloutRelationshipAdded_EventHandler CalloutRelationshipAdded;
        
        /// <summary>
        /// Occurs when a callout relationship is deleted from the application. Added in Visio 2010.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs when a callout relationship is deleted from the application. Added in Visio 2010" +
            ".")]
        public event ADXVisioCalloutRelationshipDeleted_EventHandler CalloutRelationshipDeleted;
        
        /// <summary>
        /// Occurs when a new container relationship is added to the document. Added in Visio 2010.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs when a new container relationship is added to the document. Added in Visio " +
            "2010.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXVisioContainerRelationshipAdded_EventHandler ContainerRelationshipAdded;
        
        /// <summary>
        /// Occurs when a container relationship is deleted from the document. Added in Visio 2010.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs when a container relationship is deleted from the document. Added in Visio 2010." +
            "")]
        public event ADXVisioContainerRelationshipDeleted_EventHandler ContainerRelationshipDeleted;
        
        /// <summary>
        /// Occurs when a DataRecordset object is added to a DataRecordsets collection. Added in Visio 2010.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs when a DataRecordset object is added to a DataRecordsets collection. Added in Vis" +
            "io 2010.")]
        public event ADXVisioDataRecordsetAdded_EventHandler DataRecordsetAdded;
        
        /// <summary>
        /// Occurs when a data recordset changes as a result of being refreshed. Added in Visio 2010.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs when a data recordset changes as a result of being refreshed. Added in Visi" +
            "o 2010.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXVisioDataRecordsetChanged_EventHandler DataRecordsetChanged;
        
        /// <summary>
        /// Occurs after an event handler has returned True (cancel) to a QueryCancelGroup event. Added in Visio 2010.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs after an event handler has returned True (cancel) to a QueryCancelGroup event. Ad" +
            "ded in Visio 2010.")]
        public event ADXVisioGroupCanceled_EventHandler GroupCanceled;
        
        /// <summary>
        /// Occurs when a keyboard key is pressed. Added in Visio 2003.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs when a keyboard key is pressed. Added in Visio 2003.")]
        public event ADXVisioKeyDown_EventHandler KeyDown;
        
        /// <summary>
        /// Occurs when a keyboard key is pressed. Added in Visio 2003.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs when a keyboard key is pressed. Added in Visio 2003.")]
        public event ADXVisioKeyPress_EventHandler KeyPress;
        
        /// <summary>
        /// Occurs when a keyboard key is released. Added in Visio 2003.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs when a keyboard key is released. Added in Visio 2003.")]
        public event ADXVisioKeyUp_EventHandler KeyUp;
        
        /// <summary>
        /// Occurs when a mouse button is clicked. Added in Visio 2003.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs when a mouse button is clicked. Added in Visio 2003.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXVisioMouseDown_EventHandler MouseDown;
        
        /// <summary>
        /// Occurs when the mouse is moved. Added in Visio 2003.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Application")]
        [System.ComponentModel.Description("Occurs when the mouse is moved. Added in Visio 2003.")]
        public event ADXVisioMouseMove_EventHandler MouseMove;
        
        /// <summary>
        /// Occurs when a mouse button is clicked. Added in Visio 2003.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs when a mouse button is clicked. Added in Visio 2003.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXVisioMouseUp_EventHandler MouseUp;
        
        /// <summary>
        /// Occurs before the application groups a selection of shapes in response to a user action in the interface. If any event handler returns True, the operation is canceled.
        /// <p>Added in Visio 2007.</p>
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs before the application groups a selection of shapes in response to a user " +
            "action in the interface. If any event handler returns True, the operation is ca" +
            "nceled. Added in Visio 2007.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXVisioQueryCancelGroup_EventHandler QueryCancelGroup;
        
        /// <summary>
        /// Occurs before the application suspends events in response to client code. If any event handler returns True, the operation is canceled.
        /// <p>Added in Visio 2007.</p>
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs before the application suspends events in response to client code. If any e" +
            "vent handler returns True, the operation is canceled. Added in Visio 2007.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXVisioQueryCancelSuspendEvents_EventHandler QueryCancelSuspendEvents;
        
        /// <summary>
        /// Occurs when a rule set is validated. Added in Visio 2010.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs when a rule set is validated. Added in Visio 2010.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXVisioRuleSetValidated_EventHandler RuleSetValidated;
        
        /// <summary>
        /// Occurs after a data graphic is applied to or deleted from a shape. Added in Visio 2010.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after a data graphic is applied to or deleted from a shape. Added in Visio" +
            " 2010.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXVisioShapeDataGraphicChanged_EventHandler ShapeDataGraphicChanged;
        
        /// <summary>
        /// Occurs after a shape is linked to a data row. Added in Visio 2010.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after a shape is linked to a data row. Added in Visio 2010.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXVisioShapeLinkAdded_EventHandler ShapeLinkAdded;
        
        /// <summary>
        /// Occurs after the link between a shape and a data row is deleted. Added in Visio 2010.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("Occurs after the link between a shape and a data row is deleted. Added in Visio 2" +
            "010.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXVisioShapeLinkDeleted_EventHandler ShapeLinkDeleted;
        
        /// <summary>
        /// Occurs after an event handler has returned True (cancel) to a QueryCancelSuspendEvents event. Added in Visio 2007.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute(" Occurs after an event handler has returned True (cancel) to a QueryCancelSuspendE" +
            "vents event. Added in Visio 2007.")]
        [System.ComponentModel.CategoryAttribute("Application")]
        public event ADXVisioSuspendEventsCanceled_EventHandler SuspendEventsCanceled;

        /// <summary>
        /// Used when a designer or owner supplies a container. The instance adds itself to that
        /// container before building its own, so disposing the owner's container also disposes this
        /// component. A null container makes Add throw, and then InitializeComponent never runs.
        /// </summary>
        public ADXVisioAppEvents(System.ComponentModel.IContainer container) {
            container.Add(this);
            // Runs after registration, so the owner's container already holds this instance when
            // the inner container is created.
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        public ADXVisioAppEvents() {
            // Skips container registration, so nothing else disposes this instance automatically;
            // whoever creates it decides when it is released.
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Creates a new empty Container and stores it in components. Calling it a second time
        /// would replace the earlier container without disposing it, so both constructors call it
        /// only once.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
        
        /// <summary>
        /// Class name
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override string ClassName
        {
            // Returns a fixed label that does not depend on any instance state. Browsable(false)
            // keeps the property out of the designer's property grid, although code can still read
            // it.
            get
            {
                return "Microsoft Visio Events";
            }
        }

        /// <summary>
        /// Raises AppActivated with the host application object as payload. The guard, try, invoke
        /// and catch steps here recur in every plain notification method below; only the event and
        /// the payload name change.
        /// </summary>
        internal void DoAppActivated(object app)
        {
            // An event with no subscribers is null, so calling it would throw
            // NullReferenceException. Returning early also means the error path below is never
            // entered when nobody is listening.
            if (AppActivated != null)
            {
                // The try covers the whole multicast call. Handlers run in the order they
                // subscribed, and if one throws, the handlers after it are skipped for this
                // notification.
                try
                {
                    // The sender is always this component, not the host; the app argument reaches
                    // handlers exactly as the caller passed it, null included.
                    AppActivated(this, app);
                }
                catch (System.Exception E)
                {
                    // The caught exception is wrapped and handed to AddinModule.DoError together
                    // with this component as source, and is not rethrown. The method then returns
                    // normally to whoever raised the notification.
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises AppDeactivated with the app object, guarded and error-routed the same way as
        /// DoAppActivated. No state connects the two methods, so a caller may raise either one
        /// without the other.
        /// </summary>
        internal void DoAppDeactivated(object app)
        {
            if (AppDeactivated != null)
            {
                try
                {
                    AppDeactivated(this, app);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises AppObjActivated with the app object. It is separate from DoAppActivated, so a
        /// handler subscribed to one does not receive calls made through the other.
        /// </summary>
        internal void DoAppObjActivated(object app)
        {
            if (AppObjActivated != null)
            {
                try
                {
                    AppObjActivated(this, app);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises AppObjDeactivated with the app object. A handler that throws is reported through
        /// AddinModule.DoError, and any handlers subscribed after it are skipped for that call.
        /// </summary>
        internal void DoAppObjDeactivated(object app)
        {
            if (AppObjDeactivated != null)
            {
                try
                {
                    AppObjDeactivated(this, app);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises BeforeQuit with the app object. The delegate type returns nothing to the caller,
        /// so handlers cannot stop the quit through this method; the cancelable route is
        /// DoQueryCancelQuit.
        /// </summary>
        internal void DoBeforeQuit(object app)
        {
            if (BeforeQuit != null)
            {
                try
                {
                    BeforeQuit(this, app);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises BeforeModal with the app object. Exceptions stop at the catch, so the caller
        /// continues whether or not a handler fails.
        /// </summary>
        internal void DoBeforeModal(object app)
        {
            if (BeforeModal != null)
            {
                try
                {
                    BeforeModal(this, app);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises AfterModal with the app object. Nothing here checks that DoBeforeModal ran first;
        /// each call is handled on its own.
        /// </summary>
        internal void DoAfterModal(object app)
        {
            if (AfterModal != null)
            {
                try
                {
                    AfterModal(this, app);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises WindowOpened, passing the window object straight through as the handlers' second
        /// argument.
        /// </summary>
        internal void DoWindowOpened(object window)
        {
            if (WindowOpened != null)
            {
                try
                {
                    WindowOpened(this, window);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises SelectionChanged with the window whose selection changed. Handlers receive the
        /// window, not the selection, so they read the selection from it themselves.
        /// </summary>
        internal void DoSelectionChanged(object window)
        {
            if (SelectionChanged != null)
            {
                try
                {
                    SelectionChanged(this, window);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises BeforeWindowClosed with the window object. There is no cancel flag here; a
        /// handler that wants to block closing needs QueryCancelWindowClose instead.
        /// </summary>
        internal void DoBeforeWindowClosed(object window)
        {
            if (BeforeWindowClosed != null)
            {
                try
                {
                    BeforeWindowClosed(this, window);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises WindowActivated with the newly active window object, using the same null guard
        /// and error routing as the methods above.
        /// </summary>
        internal void DoWindowActivated(object window)
        {
            if (WindowActivated != null)
            {
                try
                {
                    WindowActivated(this, window);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises BeforeWindowSelDelete with the window object. The handler signature has no cancel
        /// flag, so handlers are notified but cannot stop the deletion through this call.
        /// </summary>
        internal void DoBeforeWindowSelDelete(object window)
        {
            if (BeforeWindowSelDelete != null)
            {
                try
                {
                    BeforeWindowSelDelete(this, window);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises BeforeWindowPageTurn with the window object; returning from the handlers does not
        /// feed anything back to the caller.
        /// </summary>
        internal void DoBeforeWindowPageTurn(object window)
        {
            if (BeforeWindowPageTurn != null)
            {
                try
                {
                    BeforeWindowPageTurn(this, window);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises WindowTurnedToPage with the window object. It is independent of
        /// DoBeforeWindowPageTurn; no flag or field links the two.
        /// </summary>
        internal void DoWindowTurnedToPage(object window)
        {
            if (WindowTurnedToPage != null)
            {
                try
                {
                    WindowTurnedToPage(this, window);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises DocumentOpened with the document object. If several handlers are attached and the
        /// first throws, the error is reported once and the rest do not run.
        /// </summary>
        internal void DoDocumentOpened(object doc)
        {
            if (DocumentOpened != null)
            {
                try
                {
                    DocumentOpened(this, doc);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises DocumentCreated with the document object as payload, passed on unchanged.
        /// </summary>
        internal void DoDocumentCreated(object doc)
        {
            if (DocumentCreated != null)
            {
                try
                {
                    DocumentCreated(this, doc);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises DocumentSaved with the document object. Handler failures are reported and
        /// swallowed, so the caller that signals a save never sees an exception from here.
        /// </summary>
        internal void DoDocumentSaved(object doc)
        {
            if (DocumentSaved != null)
            {
                try
                {
                    DocumentSaved(this, doc);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises DocumentSavedAs with the document object; subscribers to DocumentSaved are not
        /// called by this method.
        /// </summary>
        internal void DoDocumentSavedAs(object doc)
        {
            if (DocumentSavedAs != null)
            {
                try
                {
                    DocumentSavedAs(this, doc);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises DocumentChanged with the document object. It carries no detail of which property
        /// changed, so handlers must inspect the document themselves.
        /// </summary>
        internal void DoDocumentChanged(object doc)
        {
            if (DocumentChanged != null)
            {
                try
                {
                    DocumentChanged(this, doc);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises BeforeDocumentClose with the document object. It is notification-only; the
        /// cancelable route is DoQueryCancelDocumentClose.
        /// </summary>
        internal void DoBeforeDocumentClose(object doc)
        {
            if (BeforeDocumentClose != null)
            {
                try
                {
                    BeforeDocumentClose(this, doc);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises StyleAdded, forwarding the style object to every subscriber in subscription
        /// order.
        /// </summary>
        internal void DoStyleAdded(object style)
        {
            if (StyleAdded != null)
            {
                try
                {
                    StyleAdded(this, style);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises StyleChanged with the style object. The guard means no wrapping or error
        /// reporting happens when nobody has subscribed.
        /// </summary>
        internal void DoStyleChanged(object style)
        {
            if (StyleChanged != null)
            {
                try
                {
                    StyleChanged(this, style);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises BeforeStyleDelete with the style object. Handlers cannot veto here;
        /// DoQueryCancelStyleDelete is the method that returns a flag.
        /// </summary>
        internal void DoBeforeStyleDelete(object style)
        {
            if (BeforeStyleDelete != null)
            {
                try
                {
                    BeforeStyleDelete(this, style);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises MasterAdded with the master object as payload.
        /// </summary>
        internal void DoMasterAdded(object master)
        {
            if (MasterAdded != null)
            {
                try
                {
                    MasterAdded(this, master);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises MasterChanged with the master object, with the same swallow-and-report handling
        /// of handler exceptions.
        /// </summary>
        internal void DoMasterChanged(object master)
        {
            if (MasterChanged != null)
            {
                try
                {
                    MasterChanged(this, master);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises BeforeMasterDelete with the master object; it is notification-only, and vetoing
        /// goes through DoQueryCancelMasterDelete.
        /// </summary>
        internal void DoBeforeMasterDelete(object master)
        {
            if (BeforeMasterDelete != null)
            {
                try
                {
                    BeforeMasterDelete(this, master);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises PageAdded with the page object, passed through unchanged.
        /// </summary>
        internal void DoPageAdded(object page)
        {
            if (PageAdded != null)
            {
                try
                {
                    PageAdded(this, page);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises PageChanged with the page object. Handlers get no hint of which attribute changed
        /// and must compare state themselves if they need it.
        /// </summary>
        internal void DoPageChanged(object page)
        {
            if (PageChanged != null)
            {
                try
                {
                    PageChanged(this, page);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises BeforePageDelete with the page object; nothing flows back to the caller.
        /// </summary>
        internal void DoBeforePageDelete(object page)
        {
            if (BeforePageDelete != null)
            {
                try
                {
                    BeforePageDelete(this, page);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises ShapeAdded with the shape object. This method does no batching or filtering, so
        /// handlers run once for each call.
        /// </summary>
        internal void DoShapeAdded(object shape)
        {
            if (ShapeAdded != null)
            {
                try
                {
                    ShapeAdded(this, shape);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises BeforeSelectionDelete with the selection object. It has no cancel flag, unlike
        /// DoQueryCancelSelectionDelete.
        /// </summary>
        internal void DoBeforeSelectionDelete(object selection)
        {
            if (BeforeSelectionDelete != null)
            {
                try
                {
                    BeforeSelectionDelete(this, selection);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises ShapeChanged with the shape object, using the usual null guard and error routing.
        /// </summary>
        internal void DoShapeChanged(object shape)
        {
            if (ShapeChanged != null)
            {
                try
                {
                    ShapeChanged(this, shape);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises SelectionAdded with a selection object rather than a single shape, so handlers
        /// that expect a shape must read it out of the selection.
        /// </summary>
        internal void DoSelectionAdded(object selection)
        {
            if (SelectionAdded != null)
            {
                try
                {
                    SelectionAdded(this, selection);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises BeforeShapeDelete with the shape object as handlers' second argument.
        /// </summary>
        internal void DoBeforeShapeDelete(object shape)
        {
            if (BeforeShapeDelete != null)
            {
                try
                {
                    BeforeShapeDelete(this, shape);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises TextChanged with the shape whose text changed; the new text is not passed
        /// separately and must be read from the shape.
        /// </summary>
        internal void DoTextChanged(object shape)
        {
            if (TextChanged != null)
            {
                try
                {
                    TextChanged(this, shape);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises CellChanged with the cell object. If a handler is slow, it delays the caller,
        /// because the call is synchronous.
        /// </summary>
        internal void DoCellChanged(object cell)
        {
            if (CellChanged != null)
            {
                try
                {
                    CellChanged(this, cell);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises MarkerEvent with three values, the app object, the sequence number and the
        /// context string, all forwarded as received. The number stays a long, and a null context
        /// string reaches handlers as null.
        /// </summary>
        internal void DoMarkerEvent(object app, long sequenceNum, string contextString)
        {
            if (MarkerEvent != null)
            {
                try
                {
                    MarkerEvent(this, app, sequenceNum, contextString);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises NoEventsPending with the app object. Like every method here it runs handlers
        /// synchronously on the caller's thread.
        /// </summary>
        internal void DoNoEventsPending(object app)
        {
            if (NoEventsPending != null)
            {
                try
                {
                    NoEventsPending(this, app);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises VisioIsIdle with the app object. Because it can be raised often, the early return
        /// when nobody subscribes avoids any cost beyond the null check.
        /// </summary>
        internal void DoVisioIsIdle(object app)
        {
            if (VisioIsIdle != null)
            {
                try
                {
                    VisioIsIdle(this, app);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises MustFlushScopeBeginning with the app object; it does not track whether a matching
        /// end call follows.
        /// </summary>
        internal void DoMustFlushScopeBeginning(object app)
        {
            if (MustFlushScopeBeginning != null)
            {
                try
                {
                    MustFlushScopeBeginning(this, app);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises MustFlushScopeEnded with the app object. It keeps no count of open flush scopes,
        /// so an unmatched call is handled like any other.
        /// </summary>
        internal void DoMustFlushScopeEnded(object app)
        {
            if (MustFlushScopeEnded != null)
            {
                try
                {
                    MustFlushScopeEnded(this, app);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises RunModeEntered with the document object, passed on unchanged.
        /// </summary>
        internal void DoRunModeEntered(object doc)
        {
            if (RunModeEntered != null)
            {
                try
                {
                    RunModeEntered(this, doc);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises DesignModeEntered with the document object. Its handling is the same as
        /// DoRunModeEntered, and no field records which mode is current.
        /// </summary>
        internal void DoDesignModeEntered(object doc)
        {
            if (DesignModeEntered != null)
            {
                try
                {
                    DesignModeEntered(this, doc);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises BeforeDocumentSave with the document object; handlers cannot cancel the save
        /// through this signature.
        /// </summary>
        internal void DoBeforeDocumentSave(object doc)
        {
            if (BeforeDocumentSave != null)
            {
                try
                {
                    BeforeDocumentSave(this, doc);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises BeforeDocumentSaveAs with the document object; it is separate from
        /// DoBeforeDocumentSave, so each event has its own subscribers.
        /// </summary>
        internal void DoBeforeDocumentSaveAs(object doc)
        {
            if (BeforeDocumentSaveAs != null)
            {
                try
                {
                    BeforeDocumentSaveAs(this, doc);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises FormulaChanged with the cell object. The formula text is not passed separately;
        /// handlers read it from the cell.
        /// </summary>
        internal void DoFormulaChanged(object cell)
        {
            if (FormulaChanged != null)
            {
                try
                {
                    FormulaChanged(this, cell);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises ConnectionsAdded with the connects object, a collection-like payload that
        /// handlers must walk themselves.
        /// </summary>
        internal void DoConnectionsAdded(object connects)
        {
            if (ConnectionsAdded != null)
            {
                try
                {
                    ConnectionsAdded(this, connects);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises ConnectionsDeleted with the connects object, passed straight through, with
        /// handler errors reported rather than rethrown.
        /// </summary>
        internal void DoConnectionsDeleted(object connects)
        {
            if (ConnectionsDeleted != null)
            {
                try
                {
                    ConnectionsDeleted(this, connects);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises EnterScope with the app object, the scope ID and the description string, all
        /// forwarded unchanged. Nothing is stored, so pairing enter and exit calls by scope ID is
        /// left to handlers.
        /// </summary>
        internal void DoEnterScope(object app, long nScopeID, string bstrDescription)
        {
            if (EnterScope != null)
            {
                try
                {
                    EnterScope(this, app, nScopeID, bstrDescription);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises ExitScope with the app object, the same kind of scope ID and description, plus
        /// bErrOrCancelled. Handlers can match it to an earlier EnterScope call by comparing
        /// nScopeID.
        /// </summary>
        internal void DoExitScope(object app, long nScopeID, string bstrDescription, bool bErrOrCancelled)
        {
            if (ExitScope != null)
            {
                try
                {
                    ExitScope(this, app, nScopeID, bstrDescription, bErrOrCancelled);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Asks subscribers whether the quit should be cancelled and reports the answer through
        /// lpboolRet. The flag changes only if at least one handler is attached and none throws;
        /// otherwise the caller's own value stays as it was.
        /// </summary>
        internal void DoQueryCancelQuit(object app, ref bool lpboolRet)
        {
            if (QueryCancelQuit != null)
            {
                try
                {
                    // The args object is built from the app object and the incoming flag. It is
                    // created inside the try, so a failure while building it is reported the same
                    // way as a handler failure.
                    ADXHostBeforeActionEventArgs e = new ADXHostBeforeActionEventArgs(app, lpboolRet);
                    // All handlers share this one args object. Each can read and overwrite Cancel,
                    // so the value left by the last handler to run is the one that counts; a later
                    // handler can reset a true back to false.
                    QueryCancelQuit(this, e);
                    // Copying back happens only after every handler returns. If the flag came in
                    // false and a handler set Cancel to true and then threw, this line is skipped
                    // and lpboolRet stays false.
                    lpboolRet = e.Cancel;
                }
                catch (System.Exception E)
                {
                    // After an error the ref flag keeps the value it had on entry, because the
                    // copy-back above never ran.
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises QuitCanceled with the app object. This class does not call it from
        /// DoQueryCancelQuit; the two are raised separately by their callers.
        /// </summary>
        internal void DoQuitCanceled(object app)
        {
            if (QuitCanceled != null)
            {
                try
                {
                    QuitCanceled(this, app);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises WindowChanged with the window object. The new size or position is not passed
        /// separately and must be read from the window.
        /// </summary>
        internal void DoWindowChanged(object window)
        {
            if (WindowChanged != null)
            {
                try
                {
                    WindowChanged(this, window);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises ViewChanged with the window object, using the usual guard and error routing.
        /// </summary>
        internal void DoViewChanged(object window)
        {
            if (ViewChanged != null)
            {
                try
                {
                    ViewChanged(this, window);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Asks subscribers whether closing the window should be cancelled and writes e.Cancel back
        /// into lpboolRet. For example, a call with lpboolRet false and one handler that sets
        /// Cancel to true ends with lpboolRet true; with no handlers it stays false.
        /// </summary>
        internal void DoQueryCancelWindowClose(object window, ref bool lpboolRet)
        {
            if (QueryCancelWindowClose != null)
            {
                try
                {
                    // The window object and the current flag go into a fresh args object on every
                    // call, so no answer from a previous close request carries over.
                    ADXHostBeforeActionEventArgs e = new ADXHostBeforeActionEventArgs(window, lpboolRet);
                    QueryCancelWindowClose(this, e);
                    // This copy-back is the only place the caller's flag changes, and it is
                    // skipped if any handler throws.
                    lpboolRet = e.Cancel;
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises WindowCloseCanceled with the window object; it is notification-only, with no
        /// flag.
        /// </summary>
        internal void DoWindowCloseCanceled(object window)
        {
            if (WindowCloseCanceled != null)
            {
                try
                {
                    WindowCloseCanceled(this, window);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Runs the cancel query for closing a document. The document object and incoming flag go
        /// into the args, and e.Cancel comes back through lpboolRet only when every handler returns
        /// normally.
        /// </summary>
        internal void DoQueryCancelDocumentClose(object doc, ref bool lpboolRet)
        {
            if (QueryCancelDocumentClose != null)
            {
                try
                {
                    // A new args object per call keeps one request's answer from leaking into the
                    // next.
                    ADXHostBeforeActionEventArgs e = new ADXHostBeforeActionEventArgs(doc, lpboolRet);
                    QueryCancelDocumentClose(this, e);
                    // With two handlers where the first sets Cancel true and the second sets it
                    // false, lpboolRet ends false, because the last write wins.
                    lpboolRet = e.Cancel;
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises DocumentCloseCanceled with the document object. No state from
        /// DoQueryCancelDocumentClose is carried here.
        /// </summary>
        internal void DoDocumentCloseCanceled(object doc)
        {
            if (DocumentCloseCanceled != null)
            {
                try
                {
                    DocumentCloseCanceled(this, doc);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Runs the cancel query for deleting a style. It takes the style object and returns the
        /// handlers' final Cancel through lpboolRet, under the same rules as the other query
        /// methods.
        /// </summary>
        internal void DoQueryCancelStyleDelete(object style, ref bool lpboolRet)
        {
            if (QueryCancelStyleDelete != null)
            {
                try
                {
                    ADXHostBeforeActionEventArgs e = new ADXHostBeforeActionEventArgs(style, lpboolRet);
                    QueryCancelStyleDelete(this, e);
                    // If nobody subscribed, execution never reaches this line, and the caller's
                    // incoming value is the answer.
                    lpboolRet = e.Cancel;
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises StyleDeleteCanceled with the style object, notification-only.
        /// </summary>
        internal void DoStyleDeleteCanceled(object style)
        {
            if (StyleDeleteCanceled != null)
            {
                try
                {
                    StyleDeleteCanceled(this, style);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Runs the cancel query for deleting a master. The master object is wrapped with the
        /// incoming flag, and e.Cancel is copied back after the handlers run.
        /// </summary>
        internal void DoQueryCancelMasterDelete(object master, ref bool lpboolRet)
        {
            if (QueryCancelMasterDelete != null)
            {
                try
                {
                    ADXHostBeforeActionEventArgs e = new ADXHostBeforeActionEventArgs(master, lpboolRet);
                    QueryCancelMasterDelete(this, e);
                    // This line does not run when a handler throws, so the flag keeps its entry
                    // value in that case.
                    lpboolRet = e.Cancel;
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises MasterDeleteCanceled with the master object; no flag is returned.
        /// </summary>
        internal void DoMasterDeleteCanceled(object master)
        {
            if (MasterDeleteCanceled != null)
            {
                try
                {
                    MasterDeleteCanceled(this, master);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Runs the cancel query for deleting a page, using the page object. An exception from a
        /// handler leaves lpboolRet as it came in and is reported through AddinModule.DoError.
        /// </summary>
        internal void DoQueryCancelPageDelete(object page, ref bool lpboolRet)
        {
            if (QueryCancelPageDelete != null)
            {
                try
                {
                    ADXHostBeforeActionEventArgs e = new ADXHostBeforeActionEventArgs(page, lpboolRet);
                    QueryCancelPageDelete(this, e);
                    // The copy-back uses only Cancel; nothing else a handler changes on the args
                    // object reaches the caller.
                    lpboolRet = e.Cancel;
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises PageDeleteCanceled with the page object.
        /// </summary>
        internal void DoPageDeleteCanceled(object page)
        {
            if (PageDeleteCanceled != null)
            {
                try
                {
                    PageDeleteCanceled(this, page);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises ShapeParentChanged with the shape object. The old and new parents are not passed,
        /// so handlers must query the shape itself.
        /// </summary>
        internal void DoShapeParentChanged(object shape)
        {
            if (ShapeParentChanged != null)
            {
                try
                {
                    ShapeParentChanged(this, shape);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises BeforeShapeTextEdit with the shape object; the signature has no way to block the
        /// edit.
        /// </summary>
        internal void DoBeforeShapeTextEdit(object shape)
        {
            if (BeforeShapeTextEdit != null)
            {
                try
                {
                    BeforeShapeTextEdit(this, shape);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises ShapeExitedTextEdit with the shape object. No state ties it to an earlier
        /// DoBeforeShapeTextEdit call.
        /// </summary>
        internal void DoShapeExitedTextEdit(object shape)
        {
            if (ShapeExitedTextEdit != null)
            {
                try
                {
                    ShapeExitedTextEdit(this, shape);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Runs the cancel query for deleting a selection of shapes. The selection object and the
        /// incoming flag form the args, and the handlers' final Cancel is written back to
        /// lpboolRet.
        /// </summary>
        internal void DoQueryCancelSelectionDelete(object selection, ref bool lpboolRet)
        {
            if (QueryCancelSelectionDelete != null)
            {
                try
                {
                    ADXHostBeforeActionEventArgs e = new ADXHostBeforeActionEventArgs(selection, lpboolRet);
                    QueryCancelSelectionDelete(this, e);
                    // Reached only if every handler returned without throwing.
                    lpboolRet = e.Cancel;
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises SelectionDeleteCanceled with the selection object. Its delegate type has no flag,
        /// so nothing is returned to the caller.
        /// </summary>
        internal void DoSelectionDeleteCanceled(object selection)
        {
            if (SelectionDeleteCanceled != null)
            {
                try
                {
                    SelectionDeleteCanceled(this, selection);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Runs the cancel query for ungrouping, with the selection as payload. The answer flows
        /// back through lpboolRet, and the caller's value stays unchanged when nobody subscribed or
        /// a handler threw.
        /// </summary>
        internal void DoQueryCancelUngroup(object selection, ref bool lpboolRet)
        {
            if (QueryCancelUngroup != null)
            {
                try
                {
                    ADXHostBeforeActionEventArgs e = new ADXHostBeforeActionEventArgs(selection, lpboolRet);
                    QueryCancelUngroup(this, e);
                    // Whatever Cancel holds after the last handler becomes the caller's answer.
                    lpboolRet = e.Cancel;
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises UngroupCanceled with the selection object, notification-only.
        /// </summary>
        internal void DoUngroupCanceled(object selection)
        {
            if (UngroupCanceled != null)
            {
                try
                {
                    UngroupCanceled(this, selection);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Runs the cancel query for converting a selection to a group, using the same args type
        /// and copy-back as the other ADXHostBeforeAction methods.
        /// </summary>
        internal void DoQueryCancelConvertToGroup(object selection, ref bool lpboolRet)
        {
            if (QueryCancelConvertToGroup != null)
            {
                try
                {
                    ADXHostBeforeActionEventArgs e = new ADXHostBeforeActionEventArgs(selection, lpboolRet);
                    QueryCancelConvertToGroup(this, e);
                    // If the flag comes in true and no handler touches Cancel, the result depends
                    // on how the args constructor stores the incoming flag; this line just copies
                    // whatever Cancel holds.
                    lpboolRet = e.Cancel;
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises ConvertToGroupCanceled with the selection object.
        /// </summary>
        internal void DoConvertToGroupCanceled(object selection)
        {
            if (ConvertToGroupCanceled != null)
            {
                try
                {
                    ConvertToGroupCanceled(this, selection);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Asks subscribers whether the host should refuse an operating-system suspend request,
        /// with the app object as payload. Their final Cancel becomes lpboolRet; with no
        /// subscribers or a handler failure, the caller's flag stays as passed.
        /// </summary>
        internal void DoQueryCancelSuspend(object app, ref bool lpboolRet)
        {
            if (QueryCancelSuspend != null)
            {
                try
                {
                    ADXHostBeforeActionEventArgs e = new ADXHostBeforeActionEventArgs(app, lpboolRet);
                    QueryCancelSuspend(this, e);
                    // The ref parameter is written only here, after all handlers have run.
                    lpboolRet = e.Cancel;
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises SuspendCanceled with the app object; there is no flag to return.
        /// </summary>
        internal void DoSuspendCanceled(object app)
        {
            if (SuspendCanceled != null)
            {
                try
                {
                    SuspendCanceled(this, app);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises BeforeSuspend with the app object. Unlike DoQueryCancelSuspend it returns
        /// nothing, so handlers cannot refuse the suspend here.
        /// </summary>
        internal void DoBeforeSuspend(object app)
        {
            if (BeforeSuspend != null)
            {
                try
                {
                    BeforeSuspend(this, app);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises AfterResume with the app object. No flag or counter tracks whether
        /// DoBeforeSuspend was raised earlier.
        /// </summary>
        internal void DoAfterResume(object app)
        {
            if (AfterResume != null)
            {
                try
                {
                    AfterResume(this, app);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Passes a keystroke message object to subscribers through the same before-action args,
        /// and returns their Cancel through lpboolRet. The meaning of true for this message is up
        /// to the caller; this method only carries the flag.
        /// </summary>
        internal void DoOnKeystrokeMessageForAddon(object msg, ref bool lpboolRet)
        {
            if (OnKeystrokeMessageForAddon != null)
            {
                try
                {
                    ADXHostBeforeActionEventArgs e = new ADXHostBeforeActionEventArgs(msg, lpboolRet);
                    OnKeystrokeMessageForAddon(this, e);
                    // As elsewhere, a handler exception skips this copy, and the caller's flag
                    // keeps its entry value.
                    lpboolRet = e.Cancel;
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises AfterRemoveHiddenInformation with the document object, using its own delegate
        /// type but the same guard and error handling.
        /// </summary>
        internal void DoAfterRemoveHiddenInformation(object doc)
        {
            if (AfterRemoveHiddenInformation != null)
            {
                try
                {
                    AfterRemoveHiddenInformation(this, doc);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises AfterResumeEvents with the application object, forwarded unchanged.
        /// </summary>
        internal void DoAfterResumeEvents(object application)
        {
            if (AfterResumeEvents != null)
            {
                try
                {
                    AfterResumeEvents(this, application);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises BeforeDataRecordsetDelete with the data recordset object. Its delegate type gives
        /// no cancel flag back to the caller.
        /// </summary>
        internal void DoBeforeDataRecordsetDelete(object dataRecordset)
        {
            if (BeforeDataRecordsetDelete != null)
            {
                try
                {
                    BeforeDataRecordsetDelete(this, dataRecordset);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises BeforeSuspendEvents with the application object. It is separate from
        /// DoQueryCancelSuspendEvents, which is the method that returns a flag.
        /// </summary>
        internal void DoBeforeSuspendEvents(object application)
        {
            if (BeforeSuspendEvents != null)
            {
                try
                {
                    BeforeSuspendEvents(this, application);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises CalloutRelationshipAdded with a shape-pair object; handlers must take the two
        /// shapes out of it themselves.
        /// </summary>
        internal void DoCalloutRelationshipAdded(object shapePair)
        {
            if (CalloutRelationshipAdded != null)
            {
                try
                {
                    CalloutRelationshipAdded(this, shapePair);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises CalloutRelationshipDeleted with the shape-pair object, passed through unchanged.
        /// </summary>
        internal void DoCalloutRelationshipDeleted(object shapePair)
        {
            if (CalloutRelationshipDeleted != null)
            {
                try
                {
                    CalloutRelationshipDeleted(this, shapePair);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises ContainerRelationshipAdded with the shape-pair object as payload.
        /// </summary>
        internal void DoContainerRelationshipAdded(object shapePair)
        {
            if (ContainerRelationshipAdded != null)
            {
                try
                {
                    ContainerRelationshipAdded(this, shapePair);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises ContainerRelationshipDeleted with the shape-pair object; handler errors are
        /// reported and not rethrown.
        /// </summary>
        internal void DoContainerRelationshipDeleted(object shapePair)
        {
            if (ContainerRelationshipDeleted != null)
            {
                try
                {
                    ContainerRelationshipDeleted(this, shapePair);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises DataRecordsetAdded with the new data recordset object.
        /// </summary>
        internal void DoDataRecordsetAdded(object dataRecordset)
        {
            if (DataRecordsetAdded != null)
            {
                try
                {
                    DataRecordsetAdded(this, dataRecordset);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises DataRecordsetChanged with the change object the caller supplies, not with the
        /// recordset itself.
        /// </summary>
        internal void DoDataRecordsetChanged(object dataRecordsetChanged)
        {
            if (DataRecordsetChanged != null)
            {
                try
                {
                    DataRecordsetChanged(this, dataRecordsetChanged);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises GroupCanceled with the selection object; nothing in this class links it to
        /// DoQueryCancelGroup.
        /// </summary>
        internal void DoGroupCanceled(object selection)
        {
            if (GroupCanceled != null)
            {
                try
                {
                    GroupCanceled(this, selection);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises KeyDown and lets handlers suppress the host's default handling. The key code,
        /// key/button state and incoming cancelDefault go into a key args object, and the handlers'
        /// final CancelDefault is written back. With no subscribers, cancelDefault is left
        /// unchanged.
        /// </summary>
        internal void DoKeyDown(int keyCode, int keyButtonState, ref bool cancelDefault)
        {
            if (KeyDown != null)
            {
                try
                {
                    // The key code and state are passed as plain ints with no mapping, so handlers
                    // see the raw values the caller received.
                    ADXVisioKeyUpDownEventArgs e = new ADXVisioKeyUpDownEventArgs(keyCode, keyButtonState, cancelDefault);
                    KeyDown(this, e);
                    // Copy-back happens only after all handlers return; a throwing handler leaves
                    // cancelDefault at its entry value.
                    cancelDefault = e.CancelDefault;
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises KeyPress with the character code and incoming cancelDefault, and returns the
        /// handlers' CancelDefault. It uses its own args type, since it carries a single code and
        /// no key/button state.
        /// </summary>
        internal void DoKeyPress(int keyAscii, ref bool cancelDefault)
        {
            if (KeyPress != null)
            {
                try
                {
                    ADXVisioKeyPressEventArgs e = new ADXVisioKeyPressEventArgs(keyAscii, cancelDefault);
                    KeyPress(this, e);
                    // For example, entry false with a handler that sets CancelDefault true ends
                    // true; if that handler then throws, this line is skipped and the result stays
                    // false.
                    cancelDefault = e.CancelDefault;
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises KeyUp with the same args type and copy-back as DoKeyDown. The two share no state,
        /// so an unmatched up or down call is handled normally.
        /// </summary>
        internal void DoKeyUp(int keyCode, int keyButtonState, ref bool cancelDefault)
        {
            if (KeyUp != null)
            {
                try
                {
                    ADXVisioKeyUpDownEventArgs e = new ADXVisioKeyUpDownEventArgs(keyCode, keyButtonState, cancelDefault);
                    KeyUp(this, e);
                    cancelDefault = e.CancelDefault;
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises MouseDown with the button, key/button state and the x and y coordinates as
        /// doubles, all forwarded without conversion. The handlers' final CancelDefault becomes the
        /// caller's cancelDefault.
        /// </summary>
        internal void DoMouseDown(int button, int keyButtonState, double x, double y, ref bool cancelDefault)
        {
            if (MouseDown != null)
            {
                try
                {
                    ADXVisioMouseEventArgs e = new ADXVisioMouseEventArgs(button, keyButtonState, x, y, cancelDefault);
                    MouseDown(this, e);
                    // Written only when every handler returns normally; otherwise the caller's
                    // flag keeps its entry value.
                    cancelDefault = e.CancelDefault;
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises MouseMove with the same args shape as DoMouseDown. A new args object is allocated
        /// on each call that has subscribers, and the early return avoids that allocation when
        /// nobody listens.
        /// </summary>
        internal void DoMouseMove(int button, int keyButtonState, double x, double y, ref bool cancelDefault)
        {
            if (MouseMove != null)
            {
                try
                {
                    ADXVisioMouseEventArgs e = new ADXVisioMouseEventArgs(button, keyButtonState, x, y, cancelDefault);
                    MouseMove(this, e);
                    // The last handler's CancelDefault wins, because all of them share one args
                    // object.
                    cancelDefault = e.CancelDefault;
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises MouseUp with button, state, coordinates and the incoming cancelDefault, and
        /// returns the handlers' final CancelDefault under the same rules as the other mouse
        /// methods.
        /// </summary>
        internal void DoMouseUp(int button, int keyButtonState, double x, double y, ref bool cancelDefault)
        {
            if (MouseUp != null)
            {
                try
                {
                    ADXVisioMouseEventArgs e = new ADXVisioMouseEventArgs(button, keyButtonState, x, y, cancelDefault);
                    MouseUp(this, e);
                    cancelDefault = e.CancelDefault;
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Runs the cancel query for grouping a selection. Unlike the ADXHostBeforeAction methods,
        /// the args are built from the selection alone, so the incoming retValue is not handed to
        /// handlers.
        /// </summary>
        internal void DoQueryCancelGroup(object selection, ref bool retValue)
        {
            if (QueryCancelGroup != null)
            {
                try
                {
                    // Because retValue is not passed in, handlers see only whatever initial Cancel
                    // this args type sets, not the caller's value.
                    ADXVisioQueryCancelGroupEventArgs e = new ADXVisioQueryCancelGroupEventArgs(selection);
                    QueryCancelGroup(this, e);
                    // Once handlers have run, retValue is replaced by e.Cancel whatever it held on
                    // entry; with no subscribers or a handler failure, it keeps its entry value.
                    retValue = e.Cancel;
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Runs the cancel query before event suspension, with the app object as the only input to
        /// the args. The caller's retValue is overwritten by e.Cancel only on a clean run with
        /// subscribers.
        /// </summary>
        internal void DoQueryCancelSuspendEvents(object app, ref bool retValue)
        {
            if (QueryCancelSuspendEvents != null)
            {
                try
                {
                    ADXVisioQueryCancelSuspendEventsEventArgs e = new ADXVisioQueryCancelSuspendEventsEventArgs(app);
                    QueryCancelSuspendEvents(this, e);
                    // For example, entry true with one handler that leaves Cancel untouched gives
                    // the args type's initial Cancel, not true, because the incoming value never
                    // reached the args.
                    retValue = e.Cancel;
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises RuleSetValidated with the rule set object, passed on unchanged.
        /// </summary>
        internal void DoRuleSetValidated(object ruleSet)
        {
            if (RuleSetValidated != null)
            {
                try
                {
                    RuleSetValidated(this, ruleSet);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises ShapeDataGraphicChanged with the shape object. Whether a graphic was applied or
        /// removed is not passed separately.
        /// </summary>
        internal void DoShapeDataGraphicChanged(object shape)
        {
            if (ShapeDataGraphicChanged != null)
            {
                try
                {
                    ShapeDataGraphicChanged(this, shape);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises ShapeLinkAdded with the shape and two int IDs for the data recordset and data
        /// row. The IDs are forwarded as received, with no range check, so a zero or negative value
        /// reaches handlers as is.
        /// </summary>
        internal void DoShapeLinkAdded(object shape, int dataRecordsetID, int dataRowID)
        {
            if (ShapeLinkAdded != null)
            {
                try
                {
                    ShapeLinkAdded(this, shape, dataRecordsetID, dataRowID);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises ShapeLinkDeleted with the same three values as DoShapeLinkAdded. Nothing here
        /// records links, so pairing add and delete calls is left to handlers.
        /// </summary>
        internal void DoShapeLinkDeleted(object shape, int dataRecordsetID, int dataRowID)
        {
            if (ShapeLinkDeleted != null)
            {
                try
                {
                    ShapeLinkDeleted(this, shape, dataRecordsetID, dataRowID);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }

        /// <summary>
        /// Raises SuspendEventsCanceled with the app object. It is notification-only and shares no
        /// state with DoQueryCancelSuspendEvents.
        /// </summary>
        internal void DoSuspendEventsCanceled(object app)
        {
            if (SuspendEventsCanceled != null)
            {
                try
                {
                    SuspendEventsCanceled(this, app);
                }
                catch (System.Exception E)
                {
                    AddinModule.DoError(this, ADXExternalException.Wrap(E));
                }
            }
        }
    }
}
