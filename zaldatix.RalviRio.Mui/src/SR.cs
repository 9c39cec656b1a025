/*
 * Maps fixed resource keys to display text for the current UI culture. Each property and method in
 * SR passes a key equal to its own name to one of the two GetString overloads at the end, and both
 * read from the single ResourceManager held in rm. Parameterless members return the stored text
 * unchanged. The five members that take a value send it through string.Format, so their resource
 * text can place that value at {0}. The class itself caches nothing, so every access repeats the
 * lookup and a change to CurrentUICulture takes effect on the next read.
 */
namespace zaldatix.RalviRio.Mui {
    /// <summary>
    /// With Just My Code enabled, the DebuggerNonUserCode attribute on the next line makes the
    /// debugger step over these one-line getters. Stepping into SR.HeaderHelp therefore lands back
    /// in the caller; turn the option off to break inside a lookup.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static class SR {
        /// <summary>
        /// This is the resolution path for every parameterless property. A call with a single
        /// string binds to GetString(string), so no formatting happens and any braces in the text
        /// come back literally. ResourceManager searches CurrentUICulture, then its parent
        /// cultures, then the neutral resources; with de-AT, for example, it tries de-AT, then de,
        /// then the neutral set. A key found nowhere yields null rather than an exception, so a
        /// typo in the key literal shows up as missing text at run time, not as a build error.
        /// </summary>
        public static string DlMsgConversionFailed {
            get {
                return GetString("DlMsgConversionFailed");
            }
        }
        
        /// <summary>
        /// It needs an argument, so it is a method rather than a property. A string is not an
        /// object[], so C# uses the params expanded form and builds a one-element array. A null
        /// name therefore appears as an empty string at {0}, and braces inside name are inserted as
        /// they are, never parsed again as placeholders.
        /// </summary>
        public static string FolderArchiveOf(string name) {
            return GetString("FolderArchiveOf", name);
        }
        
        /// <summary>
        /// Keys here and below are string literals matched to member names by hand. Renaming a
        /// property is harmless, but editing the literal without also editing the resource entry
        /// makes the getter return null.
        /// </summary>
        public static string FolderListThisFolder {
            get {
                return GetString("FolderListThisFolder");
            }
        }
        
        public static string FolderMyArchive {
            get {
                return GetString("FolderMyArchive");
            }
        }
        
        public static string FolderSavedSearches {
            get {
                return GetString("FolderSavedSearches");
            }
        }
        
        public static string FolderTreeRefreshView {
            get {
                return GetString("FolderTreeRefreshView");
            }
        }
        
        /// <summary>
        /// The Header* getters follow the same pattern. Each read is a fresh lookup, so code that
        /// stores the returned string keeps the old language after a UI culture switch, while code
        /// that reads the property again gets the new one.
        /// </summary>
        public static string HeaderAbout {
            get {
                return GetString("HeaderAbout");
            }
        }
        
        public static string HeaderHelp {
            get {
                return GetString("HeaderHelp");
            }
        }
        
        public static string HeaderLogout {
            get {
                return GetString("HeaderLogout");
            }
        }
        
        /// <summary>
        /// This takes the same formatting route as FolderArchiveOf, with name filling {0}. Only one
        /// argument is ever passed, so a translated text that names {1} or a higher index makes
        /// string.Format throw FormatException. Translations of this key must keep to {0}.
        /// </summary>
        public static string HeaderQuickSearch(string name) {
            return GetString("HeaderQuickSearch", name);
        }
        
        public static string HeaderSearch {
            get {
                return GetString("HeaderSearch");
            }
        }
        
        public static string HeaderSettings {
            get {
                return GetString("HeaderSettings");
            }
        }
        
        /// <summary>
        /// The iPhone* keys are looked up like the rest, and the prefix is part of each key.
        /// ResourceManager compares keys case-sensitively unless IgnoreCase is set, and it is not
        /// set on rm, so the resource entries must use exactly this casing.
        /// </summary>
        public static string iPhoneFolderListSearchButton {
            get {
                return GetString("iPhoneFolderListSearchButton");
            }
        }
        
