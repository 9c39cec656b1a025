/*
 * Parses a client hello body field by field in wire order. The fields are a 16-bit version, a
 * fixed 32-byte random, a session id with a one-byte length, cipher suites with a 16-bit byte
 * length, and compression methods with a one-byte length. The extensions that follow are read by
 * DeserializeExtensions.
 */
namespace Rebex.Net.Tls13.HandshakeProtocol.Processors {
    using Rebex.IO;
    using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
    using Rebex.Net.Tls13.HandshakeProtocol.Messages;
    using Rebex.Net.Tls13.Utils;
    using Rebex.Utils;

    /// <summary>
    ///     Deserialized Client Hello record to ClientHelloMessage.
    /// </summary>
    internal class ClientHelloDeserializer : HandshakeMessageDeserializerBase<ClientHelloMessage> {
        public ClientHelloDeserializer(ExtensionMessagesRules extensionMessagesRules) : base(extensionMessagesRules) { }

        /// <summary>
        ///     Deserializes binary Client Hello record to ClientHelloMessage.
        /// </summary>
        protected override ClientHelloMessage DoDeserialize(IBigEndianDataReader rawData, HandshakeMessageHeader header) {
            var clientVersion = (ProtocolVersion) rawData.ReadUInt16();

            byte[] random = rawData.ReadData(32);

            byte sessionIdLength = rawData.ReadByte();
            ArrayView<byte> sessionId = rawData.SafeReadData(sessionIdLength);

            // The prefix counts bytes and each suite takes 2 bytes, so a prefix of 6 gives 3
            // suites.
            int cipherSuitesCount = rawData.ReadUInt16() / sizeof(ushort);

            ushort[] cipherSuites = rawData.ReadArray(readCipherSuite, cipherSuitesCount);

            byte legacyCompressionLevelCount = rawData.ReadByte();
            ArrayView<byte> legacyCompressionLevels = rawData.SafeReadData(legacyCompressionLevelCount);
            ArrayView<Extension> extensions = DeserializeExtensions(rawData, header);

            return new ClientHelloMessage(header, clientVersion, random, sessionId, cipherSuites, legacyCompressionLevels, extensions);
        }

        /// <summary>
        /// ReadArray calls this once per element, so each call consumes 2 bytes for one cipher
        /// suite.
        /// </summary>
        private static ushort readCipherSuite(IBigEndianDataReader reader) {
            return reader.ReadUInt16();
        }
    }
}
