/*
 * Holds a URL for a list-command header and writes it between angle brackets. The public
 * constructors validate the text, taking a Uri's AbsoluteUri or a string, while Parse and Clone
 * bypass the check through the private constructor.
 */
namespace Rebex.Mime.Headers
{
    using Rebex.Mime.Util;
    using System;
    using System.Globalization;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;

    [Serializable, ComVisible(false)]
    public class ListCommandUrl : IHeader
    {
        // Methods
        public ListCommandUrl(Uri url)
        {
            if (url == null)
            {
                throw new ArgumentNullException("url");
            }
            // The AbsoluteUri string is what is stored, so ToString, Url and Encode all return
            // that form of the address.
            string absoluteUri = url.AbsoluteUri;
            HeaderUtil.CheckHeaderText(absoluteUri, "url", false);
            this._url = absoluteUri;
        }

        public ListCommandUrl(string url)
            : this(url, true)
        {
        }

        /// <summary>
        /// With check false, even a null url is accepted.
        /// </summary>
        private ListCommandUrl(string url, bool check)
        {
            if (check)
            {
                if (url == null)
                {
                    throw new ArgumentNullException("url");
                }
                HeaderUtil.CheckHeaderText(url, "url", false);
            }
            this._url = url;
        }

        public IHeader Clone()
        {
            return new ListCommandUrl(this._url, false);
        }

        internal static ListCommandUrl Parse(HeaderParser reader)
        {
            reader.SkipCFWS(new char[0]);
            StringBuilder builder = new StringBuilder();
            while (!reader.EOF)
            {
                char ch = reader.ReadChar();
                if (ch == '>')
                {
                    break;
                }
                if (ch != '\t')
                {
                    if (ch == '<')
                    {
                        builder.Length = 0;
                        continue;
                    }
                    if ((ch <= ' ') || (ch == '\x007f'))
                    {
                        builder.AppendFormat(CultureInfo.InvariantCulture, "%{0:X2}", new object[] { (byte)ch });
                        continue;
                    }
                    builder.Append(ch);
                }
            }
            return new ListCommandUrl(builder.ToString(), false);
        }

        public void Encode(TextWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            writer.Write("<" + this._url + ">");
        }

        /// <summary>
        /// Goes through the validating Uri constructor, so converting a null Uri throws
        /// ArgumentNullException.
        /// </summary>
        public static implicit operator ListCommandUrl(Uri url)
        {
            return new ListCommandUrl(url);
        }

        public override string ToString()
        {
            return this._url;
        }

        // Properties
        public string Url
        {
            get
            {
                return this._url;
            }
        }

        // Fields
        private readonly string _url;
    }
}
