using System;
using Rebex.IO;

namespace Rebex.OutlookMessages
{
    /// <summary>
    /// MAPI object types, starting at 1.
    /// </summary>
    internal enum ObjectType
    {
        Store = 1,
        AddressBook,
        Folder,
        AddressBookContainer,
        Message,
        MailUser,
        Attachment,
        DistributionList,
        ProfileSection,
        Status,
        Session,
        FormInformation
    }

    /// <summary>
    /// Named property sets; Unknown marks a set GUID that is not recognized.
    /// </summary>
    internal enum PropertySet
    {
        Unknown,
        PS_MAPI,
        PS_PUBLIC_STRINGS,
        PS_INTERNET_HEADERS,
        PSETID_Common,
        PSETID_Address,
        PSETID_Appointment,
        PSETID_Meeting,
        PSETID_Log,
        PSETID_Messaging,
        PSETID_Note,
        PSETID_PostRss,
        PSETID_Task,
        PSETID_UnifiedMessaging,
        PSETID_AirSync,
        PSETID_Sharing,
        PSETID_CalendarAsistant,
        PSETID_Attachment,
        PSETID_Report,
        PSETID_Remote
    }

    /// <summary>
    /// A property can be both readable and writable, 0x02 | 0x04 = 0x06.
    /// </summary>
    [Flags]
    internal enum PropertyFlags
    {
        None = 0,
        Mandatory = 0x01,
        Readable = 0x02,
        Writeable = 0x04,
    }

    /// <summary>
    /// Where a property is stored: the top-level message, an embedded message, a recipient or an
    /// attachment.
    /// </summary>
    internal enum PropertyType
    {
        TopLevel = 0,
        Embedded = 1,
        Recipient = 2,
        Attachment = 3
    }

    /// <remarks>
    /// See <see href="https://technet.microsoft.com/en-us/library/ee203920(v=exchg.80).aspx#sec12"/> for details.
    /// </remarks>
    internal enum MessageImportance
    {
        Low = 0,
        Normal = 1,
        High = 2,
    }

    /// <remarks>
    /// See <see href="https://technet.microsoft.com/en-us/library/ee203971(v=exchg.80).aspx#Anchor_12"/> for details.
    /// </remarks>
    internal enum MessagePriority
    {
        /// <summary>
        /// Priority is signed and runs from -1 to +1, while importance runs from 0 to 2.
        /// </summary>
        NonUrgent = -1,
        Normal = 0,
        Urgent = +1,
    }

    /// <remarks>
    /// See <see href="https://technet.microsoft.com/en-us/library/ee218792(v=exchg.80).aspx#%20%200x00000036%20(PidTagSensitivity)%20Property"/> for details.
    /// </remarks>
    internal enum MessageSensitivity
    {
        None = 0,
        Personal = 1,
        Private = 2,
        CompanyConfidential = 3
    }

    /// <summary>
    /// The value 3 is not used here.
    /// </summary>
    internal enum AttachmentMethod
    {
        None = 0,
        ByValue = 1,
        ByReference = 2,
        /// <summary>
        /// The values are stored codes, not flags; 4 is not a combination of 1 and 2.
        /// </summary>
        ByReferenceOnly = 4,
        EmbeddedMessage = 5,
        OleStorage = 6
    }

    /// <summary>
    /// Values start at 1; 0 is not a valid recipient type.
    /// </summary>
    internal enum RecipientType
    {
        To = 1,
        Cc = 2,
        Bcc = 3
    }

    /// <summary>
    /// Access Mapi Flags
    /// </summary>
    /// <remarks>
    /// See <see href="https://msdn.microsoft.com/en-us/library/emh9aad8.aspx"/> for details.
    /// </remarks>
    [Flags]
    internal enum MsgAccess
    {
        /// <summary>
        /// Flags may be combined, for example read and write is 0x03.
        /// </summary>
        Write = 0x00000001,
        Read = 0x00000002,
        Delete = 0x00000004,
        CreateHierarchy = 0x00000008,
        CreateContentMessages = 0x00000010,
        CreateAssociatedMessages = 0x00000020,
    }

    /// <summary>
    /// Access Mapi Flags
    /// </summary>
    /// <remarks>
    /// See <see href="https://msdn.microsoft.com/en-us/library/emh9aad8.aspx"/> for details.
    /// </remarks>
    [Flags]
    internal enum MsgAccessLevel
    {
        /// <summary>
        /// The stream is to be opened for read access.
        /// Use this flag to open messages and attachments.
        /// </summary>
        ReadOnly = 0x00000000,

        /// <summary>
        /// The stream is to be opened for write access as well as reading. 
        /// If used when opening attachments or messages, the client can modify or delete the attachment or the message,
        /// depending on the permission flags set when they were created.
        /// </summary>
        Modify = 0x00000001
    }

    /// <summary>
    /// The values are bit flags and can be combined, for example Read | HasAttach is 0x11.
    /// </summary>
    [Flags]
    internal enum MessageFlags
    {
        None = 0,
        Read = 0x00000001,
        Unsent = 0x00000008,
        /// <summary>
        /// Resend is the bit 0x80, which comes after FAI.
        /// </summary>
        Resend = 0x00000080,

