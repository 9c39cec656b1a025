/*
 * Bundles the allowed cipher suites, protocol, version and secure-renegotiation flag into one
 * object; each value is set only by the constructor, since every setter is private.
 */
using System;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace Rebex.Net
{
	internal class TlsProtocolInfo
	{
		/// <summary>
		/// Stores each argument as given, with no validation.
		/// </summary>
		public TlsProtocolInfo(TlsCipherSuite allowedSuites, TlsProtocol protocol, TlsVersion version, bool secureRenegotiationEnabled)
		{
			AllowedSuites = allowedSuites;
			Protocol = protocol;
			Version = version;
			SecureRenegotiationEnabled = secureRenegotiationEnabled;
		}

		public TlsCipherSuite AllowedSuites { get; private set; }
		public TlsProtocol Protocol { get; private set; }
		public TlsVersion Version { get; private set; }
		public bool SecureRenegotiationEnabled { get; private set; }
	}
}
