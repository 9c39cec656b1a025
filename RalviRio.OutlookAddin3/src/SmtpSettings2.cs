/*
 * Adds an authentication type, a Microsoft 365 credential id and recipient addresses to the SMTP
 * settings, and moves all settings between a flat property store and the object. ReadProperties
 * and WriteProperties use the same "smtp.default.*" keys, and the server is stored as one
 * host-and-port value. ValidateObject first asks NeedsValidation whether anything is configured.
 * It then applies checks that depend on AuthenticationType, followed by sender and recipient
 * checks that apply to every supported type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using RalviRio.Common;
using Newtonsoft.Json;
using RalviRio.Core;

[JsonObject(MemberSerialization.OptIn)]
internal sealed class SmtpSettings2 : SmtpSettings
{
    [JsonProperty("authenticationType")]
    public string? AuthenticationType { get; set; }

    [JsonProperty("microsoft365CredentialId")]
    public long? Microsoft365CredentialId { get; set; }

    [JsonProperty("recipientEmailAddresses")]
    public IEnumerable<string>? RecipientEmailAddresses { get; set; }

    public void ReadProperties(IPropertyReader prop)
    {
        // A missing or blank connection type defaults to "standard".
        AuthenticationType = StringUtil.Normalize(prop.ReadString("smtp.default.connectiontype")) ?? "standard";
        Microsoft365CredentialId = prop.ReadInt64("smtp.default.microsoft365credentialId");

        HostPort? hostnameWithPort = null;

        string? hostnameWithPortString = StringUtil.Normalize(prop.ReadString("smtp.default.server"));

        if (hostnameWithPortString is not null)
        {
            try
            {
                // The SMTP-TLS default port is passed as the fallback port for parsing. A server
                // value that cannot be parsed is ignored and leaves hostnameWithPort null.
                hostnameWithPort = HostPort.Parse(hostnameWithPortString, MessageIdAndCryptoUtil.GetDefaultPortFromProtocol("SMTP-TLS"), HostPort.ParseMode.EmptyHostAllowed);
            }
            catch (FormatException)
            {
                // We handle this below.
            }
        }

        // With no parsed server, Hostname becomes null. Port then falls back to the default port
        // of the configured protocol, which is "SMTP-TLS" when unset.
        Hostname = StringUtil.Normalize(hostnameWithPort?.Host);
        Protocol = StringUtil.Normalize(StringUtil.Normalize(prop.ReadString("smtp.default.protocol")) ?? "SMTP-TLS");
        Port = hostnameWithPort?.Port ?? MessageIdAndCryptoUtil.GetDefaultPortFromProtocol(Protocol);
        // Only the exact string "1" turns the flag on; any other value, or none, leaves it off.
        IgnoreSslPolicyErrors = prop.ReadString("smtp.default.ignoreSSLWarnings") == "1";
        Username = StringUtil.Normalize(prop.ReadString("smtp.default.userName"));
        Password = prop.ReadPassword("smtp.default.password");
        // Authentication is derived, not stored: it is on only when both a user name and a
        // password are present.
        AuthenticationRequired = !string.IsNullOrEmpty(Username) && !string.IsNullOrEmpty(Password);

        FromDisplayName = StringUtil.Normalize(prop.ReadString("smtp.default.fromDisplayName"));
        FromEmailAddress = StringUtil.Normalize(prop.ReadString("smtp.default.fromEmailAddress"));
        string? recipients = StringUtil.Normalize(prop.ReadString("smtp.default.rcptEmailAddresses"));
        // A missing recipient list becomes an empty array rather than null.
        RecipientEmailAddresses = (recipients is null ? null : StringUtil.SafeSplit(recipients, ',')) ?? new string[0];
    }

    public void WriteProperties(IPropertyWriter prop)
    {
        prop.Write("smtp.default.connectiontype", StringUtil.Normalize(AuthenticationType));
        prop.Write("smtp.default.microsoft365credentialId", Microsoft365CredentialId);

        // The protocol is written upper-cased. A null protocol is written as null, but the port
        // default below still uses "SMTP-TLS".
        var protocol = StringUtil.Normalize(Protocol)?.ToUpperInvariant();

        // A null Hostname is written as an empty host so that the port is still stored; an unset
        // Port uses the protocol's default port.
        var hostnameWithPort = new HostPort(StringUtil.Normalize(Hostname) ?? string.Empty, Port ?? MessageIdAndCryptoUtil.GetDefaultPortFromProtocol(protocol ?? "SMTP-TLS"));
        prop.Write("smtp.default.server", hostnameWithPort.ToString());

        prop.Write("smtp.default.protocol", protocol);
        prop.Write("smtp.default.ignoreSSLWarnings", IgnoreSslPolicyErrors ? "1" : "0");

        if (AuthenticationRequired)
        {
            prop.Write("smtp.default.userName", StringUtil.Normalize(Username));
            prop.WritePassword("smtp.default.password", Password);
        }
        else
        {
            // Without authentication, any stored credentials are cleared by writing null to both
            // keys.
            prop.Write("smtp.default.userName", (string)null);
            prop.Write("smtp.default.password", (string)null);
        }

        prop.Write("smtp.default.fromDisplayName", StringUtil.Normalize(FromDisplayName));
        prop.Write("smtp.default.fromEmailAddress", StringUtil.Normalize(FromEmailAddress));
        prop.Write("smtp.default.rcptEmailAddresses", RecipientEmailAddresses is null ? null
            : StringUtil.SafeJoin(RecipientEmailAddresses.ToArray(), ',', true));
    }

    public void ValidateObject(string paramName)
    {
        // When nothing is configured the checks are skipped, so an empty settings block is
        // accepted.
        if (NeedsValidation())
        {
            if (AuthenticationType == "standard")
            {
                // We use 'AuthenticationType.standard'.

                ArgumentValidator.String(StringUtil.Normalize(Hostname), paramName + ".hostname");

                if (!IsValidHostname())
                {
                    throw new ArgumentOutOfRangeException(paramName + ".hostname");
                }

                if (!IsValidPort())
                {
                    throw new ArgumentOutOfRangeException(paramName + ".port");
                }

                ArgumentValidator.String(StringUtil.Normalize(Protocol), paramName + ".protocol");

                if (!IsValidProtocol())
                {
                    throw new ArgumentOutOfRangeException(paramName + ".protocol", "Valid values for 'protocol' are '" + string.Join("', '", ValidProtocols) + "'.");
                }

                if (AuthenticationRequired)
                {
                    ArgumentValidator.String(StringUtil.Normalize(Username), paramName + ".username");
                    ArgumentValidator.String(Password, paramName + ".password");
                }
            }
            else if (AuthenticationType == "microsoft365china" || AuthenticationType == "microsoft365global")
            {
                // We use 'AuthenticationType.microsoft365china' or 'AuthenticationType.microsoft365global'.

                if (!IsValidMicrosoft365CredentialId())
                {
                    throw new ArgumentOutOfRangeException(paramName + ".microsoft365CredentialId");
                }
            }
            else
            {
                // Any other authentication type, including null, fails here; NeedsValidation
                // returns true for such types, so this branch is reached.
                throw new ArgumentOutOfRangeException(paramName + ".authenticationType");
            }

            // These checks apply to every supported type. Exception parameter names are prefixed
            // with paramName, so "smtp" gives "smtp.fromEmailAddress".
            ArgumentValidator.String(StringUtil.Normalize(FromEmailAddress), paramName + ".fromEmailAddress");

            if (!IsValidFromEmailAddress())
            {
                throw new ArgumentOutOfRangeException(paramName + ".fromEmailAddress");
            }

            if (!AreRecipientEmailAddressesValid())
            {
                throw new ArgumentOutOfRangeException(paramName + ".recipientEmailAddresses");
            }
        }
    }

    /// <summary>
    /// Validation is needed when Hostname or FromEmailAddress or Recipients or AuthenticationRequired are set.
    /// </summary>
    public bool NeedsValidation()
    {
        // For the Microsoft 365 types, false also requires no credential id, sender or recipients.
        // A null or unknown type falls to default and always needs validation.
        switch (AuthenticationType)
        {
            case "standard":
                if (StringUtil.Normalize(Hostname) is null && StringUtil.Normalize(FromEmailAddress) is null && !RecipientEmailAddresses.Anything() && !AuthenticationRequired)
                {
                    return false;
                }
                break;

            case "microsoft365china":
            case "microsoft365global":
                if (Microsoft365CredentialId is null && StringUtil.Normalize(FromEmailAddress) is null && !RecipientEmailAddresses.Anything())
                {
                    return false;
                }
                break;

            default:
                return true;
        }

        return true;
    }

    public bool IsValidMicrosoft365CredentialId()
    {
        // Only positive ids are valid; null, zero and negative ids fail.
        return Microsoft365CredentialId is not null && Microsoft365CredentialId.Value > 0;
    }

    public bool AreRecipientEmailAddressesValid()
    {
        // A list without entries is invalid, so validated settings need at least one recipient.
        if (!RecipientEmailAddresses.Anything())
        {
            return false;
        }

        try
        {
            // Every address must pass the check; an ArgumentOutOfRangeException from the check
            // counts as invalid instead of propagating.
            return RecipientEmailAddresses.All(MimeEntity2.IsEmailAddress);
        }
        catch (ArgumentOutOfRangeException)
        {
            return false;
        }
    }
}
