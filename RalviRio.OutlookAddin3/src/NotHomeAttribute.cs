/// <summary>
/// Home-product marker that makes SettingsBase refuse the setting when chosen.
/// </summary>
internal class NotHomeAttribute : HomeProductAttribute
{
    public NotHomeAttribute() { Not = true; }
}
