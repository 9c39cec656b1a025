/*
 * Assembles legal notice text from embedded UTF-8 text resources. Each build method maps a product
 * type or a key to an ordered list of fragment names, loads each fragment through GetFragment, and
 * joins the fragments with a "***" line surrounded by blank lines. GetFragment loads names ending
 * in _en or _de as they are, and gives other names a language suffix from the UI culture with an
 * English fallback. A missing resource yields null and ends up as an empty line.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using RalviRio.Common.Types;

internal static class LegalNoticeBuilder
{
	public static string Build()
	{
		Dictionary<ProductType, string[]> fragments = new Dictionary<ProductType, string[]>();
		// The order in each array is the order of the fragments in the output.
		fragments[ProductType.FreewareConsumer] = new string[] { "LicenseRalviRioFreeware", "Trademarks", "LicenseThirdParty", "LicenseThirdPartyServer", "PrivacyPolicy" };
		fragments[ProductType.Professional] = new string[] { "LicenseRalviRioCommercial", "Trademarks", "LicenseThirdParty", "LicenseThirdPartyServer", "PrivacyPolicy" };
		fragments[ProductType.ServiceProvider] = new string[] { "LanguageHint_de", "LicenseRalviRioSPE_en", "LicenseRalviRioSPE_de", "LicenseThirdParty_en", "LicenseThirdPartyServer_en", "Trademarks_en" };
		
		// Any product type without an entry here throws instead of returning an empty notice.
		if (!fragments.ContainsKey(AppInfo.ProductType))
		{
			throw new InvalidOperationException("Unknown product type!");
		}

		StringBuilder sb = new StringBuilder();
		foreach (string fragment in fragments[AppInfo.ProductType])
		{
			// Every fragment except the first is preceded by a separator. Fragments A and B give
			// "A", a blank line, "***", a blank line, then "B".
			if (sb.Length != 0)
			{
				AppendHR(sb);
			}
			sb.AppendLine(GetFragment(fragment));
		}

		return sb.ToString();
	}
	
	public static Dictionary<string, string> BuildClientAndAddInLicences()
	{
		// The four keys share two fragment lists: both server keys use the commercial set, and
		// both SPE keys use the end-customer set.
		Dictionary<string, string[]> fragments = new Dictionary<string, string[]>();
		fragments["License-ServerClient-"] = new string[] { "LicenseRalviRioCommercial", "Trademarks", "LicenseThirdParty", "LicenseThirdPartyServer", "PrivacyPolicy" };
		fragments["License-ServerOutlookAddin-"] = new string[] { "LicenseRalviRioCommercial", "Trademarks", "LicenseThirdParty", "LicenseThirdPartyServer", "PrivacyPolicy" };

		fragments["License-SPEClient-"] = new string[] { "LanguageHint_de", "EndCustomerLicenseSPE_en", "EndCustomerLicenseSPE_de", "LicenseThirdParty_en", "LicenseThirdPartyServer_en", "Trademarks_en" };
		fragments["License-SPEOutlookAddin-"] = new string[] { "LanguageHint_de", "EndCustomerLicenseSPE_en", "EndCustomerLicenseSPE_de", "LicenseThirdParty_en", "LicenseThirdPartyServer_en", "Trademarks_en" };

		Dictionary<string, string> result = new Dictionary<string, string>();
		foreach (string key in fragments.Keys)
		{
			StringBuilder sb = new StringBuilder();
			foreach (string f in fragments[key])
			{
				if (sb.Length != 0)
				{
					AppendHR(sb);
				}
				sb.AppendLine(GetFragment(f));
			}

			result[key] = sb.ToString();
		}

		return result;
	} 

	/// <summary>
	/// Returns a single fragment with no separators; it can be null if no matching resource exists.
	/// </summary>
	public static string BuildTrademarks()
	{
		return GetFragment("Trademarks");
	}

	private static void AppendHR(StringBuilder sb)
	{
		sb.AppendLine();
		sb.AppendLine("***");
		sb.AppendLine();
	}

	private static string GetFragment(string name)
	{
		string result = null;
		// A name that already carries a language suffix is loaded exactly as given, with no
		// fallback.
		if (name.EndsWith("_en") || name.EndsWith("_de"))
		{
			result = LoadString("RalviRio.Common.Legal." + name + ".txt");
		}
		else
		{
			// Under a German UI culture, "Trademarks" is tried as
			// "RalviRio.Common.Legal.Trademarks_de.txt" and then as "..._en.txt"; an English
			// lookup gets no second try.
			string lang = LanguageManager.CurrentThreadUICultureIsGerman ? "de" : "en";
			string resPrefix = "RalviRio.Common.Legal." + name + "_";
			result = LoadString(resPrefix + lang + ".txt");
			if ((result == null) && (lang != "en"))
			{
				result = LoadString(resPrefix + "en.txt");
			}
		}

		if (result != null)
		{
			// Trimming leaves the spacing between fragments entirely to AppendHR and AppendLine.
			result = result.Trim();
		}

		return result;
	}

	private static string LoadString(string name)
	{
		try
		{
			using (Stream stream = typeof(LegalNoticeBuilder).Assembly.GetManifestResourceStream(name))
			{
				// GetManifestResourceStream returns null when no resource has this exact name,
				// which ends up as a null return.
				if (stream != null)
				{
					return new StreamReader(stream, Encoding.UTF8).ReadToEnd();
				}
			}
		}
		catch (FileNotFoundException)
		{
			// ignore
		}

		return null;
	}
}