        public static string iPhoneMessageBackButton {
            get {
                return GetString("iPhoneMessageBackButton");
            }
        }
        
        public static string iPhoneMessageTitle {
            get {
                return GetString("iPhoneMessageTitle");
            }
        }
        
        public static string iPhoneSearchCancelButton {
            get {
                return GetString("iPhoneSearchCancelButton");
            }
        }
        
        public static string iPhoneSearchInLabel {
            get {
                return GetString("iPhoneSearchInLabel");
            }
        }
        
        public static string iPhoneSearchResultBackButton {
            get {
                return GetString("iPhoneSearchResultBackButton");
            }
        }
        
        public static string iPhoneSearchResultTitle {
            get {
                return GetString("iPhoneSearchResultTitle");
            }
        }
        
        public static string iPhoneSearchSearchButton {
            get {
                return GetString("iPhoneSearchSearchButton");
            }
        }
        
        public static string iPhoneSearchSearchLabel {
            get {
                return GetString("iPhoneSearchSearchLabel");
            }
        }
        
        public static string iPhoneSearchTitle {
            get {
                return GetString("iPhoneSearchTitle");
            }
        }
        
        /// <summary>
        /// Login* texts are returned as stored. If a translation of one of them contains {0}, the
        /// user sees the placeholder verbatim, because this path applies no arguments.
        /// </summary>
        public static string LoginAbout {
            get {
                return GetString("LoginAbout");
            }
        }
        
        public static string LoginFailed {
            get {
                return GetString("LoginFailed");
            }
        }
        
        public static string LoginFailedInitCred {
            get {
                return GetString("LoginFailedInitCred");
            }
        }
        
        public static string LoginFailedWindows {
            get {
                return GetString("LoginFailedWindows");
            }
        }
        
        public static string LoginIncomplete {
            get {
                return GetString("LoginIncomplete");
            }
        }
        
        public static string LoginLogin {
            get {
                return GetString("LoginLogin");
            }
        }
        
        public static string LoginPassword {
            get {
                return GetString("LoginPassword");
            }
        }
        
        public static string LoginUserName {
            get {
                return GetString("LoginUserName");
            }
        }
        
        public static string LoginWindowsAuthentication {
            get {
                return GetString("LoginWindowsAuthentication");
            }
        }
        
        /// <summary>
        /// Msg* getters share the resolution rules above. Fallback works per key: a
        /// culture-specific file may omit any single entry, and the parent or neutral text is then
        /// returned instead of null.
        /// </summary>
        public static string MsgAdminPreviewBlocked {
            get {
                return GetString("MsgAdminPreviewBlocked");
            }
        }
        
        public static string MsgArchivedOutsideTrial {
            get {
                return GetString("MsgArchivedOutsideTrial");
            }
        }
        
        /// <summary>
        /// Because fallback is per key, neighbouring button labels can come from different
        /// cultures. One may be found in the specific culture while the next falls back to the
        /// neutral set, so partly translated files give mixed-language screens rather than errors.
        /// </summary>
        public static string MsgButtonDownloadEML {
            get {
                return GetString("MsgButtonDownloadEML");
            }
        }
        
        public static string MsgButtonDownloadMSG {
            get {
                return GetString("MsgButtonDownloadMSG");
            }
        }
        
        public static string MsgButtonInternetHeaders {
            get {
                return GetString("MsgButtonInternetHeaders");
            }
        }
        
        public static string MsgButtonPrint {
            get {
                return GetString("MsgButtonPrint");
            }
        }
        
        public static string MsgButtonSend {
            get {
                return GetString("MsgButtonSend");
            }
        }
        
        public static string MsgFieldArchived {
            get {
                return GetString("MsgFieldArchived");
            }
        }
        
        public static string MsgFieldAttachments {
            get {
                return GetString("MsgFieldAttachments");
            }
        }
        
        public static string MsgFieldBcc {
            get {
                return GetString("MsgFieldBcc");
            }
        }
        
        public static string MsgFieldCc {
            get {
                return GetString("MsgFieldCc");
            }
        }
        
