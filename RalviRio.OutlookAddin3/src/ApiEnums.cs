/*
 * Declares enums and string constants for settings, scheduling, archive and file group state,
 * users and rights, directory providers, authentication and a byte-coded RPC protocol, plus one
 * static holder of portable-mode settings. Most enums number their members from zero in
 * declaration order. The [Flags] enums give each single option its own power of two so options
 * combine with |. Many members carry an EnumString attribute with a separate text name.
 * PortableMode is the only mutable state, and its static fields are shared by every reader in the
 * process.
 */
using System;
using Newtonsoft.Json;

/// <summary>
/// All three fields are plain statics with no synchronization. They hold false and null until some
/// code assigns them, and nothing ties the two directory paths to IsPortable, so a reader must cope
/// with a null path.
/// </summary>
internal static class PortableMode
{
    public static bool IsPortable;
    public static string PortableBaseDirectory;
    public static string PortableDataDirectory;
}

/// <summary>
/// None is 0, so a default-initialized field of this type reads as None.
/// </summary>
internal enum OfficeSignatureMode
{
    None,
    Office365_Modern,
    SignedEnvelope,
}

/// <summary>
/// Each option is a separate bit, so several can be reported together: a target archive that exists
/// and is used in a retention policy gives 1 | 4 = 5.
/// </summary>
[Flags]
internal enum ArchiveReferenceFlags
{
    None = 0,
    TargetArchiveExists = 1,
    SourceArchiveUsedInRetentionPolicy = 2,
    TargetArchiveUsedInRetentionPolicy = 4,
    SourceArchiveUsedInFolderPermission = 8,
    TargetArchiveUsedInFolderPermission = 16,
}

internal static class ComplianceFeatureNames
{
    public const string ComplianceRetentionPolicies = "compliance.RetentionPolicies";
}

internal enum PasswordKind
{
    UserPassword,
    AppPassword,
}

/// <summary>
/// Member values come from position, 0 to 2, while the EnumString text is the lowercase name.
/// Reordering members changes their numbers but not their strings.
/// </summary>
internal enum ScheduleState
{
    [EnumString("disabled")]
    Disabled,
    [EnumString("pending")]
    Pending,
    [EnumString("active")]
    Active,
}

