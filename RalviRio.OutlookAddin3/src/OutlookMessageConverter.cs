using RalviRio.Core;
using Rebex.Mail;
using System;
using System.IO;

/// <summary>
/// Converts messages between MIME and Outlook MSG and strips encryption and signatures so a message
/// can be shown or indexed.
/// </summary>
internal static class OutlookMessageConverter
{
    /// <summary>
    /// Cast of a raw enum value, picked only for Outlook versions 1 to 10; MailFormat.OutlookMsg
    /// serves every other version, including 0 and below.
    /// </summary>
    private const MailFormat LegacyOutlookMsgFormat = (MailFormat)2;

    /// <summary>
    /// Tests whether a stream contains the header of an Outlook MSG file.
    /// </summary>
    /// <param name="stream">Stream.</param>
    /// <returns>True if this is an Outlook MSG file header.</returns>
    public static bool IsOutlookMsg(Stream stream)
    {
        //Reading the first 2 bytes only, they could be any other file type even
        stream.Seek(0, SeekOrigin.Begin);
        // Checks only two bytes, so any other file sharing that prefix also passes; a stream
        // shorter than two bytes gives -1 and returns false.
        int b1 = stream.ReadByte();
        int b2 = stream.ReadByte();
        return (b1 == 0xD0) && (b2 == 0xCF);
    }

    /// <summary>
    /// Converts a MIME message stream to Outlook MSG format.
    /// </summary>
    /// <param name="mimeStream">MIME stream.</param>
    /// <param name="outlookVersion">Outlook version.</param>
    /// <returns>Outlook message stream.</returns>
    public static MSMemoryStream ToOutlookMsg(Stream mimeStream, int outlookVersion)
    {
        // Versions 1 to 10 get the legacy format; 0, negative values and 11 or higher get
        // MailFormat.OutlookMsg.
        var format = outlookVersion > 0 && outlookVersion < 11 ?
            LegacyOutlookMsgFormat : MailFormat.OutlookMsg;

        MailMessage message = new MailMessage()
        {
            Settings = new MailSettings()
            {
                DoNotCloseStreamAfterLoad = true,
                IgnoreInvalidTnefMessages = true,
                IgnoreUnparsableHeaders = true,
                IgnoreUnparsableSignatures = true,
                LoadMsgProperties = true,
                SkipCertificateUsageCheck = true,
                SkipSenderCheck = true
            }
        };

        // DoNotCloseStreamAfterLoad leaves mimeStream open, so the caller still owns and disposes
        // it.
        message.Load(mimeStream);

        MSMemoryStream outlookMsgStream = new MSMemoryStream();

        try
        {
            message.DiSaveToMsg(outlookMsgStream, format);
        }
        catch
        {
            // The partly written stream is disposed before rethrowing, so nothing leaks on
            // failure; the caller owns the result only on success.
            DisposeHelper.DisposeAndNull(ref outlookMsgStream);
            throw;
        }

        return outlookMsgStream;
    }

    /// <summary>
    /// Same conversion as the overload above, but it writes into a stream the caller supplies and
    /// does not dispose it, even on failure.
    /// </summary>
    public static void ToOutlookMsg(Stream mimeStream, int outlookVersion, Stream outlookMsgStream)
    {
        var format = outlookVersion > 0 && outlookVersion < 11 ?
            LegacyOutlookMsgFormat : MailFormat.OutlookMsg;

        MailMessage message = new MailMessage()
        {
            Settings = new MailSettings()
            {
                DoNotCloseStreamAfterLoad = true,
                IgnoreInvalidTnefMessages = true,
                IgnoreUnparsableHeaders = true,
                IgnoreUnparsableSignatures = true,
                LoadMsgProperties = true,
                SkipCertificateUsageCheck = true,
                SkipSenderCheck = true
            }
        };

        message.Load(mimeStream);            
        message.DiSaveToMsg(outlookMsgStream, format);
    }

