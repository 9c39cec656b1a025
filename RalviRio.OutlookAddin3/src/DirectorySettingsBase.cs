/*
 * Abstract base for a directory provider's settings. JSON includes only members marked as
 * properties, and ReadProperties and WriteProperties map the settings to flat string keys.
 * Overrides call the base first, and the base handles the delete-users flag and the provider type
 * key.
 */
using RalviRio.Common.Types;
using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
internal abstract class DirectorySettingsBase
{
	[JsonProperty("type")]
	[JsonConverter(typeof(DateIntervalJsonConverter))]
	public abstract DirectoryProviderType Type { get; }

	public abstract StoreLocation2 ConnectionType { get; }

	[JsonProperty("deleteUsers")]
	public bool DeleteUsers { get; set; }

	public virtual void RemoveSensitiveInformation()
	{
	}

	public virtual void ReadProperties(ProductType productType, IPropertyReader prop)
	{
		this.DeleteUsers = prop.ReadBoolean("public.ldap.general.deleteUsers") ?? false;
	}

	public virtual void WriteProperties(ProductType productType, IPropertyWriter prop)
	{
		prop.Write("public.ldap.general.deleteUsers", this.DeleteUsers);
		prop.Write("public.ldap.type", DirectoryTypeConverter.ToInternalType(this.Type));
	}

	public virtual void ValidateObject(ProductType productType, string paramName)
	{
	}
}
