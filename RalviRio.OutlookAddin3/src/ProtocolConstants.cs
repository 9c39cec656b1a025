/*
 * Constants for the RPC-over-HTTP framing: signatures, header names, content type, compression
 * limits and flags, and response status bytes. SecureRpcConnection.DoFastRpc also writes the
 * compression flags 0 (none) and 1 (gzip), and it rejects any higher flag in a reply.
 */
using RalviRio.Core;

internal static class ProtocolConstants
{
    public const string RequestSignature = "RalviRioRpcOverHttpRequest1";
    public const string ResponseSignature = "RalviRioRpcOverHttpResponse1";

    public static readonly byte[] ResponseIntroSignature1 = System.Text.Encoding.ASCII.GetBytes("MAIL-");
    public static readonly byte[] ResponseIntroSignature2 = System.Text.Encoding.ASCII.GetBytes("STORE");

    public const string ContentType = "application/octet-stream";
    public const string ClientVersionHeaderField = "X-MS-Client-Version";
    public const string ServerVersionHeaderField = "X-MS-Server-Version";

    public const string LoginRequestSignature = "HLRQ1";
    public const string UnlockSessionRequestSignature = "HUSR1";

    public const string InvokeRequestSignature = "HREQ1";
    public const string InvokeResponseSignature = "HRES1";

    /// <summary>
    /// The same 1024-byte to 100 MiB window as SecureRpcConnection's own limits.
    /// </summary>
    public const int InvokeCompressMinSize = 1024;
    public const int InvokeCompressMaxSize = 100 * 1024 * 1024;

    public const byte InvokeCompressionNone  = 0;
    public const byte InvokeCompressionGzip = 1;

    public const byte InvokeResponseOK = 0;
    public const byte InvokeResponseSessionNotFound = 1;
}