        public static string MsgFieldFolder {
            get {
                return GetString("MsgFieldFolder");
            }
        }
        
        public static string MsgFieldSent {
            get {
                return GetString("MsgFieldSent");
            }
        }
        
        public static string MsgFieldTo {
            get {
                return GetString("MsgFieldTo");
            }
        }
        
        public static string MsgHtmlNote {
            get {
                return GetString("MsgHtmlNote");
            }
        }
        
        public static string MsgInternetHeadersClose {
            get {
                return GetString("MsgInternetHeadersClose");
            }
        }
        
        public static string MsgInternetHeadersTitle {
            get {
                return GetString("MsgInternetHeadersTitle");
            }
        }
        
        public static string MsgSendBusy {
            get {
                return GetString("MsgSendBusy");
            }
        }
        
        public static string MsgSendCancel {
            get {
                return GetString("MsgSendCancel");
            }
        }
        
        /// <summary>
        /// This is one of the five formatting members, and name is placed at {0} of the stored
        /// text. Unlike the getters, a missing key here does not yield null. The null text becomes
        /// the format string, and string.Format throws ArgumentNullException.
        /// </summary>
        public static string MsgSendMsgBodyText(string name) {
            return GetString("MsgSendMsgBodyText", name);
        }
        
        public static string MsgSendMsgSubjPrefix {
            get {
                return GetString("MsgSendMsgSubjPrefix");
            }
        }
        
        public static string MsgSendOK {
            get {
                return GetString("MsgSendOK");
            }
        }
        
        public static string MsgSendRecipient {
            get {
                return GetString("MsgSendRecipient");
            }
        }
        
        public static string MsgSendSuccessful {
            get {
                return GetString("MsgSendSuccessful");
            }
        }
        
        public static string MsgSendTitle {
            get {
                return GetString("MsgSendTitle");
            }
        }
        
        /// <summary>
        /// The class and all its getters are public, so code in other assemblies can read these
        /// texts too. The lookup always uses the resources embedded in this assembly, because rm is
        /// bound to typeof(SR).Assembly, whichever assembly makes the call.
        /// </summary>
        public static string OlkAddinBtnBrowse {
            get {
                return GetString("OlkAddinBtnBrowse");
            }
        }
        
        public static string OlkAddinBtnHelp {
            get {
                return GetString("OlkAddinBtnHelp");
            }
        }
        
        public static string OlkAddinBtnLogo {
            get {
                return GetString("OlkAddinBtnLogo");
            }
        }
        
        public static string OlkAddinBtnOpen {
            get {
                return GetString("OlkAddinBtnOpen");
            }
        }
        
        public static string OlkAddinBtnRestore {
            get {
                return GetString("OlkAddinBtnRestore");
            }
        }
        
        public static string OlkAddinBtnSearch {
            get {
                return GetString("OlkAddinBtnSearch");
            }
        }
        
        public static string OlkAddinBtnSettings {
            get {
                return GetString("OlkAddinBtnSettings");
            }
        }
        
        public static string OlkAddinConnectedToRalviRioServer {
            get {
                return GetString("OlkAddinConnectedToRalviRioServer");
            }
        }
        
        public static string OlkAddinLoginAuthLabel {
            get {
                return GetString("OlkAddinLoginAuthLabel");
            }
        }
        
        public static string OlkAddinLoginAuthStandard {
            get {
                return GetString("OlkAddinLoginAuthStandard");
            }
        }
        
        public static string OlkAddinLoginAuthWindows {
            get {
                return GetString("OlkAddinLoginAuthWindows");
            }
        }
        
        public static string OlkAddinLoginCancel {
            get {
                return GetString("OlkAddinLoginCancel");
            }
        }
        
        public static string OlkAddinLoginDialogTitle {
            get {
                return GetString("OlkAddinLoginDialogTitle");
            }
        }
        
        public static string OlkAddinLoginHelp {
            get {
                return GetString("OlkAddinLoginHelp");
            }
        }
        
        public static string OlkAddinLoginOK {
            get {
                return GetString("OlkAddinLoginOK");
            }
        }
        
