/*
 * Writes a ServerHello body in the order ServerHelloDeserializer reads it: version, random,
 * session ID echo behind a one-byte length, cipher suite, compression method, then the extensions.
 */
using System;

using Rebex.IO;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Processors
{
	internal class ServerHelloSerializer : HandshakeMessageSerializerBase<ServerHelloMessage>
	{
		protected override void DoSerialize(PacketStream packetStream, ServerHelloMessage message)
		{
			packetStream.Write((ushort)message.LegacyVersion);
			packetStream.WriteArrayView(message.Random);
			packetStream.Write((byte)message.LegacySessionIdEcho.Count);
			packetStream.WriteArrayView(message.LegacySessionIdEcho);
			packetStream.Write(message.CipherSuite);
			packetStream.Write(message.LegacyCompressionMethod);

			SerializeExtensions(packetStream, message);
		}
	}
}
