// Stands in for the mail library's Rebex.Mime.Headers.IHeader: a parsed header value that can be
// copied and written back in header form, as MailAddress and MailAddressCollection implement it.
using System.IO;

namespace Rebex.Mime.Headers
{
	public interface IHeader
	{
		IHeader Clone();

		void Encode(TextWriter writer);
	}
}
