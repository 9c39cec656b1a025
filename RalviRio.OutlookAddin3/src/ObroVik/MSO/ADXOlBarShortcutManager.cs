/*
 * Mirrors a designer-defined list of shortcut groups into the Outlook Shortcuts pane, using
 * late-bound COM calls. Connect finds the pane's Groups object through the explorer: the first
 * pane that Panes.Item returns, then its Contents, then Groups. Install needs a successful Connect
 * first. For each group it reuses a pane group with the same caption or adds one, attaches it to
 * the group wrapper, pushes the cached properties and adds the shortcuts. The uninstall methods
 * find groups and shortcuts by name and remove them by their 1-based index, but only when the
 * add-in module reports the user-closed disconnect mode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using ObroVik.MSO;
using ObroVik.Projects.Common;

namespace ObroVik.MSO {
/// <summary>
/// <para>This component installs and uninstalls groups of shortcuts in the Outlook Shortcuts pane (Outlook Bar).</para>
/// </summary>
/// <remarks>
/// <p class="h3">Remarks</p>
/// To define Outlook shortcuts, use the Groups property (ADXOlBarGroupCollection) as well as the Shortcuts property of each ADXOlBarGroup (ADXOlBarShortcutCollection).
/// </remarks>
/// <seealso cref="ObroVik.MSO.ADXOlBarGroupCollection"><b>ADXOlBarGroupCollection Collection</b></seealso>
/// <seealso cref="ObroVik.MSO.ADXOlBarShortcutCollection"><b>ADXOlBarShortcutCollection Collection</b></seealso>
[DesignTimeVisible(true)]
[ComVisible(false)]
[ToolboxItem(false)]
[ToolboxBitmap(typeof(ObroVik.MSO.ADXOlBarShortcutManager),"OlShortcutManager.bmp")]
[Designer("ObroVik.Design.ADXShortcutsDesigner, ObroVik.Design.2005" )] 
public sealed class ADXOlBarShortcutManager : Component
{
	/// <summary>
	/// Guards Dispose so the groups collection and the COM reference are released only once,
	/// however often Dispose is called.
	/// </summary>
	private bool disposed = false;
	private ADXOlBarGroupCollection groups;
	private ADXAddinModule addinModule = null;
	/// <summary>
	/// This component owns this COM reference. Connect releases it before replacing it, and Dispose
	/// and Uninstall also release it.
	/// </summary>
	private object outlookGroups = null;

    /// <summary>
    /// For internal use only
    /// </summary>
    /// <param name="container"></param>
	public ADXOlBarShortcutManager(System.ComponentModel.IContainer container)
	{
		container.Add(this);
		InitializeComponent();
	}

    /// <summary>
    /// Creates a new instance of the class
    /// </summary>
	public ADXOlBarShortcutManager():base()
	{
		InitializeComponent();
	}

	/// <summary>
	/// For internal use only
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if(disposing && !this.disposed)
		{
			this.disposed = true;
			// The group collection is disposed before the pane's Groups object is released.
			this.groups.Dispose();
            if (this.outlookGroups != null)
            {
                Marshal.ReleaseComObject(this.outlookGroups);
            }
		}
		base.Dispose(disposing);
	}

    private void InitializeComponent()
    {
        groups = new ADXOlBarGroupCollection(this);
    }

    /// <summary>
    /// Returns the ADXOlBarGroupCollection collection of group of shortcuts.
    /// </summary>
    /// <seealso cref="ObroVik.MSO.ADXOlBarGroupCollection"><b>ADXOlBarGroupCollection Collection</b></seealso>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Browsable(true)]
    public ADXOlBarGroupCollection Groups
    {
        get { return groups; }
    }

    /// <summary>
    /// For internal use only
    /// </summary>
    [Browsable(false)]
    public object OutlookGroupsObj
    {
        get { return this.outlookGroups; }
    }

    /// <summary>
    /// Whether the Outlook groups object is associated with this component
    /// </summary>
    /// <returns>
    /// A <b>Boolean (bool in Microsoft Visual C#)</b> that determines whether the Outlook groups object is associated with this component.
    /// </returns>
    [Browsable(false)]
    public bool IsConnected
    {
        get
        {
            // A stored reference alone is not enough. The Class read checks that the COM object
            // still answers, and any exception makes the property false. Unlike the group wrapper,
            // it leaves the field set.
            if (this.outlookGroups != null)
            {
                try
                {
                    Convert.ToInt32(this.outlookGroups.GetType().InvokeMember("Class", BindingFlags.GetProperty, null, outlookGroups, null));
                    return true;
                }
                catch
                {
                }
            }
            return false;
        }
    }

    #region Miscellaneous

    /// <summary>
    /// Connect and Install report their exceptions through this module's DoError. UninstallGroup
    /// and UninstallShortcut do nothing while it is null, and Uninstall skips its work entirely.
    /// </summary>
    internal ADXAddinModule AddinModule
    {
        get
        {
            return this.addinModule;
        }
        set
        {
            this.addinModule = value;
        }
    }

    /// <summary>
    /// For internal use only
    /// </summary>
    private object GetGroups(object explorer)
    {
        object explorerPane = null;
        object panes = null;
        object folderView = null;
        object[] parameters = new object[1];
        try
        {
            if (explorer != null)
            {
                panes = explorer.GetType().InvokeMember("Panes", BindingFlags.GetProperty, null, explorer, null);
                int m = Convert.ToInt32(panes.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, panes, null));
                // COM collections are 1-based. The loop stops at the first index whose Item call
                // succeeds, and an index whose Item throws is skipped.
                for (int i = 1; i <= m; i++)
                {
                    int index = i;
                    // One parameter array is reused for every Item call, with only the index
                    // overwritten.
                    parameters[0] = index;
                    try
                    {
                        explorerPane = panes.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, panes, parameters);
                    }
                    catch
                    {
                    }
                    if (explorerPane != null) break;
                }
                if (explorerPane != null)
                {
                    try
                    {
                        folderView = explorerPane.GetType().InvokeMember("Contents", BindingFlags.GetProperty, null, explorerPane, null);
                        // The Groups object is returned without being released, so the caller owns
                        // it. The finally block still releases the pane and the folder view when
                        // this return runs.
                        return folderView.GetType().InvokeMember("Groups", BindingFlags.GetProperty, null, folderView, null);
                    }
                    finally
                    {
                        Marshal.ReleaseComObject(explorerPane);
                        if (folderView != null)
                        {
                            Marshal.ReleaseComObject(folderView);
                        }
                    }
                }
            }
        }
        finally
        {
            // The Panes collection is released on every path, including an early return or an
            // exception.
            if (panes != null)
            {
                Marshal.ReleaseComObject(panes);
            }
        }
        return null;
    }

    /// <summary>
    /// For internal use only
    /// </summary>
    internal bool Connect(object activeExplorer)
    {
        try
        {
            if (this.outlookGroups != null)
            {
                // The old reference is released and the field set to null before the lookup. If
                // GetGroups throws, the field then holds nothing that has already been released.
                Marshal.ReleaseComObject(this.outlookGroups);
                this.outlookGroups = null;
            }
            this.outlookGroups = GetGroups(activeExplorer);
            // The result is false when the explorer is null, when no pane could be read, or when
            // Groups comes back null.
            return outlookGroups != null;
        }
        catch (Exception e)
        {
            addinModule.DoError(this, e);
        }
        return false;
    }

    /// <summary>
    /// For internal use only
    /// </summary>
    internal void Install()
    {
        // Install does nothing when no groups are defined or Connect has not found a Groups
        // object.
        if (groups.Count == 0) return;

        if (this.outlookGroups == null) return;
        try
        {
            for (int i = 0; i < groups.Count; i++)
            {
                object group = null;

                try
                {
                    // Looking the caption up with Item lets repeated installs reuse an existing
                    // pane group. If Item throws or returns null, Add creates the group, with
                    // Type.Missing filling its optional second argument.
                    group = outlookGroups.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, outlookGroups, new object[] { groups[i].Caption });
                }
                catch
                {
                }
                if (group == null)
                {
                    group = outlookGroups.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, outlookGroups
                        , new object[] { groups[i].Caption, Type.Missing });
                }

                // The order matters. The GroupObj setter releases any earlier COM group and
                // attaches this one. SetProperties and InstallShortcuts both do nothing until a
                // group is attached.
                groups[i].GroupObj = group;
                groups[i].SetProperties();
                groups[i].InstallShortcuts();
            }
        }
        catch (Exception e)
        {
            // An exception here ends the loop, so the groups after the failing one stay
            // uninstalled.
            addinModule.DoError(this, e);
        }
    }

    /// <summary>
    /// For internal use only
    /// </summary>
    private object GetShortcut(ADXOlBarGroup group, string shortcutName, ref int index)
    {
        object outlookShortcut = null;
        object outlookShortcuts = null;
        object retVal = null;
        object[] parameters = new object[1];
        try
        {
            // This requires group.GroupObj to be non-null. A match returns the COM shortcut, which
            // the caller then owns, and sets index to its position. With no match it returns null
            // and leaves index unchanged.
            outlookShortcuts = group.GroupObj.GetType().InvokeMember("Shortcuts", BindingFlags.GetProperty, null, group.GroupObj, null);
            int m = Convert.ToInt32(outlookShortcuts.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, outlookShortcuts, null));
            for (int i = 1; i <= m; i++)
            {
                parameters[0] = i;
                try
                {
                    outlookShortcut = outlookShortcuts.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, outlookShortcuts, parameters);
                    if (Utilities.CompareADXStrings(Convert.ToString(outlookShortcut.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, outlookShortcut, null)), shortcutName))
                    {
                        index = i;
                        retVal = outlookShortcut;
                        break;
                    }
                }
                finally
                {
                    // Each shortcut that did not match is released right after its name is
                    // compared. The matching one stays alive for the caller.
                    if (outlookShortcut != null && retVal == null)
                    {
                        Marshal.ReleaseComObject(outlookShortcut);
                    }
                }
            }
        }
        finally
        {
            if (outlookShortcuts != null)
            {
                Marshal.ReleaseComObject(outlookShortcuts);
            }
        }
        return retVal;
    }

    /// <summary>
    /// For internal use only
    /// </summary>
    internal void UninstallShortcut(ADXOlBarShortcut shortcut)
    {
        // Pane items are removed only when the user closed the add-in. With any other disconnect
        // mode the groups and shortcuts stay in the pane.
        if ((this.addinModule != null) && (this.addinModule.DisconnectMode == ADXDisconnectMode.adx_dm_UserClosed))
        {
            if (this.outlookGroups == null) return;

            int index = -1;

            // The shortcut must belong to a collection, because its group is reached through
            // Collection.Owner.
            ADXOlBarGroup group = shortcut.Collection.Owner;
            // The group is looked up again by caption, so the wrapper holds a fresh reference. The
            // setter releases the one it held before.
            group.GroupObj = GetGroup(group.Caption, ref index);

            if (group.GroupObj != null)
            {
                shortcut.ShortcutObj = GetShortcut(group, shortcut.Caption, ref index);
                if (shortcut.ShortcutObj != null)
                {
                    object shortcuts = null;
                    try
                    {
                        shortcuts = group.GroupObj.GetType().InvokeMember("Shortcuts", BindingFlags.GetProperty, null, group.GroupObj, null);
                        // Removal uses the index that GetShortcut found. If the third shortcut
                        // matches the caption, index is 3 and Remove(3) is called.
                        shortcuts.GetType().InvokeMember("Remove", BindingFlags.InvokeMethod, null, shortcuts
                            , new object[] { index });
                    }
                    finally
                    {
                        // Setting ShortcutObj to null releases the COM shortcut even when Remove
                        // throws.
                        shortcut.ShortcutObj = null;
                        if (shortcuts != null)
                        {
                            Marshal.ReleaseComObject(shortcuts);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// For internal use only
    /// </summary>
    private object GetGroup(string groupName, ref int index)
    {
        object group = null;
        object retGroup = null;
        object[] parameters = new object[1];
        // This requires outlookGroups to be non-null. When several groups share a name, the first
        // one in collection order wins.
        int m = Convert.ToInt32(outlookGroups.GetType().InvokeMember("Count",BindingFlags.GetProperty, null, outlookGroups, null));
        for (int i = 1; i <= m; i++)
        {
            parameters[0] = i;
            try
            {
                group = outlookGroups.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, outlookGroups, parameters);
                if (Utilities.CompareADXStrings(Convert.ToString(group.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, group, null)), groupName))
                {
                    index = i;
                    retGroup = group;
                    break;
                }
            }
            finally
            {
                if (group != null && retGroup == null)
                {
                    Marshal.ReleaseComObject(group);
                }
            }
        }
        return retGroup;
    }

    /// <summary>
    /// For internal use only
    /// </summary>
    internal void UninstallGroup(ADXOlBarGroup group)
    {
        if ((this.addinModule != null) && (this.addinModule.DisconnectMode == ADXDisconnectMode.adx_dm_UserClosed))
        {
            if (this.outlookGroups == null) return;

            int index = -1;

            group.GroupObj = GetGroup(group.Caption, ref index);

            if (group.GroupObj != null)
            {
                try
                {
                    // Shortcuts are removed before their group. Each UninstallShortcut call looks
                    // the group up again and swaps group.GroupObj, but it keeps its own index, so
                    // the local index here still holds this group's position for Remove.
                    for (int i = 0; i < group.Shortcuts.Count; i++)
                    {
                        this.UninstallShortcut(group.Shortcuts[i]);
                    }
                    this.outlookGroups.GetType().InvokeMember("Remove", BindingFlags.InvokeMethod, null, outlookGroups
                        , new object[] { index });
                }
                finally
                {
                    // Clearing GroupObj in finally releases the COM group whether or not Remove
                    // succeeded.
                    group.GroupObj = null;
                }
            }
        }
    }

    /// <summary>
    /// For internal use only
    /// </summary>
    internal void Uninstall()
    {
        if (groups.Count == 0) return;

        if (this.outlookGroups == null) return;
        // Without an add-in module nothing is removed or released, and outlookGroups stays until
        // Dispose or the next Connect.
        if (this.addinModule != null)
        {
            try
            {
                for (int i = 0; i < this.groups.Count; i++)
                {
                    this.UninstallGroup(groups[i]);
                }
            }
            finally
            {
                if (outlookGroups != null)
                {
                    // Once released and set to null, the Groups object is gone, so a later Install
                    // does nothing until Connect runs again.
                    Marshal.ReleaseComObject(outlookGroups);
                    outlookGroups = null;
                }
            }
        }
    }
    #endregion
}
}
