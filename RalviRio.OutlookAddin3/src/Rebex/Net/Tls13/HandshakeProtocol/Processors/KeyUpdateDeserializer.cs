/*
 * Parses a KeyUpdate body: a single byte cast straight to KeyUpdateRequest.
 */
using Rebex.IO;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;

namespace Rebex.Net.Tls13.HandshakeProtocol.Processors
{
	internal class KeyUpdateDeserializer : HandshakeMessageDeserializerBase<KeyUpdateMessage>
	{
		public KeyUpdateDeserializer(ExtensionMessagesRules extensionMessagesRules) : base(extensionMessagesRules)
		{
		}

		protected override KeyUpdateMessage DoDeserialize(IBigEndianDataReader rawData, HandshakeMessageHeader header)
		{
			var requestUpdate = (KeyUpdateRequest) rawData.ReadByte();
			return new KeyUpdateMessage(header, requestUpdate);
		}
	}
}
