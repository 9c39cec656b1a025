/*
 * Writes the signature scheme and the signature length as 16-bit values, then the signature bytes,
 * mirroring CertificateVerifyDeserializer.
 */
namespace Rebex.Net.Tls13.HandshakeProtocol.Processors {
    using Rebex.IO;
    using Rebex.Net.Tls13.HandshakeProtocol.Messages;
    using Rebex.Net.Tls13.Utils;

    /// <summary>
    ///     Serializes CertificateVerifyMessage object to binary array containing certificate verify record.
    /// </summary>
    internal class CertificateVerifySerializer : HandshakeMessageSerializerBase<CertificateVerifyMessage> {
        protected override void DoSerialize(PacketStream packetStream, CertificateVerifyMessage message) {
            packetStream.Write((ushort) message.Algorithm);
            // The count is cast to ushort for the 2-byte length field that the deserializer reads
            // back.
            packetStream.Write((ushort) message.Signature.Count);
            packetStream.WriteArrayView(message.Signature);
        }
    }
}
