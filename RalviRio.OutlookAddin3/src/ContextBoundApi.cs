/*
 * Lets code that holds only an IAdminApi call an IServerApi<TContext> without supplying a context
 * itself. The constructor captures the implementation and the context. Each interface member then
 * calls the implementation method of the same name, with that context placed before its own
 * parameters in their declared order. Results, out values and ref values come straight back, so
 * apart from the added context the adapter changes nothing. Some calls return values whose types
 * match parameters of later calls, for example the Guid from TerminalCreate and the terminalID
 * parameters.
 */
using System;
using RalviRio.Core;
using RalviRio.Common;
using RalviRio.Common.Types;
using RalviRio.Common.Search;

/// <summary>
/// Adapter that fixes one caller context and forwards every IAdminApi call to the server
/// implementation with that context as the first argument. The interface is implemented explicitly,
/// so these members can be reached only through an IAdminApi reference, never through a
/// ContextBoundApi variable. The adapter adds no checks, locking, caching or error handling. Any
/// exception from the implementation reaches the caller unchanged, and thread safety depends
/// entirely on the implementation and on the context object.
/// </summary>
internal sealed class ContextBoundApi<TContext> : IAdminApi
{
    /// <summary>
    /// Both fields are assigned only in the constructor, and no shown member reassigns them. They
    /// are not readonly, though, so keeping this binding fixed for the adapter's lifetime relies on
    /// that convention.
    /// </summary>
    private IServerApi<TContext> _impl;
    /// <summary>
    /// If TContext is a value type, the constructor stores a copy, and later changes to the
    /// caller's variable are not seen here. If it is a reference type, the same instance is shared
    /// with whoever created the adapter. Any change made to it elsewhere affects every later call.
    /// </summary>
    private TContext _context;

    /// <summary>
    /// Neither argument is checked. A null impl is accepted here and fails only on the first
    /// forwarded call, with a NullReferenceException. A null context is passed through as is, so
    /// the implementation decides how to handle it.
    /// </summary>
    public ContextBoundApi(IServerApi<TContext> impl, TContext context)
    {
        // Nothing prevents one implementation from being wrapped by several adapters, each holding
        // its own context.
        _impl = impl;
        _context = context;
    }

    SessionState[] IAdminApi.ActiveSessionList()
    {
        // The array comes back as the implementation's own reference; the adapter makes no copy of
        // it.
        return _impl.ActiveSessionList(_context);
    }

    /// <summary>
    /// The argument bag is forwarded as the same reference. Any change the implementation makes to
    /// it is visible to the caller.
    /// </summary>
    string IAdminApi.ApiInvoke(System.Guid terminalID, string methodName, PropertyBag args)
    {
        return _impl.ApiInvoke(_context, terminalID, methodName, args);
    }

    string IAdminApi.ApiHelp()
    {
        return _impl.ApiHelp(_context);
    }

    void IAdminApi.AuditProfileRun(bool success, char type, string[] props, string[] values)
    {
        // props and values are forwarded as two separate arrays. Their lengths are not compared
        // here, so any rule that pairs them is left to the implementation.
        _impl.AuditProfileRun(_context, success, type, props, values);
    }

    /// <summary>
    /// The two DateTime bounds are forwarded in the given order and with their DateTimeKind
    /// unchanged. filterSuccess stays a Nullable&lt;bool&gt;, so null reaches the implementation as
    /// a value distinct from false.
    /// </summary>
    AuditEvent[] IAdminApi.AuditLogReadEvents(System.Guid terminalID, System.DateTime fromTimestampIncluding, System.DateTime toTimestampExcluding, string filterEventType, string filterUserName, System.Nullable<bool> filterSuccess, int maxResults, out bool resultContainsAllResults)
    {
        // The out flag is set only by the implementation. The adapter neither inspects nor adjusts
        // it against maxResults.
        return _impl.AuditLogReadEvents(_context, terminalID, fromTimestampIncluding, toTimestampExcluding, filterEventType, filterUserName, filterSuccess, maxResults, out resultContainsAllResults);
    }

    bool IAdminApi.AuditEnabled(RalviRio.Common.Types.AuditEventType eventType)
    {
        return _impl.AuditEnabled(_context, eventType);
    }

    RalviRio.Core.MSMemoryStream IAdminApi.AuditLogGetExportDataForDate(System.Guid terminalID, System.DateTime date)
    {
        // The MSMemoryStream comes back as the same object the implementation returned. The
        // adapter does not dispose, rewind or copy it, so the caller receives it at whatever
        // position the implementation left.
        return _impl.AuditLogGetExportDataForDate(_context, terminalID, date);
    }

    void IAdminApi.AuditLogDeleteLogFilesForDate(System.Guid terminalID, System.DateTime date, string reason)
    {
        // reason is forwarded unchanged together with the date, so a null or empty reason arrives
        // at the implementation as given.
        _impl.AuditLogDeleteLogFilesForDate(_context, terminalID, date, reason);
    }

    void IAdminApi.AuditLogSetPercentProgress(System.Guid terminalID, int progress)
    {
        // progress is a plain int and is not clamped to 0–100 here.
        _impl.AuditLogSetPercentProgress(_context, terminalID, progress);
    }

    System.DateTime IAdminApi.AuditLogGetOldestLogFileDate()
    {
        return _impl.AuditLogGetOldestLogFileDate(_context);
    }

    ServerStatus IAdminApi.DashboardGetInfo(System.DateTime sevenDaysAgoDateUtc)
    {
        // The caller computes the seven-days-ago value; the adapter does not derive it from the
        // current time.
        return _impl.DashboardGetInfo(_context, sevenDaysAgoDateUtc);
    }

    UserGroupSummary[] IAdminApi.DirectoryGetGroups()
    {
        return _impl.DirectoryGetGroups(_context);
    }

    /// <summary>
    /// dryRun is forwarded as given. The implementation alone builds the returned array and decides
    /// what a dry run changes.
    /// </summary>
    UserInfo2[] IAdminApi.DirectorySync(bool dryRun)
    {
        return _impl.DirectorySync(_context, dryRun);
    }

    bool IAdminApi.DirectoryTestAuthentication(string userName, string password)
    {
        // The credentials pass through as method arguments only. The adapter stores neither value
        // in a field.
        return _impl.DirectoryTestAuthentication(_context, userName, password);
    }

    AuthenticationChallenge IAdminApi.DirectoryInitOpenIDAuthenticationTest(string userName)
    {
        // The challenge object comes back from the implementation and is not used further by the
        // adapter.
        return _impl.DirectoryInitOpenIDAuthenticationTest(_context, userName);
    }

    Folder IAdminApi.DirectoryGetADBaseDNBrowseTree(string serverName, bool ssl, string userName, string password)
    {
        // The adapter opens no connection of its own. The server name, ssl flag and credentials
        // all go to the implementation.
        return _impl.DirectoryGetADBaseDNBrowseTree(_context, serverName, ssl, userName, password);
    }

