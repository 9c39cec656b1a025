/*
 * Drives an Outlook add-in that shows a web access site inside Outlook and works on messages
 * selected in that page. Initialize merges registry policies into the user settings and must run
 * before any Cmd method; Uninitialize stops the keep-alive timer and deletes the cached temp
 * files. Each command first calls EnsureSessionID, which checks or creates a server session
 * (standard or Windows login) and starts a one-minute keep-alive timer that drops the session once
 * the server rejects it. Message commands read the selected message's ids from the embedded page,
 * download it with the session cookie, convert it to a .msg file and hand it to Outlook or the
 * restore form. Page commands navigate Outlook's embedded browser by one of two strategies chosen
 * by Outlook version.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using RalviRio.Common;
using RalviRio.Common.Interfaces;
using RalviRio.Common.Progress;
using RalviRio.Core;

namespace RalviRio.OutlookAddin3
{
    public class Addin : IDisposable
    {
        /// <summary>
        /// Host add-in module; supplies HostApplication for every window lookup and is set to null
        /// by Dispose.
        /// </summary>
        private AddinModule _adxAddin;
        /// <summary>
        /// Launched by ExecuteOutlookCommandOnMessage with a switch and the path of a converted
        /// .msg file.
        /// </summary>
        private readonly string _outlookExecutablePath;
        /// <summary>
        /// Its Major value picks the navigation strategy (15 or higher uses the hash-URL path) and
        /// is passed to OutlookMessageConverter for the .msg it produces.
        /// </summary>
        private Version _outlookVersion;
        
        private AddinSettings _settings;
        private AddinGroupPolicies _policies;
        
        /// <summary>
        /// Holds the downloaded .msg files; Uninitialize deletes all of them.
        /// </summary>
        private TempFileCache _internetCache;
        
        /// <summary>
        /// Set for the whole of ShowWebAccessPage so that a second request arriving while one is in
        /// progress is dropped rather than run twice.
        /// </summary>
        private bool _busy;
        
        private SynchronizationContext _context;
        /// <summary>
        /// Points at the most recently constructed instance and is cleared by Dispose.
        /// </summary>
        public static Addin MSAddinInstance;
        
        /// <summary>
        /// Server session id sent as a cookie with each authenticated request; null or whitespace
        /// means there is no session, and EnsureSessionID then logs in again.
        /// </summary>
        private string _sessionID;
        /// <summary>
        /// Created by EnsureSessionID after the first successful login and disposed by
        /// Uninitialize.
        /// </summary>
        private System.Threading.Timer _keepAliveTimer;
        /// <summary>
        /// Both the delay before the first keep-alive ping and the gap between pings: 60 * 1000 ms,
        /// one minute.
        /// </summary>
        private const int keepAliveInterval = 60 * 1000;
        /// <summary>
        /// Non-standard status that KeepAlive treats like 401 Unauthorized, meaning the session is
        /// gone.
        /// </summary>
        private const HttpStatusCode SessionExpiredStatusCode = (HttpStatusCode)440;

        /// <summary>
        /// Registers this instance in MSAddinInstance and logs the Outlook path and version;
        /// Settings and Policies stay null until Initialize runs.
        /// </summary>
        public Addin(AddinModule AAdxAddin, string outlookExecutablePath, Version outlookVersion)
        {
            MSAddinInstance = this;
            _outlookExecutablePath = outlookExecutablePath;
            _outlookVersion = outlookVersion;
            _adxAddin = AAdxAddin;
            DebugLog.Info(string.Format("Outlook Executable Path: {0}", _outlookExecutablePath));
            DebugLog.Info(string.Format("Outlook Version: {0}", _outlookVersion));
        }

        public AddinSettings Settings
        {
            get
            {
                return _settings;
            }
            private set
            {
                _settings = value;
            }
        }

        public AddinGroupPolicies Policies
        {
            get
            {
                return _policies;
            }
            private set
            {
                _policies = value;
            }
        }

        /// <summary>
        /// Order matters: settings first, then policies, which may overwrite and persist some
        /// settings, then the language is applied again to reflect any change.
        /// </summary>
        public void Initialize()
        {
            Settings = new AddinSettings();
            Settings.Read();
            Settings.ApplyLanguage();

            Policies = new AddinGroupPolicies();
            Policies.ReadFromRegistry();

            // The verifier factory is shared: the first instance initializes it with a callback
            // that yields the Outlook window for its prompts, later ones only swap in the new
            // policies.
            if (!CertificateVerifierFactory.Initialized)
            {
                CertificateVerifierFactory.InitializeInteractive(Policies, null, () =>
                {
                    return GetWindow();
                });
            }
            else
            {
                CertificateVerifierFactory.ChangeGroupPolicies(Policies);
            }

            _internetCache = new TempFileCache();

            // When the policy key exists, each policy value that is set overrides the user's
            // setting and the result is written back, so later reads and the settings dialog see
            // the enforced values.
            if (Policies.PoliciesEnabled)
            {
                if (Policies.ServerName != null)
                {
                    Settings.ServerName = Policies.ServerName;
                }

                // Only the two known kinds are copied; any other value leaves the user's choice
                // untouched.
                if (Policies.Auth.In(AuthenticationKind.Windows, AuthenticationKind.Standard))
                {
                    Settings.Auth = Policies.Auth;
                }

                if (Policies.WebAccessCulture != null)
                {
                    // "(System)" clears the setting; null later makes ShowWebAccessPage and the
                    // downloads fall back to the current thread's culture.
                    if (Policies.WebAccessCulture == "(System)")
                    {
                        Settings.WebAccessCulture = null;
                    }
                    else
                    {
                        Settings.WebAccessCulture = Policies.WebAccessCulture;
                    }
                }

                if (Policies.Language != null)
                {
                    if (Policies.Language == "(System)")
                    {
                        Settings.Language = null;
                    }
                    else
                    {
                        Settings.Language = Policies.Language;
                    }
                }

                Settings.Write();
            }

            // Applied again because the policies may just have changed Settings.Language.
            Settings.ApplyLanguage();

            // Constructing a Windows Forms control installs a Windows Forms synchronization
            // context on this thread when needed, so the captured context posts back to the thread
            // that ran Initialize.
            using (var f = new Form())
            {
                _context = SynchronizationContext.Current;
            }
        }

        /// <summary>
        /// The timer is disposed first so no keep-alive tick runs against the cleared settings;
        /// afterwards the Cmd methods need Initialize again, because Settings is null.
        /// </summary>
        public void Uninitialize()
        {
            DisposeHelper.SafeDisposeAndNull(ref _keepAliveTimer);
            
            _sessionID = null;
            Policies = null;
            Settings = null;
            _context = null;

            _internetCache.DeleteAll();
        }

        /// <summary>
        /// Only drops the references to the host module and the static instance; the timer and temp
        /// files are cleaned up by Uninitialize.
        /// </summary>
        public void Dispose()
        {
            _adxAddin = null;
            MSAddinInstance = null;
        }

        private IWin32Window GetWindow()
        {
            // Used as the owner of every error, progress and login dialog shown here.
            return AddinUtils.GetWin32Window(_adxAddin.HostApplication);
        }
        
        public event EventHandler OnWebAccessPageShown;

        private void DoWebAccessPageShown()
        {
            // Copied to a local so a handler removed between the null check and the call cannot
            // cause a null invocation.
            EventHandler ls = OnWebAccessPageShown;
            
            if (ls != null)
            {
                ls(this, EventArgs.Empty);
            }
        }

        public void CmdLogo()
        {
            Settings.ApplyLanguage();
            // Opens the same page as CmdBrowse.
            ShowWebAccessPage("browse");
        }

        public void CmdQuickSearch(string Text)
        {
            Settings.ApplyLanguage();
            // Text is UTF-8 URL-encoded into the q parameter, e.g. "a b&c" becomes "a+b%26c", so
            // it cannot break the query; on the newer navigation path the whole relative URL is
            // escaped again by EncodeHashParameter.
            ShowWebAccessPage("quick-search/?q=" + HttpUtility.UrlEncode(Text, Encoding.UTF8));
        }

        public void CmdSearch()
        {
            Settings.ApplyLanguage();
            ShowWebAccessPage("search");
        }

        public void CmdBrowse()
        {
            Settings.ApplyLanguage();
            ShowWebAccessPage("browse");
        }

        /// <summary>
        /// Shared by CmdOpen and CmdPrint: downloads the selected message, converts it to .msg and
        /// starts a new Outlook process with the given switch.
        /// </summary>
        private void ExecuteOutlookCommandOnMessage(string parameter)
        {
            Settings.ApplyLanguage();

            // Zero in either id means no message; GetCurrentMessage reports false in that case.
            int gid = 0;
            long mid = 0;
            if (GetCurrentMessage(ref gid, ref mid))
            {
                if (!EnsureSessionID())
                {
                    return;
                }

                using (var tempMessageStream = InteractiveDownloadMessage(gid, mid))
                {
                    // Null means the download failed or was cancelled; DownloadAuthenticated has
                    // already shown any error.
                    if (tempMessageStream == null)
                    {
                        return;
                    }

                    // The file name is built from the ids, e.g. gid 3 and mid 42 give
                    // message-3-42.msg, so the same message always maps to the same cache name.
                    string msgTempFile = _internetCache.CreateFile(
                        string.Format("message-{0}-{1}.msg", gid, mid));
                    // Rewound so the converter reads from the first byte whatever position the
                    // download left.
                    tempMessageStream.Seek(0, SeekOrigin.Begin);

                    using (var outlookMsgStream = OutlookMessageConverter.ToOutlookMsg(tempMessageStream, _outlookVersion.Major))
                    {
                        FileHelper.WriteStreamToFile(msgTempFile, outlookMsgStream);
                        // Outlook gets the switch then the quoted path, e.g. /f
                        // "...\message-3-42.msg"; the quotes keep a path with spaces as one
                        // argument.
                        Process.Start(
                            new ProcessStartInfo(_outlookExecutablePath, parameter + " \"" + msgTempFile + "\""));
                    }
                }
            }
            else
            {
                ErrorDialog.Error(GetWindow(), SR.NoMessageSelected);
            }
        }

        public void CmdOpen()
        {
            // Outlook's /f switch opens a saved message file.
            ExecuteOutlookCommandOnMessage("/f");
        }

        public void CmdPrint()
        {
            // Outlook's /p switch prints a saved message file.
            ExecuteOutlookCommandOnMessage("/p");
        }

        /// <summary>
        /// Same download and conversion as ExecuteOutlookCommandOnMessage, but the .msg file goes
        /// to AddinRestoreForm instead of a new Outlook process.
        /// </summary>
        public void CmdRestore()
        {
            Settings.ApplyLanguage();

            int gid = 0;
            long mid = 0;
            if (GetCurrentMessage(ref gid, ref mid))
            {
                if (!EnsureSessionID())
                {
                    return;
                }

                using (var tempMessageStream = InteractiveDownloadMessage(gid, mid))
                {
                    if (tempMessageStream == null)
                    {
                        return;
                    }

                    string msgTempFile = _internetCache.CreateFile(
                        string.Format("message-{0}-{1}.msg", gid, mid));
                    tempMessageStream.Seek(0, SeekOrigin.Begin);

                    using (var outlookMsgStream = OutlookMessageConverter.ToOutlookMsg(tempMessageStream, _outlookVersion.Major))
                    {
                        FileHelper.WriteStreamToFile(msgTempFile, outlookMsgStream);
                    }

                    // Called after the conversion stream is disposed, so the file is fully written
                    // before the form receives its path.
                    AddinRestoreForm.Show(msgTempFile);
                }
            }
            else
            {
                ErrorDialog.Error(GetWindow(), SR.NoMessageSelected);
            }
        }

        public void CmdHelp()
        {
            Settings.ApplyLanguage();
            
            if (!EnsureSessionID())
            {
                return;
            }

            // The server answers with the help URL as the response text.
            using (var stream = DownloadAuthenticated("/outlook/get-help-url/"))
            {
                if (stream != null)
                {
                    var text = new StreamReader(stream, Encoding.UTF8);
                    string url = StringUtil.Normalize(text.ReadToEnd());
                    if (url != null)
                    {
                        // Only http or https URLs are opened, so any other text the server returns
                        // is never handed to the browser.
                        if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
                            url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                        {
                            ShellUtils.OpenInWebBrowser(url, false);
                        }
                    }
                }
            }
        }

        public void CmdSettings()
        {
            Settings.ApplyLanguage();
            AddinSettingsDialog.ShowDialog(GetWindow(), this);
        }

        /// <summary>
        /// Returns true only when both ids are read and non-zero; on false both ref values are zero
        /// or unchanged from the caller's zeros.
        /// </summary>
        private bool GetCurrentMessage(ref int gid, ref long mid)
        {
            bool retVal = false;

            try
            {
                IntPtr hWndIE = AddinUtils.GetVisibleOlkIEWnd(_adxAddin.HostApplication, _outlookVersion);
                if (hWndIE != IntPtr.Zero)
                {
                    object htmlWnd = AddinUtils.GetHtmlWndFromIEWnd(hWndIE);

                    if (htmlWnd != null)
                    {
                        // The ids come from the gid and mid properties of the frame named
                        // frame_message in the visible embedded page, reached through late-bound
                        // COM calls.
                        object frames = MSDynamic.Get(htmlWnd, "frames");

                        if (frames != null)
                        {
                            object frame_message = MSDynamic.Invoke(frames, "item", "frame_message");

                            if (frame_message != null)
                            {
                                gid = Convert.ToInt32(MSDynamic.Get(frame_message, "gid"));
                                mid = Convert.ToInt64(MSDynamic.Get(frame_message, "mid"));

                                retVal = !(gid == 0 || mid == 0);
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any failure in the COM chain, including values that do not convert to numbers,
                // yields false with both ids reset to zero.
                gid = 0;
                mid = 0;
            }

            return retVal;
        }

        private MSMemoryStream InteractiveDownloadMessage(int gid, long mid)
        {
            // E.g. gid 3 and mid 42 request /outlook/download-message/?gid=3&mid=42; errors are
            // shown by DownloadAuthenticated and yield null.
            return DownloadAuthenticated(string.Format("/outlook/download-message/?gid={0}&mid={1}", gid, mid));
        }

        private bool IsValidServerName()
        {
            // Shows one of two error texts depending on whether the bad name came from an enabled
            // policy, which the user cannot edit, or from the user's own settings.
            if (!AddinUtils.IsValidServerName(Settings.ServerName))
            {
                if (Policies.PoliciesEnabled && !string.IsNullOrEmpty(Policies.ServerName))
                {
                    ErrorDialog.Error(GetWindow(), SR.MalformedPredefinedServerName);
                }
                else
                {
                    ErrorDialog.Error(GetWindow(), SR.MalformedServerName);
                }

                return false;
            }

            return true;
        }

        private void ShowWebAccessPage(string relativeUrl)
        {
            if (_busy)
            {
                return;
            }

            _busy = true;
            try
            {
                // Null settings mean system defaults: the thread's two-letter UI language, e.g.
                // "de", and its full culture name, e.g. "de-DE"; the local time zone id is passed
                // along too.
                string webAccessUICulture = Settings.Language ?? Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
                string webAccessCulture = Settings.WebAccessCulture ?? Thread.CurrentThread.CurrentCulture.Name;
                string webAccessTimeZoneInfo = TimeZoneInfo.Local.Id;
                                                
                DebugLog.Info("Connecting and authenticating...");
                if (!EnsureSessionID())
                {
                    return;
                }
                
                // Major version 15 and up, or the forced setting, use the hash-URL navigation;
                // older versions open a page through the command bar and call its script.
                if (Settings.ForceOpenWebpageViaOutlookToday || _outlookVersion.Major >= 15)
                {
                    ShowWebAccessInternalOutlook2013OrHigher(relativeUrl, _sessionID,
                        webAccessUICulture, webAccessCulture, webAccessTimeZoneInfo);
                }
                else
                {
                    ShowWebAccessInternalUntilOutlook2010(relativeUrl, _sessionID,
                        webAccessUICulture, webAccessCulture, webAccessTimeZoneInfo);
                }
                // Raised only when navigation returned normally; an exception from either path
                // skips it and reaches the caller, while finally still clears _busy.
                DoWebAccessPageShown();
            }
            finally
            {
                _busy = false;
            }
        }

        /// <summary>
        /// Makes a tick return at once while the previous one is still waiting on the server.
        /// </summary>
        private bool keepAliveTimerCallBackRunning;

        /// <summary>
        /// Runs on a thread-pool thread, as System.Threading.Timer callbacks do.
        /// </summary>
        private void KeepAliveTimerCallBack(object state)
        {
            if (keepAliveTimerCallBackRunning)
            {
                return;
            }

            keepAliveTimerCallBackRunning = true;

            try
            {
                // Copied once so the check after the network call can tell whether a new login
                // replaced the id meanwhile; only the session that actually failed is reset.
                string sessionID = _sessionID;

                if (sessionID == null)
                {
                    return;
                }

                if (!KeepAlive(sessionID))
                {
                    if (sessionID == _sessionID)
                    {
                        ResetSession();
                    }
                }
            }
            finally
            {
                keepAliveTimerCallBackRunning = false;
            }
        }

        /// <summary>
        /// Returns false only when the server answers 401 or 440; any other failure, such as a
        /// timeout or a 500, is logged and counted as still alive, so a passing network fault does
        /// not force a new login.
        /// </summary>
        private bool KeepAlive(string sessionID)
        {
            try
            {
                string url = AddinUtils.CreateUrl(Settings.ServerName, "/keep-alive/");
                string webAccessUICulture = Settings.Language ?? Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
                string webAccessCulture = Settings.WebAccessCulture ?? Thread.CurrentThread.CurrentCulture.Name;

                var response = AddinUtils.DownloadInternal(url, webAccessUICulture, webAccessCulture, request =>
                {
                    if (request.CookieContainer == null)
                    {
                        request.CookieContainer = new CookieContainer();
                    }

                    // The session travels as the MWA_SID cookie, scoped to the request's host and
                    // root path.
                    request.CookieContainer.Add(new Cookie("MWA_SID", sessionID, "/", request.RequestUri.Host));
                });
                // Only success or the error status matters; the response body is not read.
                response.Dispose();
            }
            catch (WebException ex)
            {
                var hwr = ex.Response as HttpWebResponse;

                if (hwr != null)
                {
                    if (hwr.StatusCode == HttpStatusCode.Unauthorized ||
                        hwr.StatusCode == SessionExpiredStatusCode)
                    {
                        DebugLog.Info("Session no longer valid.", ex);
                        return false;
                    }
                }

                DebugLog.Exception("Session KeepAlive failed.", ex);
            }
            catch (Exception ex)
            {
                DebugLog.Exception("Session KeepAlive failed.", ex);
            }

            return true;
        }

        /// <summary>
        /// Escapes a value for the '@'-separated fragment built in
        /// ShowWebAccessInternalOutlook2013OrHigher: ASCII letters and digits stay, '/' becomes
        /// '$', space becomes '-', and any other char becomes '_' + its hex UTF-16 code + '_'. E.g.
        /// "en-US" gives "en_2D_US" and "W. Europe" gives "W_2E_-Europe". Since '@', '$', '-' and
        /// '_' in the input are escaped as well, the result holds no bare '@' and each output form
        /// maps back to one input char. Null returns null.
        /// </summary>
        private static string EncodeHashParameter(string str)
        {
            if (str == null)
            {
                return null;
            }

            StringBuilder buf = new StringBuilder();

            for (int i = 0; i < str.Length; i++)
            {
                char ch = str[i];

                if ((ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z') || (ch >= '0' && ch <= '9'))
                {
                    buf.Append(ch);
                }
                else if (ch == '/')
                {
                    buf.Append('$');
                }
                else if (ch == ' ')
                {
                    buf.Append('-');
                }
                else
                {
                    buf.Append("_");
                    // Uppercase hex without padding, e.g. '.' (46) gives 2E and 'é' (233) gives
                    // E9.
                    buf.Append(((int)ch).ToString("X", System.Globalization.CultureInfo.InvariantCulture));
                    buf.Append("_");
                }
            }

            return buf.ToString();
        }

        // works in Outlook 2013, 2016 (and may be also 2019, and 2021 and 2024)
        private void ShowWebAccessInternalOutlook2013OrHigher(string relativeUrl, string sessionID,
            string webAccessUICulture, string webAccessCulture, string webAccessTimeZoneInfo)
        {
            // Each failure to find a needed window throws AddinOpenWebpageException with a short
            // code rather than returning.
            IntPtr hWndOutlookActiveExplorer = AddinUtils.GetOutlookActiveExplorerWindow(_adxAddin.HostApplication);
            if (hWndOutlookActiveExplorer == IntPtr.Zero)
            {
                throw new AddinOpenWebpageException("NO_ACTIVE_EXPLORER_HWND");
            }

            // Five values go into the fragment in fixed order, session, UI language, culture, time
            // zone, relative URL, joined by '@', with nulls as empty; e.g. culture "de-DE" and
            // relative URL "browse" contribute ...@de_2D_DE@...@browse.
            string url = AddinUtils.CreateUrl(Settings.ServerName, "/outlook-go-2/")
                + "#" + EncodeHashParameter(sessionID ?? String.Empty)
                + "@" + EncodeHashParameter(webAccessUICulture ?? String.Empty)
                + "@" + EncodeHashParameter(webAccessCulture ?? String.Empty)
                + "@" + EncodeHashParameter(webAccessTimeZoneInfo ?? String.Empty)
                + "@" + EncodeHashParameter(relativeUrl ?? String.Empty);

            IntPtr webbrowserHwnd = AddinUtils.ThreadsafeGetOlkIEWndByExplorerHwnd(hWndOutlookActiveExplorer,
                _outlookVersion, false);


            // Without an embedded browser the URL is parked and Outlook switches to Outlook Today,
            // and OutlookFolderSwitch navigates when the switch is reported; if switching throws,
            // the parked URL is cleared so a later unrelated switch does not navigate.
            if (webbrowserHwnd == IntPtr.Zero)
            {
                _onOutlookFolderSwitchNavigateUrl = url;
                try
                {
                    AddinUtils.GoToOutlookToday(_adxAddin.HostApplication);
                }
                catch
                {
                    _onOutlookFolderSwitchNavigateUrl = null;
                    throw;
                }
            }
            else
            {
                InternalNavigate(url);
            }
        }

        /// <summary>
        /// Pending URL set by ShowWebAccessInternalOutlook2013OrHigher; null means nothing waits to
        /// be navigated.
        /// </summary>
        private string _onOutlookFolderSwitchNavigateUrl = null;

        /// <summary>
        /// Consumes the pending URL at most once: it is cleared before navigating, so an exception
        /// in InternalNavigate does not leave it to fire on the next switch.
        /// </summary>
        public void OutlookFolderSwitch()
        {
            if (_onOutlookFolderSwitchNavigateUrl != null)
            {
                string url = _onOutlookFolderSwitchNavigateUrl;
                _onOutlookFolderSwitchNavigateUrl = null;
                InternalNavigate(url);
            }
        }

        private void InternalNavigate(string url)
        {
            // trying to avoid weird exceptions by performing a GetOutlookActiveExplorerWindow again, did seem to help...
            IntPtr hWndOutlookActiveExplorer2 = AddinUtils.GetOutlookActiveExplorerWindow(_adxAddin.HostApplication);
            if (hWndOutlookActiveExplorer2 == IntPtr.Zero)
            {
                throw new AddinOpenWebpageException("NO_ACTIVE_EXPLORER_HWND");
            }

            // trying to avoid weird exceptions by performing a ThreadsafeGetOlkIEWndByExplorerHwnd again, did seem to help...
            IntPtr webbrowserHwnd2 = AddinUtils.ThreadsafeGetOlkIEWndByExplorerHwnd(hWndOutlookActiveExplorer2,
                _outlookVersion, false);
            
            if (webbrowserHwnd2 == IntPtr.Zero)
            {
                throw new AddinOpenWebpageException("NO_WEB_BROWSER_HWND");
            }

            // Late-bound window object of the page in the embedded browser; its navigate method
            // loads the URL.
            object htmlWnd = AddinUtils.GetHtmlWndFromIEWnd(webbrowserHwnd2);
            if (htmlWnd == null)
            {
                throw new AddinOpenWebpageException("NO_HTML_WINDOW");
            }

            // The COM reference is released even when navigate throws.
            try
            {
                MSDynamic.Invoke(htmlWnd, "navigate", url);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(htmlWnd);
                htmlWnd = null;
            }
        }

        // used for Outlook 2007, 2010
        private void ShowWebAccessInternalUntilOutlook2010(string relativeUrl, string sessionID, 
            string webAccessUICulture, string webAccessCulture, string webAccessTimeZoneInfo)
        {
            // The waits run inside a threadsafe progress dialog with a cancel button; every call
            // that touches Outlook or the page goes through the dialog's SynchronizeInvoke.
            DebugLog.Info("Determining the active explorer's window handle...");
            IntPtr hWndOutlookActiveExplorer = AddinUtils.GetOutlookActiveExplorerWindow(_adxAddin.HostApplication);
            if (hWndOutlookActiveExplorer == IntPtr.Zero)
            {
                throw new AddinOpenWebpageException("NO_ACTIVE_EXPLORER_HWND");
            }

            ProgressDialog.Show(GetWindow(), ProgressDialogOptions.Threadsafe,
                delegate(ProgressDialogContext dialog)
                {
                    dialog.ShowCancelButton();

                    ThreadUtilities.SynchronizeInvoke(dialog.SynchronizeInvoke, delegate
                    {
                        DebugLog.Info("Opening Outlook add-in 'go' page (will be opened in background)...");
                        // Opens the /outlook-go/ page through Outlook's web command bar; the page
                        // shows in the explorer's browser window found below.
                        AddinUtils.OpenUrlViaWebCommandBar(
                            _adxAddin.HostApplication,
                            AddinUtils.CreateUrl(Settings.ServerName, "/outlook-go/"),
                            _outlookVersion);
                    });

                    DebugLog.Info("Waiting for web browser window handle...");
                    IntPtr webbrowserHwnd = IntPtr.Zero;

                    // Polls every 100 ms until the explorer shows a visible browser window; there
                    // is no time limit, so the loop ends only on success or through the dialog's
                    // cancel check.
                    for (;;)
                    {
                        dialog.SafeToCancel();
                        webbrowserHwnd = AddinUtils.ThreadsafeGetVisibleOlkIEWndByExplorerHwnd(hWndOutlookActiveExplorer,
                            _outlookVersion);

                        if (webbrowserHwnd != IntPtr.Zero)
                        {
                            break;
                        }

                        Thread.Sleep(100);
                    }

                    DebugLog.Info("Calling JavaScript function MSOutlookAddin2_Go...");
                    // Calls the page function every 100 ms, swallowing its exceptions, until one
                    // call returns normally; the window object is fetched anew on each try.
                    for (;;)
                    {
                        dialog.SafeToCancel();

                        bool invokeOK = false;

                        ThreadUtilities.SynchronizeInvoke(dialog.SynchronizeInvoke, delegate
                        {
                            object htmlWnd = AddinUtils.GetHtmlWndFromIEWnd(webbrowserHwnd);
                            if (htmlWnd != null)
                            {
                                try
                                {
                                    MSDynamic.Invoke(
                                        htmlWnd,
                                        "MSOutlookAddin2_Go",
                                        sessionID,
                                        webAccessUICulture,
                                        webAccessCulture,
                                        webAccessTimeZoneInfo,
                                        relativeUrl);

                                    invokeOK = true;
                                }
                                catch
                                {
                                }
                            }
                        });

                        if (invokeOK)
                        {
                            break;
                        }

                        Thread.Sleep(100);
                    }


                    DebugLog.Info("JavaScript function MSOutlookAddin2_Go successfully called.");
                });

            // Runs after the dialog closes, to hide the command bar used to open the page.
            AddinUtils.TryHideWebCommandBar(_adxAddin.HostApplication);
        }

        /// <summary>
        /// The out sessionID is set by the login dialog on success and null when the server name
        /// check stops the login.
        /// </summary>
        private bool ShowLoginDialog(out string sessionID, bool trustedDeviceTokenWasPresent)
        {
            // An empty name skips this check. An invalid stored name ends the login when a policy
            // fixes the server, or when the settings dialog returns false; otherwise the login
            // dialog follows.
            if (!string.IsNullOrEmpty(Settings.ServerName) && !IsValidServerName())
            {
                if (!string.IsNullOrEmpty(Policies.ServerName) || (!AddinSettingsDialog.ShowDialog(GetWindow(), this)))
                {
                    sessionID = null;
                    return false;
                }
            }

            // Copies let the dialog edit locals; settings change only when it succeeds.
            string userName = Settings.UserName;
            string password = Settings.Password;
            string serverName = Settings.ServerName;
            bool rememberPassword = Settings.RememberPassword;
            string trustedDeviceToken = Settings.TrustedDeviceToken;

            if (AddinLoginDialog.ShowDialog(
                GetWindow(), CertificateVerifierFactory.GetRemoteCertificateValidationCallback(),
                ref serverName, Settings.Language, Settings.WebAccessCulture, trustedDeviceTokenWasPresent,
                ref userName, ref password, ref rememberPassword,
                ref trustedDeviceToken,
                out sessionID))
            {
                // A successful dialog login always switches the add-in to standard authentication
                // and saves every entered value.
                Settings.Auth = AuthenticationKind.Standard;
                Settings.UserName = userName;
                Settings.Password = password;
                Settings.RememberPassword = rememberPassword;
                Settings.ServerName = serverName;
                Settings.TrustedDeviceToken = trustedDeviceToken;
                Settings.Write();
                return true;
            }

            return false;
        }

        internal void ResetSession()
        {
            // The next EnsureSessionID logs in again.
            _sessionID = null;
        }

        /// <summary>
        /// Returns true when a usable session exists afterwards; every Cmd that talks to the server
        /// calls it first.
        /// </summary>
        private bool EnsureSessionID()
        {
            // An existing session is checked with a synchronous keep-alive; only a 401 or 440
            // reply discards it, so a network error keeps the old id.
            if (!String.IsNullOrWhiteSpace(_sessionID))
            {
                if (!KeepAlive(_sessionID))
                {
                    ResetSession();
                }
            }
            
            if (!String.IsNullOrWhiteSpace(_sessionID))
            {
                return true;
            }

            bool performedServerSideInitialization = false;

            // Any auth kind other than these two leaves the result false.
            switch (Settings.Auth)
            {
                case AuthenticationKind.Standard:
                    performedServerSideInitialization = HandleStandardAuthentication();
                    break;
                case AuthenticationKind.Windows:
                    performedServerSideInitialization = HandleWindowsAuthentication();
                    break;
            }

            // The timer starts with the first successful login and is kept afterwards; it reads
            // _sessionID on each tick, so later logins need no new timer.
            if (performedServerSideInitialization && _keepAliveTimer == null)
            {
                DebugLog.Info("Starting KeepAlive for Session");
                _keepAliveTimer = new System.Threading.Timer(KeepAliveTimerCallBack, null, keepAliveInterval, keepAliveInterval);
            }

            return performedServerSideInitialization;
        }

        private bool HandleWindowsAuthentication()
        {
            // Invalid names are reported by IsValidServerName itself.
            if (!IsValidServerName())
            {
                return false;
            }

            if (Settings.ServerName.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                ErrorDialog.Error(GetWindow(), RalviRio.Common.SR.ServerDoesNotSupportWindowsAuthentication);
                return false;
            }

            try
            {
                AuthStepResult windowsAuthResult = null;
                string uiCulture =
                    Settings.Language ??
                    Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
                string culture =
                    Settings.WebAccessCulture ??
                    Thread.CurrentThread.CurrentCulture.Name;

                ProgressDialog.Show(GetWindow(), SR.LoginPleaseWait,
                    ProgressDialogOptions.Threadsafe | ProgressDialogOptions.FakeCancellable,
                    delegate(ProgressDialogContext dialog)
                    {
                        windowsAuthResult = AddinUtils.WindowsAuthentication(
                            Settings.ServerName, uiCulture, culture);
                    });

                // A SessionResult stores the id; an ErrorResult shows its server message; any
                // other result, null included, fails without a dialog.
                if (windowsAuthResult is SessionResult)
                {
                    _sessionID = ((SessionResult)windowsAuthResult).SessionId;
                    return true;
                }

                if (windowsAuthResult is ErrorResult)
                {
                    ErrorDialog.Error(GetWindow(), ((ErrorResult)windowsAuthResult).ErrorMessage);
                    return false;
                }

                return false;
            }
            catch (ServerCancelledException)
            {
            }
            catch (Exception ex)
            {
                // Cancellation, caught above, ends silently; other exceptions show their message.
                // Both paths return false.
                ErrorDialog.Error(GetWindow(), ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Tries a silent login with the stored server, user name and password when all three are
        /// non-empty, and falls back to the login dialog whenever that gives no session.
        /// </summary>
        private bool HandleStandardAuthentication()
        {
            // Taken before the silent attempt, which can clear the token, so the dialog still
            // learns that one had been stored.
            var hasTrustedDeviceToken = Settings.TrustedDeviceToken != null;
            if (
                !string.IsNullOrEmpty(Settings.ServerName) && !string.IsNullOrEmpty(Settings.UserName) &&
                !string.IsNullOrEmpty(Settings.Password))
            {
                try
                {
                    AuthStepResult result = null;

                    ProgressDialog.Show(GetWindow(), SR.LoginPleaseWait,
                                        ProgressDialogOptions.Threadsafe | ProgressDialogOptions.FakeCancellable,
                                        delegate(ProgressDialogContext dialog)
                                        {
                                            var uiCulture = Settings.Language ??
                                                            Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
                                            var culture = Settings.WebAccessCulture ??
                                                          Thread.CurrentThread.CurrentCulture.Name;

                                            result = AddinUtils.BasicAuthentication(
                                                Settings.ServerName, uiCulture,culture,
                                                Settings.UserName,
                                                Settings.Password,
                                                Settings.TrustedDeviceToken);
                                        });

                    if (result is SessionResult)
                    {
                        _sessionID = ((SessionResult)result).SessionId;
                        return true;
                    }

                    // On a login delay the stored password is dropped and the dialog's next
                    // allowed login time is set, e.g. a delay of 30 gives the current UTC time
                    // plus 30 seconds.
                    if (result is LoginDelayResult)
                    {
                        Settings.Password = null;
                        AddinLoginDialog.NextAllowedLoginTime =
                            DateTime.UtcNow.AddSeconds(((LoginDelayResult)result).LoginDelay);
                    }

                    if (result is MfaChallengeResult)
                    {
                        // The stored trusted-device token is cleared before the dialog runs.
                        Settings.TrustedDeviceToken = null;
                    }
                }
                catch (Exception)
                {
                }
            }
            // Reached after any non-session result or exception, and when credentials are
            // incomplete; the dialog writes the session id straight into _sessionID.
            return ShowLoginDialog(out _sessionID, hasTrustedDeviceToken);
        }

        /// <summary>
        /// Downloads a server path with the current session cookie inside a progress dialog and
        /// returns the body as MSMemoryStream; every failure returns null, after an error dialog
        /// unless it was cancelled.
        /// </summary>
        private MSMemoryStream DownloadAuthenticated(string objectName)
        {
            try
            {
                WebResponse response = null;

                ProgressDialog.ProgressDialogMethod progressDialogMethod = delegate(ProgressDialogContext a)
                {
                    string uiCulture =
                        Settings.Language ??
                        Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
                    string culture =
                        Settings.WebAccessCulture ??
                        Thread.CurrentThread.CurrentCulture.Name;

                    // CreateUrl joins the configured server name and the given path.
                    string url = AddinUtils.CreateUrl(Settings.ServerName, objectName);
                    
                    response = AddinUtils.DownloadInternal(url, uiCulture, culture, request =>
                    {
                        request.CookieContainer.Add(new Cookie("MWA_SID", _sessionID, "/", request.RequestUri.Host));
                    });
                };

                ProgressDialog.Show(
                    GetWindow(),
                    ProgressDialogOptions.Threadsafe | ProgressDialogOptions.FakeCancellable,
                    progressDialogMethod);

                using (response)
                {
                    // The response is disposed here whichever way GetResponseStream ends.
                    return AddinUtils.GetResponseStream(response);
                }
            }
            catch (ServerCancelledException)
            {
                return null;
            }
            catch (WebException ex)
            {
                var hwr = ex.Response as HttpWebResponse;
                string error;

                if (hwr != null)
                {
                    // A plain-text error body from the server is shown in preference to the
                    // exception message.
                    if (AddinUtils.TryReadPlainTextError(hwr, out error))
                    {
                        ErrorDialog.Error(GetWindow(), error);
                        return null;
                    }
                }

                ErrorDialog.Error(GetWindow(), ex.Message);
            }
            catch (Exception ex)
            {
                ErrorDialog.Error(GetWindow(), ExceptionFormatter.Format(ex));
            }

            return null;
        }
    }
}
