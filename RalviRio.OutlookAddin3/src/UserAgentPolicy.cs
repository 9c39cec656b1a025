/*
 * Sorts client user-agent strings into kinds and decides whether a login is allowed.
 * IsLoginAllowed checks the agent against each known client name in turn and returns true at the
 * first match whose LoginPrivilege flag is set. Outlook add-ins must match a name-plus-version
 * pattern, while the other clients match by prefix or by exact equality. A null agent is never
 * allowed.
 */
using System;
using System.Text.RegularExpressions;
using RalviRio.Core;
using RalviRio.Common.Types;

internal static class UserAgentPolicy
{
    public static readonly string ImapClient = "IMAP Client";
    public static readonly string CommandLineClient = "RalviRio Command Line Client";
    public static readonly string Client = "RalviRio Client";
    public static readonly string ManagementAPI = "Management API via HTTPS";
    public static readonly string WebAccess = "Web Access";
    public static readonly string RestAPI = "RalviRio RestAPI";
    public static readonly string RalviRioOutlookAddIn = "RalviRio Outlook Add-in";
    public static readonly string WhitelabelOutlookAddIn = "E-mail Archive Add-in";
    public static readonly string RalviRioOutlookApp = "RalviRio Outlook App";
    public static readonly string WhitelabelOutlookApp = "E-mail Archive Outlook App";
    public static readonly string JobScheduler = "JobScheduler";
    public static readonly string AsyncSearch = "AsyncSearch";
    public static readonly string RalviRioServer = "RalviRio Server";

    private static readonly Regex OutlookAddInUserAgentRegex =
        new Regex($@"^({RalviRioOutlookAddIn}|{WhitelabelOutlookAddIn}) (\d{{1,2}}\.\d{{1,2}}\.\d{{1,2}}\.\d{{4,5}})$",
            RegexOptions.Compiled | RegexOptions.Singleline);

    /// <summary>
    /// Only IMAP, Management API and command-line clients count as non-interactive. The
    /// command-line name is matched by prefix, so text appended after it still counts, while null
    /// or empty input gives false.
    /// </summary>
    public static bool IsNonInteractiveSession(string userAgent)
    {
        if (string.IsNullOrEmpty(userAgent))
        {
            return false;
        }

        return (userAgent == ImapClient) || (userAgent == ManagementAPI) || userAgent.StartsWith(CommandLineClient);
    }

    public static bool IsValidOutlookAddInUserAgent(string userAgent)
    {
        return OutlookAddInUserAgentRegex.IsMatch(userAgent ?? "");
    }

    public static bool IsLoginAllowed(string userAgent, LoginPrivilege loginPrivileges)
    {
        if (userAgent == null)
        {
            return false;
        }
        // Matched by prefix, so any agent starting with "RalviRio Client" passes this test when
        // WinClient is set.
        if (userAgent.StartsWith(Client) && loginPrivileges.HasFlag(LoginPrivilege.WinClient))
        {
            return true;
        }
        if (userAgent == WebAccess && loginPrivileges.HasFlag(LoginPrivilege.WebAccess))
        {
            return true;
        }
        // REST API agents are allowed under the WebAccess privilege, the same flag as Web Access.
        if (userAgent.StartsWith(RestAPI) && loginPrivileges.HasFlag(LoginPrivilege.WebAccess))
        {
            return true;
        }
        if (IsValidOutlookAddInUserAgent(userAgent) && loginPrivileges.HasFlag(LoginPrivilege.Outlook))
        {
            return true;
        }
        if (userAgent.StartsWith(RalviRioOutlookApp) && loginPrivileges.HasFlag(LoginPrivilege.Outlook))
        {
            return true;
        }
        if (userAgent.StartsWith(WhitelabelOutlookApp) && loginPrivileges.HasFlag(LoginPrivilege.Outlook))
        {
            return true;
        }
        if (userAgent.StartsWith(CommandLineClient) && loginPrivileges.HasFlag(LoginPrivilege.WinClientCmd))
        {
            return true;
        }
        if (userAgent == ImapClient && loginPrivileges.HasFlag(LoginPrivilege.IMAP))
        {
            return true;
        }
        if (userAgent == ManagementAPI && loginPrivileges.HasFlag(LoginPrivilege.ManagementAPI))
        {
            return true;
        }
        return false;
    }
}
