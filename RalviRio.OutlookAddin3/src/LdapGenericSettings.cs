/*
 * Holds settings for a generic LDAP directory, with optional ADFS OpenID Connect sign-in, and maps
 * them between JSON and public.ldap.generic property keys. ReadProperties fills defaults for
 * missing keys, and WriteProperties stores the same keys with matching encodings. ValidateObject
 * enforces the allowed protocol values and the fields each authentication mode needs.
 * ConnectionType rates the link from the server, protocol and SSL setting.
 */
using RalviRio.Common.Types;
using Newtonsoft.Json;
using System;
using RalviRio.Core;

[JsonObject(MemberSerialization.OptIn)]
internal sealed class LdapGenericSettings : DirectorySettingsBase
{
	public override DirectoryProviderType Type
	{
		get
		{
			return DirectoryProviderType.LdapGeneric;
		}
	}

	[JsonProperty("serverName")]
	public string ServerName { get; set; }

	[JsonProperty("protocol")]
	public string Protocol { get; set; }

	[JsonProperty("ignoreSslPolicyErrors")]
	public bool IgnoreSslPolicyErrors { get; set; }

	[JsonProperty("userName")]
	public string UserName { get; set; }

	[JsonProperty("password")]
	public string Password { get; set; }

	[JsonProperty("baseDN")]
	public string BaseDN { get; set; }

	/// <summary>
	/// Nullable here, but ReadProperties fills 30 when the key is missing and WriteProperties
	/// writes 30 for null, so the stored key is never left empty by this class.
	/// </summary>
	[JsonProperty("requestTimeout")]
	public int? RequestTimeout { get; set; }

	[JsonProperty("filter")]
	public string Filter { get; set; }

	[JsonProperty("userNameAttribute")]
	public string UserNameAttribute { get; set; }

	[JsonProperty("userNameAttributeUseLocalPartOnly")]
	public bool UserNameAttributeUseLocalPartOnly { get; set; }

	[JsonProperty("fullNameAttribute")]
	public string FullNameAttribute { get; set; }

	[JsonProperty("emailAddressesAttributes")]
	public string[] EmailAddressesAttributes { get; set; }

	[JsonProperty("groupsFilter")]
	public string GroupsFilter { get; set; }

	[JsonProperty("groupNameAttribute")]
	public string GroupNameAttribute { get; set; }

	[JsonProperty("groupDescriptionAttribute")]
	public string GroupDescriptionAttribute { get; set; }

	[JsonProperty("groupMembersAttribute")]
	public string GroupMembersAttribute { get; set; }

	[JsonProperty("groupMemberSearchFilter")]
	public string GroupMemberSearchFilter { get; set; }

	[JsonProperty("groups")]
	public string[] Groups { get; set; }

	[JsonProperty("authenticationProtocol")]
	public string AuthenticationProtocol { get; set; }

	[JsonProperty("openIdDiscoveryUrl")]
	public string OpenIdDiscoveryUrl { get; set; }

	[JsonProperty("openIdClientID")]
	public string OpenIdClientID { get; set; }

	[JsonProperty("openIdRedirectUrl")]
	public string OpenIdRedirectUrl { get; set; }

	/// <summary>
	/// Nullable, though reading sets false for a missing key and writing turns null into false.
	/// </summary>
	[JsonProperty("openIdForceAdfsLogin")]
	public bool? OpenIdForceAdfsLogin { get; set; }

	public override void RemoveSensitiveInformation()
	{
		base.RemoveSensitiveInformation();

		// Only the password is cleared; the user name, OpenID client ID and URLs are left in
		// place.
		this.Password = null;
	}

