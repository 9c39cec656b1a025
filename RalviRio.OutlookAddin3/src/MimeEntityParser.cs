/*
 * Builds a MimeEntity2 tree from a byte source, reading it line by line through a LineReader. Each
 * entity collects header lines up to an empty line and then body lines. A line matching the
 * entity's own multipart boundary starts a recursive parse of a child. A line matching any
 * enclosing boundary is pushed back and ends the entity, so the parent sees it. The shared
 * boundaries stack carries every enclosing boundary down the recursion. After the body is read,
 * the data is decoded by its transfer encoding where possible and then hashed.
 */
using IO = System.IO;
using RalviRio.Core;
using System;
using System.Collections.Generic;

internal static class MimeEntityParser
{
    private static readonly int MaxLineLength = 1024;
    /// <summary>
    /// Header lines starting with this prefix or with the gateway prefix below are left out of the
    /// stored header text.
    /// </summary>
    private static readonly byte[] XRalviRioDash = ArchiveConstants.Encoding.GetBytes("X-RalviRio-");
    private static readonly byte[] XRalviRioGatewayDash = ArchiveConstants.Encoding.GetBytes(RalviRio.Common.Mime.Header.RalviRioGatewayMailAttributePrefix);
    private static readonly byte[] CRBytes = new byte[] { (byte)'\r' };
    private static readonly byte[] LFBytes = new byte[] { (byte)'\n' };
    private static readonly byte[] CRLFBytes = new byte[] { (byte)'\r', (byte)'\n' };
    private static readonly byte[] NoneBytes = new byte[0];

    /// <summary>
    /// Parses a MIME message.
    /// </summary>
    /// <param name="stream">Source that contains the MIME message.</param>
    /// <returns>MIME entity root.</returns>
    public static MimeEntity2 Parse(ByteSource stream, bool forStorage)
    {
        // Starts at the root with an empty boundary stack; only the root is checked for encrypted
        // or signed content.
        return Parse(
            new LineReader(stream),
            forStorage, true, new Stack<byte[]>()
        );
    }

    /// <summary>
    /// Maps the break the reader recorded to the bytes written back, so original line endings are
    /// reproduced; None and any other value give no bytes.
    /// </summary>
    private static byte[] BytesFromLineBreak(LineReader.LineBreak lineBreak)
    {
        switch (lineBreak)
        {
            case LineReader.LineBreak.CR:
                return CRBytes;
            case LineReader.LineBreak.LF:
                return LFBytes;
            case LineReader.LineBreak.CRLF:
                return CRLFBytes;
            default:
                return NoneBytes;
        }
    }

