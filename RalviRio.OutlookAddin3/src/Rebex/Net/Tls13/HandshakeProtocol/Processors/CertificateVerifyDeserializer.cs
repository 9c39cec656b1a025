/*
 * Parses a certificate verify body as a 16-bit signature scheme, a 16-bit signature length and
 * that many signature bytes, the layout CertificateVerifySerializer writes.
 */
namespace Rebex.Net.Tls13.HandshakeProtocol.Processors {
    using Rebex.IO;
    using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
    using Rebex.Net.Tls13.HandshakeProtocol.Messages;
    using Rebex.Net.Tls13.Utils;
    using Rebex.Utils;

    /// <summary>
    ///     Deserialized Certificate Verify record to CertificateVerifyMessage.
    /// </summary>
    internal class CertificateVerifyDeserializer : HandshakeMessageDeserializerBase<CertificateVerifyMessage> {
        public CertificateVerifyDeserializer(ExtensionMessagesRules extensionMessagesRules) : base(extensionMessagesRules) { }

        /// <summary>
        ///     Deserializes binary certificate verify record to CertificateVerifyMessage.
        /// </summary>
        protected override CertificateVerifyMessage DoDeserialize(IBigEndianDataReader rawData, HandshakeMessageHeader header) {
            // The enum cast keeps any 16-bit value, including values with no named SignatureScheme
            // member, because a C# cast does not check them.
            var signatureScheme = (SignatureScheme) rawData.ReadUInt16();
            ushort signatureLength = rawData.ReadUInt16();
            ArrayView<byte> signature = rawData.SafeReadData(signatureLength);

            return new CertificateVerifyMessage(header, signatureScheme, signature);
        }
    }
}
