// Stands in for the mail library's Rebex.EncodingTools: the shared encodings its classes use.
// Default is the byte-for-character encoding (ISO-8859-1) that HeaderTextWriter writes raw
// header bytes with.
using System.Text;

namespace Rebex
{
	internal static class EncodingTools
	{
		public static readonly Encoding Default = Encoding.GetEncoding(28591);
	}
}
