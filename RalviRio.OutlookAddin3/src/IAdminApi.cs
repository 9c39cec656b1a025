/// <summary>
/// Declares the administrative operations as one contract. IRemoteSessionApi and IUncheckedAdminApi
/// hand an instance to callers through the Action&lt;IAdminApi&gt; callback of SessionInvoke.
/// Long-running operations take a System.Guid terminalID of the type TerminalCreate returns, and
/// the Terminal methods read, cancel and close against that Guid. Archived messages are addressed
/// by an int gid plus long mid pair, with a long eid for entities inside one message. Server
/// workers, profile execution locks and async searches each return a handle (MSBinaryString or
/// string ID) that their follow-up methods take back, so callers must keep that value between
/// calls.
/// </summary>
internal interface IAdminApi
{
	SessionState[] ActiveSessionList();

	/// <summary>
	/// Unlike the typed members, this names the target method as a string, passes its arguments in
	/// a PropertyBag and returns a plain string.
	/// </summary>
	string ApiInvoke(System.Guid terminalID, string methodName, PropertyBag args);

	string ApiHelp();

	void AuditProfileRun(bool success, char type, string[] props, string[] values);

	/// <summary>
	/// The window is half-open by parameter name: fromTimestampIncluding is in range and
	/// toTimestampExcluding is not. filterSuccess is nullable, so it can be left unset where the
	/// other filters are strings. maxResults caps the array, and resultContainsAllResults comes
	/// back as a separate out flag alongside it.
	/// </summary>
	AuditEvent[] AuditLogReadEvents(System.Guid terminalID, System.DateTime fromTimestampIncluding, System.DateTime toTimestampExcluding, string filterEventType, string filterUserName, System.Nullable<bool> filterSuccess, int maxResults, out bool resultContainsAllResults);

	bool AuditEnabled(RalviRio.Common.Types.AuditEventType eventType);

	/// <summary>
	/// Export and deletion work one calendar date at a time; the data comes back as a whole
	/// MSMemoryStream rather than a file path.
	/// </summary>
	RalviRio.Core.MSMemoryStream AuditLogGetExportDataForDate(System.Guid terminalID, System.DateTime date);

	/// <summary>
	/// Deleting a date's log files requires a reason string, unlike the read and export calls.
	/// </summary>
	void AuditLogDeleteLogFilesForDate(System.Guid terminalID, System.DateTime date, string reason);

	void AuditLogSetPercentProgress(System.Guid terminalID, int progress);

	System.DateTime AuditLogGetOldestLogFileDate();

	/// <summary>
	/// The caller computes the UTC cutoff and passes it in; the method does not take a day count.
	/// </summary>
	ServerStatus DashboardGetInfo(System.DateTime sevenDaysAgoDateUtc);

	UserGroupSummary[] DirectoryGetGroups();

	/// <summary>
	/// With dryRun the signature still returns the UserInfo2 array, so a caller can inspect the
	/// result without a second call shape.
	/// </summary>
	UserInfo2[] DirectorySync(bool dryRun);

	bool DirectoryTestAuthentication(string userName, string password);

	AuthenticationChallenge DirectoryInitOpenIDAuthenticationTest(string userName);

	Folder DirectoryGetADBaseDNBrowseTree(string serverName, bool ssl, string userName, string password);

	Folder DirectoryGetLdapBaseDNBrowseTree(string serverName, string protocol, bool ignoreSslPolicyErrors, string userName, string password);

	bool UseOpenIDConnect();

	/// <summary>
	/// StoreFreeze and StoreThaw are separate calls with no handle linking them, so the caller has
	/// to keep the two matched itself.
	/// </summary>
	void StoreFreeze(bool isLongRunning);

	void StoreThaw();

	void StoreBackup(System.Guid terminalID, string targetDirectory, bool excludeIndex);

	void StoreBackupHome(System.Guid terminalID, string sourceDirectory, string targetDirectory);

	void StoreRenewMasterKey(System.Guid terminalID);