    Folder IAdminApi.DirectoryGetLdapBaseDNBrowseTree(string serverName, string protocol, bool ignoreSslPolicyErrors, string userName, string password)
    {
        // protocol is a free-form string and ignoreSslPolicyErrors a plain bool. Both reach the
        // implementation exactly as given.
        return _impl.DirectoryGetLdapBaseDNBrowseTree(_context, serverName, protocol, ignoreSslPolicyErrors, userName, password);
    }

    bool IAdminApi.UseOpenIDConnect()
    {
        return _impl.UseOpenIDConnect(_context);
    }

    void IAdminApi.StoreFreeze(bool isLongRunning)
    {
        // StoreFreeze and StoreThaw share no token, so nothing here ties a thaw to a particular
        // freeze or counts nested freezes. Any such bookkeeping lives in the implementation or the
        // bound context.
        _impl.StoreFreeze(_context, isLongRunning);
    }

    void IAdminApi.StoreThaw()
    {
        _impl.StoreThaw(_context);
    }

    void IAdminApi.StoreBackup(System.Guid terminalID, string targetDirectory, bool excludeIndex)
    {
        // targetDirectory is forwarded as a raw path string, without being resolved or tested for
        // existence by the adapter.
        _impl.StoreBackup(_context, terminalID, targetDirectory, excludeIndex);
    }

    void IAdminApi.StoreBackupHome(System.Guid terminalID, string sourceDirectory, string targetDirectory)
    {
        _impl.StoreBackupHome(_context, terminalID, sourceDirectory, targetDirectory);
    }

    void IAdminApi.StoreRenewMasterKey(System.Guid terminalID)
    {
        _impl.StoreRenewMasterKey(_context, terminalID);
    }

    void IAdminApi.StoreChangeMasterKeyPassword(string oldPassword, string newPassword)
    {
        // The old and new passwords are forwarded in that order. The adapter does not call
        // PasswordPolicyCheck before forwarding.
        _impl.StoreChangeMasterKeyPassword(_context, oldPassword, newPassword);
    }

    bool IAdminApi.StoreMasterKeyIsPasswordProtected()
    {
        return _impl.StoreMasterKeyIsPasswordProtected(_context);
    }

    PassphraseCredential IAdminApi.StoreGenerateRecoveryKey(bool storePassphrase)
    {
        // The returned PassphraseCredential is the implementation's object, handed back without a
        // copy.
        return _impl.StoreGenerateRecoveryKey(_context, storePassphrase);
    }

    bool IAdminApi.StoreCanRunArchiveProfiles()
    {
        return _impl.StoreCanRunArchiveProfiles(_context);
    }

    bool IAdminApi.FileGroupEnsureKeyFileIsCurrent(int gid, string passphrase)
    {
        // The bool result is the implementation's, unchanged.
        return _impl.FileGroupEnsureKeyFileIsCurrent(_context, gid, passphrase);
    }

    PassphraseReference IAdminApi.FileGroupGetPassphraseDescription(int gid)
    {
        return _impl.FileGroupGetPassphraseDescription(_context, gid);
    }

    int IAdminApi.FileGroupAttach(string name, FileGroupProperties properties, FileGroupState requestedState)
    {
        // The returned int is not kept by the adapter. Later FileGroup members take a gid as an
        // explicit argument.
        return _impl.FileGroupAttach(_context, name, properties, requestedState);
    }

    FileGroupProperties IAdminApi.FileGroupMaybeFixStandardStore(FileGroupProperties properties)
    {
        // The adapter copies neither the argument nor the result. Whether the returned properties
        // are the same instance as the argument depends on the implementation.
        return _impl.FileGroupMaybeFixStandardStore(_context, properties);
    }

    void IAdminApi.FileGroupCompact(System.Guid terminalID, int gid)
    {
        _impl.FileGroupCompact(_context, terminalID, gid);
    }

    void IAdminApi.FileGroupCreate(FileGroupProperties properties)
    {
        _impl.FileGroupCreate(_context, properties);
    }

    void IAdminApi.FileGroupDetach(int gid)
    {
        _impl.FileGroupDetach(_context, gid);
    }

    void IAdminApi.FileGroupConnectivityCheck(FileGroupProperties properties)
    {
        _impl.FileGroupConnectivityCheck(_context, properties);
    }

    string[] IAdminApi.FileGroupListOfKnownDatabases(FileGroupProperties properties)
    {
        // properties is forwarded as the same object, and the returned array is the
        // implementation's.
        return _impl.FileGroupListOfKnownDatabases(_context, properties);
    }

    FileGroupList IAdminApi.FileGroupList(bool includeSize)
    {
        // Any extra work that includeSize asks for runs inside the implementation, within this
        // call.
        return _impl.FileGroupList(_context, includeSize);
    }
    void IAdminApi.FileGroupSetRequestedState(int gid, FileGroupState value)
    {
        _impl.FileGroupSetRequestedState(_context, gid, value);
    }

    void IAdminApi.FileGroupRename(int gid, string name)
    {
        // The new name is forwarded as given, with no duplicate or empty-name check in the
        // adapter.
        _impl.FileGroupRename(_context, gid, name);
    }

    void IAdminApi.FileGroupSetProperties(int gid, FileGroupProperties properties)
    {
        _impl.FileGroupSetProperties(_context, gid, properties);
    }

    void IAdminApi.FileGroupSynchronize()
    {
        // Apart from the bound context this takes no arguments, so what it acts on depends
        // entirely on the implementation and that context.
        _impl.FileGroupSynchronize(_context);
    }

    void IAdminApi.FileGroupUpgrade(System.Guid terminalID, int gid)
    {
        _impl.FileGroupUpgrade(_context, terminalID, gid);
    }

    void IAdminApi.FileGroupVerify(System.Guid terminalID, System.Nullable<int> gid, bool includeIndexes)
    {
        // Unlike most FileGroup members, gid is nullable here, so null reaches the implementation
        // as null rather than zero. FileGroupVerifyAll below takes no gid at all.
        _impl.FileGroupVerify(_context, terminalID, gid, includeIndexes);
    }

    void IAdminApi.FileGroupVerifyAll(System.Guid terminalID, bool includeIndexes)
    {
        _impl.FileGroupVerifyAll(_context, terminalID, includeIndexes);
    }

    void IAdminApi.FileGroupMerge(System.Guid terminalID, int gid, int sourceGid)
    {
        // gid and sourceGid are two ints passed in that order. Equal values are not rejected here.
        _impl.FileGroupMerge(_context, terminalID, gid, sourceGid);
    }

