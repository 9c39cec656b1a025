/*
 * Translates wire ProtocolVersion values into the library's TlsVersion and TlsProtocol enums using
 * two fixed lookup tables with the same five keys, from SSL_ILLEGAL_1_0, which maps to None in
 * both, up to TLS 1.2.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Rebex.Net.Tls13.HandshakeProtocol.Extensions;

namespace Rebex.Net.Tls13.Utils
{
	static class ProtocolVersionExtensions
	{
		static readonly Dictionary<ProtocolVersion, TlsVersion> _protocolVersionToTlsVersionMap =  new Dictionary<ProtocolVersion, TlsVersion>{
				{ProtocolVersion.SSL_ILLEGAL_1_0, TlsVersion.None},
				{ProtocolVersion.SSL_3_0, TlsVersion.SSL30},
				{ProtocolVersion.TLS_1_0, TlsVersion.TLS10},
				{ProtocolVersion.TLS_1_1, TlsVersion.TLS11},
				{ProtocolVersion.TLS_1_2, TlsVersion.TLS12}};
		static readonly Dictionary<ProtocolVersion, TlsProtocol> _protocolVersionToTlsProtocolMap =  new Dictionary<ProtocolVersion, TlsProtocol>{
				{ProtocolVersion.SSL_ILLEGAL_1_0, TlsProtocol.None},
				{ProtocolVersion.SSL_3_0, TlsProtocol.SSL30},
				{ProtocolVersion.TLS_1_0, TlsProtocol.TLS10},
				{ProtocolVersion.TLS_1_1, TlsProtocol.TLS11},
				{ProtocolVersion.TLS_1_2, TlsProtocol.TLS12}};

		/// <summary>
		/// The Dictionary indexer throws KeyNotFoundException for any ProtocolVersion that is not
		/// one of the five keys; the same holds for ToTlsProtocol.
		/// </summary>
		public static TlsVersion ToTlsVersion(this ProtocolVersion protocolVersion)
		{
			return _protocolVersionToTlsVersionMap[protocolVersion];
		}
		public static TlsProtocol ToTlsProtocol(this ProtocolVersion protocolVersion)
		{
			return _protocolVersionToTlsProtocolMap[protocolVersion];
		}
	}
}