	void StoreChangeMasterKeyPassword(string oldPassword, string newPassword);

	bool StoreMasterKeyIsPasswordProtected();

	/// <summary>
	/// Returns a PassphraseCredential whether or not storePassphrase is set.
	/// </summary>
	PassphraseCredential StoreGenerateRecoveryKey(bool storePassphrase);

	bool StoreCanRunArchiveProfiles();

	bool FileGroupEnsureKeyFileIsCurrent(int gid, string passphrase);

	PassphraseReference FileGroupGetPassphraseDescription(int gid);

	/// <summary>
	/// Returns an int, the same type every gid parameter in this interface takes.
	/// </summary>
	int FileGroupAttach(string name, FileGroupProperties properties, FileGroupState requestedState);

	FileGroupProperties FileGroupMaybeFixStandardStore(FileGroupProperties properties);

	void FileGroupCompact(System.Guid terminalID, int gid);

	void FileGroupCreate(FileGroupProperties properties);

	void FileGroupDetach(int gid);

	void FileGroupConnectivityCheck(FileGroupProperties properties);

	string[] FileGroupListOfKnownDatabases(FileGroupProperties properties);

	FileGroupList FileGroupList(bool includeSize);

	void FileGroupSetRequestedState(int gid, FileGroupState value);

	void FileGroupRename(int gid, string name);

	void FileGroupSetProperties(int gid, FileGroupProperties properties);

	void FileGroupSynchronize();

	void FileGroupUpgrade(System.Guid terminalID, int gid);

	/// <summary>
	/// gid is nullable here, while FileGroupVerifyAll takes no group at all.
	/// </summary>
	void FileGroupVerify(System.Guid terminalID, System.Nullable<int> gid, bool includeIndexes);

	void FileGroupVerifyAll(System.Guid terminalID, bool includeIndexes);

	void FileGroupMerge(System.Guid terminalID, int gid, int sourceGid);

	/// <summary>
	/// Several source groups go into one call; the target and the starting gid and mid are all
	/// nullable, so each can be left unset.
	/// </summary>
	void FileGroupTransfer(System.Guid terminalID, int[] sourceGids, System.Nullable<int> targetGid, System.Nullable<int> startGid, System.Nullable<long> startMid);

	void FileSystemCreateDir(string directory);

	string FileSystemGetSubdirs(string directory);

	void FileSystemTestWrite(string directory);

	/// <summary>
	/// missingAllowed decides how a directory that does not exist is treated, rather than leaving
	/// that to the caller.
	/// </summary>
	bool FileSystemDirectoryIsEmpty(string directory, bool missingAllowed);

	ArchiveReferenceFlags ArchiveGetRenameWarnings(string sourceArchive, string targetArchive);

	void FolderCreate(string folder);

	void FolderDelete(string folder, bool ignoreNonEmptyFolders);

	void FolderDeleteEmpty(string folder);

	/// <summary>
	/// maxLevels bounds the depth of the returned FolderTreeNode tree.
	/// </summary>
	RalviRio.Common.Types.FolderTreeNode FolderGetChildFolders(string folder, int maxLevels, bool filterIfAdminPreviewBlocked);

	/// <summary>
	/// Same inputs as FolderGetChildFolders plus dontFilterFirstLevel, so the top level of the tree
	/// can be exempted from the admin-preview filter.
	/// </summary>
	RalviRio.Common.Types.FolderTreeNode FolderGetChildFoldersGeneral(string folder, int maxLevels, bool filterIfAdminPreviewBlocked, bool dontFilterFirstLevel);

	bool FolderExists(string folder);

	void FolderMove(System.Guid terminalID, string fromFolder, string toFolder);

	SearchIndexInfoList IndexList();

	void IndexRebuild(System.Guid terminalID, string folder, int gid);

	int[] IndexGetFileGroupsWithIndexesNeedingRebuild();

	void IndexSelectAllForRebuild();

	void IndexRebuildSelected(System.Guid terminalID);

