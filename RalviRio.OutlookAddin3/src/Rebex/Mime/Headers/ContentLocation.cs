/*
 * Represents a header value holding a location string, built either by a validating public
 * constructor or by Parse, which normalizes raw header text. Parse and Clone use the private
 * constructor with validation off. Encode hands the stored string to HeaderEncoder as unstructured
 * text.
 */
namespace Rebex.Mime.Headers
{
    using Rebex.Mime.Util;
    using System;
    using System.Globalization;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;

    [ComVisible(false), Serializable]
    public class ContentLocation : IHeader
    {
        // Methods
        public ContentLocation(string location)
            : this(location, true)
        {
        }

        /// <summary>
        /// When checkUrl is false, only the null check runs and the header-text check is skipped.
        /// </summary>
        private ContentLocation(string location, bool checkUrl)
        {
            if (location == null)
            {
                throw new ArgumentNullException("location");
            }
            if (checkUrl)
            {
                HeaderUtil.CheckHeaderText(location, "location", false);
            }
            this._loc = location;
        }

        public IHeader Clone()
        {
            return new ContentLocation(this._loc, false);
        }

        /// <summary>
        /// Equality and hashing both rest on the stored string alone, compared case-sensitively, so
        /// two instances built from the same text are equal and hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            ContentLocation location = obj as ContentLocation;
            if (location == null)
            {
                return false;
            }
            return this._loc.Equals(location._loc);
        }

        public override int GetHashCode()
        {
            return this._loc.GetHashCode();
        }

        /// <summary>
        /// Reads to the end of input or to the first '(', dropping tabs, then decodes MIME encoded
        /// words. One pair of enclosing quotes or angle brackets is removed only when the text is
        /// longer than two characters, so "&lt;&gt;" stays as is. Space, control characters and DEL
        /// then become %XX escapes, so after decoding, "&lt;a b&gt;" yields "a%20b".
        /// </summary>
        internal static IHeader Parse(HeaderParser reader)
        {
            StringBuilder value = new StringBuilder();
            reader.SkipCFWS(new char[0]);
            while (!reader.EOF)
            {
                char ch = reader.ReadChar();
                if (ch == '(')
                {
                    break;
                }
                if (ch != '\t')
                {
                    value.Append(ch);
                }
            }
            string str = value.ToString();
            str = HeaderUtil.DecodeMimeHeader(str);
            if (str.Length > 2)
            {
                char ch2 = str[0];
                char ch3 = str[str.Length - 1];
                if (((ch2 == '"') && (ch3 == '"')) || ((ch2 == '<') && (ch3 == '>')))
                {
                    str = str.Substring(1, str.Length - 2);
                }
            }
            value = new StringBuilder();
            int length = str.Length;
            for (int i = 0; i < length; i++)
            {
                char ch4 = str[i];
                if ((ch4 <= ' ') || (ch4 == '\x007f'))
                {
                    value.AppendFormat(CultureInfo.InvariantCulture, "%{0:X2}", new object[] { (byte) ch4 });
                }
                else
                {
                    value.Append(str[i]);
                }
            }
            return new ContentLocation(value.ToString(), false);
        }

        public void Encode(TextWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            // Written as unstructured text with forceQuoted off and a 0x100 column limit, so
            // quoting is never chosen and only folding or MIME encoding can change the output.
            HeaderEncoder.Encode(writer, this._loc, true, false, 0x100);
        }

        public override string ToString()
        {
            return this._loc;
        }

        // Properties
        public string Location
        {
            get
            {
                return this._loc;
            }
        }

        // Fields
        private readonly string _loc;
    }
}
