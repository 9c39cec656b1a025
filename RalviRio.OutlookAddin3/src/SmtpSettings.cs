/*
 * Holds SMTP connection and sender settings bound to JSON under the names in the attributes, with
 * a separate check method for each field. RemoveSensitiveInformation clears the password and is
 * virtual, so derived settings can clear more.
 */
using System;

using Newtonsoft.Json;
using RalviRio.Core;

internal abstract class SmtpSettings
{
	[JsonProperty("hostname")] // string
	public string Hostname { get; set; }

	[JsonProperty("port")] // int
	public int? Port { get; set; }

	[JsonProperty("protocol")] // string
	public string Protocol { get; set; }

	[JsonProperty("ignoreSslPolicyErrors")] // bool
	public bool IgnoreSslPolicyErrors { get; set; }

	[JsonProperty("authenticationRequired")] // bool
	public bool AuthenticationRequired { get; set; }

	[JsonProperty("username")] // string
	public string Username { get; set; }

	[JsonProperty("password")] // string
	public string Password { get; set; }

	[JsonProperty("fromDisplayName")] // string
	public string FromDisplayName { get; set; }

	[JsonProperty("fromEmailAddress")] // string
	public string FromEmailAddress { get; set; }

	public virtual void RemoveSensitiveInformation()
	{
		this.Password = null;
	}

	public bool IsValidHostname()
	{
		// Uri.CheckHostName accepts DNS names and IPv4 or IPv6 literals. Basic and Unknown results
		// are rejected.
		UriHostNameType uriHostNameType = Uri.CheckHostName(StringUtil.Normalize(this.Hostname));
		
		if ((uriHostNameType == UriHostNameType.Basic) || (uriHostNameType == UriHostNameType.Unknown))
			return false;

		return true;
	}

	public bool IsValidPort()
	{
		// Accepts only 1 through 65535. For example, a null port or 0 fails and 587 passes.
		if ((this.Port == null) || (this.Port < 1) || (this.Port > 65535))
			return false;

		return true;
	}

	protected static readonly string[] ValidProtocols = new string[] { "SMTP", "SMTP-TLS", "SMTP-SSL" };

	public bool IsValidProtocol()
	{
		// Uppercasing makes the match case-insensitive, so "smtp-ssl" matches "SMTP-SSL".
		if (ArrayExtensions.IndexOf(ValidProtocols, this.Protocol.ToUpperInvariant()) == -1)
			return false;

		return true;
	}

	public bool IsValidFromEmailAddress()
	{
		if (MimeEntity2.IsEmailAddress(StringUtil.Normalize(this.FromEmailAddress)) == false)
			return false;

		return true;
	}

	public bool IsValidUsername()
	{
		// Username and password are required only when AuthenticationRequired is set. A value that
		// Normalize turns into null counts as missing.
		if ((this.AuthenticationRequired == true) && StringUtil.Normalize(this.Username) == null)
			return false;

		return true;
	}

	public bool IsValidPassword()
	{
		if ((this.AuthenticationRequired == true) && StringUtil.Normalize(this.Password) == null)
			return false;

		return true;
	}
}