	/// <summary>
	/// Validity is reported through the out flag, separate from the returned text, here and in
	/// LicenseGetInfo and LicenseSetInfo.
	/// </summary>
	string LicenseGetBasicInfo(out bool valid);

	string LicenseGetInfo(out bool valid);

	string LicenseGetMachineNameForActivation();

	string LicenseGetVersionForActivation();

	string LicenseGetOperatingSystemDisplayNameForActivation();

	bool LicenseGetEffectiveIsLimitedTrial();

	void LicenseSetInfo(string info, out bool valid);

	/// <summary>
	/// One MIME stream is archived for every ArchiveJob in the array. arcDateUtc is nullable, so it
	/// can be left unset, and the result is an array of MessageReference.
	/// </summary>
	MessageReference[] MessageArchive(RalviRio.Core.MSMemoryStream mimeStream, ArchiveJob[] jobs, System.Nullable<System.DateTime> arcDateUtc);

	void MessageArchiveFinished(string folder);

	void MessageDelete(int gid, long mid, string reason);

	/// <summary>
	/// Identifies a message by folder, message ID, header hash and date. gidHint and midHint are
	/// optional. The archive date and the gid and mid come back as nullable out values, so each can
	/// be null.
	/// </summary>
	RequiredAction MessageGetRequiredAction(string folder, string messageID, string headerHash, bool headerHashMapi, System.Nullable<System.DateTime> date, bool sent, bool autoMove, System.Nullable<int> gidHint, System.Nullable<long> midHint, out System.Nullable<System.DateTime> arcDate, out System.Nullable<int> gid, out System.Nullable<long> mid);

	bool MessageIsAdminPreviewBlocked(int gid, long mid);

	MessageEntryList MessageList(string folder, bool complete, bool checkBlockedAdminPreview);

	MessageIndex MessageListImap(string folder);

	void MessageMove(int gid, long mid, string folder);

	/// <summary>
	/// Returns everything through out parameters. The two flags decide whether the MIME entity is
	/// included and, within it, its body data.
	/// </summary>
	void MessageRetrieve(int gid, long mid, bool includeMimeEntity, bool includeMimeEntityBodyData, out RalviRio.Common.Types.MessageArchiveInfo archiveInfo, out MimeEntity2 mimeEntity);

	/// <summary>
	/// Attachments and entity data are fetched per eid inside one gid and mid, each as its own
	/// stream.
	/// </summary>
	RalviRio.Core.MSMemoryStream MessageRetrieveAttachment(int gid, long mid, long eid);

	RalviRio.Core.MSMemoryStream MessageRetrieveMimeStream(int gid, long mid, bool xralvirio);

	string MessageRetrieveHeaders(int gid, long mid);

	RalviRio.Core.MSMemoryStream MessageRetrieveMimeEntityData(int gid, long mid, long eid);

	/// <summary>
	/// Gives the entity data length as a long, separately from MessageRetrieveMimeEntityData.
	/// </summary>
	long MessageRetrieveMimeEntityDataLength(int gid, long mid, long eid);

	/// <summary>
	/// Synchronous search that returns the SearchResultCache directly; the MessageSearchAsync
	/// methods split the same kind of work across calls.
	/// </summary>
	SearchResultCache MessageSearch(System.Guid terminalID, RalviRio.Common.Types.MessageSearchCriteria criteria, bool idsOnly);

	void MessageSend(string recipientEmailAddress, string subject, string bodyText, string attachmentFileName, string attachmentMimeType, RalviRio.Core.MSMemoryStream attachmentStream);

	void MessageSendBulk(string recipientEmailAddress, string subject, string bodyText, RalviRio.Common.Types.MessageIdentifier[] messageIdentifiers);

	void MessageSetSent(int gid, long mid, bool sent);

	/// <summary>
	/// name is passed by ref, so the implementation may assign a different name; callers must read
	/// it back after the call, as with ProfileRename.
	/// </summary>
	long ProfileAdd(string userName, char type, string connector, ref string name, PropertyBag properties, string serverSideExecution);

