/*
 * Pairs a message's archive record with its mail object and an optional parsed MIME tree, and
 * renders them as readable text. The error flag is taken once in the constructor, so later changes
 * to the tree don't update HasErrors. The entry disposes the MIME entity in Dispose but only
 * clears the other two references. Dump reads the archive record, so it must run before Dispose.
 */
using System;
using System.Text;
using RalviRio.Common.Types;
using RalviRio.Core;

internal sealed class MailArchiveEntry : IDisposable
{
    private MessageArchiveInfo archiveInfo;
    private IMailMessage mail;
    /// <summary>
    /// Result of the tree's recursive error check, false when there is no tree.
    /// </summary>
    private bool hasErrors;
    private MimeEntity2 mimeEntity;

    public MailArchiveEntry(MessageArchiveInfo archiveInfo, IMailMessage mail, MimeEntity2 mimeEntity)
    {
        if (archiveInfo == null)
        {
            throw new ArgumentNullException("archiveInfo");
        }
        if (mail == null)
        {
            throw new ArgumentNullException("mail");
        }
        this.archiveInfo = archiveInfo;
        if (mimeEntity != null)
        {
            hasErrors = mimeEntity.RecursiveHasErrors();
        }
        else
        {
            hasErrors = false;
        }
        this.mail = mail;
        this.mimeEntity = mimeEntity;
    }

    public void Dispose()
    {
        archiveInfo = null;
        mail = null;
        DisposeHelper.DisposeAndNull(ref mimeEntity);
        GC.SuppressFinalize(this);
    }

    public MessageArchiveInfo ArchiveInfo
    {
        get { return archiveInfo; }
    }

    public IMailMessage Mail
    {
        get { return mail; }
    }

    public bool HasErrors
    {
        get { return hasErrors; }
    }

    public override string ToString()
    {
        // Uses the machine's local zone; call Dump directly for another zone.
        return Dump(TimeZoneInfo.Local);
    }

    public string Dump(TimeZoneInfo timeZoneInfo)
    {
        string messageId = archiveInfo.MessageID;
        string uid2;
        string uid3;
        DateTime? mapiSubmitTime;
        // GetUids derives the second and third ids and an optional MAPI submit time from the
        // header hash, reading it according to the HeaderHashMapi flag.
        ClientSubmitHeaderHash.GetUids(archiveInfo.HeaderHash, EnumExtensions.IsSet((MessageFlags)archiveInfo.Flags, MessageFlags.HeaderHashMapi), out uid2, out uid3, out mapiSubmitTime);

        StringBuilder builder = new StringBuilder();
        builder.AppendLine("$ File Group:    " + archiveInfo.Gid.ToString());
        builder.AppendLine("$ Message:       " + archiveInfo.Mid.ToString());
        builder.AppendLine("$ Folder:        " + archiveInfo.Folder);
        // Stored dates are UTC and are converted to the requested zone only for display.
        builder.AppendLine("$ Date:          " + TimeZoneInfo.ConvertTimeFromUtc(archiveInfo.DateUtc, timeZoneInfo).ToString());
        builder.AppendLine("$ Archive Date:  " + TimeZoneInfo.ConvertTimeFromUtc(archiveInfo.ArcDateUtc, timeZoneInfo).ToString());
        builder.AppendLine("$ UID 1:         " + messageId);
        builder.AppendLine("$ UID 2:         " + uid2);
        builder.AppendLine("$ UID 3:         " + uid3);
        // This line is written only when GetUids returned a time.
        if (mapiSubmitTime.HasValue)
        {
            builder.AppendLine("$ MAPI CST:      " + TimeZoneInfo.ConvertTimeFromUtc(mapiSubmitTime.Value, timeZoneInfo).ToString());
        }
        builder.AppendLine();
        builder.AppendLine("$ Size:          " + archiveInfo.Size.ToString());
        builder.AppendLine("$ Flags:         " + MessageFlagIndex.GetIndexString((MessageFlags)archiveInfo.Flags));
        // The MIME dump is appended only when a tree was given.
        if (mimeEntity != null)
        {
            builder.Append(mimeEntity.Dump());
        }
        return builder.ToString();
    }
}
