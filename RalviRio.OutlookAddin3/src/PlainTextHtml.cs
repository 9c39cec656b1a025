using System;
using System.Text;
using System.Text.RegularExpressions;

///<summary>
/// Provides static methods that help handling HTML content in a generic way
///</summary>
internal static class PlainTextHtml
{
    private static readonly string htmlHeader = @"<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Transitional//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd"">
<html xmlns=""http://www.w3.org/1999/xhtml"" >
<head>
    <title>Plain Text</title>
    <meta http-equiv=""Content-Type"" content=""text/html; charset=utf-8"" />
</head>
<body style=""font-family: 'Courier New', Courier, monospace; font-size: 10pt;"">";

    private static readonly string htmlFooter = @"</body></html>";

    private static Regex regexReplaceEmail = new Regex(@"\b(?:mailto:)?([A-Z0-9._%+-]+@(?:[A-Z0-9-]+\.)+[A-Z]{2,4})\b", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    private static Regex regexReplaceUrl = new Regex(@"\b(https?|ftp|file)://(?:(?!&(?:lt|gt|quot|#39|nbsp);)[-A-Z0-9+&@#/%?=~_|!:,.;])*(?!&(?:lt|gt|quot|#39|nbsp);)[-A-Z0-9+&@#/%=~_|]", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    // The same urls, but not inside a tag (an href value) nor in the text of a link.
    private static Regex regexReplaceUrlInHtml = new Regex(regexReplaceUrl + @"(?![^<]*>)(?!(?:(?!<a\b).)*?</a>)", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);

    /// <summary>
    /// Takes a string containing plain text and converts it to a complete html page, i.e. it wraps html and
    /// body tags around the actual plain text. If <paramref name="createHyperlinks"/> is true, 
    /// e-mail addresses and urls are converted to clickable hyperlinks.
    /// </summary>
    public static string ConvertPlainTextToHtmlPage(string input, bool createHyperlinks)
    {
        // The capacity allows about 25% growth for entity expansion and avoids early
        // reallocations.
        var builder = new StringBuilder((int)((input?.Length ?? 0) * 1.25));
        builder.Append(htmlHeader);
        if (createHyperlinks)
        {
            // The hyperlink path builds its own string, which is then appended.
            builder.Append(ConvertPlainTextToHtml(input, createHyperlinks));
        }
        else
        {
            ConvertPlainTextToHtml(input, builder);
        }
        builder.Append(htmlFooter);
        return builder.ToString();
    }

    /// <summary>
    /// Takes a string containing plain text and converts it to valid HTML; 
    /// if <paramref name="createHyperlinks"/> is true, 
    /// e-mail addresses and urls are converted to clickable hyperlinks.
    /// </summary>
    public static string ConvertPlainTextToHtml(string input, bool createHyperlinks, string openURLJSFunctionName = null)
    {
        var builder = new StringBuilder((int)((input?.Length ?? 0) * 1.25));
        ConvertPlainTextToHtml(input, builder);

        if (createHyperlinks)
        {
            string html = builder.ToString();
            // we ignore the string builder and instead recreate the string inside the regular expression
            builder = null;

            string replaceEmail;               
            string replaceURL;  

            if (string.IsNullOrWhiteSpace(openURLJSFunctionName))
            {
                replaceEmail = @"<a href=""mailto:$1"">$0</a>";
                replaceURL = @"<a href=""$0"">$0</a>";
            }
            else
            {
                // The function name is inserted into the onclick attribute without encoding.
                replaceEmail = @"<a href=""#"" onclick=""" + openURLJSFunctionName + @"('mailto:$1');"">$0</a>";
                replaceURL = @"<a href=""#"" onclick=""" + openURLJSFunctionName + @"('$0');"">$0</a>";
            }

            html = regexReplaceEmail.Replace(html, replaceEmail);
            html = regexReplaceUrl.Replace(html, replaceURL);
            return html;
        }
        return builder.ToString();
    }

    
    /// <summary>
    /// Parses the given html string and converts all urls to links. JS function could be additionally defined
    /// that will be used when link is clicked. If nothing is defined url will be handled as usual link.
    /// </summary>
    public static string MakeLinksClickable(string input, string openURLJSFunctionName = "window.external.openURL")
    {
        string url;

        url = string.IsNullOrWhiteSpace(openURLJSFunctionName)
            ? @"<a href=""$0"">$0</a>"
            : @"<a href=""#"" onclick=""" + openURLJSFunctionName + @"('$0');"">$0</a>";

        // Unlike ConvertPlainTextToHtml, this runs on existing HTML, so the input is not encoded
        // first, and urls in tags or in links are left as they are.
        return regexReplaceUrlInHtml.Replace(input, url);
    }

    /// <summary>
    /// Takes a string containing plain text and converts it to valid HTML by e.g.
    /// replacing newlines, double spaces or tabs to the respective HTML tags
    /// </summary>
    public static void ConvertPlainTextToHtml(string input, StringBuilder output)
    {
        if (input == null)
        {
            return;
        }
        int length = input.Length;
        int cur = 0;
        char last = '\0';
        for (; cur < length; cur++)
        {
            char ch = input[cur];
            switch (ch)
            {
                case '&':
                    {
                        output.Append("&amp;");
                        break;
                    }

                case '>':
                    {
                        output.Append("&gt;");
                        break;
                    }
                case '<':
                    {
                        output.Append("&lt;");
                        break;
                    }

                case '\"':
                    {
                        output.Append("&quot;");
                        break;
                    }
                case '\'':
                    {
                        output.Append("&#39;");
                        break;
                    }
                // CR produces a line break, and the LF that follows it is swallowed below, so CRLF
                // yields only one break.
                case '\r':
                    {
                        output.Append("<br/>\r\n");
                        break;
                    }
                case '\n':
                    {
                        if (last != '\r')
                        {
                            output.Append("<br/>\r\n");
                        }
                        break;
                    }
                case ' ':
                    {
                        // Only the first space of a run stays a normal space, and later ones
                        // become &nbsp; so HTML does not collapse them. A space at the start of a
                        // line also becomes &nbsp;.
                        if ((last == ' ') || (last == '\t') || (last == '\r') || (last == '\n'))
                        {
                            output.Append("&nbsp;");
                        }
                        else
                        {
                            output.Append(ch);
                        }
                        break;
                    }
                case '\t':
                    {
                        output.Append("&nbsp;&nbsp;&nbsp;&nbsp;");
                        break;
                    }
                default:
                    {
                        // Other control characters below 32 are dropped.
                        if (ch > 32)
                        {
                            output.Append(ch);
                        }
                        break;
                    }
            }
            last = ch;
        }
    }

    /// <summary>
    /// Encodes the given HTML content, i.e. replaces all characters with their 
    /// HTML-compliant representation
    /// </summary>
    public static string Encode(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return string.Empty;
        }

        int length = input.Length;
        bool needsEncoding = false;
        // This scan returns the original string without allocating when nothing needs encoding.
        for (int cur = 0; cur < length; cur++)
        {
            char ch = input[cur];
            if (ch < 32)
            {
                needsEncoding = true;
            }
            else
            {
                switch (ch)
                {
                case '>':
                case '<':
                case '"':
                case '\'':
                case '&':
                        needsEncoding = true;
                        break;
                }
            }
            if (needsEncoding)
            {
                break;
            }
        }
        if (!needsEncoding)
        {
            return input;
        }

        var builder = new StringBuilder();
        for (int cur = 0; cur < length; cur++)
        {
            WriteEncoded(builder, input[cur]);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Encodes a single character to HTML
    /// </summary>
    public static void WriteEncoded(StringBuilder output, char c)
    {
        switch (c)
        {
            case '&':
                {
                    output.Append("&amp;");
                    return;
                }

            case '>':
                {
                    output.Append("&gt;");
                    return;
                }
            case '<':
                {
                    output.Append("&lt;");
                    return;
                }

            case '\"':
                {
                    output.Append("&quot;");
                    return;
                }
            case '\'':
                {
                    output.Append("&#39;");
                    return;
                }
        }
        // Control characters, including tab and newline, become a single space.
        if (c > ' ')
        {
            output.Append(c);
            return;
        }
        output.Append(' ');
    }
}