	void ProfileConnectorChange(long profileID, string connector, PropertyBag properties);

	void ProfileChangeUserName(long profileID, string userName);

	void ProfileDelete(long profileID);

	ProfileCollection ProfileList(string userName, System.Nullable<char> type);

	/// <summary>
	/// Takes an array of profile types, where ProfileList takes one optional char.
	/// </summary>
	ProfileStatus[] ProfileStatusList(string userName, char[] types);

	ProfileInfo ProfileGetInfo(long profileID);

	LongStringDictionary ProfileDict();

	void ProfileUpdate(long profileID, PropertyBag properties, string serverSideExecution);

	void ProfileRename(long profileID, ref string name);

	void ProfileTest(string userName, char type, string connector, PropertyBag properties, bool writeConnectionDebugLog);

	Folder ProfileGetFolders(string userName, char type, string connector, PropertyBag properties, bool writeConnectionDebugLog);

	ServerEndpoint ProfileThunderbirdAutoConfig(string mailAddress);

	ProfileRecord ProfileEWSAutoConfig(string owner, string mailAddress, string userName, string password, bool journalMailbox, bool ignoreSSLPolicyErrors);

	void ProfileChangePasswordSilent(long profileID, string password);

	/// <summary>
	/// The returned handle is what ProfileExecutionLockKeepAlive and ProfileExecutionLockRelease
	/// take together with the same profileID.
	/// </summary>
	RalviRio.Core.MSBinaryString ProfileExecutionLockAcquire(long profileID);

	void ProfileExecutionLockKeepAlive(long profileID, RalviRio.Core.MSBinaryString handle);

	void ProfileExecutionLockRelease(long profileID, RalviRio.Core.MSBinaryString handle);

	ServerConfiguration ServerGetConfiguration();

	EnvironmentInfo ServerGetEnvironmentInfo();

	string[] ServerGetMissingFilters(string[] extensions);

	void ServerLiveDebugLogSetEnabled(bool value);

	bool ServerCheckForUpdates();

	void ServerSetCertificateByThumbprint(string thumbprint);

	void PasswordPolicyCheck(string password, string userName);

	void SessionChangePassword(string oldPassword, string newPassword);

	void SessionKeepAlive();

	void SessionLogout();

	string SessionGetUserName();

	bool SessionGetUserIsAdmin();

	string SessionGetAntiXsrfToken();

	bool SessionValidateCredentials(string username, string password);

	bool SessionValidateAppPassword(string username, string password);

	string StoreGetGlobalProperty(string name);

	string StoreGetPath();

	long StoreGetNumberOfMessages();

	/// <summary>
	/// All three sizes come back as separate long out values in one call.
	/// </summary>
	void StoreGetSize(out long databaseFileBytes, out long contentFileBytes, out long indexFileBytes);

	FolderStatisticList StoreGetFolderStatistics(System.Guid terminalID, bool withStatistics, System.Nullable<int> gid);

	void StoreRefreshStatistics();

	void StoreSetGlobalProperty(string name, string value);

	void StoreSetGlobalPropertyWithReason(string name, string value, string reason);

	void StoreMaintainFileSystemDatabases(System.Guid terminalID);

	void StoreRecreateRecoveryRecord(System.Guid terminalID, int gid);

	void StoreRecover(System.Guid terminalID, int gid, string encryptionKey, bool recoverDeletedMessages);

	void StoreRecoverHome(System.Guid terminalID, byte[] masterKeyPassword);

	void StoreRepairDatabase(System.Guid terminalID, int gid);

	GarbageCollectionSettings StoreGetAutoCreateConfiguration();

	void StoreSetAutoCreateConfiguration(GarbageCollectionSettings config);

	void HomeCompact(System.Guid terminalID);

	void MasterCompact(System.Guid terminalID);

	/// <summary>
	/// The returned MSBinaryString is the serverWorkerID that the cancel, status, debug-log, free
	/// and list calls below work with.
	/// </summary>
	RalviRio.Core.MSBinaryString ServerWorkerRunProfile(long profileID, bool debugLogEnabled, bool writeConnectionDebugLog);

