/*
 * Keeps a machine-wide on/off switch for debug logging in the 32-bit view of the local machine
 * registry. When the switch is on, initialization attaches a daily file output to the debug log,
 * under the common application data folder.
 */
using Microsoft.Win32;
using System;
using System.IO;
using RalviRio.Core;

internal static class DebugLogSettings
{
    public static bool GetEnabled()
    {
        // Only the exact string "1" counts as enabled, so a missing value or any other text means
        // off.
        return RegistryHelper.GetStringValue(RegistryHive.LocalMachine, "Software\\zaldatix\\RalviRio", "Debug Logging", RegistryView.Registry32) == "1";
    }

    public static void SetEnabled(bool value)
    {
        RegistryHelper.SetStringValue(RegistryHive.LocalMachine, "Software\\zaldatix\\RalviRio", "Debug Logging", value ? "1" : "0", RegistryView.Registry32);
    }
    
    public static string GetDirectory()
    {
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "RalviRio" + "\\" + "Debug Log");
    }

    public static void Initialize_NoCloudServer()
    {
        if (GetEnabled())
        {
            DebugLog.AddOutput(new DailyFileDebugOutput(GetDirectory()));
        }
    }
}
