/*
 * Declares an empty public class with no fields or methods.
 */
namespace RalviRio.Common.Mail
{
	public class MailAttachmentRef
	{
	}
}
