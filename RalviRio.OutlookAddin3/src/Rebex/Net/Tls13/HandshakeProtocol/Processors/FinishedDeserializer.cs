/*
 * Parses a Finished message body by taking all ContentLength bytes as the verify data, with no
 * extension block.
 */
using Rebex.IO;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
namespace Rebex.Net.Tls13.HandshakeProtocol.Processors
{
	internal class FinishedDeserializer : HandshakeMessageDeserializerBase<FinishedMessage>
	{
		public FinishedDeserializer(ExtensionMessagesRules extensionMessagesRules) : base(extensionMessagesRules)
		{
		}

		protected override FinishedMessage DoDeserialize(IBigEndianDataReader rawData, HandshakeMessageHeader header)
		{
			// When reached through the base class's deserializeData, the reader is a slice of
			// exactly ContentLength bytes, so this read consumes the whole body.
			var data = rawData.ReadData((int)header.ContentLength);
			return new FinishedMessage(header, data);
		}
	}
}
