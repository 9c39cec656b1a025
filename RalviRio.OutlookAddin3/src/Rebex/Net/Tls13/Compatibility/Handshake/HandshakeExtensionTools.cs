/*
 * Serializes an ALPN extension carrying the given protocol names into a packet stream, always
 * tagged for a ClientHello message.
 */
using System;
using Rebex.Extensions;
using Rebex.IO;
using Rebex.Net.Tls13.AlertProtocol;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Net.Tls13.Utils;
using Rebex.Utils;

namespace Rebex.Net.Tls13.Compatibility.Handshake
{
    internal static class HandshakeExtensionTools
    {
        public static void WriteAppLayerProtocolNegotiationExtension(PacketStream packetStream, ArrayView<string> protocolNames)
        {
            if (packetStream == null)
            {
                throw new ArgumentNullException(nameof(packetStream));
            }

            // The extension object exists only to be written; nothing keeps it after ToTlsStream.
            new AppLayerProtocolNegotiationExtension(protocolNames, HandshakeMessageType.ClientHello)
                .ToTlsStream(packetStream);
        }
    }
}
