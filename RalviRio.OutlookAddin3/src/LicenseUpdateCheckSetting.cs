/*
 * Exposes a license-update-check flag that only server products can use, kept as "1"/"0" under
 * HKLM; on any other product the attribute lookup throws.
 */
using RalviRio.Common;
using RalviRio.Common.Types;
using Microsoft.Win32;

[NotServiceProviderAttribute]
[AnyProductAttribute(In = SettingLocation.PropertySet)]
internal sealed class LicenseUpdateCheckSetting : SettingsBase
{
    public LicenseUpdateCheckSetting(PersistentSettings properties) : base(properties) { }

    [ServerAttribute(As = "License Update Check", In = SettingLocation.HKLM)]
    [NotAnyProductAttribute]
    public bool Enabled
    {
        get
        {
            var value = GetProperty();
            // Empty or missing counts as enabled; any other text but "1" means disabled.
            return string.IsNullOrEmpty(value) || value == "1";
        }
        set { SetProperty(value ? "1" : "0"); }
    }
}
