using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Reflection;

namespace ObroVik.MSO
{
/// <summary>
///   Base class that is used to handle events defined on Microsoft Outlook folders, 
///   such as <see cref="ProcessItemAdd">ProcessItemAdd</see>, <see cref="ProcessItemChange">ProcessItemChange</see> and so on.
/// </summary>
public abstract class ADXOutlookItemsEvents : IDisposable
{
	bool disposed;	
	private ADXOlItemsEvents_SinkHelper sinkHelper;
	private ADXAddinModule module;
	/// <summary>
	/// Holds one sink per connected subfolder. Entries stay in the list after disconnection and are
	/// disposed only by Free.
	/// </summary>
	private ArrayList subEvents;

    /// <exception cref="ApplicationException">The reference is not set to an instance of the <see cref="ADXAddinModule">ADXAddinModule</see> 
    /// class.</exception>
	public ADXOutlookItemsEvents(ADXAddinModule module) : base()
	{			
		// A module is required because it is handed to every sink created by this wrapper. A null
		// module throws ApplicationException.
		if (module == null)
			throw new ApplicationException("The reference is not set to an instance of the " + 
				"ADXAddinModule class.");
		this.module = module;
		// The top-level sink is created once here and reused by every ConnectTo call.
		this.sinkHelper = new ADXOlItemsEvents_SinkHelper(module, this);
		this.subEvents = new ArrayList();
	}

	/// <summary>
	/// Finalization runs the same path as Dispose.
	/// </summary>
	~ADXOutlookItemsEvents()
	{
		Dispose();
	}

