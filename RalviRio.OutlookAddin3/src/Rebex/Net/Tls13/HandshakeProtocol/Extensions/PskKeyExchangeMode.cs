/*
 * Lists the pre-shared key exchange modes: the key alone, or the key combined with Diffie-Hellman.
 */
namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    internal enum PskKeyExchangeMode : byte
    {
        psk_ke = 0,
        psk_dhe_ke = 1
    }
}
