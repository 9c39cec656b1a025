namespace Rebex.Net.Tls13.HandshakeProtocol.Extensions
{
    /// <summary>
    /// The values are wire codes and must not be renumbered.
    /// </summary>
    internal enum ExtensionType : ushort
    {
        ServerName = 0, // RFC 6066
        MaxFragmentLength = 1, // RFC 6066
        StatusRequest = 5, // RFC6066
        SupportedGroups = 10, // RFC8422, 7919
        SignatureAlgorithms = 13, // RFC 8446
        UseSrtp = 14, // RFC 5764
        Heartbeat = 15, // RFC 6520
        ApplicationLayerProtocolNegotiation = 16, // RFC 7301
        SignedCertificateTimestamp = 18, // RFC 6962
        ClientCertificateType = 19, // RFC 7250
        ServerCertificateType = 20, // RFC 7250
        Padding = 21, // RFC 7685
        /// <summary>
        /// In a ClientHello, PreSharedKey must be the last extension, because the binders are
        /// computed over what comes before it.
        /// </summary>
        PreSharedKey =  41, // RFC 8446
        EarlyData = 42, // RFC 8446
        SupportedVersions = 43, // RFC 8446
        Cookie = 44, // RFC 8446
        PskKeyExchangeModes = 45, // RFC 8446
        CertificateAuthorities = 47, // RFC 8446
        OidFilters = 48, // RFC 8446
        PostHandshakeAuth = 49, // RFC 8446
        SignatureAlgorithmsCert = 50, // RFC 8446
        KeyShare = 51, // RFC 8446
    }
}
