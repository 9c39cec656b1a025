/*
 * Copies an attachment's bytes into a caller-supplied stream, choosing the source from the
 * attachment's reference objects. Three reference kinds are looked up, and the first usable one
 * wins in a fixed order: an archive reference read back through the message service, then a MIME
 * entity held in memory, then a raw memory stream. An attachment with no references, or with none
 * of these usable, raises an exception and writes nothing.
 */
using RalviRio.Common.Mail;
using RalviRio.Core;
using System;
using System.IO;
using System.Linq;

namespace RalviRio.Common.ClientLogic
{
    public static class MessageAttachmentProvider
    {
        public static void CopyContents(IMessageService messageService, IMailAttachment messageAttachment, Stream destinationStream)
        {
            if (messageAttachment == null)
                throw new ArgumentNullException(nameof(messageAttachment));

            if (destinationStream == null)
                throw new ArgumentNullException(nameof(destinationStream));

            if (messageAttachment.References != null)
            {
                // Each lookup takes only the first reference of its type, so further references of
                // the same kind are ignored.
                var archiveMessageAttachmentRef = messageAttachment.References.FirstOrDefault(r => r is Archive.ArchiveMessageAttachmentRef) as Archive.ArchiveMessageAttachmentRef;
                var mimeMessageAttachmentRef = messageAttachment.References.FirstOrDefault(r => r is Core.MailClient.MimeMessageAttachmentRef) as Core.MailClient.MimeMessageAttachmentRef;
                var memoryStreamAttachmentRef = messageAttachment.References.FirstOrDefault(r => r is ControlLogic.MemoryStreamAttachmentRef) as ControlLogic.MemoryStreamAttachmentRef;

                if (archiveMessageAttachmentRef != null)
                {
                    using (var attachmentStream = messageService.ReadAttachmentStream(archiveMessageAttachmentRef.Gid, archiveMessageAttachmentRef.Mid, archiveMessageAttachmentRef.Eid))
                    {
                        // Rewinds before copying so the whole attachment is written even if the
                        // service hands back a stream not positioned at its start; the stream is
                        // disposed once the copy ends.
                        attachmentStream.Seek(0, SeekOrigin.Begin);
                        attachmentStream.CopyTo(destinationStream);
                    }
                }
                else if (mimeMessageAttachmentRef != null && mimeMessageAttachmentRef.MimeEntity != null && mimeMessageAttachmentRef.MimeEntity.Data != null)
                {
                    mimeMessageAttachmentRef.MimeEntity.CopyContents(destinationStream);
                }
                else if (memoryStreamAttachmentRef != null && memoryStreamAttachmentRef.MemoryStream != null)
                {
                    // The memory stream belongs to the reference and is not disposed here;
                    // rewinding lets the same attachment be copied again later.
                    memoryStreamAttachmentRef.MemoryStream.Seek(0, SeekOrigin.Begin);
                    memoryStreamAttachmentRef.MemoryStream.CopyTo(destinationStream);
                }
                else
                {
                    throw new Exception("No supported attachment reference.");
                }
            }
            else
            {
                throw new Exception("No supported attachment reference.");
            }
        }
    }
}
