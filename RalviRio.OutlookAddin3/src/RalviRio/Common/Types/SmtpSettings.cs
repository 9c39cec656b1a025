/*
 * Carries SMTP transport settings between form fields and a response, and checks them. LoadFrom
 * parses the request and normalizes protocol, host, port and credentials, while WriteTo emits the
 * same fields back. Validate rejects an incomplete setup only when IsConfigured reports that some
 * part of it has been filled in.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Newtonsoft.Json;

namespace RalviRio.Common.Types
{
	[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
	public sealed class SmtpSettings : TransportSettings
	{
		[JsonProperty("recipientEmailAddresses")]
		public IEnumerable<string> RecipientEmailAddresses { get; set; }

		public void LoadFrom([NotNull] IHttpRequest request)
		{
			SimpleUriBuilder hostBuilder = null;

			// Protocol falls back to "smtp" when the trimmed request value is null, so DefaultPort
			// below always has a protocol to work from.
			this.Protocol = StringExtensions.SafeTrim(StringExtensions.SafeTrim(request.GetStringValue("protocol")) ?? "smtp");
			string host = StringExtensions.SafeTrim(request.GetStringValue("host"));
			if (host != null)
			{
				try
				{
					// Host may include a port, e.g. "mail.example.com:2525" gives port 2525;
					// without one the chosen protocol's default port is used.
					hostBuilder = SimpleUriBuilder.Parse(host, this.Protocol.DefaultPort(), SimpleUriBuilder.Relaxation.AllowAnyPath | SimpleUriBuilder.Relaxation.AllowAnyPortNumber);
				}
				catch (FormatException)
				{
					/*Nothing to do.*/
				}
			}

			// If the host cannot be parsed, hostBuilder stays null, so Hostname becomes null and
			// Port takes the protocol default. Validate then reports host as missing if anything
			// else is configured.
			this.Hostname = StringExtensions.SafeTrim(hostBuilder?.Host);
			this.Port = hostBuilder?.Port ?? this.Protocol.DefaultPort();
			this.IgnoreSslPolicyErrors = request.GetStringValue("ignoreSslPolicyErrors") == "yes";
			this.Username = StringExtensions.SafeTrim(request.GetStringValue("username"));
			this.Password = request.GetSecureStringValue("password");
			// Authentication is on only when both username and password are non-empty; a username
			// given alone is stored, but WriteTo does not emit it.
			this.AuthenticationRequired = !string.IsNullOrEmpty(this.Username) && !string.IsNullOrEmpty(this.Password);
			this.FromDisplayName = StringExtensions.SafeTrim(request.GetStringValue("fromName"));
			this.FromEmailAddress = StringExtensions.SafeTrim(request.GetStringValue("fromEmail"));
			string recipientEmailAddresses = StringExtensions.SafeTrim(request.GetStringValue("recipientEmailAddresses"));
			// Recipients are split on commas and never left null: a missing field gives an empty
			// array.
			this.RecipientEmailAddresses = (recipientEmailAddresses != null ? StringExtensions.Split(recipientEmailAddresses, ',') : null) ?? new string[0];
		}

		public void WriteTo([NotNull] IHttpResponse response)
		{
			// The variable hostname holds the trimmed, upper-cased protocol, which also picks the
			// default port when Port has no value.
			var hostname = StringExtensions.SafeTrim(this.Protocol)?.ToUpperInvariant();

			// Hostname and port are combined into a single host value by SimpleUriBuilder.
			var builder = new SimpleUriBuilder(StringExtensions.SafeTrim(this.Hostname) ?? string.Empty, this.Port ?? (hostname ?? "smtp").DefaultPort());
			response.AddSettingValue("host", builder.ToString());
			response.AddSettingValue("protocol", hostname);
			response.AddSettingValue("ignoreSslPolicyErrors", this.IgnoreSslPolicyErrors ? "yes" : "no");

			if (this.AuthenticationRequired)
			{
				response.AddSettingValue("username", StringExtensions.SafeTrim(this.Username));
				response.AddSecureSettingValue("password", this.Password);
			}
			else
			{
				// Without authentication, both credential fields are written as null, so no
				// credentials are emitted.
				response.AddSettingValue("username", null);
				response.AddSettingValue("password", null);
			}

			response.AddSettingValue("fromName", StringExtensions.SafeTrim(this.FromDisplayName));
			response.AddSettingValue("fromEmail", StringExtensions.SafeTrim(this.FromEmailAddress));
			// retainEmptyEntries keeps blank entries, so the number of addresses survives the
			// comma join.
			response.AddSettingValue("recipientEmailAddresses", this.RecipientEmailAddresses?.ToArray().Join(',', retainEmptyEntries: true));
		}

		public void Validate([NotNull] string parameterNamePrefix)
		{
			if (this.IsConfigured())
			{
				parameterChecking.AssertNotNullOrWhiteSpace(StringExtensions.SafeTrim(this.Hostname), parameterNamePrefix + "host");

				if (!this.IsValidHostname())
					throw new ArgumentOutOfRangeException(parameterNamePrefix + "host");

				// Port problems are reported under the host field because host and port arrive
				// together as one value.
				if (!this.IsValidPort())
					throw new ArgumentOutOfRangeException(parameterNamePrefix + "host");

				parameterChecking.AssertNotNullOrWhiteSpace(StringExtensions.SafeTrim(this.Protocol), parameterNamePrefix + "protocol");
				if (!this.IsValidProtocol())
					throw new ArgumentOutOfRangeException(parameterNamePrefix + "protocol", "only '" + string.Join("' and '", SupportedProtocols) + "' are allowed");

				if (this.AuthenticationRequired)
				{
					parameterChecking.AssertNotNullOrWhiteSpace(StringExtensions.SafeTrim(this.Username), parameterNamePrefix + "username");
					parameterChecking.AssertNotNullOrWhiteSpace(this.Password, parameterNamePrefix + "password");
				}

				parameterChecking.AssertNotNullOrWhiteSpace(StringExtensions.SafeTrim(this.FromEmailAddress), parameterNamePrefix + "fromEmail");

				if (!this.IsValidFromEmailAddress())
					throw new ArgumentOutOfRangeException(parameterNamePrefix + "fromEmail");

				if (!this.AreValidToEmailAddresses())
					throw new ArgumentOutOfRangeException(parameterNamePrefix + "recipientEmailAddresses");
			}
		}

		public bool IsConfigured()
		{
			// Any single filled-in part counts as configured; a fully blank form skips Validate's
			// checks and means no SMTP setup.
			return (StringExtensions.SafeTrim(this.Hostname) != null) || (StringExtensions.SafeTrim(this.FromEmailAddress) != null) || ((this.RecipientEmailAddresses != null) && (this.RecipientEmailAddresses.Count() > 0)) || this.AuthenticationRequired;
		}

		public bool AreValidToEmailAddresses()
		{
			// An empty recipient list is invalid, and an ArgumentOutOfRangeException thrown by the
			// address check is turned into false.
			if ((this.RecipientEmailAddresses == null) || (!this.RecipientEmailAddresses.Any()))
				return false;

			try
			{
				return this.RecipientEmailAddresses.All(a => mailService.IsValidEmailAddress(a));
			}
			catch (ArgumentOutOfRangeException)
			{
				return false;
			}
		}
	}
}
