/*
 * Writes a NewSessionTicket body in TLS field order: lifetime, age add, the nonce behind a
 * one-byte length, the ticket behind a two-byte length, then the extensions through the base
 * class.
 */
using System;

using Rebex.IO;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Processors
{
	internal class NewSessionTicketSerializer : HandshakeMessageSerializerBase<NewSessionTicketMessage>
	{
		protected override void DoSerialize(PacketStream packetStream, NewSessionTicketMessage message)
		{
			packetStream.Write(message.TicketLifeTime);
			packetStream.Write(message.TicketAgeAdd);

			packetStream.Write((byte)message.TicketNonce.Count);
			packetStream.WriteArrayView(message.TicketNonce);

			packetStream.Write((ushort)message.Ticket.Count);
			packetStream.WriteArrayView(message.Ticket);

			SerializeExtensions(packetStream, message);
		}
	}
}
