/*
 * Parses a NewSessionTicket body in wire order: a 4-byte lifetime, a 4-byte age-add value, a nonce
 * with a 1-byte length prefix, a ticket with a 2-byte length prefix, then an extension block
 * checked by the shared DeserializeExtensions.
 */
using Rebex.IO;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Processors
{
	internal class NewSessionTicketDeserializer : HandshakeMessageDeserializerBase<NewSessionTicketMessage>
	{
		public NewSessionTicketDeserializer(ExtensionMessagesRules extensionMessagesRules) : base(extensionMessagesRules)
		{
		}

		protected override NewSessionTicketMessage DoDeserialize(IBigEndianDataReader rawData, HandshakeMessageHeader header)
		{
			uint ticketLifetime = rawData.ReadUInt32();
			uint ticketAgeAdd = rawData.ReadUInt32();

			// The one-byte prefix limits the nonce to 0 to 255 bytes.
			var nonceLength = (int) rawData.ReadByte();
			ArrayView<byte> nonce = rawData.SafeReadData(nonceLength);

			// The two-byte prefix allows a ticket of up to 65535 bytes.
			var ticketLength = (int) rawData.ReadUInt16();
			ArrayView<byte> ticket = rawData.SafeReadData(ticketLength);

			// The rules for NewSessionTicket apply here, so only EarlyData or unknown codes are
			// accepted. An empty remainder yields no extensions.
			ArrayView<Extension> extensions = DeserializeExtensions(rawData, header);

			return new NewSessionTicketMessage(
				header,
				ticketLifetime,
				ticketAgeAdd,
				nonce,
				ticket,
				extensions);
		}
	}
}