        public static string OlkAddinLoginPassword {
            get {
                return GetString("OlkAddinLoginPassword");
            }
        }
        
        public static string OlkAddinLoginRememberPassword {
            get {
                return GetString("OlkAddinLoginRememberPassword");
            }
        }
        
        public static string OlkAddinLoginServerName {
            get {
                return GetString("OlkAddinLoginServerName");
            }
        }
        
        public static string OlkAddinLoginUserName {
            get {
                return GetString("OlkAddinLoginUserName");
            }
        }
        
        public static string OlkAddinNoMessageSelected {
            get {
                return GetString("OlkAddinNoMessageSelected");
            }
        }
        
        /// <summary>
        /// code is inserted at {0} as text. Because it is already a string, a format component in
        /// the resource text such as {0:X} has no effect, since string does not implement
        /// IFormattable. An alignment such as {0,8} still pads it.
        /// </summary>
        public static string OlkAddinOpenWebpageError(string code) {
            return GetString("OlkAddinOpenWebpageError", code);
        }
        
        public static string OlkAddinOptClearCachedCredentials {
            get {
                return GetString("OlkAddinOptClearCachedCredentials");
            }
        }
        
        public static string OlkAddinOptIgnoreCertErrors {
            get {
                return GetString("OlkAddinOptIgnoreCertErrors");
            }
        }
        
        public static string OlkAddinOptSecure {
            get {
                return GetString("OlkAddinOptSecure");
            }
        }
        
        public static string OlkAddinRestorePrompt {
            get {
                return GetString("OlkAddinRestorePrompt");
            }
        }
        
        public static string OlkAddinRestoreTitle {
            get {
                return GetString("OlkAddinRestoreTitle");
            }
        }
        
        public static string OlkAddinRibbonGroup {
            get {
                return GetString("OlkAddinRibbonGroup");
            }
        }
        
        /// <summary>
        /// PleaseWait is read like any other getter. If the culture-specific file lacks this one
        /// key, the text can be in a different language from the texts around it.
        /// </summary>
        public static string PleaseWait {
            get {
                return GetString("PleaseWait");
            }
        }
        
        /// <summary>
        /// The Search* group is the largest. Only SearchResultLoadMoreEntries within it takes an
        /// argument and goes through string.Format; all the other Search* members return stored
        /// text unchanged.
        /// </summary>
        public static string SearchCmCancel {
            get {
                return GetString("SearchCmCancel");
            }
        }
        
        public static string SearchCmOK {
            get {
                return GetString("SearchCmOK");
            }
        }
        
        public static string SearchDgLoadCriteria {
            get {
                return GetString("SearchDgLoadCriteria");
            }
        }
        
        public static string SearchDgSaveAsName {
            get {
                return GetString("SearchDgSaveAsName");
            }
        }
        
        public static string SearchDgSaveCriteria {
            get {
                return GetString("SearchDgSaveCriteria");
            }
        }
        
        public static string SearchDgSelectFolder {
            get {
                return GetString("SearchDgSelectFolder");
            }
        }
        
        public static string SearchDgSelectFolderAll {
            get {
                return GetString("SearchDgSelectFolderAll");
            }
        }
        
        /// <summary>
        /// The SearchDr* getters are independent entries, and this class links them to no enum or
        /// index. Adding another one needs both a resource entry and a getter here; lookups by a
        /// raw key through the public GetString work without the getter.
        /// </summary>
        public static string SearchDrCustom {
            get {
                return GetString("SearchDrCustom");
            }
        }
        
        public static string SearchDrLastMonth {
            get {
                return GetString("SearchDrLastMonth");
            }
        }
        
        public static string SearchDrLastWeek {
            get {
                return GetString("SearchDrLastWeek");
            }
        }
        
        public static string SearchDrLastYear {
            get {
                return GetString("SearchDrLastYear");
            }
        }
        
        public static string SearchDrNotSpecified {
            get {
                return GetString("SearchDrNotSpecified");
            }
        }
        
        public static string SearchDrThisMonth {
            get {
                return GetString("SearchDrThisMonth");
            }
        }
        
