/*
 * Holds the settings a TLS 1.3 channel is built from: the endpoint role, the timeouts and the
 * allowed protocol versions. The two shorter constructors supply defaults and end in the full one,
 * which checks the arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.Net.Channels;

namespace Rebex.Net.Tls13
{
	internal class Tls13ChannelSettings
	{
		/// <summary>
		/// Uses infinite timeouts and a version list that contains only TLS 1.3.
		/// </summary>
		public Tls13ChannelSettings(EndPointRole endPointRole)
      : this(endPointRole, ChannelTimeoutInfo.Infinite, new[] { ProtocolVersion.Tls13 })
		{ }

    public Tls13ChannelSettings(EndPointRole role, ChannelTimeoutInfo timeoutInfo)
      : this(role, timeoutInfo, new[] { ProtocolVersion.Tls13 })
    { }

    public Tls13ChannelSettings(
      EndPointRole endPointRole,
      ChannelTimeoutInfo timeouts,
      IEnumerable<ProtocolVersion> allowedTlsVersions)
    {
      if (timeouts == null) { throw new ArgumentNullException("timeouts"); }
      if (endPointRole == EndPointRole.Unspecified) { throw new ArgumentException("endPointRole"); }
      // The list must contain TLS 1.3, and other versions may appear beside it; a null list makes
      // Any throw ArgumentNullException.
      if (!allowedTlsVersions.Any(version => version == ProtocolVersion.Tls13)) { throw new ArgumentException("allowedVersions"); }

      Role = endPointRole;
      Timeouts = timeouts;
      ProtocolVersions = allowedTlsVersions;
    }


    public ChannelTimeoutInfo Timeouts { get; private set; }
    public IEnumerable<ProtocolVersion> ProtocolVersions { get; private set; }
    public EndPointRole Role { get; private set; }
	}
}
