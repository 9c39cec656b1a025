namespace System.Text
{
	/// <summary>
	/// Base32 (RFC 4648 alphabet A-Z, 2-7) without padding, as authenticator apps take a shared
	/// secret typed in by hand or read from an otpauth:// link.
	/// </summary>
	internal sealed class Base32Encoder
	{
		private const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

		public string Encode(byte[] data)
		{
			var result = new StringBuilder((data.Length * 8 + 4) / 5);
			int buffer = 0;
			int bits = 0;
			foreach (byte b in data)
			{
				buffer = (buffer << 8) | b;
				bits += 8;
				while (bits >= 5)
				{
					bits -= 5;
					result.Append(Alphabet[(buffer >> bits) & 31]);
				}
			}
			if (bits > 0)
			{
				result.Append(Alphabet[(buffer << (5 - bits)) & 31]);
			}
			return result.ToString();
		}
	}
}