        public static string SearchDrThisWeek {
            get {
                return GetString("SearchDrThisWeek");
            }
        }
        
        public static string SearchDrThisYear {
            get {
                return GetString("SearchDrThisYear");
            }
        }
        
        public static string SearchDrToday {
            get {
                return GetString("SearchDrToday");
            }
        }
        
        public static string SearchDrYesterday {
            get {
                return GetString("SearchDrYesterday");
            }
        }
        
        /// <summary>
        /// Each SearchPr* getter returns one fixed label. Their order in this class is alphabetical
        /// and implies nothing about how callers rank or list them.
        /// </summary>
        public static string SearchPrHigh {
            get {
                return GetString("SearchPrHigh");
            }
        }
        
        public static string SearchPrLow {
            get {
                return GetString("SearchPrLow");
            }
        }
        
        public static string SearchPrMedium {
            get {
                return GetString("SearchPrMedium");
            }
        }
        
        public static string SearchPrNotSpecified {
            get {
                return GetString("SearchPrNotSpecified");
            }
        }
        
        public static string SearchResultFolderEmpty {
            get {
                return GetString("SearchResultFolderEmpty");
            }
        }
        
        /// <summary>
        /// count is boxed into a one-element object[] and placed at {0}. The wording comes from
        /// CurrentUICulture, but string.Format formats the number with CurrentCulture, and the two
        /// can differ. Plain {0} gives 1500 under any culture. If the translation used {0:N0}
        /// instead, 1500 would become 1,500 under en-US and 1.500 under de-DE.
        /// </summary>
        public static string SearchResultLoadMoreEntries(int count) {
            return GetString("SearchResultLoadMoreEntries", count);
        }
        
        public static string SearchResultNoResults {
            get {
                return GetString("SearchResultNoResults");
            }
        }
        
        public static string SearchSoBetween {
            get {
                return GetString("SearchSoBetween");
            }
        }
        
        public static string SearchSoMaximal {
            get {
                return GetString("SearchSoMaximal");
            }
        }
        
        public static string SearchSoMinimal {
            get {
                return GetString("SearchSoMinimal");
            }
        }
        
        public static string SearchSoNotSpecified {
            get {
                return GetString("SearchSoNotSpecified");
            }
        }
        
        public static string SearchTbLoadCriteria {
            get {
                return GetString("SearchTbLoadCriteria");
            }
        }
        
        public static string SearchTbNewQuery {
            get {
                return GetString("SearchTbNewQuery");
            }
        }
        
        public static string SearchTbSaveCriteria {
            get {
                return GetString("SearchTbSaveCriteria");
            }
        }
        
        public static string SearchUiAttachments {
            get {
                return GetString("SearchUiAttachments");
            }
        }
        
        public static string SearchUiAttContents {
            get {
                return GetString("SearchUiAttContents");
            }
        }
        
        public static string SearchUiDate {
            get {
                return GetString("SearchUiDate");
            }
        }
        
        public static string SearchUiDateTo {
            get {
                return GetString("SearchUiDateTo");
            }
        }
        
        public static string SearchUiExtended {
            get {
                return GetString("SearchUiExtended");
            }
        }
        
        public static string SearchUiFolder {
            get {
                return GetString("SearchUiFolder");
            }
        }
        
        public static string SearchUiFolderAllReadable {
            get {
                return GetString("SearchUiFolderAllReadable");
            }
        }
        
        public static string SearchUiFrom {
            get {
                return GetString("SearchUiFrom");
            }
        }
        
        public static string SearchUiFullText {
            get {
                return GetString("SearchUiFullText");
            }
        }
        
        public static string SearchUiGeneral {
            get {
                return GetString("SearchUiGeneral");
            }
        }
        
        public static string SearchUiH1 {
            get {
                return GetString("SearchUiH1");
            }
        }
        
        public static string SearchUiIncludeSubfolders {
            get {
                return GetString("SearchUiIncludeSubfolders");
            }
        }
        
        public static string SearchUiMessageBody {
            get {
                return GetString("SearchUiMessageBody");
            }
        }
        