	RalviRio.Core.MSBinaryString ServerWorkerRunTemporaryProfile(string name, string connector, char type, PropertyBag properties, bool debugLogEnabled, bool writeConnectionDebugLog);

	void ServerWorkerCancelAsync(RalviRio.Core.MSBinaryString serverWorkerID);

	/// <summary>
	/// fromVersion and millisecondsTimeout let a caller ask for status newer than what it last saw,
	/// bounded by a wait in milliseconds.
	/// </summary>
	JobStatusSnapshot ServerWorkerGetStatus(RalviRio.Core.MSBinaryString serverWorkerID, long fromVersion, int millisecondsTimeout);

	RalviRio.Core.MSMemoryStream ServerWorkerDownloadDebugLog(RalviRio.Core.MSBinaryString serverWorkerID);

	void ServerWorkerFree(RalviRio.Core.MSBinaryString serverWorkerID);

	ServerWorkerInfo[] ServerWorkerList();

	/// <summary>
	/// profileID is nullable with a separate tempName, matching the split between saved profiles
	/// and ServerWorkerRunTemporaryProfile.
	/// </summary>
	void WorkerResultAdd(System.Nullable<long> profileID, string tempName, char type, int result, System.DateTime startTime, System.DateTime completeTime, string machineName, int itemsArchived, WorkerReport report);

	WorkerResultList WorkerResultList(DateRange dateRangeUtc, System.Nullable<long> profileID, string userName);

	WorkerReport WorkerResultDownloadReport(long workerResultID);

	void TerminalCancelAsync(System.Guid terminalID);

	void TerminalClose(System.Guid terminalID);

	/// <summary>
	/// The Guid returned here is the terminalID that the other Terminal calls and the long-running
	/// operations take.
	/// </summary>
	System.Guid TerminalCreate();

	/// <summary>
	/// waitMilliseconds bounds the read, and clear is passed with each read.
	/// </summary>
	WorkerMessage[] TerminalReadMessages(System.Guid terminalID, int waitMilliseconds, bool clear);

	void TerminalTest(System.Guid terminalID);

	string TestWait(string input, int waitSeconds, int level);

	/// <summary>
	/// Both directions carry a hash string beside the data, and the output size is requested
	/// separately as compressible and uncompressible bytes.
	/// </summary>
	void TestRpc(RalviRio.Core.MSMemoryStream inputData, string inputDataHash, long outputCompressableBytes, long outputUncompressableBytes, out RalviRio.Core.MSMemoryStream outputData, out string outputDataHash);

	void UserAdd(string userName, string password, string distinguishedName, string fullName, bool isAdmin, UserRights rights, LoginPrivilege loginPrivileges, AuthenticationMode auth);

	void UserDataDelete(string userName, string folder, string name);

	string[] UserDataList(string userName, string folder);

	string UserDataLoad(string userName, string folder, string name);

	void UserDataSave(string userName, string folder, string name, string data);

	void UserDataSaveAppPassword(string userName, string name, string data);

	void UserDataDeleteAppPassword(string userName, string name);

	void UserDelete(string userName);

	void UserRename(string oldUserName, string newUserName);

	LongStringDictionary UserDict();

	RalviRio.Common.Types.UserInfo UserGetInfo(string userName, bool includeFolderAccess, bool includeMappings);

	UserInfoList UserList(bool includeFolderAccess, bool includeMappings);

	string UserPrimarySmtpMappingDict();

	void UserSetFolderAccess(string userName, string folder, FolderAccessRights access);

	void UserClearFolderAccess(string userName);

	void UserSetMappings(string userName, string type, string[] objects);

	void UserSetPassword(string userName, string password);

	void UserUpdate(string userName, string distinguishedName, string fullName, bool isAdmin, UserRights rights, LoginPrivilege loginPrivileges, AuthenticationMode auth);

	void UserInitializeMFA(string userName);

