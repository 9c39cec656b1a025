/*
 * Translates each directory provider type to and from the string name stored in properties, and
 * picks the class that holds that provider's configuration. Reading and writing use the two name
 * methods, so each case in FromInternalType must pair with one in ToInternalType, as in "Kerio" to
 * KerioConnect and back to "Kerio". A new provider needs a case in all three switches.
 */
using System;

internal static class DirectoryTypeConverter
{
	public static DirectoryProviderType FromInternalType(string type)
	{
		// Matching is exact and case-sensitive; any other string, including null, falls to default
		// and is read as ActiveDirectory rather than failing.
		switch (type)
		{
			case "ActiveDirectory":
				return DirectoryProviderType.ActiveDirectory;
			case "AppIntegration":
				return DirectoryProviderType.ApplicationIntegration;
			case "IceWarp":
				return DirectoryProviderType.IceWarpServer;
			case "Kerio":
				return DirectoryProviderType.KerioConnect;
			case "LdapGeneric":
				return DirectoryProviderType.LdapGeneric;
			case "MDaemon":
				return DirectoryProviderType.MDaemonUserList;
			case "GoogleApps":
				return DirectoryProviderType.GoogleApps;
			case "Office365OpenIDConnect":
				return DirectoryProviderType.Office365OpenIDConnectGlobal;
			case "Office365ChinaOpenIDConnect":
				return DirectoryProviderType.Office365OpenIDConnectChina;
			default:
				return DirectoryProviderType.ActiveDirectory;
		}
	}

	public static string ToInternalType(DirectoryProviderType type)
	{
		switch (type)
		{
			case DirectoryProviderType.ActiveDirectory:
				return "ActiveDirectory";
			case DirectoryProviderType.ApplicationIntegration:
				return "AppIntegration";
			case DirectoryProviderType.IceWarpServer:
				return "IceWarp";
			case DirectoryProviderType.KerioConnect:
				return "Kerio";
			case DirectoryProviderType.LdapGeneric:
				return "LdapGeneric";
			case DirectoryProviderType.MDaemonUserList:
				return "MDaemon";
			case DirectoryProviderType.GoogleApps:
				return "GoogleApps";
			case DirectoryProviderType.Office365OpenIDConnectGlobal:
				return "Office365OpenIDConnect";
			case DirectoryProviderType.Office365OpenIDConnectChina:
				return "Office365ChinaOpenIDConnect";
			// Unlike reading, an unmapped enum value throws here, so WriteProperties fails for it.
			default:
				throw new ArgumentOutOfRangeException("type");
		}
	}

	/// <summary>
	/// Returns the concrete class for a provider type; the two Office 365 types map to
	/// authentication provider classes rather than settings classes, and unmapped values throw.
	/// </summary>
	public static Type GetConfigurationType(DirectoryProviderType type)
	{
		switch (type)
		{
			case DirectoryProviderType.ActiveDirectory:
				return typeof(ActiveDirectorySettings);
			case DirectoryProviderType.ApplicationIntegration:
				return typeof(ApplicationIntegrationSettings);
			case DirectoryProviderType.IceWarpServer:
				return typeof(IceWarpServerSettings);
			case DirectoryProviderType.KerioConnect:
				return typeof(KerioConnectSettings);
			case DirectoryProviderType.LdapGeneric:
				return typeof(LdapGenericSettings);
			case DirectoryProviderType.MDaemonUserList:
				return typeof(MDaemonUserListSettings);
			case DirectoryProviderType.GoogleApps:
				return typeof(GoogleAppsSettings);
			case DirectoryProviderType.Office365OpenIDConnectGlobal:
				return typeof(Office365GlobalAuthProvider);
			case DirectoryProviderType.Office365OpenIDConnectChina:
				return typeof(Office365ChinaAuthProvider);
			default:
				throw new ArgumentOutOfRangeException("type");
		}
	}
}
