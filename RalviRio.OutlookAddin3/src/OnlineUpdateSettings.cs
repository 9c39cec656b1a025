/*
 * Online-update settings. A tri-state check flag is kept in HKLM on servers, in HKCU for installed
 * Home, and in the property set for portable Home. The latest known version is available to server
 * products only.
 */
using RalviRio.Common;
using RalviRio.Common.Types;
using Microsoft.Win32;
using System;

[NotServiceProviderAttribute]
[AnyProductAttribute(In = SettingLocation.PropertySet)]
internal sealed class OnlineUpdateSettings : SettingsBase
{
    public OnlineUpdateSettings(PersistentSettings properties) : base(properties) { }

    [ServerAttribute(As = "Online Update Check", In = SettingLocation.HKLM)]
    [HomeProductAttribute(As = "Online Update Check", In = SettingLocation.HKCU)]
    [PortableAttribute(As = "system.updateCheck.enabled")]
    public bool? Enabled
    {
        get
        {
            var value = GetProperty();
            // An empty or missing value means nothing was stored, so null is returned rather than
            // false.
            if (string.IsNullOrEmpty(value))
                return null;
            return value == "1";
        }
        set
        {
            // Null is passed on as null instead of "0", keeping the unset state distinct.
            if (value != null)
                SetProperty(value.Value ? "1" : "0");
            else
                SetProperty(null);
        }
    }

    /// <summary>
    /// Gets or sets the latest known version number.
    /// </summary>
    [ServerAttribute(As = "Latest RalviRio Version", In = SettingLocation.HKLM)]
    [NotAnyProductAttribute]
    public string LatestVersion
    {
        get { return GetProperty(); }
        set { SetProperty(value); }
    }
}