    public static void ToOutlookMsg(string mimePath, string outlookMsgPath, int outlookVersion)
    {
        using (FileStream mimeStream = FileHelper.Open(
            mimePath, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            // The temporary MSG stream is disposed after writing, and the source file stays open,
            // read-shared, until then.
            using (MSMemoryStream outlookMsgStream = ToOutlookMsg(mimeStream, outlookVersion))
            {
                FileHelper.WriteStreamToFile(outlookMsgPath, outlookMsgStream);
            }
        }
    }

    /// <summary>
    /// Converts an Outlook MSG stream to MIME format.
    /// </summary>
    /// <param name="outlookMsgStream">Outlook message stream.</param>
    /// <returns>MIME stream.</returns>
    public static MSMemoryStream FromOutlookMsg(Stream outlookMsgStream)
    {
        // Unlike the MSG direction, MSG properties are not loaded and the certificate and sender
        // checks stay at their defaults.
        MailMessage message = new MailMessage()
        {
            Settings = new MailSettings()
            {
                DoNotCloseStreamAfterLoad = true,
                IgnoreInvalidTnefMessages = true,
                IgnoreUnparsableHeaders = true,
                IgnoreUnparsableSignatures = true
            }
        };

        message.Load(outlookMsgStream);

        MSMemoryStream mimeStream = new MSMemoryStream();

        try
        {
            message.Save(mimeStream, MailFormat.Mime);
        }
        catch
        {
            DisposeHelper.DisposeAndNull(ref mimeStream);
            throw;
        }

        return mimeStream;
    }

    /// <summary>
    /// Converts an Outlook MSG file to a MIME file.
    /// </summary>
    /// <param name="outlookMsgPath">Outlook message path.</param>
    /// <param name="mimePath">MIME path.</param>
    public static void FromOutlookMsg(string outlookMsgPath, string mimePath)
    {
        using (FileStream outlookMsgStream = FileHelper.Open(
            outlookMsgPath, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            using (MSMemoryStream mimeMsgStream = FromOutlookMsg(outlookMsgStream))
            {
                FileHelper.WriteStreamToFile(mimePath, mimeMsgStream);
            }
        }
    }

    /// <summary>
    /// The caller owns the returned entity; the simplified stream is disposed once parsing is done.
    /// </summary>
    public static MimeEntity2 MakeParsableForDisplayOrIndex(MSMemoryStream inputMimeStream)
    {
        using (var simplifiedMessageStream = MakeParsableForDisplayOrIndexMime(inputMimeStream))
        {
            MimeParserFactory reader = new MimeParserFactory();
            return reader.Parse(simplifiedMessageStream, false);
        }
    }

    private static bool MessageIsEncryptedOrSigned(MimeEntity2 mimeEntity)
    {
        var contentType = mimeEntity.ContentType;

        // Exact matches only, so a content type carrying parameters does not match here, unlike
        // the prefix match in MimeEntityParser.
        return contentType == "multipart/signed" ||
               contentType == "multipart/encrypted" ||
               contentType == "application/x-pkcs7-mime" ||
               contentType == "application/pkcs7-mime";
    }

    /// <summary>
    /// Determines if the message is parsable for display or indexing.
    /// Encrypted messages without a decryption key and clear-text signed messages are not parsable.
    /// </summary>
    public static bool IsParsableForDisplayOrIndex(MimeEntity2 mimeEntity)
    {
        if (MessageIsEncryptedOrSigned(mimeEntity))
        {
            return false;
        }

        // A non-multipart entity that is neither encrypted nor signed counts as parsable.
        if (mimeEntity.ContentTypeIsMultipart == false)
        {
            return true;
        }

        // A multipart entity with no children yields nothing to show or index.
        if (mimeEntity.ChildEntities.Count == 0)
        {
            // Probably not parsable
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns a new stream the caller must dispose; on any failure it holds a verbatim copy of the
    /// input instead.
    /// </summary>
    private static MSMemoryStream MakeParsableForDisplayOrIndexMime(MSMemoryStream inputMimeStream)
    {
        MSMemoryStream simplifiedMessageStream = new MSMemoryStream();

        try
        {
            var message = new MailMessage()
            {
                Settings = new MailSettings()
                {
                    DoNotCloseStreamAfterLoad = true,
                    IgnoreInvalidTnefMessages = true,
                    IgnoreUnparsableHeaders = true,
                    IgnoreUnparsableSignatures = true
                }
            };

            // Rewinds first, because the input may have been read before this call.
            inputMimeStream.Seek(0L, SeekOrigin.Begin);
            message.Load(inputMimeStream);

            // NOTE: This method must only kick in on encrypted messages ("with_key")
            // or we risk to display the decrypted payload, although the messages
            // body should not be readily accessible to users!
            if (message.IsEncrypted)
            {
                // Decryption needs a matching key available to the library; if none is found the
                // exception lands in the fallback below.
                message.Decrypt();
            }

            if (message.IsSigned)
            {
                message.RemoveSignature();
            }

            // The stream is rewound before it is returned, so the parser reads from the start.
            message.Save(simplifiedMessageStream);
        }
        catch (Exception ex)
        {
            DebugLog.Exception("MessageConverter.Convert", ex);

            // Fallback
            simplifiedMessageStream.SetLength(0);
            simplifiedMessageStream.Seek(0L, SeekOrigin.Begin);
            inputMimeStream.Seek(0L, SeekOrigin.Begin);
            // On failure the output is cleared and refilled with the untouched input, so callers
            // always get a usable message.
            StreamUtil.CopyToEnd(inputMimeStream, simplifiedMessageStream);
        }

        simplifiedMessageStream.Seek(0L, SeekOrigin.Begin);
        return simplifiedMessageStream;
    }
}
