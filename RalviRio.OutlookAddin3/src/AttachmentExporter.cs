/*
 * Writes an attachment's content into a caller-supplied stream, using the first usable source
 * among the attachment's references and failing when none applies.
 */
using System;
using System.IO;
using RalviRio.Core;

internal static class AttachmentExporter
{
	public static void GetAttachmentContents(IAdminApi service, Attachment attachment, Stream toStream)
	{
		if (attachment == null) throw new ArgumentNullException("attachment");
		if (toStream == null) throw new ArgumentNullException("toStream");

		// Each reference kind is found as the first array element of that type. Sources are tried
		// in a fixed order: the archived message on the server, then the decoded in-memory MIME
		// entity, then a held memory stream.
		if (attachment.References != null) {
			MessageEventItem archiveRef = Array.Find (attachment.References,
				delegate (MailItemBase m) { return (m is MessageEventItem); }) as MessageEventItem;
			MimeEntityItem inMemRef = Array.Find (attachment.References,
				delegate (MailItemBase m) { return (m is MimeEntityItem); }) as MimeEntityItem;
			StreamedMailItem streamRef = Array.Find (attachment.References,
				delegate (MailItemBase m) { return (m is StreamedMailItem); }) as StreamedMailItem;

			if (archiveRef != null) {
				using (MSMemoryStream fromStream = service.MessageRetrieveAttachment (archiveRef.Gid, archiveRef.Mid, archiveRef.Eid)) {
					fromStream.Seek(0L, SeekOrigin.Begin);
					StreamUtil.CopyToEnd(fromStream, toStream);
				}
				return;
			} else if (inMemRef != null && inMemRef.MimeEntity != null && inMemRef.MimeEntity.Data != null) {
				inMemRef.MimeEntity.GetDecodedData(toStream);
				return;
			} else if (streamRef != null && streamRef.MemoryStream != null) {
				streamRef.MemoryStream.Seek(0L, SeekOrigin.Begin);
				StreamUtil.CopyToEnd(streamRef.MemoryStream, toStream);
				return;
			}
		}

		// Reached when References is null or no reference has usable data.
		throw new Exception("Unable to access attachment.");
	}
}