    void IAdminApi.FileGroupTransfer(System.Guid terminalID, int[] sourceGids, System.Nullable<int> targetGid, System.Nullable<int> startGid, System.Nullable<long> startMid)
    {
        // sourceGids is forwarded as the same array. Each of the three Nullable values keeps null
        // distinct from zero.
        _impl.FileGroupTransfer(_context, terminalID, sourceGids, targetGid, startGid, startMid);
    }

    void IAdminApi.FileSystemCreateDir(string directory)
    {
        _impl.FileSystemCreateDir(_context, directory);
    }

    string IAdminApi.FileSystemGetSubdirs(string directory)
    {
        // The result is one string rather than an array, and the adapter does not split or parse
        // it.
        return _impl.FileSystemGetSubdirs(_context, directory);
    }

    void IAdminApi.FileSystemTestWrite(string directory)
    {
        _impl.FileSystemTestWrite(_context, directory);
    }

    bool IAdminApi.FileSystemDirectoryIsEmpty(string directory, bool missingAllowed)
    {
        // The adapter does not look at the directory itself. Both the result and the handling of a
        // missing directory come from the implementation.
        return _impl.FileSystemDirectoryIsEmpty(_context, directory, missingAllowed);
    }

    ArchiveReferenceFlags IAdminApi.ArchiveGetRenameWarnings(string sourceArchive, string targetArchive)
    {
        return _impl.ArchiveGetRenameWarnings(_context, sourceArchive, targetArchive);
    }

    void IAdminApi.FolderCreate(string folder)
    {
        _impl.FolderCreate(_context, folder);
    }

    void IAdminApi.FolderDelete(string folder, bool ignoreNonEmptyFolders)
    {
        // The adapter never inspects the folder. ignoreNonEmptyFolders goes through as given.
        _impl.FolderDelete(_context, folder, ignoreNonEmptyFolders);
    }

    void IAdminApi.FolderDeleteEmpty(string folder)
    {
        _impl.FolderDeleteEmpty(_context, folder);
    }

    RalviRio.Common.Types.FolderTreeNode IAdminApi.FolderGetChildFolders(string folder, int maxLevels, bool filterIfAdminPreviewBlocked)
    {
        // maxLevels is an int forwarded without bounds, so zero or negative depths reach the
        // implementation as given.
        return _impl.FolderGetChildFolders(_context, folder, maxLevels, filterIfAdminPreviewBlocked);
    }

    RalviRio.Common.Types.FolderTreeNode IAdminApi.FolderGetChildFoldersGeneral(string folder, int maxLevels, bool filterIfAdminPreviewBlocked, bool dontFilterFirstLevel)
    {
        // Takes one more flag, dontFilterFirstLevel, than FolderGetChildFolders. Both forward
        // their arguments in declared order after the context.
        return _impl.FolderGetChildFoldersGeneral(_context, folder, maxLevels, filterIfAdminPreviewBlocked, dontFilterFirstLevel);
    }

    bool IAdminApi.FolderExists(string folder)
    {
        return _impl.FolderExists(_context, folder);
    }

    void IAdminApi.FolderMove(System.Guid terminalID, string fromFolder, string toFolder)
    {
        // fromFolder and toFolder are passed in that order, so swapped arguments at a call site
        // are not detected here.
        _impl.FolderMove(_context, terminalID, fromFolder, toFolder);
    }

    SearchIndexInfoList IAdminApi.IndexList()
    {
        return _impl.IndexList(_context);
    }

    void IAdminApi.IndexRebuild(System.Guid terminalID, string folder, int gid)
    {
        // folder and gid are both forwarded, and the adapter does not check whether they belong
        // together.
        _impl.IndexRebuild(_context, terminalID, folder, gid);
    }

    int[] IAdminApi.IndexGetFileGroupsWithIndexesNeedingRebuild()
    {
        return _impl.IndexGetFileGroupsWithIndexesNeedingRebuild(_context);
    }

    void IAdminApi.IndexSelectAllForRebuild()
    {
        // IndexSelectAllForRebuild and IndexRebuildSelected are separate calls, and the adapter
        // keeps no selection between them. Any state that links the two lives in the
        // implementation or the bound context.
        _impl.IndexSelectAllForRebuild(_context);
    }

    void IAdminApi.IndexRebuildSelected(System.Guid terminalID)
    {
        _impl.IndexRebuildSelected(_context, terminalID);
    }

    /// <summary>
    /// valid is produced by the implementation and copied straight back to the caller, with no
    /// change to the returned string.
    /// </summary>
    string IAdminApi.LicenseGetBasicInfo(out bool valid)
    {
        return _impl.LicenseGetBasicInfo(_context, out valid);
    }

    string IAdminApi.LicenseGetInfo(out bool valid)
    {
        return _impl.LicenseGetInfo(_context, out valid);
    }

    string IAdminApi.LicenseGetMachineNameForActivation()
    {
        return _impl.LicenseGetMachineNameForActivation(_context);
    }
    string IAdminApi.LicenseGetVersionForActivation()
    {
        return _impl.LicenseGetVersionForActivation(_context);
    }

    string IAdminApi.LicenseGetOperatingSystemDisplayNameForActivation()
    {
        return _impl.LicenseGetOperatingSystemDisplayNameForActivation(_context);
    }

    bool IAdminApi.LicenseGetEffectiveIsLimitedTrial()
    {
        return _impl.LicenseGetEffectiveIsLimitedTrial(_context);
    }

    void IAdminApi.LicenseSetInfo(string info, out bool valid)
    {
        // The outcome is reported only through the out flag. Callers must check valid, because
        // this method returns nothing.
        _impl.LicenseSetInfo(_context, info, out valid);
    }

    MessageReference[] IAdminApi.MessageArchive(RalviRio.Core.MSMemoryStream mimeStream, ArchiveJob[] jobs, System.Nullable<System.DateTime> arcDateUtc)
    {
        // mimeStream is forwarded as the same stream object and jobs as the same array. arcDateUtc
        // keeps null distinct from a real date. The returned array comes back unchanged.
        return _impl.MessageArchive(_context, mimeStream, jobs, arcDateUtc);
    }

    void IAdminApi.MessageArchiveFinished(string folder)
    {
        _impl.MessageArchiveFinished(_context, folder);
    }

    void IAdminApi.MessageDelete(int gid, long mid, string reason)
    {
        // The gid and mid pair is forwarded with reason. The adapter does not check that the pair
        // names an existing message.
        _impl.MessageDelete(_context, gid, mid, reason);
    }

    RequiredAction IAdminApi.MessageGetRequiredAction(string folder, string messageID, string headerHash, bool headerHashMapi, System.Nullable<System.DateTime> date, bool sent, bool autoMove, System.Nullable<int> gidHint, System.Nullable<long> midHint, out System.Nullable<System.DateTime> arcDate, out System.Nullable<int> gid, out System.Nullable<long> mid)
    {
        // All three out values come from the implementation unchanged. The hint arguments are
        // forwarded as nullable values, so a missing hint stays null rather than turning into
        // zero.
        return _impl.MessageGetRequiredAction(_context, folder, messageID, headerHash, headerHashMapi, date, sent, autoMove, gidHint, midHint, out arcDate, out gid, out mid);
    }

