namespace Rebex.Net.Tls13.HandshakeProtocol.Processors {
    using System.Linq;
    using Rebex.IO;
    using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
    using Rebex.Net.Tls13.HandshakeProtocol.Messages;
    using Rebex.Net.Tls13.Utils;
    using Rebex.Utils;

    /// <summary>
    ///     Serializes ClientHelloMessage object to binary array containing client hello record.
    /// </summary>
    internal class ClientHelloSerializer : HandshakeMessageSerializerBase<ClientHelloMessage> {
        protected override void DoSerialize(PacketStream packetStream, ClientHelloMessage message) {
            packetStream.Write((ushort) message.LegacyVersion);

            packetStream.WriteArrayView(message.Random);

            packetStream.Write((byte) message.LegacySessionId.Count);
            packetStream.WriteArrayView(message.LegacySessionId);

            // The suite count is written as a byte length, two bytes per suite. For example, 3
            // suites give 6.
            packetStream.Write((ushort) (message.CipherSuite.Count * 2));
            message.CipherSuite.Run(packetStream.Write);

            // The compression-method count is hard-coded to 1. The array written next has to hold
            // exactly one byte for the message to stay well-formed.
            packetStream.Write((byte) 1); // length of legacy compression methods
            packetStream.WriteArrayView(message.LegacyCompressionMethods);

            SerializeExtensions(packetStream, message);

            // truncate serialized message if PSK ext. is present to calculate binders correctly
            message.TruncatedPresharedKeyExtension.Match(
                truncatedPskExtension => { packetStream.Length -= truncatedPskExtension.GetBindersLength(); },
                () => { }
            );
        }
    }
}