    /// <summary>
    /// Parses one entity, header then body; on return the reader stands either at end of stream or
    /// just before the enclosing boundary line that ended the entity.
    /// </summary>
    private static MimeEntity2 Parse(LineReader reader, bool forStorage, bool root, Stack<byte[]> boundaries)
    {
        MimeEntity2 mimeEntity = new MimeEntity2();

        try
        {
            byte[] lineBuffer = new byte[MaxLineLength];
            int lineLength;
            // Set when the header ends at an enclosing boundary or at end of stream; such an
            // entity gets no body, no data and no hash.
            bool connectionWasShutDownRightAfterLoose = false;

            // Header
            using (MSMemoryStream headerStream = new MSMemoryStream())
            {
                // Continuation lines of a skipped own header are skipped with it.
                bool skippingOwnHeader = false;
                // Stops at a 0-length line, the blank line ending the header, or at -1.
                while ((lineLength = reader.ReadLine(lineBuffer)) > 0)
                {
                    if (lineLength > 2 && lineBuffer[0] == (byte)'-' && lineBuffer[1] == (byte)'-')
                    {
                        int trimmedLineLength = GetTrimmedLineLength(lineBuffer, lineLength);

                        // Boundary
                        if (IsBoundary(lineBuffer, trimmedLineLength, boundaries))
                        {
                            // Pushed back so the enclosing parse meets the boundary on its next
                            // read.
                            reader.UnreadLine(lineBuffer, lineLength);
                            connectionWasShutDownRightAfterLoose = true;
                            break;
                        }
                    }

                    // Skip own headers
                    if (lineBuffer[0] != (byte)' ' && lineBuffer[0] != (byte)'\t')
                    {
                        skippingOwnHeader = LineStartsWith(lineBuffer, lineLength, XRalviRioDash)
                            || LineStartsWith(lineBuffer, lineLength, XRalviRioGatewayDash);
                    }
                    if (!skippingOwnHeader)
                    {
                        // A break is written before each kept line after the first and never after
                        // the last, so the header text has no trailing break.
                        if (headerStream.Length > 0 && reader.PreviousLineBreak != LineReader.LineBreak.None)
                        {
                            // Last line ended with a line break
                            byte[] lineBreakBytes = BytesFromLineBreak(reader.PreviousLineBreak);
                            headerStream.Write(lineBreakBytes, 0, lineBreakBytes.Length);
                        }

                        headerStream.Write(lineBuffer, 0, lineLength);
                    }
                }

                if (lineLength == -1)
                {
                    // End of stream
                    connectionWasShutDownRightAfterLoose = true;
                }

                mimeEntity.HeaderString = ArchiveConstants.Encoding.GetString(headerStream.ToArray());
            }

            // The body is read only when the header ended at a blank line.
            if (!connectionWasShutDownRightAfterLoose)
            {
                string[] encryptedContentTypes =
                    {
                        "multipart/signed",
                        "multipart/encrypted",
                        "application/x-pkcs7-mime",
                        "application/pkcs7-mime"
                    };

                bool isEncryptedPart = false;

                // Only the root parsed for storage is checked; for signed or encrypted content its
                // body is kept verbatim, with no boundary handling and no decoding.
                if (root && forStorage)
                {
                    string contentType = mimeEntity.ContentType;

                    if (contentType != null)
                    {
                        // Avoid anything encrypted
                        foreach (string ct in encryptedContentTypes)
                        {
                            if (contentType.StartsWith(ct, StringComparison.Ordinal))
                            {
                                isEncryptedPart = true;
                                break;
                            }
                        }
                    }
                }

                bool multipart = !isEncryptedPart && mimeEntity.ContentTypeIsMultipart;
                byte[] boundary = null;

                if (multipart)
                {
                    // Boundary lines carry two leading dashes: a Content-Type boundary "abc" gives
                    // "--abc".
                    boundary = ArchiveConstants.Encoding.GetBytes("--" + mimeEntity.ContentTypeBoundary);
                }

                // Unlike the header loop, empty lines (0) are read too; only -1 ends the body.
                while ((lineLength = reader.ReadLine(lineBuffer)) >= 0)
                {
                    if (!isEncryptedPart && lineLength > 2 &&
                        lineBuffer[0] == (byte)'-' && lineBuffer[1] == (byte)'-')
                    {
                        int trimmedLineLength = GetTrimmedLineLength(lineBuffer, lineLength);

                        // Enclosing boundaries are checked before this entity's own, and the line
                        // is pushed back so the parent handles it.
                        if (IsBoundary(lineBuffer, trimmedLineLength, boundaries))
                        {
                            reader.UnreadLine(lineBuffer, lineLength);
                            break;
                        }
                        else if (multipart && IsBoundary(lineBuffer, trimmedLineLength, boundary))
                        {
                            // Trimmed length is boundary plus two only for the "--abc--" form that
                            // closes the part list; that line is skipped and reading goes on.
                            if (trimmedLineLength == boundary.Length + 2)
                            {
                                // Closing boundary
                                continue;
                            }
                            else
                            {
                                // Go to first non-empty line
                                do
                                {
                                    // Empty lines after an opening boundary are dropped; the first
                                    // non-empty line is pushed back to be read as the child's
                                    // first header line.
                                    lineLength = reader.ReadLine(lineBuffer);
                                } while (lineLength == 0);

                                if (lineLength != -1)
                                {
                                    reader.UnreadLine(lineBuffer, lineLength);
                                }

                                // Child
                                boundaries.Push(boundary);
                                // The own boundary stays on the stack for the child's whole parse,
                                // so the child stops at it and leaves it for this loop; it is
                                // popped once the child returns.
                                MimeEntity2 child = Parse(reader, forStorage, false, boundaries);

                                mimeEntity.ChildEntities.Add(child);
                                boundaries.Pop();

                                continue;
                            }
                        }
                    }

                    // Data is created at the first non-empty line, so a body's leading empty lines
                    // are dropped while later ones are kept. For multipart entities, lines outside
                    // child parts, such as text before the first boundary or after the closing
                    // one, end up here too. Encrypted parts start storing at the first line, empty
                    // or not.
                    if (mimeEntity.Data == null && (isEncryptedPart || lineLength > 0))
                    {
                        if (isEncryptedPart || (!isEncryptedPart && lineLength != 0))
                        {
                            mimeEntity.Data = new MSMemoryStream();
                            mimeEntity.ContentIsDecoded = false;
                        }
                    }

                    if (mimeEntity.Data != null)
                    {
                        // As in the header, breaks go only between lines.
                        if (mimeEntity.Data.Length > 0 && reader.PreviousLineBreak != LineReader.LineBreak.None)
                        {
                            // Last line ended with a line break
                            byte[] lineBreakBytes = BytesFromLineBreak(reader.PreviousLineBreak);
                            mimeEntity.Data.Write(lineBreakBytes, 0, lineBreakBytes.Length);
                        }

                        mimeEntity.Data.Write(lineBuffer, 0, lineLength);
                    }
                }

                if (mimeEntity.Data != null)
                {
                    if (!isEncryptedPart)
                    {
                        // Decode

                        var transferEncoding = mimeEntity.ContentTransferEncoding;

                        // With an Unknown encoding the raw bytes stay in Data and ContentIsDecoded
                        // stays false.
                        if (transferEncoding != System.Net.Mime.TransferEncoding.Unknown)
                        {
                            TransferEncoding2 method = TransferEncoderFactory.CreateFromEnconding(transferEncoding);
                            MSMemoryStream decodedDataStream = new MSMemoryStream();

                            try
                            {
                                // Data was just written, so it is rewound before decoding.
                                mimeEntity.Data.Seek(0L, IO.SeekOrigin.Begin);
                                method.Decode(mimeEntity.Data, decodedDataStream, true);

                                // The raw stream is replaced, and the decoded stream now belongs
                                // to the entity.
                                mimeEntity.Data.Dispose();
                                mimeEntity.Data = decodedDataStream;
                                decodedDataStream = null;

                                mimeEntity.ContentIsDecoded = true;
                            }
                            catch (FormatException)
                            {
                                // Malformed encoded content is not an error: the raw bytes stay
                                // and ContentIsDecoded stays false. Other exceptions propagate.
                                DisposeHelper.DisposeAndNull(ref decodedDataStream);
                            }
                            catch (Exception)
                            {
                                DisposeHelper.DisposeAndNull(ref decodedDataStream);
                                throw;
                            }
                        }
                    }

                    // The hash covers the decoded bytes when decoding succeeded and the raw bytes
                    // otherwise.
                    mimeEntity.ContentHash = StreamUtil.ComputeHash(mimeEntity.Data);
                }

            }

            return mimeEntity;
        }
        catch
        {
            // The partly built entity is disposed before rethrowing, so a failed parse hands
            // nothing back.
            DisposeHelper.DisposeAndNull(ref mimeEntity);
            throw;
        }
    }

