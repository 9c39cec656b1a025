namespace RalviRio.OutlookAddin3
{
    /// <summary>
    ///   A strongly-typed resource class for the add-in's own texts (SR.resx beside this file).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal sealed class SR
    {
        private static readonly global::System.Resources.ResourceManager resourceManager = new global::System.Resources.ResourceManager("RalviRio.OutlookAddin3.SR", typeof(SR).Assembly);

        /// <summary>
        ///   Null means every lookup follows the calling thread's CurrentUICulture.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture { get; set; }

        private static string GetString(string key)
        {
            return resourceManager.GetString(key, Culture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Archive
        /// </summary>
        public static string BtnLogo
        {
            get { return GetString("BtnLogo"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Search
        /// </summary>
        public static string BtnSearch
        {
            get { return GetString("BtnSearch"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Browse
        /// </summary>
        public static string BtnBrowse
        {
            get { return GetString("BtnBrowse"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Open
        /// </summary>
        public static string BtnOpen
        {
            get { return GetString("BtnOpen"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Restore
        /// </summary>
        public static string BtnRestore
        {
            get { return GetString("BtnRestore"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Print
        /// </summary>
        public static string BtnPrint
        {
            get { return GetString("BtnPrint"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Settings
        /// </summary>
        public static string BtnSettings
        {
            get { return GetString("BtnSettings"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Help
        /// </summary>
        public static string BtnHelp
        {
            get { return GetString("BtnHelp"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Quick search
        /// </summary>
        public static string EdtQuickSearch
        {
            get { return GetString("EdtQuickSearch"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to RalviRio
        /// </summary>
        public static string RibbonOrCommandBarName
        {
            get { return GetString("RibbonOrCommandBarName"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to E-mail Archive
        /// </summary>
        public static string RibbonOrCommandBarNameWhitelabel
        {
            get { return GetString("RibbonOrCommandBarNameWhitelabel"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to No message is selected. Please select a message in the archive first.
        /// </summary>
        public static string NoMessageSelected
        {
            get { return GetString("NoMessageSelected"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The server name is not valid. Please correct it in the settings.
        /// </summary>
        public static string MalformedServerName
        {
            get { return GetString("MalformedServerName"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The server name set by your administrator is not valid. Please contact your administrator.
        /// </summary>
        public static string MalformedPredefinedServerName
        {
            get { return GetString("MalformedPredefinedServerName"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The connection to the server failed. Please check the server name.
        /// </summary>
        public static string ConnectionFailed
        {
            get { return GetString("ConnectionFailed"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Connecting, please wait...
        /// </summary>
        public static string LoginPleaseWait
        {
            get { return GetString("LoginPleaseWait"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Connect to {0}
        /// </summary>
        public static string LoginDialogTitleConnect(object arg0)
        {
            return string.Format(GetString("LoginDialogTitleConnect"), arg0);
        }

        /// <summary>
        ///   Looks up a localized string similar to Log in to {0}
        /// </summary>
        public static string LoginDialogTitleLogin(object arg0)
        {
            return string.Format(GetString("LoginDialogTitleLogin"), arg0);
        }

        /// <summary>
        ///   Looks up a localized string similar to Server name
        /// </summary>
        public static string LoginServerName
        {
            get { return GetString("LoginServerName"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Connect
        /// </summary>
        public static string LoginConnect
        {
            get { return GetString("LoginConnect"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to User name
        /// </summary>
        public static string LoginUserName
        {
            get { return GetString("LoginUserName"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Next
        /// </summary>
        public static string LoginNext
        {
            get { return GetString("LoginNext"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Password
        /// </summary>
        public static string LoginPassword
        {
            get { return GetString("LoginPassword"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Remember password
        /// </summary>
        public static string LoginRememberPassword
        {
            get { return GetString("LoginRememberPassword"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Change user
        /// </summary>
        public static string LoginChangeUser
        {
            get { return GetString("LoginChangeUser"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sign in
        /// </summary>
        public static string LoginSignin
        {
            get { return GetString("LoginSignin"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to OK
        /// </summary>
        public static string LoginOK
        {
            get { return GetString("LoginOK"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cancel
        /// </summary>
        public static string LoginCancel
        {
            get { return GetString("LoginCancel"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Login failed. Please check the user name and password.
        /// </summary>
        public static string LoginFailed
        {
            get { return GetString("LoginFailed"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Login failed. The initial user name and password (admin/admin) can no longer be used; please use the credentials that were set up.
        /// </summary>
        public static string LoginFailedInitCred
        {
            get { return GetString("LoginFailedInitCred"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Two-factor authentication is required. Add this secret to your authenticator app:
        /// </summary>
        public static string LoginDialogFinalizeMfaInitializeHeader
        {
            get { return GetString("LoginDialogFinalizeMfaInitializeHeader"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Then enter the code your authenticator app shows to confirm.
        /// </summary>
        public static string LoginDialogFinalizeMfaConfirmText
        {
            get { return GetString("LoginDialogFinalizeMfaConfirmText"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Authentication code
        /// </summary>
        public static string LoginDialogMfaCodeCueBanner
        {
            get { return GetString("LoginDialogMfaCodeCueBanner"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Trust this device
        /// </summary>
        public static string LoginDialogMfaTrustDevice
        {
            get { return GetString("LoginDialogMfaTrustDevice"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enter the code your authenticator app shows.
        /// </summary>
        public static string LoginDialogMfaDescription
        {
            get { return GetString("LoginDialogMfaDescription"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The authentication code is not valid.
        /// </summary>
        public static string LoginDialogMfaCodeInvalid
        {
            get { return GetString("LoginDialogMfaCodeInvalid"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The login session has timed out. Please log in again.
        /// </summary>
        public static string LoginDialogSessionTimedOut
        {
            get { return GetString("LoginDialogSessionTimedOut"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The license of the archive server has expired.
        /// </summary>
        public static string LicenseExpired
        {
            get { return GetString("LicenseExpired"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Waiting for the sign-in in the web browser...
        /// </summary>
        public static string OpenIDConnectTestProgressDialogMessage
        {
            get { return GetString("OpenIDConnectTestProgressDialogMessage"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The sign-in session was not found. Please try again.
        /// </summary>
        public static string OpenIDConnectSessionNotFound
        {
            get { return GetString("OpenIDConnectSessionNotFound"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The sign-in failed.
        /// </summary>
        public static string OpenIDConnectFailed
        {
            get { return GetString("OpenIDConnectFailed"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The archive page could not be opened in Outlook (error {0}).
        /// </summary>
        public static string OpenWebpageError(object arg0)
        {
            return string.Format(GetString("OpenWebpageError"), arg0);
        }

        /// <summary>
        ///   Looks up a localized string similar to Restore
        /// </summary>
        public static string RestoreTitle
        {
            get { return GetString("RestoreTitle"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Drag the message below into an Outlook folder to restore it.
        /// </summary>
        public static string RestorePrompt
        {
            get { return GetString("RestorePrompt"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Server name:
        /// </summary>
        public static string SettingsServerName
        {
            get { return GetString("SettingsServerName"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Display language
        /// </summary>
        public static string SettingsUiDisplayLanguage
        {
            get { return GetString("SettingsUiDisplayLanguage"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Date, time and number format
        /// </summary>
        public static string SettingsUiDateTimeOrNumberFormat
        {
            get { return GetString("SettingsUiDateTimeOrNumberFormat"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Automatic
        /// </summary>
        public static string SettingsUiAutoDetect
        {
            get { return GetString("SettingsUiAutoDetect"); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Clear cached credentials
        /// </summary>
        public static string OptClearCachedCredentials
        {
            get { return GetString("OptClearCachedCredentials"); }
        }
    }
}
