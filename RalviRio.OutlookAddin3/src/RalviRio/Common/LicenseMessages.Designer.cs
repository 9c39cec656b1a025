namespace RalviRio.Common {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal sealed class LicenseMessages {

        public static System.Globalization.CultureInfo Culture {
            get {
                return ResourceKeys.Culture;
            }
            set {
                ResourceKeys.Culture = value;
            }
        }

        public static string ActivatingTrialLicense {
            get {
                return ResourceKeys.GetString("ActivatingTrialLicense");
            }
        }

        public static string CloseNormal {
            get {
                return ResourceKeys.GetString("CloseNormal");
            }
        }

        public static string CloseRestart {
            get {
                return ResourceKeys.GetString("CloseRestart");
            }
        }

        public static string FoundClipboardLicense {
            get {
                return ResourceKeys.GetString("FoundClipboardLicense");
            }
        }

        public static string InstallLicenseDownloadFailed {
            get {
                return ResourceKeys.GetString("InstallLicenseDownloadFailed");
            }
        }

        public static string InstallLicenseDownloading {
            get {
                return ResourceKeys.GetString("InstallLicenseDownloading");
            }
        }

        public static string InstallLicenseFileNotFound {
            get {
                return ResourceKeys.GetString("InstallLicenseFileNotFound");
            }
        }

        public static string InstallLicenseInvalidActivationCode {
            get {
                return ResourceKeys.GetString("InstallLicenseInvalidActivationCode");
            }
        }

        public static string InstallLicenseLicenseFiles {
            get {
                return ResourceKeys.GetString("InstallLicenseLicenseFiles");
            }
        }

        public static string LicenseActivationFailed {
            get {
                return ResourceKeys.GetString("LicenseActivationFailed");
            }
        }

        public static string LicenseExpired {
            get {
                return ResourceKeys.GetString("LicenseExpired");
            }
        }

        public static string LicenseFileInvalid {
            get {
                return ResourceKeys.GetString("LicenseFileInvalid");
            }
        }

        public static string LicenseHostnameDoesNotMatch {
            get {
                return ResourceKeys.GetString("LicenseHostnameDoesNotMatch");
            }
        }

        public static string LicenseInformationMissing {
            get {
                return ResourceKeys.GetString("LicenseInformationMissing");
            }
        }

        public static string LicenseVersionDoesNotMatch {
            get {
                return ResourceKeys.GetString("LicenseVersionDoesNotMatch");
            }
        }

        public static string RestartNeeded {
            get {
                return ResourceKeys.GetString("RestartNeeded");
            }
        }

        public static string StateExpired {
            get {
                return ResourceKeys.GetString("StateExpired");
            }
        }

        public static string StateFull {
            get {
                return ResourceKeys.GetString("StateFull");
            }
        }

        public static string StateNotFound {
            get {
                return ResourceKeys.GetString("StateNotFound");
            }
        }

        public static string StateTrial {
            get {
                return ResourceKeys.GetString("StateTrial");
            }
        }

        public static string InstallLicenseActivationInformation(string activationCode, string customerName, string machineName, string version, string webSiteUrl) {
            return ResourceKeys.GetString("InstallLicenseActivationInformation", new object[] {
                        activationCode,
                        customerName,
                        machineName,
                        version,
                        webSiteUrl});
        }

        public static string InstallLicenseConfirmActivate(string activationInformation) {
            return ResourceKeys.GetString("InstallLicenseConfirmActivate", new object[] {
                        activationInformation});
        }

        public static string LoadLicenseFileFailed(string fileName, string exceptionMessage) {
            return ResourceKeys.GetString("LoadLicenseFileFailed", new object[] {
                        fileName,
                        exceptionMessage});
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
        public class ResourceKeys {

            private static System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("RalviRio.Common.SRLicMgr", typeof(LicenseMessages).Assembly);

            private static System.Globalization.CultureInfo _culture = null;

            public static System.Globalization.CultureInfo Culture {
                get {
                    return _culture;
                }
                set {
                    _culture = value;
                }
            }

            public static string GetString(string key) {
                return resourceManager.GetString(key, _culture);
            }

            public static string GetString(string key, object[] args) {
                return string.Format(resourceManager.GetString(key, _culture), args);
            }

            public const string ActivatingTrialLicense = "ActivatingTrialLicense";
            public const string CloseNormal = "CloseNormal";
            public const string CloseRestart = "CloseRestart";
            public const string FoundClipboardLicense = "FoundClipboardLicense";
            public const string InstallLicenseActivationInformation = "InstallLicenseActivationInformation";
            public const string InstallLicenseConfirmActivate = "InstallLicenseConfirmActivate";
            public const string InstallLicenseDownloadFailed = "InstallLicenseDownloadFailed";
            public const string InstallLicenseDownloading = "InstallLicenseDownloading";
            public const string InstallLicenseFileNotFound = "InstallLicenseFileNotFound";
            public const string InstallLicenseInvalidActivationCode = "InstallLicenseInvalidActivationCode";
            public const string InstallLicenseLicenseFiles = "InstallLicenseLicenseFiles";
            public const string LicenseActivationFailed = "LicenseActivationFailed";
            public const string LicenseExpired = "LicenseExpired";
            public const string LicenseFileInvalid = "LicenseFileInvalid";
            public const string LicenseHostnameDoesNotMatch = "LicenseHostnameDoesNotMatch";
            public const string LicenseInformationMissing = "LicenseInformationMissing";
            public const string LicenseVersionDoesNotMatch = "LicenseVersionDoesNotMatch";
            public const string LoadLicenseFileFailed = "LoadLicenseFileFailed";
            public const string RestartNeeded = "RestartNeeded";
            public const string StateExpired = "StateExpired";
            public const string StateFull = "StateFull";
            public const string StateNotFound = "StateNotFound";
            public const string StateTrial = "StateTrial";
        }
    }
}
