using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik.MSO
{
	/// <summary>
	/// The ribbons (one flag each) that a ribbon control is shown in. The names follow the ribbon
	/// IDs Office passes to GetCustomUI; ADXAddinModule.IsRibbonSupported maps an ID to its flag.
	/// </summary>
	[Flags]
	public enum ADXRibbons : long
	{
		msrNone = 0,
		msrOutlookMailRead = 0x1,
		msrOutlookMailCompose = 0x2,
		msrOutlookMeetingRequestRead = 0x4,
		msrOutlookMeetingRequestSend = 0x8,
		msrOutlookAppointment = 0x10,
		msrOutlookContact = 0x20,
		msrOutlookJournal = 0x40,
		msrOutlookTask = 0x80,
		msrOutlookDistributionList = 0x100,
		msrOutlookReport = 0x200,
		msrOutlookResend = 0x400,
		msrOutlookResponseRead = 0x800,
		msrOutlookResponseCompose = 0x1000,
		msrOutlookResponseCounterPropose = 0x2000,
		msrOutlookRSS = 0x4000,
		msrOutlookPostRead = 0x8000,
		msrOutlookPostCompose = 0x10000,
		msrOutlookSharingRead = 0x20000,
		msrOutlookSharingCompose = 0x40000,
		msrAccessDatabase = 0x80000,
		msrExcelWorkbook = 0x100000,
		msrPowerPointPresentation = 0x200000,
		msrWordDocument = 0x400000,
		msrOutlookExplorer = 0x800000,
		msrOutlookSMSRead = 0x1000000,
		msrOutlookSMSCompose = 0x2000000,
		msrOutlookMMSRead = 0x4000000,
		msrOutlookMMSCompose = 0x8000000,
		msrInfoPathDesigner = 0x10000000,
		msrInfoPathFiller = 0x20000000,
		msrInfoPathPrintPreview = 0x40000000,
		msrPublisherPublication = 0x80000000,
		msrProjectProject = 0x100000000,
		msrVisioDrawing = 0x200000000
	}

	/// <summary>The size attribute of a ribbon control.</summary>
	public enum ADXRibbonXControlSize { Regular = 0, Large = 1 }

	/// <summary>The boxStyle attribute of a ribbon box.</summary>
	public enum ADXRibbonXBoxStyle { Horizontal = 0, Vertical = 1 }

	/// <summary>The itemSize attribute of a ribbon menu.</summary>
	public enum ADXRibbonXItemSize { Normal = 0, Large = 1 }

	/// <summary>The kind of built-in control a ribbon command repurposes.</summary>
	public enum ADXRibbonCommandTarget { Button = 0, CheckBox = 1, ToggleButton = 2 }

	/// <summary>The start modes; the values index ADXConstants.adxStartModeNames.</summary>
	public enum ADXStartMode { smFirstStart = 0, smNormal = 1, smUninstall = 2 }

	/// <summary>The property a ribbon callback asks a control for.</summary>
	public enum ADXRibbonControlPropertyType
	{
		AltText,
		Caption,
		Content,
		Description,
		Enabled,
		Glyph,
		GroupStyle,
		HelperText,
		ItemCaption,
		ItemCount,
		ItemGlyph,
		ItemHeight,
		ItemID,
		ItemImageMso,
		ItemScreenTip,
		ItemSuperTip,
		ItemWidth,
		KeyTip,
		Pressed,
		ScreenTip,
		SelectedItemID,
		SelectedItemIndex,
		ShowCaption,
		ShowImage,
		Size,
		SuperTip,
		Target,
		Text,
		Title,
		Visible,
	}

	/// <summary>
	/// What every ribbon (and backstage) control gives the module: its XML node and attributes,
	/// its children, its state, and the entry points the ribbon callbacks call.
	/// </summary>
	public interface IADXRibbonComponent
	{
		ADXRibbonControlCollection Collection { get; }
		int Tag { get; set; }
		ADXRibbons Ribbons { get; set; }
		string Id { get; set; }
		string IdMso { get; set; }
		string InsertAfterIdMso { get; set; }
		string InsertAfterId { get; set; }
		string InsertBeforeIdMso { get; set; }
		string InsertBeforeId { get; set; }
		string Caption { get; set; }
		bool Visible { get; set; }
		bool Enabled { get; set; }
		bool ShowCaption { get; set; }
		string KeyTip { get; set; }
		string SuperTip { get; set; }
		string ScreenTip { get; set; }
		ADXRibbonCustomControl Root { get; }
		string XmlType { get; }
		SortedList Attributes { get; }
		ADXRibbonControlCollection Controls { get; }
		ADXRibbonControlCollection FirstColumn { get; }
		ADXRibbonControlCollection SecondColumn { get; }
		ADXRibbonControlCollection PrimaryItem { get; }
		ADXRibbonControlCollection TopItems { get; }
		ADXRibbonControlCollection BottomItems { get; }
		ADXRibbonControlCollection Items { get; }
		void DoAction(ADXRibbonOnActionEventArgs e);
		void DoCreateMenu(ADXRibbonOnCreateMenuEventArgs e);
		void DoChangeProperty(ADXRibbonControlPropertyType propertyType, ref object value, object context, int index = -1);
		int Image { get; set; }
		Color ImageTransparentColor { get; set; }
		ImageList ImageList { get; set; }
		string ImageMso { get; set; }
		string Description { get; set; }
		ADXRibbonXControlSize Size { get; set; }
		bool Pressed { get; set; }
		string Text { get; set; }
		string Title { get; set; }
		int UniqueId { get; set; }
		ADXAddinModule ADXModule { get; set; }
		int SelectedItemIndex { get; set; }
		string SelectedItemId { get; set; }
		int ItemHeight { get; set; }
		int ItemWidth { get; set; }
		string Context { get; set; }
		string WrappedXmlType { get; }
		string Target { get; set; }
		string AltText { get; set; }
		string HelperText { get; set; }
		ADXBackstageGroupStyle GroupStyle { get; set; }
		SortedList WrappedAttributes { get; }
		bool IsValid { get; }
		int ControlsRestricted { get; }
		void SetCollection(ADXRibbonControlCollection collection);
		bool IsControlAllowed(IADXRibbonComponent control, string collectionName);
	}

	/// <summary>The arguments the ribbon callbacks hand to a control's DoAction.</summary>
	public class ADXRibbonOnActionEventArgs : EventArgs
	{
		public readonly IRibbonControl Control;
		public readonly bool Pressed;
		public readonly string SelectedId;
		public readonly int SelectedIndex = -1;
		public readonly string Text;
		public bool CancelDefault;

		public ADXRibbonOnActionEventArgs(IRibbonControl control) { Control = control; }
		public ADXRibbonOnActionEventArgs(IRibbonControl control, bool cancelDefault) { Control = control; CancelDefault = cancelDefault; }
		public ADXRibbonOnActionEventArgs(IRibbonControl control, bool pressed, bool cancelDefault) { Control = control; Pressed = pressed; CancelDefault = cancelDefault; }
		public ADXRibbonOnActionEventArgs(IRibbonControl control, string selectedId, int selectedIndex) { Control = control; SelectedId = selectedId; SelectedIndex = selectedIndex; }
		public ADXRibbonOnActionEventArgs(IRibbonControl control, string text) { Control = control; Text = text; }
	}

	/// <summary>The arguments of a dynamic menu's getContent callback; the control fills XmlContent.</summary>
	public class ADXRibbonOnCreateMenuEventArgs : EventArgs
	{
		public readonly IRibbonControl Control;
		public readonly bool Dynamic;
		public object XmlContent;

		public ADXRibbonOnCreateMenuEventArgs(IRibbonControl control, bool dynamic) { Control = control; Dynamic = dynamic; }
	}

	/// <summary>A property request from the ribbon; a handler may replace Value.</summary>
	public class ADXRibbonPropertyChangingEventArgs : EventArgs
	{
		public readonly ADXRibbonControlPropertyType PropertyType;
		public readonly object Context;
		public object Value;

		public ADXRibbonPropertyChangingEventArgs(ADXRibbonControlPropertyType propertyType, object value, object context)
		{
			PropertyType = propertyType; Value = value; Context = context;
		}
	}

	/// <summary>A property request for one item of a combo box, gallery or drop-down.</summary>
	public class ADXRibbonItemPropertyChangingEventArgs : ADXRibbonPropertyChangingEventArgs
	{
		public readonly int ItemIndex;

		public ADXRibbonItemPropertyChangingEventArgs(ADXRibbonControlPropertyType propertyType, object value, object context, int index)
			: base(propertyType, value, context)
		{
			ItemIndex = index;
		}
	}

	public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);
	public delegate void ADXRibbonOnClick_EventHandler(object sender, IRibbonControl control);
	public delegate void ADXRibbonOnActionChange_EventHandler(object sender, IRibbonControl control, string text);
	public delegate void ADXRibbonOnActionSelected_EventHandler(object sender, IRibbonControl control, string selectedId, int selectedIndex);
	public delegate void ADXRibbonCommand_EventHandler(object sender, IRibbonControl control, bool pressed, ADXCancelEventArgs e);
	public delegate void ADXRibbonPropertyChanging_EventHandler(object sender, ADXRibbonPropertyChangingEventArgs e);
	public delegate void ADXRibbonItemPropertyChanging_EventHandler(object sender, ADXRibbonItemPropertyChangingEventArgs e);
	public delegate void ADXRibbonLoaded_EventHandler(object sender, IRibbonUI ribbon);
}
