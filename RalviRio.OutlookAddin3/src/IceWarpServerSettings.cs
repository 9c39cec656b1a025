/*
 * Holds the IceWarp directory connection settings and moves them between the flat
 * "public.ldap.iceWarp.*" property keys and JSON, where only the marked members are serialized.
 * ReadProperties, WriteProperties, ValidateObject and RemoveSensitiveInformation each call their
 * base first and then handle the IceWarp fields. Groups are stored as one comma-joined string and
 * held as null rather than an empty array. ConnectionType derives the link's security from the
 * server name and the certificate-error flag.
 */
using RalviRio.Common.Types;
using Newtonsoft.Json;
using RalviRio.Core;

/// <summary>
/// IceWarp server settings. It has no protocol field, so only the certificate-error flag decides
/// security.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
internal sealed class IceWarpServerSettings : DirectorySettingsBase
{
	public override DirectoryProviderType Type
	{
		get
		{
			return DirectoryProviderType.IceWarpServer;
		}
	}

	[JsonProperty("serverName")]
	public string ServerName { get; set; }

	[JsonProperty("ignoreSslPolicyErrors")]
	public bool IgnoreSslPolicyErrors { get; set; }

	[JsonProperty("userName")]
	public string UserName { get; set; }

	[JsonProperty("password")]
	public string Password { get; set; }

	[JsonProperty("timeout")]
	public int Timeout { get; set; }

	[JsonProperty("groups")]
	public string[] Groups { get; set; }

	public override void RemoveSensitiveInformation()
	{
		base.RemoveSensitiveInformation();

		// Only the password is cleared; server, user name, timeout and groups stay set.
		this.Password = null;
	}

	public override void ReadProperties(ProductType productType, IPropertyReader prop)
	{
		base.ReadProperties(productType, prop);

		this.ServerName = prop.ReadString("public.ldap.iceWarp.server");
		// A missing flag reads as false, and WriteProperties stores it as a boolean.
		this.IgnoreSslPolicyErrors = prop.ReadBoolean("public.ldap.iceWarp.server.ignoreSslPolicyErrors") ?? false;
		this.UserName = prop.ReadString("public.ldap.iceWarp.userName");
		this.Password = prop.ReadPassword("public.ldap.iceWarp.password");
		// A missing timeout becomes 100. Timeout is non-nullable, so the value is always written
		// back.
		this.Timeout = prop.ReadInt32("public.ldap.iceWarp.apiTimeout") ?? 100;

		// A missing key is split as an empty string. A null or empty result leaves Groups null, so
		// ValidateObject skips the per-group check.
		string[] groups = StringUtil.SafeSplit(prop.ReadString("public.ldap.iceWarp.groups") ?? string.Empty, ',');
		if (groups != null && groups.Length != 0)
		{
			this.Groups = groups;
		}
		else
		{
			this.Groups = null;
		}
	}

	public override void WriteProperties(ProductType productType, IPropertyWriter prop)
	{
		base.WriteProperties(productType, prop);

		prop.Write("public.ldap.iceWarp.server", this.ServerName);
		prop.Write("public.ldap.iceWarp.server.ignoreSslPolicyErrors", this.IgnoreSslPolicyErrors);
		prop.Write("public.ldap.iceWarp.userName", this.UserName);
		// The password goes through WritePassword, the counterpart of ReadPassword on the read
		// side.
		prop.WritePassword("public.ldap.iceWarp.password", this.Password);
		prop.Write("public.ldap.iceWarp.apiTimeout", this.Timeout);

		if (this.Groups != null && this.Groups.Length != 0)
		{
			prop.Write("public.ldap.iceWarp.groups", StringUtil.SafeJoin(this.Groups, ',', true));
		}
		else
		{
			// A null or empty list writes a null value, which ReadProperties reads back as null
			// Groups.
			prop.Write("public.ldap.iceWarp.groups", (string)null);
		}
	}

	/// <summary>
	/// Timeout is not validated. Only the server, user name, password and individual group names
	/// are.
	/// </summary>
	public override void ValidateObject(ProductType productType, string paramName)
	{
		base.ValidateObject(productType, paramName);

		// Each error name is prefixed with paramName, so "settings" gives "settings.serverName".
		ArgumentValidator.String(this.ServerName, paramName + ".serverName");
		ArgumentValidator.String(this.UserName, paramName + ".userName");
		ArgumentValidator.Password(this.Password, paramName + ".password");

		if (this.Groups != null)
		{
			foreach (string group in this.Groups)
			{
				ArgumentValidator.String(group, paramName + ".groups");
			}
		}
	}

	/// <summary>
	/// No server gives None. Ignoring certificate errors gives NetworkInsecure. Anything else
	/// counts as NetworkSecure.
	/// </summary>
	public override StoreLocation2 ConnectionType
	{
		get
		{
			// This check comes first. A server name that Normalize turns into null gives None even
			// when IgnoreSslPolicyErrors is true.
			if (StringUtil.Normalize(this.ServerName) == null)
			{
				return StoreLocation2.None;
			}
			if (this.IgnoreSslPolicyErrors)
			{
				return StoreLocation2.NetworkInsecure;
			}
			return StoreLocation2.NetworkSecure;
		}
	}
}
