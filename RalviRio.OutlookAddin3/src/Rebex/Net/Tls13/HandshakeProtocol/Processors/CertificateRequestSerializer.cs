/*
 * Writes a certificate request body in the layout CertificateRequestDeserializer reads: one length
 * byte, the context bytes, then the extensions through SerializeExtensions.
 */
namespace Rebex.Net.Tls13.HandshakeProtocol.Processors {
    using Rebex.IO;
    using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
    using Rebex.Net.Tls13.HandshakeProtocol.Messages;
    using Rebex.Net.Tls13.Utils;

    /// <summary>
    ///     Serializes CertificateRequestMessage object to binary array containing certificate request message record.
    /// </summary>
    internal class CertificateRequestSerializer : HandshakeMessageSerializerBase<CertificateRequestMessage> {
        protected override void DoSerialize(PacketStream packetStream, CertificateRequestMessage message) {
            // The count is cast to byte to match the one-byte prefix that the deserializer reads
            // back with ReadByte.
            packetStream.Write((byte) message.RequestContext.Count);

            packetStream.WriteArrayView(message.RequestContext);

            SerializeExtensions(packetStream, message);
        }
    }
}
