using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace RalviRio.Core
{
    /// <summary>
    /// String helpers shared by settings, logging and registry code.
    /// </summary>
    internal static class StringUtil
    {
        /// <summary>
        /// Trims the text; null, empty or white space only gives null.
        /// </summary>
        public static string Normalize(string str)
        {
            if (str == null)
            {
                return null;
            }

            str = str.Trim();
            return str.Length == 0 ? null : str;
        }

        /// <summary>
        /// Parses a normalized decimal number (invariant culture); null when absent or not a number.
        /// </summary>
        public static int? ToInt32(string str)
        {
            int value;
            if (int.TryParse(Normalize(str), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }

            return null;
        }

        /// <summary>
        /// Replaces each '$' with the next argument in turn; "$$" gives a single '$'. Missing
        /// arguments leave the '$' in place, a null argument is written as "null".
        /// </summary>
        public static string DollarFormat(string str, params object[] args)
        {
            if (str == null || args == null)
            {
                return str;
            }

            StringBuilder buf = new StringBuilder(str.Length + 16 * args.Length);
            int argIndex = 0;

            for (int i = 0; i < str.Length; i++)
            {
                char ch = str[i];

                if (ch != '$')
                {
                    buf.Append(ch);
                }
                else if (i + 1 < str.Length && str[i + 1] == '$')
                {
                    buf.Append('$');
                    i++;
                }
                else if (argIndex < args.Length)
                {
                    object arg = args[argIndex++];
                    buf.Append(arg == null ? "null" : Convert.ToString(arg, CultureInfo.InvariantCulture));
                }
                else
                {
                    buf.Append(ch);
                }
            }

            return buf.ToString();
        }

        /// <summary>
        /// Joins the values with the separator; a separator or backslash inside a value is escaped
        /// with a backslash so SafeSplit gives the same values back. With removeEmpty, values that
        /// normalize to null are left out; otherwise a null value is written as empty.
        /// </summary>
        public static string SafeJoin(string[] values, char separator, bool removeEmpty)
        {
            if (values == null)
            {
                return string.Empty;
            }

            StringBuilder buf = new StringBuilder();
            bool first = true;

            foreach (string value in values)
            {
                if (removeEmpty && Normalize(value) == null)
                {
                    continue;
                }

                if (!first)
                {
                    buf.Append(separator);
                }

                first = false;

                foreach (char ch in value ?? string.Empty)
                {
                    if (ch == separator || ch == '\\')
                    {
                        buf.Append('\\');
                    }

                    buf.Append(ch);
                }
            }

            return buf.ToString();
        }

        /// <summary>
        /// Splits a text written by SafeJoin; an empty text gives no values.
        /// </summary>
        public static string[] SafeSplit(string str, char separator)
        {
            if (string.IsNullOrEmpty(str))
            {
                return new string[0];
            }

            List<string> result = new List<string>();
            StringBuilder buf = new StringBuilder();

            for (int i = 0; i < str.Length; i++)
            {
                char ch = str[i];

                if (ch == '\\' && i + 1 < str.Length)
                {
                    buf.Append(str[++i]);
                }
                else if (ch == separator)
                {
                    result.Add(buf.ToString());
                    buf.Length = 0;
                }
                else
                {
                    buf.Append(ch);
                }
            }

            result.Add(buf.ToString());
            return result.ToArray();
        }

        /// <summary>
        /// Turns every line ending (CR LF, lone LF, lone CR) into CR LF.
        /// </summary>
        public static string FixupLineEndings(string str)
        {
            if (str == null)
            {
                return null;
            }

            return str.Replace("\r\n", "\n").Replace('\r', '\n').Replace("\n", "\r\n");
        }

        /// <summary>
        /// Makes a cell text fit a tab separated clipboard row: tabs and line breaks become spaces.
        /// </summary>
        public static string FormatForClipboard(string str)
        {
            if (str == null)
            {
                return string.Empty;
            }

            return str.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ');
        }
    }
}