    bool IAdminApi.MessageIsAdminPreviewBlocked(int gid, long mid)
    {
        return _impl.MessageIsAdminPreviewBlocked(_context, gid, mid);
    }

    MessageEntryList IAdminApi.MessageList(string folder, bool complete, bool checkBlockedAdminPreview)
    {
        return _impl.MessageList(_context, folder, complete, checkBlockedAdminPreview);
    }

    MessageIndex IAdminApi.MessageListImap(string folder)
    {
        return _impl.MessageListImap(_context, folder);
    }

    void IAdminApi.MessageMove(int gid, long mid, string folder)
    {
        // gid and mid name the message and folder its destination. All three are forwarded as
        // given.
        _impl.MessageMove(_context, gid, mid, folder);
    }

    void IAdminApi.MessageRetrieve(int gid, long mid, bool includeMimeEntity, bool includeMimeEntityBodyData, out RalviRio.Common.Types.MessageArchiveInfo archiveInfo, out MimeEntity2 mimeEntity)
    {
        // The two include flags are forwarded as given. Whether the out values are filled when a
        // flag is false is decided by the implementation.
        _impl.MessageRetrieve(_context, gid, mid, includeMimeEntity, includeMimeEntityBodyData, out archiveInfo, out mimeEntity);
    }

    RalviRio.Core.MSMemoryStream IAdminApi.MessageRetrieveAttachment(int gid, long mid, long eid)
    {
        // The retrieval members name a message by gid and mid, plus eid where one entity is
        // wanted. Each returned MSMemoryStream is handed back without being disposed or rewound by
        // the adapter.
        return _impl.MessageRetrieveAttachment(_context, gid, mid, eid);
    }

    RalviRio.Core.MSMemoryStream IAdminApi.MessageRetrieveMimeStream(int gid, long mid, bool xralvirio)
    {
        return _impl.MessageRetrieveMimeStream(_context, gid, mid, xralvirio);
    }

    string IAdminApi.MessageRetrieveHeaders(int gid, long mid)
    {
        return _impl.MessageRetrieveHeaders(_context, gid, mid);
    }

    RalviRio.Core.MSMemoryStream IAdminApi.MessageRetrieveMimeEntityData(int gid, long mid, long eid)
    {
        return _impl.MessageRetrieveMimeEntityData(_context, gid, mid, eid);
    }

    long IAdminApi.MessageRetrieveMimeEntityDataLength(int gid, long mid, long eid)
    {
        // The length comes straight from the implementation. The adapter does not compute it from
        // the stream that MessageRetrieveMimeEntityData returns.
        return _impl.MessageRetrieveMimeEntityDataLength(_context, gid, mid, eid);
    }

    SearchResultCache IAdminApi.MessageSearch(System.Guid terminalID, RalviRio.Common.Types.MessageSearchCriteria criteria, bool idsOnly)
    {
        // criteria is forwarded as the same object, and the SearchResultCache comes back as the
        // implementation built it.
        return _impl.MessageSearch(_context, terminalID, criteria, idsOnly);
    }

    void IAdminApi.MessageSend(string recipientEmailAddress, string subject, string bodyText, string attachmentFileName, string attachmentMimeType, RalviRio.Core.MSMemoryStream attachmentStream)
    {
        // attachmentStream is passed along as is. The adapter neither reads nor disposes it, so
        // its position and lifetime stay with the caller and the implementation.
        _impl.MessageSend(_context, recipientEmailAddress, subject, bodyText, attachmentFileName, attachmentMimeType, attachmentStream);
    }

    void IAdminApi.MessageSendBulk(string recipientEmailAddress, string subject, string bodyText, RalviRio.Common.Types.MessageIdentifier[] messageIdentifiers)
    {
        // messageIdentifiers is forwarded as the same array, so an empty or null array reaches the
        // implementation unchanged.
        _impl.MessageSendBulk(_context, recipientEmailAddress, subject, bodyText, messageIdentifiers);
    }

    void IAdminApi.MessageSetSent(int gid, long mid, bool sent)
    {
        _impl.MessageSetSent(_context, gid, mid, sent);
    }

    /// <summary>
    /// name is passed by ref, so any change the implementation makes to it, such as a different
    /// final name, reaches the caller's variable.
    /// </summary>
    long IAdminApi.ProfileAdd(string userName, char type, string connector, ref string name, PropertyBag properties, string serverSideExecution)
    {
        return _impl.ProfileAdd(_context, userName, type, connector, ref name, properties, serverSideExecution);
    }

    void IAdminApi.ProfileConnectorChange(long profileID, string connector, PropertyBag properties)
    {
        _impl.ProfileConnectorChange(_context, profileID, connector, properties);
    }

    void IAdminApi.ProfileChangeUserName(long profileID, string userName)
    {
        _impl.ProfileChangeUserName(_context, profileID, userName);
    }

    void IAdminApi.ProfileDelete(long profileID)
    {
        _impl.ProfileDelete(_context, profileID);
    }

    ProfileCollection IAdminApi.ProfileList(string userName, System.Nullable<char> type)
    {
        // type is a Nullable<char>, so null stays distinct from any real type letter.
        // ProfileStatusList below takes an array of types instead.
        return _impl.ProfileList(_context, userName, type);
    }

    ProfileStatus[] IAdminApi.ProfileStatusList(string userName, char[] types)
    {
        return _impl.ProfileStatusList(_context, userName, types);
    }

    ProfileInfo IAdminApi.ProfileGetInfo(long profileID)
    {
        return _impl.ProfileGetInfo(_context, profileID);
    }

    LongStringDictionary IAdminApi.ProfileDict()
    {
        return _impl.ProfileDict(_context);
    }

    void IAdminApi.ProfileUpdate(long profileID, PropertyBag properties, string serverSideExecution)
    {
        // properties and serverSideExecution are forwarded as given. The adapter does not merge
        // them with any stored profile data.
        _impl.ProfileUpdate(_context, profileID, properties, serverSideExecution);
    }

    /// <summary>
    /// As with ProfileAdd, the ref name can come back altered, so callers should read it after the
    /// call returns.
    /// </summary>
    void IAdminApi.ProfileRename(long profileID, ref string name)
    {
        _impl.ProfileRename(_context, profileID, ref name);
    }

    void IAdminApi.ProfileTest(string userName, char type, string connector, PropertyBag properties, bool writeConnectionDebugLog)
    {
        // writeConnectionDebugLog is only forwarded, and the adapter writes no log of its own.
        _impl.ProfileTest(_context, userName, type, connector, properties, writeConnectionDebugLog);
    }

