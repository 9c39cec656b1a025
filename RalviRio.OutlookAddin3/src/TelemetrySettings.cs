using RalviRio.Common;
using RalviRio.Common.Types;
using Microsoft.Win32;
using System;
using RalviRio.Core;

[NotServiceProviderAttribute]
[AnyProductAttribute(In = SettingLocation.PropertySet)]
internal sealed class TelemetrySettings : SettingsBase
{
    /// <summary>
    /// A stored Version equal to TelemetryVersionForDenial (0) is kept apart from the current
    /// version 5.
    /// </summary>
    public const int TelemetryVersion = 5;
    public const int TelemetryVersionForDenial = 0;

    public TelemetrySettings(PersistentSettings properties) : base(properties) { }

    /// <summary>
    /// In non-Home editions, this value is always read from HKLM.
    /// </summary>
    [HomeProductAttribute(As = "system.telemetry.activeVersion")]
    [AnyProductAttribute(As = "Telemetry Version", In = SettingLocation.HKLM)]
    public int? Version
    {
        get { return StringUtil.ToInt32(GetProperty()); }
        set { SetProperty(value.HasValue ? value.ToString() : null); }
    }

    /// <summary>
    /// Retrieves or sets the date and time of the last execution of telemetry data collection.
    /// </summary>
    [AnyProductAttribute(As = "system.telemetry.lastRun")]
    public DateTime LastRun
    {
        get
        {
            var str = GetProperty();
            // A missing value reads as DateTime.MinValue, which means it never ran.
            return str == null ? DateTime.MinValue : DateTimeConverter.Deserialize(str);
        }
        set { SetProperty(DateTimeConverter.Serialize(value)); }
    }

    /// <summary>
    /// Retrieves or sets the directory for telemetry log files.
    /// </summary>
    [AnyProductAttribute(As = "system.telemetry.logDirectory")]
    public string LogDirectory
    {
        get { return GetProperty(); }
        set { SetProperty(value); }
    }
}