	public override void ReadProperties(ProductType productType, IPropertyReader prop)
	{
		base.ReadProperties(productType, prop);

		this.ServerName = prop.ReadString("public.ldap.generic.server");
		// A missing protocol defaults to plain LDAP, which ConnectionType rates as insecure.
		this.Protocol = prop.ReadString("public.ldap.generic.protocol") ?? "LDAP";
		// This flag is stored as the string "1" or "0", not as a boolean key; only exactly "1"
		// reads as true, so "true" or "yes" read as false.
		this.IgnoreSslPolicyErrors = (prop.ReadString("public.ldap.generic.ignoreSslPolicyErrors") == "1");
		this.UserName = prop.ReadString("public.ldap.generic.userName");
		this.Password = prop.ReadPassword("public.ldap.generic.password");
		this.BaseDN = prop.ReadString("public.ldap.generic.baseDN");
		this.RequestTimeout = prop.ReadInt32("public.ldap.generic.requestTimeout") ?? 30;
		this.Filter = prop.ReadString("public.ldap.generic.filter");
		this.UserNameAttribute = prop.ReadString("public.ldap.generic.attr.userName");
		this.UserNameAttributeUseLocalPartOnly = (prop.ReadString("public.ldap.generic.attr.userNameUseLocalPartOnly") == "1");
		this.FullNameAttribute = prop.ReadString("public.ldap.generic.attr.fullName");
		// An empty list is stored as null, so an empty value read back is written as null again.
		this.EmailAddressesAttributes = StringUtil.SafeSplit(prop.ReadString("public.ldap.generic.attr.smtpAddresses") ?? string.Empty, ',');
		if (this.EmailAddressesAttributes.Length == 0)
		{
			this.EmailAddressesAttributes = null;
		}
		this.GroupsFilter = prop.ReadString("public.ldap.generic.groupsFilter");
		this.GroupNameAttribute = prop.ReadString("public.ldap.generic.attr.groupName");
		this.GroupDescriptionAttribute = prop.ReadString("public.ldap.generic.attr.groupDescription");
		this.GroupMembersAttribute = prop.ReadString("public.ldap.generic.attr.groupMembers");
		this.GroupMemberSearchFilter = prop.ReadString("public.ldap.generic.groupMemberSearchFilter");
		// Groups are a comma-separated list, so "admins,users" gives two entries; a missing or
		// empty value gives null.
		string[] groups = StringUtil.SafeSplit(prop.ReadString("public.ldap.generic.groups") ?? string.Empty, ',');
		if (groups != null && groups.Length != 0)
		{
			this.Groups = groups;
		}
		else
		{
			this.Groups = null;
		}
		// The value is normalized first, so a missing value, or one that normalizes to null,
		// becomes ldapAuthentication, the mode that needs no OpenID fields.
		this.AuthenticationProtocol = StringUtil.Normalize(prop.ReadString("public.ldap.generic.authenticationProtocol")) ?? "ldapAuthentication";
		this.OpenIdDiscoveryUrl = prop.ReadString("public.ldap.generic.openId.discoveryUrl");
		this.OpenIdClientID = prop.ReadString("public.ldap.generic.openId.clientId");
		this.OpenIdRedirectUrl = prop.ReadString("public.ldap.generic.openId.redirectUrl");
		this.OpenIdForceAdfsLogin = prop.ReadBoolean("public.ldap.generic.forceAdfsLogin") ?? false;
	}

