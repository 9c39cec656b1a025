/*
 * Declares the event sets as plain .NET interfaces, with no COM attributes, so any class can take
 * a host's calls by implementing the matching set. A handler with a ref parameter (most often
 * cancel) can hand a value back to the caller by changing it. Related sets repeat members with the
 * same name and parameters but a different return type. An implementer must match each set's
 * signatures exactly and cannot share one method across two such sets.
 */
using System;

namespace ObroVik.MSO
{
	// The host's event source interfaces that the framework's sink helpers implement, with the
	// members the sinks implement. Without COM the host raises them by calling these methods.

	public interface IOutlookItemEvents_10
	{
		/// <summary>
		/// Members with an attachment, action, response or item argument receive it typed as
		/// object, so a handler casts it to the host type it expects.
		/// </summary>
		void AttachmentAdd(object attachment);
		void AttachmentRead(object attachment);
		void BeforeAttachmentSave(object attachment, ref bool cancel);
		void BeforeCheckNames(ref bool cancel);
		void Close(ref bool cancel);
		void CustomAction(object action, object response, ref bool cancel);
		void CustomPropertyChange(string name);
		void Forward(object forward, ref bool cancel);
		void Open(ref bool cancel);
		void PropertyChange(string name);
		void Read();
		void Reply(object response, ref bool cancel);
		void ReplyAll(object response, ref bool cancel);
		void Send(ref bool cancel);
		void Write(ref bool cancel);
		void BeforeDelete(object item, ref bool cancel);
		void AttachmentRemove(object attachment);
		void BeforeAttachmentAdd(object attachment, ref bool cancel);
		void BeforeAttachmentPreview(object attachment, ref bool cancel);
		void BeforeAttachmentRead(object attachment, ref bool cancel);
		void BeforeAttachmentWriteToTempFile(object attachment, ref bool cancel);
		void Unload();
		void BeforeAutoSave(ref bool cancel);
		void BeforeRead();
		void AfterWrite();
	}

	/// <summary>
	/// Repeats the six members ItemSend through Quit with the same signatures as the _10 set, so
	/// one method can serve both sets. AdvancedSearchComplete, AdvancedSearchStopped and
	/// MAPILogonComplete return int here but void there, so a class implementing both needs an
	/// explicit implementation for at least one of each pair.
	/// </summary>
	public interface IOutlookApplicationEvents_11
	{
		int ItemSend(object item, ref bool cancel);
		int NewMail();
		int Reminder(object item);
		int OptionsPagesAdd(object pages);
		int Startup();
		int Quit();
		int AdvancedSearchComplete(object searchObject);
		int AdvancedSearchStopped(object searchObject);
		int MAPILogonComplete();
		void NewMailEx(string EntryIDCollection);
		int AttachmentContextMenuDisplay(object CommandBar, object Attachment);
		void FolderContextMenuDisplay(object CommandBar, object Folder);
		void StoreContextMenuDisplay(object CommandBar, object Store);
		void ShortcutContextMenuDisplay(object CommandBar, object Shortcut);
		void ViewContextMenuDisplay(object CommandBar, object View);
		void ItemContextMenuDisplay(object CommandBar, object Selection);
		/// <summary>
		/// The only member here that takes a framework enum; the other context-menu members receive
		/// the bar and its target as object.
		/// </summary>
		void ContextMenuClose(ADXOlContextMenu contextMenu);
		void ItemLoad(object Item);
		void BeforeFolderSharingDialog(object FolderToShare, ref bool Cancel);
	}

	public interface IOutlookApplicationEvents_10
	{
		int ItemSend(object item, ref bool cancel);
		int NewMail();
		int Reminder(object item);
		int OptionsPagesAdd(object pages);
		int Startup();
		int Quit();
		void AdvancedSearchComplete(object searchObject);
		void AdvancedSearchStopped(object searchObject);
		void MAPILogonComplete();
	}

	/// <summary>
	/// Members from BeforeItemCopy on return void, while the earlier ones return int, so
	/// implementers must follow each signature as declared.
	/// </summary>
	public interface IExplorerEvents_10
	{
		int Activate();
		int FolderSwitch();
		int BeforeFolderSwitch(object NewFolder, ref bool Cancel);
		int ViewSwitch();
		int BeforeViewSwitch(object NewView, ref bool Cancel);
		int Deactivate();
		int SelectionChange();
		int Close();
		int BeforeMaximize(ref bool Cancel);
		int BeforeMinimize(ref bool Cancel);
		int BeforeMove(ref bool Cancel);
		int BeforeSize(ref bool Cancel);
		void BeforeItemCopy(ref bool Cancel);
		void BeforeItemCut(ref bool Cancel);
		void BeforeItemPaste(object ClipboardContent, object Folder, ref bool Cancel);
		void AttachmentSelectionChange();
	}

	public interface IInspectorEvents_10
	{
		int Activate();
		int Deactivate();
		int Close();
		int BeforeMaximize(ref bool cancel);
		int BeforeMinimize(ref bool cancel);
		int BeforeMove(ref bool cancel);
		int BeforeSize(ref bool cancel);
		/// <summary>
		/// The page name is passed by ref, so a handler can change it and the caller sees the new
		/// value.
		/// </summary>
		void PageChange(ref string activePageName);
		void AttachmentSelectionChange();
	}

	/// <summary>
	/// Has the same member names as IInspectorEvents_10, but they return void there-int here, so
	/// implementing both needs explicit implementation.
	/// </summary>
	public interface IInspectorEvents
	{
		void Activate();
		void Deactivate();
		void Close();
	}

	public interface IInspectorsEvents
	{
		void NewInspector(object inspector);
	}

	public interface IFoldersEvents
	{
		/// <summary>
		/// FolderAdd and FolderChange receive the folder, while FolderRemove receives no argument.
		/// </summary>
		void FolderAdd(Object folder);
		void FolderChange(Object folder);
		void FolderRemove();
	}

	public interface ISyncObjectEvents
	{
		void OnError(int code, string description);
		/// <summary>
		/// The value and max arguments let a handler report how far the sync has got out of its
		/// total.
		/// </summary>
		void Progress(ADXOlSyncState state, string description, int value, int max);
		void SyncEnd();
		void SyncStart();
	}

	public interface ICommandBarsEvents
	{
		void OnUpdate();
	}

	/// <summary>A custom task pane the module keeps track of.</summary>
	public interface ICustomTaskPane
	{
		/// <summary>
		/// The setter lets the module attach itself to a pane object created elsewhere.
		/// </summary>
		ADXAddinModule AddinModule { get; set; }
		long[] InstancesList { get; }
		bool LockUpdates { get; set; }
	}

	/// <summary>The host's custom task pane consumer interface; the module calls none of it.</summary>
	public interface ICustomTaskPaneConsumer
	{
	}

	/// <summary>The host's form region startup interface; the module calls none of it.</summary>
	public interface IFormRegionStartup
	{
	}
}
