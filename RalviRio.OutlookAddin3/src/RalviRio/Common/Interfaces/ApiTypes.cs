/*
 * Declares a server API contract as one generic interface, along with the error codes, key modes,
 * MIME error flags, mail address shape and search enums that go with it. IServerApi<TContext>
 * takes a caller-chosen context as the first argument of every method, so one contract can serve
 * any context type. Its methods are linked by shared values. An int gid and a long mid travel
 * together through the message methods, and a Guid from TerminalCreate matches the terminalID of
 * many long operations. Handles returned by one call are what the follow-up calls of the same
 * group take.
 */
using System;
using Newtonsoft.Json;
using RalviRio.Common.Types;
using RalviRio.Common.Search;
using RalviRio.Core;

/// <summary>
/// TContext has no constraint, so the contract places no requirement on what a context is. The
/// interface sits in the global namespace, unlike the types declared after it.
/// </summary>
internal interface IServerApi<TContext>
{
    SessionState[] ActiveSessionList(TContext context);
    /// <summary>
    /// The target is a method name in a string, with its arguments in a PropertyBag, so a
    /// misspelled methodName compiles and is caught only by whatever handles the call.
    /// </summary>
    string ApiInvoke(TContext context, Guid terminalID, string methodName, PropertyBag args);
    string ApiHelp(TContext context);
    void AuditProfileRun(TContext context, bool success, char type, string[] props, string[] values);
    /// <summary>
    /// By parameter name the range includes fromTimestampIncluding and excludes
    /// toTimestampExcluding. Reading day by day can therefore use midnight as both one day's end
    /// and the next day's start without an event appearing twice.
    /// </summary>
    AuditEvent[] AuditLogReadEvents(TContext context, Guid terminalID, DateTime fromTimestampIncluding, DateTime toTimestampExcluding, string filterEventType, string filterUserName, bool? filterSuccess, int maxResults, out bool resultContainsAllResults);
    bool AuditEnabled(TContext context, AuditEventType eventType);
    MSMemoryStream AuditLogGetExportDataForDate(TContext context, Guid terminalID, DateTime date);
    void AuditLogDeleteLogFilesForDate(TContext context, Guid terminalID, DateTime date, string reason);
    void AuditLogSetPercentProgress(TContext context, Guid terminalID, int progress);
    DateTime AuditLogGetOldestLogFileDate(TContext context);
    /// <summary>
    /// The seven-day boundary is a parameter, so the caller computes it, in UTC by its name, for
    /// example DateTime.UtcNow.AddDays(-7).
    /// </summary>
    ServerStatus DashboardGetInfo(TContext context, DateTime sevenDaysAgoDateUtc);
    UserGroupSummary[] DirectoryGetGroups(TContext context);
    UserInfo2[] DirectorySync(TContext context, bool dryRun);
    bool DirectoryTestAuthentication(TContext context, string userName, string password);
    AuthenticationChallenge DirectoryInitOpenIDAuthenticationTest(TContext context, string userName);
    Folder DirectoryGetADBaseDNBrowseTree(TContext context, string serverName, bool ssl, string userName, string password);
    Folder DirectoryGetLdapBaseDNBrowseTree(TContext context, string serverName, string protocol, bool ignoreSslPolicyErrors, string userName, string password);
    bool UseOpenIDConnect(TContext context);
    void StoreFreeze(TContext context, bool isLongRunning);
    void StoreThaw(TContext context);
    void StoreBackup(TContext context, Guid terminalID, string targetDirectory, bool excludeIndex);
    void StoreBackupHome(TContext context, Guid terminalID, string sourceDirectory, string targetDirectory);
    void StoreRenewMasterKey(TContext context, Guid terminalID);
    void StoreChangeMasterKeyPassword(TContext context, string oldPassword, string newPassword);
    bool StoreMasterKeyIsPasswordProtected(TContext context);
    PassphraseCredential StoreGenerateRecoveryKey(TContext context, bool storePassphrase);
    bool StoreCanRunArchiveProfiles(TContext context);
    bool FileGroupEnsureKeyFileIsCurrent(TContext context, int gid, string passphrase);
    PassphraseReference FileGroupGetPassphraseDescription(TContext context, int gid);
    /// <summary>
    /// Returns an int, the same type as the gid that FileGroupDetach, FileGroupRename and the other
    /// FileGroup methods take.
    /// </summary>
    int FileGroupAttach(TContext context, string name, FileGroupProperties properties, FileGroupState requestedState);
    FileGroupProperties FileGroupMaybeFixStandardStore(TContext context, FileGroupProperties properties);
    void FileGroupCompact(TContext context, Guid terminalID, int gid);
    void FileGroupCreate(TContext context, FileGroupProperties properties);
    void FileGroupDetach(TContext context, int gid);
    void FileGroupConnectivityCheck(TContext context, FileGroupProperties properties);
    string[] FileGroupListOfKnownDatabases(TContext context, FileGroupProperties properties);
    FileGroupList FileGroupList(TContext context, bool includeSize);
    void FileGroupSetRequestedState(TContext context, int gid, FileGroupState value);
    void FileGroupRename(TContext context, int gid, string name);
    void FileGroupSetProperties(TContext context, int gid, FileGroupProperties properties);
    void FileGroupSynchronize(TContext context);
    void FileGroupUpgrade(TContext context, Guid terminalID, int gid);
    void FileGroupVerify(TContext context, Guid terminalID, int? gid, bool includeIndexes);
    void FileGroupVerifyAll(TContext context, Guid terminalID, bool includeIndexes);
    void FileGroupMerge(TContext context, Guid terminalID, int gid, int sourceGid);
    /// <summary>
    /// Several source gids go in at once, and targetGid, startGid and startMid are nullable, so any
    /// of them can be passed as null.
    /// </summary>
    void FileGroupTransfer(TContext context, Guid terminalID, int[] sourceGids, int? targetGid, int? startGid, long? startMid);
    void FileSystemCreateDir(TContext context, string directory);
    string FileSystemGetSubdirs(TContext context, string directory);
    void FileSystemTestWrite(TContext context, string directory);
    bool FileSystemDirectoryIsEmpty(TContext context, string directory, bool missingAllowed);
    /// <summary>
    /// The returned flags can hold several bits at once. For example, 2 | 8 = 10 reports the source
    /// archive used in both a retention policy and a folder permission, while None (0) means no bit
    /// is set.
    /// </summary>
    ArchiveReferenceFlags ArchiveGetRenameWarnings(TContext context, string sourceArchive, string targetArchive);
    void FolderCreate(TContext context, string folder);
    void FolderDelete(TContext context, string folder, bool ignoreNonEmptyFolders);
    void FolderDeleteEmpty(TContext context, string folder);
    FolderTreeNode FolderGetChildFolders(TContext context, string folder, int maxLevels, bool filterIfAdminPreviewBlocked);
    FolderTreeNode FolderGetChildFoldersGeneral(TContext context, string folder, int maxLevels, bool filterIfAdminPreviewBlocked, bool dontFilterFirstLevel);
    bool FolderExists(TContext context, string folder);
    void FolderMove(TContext context, Guid terminalID, string fromFolder, string toFolder);
    SearchIndexInfoList IndexList(TContext context);
    void IndexRebuild(TContext context, Guid terminalID, string folder, int gid);
    int[] IndexGetFileGroupsWithIndexesNeedingRebuild(TContext context);
    void IndexSelectAllForRebuild(TContext context);
    void IndexRebuildSelected(TContext context, Guid terminalID);
    /// <summary>
    /// Returns text plus an out validity flag. As an out parameter, valid must be assigned by any
    /// implementation before it returns normally, which holds for every out parameter in this
    /// interface.
    /// </summary>
    string LicenseGetBasicInfo(TContext context, out bool valid);
    string LicenseGetInfo(TContext context, out bool valid);
    string LicenseGetMachineNameForActivation(TContext context);
    string LicenseGetVersionForActivation(TContext context);
    string LicenseGetOperatingSystemDisplayNameForActivation(TContext context);
    bool LicenseGetEffectiveIsLimitedTrial(TContext context);
    void LicenseSetInfo(TContext context, string info, out bool valid);
    /// <summary>
    /// Takes the MIME content as one stream together with an array of ArchiveJob. arcDateUtc is
    /// nullable, so the date can be omitted.
    /// </summary>
    MessageReference[] MessageArchive(TContext context, MSMemoryStream mimeStream, ArchiveJob[] jobs, DateTime? arcDateUtc);
    void MessageArchiveFinished(TContext context, string folder);
    void MessageDelete(TContext context, int gid, long mid, string reason);
    /// <summary>
    /// Returns a RequiredAction and fills three nullable out values. gidHint and midHint have the
    /// same types as the out gid and mid, so a pair received earlier lines up with these inputs.
    /// </summary>
    RequiredAction MessageGetRequiredAction(TContext context, string folder, string messageID, string headerHash, bool headerHashMapi, DateTime? date, bool sent, bool autoMove, int? gidHint, long? midHint, out DateTime? arcDate, out int? gid, out long? mid);
    bool MessageIsAdminPreviewBlocked(TContext context, int gid, long mid);
    MessageEntryList MessageList(TContext context, string folder, bool complete, bool checkBlockedAdminPreview);
    MessageIndex MessageListImap(TContext context, string folder);
    void MessageMove(TContext context, int gid, long mid, string folder);
    /// <summary>
    /// Results come back through two out parameters instead of a return value, and the two bool
    /// flags sit alongside them to choose what gets filled.
    /// </summary>
    void MessageRetrieve(TContext context, int gid, long mid, bool includeMimeEntity, bool includeMimeEntityBodyData, out MessageArchiveInfo archiveInfo, out MimeEntity2 mimeEntity);
    MSMemoryStream MessageRetrieveAttachment(TContext context, int gid, long mid, long eid);
    MSMemoryStream MessageRetrieveMimeStream(TContext context, int gid, long mid, bool xralvirio);
    string MessageRetrieveHeaders(TContext context, int gid, long mid);
    MSMemoryStream MessageRetrieveMimeEntityData(TContext context, int gid, long mid, long eid);
    long MessageRetrieveMimeEntityDataLength(TContext context, int gid, long mid, long eid);
    SearchResultCache MessageSearch(TContext context, Guid terminalID, MessageSearchCriteria criteria, bool idsOnly);
    void MessageSend(TContext context, string recipientEmailAddress, string subject, string bodyText, string attachmentFileName, string attachmentMimeType, MSMemoryStream attachmentStream);
    void MessageSendBulk(TContext context, string recipientEmailAddress, string subject, string bodyText, MessageIdentifier[] messageIdentifiers);
    void MessageSetSent(TContext context, int gid, long mid, bool sent);
    /// <summary>
    /// name is passed by ref, so an implementation may assign a different name that the caller then
    /// sees; ProfileRename handles its name the same way. The long result has the type used as
    /// profileID throughout.
    /// </summary>
    long ProfileAdd(TContext context, string userName, char type, string connector, ref string name, PropertyBag properties, string serverSideExecution);
    void ProfileConnectorChange(TContext context, long profileID, string connector, PropertyBag properties);
    void ProfileChangeUserName(TContext context, long profileID, string userName);
    void ProfileDelete(TContext context, long profileID);
    ProfileCollection ProfileList(TContext context, string userName, char? type);
    ProfileStatus[] ProfileStatusList(TContext context, string userName, char[] types);
    ProfileInfo ProfileGetInfo(TContext context, long profileID);
    LongStringDictionary ProfileDict(TContext context);
    void ProfileUpdate(TContext context, long profileID, PropertyBag properties, string serverSideExecution);
    void ProfileRename(TContext context, long profileID, ref string name);
    void ProfileTest(TContext context, string userName, char type, string connector, PropertyBag properties, bool writeConnectionDebugLog);
    Folder ProfileGetFolders(TContext context, string userName, char type, string connector, PropertyBag properties, bool writeConnectionDebugLog);
    ServerEndpoint ProfileThunderbirdAutoConfig(TContext context, string mailAddress);
    ProfileRecord ProfileEWSAutoConfig(TContext context, string owner, string mailAddress, string userName, string password, bool journalMailbox, bool ignoreSSLPolicyErrors);
    void ProfileChangePasswordSilent(TContext context, long profileID, string password);
    /// <summary>
    /// Returns a handle that ProfileExecutionLockKeepAlive and ProfileExecutionLockRelease take
    /// together with the same profileID. A caller must keep that handle to extend or release the
    /// lock.
    /// </summary>
    MSBinaryString ProfileExecutionLockAcquire(TContext context, long profileID);
    void ProfileExecutionLockKeepAlive(TContext context, long profileID, MSBinaryString handle);
    void ProfileExecutionLockRelease(TContext context, long profileID, MSBinaryString handle);
    ServerConfiguration ServerGetConfiguration(TContext context);
    EnvironmentInfo ServerGetEnvironmentInfo(TContext context);
    string[] ServerGetMissingFilters(TContext context, string[] extensions);
    void ServerLiveDebugLogSetEnabled(TContext context, bool value);
    bool ServerCheckForUpdates(TContext context);
    void ServerSetCertificateByThumbprint(TContext context, string thumbprint);
    void PasswordPolicyCheck(TContext context, string password, string userName);
    void SessionChangePassword(TContext context, string oldPassword, string newPassword);
    void SessionKeepAlive(TContext context);
    void SessionLogout(TContext context);
    string SessionGetUserName(TContext context);
    bool SessionGetUserIsAdmin(TContext context);
    string SessionGetAntiXsrfToken(TContext context);
    bool SessionValidateCredentials(TContext context, string username, string password);
    bool SessionValidateAppPassword(TContext context, string username, string password);
    string StoreGetGlobalProperty(TContext context, string name);
    string StoreGetPath(TContext context);
    long StoreGetNumberOfMessages(TContext context);
    /// <summary>
    /// Reports three sizes through out longs instead of a single return value.
    /// </summary>
    void StoreGetSize(TContext context, out long databaseFileBytes, out long contentFileBytes, out long indexFileBytes);
    FolderStatisticList StoreGetFolderStatistics(TContext context, Guid terminalID, bool withStatistics, int? gid);
    void StoreRefreshStatistics(TContext context);
    void StoreSetGlobalProperty(TContext context, string name, string value);
    void StoreSetGlobalPropertyWithReason(TContext context, string name, string value, string reason);
    void StoreMaintainFileSystemDatabases(TContext context, Guid terminalID);
    void StoreRecreateRecoveryRecord(TContext context, Guid terminalID, int gid);
    void StoreRecover(TContext context, Guid terminalID, int gid, string encryptionKey, bool recoverDeletedMessages);
    /// <summary>
    /// The master key password arrives here as a byte array, while StoreChangeMasterKeyPassword
    /// takes its passwords as strings.
    /// </summary>
    void StoreRecoverHome(TContext context, Guid terminalID, byte[] masterKeyPassword);
    void StoreRepairDatabase(TContext context, Guid terminalID, int gid);
    GarbageCollectionSettings StoreGetAutoCreateConfiguration(TContext context);
    void StoreSetAutoCreateConfiguration(TContext context, GarbageCollectionSettings config);
    void HomeCompact(TContext context, Guid terminalID);
    void MasterCompact(TContext context, Guid terminalID);
    /// <summary>
    /// Both run methods return an MSBinaryString id. That id is the value ServerWorkerCancelAsync,
    /// ServerWorkerGetStatus, ServerWorkerDownloadDebugLog and ServerWorkerFree take.
    /// </summary>
    MSBinaryString ServerWorkerRunProfile(TContext context, long profileID, bool debugLogEnabled, bool writeConnectionDebugLog);
    MSBinaryString ServerWorkerRunTemporaryProfile(TContext context, string name, string connector, char type, PropertyBag properties, bool debugLogEnabled, bool writeConnectionDebugLog);
    void ServerWorkerCancelAsync(TContext context, MSBinaryString serverWorkerID);
    JobStatusSnapshot ServerWorkerGetStatus(TContext context, MSBinaryString serverWorkerID, long fromVersion, int millisecondsTimeout);
    MSMemoryStream ServerWorkerDownloadDebugLog(TContext context, MSBinaryString serverWorkerID);
    void ServerWorkerFree(TContext context, MSBinaryString serverWorkerID);
    ServerWorkerInfo[] ServerWorkerList(TContext context);
    void WorkerResultAdd(TContext context, long? profileID, string tempName, char type, int result, DateTime startTime, DateTime completeTime, string machineName, int itemsArchived, WorkerReport report);
    WorkerResultList WorkerResultList(TContext context, DateRange dateRangeUtc, long? profileID, string userName);
    WorkerReport WorkerResultDownloadReport(TContext context, long workerResultID);
    void TerminalCancelAsync(TContext context, Guid terminalID);
    void TerminalClose(TContext context, Guid terminalID);
    /// <summary>
    /// Returns a Guid of the type taken as terminalID by TerminalReadMessages, TerminalCancelAsync
    /// and TerminalClose, and by long operations such as StoreBackup and FileGroupCompact.
    /// </summary>
    Guid TerminalCreate(TContext context);
    WorkerMessage[] TerminalReadMessages(TContext context, Guid terminalID, int waitMilliseconds, bool clear);
    void TerminalTest(TContext context, Guid terminalID);
    string TestWait(TContext context, string input, int waitSeconds, int level);
    void TestRpc(TContext context, MSMemoryStream inputData, string inputDataHash, long outputCompressableBytes, long outputUncompressableBytes, out MSMemoryStream outputData, out string outputDataHash);
    /// <summary>
    /// rights and loginPrivileges are [Flags] values, so several combine with |: Login | Import is
    /// 1 | 4 = 5, and WebAccess | Outlook is 2 | 4 = 6.
    /// </summary>
    void UserAdd(TContext context, string userName, string password, string distinguishedName, string fullName, bool isAdmin, UserRights rights, LoginPrivilege loginPrivileges, AuthenticationMode auth);
    void UserDataDelete(TContext context, string userName, string folder, string name);
    string[] UserDataList(TContext context, string userName, string folder);
    string UserDataLoad(TContext context, string userName, string folder, string name);
    void UserDataSave(TContext context, string userName, string folder, string name, string data);
    void UserDataSaveAppPassword(TContext context, string userName, string name, string data);
    void UserDataDeleteAppPassword(TContext context, string userName, string name);
    void UserDelete(TContext context, string userName);
    void UserRename(TContext context, string oldUserName, string newUserName);
    LongStringDictionary UserDict(TContext context);
    UserInfo UserGetInfo(TContext context, string userName, bool includeFolderAccess, bool includeMappings);
    UserInfoList UserList(TContext context, bool includeFolderAccess, bool includeMappings);
    string UserPrimarySmtpMappingDict(TContext context);
    /// <summary>
    /// access combines FolderAccessRights bits, for example Read | Write = 3.
    /// </summary>
    void UserSetFolderAccess(TContext context, string userName, string folder, FolderAccessRights access);
    void UserClearFolderAccess(TContext context, string userName);
    void UserSetMappings(TContext context, string userName, string type, string[] objects);
    void UserSetPassword(TContext context, string userName, string password);
    void UserUpdate(TContext context, string userName, string distinguishedName, string fullName, bool isAdmin, UserRights rights, LoginPrivilege loginPrivileges, AuthenticationMode auth);
    void UserInitializeMFA(TContext context, string userName);
    void UserDisableMFA(TContext context, string userName);
    void CloudSetArchiveAdminEnabled(TContext context, bool enabled);
    bool CloudGetArchiveAdminEnabled(TContext context);
    ProcessStatistics CloudGetProcessLiveStatistics(TContext context);
    void CloudGetUserLicenseCount(TContext context, out int usedLicenseCount, out int activeUserCount);
    TimeZoneList TimeZoneList(TContext context);
    ScheduledJob JobGetInfo(TContext context, long jobID);
    void JobDelete(TContext context, long jobID);
    void JobRun(TContext context, long jobID);
    ScheduledJob JobAddOrUpdate(TContext context, ScheduledJob job);
    void JobCancelAsync(TContext context, long jobID);
    JobResultList JobResultList(TContext context, DateRange dateRangeUtc, long? jobID);
    JobScheduleList JobStatusList(TContext context);
    string JobResultDownload(TContext context, long jobResultID);
    /// <summary>
    /// The follow-up calls identify a search by a string. MessageSearchAsyncGetStatus and
    /// MessageSearchAsyncCancelAsync take a searchID, and the result methods below take a cacheID.
    /// </summary>
    AsyncSearchStatus MessageSearchAsyncRun(TContext context, MessageSearchCriteria criteria, string sortCriteria, int? waitForResult);
    AsyncSearchStatus MessageSearchAsyncGetStatus(TContext context, string searchID, int? waitForResult);
    void MessageSearchAsyncCancelAsync(TContext context, string searchID);
    /// <summary>
    /// messageIndexStart and messageCount are nullable ints, so either paging value can be left as
    /// null.
    /// </summary>
    SearchResultCache MessageSearchAsyncResultGetItems(TContext context, string cacheID, int? messageIndexStart, int? messageCount, string sortCriteria);
    SearchResultCache MessageSearchAsyncResultFindItem(TContext context, string cacheID, int gid, long mid, string sortCriteria);
    bool MessageSearchAsyncResultKeepAlive(TContext context, string cacheID);
    bool MessageSearchAsyncResultFree(TContext context, string cacheID);
    bool MessageSearchAsyncResultRemoveItems(TContext context, string cacheID, MessageIdentifier[] messageList);
    string TelemetryGenerateCurrentJSON(TContext context);
    bool TelemetryGetEnabled(TContext context);
    void TelemetrySetEnabled(TContext context, bool value);
    /// <summary>
    /// Returns bool?, which adds null as a third value besides true and false, whereas
    /// LicenseUpdateCheckGetEnabled returns a plain bool.
    /// </summary>
    bool? UpdateCheckGetEnabled(TContext context);
    void UpdateCheckSetEnabled(TContext context, bool value);
    bool LicenseUpdateCheckGetEnabled(TContext context);
    void LicenseUpdateCheckSetEnabled(TContext context, bool value);
    void StatusReportSend(TContext context, DateRangeType? dateRange, string[] recipients, TimeZoneEntry timeZone);
    RetentionPolicyList RetentionPoliciesGet(TContext context);
    void RetentionPoliciesSet(TContext context, RetentionPolicyList retentionPolicies);
    void RetentionPoliciesProcess(TContext context, Guid terminalID);
    void RetentionPoliciesGetRetentionDetails(TContext context, int gid, long mid, out RetentionPolicy keepPolicy, out RetentionPolicy maximumKeepPolicy, out RetentionPolicy deletePolicy);
    /// <summary>
    /// Several problem bits can be set at once: no archive stores plus an index to rebuild gives 1
    /// | 32 = 33.
    /// </summary>
    ArchiveProblemFlags RetentionPoliciesGetErrors(TContext context);
    CredentialCollection CredentialsGet(TContext context);
    Credential CredentialGet(TContext context, long credentialID);
    Credential CredentialAdd(TContext context, Credential credential);
    void CredentialChangeDescription(TContext context, long credentialID, string description);
    void CredentialChangeSettings(TContext context, long credentialID, CredentialSettings setting);
    void CredentialDelete(TContext context, long credentialID);
    SessionStateRecord AuthenticationSessionGetState(TContext context, MSBinaryString sessionId);
}