	public override void WriteProperties(ProductType productType, IPropertyWriter prop)
	{
		base.WriteProperties(productType, prop);

		prop.Write("public.ldap.generic.server", this.ServerName);
		// The protocol is written as it stands; null is not replaced here, unlike RequestTimeout.
		prop.Write("public.ldap.generic.protocol", this.Protocol);
		// Written as "1" or "0" to match the string check in ReadProperties; the use-local-part
		// flag below uses the same encoding.
		prop.Write("public.ldap.generic.ignoreSslPolicyErrors", this.IgnoreSslPolicyErrors ? "1" : "0");
		prop.Write("public.ldap.generic.userName", this.UserName);
		prop.WritePassword("public.ldap.generic.password", this.Password);
		prop.Write("public.ldap.generic.baseDN", this.BaseDN);
		prop.Write("public.ldap.generic.requestTimeout", this.RequestTimeout ?? 30);
		prop.Write("public.ldap.generic.filter", this.Filter);
		prop.Write("public.ldap.generic.attr.userName", this.UserNameAttribute);
		prop.Write("public.ldap.generic.attr.userNameUseLocalPartOnly", this.UserNameAttributeUseLocalPartOnly ? "1" : "0");
		prop.Write("public.ldap.generic.attr.fullName", this.FullNameAttribute);
		
		// Null and empty lists both write null, which ReadProperties reads back as null.
		if (this.EmailAddressesAttributes != null && this.EmailAddressesAttributes.Length > 0)
		{
			prop.Write("public.ldap.generic.attr.smtpAddresses", StringUtil.SafeJoin(this.EmailAddressesAttributes, ',', true));
		}
		else
		{
			prop.Write("public.ldap.generic.attr.smtpAddresses", (string)null);
		}
		
		prop.Write("public.ldap.generic.groupsFilter", this.GroupsFilter);
		prop.Write("public.ldap.generic.attr.groupName", this.GroupNameAttribute);
		prop.Write("public.ldap.generic.attr.groupDescription", this.GroupDescriptionAttribute);
		prop.Write("public.ldap.generic.attr.groupMembers", this.GroupMembersAttribute);
		prop.Write("public.ldap.generic.groupMemberSearchFilter", this.GroupMemberSearchFilter);
		if (this.Groups != null && this.Groups.Length > 0)
		{
			prop.Write("public.ldap.generic.groups", StringUtil.SafeJoin(this.Groups, ',', true));
		}
		else
		{
			prop.Write("public.ldap.generic.groups", (string)null);
		}
		prop.Write("public.ldap.generic.authenticationProtocol", this.AuthenticationProtocol);
		prop.Write("public.ldap.generic.openId.discoveryUrl", this.OpenIdDiscoveryUrl);
		prop.Write("public.ldap.generic.openId.clientId", this.OpenIdClientID);
		prop.Write("public.ldap.generic.openId.redirectUrl", this.OpenIdRedirectUrl);
		prop.Write("public.ldap.generic.forceAdfsLogin", this.OpenIdForceAdfsLogin ?? false);
	}

	public override void ValidateObject(ProductType productType, string paramName)
	{
		base.ValidateObject(productType, paramName);

		ArgumentValidator.String(this.ServerName, paramName + ".serverName");
		// The protocol must match one of these three strings exactly; null or any other value
		// throws.
		switch (this.Protocol)
		{
			case "LDAP":
			case "LDAP-SSL":
			case "LDAP-TLS":
				break;
			default:
				throw new ArgumentOutOfRangeException(paramName + ".protocol");
		}
		ArgumentValidator.String(this.UserName, paramName + ".userName");
		ArgumentValidator.Password(this.Password, paramName + ".password");
		// The user name attribute is required, while the other attribute and filter fields are not
		// checked here.
		ArgumentValidator.String(this.UserNameAttribute, paramName + ".userNameAttribute");
		if (this.Groups != null)
		{
			foreach (string group in this.Groups)
			{
				ArgumentValidator.String(group, paramName + ".groups");
			}
		}
		// Only two modes are accepted. With adfsOpenIdConnect, the discovery URL, client ID and
		// redirect URL must all pass the string check, while ldapAuthentication leaves them
		// unchecked.
		ArgumentValidator.String(this.AuthenticationProtocol, paramName + ".authenticationProtocol");
		if (this.AuthenticationProtocol != "ldapAuthentication" && this.AuthenticationProtocol != "adfsOpenIdConnect")
		{
			throw new ArgumentOutOfRangeException(paramName + ".authenticationProtocol");
		}
		if (this.AuthenticationProtocol == "adfsOpenIdConnect")
		{
			ArgumentValidator.String(this.OpenIdDiscoveryUrl, paramName + ".openIdDiscoveryUrl");
			ArgumentValidator.String(this.OpenIdClientID, paramName + ".openIdClientId");
			ArgumentValidator.String(this.OpenIdRedirectUrl, paramName + ".openIdRedirectUrl");
		}
	}

	public override StoreLocation2 ConnectionType
	{
		get
		{
			// Checks run in order and the first match wins. With a server set, protocol LDAP-SSL
			// and SSL errors not ignored, the result is NetworkSecure; the same server with
			// protocol LDAP gives NetworkInsecure. Any protocol other than exactly LDAP, including
			// null, goes on to the SSL check.
			if (StringUtil.Normalize(this.ServerName) == null)
			{
				return StoreLocation2.None;
			}

			if (this.Protocol == "LDAP")
			{
				return StoreLocation2.NetworkInsecure;
			}

			if (this.IgnoreSslPolicyErrors)
			{
				return StoreLocation2.NetworkInsecure;
			}

			return StoreLocation2.NetworkSecure;
		}
	}
}
