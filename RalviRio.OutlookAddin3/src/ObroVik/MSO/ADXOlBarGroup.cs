using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using ObroVik.Projects.Common;

namespace ObroVik.MSO {
/// <summary>
/// Represents a shortcuts group shown in the Outlook Shortcuts pane (Outlook Bar)
/// </summary>
/// <remarks>
/// <p class="h3">Remarks</p>
/// The <b>ADXOlBarGroup</b> object is the representation of a shortcuts group within the Outlook object model. A group is used to combine mutually related shortcuts.
/// </remarks>
[ToolboxItem(false)]
[DesignTimeVisible(false)]
[ComVisible(false)]
public sealed class ADXOlBarGroup : Component
{
	private bool disposed = false;
	private string caption = string.Empty;
	private ADXOlBarShortcutViewType viewType = ADXOlBarShortcutViewType.adxOlSmallIcon;
	private bool isConnectedGroup = false;
	private ADXOlBarShortcutCollection shortcuts;
	private ADXOlBarGroupCollection collection;
	private object outlookGroup;

    /// <summary>
    /// For internal use only
    /// </summary>
    /// <param name="container"></param>
	public ADXOlBarGroup(System.ComponentModel.IContainer container)
	{
		container.Add(this);
		InitializeComponent();
	}

    /// <summary>
    /// Creates a new instance of the class
    /// </summary>
	public ADXOlBarGroup():base()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Releases the resources used
	/// </summary>
	/// <param name="disposing"></param>
	protected override void Dispose(bool disposing)
	{
		// Dispose runs at most once. The shortcut collection is disposed first, then the group
		// leaves its owning collection, and only then is the COM group released, so nothing after
		// this point reads outlookGroup.
		if(disposing && !this.disposed)
		{
			this.disposed = true;
			this.shortcuts.Dispose();
			if(this.collection != null)
			{
				this.collection.Remove(this);
			}
			if(this.outlookGroup != null)
			{
				Marshal.ReleaseComObject(this.outlookGroup);
			}
		}
		base.Dispose(disposing);
	}

    private void InitializeComponent()
    {
        shortcuts = new ADXOlBarShortcutCollection(this);
    }

	/// <summary>
	/// For internal use only
	/// </summary>
	internal void SetCollection(ADXOlBarGroupCollection collection)
	{
		this.collection = collection;
	}


    #region Miscellaneous

	/// <summary>
	/// Returns a constant indicating the object's class. 
	/// </summary>
	/// <remarks>
	/// <p class="h3">Remarks</p>
	/// The property returns the Class value of the connected Outlook group object, and zero if it isn't connected.
	/// </remarks>
	[Description("Returns a constant indicating the object's class.")]
	[Browsable(false)]
	public int Class
	{
		get
		{
			if(IsConnected)
			{
				// The Outlook group is reached by late binding through InvokeMember, so a missing
				// or renamed member fails only at run time and never at compile time.
				return Convert.ToInt32( outlookGroup.GetType().InvokeMember("Class", BindingFlags.GetProperty, null, outlookGroup, null));
			}
			return 0;
		}
	}

	/// <summary>
	/// Returns the NameSpace object (a COM object) for the current session. If not connected, returns null (<b>Nothing</b> in VB).
	/// </summary>
	/// <seealso cref="ObroVik.MSO.ADXOlBarGroup"><b>ADXOlBarGroup Object</b></seealso>
	[Browsable(false)]
	[Description("Returns the NameSpace object (a COM object) for the current session. If not connected, returns null (Nothing in VB).")]
	public object Session
	{
		get
		{
			if(IsConnected)
			{
				return outlookGroup.GetType().InvokeMember("Session", BindingFlags.GetProperty, null, outlookGroup, null);
			}
			return null;
		}
	}

	/// <summary>
	/// Returns a corresponding ADXOlBarGroupCollection collection object.
	/// </summary>
	/// <seealso cref="ObroVik.MSO.ADXOlBarGroupCollection"><b>ADXOlBarGroupCollection Collection</b></seealso>
	[Browsable(false)]
	public ADXOlBarGroupCollection Collection
	{
		get
		{
			return this.collection;
		}
	}

