/// <summary>
/// Service-provider marker that makes SettingsBase reject the setting in that edition.
/// </summary>
internal sealed class NotServiceProviderAttribute : ServiceProviderAttribute
{
    public NotServiceProviderAttribute() { Not = true; }
}
