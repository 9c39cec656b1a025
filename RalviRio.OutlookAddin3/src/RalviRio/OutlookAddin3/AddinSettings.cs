/*
 * Loads and saves the add-in's settings from three places: user name and password in an
 * enterprise-scope SettingStore, the trusted device token in a local-machine-scope store, and
 * server, language, culture and flags in a per-user registry key. Read fills the properties and
 * Write stores them back, so callers edit properties between the two calls. The Language and
 * WebAccessCulture setters keep only names that CultureInfo accepts. ApplyLanguage then puts the
 * chosen language on the current thread's UI culture.
 */
using System;
using System.Globalization;
using System.Threading;
using RalviRio.Core;
using Microsoft.Win32;

namespace RalviRio.OutlookAddin3
{
	public class AddinSettings
	{
		public void Read()
		{
			SettingStore settingStore = new SettingStore(SettingStore.CredentialScope.Enterprise);
			UserName = settingStore[SettingStore.OulookLoginUsernameKey, true];
			Password = settingStore[SettingStore.OulookLoginPasswordKey, true];
			SettingStore settingStore2 = new SettingStore(SettingStore.CredentialScope.LocalMachine);
			TrustedDeviceToken = settingStore2[SettingStore.OulookLoginTrustedDeviceTokenKey, true];
			// Auth is reset to Standard on every read rather than loaded, and Write clears the
			// stored authentication key.
			Auth = AuthenticationKind.Standard;
			using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(RKUserSettings, true))
			{
				if (registryKey != null)
				{
					// Assigns the field directly, skipping the setter's culture check, so
					// ApplyLanguage must still handle an invalid name.
					language = StringUtil.Normalize(registryKey.GetValue("Language") as string);
					ServerName = AddinUtils.AppendDefaultPortToServerName(StringUtil.Normalize(registryKey.GetValue("Server Name") as string));
					// True only when the stored text normalizes to exactly "1"; a missing value
					// reads as false.
					RememberPassword = (StringUtil.Normalize(registryKey.GetValue("Remember Password") as string) == "1");
					webAccessCulture = StringUtil.Normalize(registryKey.GetValue("Web Access Culture") as string);
					ForceOpenWebpageViaOutlookToday = (StringUtil.Normalize(registryKey.GetValue("Force Open Webpage via Outlook Today") as string) == "1");
					try
					{
						// Removes any "Secure" value; DeleteValue throws when it is absent, which
						// is swallowed. Both paths return, so the resets below run only when the
						// key is missing.
						registryKey.DeleteValue("Secure");
						return;
					}
					catch (Exception)
					{
						return;
					}
				}
				// ForceOpenWebpageViaOutlookToday is not reset here and keeps its current value.
				language = null;
				ServerName = null;
				RememberPassword = false;
				webAccessCulture = null;
			}
		}

		public void Write()
		{
			using (RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(RKUserSettings))
			{
				// RegistryKey.SetValue rejects null, so null strings are written as empty strings.
				registryKey.SetValue("Server Name", ServerName ?? string.Empty);
				registryKey.SetValue("Remember Password", RememberPassword ? "1" : "0");
				registryKey.SetValue("Web Access Culture", webAccessCulture ?? string.Empty);
				registryKey.SetValue("Language", language ?? string.Empty);
				if (ForceOpenWebpageViaOutlookToday)
				{
					registryKey.SetValue("Force Open Webpage via Outlook Today", "1");
				}
				else
				{
					// Passing false means no exception when the value is already absent; Read then
					// treats it as false.
					registryKey.DeleteValue("Force Open Webpage via Outlook Today", false);
				}
			}
			SettingStore settingStore = new SettingStore(SettingStore.CredentialScope.Enterprise);
			settingStore[SettingStore.OulookLoginAuthenticationKey, true] = null;
			settingStore[SettingStore.OulookLoginUsernameKey, true] = UserName;
			// A password is stored only if RememberPassword is set and a password exists;
			// otherwise null is written.
			settingStore[SettingStore.OulookLoginPasswordKey, true] = ((RememberPassword && Password != null) ? Password : null);
			SettingStore settingStore2 = new SettingStore(SettingStore.CredentialScope.LocalMachine);
			settingStore2[SettingStore.OulookLoginTrustedDeviceTokenKey, true] = TrustedDeviceToken;
		}

		public string Language
		{
			get
			{
				return language;
			}
			// Keeps the normalized name only if GetCultureInfo accepts it: "de-DE" is kept, while
			// an unknown name throws, is caught and leaves null.
			set
			{
				language = null;
				string text = StringUtil.Normalize(value);
				if (text != null)
				{
					CultureInfo cultureInfo = null;
					try
					{
						cultureInfo = CultureInfo.GetCultureInfo(text);
					}
					catch
					{
					}
					if (cultureInfo != null)
					{
						language = text;
					}
				}
			}
		}

		public string ServerName { get; set; }

		public AuthenticationKind Auth { get; set; } = AuthenticationKind.Standard;

		public string UserName { get; set; }

		public string Password { get; set; }

		public bool RememberPassword { get; set; }

		public string TrustedDeviceToken { get; set; }

		public string WebAccessCulture
		{
			get
			{
				return webAccessCulture;
			}
			// Same check as Language: an unknown culture name leaves the value null instead of
			// throwing.
			set
			{
				webAccessCulture = null;
				string text = StringUtil.Normalize(value);
				if (text != null)
				{
					CultureInfo cultureInfo = null;
					try
					{
						cultureInfo = CultureInfo.GetCultureInfo(text);
					}
					catch
					{
					}
					if (cultureInfo != null)
					{
						webAccessCulture = text;
					}
				}
			}
		}

		public bool ForceOpenWebpageViaOutlookToday { get; set; }

		public void ApplyLanguage()
		{
			if (language != null)
			{
				try
				{
					// Can throw for a name loaded by Read without checking; any failure, or a null
					// language, falls through to the process UI culture.
					Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
					return;
				}
				catch
				{
				}
			}
			Thread.CurrentThread.CurrentUICulture = MSEnv.ProcessUICulture;
		}

		private const string RKUserSettings = "Software\\zaldatix\\RalviRio Outlook Add-in 2";

		private string language;

		private string webAccessCulture;
	}
}
