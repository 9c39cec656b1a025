namespace RalviRio.Common.Progress
{
    using System;


    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal sealed class SR
    {
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return StringResources.Culture;
            }
            set
            {
                // One static value shared by SR and StringResources; setting it changes every
                // later lookup on every thread, and null restores each thread's CurrentUICulture.
                StringResources.Culture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string ProgressDialogCancelButton
        {
            get
            {
                // Looked up on every read and never cached, so a culture change applies to the
                // next access. A key missing from the resources gives null rather than an
                // exception.
                return StringResources.GetString("ProgressDialogCancelButton");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Processing....
        /// </summary>
        public static string ProgressDialogDefaultTitle
        {
            get
            {
                // ProgressDialog.Show uses this when the caller passes no title.
                return StringResources.GetString("ProgressDialogDefaultTitle");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Archived.
        /// </summary>
        public static string StatusArchived
        {
            get
            {
                return StringResources.GetString("StatusArchived");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Copied.
        /// </summary>
        public static string StatusCopied
        {
            get
            {
                return StringResources.GetString("StatusCopied");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        public static string StatusError
        {
            get
            {
                return StringResources.GetString("StatusError");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Previously archived message ignored.
        /// </summary>
        public static string StatusSkippedAlreadyArchived
        {
            get
            {
                return StringResources.GetString("StatusSkippedAlreadyArchived");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error reading item. The item cannot be converted into a MIME format compatible with RalviRio and has been skipped. Error code: {0}.
        /// </summary>
        public static string StatusSkippedEWSIncovertibleToMime
        {
            // The text holds a {0} placeholder, which a plain read returns unformatted. Format it
            // with StringResources.GetString(key, args); for example, args of 5 end the text with
            // "Error code: 5.".
            get
            {
                return StringResources.GetString("StatusSkippedEWSIncovertibleToMime");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error reading item. The item no longer exists on the server and has been skipped. Error code: {0}.
        /// </summary>
        public static string StatusSkippedEWSItemNotFound
        {
            // Also holds a {0} placeholder for the error code.
            get
            {
                return StringResources.GetString("StatusSkippedEWSItemNotFound");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error reading item. The item was detected to contain a virus and has been skipped. Error code: {0}.
        /// </summary>
        public static string StatusSkippedEWSVirusDetected
        {
            // Also holds a {0} placeholder for the error code.
            get
            {
                return StringResources.GetString("StatusSkippedEWSVirusDetected");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Message is prior to cut-off date.
        /// </summary>
        public static string StatusSkippedFilterCutoffBeforeDate
        {
            get
            {
                return StringResources.GetString("StatusSkippedFilterCutoffBeforeDate");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Message has cut-off date.
        /// </summary>
        public static string StatusSkippedFilterCutoffDate
        {
            get
            {
                return StringResources.GetString("StatusSkippedFilterCutoffDate");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Message is filtered.
        /// </summary>
        public static string StatusSkippedFilterGeneric
        {
            get
            {
                return StringResources.GetString("StatusSkippedFilterGeneric");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Message has been read previously.
        /// </summary>
        public static string StatusSkippedFilterUnread
        {
            get
            {
                return StringResources.GetString("StatusSkippedFilterUnread");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The conversion of the message to MIME format failed.
        /// </summary>
        public static string StatusSkippedGraphConversionFailed
        {
            get
            {
                return StringResources.GetString("StatusSkippedGraphConversionFailed");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Message could not be found on server and has been skipped.
        /// </summary>
        public static string StatusSkippedGraphErrorItemNotFound
        {
            get
            {
                return StringResources.GetString("StatusSkippedGraphErrorItemNotFound");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Duplicate signature.
        /// </summary>
        public static string StatusSkippedSignature
        {
            get
            {
                return StringResources.GetString("StatusSkippedSignature");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The message is incompatible with the destination database.
        /// </summary>
        public static string StatusSkippedUnmappable
        {
            get
            {
                return StringResources.GetString("StatusSkippedUnmappable");
            }
        }

        /// <summary>
        /// Holds the key names and the actual lookup; SR's properties forward here. Each constant
        /// must equal its resource entry name, or the lookup returns null.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
        public class StringResources
        {

            /// <summary>
            ///   Looks up a localized string similar to OK.
            /// </summary>
            public const string ProgressDialogCancelButton = "ProgressDialogCancelButton";

            /// <summary>
            ///   Looks up a localized string similar to Processing....
            /// </summary>
            public const string ProgressDialogDefaultTitle = "ProgressDialogDefaultTitle";

            /// <summary>
            ///   Looks up a localized string similar to Archived.
            /// </summary>
            public const string StatusArchived = "StatusArchived";

            /// <summary>
            ///   Looks up a localized string similar to Copied.
            /// </summary>
            public const string StatusCopied = "StatusCopied";

            /// <summary>
            ///   Looks up a localized string similar to Error.
            /// </summary>
            public const string StatusError = "StatusError";

            /// <summary>
            ///   Looks up a localized string similar to Previously archived message ignored.
            /// </summary>
            public const string StatusSkippedAlreadyArchived = "StatusSkippedAlreadyArchived";

            /// <summary>
            ///   Looks up a localized string similar to Error reading item. The item cannot be converted into a MIME format compatible with RalviRio and has been skipped. Error code: {0}.
            /// </summary>
            public const string StatusSkippedEWSIncovertibleToMime = "StatusSkippedEWSIncovertibleToMime";

            /// <summary>
            ///   Looks up a localized string similar to Error reading item. The item no longer exists on the server and has been skipped. Error code: {0}.
            /// </summary>
            public const string StatusSkippedEWSItemNotFound = "StatusSkippedEWSItemNotFound";

            /// <summary>
            ///   Looks up a localized string similar to Error reading item. The item was detected to contain a virus and has been skipped. Error code: {0}.
            /// </summary>
            public const string StatusSkippedEWSVirusDetected = "StatusSkippedEWSVirusDetected";

            /// <summary>
            ///   Looks up a localized string similar to Message is prior to cut-off date.
            /// </summary>
            public const string StatusSkippedFilterCutoffBeforeDate = "StatusSkippedFilterCutoffBeforeDate";

            /// <summary>
            ///   Looks up a localized string similar to Message has cut-off date.
            /// </summary>
            public const string StatusSkippedFilterCutoffDate = "StatusSkippedFilterCutoffDate";

            /// <summary>
            ///   Looks up a localized string similar to Message is filtered.
            /// </summary>
            public const string StatusSkippedFilterGeneric = "StatusSkippedFilterGeneric";

            /// <summary>
            ///   Looks up a localized string similar to Message has been read previously.
            /// </summary>
            public const string StatusSkippedFilterUnread = "StatusSkippedFilterUnread";

            /// <summary>
            ///   Looks up a localized string similar to The conversion of the message to MIME format failed.
            /// </summary>
            public const string StatusSkippedGraphConversionFailed = "StatusSkippedGraphConversionFailed";

            /// <summary>
            ///   Looks up a localized string similar to Message could not be found on server and has been skipped.
            /// </summary>
            public const string StatusSkippedGraphErrorItemNotFound = "StatusSkippedGraphErrorItemNotFound";

            /// <summary>
            ///   Looks up a localized string similar to Duplicate signature.
            /// </summary>
            public const string StatusSkippedSignature = "StatusSkippedSignature";

            /// <summary>
            ///   Looks up a localized string similar to The message is incompatible with the destination database.
            /// </summary>
            public const string StatusSkippedUnmappable = "StatusSkippedUnmappable";

            public static global::System.Globalization.CultureInfo Culture
            {
                get
                {
                    return _culture;
                }
                set
                {
                    _culture = value;
                }
            }

            /// <summary>
            /// Null means no override: ResourceManager then uses the calling thread's
            /// CurrentUICulture, which is why ProgressDialog copies the caller's UI culture to its
            /// worker thread.
            /// </summary>
            private static global::System.Globalization.CultureInfo _culture = null;

            /// <summary>
            /// The base name must match the embedded resource name in this assembly; otherwise the
            /// first lookup throws MissingManifestResourceException.
            /// </summary>
            private static global::System.Resources.ResourceManager resourceMan = new global::System.Resources.ResourceManager("RalviRio.Common.Progress.SR", typeof(global::RalviRio.Common.Progress.SR).Assembly);
            public static string GetString(string key)
            {
                return resourceMan.GetString(key, _culture);
            }
            public static string GetString(string key, params object[] args)
            {
                // If the key is missing, the lookup returns null and string.Format throws
                // ArgumentNullException. Arguments are formatted with the thread's CurrentCulture,
                // not with _culture.
                return string.Format(resourceMan.GetString(key, _culture), args);
            }
        }
    }
}
