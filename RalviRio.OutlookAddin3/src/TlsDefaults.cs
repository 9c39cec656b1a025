/*
 * Defines the same TLS versions, 1.0 through 1.3, in three enum types: SslProtocols for SslStream,
 * SecurityProtocolType for ServicePointManager, and TlsVersion for Rebex.
 */
using System.Net;
using System.Security.Authentication;
using Rebex.Net;

internal static class TlsDefaults
{
    public static readonly SslProtocols DefaultTlsProtocols = SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12 | SslProtocols.Tls13;

    public static readonly SecurityProtocolType DefaultSecurityProtocolTypes = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

    public static readonly TlsVersion DefaultRebexTlsProtocols = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12 | TlsVersion.TLS13;
}
