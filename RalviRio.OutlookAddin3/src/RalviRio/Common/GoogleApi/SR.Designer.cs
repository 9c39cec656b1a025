#pragma warning disable 1591

namespace RalviRio.Common.GoogleApi {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal sealed class SR {
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return ResourceAccessor.Culture;
            }
            set {
                ResourceAccessor.Culture = value;
            }
        }
        
        public static string ConsentGmailAuthorizationTitle {
            get {
                return ResourceAccessor.GetString("ConsentGmailAuthorizationTitle");
            }
        }

        public static string ConsentProcessErrorMessage {
            get {
                return ResourceAccessor.GetString("ConsentProcessErrorMessage");
            }
        }

        public static string ConsentProcessSuccessMessage {
            get {
                return ResourceAccessor.GetString("ConsentProcessSuccessMessage");
            }
        }

        public static string ErrorMessageParsingFailed(string message) {
            return ResourceAccessor.GetString("ErrorMessageParsingFailed", new object[] { message });
        }

        public static string LoginCredentialsIncomplete {
            get {
                return ResourceAccessor.GetString("LoginCredentialsIncomplete");
            }
        }

        public static string RefreshTokenMissingException {
            get {
                return ResourceAccessor.GetString("RefreshTokenMissingException");
            }
        }

        public static string TokenRequestFailed(string message) {
            return ResourceAccessor.GetString("TokenRequestFailed", new object[] { message });
        }

        public static string TokenRevocationFailed(string message) {
            return ResourceAccessor.GetString("TokenRevocationFailed", new object[] { message });
        }

        public static string UnknownError {
            get {
                return ResourceAccessor.GetString("UnknownError");
            }
        }
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
        public class ResourceAccessor {
            
            private static global::System.Resources.ResourceManager resourceManager = new global::System.Resources.ResourceManager("RalviRio.Common.GoogleApi.SR", typeof(SR).Assembly);

            private static global::System.Globalization.CultureInfo _culture = null;

            public const string ConsentGmailAuthorizationTitle = "ConsentGmailAuthorizationTitle";
            public const string ConsentProcessErrorMessage = "ConsentProcessErrorMessage";
            public const string ConsentProcessSuccessMessage = "ConsentProcessSuccessMessage";
            public const string ErrorMessageParsingFailed = "ErrorMessageParsingFailed";
            public const string LoginCredentialsIncomplete = "LoginCredentialsIncomplete";
            public const string RefreshTokenMissingException = "RefreshTokenMissingException";
            public const string TokenRequestFailed = "TokenRequestFailed";
            public const string TokenRevocationFailed = "TokenRevocationFailed";
            public const string UnknownError = "UnknownError";

            
            
            public static global::System.Globalization.CultureInfo Culture {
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
        }
    }
}
