/*
 * Supplies the global-cloud variant of the Office 365 directory settings. The overrides return the
 * public.ldap.office365 property key names used by Office365SettingsBase; they differ from the
 * China provider only in that prefix.
 */
using System;

using Rebex.Net;

internal sealed class Office365GlobalAuthProvider : Office365SettingsBase
{
	protected override string GlobalPropertyOffice365Credential
	{
		get { return "public.ldap.office365.credential"; }
	}

	protected override string GlobalPropertyOffice365LicensedExchangeOnlineOnly
	{
		get { return "public.ldap.office365.licensedExchangeOnlineOnly"; }
	}

	protected override string GlobalPropertyOffice365EnabledOnly
	{
		get { return "public.ldap.office365.enabledOnly"; }
	}

	protected override string GlobalPropertyOffice365Groups
	{
		get { return "public.ldap.office365.groups"; }
	}

	protected override string GlobalPropertyOffice365RedirectUrl
	{
		get { return "public.ldap.office365.redirectUrl"; }
	}

	protected override string GlobalPropertyOffice365SyncMicrosoft365GroupsAsUsers
	{
		get { return "public.ldap.office365.syncMicrosoft365GroupsAsUsers"; }
	}

	/// <summary>
	/// Type is what separates this provider from the China one, since both share the same base
	/// class and setting names.
	/// </summary>
	public override DirectoryProviderType Type
	{
		get { return DirectoryProviderType.Office365OpenIDConnectGlobal; }
	}
}
