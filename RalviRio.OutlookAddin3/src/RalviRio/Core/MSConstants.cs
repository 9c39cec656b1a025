namespace RalviRio.Core
{
    /// <summary>
    /// Names and limits shared by the client side: registry keys and values, environment
    /// variables, session and trusted-device lifetimes.
    /// </summary>
    internal static class MSConstants
    {
        /// <summary>
        /// Environment variable naming the website deployment stage (DEV, TEST, STAGE, PROD) the
        /// Outlook add-in links to.
        /// </summary>
        public const string EnvVarWebsiteDeploymentOutlook = "RALVIRIO_WEBSITE_DEPLOYMENT_OUTLOOK";

        public const string RegistryRalviRioClientPoliciesKey = @"Software\Policies\zaldatix\RalviRio\Client";
        public const string RegistryRalviRioClientPoliciesServerName = "Server Name";
        public const string RegistryRalviRioClientPoliciesAuthentication = "Authentication";
        public const string RegistryRalviRioClientPoliciesRememberPassword = "Remember Password";
        public const string RegistryRalviRioClientPoliciesLanguage = "Language";

        /// <summary>
        /// Per-user key holding the certificates the user chose to accept, one value per hash.
        /// </summary>
        public const string RegistryRalviRioLoginSSLKey = @"Software\zaldatix\RalviRio\Login\SSL";

        /// <summary>
        /// A session without requests expires after this many minutes.
        /// </summary>
        public const int SessionExpirationInMinutes = 20;

        public const int TrustedDeviceTokenVersion = 1;
        public const int TrustedDeviceTokenLifetimeInDays = 30;
    }
}
