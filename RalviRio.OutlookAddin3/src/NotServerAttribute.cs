/// <summary>
/// Server-product marker that makes SettingsBase reject the setting on servers.
/// </summary>
internal sealed class NotServerAttribute : ServerAttribute
{
    public NotServerAttribute() { Not = true; }
}