    Folder IAdminApi.ProfileGetFolders(string userName, char type, string connector, PropertyBag properties, bool writeConnectionDebugLog)
    {
        return _impl.ProfileGetFolders(_context, userName, type, connector, properties, writeConnectionDebugLog);
    }
    ServerEndpoint IAdminApi.ProfileThunderbirdAutoConfig(string mailAddress)
    {
        return _impl.ProfileThunderbirdAutoConfig(_context, mailAddress);
    }
    ProfileRecord IAdminApi.ProfileEWSAutoConfig(string owner, string mailAddress, string userName, string password, bool journalMailbox, bool ignoreSSLPolicyErrors)
    {
        // The credentials and the ignoreSSLPolicyErrors flag pass through unchanged. The returned
        // ProfileRecord is the implementation's object.
        return _impl.ProfileEWSAutoConfig(_context, owner, mailAddress, userName, password, journalMailbox, ignoreSSLPolicyErrors);
    }

    void IAdminApi.ProfileChangePasswordSilent(long profileID, string password)
    {
        // The adapter does not call PasswordPolicyCheck before this. The password goes straight to
        // the implementation.
        _impl.ProfileChangePasswordSilent(_context, profileID, password);
    }

    /// <summary>
    /// The handle returned here is the token that the keep-alive and release calls below expect for
    /// the same profileID. The adapter does not track it, so pairing an acquire with its release is
    /// the caller's job.
    /// </summary>
    RalviRio.Core.MSBinaryString IAdminApi.ProfileExecutionLockAcquire(long profileID)
    {
        return _impl.ProfileExecutionLockAcquire(_context, profileID);
    }

    void IAdminApi.ProfileExecutionLockKeepAlive(long profileID, RalviRio.Core.MSBinaryString handle)
    {
        // The handle is forwarded as the same MSBinaryString object. The adapter does not match it
        // against profileID or track when it was issued.
        _impl.ProfileExecutionLockKeepAlive(_context, profileID, handle);
    }

    void IAdminApi.ProfileExecutionLockRelease(long profileID, RalviRio.Core.MSBinaryString handle)
    {
        _impl.ProfileExecutionLockRelease(_context, profileID, handle);
    }

    ServerConfiguration IAdminApi.ServerGetConfiguration()
    {
        return _impl.ServerGetConfiguration(_context);
    }

    EnvironmentInfo IAdminApi.ServerGetEnvironmentInfo()
    {
        return _impl.ServerGetEnvironmentInfo(_context);
    }        string[] IAdminApi.ServerGetMissingFilters(string[] extensions)
    {
        // extensions is forwarded as the same array, and the returned array is the
        // implementation's.
        return _impl.ServerGetMissingFilters(_context, extensions);
    }

    void IAdminApi.ServerLiveDebugLogSetEnabled(bool value)
    {
        // The adapter does not remember the value it forwards, and it has no matching getter.
        _impl.ServerLiveDebugLogSetEnabled(_context, value);
    }

    bool IAdminApi.ServerCheckForUpdates()
    {
        return _impl.ServerCheckForUpdates(_context);
    }

    void IAdminApi.ServerSetCertificateByThumbprint(string thumbprint)
    {
        // thumbprint is a plain string that reaches the implementation without any format check or
        // normalisation here.
        _impl.ServerSetCertificateByThumbprint(_context, thumbprint);
    }

    void IAdminApi.PasswordPolicyCheck(string password, string userName)
    {
        // password comes before userName here, the reverse of SessionValidateCredentials. The
        // adapter keeps that order, so call sites must follow it.
        _impl.PasswordPolicyCheck(_context, password, userName);
    }

    void IAdminApi.SessionChangePassword(string oldPassword, string newPassword)
    {
        _impl.SessionChangePassword(_context, oldPassword, newPassword);
    }

    void IAdminApi.SessionKeepAlive()
    {
        _impl.SessionKeepAlive(_context);
    }

    void IAdminApi.SessionLogout()
    {
        // After logout the adapter still holds the same context and stays usable, so later calls
        // forward with that context as before.
        _impl.SessionLogout(_context);
    }

    string IAdminApi.SessionGetUserName()
    {
        return _impl.SessionGetUserName(_context);
    }

    bool IAdminApi.SessionGetUserIsAdmin()
    {
        // The adapter does not use this flag to gate any of its other members. Each one forwards
        // regardless of the caller's admin status.
        return _impl.SessionGetUserIsAdmin(_context);
    }

    string IAdminApi.SessionGetAntiXsrfToken()
    {
        return _impl.SessionGetAntiXsrfToken(_context);
    }

    bool IAdminApi.SessionValidateCredentials(string username, string password)
    {
        // Both validation calls return the implementation's bool. The adapter keeps no results and
        // counts no failed attempts.
        return _impl.SessionValidateCredentials(_context, username, password);
    }

    bool IAdminApi.SessionValidateAppPassword(string username, string password)
    {
        return _impl.SessionValidateAppPassword(_context, username, password);
    }

    string IAdminApi.StoreGetGlobalProperty(string name)
    {
        return _impl.StoreGetGlobalProperty(_context, name);
    }

    string IAdminApi.StoreGetPath()
    {
        return _impl.StoreGetPath(_context);
    }

    long IAdminApi.StoreGetNumberOfMessages()
    {
        return _impl.StoreGetNumberOfMessages(_context);
    }

    void IAdminApi.StoreGetSize(out long databaseFileBytes, out long contentFileBytes, out long indexFileBytes)
    {
        // All three size figures are out values from the implementation and are returned
        // unchanged.
        _impl.StoreGetSize(_context, out databaseFileBytes, out contentFileBytes, out indexFileBytes);
    }

    FolderStatisticList IAdminApi.StoreGetFolderStatistics(System.Guid terminalID, bool withStatistics, System.Nullable<int> gid)
    {
        // gid is nullable, so null is forwarded as null and not as zero.
        return _impl.StoreGetFolderStatistics(_context, terminalID, withStatistics, gid);
    }

    void IAdminApi.StoreRefreshStatistics()
    {
        _impl.StoreRefreshStatistics(_context);
    }

    void IAdminApi.StoreSetGlobalProperty(string name, string value)
    {
        // StoreSetGlobalPropertyWithReason below is a separate implementation method that also
        // takes a reason, not a wrapper around this one.
        _impl.StoreSetGlobalProperty(_context, name, value);
    }

    void IAdminApi.StoreSetGlobalPropertyWithReason(string name, string value, string reason)
    {
        _impl.StoreSetGlobalPropertyWithReason(_context, name, value, reason);
    }

    void IAdminApi.StoreMaintainFileSystemDatabases(System.Guid terminalID)
    {
        _impl.StoreMaintainFileSystemDatabases(_context, terminalID);
    }

