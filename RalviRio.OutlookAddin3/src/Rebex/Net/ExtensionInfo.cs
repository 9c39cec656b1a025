namespace Rebex.Net
{
	using System.Text;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Extension negotiation packets.
	/// </summary>
	/// <remarks>
	/// byte      SSH_MSG_EXT_INFO (value 7)
	/// uint32    nr-extensions
	/// repeat the following for each extension:
	/// string    extension-name
	/// string    extension-value (binary)
	/// </remarks>
    internal class ExtensionInfo : Packet
    {
		/// <summary>
		/// Names compare case-insensitively, so names differing only in case share one entry.
		/// </summary>
		private readonly Dictionary<string, byte[]> _extensions = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

	    /// <summary>
		/// Gets the server signature algorithms announced by the server, or null if not present.
		/// </summary>
        public string GetServerSignatureAlgorithms()
        {
            byte[] buffer;
            if (!_extensions.TryGetValue("server-sig-algs", out buffer))
            {
                return null;
            }

            // The value is returned as one ASCII string, without splitting.
            return EncodingTools.ASCII.GetString(buffer);
        }

	    /// <summary>
		/// Writes the packet to the specified stream.
		/// </summary>
		/// <param name="output">Stream to write to.</param>
		public override void Write(EnhancedMemoryStream output)
		{
			Write(output, Constants.SshMsgExtInfo); // byte      SSH_MSG_EXT_INFO (value 7)
			// The count comes from the dictionary, so it always matches the number of pairs
			// written.
			Write(output, _extensions.Count);       // uint32    nr-extensions

			// Dictionary enumeration order is not guaranteed, so pairs may go out in a different
			// order than they were added.
			foreach (var extension in _extensions)
			{
                Write(output, extension.Key);       // string    extension-name
                Write(output, extension.Value,      // string    extension-value (binary)
                    false);
            }
		}

        /// <summary>
        /// Parses a received packet; this is the only place in this class that fills _extensions.
        /// </summary>
        public ExtensionInfo(byte[] buffer, int offset, int count, Encoding encoding)
        {
            var parser = new PacketParser(buffer, offset, count, encoding);

            // byte      SSH_MSG_EXT_INFO (value 7)
            var msg = parser.ReadByte();
            if (msg != Constants.SshMsgExtInfo)
            {
                throw new SshException(
                    SshDisconnectReason.ProtocolError,
                    StringUtil.Format("Unexpected packet {0}.", msg)
                );
            }

            // The count is read signed, so zero or a negative value yields no extensions.
            int length = parser.ReadInt32();        // uint32    nr-extensions
            while (length-- > 0)
            {
                var name = parser.ReadString();     // string    extension-name
                var value = parser.ReadBytes();     // string    extension-value (binary)

                // A repeated name, even in different case, replaces the earlier value.
                _extensions[name] = value;
            }
        }
	}
}
