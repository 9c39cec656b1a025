namespace Rebex.Net
{
	/// <summary>
	/// Represents a SSH_MSG_USERAUTH_FAILURE response (SSH Authentication Protocol).
	/// </summary>
	internal class UserAuthFailure : Packet
	{
		private string[] _list;
		private bool _partialSuccess;

		/// <summary>
		/// Gets a list of authentications that can continue.
		/// </summary>
		public string[] Authentications
		{
			get { return _list; }
		}

		/// <summary>
		/// Indicates whether the preceding authentication request was successful.
		/// </summary>
		public bool PartialSuccess
		{
			get { return _partialSuccess; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UserAuthFailure"/> class by parsing the response.
		/// </summary>
		public UserAuthFailure(byte[] buffer, int offset, int count, System.Text.Encoding encoding)
		{
			PacketParser msg = new PacketParser(buffer, offset, count, encoding);
			byte type = msg.ReadByte();
			if (type != (byte)PacketType.UserAuthFailure)
				throw new SshException(SshDisconnectReason.ProtocolError, StringUtil.Format("Unexpected packet {0}.", type));
			// The field order is fixed: the method list that can continue, then the
			// partial-success flag.
			_list = msg.ReadNameList();
			// True means the previous request was accepted but more methods are still required.
			_partialSuccess = msg.ReadBoolean();
		}
	}
}
