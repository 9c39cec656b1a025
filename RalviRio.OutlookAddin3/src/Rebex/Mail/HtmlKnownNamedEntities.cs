/*
 * Turns the name inside an HTML character reference into the text it stands for. The static
 * constructor fills one shared dictionary of named references before GetEntity is first used.
 * GetEntity then tries three readings in order: a '#x' or '#X' hex number, a '#' decimal number,
 * and a lookup by exact name in the table. A number of either kind becomes one UTF-16 char, and a
 * name found in the table gives its stored string. Anything else is rebuilt as '&name;', so the
 * reference stays unchanged in the output. Callers pass the name already stripped of '&' and ';'.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Rebex.Mail
{
	/// <summary>
	/// Maps character reference names, without the '&amp;' and ';', to the string each stands for.
	/// Keys compare ordinally, so "Eacute" and "eacute" are separate entries.
	/// </summary>
	internal static class HtmlKnownNamedEntities
	{
		/// <summary>
		/// The one table behind GetEntity's named lookups. It is written only in the static
		/// constructor below, and GetEntity only reads it.
		/// </summary>
		private static Dictionary<string, string> _entities;

		/// <summary>
		/// Add throws on a repeated key, so a duplicate name here makes the type fail to initialize
		/// on first use rather than replace the earlier value.
		/// </summary>
		static HtmlKnownNamedEntities()
		{
			// No comparer is passed, so the default string equality applies. That is what makes
			// lookups ordinal and case-sensitive, and what lets pairs such as "Agrave" and
			// "agrave" both be added without Add throwing.
			_entities = new Dictionary<string, string>();

			// A \x escape takes one to four hex digits, so each of these strings has to end right
			// after it; a hex-digit character added after it would be read into the escape.
			_entities.Add("quot", "\x22");
			// The entries for ampersand, less-than, greater-than, quote and apostrophe map back to
			// the markup characters themselves. A decoded result can therefore contain text that
			// would be read as markup if it were parsed again.
			_entities.Add("amp", "\x26");
			_entities.Add("apos", "\x27");
			_entities.Add("lt", "\x3c");
			_entities.Add("gt", "\x3e");
			// nbsp decodes to U+00A0, not an ordinary space, so code that compares decoded text
			// against ' ' will not match it.
			_entities.Add("nbsp", "\xa0");
			_entities.Add("iexcl", "\xa1");
			_entities.Add("cent", "\xa2");
			_entities.Add("pound", "\xa3");
			_entities.Add("curren", "\xa4");
			_entities.Add("yen", "\xa5");
			_entities.Add("brvbar", "\xa6");
			_entities.Add("sect", "\xa7");
			_entities.Add("uml", "\xa8");
			_entities.Add("copy", "\xa9");
			_entities.Add("ordf", "\xaa");
			_entities.Add("laquo", "\xab");
			_entities.Add("not", "\xac");
			_entities.Add("shy", "\xad");
			_entities.Add("reg", "\xae");
			_entities.Add("macr", "\xaf");
			_entities.Add("deg", "\xb0");
			_entities.Add("plusmn", "\xb1");
			_entities.Add("sup2", "\xb2");
			_entities.Add("sup3", "\xb3");
			_entities.Add("acute", "\xb4");
			_entities.Add("micro", "\xb5");
			_entities.Add("para", "\xb6");
			_entities.Add("middot", "\xb7");
			_entities.Add("cedil", "\xb8");
			_entities.Add("sup1", "\xb9");
			_entities.Add("ordm", "\xba");
			_entities.Add("raquo", "\xbb");
			_entities.Add("frac14", "\xbc");
			_entities.Add("frac12", "\xbd");
			_entities.Add("frac34", "\xbe");
			_entities.Add("iquest", "\xbf");
			_entities.Add("Agrave", "\xc0");
			_entities.Add("Aacute", "\xc1");
			_entities.Add("Acirc", "\xc2");
			_entities.Add("Atilde", "\xc3");
			_entities.Add("Auml", "\xc4");
			_entities.Add("Aring", "\xc5");
			_entities.Add("AElig", "\xc6");
			_entities.Add("Ccedil", "\xc7");
			_entities.Add("Egrave", "\xc8");
			_entities.Add("Eacute", "\xc9");
			_entities.Add("Ecirc", "\xca");
			_entities.Add("Euml", "\xcb");
			_entities.Add("Igrave", "\xcc");
			_entities.Add("Iacute", "\xcd");
			_entities.Add("Icirc", "\xce");
			_entities.Add("Iuml", "\xcf");
			_entities.Add("ETH", "\xd0");
			_entities.Add("Ntilde", "\xd1");
			_entities.Add("Ograve", "\xd2");
			_entities.Add("Oacute", "\xd3");
			_entities.Add("Ocirc", "\xd4");
			_entities.Add("Otilde", "\xd5");
			_entities.Add("Ouml", "\xd6");
			_entities.Add("times", "\xd7");
			_entities.Add("Oslash", "\xd8");
			_entities.Add("Ugrave", "\xd9");
			_entities.Add("Uacute", "\xda");
			_entities.Add("Ucirc", "\xdb");
			_entities.Add("Uuml", "\xdc");
			_entities.Add("Yacute", "\xdd");
			_entities.Add("THORN", "\xde");
			_entities.Add("szlig", "\xdf");
			_entities.Add("agrave", "\xe0");
			_entities.Add("aacute", "\xe1");
			_entities.Add("acirc", "\xe2");
			_entities.Add("atilde", "\xe3");
			_entities.Add("auml", "\xe4");
			_entities.Add("aring", "\xe5");
			_entities.Add("aelig", "\xe6");
			_entities.Add("ccedil", "\xe7");
			_entities.Add("egrave", "\xe8");
			_entities.Add("eacute", "\xe9");
			_entities.Add("ecirc", "\xea");
			_entities.Add("euml", "\xeb");
			_entities.Add("igrave", "\xec");
			_entities.Add("iacute", "\xed");
			_entities.Add("icirc", "\xee");
			_entities.Add("iuml", "\xef");
			_entities.Add("eth", "\xf0");
			_entities.Add("ntilde", "\xf1");
			_entities.Add("ograve", "\xf2");
			_entities.Add("oacute", "\xf3");
			_entities.Add("ocirc", "\xf4");
			_entities.Add("otilde", "\xf5");
			_entities.Add("ouml", "\xf6");
			_entities.Add("divide", "\xf7");
			_entities.Add("oslash", "\xf8");
			_entities.Add("ugrave", "\xf9");
			_entities.Add("uacute", "\xfa");
			_entities.Add("ucirc", "\xfb");
			_entities.Add("uuml", "\xfc");
			_entities.Add("yacute", "\xfd");
			_entities.Add("thorn", "\xfe");
			_entities.Add("yuml", "\xff");
			_entities.Add("OElig", "\u0152");
			_entities.Add("oelig", "\u0153");
			_entities.Add("Scaron", "\u0160");
			_entities.Add("scaron", "\u0161");
			// Yuml and yuml (above) differ only in case; the ordinal comparer keeps them as two
			// separate keys.
			_entities.Add("Yuml", "\u0178");
			_entities.Add("fnof", "\u0192");
			_entities.Add("circ", "\u02c6");
			_entities.Add("tilde", "\u02dc");
			_entities.Add("Alpha", "\u0391");
			_entities.Add("Beta", "\u0392");
			_entities.Add("Gamma", "\u0393");
			_entities.Add("Delta", "\u0394");
			_entities.Add("Epsilon", "\u0395");
			_entities.Add("Zeta", "\u0396");
			_entities.Add("Eta", "\u0397");
			_entities.Add("Theta", "\u0398");
			_entities.Add("Iota", "\u0399");
			_entities.Add("Kappa", "\u039a");
			_entities.Add("Lambda", "\u039b");
			_entities.Add("Mu", "\u039c");
			_entities.Add("Nu", "\u039d");
			_entities.Add("Xi", "\u039e");
			_entities.Add("Omicron", "\u039f");
			_entities.Add("Pi", "\u03a0");
			_entities.Add("Rho", "\u03a1");
			_entities.Add("Sigma", "\u03a3");
			_entities.Add("Tau", "\u03a4");
			_entities.Add("Upsilon", "\u03a5");
			_entities.Add("Phi", "\u03a6");
			_entities.Add("Chi", "\u03a7");
			_entities.Add("Psi", "\u03a8");
			_entities.Add("Omega", "\u03a9");
			_entities.Add("alpha", "\u03b1");
			_entities.Add("beta", "\u03b2");
			_entities.Add("gamma", "\u03b3");
			_entities.Add("delta", "\u03b4");
			_entities.Add("epsilon", "\u03b5");
			_entities.Add("zeta", "\u03b6");
			_entities.Add("eta", "\u03b7");
			_entities.Add("theta", "\u03b8");
			_entities.Add("iota", "\u03b9");
			_entities.Add("kappa", "\u03ba");
			_entities.Add("lambda", "\u03bb");
			_entities.Add("mu", "\u03bc");
			_entities.Add("nu", "\u03bd");
			_entities.Add("xi", "\u03be");
			_entities.Add("omicron", "\u03bf");
			_entities.Add("pi", "\u03c0");
			_entities.Add("rho", "\u03c1");
			// sigmaf is its own key. Because lookup is by exact name, "sigma" never matches it,
			// and neither name is matched by prefix.
			_entities.Add("sigmaf", "\u03c2");
			_entities.Add("sigma", "\u03c3");
			_entities.Add("tau", "\u03c4");
			_entities.Add("upsilon", "\u03c5");
			_entities.Add("phi", "\u03c6");
			_entities.Add("chi", "\u03c7");
			_entities.Add("psi", "\u03c8");
			_entities.Add("omega", "\u03c9");
			_entities.Add("thetasym", "\u03d1");
			_entities.Add("upsih", "\u03d2");
			_entities.Add("piv", "\u03d6");
			_entities.Add("ensp", "\u2002");
			_entities.Add("emsp", "\u2003");
			_entities.Add("thinsp", "\u2009");
			_entities.Add("zwnj", "\u200c");
			_entities.Add("zwj", "\u200d");
			_entities.Add("lrm", "\u200e");
			_entities.Add("rlm", "\u200f");
			_entities.Add("ndash", "\u2013");
			_entities.Add("mdash", "\u2014");
			_entities.Add("lsquo", "\u2018");
			_entities.Add("rsquo", "\u2019");
			_entities.Add("sbquo", "\u201a");
			_entities.Add("ldquo", "\u201c");
			_entities.Add("rdquo", "\u201d");
			_entities.Add("bdquo", "\u201e");
			_entities.Add("dagger", "\u2020");
			_entities.Add("Dagger", "\u2021");
			_entities.Add("bull", "\u2022");
			_entities.Add("hellip", "\u2026");
			_entities.Add("permil", "\u2030");
			_entities.Add("prime", "\u2032");
			_entities.Add("Prime", "\u2033");
			_entities.Add("lsaquo", "\u2039");
			_entities.Add("rsaquo", "\u203a");
			_entities.Add("oline", "\u203e");
			_entities.Add("frasl", "\u2044");
			_entities.Add("euro", "\u20ac");
			_entities.Add("image", "\u2111");
			_entities.Add("weierp", "\u2118");
			_entities.Add("real", "\u211c");
			_entities.Add("trade", "\u2122");
			_entities.Add("alefsym", "\u2135");
			_entities.Add("larr", "\u2190");
			_entities.Add("uarr", "\u2191");
			_entities.Add("rarr", "\u2192");
			_entities.Add("darr", "\u2193");
			_entities.Add("harr", "\u2194");
			_entities.Add("crarr", "\u21b5");
			// The upper-case arrow names sit beside lower-case ones (larr and lArr). Switching the
			// dictionary to a case-insensitive comparer would make this Add throw a duplicate-key
			// error during type initialization.
			_entities.Add("lArr", "\u21d0");
			_entities.Add("uArr", "\u21d1");
			_entities.Add("rArr", "\u21d2");
			_entities.Add("dArr", "\u21d3");
			_entities.Add("hArr", "\u21d4");
			_entities.Add("forall", "\u2200");
			_entities.Add("part", "\u2202");
			_entities.Add("exist", "\u2203");
			_entities.Add("empty", "\u2205");
			_entities.Add("nabla", "\u2207");
			_entities.Add("isin", "\u2208");
			_entities.Add("notin", "\u2209");
			_entities.Add("ni", "\u220b");
			_entities.Add("prod", "\u220f");
			_entities.Add("sum", "\u2211");
			_entities.Add("minus", "\u2212");
			_entities.Add("lowast", "\u2217");
			_entities.Add("radic", "\u221a");
			_entities.Add("prop", "\u221d");
			_entities.Add("infin", "\u221e");
			_entities.Add("ang", "\u2220");
			_entities.Add("and", "\u2227");
			_entities.Add("or", "\u2228");
			_entities.Add("cap", "\u2229");
			_entities.Add("cup", "\u222a");
			_entities.Add("int", "\u222b");
			_entities.Add("there4", "\u2234");
			_entities.Add("sim", "\u223c");
			_entities.Add("cong", "\u2245");
			_entities.Add("asymp", "\u2248");
			_entities.Add("ne", "\u2260");
			_entities.Add("equiv", "\u2261");
			_entities.Add("le", "\u2264");
			_entities.Add("ge", "\u2265");
			_entities.Add("sub", "\u2282");
			_entities.Add("sup", "\u2283");
			_entities.Add("nsub", "\u2284");
			_entities.Add("sube", "\u2286");
			_entities.Add("supe", "\u2287");
			_entities.Add("oplus", "\u2295");
			_entities.Add("otimes", "\u2297");
			_entities.Add("perp", "\u22a5");
			_entities.Add("sdot", "\u22c5");
			_entities.Add("vellip", "\u22ee");
			_entities.Add("lceil", "\u2308");
			_entities.Add("rceil", "\u2309");
			_entities.Add("lfloor", "\u230a");
			_entities.Add("rfloor", "\u230b");
			_entities.Add("lang", "\u2329");
			_entities.Add("rang", "\u232a");
			_entities.Add("loz", "\u25ca");
			_entities.Add("spades", "\u2660");
			_entities.Add("clubs", "\u2663");
			_entities.Add("hearts", "\u2665");
			// Every value in the table is a single UTF-16 char, so a named lookup never returns
			// more than one char.
			_entities.Add("diams", "\u2666");
		}

		/// <summary>
		/// Resolves one reference name to its text; a non-null name never gives null, and an empty
		/// name comes back empty.
		/// </summary>
		public static string GetEntity(string name)
		{
			// A null name throws at this Length access, so callers must pass a string. The empty
			// check also keeps the name[0] reads below in range.
			if (name.Length == 0)
			{
				// The same empty string is handed back rather than "&;".
				return name;
			}

			// Shared by both numeric branches; its value is used only after a TryParse reports
			// success.
			int code;
			// The length test needs at least one character after '#x', so "#x" alone skips this
			// branch. AllowHexSpecifier accepts bare hex digits with no '0x' prefix and no sign,
			// so "#x41" parses "41" as 65. If the hex parse fails, control falls through to the
			// decimal test with the 'x' still in the string.
			if (name[0] == '#' && name.Length > 2 && (name[1] == 'x' || name[1] == 'X') && int.TryParse(name.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
			{
				// Example: "#x1F600" parses to 128512, which is above the char range. The cast
				// keeps the low 16 bits, giving the single char U+F600 and not a surrogate pair.
				return ((char)code).ToString();
			}
			// The Length check keeps a bare "#" out of the numeric branch; it then misses the
			// table and comes back as "&#;".
			if (name[0] == '#' && name.Length > 1 && StringUtil.TryParseInt32(name.Remove(0, 1), out code))
			{
				// The number becomes a single UTF-16 char; the cast keeps only its low 16 bits.
				return ((char)code).ToString();
			}
			else
			{
				// Receives the mapped text only when the lookup succeeds.
				string entity;
				// Lookup is exact and case-sensitive, so "AMP" is not found.
				if (_entities.TryGetValue(name, out entity))
				{
					// The returned string is the one held in the table. Strings are immutable, so
					// handing it out cannot change the table.
					return entity;
				}
			}

			// Unknown names are rebuilt as written, so the text keeps its reference unchanged:
			// "foo" gives "&foo;".
			return "&" + name + ";";
		}
	}
}
