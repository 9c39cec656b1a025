// Stands in for the mail library's Rebex.Mime.TransferEncoding: the Content-Transfer-Encoding
// values of RFC 2045, as the common MIME code switches over them.
namespace Rebex.Mime
{
	public enum TransferEncoding
	{
		SevenBit,
		EightBit,
		Binary,
		QuotedPrintable,
		Base64,
		Unknown
	}
}
