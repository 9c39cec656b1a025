/*
 * Classifies a file on disk as mbox, Outlook MSG, RFC 822 or unknown. Detect first rejects names
 * and extensions listed in nonMessageFiles without opening the file. It then reads the first 16
 * bytes and compares their start with the two byte signatures set up by the static constructor,
 * and falls back to the extension only when neither signature matches.
 */
using System;
using System.IO;

internal static class MessageFileDetector
{
    private static byte[] signatureMbox;
    private static byte[] signatureOutlookMsg;
    private static string[] rfc822extensions;
    private static string[] nonMessageFiles;

    static MessageFileDetector()
    {
        signatureMbox = System.Text.Encoding.ASCII.GetBytes("From ");
        signatureOutlookMsg = new byte[] { 0xD0, 0xCF };
        rfc822extensions = new string[] { ".eml", ".cnm", ".msg" };
        nonMessageFiles = new string[] { ".msf", "junklog.html", "rules.dat", "msgfilterrules.dat", ".rc", "hostinfo.dat", ".dat" };
    }

    /// <summary>
    /// Detects the format of a message file.
    /// </summary>
    /// <param name="path">File path.</param>
    /// <returns>Detected format.</returns>
    public static MessageSourceFormat Detect(string path)
    {
        string fileName = Path.GetFileName(path).ToLowerInvariant();
        string extension = PathHelpers.SafeGetExtension(path).ToLowerInvariant();

        // Both the lowercase full file name and the extension are looked up, so "Inbox.msf" and
        // "rules.dat" return Unknown before the file is touched.
        if (Array.IndexOf(nonMessageFiles, fileName) != -1 || Array.IndexOf(nonMessageFiles, extension) != -1)
        {
            return MessageSourceFormat.Unknown;
        }

        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            byte[] buffer = new byte[16];

            // A file shorter than 16 bytes is Unknown even with an .eml extension.
            if (stream.Read(buffer, 0, buffer.Length) != buffer.Length)
            {
                return MessageSourceFormat.Unknown;
            }

            // Content wins over extension: an .eml file starting with "From " is Mbox.
            if (CheckSignature(buffer, signatureMbox))
            {
                return MessageSourceFormat.Mbox;
            }

            if (CheckSignature(buffer, signatureOutlookMsg))
            {
                return MessageSourceFormat.OutlookMsg;
            }

            if (Array.IndexOf(rfc822extensions, extension) != -1)
            {
                return MessageSourceFormat.Rfc822;
            }

            return MessageSourceFormat.Unknown;
        }
    }

    private static bool CheckSignature(byte[] buffer, byte[] signature)
    {
        // Compares only signature.Length bytes, so the buffer must be at least that long; the
        // 16-byte buffer from Detect covers both signatures.
        for (int i = 0; i < signature.Length; ++i)
        {
            if (buffer[i] != signature[i])
            {
                return false;
            }
        }

        return true;
    }
}
