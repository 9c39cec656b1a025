using System.Text.RegularExpressions;

/// <summary>
/// Helper classes for validation of host arguments like "host:port"
/// </summary>
internal static class NetworkPatterns
{
	/// <summary>
	/// Host excludes '/', '?', '#' and ':'. The port must be digits only, and its range is not
	/// checked, so "h:99999" matches.
	/// </summary>
	public static Regex HostAndPort = new Regex(
	  @"^[^/?#:]+(:([0-9]+))?$",
	  RegexOptions.IgnoreCase | RegexOptions.Compiled
	  );

	public static Regex IPv4Address = new Regex(
	@"^(?:(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$",
	  RegexOptions.IgnoreCase | RegexOptions.Compiled
	);
}
