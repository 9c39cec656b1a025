/*
 * One-byte certificate type codes for X.509, reserved OpenPGP and raw public keys.
 */
namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    internal enum CertificateType : byte
    {
        X509 = 0,
        OpenPGP_RESERVED = 1,
        RawPublicKey = 2
    }
}
