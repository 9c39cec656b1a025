using System;

namespace ObroVik.MSO
{
	/// <summary>Raised by a built-in control or keyboard shortcut when it is used.</summary>
	public delegate void ADXAction_EventHandler(object sender);

	/// <summary>Raised by a built-in control when it is used; the handler may cancel the default action.</summary>
	public delegate void ADXActionEx_EventHandler(object sender, ADXCancelEventArgs e);

	/// <summary>Raised before and after the module removes its controls from a host.</summary>
	public delegate void ADXUninstallControls_EventHandler(object sender, ADXOfficeHostApp hostApp, object application);

	/// <summary>Raised for a message posted to the module's own window.</summary>
	public delegate void ADXSendMessage_EventHandler(object sender, ADXSendMessageEventArgs e);

	/// <summary>The custom task pane events; taskPaneInst is the host's pane object.</summary>
	public delegate void ADXTaskPaneBeforeCreate_EventHandler(object sender, object taskPaneInst);
	public delegate void ADXTaskPaneAfterCreate_EventHandler(object sender, object taskPaneInst);
	public delegate void ADXTaskPaneBeforeShow_EventHandler(object sender, object taskPaneInst);
	public delegate void ADXTaskPaneAfterShow_EventHandler(object sender, object taskPaneInst);
	public delegate void ADXTaskPaneBeforeDestroy_EventHandler(object sender, object taskPaneInst);

	/// <summary>Raised before the ribbon XML is handed to the host.</summary>
	public delegate void ADXRibbonBeforeLoad_EventHandler(object sender, ADXRibbonBeforeLoadEventArgs e);

	/// <summary>The arguments of OnRibbonBeforeLoad; a handler may change Xml.</summary>
	public class ADXRibbonBeforeLoadEventArgs : EventArgs
	{
		public readonly string RibbonID;
		public string Xml;

		public ADXRibbonBeforeLoadEventArgs(string ribbonID, string xml) { RibbonID = ribbonID; Xml = xml; }
	}

	/// <summary>The database object types the Access host reports (adxAcDefault when none).</summary>
	public enum ADXAcObjectType { adxAcDefault = -1 }

	/// <summary>The states the Access host reports for its current object.</summary>
	public enum ADXAcObjectState { acObjStateDefault = 0 }

	/// <summary>The synchronisation events of a shared document.</summary>
	public enum ADXSyncEventType { }
}
