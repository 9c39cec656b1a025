/*
 * Collects the attachments of an MsgMessage owner, turning file paths, streams and embedded
 * messages into AttachmentEntity objects. Every overload ends in a constructor that receives the
 * owner and the current item count as the new entry's index, then hands the entity to the base
 * Add. Shorter overloads forward to fuller ones with a null display name. The linked-resource
 * overloads also mark the attachment hidden.
 */
using System;
using System.IO;
using Rebex;
using Rebex.Mail;
using Rebex.Mime;
using Rebex.Mime.Headers;
using Rebex.IO;

namespace Rebex.OutlookMessages
{
	internal class AttachmentEntityCollection : EntityCollection<AttachmentEntity>
	{
		internal AttachmentEntityCollection(MsgMessage owner)
			: base(owner)
		{
		}

		public AttachmentEntity Add(MsgMessage message)
		{
			return this.Add(message, null);
		}

		public AttachmentEntity Add(MsgMessage message, string displayName)
		{
			// Items.Count is read before the entity is stored, so the first attachment gets index
			// 0 and the next one index 1.
			AttachmentEntity attachment = new AttachmentEntity(Owner, message, Items.Count, displayName);
			return this.Add(attachment);
		}

		public AttachmentEntity Add(string filePath)
		{
			return this.Add(filePath, null);
		}

		public AttachmentEntity Add(string filePath, string displayName)
		{
			// The file stream is disposed as soon as the inner Add returns, and only the file
			// name, not the full path, is passed on.
			using (FileStream input = File.OpenRead(filePath))
				return this.Add(input, Path.GetFileName(filePath), displayName);
		}

		public AttachmentEntity Add(Stream inputStream)
		{
			// The name is taken from the stream itself through FileUtil, and no display name is
			// given.
			string fileName = FileUtil.GetFileNameFromStream(inputStream);
			return this.Add(inputStream, fileName, null);
		}

		public AttachmentEntity Add(Stream inputStream, string fileName, string displayName)
		{
			AttachmentEntity attachment = new AttachmentEntity(Owner, inputStream, Items.Count, fileName, displayName);
			return this.Add(attachment);
		}

		public AttachmentEntity Add(Stream inputStream, string fileName, string displayName, string contentType, string contentId, string contentLocation)
		{
			AttachmentEntity attachment = new AttachmentEntity(Owner, inputStream, Items.Count, fileName, displayName, contentType, contentId, contentLocation);
			return this.Add(attachment);
		}

		public AttachmentEntity Add(Stream inputStream, string fileName, string displayName, string mediaType, string charSet, string contentId, string contentLocation)
		{
			AttachmentEntity attachment = new AttachmentEntity(Owner, inputStream, Items.Count, fileName, displayName, mediaType, charSet, contentId, contentLocation);
			return this.Add(attachment);
		}

		public AttachmentEntity AddLinkedResource(Stream inputStream, string fileName, string contentType, string contentId, string contentLocation)
		{
			AttachmentEntity attachment = new AttachmentEntity(Owner, inputStream, Items.Count, fileName, null, contentType, contentId, contentLocation);
			// The display name is null and AttachmentHidden is set to true, unlike the plain Add
			// overloads.
			attachment.Properties.Add(PropertyTag.AttachmentHidden, true);
			return this.Add(attachment);
		}

		public AttachmentEntity AddLinkedResource(Stream inputStream, string fileName, string mediaType, string charSet, string contentId, string contentLocation)
		{
			AttachmentEntity attachment = new AttachmentEntity(Owner, inputStream, Items.Count, fileName, null, mediaType, charSet, contentId, contentLocation);
			attachment.Properties.Add(PropertyTag.AttachmentHidden, true);
			return this.Add(attachment);
		}
	}
}