    void IAdminApi.StoreRecreateRecoveryRecord(System.Guid terminalID, int gid)
    {
        _impl.StoreRecreateRecoveryRecord(_context, terminalID, gid);
    }

    void IAdminApi.StoreRecover(System.Guid terminalID, int gid, string encryptionKey, bool recoverDeletedMessages)
    {
        // encryptionKey is a string forwarded unchanged, and the adapter keeps no copy of it.
        _impl.StoreRecover(_context, terminalID, gid, encryptionKey, recoverDeletedMessages);
    }

    /// <summary>
    /// The password bytes are forwarded as the same array reference, and the adapter does not clear
    /// them afterwards.
    /// </summary>
    void IAdminApi.StoreRecoverHome(System.Guid terminalID, byte[] masterKeyPassword)
    {
        _impl.StoreRecoverHome(_context, terminalID, masterKeyPassword);
    }

    void IAdminApi.StoreRepairDatabase(System.Guid terminalID, int gid)
    {
        _impl.StoreRepairDatabase(_context, terminalID, gid);
    }

    GarbageCollectionSettings IAdminApi.StoreGetAutoCreateConfiguration()
    {
        return _impl.StoreGetAutoCreateConfiguration(_context);
    }

    /// <summary>
    /// The setter takes the GarbageCollectionSettings that the getter above returns. Both are
    /// forwarded exactly as the IServerApi signatures declare them.
    /// </summary>
    void IAdminApi.StoreSetAutoCreateConfiguration(GarbageCollectionSettings config)
    {
        _impl.StoreSetAutoCreateConfiguration(_context, config);
    }

    void IAdminApi.HomeCompact(System.Guid terminalID)
    {
        _impl.HomeCompact(_context, terminalID);
    }

    void IAdminApi.MasterCompact(System.Guid terminalID)
    {
        _impl.MasterCompact(_context, terminalID);
    }

    /// <summary>
    /// The returned identifier is what the other ServerWorker calls take as serverWorkerID.
    /// Releasing it with ServerWorkerFree is left to the caller.
    /// </summary>
    RalviRio.Core.MSBinaryString IAdminApi.ServerWorkerRunProfile(long profileID, bool debugLogEnabled, bool writeConnectionDebugLog)
    {
        return _impl.ServerWorkerRunProfile(_context, profileID, debugLogEnabled, writeConnectionDebugLog);
    }

    RalviRio.Core.MSBinaryString IAdminApi.ServerWorkerRunTemporaryProfile(string name, string connector, char type, PropertyBag properties, bool debugLogEnabled, bool writeConnectionDebugLog)
    {
        return _impl.ServerWorkerRunTemporaryProfile(_context, name, connector, type, properties, debugLogEnabled, writeConnectionDebugLog);
    }

    void IAdminApi.ServerWorkerCancelAsync(RalviRio.Core.MSBinaryString serverWorkerID)
    {
        // Only the cancel request is forwarded. The adapter does not wait for the worker to stop,
        // and this call returns nothing.
        _impl.ServerWorkerCancelAsync(_context, serverWorkerID);
    }

    /// <summary>
    /// fromVersion and millisecondsTimeout are forwarded untouched. Any waiting happens inside the
    /// implementation, so this call can block for up to that timeout.
    /// </summary>
    JobStatusSnapshot IAdminApi.ServerWorkerGetStatus(RalviRio.Core.MSBinaryString serverWorkerID, long fromVersion, int millisecondsTimeout)
    {
        return _impl.ServerWorkerGetStatus(_context, serverWorkerID, fromVersion, millisecondsTimeout);
    }

    RalviRio.Core.MSMemoryStream IAdminApi.ServerWorkerDownloadDebugLog(RalviRio.Core.MSBinaryString serverWorkerID)
    {
        // The debug log comes back as an MSMemoryStream that the adapter neither disposes nor
        // rewinds.
        return _impl.ServerWorkerDownloadDebugLog(_context, serverWorkerID);
    }

    void IAdminApi.ServerWorkerFree(RalviRio.Core.MSBinaryString serverWorkerID)
    {
        _impl.ServerWorkerFree(_context, serverWorkerID);
    }

    ServerWorkerInfo[] IAdminApi.ServerWorkerList()
    {
        return _impl.ServerWorkerList(_context);
    }

    void IAdminApi.WorkerResultAdd(System.Nullable<long> profileID, string tempName, char type, int result, System.DateTime startTime, System.DateTime completeTime, string machineName, int itemsArchived, WorkerReport report)
    {
        // profileID is nullable while tempName is a string, so a result can be reported with a
        // null profile ID. Each value, including the report object, reaches the implementation
        // unchanged.
        _impl.WorkerResultAdd(_context, profileID, tempName, type, result, startTime, completeTime, machineName, itemsArchived, report);
    }

    WorkerResultList IAdminApi.WorkerResultList(DateRange dateRangeUtc, System.Nullable<long> profileID, string userName)
    {
        // dateRangeUtc, the optional profileID and userName are forwarded as given. No default
        // range is filled in here.
        return _impl.WorkerResultList(_context, dateRangeUtc, profileID, userName);
    }

    WorkerReport IAdminApi.WorkerResultDownloadReport(long workerResultID)
    {
        return _impl.WorkerResultDownloadReport(_context, workerResultID);
    }

    void IAdminApi.TerminalCancelAsync(System.Guid terminalID)
    {
        // The adapter keeps no list of terminals, so an unknown terminalID in cancel or close is
        // for the implementation to handle.
        _impl.TerminalCancelAsync(_context, terminalID);
    }

    void IAdminApi.TerminalClose(System.Guid terminalID)
    {
        _impl.TerminalClose(_context, terminalID);
    }

    System.Guid IAdminApi.TerminalCreate()
    {
        // The new Guid is returned without being stored in the adapter.
        return _impl.TerminalCreate(_context);
    }

    /// <summary>
    /// waitMilliseconds is forwarded as given, so the call may block for that long inside the
    /// implementation.
    /// </summary>
    WorkerMessage[] IAdminApi.TerminalReadMessages(System.Guid terminalID, int waitMilliseconds, bool clear)
    {
        return _impl.TerminalReadMessages(_context, terminalID, waitMilliseconds, clear);
    }

    void IAdminApi.TerminalTest(System.Guid terminalID)
    {
        _impl.TerminalTest(_context, terminalID);
    }

    string IAdminApi.TestWait(string input, int waitSeconds, int level)
    {
        // waitSeconds is forwarded unchanged, so the caller's thread can be held for as long as
        // the implementation waits.
        return _impl.TestWait(_context, input, waitSeconds, level);
    }

