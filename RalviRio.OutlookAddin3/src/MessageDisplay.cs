/*
 * Loads archived messages for display and keeps their folder information current, all through the
 * IAdminApi service.
 */
using System;
using RalviRio.Common.Types;
using RalviRio.Core;

internal static class MessageDisplay
{
	public static MailArchiveEntry OpenMessageForDisplay (IAdminApi service, int gid, long mid)
	{
		MessageArchiveInfo info;
		MimeEntity2 msg;
		service.MessageRetrieve (gid, mid, true, true, out info, out msg);
		// If the parsed entity cannot be displayed, it is disposed and rebuilt from the raw MIME
		// stream, which is disposed once converted.
		if (!OutlookMessageConverter.IsParsableForDisplayOrIndex (msg)) {
			DisposeHelper.DisposeAndNull (ref msg);
			using (MSMemoryStream msgStream = service.MessageRetrieveMimeStream (gid, mid, false)) {
				msg = OutlookMessageConverter.MakeParsableForDisplayOrIndex(msgStream);
			}
		}
		IMailMessage x_src = new MimeMessageFromEntity ( gid, mid, msg);
		return new MailArchiveEntry ( info, x_src, msg );
	}

	public static bool RefreshFolderInformation (IAdminApi service, MailArchiveEntry msg)
	{
		RalviRio.Common.Types.MessageArchiveInfo info;
		MimeEntity2 tmpMsg;
		service.MessageRetrieve (msg.ArchiveInfo.Gid, msg.ArchiveInfo.Mid,
			false, false,
			out info, out tmpMsg);
		// Only a differing folder name, compared ignoring case, updates the entry and returns
		// true; a null info returns false.
		if (info != null && !msg.ArchiveInfo.Folder.Equals (info.Folder, StringComparison.InvariantCultureIgnoreCase)) {
			msg.ArchiveInfo.Folder = info.Folder;
			return true;
		}
		return false;
	}
}
