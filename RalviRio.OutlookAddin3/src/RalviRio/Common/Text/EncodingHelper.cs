using System.Text;

namespace RalviRio.Common.Text
{
	/// <summary>
	/// Encodings used to read raw mail data.
	/// </summary>
	internal static class EncodingHelper
	{
		/// <summary>
		/// Raw header bytes are read one byte per character in the archive's own encoding, the same
		/// one the MIME parser uses, so every byte survives a round trip.
		/// </summary>
		public static readonly Encoding HeaderEncoding = ArchiveConstants.Encoding;
	}
}
