/*
 * Parses an encrypted extensions body, which holds only an extension block, by handing the reader
 * and the header to DeserializeExtensions from the base class.
 */
namespace Rebex.Net.Tls13.HandshakeProtocol.Processors {
    using Rebex.IO;
    using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
    using Rebex.Net.Tls13.HandshakeProtocol.Messages;
    using Rebex.Utils;

    /// <summary>
    ///     Deserialized Encrypted Extensions record to EncryptedExtensionsMessage.
    /// </summary>
    internal class EncryptedExtensionsDeserializer : HandshakeMessageDeserializerBase<EncryptedExtensionsMessage> {
        public EncryptedExtensionsDeserializer(ExtensionMessagesRules extensionMessagesRules) : base(extensionMessagesRules) { }

        /// <summary>
        ///     Deserializes binary Encrypted Extensions record to EncryptedExtensionsMessage.
        /// </summary>
        protected override EncryptedExtensionsMessage DoDeserialize(IBigEndianDataReader rawData, HandshakeMessageHeader header) {
            // The parsed extensions and the header make up the whole message, with no other field
            // before or after the block.
            ArrayView<Extension> extensions = DeserializeExtensions(rawData, header);

            return new EncryptedExtensionsMessage(header, extensions);
        }
    }
}
