using System;

namespace ObroVik.MSO
{
	// The host's command bar, task pane and inspector interfaces that the framework names, with
	// the members its code calls. The host (or its stand-in) implements them.

	/// <summary>The types of command bar controls.</summary>
	internal enum MsoControlType
	{
		msoControlCustom = 0,
		msoControlButton = 1,
		msoControlEdit = 2,
		msoControlDropdown = 3,
		msoControlComboBox = 4,
		msoControlPopup = 10
	}

	/// <summary>A control on a host command bar.</summary>
	internal interface ICommandBarControl
	{
		bool BeginGroup { get; set; }
		bool BuiltIn { get; }
		string Caption { get; set; }
		string DescriptionText { get; set; }
		bool Enabled { get; set; }
		int Height { get; set; }
		int HelpContextId { get; set; }
		string HelpFile { get; set; }
		int Id { get; }
		int Index { get; }
		bool IsPriorityDropped { get; }
		int Left { get; }
		MsoControlOLEUsage OLEUsage { get; set; }
		string OnAction { get; set; }
		string Parameter { get; set; }
		ICommandBar Parent { get; }
		int Priority { get; set; }
		string Tag { get; set; }
		string TooltipText { get; set; }
		int Top { get; }
		MsoControlType Type { get; }
		bool Visible { get; set; }
		int Width { get; set; }
		void Delete(object temporary);
		ICommandBarControl Move(object bar, object before);
		void Reset();
	}

	/// <summary>The controls of a host command bar or popup; the index counts from 1.</summary>
	internal interface ICommandBarControls
	{
		int Count { get; }
		ICommandBarControl this[object index] { get; }
		ICommandBarControl Add(object type, object id, object parameter, object before, object temporary);
	}

	/// <summary>A button on a host command bar.</summary>
	internal interface ICommandBarButton : ICommandBarControl, _ICommandBarButtonEvents_Event
	{
		bool BuiltInFace { get; set; }
		int FaceId { get; set; }
		ADXMsoCommandBarButtonHyperlinkType HyperlinkType { get; set; }
		Microsoft.Office.Interop.Excel.IPictureDisp Mask { get; set; }
		Microsoft.Office.Interop.Excel.IPictureDisp Picture { get; set; }
		string ShortcutText { get; set; }
		ADXMsoButtonState State { get; set; }
		ADXMsoButtonStyle Style { get; set; }
		void PasteFace();
	}

	/// <summary>A combo box or edit box on a host command bar; list indexes count from 1.</summary>
	internal interface ICommandBarComboBox : ICommandBarControl, _ICommandBarComboBoxEvents_Event
	{
		int DropDownLines { get; set; }
		int DropDownWidth { get; set; }
		int ListCount { get; }
		int ListHeaderCount { get; set; }
		int ListIndex { get; set; }
		ADXMsoComboStyle Style { get; set; }
		string Text { get; set; }
		void AddItem(string text, object index);
		void Clear();
		void RemoveItem(int index);
		string get_List(int index);
		void set_List(int index, string value);
	}

	/// <summary>The Click event of a host command bar button.</summary>
	internal interface _ICommandBarButtonEvents_Event
	{
		event _CommandBarButtonEvents_ClickEventHandler Click;
	}

	/// <summary>The Change event of a host command bar combo box.</summary>
	internal interface _ICommandBarComboBoxEvents_Event
	{
		event _CommandBarComboBoxEvents_ChangeEventHandler Change;
	}

	internal interface IDocumentProperty
	{
	}

	/// <summary>The host's factory for custom task panes.</summary>
	internal interface ICTPFactory
	{
		CustomTaskPane CreateCTP(string CTPAxID, string CTPTitle, object CTPParentWindow);
	}

	/// <summary>A custom task pane created by the host.</summary>
	public interface CustomTaskPane
	{
		string Title { get; }
		object Window { get; }
		object ContentControl { get; }
		bool Visible { get; set; }
		int Width { get; set; }
		int Height { get; set; }
		ADXCTPDockPosition DockPosition { get; set; }
		ADXCTPDockPositionRestrict DockPositionRestrict { get; set; }
		void Delete();
		event CustomTaskPaneEvents_VisibleStateChangeEventHandler VisibleStateChange;
		event CustomTaskPaneEvents_DockPositionStateChangeEventHandler DockPositionStateChange;
	}

	public delegate void CustomTaskPaneEvents_VisibleStateChangeEventHandler(CustomTaskPane CustomTaskPaneInst);
	public delegate void CustomTaskPaneEvents_DockPositionStateChangeEventHandler(CustomTaskPane CustomTaskPaneInst);

	/// <summary>An Outlook inspector window.</summary>
	public interface IOlInspector
	{
		object CommandBars { get; }
	}

	/// <summary>The Outlook item types (a folder's DefaultItemType, CreateItem's argument).</summary>
	internal enum OlExplorerItemTypes
	{
		olMailItem = 0,
		olAppointmentItem = 1,
		olContactItem = 2,
		olTaskItem = 3,
		olJournalItem = 4,
		olNoteItem = 5,
		olPostItem = 6,
		olDistributionListItem = 7
	}

	/// <summary>
	/// The Outlook object classes (the Class property of an Outlook object). Their names also name
	/// the registry keys of the inspector command bar positions.
	/// </summary>
	internal enum OlObjectClass
	{
		olRecipient = 4,
		olAppointment = 26,
		olContact = 40,
		olDocument = 41,
		olJournal = 42,
		olMail = 43,
		olNote = 44,
		olPost = 45,
		olReport = 46,
		olRemote = 47,
		olTask = 48,
		olTaskRequest = 49,
		olTaskRequestUpdate = 50,
		olTaskRequestAccept = 51,
		olTaskRequestDecline = 52,
		olMeetingRequest = 53,
		olMeetingCancellation = 54,
		olMeetingResponseNegative = 55,
		olMeetingResponsePositive = 56,
		olMeetingResponseTentative = 57,
		olDistributionList = 69,
		olSharing = 104
	}

	/// <summary>How an Outlook inspector closes.</summary>
	internal enum OlInspectorClose
	{
		olDiscard = 1
	}

	/// <summary>The baselines a project's save and clear baseline events name.</summary>
	public enum ADXSaveBaselineFrom
	{
	}

	/// <summary>The baselines a project's save and clear baseline events name.</summary>
	public enum ADXSaveBaselineTo
	{
	}

	/// <summary>Raised when the database object that has the focus changes.</summary>
	public delegate void ADXAccessObjectChanged_EventHandler(object sender, string name, ADXAcObjectType objType, ADXAcObjectState objState);
}
