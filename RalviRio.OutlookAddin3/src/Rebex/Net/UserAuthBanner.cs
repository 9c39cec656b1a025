using System.Text;

namespace Rebex.Net
{
	/// <summary>
	/// Represents a SSH_MSG_USERAUTH_BANNER response (SSH Authentication Protocol).
	/// </summary>
	internal class UserAuthBanner : Packet
	{
		private string _message;

		/// <summary>
		/// Gets the banner message.
		/// </summary>
		public string Message
		{
			get { return _message; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UserAuthBanner"/> class by parsing the response.
		/// </summary>
		public UserAuthBanner(byte[] buffer, int offset, int count, System.Text.Encoding encoding)
		{
			PacketParser msg = new PacketParser(buffer, offset, count, encoding);
			byte type = msg.ReadByte();
			if (type != (byte)PacketType.UserAuthBanner)
				throw new SshException(SshDisconnectReason.ProtocolError, StringUtil.Format("Unexpected packet {0}.", type));
			string buffBanner = msg.ReadString();

			// sanitize output since it might be used for exception generation
			StringBuilder banner = new StringBuilder();
			for (int i = 0; i < buffBanner.Length; i++)
			{
				char c = buffBanner[i];
				// Control characters below space and DEL become spaces, but '\n' is kept. For
				// example, "a\r\nb" becomes "a \nb", and a tab becomes a space.
				if ((c >= ' ' && c != '\x7F') || c == '\n')
					banner.Append(c);
				else
					banner.Append(' ');
			}
			_message = banner.ToString();
			// The language tag is read and discarded.
			msg.ReadString(); // language tag
		}
	}
}
