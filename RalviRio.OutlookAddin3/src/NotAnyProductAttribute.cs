/// <summary>
/// Fallback marker that makes SettingsBase throw when no product-specific attribute applies.
/// </summary>
internal sealed class NotAnyProductAttribute : AnyProductAttribute
{
    public NotAnyProductAttribute() { Not = true; }
}