	/// <summary>
	/// Whether the OutlookGroup object is associated with GroupObj property
	/// </summary>
	[Browsable(false)]
	public bool IsConnected
	{
		get
		{ 
			// A connected group is probed by reading its Name. If the call throws, the COM object
			// is taken to be dead and is disconnected through GroupObj, which releases it and
			// clears the flag, so this getter can change state.
			if(this.isConnectedGroup)
			{
				try
				{
					Convert.ToString( this.outlookGroup.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, outlookGroup, null));
				}
				catch
				{
					this.GroupObj = null;
				}
			}
			return this.isConnectedGroup; 
		}
	}

	#endregion

	#region Properties

	/// <summary>
	/// Returns or sets the display name of the group.
	/// </summary>
	[Localizable(true)]
	[Browsable(true)]
	[Description("Returns or sets the display name of the group of shortcuts. ")]
	[DefaultValue("")]
	public string Caption
	{
		get
		{
			if(IsConnected)
			{
				return Convert.ToString(outlookGroup.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, outlookGroup, null));
			}
			return this.caption;
		}
		set
		{
			try
			{
				// Null or empty captions are ignored, so the cached caption can never be cleared
				// back to empty once set. Any COM error while renaming is swallowed.
				if(value != string.Empty && value !=null)
				{
					this.caption = value;
					if(IsConnected)
					{
						outlookGroup.GetType().InvokeMember("Name", BindingFlags.SetProperty, null, outlookGroup, new object[]{value});
					}
				}
			}
			catch{}
		}
	}

	/// <summary>
	/// Returns the ADXOlBarShortcutCollection collection of shortcuts contained within the group. 
	/// </summary>
	/// <seealso cref="ObroVik.MSO.ADXOlBarShortcutCollection"><b>ADXOlBarShortcutCollection Collection</b></seealso>
	[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
	[Browsable(true)]
	[Description("Returns the ADXOlBarShortcutCollection collection of shortcuts contained within the group.")]
	public ADXOlBarShortcutCollection Shortcuts
	{
		get
		{
			return this.shortcuts;
		}
	}

	/// <summary>
	/// In Outlook 2000-2002 returns or sets the icon view displayed by the group.
	/// In Outlook 2003-2007 does not have any effect on the icons displayed in the <b>Shortcuts</b> pane (Outlook Bar). 
	/// </summary>
	[Browsable(true)]
	[DefaultValue(ADXOlBarShortcutViewType.adxOlSmallIcon)]
	[Description("In Outlook 2000-2002, returns or sets the icon view displayed by the group. In Outlook 2003-2007, does not have any effect on the icons displayed in the Shortcuts pane (Outlook Bar). ")]
	private ADXOlBarShortcutViewType ViewType
	{
		get 
		{
			if(IsConnected)
			{
				return (ADXOlBarShortcutViewType)outlookGroup.GetType().InvokeMember("ViewType", BindingFlags.GetProperty, null, outlookGroup, null);
			}
			return this.viewType;
		}
		set
		{
			try
			{
				// The cached view type is stored before the COM write, so SetProperties can apply
				// it again later even if this write fails.
				this.viewType = value;
				if(IsConnected)
				{
					outlookGroup.GetType().InvokeMember("ViewType", BindingFlags.SetProperty, null, outlookGroup, new object[]{value});
				}
			}
			catch{}
		}
	}
	#endregion

	[Browsable(false)]
	[DefaultValue(null)]
	public object GroupObj
	{
		set
		{
			this.Connect(value);
		}
		get
		{
			return this.outlookGroup;
		}
	}

	/// <summary>
	/// For internal use only
	/// </summary>
	private void Connect(Object outlookGroup)
	{
		// Connecting always releases the previously held COM group, even when the same object is
		// passed again. After that the old reference must not be used.
		if(this.outlookGroup != null)
		{
			this.isConnectedGroup = false;
			Marshal.ReleaseComObject(this.outlookGroup);
		}
		this.outlookGroup = outlookGroup;
		if(this.outlookGroup != null)
		{
			this.isConnectedGroup = true;
		}
	}

	/// <summary>
	/// For internal use only
	/// </summary>
	internal void SetProperties()
	{
		if(this.IsConnected)
		{
			// An empty cached caption leaves the Outlook name untouched, so a group found by name
			// keeps its existing name.
			if(caption != string.Empty)
			{
				try
				{
					outlookGroup.GetType().InvokeMember("Name", BindingFlags.SetProperty, null, outlookGroup, new object[]{caption});
				}
				catch{}
			}
			try
			{
				outlookGroup.GetType().InvokeMember("ViewType", BindingFlags.SetProperty, null, outlookGroup, new object[]{viewType});
			}
			catch{}
		}
	}

	/// <summary>
	/// For internal use only
	/// </summary>
	private object ScanNestedFolders(object subFolders, string target)
	{
		object retVal = null;
		object[] parameters = new object[1];
		try
		{
			// Outlook collections are 1-based, so the loop runs from 1 to Count. A Count of 0
			// skips the loop and the method returns null.
			int m = Convert.ToInt32(subFolders.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, subFolders, null));
			if(m > 0)
			{
				for(int i = 1; i <= m; i++)
				{
					int index = i;
					object subFolder = null;
					try
					{
						parameters[0] = index;
						subFolder = subFolders.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, subFolders, parameters);
					}
					catch{}

					if(subFolder !=null)
					{
						try
						{
							string targetName = Convert.ToString(subFolder.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, subFolder, null));
							// A folder matches either on its whole remaining path or as a prefix
							// of it. For target "Inbox\Archive" and folder "Inbox", the prefix
							// "Inbox" is cut off, leaving "\Archive". The separator is then
							// removed, and "Archive" is searched in Inbox's subfolders.
							if(Utilities.CompareADXStrings(targetName, target))
							{
								retVal = subFolder;
							}
							else if(Utilities.IndexOfADXString(target, targetName) == 0 && target.Length > targetName.Length && target[targetName.Length] == '\\')
							{
								// The shortened path is kept in a local, so later siblings are
								// still compared against the original target.
								string rest = target.Remove(0, targetName.Length);
								// A path that ends with a separator right after this folder's
								// name, such as "Inbox\", resolves to this folder itself.
								if(rest == "\\")
								{
									retVal = subFolder;
								}
								else
								{
									try
									{
										rest = rest.Remove(0, 1);
										// The recursive call releases the child collection, and the
										// outer finally releases the original collection.
										object childFolders = subFolder.GetType().InvokeMember("Folders", BindingFlags.GetProperty, null, subFolder, null);
										retVal = this.ScanNestedFolders(childFolders, rest);
									}
									finally
									{
										Marshal.ReleaseComObject(subFolder);
										subFolder = null;
									}
								}
							}
							if(retVal != null)
							{
								return retVal;
							}
						}
						finally
						{
							// The matched folder is not released here, because ownership passes to
							// the caller, which must release it.
							if(retVal == null)
							{
								if(subFolder != null)
								{
									Marshal.ReleaseComObject(subFolder);
								}
							}
						}
					}
				}
			}
		}
		finally
		{
			if(subFolders != null)
			{
				Marshal.ReleaseComObject(subFolders);
			}
		}
		return null;
	}

	/// <summary>
	/// For internal use only
	/// </summary>
	internal object AddShortcut(object outlookShortcuts, Object targetObj, string name)
	{
		object retVal = null;
		try
		{
			// When a shortcut with this name already exists, it is reused, and no target is
			// resolved and no duplicate is added. A failed lookup is treated as "not found".
			retVal = outlookShortcuts.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, outlookShortcuts, new object[] {name});
		}
		catch{}

		if(retVal == null)
		{
			object mapiNamespace = null;
			object folders = null;
			object subFolders = null;
			object target = null;
			object[] parameters = new object[1];
			try
			{
				ADXAddinModule xModule = this.collection.Owner.AddinModule;
				if(targetObj is string)
				{
					string targetStr = (string)targetObj;
					// String targets are resolved against the top-level MAPI store folders. The
					// first segment must match a store name, such as "Personal Folders\Inbox".
					mapiNamespace = xModule.HostApplication.GetType().InvokeMember("GetNamespace", BindingFlags.InvokeMethod, null, xModule.HostApplication, new object[] {"MAPI"});
					folders = mapiNamespace.GetType().InvokeMember("Folders", BindingFlags.GetProperty, null, mapiNamespace, null);
					int c = Convert.ToInt32(folders.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, folders, null));
					for(int i = 1; i <= c; i++)
					{
						int index = i;
						object folder = null;
						try
						{
							parameters[0] = index;
							folder = folders.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, folders, parameters);
						}
						catch{}

						if(folder !=null)
						{
							try
							{
								string nameStr = Convert.ToString(folder.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, folder, null));
								if(Utilities.CompareADXStrings(nameStr, targetStr))
								{
									target = folder;
								}
								else if(Utilities.IndexOfADXString(targetStr, nameStr) == 0 && targetStr.Length > nameStr.Length && targetStr[nameStr.Length] == '\\')
								{
									// The shortened path is kept in a local, so the next store is
									// still compared against the original string.
									string restStr = targetStr.Remove(0, nameStr.Length);
									if(restStr == "\\")
									{
										target = folder;
									}
									else
									{
										try
										{
											restStr = restStr.Remove(0, 1);
											subFolders = folder.GetType().InvokeMember("Folders", BindingFlags.GetProperty, null, folder, null);
											target = this.ScanNestedFolders(subFolders, restStr);
										}
										finally
										{
											Marshal.ReleaseComObject(folder);
											folder = null;
										}
									}
								}
								if(target != null)
								{
									// Breaking while a target is held skips the release in
									// finally, so the found folder is kept for the Add call below.
									break;
								}
							}
							finally
							{
								if(target == null && folder != null)
								{
								   Marshal.ReleaseComObject(folder);
								}
							}
						}
					}
					if(target != null)
					{
						try
						{
							retVal = outlookShortcuts.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, outlookShortcuts
								,new object[] {target, name, Type.Missing});
						}
						finally
						{
							// The resolved folder is released once Add has been attempted, whether
							// Add succeeds or throws.
							Marshal.ReleaseComObject(target);
						}
					}
					else
					{
						// An unresolved string is passed as it is to Add, so Outlook treats it as
						// a path or address target instead of as a folder.
						retVal = outlookShortcuts.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, outlookShortcuts
							,new object[] {targetObj, name, Type.Missing});
					}

				}
				else
				{
					// Non-string targets are added only when they are COM objects. Otherwise no
					// shortcut is created and null is returned.
					if(targetObj.GetType().IsCOMObject)
					{
						retVal = outlookShortcuts.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, outlookShortcuts
							,new object[] {targetObj, name, Type.Missing});
					}
				}
			}
			finally
			{
				if(folders != null)
				{
					Marshal.ReleaseComObject(folders);
				}
				if(mapiNamespace != null)
				{
					Marshal.ReleaseComObject(mapiNamespace);
				}
			}
		}
		return retVal;
	}

	/// <summary>
	/// For internal use only
	/// </summary>
	internal void InstallShortcuts()
	{
		object shortcuts = null;
		// Shortcuts can only be installed after the group is connected, which Install does first.
		if( this.outlookGroup == null) return;
		try
		{
			shortcuts = this.outlookGroup.GetType().InvokeMember("Shortcuts", BindingFlags.GetProperty, null, this.outlookGroup, null);
			for(int i = 0; i < this.Shortcuts.Count; i++)
			{
				// Each shortcut is connected before SetProperties runs, because SetProperties does
				// nothing on a disconnected shortcut.
				this.Shortcuts[i].ShortcutObj = this.AddShortcut(shortcuts, this.Shortcuts[i].Target, this.Shortcuts[i].Caption);
				this.Shortcuts[i].SetProperties();
			}
		}
		finally
		{
			if(shortcuts != null)
			{
				Marshal.ReleaseComObject(shortcuts);
			}
		}
	}
}
}
