/*
 * Parses the body of a certificate message after its header: a request context with a one-byte
 * length, then a list with a 24-bit length. Each list entry holds certificate bytes with a 24-bit
 * length and an extension block with a 16-bit length. The loop keeps a running total of the bytes
 * each entry claims and throws Tls13SyntaxException as soon as that total passes the declared list
 * length. Extension parsing goes to DeserializeExtensions, and every entry is built as X509.
 */
namespace Rebex.Net.Tls13.HandshakeProtocol.Processors {
    using System.Collections.Generic;
    using Rebex.IO;
    using Rebex.Net.Misc;
    using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
    using Rebex.Net.Tls13.HandshakeProtocol.Messages;
    using Rebex.Net.Tls13.Utils;
    using Rebex.Utils;

    /// <summary>
    ///     Deserialized Certificate Message record to CertificateMessage.
    /// </summary>
    internal class CertificateDeserializer : HandshakeMessageDeserializerBase<CertificateMessage> {
        public CertificateDeserializer(ExtensionMessagesRules extensionMessagesRules) : base(extensionMessagesRules) { }

        /// <summary>
        ///     Deserializes binary Certificate Message record to CertificateMessage.
        /// </summary>
        protected override CertificateMessage DoDeserialize(IBigEndianDataReader rawData, HandshakeMessageHeader header) {
            byte certificateRequestContextLength = rawData.ReadByte();
            ArrayView<byte> certificateRequestContext = rawData.SafeReadData(certificateRequestContextLength);
            var certificateListLength = (int) rawData.ReadUint24();
            int readSoFar = 0;

            List<CertificateEntry> entries = new List<CertificateEntry>();
            // readSoFar adds each entry's 3-byte length, its certificate bytes, its 2-byte
            // extension length and its extension bytes. With a list length of 10, an entry with 3
            // certificate bytes and 2 extension bytes gives 3+3+2+2 = 10 and ends the loop, while
            // 3 extension bytes would reach 11 and throw. A list length of 0 yields no entries.
            while (readSoFar < certificateListLength) {
                readSoFar += 3;
                if (readSoFar > certificateListLength) {
                    throw new Tls13SyntaxException("Deserializer - invalid length of the certificate entry.");
                }
                UInt24 length = rawData.ReadUint24();
                readSoFar += (int) length;
                if (readSoFar > certificateListLength) {
                    throw new Tls13SyntaxException("Deserializer - invalid length of the certificate entry.");
                }
                ArrayView<byte> certificateData = rawData.SafeReadData((int) length);
                readSoFar += sizeof(ushort);
                ushort extensionsLength = rawData.ReadUInt16();
                readSoFar += extensionsLength;
                if (readSoFar > certificateListLength) {
                    throw new Tls13SyntaxException("Deserializer - invalid length of the certificate entry.");
                }
                // Steps back over the 2-byte extension length just read, so DeserializeExtensions
                // starts at that length field.
                rawData.Position -= 2;
                ArrayView<Extension> entryExtensions = DeserializeExtensions(rawData, header);

                CertificateEntry entry = new CertificateEntry(
                    CertificateType.X509,
                    ArrayView<byte>.Empty,
                    certificateData,
                    entryExtensions
                );
                entries.Add(entry);
            }

            return new CertificateMessage(header, certificateRequestContext, entries.ToArray());
        }
    }
}
