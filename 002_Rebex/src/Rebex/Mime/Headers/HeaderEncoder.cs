namespace Rebex.Mime.Headers
{
    using Rebex;
    using Rebex.Mime.Util;
    using System;
    using System.Globalization;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Text;

    internal abstract class HeaderEncoder
    {
        protected HeaderEncoder()
        {
        }

        /// <summary>
        /// Writes the value as plain text, as a quoted string, or as encoded words. Without a
        /// HeaderTextWriter the column is unknown, so the line limit is lifted and no folding
        /// happens.
        /// </summary>
        public static void Encode(TextWriter writer, string val, bool unstructured, bool forceQuoted, int maxLineLength)
        {
            int column;
            HeaderTextWriter writer2 = writer as HeaderTextWriter;
            if (writer2 == null)
            {
                maxLineLength = 0x7fffffff;
                column = 0;
            }
            else
            {
                column = writer2.Column;
            }
            bool flag = forceQuoted;
            // A value that already contains "=?" is always encoded, so it cannot be read back as
            // an encoded word.
            bool flag2 = val.IndexOf("=?") >= 0;
            bool flag3 = false;
            if (!flag2)
            {
                StringBuilder builder = new StringBuilder();
                int num2 = -1;
                int num3 = 0;
                for (int i = 0; i < val.Length; i++)
                {
                    char c = val[i];
                    // Remembers the builder position of the last space or tab as the point to
                    // break the line.
                    if ((c == ' ') || (c == '\t'))
                    {
                        num2 = builder.Length;
                    }
                    else
                    {
                        // Control characters and anything above DEL cannot go out as plain header
                        // text, so they force encoded-word output.
                        if ((c < ' ') || (c > '\x007f'))
                        {
                            flag2 = true;
                            break;
                        }
                        if (!unstructured)
                        {
                            // In structured mode these two characters make quoting necessary. The
                            // count adds one column per character for the backslash it gains when
                            // quoted.
                            if ((c == '"') || (c == '\\'))
                            {
                                flag = true;
                                num3++;
                            }
                            else if (!flag && !HeaderUtil.IsAtomCharacter(c))
                            {
                                flag = true;
                            }
                        }
                    }
                    column++;
                    if ((writer2 != null) && ((column + num3) >= maxLineLength))
                    {
                        // The first time the limit is hit, the writer's own fold is tried once.
                        // The column is rebased onto the continuation line, and the fold is
                        // applied only if the value is finally written plain.
                        if (!flag3 && writer2.CanFold)
                        {
                            num2 = -1;
                            column -= writer2.Column;
                            flag3 = true;
                            builder.Append(c);
                            continue;
                        }
                        // With no whitespace to break at, or when quoting is required, folding is
                        // not attempted and the value is encoded instead.
                        if ((num2 == -1) || flag)
                        {
                            flag2 = true;
                            break;
                        }
                        // Breaks before the last whitespace. For example, "abc def" with the break
                        // at 3 becomes "abc\r\n def", and the column restarts at 4 for " def".
                        builder.Insert(num2, "\r\n");
                        column = (builder.Length - num2) - 2;
                        num2 = -1;
                    }
                    builder.Append(c);
                }
                // The folded text is used only on the plain path. Quoting uses the original
                // unfolded value.
                if (!(flag || flag2))
                {
                    if (flag3)
                    {
                        writer2.Fold();
                    }
                    val = builder.ToString();
                }
            }
            if (flag2)
            {
                EncodeMime(writer, val, maxLineLength);
            }
            else if (flag)
            {
                writer.Write(HeaderUtil.QuoteString(val, '"', '"'));
            }
            else
            {
                writer.Write(val);
            }
        }

        /// <summary>
        /// Encodes the whole value once as B and once as Q, and keeps whichever is shorter.
        /// </summary>
        public static void EncodeMime(TextWriter writer, string val, int maxLineLength)
        {
            HeaderTextWriter writer2 = writer as HeaderTextWriter;
            Encoding defaultEncoding = (writer2 != null) ? writer2.DefaultEncoding : null;
            byte[] buffer;
            defaultEncoding = HeaderUtil.SelectEncoding(defaultEncoding, null, val, out buffer);
            string webName = defaultEncoding.WebName.ToLower(CultureInfo.InvariantCulture);
            string str2 = Convert.ToBase64String(buffer, 0, buffer.Length);
            string str3 = HeaderUtil.QuotedPrintableEncode(buffer, 0, buffer.Length);
            string str4;
            string str5;
            bool quoted;
            if (str2.Length < str3.Length)
            {
                str4 = "B";
                str5 = str2;
                quoted = false;
            }
            else
            {
                str4 = "Q";
                str5 = str3;
                quoted = true;
            }
            if (writer2 == null)
            {
                writer.Write("=?");
                writer.Write(webName);
                writer.Write("?");
                writer.Write(str4);
                writer.Write("?");
                writer.Write(str5);
                writer.Write("?=");
            }
            else
            {
                // Lines are capped at 96 columns. The allowance leaves room for the delimiters,
                // charset and letter: for "utf-8" and B it is 96 - (8 + 5 + 1) = 82.
                maxLineLength = Math.Min(0x60, maxLineLength);
                int num = maxLineLength - ((8 + webName.Length) + str4.Length);
                Segmenter segmenter = new Segmenter(val, defaultEncoding, quoted, num);
                bool flag2 = false;
                string nextPart = segmenter.GetNextPart();
                // An empty first part means the first character alone exceeds the segment size, so
                // the line is folded before anything is written.
                if (nextPart.Length == 0)
                {
                    writer2.ForceFold('\t');
                    nextPart = segmenter.GetNextPart();
                }
                while (nextPart != null)
                {
                    // An empty part means the next part must start its own encoded word, so any
                    // open word is closed and followed by a space.
                    if (nextPart.Length == 0)
                    {
                        nextPart = segmenter.GetNextPart();
                        if (flag2)
                        {
                            writer.Write("?=");
                            writer.Write(' ');
                            flag2 = false;
                        }
                        continue;
                    }
                    if (flag2)
                    {
                        // Parts keep being appended to the open word until the limit is reached.
                        // Then the word is closed and the line folded, and a new word opens below.
                        if (writer2.Column >= maxLineLength)
                        {
                            writer.Write("?=");
                            flag2 = false;
                            writer2.ForceFold('\t');
                        }
                    }
                    else if (writer2.Column >= (num - nextPart.Length))
                    {
                        writer2.ForceFold('\t');
                    }
                    if (!flag2)
                    {
                        writer.Write("=?");
                        writer.Write(webName);
                        writer.Write("?");
                        writer.Write(str4);
                        writer.Write("?");
                        flag2 = true;
                        writer.Write(nextPart);
                        nextPart = segmenter.GetNextPart();
                    }
                    else
                    {
                        writer.Write(nextPart);
                        nextPart = segmenter.GetNextPart();
                    }
                }
                if (flag2)
                {
                    writer.Write("?=");
                }
            }
        }

        /// <summary>
        /// Collapses fold breaks into a single tab and drops any other LF. CR characters are left
        /// untouched.
        /// </summary>
        public static string Nice(string value)
        {
            return value.Replace("\n\t", "\t").Replace("\n ", "\t").Replace("\n", "");
        }

        public static void WriteFoldingSpace(TextWriter writer)
        {
            HeaderTextWriter writer2 = writer as HeaderTextWriter;
            if (writer2 == null)
            {
                writer.Write(' ');
            }
            else
            {
                writer2.WriteFoldingSpace(' ', '\t');
            }
        }

        public static void WriteUnparsed(TextWriter writer, string data, int maxLineLength)
        {
            HeaderTextWriter writer2 = writer as HeaderTextWriter;
            if (writer2 == null)
            {
                maxLineLength = 0x7fffffff;
            }
            else
            {
                int column = writer2.Column;
            }
            // Tabs mark fold points and empty pieces are skipped. Each fold becomes CRLF plus tab
            // with a HeaderTextWriter, or a single space without one.
            string[] strArray = data.Split(new char[] { '\t' });
            for (int i = 0; i < strArray.Length; i++)
            {
                string str = strArray[i];
                if (str.Length != 0)
                {
                    if (i > 0)
                    {
                        if (writer2 == null)
                        {
                            writer.Write(' ');
                        }
                        else
                        {
                            writer.Write("\r\n\t");
                        }
                    }
                    writer.Write(str);
                }
            }
        }

        // Nested Types
        private class Segmenter
        {
            // Methods
            public Segmenter(string value, Encoding encoding, bool quoted, int maxLen)
            {
                this._value = value.ToCharArray();
                this._encoder = encoding.GetEncoder();
                this._quoted = quoted;
                this._position = 0;
                // Segments never exceed 76 bytes. The buffer holds that much plus one more
                // character's bytes, up to 4.
                this._maxLen = Math.Min(maxLen, 0x4c);
                this._buffer = new byte[Math.Max((int)(this._maxLen * 2), (int)(this._maxLen + 4))];
            }

            public string GetNextPart()
            {
                if (this._next != null)
                {
                    string next = this._next;
                    this._next = null;
                    return next;
                }
                if (this._position == this._value.Length)
                {
                    return null;
                }
                int index = 0;
                while (true)
                {
                    // Characters are encoded one at a time so each part ends on a character
                    // boundary. A result of 0 bytes means the encoder is holding the character,
                    // and the loop goes on.
                    int num = this._encoder.GetBytes(this._value, this._position, 1, this._buffer, index, this._position < (this._value.Length - 1));
                    // If one character yields either of these 3-byte sequences and another
                    // character follows, the two are re-encoded together and both are consumed.
                    if (((num == 3) && ((this._position + 1) < this._value.Length)) && ((((this._buffer[index] == 0xef) && (this._buffer[index + 1] == 0xbf)) && (this._buffer[index + 2] == 0xbd)) || (((this._buffer[index] == 0xed) && (this._buffer[index + 1] == 160)) && (this._buffer[index + 2] == 0xbd))))
                    {
                        num = this._encoder.GetBytes(this._value, this._position, 2, this._buffer, index, this._position < (this._value.Length - 1));
                        this._position++;
                    }
                    this._position++;
                    index += num;
                    if (num > 0)
                    {
                        // In Q mode every part is a single character, which lets the caller wrap
                        // at any column.
                        if (this._quoted)
                        {
                            return HeaderUtil.QuotedPrintableEncode(this._buffer, 0, index);
                        }
                        // Once the bytes exceed the limit, "" is returned now and the Base64 is
                        // held for the next call, so the caller opens a new word for it.
                        if (index > this._maxLen)
                        {
                            this._next = Convert.ToBase64String(this._buffer, 0, index);
                            return "";
                        }
                        // Parts end on a multiple of 3 bytes, so the Base64 has no padding and
                        // consecutive parts join into one valid encoded word.
                        if (((index % 3) == 0) || (this._position == this._value.Length))
                        {
                            break;
                        }
                    }
                }
                return Convert.ToBase64String(this._buffer, 0, index);
            }

            // Fields
            private readonly byte[] _buffer;
            private readonly Encoder _encoder;
            private int _maxLen;
            private string _next;
            private int _position;
            private readonly bool _quoted;
            private readonly char[] _value;
        }
    }
}
