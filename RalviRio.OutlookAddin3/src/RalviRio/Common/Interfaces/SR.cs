/*
 * Exposes one localized string, ServerUnmappableException, looked up through a nested accessor
 * bound to the "RalviRio.Common.Interfaces.SR" resources of this assembly under a shared culture
 * setting.
 */
namespace RalviRio.Common.Interfaces
{
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal sealed class SR {
        
        /// <summary>
        /// Setting this changes the culture used by every later lookup in this class.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return InterfacesResourceAccessor.Culture;
            }
            set {
                InterfacesResourceAccessor.Culture = value;
            }
        }

        public static string ServerUnmappableException {
            get {
                return InterfacesResourceAccessor.GetString("ServerUnmappableException");
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
        public class InterfacesResourceAccessor {
            
            /// <summary>
            /// Created once per process and shared by both GetString overloads.
            /// </summary>
            private static global::System.Resources.ResourceManager resourceManager = new global::System.Resources.ResourceManager("RalviRio.Common.Interfaces.SR", typeof(SR).Assembly);
            
            /// <summary>
            /// Left null, lookups fall back to the current thread's UI culture.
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
            
            public const string ServerUnmappableException = "ServerUnmappableException";

            public static string GetString(string key) {
                return resourceManager.GetString(key, _culture);
            }

            /// <summary>
            /// Formats the looked-up text with args by position, for messages that carry
            /// placeholders.
            /// </summary>
            public static string GetString(string key, params object[] args) {
                string formatString = resourceManager.GetString(key, _culture);
                return string.Format(formatString, args);
            }
        }
    }
}
