// Stands in for the mail library's Rebex.EncodingTools: the shared encodings its classes use.
// Default is the byte-for-character encoding (ISO-8859-1) that HeaderTextWriter writes raw
// header bytes with; ASCII the encoding of Base64 text.
using System.Text;

namespace Rebex
{
	internal static class EncodingTools
	{
		public static readonly Encoding Default = Encoding.GetEncoding(28591);

		public static readonly Encoding ASCII = Encoding.ASCII;
	}
}