	public void Dispose()
	{
		Free();
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The disposed flag makes this run only once. Subfolder sinks are disposed before the
	/// top-level sink.
	/// </summary>
	void Free()
	{
		if(!disposed)
		{
			disposed = true;
			if (subEvents != null && subEvents.Count > 0)
			{
				foreach(ADXOlItemsEvents_SinkHelper subEvent in subEvents)
				{
					subEvent.Dispose();
				}	
			}
			if (sinkHelper != null)
				sinkHelper.Dispose();
		}
    }

	/// <summary>
	/// Indicates a Microsoft Outlook folder that is processed by this class.
	/// </summary>
	public object FolderObj
	{
		get
		{
			return this.sinkHelper.FolderObj;
		}
	}

	/// <summary> 
	/// Returns a reference to the Module property that specifies in 
	/// what <see cref="ADXAddinModule">ADXAddinModule</see> the current <see cref="ADXOutlookItemsEvents">ADXOutlookItemsEvents</see> 
	/// wrapper class is included. 
	/// </summary> 
	public ADXAddinModule Module
	{
		get
		{
			return this.module;
		}
	}

	/// <summary>
	/// Returns True if the current wrapper class is actively connected to a specific Microsoft Outlook folder.
	/// </summary>
	public bool IsConnected
	{
		get
		{
			return this.sinkHelper.IsConnected;			
		}
	}

    /// <summary>
    ///   Establishes an active connection between the current object and a specific Microsoft 
    ///   Outlook folder. The folder is specified by setting the <i>olFolder</i> 
    ///   parameter to a valid reference to a Microsoft Outlook folder object.
    /// </summary>
    /// <param name="olFolder">A valid MAPIFolder object passed to the method and set to the 
    /// current Microsoft Outlook folder in question.</param>
    /// <param name="eventClassReleasesComObject">If you pass True, the 
    /// wrapper class releases the Microsoft Outlook object, otherwise you need to release it by yourself. 
    /// Do not pass True if you are not sure, that there are no other 
    /// references to the object.</param>
    /// <returns>True if the connection to the folder was established; otherwise False.</returns>
	public bool ConnectTo(object olFolder, bool eventClassReleasesComObject)
	{
		// Subfolder sinks from an earlier recursive connection are disconnected first, so a
		// non-recursive reconnect receives events only for the new folder.
		DisconnectSubFolders();
		return this.sinkHelper.ConnectTo(olFolder, eventClassReleasesComObject);
	}

    /// <summary>
    ///   Establishes an active connection between the current object and a 
    ///   specific folder object. The folder is specified by setting the
    ///   <i>folderType</i> parameter to a valid 
    ///   <see cref="ADXOlDefaultFolders">ADXOlDefaultFolders</see> value.
    /// </summary>
    /// <param name="folderType">A constant from the <see cref="ADXOlDefaultFolders">ADXOlDefaultFolders</see> enumeration specifying the folder type to receive events 
    /// for.</param>
    /// <param name="eventClassReleasesComObject">If you pass True, the 
    /// wrapper class releases the Microsoft Outlook object, otherwise you need to release it by yourself. 
    /// Do not pass True if you are not sure, that there are no other 
    /// references to the object.</param>
    /// <returns>True if the connection to the folder was established; otherwise False.</returns>
	public bool ConnectTo(ADXOlDefaultFolders folderType, bool eventClassReleasesComObject)
	{
		DisconnectSubFolders();
		return this.sinkHelper.ConnectTo(folderType, eventClassReleasesComObject);
	}

	/// <summary>
    /// Establishes an active connection between the current object and a specific Microsoft Outlook folder. The folder is specified by setting the <i>olFolder</i> parameter to a valid reference to a Microsoft Outlook MAPIFolder object.
	/// </summary>
	/// <param name="olFolder">A valid MAPIFolder object passed to the method and set to the current Outlook folder in question.</param>
	/// <param name="eventClassReleasesComObject">If you pass True, the event handler wrapper class will release the MS Outlook object, otherwise you need to release it by yourself. Do not pass True if you are not sure, that there are no other references to the object.</param>
	/// <param name="recursive">If True, then the wrapper class will be connected to all the subfolders of the folder specified within the MAPIFolder object, at any depth.</param>
    /// <returns>True if the connection was established; False if it failed or if connecting to the subfolders failed.</returns>
	public bool ConnectTo(object olFolder, bool eventClassReleasesComObject, bool recursive)
	{
		// Connects like the two-argument overload, then, only if that succeeded, walks every
		// subfolder at any depth.
		DisconnectSubFolders();
		bool result = this.sinkHelper.ConnectTo(olFolder, eventClassReleasesComObject);
		if (result && recursive)
		{
			try
			{
				ConnectToFolders(this.sinkHelper.FolderObj);
			}
			catch
			{
                // A failure while scanning returns false but leaves the top folder connected,
                // along with any subfolders connected before the failure.
                return false;
			}
		}
		return result;
	}

	/// <summary>
	/// Establishes an active connection between the current object and a specific Microsoft Outlook folder. The folder is specified by setting the <i>folderType</i> parameter to an ADXOlDefaultFolders constant.
	/// </summary>
	/// <param name="folderType">A constant from the ADXOlDefaultFolders enumeration specifying the folder type to receive events for.</param>
	/// <param name="eventClassReleasesComObject">If you pass True, the event handler wrapper class will release the MS Outlook object, otherwise you need to release it by yourself. Do not pass True if you are not sure, that there are no other references to the object.</param>
	/// <param name="recursive">If True, then the wrapper class will be connected to all the subfolders of the folder, at any depth.</param>
    /// <returns>True if the connection was established; False if it failed or if connecting to the subfolders failed.</returns>
	public bool ConnectTo(ADXOlDefaultFolders folderType, bool eventClassReleasesComObject, bool recursive)
	{
		DisconnectSubFolders();
		bool result = this.sinkHelper.ConnectTo(folderType, eventClassReleasesComObject);
		if (result && recursive)
		{
			try
			{
				ConnectToFolders(this.sinkHelper.FolderObj);
			}
			catch
			{
                return false;
			}
		}
		return result;
	}

	/// <summary>
	/// Reads the Folders collection through late binding. The collection is released even if the
	/// scan throws.
	/// </summary>
	void ConnectToFolders(object folderObj)
	{
		object folders = null;
		try
		{
			folders = folderObj.GetType().InvokeMember("Folders", 
				BindingFlags.GetProperty, null, folderObj, null);
			this.ScanSubFolders(folders);
		}
		finally
		{
			if (folders != null)
				Marshal.ReleaseComObject(folders);
		}
	}

	/// <summary>
	/// Depth-first walk: each folder's own subfolders are connected before its next sibling, so
	/// recursion depth equals folder nesting depth.
	/// </summary>
	void ScanSubFolders(object foldersObj)
	{
		// An empty collection is skipped without calling GetFirst.
		if (Convert.ToInt32(foldersObj.GetType().InvokeMember("Count",
			BindingFlags.GetProperty, null, foldersObj, null)) > 0)
		{
			object folderObj = null;
			try
			{
				folderObj = foldersObj.GetType().InvokeMember("GetFirst",
					BindingFlags.InvokeMethod, null, foldersObj, null);
			}
			catch{}
			// A GetFirst that throws is treated like an empty collection.
			if (folderObj != null)
			{
				ADXOlItemsEvents_SinkHelper subEvent = new ADXOlItemsEvents_SinkHelper(this.module, this);
				// Passing true hands release of folderObj to the sink. Only sinks that actually
				// connected are kept.
				if (subEvent.ConnectTo(folderObj, true))
					this.subEvents.Add(subEvent);
				object subFolderObj = null;
				try
				{
					subFolderObj = folderObj.GetType().InvokeMember("Folders", 
						BindingFlags.GetProperty, null, folderObj, null);
					this.ScanSubFolders(subFolderObj);
				}
				finally
				{
					if (subFolderObj != null)
						Marshal.ReleaseComObject(subFolderObj);
				}
				// The loop ends when GetNext returns null or throws.
				do
				{
					folderObj = null;
					try
					{
						folderObj = foldersObj.GetType().InvokeMember("GetNext",
							BindingFlags.InvokeMethod, null, foldersObj, null);
					}
					catch{}
					if (folderObj != null)
					{
						subEvent = new ADXOlItemsEvents_SinkHelper(this.module, this);
						if (subEvent.ConnectTo(folderObj, true))
							this.subEvents.Add(subEvent);
						subFolderObj = null;
						try
						{
							subFolderObj = folderObj.GetType().InvokeMember("Folders", 
								BindingFlags.GetProperty, null, folderObj, null);
							this.ScanSubFolders(subFolderObj);
						}
						finally
						{
							if (subFolderObj != null)
								Marshal.ReleaseComObject(subFolderObj);
						}
					}
				} while (folderObj != null);
			}
		}
	}

	/// <summary>
	/// Removes connection to the subfolders. Call thiss method before any re-connection to the parent folder.
	/// </summary>
	public void DisconnectSubFolders()
	{
		// Sinks are disconnected but stay in the list. Free disposes them later.
		if (this.subEvents.Count > 0)
		{
			foreach(ADXOlItemsEvents_SinkHelper subEvent in this.subEvents)
			{
				subEvent.RemoveConnection();
			}	
		}
	}


	/// <summary>
	/// Removes the connection between the wrapper class and the Microsoft Outlook folder specified via calling the ConnectTo method of the wrapper class.
	/// </summary>
	public void RemoveConnection()
	{
		// Subfolder sinks are disconnected before the top-level one.
		DisconnectSubFolders();
		this.sinkHelper.RemoveConnection();
	}

    /// <summary>
    /// Occurs when Microsoft Outlook is about to move a folder.
    /// </summary>
    /// <param name="moveTo">Returns the destination folder as a MAPIFolder object.</param>
    /// <param name="e">An ADXCancelEventArgs object whose value may be set to True to cancel the operation or False to process the event and enable the operation to proceed.</param>
    public virtual void ProcessBeforeFolderMove(object moveTo, ADXCancelEventArgs e)
    {
    }

    /// <summary>
    /// Occurs before an item is moved from the folder.
    /// </summary>
    /// <param name="item">Returns the item being moved.</param>
    /// <param name="moveTo">Returns the destination folder as a MAPIFolder object.</param>
    /// <param name="e">An ADXCancelEventArgs object whose value may be set to True to cancel the operation or False to process the event and enable the operation to proceed.</param>
    public virtual void ProcessBeforeItemMove(object item, object moveTo, ADXCancelEventArgs e)
    {
    }

	/// <summary>
	/// Occurs when a new item is added to a Microsoft Outlook folder.
	/// </summary>
	/// <param name="item">Returns the added item.</param>
	public abstract void ProcessItemAdd(object item);

	/// <summary>
	/// Occurs after an item in a Microsoft Outlook folder is changed.
	/// </summary>
	/// <param name="item">Returns a COM object for an item whose properties are changed.</param>
	public abstract void ProcessItemChange(object item);

	/// <summary>
	/// Occurs when an item is removed from a Microsoft Outlook folder collection.
	/// </summary>
	public abstract void ProcessItemRemove();
}
}
