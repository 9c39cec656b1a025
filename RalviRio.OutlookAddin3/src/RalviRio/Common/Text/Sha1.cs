using System.Security.Cryptography;
using System.Text;

namespace RalviRio.Common.Text
{
	/// <summary>
	/// SHA-1 of texts, as used for the hash that names a message without a Message-ID.
	/// </summary>
	internal static class Sha1
	{
		/// <summary>
		/// The SHA-1 of the UTF-8 bytes of text, as 40 lowercase hex digits.
		/// </summary>
		public static string HashString(string text)
		{
			using (SHA1 sha1 = SHA1.Create())
				return HexConverter.ToString(sha1.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty)));
		}
	}
}
