/*
 * Parses, stores, inspects and rewrites MIME messages held as a tree of MimeEntity2 nodes.
 * MimeParserFactory rewinds a stream and hands it to MimeEntityParser, which returns the root
 * node. Each node keeps its header block as text, an optional in-memory body, storage identifiers
 * and its child nodes. Header fields are read lazily through two parsed views of the same header
 * text, both dropped whenever HeaderString is set, and address lists are cached per field name.
 * Nodes serialize to and from a recursive binary layout, and MimeWriter turns a tree back into
 * MIME text, re-encoding stored-decoded bodies with codecs chosen by TransferEncoderFactory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mime;
using System.Text;

using RalviRio.Common.Mime;
using RalviRio.Core;

#region MimeParserFactory

internal sealed class MimeParserFactory
{
    public MimeEntity2 Parse(Stream mimeStream, bool forStorage)
    {
        // The stream must be seekable. Parsing always starts from the first byte, even if the
        // caller has already read part of the stream.
        mimeStream.Seek(0, SeekOrigin.Begin);
        return MimeEntityParser.Parse(new ByteSource(mimeStream), forStorage);
    }
}

#endregion

#region MimeEntity2 and Friends

/// <summary>
/// One node of a MIME tree. It owns its body stream and its children, and Dispose releases both
/// recursively. CompareTo orders sibling nodes by __Position.
/// </summary>
internal sealed class MimeEntity2 : IDisposable, IComparable<MimeEntity2>
{
    private long? mimeEntityID;
    private string headerString;
    private long? contentContainer;
    private int? contentEntry;
    private bool contentIsDecoded;
    private string contentHash;
    /// <summary>
    /// Created in the parameterless constructor, which every other constructor chains to, so it is
    /// never null.
    /// </summary>
    private readonly MimeEntityList childEntities;
    private MimeEntityErrors errors;
    /// <summary>
    /// Body bytes as stored, either still transfer-encoded or already decoded according to
    /// contentIsDecoded. Serialize and Dispose both act on it.
    /// </summary>
    private MSMemoryStream data;

    /// <summary>
    /// The fields marked NonSerialized are not written by Serialize either, so position, the header
    /// storage identifiers and the header hash are lost on a round trip.
    /// </summary>
    [NonSerialized]
    private int? position;
    [NonSerialized]
    private long? headerContainer;
    [NonSerialized]
    private int? headerEntry;
    [NonSerialized]
    private string headerHash;
    /// <summary>
    /// Lazily built Rebex view of headerString, rebuilt after the HeaderString setter clears it.
    /// </summary>
    [NonSerialized]
    private Rebex.Mime.MimeEntity headerRX;
    [NonSerialized]
    private Header headerMS;
    [NonSerialized]
    private Dictionary<string /*field-name*/, object> headerFields = new System.Collections.Generic.Dictionary<string /*field-name*/, object>();

    #region Constructor, Serialization

    public MimeEntity2()
    {
        this.childEntities = new MimeEntityList();
    }

    /// <summary>
    /// Reads one serialized entity, including its children, from the stream's current position. The
    /// BinaryReader is not disposed, so the stream stays open for the caller.
    /// </summary>
    public MimeEntity2(Stream stream)
        : this()
    {
        this.DeserializeInternal(new BinaryReader(stream));
    }

    public MimeEntity2(BinaryReader reader)
        : this()
    {
        this.DeserializeInternal(reader);
    }

    /// <summary>
    /// Reads from a byte array that must start with the "MIME5" signature written by Serialize.
    /// </summary>
    public MimeEntity2(byte[] data)
        : this()
    {
        this.DeserializeInternal(new BinaryReader(new MemoryStream(data)));
    }

    /// <summary>
    /// Releases this node's body, then disposes every child in turn. The child list itself is left
    /// in place.
    /// </summary>
    public void Dispose()
    {
        DisposeHelper.DisposeAndNull(ref this.data);
        foreach (MimeEntity2 child in this.childEntities)
        {
            child.Dispose();
        }
    }

    public long? MimeEntityID
    {
        get { return this.mimeEntityID; }
        set { this.mimeEntityID = value; }
    }

    /// <summary>
    /// Sort key used only by CompareTo. It is not serialized.
    /// </summary>
    public int? __Position
    {
        get { return this.position; }
        set { this.position = value; }
    }

    public long? ContentContainer
    {
        get { return this.contentContainer; }
        set { this.contentContainer = value; }
    }

    public int? ContentEntry
    {
        get { return this.contentEntry; }
        set { this.contentEntry = value; }
    }

    public bool ContentIsDecoded
    {
        get { return this.contentIsDecoded; }
        set { this.contentIsDecoded = value; }
    }

    public string ContentHash
    {
        get { return this.contentHash; }
        set { this.contentHash = value; }
    }

    public long? HeaderContainer
    {
        get { return this.headerContainer; }
        set { this.headerContainer = value; }
    }

    public int? HeaderEntry
    {
        get { return this.headerEntry; }
        set { this.headerEntry = value; }
    }

    public string HeaderHash
    {
        get { return this.headerHash; }
        set { this.headerHash = value; }
    }

    public MSMemoryStream Data
    {
        get { return this.data; }
        set { this.data = value; }
    }

    public MimeEntityErrors Errors
    {
        get { return this.errors; }
        set { this.errors = value; }
    }

    public MimeEntityList ChildEntities
    {
        get { return this.childEntities; }
    }
    #endregion
    #region Header Parsing

    /// <summary>
    /// Fallback text encoding (code page 1252) that DataText uses when the charset is missing or
    /// cannot be resolved.
    /// </summary>
    private Encoding GetEncoding()
    {
        return Encoding.GetEncoding(1252);
    }

    /// <summary>
    /// Builds the Rebex header object on first use. Each header line is trimmed, and blank lines
    /// are skipped, since a blank line would end the header block early. A line that started with
    /// whitespace gets one leading space so that it stays a folded continuation. For example,
    /// "Subject: a" followed by "\t  b" is written as "Subject: a" and " b". The options value is
    /// passed to Rebex unchanged.
    /// </summary>
    private Rebex.Mime.MimeEntity HeaderRX
    {
        get
        {

            if (this.headerRX == null)
            {
                MimeEntity2 temp = this;
                using (MSMemoryStream ms = new MSMemoryStream())
                {
                    StreamWriter tempSW = new StreamWriter(ms, ArchiveConstants.Encoding);
                    StringReader sr = new StringReader(this.headerString ?? String.Empty);
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (line.Length > 0)
                        {
                            bool firstcharWhitespace = Char.IsWhiteSpace(line[0]);
                            line = line.Trim();
                            if (line.Length > 0)
                            {
                                if (firstcharWhitespace)
                                {
                                    tempSW.Write(' ');
                                }
                                tempSW.WriteLine(line);
                            }
                        }
                    }
                    tempSW.Flush();

                    temp.headerRX = new Rebex.Mime.MimeEntity();
                    temp.headerRX.Options = (Rebex.Mime.MimeOptions)28970;
                    // The writer leaves the stream at its end, so the stream is rewound before
                    // Rebex loads it.
                    ms.Seek(0, SeekOrigin.Begin);
                    temp.headerRX.Load(ms);
                }

            }
            return this.headerRX;
        }
    }


    /// <summary>
    /// Gets header fields
    /// </summary>
    private Header HeaderMS
    {
        get
        {
            if (this.headerMS == null)
            {
                this.headerMS = Header.Parse(this.headerString ?? String.Empty);
            }
            return this.headerMS;
        }
    }

    /// <summary>
    /// Header sections (collection of fields) in same order as in input stream
    /// </summary>
    public string HeaderString
    {
        get
        {
            return this.headerString;
        }
        // Stores the header with blank lines removed and every line ended by CRLF. For example,
        // "A: 1\n\nB: 2" becomes "A: 1\r\nB: 2\r\n". StringReader rejects a null value. Clearing
        // all three caches afterwards makes later reads re-parse the new text.
        set
        {
            StringWriter writer = new StringWriter();
            writer.NewLine = "\r\n";
            StringReader reader = new StringReader(value);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Length > 0)
                {
                    writer.WriteLine(line);
                }
            }
            this.headerString = writer.ToString();
            this.headerRX = null;

            this.headerMS = null;
            this.headerFields.Clear();
        }
    }
    #endregion
    #region Serialisation/Deserialization

    /// <summary>
    /// Returns the same bytes that Serialize(Stream) would write, starting at offset 0 of a fresh
    /// buffer.
    /// </summary>
    public byte[] Serialize()
    {
        MemoryStream ms = new MemoryStream();
        this.Serialize(ms);
        return ms.ToArray();
    }

    public void Serialize(Stream stream)
    {
        this.Serialize(new BinaryWriter(stream));
    }

    /// <summary>
    /// Layout: the "MIME5" signature, an optional id (a flag, then an Int64), the header string, an
    /// optional content container (a flag, then an Int64), an optional content entry (a flag, then
    /// an Int32), the decoded flag, the hash string, the errors value as an Int32, an optional body
    /// (a flag, an Int64 length, then the raw bytes), the child count, and then each child in this
    /// same layout. DeserializeInternal must read the fields in exactly this order.
    /// </summary>
    public void Serialize(BinaryWriter writer)
    {
        BinaryStreamHelper.WriteSignature(writer, "MIME5");

        writer.Write(this.mimeEntityID.HasValue);
        if (this.mimeEntityID.HasValue)
        {
            writer.Write(this.mimeEntityID.Value);
        }

        BinaryStreamHelper.WriteString(writer, this.headerString);

        if (this.contentContainer.HasValue)
        {
            writer.Write(true);
            writer.Write(this.contentContainer.Value);
        }
        else
        {
            writer.Write(false);
        }

        if (this.contentEntry.HasValue)
        {
            writer.Write(true);
            writer.Write(this.contentEntry.Value);
        }
        else
        {
            writer.Write(false);
        }

        writer.Write(this.contentIsDecoded);
        BinaryStreamHelper.WriteString(writer, this.contentHash);
        writer.Write((int)this.errors);

        if (this.data != null)
        {
            writer.Write(true);
            writer.Write(this.data.Length);
            // The body is rewound so that all of it is copied, and it is left positioned at its
            // end afterwards. Its length is written as a long, matching the ReadInt64 on the read
            // side.
            this.data.Seek(0, SeekOrigin.Begin);
            StreamUtil.CopyToEnd(this.data, writer.BaseStream);
        }
        else
        {
            writer.Write(false);
        }

        writer.Write(this.childEntities.Count);
        foreach (MimeEntity2 child in this.childEntities)
        {
            child.Serialize(writer);
        }
    }

    #endregion
    #region DeserializeInternal

    /// <summary>
    /// Mirror of Serialize(BinaryWriter). A wrong signature stops the read before any field is set.
    /// </summary>
    private void DeserializeInternal(BinaryReader reader)
    {
        BinaryStreamHelper.RequireSignature(reader, "MIME5");

        this.mimeEntityID = null;
        if (reader.ReadBoolean())
        {
            this.mimeEntityID = reader.ReadInt64();
        }

        // Goes through the property setter so that blank lines are dropped and the header caches
        // are reset.
        this.HeaderString = BinaryStreamHelper.ReadString(reader);

        if (reader.ReadBoolean())
        {
            this.contentContainer = reader.ReadInt64();
        }
        if (reader.ReadBoolean())
        {
            this.contentEntry = reader.ReadInt32();
        }

        this.contentIsDecoded = reader.ReadBoolean();
        this.contentHash = BinaryStreamHelper.ReadString(reader);
        this.errors = (MimeEntityErrors)reader.ReadInt32();

        if (reader.ReadBoolean())
        {
            long dataLength = reader.ReadInt64();
            MSMemoryStream ms = new MSMemoryStream();
            // Copies exactly dataLength bytes, which leaves the reader at the child count that
            // follows.
            StreamUtil.Copy(reader.BaseStream, ms, dataLength);
            this.data = ms;
        }

        {
            int childCount = reader.ReadInt32();
            for (int i = 0; i < childCount; i++)
            {
                // Each child constructor consumes that child's whole subtree from the shared
                // reader, so the next loop pass starts at the next sibling.
                MimeEntity2 child = new MimeEntity2(reader);
                this.childEntities.Add(child);
            }
        }
    }

    /// <summary>
    /// Unlike the constructors, this disposes a partly read entity, including any body and children
    /// already loaded, before rethrowing the error.
    /// </summary>
    public static MimeEntity2 Deserialize(BinaryReader reader)
    {
        MimeEntity2 me = new MimeEntity2();
        try
        {
            me.DeserializeInternal(reader);
            return me;
        }
        catch
        {
            DisposeHelper.DisposeAndNull(ref me);
            throw;
        }
    }

    #endregion
    #region Dump

    /// <summary>
    /// Produces a human-readable, indented listing of the whole tree.
    /// </summary>
    public string Dump()
    {
        StringBuilder builder = new StringBuilder();
        this.Dump(builder, 0);
        return builder.ToString();
    }

    private void Dump(StringBuilder sb, int indent)
    {
        // Dumping requires a header string. An entity with no header throws instead of printing an
        // empty block.
        if (this.headerString == null)
        {
            throw new InvalidOperationException();
        }

        string tabs = String.Empty;
        for (int i = 0; i < indent; i++)
        {
            tabs += "\t";
        }
        sb.AppendLine(tabs + "-- MIME Entity --");
        if (this.mimeEntityID.HasValue)
        {
            sb.AppendLine(tabs + "$ ID:            " + this.mimeEntityID.Value.ToString());
        }
        sb.AppendLine(tabs + "$ Decoded:       " + this.contentIsDecoded.ToString());
        sb.AppendLine(tabs + "$ SHA1 Hash:     " + this.contentHash);
        sb.AppendLine(tabs + "$ Retr Errors:   " + this.errors.ToString());

        using (StringReader sr = new StringReader(this.headerString))
        {
            string line = sr.ReadLine();
            while (line != null)
            {
                // Tabs inside header lines are replaced with four spaces so they cannot be
                // confused with the nesting tabs added in front.
                line = line.Replace("\t", "    ");
                sb.AppendLine(tabs + line);
                line = sr.ReadLine();
            }
        }

        sb.AppendLine();
        foreach (MimeEntity2 child in this.childEntities)
        {
            child.Dump(sb, indent + 1);
        }
    }
    #endregion
    #region Retrieving (existing) header fields

    /// <summary>
    /// Every header property getter catches all exceptions, logs them here, and returns a neutral
    /// default instead of throwing.
    /// </summary>
    static void LogPropGetEx(string property, Exception ex)
    {
        DebugLog.Exception("MimeEntity: Error while reading property " + property, ex);
    }

    /// <summary>
    /// Tries X-OriginalArrivalTime first, then Date, then each Received header in header order. The
    /// first value that SafeParseInetDate accepts wins. Returns null when nothing parses or when an
    /// error occurs.
    /// </summary>
    public DateTime? SupposedDate
    {
        get
        {
            try
            {
                DateTime? temp;
                string raw = StringUtil.Normalize(this.HeaderRX.Headers.GetRaw("X-OriginalArrivalTime"));
                if (raw != null)
                {
                    temp = DateTimeConverter.SafeParseInetDate(raw);
                    if (temp.HasValue)
                    {
                        return temp;
                    }
                }

                raw = StringUtil.Normalize(this.HeaderRX.Headers.GetRaw("Date"));
                if (raw != null)
                {
                    temp = DateTimeConverter.SafeParseInetDate(raw);
                    if (temp.HasValue)
                    {
                        return temp;
                    }
                }

                foreach (Rebex.Mime.MimeHeader h in this.HeaderRX.Headers)
                {
                    if (String.Compare(h.Name, "Received", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        raw = StringUtil.Normalize(h.Raw);
                        if (raw != null)
                        {
                            temp = DateTimeConverter.SafeParseInetDate(raw);
                            if (temp.HasValue)
                            {
                                return temp;
                            }
                        }
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                LogPropGetEx("SupposedDate", ex);
                return null;
            }
        }
    }

    /// <summary>
    /// Reads the raw field through HeaderMS. Sender is parsed as a single address and every other
    /// field as a list. A missing field gives an empty list. When useCache is set, the same list
    /// instance is stored and returned on later calls, so changes made to it by a caller are seen
    /// by later reads.
    /// </summary>
    private MimePartList GetAddressList(string fieldName, bool useCache)
    {
        if (useCache && headerFields.ContainsKey(fieldName))
            return (MimePartList)headerFields[fieldName];
        MimePartList result = new MimePartList();
        string fieldValue = StringUtil.Normalize(this.HeaderMS[fieldName]);
        if (fieldValue != null)
        {
            // The field-name comparison is exact and case-sensitive, so only the spelling "Sender"
            // takes the single-address path.
            if (fieldName == "Sender" /* sender is single value, even if it is defined as array/list (use mail address value) */ )
            {
                Rebex.Mime.Headers.MailAddress address = _DiRebexHeaderParser.ParseMailAddress(fieldValue);
                if (address != null)
                    InternalAddMailAddress(result, address);
            }
            else
            {
                Rebex.Mime.Headers.MailAddressCollection addressList =
                    _DiRebexHeaderParser.ParseMailAddressCollection(fieldValue);
                if (addressList != null)
                {
                    foreach (Rebex.Mime.Headers.MailAddress iAddress in addressList)
                        InternalAddMailAddress(result, iAddress);
                }
            }
        }
        if (useCache)
            headerFields[fieldName] = result;
        return result;
    }

    private static void InternalAddMailAddress(MimePartList result, Rebex.Mime.Headers.MailAddress mailAddress)
    {
        MailAddressInfo info;
        {
            info = new MailAddressInfo();
            info.EmailAddress = StringUtil.Normalize(mailAddress.Address);
            if (info.EmailAddress != null)
                info.EmailAddress = StringUtil.Normalize(info.EmailAddress.Trim('\''));
            if (mailAddress.DisplayName != null)
                info.DisplayName = StringUtil.Normalize(mailAddress.DisplayName.Trim('\''));
        }
        if (info.DisplayName == info.EmailAddress)
            info.DisplayName = null;
        if (info.DisplayName != null || info.EmailAddress != null)
            result.Add(info);
    }



    /// <summary>
    /// Sender, From, ReplyTo, To, Cc and Bcc all share this pattern. The cached list is returned
    /// when present. On failure a new empty list is returned, and that empty list is not cached.
    /// </summary>
    public MimePartList Sender
    {
        get
        {
            try
            {
                return GetAddressList("Sender", true);
            }
            catch (Exception ex)
            {
                LogPropGetEx("Sender", ex);
                return new MimePartList();
            }
        }
    }

    public MimePartList From
    {
        get
        {
            try
            {
                return GetAddressList("From", true);
            }
            catch (Exception ex)
            {
                LogPropGetEx("From", ex);
                return new MimePartList();
            }
        }
    }

    /// <summary>
    /// Gets expected ReplyTo mail address collection (never <c>null</c>).
    /// </summary>
    public MimePartList ReplyTo
    {
        get
        {
            try
            {
                return GetAddressList("Reply-To", true);
            }
            catch (Exception ex)
            {
                LogPropGetEx("ReplyTo", ex);
                return new MimePartList();
            }
        }
    }

    public MimePartList To
    {
        get
        {
            try
            {
                return GetAddressList("To", true);
            }
            catch (Exception ex)
            {
                LogPropGetEx("To", ex);
                return new MimePartList();
            }
        }
    }

    public MimePartList Cc
    {
        get
        {
            try
            {
                return GetAddressList("Cc", true);
            }
            catch (Exception ex)
            {
                LogPropGetEx("Cc", ex);
                return new MimePartList();
            }
        }
    }

    public MimePartList Bcc
    {
        get
        {
            try
            {
                return GetAddressList("Bcc", true);
            }
            catch (Exception ex)
            {
                LogPropGetEx("Bcc", ex);
                return new MimePartList();
            }
        }
    }

    /// <summary>
    /// Gets subject
    /// </summary>
    public string Subject
    {
        // Returns only values that Rebex parsed as unstructured text. Tabs become spaces before
        // normalization.
        get
        {
            try
            {
                Rebex.Mime.MimeHeader header = this.HeaderRX.Headers["Subject"];
                if (header != null)
                {
                    Rebex.Mime.Headers.Unstructured headerUnstructured = header.Value as Rebex.Mime.Headers.Unstructured;
                    if (headerUnstructured != null)
                    {
                        string subj = headerUnstructured.Value;
                        if (subj != null)
                            subj = subj.Replace('\t', ' ');
                        return StringUtil.Normalize(subj);
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                LogPropGetEx("Subject", ex);
                return null;
            }
        }
    }

    /// <summary>
    /// Gets expected priority between 1..5, where 1=Highest, 2=High, 3=Normal, 4=Low, 5=Lowest.
    /// </summary>
    public int Priority
    {
        // X-MSMail-Priority and then Importance are checked for the exact, case-sensitive values
        // "High" (1) and "Low" (5); any other value falls through. X-Priority is judged by its
        // first character, so "2 (High)" gives 2. Everything else, including errors, gives 3.
        get
        {
            try
            {
                string priority = StringUtil.Normalize(this.HeaderRX.Headers.GetRaw("X-MSMail-Priority"));
                if (priority != null)
                {
                    if (priority == "High")
                        return 1;
                    if (priority == "Low")
                        return 5;
                }

                priority = StringUtil.Normalize(this.HeaderRX.Headers.GetRaw("Importance"));
                if (priority != null)
                {
                    if (priority == "High")
                        return 1;
                    if (priority == "Low")
                        return 5;
                }

                priority = StringUtil.Normalize(this.HeaderRX.Headers.GetRaw("X-Priority"));
                if (priority != null)
                {
                    if (priority.Length > 0)
                    {
                        switch (priority[0])
                        {
                            case '1':
                                return 1;
                            case '2':
                                return 2;
                            case '3':
                                return 3;
                            case '4':
                                return 4;
                            case '5':
                                return 5;
                        }
                    }
                }
                return 3;
            }
            catch (Exception ex)
            {
                LogPropGetEx("Priority", ex);
                return 3;
            }
        }
    }

    /// <summary>
    /// Gets content type media type, eg. "text/plain";
    /// returns <c>null</c> if not been specified form message.
    /// </summary>
    public string ContentType
    {
        get
        {
            try
            {
                // The media type is lowercased here, which the exact equality checks in
                // ContentTypeIsPlainText, ContentTypeIsHtml and FindByContentType rely on.
                Rebex.Mime.Headers.ContentType cntType = this.HeaderRX.ContentType;
                if (cntType == null)
                    return null;
                return StringUtil.Normalize(cntType.MediaType.ToLowerInvariant());
            }
            catch (Exception ex)
            {
                LogPropGetEx("ContentType", ex);
                return null;
            }
        }
    }

    /// <summary>
    /// Gets the information if the content type has not been specified.
    /// </summary>
    public bool ContentTypeIsNotSpecified
    {
        get { return this.ContentType == null; }
    }

    /// <summary>
    /// Gets a value indicating whether the content type is plain text.
    /// </summary>
    public bool ContentTypeIsPlainText
    {
        get { return this.ContentType == "text/plain"; }
    }

    /// <summary>
    /// Gets a value indicating whether the content type is HTML.
    /// </summary>
    public bool ContentTypeIsHtml
    {
        get { return this.ContentType == "text/html"; }
    }

    /// <summary>
    /// Gets a value indicating whether the content type is multipart.
    /// </summary>
    public bool ContentTypeIsMultipart
    {
        get
        {
            try
            {
                string cntType = this.ContentType;
                return (cntType != null && cntType.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception ex)
            {
                LogPropGetEx("ContentTypeIsMultipart", ex);
                return false;
            }
        }
    }

    /// <summary>
    /// If content type is multipart, gets boundary; returns <c>null</c> if not specified.
    /// </summary>
    public string ContentTypeBoundary
    {
        get
        {
            try
            {
                Rebex.Mime.Headers.ContentType cntType = this.HeaderRX.ContentType;
                if (cntType == null)
                    return null;
                return StringUtil.Normalize(cntType.Boundary);
            }
            catch (Exception ex)
            {
                LogPropGetEx("ContentTypeBoundary", ex);
                return null;
            }

        }
    }

    /// <summary>
    /// Gets the content character set; returns <c>null</c> if not specified.
    /// </summary>
    public string ContentTypeCharSet
    {
        get
        {
            try
            {
                Rebex.Mime.Headers.ContentType cntType = this.HeaderRX.ContentType;
                if (cntType == null)
                    return null;
                return StringUtil.Normalize(cntType.CharSet);
            }
            catch (Exception ex)
            {
                LogPropGetEx("ContentTypeCharSet", ex);
                return null;
            }
        }
    }

    /// <summary>
    /// The spelling "CP-850" is looked up as "CP850". Every other charset goes through Rebex
    /// HeaderUtil. An unresolvable charset is logged and null is returned.
    /// </summary>
    public Encoding ContentTypeCharSetAsEncoding
    {
        get
        {
            try
            {
                string charset = this.ContentTypeCharSet;
                if (charset == null)
                    return null;
                Encoding result = null;
                if (charset.Equals("CP-850", StringComparison.InvariantCultureIgnoreCase))
                    result = Encoding.GetEncoding("CP850");
                else
                    result = Rebex.Mime.Util.HeaderUtil.GetEncoding(charset);
                if (result == null)
                    DebugLog.Error("MimeEntity: Error while reading property ContentTypeCharSetAsEncoding (charset: " + charset + ")");
                return result;
            }
            catch (Exception ex)
            {
                LogPropGetEx("ContentTypeCharSetAsEncoding", ex);
                return null;
            }
        }
    }

    /// <summary>
    /// Gets the content ID.
    /// </summary>
    public string ContentID
    {
        get
        {
            try
            {
                // Strips the angle brackets around the id. TrimStart and TrimEnd remove every
                // leading '<' and every trailing '>', not just one of each.
                Rebex.Mime.Headers.MessageId contentId = this.HeaderRX.ContentId;
                if (contentId == null)
                    return null;
                string contentID = StringUtil.Normalize(contentId.ToString());
                if (contentID == null)
                    return null;
                return contentID.TrimStart('<').TrimEnd('>');
            }
            catch (Exception ex)
            {
                LogPropGetEx("ContentID", ex);
                return null;
            }
        }
    }

    /// <summary>
    /// Gets the content transfer encoding.
    /// </summary>
    public TransferEncoding ContentTransferEncoding
    {
        get
        {
            try
            {
                // Only Base64, QuotedPrintable and SevenBit are mapped. Binary and any other value
                // become Unknown, which GetDecodedData copies unchanged and TransferEncoderFactory
                // maps to the identity codec.
                Rebex.Mime.TransferEncoding enc = this.HeaderRX.ContentTransferEncoding.Encoding;
                switch (enc)
                {
                    case Rebex.Mime.TransferEncoding.Base64:
                        return TransferEncoding.Base64;
                    case Rebex.Mime.TransferEncoding.QuotedPrintable:
                        return TransferEncoding.QuotedPrintable;
                    case Rebex.Mime.TransferEncoding.SevenBit:
                        return TransferEncoding.SevenBit;
                    default:
                        return TransferEncoding.Unknown;
                }
            }
            catch (Exception ex)
            {
                LogPropGetEx("ContentTransferEncoding", ex);
                return TransferEncoding.Unknown;
            }
        }
    }

    /// <summary>
    /// Gets the information if the content disposition is attachment.
    /// </summary>
    public bool ContentDispositionIsAttachment
    {
        get
        {
            try
            {
                Rebex.Mime.Headers.ContentDisposition cntDisposition = this.HeaderRX.ContentDisposition;
                if (cntDisposition == null)
                    return false;
                return (String.Compare(cntDisposition.Disposition, "attachment", StringComparison.OrdinalIgnoreCase) == 0);
            }
            catch (Exception ex)
            {
                LogPropGetEx("ContentDispositionIsAttachment", ex);
                return false;
            }
        }
    }

    /// <summary>
    /// Gets the information if content should be displayed inline.
    /// </summary>
    public bool ContentDispositionIsInline
    {
        get
        {
            try
            {
                Rebex.Mime.Headers.ContentDisposition cntDisposition = this.HeaderRX.ContentDisposition;
                if (cntDisposition == null)
                    return false;
                return (cntDisposition.Inline);
            }
            catch (Exception ex)
            {
                LogPropGetEx("ContentDispositionIsInline", ex);
                return false;
            }
        }
    }

    /// <summary>
    /// Gets the file name from the content disposition or the content type; if not known returns <c>null</c>
    /// </summary>
    public string FileName
    {
        get
        {
            try
            {
                {
                    // The Content-Disposition filename parameter wins over the Content-Type name
                    // parameter.
                    Rebex.Mime.Headers.ContentDisposition contentDisposition = this.HeaderRX.ContentDisposition;
                    if (contentDisposition != null)
                    {
                        string filename;
                        filename = StringUtil.Normalize(contentDisposition.Parameters["filename"]);
                        if (filename != null)
                            return filename;
                    }

                }

                {
                    Rebex.Mime.Headers.ContentType contentType = this.HeaderRX.ContentType;
                    if (contentType != null)
                    {
                        string filename;
                        filename = StringUtil.Normalize(contentType.Parameters["name"]);
                        if (filename != null)
                            return filename;
                    }

                }

                return null;
            }
            catch (Exception ex)
            {
                LogPropGetEx("FileName", ex);
                return null;
            }
        }
    }

    /// <summary>
    /// Decodes the body with GetDecodedData, then turns the bytes into text with the declared
    /// charset. An ASCII charset is widened to ArchiveConstants.Encoding. A missing or unknown
    /// charset falls back to code page 1252, and the failed lookup is not logged.
    /// </summary>
    public string DataText
    {
        get
        {
            try
            {
                if (this.data == null)
                {
                    return null;
                }
                byte[] array;
                using (MSMemoryStream tempMS = new MSMemoryStream())
                {
                    this.GetDecodedData(tempMS);
                    array = tempMS.ToArray();
                }
                Encoding textEncoding = this.GetEncoding();
                string charset = ContentTypeCharSet;
                if (charset != null)
                {
                    try
                    {
                        textEncoding = Encoding.GetEncoding(charset);
                        if (textEncoding is ASCIIEncoding)
                        {
                            textEncoding = ArchiveConstants.Encoding;
                        }
                    }
                    catch
                    {
                    }
                }
                return textEncoding.GetString(array);
            }
            catch (Exception ex)
            {
                LogPropGetEx("DataText", ex);
                return null;
            }
        }
    }

    /// <summary>
    /// A root entity with no Content-Type counts as a body, and so does any text/plain or text/html
    /// entity.
    /// </summary>
    public bool IsBody(bool isroot)
    {
        if (isroot && this.ContentTypeIsNotSpecified)
        {
            return true;
        }
        if (this.ContentTypeIsPlainText || this.ContentTypeIsHtml)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// An entity with no position sorts after all positioned ones. For example, positions 2, null
    /// and 0 sort as 0, 2, null.
    /// </summary>
    int IComparable<MimeEntity2>.CompareTo(MimeEntity2 other)
    {
        int thisPos = this.position ?? int.MaxValue;
        int otherPos = other.position ?? int.MaxValue;
        return thisPos.CompareTo(otherPos);
    }

    #endregion

    #region GetDecodedData

    /// <summary>
    /// Requires Data. The body is copied unchanged when it is already decoded or its encoding is
    /// Unknown; otherwise the matching codec decodes it. Data is rewound first and left at its end.
    /// </summary>
    public void GetDecodedData(Stream toStream)
    {
        if (this.data == null)
        {
            throw new InvalidOperationException("MimeEntity.Data is not assigned.");
        }
        TransferEncoding enconding = ContentTransferEncoding;
        data.Seek(0, SeekOrigin.Begin);
        if (enconding == TransferEncoding.Unknown || this.ContentIsDecoded)
        {
            StreamUtil.CopyToEnd(data, toStream);
        }
        else
        {
            TransferEncoderFactory.CreateFromEnconding(enconding).Decode(this.data, toStream, false);
        }
    }
    #endregion

    /// <summary>
    /// Depth-first check that stops at the first entity with any error flag set.
    /// </summary>
    public bool RecursiveHasErrors()
    {
        if ((this.Errors != MimeEntityErrors.None))
        {
            return true;
        }
        foreach (MimeEntity2 child in this.childEntities)
        {
            if (child.RecursiveHasErrors())
            {
                return true;
            }
        }
        return false;
    }

    #region Addresses

    /// <summary>
    /// Collects Sender, then From addresses, lowercased, with ordinal duplicates removed, in order
    /// of first appearance.
    /// </summary>
    public string[] PragmaGetAllSenderEmailAddresses()
    {
        StringList result = new StringList();
        InternalAddAddressInfoList(result, this.Sender);
        InternalAddAddressInfoList(result, this.From);

        return result.ToArray();
    }

    public string[] PragmaGetAllRecipientEmailAddresses()
    {
        StringList result = new StringList();
        InternalAddAddressInfoList(result, this.To);
        InternalAddAddressInfoList(result, this.Cc);
        InternalAddAddressInfoList(result, this.Bcc);

        // Also scans every extra field listed in HeaderFilter.HeaderFields without using the
        // cache. A field that fails to parse is logged and skipped, and the rest are still read.
        foreach (string headerField in HeaderFilter.HeaderFields)
        {
            this.InternalAddAddressesInHeaderField(result, headerField);
        }

        return result.ToArray();
    }

    private void InternalAddAddressInfoList(StringList list, MimePartList addressInfoList)
    {
        if (addressInfoList == null)
        {
            return;
        }
        foreach (MailAddressInfo addressInfo in addressInfoList)
        {
            string email = StringUtil.Normalize(addressInfo.EmailAddress);
            if (email != null)
            {
                email = email.ToLowerInvariant();
                list.AddIfNotInList(email, StringComparison.Ordinal);
            }
        }
    }

    private void InternalAddAddressesInHeaderField(StringList list, string field)
    {
        try
        {
            MimePartList addressInfoList = this.GetAddressList(field, false);
            InternalAddAddressInfoList(list, addressInfoList);
        }
        catch (Exception ex)
        {
            DebugLog.Exception("MimeEntity.InternalAddAddressesInHeaderField:" + field, ex);
        }
    }

    #endregion

    /// <summary>
    /// Pre-order depth-first search. The argument must be lowercase to match, because ContentType
    /// is lowercased. A null argument matches the first entity that has no Content-Type.
    /// </summary>
    public MimeEntity2 FindByContentType(string contentType)
    {
        if (this.ContentType == contentType)
        {
            return this;
        }
        foreach (MimeEntity2 child in this.childEntities)
        {
            MimeEntity2 result = child.FindByContentType(contentType);
            if (result != null)
            {
                return result;
            }
        }
        return null;
    }

    /// <summary>
    /// Reads HeaderRX directly, outside any try block, so header parse errors propagate to the
    /// caller.
    /// </summary>
    public bool ContainsBinaryMimeEntities()
    {
        if (this.HeaderRX.ContentTransferEncoding.Encoding == Rebex.Mime.TransferEncoding.Binary)
        {
            return true;
        }
        foreach (MimeEntity2 child in this.childEntities)
        {
            if (child.ContainsBinaryMimeEntities())
            {
                return true;
            }
        }
        return false;
    }

    public static ArchiveConstants.MimeConversionOptions CalculateMimeToMapiConversionFlags(string path)
    {
        using (Stream stream = FileHelper.OpenRead(path))
        {
            return CalculateMimeToMapiConversionFlags(stream);
        }
    }

    /// <summary>
    /// Parses the whole message with forStorage false, only to look for an application/ms-tnef
    /// entity anywhere in the tree. If one is found, the force-no-conversion flag is added to the
    /// default. The parsed tree is disposed before returning.
    /// </summary>
    public static ArchiveConstants.MimeConversionOptions CalculateMimeToMapiConversionFlags(Stream stream)
    {
        bool tnefFound;
        using (MimeEntity2 root = new MimeParserFactory().Parse(stream, false))
        {
            tnefFound = (root.FindByContentType("application/ms-tnef") != null);
        }

        const ArchiveConstants.MimeConversionOptions MIMECONV_DEFAULT = ArchiveConstants.MimeConversionOptions.MIMECONV_NONE;

        ArchiveConstants.MimeConversionOptions result = MIMECONV_DEFAULT;
        if (tnefFound)
            result |= ArchiveConstants.MimeConversionOptions.MIMECONV_FORCE_NOCONVERSION;
        return result;
    }

    public string GetRawFieldValue(string name)
    {
        return StringUtil.Normalize(this.HeaderMS[name]);
    }

    public static bool IsEmailAddress(string str)
    {
        if (String.IsNullOrEmpty(str))
            return false;
        try
        {
            return (new Rebex.Mime.Headers.MailAddress(str).Address == str);
        }
        catch
        {
            return false;
        }
    }
}

internal sealed class MimeEntityList : List<MimeEntity2>
{
}

#endregion

#region MimeWriter

internal sealed class MimeWriter
{
    /// <summary>
    /// Writes the trimmed headers, the optional extra headers and a blank line. A multipart entity
    /// with children writes any Data as a preamble, then each child (always with its headers) after
    /// a delimiter line, then a closing line. For example, with boundary "b" and two children the
    /// output is "--b\r\n&lt;child1&gt;\r\n--b\r\n&lt;child2&gt;\r\n--b--\r\n". Any other entity
    /// writes only its body.
    /// </summary>
    public void Build(Stream stream, MimeEntity2 mimeEntity, bool includeRootHeaders, string additionalHeaders)
    {
        if (includeRootHeaders)
        {
            WriteString(stream, mimeEntity.HeaderString.Trim());
            WriteCRLF(stream);
            if (additionalHeaders != null)
            {
                WriteString(stream, additionalHeaders.Trim());
                WriteCRLF(stream);
            }
            WriteCRLF(stream);
        }
        if (mimeEntity.ContentTypeIsMultipart && mimeEntity.ChildEntities.Count > 0)
        {
            string boundary = mimeEntity.ContentTypeBoundary;
            if (boundary == null)
            {
                // A multipart entity that has children cannot be framed without a boundary, so
                // this throws. Multipart entities without children skip this branch.
                throw new Exception("Can't write mulipart data. Boundary is missing.");
            }
            if (mimeEntity.Data != null)
            {
                CopyMimeEntityBodyToStream(mimeEntity, stream);
                WriteCRLF(stream);
            }
            for (int i = 0; i < mimeEntity.ChildEntities.Count; i++)
            {
                MimeEntity2 child = mimeEntity.ChildEntities[i];
                if (i > 0)
                {
                    WriteCRLF(stream);
                }
                WriteString(stream, "--" + boundary);
                WriteCRLF(stream);
                this.Build(stream, child, true, null);
            }
            WriteCRLF(stream);
            WriteString(stream, "--" + boundary + "--");
            WriteCRLF(stream);
        }
        else if (mimeEntity.Data != null)
        {
            CopyMimeEntityBodyToStream(mimeEntity, stream);
        }
    }

    /// <summary>
    /// A body stored decoded is re-encoded with its declared transfer encoding. A body stored still
    /// encoded is copied byte for byte. The body stream is rewound first.
    /// </summary>
    private static void CopyMimeEntityBodyToStream(MimeEntity2 mimeEntity, Stream target)
    {
        if (mimeEntity.Data == null)
            return;
        Stream body = mimeEntity.Data;
        body.Seek(0, SeekOrigin.Begin);
        if (mimeEntity.ContentIsDecoded)
        {
            TransferEncoderFactory.CreateFromEnconding(mimeEntity.ContentTransferEncoding).Encode(body, target);
        }
        else
        {
            StreamUtil.CopyToEnd(body, target);
        }
    }

    #region BuildFromFile

    /// <summary>
    /// Creates a MIME message that carries a file as attachment.
    /// </summary>
    /// <param name="fileName">File name; it is put MIME-encoded into the "Subject:" header and the attachment name.</param>
    /// <param name="fileStream">File content to be attached.</param>
    /// <param name="stream">Stream to put generated MIME data to.</param>
    public void BuildFromFile(string fileName, Stream fileStream, Stream stream)
    {
        if (fileName == null)
        {
            throw new ArgumentNullException("fileName");
        }
        if (fileStream == null)
        {
            throw new ArgumentNullException("fileStream");
        }
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }

        // A new GUID gives a boundary that is practically unique. The template prefixes it with
        // "----=_NextPart_" in the header, and delimiter lines add "--" in front of that.
        string boundary = Guid.NewGuid().ToString();

        // Wraps the UTF-8 bytes as an encoded word. For example, "a.txt" becomes
        // "=?utf-8?B?YS50eHQ=?=".
        string encodedFileName = "=?utf-8?B?" + Convert.ToBase64String(Encoding.UTF8.GetBytes(fileName)) + "?=";

        WriteString(stream, String.Format(MessageFromFileTemplate, encodedFileName, boundary));

        // The base64 body follows directly after the attachment part's blank line that ends the
        // template. The closing delimiter is written after one CRLF.
        new Base64Encoder().Encode(fileStream, stream);

        WriteCRLF(stream);
        WriteString(stream, "------=_NextPart_" + boundary + "--");
        WriteCRLF(stream);
    }
    #endregion

    /// <summary>
    /// Message skeleton: a Subject header, a multipart/mixed Content-Type whose boundary parameter
    /// uses {1}, an empty text/plain part, and the headers of a base64 attachment part whose name
    /// and filename use {0}. It ends with the blank line that precedes the attachment data.
    /// </summary>
    private static readonly string MessageFromFileTemplate =
        StringUtil.FixupLineEndings("Subject: {0}" + "\r\n" +
            "Content-Type: multipart/mixed;" + "\r\n" +
            "    boundary=\"----=_NextPart_{1}\"" + "\r\n" +
            "\r\n" +
            "------=_NextPart_{1}" + "\r\n" +
            "Content-Type: text/plain; charset=\"us-ascii\"" + "\r\n" +
            "Content-Transfer-Encoding: 7bit" + "\r\n" +
            "\r\n" +
            "" + "\r\n" +
            "------=_NextPart_{1}" + "\r\n" +
            "Content-Type: application/octet-stream;" + "\r\n" +
            "    name=\"{0}\"" + "\r\n" +
            "Content-Transfer-Encoding: base64" + "\r\n" +
            "Content-Disposition: attachment;" + "\r\n" +
            "    filename=\"{0}\"" + "\r\n" +
            "\r\n");

    private void WriteCRLF(Stream stream)
    {
        stream.Write(crlf, 0, 2);
    }

    /// <summary>
    /// All text is written with ArchiveConstants.Encoding, both headers and boundaries.
    /// </summary>
    private void WriteString(Stream stream, string str)
    {
        byte[] data = encoding.GetBytes(str);
        stream.Write(data, 0, data.Length);
    }

    private Encoding encoding = ArchiveConstants.Encoding;
    /// <summary>
    /// Carriage return and line feed, the line ending used in all output.
    /// </summary>
    private static byte[] crlf = new byte[] { 13, 10 };
}
#endregion

#region Transfer Encoding

internal static class TransferEncoderFactory
{
    /// <summary>
    /// Maps the three known transfer encodings to their codecs. Unknown and any other value get the
    /// identity encoder, which passes data through unchanged.
    /// </summary>
    public static TransferEncoding2 CreateFromEnconding(TransferEncoding enconding)
    {
        switch (enconding)
        {
            case TransferEncoding.Base64:
                return new Base64Encoder();
            case TransferEncoding.QuotedPrintable:
                return new QuotedPrintableCodec();
            case TransferEncoding.SevenBit:
                return new SevenBitCodec();
            default:
                return new IdentityEncoder();
        }
    }

}

#endregion
