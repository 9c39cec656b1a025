/*
 * Parses a ServerHello body field by field in wire order and builds the message. It then checks
 * each extension against the rules for this header's message type.
 */
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.IO;
using Rebex.Utils;
using Rebex.Net.Tls13.Utils;

namespace Rebex.Net.Tls13.HandshakeProtocol.Processors
{
	internal class ServerHelloDeserializer : HandshakeMessageDeserializerBase<ServerHelloMessage>
	{
		public ServerHelloDeserializer(ExtensionMessagesRules extensionMessagesRules)
			: base(extensionMessagesRules)
		{
		}

		protected override ServerHelloMessage DoDeserialize(IBigEndianDataReader rawData, HandshakeMessageHeader header)
		{
			var legacyVersion = (ProtocolVersion)rawData.ReadUInt16();

			// The random is read as a fixed 32 bytes; only the session ID echo has a length
			// prefix, a single byte.
			var random = rawData.ReadData(32);

			byte legacySessionIdEchoLength = rawData.ReadByte();
			var legacySessionIdEcho = rawData.SafeReadData(legacySessionIdEchoLength);
			ushort cipherSuite = rawData.ReadUInt16();

			byte legacyCompressionMethod = rawData.ReadByte();

			var extensions = DeserializeExtensions(rawData, header);

			var message = new ServerHelloMessage(
				header, legacyVersion, random, legacySessionIdEcho, legacyCompressionMethod, cipherSuite, extensions);

			// A message that reports a downgrade to an older TLS version is returned before the
			// extension check, so the TLS 1.3 rules are not applied to it.
			if (message.ShouldDowngradeToOldTlsVersion())
				return message;

			foreach (var extension in message.Extensions)
			{
				ExtensionType extensionType = extension.ExtensionType;
				// The first disallowed extension type aborts parsing with a Tls13SemanticException
				// naming that type.
				if (!ExtensionMessagesRules.IsExtensionAllowedForMessage(header, extensionType))
					throw new Tls13SemanticException(string.Format("Deserializer - unexpected extension in message. {0}", extensionType));
			}

			return message;
		}
	}
}