namespace RalviRio.Common.Interfaces
{
    /// <summary>
    /// Values are explicit and grouped. The block headed by GenericUserError counts up from 1000,
    /// the one headed by GenericInternalError counts up from 2000, and SavedSearchAccessDenied
    /// stands alone at 3001. Because each number is written out, inserting a member doesn't shift
    /// the others, so a new code needs an unused number. default(ApiErrorCode) is 0, which names no
    /// member.
    /// </summary>
    public enum ApiErrorCode
    {
        GenericUserError = 1000,
        AuthenticationFailed = 1001,
        AuthorizationFailed = 1002,                                    // insufficient rights to perform the requested operation
        ResourceNotFound = 1003,                                       // the requested resource (e.g. user, profile, archive, message) was not found
        ModelValidationFailed = 1004,
        RequestCancelled = 1005,
        AccessDenied = 1006,
        BadRequest = 1007,                                             // bad request syntax, such as malformed JSON
        Conflict = 1008,                                               // conflict with existing data
        PasswordTooShort = 1009,                                       // the specified password is less than the minimum length required
        PasswordTooSimple = 1010,                                      // the specified password is too simple (password complexity enabled)
        NoPrivilegeToChangePassword = 1011,                            // user has no privilege to change his password
        SearchTooComplex = 1012,                                       // current search contains too many terms -- try to simplify the search
        AdminsMustNotRevokeOwnAdminPrivilege = 1013,
        FolderMoveAcrossArchivesNotAllowed = 1014,
        AdminsMustNotDeleteThemselves = 1015,
        SessionExpired = 1016,
        OpenIdRedirectUrlMismatch = 1017,
        OpenIdDiscoveryFailed = 1018,
        UnlockSessionWithMfaFailed = 1019,

