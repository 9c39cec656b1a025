/*
 * Writes header values as plain text, quoted strings or MIME encoded words, keeping to a line
 * length when the writer is a HeaderTextWriter that tracks its column. Encode scans a value once
 * to choose the form and plan folds, and hands it to EncodeMime when it can't stay plain.
 * EncodeMime uses the nested Segmenter to cut the encoded bytes into pieces spread over encoded
 * words on folded lines. Any other TextWriter gets output with no length limit.
 */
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
        /// Any "=?" in val sends it straight to MIME encoding, as does a control or non-ASCII
        /// character found in the scan. For structured text, a quote or backslash forces quoting
        /// and counts an escape, and any other non-atom character forces quoting. Breaks inserted
        /// into builder are used only for plain output; quoted and encoded output start again from
        /// the original val.
        /// </summary>
        public static void Encode(TextWriter writer, string val, bool unstructured, bool forceQuoted, int maxLineLength)
        {
            int column;
            HeaderTextWriter headerWriter = writer as HeaderTextWriter;
            if (headerWriter == null)
            {
                maxLineLength = int.MaxValue;
                column = 0;
            }
            else
            {
                column = headerWriter.Column;
            }
            bool needsQuoting = forceQuoted;
            bool needsEncoding = val.IndexOf("=?") >= 0;
            bool foldPending = false;
            if (!needsEncoding)
            {
                StringBuilder builder = new StringBuilder();
                // Index in builder of the last space or tab since the previous break, where a CRLF
                // can be inserted; -1 when there is none.
                int lastWhitespaceIndex = -1;
                int escapeCount = 0;
                for (int i = 0; i < val.Length; i++)
                {
                    char c = val[i];
                    if ((c == ' ') || (c == '\t'))
                    {
                        lastWhitespaceIndex = builder.Length;
                    }
                    else
                    {
                        if ((c < ' ') || (c > '\x007f'))
                        {
                            needsEncoding = true;
                            break;
                        }
                        if (!unstructured)
                        {
                            if ((c == '"') || (c == '\\'))
                            {
                                needsQuoting = true;
                                escapeCount++;
                            }
                            else if (!needsQuoting && !HeaderUtil.IsAtomCharacter(c))
                            {
                                needsQuoting = true;
                            }
                        }
                    }
                    column++;
                    if ((headerWriter != null) && ((column + escapeCount) >= maxLineLength))
                    {
                        // On the first overflow, if the writer can fold, a fold before the whole
                        // value is planned instead. Column drops by the writer's starting column
                        // so it counts only this value's characters, and continue skips the append
                        // below, which is done here.
                        if (!foldPending && headerWriter.CanFold)
                        {
                            lastWhitespaceIndex = -1;
                            column -= headerWriter.Column;
                            foldPending = true;
                            builder.Append(c);
                            continue;
                        }
                        // A later overflow with no whitespace to break at, or in a value that must
                        // be quoted, can't be wrapped, so MIME encoding is used instead.
                        if ((lastWhitespaceIndex == -1) || needsQuoting)
                        {
                            needsEncoding = true;
                            break;
                        }
                        builder.Insert(lastWhitespaceIndex, "\r\n");
                        // Column becomes the length of the text after the new break: builder "ab
                        // cd" with whitespace at 2 grows to 7, giving 7 - 2 - 2 = 3.
                        column = (builder.Length - lastWhitespaceIndex) - 2;
                        lastWhitespaceIndex = -1;
                    }
                    builder.Append(c);
                }
                if (!(needsQuoting || needsEncoding))
                {
                    if (foldPending)
                    {
                        headerWriter.Fold();
                    }
                    val = builder.ToString();
                }
            }
            if (needsEncoding)
            {
                EncodeMime(writer, val, maxLineLength);
            }
            else if (needsQuoting)
            {
                writer.Write(HeaderUtil.QuoteString(val, '"', '"'));
            }
            else
            {
                writer.Write(val);
            }
        }

        /// <summary>
        /// Encodes the value's bytes in the encoding HeaderUtil selects, starting from the writer's
        /// default. It picks base64 ("B") only when that is strictly shorter than quoted-printable
        /// for the whole value, otherwise "Q". A plain TextWriter gets a single encoded word with
        /// no length limit.
        /// </summary>
        public static void EncodeMime(TextWriter writer, string val, int maxLineLength)
        {
            HeaderTextWriter headerWriter = writer as HeaderTextWriter;
            Encoding defaultEncoding = (headerWriter != null) ? headerWriter.DefaultEncoding : null;
            byte[] buffer;
            defaultEncoding = HeaderUtil.SelectEncoding(defaultEncoding, null, val, out buffer);
            string webName = defaultEncoding.WebName.ToLower(CultureInfo.InvariantCulture);
            string base64Text = Convert.ToBase64String(buffer, 0, buffer.Length);
            string quotedPrintableText = HeaderUtil.QuotedPrintableEncode(buffer, 0, buffer.Length);
            string encodingLetter;
            string encodedText;
            bool quoted;
            if (base64Text.Length < quotedPrintableText.Length)
            {
                encodingLetter = "B";
                encodedText = base64Text;
                quoted = false;
            }
            else
            {
                encodingLetter = "Q";
                encodedText = quotedPrintableText;
                quoted = true;
            }
            if (headerWriter == null)
            {
                writer.Write("=?");
                writer.Write(webName);
                writer.Write("?");
                writer.Write(encodingLetter);
                writer.Write("?");
                writer.Write(encodedText);
                writer.Write("?=");
            }
            else
            {
                // The limit is capped at 0x60, and the room for encoded text subtracts 8 plus the
                // charset name and letter. For example, "utf-8" with "B" under a limit of 0x100
                // gives 96 - 14 = 82, which Segmenter caps further at 0x4c.
                maxLineLength = Math.Min(0x60, maxLineLength);
                int segmentLength = maxLineLength - ((8 + webName.Length) + encodingLetter.Length);
                Segmenter segmenter = new Segmenter(val, defaultEncoding, quoted, segmentLength);
                bool wordOpen = false;
                string nextPart = segmenter.GetNextPart();
                // An empty first part means the first character's bytes alone exceed the segment
                // size, so the line is folded before the stashed part is fetched.
                if (nextPart.Length == 0)
                {
                    headerWriter.ForceFold('\t');
                    nextPart = segmenter.GetNextPart();
                }
                while (nextPart != null)
                {
                    // An empty part marks a segment boundary: an open word is closed with "?=" and
                    // a space, so the next part starts a new encoded word.
                    if (nextPart.Length == 0)
                    {
                        nextPart = segmenter.GetNextPart();
                        if (wordOpen)
                        {
                            writer.Write("?=");
                            writer.Write(' ');
                            wordOpen = false;
                        }
                        continue;
                    }
                    // An open word is closed and the line folded once the column reaches the
                    // limit. Otherwise a new word starts on a fresh line when the column is at or
                    // past segmentLength minus the part's length.
                    if (wordOpen)
                    {
                        if (headerWriter.Column >= maxLineLength)
                        {
                            writer.Write("?=");
                            wordOpen = false;
                            headerWriter.ForceFold('\t');
                        }
                    }
                    else if (headerWriter.Column >= (segmentLength - nextPart.Length))
                    {
                        headerWriter.ForceFold('\t');
                    }
                    if (!wordOpen)
                    {
                        writer.Write("=?");
                        writer.Write(webName);
                        writer.Write("?");
                        writer.Write(encodingLetter);
                        writer.Write("?");
                        wordOpen = true;
                        writer.Write(nextPart);
                        nextPart = segmenter.GetNextPart();
                    }
                    else
                    {
                        writer.Write(nextPart);
                        nextPart = segmenter.GetNextPart();
                    }
                }
                if (wordOpen)
                {
                    writer.Write("?=");
                }
            }
        }

        /// <summary>
        /// Unfolds text: a newline followed by a tab or space becomes one tab, any other newline is
        /// removed and carriage returns stay, so "a\r\n b" becomes "a\r\tb".
        /// </summary>
        public static string Nice(string value)
        {
            return value.Replace("\n\t", "\t").Replace("\n ", "\t").Replace("\n", "");
        }

        /// <summary>
        /// A HeaderTextWriter receives both a space and a tab through its own WriteFoldingSpace,
        /// while other writers get a single space.
        /// </summary>
        public static void WriteFoldingSpace(TextWriter writer)
        {
            HeaderTextWriter headerWriter = writer as HeaderTextWriter;
            if (headerWriter == null)
            {
                writer.Write(' ');
            }
            else
            {
                headerWriter.WriteFoldingSpace(' ', '\t');
            }
        }

        /// <summary>
        /// Treats each tab in data as a break point: empty pieces are dropped, and each non-empty
        /// piece after the first is preceded by CRLF and tab, or by a space for a plain writer.
        /// "a\t\tb" becomes "a\r\n\tb", and a leading tab still writes a separator before the first
        /// text.
        /// </summary>
        public static void WriteUnparsed(TextWriter writer, string data, int maxLineLength)
        {
            HeaderTextWriter headerWriter = writer as HeaderTextWriter;
            if (headerWriter == null)
            {
                maxLineLength = int.MaxValue;
            }
            else
            {
                int column = headerWriter.Column;
            }
            string[] strArray = data.Split(new char[] { '\t' });
            for (int i = 0; i < strArray.Length; i++)
            {
                string str = strArray[i];
                if (str.Length != 0)
                {
                    if (i > 0)
                    {
                        if (headerWriter == null)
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
                // Pieces hold at most min(maxLen, 0x4c) bytes before a break, and the buffer is
                // twice that or four more, leaving room for the last character's bytes past the
                // limit.
                this._maxLen = Math.Min(maxLen, 0x4c);
                this._buffer = new byte[Math.Max((int)(this._maxLen * 2), (int)(this._maxLen + 4))];
            }

            /// <summary>
            /// Returns a stashed part first, then null once all characters are used. In quoted mode
            /// each call encodes one character. In base64 mode bytes gather until their count is a
            /// multiple of 3 or input ends, so each piece lacks padding except the last and pieces
            /// join in one word. If the bytes exceed the limit, the base64 is stashed and an empty
            /// string is returned to signal a word break.
            /// </summary>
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
                    int num = this._encoder.GetBytes(this._value, this._position, 1, this._buffer, index, this._position < (this._value.Length - 1));
                    // When one character yields either of these two three-byte results and another
                    // character follows, it is re-encoded together with the next one and both are
                    // consumed.
                    if (((num == 3) && ((this._position + 1) < this._value.Length)) && ((((this._buffer[index] == 0xef) && (this._buffer[index + 1] == 0xbf)) && (this._buffer[index + 2] == 0xbd)) || (((this._buffer[index] == 0xed) && (this._buffer[index + 1] == 160)) && (this._buffer[index + 2] == 0xbd))))
                    {
                        num = this._encoder.GetBytes(this._value, this._position, 2, this._buffer, index, this._position < (this._value.Length - 1));
                        this._position++;
                    }
                    this._position++;
                    index += num;
                    if (num > 0)
                    {
                        if (this._quoted)
                        {
                            return HeaderUtil.QuotedPrintableEncode(this._buffer, 0, index);
                        }
                        if (index > this._maxLen)
                        {
                            this._next = Convert.ToBase64String(this._buffer, 0, index);
                            return "";
                        }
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
