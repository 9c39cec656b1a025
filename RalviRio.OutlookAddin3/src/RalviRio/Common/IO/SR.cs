/*
 * Gives typed access to localized message strings used by the container and transfer-encoding
 * code. Each property or method passes a fixed key to the nested ResourceAccessor, which looks the
 * key up in the "RalviRio.Common.IO.SR" resources of this assembly under one shared culture
 * setting. Members taking arguments fill the looked-up text in with string.Format.
 */
namespace RalviRio.Common.IO
{
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal sealed class SR {


        /// <summary>
        /// Forwards to ResourceAccessor, so setting it changes the culture for every lookup in this
        /// class.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return ResourceAccessor.Culture;
            }
            set {
                ResourceAccessor.Culture = value;
            }
        }

        public static string Base64InvalidCharacter {
            get {
                return ResourceAccessor.GetString("Base64InvalidCharacter");
            }
        }

        public static string QuotedPrintableInvalidEqNotFollowed {
            get {
                return ResourceAccessor.GetString("QuotedPrintableInvalidEqNotFollowed");
            }
        }

        public static string SevenBitInvalidCharacter {
            get {
                return ResourceAccessor.GetString("SevenBitInvalidCharacter");
            }
        }

        /// <summary>
        /// Inserts the file name into the looked-up text through its format placeholder.
        /// </summary>
        public static string CorruptContainerFile(string filename) {
            return ResourceAccessor.GetString("CorruptContainerFile", new object[] {
                        filename});
        }

        public static string QuotedPrintableInvalidHexCharacter(object c) {
            return ResourceAccessor.GetString("QuotedPrintableInvalidHexCharacter", new object[] {
                        c});
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
        public class ResourceAccessor {
            
            /// <summary>
            /// Created once per process and shared by all lookups below.
            /// </summary>
            private static global::System.Resources.ResourceManager resourceManager = new global::System.Resources.ResourceManager("RalviRio.Common.IO.SR", typeof(SR).Assembly);
            
            /// <summary>
            /// Left null, ResourceManager falls back to the current thread's UI culture.
            /// </summary>
            private static global::System.Globalization.CultureInfo _culture = null;
            
            public static global::System.Globalization.CultureInfo Culture {
                get {
                    return _culture;
                }
                set {
                    _culture = value;
                }
            }

            /// <summary>
            /// Constants naming the same keys that the lookup members above pass as literals.
            /// </summary>
            public const string CorruptContainerFile = "CorruptContainerFile";

            public const string QuotedPrintableInvalidEqNotFollowed = "QuotedPrintableInvalidEqNotFollowed";

            public const string QuotedPrintableInvalidHexCharacter = "QuotedPrintableInvalidHexCharacter";

            public const string SevenBitInvalidCharacter = "SevenBitInvalidCharacter";

            public const string Base64InvalidCharacter = "Base64InvalidCharacter";

            public static string GetString(string key) {
                return resourceManager.GetString(key, _culture);
            }
            
            /// <summary>
            /// Looks up the format text for the culture and fills in args by position, e.g. {0}
            /// takes args[0].
            /// </summary>
            public static string GetString(string key, params object[] args) {
                string formatString = resourceManager.GetString(key, _culture);
                return string.Format(formatString, args);
            }
        }
    }
}
