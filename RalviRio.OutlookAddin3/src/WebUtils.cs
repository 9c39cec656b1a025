/*
 * Builds and escapes web-facing text. It copies NameValueCollections with an optional key-prefix
 * filter, turns plain text into HTML that keeps line breaks, tabs and space runs, and joins values
 * into a UTF-8 URL-encoded query string. It also escapes strings for JSON values and produces
 * URL-safe attachment file names, relying on PathHelpers for cleaning and on
 * ShellUtils.IsUnsafeFile to tag risky extensions. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

internal static class WebUtils
{
  public const string HttpHeaderRalviRioUserAgent = "X-RalviRio-User-Agent";
  public const string HttpHeaderRalviRioMachineName = "X-RalviRio-Machine-Name";

  public static NameValueCollection CloneNameValueCollection(NameValueCollection source)
  {
    return CloneNameValueCollection(source, null);
  }

  /// <summary>
  /// Copies keys that start with filterPrefix, or every key when the prefix is null; a null source
  /// throws. For a key with several values the indexer returns them joined by commas, so "a" and
  /// "b" are stored in the copy as one value, "a,b".
  /// </summary>
  public static NameValueCollection CloneNameValueCollection(NameValueCollection source, string filterPrefix)
  {
    if (source == null)
      throw new ArgumentNullException("source");
    NameValueCollection nameValueCollection = new NameValueCollection(source.Count);
    foreach (string name in source.AllKeys)
    {
      if (filterPrefix == null || name.StartsWith(filterPrefix))
        nameValueCollection[name] = source[name];
    }
    return nameValueCollection;
  }

  public static string ConvertPlainTextToHtml(string input)
  {
    StringBuilder output = new StringBuilder();
    WebUtils.ConvertPlainTextToHtml(input, output);
    return output.ToString();
  }

  /// <summary>
  /// Null input appends nothing. Tabs become four &amp;nbsp;, CR always emits a break, LF emits one
  /// only when it does not follow CR, and the four HTML-special characters become entities.
  /// Example: "a\tb&lt;" becomes "a&amp;nbsp;&amp;nbsp;&amp;nbsp;&amp;nbsp;b&amp;lt;".
  /// </summary>
  public static void ConvertPlainTextToHtml(string input, StringBuilder output)
  {
    if (input == null)
      return;
    int length = input.Length;
    int index1 = 0;
    // ch1 holds the previous character, starting as '\0'. This lets "\r\n" emit a single break,
    // and keeps runs of spaces visible: "a  b" becomes "a &nbsp;b".
    char ch1 = char.MinValue;
    while (index1 < length)
    {
      char ch2 = input[index1];
      switch (ch2)
      {
        case '\t':
          output.Append("&nbsp;&nbsp;&nbsp;&nbsp;");
          break;
        case '\n':
          if (ch1 != '\r')
            output.Append("<br/>\r\n");
          break;
        case '\r':
          output.Append("<br/>\r\n");
          break;
        case ' ':
          if (ch1 == ' ' || ch1 == '\t' || ch1 == '\r' || ch1 == '\n')
            output.Append("&nbsp;");
          else
            output.Append(ch2);
          break;
        case '"':
          output.Append("&quot;");
          break;
        case '&':
          output.Append("&amp;");
          break;
        case '<':
          output.Append("&lt;");
          break;
        case '>':
          output.Append("&gt;");
          break;
        default:
          // Characters at or below space that reach this branch, such as other control codes, are
          // dropped.
          if (ch2 > ' ')
            output.Append(ch2);
          break;
      }
      ++index1;
      ch1 = ch2;
    }
  }

  /// <summary>
  /// Keys are written as they are, while values are URL-encoded as UTF-8, so q = "a b&amp;c" gives
  /// "q=a+b%26c". Null input gives an empty string, and a key with several values yields one
  /// comma-joined value.
  /// </summary>
  public static string BuildQueryString(NameValueCollection source)
  {
    if (source == null)
      return "";
    StringBuilder stringBuilder = new StringBuilder();
    foreach (string allKey in source.AllKeys)
    {
      // Puts '&' before every pair except the first.
      if (stringBuilder.Length != 0)
        stringBuilder.Append('&');
      stringBuilder.Append(allKey);
      stringBuilder.Append('=');
      stringBuilder.Append(System.Web.HttpUtility.UrlEncode(source[allKey], Encoding.UTF8));
    }
    return stringBuilder.ToString();
  }

  /// <summary>
  /// Encodes a string so that it can be used as a value in a JSON encoded string (http://www.json.org/).
  /// Control characters and characters above code 128 are escaped as \uXXXX.
  /// </summary>
  public static string JsonEncode(string str)
  {
    if (str == null)
      return null;
    int length = str.Length;
    StringBuilder sb = new StringBuilder(length);
    for (int i = 0; i < length; i++)
    {
      char c = str[i];
      switch (c)
      {
        case '\u0008':
          sb.Append('\\');
          sb.Append('b');
          break;
        case '\t':
          sb.Append('\\');
          sb.Append('t');
          break;
        case '\n':
          sb.Append('\\');
          sb.Append('n');
          break;
        case '\f':
          sb.Append('\\');
          sb.Append('f');
          break;
        case '\r':
          sb.Append('\\');
          sb.Append('r');
          break;
        // '/' is written as \/, so "a/b" becomes "a\/b".
        case '/':
          sb.Append('\\');
          sb.Append('/');
          break;
        case '\\':
          sb.Append('\\');
          sb.Append('\\');
          break;
        case '"':
          sb.Append('\\');
          sb.Append('\"');
          break;
        default:
          if (c < 32 || c > 128)
          {
            sb.Append("\\u");
            sb.Append(((int) c).ToString("X4"));
            break;
          }
          sb.Append(c);
          break;
      }
    }
    return sb.ToString();
  }

  /// <summary>
  /// A null name falls back to a fixed default. After PathHelpers cleans the name, '#' is replaced
  /// because it would start a URL fragment, and a risky extension gets ".unsafe" appended, so
  /// "run.exe" becomes "run.exe.unsafe". EscapeUriString leaves '+' as it is, so it is encoded as
  /// %2B by hand, since some decoders read '+' as a space.
  /// </summary>
  public static string CreateSafeFileNameUrl(string fileName)
  {
    if (fileName == null)
      fileName = "unnamed-attachment";
    string path = PathHelpers.CreateSafeFileName(fileName);
    string fragment = path.Replace('#', '_');
    if (ShellUtils.IsUnsafeFile(fragment))
      fragment = fragment + ".unsafe";
    string s = Uri.EscapeUriString(fragment);
    s = s.Replace("+", "%2B");
    return s;
  }

  /// <summary>
  /// Starts from Uri.EscapeDataString, which throws on null, then percent-encodes the punctuation
  /// it may leave alone, so "a-b.txt" becomes "a%2Db%2Etxt". No replacement produces a character
  /// that another entry matches, so the order of the dictionary does not matter.
  /// </summary>
  public static string EscapeDataStringEx(string filename)
  {
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("-", "%2D");
    dictionary.Add("_", "%5F");
    dictionary.Add(".", "%2E");
    dictionary.Add("!", "%21");
    dictionary.Add("~", "%7E");
    dictionary.Add("*", "%2A");
    dictionary.Add("'", "%27");
    dictionary.Add("(", "%28");
    dictionary.Add(")", "%29");
    string s = Uri.EscapeDataString(filename);
    foreach (KeyValuePair<string, string> keyValuePair in dictionary)
      s = s.Replace(keyValuePair.Key, keyValuePair.Value);
      return s;
  }
}
