/*
 * Holds the settings used when reading MSG messages. The constructor turns on both prefer-from-RTF
 * flags. It sets the Unicode detection workaround scope to All for general strings and None for
 * Unicode strings. DelayedLoad and DisableUnicodeDetectionWorkaround start false.
 */
namespace Rebex.OutlookMessages
{
    internal class MsgOptions
    {
        public bool DelayedLoad { get; set; }
        public bool PreferBodyTextFromRtf { get; set; }
        public bool PreferBodyHtmlFromRtf { get; set; }
        public bool DisableUnicodeDetectionWorkaround { get; set; }
        public Mail.UnicodeDetectionWorkaroundScope UnicodeDetectionWorkaroundScopeForGeneralStrings { get; set; }
        public Mail.UnicodeDetectionWorkaroundScope UnicodeDetectionWorkaroundScopeForUnicodeStrings { get; set; }
        /// <summary>
        /// Internal only, and left false by the constructor.
        /// </summary>
        internal bool UseTrailingZeroInPropertyLidDisplay { get; set; }

        internal MsgOptions()
        {
            PreferBodyTextFromRtf = true;
            PreferBodyHtmlFromRtf = true;
            UnicodeDetectionWorkaroundScopeForGeneralStrings = Mail.UnicodeDetectionWorkaroundScope.All;
            UnicodeDetectionWorkaroundScopeForUnicodeStrings = Mail.UnicodeDetectionWorkaroundScope.None;
        }
    }
}