    void IAdminApi.TestRpc(RalviRio.Core.MSMemoryStream inputData, string inputDataHash, long outputCompressableBytes, long outputUncompressableBytes, out RalviRio.Core.MSMemoryStream outputData, out string outputDataHash)
    {
        // Both outputs come from the implementation. The adapter does not check the data against
        // its hash.
        _impl.TestRpc(_context, inputData, inputDataHash, outputCompressableBytes, outputUncompressableBytes, out outputData, out outputDataHash);
    }

    void IAdminApi.UserAdd(string userName, string password, string distinguishedName, string fullName, bool isAdmin, UserRights rights, LoginPrivilege loginPrivileges, AuthenticationMode auth)
    {
        // password is forwarded with the other account fields. No other member,
        // PasswordPolicyCheck included, is called first.
        _impl.UserAdd(_context, userName, password, distinguishedName, fullName, isAdmin, rights, loginPrivileges, auth);
    }

    void IAdminApi.UserDataDelete(string userName, string folder, string name)
    {
        _impl.UserDataDelete(_context, userName, folder, name);
    }

    string[] IAdminApi.UserDataList(string userName, string folder)
    {
        return _impl.UserDataList(_context, userName, folder);
    }

    string IAdminApi.UserDataLoad(string userName, string folder, string name)
    {
        // The data comes back as a string, and the adapter adds no way to tell a missing entry
        // from an empty one.
        return _impl.UserDataLoad(_context, userName, folder, name);
    }

    void IAdminApi.UserDataSave(string userName, string folder, string name, string data)
    {
        // data is forwarded as a single string, without being serialized or size-checked here.
        _impl.UserDataSave(_context, userName, folder, name, data);
    }

    void IAdminApi.UserDataSaveAppPassword(string userName, string name, string data)
    {
        // App passwords have their own save and delete members, separate from UserDataSave and
        // UserDataDelete. Each forwards to the implementation method of the same name.
        _impl.UserDataSaveAppPassword(_context, userName, name, data);
    }

    void IAdminApi.UserDataDeleteAppPassword(string userName, string name)
    {
        _impl.UserDataDeleteAppPassword(_context, userName, name);
    }

    void IAdminApi.UserDelete(string userName)
    {
        _impl.UserDelete(_context, userName);
    }

    void IAdminApi.UserRename(string oldUserName, string newUserName)
    {
        // The old name is passed first and the new name second, as declared. The adapter does not
        // compare them.
        _impl.UserRename(_context, oldUserName, newUserName);
    }

    LongStringDictionary IAdminApi.UserDict()
    {
        return _impl.UserDict(_context);
    }

    RalviRio.Common.Types.UserInfo IAdminApi.UserGetInfo(string userName, bool includeFolderAccess, bool includeMappings)
    {
        // includeFolderAccess and includeMappings are forwarded unchanged. UserList below takes
        // the same two flags.
        return _impl.UserGetInfo(_context, userName, includeFolderAccess, includeMappings);
    }

    UserInfoList IAdminApi.UserList(bool includeFolderAccess, bool includeMappings)
    {
        return _impl.UserList(_context, includeFolderAccess, includeMappings);
    }
    string IAdminApi.UserPrimarySmtpMappingDict()
    {
        // The result is one string rather than a dictionary object, and the adapter does not parse
        // it.
        return _impl.UserPrimarySmtpMappingDict(_context);
    }

    void IAdminApi.UserSetFolderAccess(string userName, string folder, FolderAccessRights access)
    {
        _impl.UserSetFolderAccess(_context, userName, folder, access);
    }

    void IAdminApi.UserClearFolderAccess(string userName)
    {
        _impl.UserClearFolderAccess(_context, userName);
    }

    void IAdminApi.UserSetMappings(string userName, string type, string[] objects)
    {
        // objects is forwarded as the same array. type is a free string that is not compared
        // against known values here.
        _impl.UserSetMappings(_context, userName, type, objects);
    }

    void IAdminApi.UserSetPassword(string userName, string password)
    {
        _impl.UserSetPassword(_context, userName, password);
    }

    void IAdminApi.UserUpdate(string userName, string distinguishedName, string fullName, bool isAdmin, UserRights rights, LoginPrivilege loginPrivileges, AuthenticationMode auth)
    {
        _impl.UserUpdate(_context, userName, distinguishedName, fullName, isAdmin, rights, loginPrivileges, auth);
    }

    void IAdminApi.UserInitializeMFA(string userName)
    {
        _impl.UserInitializeMFA(_context, userName);
    }

    void IAdminApi.UserDisableMFA(string userName)
    {
        _impl.UserDisableMFA(_context, userName);
    }

    void IAdminApi.CloudSetArchiveAdminEnabled(bool enabled)
    {
        _impl.CloudSetArchiveAdminEnabled(_context, enabled);
    }

    bool IAdminApi.CloudGetArchiveAdminEnabled()
    {
        return _impl.CloudGetArchiveAdminEnabled(_context);
    }

    ProcessStatistics IAdminApi.CloudGetProcessLiveStatistics()
    {
        return _impl.CloudGetProcessLiveStatistics(_context);
    }

    void IAdminApi.CloudGetUserLicenseCount(out int usedLicenseCount, out int activeUserCount)
    {
        // Both counts are out values set by the implementation.
        _impl.CloudGetUserLicenseCount(_context, out usedLicenseCount, out activeUserCount);
    }

    TimeZoneList IAdminApi.TimeZoneList()
    {
        return _impl.TimeZoneList(_context);
    }

    ScheduledJob IAdminApi.JobGetInfo(long jobID)
    {
        return _impl.JobGetInfo(_context, jobID);
    }

    void IAdminApi.JobDelete(long jobID)
    {
        _impl.JobDelete(_context, jobID);
    }

    void IAdminApi.JobRun(long jobID)
    {
        _impl.JobRun(_context, jobID);
    }

    ScheduledJob IAdminApi.JobAddOrUpdate(ScheduledJob job)
    {
        // The job goes in and a ScheduledJob comes back. The adapter copies nothing between them,
        // so whether the result is the same instance depends on the implementation.
        return _impl.JobAddOrUpdate(_context, job);
    }

    void IAdminApi.JobCancelAsync(long jobID)
    {
        // Like the other CancelAsync members, this only forwards the request and does not wait for
        // the job to stop.
        _impl.JobCancelAsync(_context, jobID);
    }

    JobResultList IAdminApi.JobResultList(DateRange dateRangeUtc, System.Nullable<long> jobID)
    {
        // jobID is nullable, so null reaches the implementation as a value distinct from any real
        // ID.
        return _impl.JobResultList(_context, dateRangeUtc, jobID);
    }

    JobScheduleList IAdminApi.JobStatusList()
    {
        return _impl.JobStatusList(_context);
    }

    string IAdminApi.JobResultDownload(long jobResultID)
    {
        return _impl.JobResultDownload(_context, jobResultID);
    }