/// <summary>
/// The StringEnumConverter makes Json.NET write "ArchiveDate" or "MessageDate" instead of 0 or 1,
/// so renaming a member changes the JSON text while reordering does not.
/// </summary>
[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
internal enum RetentionDateBasis
{
    ArchiveDate,
    MessageDate,
}

internal enum KeyFileStatus
{
    [EnumString("none")]
    None,
    [EnumString("undefined")]
    Undefined,
    [EnumString("noEncryptionKey")]
    NoEncryptionKey,
    [EnumString("foreign")]
    Foreign,
    [EnumString("invalidProperties")]
    InvalidProperties,
}

internal enum JobStatus
{
    [EnumString("running")]
    Running,
    [EnumString("succeeded")]
    Succeeded,
    [EnumString("failed")]
    Failed,
    [EnumString("cancelled")]
    Cancelled,
}

/// <summary>
/// All = 3 is RalviRioServer | RalviRioCloudEdition. Update it if another edition bit is added.
/// </summary>
[Flags]
internal enum EditionFlags
{
    None = 0,
    RalviRioServer = 1,
    RalviRioCloudEdition = 2,
    All = 3,
}

internal enum LogTarget
{
    None,
    EventLog,
    FileSystem,
}

/// <summary>
/// Values start at 1, so default(AuthenticationKind), which is 0, matches neither member; an
/// unassigned field holds that unnamed value.
/// </summary>
public enum AuthenticationKind
{
    Standard = 1,
    Windows = 2,
}

/// <summary>
/// Unknown is 0, so an unset ScheduleType reads as Unknown rather than as a real schedule kind.
/// </summary>
internal enum ScheduleType
{
    [EnumString("unknown")]
    Unknown,
    [EnumString("interval")]
    Interval,
    [EnumString("once")]
    Once,
    [EnumString("daily")]
    Daily,
    [EnumString("weekly")]
    Weekly,
    [EnumString("monthly")]
    Monthly,
}

internal enum SpecialFolderKind
{
    None,
    SentItems,
}

internal enum FileGroupState
{
    [EnumString("disabled")]
    Disabled,
    [EnumString("writeProtected")]
    WriteProtected,
    [EnumString("normal")]
    Normal,
    [EnumString("current")]
    Current,
}

/// <summary>
/// The string values don't follow the constant names one-to-one: FileGroupOpenFailed is
/// "DashboardMsgFileGroupOpenFailed", and SearchIndexAttachmentFilterMissing has no Dashboard
/// prefix. Refer to the constants rather than rebuilding the text.
/// </summary>
internal static class DashboardIssueKeys
{
    public const string ArchivingProfileIssue = "DashboardArchivingProfileIssue";
    public const string ExportProfileIssue = "DashboardExportProfileIssue";
    public const string JobIssue = "DashboardJobIssue";
    public const string ComplianceIssue = "DashboardComplianceIssue";
    public const string CredentialIssue = "CredentialIssue";
    public const string FileGroupIssue = "DashboardFileGroupIssue";
    public const string FileGroupOpenFailed = "DashboardMsgFileGroupOpenFailed";
    public const string FileGroupUpgradeNeeded = "DashboardMsgFileGroupUpgradeNeeded";
    public const string FileGroupWriteProtected = "DashboardMsgFileGroupWriteProtected";
    public const string FileGroupExternalDeprecation = "DashboardMsgFileGroupExternalDeprecation";
    public const string SearchIndexRebuildNeeded = "DashboardMsgSearchIndexRebuildNeeded";
    public const string SupportContractExpired = "SupportContractExpired";
    public const string SupportContractWillExpire = "SupportContractWillExpire";
    public const string SearchIndexAttachmentFilterMissing = "IndexAttachmentFilterMissing";
    public const string SmtpSettingsIncomplete = "SmtpSettingsIncomplete";
    public const string AutoCreateStorePathSettingsInvalid = "DashboardMsgAutoCreateStoreSettingsInvalid";
    public const string AutoCreateStoreDeprecatedSettings = "DashboardMsgAutoCreateStoreDeprecatedSettings";
    public const string OnlineHelpBackup = "OnlineHelpBackup";
    public const string OnlineHelpSafeMode = "OnlineHelpSafeMode";
    public const string OnlineHelpServerConfig = "OnlineHelpServerConfig";
    public const string OnlineHelpArchiveInout = "OnlineHelpArchiveInout";
    public const string EWSConversion = "EWSConversion";
    public const string PageDirectoryServices = "PageDirectoryServices";
}

internal enum ChangeKind
{
    None,
    Added,
    Modified,
    Deleted,
}

internal enum ReportPeriod
{
    [EnumString("none")]
    None,
    [EnumString("yearly")]
    Yearly,
    [EnumString("quarterly")]
    Quarterly,
    [EnumString("monthly")]
    Monthly,
}

internal enum ImportCleanupPolicy
{
    None,
    ImmediatelyAfterImport,
    AtLeastAfterImport,
    IfOlderThan,
}

/// <summary>
/// Full is 255, all eight low bits. It includes Read, Write and Delete (1 + 2 + 4 = 7) plus five
/// bits no member names, so a test such as (rights &amp; Write) != 0 is true for Full.
/// </summary>
[Flags]
internal enum FolderAccessRights
{
    None = 0,
    Read = 1,
    Write = 2,
    Delete = 4,
    Full = 255,
}

internal enum AccountNameFormat
{
    None,
    UserNameOnly,
    NT4Account,
    UserPrincipalName,
    DomainUserName,
    DomainUserNameMailbox,
}

/// <summary>
/// An outgoing message with attachments is 1 | 2 = 3.
/// </summary>
[Flags]
internal enum MessageFlags
{
    None = 0,
    Outgoing = 1,
    HasAttachments = 2,
    HeaderHashMapi = 4,
}

internal enum RequiredAction
{
    None,
    Import,
    Move,
    MoveDone,
}

/// <summary>
/// Seven single-bit values run from 1 to 64. A store needing an upgrade whose index must be rebuilt
/// reports 8 | 32 = 40, and None (0) means no bit is set.
/// </summary>
[Flags]
internal enum ArchiveProblemFlags
{
    None = 0,
    NoArchiveStores = 1,
    ArchiveStoreDisabled = 2,
    ArchiveStoreWriteProtected = 4,
    ArchiveStoreNeedsUpgrade = 8,
    ArchiveStoreError = 16,
    IndexNeedsRebuild = 32,
    InvalidSearchCriteria = 64,
}

internal enum WorkerState
{
    [EnumString("running")]
    Running,
    [EnumString("completed")]
    Completed,
}

/// <summary>
/// All = 63 is exactly the six bits 1 through 32 added up. A new privilege at 64 would fall outside
/// All unless All is raised to 127.
/// </summary>
[Flags]
internal enum LoginPrivilege
{
    None = 0,
    WinClient = 1,
    WebAccess = 2,
    Outlook = 4,
    WinClientCmd = 8,
    IMAP = 16,
    ManagementAPI = 32,
    All = 63,
}

/// <summary>
/// The byte base type keeps each value in one byte; the four members are 0 to 3 by position.
/// </summary>
internal enum ConsoleMessageKind : byte
{
    WriteLine,
    SetPercentProgress,
    SetStatusText,
    Finished,
}

internal enum AuthenticationMode
{
    Integrated,
    DirectoryServices,
}

internal enum MessageSeverity
{
    [EnumString("information")]
    Information,
    [EnumString("warning")]
    Warning,
    [EnumString("error")]
    Error,
}

/// <summary>
/// All = 65535 sets all sixteen low bits, while the named rights add up to only 127 (1 through 64).
/// All therefore also covers bits no member names, and a new right at any power of two up to 32768
/// is already included.
/// </summary>
[Flags]
internal enum UserRights
{
    None = 0,
    Login = 1,
    ChangePassword = 2,
    Import = 4,
    ModifyImportProfiles = 8,
    Export = 16,
    ModifyExportProfiles = 32,
    Delete = 64,
    All = 65535,
}

internal enum ContractExtensionAnswer
{
    No,
    Yes,
    ContractExtensionRequired,
}

internal enum UpdateCheckResult
{
    NoUpdate,
    Success,
    ContractExtensionRequired,
    Error,
}

internal enum MailSecurityMode
{
    Plain,
    StartTls,
    Ssl,
}

internal enum LdapAuthenticationType
{
    [EnumString("standardAuthentication")]
    StandardAuthentication,
    [EnumString("windowsAuthentication")]
    WindowsAuthentication,
}

internal enum LoginNameFormat
{
    [EnumString("samAccountName")]
    SamAccountName,
    [EnumString("userPrincipalName")]
    UserPrincipalName,
    [EnumString("userPrincipalNameLocal")]
    UserPrincipalNameLocal,
}

internal enum StoreLocation2
{
    None,
    Local,
    NetworkInsecure,
    NetworkSecure,
}

/// <summary>
/// Most EnumString texts are the member name with a lowercase first letter.
/// Office365OpenIDConnectGlobal is the exception: it maps to "office365OpenIDConnect", so its text
/// and name differ.
/// </summary>
internal enum DirectoryProviderType
{
    [EnumString("activeDirectory")]
    ActiveDirectory,
    [EnumString("applicationIntegration")]
    ApplicationIntegration,
    [EnumString("iceWarpServer")]
    IceWarpServer,
    [EnumString("kerioConnect")]
    KerioConnect,
    [EnumString("ldapGeneric")]
    LdapGeneric,
    [EnumString("mDaemonUserList")]
    MDaemonUserList,
    [EnumString("googleApps")]
    GoogleApps,
    [EnumString("office365OpenIDConnect")]
    Office365OpenIDConnectGlobal,
    [EnumString("office365OpenIDConnectChina")]
    Office365OpenIDConnectChina,
}

/// <summary>
/// Here, and in the two enums below, the EnumString text keeps the member name's capital first
/// letter exactly.
/// </summary>
internal enum ClientType
{
    [EnumString("Web")]
    Web,
    [EnumString("Client")]
    Client,
    [EnumString("OutlookAddin")]
    OutlookAddin,
    [EnumString("OutlookApp")]
    OutlookApp,
    [EnumString("AuthenticationTest")]
    AuthenticationTest,
}

internal enum OpenIdLoginState
{
    [EnumString("NotFound")]
    NotFound,
    [EnumString("OpenIDConnectInProgress")]
    OpenIDConnectInProgress,
    [EnumString("OpenIDConnectFailed")]
    OpenIDConnectFailed,
    [EnumString("OpenIDAuthenticated")]
    OpenIDAuthenticated,
}

internal enum AuthenticationSource
{
    [EnumString("None")]
    None,
    [EnumString("Internal")]
    Internal,
    [EnumString("OpenIDConnect")]
    OpenIDConnect,
}

/// <summary>
/// Each public header name spells out the full "X-MSRPC-" text itself instead of building on
/// Prefix, so changing Prefix alone renames no header.
/// </summary>
internal static class MsrpcResponseHeaders
{
    private const string Prefix = "X-MSRPC-";
    public const string ResponseCode = "X-MSRPC-ResponseCode";
}

internal static class MsrpcSessionHeaders
{
    private const string Prefix = "X-MSRPC-";
    public const string Version = "X-MSRPC-Version";
    public const string SessionID = "X-MSRPC-SessionID";
}

/// <summary>
/// Values are 0 to 4 by position. They differ from the same-named RpcCommandCodes constants:
/// AuthenticationSessionCreate is 2 here but 7 there, so casting between the two gives the wrong
/// command.
/// </summary>
internal enum RpcCommand : byte
{
    Login,
    Invoke,
    AuthenticationSessionCreate,
    AuthenticationSessionRequestState,
    UnlockSessionWithMfaCode,
}

/// <summary>
/// OK is 0, the default of a zero byte, and the two error codes follow as 1 and 2.
/// </summary>
internal enum RpcStatusCode : byte
{
    OK,
    ErrorSessionNotFound,
    ErrorVersionIncompatible,
}

/// <summary>
/// These are plain byte constants rather than an enum, so they compare with a raw byte without a
/// cast.
/// </summary>
internal static class RpcCommandCodes
{
    public const byte Close = 0;
    public const byte Authenticate = 1;
    public const byte FastRpcLogin = 3;
    public const byte FastRpc = 4;
    public const byte ClientLauncherConnect = 5;
    public const byte ClientLauncherDownload = 6;
    public const byte AuthenticationSessionCreate = 7;
    public const byte AuthenticationSessionRequestState = 8;
    public const byte UnlockSessionWithMfaCode = 9;
}
