/*
 * Writes a certificate message body in the layout CertificateDeserializer reads. It starts with a
 * one-byte context length and the context, then a 24-bit total list length. Each entry follows as
 * a 24-bit certificate length, the certificate bytes and the entry's extensions.
 */
namespace Rebex.Net.Tls13.HandshakeProtocol.Processors {
    using System.Linq;
    using Rebex.IO;
    using Rebex.Net.Misc;
    using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
    using Rebex.Net.Tls13.HandshakeProtocol.Messages;
    using Rebex.Net.Tls13.Utils;
    using Rebex.Utils;

    /// <summary>
    ///     Serializes CertificateMessage object to binary array containing certificate message record.
    /// </summary>
    internal class CertificateSerializer : HandshakeMessageSerializerBase<CertificateMessage> {
        protected override void DoSerialize(PacketStream packetStream, CertificateMessage message) {
            packetStream.Write((byte) message.CertificateRequestContext.Count);

            packetStream.WriteArrayView(message.CertificateRequestContext);

            // The total is written before any entry, so it comes from GetTlsVectorLength on the
            // list rather than from counting bytes as they are written.
            packetStream.WriteUint24((UInt24) message.CertificateList.GetTlsVectorLength());

            message.CertificateList.Run(
                certificateEntry => {
                    ArrayView<byte> certificateData = certificateEntry.GetCertificateData();

                    packetStream.WriteUint24((UInt24) certificateData.Count);
                    packetStream.WriteArrayView(certificateData);

                    // Extensions are written from each entry's ExtensionsOwner, not from the
                    // message.
                    SerializeExtensions(packetStream, certificateEntry.ExtensionsOwner);
                }
            );
        }
    }
}
