using RalviRio.Core;
using Microsoft.Win32;
using System;

/// <summary>
/// Reads client policies from the registry of the current user.
/// </summary>
internal sealed class PolicySettings : IServerInfo
{
    public static PolicySettings CreateFromRegistry()
    {
        var policies = new PolicySettings();
        policies.ReadFromRegistry();
        return policies;
    }

    private void ReadFromRegistry()
    {
        using (var key = Registry.CurrentUser.OpenSubKey(MSConstants.RegistryRalviRioClientPoliciesKey))
        {
            if (key != null)
            {
                this.ServerName = StringUtil.Normalize(key.GetValue(MSConstants.RegistryRalviRioClientPoliciesServerName) as string);
                // Only 2 means Windows. A missing or unreadable value, or any other number, gives
                // Standard.
                var authNumber = StringUtil.ToInt32(key.GetValue(MSConstants.RegistryRalviRioClientPoliciesAuthentication) as string);
                Auth = authNumber == 2
                    ? AuthenticationKind.Windows
                    : AuthenticationKind.Standard;
                // Only exactly "0" or "1" sets a policy. Anything else means no policy.
                switch (StringUtil.Normalize(key.GetValue(MSConstants.RegistryRalviRioClientPoliciesRememberPassword) as string))
                {
                    case "0": this.RememberPassword = false; break;
                    case "1": this.RememberPassword = true; break;
                    default: this.RememberPassword = null; break;
                }
                this.Language = StringUtil.Normalize(key.GetValue(MSConstants.RegistryRalviRioClientPoliciesLanguage) as string);
            }
            else
            {
                // With no policy key, every value goes back to "no policy", and authentication
                // goes to Standard.
                this.ServerName = null;
                this.Auth = AuthenticationKind.Standard;
                this.RememberPassword = null;
                this.Language = null;
            }
        }
    }

    /// <summary>
    /// Gets the policy for remembering the password.
    /// <c>null</c>: no policy.
    /// <c>false</c>: the client must not store passwords.
    /// <c>true</c>: the password is remembered.
    /// </summary>
    public bool? RememberPassword { get; private set; }
    /// <summary>
    /// Gets the server name mandated by policy, or <c>null</c> if there is none.
    /// </summary>
    public string ServerName { get; private set; }
    /// <summary>
    /// Gets the authentication method mandated for client logons.
    /// </summary>
    public AuthenticationKind Auth { get; private set; } = AuthenticationKind.Standard;
    /// <summary>
    /// Gets the language mandated for the client UI, or <c>null</c> if there is none.
    /// </summary>
    public string Language { get; private set; }
}