        /// <summary>
        /// The Unmodified bit, if set, means that all flags have their original values, and neither recipients nor attachments are present.
        /// If this bit is clear, one or more of the following might be true: any of the other flags are modified; or recipients and/or attachments might be present.
        /// </summary>
        Unmodified = 0x00000002,

        /// <summary>
        /// The Submit bit MSGFLAG_SUBMIT (0x04) indicates that the message is on its way out.
        /// </summary>
        Submitted = 0x00000004,

        /// <summary>
        /// The HasAttach bit, if set, indicates that the message has one or more attachments.
        /// </summary>
        HasAttach = 0x00000010,

        /// <summary>
        /// The FromMe bit, if set, indicates that this message is from the local user.
        /// </summary>
        FromMe = 0x00000020,

        /// <summary>
        /// The FAI bit, if set, indicates that the message is an FAI message.
        /// </summary>
        FAI = 0x00000040,

        NotifyRead = 0x00000100,

        NotifyUnread = 0x00000200,

        EverRead = 0x00000400,

        /// <summary>
        /// 0x2000 is the same value written without leading zeros.
        /// </summary>
        Internet = 0x2000,

        Untrusted = 0x00008000
    }

    /// <summary>
    /// Get a human readable Text per Exchange client icons per "PidTagLastVerbExecuted" property.
    /// </summary>
    /// <remarks>
    /// See <see href="https://msdn.microsoft.com/en-us/library/ee160087(v=exchg.80).aspx"/> for details.
    /// </remarks>
    internal enum LastVerbExecutedIconIndex
    {
        #region Mail and Mail Report Icon 

        // Post
        Post = 1,

        // Others
        Other = 3,

        // MailMessage
        ReadMail = 0x00000100,

        UnreadMail = 0x00000101,

        SubmittedMail = 0x00000102,

        UnsentMail = 0x00000103,

        ReceiptMail = 0x00000104,

        RepliedMail = 0x00000105,

        ForwardedMail = 0x00000106,

        RemoteMail = 0x00000107,

        // MailReport
        DeliveryReceipt = 0x00000108,

        ReadReceipt = 0x00000109,

        NondeliveryReceipt = 0x0000010A,

        NonreadReceipt = 0x0000010B,

        Recall_SMail = 0x0000010C,

        Recall_FMail = 0x0000010D,

        TrackingMail = 0x0000010E,

        OutOfOfficeMail = 0x0000011B,

        RecallMail = 0x0000011C,

        TrackedMail = 0x00000139,

        /// <summary>
        /// NewMail is -1, a value that does not follow the 0x01xx range.
        /// </summary>
        NewMail = -1

        #endregion

        #region Contact Icon  

        ,Contact = 0x00000200

        #endregion

        #region DistributionList Icon  

        ,DistributionList = 0x00000201

        #endregion

        #region StickyNote Icon  

        ,StickyNoteBlue = 0x00000300,
        StickyNoteGreen = 0x00000301,
        StickyNotePink = 0x00000302,
        StickyNoteYellow = 0x00000303,
        StickyNoteWhite = 0x00000304

        #endregion

        #region Appointment and Meeting Response Icon 

        // Appointment
        ,SingleInstanceAppointment = 0x00000400,

        RecurringAppointment = 0x00000401,

        // Meeting
        SingleInstanceMeeting = 0x00000402,

        RecurringMeeting = 0x00000403,

        MeetingRequest_FullUpdate = 0x00000404,

        // Meeting Response
        Accept = 0x00000405,

        Decline = 0x00000406,

        TentativelyAccept = 0x00000407,

        Cancelation = 0x00000408,

        InformationalUpdate = 0x00000409

        #endregion

        #region Task and Task Response Icon 

        // Task
        ,Task_TaskUpdate = 0x0000500,

        UnassignedRecurringTask = 0x0000501,

        AssigneesTask = 0x0000502,

        AssignersTask = 0x0000503,

        TaskRequest = 0x0000504,

        TaskAcceptance = 0x0000505,

        TaskRejection = 0x0000506

        #endregion

        #region Journal Icon 

        ,JournalConversation = 0x00000601,
        JournalMail = 0x00000602,
        JournalMeetingRequest = 0x00000603,
        JournalMeetingResponse = 0x00000604,
        JournalTaskRequest = 0x00000606,
        JournalTaskResponse = 0x00000607,
        JournalNote = 0x00000608,
        JournalFax = 0x00000609,
        JournalPhoneCall = 0x0000060A,
        JournalTask = 0x0000060B,
        JournalLetter = 0x0000060C,
        JournalMicrosoftOfficeWord = 0x0000060D,
        JournalMicrosoftOfficeExcel = 0x0000060E,
        JournalMicrosoftOfficePowerPoint = 0x0000060F,
        JournalMicrosoftOfficeAccess = 0x00000610,
        JournalDocument = 0x00000612,
        JournalMeeting = 0x00000613,
        JournalMeetingCancellation = 0x00000614,
        JournalRemoteSession = 0x00000615
        #endregion
    }
}
