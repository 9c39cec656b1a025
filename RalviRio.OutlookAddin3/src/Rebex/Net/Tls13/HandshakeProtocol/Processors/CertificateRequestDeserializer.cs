/*
 * Parses a certificate request body in two parts. First comes a request context with a one-byte
 * length, so it holds at most 255 bytes. The extension block right after it is read by
 * DeserializeExtensions from the base class, and the result keeps the given header.
 */
namespace Rebex.Net.Tls13.HandshakeProtocol.Processors {
    using Rebex.IO;
    using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
    using Rebex.Net.Tls13.HandshakeProtocol.Messages;
    using Rebex.Net.Tls13.Utils;
    using Rebex.Utils;

    /// <summary>
    ///     Deserialized Certificate Request Message record to CertificateRequestMessage.
    /// </summary>
    internal class CertificateRequestDeserializer : HandshakeMessageDeserializerBase<CertificateRequestMessage> {
        public CertificateRequestDeserializer(ExtensionMessagesRules extensionMessagesRules) : base(extensionMessagesRules) { }

        /// <summary>
        ///     Deserializes binary certificate request message record to CertificateRequestMessage.
        /// </summary>
        protected override CertificateRequestMessage DoDeserialize(IBigEndianDataReader rawData, HandshakeMessageHeader header) {
            byte certificateRequestContextLength = rawData.ReadByte();
            ArrayView<byte> certificateRequestContext = rawData.SafeReadData(certificateRequestContextLength);
            ArrayView<Extension> extensions = DeserializeExtensions(rawData, header);

            return new CertificateRequestMessage(header, certificateRequestContext, extensions);
        }
    }
}