        GenericInternalError = 2000,
        ArchivingNotPossible = 2001,                                   // no target archive store is available, archive store is being upgraded or needs administrative attention
        TimeoutExpired = 2002,                                         // operation took too long
        UnknownInstance = 2003,                                        // the specified server instance is unknown
        LicenseError = 2004,
        LicenseExpired = 2005,
        MessageArchivedOutsideTrial = 2006,
        LicenseUserLimitReached = 2007,
        RequestAborted = 2008,                                         // HTTP request was aborted before the API was able to provide a response
        Disconnected = 2009,
        Unavailable = 2010,
        SmtpConfigurationInvalid = 2011,
        InvalidArchiveStateForProcessingRetentionPolicies = 2012,
        SearchIndexNotFound = 2013,
        SearchViaIndexNeedsUpgrade = 2014,
        LoginDisabledBySafeMode = 2015,
        HtmlBodySanitizationFailed = 2016,
        LoginDelayed = 2017,

        SavedSearchAccessDenied = 3001,
    }
}

namespace RalviRio.Common.Interfaces
{
    /// <summary>
    /// BinaryReader has no field names or tags, so DeserializeInner must read the same values, with
    /// the same types and in the same order, that SerializeInner wrote. Any mismatch shifts every
    /// later read.
    /// </summary>
    internal interface IInnerSerializableException
    {
        void SerializeInner(System.IO.BinaryWriter writer);

