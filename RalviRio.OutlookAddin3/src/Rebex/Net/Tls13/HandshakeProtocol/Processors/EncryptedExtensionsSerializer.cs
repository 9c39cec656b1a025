namespace Rebex.Net.Tls13.HandshakeProtocol.Processors {
    using Rebex.IO;
    using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
    using Rebex.Net.Tls13.HandshakeProtocol.Messages;

    /// <summary>
    ///     Serializes EncryptedExtensionsMessage object to binary array containing encrypted extensions record.
    /// </summary>
    internal class EncryptedExtensionsSerializer : HandshakeMessageSerializerBase<EncryptedExtensionsMessage> {
        protected override void DoSerialize(PacketStream packetStream, EncryptedExtensionsMessage message) {
            SerializeExtensions(packetStream, message);
        }
    }
}
