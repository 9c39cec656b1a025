/*
 * Holds settings for a Kerio Connect directory with an optional IMAP authentication host, and maps
 * them between JSON and public.ldap.kerio property keys. ReadProperties fills defaults that
 * ValidateObject then checks, and WriteProperties stores the same keys back. ConnectionType rates
 * the link from the server name and both SSL settings.
 */
using RalviRio.Common.Types;
using Newtonsoft.Json;
using System;
using RalviRio.Core;

[JsonObject(MemberSerialization.OptIn)]
internal sealed class KerioConnectSettings : DirectorySettingsBase
{
	public override DirectoryProviderType Type
	{
		get
		{
			return DirectoryProviderType.KerioConnect;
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

	[JsonProperty("groups")]
	public string[] Groups { get; set; }

	[JsonProperty("imapServerName")]
	public string ImapServerName { get; set; }

	[JsonProperty("imapProtocol")]
	public string ImapProtocol { get; set; }

	[JsonProperty("imapIgnoreSslPolicyErrors")]
	public bool ImapIgnoreSslPolicyErrors { get; set; }


	public override void RemoveSensitiveInformation()
	{
		// The base is called first so any clearing it does still happens; here only the password
		// is removed.
		base.RemoveSensitiveInformation();

		this.Password = null;
	}

	public override void ReadProperties(ProductType productType, IPropertyReader prop)
	{
		base.ReadProperties(productType, prop);

		this.ServerName = prop.ReadString("public.ldap.kerio.server");
		this.IgnoreSslPolicyErrors = prop.ReadBoolean("public.ldap.kerio.server.ignoreSslPolicyErrors") ?? false;
		this.UserName = prop.ReadString("public.ldap.kerio.userName");
		this.Password = prop.ReadPassword("public.ldap.kerio.password");
		this.ImapServerName = prop.ReadString("public.ldap.kerio.auth.imap.host");
		// A missing protocol becomes IMAP, which passes validation; a missing host stays null.
		this.ImapProtocol = prop.ReadString("public.ldap.kerio.auth.imap.protocol") ?? "IMAP";
		this.ImapIgnoreSslPolicyErrors = prop.ReadBoolean("public.ldap.kerio.auth.imap.ignoreSslPolicyErrors") ?? false;
		// The comma-separated value is split; an empty or missing value gives no items and is
		// stored as null rather than an empty array, while "sales,staff" gives two groups.
		string[] groups = StringUtil.SafeSplit(prop.ReadString("public.ldap.kerio.groups") ?? string.Empty, ',');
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

		prop.Write("public.ldap.kerio.server", this.ServerName);
		prop.Write("public.ldap.kerio.server.ignoreSslPolicyErrors", this.IgnoreSslPolicyErrors);
		prop.Write("public.ldap.kerio.userName", this.UserName);
		prop.WritePassword("public.ldap.kerio.password", this.Password);
		prop.Write("public.ldap.kerio.auth.imap.host", this.ImapServerName);
		prop.Write("public.ldap.kerio.auth.imap.protocol", this.ImapProtocol);
		prop.Write("public.ldap.kerio.auth.imap.ignoreSslPolicyErrors", this.ImapIgnoreSslPolicyErrors);
		
		// Null and empty lists both write a null value, and ReadProperties turns an empty value
		// back into null.
		if (this.Groups != null && this.Groups.Length != 0)
		{
			prop.Write("public.ldap.kerio.groups", StringUtil.SafeJoin(this.Groups, ',', true));
		}
		else
		{
			prop.Write("public.ldap.kerio.groups", (string)null);
		}
	}

	public override void ValidateObject(ProductType productType, string paramName)
	{
		base.ValidateObject(productType, paramName);

		ArgumentValidator.String(this.ServerName, paramName + ".serverName");
		ArgumentValidator.String(this.UserName, paramName + ".userName");
		ArgumentValidator.Password(this.Password, paramName + ".password");
		ArgumentValidator.String(this.ImapServerName, paramName + ".serverName");

		// The protocol must equal one of these three strings exactly; null or any other value
		// throws.
		switch (this.ImapProtocol)
		{
			case "IMAP":
			case "IMAP-TLS":
			case "IMAP-SSL":
				break;
			default:
				throw new ArgumentOutOfRangeException(paramName + ".protocol");
		}
		
		if (this.Groups != null)
		{
			foreach (string group in this.Groups)
			{
				ArgumentValidator.String(group, paramName + ".groups");
			}
		}
	}

	public override StoreLocation2 ConnectionType
	{
		get
		{
			// Checks run in order and the first match wins: no server gives None, ignored server
			// SSL errors give NetworkInsecure, and the IMAP settings are judged only when an IMAP
			// host is set.
			if (StringUtil.Normalize(this.ServerName) == null)
			{
				return StoreLocation2.None;
			}
			if (this.IgnoreSslPolicyErrors)
			{
				return StoreLocation2.NetworkInsecure;
			}
			if (StringUtil.Normalize(this.ImapServerName) != null)
			{
				// An IMAP link the helper does not rate as secure, or one with ignored SSL errors,
				// makes the whole connection insecure even when the Kerio server check passed.
				if (!MessageIdAndCryptoUtil.IsSecureProtocol(this.ImapProtocol) || this.ImapIgnoreSslPolicyErrors)
				{
					return StoreLocation2.NetworkInsecure;
				}
			}
			return StoreLocation2.NetworkSecure;
		}
	}
}
