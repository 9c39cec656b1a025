/*
 * Supplies the China-cloud variant of the Office 365 directory settings. Each override returns a
 * property key name used by Office365SettingsBase, all under the public.ldap.office365china
 * prefix. Type identifies the provider as Office365OpenIDConnectChina, which distinguishes it from
 * the global provider sharing the same base class.
 */
using System;

using Rebex.Net;

internal sealed class Office365ChinaAuthProvider : Office365SettingsBase
{
	protected override string GlobalPropertyOffice365Credential
	{
		get { return "public.ldap.office365china.credential"; }
	}

	protected override string GlobalPropertyOffice365LicensedExchangeOnlineOnly
	{
		get { return "public.ldap.office365china.licensedExchangeOnlineOnly"; }
	}

	protected override string GlobalPropertyOffice365EnabledOnly
	{
		get { return "public.ldap.office365china.enabledOnly"; }
	}

	protected override string GlobalPropertyOffice365Groups
	{
		get { return "public.ldap.office365china.groups"; }
	}

	protected override string GlobalPropertyOffice365RedirectUrl
	{
		get { return "public.ldap.office365china.redirectUrl"; }
	}

	protected override string GlobalPropertyOffice365SyncMicrosoft365GroupsAsUsers
	{
		get { return "public.ldap.office365china.syncMicrosoft365GroupsAsUsers"; }
	}

	public override DirectoryProviderType Type
	{
		get { return DirectoryProviderType.Office365OpenIDConnectChina; }
	}
}
