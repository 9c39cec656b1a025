using System;
using System.CodeDom.Compiler;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ObroVik.MSO {
	#region ObroVikMSO
	/// <summary>
	/// Docking positions for a command bar. Only adxMsoBarFloating and the two popup or menu kinds
	/// are not edge docks.
	/// </summary>
	[ComVisible(false)]
	public enum ADXMsoBarPosition: int
	{
		adxMsoBarLeft = 0,
		adxMsoBarTop = 1,
		adxMsoBarRight = 2,
		adxMsoBarBottom = 3,
		adxMsoBarFloating = 4,
		adxMsoBarPopup = 5,
		adxMsoBarMenuBar = 6,
		// The type library's name for the same position.
		msoBarFloating = adxMsoBarFloating,
	}

	/// <summary>
	/// Flags enum: protections combine by OR. For example, adxMsoBarNoMove | adxMsoBarNoResize
	/// gives 6. The members are declared out of numeric order, so rely on the values and not the
	/// declaration order. adxMsoBarNoProtection is zero and means that no bit is set.
	/// </summary>
	[ComVisible(false)]
	[Flags]
	public enum ADXMsoBarProtection: int
	{
		adxMsoBarNoChangeDock = 16,
		adxMsoBarNoChangeVisible = 8,
		adxMsoBarNoCustomize = 1,
		adxMsoBarNoHorizontalDock = 64,
		adxMsoBarNoMove = 4,
		adxMsoBarNoProtection = 0,
		adxMsoBarNoResize = 2,
		adxMsoBarNoVerticalDock = 32,
		// The type library's name for the same protection.
		msoBarNoCustomize = adxMsoBarNoCustomize,
	}

	[ComVisible(false)]
	public enum ADXMsoBarType: int
	{
		adxMsoBarTypeNormal = 0,
		adxMsoBarTypeMenuBar = 1,
		adxMsoBarTypePopup = 2,
	}

	/// <summary>
	/// The "down" state is -1 rather than 1, and "mixed" is 2. Code that treats a nonzero value as
	/// "down" would also match mixed, so compare with the named member.
	/// </summary>
	[ComVisible(false)]
	public enum ADXMsoButtonState: int
	{
		/// <summary>
		/// -1 is the down state.
		/// </summary>
		adxMsoButtonDown = -1,
		adxMsoButtonMixed = 2,
		adxMsoButtonUp = 0,
	}

	/// <summary>
	/// The values are not contiguous; several members combine lower values. For example, 3 is icon
	/// plus caption, and 11 is 3 plus 8. Declared order differs from numeric order, so never
	/// iterate or index by position.
	/// </summary>
	[ComVisible(false)]
	public enum ADXMsoButtonStyle { 
		adxMsoButtonAutomatic = 0,
		adxMsoButtonCaption = 2,
		adxMsoButtonIcon = 1,
		adxMsoButtonIconAndCaption = 3,
		adxMsoButtonIconAndCaptionBelow = 11,
		adxMsoButtonIconAndWrapCaption = 7,
		adxMsoButtonIconAndWrapCaptionBelow = 15,
		adxMsoButtonWrapCaption = 14,
		// The type library's names for the same styles.
		msoButtonIcon = adxMsoButtonIcon,
		msoButtonIconAndCaption = adxMsoButtonIconAndCaption,
	}

	[ComVisible(false)]
	public enum ADXMsoComboStyle: int
	{
		adxMsoComboNormal = 0,
		adxMsoComboLabel = 1,
	}

	[ComVisible(false)]
	public enum ADXMsoCommandBarButtonHyperlinkType : int
	{
		adxMsoCommandBarButtonHyperlinkNone = 0,
		adxMsoCommandBarButtonHyperlinkOpen = 1,
		adxMsoCommandBarButtonHyperlinkInsertPicture = 2,
	}

#if OTHER_HOSTS // another host's event: not built (see README)
	[ComVisible(false)]
	public delegate void ADXFrontPageBeforeWebPublish_EventHandler(object sender, ADXFrontPageBeforeWebPublishEventArgs e);
#endif

	[ComVisible(false)]
	public delegate void ADXHostAction_EventHandler(object sender, ADXHostActionEventArgs e);

	/// <summary>
	/// hostObj is left untyped because it may come from any supported host.
	/// </summary>
	[ComVisible(false)]
	public delegate void ADXHostActiveObject_EventHandler(object sender, object hostObj);

#if OTHER_HOSTS // another host's event: not built (see README)
	[ComVisible(false)]
	public delegate void ADXHostAfterAction_EventHandler(object sender, ADXHostAfterActionEventArgs e);
#endif

	[ComVisible(false)]
	public delegate void ADXHostBeforeAction_EventHandler(object sender, ADXHostBeforeActionEventArgs e);

	[ComVisible(false)]
	public delegate void ADXHostBeforeSave_EventHandler(object sender, ADXHostBeforeSaveEventArgs e);

	/// <summary>
	/// x86 is zero and is the default for an unassigned field of this type.
	/// </summary>
	[ComVisible(false)]
	public enum ADXHostBitness : int
	{
		x86 = 0,
		x64 = 1,
	}

	/// <summary>
	/// Both the host object and the window are passed as object, so handlers must cast them to the
	/// host's own types.
	/// </summary>
	[ComVisible(false)]
	public delegate void ADXHostWindow_EventHandler(object sender, object hostObj, object window);

	[ComVisible(false)]
	public delegate void ADXInfoPathDocumentBeforeAction_EventHandler(object sender, object document, ADXCancelEventArgs e);

	[ComVisible(false)]
	public delegate void ADXInfoPathDocument_EventHandler(object sender, object document);

	[ComVisible(false)]
	public delegate void ADXInfoPathWindow_EventHandler(object sender, object document, object window);

	/// <summary>
	/// The zero default is jmJustificationModeExpand, even though it is declared last.
	/// </summary>
	[ComVisible(false)]
	public enum ADXJustificationMode: int
	{
		jmJustificationModeCompress = 1,
		jmJustificationModeCompressKana = 2,
		jmJustificationModeExpand = 0,
	}

	[ComVisible(false)]
	public delegate void ADXKeyDown_EventHandler(object sender, ADXKeyDownEventArgs e);

	[ComVisible(false)]
	public enum ADXLetterStyle: int
	{
		lsFullBlock = 0,
		lsModifiedBlock = 1,
		lsSemiBlock = 2,
	}

	/// <summary>
	/// The zero default is hlLetterTop, even though it is declared last.
	/// </summary>
	[ComVisible(false)]
	public enum ADXLetterheadLocation: int
	{
		/// <summary>
		/// Declared out of numeric order.
		/// </summary>
		hlLetterBottom = 1,
		hlLetterLeft = 2,
		hlLetterRight = 3,
		hlLetterTop = 0,
	}

	/// <summary>
	/// Flags enum: lbConnected and lbLoadAtStartup can be set together, so 1 | 2 gives 3.
	/// lbDisconnected is zero, so a test like (value &amp; lbDisconnected) != 0 is never true;
	/// compare the whole value with zero instead.
	/// </summary>
	[ComVisible(false)][Flags]
	public enum ADXLoadBehavior: int
	{
		lbDisconnected = 0,
		lbConnected = 1,
		lbLoadAtStartup = 2,
		/// <summary>
		/// Value 4 is not used in this flag set.
		/// </summary>
		lbLoadOnDemand = 8,
		lbConnectFirstTime = 16,
	}

	[ComVisible(false)]
	public enum ADXMSFormsAlignment: int
	{
		faAlignmentLeft = 0,
		faAlignmentRight = 1,
	}

	[ComVisible(false)]
	public enum ADXMSFormsBackStyle: int
	{
		fbsBackStyleTransparent = 0,
		fbsBackStyleOpaque = 1,
	}

	[ComVisible(false)]
	public enum ADXMSFormsBorderStyle: int
	{
		fbsBorderStyleNone = 0,
		fbsBorderStyleSingle = 1,
	}

	/// <summary>
	/// Value 1 is not declared; only 0 and 2 are named.
	/// </summary>
	[ComVisible(false)]
	public enum ADXMSFormsButtonEffect: int
	{
		fbeButtonEffectFlat = 0,
		fbeuttonEffectSunken = 2,
	}

	[ComVisible(false)]
	public enum ADXMSFormsDisplayStyle: int
	{
		fdsDisplayStyleText = 1,
		fdsDisplayStyleList = 2,
		fdsDisplayStyleCombo = 3,
		fdsDisplayStyleCheckBox = 4,
		fdsDisplayStyleOptionButton = 5,
		fdsDisplayStyleToggle = 6,
		fdsDisplayStyleDropList = 7,
	}

	[ComVisible(false)]
	public enum ADXMSFormsDragBehavior: int
	{
		fdbDragBehaviorDisabled = 0,
		fdbDragBehaviorEnabled = 1,
	}

	[ComVisible(false)]
	public enum ADXMSFormsDropButtonStyle: int
	{
		fdbsDropButtonStylePlain = 0,
		fdbsDropButtonStyleArrow = 1,
		fdbsDropButtonStyleEllipsis = 2,
		fdbsDropButtonStyleReduce = 3,
	}

	[ComVisible(false)]
	public enum ADXMSFormsEnterFieldBehavior: int
	{
		fefbEnterFieldBehaviorSelectAll = 0,
		fefbEnterFieldBehaviorRecallSelection = 1,
	}

	[ComVisible(false)]
	public enum ADXMSFormsIMEMode: int
	{
		fimIMEModeNoControl = 0,
		fimIMEModeOn = 1,
		fimIMEModeOff = 2,
		fimIMEModeDisable = 3,
		fimIMEModeHiragana = 4,
		fimIMEModeKatakana = 5,
		fimIMEModeKatakanaHalf = 6,
		fimIMEModeAlphaFull = 7,
		fimIMEModeAlpha = 8,
		fimIMEModeHangulFull = 9,
		fimIMEModeHangul = 10,
		fimIMEModeHanziFull = 11,
		fimIMEModeHanzi = 12,
	}

	[ComVisible(false)]
	public enum ADXMSFormsListStyle: int
	{
		flsListStylePlain = 0,
		flsListStyleOption = 1,
	}

	[ComVisible(false)]
	public enum ADXMSFormsMatchEntry: int
	{
		fmeMatchEntryFirstLetter = 0,
		fmeMatchEntryComplete = 1,
		fmeMatchEntryNone = 2,
	}

	/// <summary>
	/// Values 4 and 5 are skipped, and fmpMousePointerCustom jumps to 99. A range check that uses
	/// the lowest and highest members will accept the unnamed values in between.
	/// </summary>
	[ComVisible(false)]
	public enum ADXMSFormsMousePointer: int
	{
		fmpMousePointerDefault = 0,
		fmpMousePointerArrow = 1,
		fmpMousePointerCross = 2,
		fmpMousePointerIBeam = 3,
		fmpMousePointerSizeNESW = 6,
		fmpMousePointerSizeNS = 7,
		fmpMousePointerSizeNWSE = 8,
		fmpMousePointerSizeWE = 9,
		fmpMousePointerUpArrow = 10,
		fmpMousePointerHourGlass = 11,
		fmpMousePointerNoDrop = 12,
		/// <summary>
		/// Value 13 follows 12 with no gap.
		/// </summary>
		fmpMousePointerAppStarting = 13,
		fmpMousePointerHelp = 14,
		fmpMousePointerSizeAll = 15,
		fmpMousePointerCustom = 99,
	}

	[ComVisible(false)]
	public enum ADXMSFormsMultiSelect: int
	{
		fmsMultiSelectSingle = 0,
		fmsMultiSelectMulti = 1,
		fmsMultiSelectExtended = 2,
	}

	/// <summary>
	/// foOrientationAuto is -1, so the zero default of a field of this type is
	/// foOrientationVertical, not automatic.
	/// </summary>
	[ComVisible(false)]
	public enum ADXMSFormsOrientation: int
	{
		/// <summary>
		/// -1 is the automatic orientation.
		/// </summary>
		foOrientationAuto = -1,
		foOrientationVertical = 0,
		foOrientationHorizontal = 1,
	}

	[ComVisible(false)]
	public enum ADXMSFormsPictureAlignment: int
	{
		fpaPictureAlignmentTopLeft = 0,
		fpaPictureAlignmentTopRight = 1,
		fpaPictureAlignmentCenter = 2,
		fpaPictureAlignmentBottomLeft = 3,
		fpaPictureAlignmentBottomRight = 4,
	}

	[ComVisible(false)]
	public enum ADXMSFormsPicturePosition : int
	{
		fppPicturePositionLeftTop = 0,
		fppPicturePositionLeftCenter = 1,
		fppPicturePositionLeftBottom = 2,
		fppPicturePositionRightTop = 3,
		fppPicturePositionRightCenter = 4,
		fppPicturePositionRightBottom = 5,
		fppPicturePositionAboveLeft = 6,
		fppPicturePositionAboveCenter = 7,
		fppPicturePositionAboveRight = 8,
		fppPicturePositionBelowLeft = 9,
		fppPicturePositionBelowCenter = 10,
		fppPicturePositionBelowRight = 11,
		fppPicturePositionCenter = 12,
	}

	/// <summary>
	/// Value 2 is not declared. Casting an int of 2 yields an unnamed value.
	/// </summary>
	[ComVisible(false)]
	public enum ADXMSFormsPictureSizeMode : int
	{
		fpsmPictureSizeModeClip = 0,
		fpsmPictureSizeModeStretch = 1,
		fpsmPictureSizeModeZoom = 3,
	}

	[ComVisible(false)]
	public enum ADXMSFormsShowDropButtonWhen: int
	{
		fsdbShowDropButtonWhenNever = 0,
		fsdbShowDropButtonWhenFocus = 1,
		fsdbShowDropButtonWhenAlways = 2,
	}

	/// <summary>
	/// Value 1 is not declared. Only 0 and 2 are valid styles.
	/// </summary>
	[ComVisible(false)]
	public enum ADXMSFormsStyle: int
	{
		fsStyleDropDownCombo = 0,
		fsStyleDropDownList = 2,
	}

	/// <summary>
	/// Values start at 1, so zero is not a named member. A default-initialized field holds an
	/// unnamed value until it is assigned.
	/// </summary>
	[ComVisible(false)]
	public enum ADXMSFormsTextAlign: int
	{
		fmTextAlignLeft = 1,
		fmTextAlignCenter = 2,
		fmTextAlignRight = 3,
	}

	/// <summary>
	/// The cancel and effect parameters are typed object, not bool or int. Handlers receive the
	/// host's boxed or wrapped value and must change it through that object for the change to reach
	/// the host.
	/// </summary>
	[ComVisible(false)]
	public delegate void ADXMsfBeforeDragOver_EventHandler(object sender, object cancel, object data, float x, float y, ADXDragState dragState, object effect, short shift);

#if OTHER_HOSTS // another host's event: not built (see README)
	[ComVisible(false)]
	public delegate void ADXMsfBeforeDropOrPaste_EventHandler(object sender, object cancel, ADXAction action, object data, float x, float y, object effect, short shift);
#endif

	[ComVisible(false)]
	public delegate void ADXMsfDblClick_EventHandler(object sender, object cancel);

	/// <summary>
	/// Both sCode and helpContext are long (64-bit). Values narrower than that must be widened when
	/// the event is raised.
	/// </summary>
	[ComVisible(false)]
	public delegate void ADXMsfError_EventHandler(object sender, short number, object description, long sCode, string source, string helpFile, long helpContext, object cancelDisplay);

	/// <summary>
	/// keyCode is an object so that the host's by-reference value can be passed through. A handler
	/// that wants to swallow or change a key acts on that object.
	/// </summary>
	[ComVisible(false)]
	public delegate void ADXMsfKeyDown_EventHandler(object sender, object keyCode, short shift);

	/// <summary>
	/// keyAscii is passed as an object for the same reason, so the host can read back any change.
	/// </summary>
	[ComVisible(false)]
	public delegate void ADXMsfKeyPress_EventHandler(object sender, object keyAscii);

	[ComVisible(false)]
	public delegate void ADXMsfKeyUp_EventHandler(object sender, object keyCode, short shift);

	/// <summary>
	/// The mouse delegates share one signature: button and shift arrive as short bit masks, and x
	/// and y as float.
	/// </summary>
	[ComVisible(false)]
	public delegate void ADXMsfMouseDown_EventHandler(object sender, short button, short shift, float x, float y);

	[ComVisible(false)]
	public delegate void ADXMsfMouseMove_EventHandler(object sender, short button, short shift, float x, float y);

	[ComVisible(false)]
	public delegate void ADXMsfMouseUp_EventHandler(object sender, short button, short shift, float x, float y);

	/// <summary>
	/// Numbering starts at 1, so zero is not a control kind and can serve as "none" only by
	/// convention of the caller.
	/// </summary>
	[ComVisible(false)]
	public enum ADXNativeMSFControl : int
	{
		msfCheckBox = 1,
		msfComboBox = 2,
		msfCommandButton = 3,
		msfImage = 4,
		msfLabel = 5,
		msfListBox = 6,
		msfOptionButton = 7,
		msfScrollBar = 8,
		msfSpinButton = 9,
		msfTextBox = 10,
		msfToggleButton = 11,
	}

	/// <summary>
	/// adxOlActionNone is zero, so a default-initialized field of this type performs no action.
	/// </summary>
	[ComVisible(false)]
	public enum ADXOLItemTypeAction : int
	{
		adxOlActionNone = 0,
		adxOlActionShow = 1,
		adxOlActionEnable = 2
	}

	/// <summary>
	/// These values match the corresponding members of ADXOlDefaultFolders, for example Inbox and
	/// olFolderInbox are both 6. That lets a value be cast between the two enums; keep them equal
	/// if either one changes.
	/// </summary>
	[ComVisible(false)]
	public enum ADXOLSolutionFolderType
	{
		Inbox = 6,
		Calendar = 9,
		Contacts = 10,
		Journal = 11,
		Notes = 12,
		/// <summary>
		/// Tasks is 13, the same as olFolderTasks.
		/// </summary>
		Tasks = 13,
		Drafts = 16
	}

	/// <summary>
	/// This delegate is the only one here without ComVisible(false). It therefore takes the
	/// assembly's default COM visibility.
	/// </summary>
	public delegate void ADXOLSolutionModuleParentFolderRequest(object sender, ref object parentFolder);

	/// <summary>
	/// This is the only enum here visible to COM. Each host is one bit, so a set of hosts is their
	/// sum. For example, ohaExcel | ohaWord | ohaOutlook gives 7. Adding a host needs the next
	/// unused power of two, which is 2048, or masks that are already stored will start to match the
	/// wrong host.
	/// </summary>
	[ComVisible(true)]
	[Flags]
	public enum ADXOfficeHostApp: int
	{
		ohaUnknown = 0,
		ohaExcel = 1,
		ohaWord = 2,
		ohaOutlook = 4,
		/// <summary>
		/// ohaPowerPoint is bit 3.
		/// </summary>
		ohaPowerPoint = 8,
		ohaAccess = 16,
		ohaProject = 32,
		ohaFrontPage = 64,
		ohaMapPoint = 128,
		ohaVisio = 256,
		ohaPublisher = 512,
		/// <summary>
		/// ohaInfoPath is the highest bit currently used.
		/// </summary>
		ohaInfoPath = 1024,
	}

	[ComVisible(false)]
	public delegate void ADXOlAttachmentSelectionChange_EventHandler(object sender, object sourceObject);

	[ComVisible(false)]
	public enum ADXOlBarShortcutViewType: int
	{
		adxOlLargeIcon = 0,
		adxOlSmallIcon = 1,
	}

	[ComVisible(false)]
	public delegate void ADXOlBeforeFolderSharingDialog_EventHandler(object sender, ADXOlBeforeFolderSharingDialogEventArgs e);

	[ComVisible(false)]
	public delegate void ADXOlBeforeFormRegionShow_EventHandler(object sender, object formRegion);

	[ComVisible(false)]
	public delegate void ADXOlBeforeOptionPageAdd_EventHandler(object sender, ADXOptionPageAddEventArgs e);

	[ComVisible(false)]
	public delegate void ADXOlBeforeReminderShow_EventHandler(object sender, ADXCancelEventArgs e);

	[ComVisible(false)]
	public enum ADXOlContextMenu : int
	{
		olItemContextMenu = 0,
		olViewContextMenu = 1,
		olFolderContextMenu = 2,
		olAttachmentContextMenu = 3,
		olStoreContextMenu = 4,
		olShortcutContextMenu = 5,
	}

	[ComVisible(false)]
	public delegate void ADXOlContextMenuClose_EventHandler(object sender, ADXOlContextMenu contextMenu);

	[ComVisible(false)]
	public delegate void ADXOlContextMenu_EventHandler(object sender, object commandBar, object target);

	/// <summary>
	/// The numbering has gaps, and values 1, 2, 7, 8, 14, 15 and 17 are not declared. A cast from
	/// an int can therefore produce an unnamed value, and Enum.IsDefined reports false for it.
	/// </summary>
	[ComVisible(false)]
	public enum ADXOlDefaultFolders: int
	{
		olFolderDeletedItems = 3,
		olFolderOutbox = 4,
		olFolderSentMail = 5,
		olFolderInbox = 6,
		olFolderCalendar = 9,
		olFolderContacts = 10,
		olFolderJournal = 11,
		olFolderNotes = 12,
		olFolderTasks = 13,
		olFolderDrafts = 16,
		olPublicFoldersAllPublicFolders = 18,
		olFolderConflicts = 19,
		olFolderSyncIssues = 20,
		olFolderLocalFailures = 21,
		olFolderServerFailures = 22,
		olFolderJunk = 23,
	}

	[ComVisible(false)]
	public delegate void ADXOlExplorerBeforeFolderSwitch_EventHandler(object sender, ADXOlExplorerBeforeFolderSwitchEventArgs e);

	[ComVisible(false)]
	public delegate void ADXOlExplorerBeforeItemPaste_EventHandler(object sender, ADXOlExplorerBeforeItemPasteEventArgs e);

	[ComVisible(false)]
	public delegate void ADXOlExplorerBeforeViewSwitch_EventHandler(object sender, ADXOlExplorerBeforeViewSwitchEventArgs e);

	/// <summary>
	/// Flags enum: the value can hold several item types at once. For example, olMailItem |
	/// olPostItem gives 65. A new member must be an unused power of two so existing combinations
	/// keep their meaning. olUnknownItem is zero and can only be tested by equality.
	/// </summary>
	[ComVisible(false)][Flags]
	public enum ADXOlExplorerItemTypes: int
	{
		olUnknownItem = 0,
		olMailItem = 1,
		olAppointmentItem = 2,
		olContactItem = 4,
		olTaskItem = 8,
		olJournalItem = 16,
		olNoteItem = 32,
		olPostItem = 64,
		olDistributionListItem = 128,
		// The designer's names for the same folder kinds; a public folder holds post items.
		oetMail = olMailItem,
		oetCalendar = olAppointmentItem,
		oetContacts = olContactItem,
		oetTasks = olTaskItem,
		oetJournal = olJournalItem,
		oetNotes = olNoteItem,
		oetPublicFolder = olPostItem,
		// A folder shown in the mail view; no item type stands for it, so the item type checks
		// neither need nor test it.
		oetFolderInMailView = 256,
	}

	[ComVisible(false)]
	public delegate void ADXOlExplorer_EventHandler(object sender, object explorer);

	/// <summary>
	/// Values run from 1 to 12 but are declared out of order. Zero is not a member, so a
	/// default-initialized field of this type holds an unnamed value.
	/// </summary>
	[ComVisible(false)]
	public enum ADXOlFormRegionIcon : int
	{
		olFormRegionIconDefault = 1,
		olFormRegionIconEncrypted = 9,
		olFormRegionIconForwarded = 5,
		olFormRegionIconPage = 11,
		olFormRegionIconRead = 3,
		olFormRegionIconRecurring = 12,
		olFormRegionIconReplied = 4,
		olFormRegionIconSigned = 8,
		olFormRegionIconSubmitted = 7,
		olFormRegionIconUnread = 2,
		olFormRegionIconUnsent = 6,
		olFormRegionIconWindow = 10,
	}

	[ComVisible(false)]
	public enum ADXOlFormRegionMode : int
	{
		olFormRegionRead = 0,
		olFormRegionCompose = 1,
		olFormRegionPreview = 2,
	}

	[ComVisible(false)]
	public enum ADXOlFormRegionSize : int
	{
		olFormRegionTypeSeparate = 0,
		olFormRegionTypeAdjoining = 1,
	}

	[ComVisible(false)]
	public delegate void ADXOlGetFormRegionIcon_EventHandler(object sender, ADXOlGetFormRegionIconEventArgs e);

	[ComVisible(false)]
	public delegate void ADXOlGetFormRegionManifest_EventHandler(object sender, ADXOlGetFormRegionManifestEventArgs e);

	[ComVisible(false)]
	public delegate void ADXOlGetFormRegionStorage_EventHandler(object sender, ADXOlGetFormRegionStorageEventArgs e);

	/// <summary>
	/// Flags enum whose bits run from 1 up to 131072 (2^17). A combination of several item types
	/// stays below 262144, so it fits easily in an int. olUnknown is zero and matches no bit test.
	/// </summary>
	[ComVisible(false)][Flags]
	public enum ADXOlInspectorItemTypes: int
	{
		olUnknown = 0,
		olRecipient = 1,
		olAppointment = 2,
		olMeetingRequest = 4,
		olMeetingCancellation = 8,
		olMeetingResponseNegative = 16,
		olMeetingResponsePositive = 32,
		olMeetingResponseTentative = 64,
		olContact = 128,
		olJournal = 256,
		olMail = 512,
		olPost = 1024,
		olTask = 2048,
		olTaskRequest = 4096,
		olTaskRequestUpdate = 8192,
		olTaskRequestAccept = 16384,
		olTaskRequestDecline = 32768,
		olDistributionList = 65536,
		/// <summary>
		/// olReport is the highest bit, 2^17.
		/// </summary>
		olReport = 131072,
	}

	/// <summary>
	/// folderName is passed next to the inspector so a handler can filter by folder without
	/// querying the host object.
	/// </summary>
	[ComVisible(false)]
	public delegate void ADXOlInspector_EventHandler(object sender, object inspector, string folderName);

	[ComVisible(false)]
	public delegate void ADXOlItemSend_EventHandler(object sender, ADXOlItemSendEventArgs e);

	[ComVisible(false)]
	public delegate void ADXOlItem_EventHandler(object sender, object item);

	[ComVisible(false)]
	public delegate void ADXOlNamespaceBeforeOptionPageAdd_EventHandler(object sender, object folder, ADXOptionPageAddEventArgs e);

	[ComVisible(false)]
	public delegate void ADXOlNamespaceOptionPages_EventHandler(object sender, object optionPages, object folder);

	/// <summary>
	/// entryIDCollection is a single string that may carry several entry IDs. Split it before
	/// looking up items.
	/// </summary>
	[ComVisible(false)]
	public delegate void ADXOlNewMailEx_EventHandler(object sender, string entryIDCollection);

	[ComVisible(false)]
	public delegate void ADXOlOptionPages_EventHandler(object sender, object optionPages);

	[ComVisible(false)]
	public delegate void ADXOlPageChange_EventHandler(object sender, ADXOlPageChangeEventArgs e);

	[ComVisible(false)]
	public delegate void ADXOlReminder_EventHandler(object sender, object reminderObj);

	[ComVisible(false)]
	public delegate void ADXOlSyncObjectEnd_EventHandler(object sender, object syncObject);

	[ComVisible(false)]
	public delegate void ADXOlSyncObjectError_EventHandler(object sender, object syncObject, int code, string description);

	/// <summary>
	/// value and max describe progress as a fraction value/max. For example, 25 of 100 is a
	/// quarter. max can be zero, so guard against division by zero.
	/// </summary>
	[ComVisible(false)]
	public delegate void ADXOlSyncObjectProgress_EventHandler(object sender, object syncObject, ADXOlSyncState state, string description, int value, int max);

	[ComVisible(false)]
	public delegate void ADXOlSyncObjectStart_EventHandler(object sender, object syncObject);

	[ComVisible(false)]
	public enum ADXOlSyncState: int
	{
		/// <summary>
		/// ssSyncStopped is zero, so it is the default state.
		/// </summary>
		ssSyncStopped = 0,
		ssSyncStarted = 1,
	}

	[ComVisible(false)]
	public enum ADXParseMsoXmlTypeAs: int
	{
		/// <summary>
		/// Values start at 1; zero is not a parse mode.
		/// </summary>
		pxtDefault = 1,
		pxtControl = 2,
	}

#if OTHER_HOSTS // another host's event: not built (see README)
	[ComVisible(false)]
	public delegate void ADXPowerPointPresentationBeforeClose_EventHandler(object sender, ADXPowerPointPresentationBeforeCloseEventArgs e);
#endif

	[ComVisible(false)]
	public delegate void ADXPowerPointPresentationCloseFinal_EventHandler(object sender, object presentation);

	[ComVisible(false)]
	public delegate void ADXPowerPointPresentationSync_EventHandler(object sender, object presentation, object syncEventType);

	[ComVisible(false)]
	public delegate void ADXPowerPointProtectedViewWindowActivate_EventHandler(object sender, object protectedViewWindow);

#if OTHER_HOSTS // another host's event: not built (see README)
	[ComVisible(false)]
	public delegate void ADXPowerPointProtectedViewWindowBeforeClose_EventHandler(object sender, ADXPowerPointProtectedViewWindowBeforeCloseEventArgs e);
#endif

#if OTHER_HOSTS // another host's event: not built (see README)
	[ComVisible(false)]
	public delegate void ADXPowerPointProtectedViewWindowBeforeEdit_EventHandler(object sender, ADXPowerPointProtectedViewWindowBeforeEditEventArgs e);
#endif

	[ComVisible(false)]
	public delegate void ADXPowerPointProtectedViewWindowDeactivate_EventHandler(object sender, object protectedViewWindow);

	[ComVisible(false)]
	public delegate void ADXPowerPointProtectedViewWindowOpen_EventHandler(object sender, object protectedViewWindow);

	[ComVisible(false)]
	public delegate void ADXPowerPointSlideShowNextClick_EventHandler(object sender, object slideShowWindow, object effect);

	[ComVisible(false)]
	public delegate void ADXPowerPointSlideShow_EventHandler(object sender, object window);

#if OTHER_HOSTS // another host's event: not built (see README)
	[ComVisible(false)]
	public delegate void ADXProjectAfterCubeBuilt_EventHandler(object sender, ADXProjectAfterCubeBuiltEventArgs e);
#endif

	/// <summary>
	/// The parameter name assigment is part of the public signature. Renaming it would break
	/// callers that use named arguments.
	/// </summary>
	[ComVisible(false)]
	public delegate void ADXProjectBeforeAssignmentChange2_EventHandler(object sender, object assigment, ADXAssignmentField field, object newVal, object info);

	[ComVisible(false)]
	public delegate void ADXProjectBeforeAssignmentChange_EventHandler(object sender, ADXProjectBeforeAssignmentChangeEventArgs e);

	[ComVisible(false)]
	public delegate void ADXProjectBeforeChange_EventHandler(object sender, ADXProjectBeforeChangeEventArgs e);

#if OTHER_HOSTS // another host's event: not built (see README)
	/// <summary>
	/// interimFrom is typed ADXSaveBaselineTo here, while the save-baseline handler uses
	/// ADXSaveBaselineFrom for its source. Keep this in mind when passing values between the two
	/// events.
	/// </summary>
	[ComVisible(false)]
	public delegate void ADXProjectBeforeClearBaseline_EventHandler(object sender, object project, bool interim, ADXBaselines bl, ADXSaveBaselineTo interimFrom, bool allTasks, object info);
#endif

	[ComVisible(false)]
	public delegate void ADXProjectBeforeClose_EventHandler(object sender, object info);

#if OTHER_HOSTS // another host's event: not built (see README)
	[ComVisible(false)]
	public delegate void ADXProjectBeforePublish_EventHandler(object sender, ADXProjectBeforePublishEventArgs e);
#endif

	[ComVisible(false)]
	public delegate void ADXProjectBeforeResourceChange2_EventHandler(object sender, object res, ADXField field, object newVal, object Info);

	[ComVisible(false)]
	public delegate void ADXProjectBeforeSave2_EventHandler(object sender, object project, bool saveAsUi, object info);

#if OTHER_HOSTS // another host's event: not built (see README)
	[ComVisible(false)]
	public delegate void ADXProjectBeforeSaveBaseline_EventHandler(object sender, object project, bool interim, ADXBaselines bl, ADXSaveBaselineFrom interimCopy, ADXSaveBaselineTo interimInto, bool allTasks, bool rollupToSummaryTasks, bool rollupFromSubtasks, object Info);
#endif

	[ComVisible(false)]
	public delegate void ADXProjectBeforeTaskChange2_EventHandler(object sender, object task, ADXField field, object newVal, object info);

	[ComVisible(false)]
	public delegate void ADXProjectConnectionStatusChanged_EventHandler(object sender, bool online);

	[ComVisible(false)]
	public delegate void ADXProjectInfo_EventHandler(object sender, object project, object info);

	[ComVisible(false)]
	public delegate void ADXProjectIsFunctionalitySupported_EventHandler(object sender, object info, string functionality);

	[ComVisible(false)]
	public delegate void ADXProjectJobCompleted_EventHandler(object sender, string name, string projGuid, string jobGuid, int jobType, int lResult);

	[ComVisible(false)]
	public delegate void ADXProjectJobStart_EventHandler(object sender, string name, string projGuid, string jobGuid, int jobType, int lResult);

#if OTHER_HOSTS // another host's event: not built (see README)
	[ComVisible(false)]
	public delegate void ADXProjectLoadWebPage_EventHandler(object sender, ADXProjectLoadWebPageEventArgs e);
#endif

#if OTHER_HOSTS // another host's event: not built (see README)
	[ComVisible(false)]
	public delegate void ADXProjectLoadWebPane_EventHandler(object sender, ADXProjectLoadWebPaneEventArgs e);
#endif

	[ComVisible(false)]
	public delegate void ADXProjectNew_EventHandler(object sender, object project, int id);

	[ComVisible(false)]
	public delegate void ADXProjectOnUndoOrRedo_EventHandler(object sender, string label, string GUID, bool undo);

	[ComVisible(false)]
	public delegate void ADXProjectPaneActivate_EventHandler(object sender);

	[ComVisible(false)]
	public delegate void ADXProjectSaveCompletedToServer_EventHandler(object sender, string name, string projGuid);

	[ComVisible(false)]
	public delegate void ADXProjectSaveStartingToServer_EventHandler(object sender, string name, string projGuid);

	[ComVisible(false)]
	public delegate void ADXProjectSecondaryViewChange_EventHandler(object sender, object window, object prevView, object newView, bool success);

	[ComVisible(false)]
	public delegate void ADXProjectWindowBeforeViewChange_EventHandler(object sender, object window, object prevView, object newView, bool projectHasViewWindow, object Info);

	[ComVisible(false)]
	public delegate void ADXProjectWindowGoalAreaChange_EventHandler(object sender, object window, int goalArea);

	[ComVisible(false)]
	public delegate void ADXProjectWindowSelectionChange_EventHandler(object sender, object window, object selection, object selType);

	[ComVisible(false)]
	public delegate void ADXProjectWindowSidepaneDisplayChange_EventHandler(object sender, object window, bool close);

	[ComVisible(false)]
	public delegate void ADXProjectWindowSidepaneTaskChange_EventHandler(object sender, object window, int ID, bool isGoalArea);

	[ComVisible(false)]
	public delegate void ADXProjectWindowViewChange_EventHandler(object sender, object window, object prevView, object newView, bool success);

	[ComVisible(false)]
	public delegate void ADXProjectWorkpaneDisplayChange_EventHandler(object sender, bool displayState);

	/// <summary>
	/// ptNoProtection is -1 and ptAllowOnlyRevisions is 0. Zero therefore means a protection mode,
	/// not "none". A default-initialized field of this type reads as ptAllowOnlyRevisions.
	/// </summary>
	[ComVisible(false)]
	public enum ADXProtectionType: int
	{
		ptAllowOnlyComments = 1,
		ptAllowOnlyFormFields = 2,
		ptAllowOnlyRevisions = 0,
		/// <summary>
		/// -1 means no protection.
		/// </summary>
		ptNoProtection = -1,
	}

#if OTHER_HOSTS // another host's event: not built (see README)
	[ComVisible(false)]
	public delegate void ADXPublisherBeforeMerge_EventHandler(object sender, ADXPublisherBeforeMergeEventArgs e);
#endif

#if OTHER_HOSTS // another host's event: not built (see README)
	[ComVisible(false)]
	public delegate void ADXPublisherGenerateBarcode_EventHandler(object sender, ADXPublisherGenerateBarcodeEventArgs e);
#endif

	[ComVisible(false)]
	public delegate void ADXPublisherWizardStateChange_EventHandler(object sender, object document, int fromState);

	/// <summary>
	/// ribbonId identifies which ribbon is about to be built, so a handler can act on one ribbon
	/// type only.
	/// </summary>
	[ComVisible(false)]
	public delegate void ADXRibbonBeforeCreate_EventHandler(object sender, string ribbonId);
	#endregion
}
