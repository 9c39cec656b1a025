/*
 * Holds several small building blocks that share no state: string keys for a settings store, a
 * host-and-port value with a text parser, and binary records for search index metadata and message
 * lists. Keys are grouped by dotted prefixes, so one prefix string covers a whole family of
 * related keys. Each serializable type writes a fixed signature and then its fields in a set
 * order, and its static Deserialize reads them back in that same order. AccountName.Parse chooses
 * a format by counting separator characters, and MessageFlagIndex turns two message flags into
 * index words and back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

/// <summary>
/// Each constant is a key into a settings store, or one of the allowed values for a key. Constants
/// whose names end in an underscore and a word, such as the LdapType_ group, hold the values that
/// may be stored under the key without that suffix.
/// </summary>
internal static class SettingKeys
{
	public const string MSUid = "msuid";

	public const string ProductType = "productType";

	public const string CompliancePrefix = "compliance.";

	/// <summary>
	/// This text begins with CompliancePrefix, so a search by "compliance." also finds every audit
	/// key built by FromAuditEventType.
	/// </summary>
	public const string ComplianceAuditPrefix = "compliance.audit.";

	public const string ComplianceAdminPreviewBlocked = "compliance.adminPreviewBlocked";

	public const string ComplianceGlobalLegalHoldEnabled = "compliance.globalLegalHoldEnabled";

	public const string CompliancePasswordPolicyEnabled = "compliance.passwordPolicyEnabled";

	/// <summary>
	/// This key has no trailing dot, so a prefix search by VersioningPrefix does not find it, but
	/// it does find every FileGroupDBVersion key and FileGroupCreatedViaRecoverStore further down.
	/// </summary>
	public const string Version = "dbversion";

	public const string VersioningPrefix = "dbversion.";

	public const string LdapType = "public.ldap.type";

	public const string LdapType_ActiveDirectory = "ActiveDirectory";

	public const string LdapType_LdapGeneric = "LdapGeneric";

	public const string LdapType_MDaemon = "MDaemon";

	public const string LdapType_Kerio = "Kerio";

	public const string LdapType_IceWarp = "IceWarp";

	public const string LdapType_GoogleApps = "GoogleApps";

	public const string LdapType_AppIntegration = "AppIntegration";

	public const string LdapType_Office365OpenIDConnectGlobal = "Office365OpenIDConnect";

	public const string LdapType_Office365OpenIDConnectChina = "Office365ChinaOpenIDConnect";

	public const string LdapDefaultPrivRights = "public.ldap.defaultPriv.rights";

	public const string LdapDefaultPrivLogin = "public.ldap.defaultPriv.login";

	public const string LdapDefaultMFA = "public.ldap.defaultPriv.mfa";

	public const string LdapDefaultPrivOwnFolderAccess = "public.ldap.defaultPriv.ownFolderAccess";

	public const string LdapDefaultPrivFolderAccessList = "public.ldap.defaultPriv.folderAccessList";

	public const string LdapGeneralDeleteUsers = "public.ldap.general.deleteUsers";

	public const string LdapADServer = "public.ldap.server";

	public const string LdapADSsl = "public.ldap.ssl";

	public const string LdapADDomain = "public.ldap.domain";

	public const string LdapADBaseDN = "public.ldap.baseDN";

	public const string LdapADUserName = "public.ldap.userName";

	public const string LdapADPassword = "public.ldap.password";

	public const string LdapADExchangeOnly = "public.ldap.exchangeOnly";

	public const string LdapADEnabledOnly = "public.ldap.enabledOnly";

	public const string LdapADVisibleOnly = "public.ldap.visibleOnly";

	public const string LdapADGroup = "public.ldap.group";

	public const string LdapADMSUserNameFormat = "public.ldap.msUserNameFormat";

	public const string LdapADMSUserNameFormat_SamAccountName = "samAccountName";

	public const string LdapADMSUserNameFormat_UserPrincipalName = "userPrincipalName";

	public const string LdapADMSUserNameFormat_UserPrincipalNameLocal = "userPrincipalNameLocal";

	public const string LdapADAuthenticationProtocol = "public.ldap.authenticationProtocol";

	public const string LdapADAuthenticationProtocolKerberosNTLM = "networkAuthentication";

	/// <summary>
	/// Holds the same text as LdapGenericAuthenticationProtocol_OpenIDConnect, so a stored value
	/// alone does not show which of the two key families it came from.
	/// </summary>
	public const string LdapADAuthenticationProtocolOpenIDConnect = "adfsOpenIdConnect";

	public const string LdapADOpenIdDiscoveryUrl = "public.ldap.openId.discoveryUrl";

	public const string LdapADOpenIdClientID = "public.ldap.openId.clientId";

	public const string LdapADOpenIdRedirectUrl = "public.ldap.openId.redirectUrl";

	public const string LdapADOpenIdForceAdfsLogin = "public.ldap.openId.forceAdfsLogin";

	public const string LdapGenericServer = "public.ldap.generic.server";

	public const string LdapGenericIgnoreSslPolicyErrors = "public.ldap.generic.ignoreSslPolicyErrors";

	public const string LdapGenericUserName = "public.ldap.generic.userName";

	public const string LdapGenericPassword = "public.ldap.generic.password";

	public const string LdapGenericFilter = "public.ldap.generic.filter";

	public const string LdapGenericBaseDN = "public.ldap.generic.baseDN";

	public const string LdapGenericAttrUserName = "public.ldap.generic.attr.userName";

	public const string LdapGenericAttrUserNameUseLocalPartOnly = "public.ldap.generic.attr.userNameUseLocalPartOnly";

	public const string LdapGenericAttrFullName = "public.ldap.generic.attr.fullName";

	public const string LdapGenericAttrSmtpAddresses = "public.ldap.generic.attr.smtpAddresses";

	public const string LdapGenericGroupsFilter = "public.ldap.generic.groupsFilter";

	public const string LdapGenericAttrGroupName = "public.ldap.generic.attr.groupName";

	public const string LdapGenericAttrGroupDescription = "public.ldap.generic.attr.groupDescription";

	public const string LdapGenericAttrGroupMembers = "public.ldap.generic.attr.groupMembers";

	public const string LdapGenericGroupMemberSearchFilter = "public.ldap.generic.groupMemberSearchFilter";

	public const string LdapGenericGroups = "public.ldap.generic.groups";

	public const string LdapGenericRequestTimeout = "public.ldap.generic.requestTimeout";

	public const string LdapGenericOpenIdDiscoveryUrl = "public.ldap.generic.openId.discoveryUrl";

	public const string LdapGenericOpenIdClientID = "public.ldap.generic.openId.clientId";

	public const string LdapGenericOpenIdRedirectUrl = "public.ldap.generic.openId.redirectUrl";

	public const string LdapGenericOpenIdForceAdfsLogin = "public.ldap.generic.forceAdfsLogin";

	public const string LdapGenericProtocol = "public.ldap.generic.protocol";

	/// <summary>
	/// These three values are the accepted contents of the LdapGenericProtocol key.
	/// </summary>
	public const string LdapGenericProtocol_Ldap = "LDAP";

	public const string LdapGenericProtocol_LdapSsl = "LDAP-SSL";

	public const string LdapGenericProtocol_LdapTls = "LDAP-TLS";

	public const string LdapGenericAuthenticationProtocol = "public.ldap.generic.authenticationProtocol";

	public const string LdapGenericAuthenticationProtocol_Ldap = "ldapAuthentication";

	public const string LdapGenericAuthenticationProtocol_OpenIDConnect = "adfsOpenIdConnect";

	public const string LdapMDaemonAppPath = "public.ldap.mdaemon.appPath";

	public const string LdapMDaemonCodePage = "public.ldap.mdaemon.codePage";

	public const string LdapMDaemonGroups = "public.ldap.mdaemon.groups";

	public const string LdapMDaemonAuthImapHost = "public.ldap.mdaemon.auth.imap.host";

	public const string LdapMDaemonAuthImapProtocol = "public.ldap.mdaemon.auth.imap.protocol";

	public const string LdapMDaemonAuthImapIgnoreSslPolicyErrors = "public.ldap.mdaemon.auth.imap.ignoreSslPolicyErrors";

	public const string LdapKerioServer = "public.ldap.kerio.server";

	public const string LdapKerioServerIgnoreSslPolicyErrors = "public.ldap.kerio.server.ignoreSslPolicyErrors";

	public const string LdapKerioUserName = "public.ldap.kerio.userName";

	public const string LdapKerioPassword = "public.ldap.kerio.password";

	public const string LdapKerioGroups = "public.ldap.kerio.groups";

	public const string LdapKerioAuthImapHost = "public.ldap.kerio.auth.imap.host";

	public const string LdapKerioAuthImapProtocol = "public.ldap.kerio.auth.imap.protocol";

	public const string LdapKerioAuthImapIgnoreSslPolicyErrors = "public.ldap.kerio.auth.imap.ignoreSslPolicyErrors";

	public const string LdapIceWarpServer = "public.ldap.iceWarp.server";

	public const string LdapIceWarpServerIgnoreSslPolicyErrors = "public.ldap.iceWarp.server.ignoreSslPolicyErrors";

	public const string LdapIceWarpUserName = "public.ldap.iceWarp.userName";

	public const string LdapIceWarpPassword = "public.ldap.iceWarp.password";

	public const string LdapIceWarpGroups = "public.ldap.iceWarp.groups";

	public const string LdapIceWarpApiTimeout = "public.ldap.iceWarp.apiTimeout";

	public const string LdapGoogleAppsServiceAccountEmailAddress = "public.ldap.googleApps.serviceAccountEmailAddress";

	public const string LdapGoogleAppsAdminUserName = "public.ldap.googleApps.adminUserName";

	public const string LdapGoogleAppsGroups = "public.ldap.googleApps.groups";

	public const string LdapGoogleAppsPrivateKey = "public.ldap.googleApps.privateKey";

	public const string LdapGoogleAppsCertificateThumbprint = "public.ldap.googleApps.certificateThumbprint";

	public const string LdapGoogleAppsOpenIDClientID = "public.ldap.googleApps.openId.clientId";

	public const string LdapGoogleAppsOpenIDClientSecret = "public.ldap.googleApps.openId.clientSecret";

	public const string LdapGoogleAppsOpenIDRedirectUrl = "public.ldap.googleApps.openId.redirectUrl";

	public const string LdapOffice365GlobalCredential = "public.ldap.office365.credential";

	public const string LdapOffice365GlobalGroups = "public.ldap.office365.groups";

	public const string LdapOffice365GlobalLicensedExchangeOnlineOnly = "public.ldap.office365.licensedExchangeOnlineOnly";

	public const string LdapOffice365GlobalEnabledOnly = "public.ldap.office365.enabledOnly";

	public const string LdapOffice365GlobalRedirectUrl = "public.ldap.office365.redirectUrl";

	public const string LdapOffice365GlobalSyncMicrosoft365GroupsAsUsers = "public.ldap.office365.syncMicrosoft365GroupsAsUsers";

	public const string LdapOffice365ChinaCredential = "public.ldap.office365china.credential";

	public const string LdapOffice365ChinaGroups = "public.ldap.office365china.groups";

	public const string LdapOffice365ChinaLicensedExchangeOnlineOnly = "public.ldap.office365china.licensedExchangeOnlineOnly";

	public const string LdapOffice365ChinaEnabledOnly = "public.ldap.office365china.enabledOnly";

	public const string LdapOffice365ChinaRedirectUrl = "public.ldap.office365china.redirectUrl";

	public const string LdapOffice365ChinaSyncMicrosoft365GroupsAsUsers = "public.ldap.office365china.syncMicrosoft365GroupsAsUsers";

	public const string LdapAppIntegrationUrl = "public.ldap.appIntegration.url";

	public const string LdapAppIntegrationUserName = "public.ldap.appIntegration.userName";

	public const string LdapAppIntegrationPassword = "public.ldap.appIntegration.password";

	public const string LdapAppIntegrationIgnoreSslPolicyErrors = "public.ldap.appIntegration.ignoreSslPolicyErrors";

	public const string FileGroupDBVersionMilestone2011 = "dbversion.milestone2011";

	public const string FileGroupDBVersionMilestone2018RecoveryRecordsV2 = "dbversion.milestone2018.RecoveryRecordsV2";

	public const string FileGroupDBVersionMilestone2018SearchIndex = "dbversion.milestone2018.searchindex";

	public const string FileGroupDBVersionMilestone2024RecoveryRecordsAreOK = "dbversion.milestone2024.RecoveryRecordsAreOK";

	public const string FileGroupCreatedViaRecoverStore = "dbversion.createdViaRecoverStore";

	public const string ArcClientSkipMimeContentConversionFailed = "public.arcclient.skipMimeContentConversionFailed";

	public const string ArcClientSkipVirusDetected = "public.arcclient.skipVirusDetected";

	public const string ArcClientSkipEwsErrorItemNotFound = "public.arcclient.skipEwsErrorItemNotFound";

	public const string ArcClientSkipGraphContentConversionFailed = "public.arcclient.skipGraphContentConversionFailed";

	public const string ArcClientSkipGraphErrorItemNotFound = "public.arcclient.skipGraphErrorItemNotFound";

	public const string RecentWorkerResultsDeleteAfter = "recentWorkerResults.deleteAfter";

	public const string JobResultsDeleteAfter = "jobResults.deleteAfter";

	public const string BackupHideNotDetectedWarningMessage = "public.backup.hideNotDetectedWarningMessage";

	public const string SmtpConnectionType = "smtp.default.connectiontype";

	public const string SmtpConnectionType_Standard = "standard";

	public const string SmtpConnectionType_Microsoft365Global = "microsoft365global";

	public const string SmtpConnectionType_Microsoft365China = "microsoft365china";

	public const string SmtpAuthenticationMicrosoft365CredentialId = "smtp.default.microsoft365credentialId";

	public const string SmtpDefaultServer = "smtp.default.server";

	public const string SmtpDefaultProtocol = "smtp.default.protocol";

	public const string SmtpDefaultUserName = "smtp.default.userName";

	public const string SmtpDefaultPassword = "smtp.default.password";

	public const string SmtpDefaultIgnoreSSLWarnings = "smtp.default.ignoreSSLWarnings";

	public const string SmtpDefaultFromDisplayName = "smtp.default.fromDisplayName";

	public const string SmtpDefaultFromEmailAddress = "smtp.default.fromEmailAddress";

	public const string SmtpDefaultRcptEmailAddresses = "smtp.default.rcptEmailAddresses";

	/// <summary>
	/// Each System key below starts with this prefix, so a single prefix match selects all of them.
	/// </summary>
	public const string SystemPrefix = "system.";

	public const string SystemLastKnownMailStoreVersion = "system.lastKnownMailStoreVersion";

	public const string SystemArchivingIndexAttachments = "system.archiving.indexAttachments";

	public const string SystemArchivingIndexPDFAttachments = "system.archiving.indexPDFAttachments";

	public const string SystemStoreAutoCreateEnabled = "system.storeAutoCreate.enabled";

	public const string SystemStoreAutoCreateMode = "system.storeAutoCreate.mode";

	/// <summary>
	/// These two values are stored under SystemStoreAutoCreateMode, and the two status values below
	/// are stored under SystemStoreAutoCreateStatus.
	/// </summary>
	public const string SystemStoreAutoCreateMode_Automatic = "automatic";

	public const string SystemStoreAutoCreateMode_Legacy = "legacy";

	public const string SystemStoreAutoCreateStatus = "system.storeAutoCreate.status";

	public const string SystemStoreAutoCreateStatus_Failed = "failed";

	public const string SystemStoreAutoCreateStatus_Ok = "ok";

	public const string SystemStoreAutoCreateInterval = "system.storeAutoCreate.interval";

	public const string SystemStoreAutoCreateNextRunTime = "system.storeAutoCreate.nextRunTime";

	public const string SystemStoreAutoCreateSizeThreshold = "system.storeAutoCreate.sizeThreshold";

	public const string SystemStoreAutoCreateNumberOfMessagesThreshold = "system.storeAutoCreate.numberOfMessagesThreshold";

	public const string SystemStoreAutoCreateBaseDirectory = "system.storeAutoCreate.baseDirectory";

	public const string SystemStoreAutoCreateContentDirectory = "system.storeAutoCreate.contentDirectory";

	public const string SystemStoreAutoCreateIndexDirectory = "system.storeAutoCreate.indexDirectory";

	public const string SystemTelemetryActiveVersion = "system.telemetry.activeVersion";

	public const string SystemTelemetryLastRun = "system.telemetry.lastRun";

	public const string SystemTelemetryLogDirectory = "system.telemetry.logDirectory";

	public const string SystemUpdateCheckEnabled = "system.updateCheck.enabled";

	public const string TeamsAppId = "teamsapp.AppId";

	public const string TeamsAppVersion = "teamsapp.Version";
	#region Methods
	/// <summary>
	/// Builds the key from the enum member's name by lowercasing its first character and adding the
	/// audit prefix. For example, a member named FolderCreated gives
	/// "compliance.audit.folderCreated". A numeric value with no member name turns into its digits,
	/// which stay as they are, so the key ends in those digits.
	/// </summary>
	public static string FromAuditEventType(RalviRio.Common.Types.AuditEventType auditEventType)
	{
		string typeStr = auditEventType.ToString();
		typeStr = ComplianceAuditPrefix + char.ToLowerInvariant(typeStr[0]) + typeStr.Substring(1);
		return typeStr;
	}
	#endregion
}

/// <summary>
/// Immutable pair of a host string and a port. Equality compares the host with an ordinal,
/// case-sensitive string comparison, so "Mail" and "mail" on the same port are not equal.
/// </summary>
internal sealed class HostPort
{
	/// <summary>
	/// Controls how Parse handles text with no colon and an empty host. Legacy returns the input as
	/// given, with no trim and no empty check. EmptyHostNotAllowed trims the host and rejects it if
	/// it is empty. EmptyHostAllowed trims the host and accepts it even when empty. When a colon is
	/// present, Legacy rejects an empty host in the same way as EmptyHostNotAllowed.
	/// </summary>
	public enum ParseMode
	{
		Legacy = 0,
		EmptyHostNotAllowed = 1,
		EmptyHostAllowed = 2,
	}

	readonly string host;
	#region Properties

	public string Host
	{
		get
		{
			return host;
		}
	}

	#endregion
	readonly int port;
	#region Properties

	public int Port
	{
		get
		{
			return port;
		}
	}

	#endregion
	#region Constructors

	/// <summary>
	/// Only the host is checked. Any int is accepted as the port, so the 1 to 65535 range applies
	/// only to ports that Parse reads from text.
	/// </summary>
	public HostPort(string host, int port)
	{
		if (host == null)
		{
			throw new ArgumentNullException("host");
		}
		this.host = host;
		this.port = port;
	}

	#endregion
	#region Methods

	public override string ToString()
	{
		// IPv6 hosts made by Parse keep their brackets, so the output reads like "[::1]:25" and
		// can be parsed again.
		return host + ":" + port;
	}

	public override bool Equals(object obj)
	{
		HostPort serverPort = obj as HostPort;
		return serverPort != null && serverPort.host == host && serverPort.port == port;
	}

	public override int GetHashCode()
	{
		// Multiplies the host hash by 11 before adding the port hash, so the result depends on
		// both parts and matches the fields Equals compares.
		return host.GetHashCode() * 11 + port.GetHashCode();
	}
	#endregion
	#region Static methods

	/// <exception cref="T:System.ArgumentNullException"><paramref name="s"/> is <see langword="null"/>.</exception>
	/// <exception cref="T:System.FormatException"><paramref name="s"/> is not a valid representation of a server name/port combination.</exception>
	public static HostPort Parse(string s, int defaultPort, HostPort.ParseMode parseMode = HostPort.ParseMode.Legacy)
	{
		// The default port is used as given, with no range check. It applies only when the text
		// names no port.
		if (s == null)
		{
			throw new ArgumentNullException("s");
		}
		// Text that starts with a bracket must contain an IPv6 literal. Every other input goes
		// through the plain host:port branch below.
		if (s.Length > 0 && s[0] == '[')
		{
			int closingBracketIndex = s.IndexOf(']');
			// An index of 1 means the brackets are empty, as in "[]".
			if (closingBracketIndex == -1 || closingBracketIndex == 1)
			{
				throw new FormatException("Invalid host name.");
			}
			// Whitespace inside the brackets is trimmed, so "[ ::1 ]" gives the host "[::1]", and
			// input holding only spaces is rejected just below.
			string serverIP = s.Substring(1, closingBracketIndex - 1).Trim();
			if (serverIP == string.Empty)
			{
				throw new FormatException("Invalid host name.");
			}
			IPAddress iPAddress;
			if (!IPAddress.TryParse(serverIP, out iPAddress))
			{
				throw new FormatException("Invalid host name.");
			}
			if (iPAddress.AddressFamily != System.Net.Sockets.AddressFamily.InterNetworkV6)
			{
				throw new FormatException("Invalid host name.");
			}
			// Nothing follows the closing bracket, so the default port is used. For example,
			// "[::1]" with default 143 gives "[::1]:143".
			if (closingBracketIndex == s.Length - 1)
			{
				return new HostPort("[" + serverIP + "]", defaultPort);
			}
			// Any character other than a colon right after the bracket, as in "[::1] 25" or
			// "[::1]x", is treated as a bad port.
			if (s[closingBracketIndex + 1] != ':')
			{
				throw new FormatException("Invalid port.");
			}
			int port;
			// The port text starts two characters past the bracket and is trimmed. "[::1]:" leaves
			// empty text, which fails to parse.
			if (!int.TryParse(s.Substring(closingBracketIndex + 2).Trim(), out port))
			{
				throw new FormatException("Invalid port.");
			}
			// Port 0 and anything above IPEndPoint.MaxPort (65535) are rejected, so "[::1]:0" and
			// "[::1]:70000" both throw.
			if (port < 1 || port > IPEndPoint.MaxPort)
			{
				throw new FormatException("Invalid port.");
			}
			return new HostPort("[" + serverIP + "]", port);
		}
		else
		{
			// Splits at the first colon. An IPv6 address without brackets therefore does not
			// parse: "fe80::1" gives the host "fe80" and the port text ":1", which fails, and
			// "::1" gives an empty host.
			int colonIndex = s.IndexOf(':');
			if (colonIndex == -1)
			{
				if (parseMode == HostPort.ParseMode.Legacy)
				{
					// In Legacy mode the raw input becomes the host, so " mail " keeps its spaces
					// and an empty string gives an empty host.
					return new HostPort(s, defaultPort);
				}
				string host = s.Trim();
				if (host.Equals(string.Empty) && parseMode != HostPort.ParseMode.EmptyHostAllowed)
				{
					throw new FormatException("Invalid host name.");
				}
				return new HostPort(host, defaultPort);
			}
			else
			{
				// Text before the colon is trimmed. With a colon present, an empty host is
				// rejected unless the mode is EmptyHostAllowed, so ":25" passes only in that mode.
				string host = s.Substring(0, colonIndex).Trim();
				if (host.Equals(string.Empty) && parseMode != HostPort.ParseMode.EmptyHostAllowed)
				{
					throw new FormatException("Invalid host name.");
				}
				int port;
				// The text after the colon is trimmed before parsing. "mail: 25 " gives port 25,
				// while "mail:" and "mail:smtp" throw FormatException.
				if (!int.TryParse(s.Substring(colonIndex + 1).Trim(), out port))
				{
					throw new FormatException("Invalid port.");
				}
				if (port < 1 || port > IPEndPoint.MaxPort)
				{
					throw new FormatException("Invalid port.");
				}
				return new HostPort(host, port);
			}
		}
	}
	#endregion
}

/// <summary>
/// Metadata for one search index file, with a binary form written and read by the two methods
/// below. OldestSupportedVersion and LatestVersion are both 2.
/// </summary>
internal sealed class SearchIndexInfo
{
	public	const int OldestSupportedVersion = 2;

	public const int LatestVersion = 2;

	int searchIndexId;
	#region Properties

	public int SearchIndexID
	{
		get
		{
			return searchIndexId;
		}
		set
		{
			searchIndexId = value;
		}
	}

	#endregion
	int fileGroupId;
	#region Properties

	public int FileGroupID
	{
		get
		{
			return fileGroupId;
		}
		set
		{
			fileGroupId = value;
		}
	}

	#endregion
	string folderFullName;
	#region Properties

	public string FolderFullName
	{
		get
		{
			return folderFullName;
		}
		set
		{
			folderFullName = value;
		}
	}

	#endregion
	string fileName;
	#region Properties

	public string FileName
	{
		get
		{
			return fileName;
		}
		set
		{
			fileName = value;
		}
	}

	#endregion
	bool fileExists;
	#region Properties

	public bool FileExists
	{
		get
		{
			return fileExists;
		}
		set
		{
			fileExists = value;
		}
	}

	#endregion
	long fileSize;
	#region Properties

	public long FileSize
	{
		get
		{
			return fileSize;
		}
		set
		{
			fileSize = value;
		}
	}

	#endregion
	bool rebuildRequired;
	#region Properties

	public bool RebuildRequired
	{
		get
		{
			return rebuildRequired;
		}
		set
		{
			rebuildRequired = value;
		}
	}

	#endregion
	bool rebuildRecommended;
	#region Properties

	public bool RebuildRecommended
	{
		get
		{
			return rebuildRecommended;
		}
		set
		{
			rebuildRecommended = value;
		}
	}

	#endregion
	int version;

	#region Properties

	public int Version
	{
		get
		{
			return version;
		}
		set
		{
			version = value;
		}
	}

	#endregion
	#region Methods

	/// <summary>
	/// Writes the "INDX3" signature, then each field in a fixed order: two int32 values, two
	/// strings, a bool, an int64, two bools and an int32. Deserialize reads in exactly this order,
	/// so changing one method without the other shifts every value read after the change.
	/// </summary>
	public void Serialize(System.IO.BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, "INDX3");
		writer.Write(this.SearchIndexID);
		writer.Write(this.FileGroupID);
		BinaryStreamHelper.WriteString(writer, this.FolderFullName);
		BinaryStreamHelper.WriteString(writer, this.FileName);
		writer.Write(this.FileExists);
		writer.Write(this.FileSize);
		writer.Write(this.RebuildRequired);
		writer.Write(this.RebuildRecommended);
		writer.Write(this.Version);
	}

	/// <summary>
	/// Checks the same "INDX3" signature before reading any field, then fills a new instance in the
	/// order Serialize wrote it.
	/// </summary>
	public static SearchIndexInfo Deserialize(System.IO.BinaryReader reader)
	{
		SearchIndexInfo entry = new SearchIndexInfo();
		BinaryStreamHelper.RequireSignature(reader, "INDX3");
		entry.SearchIndexID = reader.ReadInt32();
		entry.FileGroupID = reader.ReadInt32();
		entry.FolderFullName = BinaryStreamHelper.ReadString(reader);
		entry.FileName = BinaryStreamHelper.ReadString(reader);
		entry.FileExists = reader.ReadBoolean();
		entry.FileSize = reader.ReadInt64();
		entry.RebuildRequired = reader.ReadBoolean();
		entry.RebuildRecommended = reader.ReadBoolean();
		entry.Version = reader.ReadInt32();
		return entry;
	}

	public override string ToString()
	{
		// Shows the file group ID and then the search index ID. For example, group 3 and index 17
		// give "3 - 17".
		return string.Format("{0} - {1}", this.FileGroupID, this.SearchIndexID);
	}
	#endregion
}

/// <summary>
/// A list of search index records with a count-prefixed binary form: the "IDXL1" signature, an
/// int32 count, then each record in its own "INDX3" form.
/// </summary>
internal sealed class SearchIndexInfoList : System.Collections.Generic.List<SearchIndexInfo>
{
	#region Methods

	public void Serialize(System.IO.BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, "IDXL1");
		int count = this.Count;
		// The count is written before the records so Deserialize knows how many to read. An empty
		// list writes only the signature and a count of 0.
		writer.Write(count);
		for (int index = 0; index < count; ++index)
		{
			SearchIndexInfo entry = this[index];
			entry.Serialize(writer);
		}
	}

	public static SearchIndexInfoList Deserialize(System.IO.BinaryReader reader)
	{
		SearchIndexInfoList indexMetadataList = new SearchIndexInfoList();
		BinaryStreamHelper.RequireSignature(reader, "IDXL1");
		// The loop runs once per record in the stored count. A count of 0, or a negative one,
		// yields an empty list.
		int count = reader.ReadInt32();
		for (int index = 0; index < count; ++index)
		{
			indexMetadataList.Add(SearchIndexInfo.Deserialize(reader));
		}
		return indexMetadataList;
	}
	#endregion
}

/// <summary>
/// A sign-in name split into its parts. Parse is the only way to create one, and it sets the fields
/// that apply to the detected format and leaves the rest null.
/// </summary>
internal sealed class AccountName
{
	AccountNameFormat type;
	#region Properties

	public AccountNameFormat Type
	{
		get
		{
			return type;
		}
	}

	#endregion
	string userName;
	#region Properties

	public string UserName
	{
		get
		{
			return userName;
		}
	}

	#endregion
	string domain;
	#region Properties

	public string Domain
	{
		get
		{
			return domain;
		}
	}

	#endregion
	string mailbox;

	#region Properties

	public string Mailbox
	{
		get
		{
			return mailbox;
		}
	}

	#endregion
	#region Constructors

	/// <summary>
	/// Private, so every instance comes from Parse.
	/// </summary>
	AccountName()
	{
	}

	#endregion
	#region Static methods

	/// <exception cref="T:System.ArgumentNullException"><paramref name="str"/> is <see langword="null"/>.</exception>
	public static AccountName Parse(string str)
	{
		if (str == null)
		{
			throw new ArgumentNullException("str");
		}
		AccountName user = new AccountName();
		user.type = AccountNameFormat.None;
		// An empty string returns format None with every part null, and no character scan is done.
		if (str == string.Empty)
		{
			return user;
		}
		// Counts each '@', '/' and '\\' in the whole string. The counts alone choose the format.
		int atCount = 0;
		int slashCount = 0;
		int backslashCount = 0;
		string input = str;
		for (int i = 0; i < input.Length; i++)
		{
			char c = input[i];
			switch (c)
			{
			case '@':
				atCount++;
				continue;
			case '/':
				slashCount++;
				continue;
			// Any other character is skipped by continue. Only a backslash leaves the switch
			// through break and reaches the increment below.
			default:
				if (c != '\\')
				{
					continue;
				}
				break;
			}
			backslashCount++;
		}
		// Each branch requires an exact combination of counts. Any other mix, such as two '@' or
		// both '@' and '\\', matches no branch and returns format None with null parts.
		if (atCount == 0 && slashCount == 0 && backslashCount == 0)
		{
			user.type = AccountNameFormat.UserNameOnly;
			user.userName = str;
		}
		else if (atCount == 0 && slashCount == 0 && backslashCount == 1)
		{
			// "CORP\\jdoe" gives domain "CORP" and user "jdoe". A leading or trailing backslash
			// gives an empty domain or an empty user rather than an error.
			int separatorIndex = str.IndexOf('\\');
			user.type = AccountNameFormat.NT4Account;
			user.domain = str.Substring(0, separatorIndex);
			user.userName = str.Substring(separatorIndex + 1);
		}
		else if (atCount == 1 && slashCount == 0 && backslashCount == 0)
		{
			int separatorIndex = str.IndexOf('@');
			user.type = AccountNameFormat.UserPrincipalName;
			user.userName = str.Substring(0, separatorIndex);
			user.domain = str.Substring(separatorIndex + 1);
		}
		else if (atCount == 0 && slashCount == 1 && backslashCount == 0)
		{
			// "corp/jdoe" gives domain "corp" and user "jdoe".
			int separatorIndex = str.IndexOf('/');
			user.type = AccountNameFormat.DomainUserName;
			user.domain = str.Substring(0, separatorIndex);
			user.userName = str.Substring(separatorIndex + 1);
		}
		else if (atCount == 0 && slashCount == 2 && backslashCount == 0)
		{
			// "corp/jdoe/box" gives domain "corp" and user "jdoe", and the rest after the second
			// slash becomes the mailbox, "box". This is the only format that sets the mailbox.
			int separatorIndex = str.IndexOf('/');
			user.type = AccountNameFormat.DomainUserNameMailbox;
			user.domain = str.Substring(0, separatorIndex);
			str = str.Substring(separatorIndex + 1);
			separatorIndex = str.IndexOf('/');
			user.userName = str.Substring(0, separatorIndex);
			user.mailbox = str.Substring(separatorIndex + 1);
		}
		return user;
	}
	#endregion
}

internal static class MessageFlagIndex
{
	#region Static methods

	/// <summary>
	/// True only when every bit of value is set in enum_. For example, Outgoing|HasAttachments
	/// includes Outgoing, but Outgoing alone does not include Outgoing|HasAttachments.
	/// </summary>
	public static bool Includes(MessageFlags enum_, MessageFlags value)
	{
		return (enum_ & value) == value;
	}

	/// <summary>
	/// Joins one word for each set flag, separated by spaces, and trims the trailing space. Both
	/// flags give "outgoing hasattachments", and neither gives an empty string. All other flags are
	/// left out, so they are lost in this text form.
	/// </summary>
	public static string GetIndexString(MessageFlags messageFlags)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		if (Includes(messageFlags, MessageFlags.Outgoing))
		{
			stringBuilder.Append("outgoing ");
		}
		if (Includes(messageFlags, MessageFlags.HasAttachments))
		{
			stringBuilder.Append("hasattachments ");
		}
		return stringBuilder.ToString().Trim();
	}

	/// <summary>
	/// Sets a flag for each word found anywhere in the text, using a case-sensitive match. Null
	/// text, or text with neither word, gives None. Only the two words that GetIndexString writes
	/// are recognized, and all other text is ignored.
	/// </summary>
	public static MessageFlags ParseIndexString(string str)
	{
		if (str == null)
		{
			return MessageFlags.None;
		}
		MessageFlags messageFlags = MessageFlags.None;
		if (str.Contains("outgoing"))
		{
			messageFlags |= MessageFlags.Outgoing;
		}
		if (str.Contains("hasattachments"))
		{
			messageFlags |= MessageFlags.HasAttachments;
		}
		return messageFlags;
	}
	#endregion
}

/// <summary>
/// One archived message, identified by the pair Gid and Mid. The other fields hold the details that
/// MessageEntryList writes when its list is complete.
/// </summary>
internal sealed class MessageEntry : System.IComparable<MessageEntry>
{
	public int Gid;

	public long Mid;

	public string Folder;

	public System.DateTime Date;

	public System.DateTime ArcDate;

	public string MessageID;

	public string HeaderHash;

	public MessageFlags Flags;
	#region Methods

	/// <summary>
	/// Orders entries by Gid first and then by Mid, so a sorted list groups messages by Gid.
	/// Passing null throws, because other.Gid is read directly.
	/// </summary>
	public int CompareTo(MessageEntry other)
	{
		int gidOrder = this.Gid.CompareTo(other.Gid);
		if (gidOrder != 0)
		{
			return gidOrder;
		}
		return this.Mid.CompareTo(other.Mid);
	}
	#endregion
}

/// <summary>
/// A read-only summary of one message, apart from the mutable __UniqueId.
/// </summary>
internal struct MessageSummary
{
	public readonly int Gid;

	public readonly long Mid;

	public readonly System.DateTime InternalDate;

	public readonly long EstimatedSize;

	public int __UniqueId;

	public MessageSummary(int gid, long mid, System.DateTime internalDate, long estimatedSize)
	{
		this.Gid = gid;
		this.Mid = mid;
		this.InternalDate = internalDate;
		this.EstimatedSize = estimatedSize;
		// The struct constructor must assign every field, so __UniqueId starts at 0 here and can
		// be set after construction.
		this.__UniqueId = 0;
	}
}

/// <summary>
/// A list of message entries whose binary form depends on IsComplete. When IsComplete is false,
/// each entry stores only Gid, Mid, Folder and Date.
/// </summary>
internal sealed class MessageEntryList : System.Collections.Generic.List<MessageEntry>
{
	bool _isComplete;
	#region Properties

	public bool IsComplete
	{
		get
		{
			return _isComplete;
		}
		set
		{
			_isComplete = value;
		}
	}

	#endregion
	#region Methods

	public void Serialize(System.IO.BinaryWriter writer)
	{
		// Writes the "MLST4" signature, then the completeness flag, then the count. Deserialize
		// reads the flag before any entry, because the flag decides how many fields each entry
		// holds.
		BinaryStreamHelper.WriteSignature(writer, "MLST4");
		writer.Write(this._isComplete);
		int count = this.Count;
		writer.Write(count);
		for (int index = 0; index < count; ++index)
		{
			MessageEntry entry = this[index];
			writer.Write(entry.Gid);
			writer.Write(entry.Mid);
			BinaryWriteHelper.MSWriteString(writer, entry.Folder);
			BinaryWriteHelper.MSWriteDateTimeUtc(writer, entry.Date);
			// ArcDate, MessageID, HeaderHash and Flags are written only for a complete list. For
			// an incomplete list they are dropped, and after a round trip they hold their default
			// values.
			if (this._isComplete)
			{
				BinaryWriteHelper.MSWriteDateTimeUtc(writer, entry.ArcDate);
				BinaryStreamHelper.WriteString(writer, entry.MessageID);
				BinaryStreamHelper.WriteString(writer, entry.HeaderHash);
				// Flags is stored as its int32 value, and Deserialize casts that int32 back to
				// MessageFlags.
				writer.Write((int)entry.Flags);
			}
		}
	}

	public static MessageEntryList Deserialize(System.IO.BinaryReader reader)
	{
		MessageEntryList messageList = new MessageEntryList();
		BinaryStreamHelper.RequireSignature(reader, "MLST4");
		// The flag is taken from the stream, not from the new list, so the shape of each entry
		// always follows what the writer recorded.
		messageList._isComplete = reader.ReadBoolean();
		int count = reader.ReadInt32();
		for (int index = 0; index < count; ++index)
		{
			MessageEntry entry = new MessageEntry();
			entry.Gid = reader.ReadInt32();
			entry.Mid = reader.ReadInt64();
			// Folder and Date are read with the MS helpers while MessageID and HeaderHash use
			// BinaryStreamHelper, matching the helper that Serialize used for each field. Mixing
			// them up would misread the stream.
			entry.Folder = BinaryReadHelper.MSReadString(reader);
			entry.Date = BinaryReadHelper.MSReadDateTimeUtc(reader);
			if (messageList._isComplete)
			{
				entry.ArcDate = BinaryReadHelper.MSReadDateTimeUtc(reader);
				entry.MessageID = BinaryStreamHelper.ReadString(reader);
				entry.HeaderHash = BinaryStreamHelper.ReadString(reader);
				entry.Flags = (MessageFlags)reader.ReadInt32();
			}
			messageList.Add(entry);
		}
		return messageList;
	}
	#endregion
}
