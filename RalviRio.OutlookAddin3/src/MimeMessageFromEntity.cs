using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using RalviRio.Common.Mail;
using RalviRio.Core;

/// <summary>
/// Implements <see cref="IMailMessage"/> for <see cref="MimeEntity2"/> objects.
/// </summary>
internal sealed class MimeMessageFromEntity : IMailMessage
{
    #region Variables

    // Fields initialized in the constructor
    private MimeEntity2 mimeEntity;
    /// <summary>
    /// Each address array is null, never empty, when the header is absent or lists no entries,
    /// because ToMailAddressArray returns null for both.
    /// </summary>
    private IMailAddress[] sender;
    private IMailAddress[] from;
    private IMailAddress[] to;
    private IMailAddress[] cc;
    private IMailAddress[] bcc;
    private string subject;
    private int priority;
    private BodyFormat bodyFormat;
    private Attachment[] attachments;

    #endregion Variables

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="MimeMessageFromEntity"/> class.
    /// </summary>
    /// <param name="gid">The gid of the message.</param>
    /// <param name="mid">The mid of the message.</param>
    /// <param name="mimeEntity">The <see cref="MimeEntity2"/> to wrap in <see cref="IMailMessage"/>. This instance must remain valid for the whole lifetime of the created <see cref="MimeMessageFromEntity"/> instance.</param>
    public MimeMessageFromEntity(int gid, long mid, MimeEntity2 mimeEntity)
    {
        if (mimeEntity == null)
            throw new ArgumentNullException("mimeEntity");

        this.mimeEntity = mimeEntity;

        // Initialize internet contact properties
        sender = ToMailAddressArray(mimeEntity.Sender);
        from = ToMailAddressArray(mimeEntity.From);
        to = ToMailAddressArray(mimeEntity.To);
        cc = ToMailAddressArray(mimeEntity.Cc);
        bcc = ToMailAddressArray(mimeEntity.Bcc);

        // Subject
        subject = mimeEntity.Subject;

        // Priority
        priority = mimeEntity.Priority;

        // Determine if body content is HTML
        if (FindBody(mimeEntity, "text/html") != null)
            bodyFormat = BodyFormat.Html;
        else
            bodyFormat = BodyFormat.PlainText;

        #region Attachments

        // All entities of the tree are flattened into this list in depth-first order, with the
        // root first. TNEF contents are appended after them.
        List<Attachment> fileAttachments = new List<Attachment>();

        // lastAttachmentNo numbers only the generated "attNNN" names, so it counts only nameless
        // displayed attachments. The index counts every visited entity, starting at 0 for the root
        // because it is pre-incremented from -1.
        int lastAttachmentNo = 0;
        int dummyIndex = -1;
        InternalGetAttachments(gid, mid, mimeEntity, fileAttachments, ref lastAttachmentNo, ref dummyIndex);

        #region Winmail.dat

        // Only the first entity with this content type is unpacked. Any further winmail.dat parts
        // stay as plain attachments.
        Attachment winmailDatAttachment = fileAttachments.Find(m => m.ContentType == "application/ms-tnef");
        if (winmailDatAttachment != null && winmailDatAttachment.References != null)
        {
            MimeEntityItem sourceRef = Array.Find(winmailDatAttachment.References, m => (m is MimeEntityItem)) as MimeEntityItem;
            if (sourceRef != null && sourceRef.MimeEntity != null && sourceRef.MimeEntity.Data != null)
            {
                try
                {
                    List<TnefAttachment> winmailAttachments = new List<TnefAttachment>();

                    TnefReader p = new TnefReader(winmailAttachments);
                    // The stream is shared with the entity and may have been read before, so
                    // parsing must start from offset 0.
                    sourceRef.MimeEntity.Data.Seek(0, SeekOrigin.Begin);
                    p.Parse(sourceRef.MimeEntity.Data);

                    // Every TNEF attachment found before a failure is still added, because the
                    // catch below only logs. If the reader throws halfway, the message keeps the
                    // partial list.
                    for (int n = 0; n < winmailAttachments.Count; n++)
                    {
                        TnefAttachment winmailAttachment = winmailAttachments[n];

                        // The "tnef-n" key depends on the position in the TNEF list, so reordering
                        // the parse changes which content a stored reference points to.
                        MailItemBase[] references = new MailItemBase[]
                            {
                                new StreamedMailItem(gid, mid, "tnef-" + n.ToString(), winmailAttachment.Content)
                            };

                        // No content ID or content type is set for unpacked files. FileName may be
                        // null when the TNEF block carries no title or long name.
                        fileAttachments.Add(new MimeAttachment(winmailAttachment.FileName, null, null, references));
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.Exception("MailMessageOnMimeEntity.ctor:TNEF", ex);
                }
            }
        }

        #endregion Winmail.dat

        // Attachments stays null rather than an empty array when nothing was found, matching the
        // null convention of the address fields.
        if (fileAttachments.Count > 0)
            attachments = fileAttachments.ToArray();

        #endregion Attachments
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MimeMessageFromEntity"/> class for the message with the specified <paramref name="mimeEntity"/>.
    /// </summary>
    /// <param name="mimeEntity">The <see cref="MimeEntity2"/> to create a <see cref="IMailMessage"/> for. This instance must remain valid for the whole lifetime of the created <see cref="MimeMessageFromEntity"/> instance.</param>
    public MimeMessageFromEntity(MimeEntity2 mimeEntity) : this(-1, -1, mimeEntity)
    {
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    /// Returns null for a null or empty list, and never an empty array, so callers must check for
    /// null instead of checking Length.
    /// </summary>
    private static IMailAddress[] ToMailAddressArray(MimePartList ail)
    {
        if (ail == null || ail.Count == 0)
            return null;

        IMailAddress[] result = new IMailAddress[ail.Count];

        for (int n = 0; n < ail.Count; n += 1)
        {
            result[n] = ail[n];
        }

        return result;
    }

    /// <summary>
    /// This is a depth-first, pre-order search that returns the first inline part of the exact
    /// content type. Parts marked as attachments or carrying a file name are skipped, but their
    /// children are still searched. The comparison is case-sensitive and the content type is not
    /// lowercased here.
    /// </summary>
    private static MimeEntity2 FindBody(MimeEntity2 root, string contentType)
    {
        if (root.ContentType == contentType && !root.ContentDispositionIsAttachment && root.FileName == null)
            return root;

        foreach (MimeEntity2 childEntity in root.ChildEntities)
        {
            MimeEntity2 result = FindBody(childEntity, contentType);
            if (result != null)
                return result;
        }

        return null;
    }

    /// <summary>
    /// This requires an extension of 3 to 5 letters or digits. For example, "report.pdf" and
    /// "a.jpeg" match, while "notes", "x.gz" and "data.backup7" do not.
    /// </summary>
    private static readonly Regex FileNameWithExtensionRegex = new Regex(@"^.*\.[a-z0-9]{3,5}$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

    /// <summary>
    /// Every entity with a file name, content ID or content type yields an entry, including
    /// multipart containers and body parts. Only displayed attachments get a name synthesized for
    /// them.
    /// </summary>
    private static void InternalGetAttachments(int gid, long mid, MimeEntity2 root, List<Attachment> result, ref int lastAttachmentNo, ref int index)
    {
        // The index is incremented before any check, so every entity consumes a number even when
        // no entry is added for it. This keeps MessageIndexItem positions aligned with tree order.
        index += 1;

        string fileName = StringUtil.Normalize(root.FileName);
        string contentID = StringUtil.Normalize(root.ContentID);
        string contentType = StringUtil.Normalize(root.ContentType);
        if (contentType != null)
            contentType = contentType.ToLowerInvariant();

        if (MimeEntityIsDisplayedAttachment(root, contentType))
        {
            if (contentType == "message/rfc822")
            {
                if (fileName != null)
                {
                    // This check is case-sensitive and ordinal-insensitive to case only by default
                    // culture, so "mail.EML" gets a second ".eml" appended.
                    if (!fileName.EndsWith(".eml"))
                        fileName += ".eml";
                }
                else
                {
                    fileName = "E-mail.eml";
                }
            }
            else if (fileName == null)
            {
                // The raw ContentType is passed here, not the normalized lowercase form used in
                // the checks.
                string ext = MimeTypeExtensions.GetExtensionFromContentType(root.ContentType);
                if (ext == null)
                    ext = ".dat";

                lastAttachmentNo += 1;
                // The number is zero-padded to at least three digits. For example, the first
                // nameless PDF might become "att001.pdf" and the 1000th "att1000.dat".
                fileName = "att" + lastAttachmentNo.ToString().PadLeft(3, '0') + ext;
            }
            else if (!FileNameWithExtensionRegex.IsMatch(fileName))
            {
                // Append proper extensions if missing
                string ext = MimeTypeExtensions.GetExtensionFromContentType(root.ContentType);
                // When no extension is known, the name is left without one rather than being given
                // ".dat".
                if (ext != null)
                    fileName += ext;
            }
        }

        if (fileName != null || contentID != null || contentType != null)
        {
            List<MailItemBase> references = new List<MailItemBase>();
            references.Add(new MimeEntityItem(root));
            if (root.MimeEntityID.HasValue)
                references.Add(new MessageEventItem(gid, mid, root.MimeEntityID.Value));
            references.Add(new MessageIndexItem(gid, mid, index));

            MailItemBase[] refs = null;
            // The list always holds at least two items here, so refs is never null.
            if (references.Count > 0)
                refs = references.ToArray();

            result.Add(new MimeAttachment(fileName, contentID, contentType, refs));
        }

        foreach (MimeEntity2 childEntity in root.ChildEntities)
        {
            InternalGetAttachments(gid, mid, childEntity, result, ref lastAttachmentNo, ref index);
        }
    }

    private static bool MimeEntityIsDisplayedAttachment(MimeEntity2 mimeEntity, string ct)
    {
        if (mimeEntity.ContentDispositionIsAttachment)
            return true;

        if (mimeEntity.FileName != null)
            return true;

        if (ct == "message/rfc822")
            return true;

        if (ct == null)
            return false;

        if (ct.StartsWith("text/", StringComparison.Ordinal))
            return false;

        if (MimeTypeExtensions.GetExtensionFromContentType(ct) == null)
            return false;

        return true;
    }

    #endregion Methods

    #region IMailMessage Members

    /// <summary>
    /// Gets the effective sent date of the message with UTC timezone.
    /// </summary>
    /// <value>The effective sent date of the message with UTC timezone; Is <see langword="null" /> if undefined.</value>
    DateTime? IMailMessage.SupposedDateUtc
    {
        get { return mimeEntity.SupposedDate; }
    }

    /// <summary>
    /// Gets an array of <see cref="IMailAddress" /> objects that describe the sender of the message.
    /// </summary>
    /// <value>An array of <see cref="IMailAddress"/> objects that describe the sender of the message.</value>
    IMailAddress[] IMailMessage.Sender
    {
        get { return sender; }
    }

    /// <summary>
    /// Gets an array of <see cref="IMailAddress" /> objects that describe the from field contents of the message.
    /// </summary>
    /// <value>An array of <see cref="IMailAddress" /> objects that describe the from field contents of the message.</value>
    IMailAddress[] IMailMessage.From
    {
        get { return from; }
    }

    /// <summary>
    /// Gets an array of <see cref="IMailAddress" /> objects that describe the to field contents of the message.
    /// </summary>
    /// <value>An array of <see cref="IMailAddress" /> objects that describe the to field contents of the message.</value>
    IMailAddress[] IMailMessage.To
    {
        get { return to; }
    }

    /// <summary>
    /// Gets an array of <see cref="IMailAddress" /> objects that describe the cc field contents of the message.
    /// </summary>
    /// <value>An array of <see cref="IMailAddress" /> objects that describe the cc field contents of the message.</value>
    IMailAddress[] IMailMessage.Cc
    {
        get { return cc; }
    }

    /// <summary>
    /// Gets an array of <see cref="IMailAddress" /> objects that describe the bcc field contents of the message.
    /// </summary>
    /// <value>An array of <see cref="IMailAddress" /> objects that describe the bcc field contents of the message.</value>
    IMailAddress[] IMailMessage.Bcc
    {
        get { return bcc; }
    }

    /// <summary>
    /// Gets the subject line of the message.
    /// </summary>
    /// <value>The subject line of the message.</value>
    string IMailMessage.Subject
    {
        get { return subject; }
    }

    /// <summary>
    /// Gets the message attachment priority level.
    /// </summary>
    /// <value>Represents the values <c>MailPriority.Low</c> (<c>-1</c>), <c>MailPriority.Normal</c> (<c>0</c>), or <c>MailPriority.High</c> (<c>1</c>).</value>
    int IMailMessage.Priority
    {
        get { return priority; }
    }

    /// <summary>
    /// Gets the format of the body content (e.g. PlainText or HTML).
    /// </summary>
    /// <value>Format of the body content.</value>
    /// <remarks>
    /// Use <see cref="IMailMessage.GetPlainTextBody"/> and <see cref="IMailMessage.GetHtmlBody"/> to retrieve the displayed body content in the specified format.
    /// </remarks>
    BodyFormat IMailMessage.BodyFormat
    {
        get { return bodyFormat; }
    }

    /// <summary>
    /// Retrieves the displayed body as plain text.
    /// </summary>
    /// <returns>
    /// A <see cref="MessageBody"/> instance that supports to get or set the displayed body in plain text format.
    /// </returns>
    /// <remarks>
    /// If the mail message was delivered as plain text, this method returns unchanged, readable plain text.
    /// If the mail message was delivered as HTML, the HTML tags of this <see cref="IMailMessage"/> are removed and
    /// the resulting string will be returned.
    /// </remarks>
    MessageBody IMailMessage.GetPlainTextBody()
    {
        // Any failure is logged and yields null, so callers cannot tell an error from a message
        // without a text body.
        try
        {
            if (bodyFormat == BodyFormat.Html)
            {
                return InternalGetPlainTextBodyFromHtml();
            }
            else
            {
                return InternalGetPlainTextBodyFromPlainText();
            }
        }
        catch (Exception ex)
        {
            DebugLog.Exception("MailMessageOnMimeEntity.GetPlainTextBody", ex);
            return null;
        }
    }

    private MessageBody InternalGetPlainTextBodyFromHtml()
    {
        // The HTML body is disposed when this method returns. The returned body must therefore be
        // fully built from the reader before the using blocks close, which MessageBody.Build is
        // relied on to do.
        using (MessageBody body = ((IMailMessage)this).GetHtmlBody())
        {
            if (body == null)
                return null;

            using (System.IO.TextReader reader = body.OpenRead())
            {
                using (MessageBody extractedText = HtmlFilter.ExtractText(reader))
                {
                    if (extractedText == null)
                        return null;

                    #region Remove leading and successive blank lines

                    using (System.IO.TextReader plainTextBodyReader = extractedText.OpenRead())
                    {
                        return MessageBody.Build(delegate(System.IO.TextWriter writer)
                        {
                            // This starts as true so that leading blank lines are dropped. For
                            // example, the input "\n\nA\n\n\nB" yields "A", one blank line, then
                            // "B".
                            bool lastLineBlank = true;

                            string line;
                            while ((line = plainTextBodyReader.ReadLine()) != null)
                            {
                                line = line.Trim();

                                if (line == string.Empty)
                                {
                                    if (!lastLineBlank)
                                        writer.WriteLine();

                                    lastLineBlank = true;
                                }
                                else
                                {
                                    writer.WriteLine(line);
                                    lastLineBlank = false;
                                }
                            }
                        });
                    }

                    #endregion Remove leading and successive blank lines
                }
            }
        }
    }

    private MessageBody InternalGetPlainTextBodyFromPlainText()
    {
        MessageBody materializedBody = null;

        // A part with no declared content type is first read as plain text itself. FindBody is
        // used only if that yields nothing.
        if (mimeEntity.ContentTypeIsNotSpecified)
        {
            materializedBody = InternalSafeGetPlainTextBodyFromMimeEntity(mimeEntity);
        }

        if (materializedBody == null)
        {
            MimeEntity2 plainTextEntity = FindBody(mimeEntity, "text/plain");

            if (plainTextEntity != null)
            {
                materializedBody = InternalSafeGetPlainTextBodyFromMimeEntity(plainTextEntity);
            }
        }

        #region Convert to CRLF

        // The CRLF conversion may append a trailing newline. The original body is disposed only
        // after the converted copy exists.
        if (materializedBody != null && !materializedBody.IsCRLF())
        {
            MessageBody crlfBody = materializedBody.ToCRLF_MayAppendNewLine();
            DisposeHelper.DisposeAndNull(ref materializedBody);
            materializedBody = crlfBody;
        }

        #endregion Convert to CRLF

        #region Skip empty body

        if (materializedBody != null)
        {
            // An empty body is reported as null, not as a zero-length body.
            if (materializedBody.Length == 0)
                DisposeHelper.DisposeAndNull(ref materializedBody);
        }

        #endregion Skip empty body

        return materializedBody;
    }

    private static MessageBody InternalSafeGetPlainTextBodyFromMimeEntity(MimeEntity2 mimeEntity)
    {
        if (mimeEntity == null)
            throw new ArgumentNullException("mimeEntity");

        if (mimeEntity.Data == null)
            return null;

        try
        {
            MSMemoryStream decodedData = mimeEntity.Data;
            try
            {
                #region Decode Content-Transfer-Encoding

                // The entity's own stream is used unchanged when it is already decoded or its
                // encoding is unknown. Otherwise a new decoded copy is made, which the finally
                // block disposes.
                if (!mimeEntity.ContentIsDecoded && mimeEntity.ContentTransferEncoding != System.Net.Mime.TransferEncoding.Unknown)
                {
                    decodedData = new MSMemoryStream(mimeEntity.Data.Length);
                    mimeEntity.GetDecodedData(decodedData);
                }

                #endregion Decode Content-Transfer-Encoding

                Encoding effectiveEncoding = mimeEntity.ContentTypeCharSetAsEncoding;
                // ASCII is replaced by the archive encoding, because an ASCII decoder would turn
                // every byte above 127 into '?'.
                if (effectiveEncoding == null || effectiveEncoding is ASCIIEncoding)
                {
                    effectiveEncoding = ArchiveConstants.Encoding;
                }
                decodedData.Seek(0, SeekOrigin.Begin);
                try
                {
                    return new MessageBody(decodedData, effectiveEncoding);
                }
                catch (Exception ex)
                {
                    DebugLog.Exception("MailMessageOnMimeEntity.GetDecodedStringSafe:CreateLongString", ex);

                    // If building with the declared charset fails, the same bytes are read again
                    // from the start using the archive encoding.
                    decodedData.Seek(0, SeekOrigin.Begin);
                    return new MessageBody(decodedData, ArchiveConstants.Encoding);
                }
            }
            finally
            {
                // Only the temporary decoded copy is disposed here. The entity's own stream must
                // stay open for the lifetime of this object.
                if (decodedData != null && !ReferenceEquals(decodedData, mimeEntity.Data))
                    decodedData.Dispose();
            }
        }
        catch (Exception ex)
        {
            DebugLog.Exception("MailMessageOnMimeEntity.InternalSafeGetPlainTextBodyFromMimeEntity", ex);
            return null;
        }
    }

    MessageBody IMailMessage.GetHtmlBody()
    {
        try
        {
            // HTML is returned only when the constructor found an inline text/html part. A
            // plain-text message always yields null here.
            if (bodyFormat != BodyFormat.Html)
                return null;

            MimeEntity2 htmlEntity = FindBody(mimeEntity, "text/html");
            if (htmlEntity == null || htmlEntity.Data == null)
                return null;

            MSMemoryStream decodedData = htmlEntity.Data;
            try
            {
                #region Decode Content-Transfer-Encoding

                if (!htmlEntity.ContentIsDecoded && htmlEntity.ContentTransferEncoding != System.Net.Mime.TransferEncoding.Unknown)
                {
                    decodedData = new MSMemoryStream(htmlEntity.Data.Length);
                    htmlEntity.GetDecodedData(decodedData);
                }

                #endregion Decode Content-Transfer-Encoding

                // A missing charset and ASCII are both replaced by the archive encoding, with the
                // same reasoning as for the plain-text body.
                Encoding effectiveEncoding = htmlEntity.ContentTypeCharSetAsEncoding ?? ArchiveConstants.Encoding;
                if (effectiveEncoding is ASCIIEncoding)
                {
                    effectiveEncoding = ArchiveConstants.Encoding;
                }
                decodedData.Seek(0, SeekOrigin.Begin);
                try
                {
                    return new MessageBody(decodedData, effectiveEncoding);
                }
                catch (Exception ex)
                {
                    DebugLog.Exception("MailMessageOnMimeEntity.GetHtmlBody:CreateLongString", ex);

                    decodedData.Seek(0, SeekOrigin.Begin);
                    return new MessageBody(decodedData, ArchiveConstants.Encoding);
                }
            }
            finally
            {
                // The entity's Data stream is shared and must not be disposed. Only a decoded copy
                // is released.
                if (decodedData != null && !ReferenceEquals(decodedData, htmlEntity.Data))
                    decodedData.Dispose();
            }
        }
        catch (Exception ex)
        {
            DebugLog.Exception("MailMessageOnMimeEntity.GetHtmlBody", ex);
            return null;
        }
    }

    /// <summary>
    /// Gets the attachments of the message.
    /// </summary>
    /// <value>The attachments of the message.</value>
    Attachment[] IMailMessage.Attachments
    {
        get { return attachments; }
    }

    /// <summary>
    /// Gets the Internet message headers of the message.
    /// </summary>
    /// <value>The Internet message headers of the message.</value>
    string IMailMessage.InternetMessageHeaders
    {
        get { return mimeEntity.HeaderString; }
    }

    #endregion IMailMessage Members

    private class MimeAttachment : Attachment
    {
        private string fileName;
        private string contentID;
        private string contentType;
        private MailItemBase[] references;

        internal MimeAttachment(string fileName, string contentID, string contentType, MailItemBase[] references)
        {
            this.fileName = fileName;
            this.contentID = contentID;
            this.contentType = contentType;
            this.references = references;
        }

        string Attachment.FileName
        {
            get { return fileName; }
        }

        string Attachment.ContentID
        {
            get { return contentID; }
        }

        string Attachment.ContentType
        {
            get { return contentType; }
        }

        MailItemBase[] Attachment.References
        {
            get { return references; }
        }
    }
}
