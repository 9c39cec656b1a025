using System;
using System.Drawing;
using System.ComponentModel;
using System.Security.Permissions;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// Description of the ADXOutlookAppEvents class.
    /// <para>Handles all events raised by the Microsoft Outlook Application object.</para>
    /// </summary>
    /// <seealso cref="ObroVik.MSO.ADXBaseAppEvents"/>
    [ToolboxBitmap(typeof(ADXOutlookAppEvents), "Outlook.bmp")]
    [DesignTimeVisible(true)]
    [ComVisible(false)]
    [ToolboxItem(false)]
    public class ADXOutlookAppEvents : ADXBaseAppEvents
    {
        #region Event Handlers

		/// <summary>
		/// Occurs whenever an item is sent, either by the user through an Inspector (before the inspector is closed, but after the user clicks the Send button) or when the Send method is used in a program.
		/// </summary>
		[Category("Application"), Description("Occurs whenever an item is sent, either by the user through an Inspector (before the inspector is closed, but after the user clicks the Send button) or when the Send method is used in a program.")]
		public event ObroVik.MSO.ADXOlItemSend_EventHandler ItemSend;
        /// <summary>
        /// Occurs when one or more new e-mail messages are received in the Inbox.
        /// </summary>
        [Category("Application"), Description("Occurs when one or more new e-mail messages are received in the Inbox.")]
        public event System.EventHandler NewMail;
        /// <summary>
        /// Occurs immediately before a reminder is displayed.
        /// </summary>
        [Category("Application"), Description("Occurs immediately before a reminder is displayed.")]
        public event ObroVik.MSO.ADXOlItem_EventHandler Reminder;
		/// <summary>
		/// Occurs when Outlook updates its option page collection.
		/// </summary>
		[Category("Application"), Description("Occurs when Outlook updates its option page collection.")]
		public event ObroVik.MSO.ADXOlOptionPages_EventHandler OptionPagesAdd;
		/// <summary>
		/// Occurs before a new option page is added to the collection of Outlook option pages.
		/// </summary>
		[Category("Application"), Description("Occurs before a new option page is added to the collection of Outlook option pages.")]
		public event ObroVik.MSO.ADXOlBeforeOptionPageAdd_EventHandler BeforeOptionPageAdd;
        /// <summary>
        /// Occurs when Microsoft Outlook is starting, but after all add-in programs have been loaded.
        /// </summary>
        [Category("Application"), Description("Occurs when Microsoft Outlook is starting, but after all add-in programs have been loaded.")]
        public event System.EventHandler Startup;
        /// <summary>
        /// Occurs when Microsoft Outlook begins to close.
        /// </summary>
        [Category("Application"), Description("Occurs when Microsoft Outlook begins to close.")]
        public event System.EventHandler Quit;
		/// <summary>
		/// Occurs whenever a new inspector window is opened, either as a result of user action or through program code.
		/// </summary>
		[Category("Inspectors"), Description("Occurs whenever a new inspector window is opened, either as a result of user action or through program code.")]
		public event ObroVik.MSO.ADXOlInspector_EventHandler NewInspector;
		/// <summary>
		/// Occurs when an inspector becomes the active window, either as a result of user action or through program code.
		/// </summary>
		[Category("Inspector"), Description("Occurs when an inspector becomes the active window, either as a result of user action or through program code.")]
		public event ObroVik.MSO.ADXOlInspector_EventHandler InspectorActivate;
		/// <summary>
		/// Occurs before Add-in Express adds command bars to the active inspector. 
		/// </summary>
		[Category("Inspector"), Description("Occurs before Add-in Express adds command bars to the active inspector.")]
		public event ObroVik.MSO.ADXOlInspector_EventHandler InspectorAddCommandBars;
		/// <summary>
		/// Occurs when an inspector stops being the active window, either as a result of user action or through program code.
		/// </summary>
		[Category("Inspector"), Description("Occurs when an inspector stops being the active window, either as a result of user action or through program code.")]
		public event ObroVik.MSO.ADXOlInspector_EventHandler InspectorDeactivate;
		/// <summary>
		/// Occurs when the inspector associated with a Microsoft Outlook item is being closed. 
		/// </summary>
		[Category("Inspector"), Description("Occurs when the inspector associated with a Microsoft Outlook item is being closed.")]
		public event ObroVik.MSO.ADXOlInspector_EventHandler InspectorClose;
		/// <summary>
		/// Occurs whenever a new explorer window is opened, either as a result of user action or through program code.
		/// </summary>
		[Category("Explorers"), Description("Occurs whenever a new explorer window is opened, either as a result of user action or through program code.")]
		public event ObroVik.MSO.ADXOlExplorer_EventHandler NewExplorer;
		/// <summary>
		/// Occurs when an explorer becomes the active window, either as a result of user action or through program code.
		/// </summary>
		[Category("Explorer"), Description("Occurs when an explorer becomes the active window, either as a result of user action or through program code.")]
		public event ObroVik.MSO.ADXOlExplorer_EventHandler ExplorerActivate;
		/// <summary>
		/// Occurs before Add-in Express adds command bars to the active explorer.
		/// </summary>
		[Category("Explorer"), Description("Occurs before Add-in Express adds command bars to the active explorer.")]
		public event ObroVik.MSO.ADXOlExplorer_EventHandler ExplorerAddCommandBars;
		/// <summary>
		/// Occurs when the explorer goes to a new folder, either as a result of user action or through program code. 
		/// </summary>
		[Category("Explorer"), Description("Occurs when the explorer goes to a new folder, either as a result of user action or through program code.")]
		public event ObroVik.MSO.ADXOlExplorer_EventHandler ExplorerFolderSwitch;
		/// <summary>
		/// Occurs when when an explorer is being closed.
		/// </summary>
		[Category("Explorer"), Description("Occurs when when an explorer is being closed.")]
		public event ObroVik.MSO.ADXOlExplorer_EventHandler ExplorerClose;
		/// <summary>
		/// Occurs before the explorer goes to a new folder, either as a result of user action or through program code.
		/// </summary>
		[Category("Explorer"), Description("Occurs before the explorer goes to a new folder, either as a result of user action or through program code.")]
		public event ObroVik.MSO.ADXOlExplorerBeforeFolderSwitch_EventHandler ExplorerBeforeFolderSwitch;
		/// <summary>
		/// Occurs when the view in the explorer changes, either as a result of user action or through program code.
		/// </summary>
		[Category("Explorer"), Description("Occurs when the view in the explorer changes, either as a result of user action or through program code.")]
		public event ObroVik.MSO.ADXOlExplorer_EventHandler ExplorerViewSwitch;
		/// <summary>
		/// Occurs before the explorer changes to a new view, either as a result of user action or through program code.
		/// </summary>
		[Category("Explorer"), Description("Occurs before the explorer changes to a new view, either as a result of user action or through program code.")]
		public event ObroVik.MSO.ADXOlExplorerBeforeViewSwitch_EventHandler ExplorerBeforeViewSwitch;
		/// <summary>
		/// Occurs when an explorer stops being the active window, either as a result of user action or through program code.
		/// </summary>
		[Category("Explorer"), Description("Occurs when an explorer stops being the active window, either as a result of user action or through program code.")]
		public event ObroVik.MSO.ADXOlExplorer_EventHandler ExplorerDeactivate;
		/// <summary>
		/// Occurs when the user switches to a different item in a folder using the user interface (UI) or programmatically.
		/// </summary>
		[Category("Explorer"), Description("Occurs when the user switches to a different item in a folder using the user interface (UI) or programmatically.")]
		public event ObroVik.MSO.ADXOlExplorer_EventHandler ExplorerSelectionChange;
		/// <summary>
		/// Occurs when Outlook updates the option pages collections of folders. 
		/// </summary>
		[Category("Namespace"), Description("Occurs when Outlook updates the option pages collections of folders.")]
		public event ObroVik.MSO.ADXOlNamespaceOptionPages_EventHandler NamespaceOptionPagesAdd;
		/// <summary>
		/// Occurs before a new option page is added to the collection of Outlook option pages.
		/// </summary>
		[Category("Namespace"), Description("Occurs before a new option page is added to the collection of Outlook option pages.")]
		public event ObroVik.MSO.ADXOlNamespaceBeforeOptionPageAdd_EventHandler NamespaceBeforeOptionPageAdd;
		/// <summary>
		/// Occurs when Outlook updates its command bars. 
		/// </summary>
		[Category("Command Bars"), Description("Occurs when Outlook updates its command bars.")]
		public event System.EventHandler CommandBarsUpdate;
        /// <summary>
        /// Occurs when the AdvancedSearch method has completed. 
        /// </summary>
        [Category("Application"), Description("Occurs when the AdvancedSearch method has completed.")]
        public event ObroVik.MSO.ADXHostActiveObject_EventHandler AdvancedSearchComplete;
        /// <summary>
        /// Occurs when a specified Search object's Stop method has been executed.
        /// </summary>
        [Category("Application"), Description("Occurs when a specified Search object's Stop method has been executed.")]
        public event ObroVik.MSO.ADXHostActiveObject_EventHandler AdvancedSearchStopped;
        /// <summary>
        /// Occurs after the user has logged onto the system.
        /// </summary>
        [Category("Application"), Description("Occurs after the user has logged onto the system.")]
        public event System.EventHandler MAPILogonComplete;
        /// <summary>
        /// Occurs when an Explorer is maximized by the user. This event can be cancelled after it has started.
        /// </summary>
        [Category("Explorer"), Description("Occurs when an Explorer is maximized by the user. This event can be cancelled after it has started.")]
        public event ObroVik.MSO.ADXHostAction_EventHandler ExplorerBeforeMaximize;
        /// <summary>
        /// Occurs when the active Explorer is minimized by the user. This event can be cancelled after it has started.
        /// </summary>
        [Category("Explorer"), Description("Occurs when the active Explorer is minimized by the user. This event can be cancelled after it has started.")]
        public event ObroVik.MSO.ADXHostAction_EventHandler ExplorerBeforeMinimize;
        /// <summary>
        /// Occurs when the Explorer is moved by the user. This event can be cancelled after it has started.
        /// </summary>
        [Category("Explorer"), Description("Occurs when the Explorer is moved by the user. This event can be cancelled after it has started.")]
        public event ObroVik.MSO.ADXHostAction_EventHandler ExplorerBeforeMove;
		/// <summary>
		/// Occurs when the user sizes the current Explorer. This event can be cancelled after it has started.
		/// </summary>
		[Category("Explorer"), Description("Occurs when the user sizes the current Explorer. This event can be cancelled after it has started.")]
		public event ObroVik.MSO.ADXHostAction_EventHandler ExplorerBeforeSize;
        /// <summary>
        /// Occurs when an item is copied. This event can be cancelled after it has started.
        /// </summary>
        [Category("Explorer"), Description("Occurs when an item is copied. This event can be cancelled after it has started.")]
        public event ObroVik.MSO.ADXHostAction_EventHandler ExplorerBeforeItemCopy;
		/// <summary>
		/// Occurs when an item is cut from a folder. This method can be cancelled after it has started.
		/// </summary>
		[Category("Explorer"), Description("Occurs when an item is cut from a folder. This method can be cancelled after it has started.")]
		public event ObroVik.MSO.ADXHostAction_EventHandler ExplorerBeforeItemCut;
		/// <summary>
		/// Occurs when a Microsoft Outlook item is pasted. This event can be cancelled after it has started.
		/// </summary>
		[Category("Explorer"), Description("Occurs when a Microsoft Outlook item is pasted. This event can be cancelled after it has started.")]
		public event ObroVik.MSO.ADXOlExplorerBeforeItemPaste_EventHandler ExplorerBeforeItemPaste;
        /// <summary>
        /// Occurs when an Inspector is maximized by the user. This event can be cancelled after it has started.
        /// </summary>
        [Category("Inspector"), Description("Occurs when an Inspector is maximized by the user. This event can be cancelled after it has started.")]
        public event ObroVik.MSO.ADXHostAction_EventHandler InspectorBeforeMaximize;
        /// <summary>
        /// Occurs when the active Inspector is minimized by the user. This event can be cancelled after it has started.
        /// </summary>
        [Category("Inspector"), Description("Occurs when the active Inspector is minimized by the user. This event can be cancelled after it has started.")]
        public event ObroVik.MSO.ADXHostAction_EventHandler InspectorBeforeMinimize;
        /// <summary>
        /// Occurs when the Inspector is moved by the user. This event can be cancelled after it has started.
        /// </summary>
        [Category("Inspector"), Description("Occurs when the Inspector is moved by the user. This event can be cancelled after it has started.")]
        public event ObroVik.MSO.ADXHostAction_EventHandler InspectorBeforeMove;
        /// <summary>
        /// Occurs when the user sizes the current Inspector. This event can be cancelled after it has started.
        /// </summary>
        [Category("Inspector"), Description("Occurs when the user sizes the current Inspector. This event can be cancelled after it has started.")]
        public event ObroVik.MSO.ADXHostAction_EventHandler InspectorBeforeSize;
		/// <summary>
		/// Occurs when one or more new items are received in the Inbox.
		/// </summary>
		[Category("Application"), Description("Occurs when one or more new items are received in the Inbox.")]
		public event ObroVik.MSO.ADXOlNewMailEx_EventHandler NewMailEx;
		/// <summary>
		/// Occurs before the Reminder dialog box is displayed.
		/// </summary>
		[Category("Reminders"), Description("Occurs before the Reminder dialog box is displayed.")]
		public event ObroVik.MSO.ADXOlBeforeReminderShow_EventHandler BeforeReminderShow;
		/// <summary>
		/// Occurs after a reminder is added.
		/// </summary>
		[Category("Reminders"), Description("Occurs after a reminder is added.")]
		public event ObroVik.MSO.ADXOlReminder_EventHandler ReminderAdd;
		/// <summary>
		/// Occurs after a reminder has been modified.
		/// </summary>
		[Category("Reminders"), Description("Occurs after a reminder has been modified.")]
		public event ObroVik.MSO.ADXOlReminder_EventHandler ReminderChange;
		/// <summary>
		/// Occurs before the reminder is executed.
		/// </summary>
		[Category("Reminders"), Description("Occurs before the reminder is executed.")]
		public event ObroVik.MSO.ADXOlReminder_EventHandler ReminderFire;
		/// <summary>
		/// Occurs when a Reminder object has been removed from the collection.
		/// </summary>
		[Category("Reminders"), Description("Occurs when a Reminder object has been removed from the collection.")]
		public event System.EventHandler ReminderRemove;
		/// <summary>
		/// Occurs when a reminder is dismissed using the Snooze button.
		/// </summary>
		[Category("Reminders"), Description("Occurs when a reminder is dismissed using the Snooze button.")]
		public event ObroVik.MSO.ADXOlReminder_EventHandler Snooze;
        /// <summary>
        /// Occurs before a context menu is displayed for a collection of attachments (Outlook 2007).
        /// </summary>
		[Category("Application"), Description("Occurs before a context menu is displayed for a collection of attachments (Outlook 2007).")]
		public event ObroVik.MSO.ADXOlContextMenu_EventHandler AttachmentContextMenuDisplay;
		/// <summary>
		/// Occurs before a context menu is displayed for a folder (Outlook 2007).
		/// </summary>
		[Category("Application"), Description("Occurs before a context menu is displayed for a folder (Outlook 2007).")]
		public event ObroVik.MSO.ADXOlContextMenu_EventHandler FolderContextMenuDisplay;
		/// <summary>
		/// Occurs before a context menu is displayed for a store (Outlook 2007).
		/// </summary>
		[Category("Application"), Description("Occurs before a context menu is displayed for a store (Outlook 2007).")]
		public event ObroVik.MSO.ADXOlContextMenu_EventHandler StoreContextMenuDisplay;
		/// <summary>
		/// Occurs before a context menu is displayed for a shortcut (Outlook 2007).
		/// </summary>
		[Category("Application"), Description("Occurs before a context menu is displayed for a shortcut (Outlook 2007).")]
		public event ObroVik.MSO.ADXOlContextMenu_EventHandler ShortcutContextMenuDisplay;
		/// <summary>
		/// Occurs before a context menu is displayed for a view (Outlook 2007).
		/// </summary>
		[Category("Application"), Description("Occurs before a context menu is displayed for a view (Outlook 2007).")]
		public event ObroVik.MSO.ADXOlContextMenu_EventHandler ViewContextMenuDisplay;
		/// <summary>
		/// Occurs before a context menu is displayed for a collection of Outlook items (Outlook 2007).
		/// </summary>
		[Category("Application"), Description("Occurs before a context menu is displayed for a collection of Outlook items (Outlook 2007).")]
		public event ObroVik.MSO.ADXOlContextMenu_EventHandler ItemContextMenuDisplay;
        /// <summary>
        /// Occurs after a context menu is closed (Outlook 2007).
        /// </summary>
        [Category("Application"), Description("Occurs after a context menu is closed (Outlook 2007).")]
        public event ObroVik.MSO.ADXOlContextMenuClose_EventHandler ContextMenuClose;
		/// <summary>
		/// Occurs when an Outlook item is loaded into memory (Outlook 2007).
		/// </summary>
		[Category("Application"), Description("Occurs when an Outlook item is loaded into memory (Outlook 2007).")]
		public event ObroVik.MSO.ADXOlItem_EventHandler ItemLoad;
		/// <summary>
		/// Occurs before the Sharing dialog box is displayed for a selected Folder object (Outlook 2007).
		/// </summary>
		[Category("Application"), Description("Occurs before the Sharing dialog box is displayed for a selected Folder object (Outlook 2007).")]
		public event ObroVik.MSO.ADXOlBeforeFolderSharingDialog_EventHandler BeforeFolderSharingDialog;
		/// <summary>
		/// Occurs when the active form page changes, either programmatically or by user action, on an Inspector object (Outlook 2007).
		/// </summary>
		[Category("Inspector"), Description("Occurs when the active form page changes, either programmatically or by user action, on an Inspector object (Outlook 2007).")]
		public event ObroVik.MSO.ADXOlPageChange_EventHandler PageChange;
		/// <summary>
		/// Occurs after Outlook has finished accessing the auto-discovery service of an Exchange server and has the related information available in NameSpace.AutoDiscoverXml (Outlook 2007).
		/// </summary>
		[Category("Namespace"), Description("Occurs after Outlook has finished accessing the auto-discovery service of an Exchange server and has the related information available in NameSpace.AutoDiscoverXml (Outlook 2007).")]
		public event System.EventHandler AutoDiscoverComplete;
        /// <summary>
        /// Obtains appropriate storage for a form region based on the specified information.
        /// </summary>
        [Category("Form Regions"), Description("Obtains appropriate storage for a form region based on the specified information.")]
        public event ObroVik.MSO.ADXOlGetFormRegionStorage_EventHandler OnGetFormRegionStorage;
        /// <summary>
        /// Allows an add-in to update the user interface of a form region before it is displayed.
        /// </summary>
        [Category("Form Regions"), Description("Allows an add-in to update the user interface of a form region before it is displayed.")]
        public event ObroVik.MSO.ADXOlBeforeFormRegionShow_EventHandler OnBeforeFormRegionShow;
        /// <summary>
        /// Obtains the XML manifest for a form region.
        /// </summary>
        [Category("Form Regions"), Description("Obtains the XML manifest for a form region.")]
        public event ObroVik.MSO.ADXOlGetFormRegionManifest_EventHandler OnGetFormRegionManifest;
        /// <summary>
        /// Obtains an icon image that will be displayed for a particular type of icon for the form region.
        /// </summary>
        [Category("Form Regions"), Description("Obtains an icon image that will be displayed for a particular type of icon for the form region.")]
        public event ObroVik.MSO.ADXOlGetFormRegionIcon_EventHandler OnGetFormRegionIcon;
        /// <summary>
        /// Occurs when Microsoft Outlook encounters an error while synchronizing a user’s folders using the specified Send\Receive group.
        /// </summary>
        [Category("Sync Objects"), Description("Occurs when Microsoft Outlook encounters an error while synchronizing a user’s folders using the specified Send\\Receive group.")]
        public event ObroVik.MSO.ADXOlSyncObjectError_EventHandler SyncError;
        /// <summary>
        /// Occurs periodically while Microsoft Outlook is synchronizing a user’s folders using the specified Send\Receive group.
        /// </summary>
        [Category("Sync Objects"), Description("Occurs periodically while Microsoft Outlook is synchronizing a user’s folders using the specified Send\\Receive group.")]
        public event ObroVik.MSO.ADXOlSyncObjectProgress_EventHandler SyncProgress;
        /// <summary>
        /// Occurs immediately after Microsoft Outlook finishes synchronizing a user’s folders using the specified Send\Receive group.
        /// </summary>
        [Category("Sync Objects"), Description("Occurs immediately after Microsoft Outlook finishes synchronizing a user’s folders using the specified Send\\Receive group.")]
        public event ObroVik.MSO.ADXOlSyncObjectEnd_EventHandler SyncEnd;
        /// <summary>
        /// Occurs when Microsoft Outlook begins synchronizing a user’s folders using the specified Send\Receive group.
        /// </summary>
        [Category("Sync Objects"), Description("Occurs when Microsoft Outlook begins synchronizing a user’s folders using the specified Send\\Receive group.")]
        public event ObroVik.MSO.ADXOlSyncObjectStart_EventHandler SyncStart;
		/// <summary>
		/// Introduced in Outlook 2010. Occurs when the user selects a different or additional attachment in the active explorer programmatically or by interacting with the user interface.
		/// </summary>
		[Category("Explorer"), Description("Introduced in Outlook 2010. Occurs when the user selects a different or additional attachment in the active explorer programmatically or by interacting with the user interface.")]
		public event ObroVik.MSO.ADXOlAttachmentSelectionChange_EventHandler ExplorerAttachmentSelectionChange;
		/// <summary>
		/// Introduced in Outlook 2010. Occurs when the user selects a different or additional attachment of an item in the active inspector programmatically or by interacting with the user interface.
		/// </summary>
		[Category("Inspector"), Description("Introduced in Outlook 2010. Occurs when the user selects a different or additional attachment of an item in the active inspector programmatically or by interacting with the user interface.")]
		public event ObroVik.MSO.ADXOlAttachmentSelectionChange_EventHandler InspectorAttachmentSelectionChange;
        #endregion
        /// <summary>
        /// Used when the component is created without a designer container. In that case nothing
        /// adds it to a container, so its lifetime is up to whoever holds the reference.
        /// </summary>
        public ADXOutlookAppEvents() : base()
        {
            // Ensures components is created on this path too, so both constructors leave the same
            // state behind.
            InitializeComponent();
        }
        /// <summary>
        /// This is the designer constructor. The container must not be null: Add is called on it
        /// before InitializeComponent, so a null argument throws and leaves the component
        /// uninitialised. Once added, the container disposes this component together with its other
        /// members.
        /// </summary>
        public ADXOutlookAppEvents(System.ComponentModel.IContainer container) : base()
        {
            // Required for Windows.Forms Class Composition Designer support
            container.Add(this);
            // Runs after registration with the outer container, so the component is already owned
            // by it when its own inner container is created.
            InitializeComponent();
        }
        /// <summary>
        /// Creates the private container for child components. Both constructors call this, so
        /// components is never null after construction.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        private System.ComponentModel.Container components = null;
        #region Base Properties
        #region Overridden
        /// <summary>
        /// For internal use only.
        /// </summary>
		[Browsable(false)]
        public override string ClassName
        {
            // This is a fixed display name reported through the base class. It does not depend on
            // any instance state.
            get { return("Microsoft Outlook Events"); }
        }
        #endregion
        #endregion
        #region Raise internal events
        /// <summary>
        /// Raises ItemSend and hands the subscribers' cancel decision back through the ref
        /// parameter. With no handler attached, the method does nothing and cancel is returned
        /// unchanged.
        /// </summary>
        internal void DoItemSend(object item, ref bool cancel)
        {
            if (this.ItemSend != null)
            {
                try
                {
                    // The args are seeded with the incoming cancel value, and all subscribers
                    // share this one instance. With several handlers attached, the last one to set
                    // Cancel decides the result, and each handler sees what the earlier ones set.
                    ADXOlItemSendEventArgs ev = new ADXOlItemSendEventArgs(item, cancel);
                    this.ItemSend(this, ev);
                    // This copy-back only runs when every handler returned normally. If a handler
                    // throws, control skips to the catch and cancel keeps exactly the value the
                    // caller passed in.
                    cancel = ev.Cancel;
                    return;
                }
                catch (System.Exception ex)
                {
                    // The exception is wrapped, reported to the add-in module and swallowed, so it
                    // never propagates back to the caller of this method. A multicast delegate
                    // stops at the first handler that throws, so any handlers attached after it
                    // are not called for this notification.
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Raises NewMail with EventArgs.Empty. Nothing is returned, and the method does nothing
        /// when no handler is attached.
        /// </summary>
        internal void DoNewMail()
        {
            if (this.NewMail != null)
            {
                try
                {
                    this.NewMail(this, System.EventArgs.Empty);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// The item is passed to handlers as received, with no null or type check in this method.
        /// </summary>
        internal void DoReminder(object item)
        {
            if (this.Reminder != null)
            {
                try
                {
                    this.Reminder(this, item);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// The pages object is forwarded unchanged. This method neither inspects it nor returns
        /// anything to the caller.
        /// </summary>
        internal void DoOptionPagesAdd(object pages)
        {
            if (this.OptionPagesAdd != null)
            {
                try
                {
                    this.OptionPagesAdd(this, pages);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// A throwing Startup handler is reported through the add-in module instead of being
        /// rethrown, so the error does not reach the caller of this method.
        /// </summary>
        internal void DoStartup()
        {
            if (this.Startup != null)
            {
                try
                {
                    this.Startup(this, System.EventArgs.Empty);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// As with Startup, handler errors here are reported and not rethrown to the caller.
        /// </summary>
        internal void DoQuit()
        {
            if (this.Quit != null)
            {
                try
                {
                    this.Quit(this, System.EventArgs.Empty);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// The inspector and folderName are forwarded unchanged. An empty or null folderName
        /// reaches the handlers as is.
        /// </summary>
        internal void DoNewInspector(object inspector, string folderName)
        {
            if (this.NewInspector != null)
            {
                try
                {
                    this.NewInspector(this, inspector, folderName);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Same forwarding as DoNewInspector. There is no return value and no cancel flag.
        /// </summary>
        internal void DoInspectorActivate(object inspector, string folderName)
        {
            if (this.InspectorActivate != null)
            {
                try
                {
                    this.InspectorActivate(this, inspector, folderName);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// The inspector and folder name are passed through. Nothing the handlers do is read back
        /// here.
        /// </summary>
        internal void DoInspectorAddCommandBars(object inspector, string folderName)
        {
            if (this.InspectorAddCommandBars != null)
            {
                try
                {
                    this.InspectorAddCommandBars(this, inspector, folderName);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Forwards the deactivated inspector and its folder name unchanged.
        /// </summary>
        internal void DoInspectorDeactivate(object inspector, string folderName)
        {
            if (this.InspectorDeactivate != null)
            {
                try
                {
                    this.InspectorDeactivate(this, inspector, folderName);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Raised while the inspector closes. Handlers receive the inspector and folder name, and
        /// their errors are reported rather than rethrown.
        /// </summary>
        internal void DoInspectorClose(object inspector, string folderName, int itemClass)
        {
            if (this.InspectorClose != null)
            {
                try
                {
                    this.InspectorClose(this, inspector, folderName);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Forwards the new explorer object as received.
        /// </summary>
        internal void DoNewExplorer(object explorer)
        {
            if (this.NewExplorer != null)
            {
                try
                {
                    this.NewExplorer(this, explorer);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// The explorer is passed through unchanged. There is nothing to return.
        /// </summary>
        internal void DoExplorerActivate(object explorer)
        {
            if (this.ExplorerActivate != null)
            {
                try
                {
                    this.ExplorerActivate(this, explorer);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Forwards the explorer before command bars are added. Handler results are not read back.
        /// </summary>
        internal void DoExplorerAddCommandBars(object explorer)
        {
            if (this.ExplorerAddCommandBars != null)
            {
                try
                {
                    this.ExplorerAddCommandBars(this, explorer);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Raised after the switch has happened, so there is no cancel flag here. Compare
        /// DoExplorerBeforeFolderSwitch.
        /// </summary>
        internal void DoExplorerFolderSwitch(object explorer)
        {
            if (this.ExplorerFolderSwitch != null)
            {
                try
                {
                    this.ExplorerFolderSwitch(this, explorer);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Forwards the closing explorer. Handler errors are reported and not rethrown.
        /// </summary>
        internal void DoExplorerClose(object explorer)
        {
            if (this.ExplorerClose != null)
            {
                try
                {
                    this.ExplorerClose(this, explorer);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// The args carry the explorer, the target folder and the incoming cancel flag. The
        /// subscribers' decision is copied back only after a normal return.
        /// </summary>
        internal void DoExplorerBeforeFolderSwitch(object explorer, object newFolder, ref bool cancel)
        {
            if (this.ExplorerBeforeFolderSwitch != null)
            {
                try
                {
                    ADXOlExplorerBeforeFolderSwitchEventArgs ev =
                        new ADXOlExplorerBeforeFolderSwitchEventArgs(explorer, newFolder, cancel);
                    this.ExplorerBeforeFolderSwitch(this, ev);
                    // Skipped when a handler throws, so the caller's cancel value survives a
                    // failing handler.
                    cancel = ev.Cancel;
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Raised after the view change, so unlike DoExplorerBeforeViewSwitch there is no cancel
        /// flag.
        /// </summary>
        internal void DoExplorerViewSwitch(object explorer)
        {
            if (this.ExplorerViewSwitch != null)
            {
                try
                {
                    this.ExplorerViewSwitch(this, explorer);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Same cancel contract as DoExplorerBeforeFolderSwitch, with the target view in place of
        /// the folder.
        /// </summary>
        internal void DoExplorerBeforeViewSwitch(object explorer, object newView, ref bool cancel)
        {
            if (this.ExplorerBeforeViewSwitch != null)
            {
                try
                {
                    ADXOlExplorerBeforeViewSwitchEventArgs ev =
                        new ADXOlExplorerBeforeViewSwitchEventArgs(explorer, newView, cancel);
                    this.ExplorerBeforeViewSwitch(this, ev);
                    // Written back only on a normal return. On error, cancel keeps its incoming
                    // value.
                    cancel = ev.Cancel;
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Forwards the explorer that lost activation, unchanged.
        /// </summary>
        internal void DoExplorerDeactivate(object explorer)
        {
            if (this.ExplorerDeactivate != null)
            {
                try
                {
                    this.ExplorerDeactivate(this, explorer);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Forwards only the explorer. Handlers read the new selection from it themselves.
        /// </summary>
        internal void DoExplorerSelectionChange(object explorer)
        {
            if (this.ExplorerSelectionChange != null)
            {
                try
                {
                    this.ExplorerSelectionChange(this, explorer);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Forwards pages and folder as two separate handler arguments, with no args object and no
        /// result.
        /// </summary>
        internal void DoNamespaceOptionPagesAdd(object pages, object folder)
        {
            if (this.NamespaceOptionPagesAdd != null)
            {
                try
                {
                    this.NamespaceOptionPagesAdd(this, pages, folder);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Raised with EventArgs.Empty. Handler errors are reported, not rethrown.
        /// </summary>
        internal void DoCommandBarsUpdate()
        {
            if (this.CommandBarsUpdate != null)
            {
                try
                {
                    this.CommandBarsUpdate(this, System.EventArgs.Empty);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// The search object is forwarded as received.
        /// </summary>
        internal void DoAdvancedSearchComplete(object searchObj)
        {
            if (this.AdvancedSearchComplete != null)
            {
                try
                {
                    this.AdvancedSearchComplete(this, searchObj);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Same forwarding as DoAdvancedSearchComplete, for the stopped case.
        /// </summary>
        internal void DoAdvancedSearchStopped(object searchObj)
        {
            if (this.AdvancedSearchStopped != null)
            {
                try
                {
                    this.AdvancedSearchStopped(this, searchObj);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Raised with EventArgs.Empty, with no data and no return value.
        /// </summary>
        internal void DoMAPILogonComplete()
        {
            if (this.MAPILogonComplete != null)
            {
                try
                {
                    this.MAPILogonComplete(this, System.EventArgs.Empty);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// ADXHostActionEventArgs carries only the cancel flag, not the window. The incoming value
        /// seeds it, and the result is copied back only after a normal return.
        /// </summary>
        internal void DoExplorerBeforeMaximize(ref bool cancel)
        {
            if (this.ExplorerBeforeMaximize != null)
            {
                try
                {
                    ADXHostActionEventArgs ev = new ADXHostActionEventArgs(cancel);
                    this.ExplorerBeforeMaximize(this, ev);
                    cancel = ev.Cancel;
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Same cancel contract as DoExplorerBeforeMaximize.
        /// </summary>
        internal void DoExplorerBeforeMinimize(ref bool cancel)
        {
            if (this.ExplorerBeforeMinimize != null)
            {
                try
                {
                    ADXHostActionEventArgs ev = new ADXHostActionEventArgs(cancel);
                    this.ExplorerBeforeMinimize(this, ev);
                    cancel = ev.Cancel;
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Same cancel contract. A throwing handler leaves cancel as the caller passed it.
        /// </summary>
        internal void DoExplorerBeforeMove(ref bool cancel)
        {
            if (this.ExplorerBeforeMove != null)
            {
                try
                {
                    ADXHostActionEventArgs ev = new ADXHostActionEventArgs(cancel);
                    this.ExplorerBeforeMove(this, ev);
                    cancel = ev.Cancel;
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Same cancel contract as the other explorer window actions.
        /// </summary>
        internal void DoExplorerBeforeSize(ref bool cancel)
        {
            if (this.ExplorerBeforeSize != null)
            {
                try
                {
                    ADXHostActionEventArgs ev = new ADXHostActionEventArgs(cancel);
                    this.ExplorerBeforeSize(this, ev);
                    cancel = ev.Cancel;
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// The args hold only the cancel flag, not the item being copied.
        /// </summary>
        internal void DoExplorerBeforeItemCopy(ref bool cancel)
        {
            if (this.ExplorerBeforeItemCopy != null)
            {
                try
                {
                    ADXHostActionEventArgs ev = new ADXHostActionEventArgs(cancel);
                    this.ExplorerBeforeItemCopy(this, ev);
                    cancel = ev.Cancel;
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Same cancel-only args as DoExplorerBeforeItemCopy.
        /// </summary>
        internal void DoExplorerBeforeItemCut(ref bool cancel)
        {
            if (this.ExplorerBeforeItemCut != null)
            {
                try
                {
                    ADXHostActionEventArgs ev = new ADXHostActionEventArgs(cancel);
                    this.ExplorerBeforeItemCut(this, ev);
                    cancel = ev.Cancel;
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// The args carry the clipboard content, the target folder and the incoming cancel flag.
        /// The result is copied back only after a normal return.
        /// </summary>
        internal void DoExplorerBeforeItemPaste(object clipboardContent, object folder, ref bool cancel)
        {
            if (this.ExplorerBeforeItemPaste != null)
            {
                try
                {
                    ADXOlExplorerBeforeItemPasteEventArgs ev =
                        new ADXOlExplorerBeforeItemPasteEventArgs(clipboardContent, folder, cancel);
                    this.ExplorerBeforeItemPaste(this, ev);
                    cancel = ev.Cancel;
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Inspector counterpart of DoExplorerBeforeMaximize, with the same cancel-only args and
        /// copy-back rule.
        /// </summary>
        internal void DoInspectorBeforeMaximize(ref bool cancel)
        {
            if (this.InspectorBeforeMaximize != null)
            {
                try
                {
                    ADXHostActionEventArgs ev = new ADXHostActionEventArgs(cancel);
                    this.InspectorBeforeMaximize(this, ev);
                    cancel = ev.Cancel;
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Same cancel contract as DoInspectorBeforeMaximize.
        /// </summary>
        internal void DoInspectorBeforeMinimize(ref bool cancel)
        {
            if (this.InspectorBeforeMinimize != null)
            {
                try
                {
                    ADXHostActionEventArgs ev = new ADXHostActionEventArgs(cancel);
                    this.InspectorBeforeMinimize(this, ev);
                    cancel = ev.Cancel;
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Same cancel contract. An error leaves cancel unchanged.
        /// </summary>
        internal void DoInspectorBeforeMove(ref bool cancel)
        {
            if (this.InspectorBeforeMove != null)
            {
                try
                {
                    ADXHostActionEventArgs ev = new ADXHostActionEventArgs(cancel);
                    this.InspectorBeforeMove(this, ev);
                    cancel = ev.Cancel;
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Same cancel contract as the other inspector window actions.
        /// </summary>
        internal void DoInspectorBeforeSize(ref bool cancel)
        {
            if (this.InspectorBeforeSize != null)
            {
                try
                {
                    ADXHostActionEventArgs ev = new ADXHostActionEventArgs(cancel);
                    this.InspectorBeforeSize(this, ev);
                    cancel = ev.Cancel;
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// entryIDCollection is forwarded as the single raw string. It is not split or validated
        /// here.
        /// </summary>
        internal void DoNewMailEx(string entryIDCollection)
        {
            if (this.NewMailEx != null)
            {
                try
                {
                    this.NewMailEx(this, entryIDCollection);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        internal void DoBeforeReminderShow(ref bool cancel)
        {
            if (this.BeforeReminderShow != null)
            {
                try
                {
                    ADXCancelEventArgs ev = new ADXCancelEventArgs();
                    this.BeforeReminderShow(this, ev);
                    cancel = ev.Cancel;
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// The reminder object is forwarded as received.
        /// </summary>
        internal void DoReminderAdd(object reminderObj)
        {
            if (this.ReminderAdd != null)
            {
                try
                {
                    this.ReminderAdd(this, reminderObj);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Forwards the changed reminder unchanged.
        /// </summary>
        internal void DoReminderChange(object reminderObj)
        {
            if (this.ReminderChange != null)
            {
                try
                {
                    this.ReminderChange(this, reminderObj);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Forwards the reminder about to fire. Nothing is read back.
        /// </summary>
        internal void DoReminderFire(object reminderObj)
        {
            if (this.ReminderFire != null)
            {
                try
                {
                    this.ReminderFire(this, reminderObj);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Raised with EventArgs.Empty, so handlers are not told which reminder was removed.
        /// </summary>
        internal void DoReminderRemove()
        {
            if (this.ReminderRemove != null)
            {
                try
                {
                    this.ReminderRemove(this, System.EventArgs.Empty);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Forwards the snoozed reminder unchanged.
        /// </summary>
        internal void DoSnooze(object reminderObj)
        {
            if (this.Snooze != null)
            {
                try
                {
                    this.Snooze(this, reminderObj);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Only fp and cancel go into the args. folder is passed as a separate handler argument.
        /// Cancel follows the same seed-and-copy-back rule as the other cancellable events.
        /// </summary>
        internal void DoNamespaceBeforeOptionPageAdd(ObroVik.MSO.ADXOlFolderPage fp, object folder, ref bool cancel)
        {
            if (this.NamespaceBeforeOptionPageAdd != null)
            {
                try
                {
                    ObroVik.MSO.ADXOptionPageAddEventArgs ev = new ObroVik.MSO.ADXOptionPageAddEventArgs(fp, cancel);
                    this.NamespaceBeforeOptionPageAdd(this, folder, ev);
                    cancel = ev.Cancel;
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Uses the same args type as DoNamespaceBeforeOptionPageAdd but has no folder argument.
        /// cancel is copied back only after a normal return.
        /// </summary>
        internal void DoBeforeOptionPageAdd(ObroVik.MSO.ADXOlFolderPage page, ref bool cancel)
        {
            if (this.BeforeOptionPageAdd != null)
            {
                try
                {
                    ObroVik.MSO.ADXOptionPageAddEventArgs ev = new ObroVik.MSO.ADXOptionPageAddEventArgs(page, cancel);
                    this.BeforeOptionPageAdd(this, ev);
                    cancel = ev.Cancel;
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Forwards the command bar and the attachment selection. There is no return value.
        /// </summary>
        internal void DoAttachmentContextMenuDisplay(object commandBar, object attachmentSelection)
        {
            if (this.AttachmentContextMenuDisplay != null)
            {
                try
                {
                    this.AttachmentContextMenuDisplay(this, commandBar, attachmentSelection);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Same shape as DoAttachmentContextMenuDisplay, with the folder as the second argument.
        /// </summary>
        internal void DoFolderContextMenuDisplay(object commandBar, object folder)
        {
            if (this.FolderContextMenuDisplay != null)
            {
                try
                {
                    this.FolderContextMenuDisplay(this, commandBar, folder);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Same shape, with the store as the second argument.
        /// </summary>
        internal void DoStoreContextMenuDisplay(object commandBar, object store)
        {
            if (this.StoreContextMenuDisplay != null)
            {
                try
                {
                    this.StoreContextMenuDisplay(this, commandBar, store);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Same shape, with the shortcut as the second argument.
        /// </summary>
        internal void DoShortcutContextMenuDisplay(object commandBar, object shortcut)
        {
            if (this.ShortcutContextMenuDisplay != null)
            {
                try
                {
                    this.ShortcutContextMenuDisplay(this, commandBar, shortcut);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Same shape, with the view as the second argument.
        /// </summary>
        internal void DoViewContextMenuDisplay(object commandBar, object view)
        {
            if (this.ViewContextMenuDisplay != null)
            {
                try
                {
                    this.ViewContextMenuDisplay(this, commandBar, view);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Same shape, with the item selection as the second argument.
        /// </summary>
        internal void DoItemContextMenuDisplay(object commandBar, object selection)
        {
            if (this.ItemContextMenuDisplay != null)
            {
                try
                {
                    this.ItemContextMenuDisplay(this, commandBar, selection);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// contextMenu is forwarded unchanged. Nothing is returned.
        /// </summary>
        internal void DoContextMenuClose(ObroVik.MSO.ADXOlContextMenu contextMenu)
        {
            if (this.ContextMenuClose != null)
            {
                try
                {
                    this.ContextMenuClose(this, contextMenu);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// The loaded item is forwarded with no null or type check here.
        /// </summary>
        internal void DoItemLoad(object item)
        {
            if (this.ItemLoad != null)
            {
                try
                {
                    this.ItemLoad(this, item);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// The args carry the folder and the incoming cancel flag. The result is copied back only
        /// after a normal return.
        /// </summary>
        internal void DoBeforeFolderSharingDialog(object folderToShare, ref bool cancel)
        {
            if (this.BeforeFolderSharingDialog != null)
            {
                try
                {
                    ObroVik.MSO.ADXOlBeforeFolderSharingDialogEventArgs ev =
                        new ObroVik.MSO.ADXOlBeforeFolderSharingDialogEventArgs(folderToShare, cancel);
                    this.BeforeFolderSharingDialog(this, ev);
                    cancel = ev.Cancel;
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// activePageName is both input and output. Handlers see the current name in the args and
        /// may replace it. If a handler changes ActivePageName, the caller's variable holds the new
        /// name after this call. With no handler, or when a handler throws, the caller's string is
        /// left as it was.
        /// </summary>
        internal void DoPageChange(ref string activePageName)
        {
            if (this.PageChange != null)
            {
                try
                {
                    ObroVik.MSO.ADXOlPageChangeEventArgs ev =
                        new ObroVik.MSO.ADXOlPageChangeEventArgs(activePageName);
                    this.PageChange(this, ev);
                    // Assigned only after all handlers return normally, so a partly run invocation
                    // list never writes back a value.
                    activePageName = ev.ActivePageName;
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Raised with EventArgs.Empty. Handlers read any result data from elsewhere.
        /// </summary>
        internal void DoAutoDiscoverComplete()
        {
            if (this.AutoDiscoverComplete != null)
            {
                try
                {
                    this.AutoDiscoverComplete(this, System.EventArgs.Empty);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Asks subscribers for form-region storage and returns whatever they left in ev.Region.
        /// That may be null if no handler set it. The method also returns null when nothing is
        /// attached or a handler throws, so callers must treat null as "no storage supplied".
        /// </summary>
        internal object DoGetFormRegionStorage(string formRegionName, object item, int lcid,
            ObroVik.MSO.ADXOlFormRegionMode formRegionMode, ObroVik.MSO.ADXOlFormRegionSize formRegionSize)
        {
            if (this.OnGetFormRegionStorage != null)
            {
                try
                {
                    ObroVik.MSO.ADXOlGetFormRegionStorageEventArgs ev = new ObroVik.MSO.ADXOlGetFormRegionStorageEventArgs(formRegionName, item, lcid, formRegionMode, formRegionSize);
                    this.OnGetFormRegionStorage(this, ev);
                    // The value is returned from inside the try, so a result is only produced when
                    // the whole invocation list completed.
                    return ev.Region;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
            // Reached both when no handler is attached and after a handler error has been
            // reported.
            return null;
        }
        /// <summary>
        /// Forwards the form region object. Nothing the handlers set is read back.
        /// </summary>
        internal void DoBeforeFormRegionShow(object formRegion)
        {
            if (this.OnBeforeFormRegionShow != null)
            {
                try
                {
                    this.OnBeforeFormRegionShow(this, formRegion);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Same contract as DoGetFormRegionStorage: it returns ev.Manifest as left by the handlers,
        /// and null when there are no handlers or one of them throws.
        /// </summary>
        internal object DoGetFormRegionManifest(string formRegionName, int lcid)
        {
            if (this.OnGetFormRegionManifest != null)
            {
                try
                {
                    ObroVik.MSO.ADXOlGetFormRegionManifestEventArgs ev = new ObroVik.MSO.ADXOlGetFormRegionManifestEventArgs(formRegionName, lcid);
                    this.OnGetFormRegionManifest(this, ev);
                    // Whatever object the handlers stored is returned as is. Its type and content
                    // are not checked here.
                    return ev.Manifest;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
            // Covers both the no-subscriber path and the error path.
            return null;
        }
        /// <summary>
        /// Returns ev.IconObj as set by the handlers for the requested icon kind. It returns null
        /// when there is no handler, when no handler set it, or when a handler throws.
        /// </summary>
        internal object DoGetFormRegionIcon(string formRegionName, int lcid,
            ObroVik.MSO.ADXOlFormRegionIcon icon)
        {
            if (this.OnGetFormRegionIcon != null)
            {
                try
                {
                    ObroVik.MSO.ADXOlGetFormRegionIconEventArgs ev = new ObroVik.MSO.ADXOlGetFormRegionIconEventArgs(formRegionName, lcid, icon);
                    this.OnGetFormRegionIcon(this, ev);
                    // The icon object is passed back untouched. Any conversion the caller needs
                    // happens elsewhere.
                    return ev.IconObj;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
            // Shared exit for the no-subscriber and error cases.
            return null;
        }
        /// <summary>
        /// code and description are forwarded as received and are not interpreted in this method.
        /// </summary>
        internal void DoSyncError(object syncObject, int code, string description)
        {
            if (this.SyncError != null)
            {
                try
                {
                    this.SyncError(this, syncObject, code, description);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// value and max are forwarded exactly as received. Nothing here checks that value is at
        /// most max or that max is above zero. A handler that shows a percentage must guard against
        /// max being zero itself. For example, value 3 with max 12 gives 3 * 100 / 12 = 25.
        /// </summary>
        internal void DoSyncProgress(object syncObject, ObroVik.MSO.ADXOlSyncState state,
            string description, int value, int max)
        {
            if (this.SyncProgress != null)
            {
                try
                {
                    // state and description go to the handlers as separate arguments, not wrapped
                    // in an args object, so handlers cannot return anything through this call.
                    this.SyncProgress(this, syncObject, state, description, value, max);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Forwards the sync object once synchronisation has ended.
        /// </summary>
        internal void DoSyncEnd(object syncObject)
        {
            if (this.SyncEnd != null)
            {
                try
                {
                    this.SyncEnd(this, syncObject);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
        /// <summary>
        /// Forwards the sync object as synchronisation starts.
        /// </summary>
        internal void DoSyncStart(object syncObject)
        {
            if (this.SyncStart != null)
            {
                try
                {
                    this.SyncStart(this, syncObject);
                    return;
                }
                catch (System.Exception ex)
                {
                    this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
                }
            }
        }
		/// <summary>
		/// Forwards sourceObj unchanged. Handlers read the attachment selection from it themselves.
		/// </summary>
		internal void DoExplorerAttachmentSelectionChange(object sourceObj)
		{
			if (this.ExplorerAttachmentSelectionChange != null)
			{
				try
				{
					this.ExplorerAttachmentSelectionChange(this, sourceObj);
					return;
				}
				catch (System.Exception ex)
				{
					this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}
		/// <summary>
		/// Inspector counterpart of DoExplorerAttachmentSelectionChange, with the same forwarding.
		/// </summary>
		internal void DoInspectorAttachmentSelectionChange(object sourceObj)
		{
			if (this.InspectorAttachmentSelectionChange != null)
			{
				try
				{
					this.InspectorAttachmentSelectionChange(this, sourceObj);
					return;
				}
				catch (System.Exception ex)
				{
					this.AddinModule.DoError(this, ADXExternalException.Wrap(ex));
				}
			}
		}
        #endregion
    }
}
