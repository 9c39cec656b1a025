/*
 * Keeps a fixed table of supported UI cultures, maps language codes, display names and cultures
 * onto it, and holds the add-in's default UI culture. Every lookup first fills the tables if they
 * are empty, and unknown input falls back to English. InitializeCulture picks the startup language
 * from an argument, a side file, the registry or the thread culture. Setting the default also
 * switches the current thread's UI culture, and WriteToRegistry stores the choice where
 * InitializeCulture reads it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using RalviRio.Core;

internal static class LanguageManager
{
    /// <summary>
    /// Supported cultures keyed by code; the English entry is the same object as _fallbackCulture.
    /// </summary>
    private static Dictionary<string, CultureInfo> _knownLanguages = new Dictionary<string, CultureInfo>();
    /// <summary>
    /// Display name per code, built from _knownLanguages, so the two tables share keys.
    /// </summary>
    private static Dictionary<string, string> _knownLanguageNames = new Dictionary<string, string>();
    private static CultureInfo _fallbackCulture = new CultureInfo("en");
    /// <summary>
    /// Stays English until InitializeCulture or a setter changes it.
    /// </summary>
    private static CultureInfo _defaultUICulture = _fallbackCulture;

    static LanguageManager()
    {
        InitializeLanguages();
    }

    public static CultureInfo LanguageToCultureInfo(string language)
    {
        InitializeLanguages();

        // An exact match on a display name wins. Otherwise, a name that begins with a culture's
        // native name, ignoring case, picks that culture, and anything else yields English.
        if (_knownLanguageNames.ContainsValue(language))
        {
            foreach (var pair in _knownLanguageNames)
            {
                if (language == pair.Value)
                {
                    return LanguageCodeToCultureInfo(pair.Key);
                }
            }
        }
        else
        {
            foreach (var cultureInfo in _knownLanguages.Values)
            {
                if (language.StartsWith(cultureInfo.NativeName, StringComparison.OrdinalIgnoreCase))
                {
                    return cultureInfo;
                }
            }
        }

        return _fallbackCulture;
    }

    public static CultureInfo LanguageCodeToCultureInfo(string code)
    {
        InitializeLanguages();

        // The code is trimmed first, so for example pt-BR is looked up as pt.
        code = TrimLanguageCodeToKnownLanguageCode(code);

        foreach (var cultureInfo in _knownLanguages.Values)
        {
            if (code.Equals(cultureInfo.Name, StringComparison.OrdinalIgnoreCase))
            {
                return cultureInfo;
            }
        }

        return _fallbackCulture;
    }

    public static CultureInfo CultureInfoToKnownCultureInfo(CultureInfo cultureInfo)
    {
        InitializeLanguages();

        string knownLanguage = TrimLanguageCodeToKnownLanguageCode(cultureInfo.Name);
        // Maps a culture such as de-AT to the supported de instance, so callers always get a
        // member of the table.
        if (_knownLanguages.ContainsKey(knownLanguage))
        {
            return _knownLanguages[knownLanguage];
        }

        return _fallbackCulture;
    }

    public static IEnumerable<string> LanguageNames
    {
        get
        {
            InitializeLanguages();
            return new List<string>(_knownLanguageNames.Values);
        }
    }

    public static IEnumerable<string> LanguagesCodes
    {
        get
        {
            InitializeLanguages();
            return new List<string>(_knownLanguages.Keys);
        }
    }

    public static IEnumerable<CultureInfo> Cultures
    {
        get
        {
            InitializeLanguages();
            return new List<CultureInfo>(_knownLanguages.Values);
        }
    }

    public static string DefaultUILanguageCode
    {
        get
        {
            return _defaultUICulture.Name;
        }
        set
        {
            // An unknown code such as xx ends up as English.
            DefaultUICultureInfo = LanguageCodeToCultureInfo(TrimLanguageCodeToKnownLanguageCode(value));
        }
    }

    public static bool DefaultUICultureIsGerman
    {
        get
        {
            return DefaultUILanguageCode == "de";
        }
    }

    public static bool DefaultUICultureIsFallbackCulture
    {
        get
        {
            return DefaultUILanguageCode == _fallbackCulture.Name;
        }
    }

    public static string DefaultUILanguage
    {
        get
        {
            // The lookup cannot miss, because the default culture is always a table member and its
            // code is a key here.
            return _knownLanguageNames[DefaultUILanguageCode];
        }
        set
        {
            DefaultUICultureInfo = LanguageToCultureInfo(value);
        }
    }

    public static CultureInfo DefaultUICultureInfo
    {
        get
        {
            return _defaultUICulture;
        }
        set
        {
            DebugLog.Info("Changing language...");
            // Only the current thread's UI culture changes; other threads and CurrentCulture keep
            // theirs.
            _defaultUICulture = CultureInfoToKnownCultureInfo(value);
            Thread.CurrentThread.CurrentUICulture = _defaultUICulture;
            DebugLog.Info("Language changed successfully. Current language is $", Thread.CurrentThread.CurrentUICulture);
        }
    }

    private static void InitializeLanguages()
    {
        // Fills the tables once; later calls see nonzero counts and skip the work.
        if (_knownLanguages.Count == 0)
        {
            _knownLanguages.Add("zh-CN", new CultureInfo("zh-CN"));
            _knownLanguages.Add("zh-HK", new CultureInfo("zh-HK"));
            _knownLanguages.Add("cs", new CultureInfo("cs"));
            _knownLanguages.Add("nl", new CultureInfo("nl"));
            _knownLanguages.Add("en", _fallbackCulture);
            _knownLanguages.Add("fr", new CultureInfo("fr"));
            _knownLanguages.Add("de", new CultureInfo("de"));
            _knownLanguages.Add("hu", new CultureInfo("hu"));
            _knownLanguages.Add("it", new CultureInfo("it"));
            _knownLanguages.Add("ja", new CultureInfo("ja"));
            _knownLanguages.Add("ko", new CultureInfo("ko"));
            _knownLanguages.Add("pl", new CultureInfo("pl"));
            _knownLanguages.Add("pt", new CultureInfo("pt"));
            _knownLanguages.Add("ru", new CultureInfo("ru"));
            _knownLanguages.Add("sl", new CultureInfo("sl"));
            _knownLanguages.Add("es", new CultureInfo("es"));
            _knownLanguages.Add("tr", new CultureInfo("tr"));
        }

        if (_knownLanguageNames.Count == 0)
        {
            foreach (var pair in _knownLanguages)
            {
                // The two Chinese entries get fixed names instead of the culture's NativeName.
                if (pair.Key == "zh-CN")
                {
                    _knownLanguageNames.Add("zh-CN", "简体中文");
                }
                else if (pair.Key == "zh-HK")
                {
                    _knownLanguageNames.Add("zh-HK", "繁體中文");
                }
                else
                {
                    _knownLanguageNames.Add(pair.Key, pair.Value.NativeName);
                }
            }
        }
    }

    public static void InitializeCulture(string languageCode = null)
    {
        try
        {
            InitializeLanguages();

            DebugLog.Info("Reading language...");

            // Sources are tried in order until one gives a value: the argument, a .uiculture file
            // beside the application, the per-user registry value, the machine-wide value in the
            // 32-bit registry view, then the thread's UI culture.
            if (languageCode == null)
            {
                string fileName = MSEnv.AppFileName + ".uiculture";
                if (File.Exists(fileName))
                {
                    languageCode = StringUtil.Normalize(File.ReadAllText(fileName, Encoding.UTF8));
                }
            }

            if (languageCode == null)
            {
                languageCode = StringUtil.Normalize(RegistryHelper.GetStringValue(RegistryHive.CurrentUser, "Software\\zaldatix\\RalviRio", "Language", RegistryView.Default));
            }

            if (languageCode == null)
            {
                languageCode = StringUtil.Normalize(RegistryHelper.GetStringValue(RegistryHive.LocalMachine, "Software\\zaldatix\\RalviRio", "Default Language", RegistryView.Registry32));
            }

            if (languageCode == null)
            {
                languageCode = TrimLanguageCodeToKnownLanguageCode(Thread.CurrentThread.CurrentUICulture.Name);
            }

            DebugLog.Info("Language is $", languageCode);

            if (languageCode != null)
            {
                languageCode = TrimLanguageCodeToKnownLanguageCode(languageCode);
                DefaultUILanguageCode = languageCode;
            }
        }
        catch (Exception ex)
        {
            // Any failure is logged and the current default is kept.
            DebugLog.Exception(ex);
        }
    }

    public static void WriteToRegistry()
    {
        // Writes to the same per-user value that InitializeCulture reads, so the choice applies on
        // the next start.
        RegistryHelper.SetStringValue(RegistryHive.CurrentUser, "Software\\zaldatix\\RalviRio", "Language", LanguageManager.DefaultUILanguageCode, RegistryView.Default);
    }

    private static string TrimLanguageCodeToKnownLanguageCode(string language)
    {
        InitializeLanguages();

        // Null or empty input maps to English.
        if (String.IsNullOrEmpty(language))
        {
            return _fallbackCulture.Name;
        }

        if (_knownLanguages.ContainsKey(language))
        {
            return language;
        }

        // Trim order: a full key stays as it is (zh-HK), then the part before the first hyphen is
        // tried (de-AT gives de). After that, any other zh variant becomes zh-CN (zh-TW), and
        // everything else becomes en.
        int i = language.IndexOf('-');
        if (i != -1)
        {
            language = language.Substring(0, i);
        }

        if (_knownLanguages.ContainsKey(language))
        {
            return language;
        }

        if (language == "zh")
        {
            return "zh-CN";
        }

        return _fallbackCulture.Name;
    }

    public static bool CurrentThreadUICultureIsGerman
    {
        get
        {
            // Unlike DefaultUICultureIsGerman, this checks the thread's current UI culture by
            // prefix, so de-CH also counts.
            return Thread.CurrentThread.CurrentUICulture.Name.StartsWith("de", StringComparison.OrdinalIgnoreCase);
        }
    }

    public static string CurrentThreadKnownUILanguageCode
    {
        get
        {
            return TrimLanguageCodeToKnownLanguageCode(Thread.CurrentThread.CurrentUICulture.Name);
        }
    }
}
