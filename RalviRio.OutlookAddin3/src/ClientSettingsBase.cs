using Microsoft.Win32;
using System;
using RalviRio.Core;

/// <summary>
/// A settings provider for storing client-specific settings in the registry.
/// Per product, a separate class inheriting from this class has to be created.
/// 
/// Hive HKCU [HKEY_CURRENT_USER\SOFTWARE\zaldatix\RalviRio]
/// </summary>
internal abstract class ClientSettingsBase
{
    /// <summary>
    /// Gets the base key.
    /// </summary>
    static private string BaseKey = @"SOFTWARE\zaldatix\RalviRio\";
    /// <summary>
    /// Gets the subkey (override in derived class to change for server, application, ...)
    /// </summary>
    protected abstract string SubKey { get; }

    /// <summary>
    /// The full path is BaseKey, then SubKey, then key. A null key just adds nothing, through
    /// RegistryHelper.Combine.
    /// </summary>
    private string GenerateCompleteKey(string key)
    {
        var completeKey = RegistryHelper.Combine(BaseKey, SubKey);
        completeKey = RegistryHelper.Combine(completeKey, key);
        return completeKey;
    }

    /// <summary>
    /// Read a property value with the specified key and name
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="name">The name of the value.</param>
    /// <returns>Value as string</returns>
    public string Get(string key, string name)
    {
        try
        {
            string completeKey = GenerateCompleteKey(key);

            var reg = Registry.CurrentUser.OpenSubKey(completeKey);

            if (reg == null)
                return null;

            // This cast throws on a value that is not a string, such as a DWORD. The catch below
            // turns that into a logged null.
            var val = (string)reg.GetValue(name, null);

            // If GetValue throws, the key is left open until it is finalized.
            reg.Close();

            return StringUtil.Normalize(val);
        }
        catch (Exception ex)
        {
            DebugLog.Error("Unable to read client setting $. $", name, ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Read a property value with the specified name
    /// </summary>
    /// <param name="name">The name of the value.</param>
    /// <returns>Value as string</returns>
    public string Get(string name)
    {
        return Get(null, name);
    }

    /// <summary>
    /// Read a property value with the specified key and name
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="name">The name of the value.</param>
    /// <param name="defaultValue">Value as boolean</param>
    /// <returns>Value as boolean</returns>
    public bool Get(string key, string name, bool defaultValue)
    {
        var str = Get(key, name);
        // Only exactly "0" or "1" are understood. A missing value, a failure to read, or any other
        // text gives defaultValue.
        switch (str)
        {
            case "0": return false;
            case "1": return true;
            default: return defaultValue;
        }
    }

    /// <summary>
    /// Read a property value with the specified key and name
    /// </summary>
    /// <param name="name">The name of the value.</param>
    /// <param name="defaultValue">Value as boolean</param>
    /// <returns>Value as boolean</returns>
    public bool Get(string name, bool defaultValue)
    {
        return Get(null, name, defaultValue);
    }

    /// <summary>
    /// Read a property value with the specified key and name
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="name">The name of the value.</param>
    /// <param name="defaultValue">Value as Int32</param>
    /// <returns>Value as Int32</returns>
    public int Get(string key, string name, int defaultValue)
    {
        var str = Get(key, name);
        int i;
        // A value that cannot be parsed or is out of range falls back to defaultValue.
        if (str != null && int.TryParse(str, out i))
            return i;
        return defaultValue;
    }

    /// <summary>
    /// Read a property value with the specified key and name
    /// </summary>
    /// <param name="name">The name of the value.</param>
    /// <param name="defaultValue">Value as Int32</param>
    /// <returns>Value as Int32</returns>
    public int Get(string name, int defaultValue)
    {
        // The cast to string picks the (key, name, int) overload. Without it, the call would
        // resolve to Get(string, string) and return a string.
        return Get((string)null, name, defaultValue);
    }

    /// <summary>
    /// Set a property value with the specified key and name
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="name">The name of the value.</param>
    /// <param name="value">Value as Boolean</param>
    public void Set(string key, string name, bool value)
    {
        Set(key, name, value ? "1" : "0");
    }

    /// <summary>
    /// Set a property value with the specified name
    /// </summary>
    /// <param name="name">The name of the value.</param>
    /// <param name="value">Value as Boolean</param>
    public void Set(string name, bool value)
    {
        Set((string)null, name, value);
    }

    /// <summary>
    /// Set a property value with the specified key and name
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="name">The name of the value.</param>
    /// <param name="value">Value as Int32</param>
    public void Set(string key, string name, int value)
    {
        // The current culture is used, unlike the invariant parse-friendly form.
        Set(key, name, value.ToString());
    }

    /// <summary>
    /// Set a property value with the specified name
    /// </summary>
    /// <param name="name">The name of the value.</param>
    /// <param name="value">Value as Int32</param>
    public void Set(string name, int value)
    {
        Set((string)null, name, value);
    }

    /// <summary>
    /// Set a property value with the specified key and name
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="name">The name of the value.</param>
    /// <param name="value">Value as String</param>
    public void Set(string key, string name, string value)
    {
        try
        {
            // A value that normalizes to null deletes the entry instead of writing it. A missing
            // entry is ignored when deleting.
            value = StringUtil.Normalize(value);

            string completeKey = GenerateCompleteKey(key);
            var reg = Registry.CurrentUser.CreateSubKey(completeKey);

            if (value != null)
                reg.SetValue(name, value);
            else
                reg.DeleteValue(name, false);

            reg.Close();
        }
        catch (Exception ex)
        {
            // Errors when writing are swallowed after logging. Callers cannot tell whether the
            // write worked.
            DebugLog.Error("Unable to write client setting $. $", name, ex.Message);
        }
    }

    /// <summary>
    /// Set a property value with the specified key and name
    /// </summary>
    /// <param name="name">The name of the value.</param>
    /// <param name="value">Value as String</param>
    public void Set(string name, string value)
    {
        Set(null, name, value);
    }
}
