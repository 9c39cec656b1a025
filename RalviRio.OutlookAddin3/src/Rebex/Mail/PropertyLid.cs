namespace Rebex.Mail;

/// <summary>
/// Lids of MAPI properties (in the PS_MAPI namespace). 
/// Values of this enum are combined with property namespace GUID 
/// to get property name.
/// </summary>
internal enum PropertyLid
{
    /// <summary>
    /// Members are sorted by name, not value, so neighbours here are rarely neighbours in number.
    /// Check the hex comments for a clash before adding one. No member is 0, so an unassigned field
    /// prints as "0" and Enum.IsDefined rejects it.
    /// </summary>
    AddressBookProviderArrayType = 32809, // 0x00008029
    AddressBookProviderEmailList = 32808, // 0x00008028
    AddressCountryCode = 32989, // 0x000080DD
    AgingDontAgeMe = 34062, // 0x0000850E
    AllAttendeesString = 33336, // 0x00008238
    AllowExternalCheck = 33350, // 0x00008246
    AnniversaryEventEntryId = 32846, // 0x0000804E
    AppointmentAuxiliaryFlags = 33287, // 0x00008207
    AppointmentColor = 33300, // 0x00008214
    AppointmentCounterProposal = 33367, // 0x00008257
    /// <summary>
    /// Values do not follow name order: StartWhole 0x820D, EndWhole 0x820E, StartTime 0x820F,
    /// EndTime 0x8210, EndDate 0x8211, StartDate 0x8212, Duration 0x8213.
    /// </summary>
    AppointmentDuration = 33299, // 0x00008213
    AppointmentEndDate = 33297, // 0x00008211
    AppointmentEndTime = 33296, // 0x00008210
    AppointmentEndWhole = 33294, // 0x0000820E
    AppointmentLastSequence = 33283, // 0x00008203
    AppointmentMessageClass = 36, // 0x00000024
    AppointmentNotAllowPropose = 33370, // 0x0000825A
    AppointmentProposalNumber = 33369, // 0x00008259
    AppointmentProposedDuration = 33366, // 0x00008256
    AppointmentProposedEndWhole = 33361, // 0x00008251
    /// <summary>
    /// 33360 is 0x8250, one below AppointmentProposedEndWhole at 0x8251.
    /// </summary>
    AppointmentProposedStartWhole = 33360,
    AppointmentRecur = 33302, // 0x00008216
    AppointmentReplyName = 33328, // 0x00008230
    AppointmentReplyTime = 33312, // 0x00008220
    AppointmentSequence = 33281, // 0x00008201
    AppointmentSequenceTime = 33282, // 0x00008202
    AppointmentStartDate = 33298, // 0x00008212
    AppointmentStartTime = 33295, // 0x0000820F
    AppointmentStartWhole = 33293, // 0x0000820D
    AppointmentStateFlags = 33303, // 0x00008217
    AppointmentSubType = 33301, // 0x00008215
    AppointmentTimeZoneDefinitionEndDisplay = 33375, // 0x0000825F
    AppointmentTimeZoneDefinitionRecur = 33376, // 0x00008260
    AppointmentTimeZoneDefinitionStartDisplay = 33374, // 0x0000825E
    AppointmentUnsendableRecipients = 33373, // 0x0000825D
    AppointmentUpdateTime = 33318, // 0x00008226
    AttendeeCriticalChange = 1,
    AutoFillLocation = 33338, // 0x0000823A
    AutoLog = 32805, // 0x00008025
    AutoProcessState = 34074, // 0x0000851A
    AutoStartCheck = 33348, // 0x00008244
    Billing = 34101, // 0x00008535
    BirthdayEventEntryId = 32845, // 0x0000804D
    BirthdayLocal = 32990, // 0x000080DE
    BusinessCardCardPicture = 32833, // 0x00008041
    BusinessCardDisplayDefinition = 32832, // 0x00008040
    BusyStatus = 33285, // 0x00008205
    CalendarType = 28, // 0x0000001C
    /// <summary>
    /// 0x9000 is the largest value here; every other member is at most 0x8B05.
    /// </summary>
    Categories = 36864, // 0x00009000
    CcAttendeesString = 33340, // 0x0000823C
    ChangeHighlight = 33284, // 0x00008204
    Classification = 34230, // 0x000085B6
    ClassificationDescription = 34231, // 0x000085B7
    ClassificationGuid = 34232, // 0x000085B8
    ClassificationKeep = 34234, // 0x000085BA
    Classified = 34229, // 0x000085B5
    CleanGlobalObjectId = 35, // 0x00000023
    ClientIntent = 21, // 0x00000015
    ClipEnd = 33334, // 0x00008236
    ClipStart = 33333, // 0x00008235
    CollaborateDoc = 33351, // 0x00008247
    CommonEnd = 34071, // 0x00008517
    CommonStart = 34070, // 0x00008516
    Companies = 34105, // 0x00008539
    ConferencingCheck = 33344, // 0x00008240
    ConferencingType = 33345, // 0x00008241
    ContactCharacterSet = 32803, // 0x00008023
    ContactItemData = 32775, // 0x00008007
    ContactLinkEntry = 34181, // 0x00008585
    ContactLinkName = 34182, // 0x00008586
    ContactLinkSearchKey = 34180, // 0x00008584
    Contacts = 34106, // 0x0000853A
    /// <summary>
    /// The four user fields are consecutive, 0x804F through 0x8052.
    /// </summary>
    ContactUserField1 = 32847, // 0x0000804F
    ContactUserField2 = 32848, // 0x00008050
    ContactUserField3 = 32849, // 0x00008051
    ContactUserField4 = 32850, // 0x00008052
    ConversationActionLastAppliedTime = 34250, // 0x000085CA
    ConversationActionMaxDeliveryTime = 34248, // 0x000085C8
    ConversationActionMoveFolderEid = 34246, // 0x000085C6
    ConversationActionMoveStoreEid = 34247, // 0x000085C7
    ConversationActionVersion = 34251, // 0x000085CB
    ConversationProcessed = 34249, // 0x000085C9
    CurrentVersion = 34130, // 0x00008552
    CurrentVersionName = 34132, // 0x00008554
    /// <summary>
    /// Interval lids are consecutive: DayInterval 17, WeekInterval 18, MonthInterval 19,
    /// YearInterval 20.
    /// </summary>
    DayInterval = 17, // 0x00000011
    /// <summary>
    /// Recurrence lids from 0x1000 upward: DayOfMonth 0x1000, ICalendarDayOfWeekMask 0x1001,
    /// Occurrences 0x1005, MonthOfYear 0x1006, NoEndDateFlag 0x100B, RecurrenceDuration 0x100D.
    /// </summary>
    DayOfMonth = 4096, // 0x00001000
    DelegateMail = 9, // 0x00000009
    Department = 32784, // 0x00008010
    Directory = 33346, // 0x00008242
    DistributionListChecksum = 32844, // 0x0000804C
    DistributionListMembers = 32853, // 0x00008055
    DistributionListName = 32851, // 0x00008053
    DistributionListOneOffMembers = 32852, // 0x00008054
    DistributionListStream = 32868, // 0x00008064
    /// <summary>
    /// Each email slot starts 0x10 after the previous one, at 0x8080, 0x8090 and 0x80A0, where its
    /// DisplayName sits. From that base, AddressType is +2, EmailAddress +3, OriginalDisplayName
    /// +4, OriginalEntryId +5 and RichTextFormat +6. Example: Email2EmailAddress = 0x8090 + 3 =
    /// 0x8093.
    /// </summary>
    Email1AddressType = 32898, // 0x00008082
    Email1DisplayName = 32896, // 0x00008080
    Email1EmailAddress = 32899, // 0x00008083
    Email1OriginalDisplayName = 32900, // 0x00008084
    Email1OriginalEntryId = 32901, // 0x00008085
    Email1RichTextFormat = 32902, // 0x00008086
    Email2AddressType = 32914, // 0x00008092
    Email2DisplayName = 32912, // 0x00008090
    Email2EmailAddress = 32915, // 0x00008093
    Email2OriginalDisplayName = 32916, // 0x00008094
    Email2OriginalEntryId = 32917, // 0x00008095
    Email2RichTextFormat = 32918, // 0x00008096
    Email3AddressType = 32930, // 0x000080A2
    Email3DisplayName = 32928, // 0x000080A0
    Email3EmailAddress = 32931, // 0x000080A3
    Email3OriginalDisplayName = 32932, // 0x000080A4
    Email3OriginalEntryId = 32933, // 0x000080A5
    Email3RichTextFormat = 32934, // 0x000080A6
    EmailList = 32807, // 0x00008027
    EndRecurrenceDate = 15, // 0x0000000F
    EndRecurrenceTime = 16, // 0x00000010

