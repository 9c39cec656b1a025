/*
 * One-byte compression method codes: none or deflate.
 */
namespace Rebex.Net.Tls13.HandshakeProtocol.Messages
{
    internal enum LegacyCompressionMethod : byte
    {
        NULL = 0x00,
        DEFLATE = 0x01
    }
}
