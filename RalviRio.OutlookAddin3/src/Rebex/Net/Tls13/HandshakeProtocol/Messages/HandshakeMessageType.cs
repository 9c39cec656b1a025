/*
 * One-byte handshake message type codes, covering the standard messages plus internal pseudo
 * messages that are never serialized.
 */
namespace Rebex.Net.Tls13.HandshakeProtocol.Messages
{
    internal enum HandshakeMessageType : byte
    {
        Invalid = 0,

        /* handshake messages */
        ClientHello = 0x01,
        ServerHello = 0x02,
        NewSessionTicket = 0x04,
        EndOfEarlyData = 0x05,
        EncryptedExtensions = 0x08,
        Certificate = 0x0B,
        CertificateRequest = 0x0D,
        CertificateVerify = 0x0F,
        Finished = 0x14,
        KeyUpdate = 0x18,
        MessageHash = 0xFE,

        /* pseudo messages, reserved, not serialized, not part of the standard */
        ClientHandshakeStartPseudoMessage = 0x6F,
        ClientDisconnectedPseudoMessage = 0x70,
        /// <summary>
        /// Takes the next implicit value after 0x70, so it equals 0x71.
        /// </summary>
        EmptyPseudoMessage,
    }
}
