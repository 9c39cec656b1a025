/// <summary>
/// Chooses the user identifier by directory type. AppIntegration gives the user name, the four
/// mail-server types get the address from the supplied callback, and every other type gives the
/// distinguished name. Only the callback path can return false.
/// </summary>
internal static class IdentifierResolver
{
    /// <summary>
    /// Checks the type of LDAP and returns the right identifier.
    /// </summary>
    public static bool TryGetIdentifierFromType(string ldapType, string userName, string distinguishedName, MailAddressGetter getPrimaryMailaddress, out string identifier)
    {
        switch (ldapType)
        {
            case "AppIntegration":
                identifier = userName;
                return true;

            case "IceWarp":
            case "MDaemon":
            case "Kerio":
            case "GoogleApps":
                return getPrimaryMailaddress(out identifier);

            case "ActiveDirectory":
            case "LdapGeneric":
                identifier = distinguishedName;
                return true;

            default:
                identifier = distinguishedName;
                return true;
        }
    }

    public delegate bool MailAddressGetter(out string email);
}
