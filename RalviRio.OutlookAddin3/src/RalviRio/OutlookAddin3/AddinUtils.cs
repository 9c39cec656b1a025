using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RalviRio.Core;

namespace RalviRio.OutlookAddin3
{
    /// <summary>
    /// The add-in's talk with the archive server (addresses, log-in, downloads, JSON calls) and
    /// with Outlook's windows (the active explorer and the browser pane inside it).
    /// A server name is either an address ("https://host/path" or "http://host:port"), used as
    /// it is, or "host[:port]" of a server of its own, reached over HTTPS on DefaultPort when no
    /// port is given.
    /// </summary>
    internal static class AddinUtils
    {
        /// <summary>
        /// The server's web port for names given as "host" without a port.
        /// </summary>
        public const int DefaultPort = 8462;

        private const string HttpPrefix = "http://";
        private const string HttpsPrefix = "https://";

        /// <summary>
        /// Name the add-in gives itself in the user agent, e.g. "RalviRio Outlook Add-in".
        /// </summary>
        public static string AddinName { get; set; }

        #region Server names and addresses

        private static bool IsUrlServerName(string serverName)
        {
            return serverName.StartsWith(HttpPrefix, StringComparison.OrdinalIgnoreCase) ||
                serverName.StartsWith(HttpsPrefix, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// An address needs an http or https scheme and a host; a "host[:port]" name needs a host
        /// name or IP address and nothing but an optional port after it.
        /// </summary>
        public static bool IsValidServerName(string serverName)
        {
            serverName = StringUtil.Normalize(serverName);
            if (serverName == null)
            {
                return false;
            }

            Uri uri;
            if (IsUrlServerName(serverName))
            {
                return Uri.TryCreate(serverName, UriKind.Absolute, out uri) &&
                    (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps) &&
                    uri.Host.Length > 0 && uri.Query.Length == 0 && uri.Fragment.Length == 0;
            }

            return Uri.TryCreate(HttpsPrefix + serverName, UriKind.Absolute, out uri) &&
                uri.Host.Length > 0 && uri.AbsolutePath == "/" && uri.UserInfo.Length == 0 &&
                uri.Query.Length == 0 && uri.Fragment.Length == 0 && !serverName.EndsWith("/");
        }

        /// <summary>
        /// Appends ":8462" to a valid "host" name without a port; addresses, names with a port,
        /// invalid names and null come back unchanged.
        /// </summary>
        public static string AppendDefaultPortToServerName(string serverName)
        {
            if (serverName == null || IsUrlServerName(serverName) || !IsValidServerName(serverName))
            {
                return serverName;
            }

            Uri uri = new Uri(HttpsPrefix + serverName);
            if (uri.IsDefaultPort && !serverName.EndsWith(":443"))
            {
                return serverName + ":" + DefaultPort;
            }

            return serverName;
        }

        /// <summary>
        /// Joins the server and a path starting with '/', e.g. ("archive:8462", "/keep-alive/")
        /// gives "https://archive:8462/keep-alive/".
        /// </summary>
        public static string CreateUrl(string serverName, string path)
        {
            if (serverName == null)
            {
                throw new ArgumentNullException(nameof(serverName));
            }

            string baseUrl = IsUrlServerName(serverName) ? serverName : HttpsPrefix + serverName;
            return baseUrl.TrimEnd('/') + path;
        }

        #endregion

        #region HTTP

        private static HttpWebRequest CreateRequest(string url)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.UserAgent = AddinName + " " + MSEnv.AppVersion;
            request.CookieContainer = new CookieContainer();
            request.ServerCertificateValidationCallback = CertificateVerifierFactory.GetRemoteCertificateValidationCallback();
            return request;
        }

        /// <summary>
        /// Sends a GET with the add-in's user agent, an empty cookie container, the certificate
        /// check of the add-in and the languages the server is to answer in (UI language as
        /// Accept-Language, formats as X-MS-Client-Culture). prepareRequest may add to the request
        /// (e.g. the session cookie) before it is sent. A status other than 2xx throws a
        /// WebException that carries the response.
        /// </summary>
        public static WebResponse DownloadInternal(string url, string uiCulture, string culture, Action<HttpWebRequest> prepareRequest)
        {
            HttpWebRequest request = CreateRequest(url);
            if (uiCulture != null)
            {
                request.Headers[HttpRequestHeader.AcceptLanguage] = uiCulture;
            }

            if (culture != null)
            {
                request.Headers["X-MS-Client-Culture"] = culture;
            }

            if (prepareRequest != null)
            {
                prepareRequest(request);
            }

            return request.GetResponse();
        }

        /// <summary>
        /// Copies the whole body into memory, positioned at its start.
        /// </summary>
        public static MSMemoryStream GetResponseStream(WebResponse response)
        {
            var result = new MSMemoryStream();
            using (Stream stream = response.GetResponseStream())
            {
                stream.CopyTo(result);
            }

            result.Seek(0, SeekOrigin.Begin);
            return result;
        }

        /// <summary>
        /// True with the text when the server explained an error as a plain-text body.
        /// </summary>
        public static bool TryReadPlainTextError(HttpWebResponse response, out string error)
        {
            error = null;
            if (response == null || response.ContentType == null ||
                !response.ContentType.StartsWith("text/plain", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            try
            {
                error = StringUtil.Normalize(ReadBody(response));
            }
            catch (Exception)
            {
                error = null;
            }

            return error != null;
        }

        private static string ReadBody(HttpWebResponse response)
        {
            Encoding encoding = Encoding.UTF8;
            if (!string.IsNullOrEmpty(response.CharacterSet))
            {
                try
                {
                    encoding = Encoding.GetEncoding(response.CharacterSet);
                }
                catch (ArgumentException)
                {
                }
            }

            using (var reader = new StreamReader(response.GetResponseStream(), encoding))
            {
                return reader.ReadToEnd();
            }
        }

        private static T ReadJson<T>(WebResponse response)
        {
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
            }
        }

        /// <summary>
        /// POSTs the request as UTF-8 JSON and reads the answer as JSON.
        /// </summary>
        public static TResult PostJson<TResult, TRequest>(string url, TRequest request)
        {
            HttpWebRequest webRequest = CreateRequest(url);
            webRequest.Method = "POST";
            webRequest.ContentType = "application/json; charset=utf-8";
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(request));
            webRequest.ContentLength = body.Length;
            using (Stream stream = webRequest.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }

            using (WebResponse response = webRequest.GetResponse())
            {
                return ReadJson<TResult>(response);
            }
        }

        /// <summary>
        /// GETs the address and reads the answer as JSON, checking the server's certificate with
        /// the given callback.
        /// </summary>
        public static T GetJson<T>(string url, RemoteCertificateValidationCallback remoteCertificateValidationCallback)
        {
            HttpWebRequest request = CreateRequest(url);
            request.ServerCertificateValidationCallback = remoteCertificateValidationCallback;
            using (WebResponse response = request.GetResponse())
            {
                return ReadJson<T>(response);
            }
        }

        /// <summary>
        /// True when the server answers its archive page; otherwise false with the reason.
        /// </summary>
        public static bool CheckConnection(string serverName, string uiCulture, string culture, out string errorMessage)
        {
            errorMessage = null;
            try
            {
                using (DownloadInternal(CreateUrl(serverName, "/outlook-go-2/"), uiCulture, culture, null))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                DebugLog.Info("Connection check failed.", ex);
                return false;
            }
        }

        #endregion

        #region Log-in

        /// <summary>
        /// Logs in with user name and password (and the trusted-device token, if any) at
        /// /outlook-signin/. The server answers with a session, a session that still needs the
        /// second factor, 401 with the delay before the next attempt (wrong credentials), or an
        /// error text.
        /// </summary>
        public static AuthStepResult BasicAuthentication(string serverName, string uiCulture, string culture, string userName, string password, string trustedDeviceToken)
        {
            var login = new LoginRequest
            {
                Username = userName,
                Password = password,
                TrustedDeviceToken = trustedDeviceToken,
                Culture = culture,
                UiCulture = uiCulture,
            };

            try
            {
                MfaSessionInfo session = PostJson<MfaSessionInfo, LoginRequest>(CreateUrl(serverName, "/outlook-signin/"), login);
                if (session.MfaCodeRequired)
                {
                    return new MfaChallengeResult(session.SessionID, session.MFASecret);
                }

                return new SessionResult(session.SessionID);
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                return ToAuthStepResult(ex, (HttpWebResponse)ex.Response);
            }
        }

        /// <summary>
        /// Logs in as the current Windows user at /outlook-signin/windows/ (Negotiate or NTLM
        /// through the default credentials).
        /// </summary>
        public static AuthStepResult WindowsAuthentication(string serverName, string uiCulture, string culture)
        {
            try
            {
                using (WebResponse response = DownloadInternal(CreateUrl(serverName, "/outlook-signin/windows/"), uiCulture, culture,
                    request => request.UseDefaultCredentials = true))
                {
                    return new SessionResult(ReadJson<MfaSessionInfo>(response).SessionID);
                }
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                return ToAuthStepResult(ex, (HttpWebResponse)ex.Response);
            }
        }

        private static AuthStepResult ToAuthStepResult(WebException ex, HttpWebResponse response)
        {
            if (response.StatusCode == HttpStatusCode.Unauthorized &&
                response.ContentType != null && response.ContentType.StartsWith("application/json", StringComparison.OrdinalIgnoreCase))
            {
                JObject answer = JObject.Parse(ReadBody(response));
                return new LoginDelayResult((int?)answer["LoginDelay"] ?? 0);
            }

            string error;
            if (TryReadPlainTextError(response, out error))
            {
                return new ErrorResult(error);
            }

            throw ex;
        }

        #endregion

        #region Outlook windows (user32, oleacc)

        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool EnumChildWindows(IntPtr hWndParent, EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern uint RegisterWindowMessage(string lpString);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessageTimeout(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam, uint fuFlags, uint uTimeout, out IntPtr lpdwResult);

        [DllImport("oleacc.dll", PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Interface)]
        private static extern object ObjectFromLresult(IntPtr lResult, [MarshalAs(UnmanagedType.LPStruct)] Guid refiid, IntPtr wParam);

        private const uint SMTO_ABORTIFHUNG = 0x0002;
        private const string ExplorerWindowClass = "rctrl_renwnd32";
        private const string BrowserWindowClass = "Internet Explorer_Server";
        private static readonly Guid IID_IHTMLDocument2 = new Guid("332C4425-26CB-11D0-B483-00C04FD90119");

        /// <summary>
        /// Office's control id of the address box on the "Web" command bar.
        /// </summary>
        private const int WebAddressControlId = 1740;
        private const int olFolderInbox = 6;

        private sealed class Win32Window : IWin32Window
        {
            public Win32Window(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; private set; }
        }

        /// <summary>
        /// The active explorer as owner for dialogs; null when its window cannot be found, so the
        /// dialogs then open without an owner.
        /// </summary>
        public static IWin32Window GetWin32Window(object hostApplication)
        {
            try
            {
                IntPtr hWnd = GetOutlookActiveExplorerWindow(hostApplication);
                return hWnd != IntPtr.Zero ? new Win32Window(hWnd) : null;
            }
            catch (Exception ex)
            {
                DebugLog.Info("The Outlook window was not found.", ex);
                return null;
            }
        }

        /// <summary>
        /// The top-level window of the active explorer, found by its class and caption; Zero when
        /// Outlook shows no explorer.
        /// </summary>
        public static IntPtr GetOutlookActiveExplorerWindow(object hostApplication)
        {
            object explorer = MSDynamic.Invoke(hostApplication, "ActiveExplorer");
            if (explorer == null)
            {
                return IntPtr.Zero;
            }

            string caption = MSDynamic.Get(explorer, "Caption") as string;
            return FindWindow(ExplorerWindowClass, caption);
        }

        /// <summary>
        /// The visible browser window in the active explorer, or Zero.
        /// </summary>
        public static IntPtr GetVisibleOlkIEWnd(object hostApplication, Version outlookVersion)
        {
            IntPtr hWndExplorer = GetOutlookActiveExplorerWindow(hostApplication);
            if (hWndExplorer == IntPtr.Zero)
            {
                return IntPtr.Zero;
            }

            return ThreadsafeGetVisibleOlkIEWndByExplorerHwnd(hWndExplorer, outlookVersion);
        }

        /// <summary>
        /// The first browser window (class "Internet Explorer_Server") among the explorer
        /// window's descendants, with visibleOnly the first visible one; Zero when there is none.
        /// Uses window handles only, no Outlook objects, so any thread may call it. All Outlook
        /// versions host the folder's web page in that class.
        /// </summary>
        public static IntPtr ThreadsafeGetOlkIEWndByExplorerHwnd(IntPtr hWndExplorer, Version outlookVersion, bool visibleOnly)
        {
            IntPtr result = IntPtr.Zero;
            var className = new StringBuilder(256);

            EnumChildWindows(hWndExplorer, (hWnd, lParam) =>
            {
                className.Length = 0;
                GetClassName(hWnd, className, className.Capacity);
                if (className.ToString() == BrowserWindowClass && (!visibleOnly || IsWindowVisible(hWnd)))
                {
                    result = hWnd;
                    return false;
                }

                return true;
            }, IntPtr.Zero);

            return result;
        }

        public static IntPtr ThreadsafeGetVisibleOlkIEWndByExplorerHwnd(IntPtr hWndExplorer, Version outlookVersion)
        {
            return ThreadsafeGetOlkIEWndByExplorerHwnd(hWndExplorer, outlookVersion, true);
        }

        /// <summary>
        /// The script window (IHTMLWindow2) of the page in a browser window, got through
        /// WM_HTML_GETOBJECT and ObjectFromLresult; null when the window gives no document.
        /// </summary>
        public static object GetHtmlWndFromIEWnd(IntPtr hWndIE)
        {
            uint msg = RegisterWindowMessage("WM_HTML_GETOBJECT");
            IntPtr lResult;
            SendMessageTimeout(hWndIE, msg, IntPtr.Zero, IntPtr.Zero, SMTO_ABORTIFHUNG, 1000, out lResult);
            if (lResult == IntPtr.Zero)
            {
                return null;
            }

            object document = ObjectFromLresult(lResult, IID_IHTMLDocument2, IntPtr.Zero);
            if (document == null)
            {
                return null;
            }

            try
            {
                return MSDynamic.Get(document, "parentWindow");
            }
            finally
            {
                Marshal.ReleaseComObject(document);
            }
        }

        /// <summary>
        /// Shows Outlook Today, the page of the default store's top folder, in the active explorer.
        /// </summary>
        public static void GoToOutlookToday(object hostApplication)
        {
            object ns = MSDynamic.Invoke(hostApplication, "GetNamespace", "MAPI");
            object inbox = MSDynamic.Invoke(ns, "GetDefaultFolder", olFolderInbox);
            object storeRoot = MSDynamic.Get(inbox, "Parent");
            object explorer = MSDynamic.Invoke(hostApplication, "ActiveExplorer");
            explorer.GetType().InvokeMember("CurrentFolder", BindingFlags.SetProperty, null, explorer, new[] { storeRoot });
        }

        private static object GetWebCommandBar(object hostApplication)
        {
            object explorer = MSDynamic.Invoke(hostApplication, "ActiveExplorer");
            object commandBars = MSDynamic.Get(explorer, "CommandBars");
            return commandBars.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, commandBars, new object[] { "Web" });
        }

        /// <summary>
        /// Opens the address in the explorer's browser pane through the address box of Outlook's
        /// "Web" command bar (Outlook 2007 and 2010).
        /// </summary>
        public static void OpenUrlViaWebCommandBar(object hostApplication, string url, Version outlookVersion)
        {
            object webBar = GetWebCommandBar(hostApplication);
            webBar.GetType().InvokeMember("Visible", BindingFlags.SetProperty, null, webBar, new object[] { true });
            object address = MSDynamic.Invoke(webBar, "FindControl", Type.Missing, WebAddressControlId);
            address.GetType().InvokeMember("Text", BindingFlags.SetProperty, null, address, new object[] { url });
            MSDynamic.Invoke(address, "Execute");
        }

        /// <summary>
        /// Hides the "Web" command bar again; a failure is only logged.
        /// </summary>
        public static void TryHideWebCommandBar(object hostApplication)
        {
            try
            {
                object webBar = GetWebCommandBar(hostApplication);
                webBar.GetType().InvokeMember("Visible", BindingFlags.SetProperty, null, webBar, new object[] { false });
            }
            catch (Exception ex)
            {
                DebugLog.Info("Hiding the Web command bar failed.", ex);
            }
        }

        #endregion
    }
}
