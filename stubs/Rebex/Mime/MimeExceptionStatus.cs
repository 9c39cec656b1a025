// Stands in for the mail library's Rebex.Mime.MimeExceptionStatus: what kind of failure a
// MimeException reports, with the values its callers name.
namespace Rebex.Mime
{
	public enum MimeExceptionStatus
	{
		UnspecifiedError,
		HeaderParserError,
		MessageParserError
	}
}