    /// <summary>
    /// waitForResult is passed as a nullable value, so null and zero stay distinct for the
    /// implementation.
    /// </summary>
    RalviRio.Common.Search.AsyncSearchStatus IAdminApi.MessageSearchAsyncRun(RalviRio.Common.Types.MessageSearchCriteria criteria, string sortCriteria, System.Nullable<int> waitForResult)
    {
        return _impl.MessageSearchAsyncRun(_context, criteria, sortCriteria, waitForResult);
    }

    RalviRio.Common.Search.AsyncSearchStatus IAdminApi.MessageSearchAsyncGetStatus(string searchID, System.Nullable<int> waitForResult)
    {
        // searchID is a plain string, and the adapter keeps no table of running searches.
        return _impl.MessageSearchAsyncGetStatus(_context, searchID, waitForResult);
    }

    void IAdminApi.MessageSearchAsyncCancelAsync(string searchID)
    {
        // Returns nothing and does not wait. The search's state has to be queried with a separate
        // call.
        _impl.MessageSearchAsyncCancelAsync(_context, searchID);
    }

    SearchResultCache IAdminApi.MessageSearchAsyncResultGetItems(string cacheID, System.Nullable<int> messageIndexStart, System.Nullable<int> messageCount, string sortCriteria)
    {
        // messageIndexStart and messageCount are both nullable and forwarded without range checks,
        // so null, zero or negative values arrive as given.
        return _impl.MessageSearchAsyncResultGetItems(_context, cacheID, messageIndexStart, messageCount, sortCriteria);
    }

    SearchResultCache IAdminApi.MessageSearchAsyncResultFindItem(string cacheID, int gid, long mid, string sortCriteria)
    {
        // gid, mid and sortCriteria are forwarded along with cacheID. The adapter does not look
        // into the cache.
        return _impl.MessageSearchAsyncResultFindItem(_context, cacheID, gid, mid, sortCriteria);
    }

    /// <summary>
    /// The bool result comes straight from the implementation. The adapter does not reinterpret it,
    /// and the same applies to the free and remove calls below.
    /// </summary>
    bool IAdminApi.MessageSearchAsyncResultKeepAlive(string cacheID)
    {
        return _impl.MessageSearchAsyncResultKeepAlive(_context, cacheID);
    }

    bool IAdminApi.MessageSearchAsyncResultFree(string cacheID)
    {
        return _impl.MessageSearchAsyncResultFree(_context, cacheID);
    }

    bool IAdminApi.MessageSearchAsyncResultRemoveItems(string cacheID, RalviRio.Common.Types.MessageIdentifier[] messageList)
    {
        // messageList is forwarded as the same array.
        return _impl.MessageSearchAsyncResultRemoveItems(_context, cacheID, messageList);
    }

    string IAdminApi.TelemetryGenerateCurrentJSON()
    {
        // The JSON is returned as a plain string, not parsed or validated by the adapter.
        return _impl.TelemetryGenerateCurrentJSON(_context);
    }

    bool IAdminApi.TelemetryGetEnabled()
    {
        return _impl.TelemetryGetEnabled(_context);
    }

    void IAdminApi.TelemetrySetEnabled(bool value)
    {
        _impl.TelemetrySetEnabled(_context, value);
    }

    System.Nullable<bool> IAdminApi.UpdateCheckGetEnabled()
    {
        // Unlike TelemetryGetEnabled and LicenseUpdateCheckGetEnabled, this getter returns
        // Nullable<bool>, so a null from the implementation reaches the caller as null. The setter
        // below takes a plain bool.
        return _impl.UpdateCheckGetEnabled(_context);
    }

    void IAdminApi.UpdateCheckSetEnabled(bool value)
    {
        _impl.UpdateCheckSetEnabled(_context, value);
    }

    bool IAdminApi.LicenseUpdateCheckGetEnabled()
    {
        return _impl.LicenseUpdateCheckGetEnabled(_context);
    }

    void IAdminApi.LicenseUpdateCheckSetEnabled(bool value)
    {
        _impl.LicenseUpdateCheckSetEnabled(_context, value);
    }

    void IAdminApi.StatusReportSend(System.Nullable<RalviRio.Common.Types.DateRangeType> dateRange, string[] recipients, TimeZoneEntry timeZone)
    {
        // dateRange is nullable and recipients is an array. Both are forwarded unchanged together
        // with timeZone.
        _impl.StatusReportSend(_context, dateRange, recipients, timeZone);
    }

    RetentionPolicyList IAdminApi.RetentionPoliciesGet()
    {
        return _impl.RetentionPoliciesGet(_context);
    }

    void IAdminApi.RetentionPoliciesSet(RetentionPolicyList retentionPolicies)
    {
        // The list is forwarded as the same object. Nothing here merges it with what
        // RetentionPoliciesGet returned.
        _impl.RetentionPoliciesSet(_context, retentionPolicies);
    }

    void IAdminApi.RetentionPoliciesProcess(System.Guid terminalID)
    {
        _impl.RetentionPoliciesProcess(_context, terminalID);
    }

    void IAdminApi.RetentionPoliciesGetRetentionDetails(int gid, long mid, out RetentionPolicy keepPolicy, out RetentionPolicy maximumKeepPolicy, out RetentionPolicy deletePolicy)
    {
        // The three policy out values are returned exactly as the implementation sets them, and
        // any of them may be null if the implementation leaves it so.
        _impl.RetentionPoliciesGetRetentionDetails(_context, gid, mid, out keepPolicy, out maximumKeepPolicy, out deletePolicy);
    }

    ArchiveProblemFlags IAdminApi.RetentionPoliciesGetErrors()
    {
        return _impl.RetentionPoliciesGetErrors(_context);
    }

    CredentialCollection IAdminApi.CredentialsGet()
    {
        return _impl.CredentialsGet(_context);
    }

    Credential IAdminApi.CredentialGet(long credentialID)
    {
        return _impl.CredentialGet(_context, credentialID);
    }

    Credential IAdminApi.CredentialAdd(Credential credential)
    {
        // The credential passed in and the one returned are separate values, and the adapter
        // copies no fields between them.
        return _impl.CredentialAdd(_context, credential);
    }

    void IAdminApi.CredentialChangeDescription(long credentialID, string description)
    {
        _impl.CredentialChangeDescription(_context, credentialID, description);
    }

    void IAdminApi.CredentialChangeSettings(long credentialID, CredentialSettings setting)
    {
        _impl.CredentialChangeSettings(_context, credentialID, setting);
    }

    void IAdminApi.CredentialDelete(long credentialID)
    {
        _impl.CredentialDelete(_context, credentialID);
    }

    SessionStateRecord IAdminApi.AuthenticationSessionGetState(RalviRio.Core.MSBinaryString sessionId)
    {
        // sessionId is forwarded as the same MSBinaryString object, and the SessionStateRecord
        // comes back unchanged.
        return _impl.AuthenticationSessionGetState(_context, sessionId);
    }
}
