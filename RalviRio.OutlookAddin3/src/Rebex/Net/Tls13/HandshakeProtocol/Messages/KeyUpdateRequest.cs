/*
 * One-byte flag that says whether the peer is asked to update its keys too.
 */
namespace Rebex.Net.Tls13.HandshakeProtocol.Messages
{
    internal enum KeyUpdateRequest : byte
    {
        UpdateNoRequested = 0,
        UpdateRequested = 1
    }
}