        public static string SearchUiMessagesWith {
            get {
                return GetString("SearchUiMessagesWith");
            }
        }
        
        public static string SearchUiMessagesWithout {
            get {
                return GetString("SearchUiMessagesWithout");
            }
        }
        
        public static string SearchUiMessagesWithWithout {
            get {
                return GetString("SearchUiMessagesWithWithout");
            }
        }
        
        public static string SearchUiPriority {
            get {
                return GetString("SearchUiPriority");
            }
        }
        
        public static string SearchUiSearch {
            get {
                return GetString("SearchUiSearch");
            }
        }
        
        public static string SearchUiSearchFor {
            get {
                return GetString("SearchUiSearchFor");
            }
        }
        
        public static string SearchUiSenderRecp {
            get {
                return GetString("SearchUiSenderRecp");
            }
        }
        
        public static string SearchUiSize {
            get {
                return GetString("SearchUiSize");
            }
        }
        
        public static string SearchUiSizeAnd {
            get {
                return GetString("SearchUiSizeAnd");
            }
        }
        
        public static string SearchUiSubject {
            get {
                return GetString("SearchUiSubject");
            }
        }
        
        public static string SearchUiTo {
            get {
                return GetString("SearchUiTo");
            }
        }
        
        /// <summary>
        /// Settings* texts use the culture in effect at the moment of the read. CurrentUICulture is
        /// per thread, so code that changes it and then reads these getters on the same thread sees
        /// the new language at once, while other threads keep their own.
        /// </summary>
        public static string SettingsUiAutoDetect {
            get {
                return GetString("SettingsUiAutoDetect");
            }
        }
        
        public static string SettingsUiDateAndTime {
            get {
                return GetString("SettingsUiDateAndTime");
            }
        }
        
        public static string SettingsUiDateTimeOrNumberFormat {
            get {
                return GetString("SettingsUiDateTimeOrNumberFormat");
            }
        }
        
        public static string SettingsUiDisplayLanguage {
            get {
                return GetString("SettingsUiDisplayLanguage");
            }
        }
        
        public static string SettingsUiH1 {
            get {
                return GetString("SettingsUiH1");
            }
        }
        
        public static string SettingsUiRegionAndLanguage {
            get {
                return GetString("SettingsUiRegionAndLanguage");
            }
        }
        
        public static string SettingsUiSettingsChanged {
            get {
                return GetString("SettingsUiSettingsChanged");
            }
        }
        
        public static string SettingsUiTimeZone {
            get {
                return GetString("SettingsUiTimeZone");
            }
        }
        
        public static string SettingsUiTimeZoneLimitedSupport {
            get {
                return GetString("SettingsUiTimeZoneLimitedSupport");
            }
        }
        
        /// <summary>
        /// A call with only a key binds here rather than to the params overload with an empty
        /// array, because C# prefers an applicable normal form over an expanded one. The text is
        /// returned unformatted, and it is null when no culture in the fallback chain has the key.
        /// A null key makes ResourceManager throw ArgumentNullException.
        /// </summary>
        public static string GetString(string key) => rm.GetString(key);

        /// <summary>
        /// The lookup uses CurrentUICulture, while string.Format uses CurrentCulture for numbers
        /// and dates. If the key is missing, the null text makes string.Format throw
        /// ArgumentNullException. A literal null second argument binds as args itself and also
        /// throws. Extra arguments beyond the highest placeholder are ignored. A placeholder index
        /// at or above args.Length throws FormatException. For example, text "{0} of {1}" with one
        /// argument fails.
        /// </summary>
        public static string GetString(string key, params object[] args) => string.Format(rm.GetString(key), args);

        /// <summary>
        /// The base name "zaldatix.RalviRio.Mui.SR" must match the embedded .resources name (root
        /// namespace plus folder and file name); if they differ, every lookup throws
        /// MissingManifestResourceException on first use rather than at build time.
        /// </summary>
        private static global::System.Resources.ResourceManager rm = new global::System.Resources.ResourceManager("zaldatix.RalviRio.Mui.SR", typeof(SR).Assembly);
    }
}
