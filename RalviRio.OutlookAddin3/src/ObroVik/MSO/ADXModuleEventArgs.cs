using System;
using System.Collections.Generic;

namespace ObroVik.MSO
{
	/// <summary>The arguments of OnKeyDown; a handler sets Handled to stop the key.</summary>
	public class ADXKeyDownEventArgs : EventArgs
	{
		public readonly int VirtualKey;
		public readonly int KeyData;
		public readonly bool CtrlKeyDown;
		public readonly bool ShiftKeyDown;
		public bool Handled;

		public ADXKeyDownEventArgs(int virtualKey, int keyData, bool ctrlKeyDown, bool shiftKeyDown, bool handled)
		{
			VirtualKey = virtualKey; KeyData = keyData; CtrlKeyDown = ctrlKeyDown; ShiftKeyDown = shiftKeyDown; Handled = handled;
		}
	}

	/// <summary>The arguments of the options page events; a handler sets Cancel to skip the page.</summary>
	public class ADXOptionPageAddEventArgs : EventArgs
	{
		public readonly object Page;
		public bool Cancel;

		public ADXOptionPageAddEventArgs(object page, bool cancel) { Page = page; Cancel = cancel; }
	}

	/// <summary>The arguments of BeforeFolderSharingDialog; a handler sets Cancel to stop the dialog.</summary>
	public class ADXOlBeforeFolderSharingDialogEventArgs : EventArgs
	{
		public readonly object FolderToShare;
		public bool Cancel;

		public ADXOlBeforeFolderSharingDialogEventArgs(object folderToShare, bool cancel) { FolderToShare = folderToShare; Cancel = cancel; }
	}

	/// <summary>The arguments of PageChange; a handler may change ActivePageName.</summary>
	public class ADXOlPageChangeEventArgs : EventArgs
	{
		public string ActivePageName;

		public ADXOlPageChangeEventArgs(string activePageName) { ActivePageName = activePageName; }
	}

	/// <summary>The arguments of OnGetFormRegionStorage; a handler sets Region.</summary>
	public class ADXOlGetFormRegionStorageEventArgs : EventArgs
	{
		public readonly string FormRegionName;
		public readonly object Item;
		public readonly int LCID;
		public readonly ADXOlFormRegionMode FormRegionMode;
		public readonly ADXOlFormRegionSize FormRegionSize;
		public object Region;

		public ADXOlGetFormRegionStorageEventArgs(string formRegionName, object item, int lcid, ADXOlFormRegionMode formRegionMode, ADXOlFormRegionSize formRegionSize)
		{
			FormRegionName = formRegionName; Item = item; LCID = lcid; FormRegionMode = formRegionMode; FormRegionSize = formRegionSize;
		}
	}

	/// <summary>The arguments of OnGetFormRegionManifest; a handler sets Manifest.</summary>
	public class ADXOlGetFormRegionManifestEventArgs : EventArgs
	{
		public readonly string FormRegionName;
		public readonly int LCID;
		public object Manifest;

		public ADXOlGetFormRegionManifestEventArgs(string formRegionName, int lcid) { FormRegionName = formRegionName; LCID = lcid; }
	}

	/// <summary>The arguments of OnGetFormRegionIcon; a handler sets IconObj.</summary>
	public class ADXOlGetFormRegionIconEventArgs : EventArgs
	{
		public readonly string FormRegionName;
		public readonly int LCID;
		public readonly ADXOlFormRegionIcon Icon;
		public object IconObj;

		public ADXOlGetFormRegionIconEventArgs(string formRegionName, int lcid, ADXOlFormRegionIcon icon) { FormRegionName = formRegionName; LCID = lcid; Icon = icon; }
	}

	/// <summary>The arguments of OnShowClickOnceCustomUI.</summary>
	public class ADXClickOnceUIEventArgs : EventArgs
	{
		public readonly Dictionary<string, object> Properties;

		public ADXClickOnceUIEventArgs(Dictionary<string, object> properties) { Properties = properties; }
	}

	/// <summary>The arguments of the document inspector's Inspect; a handler sets the results.</summary>
	public class ADXDocumentInspectEventArgs : EventArgs
	{
		public readonly object Doc;
		public ADXDocInspectorStatus Status;
		public string Result;
		public string Action;

		public ADXDocumentInspectEventArgs(object doc, ADXDocInspectorStatus status, string result, string action) { Doc = doc; Status = status; Result = result; Action = action; }
	}

	/// <summary>The arguments of the document inspector's Fix; a handler sets the results.</summary>
	public class ADXDocumentFixEventArgs : EventArgs
	{
		public readonly object Doc;
		public readonly int Hwnd;
		public ADXDocInspectorStatus Status;
		public string Result;

		public ADXDocumentFixEventArgs(object doc, int hwnd, ADXDocInspectorStatus status, string result) { Doc = doc; Hwnd = hwnd; Status = status; Result = result; }
	}
}
