/*
 * Describes a mail attachment by its file name, content ID, content type and attachment
 * references.
 */
namespace RalviRio.Common.Mail
{
    public interface IMailAttachment
    {
        string FileName { get; }
        string ContentID { get; }
        string ContentType { get; }
        MailAttachmentRef[] References { get; }
    }
}