	void UserDisableMFA(string userName);

	void CloudSetArchiveAdminEnabled(bool enabled);

	bool CloudGetArchiveAdminEnabled();

	ProcessStatistics CloudGetProcessLiveStatistics();

	void CloudGetUserLicenseCount(out int usedLicenseCount, out int activeUserCount);

	TimeZoneList TimeZoneList();

	ScheduledJob JobGetInfo(long jobID);

	void JobDelete(long jobID);

	void JobRun(long jobID);

	ScheduledJob JobAddOrUpdate(ScheduledJob job);

	void JobCancelAsync(long jobID);

	JobResultList JobResultList(DateRange dateRangeUtc, System.Nullable<long> jobID);

	JobScheduleList JobStatusList();

	string JobResultDownload(long jobResultID);

	/// <summary>
	/// Starts a search and returns its status. waitForResult is nullable, so the call can return
	/// without waiting.
	/// </summary>
	RalviRio.Common.Search.AsyncSearchStatus MessageSearchAsyncRun(RalviRio.Common.Types.MessageSearchCriteria criteria, string sortCriteria, System.Nullable<int> waitForResult);

	RalviRio.Common.Search.AsyncSearchStatus MessageSearchAsyncGetStatus(string searchID, System.Nullable<int> waitForResult);

	void MessageSearchAsyncCancelAsync(string searchID);

	/// <summary>
	/// Pages the cached result through a nullable start index and count, sorted by sortCriteria.
	/// </summary>
	SearchResultCache MessageSearchAsyncResultGetItems(string cacheID, System.Nullable<int> messageIndexStart, System.Nullable<int> messageCount, string sortCriteria);

	SearchResultCache MessageSearchAsyncResultFindItem(string cacheID, int gid, long mid, string sortCriteria);

	/// <summary>
	/// Keep-alive and free both report success as a bool, keyed by the cacheID.
	/// </summary>
	bool MessageSearchAsyncResultKeepAlive(string cacheID);

	bool MessageSearchAsyncResultFree(string cacheID);

	bool MessageSearchAsyncResultRemoveItems(string cacheID, RalviRio.Common.Types.MessageIdentifier[] messageList);

	string TelemetryGenerateCurrentJSON();

	bool TelemetryGetEnabled();

	void TelemetrySetEnabled(bool value);

	System.Nullable<bool> UpdateCheckGetEnabled();

	void UpdateCheckSetEnabled(bool value);

	bool LicenseUpdateCheckGetEnabled();

	void LicenseUpdateCheckSetEnabled(bool value);

	/// <summary>
	/// dateRange is nullable, so it can be left unset; recipients and timeZone are given per call.
	/// </summary>
	void StatusReportSend(System.Nullable<RalviRio.Common.Types.DateRangeType> dateRange, string[] recipients, TimeZoneEntry timeZone);

	RetentionPolicyList RetentionPoliciesGet();

	void RetentionPoliciesSet(RetentionPolicyList retentionPolicies);

	void RetentionPoliciesProcess(System.Guid terminalID);

	/// <summary>
	/// Returns three separate policies, for keep, maximum keep and delete, through out parameters.
	/// </summary>
	void RetentionPoliciesGetRetentionDetails(int gid, long mid, out RetentionPolicy keepPolicy, out RetentionPolicy maximumKeepPolicy, out RetentionPolicy deletePolicy);

	ArchiveProblemFlags RetentionPoliciesGetErrors();

	CredentialCollection CredentialsGet();

	Credential CredentialGet(long credentialID);

	Credential CredentialAdd(Credential credential);

	void CredentialChangeDescription(long credentialID, string description);

	void CredentialChangeSettings(long credentialID, CredentialSettings setting);

	void CredentialDelete(long credentialID);

	/// <summary>
	/// Takes only the session ID; IRemoteSessionApi.AuthenticationSessionState also takes
	/// keepSession.
	/// </summary>
	SessionStateRecord AuthenticationSessionGetState(RalviRio.Core.MSBinaryString sessionId);
}
