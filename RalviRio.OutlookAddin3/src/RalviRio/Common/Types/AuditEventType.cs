/*
 * Lists the auditable actions as an enum in which every member carries an AuditEventAttribute
 * giving an EditionFlags value, a name string and sometimes IsEnabledLocked = true. That property
 * is set on 33 of the 44 members. The 11 without it are the profile events other than
 * ProfileChangeUserName, plus the message and folder events. Members have no explicit values, so
 * each number comes from its position: RetentionPoliciesUpdate is 0 and AuditLogFilesDeleted is
 * 43.
 */
namespace RalviRio.Common.Types
{
	/// <summary>
	/// Because values are positional, inserting a member anywhere but the end, or reordering
	/// members, shifts the number of every member after it.
	/// </summary>
	enum AuditEventType
	{
		/// <summary>
		/// Each attribute's name string matches its member name, except for the two app-password
		/// events further down.
		/// </summary>
		[AuditEventAttribute(EditionFlags.All, "RetentionPoliciesUpdate", IsEnabledLocked = true)]
		RetentionPoliciesUpdate,
		[AuditEventAttribute(EditionFlags.All, "RetentionPoliciesProcessStart", IsEnabledLocked = true)]
		RetentionPoliciesProcessStart,
		[AuditEventAttribute(EditionFlags.All, "ComplianceChangeSettings", IsEnabledLocked = true)]
		ComplianceChangeSettings,
		[AuditEventAttribute(EditionFlags.All, "UserAdd", IsEnabledLocked = true)]
		UserAdd,
		[AuditEventAttribute(EditionFlags.All, "UserUpdate", IsEnabledLocked = true)]
		UserUpdate,
		[AuditEventAttribute(EditionFlags.All, "UserDelete", IsEnabledLocked = true)]
		UserDelete,
		[AuditEventAttribute(EditionFlags.All, "UserSetPassword", IsEnabledLocked = true)]
		UserSetPassword,
		[AuditEventAttribute(EditionFlags.All, "UserRename", IsEnabledLocked = true)]
		UserRename,
		[AuditEventAttribute(EditionFlags.All, "UserSetFolderAccess", IsEnabledLocked = true)]
		UserSetFolderAccess,
		[AuditEventAttribute(EditionFlags.All, "UserSetMappings", IsEnabledLocked = true)]
		UserSetMappings,
		[AuditEventAttribute(EditionFlags.All, "UserInitializeMFA", IsEnabledLocked = true)]
		UserInitializeMFA,
		[AuditEventAttribute(EditionFlags.All, "UserDisableMFA", IsEnabledLocked = true)]
		UserDisableMFA,
		[AuditEventAttribute(EditionFlags.All, "SessionLogin", IsEnabledLocked = true)]
		SessionLogin,
		[AuditEventAttribute(EditionFlags.All, "SessionLogout", IsEnabledLocked = true)]
		SessionLogout,
		/// <summary>
		/// ProfileAdd (14) is the first member without IsEnabledLocked, so that property keeps
		/// whatever default the attribute gives it.
		/// </summary>
		[AuditEventAttribute(EditionFlags.All, "ProfileAdd")]
		ProfileAdd,
		[AuditEventAttribute(EditionFlags.All, "ProfileUpdate")]
		ProfileUpdate,
		[AuditEventAttribute(EditionFlags.All, "ProfileRename")]
		ProfileRename,
		/// <summary>
		/// Unlike the other profile events, the user-name change sets IsEnabledLocked.
		/// </summary>
		[AuditEventAttribute(EditionFlags.All, "ProfileChangeUserName", IsEnabledLocked = true)]
		ProfileChangeUserName,
		[AuditEventAttribute(EditionFlags.All, "ProfileDelete")]
		ProfileDelete,
		[AuditEventAttribute(EditionFlags.All, "ProfileRunArc")]
		ProfileRunArc,
		[AuditEventAttribute(EditionFlags.All, "ProfileRunExp")]
		ProfileRunExp,
		/// <summary>
		/// File group events and AdminRestored are tagged only for the RalviRioServer edition.
		/// </summary>
		[AuditEventAttribute(EditionFlags.RalviRioServer, "FileGroupAttach", IsEnabledLocked = true)]
		FileGroupAttach,
		[AuditEventAttribute(EditionFlags.RalviRioServer, "FileGroupDetach", IsEnabledLocked = true)]
		FileGroupDetach,
		[AuditEventAttribute(EditionFlags.RalviRioServer, "FileGroupCreate", IsEnabledLocked = true)]
		FileGroupCreate,
		[AuditEventAttribute(EditionFlags.RalviRioServer, "FileGroupSetRequestedState", IsEnabledLocked = true)]
		FileGroupSetRequestedState,
		[AuditEventAttribute(EditionFlags.RalviRioServer, "FileGroupRename", IsEnabledLocked = true)]
		FileGroupRename,
		[AuditEventAttribute(EditionFlags.RalviRioServer, "FileGroupSetProperties", IsEnabledLocked = true)]
		FileGroupSetProperties,
		/// <summary>
		/// MessageSearch through FolderMove (values 27 to 31) apply to all editions and leave
		/// IsEnabledLocked unset.
		/// </summary>
		[AuditEventAttribute(EditionFlags.All, "MessageSearch")]
		MessageSearch,
		[AuditEventAttribute(EditionFlags.All, "MessageRetrieveContent")]
		MessageRetrieveContent,
		[AuditEventAttribute(EditionFlags.All, "MessageMove")]
		MessageMove,
		[AuditEventAttribute(EditionFlags.All, "MessageDelete")]
		MessageDelete,
		[AuditEventAttribute(EditionFlags.All, "FolderMove")]
		FolderMove,
		/// <summary>
		/// The only event tagged solely for RalviRioCloudEdition.
		/// </summary>
		[AuditEventAttribute(EditionFlags.RalviRioCloudEdition, "UserSetArchiveAdminSetEnabled", IsEnabledLocked = true)]
		UserSetArchiveAdminSetEnabled,
		/// <summary>
		/// AdminRestored is 33, placed after the cloud-only event rather than beside the file group
		/// events, so its value follows that position.
		/// </summary>
		[AuditEventAttribute(EditionFlags.RalviRioServer, "AdminRestored", IsEnabledLocked = true)]
		AdminRestored,
		[AuditEventAttribute(EditionFlags.All, "RetentionPoliciesMessageDelete", IsEnabledLocked = true)]
		RetentionPoliciesMessageDelete,
		[AuditEventAttribute(EditionFlags.All, "RecoverStoreStart", IsEnabledLocked = true)]
		RecoverStoreStart,
		[AuditEventAttribute(EditionFlags.All, "RecoverStoreFinish", IsEnabledLocked = true)]
		RecoverStoreFinish,
		[AuditEventAttribute(EditionFlags.All, "CredentialsAdd", IsEnabledLocked = true)]
		CredentialsAdd,
		[AuditEventAttribute(EditionFlags.All, "CredentialsChange", IsEnabledLocked = true)]
		CredentialsChange,
		[AuditEventAttribute(EditionFlags.All, "CredentialsDelete", IsEnabledLocked = true)]
		CredentialsDelete,
		/// <summary>
		/// The name string drops the User prefix: UserAppPasswordAdd is tagged "AppPasswordAdd" and
		/// UserAppPasswordDelete is tagged "AppPasswordDelete", so the tag and the member name
		/// differ for these two.
		/// </summary>
		[AuditEventAttribute(EditionFlags.All, "AppPasswordAdd", IsEnabledLocked = true)]
		UserAppPasswordAdd,
		[AuditEventAttribute(EditionFlags.All, "AppPasswordDelete", IsEnabledLocked = true)]
		UserAppPasswordDelete,
		[AuditEventAttribute(EditionFlags.All, "SessionUnlockWithMfaCode", IsEnabledLocked = true)]
		SessionUnlockWithMfaCode,
		/// <summary>
		/// This is the last member, with value 43; it has no trailing comma, so appending a member
		/// needs one added here.
		/// </summary>
		[AuditEventAttribute(EditionFlags.All, "AuditLogFilesDeleted", IsEnabledLocked = true)]
		AuditLogFilesDeleted
	}
}