    /// <summary>
    /// True if the line matches the boundary of any enclosing multipart entity on the stack.
    /// </summary>
    private static bool IsBoundary(byte[] line, int lineLength, Stack<byte[]> boundaries)
    {
        foreach (byte[] boundary in boundaries)
        {
            if (IsBoundary(line, lineLength, boundary))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Accepts the opening form, exactly the boundary, or the closing form, the boundary followed
    /// by "--". With boundary "--abc", both "--abc" and "--abc--" match, but "--abcd" does not.
    /// </summary>
    private static bool IsBoundary(byte[] line, int lineLength, byte[] boundary)
    {
        if (lineLength != boundary.Length && lineLength != boundary.Length + 2)
        {
            return false;
        }

        for (int i = 0; i < boundary.Length; ++i)
        {
            if (line[i] != boundary[i])
            {
                return false;
            }
        }

        if (lineLength == boundary.Length + 2)
        {
            if (line[lineLength - 2] != '-' || line[lineLength - 1] != '-')
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Prefix test; a line shorter than the prefix never matches.
    /// </summary>
    private static bool LineStartsWith(byte[] line, int lineLength, byte[] str)
    {
        if (lineLength < str.Length)
        {
            return false;
        }

        for (int i = 0; i < str.Length; ++i)
        {
            if (line[i] != str[i])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Drops trailing bytes up to and including space, which covers tabs, CR and LF: "--abc"
    /// followed by a space and a tab trims from 7 to 5.
    /// </summary>
    private static int GetTrimmedLineLength(byte[] line, int lineLength)
    {
        while (lineLength > 0 && line[lineLength - 1] <= (byte)' ')
        {
            --lineLength;
        }

        return lineLength;
    }
}
