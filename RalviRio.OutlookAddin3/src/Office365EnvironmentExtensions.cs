/*
 * Holds several independent static helpers: date-based license and support expiry checks,
 * authenticator QR codes built from an otpauth URI, a per-username throttle for failed logins, and
 * per-environment lookup of Microsoft 365 endpoints and scopes. Only the throttle keeps state: a
 * shared list of delay steps, a dictionary of entries keyed by username, and a timer that prunes
 * idle entries every minute. A lock on that dictionary coordinates all three. The QR helpers build
 * the URI, render it, and then return the bitmap or serialize it as PNG bytes or Base64.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal static class LicenseExpiryExtensions
{
    /// <summary>
    /// Only calendar dates are compared, so time of day is ignored. If SoonExpiringDaysLicense were
    /// 30, a ValidTo 30 days ahead gives SoonExpiring, 31 days gives Valid, today gives
    /// SoonExpiring (0 days) and yesterday gives Expired.
    /// </summary>
    public static ExpiryState GetLicenseExpiryState(this LicenseInfo licenseInfo)
    {
        // A missing ValidTo yields None rather than Valid, so callers must handle None separately.
        if (licenseInfo.ValidTo.HasValue == false) { return ExpiryState.None; }

        // Both operands are midnight values, so TotalDays is a whole number and the cast loses
        // nothing; the local clock is used.
        int daysUntilLicenseExpires = (int)(licenseInfo.ValidTo.Value.Date - DateTime.Now.Date).TotalDays;
        if (daysUntilLicenseExpires < 0) { return ExpiryState.Expired; }

        if (daysUntilLicenseExpires <= LicenseConstants.SoonExpiringDaysLicense) { return ExpiryState.SoonExpiring; }

        return ExpiryState.Valid;
    }

    /// <summary>
    /// Gets the state of the support expiry.
    /// </summary>
    /// <param name="licenseInfo">The license information.</param>
    /// <returns>The support expiry state.</returns>
    public static ExpiryState GetSupportExpiryState(this LicenseInfo licenseInfo)
    {
        // Follows the same rules as the license check, but uses the support date and the
        // SoonExpiringDaysSupport threshold.
        if (licenseInfo.SupportExpiryDate.HasValue == false) { return ExpiryState.None; }

        // Subtracting Date parts gives whole days; a negative count means the date is already
        // past.
        int daysUntilLicenseExpires = (int)(licenseInfo.SupportExpiryDate.Value.Date - DateTime.Now.Date).TotalDays;
        if (daysUntilLicenseExpires < 0) { return ExpiryState.Expired; }

        if (daysUntilLicenseExpires <= LicenseConstants.SoonExpiringDaysSupport) { return ExpiryState.SoonExpiring; }

        return ExpiryState.Valid;
    }

    /// <summary>
    /// None means no date was set; SoonExpiring covers day 0 up to the threshold inclusive; Expired
    /// starts the day after the date.
    /// </summary>
    public enum ExpiryState
    {
        None = 0,
        Valid = 1,
        SoonExpiring = 2,
        Expired = 3,
    }
}
internal static class MfaQrCodeGenerator
{
    /// <summary>
    /// Encodes the secret in Base32 display format for manual entry.
    /// </summary>
    /// <param name="secret">The secret.</param>
    /// <returns>The formatted secret.</returns>
    public static string ToDisplayString(string secret)
    {
        // The secret's ASCII bytes are Base32-encoded, and the same text goes into the URI's
        // secret parameter, so manual entry and a scanned code carry the same key.
        return new System.Text.Base32Encoder().Encode(System.Text.Encoding.ASCII.GetBytes(secret));
    }

    /// <summary>
    /// Get activation URL.
    /// </summary>
    /// <param name="username">The username.</param>
    /// <param name="secret">The secret.</param>
    /// <param name="issuer">The issuer of the QR code.</param>
    /// <returns></returns>
    private static string GetMFAActivationUrl(string username, string secret, string issuer) {
        // Make sure username and issuer are URL encoded
        string encodedIssuer = System.Web.HttpUtility.UrlPathEncode(issuer);
        // UrlPathEncode turns spaces into %20 instead of '+'.
        string encodedUsername = System.Web.HttpUtility.UrlPathEncode(username);

        return $"otpauth://totp/{encodedIssuer}:{encodedUsername}?secret={ToDisplayString(secret)}&issuer={encodedIssuer}";
    }

    /// <summary>
    /// Creates the QR image.
    /// </summary>
    /// <param name="username">The username.</param>
    /// <param name="secret">The secret.</param>
    /// <param name="issuer">The QR code issuer.</param>
    /// <param name="drawQuietZones">Draw the required quiet border</param>
    /// <returns>The QR code image</returns>
    public static System.Drawing.Image CreateQRImage(string username, string secret, string issuer, bool drawQuietZones) {
        // The whole URI is the QR payload, so a longer username or issuer makes a denser symbol.
        string otpAuthCode = GetMFAActivationUrl(username, secret, issuer);

        using (QRCoder.QRCodeGenerator generator = new QRCoder.QRCodeGenerator()) {
            // ECC level L is the lowest error correction, which keeps the symbol smallest for a
            // given payload.
            using (QRCoder.QRCodeData tanData = generator.CreateQrCode(otpAuthCode, QRCoder.QRCodeGenerator.ECCLevel.L)) {
                using (QRCoder.QRCode code = new QRCoder.QRCode(tanData)) {
                    // Each module is drawn 5 pixels wide, black on white. The returned Image
                    // outlives the disposed generator objects, and the caller owns and must
                    // dispose it.
                    return code.GetGraphic(5, System.Drawing.Color.Black, System.Drawing.Color.White, drawQuietZones);
                }
            }
        }
    }

    /// <summary>
    /// Creates the QR image as Base64-encoded PNG.
    /// </summary>
    /// <param name="username">The username.</param>
    /// <param name="secret">The secret.</param>
    /// <param name="issuer">The QR code issuer.</param>
    /// <returns></returns>
    public static string CreateQRImageAsBase64(string username, string secret, string issuer)
    {
        // The quiet border is left out here, unlike CreateQRImageBytes, so any margin is up to
        // whatever displays the Base64 image.
        using (System.Drawing.Image qrImage = CreateQRImage(username, secret, issuer, false))
        {
            using (MemoryStream ms = new MemoryStream())
            {
                qrImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                // ToArray copies the buffer before the stream and image are disposed.
                return Convert.ToBase64String(ms.ToArray());
            }
        }
    }

    /// <summary>
    /// Creates the QR image byte array.
    /// </summary>
    /// <param name="username">The username.</param>
    /// <param name="secret">The secret.</param>
    /// <returns></returns>
    public static byte[] CreateQRImageBytes(string username, string secret)
    {
        // Always uses a fixed issuer name and draws the quiet border.
        using (System.Drawing.Image qrImage = CreateQRImage(username, secret, "RalviRio Service Provider Edition", true))
        {
            using (MemoryStream ms = new MemoryStream())
            {
                qrImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                return ms.ToArray();
            }
        }
    }
}
/// <summary>
/// Slows repeated failed logins for the same username by making the calling thread sleep for a
/// growing delay. Idle entries are dropped by a timer.
/// </summary>
internal static class LoginDelayTracker
{
    private static System.Timers.Timer cleanUpTimer;
    /// <summary>
    /// Delay steps in seconds, shared by all entries. Each entry keeps a node into this list and
    /// advances through Next, so the last step (55) is the largest single increment.
    /// </summary>
    private static readonly System.Collections.Generic.LinkedList<int> LinkedDelayValues;

    /// <summary>
    /// An entry may be pruned once this many minutes pass without a new failure.
    /// </summary>
    private const int DefaultUnblockTimeInMinutes = 5;
    /// <summary>
    /// Serves both as the store and as the lock object; every get-or-create, update and prune runs
    /// inside lock(DelayDict), so the entries themselves are never changed concurrently.
    /// </summary>
    private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, LoginDelayEntry> DelayDict;
    private const int CleanUpTimerInterval = 1 * 60 * 1000; // Every minute

    /// <summary>
    /// Runs on first use of the type, so the cleanup timer starts only after the first DelayLogin
    /// call.
    /// </summary>
    static LoginDelayTracker()
    {
        LinkedDelayValues = new System.Collections.Generic.LinkedList<int>(new[] {0, 1, 2, 3, 5, 8, 13, 21, 34, 55});
        DelayDict = new System.Collections.Concurrent.ConcurrentDictionary<string, LoginDelayEntry>();
        cleanUpTimer = new System.Timers.Timer(CleanUpTimerInterval);
        cleanUpTimer.Elapsed += CleanUp;
        cleanUpTimer.AutoReset = true;
        cleanUpTimer.Enabled = true;
    }

    /// <summary>
    /// Delay the login with the specified username.
    /// </summary>
    /// <param name="username">Username to inspect.</param>
    /// <param name="authenticated">Indicates whether the user has been authenticated.</param>
    /// <returns>The time delayed login.</returns>
    public static int DelayLogin(string username, bool authenticated)
    {
        // Stays zero on success when no entry exists, so a user with no failures never waits.
        TimeSpan delay = TimeSpan.Zero;

        lock (DelayDict)
        {
            // Failure trace: a first failure creates an entry at step 0 with no wait, then Update
            // moves it to step 1 with next allowed time now+1s. An immediate second failure waits
            // about 1s, and Update moves to step 2 with next allowed time (now+1)+2 = now+3s.
            if (!authenticated)
            {
                // Add or update record
                if (!DelayDict.TryGetValue(username, out LoginDelayEntry entry))
                {
                    // A new entry's next allowed time is its creation time, so the first failure
                    // sleeps 0 seconds.
                    DelayDict[username] = (entry = new LoginDelayEntry());    // Assign temporary value to out argument
                }
                
                // Apply current delay
                delay = entry.GetDelay();
                
                // Update record
                entry.Update();
            }
            else if (DelayDict.TryRemove(username, out LoginDelayEntry entry))
            {
                // auth success, no need to wait and hold this id in memory
                delay = entry.GetDelay();
            }
        }

        // Wait outside of the above lock! Do not change this.
        System.Threading.Thread.Sleep(delay);

        // Only do this for fail logins.
        if (!authenticated)
        {
            // Display/log delay with current time.
            // Special case: The configured current delay is longer than the current delay
            // as time could have been passing while we waited.
            lock (DelayDict)
            {
                // CleanUp may have removed the entry during the sleep; in that case the method
                // falls through and returns 0.
                if (DelayDict.TryGetValue(username, out LoginDelayEntry entry))
                {
                    // After sleeping, the remaining delay is roughly the amount just added by
                    // Update. In the trace above, the first failure returns 1 and the second
                    // returns 2.
                    TimeSpan elapsed = entry.GetDelay();
                    return (int)Math.Round(elapsed.TotalSeconds);
                }
            }
        }

        // Successful logins always return 0, even when they slept out the remaining delay of an
        // earlier failure.
        return 0;
    }

    /// <summary>
    /// Cleans up remaining entries.
    /// </summary>
    private static void CleanUp(object source, System.Timers.ElapsedEventArgs e)
    {
        // Takes the same lock as DelayLogin, so an entry cannot be pruned between its lookup and
        // its Update.
        lock(DelayDict)
        {
            if (!DelayDict.IsEmpty)
                DebugLog.Info($"Removing delayed user logins, {DelayDict.Count} candidate(s).");

            // Enumerating a ConcurrentDictionary tolerates removals during the loop.
            foreach (KeyValuePair<string, LoginDelayEntry> entry in DelayDict)
            {
                // Both sides are UTC, so local clock changes do not shift pruning.
                if (entry.Value.RemovalTime > DateTime.UtcNow)
                    continue; // continue, not break! This is a dictionary not a sorted map so the entries can be in any order.

                if(DelayDict.TryRemove(entry.Key, out LoginDelayEntry removed))
                    DebugLog.Info($"Removed delayed user '{entry.Key}'");
            }
        }
    }

    /// <summary>
    /// Delay value.
    /// </summary>
    private class LoginDelayEntry
    {
        #region - Private Fields -

        /// <summary>
        /// Holds the delayed time span for the given username entry.
        /// </summary>
        private System.Collections.Generic.LinkedListNode<int> currentDelay;

        /// <summary>
        /// Holds the cleanup timestamp for the given username entry.
        /// </summary>
        private DateTime removalTime;

        /// <summary>
        /// Holds the next allowed login time stamp for the given username entry.
        /// </summary>
        private DateTime nextAllowedLoginTime;

        #endregion - Private Fields

        #region - Private Properties -

        /// <summary>
        /// The delayed time span in seconds.
        /// </summary>
        private int DelayTime => currentDelay?.Value ?? 0;

        #endregion - Private Properties

        #region - Public Members -

        /// <summary>
        /// Set to five minutes after creation and after each Update; CleanUp compares it with the
        /// current UTC time.
        /// </summary>
        public DateTime RemovalTime { get => removalTime; private set => removalTime = value; }

        /// <summary>Initializes a new instance of the <see cref="LoginDelayEntry"/> class.</summary>
        public LoginDelayEntry()
        {
            // Start with first delay 
            currentDelay = LinkedDelayValues.First;
            // The first step is 0 seconds, so a new entry allows a login immediately.
            nextAllowedLoginTime = DateTime.UtcNow.AddSeconds(DelayTime);
            RemovalTime = DateTime.UtcNow.AddMinutes(DefaultUnblockTimeInMinutes);
        }

        /// <summary>Updates this cleanup and delay entry.</summary>
        public void Update()
        {
            // Do not increase delay when setting before previous delay expires.
            // For proper delay on hammering if there are requests in flight
            // on slow connections. 
            if (currentDelay.Next != null)
            {
                // At the last node the step stays at 55, so repeated failures keep adding 55
                // seconds.
                currentDelay = currentDelay.Next;
            }

            // Failsafe: set next allowed login if last entry is no longer valid.
            // Do not increase the waittime over the limit by hammering the login here.
            nextAllowedLoginTime = (nextAllowedLoginTime < DateTime.UtcNow ? DateTime.UtcNow : nextAllowedLoginTime).AddSeconds(DelayTime);
            
            // Each failure pushes pruning back, so an entry whose failures are less than five
            // minutes apart is never pruned.
            RemovalTime = DateTime.UtcNow.AddMinutes(DefaultUnblockTimeInMinutes);
        }

        /// <summary>Gets the time delay.</summary>
        /// <returns>The delay in seconds.</returns>
        public TimeSpan GetDelay()
        {
            // Remaining wait until the next allowed login.
            TimeSpan timeSpan = nextAllowedLoginTime - DateTime.UtcNow;
            // Clamps to zero once the allowed time has passed, so Thread.Sleep never receives a
            // negative span.
            return timeSpan >= TimeSpan.Zero ? timeSpan : TimeSpan.Zero;
        }

        #endregion - Public Members
    }
}
/// <summary>
/// Maps each Office365Environment value to its constants in GlobalEnvironment or ChinaEnvironment.
/// Every switch covers only Global and China, so a new enum value needs a case in each method.
/// </summary>
internal static class Office365EnvironmentExtensions
{
    /// <summary>
    /// Gets the declarative name of the specified environment.
    /// </summary>
    /// <param name="environment">The environment.</param>
    /// <returns>Specialized name.</returns>
    public static string GetName(this Office365Environment environment)
    {
        // Returns the display name held by the matching environment class.
        switch(environment)
        {
            case Office365Environment.Global: return GlobalEnvironment.Name;      
            case Office365Environment.China:  return ChinaEnvironment.Name;    
            
            // Reached for values outside the enum, for example (Office365Environment)2.
            default: throw new System.ComponentModel.InvalidEnumArgumentException($"Invalid Microsoft 365 environment '{environment}'");
        }
    }

    /// <summary>
    /// Gets the global property name of the redirect URL.
    /// </summary>
    /// <param name="environment">The environment.</param>
    /// <returns>Global property name.</returns>
    public static string GetRedirectUrlGlobalPropertyName(this Office365Environment environment)
    {
        // These property names are literals rather than fields of the environment classes.
        switch(environment)
        {
            case Office365Environment.Global: return "public.ldap.office365.redirectUrl";
            case Office365Environment.China:  return "public.ldap.office365china.redirectUrl";
            
            default: throw new System.ComponentModel.InvalidEnumArgumentException($"Invalid Microsoft 365 environment '{environment}'.");
        }
    }

    /// <summary>
    /// Gets the global property name of the credentials.
    /// </summary>
    /// <param name="environment">The environment.</param>
    /// <returns>Global property name.</returns>
    public static string GetCredentialGlobalPropertyName(this Office365Environment environment)
    {
        // Selects the credential property name with the same two-way switch as the redirect URL.
        switch(environment)
        {
            case Office365Environment.Global: return "public.ldap.office365.credential";
            case Office365Environment.China:  return "public.ldap.office365china.credential";

            default: throw new System.ComponentModel.InvalidEnumArgumentException($"Invalid Microsoft 365 environment '{environment}'.");
        }
    }

    #region Endpoints -

    /// <summary>
    /// Gets my userinformation endpoint.
    /// </summary>
    /// <param name="environment">The environment.</param>
    /// <returns>The userinformation endpoint API.</returns>
    public static string GetGraphApiUserInfoEndpoint(this Office365Environment environment)
    {
        // Both endpoints are built from their class's GraphApiBaseUrl plus "/me".
        switch(environment)
        {
            case Office365Environment.Global: return GlobalEnvironment.GraphApiUserInfoEndpoint;
            case Office365Environment.China:  return ChinaEnvironment.GraphApiUserInfoEndpoint;
            
            default: throw new System.ComponentModel.InvalidEnumArgumentException($"Invalid Microsoft 365 environment '{environment}'");
        }
    }
    /// <summary>
    /// Gets the discovery endpoint template.
    /// </summary>
    /// <param name="environment">The environment.</param>
    /// <returns>Specialized discovery endpoint URL.</returns>
    public static string GetDiscoveryEndpointTemplate(this Office365Environment environment)
    {
        // The returned template has one {0} placeholder that the caller must fill in.
        switch(environment)
        {
            case Office365Environment.Global: return GlobalEnvironment.DiscoveryEndpointTemplate;    
            case Office365Environment.China:  return ChinaEnvironment.DiscoveryEndpointTemplate;
            
            default: throw new System.ComponentModel.InvalidEnumArgumentException($"Invalid Microsoft 365 environment '{environment}'");
        }
    }
    
    /// <summary>
    /// Gets a specialized authorization scope.
    /// </summary>
    /// <param name="environment">The environment.</param>
    /// <returns>Specialized authorization scope.</returns>
    public static string GetAuthorizationScope(this Office365Environment environment)
    {
        // The returned scope is already percent-encoded, so it must not be encoded again when
        // placed in a URL.
        switch(environment)
        {
            case Office365Environment.Global: return GlobalEnvironment.AuthorizationScope;    
            case Office365Environment.China:  return ChinaEnvironment.AuthorizationScope; 
            
            default: throw new System.ComponentModel.InvalidEnumArgumentException($"Invalid Microsoft 365 environment '{environment}'");
        }     
    }

    #endregion - Endpoints
    /// <summary>
    /// Gets the environment from the LDAP type argument.
    /// </summary>
    /// <param name="ldapType">Type of the LDAP.</param>
    /// <returns>Specialized Microsoft 365 environment.</returns>
    public static Office365Environment GetEnvironmentFromLdapType(string ldapType)
    {
        // The match is exact and case-sensitive; a null argument also goes to the default branch.
        switch (ldapType)
        {
            case "Office365OpenIDConnect":      return Office365Environment.Global;
            case "Office365ChinaOpenIDConnect": return Office365Environment.China;
        
            // Throws ArgumentOutOfRangeException here, unlike the enum-based methods, which throw
            // InvalidEnumArgumentException.
            default: throw new System.ArgumentOutOfRangeException(nameof(ldapType));
        }
    }

    #region Global -

    /// <summary>
    /// Static readonly fields are initialized in text order, which some fields below rely on.
    /// </summary>
    public static class GlobalEnvironment
    {
        public static readonly string Name = "Microsoft 365";
        public static readonly string EwsApiScope = "https://outlook.office.com/.default";
        public static readonly string AuthorityBaseUrl = "https://login.microsoftonline.com/";
        public static readonly string DiscoveryEndpointTemplate = "https://login.microsoftonline.com/{0}/v2.0";
        public static readonly string AutoDiscoverV2UrlTemplate = "https://outlook.office365.com/autodiscover/autodiscover.json/v1.0/{0}?Protocol=Ews";
        public static readonly string AutoDiscoverDomainName = "autodiscover-s.outlook.com";
        public static readonly string GraphApiBaseUrl = "https://graph.microsoft.com/v1.0";
        /// <summary>
        /// Depends on GraphApiBaseUrl being declared above it. Moved below, it would read null and
        /// become just "/me".
        /// </summary>
        public static readonly string GraphApiUserInfoEndpoint = GraphApiBaseUrl + "/me";
        public static readonly string GraphApiScope = "https://graph.microsoft.com/.default"; // Not using 'GraphApiBaseUrl' here as the slash will be removed automatically when we request the scope as a list instead of a string.
        /// <summary>
        /// Spaces and URL characters are already percent-encoded, so the value can go into a query
        /// string as is.
        /// </summary>
        public static readonly string AuthorizationScope = "openid%20profile%20https%3A%2F%2Fgraph.microsoft.com%2FUser.Read";
        public static readonly string[] SmtpGlobalScopes = { "https://outlook.office.com/.default" };
        public static readonly string SmtpServerGlobalHostname = "smtp.office365.com";
        public static readonly string ImapServerGlobalHostname = "outlook.office365.com";
        public static readonly string ImapServerGlobalProtocol = "IMAP-SSL";

        /// <summary>
        /// Specific application URL for IMAP.
        /// Use the service principal EXCHANGE_S_FOPE resource URL regardless of the endpoint region.
        /// Source: https://learn.microsoft.com/en-us/exchange/client-developer/legacy-protocols/how-to-authenticate-an-imap-pop-smtp-application-by-using-oauth#example-of-a-request-to-obtain-an-access-token
        /// </summary>
        public static readonly string IMAPApiScope = "https://outlook.office.com/.default";
    }

    #endregion - Global
    #region China -

    /// <summary>
    /// Microsoft 365 China (operated by 21Vianet) services.
    /// Source: https://learn.microsoft.com/en-us/microsoft-365/enterprise/connect-to-microsoft-365-services-21vianetoperated#oauth
    /// </summary>
    public static class ChinaEnvironment
    {
        /// <summary>
        /// Counterpart of GlobalEnvironment. Its SMTP and IMAP field names differ from the global
        /// ones, so they are not reachable through the switch methods above.
        /// </summary>
        public static readonly string Name = "Microsoft 365 (21Vianet)";
        public static readonly string EwsApiScope = "https://partner.outlook.cn/.default";
        public static readonly string AuthorityBaseUrl = "https://login.chinacloudapi.cn/";
        public static readonly string DiscoveryEndpointTemplate = "https://login.partner.microsoftonline.cn/{0}/v2.0";
        public static readonly string AutoDiscoverV2UrlTemplate = "https://partner.outlook.cn/autodiscover/autodiscover.json/v1.0/{0}?Protocol=Ews";
        public static readonly string AutoDiscoverDomainName = "autodiscover-s.partner.outlook.cn";
        public static readonly string GraphApiBaseUrl = "https://microsoftgraph.chinacloudapi.cn/v1.0";
        /// <summary>
        /// Relies on the same declaration order as the global class.
        /// </summary>
        public static readonly string GraphApiUserInfoEndpoint = GraphApiBaseUrl + "/me";
        public static readonly string GraphApiScope = "https://microsoftgraph.chinacloudapi.cn/.default"; // Not using 'GraphApiBaseUrl' here as the slash will be removed automatically when we request the scope as a list instead of a string.
        /// <summary>
        /// Already percent-encoded, like the global scope.
        /// </summary>
        public static readonly string AuthorizationScope = "openid%20profile%20https%3A%2F%2Fmicrosoftgraph.chinacloudapi.cn%2FUser.Read";
        public static readonly string[] SmtpChinaScopes = { "https://partner.outlook.cn/.default" };
        public static readonly string SmtpServerChinaHostname = "smtp.partner.outlook.cn";
        public static readonly string ImapServerChinaHostname = "partner.outlook.cn";
        public static readonly string ImapServerChinaProtocol = "IMAP-SSL";

        /// <summary>
        /// Specific application URL for IMAP.
        /// Use the service principal EXCHANGE_S_FOPE resource URL regardless of the endpoint region.
        /// Source: https://learn.microsoft.com/en-us/exchange/client-developer/legacy-protocols/how-to-authenticate-an-imap-pop-smtp-application-by-using-oauth#example-of-a-request-to-obtain-an-access-token
        /// </summary>
        public static readonly string IMAPApiScope = "https://partner.outlook.cn/.default";
    }

    #endregion - China

    /// <summary>
    /// Global is 0, so default(Office365Environment) is Global.
    /// </summary>
    public enum Office365Environment
    {
        Global = 0,
        China = 1
    }

}
