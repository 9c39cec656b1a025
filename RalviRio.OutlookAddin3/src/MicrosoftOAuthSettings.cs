/// <summary>
/// Fixed settings for signing in to a Microsoft account with OAuth and reaching its IMAP server:
/// client identity, redirect, authority, requested scopes and host name.
/// </summary>
internal static class MicrosoftOAuthSettings
{
    public static readonly string ClientId = "YOUR_CLIENT_ID";
    public static readonly string RedirectUri = "http://localhost";
    public static readonly string Authority = "https://login.microsoftonline.com/consumers";
    public static readonly string[] Scopes = new[] { "https://outlook.office.com/IMAP.AccessAsUser.All" };
    public static readonly string[] ExtraScopes = new[] { "offline_access" };
    public static readonly string ImapServerHostname = "outlook.office365.com";
}
