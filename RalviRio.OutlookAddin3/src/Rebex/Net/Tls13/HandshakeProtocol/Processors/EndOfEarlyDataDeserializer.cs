/*
 * Builds an end of early data message from the header alone, since the message has no body to
 * parse.
 */
namespace Rebex.Net.Tls13.HandshakeProtocol.Processors {
    using Rebex.IO;
    using Rebex.Net.Tls13.HandshakeProtocol.Messages;

    /// <summary>
    ///     Deserialized EndOfEarlyData record to EndOfEarlyDataMessage.
    /// </summary>
    internal class EndOfEarlyDataDeserializer : HandshakeMessageDeserializerBase<EndOfEarlyDataMessage> {
        public EndOfEarlyDataDeserializer(ExtensionMessagesRules extensionMessagesRules) : base(extensionMessagesRules) { }

        /// <summary>
        /// rawData is never read, so nothing after the header is consumed.
        /// </summary>
        protected override EndOfEarlyDataMessage DoDeserialize(IBigEndianDataReader rawData, HandshakeMessageHeader header) {
            return new EndOfEarlyDataMessage(header);
        }
    }
}
