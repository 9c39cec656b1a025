namespace Rebex.Net.Tls13.HandshakeProtocol.Processors {
    using Rebex.IO;
    using Rebex.Net.Tls13.HandshakeProtocol.Messages;
    using Rebex.Utils;

    /// <summary>
    ///     Serializes EndOfEarlyDataMessage object to binary array containing end of early data record.
    /// </summary>
    internal class EndOfEarlyDataSerializer : HandshakeMessageSerializerBase<EndOfEarlyDataMessage> {
        protected override void DoSerialize(PacketStream packetStream, EndOfEarlyDataMessage message) {
            // nop message, it serializes as empty array
        }
    }
}
