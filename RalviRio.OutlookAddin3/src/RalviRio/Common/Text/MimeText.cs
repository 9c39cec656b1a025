namespace RalviRio.Common.Text
{
	/// <summary>
	/// Text helpers for mail headers.
	/// </summary>
	internal static class MimeText
	{
		/// <summary>
		/// Splits text at every line break (CR LF, LF or CR); an empty text gives one empty line.
		/// </summary>
		public static string[] SplitIntoLines(string text)
		{
			return text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
		}
	}
}
