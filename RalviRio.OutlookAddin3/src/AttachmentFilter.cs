/*
 * Returns the message's attachments that carry a file name, as a new array; a null attachment
 * collection gives an empty array, not null.
 */
using System.Collections.Generic;

internal static class AttachmentFilter
{
    public static Attachment[] GetAttachmentsWithFileName(IMailMessage mailMessage)
    {
        List<Attachment> result = new List<Attachment>();
        if (mailMessage.Attachments != null)
        {
            foreach (Attachment attachment in mailMessage.Attachments)
            {
                // Only a null FileName is dropped, so an empty name still passes.
                if (attachment.FileName != null)
                {
                    result.Add(attachment);
                }
            }
        }
        return result.ToArray();
    }
}