        void DeserializeInner(System.IO.BinaryReader reader);
    }
}


namespace RalviRio.Common.Security
{
    /// <summary>
    /// The StringEnumConverter makes Json.NET write the member name, such as "DPAPI", rather than
    /// its number. Renaming a member therefore changes the JSON text, while reordering does not.
    /// </summary>
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    internal enum KeyMode
    {
        None,           // key is not present, no data encrypted
        Unprotected,    // key is not protected
        DPAPI,          // key protected with Windows Data Protection API
        Password,       // key protected with user-provided password
        Passphrase,     // key protected with user-provided passphrase
        MasterKey,      // key protected with installation's master key
    }
}

namespace RalviRio.Common.Mime
{
    /// <summary>
    /// Both flags together are 1 | 2 = 3; None (0) means neither is set.
    /// </summary>
    [Flags]
    internal enum MimeEntityErrors
    {
        None = 0,
        DataNotAvailable = 1,
        HeaderNotAvailable = 2,
    }
}

namespace RalviRio.Common.Mail
{
    internal interface IMailAddress
    {
        string DisplayName { get; }
        string EmailAddress { get; }
    }
}

namespace RalviRio.Common.Search
{
    internal enum TextualQueryTermType
    {
        SingleTerm,
        SingleTermStartsWith,
        SingleTermEndsWith,
        SingleTermContains,
        Phrase,
        OrList,
    }

    internal enum AsyncSearchStatusEnum
    {
        Active,
        Finished,
        Cancelled,
        Failed
    }

    /// <summary>
    /// None is 0 and so the default; Unspecified and AccessDenied follow as 1 and 2.
    /// </summary>
    internal enum AsyncSearchErrorCode
    {
        None,
        Unspecified,
        AccessDenied,
    }
}