    ExceptionReplaceTime = 33320, // 0x00008228
    /// <summary>
    /// Fax slots keep the email offsets from bases 0x80B0, 0x80C0 and 0x80D0 but have no
    /// DisplayName or RichTextFormat member. Example: Fax3OriginalEntryId = 0x80D0 + 5 = 0x80D5.
    /// </summary>
    Fax1AddressType = 32946, // 0x000080B2
    Fax1EmailAddress = 32947, // 0x000080B3
    Fax1OriginalDisplayName = 32948, // 0x000080B4
    Fax1OriginalEntryId = 32949, // 0x000080B5
    Fax2AddressType = 32962, // 0x000080C2
    Fax2EmailAddress = 32963, // 0x000080C3
    Fax2OriginalDisplayName = 32964, // 0x000080C4
    Fax2OriginalEntryId = 32965, // 0x000080C5
    Fax3AddressType = 32978, // 0x000080D2
    Fax3EmailAddress = 32979, // 0x000080D3
    Fax3OriginalDisplayName = 32980, // 0x000080D4
    Fax3OriginalEntryId = 32981, // 0x000080D5
    FExceptionalAttendees = 33323, // 0x0000822B
    FExceptionalBody = 33286, // 0x00008206
    FileUnder = 32773, // 0x00008005
    FileUnderId = 32774, // 0x00008006
    FileUnderList = 32806, // 0x00008026
    FInvited = 33321, // 0x00008229
    FlagRequest = 34096, // 0x00008530
    FlagString = 34240, // 0x000085C0
    ForwardInstance = 33290, // 0x0000820A
    ForwardNotificationRecipients = 33377, // 0x00008261
    FOthersAppointment = 33327, // 0x0000822F
    FreeBusyLocation = 32984, // 0x000080D8
    GlobalObjectId = 3,
    HasPicture = 32789, // 0x00008015
    /// <summary>
    /// Home, Work and Other keep one order in two blocks: HomeAddress 0x801A, WorkAddress 0x801B
    /// and OtherAddress 0x801C. Their country codes follow the same order at 0x80DA, 0x80DB and
    /// 0x80DC, with AddressCountryCode next at 0x80DD.
    /// </summary>
    HomeAddress = 32794, // 0x0000801A
    HomeAddressCountryCode = 32986, // 0x000080DA
    Html = 32811, // 0x0000802B
    ICalendarDayOfWeekMask = 4097, // 0x00001001
    InboundICalStream = 33402, // 0x0000827A
    InfoPathFormName = 34225, // 0x000085B1
    InstantMessagingAddress = 32866, // 0x00008062
    IntendedBusyStatus = 33316, // 0x00008224
    InternetAccountName = 34176, // 0x00008580
    InternetAccountStamp = 34177, // 0x00008581
    IsException = 10, // 0x0000000A
    IsRecurring = 5, // 0x00000005
    IsSilent = 4, // 0x00000004
    LinkedTaskItems = 33292, // 0x0000820C
    Location = 33288, // 0x00008208
    LogDocumentPosted = 34577, // 0x00008711
    LogDocumentPrinted = 34574, // 0x0000870E
    LogDocumentRouted = 34576, // 0x00008710
    LogDocumentSaved = 34575, // 0x0000870F
    LogDuration = 34567, // 0x00008707
    LogEnd = 34568, // 0x00008708
    LogFlags = 34572, // 0x0000870C
    LogStart = 34566, // 0x00008706
    /// <summary>
    /// Log lids start here at 0x8700 and end at LogTypeDesc 0x8712, with gaps in between.
    /// </summary>
    LogType = 34560, // 0x00008700
    LogTypeDesc = 34578, // 0x00008712
    MeetingType = 38, // 0x00000026
    MeetingWorkspaceUrl = 33289, // 0x00008209
    MonthInterval = 19, // 0x00000013
    MonthOfYear = 4102, // 0x00001006
    MonthOfYearMask = 23, // 0x00000017
    NetShowUrl = 33352, // 0x00008248
    NoEndDateFlag = 4107, // 0x0000100B
    NonSendableBcc = 34104, // 0x00008538
    NonSendableCc = 34103, // 0x00008537
    NonSendableTo = 34102, // 0x00008536
    NonSendBccTrackStatus = 34117, // 0x00008545
    NonSendCcTrackStatus = 34116, // 0x00008544
    NonSendToTrackStatus = 34115, // 0x00008543
    /// <summary>
    /// Note lids: Color 0x8B00, Width 0x8B02, Height 0x8B03, X 0x8B04, Y 0x8B05; no member takes
    /// 0x8B01.
    /// </summary>
    NoteColor = 35584, // 0x00008B00
    NoteHeight = 35587, // 0x00008B03
    NoteWidth = 35586, // 0x00008B02
    NoteX = 35588, // 0x00008B04
    NoteY = 35589, // 0x00008B05
    Occurrences = 4101, // 0x00001005
    /// <summary>
    /// OldLocation 40, OldWhenStartWhole 41 and OldWhenEndWhole 42 are consecutive.
    /// </summary>
    OldLocation = 40, // 0x00000028
    OldRecurrenceType = 24, // 0x00000018
    OldWhenEndWhole = 42, // 0x0000002A
    OldWhenStartWhole = 41, // 0x00000029
    OnlinePassword = 33353, // 0x00008249
    OptionalAttendees = 7,
    OrganizerAlias = 33347, // 0x00008243
    OriginalStoreEntryId = 33335, // 0x00008237
    OtherAddress = 32796, // 0x0000801C
    OtherAddressCountryCode = 32988, // 0x000080DC
    OwnerCriticalChange = 26, // 0x0000001A
    OwnerName = 33326, // 0x0000822E
    PercentComplete = 33026, // 0x00008102
    PostalAddressId = 32802, // 0x00008022
    PostRssChannel = 35076, // 0x00008904
    PostRssChannelLink = 35072, // 0x00008900
    PostRssItemGuid = 35075, // 0x00008903
    PostRssItemHash = 35074, // 0x00008902
    PostRssItemLink = 35073, // 0x00008901
    PostRssItemXml = 35077, // 0x00008905
    PostRssSubscription = 35078, // 0x00008906
    Private = 34054, // 0x00008506
    /// <summary>
    /// Shares 32837 (0x8045) with WorkAddressStreet, so the number alone cannot tell the two apart.
    /// ToString and Enum.GetName on that value may return either name, and a switch cannot hold
    /// both as separate cases.
    /// </summary>
    PromptSendUpdate = 32837, // 0x00008045
    RecurrenceDuration = 4109, // 0x0000100D
    RecurrencePattern = 33330, // 0x00008232
    RecurrenceType = 33329, // 0x00008231
    Recurring = 33315, // 0x00008223
    ReferenceEntryId = 34237, // 0x000085BD
    ReferredBy = 32782, // 0x0000800E
    /// <summary>
    /// Reminder lids run 0x8501 to 0x8505 in this order: Delta, Time, Set, TimeTime, TimeDate.
    /// </summary>
    ReminderDelta = 34049, // 0x00008501
    ReminderFileParameter = 34079, // 0x0000851F
    ReminderOverride = 34076, // 0x0000851C
    ReminderPlaySound = 34078, // 0x0000851E
    ReminderSet = 34051, // 0x00008503
    ReminderSignalTime = 34144, // 0x00008560
    ReminderTime = 34050, // 0x00008502
    ReminderTimeDate = 34053, // 0x00008505
    ReminderTimeTime = 34052, // 0x00008504
    ReminderType = 34077, // 0x0000851D
    RemoteStatus = 34065, // 0x00008511
    /// <summary>
    /// Attendee lists are consecutive: RequiredAttendees 6, OptionalAttendees 7, ResourceAttendees
    /// 8.
    /// </summary>
    RequiredAttendees = 6,
    ResourceAttendees = 8,
    ResponseStatus = 33304, // 0x00008218
    ServerProcessed = 34252, // 0x000085CC
    ServerProcessingActions = 34253, // 0x000085CD
    SharingAnonymity = 35353, // 0x00008A19
    SharingBindingEntryId = 35373, // 0x00008A2D
    SharingBrowseUrl = 35409, // 0x00008A51
    SharingCapabilities = 35351, // 0x00008A17
    SharingConfigurationUrl = 35364, // 0x00008A24
    SharingDataRangeEnd = 35397, // 0x00008A45
    SharingDataRangeStart = 35396, // 0x00008A44
    SharingDetail = 35371, // 0x00008A2B
    SharingExtensionXml = 35361, // 0x00008A21
    SharingFilter = 35347, // 0x00008A13
    SharingFlags = 35338, // 0x00008A0A
    SharingFlavor = 35352, // 0x00008A18
    SharingFolderEntryId = 35349, // 0x00008A15
    SharingIndexEntryId = 35374, // 0x00008A2E
    SharingInitiatorEntryId = 35337, // 0x00008A09
    SharingInitiatorName = 35335, // 0x00008A07
    SharingInitiatorSmtp = 35336, // 0x00008A08
    SharingInstanceGuid = 35356, // 0x00008A1C
    SharingLastAutoSyncTime = 35413, // 0x00008A55
    SharingLastSyncTime = 35359, // 0x00008A1F
    SharingLocalComment = 35405, // 0x00008A4D
    SharingLocalLastModificationTime = 35363, // 0x00008A23
    SharingLocalName = 35343, // 0x00008A0F
    SharingLocalPath = 35342, // 0x00008A0E
    SharingLocalStoreUid = 35401, // 0x00008A49
    SharingLocalType = 35348, // 0x00008A14
    SharingLocalUid = 35344, // 0x00008A10
    SharingOriginalMessageEntryId = 35369, // 0x00008A29
    SharingParentBindingEntryId = 35420, // 0x00008A5C
    SharingParticipants = 35358, // 0x00008A1E
    SharingPermissions = 35355, // 0x00008A1B
    SharingProviderExtension = 35339, // 0x00008A0B
    SharingProviderGuid = 35329, // 0x00008A01
    SharingProviderName = 35330, // 0x00008A02
    SharingProviderUrl = 35331, // 0x00008A03
    SharingRangeEnd = 35399, // 0x00008A47
    SharingRangeStart = 35398, // 0x00008A46
    SharingReciprocation = 35354, // 0x00008A1A
    SharingRemoteByteSize = 35403, // 0x00008A4B
    SharingRemoteComment = 35375, // 0x00008A2F
    SharingRemoteCrc = 35404, // 0x00008A4C
    SharingRemoteLastModificationTime = 35362, // 0x00008A22
    SharingRemoteMessageCount = 35407, // 0x00008A4F
    SharingRemoteName = 35333, // 0x00008A05
    SharingRemotePass = 35341, // 0x00008A0D
    SharingRemotePath = 35332, // 0x00008A04
    SharingRemoteStoreUid = 35400, // 0x00008A48
    SharingRemoteType = 35357, // 0x00008A1D
    SharingRemoteUid = 35334, // 0x00008A06
    SharingRemoteUser = 35340, // 0x00008A0C
    SharingRemoteVersion = 35419, // 0x00008A5B
    SharingResponseTime = 35368, // 0x00008A28
    SharingResponseType = 35367, // 0x00008A27
    SharingRoamLog = 35406, // 0x00008A4E
    SharingStart = 35365, // 0x00008A25
    /// <summary>
    /// Sharing lids lie between 0x8A00 and 0x8A60, with gaps; look up that whole range before using
    /// a free number there.
    /// </summary>
    SharingStatus = 35328, // 0x00008A00
    SharingStop = 35366, // 0x00008A26
    SharingSyncFlags = 35424, // 0x00008A60
    SharingSyncInterval = 35370, // 0x00008A2A
    SharingTimeToLive = 35372, // 0x00008A2C
    SharingTimeToLiveAuto = 35414, // 0x00008A56
    SharingWorkingHoursDays = 35394, // 0x00008A42
    SharingWorkingHoursEnd = 35393, // 0x00008A41
    SharingWorkingHoursStart = 35392, // 0x00008A40
    SharingWorkingHoursTimeZone = 35395, // 0x00008A43
    SideEffects = 34064, // 0x00008510
    SingleBodyICal = 33403, // 0x0000827B
    SmartNoAttach = 34068, // 0x00008514
    SpamOriginalFolder = 34204, // 0x0000859C
    /// <summary>
    /// Recurrence bounds run StartRecurrenceDate 13, StartRecurrenceTime 14, EndRecurrenceDate 15,
    /// EndRecurrenceTime 16.
    /// </summary>
    StartRecurrenceDate = 13, // 0x0000000D
    StartRecurrenceTime = 14, // 0x0000000E
    TaskAcceptanceState = 33066, // 0x0000812A
    TaskAccepted = 33032, // 0x00008108
    TaskActualEffort = 33040, // 0x00008110
    TaskAssigner = 33057, // 0x00008121
    TaskAssigners = 33047, // 0x00008117
    TaskComplete = 33052, // 0x0000811C
    TaskCustomFlags = 33081, // 0x00008139
    TaskDateCompleted = 33039, // 0x0000810F
    TaskDeadOccurrence = 33033, // 0x00008109
    TaskDueDate = 33029, // 0x00008105
    TaskEstimatedEffort = 33041, // 0x00008111
    TaskFCreator = 33054, // 0x0000811E
    TaskFFixOffline = 33068, // 0x0000812C
    TaskFRecurring = 33062, // 0x00008126
    TaskGlobalId = 34073, // 0x00008519
    TaskHistory = 33050, // 0x0000811A
    TaskLastDelegate = 33061, // 0x00008125
    TaskLastUpdate = 33045, // 0x00008115
    TaskLastUser = 33058, // 0x00008122
    TaskMode = 34072, // 0x00008518
    TaskMultipleRecipients = 33056, // 0x00008120
    TaskNoCompute = 33060, // 0x00008124
    TaskOrdinal = 33059, // 0x00008123
    TaskOwner = 33055, // 0x0000811F
    TaskOwnership = 33065, // 0x00008129
    TaskRecurrence = 33046, // 0x00008116
    TaskResetReminder = 33031, // 0x00008107
    TaskRole = 33063, // 0x00008127
    TaskStartDate = 33028, // 0x00008104
    TaskState = 33043, // 0x00008113
    TaskStatus = 33025, // 0x00008101
    TaskStatusOnComplete = 33049, // 0x00008119
    TaskUpdates = 33051, // 0x0000811B
    TaskVersion = 33042, // 0x00008112
    TeamTask = 33027, // 0x00008103
    TimeZone = 12, // 0x0000000C
    TimeZoneDescription = 33332, // 0x00008234
    TimeZoneStruct = 33331, // 0x00008233
    ToAttendeesString = 33339, // 0x0000823B
    ToDoOrdinalDate = 34208, // 0x000085A0
    ToDoSubOrdinal = 34209, // 0x000085A1
    ToDoTitle = 34212, // 0x000085A4
    TrustRecipientHighlights = 33342, // 0x0000823E
    UseTnef = 34178, // 0x00008582
    ValidFlagStringProof = 34239, // 0x000085BF
    VerbResponse = 34084, // 0x00008524
    VerbStream = 34080, // 0x00008520
    WeddingAnniversaryLocal = 32991, // 0x000080DF
    WeekInterval = 18, // 0x00000012
    Where = 2,
    WorkAddress = 32795, // 0x0000801B
    WorkAddressCity = 32838, // 0x00008046
    WorkAddressCountry = 32841, // 0x00008049
    WorkAddressCountryCode = 32987, // 0x000080DB
    WorkAddressPostalCode = 32840, // 0x00008048
    WorkAddressPostOfficeBox = 32842, // 0x0000804A
    WorkAddressState = 32839, // 0x00008047
    /// <summary>
    /// Same value as PromptSendUpdate. Address parts run Street 0x8045, City 0x8046, State 0x8047,
    /// PostalCode 0x8048, Country 0x8049, PostOfficeBox 0x804A.
    /// </summary>
    WorkAddressStreet = 32837, // 0x00008045
    YearInterval = 20, // 0x00000014
    YomiCompanyName = 32814, // 0x0000802E
    /// <summary>
    /// Values run YomiFirstName 0x802C, YomiLastName 0x802D, YomiCompanyName 0x802E, the reverse of
    /// the listed order.
    /// </summary>
    YomiFirstName = 32812, // 0x0000802C
    YomiLastName = 32813, // 0x0000802D
}
