/*
 * Holds the ClientHello and ServerHello messages captured during a handshake as optional values;
 * both start as None until a message is stored.
 */
using Rebex.Net.Tls13.HandshakeProtocol.Messages;
using Rebex.Utils.Functional;

namespace Rebex.Net.Tls13.Compatibility.DataFlow
{
    internal class DowngradeState
    {
        public DowngradeState()
        {
            ClientHello = Optional<ClientHelloMessage>.None;
            ServerHello = Optional<ServerHelloMessage>.None;
        }

        public Optional<ClientHelloMessage> ClientHello { get; set; }
        public Optional<ServerHelloMessage> ServerHello { get; set; }
    }
}
