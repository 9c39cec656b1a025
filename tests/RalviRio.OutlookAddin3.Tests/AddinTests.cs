/*
 * Exercises the add-in's commands, settings and group policies end to end. LoopbackServer acts as
 * the archive server on a free local port: it answers sign-in, keep-alive and help requests and
 * counts log-ins. LogCapture records the add-in's debug log, so a test can see whether a browser
 * was started. CreateLoggedInAddin gives each server test an initialized add-in that points at
 * that server; the test then runs commands and checks the server's counters or the captured log.
 * The constructor and Dispose both delete the registry keys, so no test sees values left behind by
 * another.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using Microsoft.Win32;
using Xunit;

namespace RalviRio.OutlookAddin3.Tests
{
    /// <summary>
    /// The add-in's own rules, run through Addin as AddinModule builds it, against an archive
    /// server on a loopback port. Settings and policies use the add-in's registry keys (Mono's
    /// file-backed registry here), which each test removes again.
    /// </summary>
    public class AddinTests : IDisposable
    {
        /// <summary>
        /// The user's own settings, which AddinSettings.Write and Read use.
        /// </summary>
        private const string SettingsKey = @"Software\zaldatix\RalviRio Outlook Add-in 2";
        /// <summary>
        /// Values under this key override the user's settings when the add-in initializes.
        /// </summary>
        private const string PoliciesKey = @"Software\Policies\zaldatix\RalviRio Outlook Add-in 2";

        public AddinTests()
        {
            DeleteKeys();
        }

        public void Dispose()
        {
            DeleteKeys();
        }

        private static void DeleteKeys()
        {
            // Passing false means a missing key is no error. Cleaning up therefore succeeds before
            // the first test and after a test that wrote nothing.
            Registry.CurrentUser.DeleteSubKeyTree(SettingsKey, false);
            Registry.CurrentUser.DeleteSubKeyTree(PoliciesKey, false);
        }

        /// <summary>
        /// A small archive server: password log-in creating sessions, keep-alive answering as the
        /// test asks (200, a status, or a dropped connection), and the help address.
        /// </summary>
        private sealed class LoopbackServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            private readonly HashSet<string> _sessions = new HashSet<string>();

            public LoopbackServer()
            {
                // Binding to port 0 lets the system pick a free port. The probe is stopped again
                // so that HttpListener can take the same port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                ServerName = "http://127.0.0.1:" + port;
                // HttpListener prefixes must end with '/', and this one catches every path on the
                // port.
                _listener.Prefixes.Add(ServerName + "/");
                _listener.Start();
                // A background thread does not keep the test process alive if Dispose is never
                // reached.
                new Thread(Serve) { IsBackground = true }.Start();
            }

            public string ServerName { get; }

            /// <summary>
            /// The server thread increments this with Interlocked, and the test thread reads it
            /// after each command, so it counts sign-ins from 0.
            /// </summary>
            public int Logins;

            /// <summary>
            /// 0 answers keep-alive with 200, -1 drops the connection, anything else is the status.
            /// </summary>
            public int KeepAliveStatus;

            public string HelpUrl = "https://help.example/";

            private void Serve()
            {
                while (true)
                {
                    HttpListenerContext context;
                    try
                    {
                        // GetContext throws once Dispose closes the listener, which is how this
                        // loop ends. Requests are handled one at a time on this thread.
                        context = _listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    Handle(context);
                }
            }

            private void Handle(HttpListenerContext context)
            {
                string path = context.Request.Url.AbsolutePath;
                if (path == "/outlook-signin/")
                {
                    // Each sign-in gets a new id built from the log-in count, so the first is
                    // "session-1" and the second "session-2".
                    string session = "session-" + Interlocked.Increment(ref Logins);
                    lock (_sessions)
                    {
                        _sessions.Add(session);
                    }

                    // MfaCodeRequired false lets the add-in finish signing in without a code step.
                    Answer(context, 200, "application/json", "{\"SessionID\":\"" + session + "\",\"MfaCodeRequired\":false}");
                    return;
                }

                // Any other request is tied to a session only through the MWA_SID cookie. A
                // missing cookie or an unknown id counts as not signed in.
                Cookie cookie = context.Request.Cookies["MWA_SID"];
                bool known;
                lock (_sessions)
                {
                    known = cookie != null && _sessions.Contains(cookie.Value);
                }

                // The order of checks matters: the dropped connection is tested first, even for an
                // unknown session. For example, with KeepAliveStatus 440 a known session's
                // keep-alive gets 440, an unknown session gets 401, and a known request for the
                // help address still gets HelpUrl.
                if (path == "/keep-alive/" && KeepAliveStatus == -1)
                {
                    context.Response.Abort();
                }
                else if (!known || (path == "/keep-alive/" && KeepAliveStatus != 0))
                {
                    Answer(context, known ? KeepAliveStatus : 401, "text/plain", "Session not valid.");
                }
                else if (path == "/outlook/get-help-url/")
                {
                    Answer(context, 200, "text/plain", HelpUrl);
                }
                else
                {
                    Answer(context, 200, "text/plain", "OK");
                }
            }

            private static void Answer(HttpListenerContext context, int status, string contentType, string text)
            {
                byte[] body = Encoding.UTF8.GetBytes(text);
                // The status and headers, including the exact body length, must be set before the
                // body is written. Close then completes the response.
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType + "; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }

            public void Dispose()
            {
                _listener.Close();
            }
        }

        /// <summary>
        /// Collects what the add-in writes to its debug log.
        /// </summary>
        private sealed class LogCapture : DebugOutputBase
        {
            public readonly StringBuilder Text = new StringBuilder();

            public override void WriteLine(string line)
            {
                // Locked because WriteLine may run on a thread other than the test's, and the test
                // reads Text under the same lock.
                lock (Text)
                {
                    Text.AppendLine(line);
                }
            }
        }

        private static Addin CreateLoggedInAddin(LoopbackServer server)
        {
            // Initialize runs before Settings are filled. No sign-in happens here; the first
            // command sent to the server signs in with these values, as the keep-alive test
            // checks.
            var addin = new Addin(new AddinModule(), "outlook", new Version(16, 0));
            addin.Initialize();
            addin.Settings.ServerName = server.ServerName;
            addin.Settings.UserName = "anna";
            addin.Settings.Password = "secret";
            return addin;
        }

        private static string EncodeHashParameter(string value)
        {
            // EncodeHashParameter is private and static, so it is reached through reflection. An
            // exception thrown inside it arrives wrapped in a TargetInvocationException.
            MethodInfo method = typeof(Addin).GetMethod("EncodeHashParameter", BindingFlags.NonPublic | BindingFlags.Static);
            return (string)method.Invoke(null, new object[] { value });
        }

        /// <summary>
        /// Characters such as '-', '.' and '@' become '_' plus their hex code plus '_', '/' becomes
        /// '$', and a space becomes '-'. For example, "W. Europe Standard Time" gives
        /// "W_2E_-Europe-Standard-Time".
        /// </summary>
        [Theory]
        [InlineData("en-US", "en_2D_US")]
        [InlineData("Europe/Zurich", "Europe$Zurich")]
        [InlineData("W. Europe Standard Time", "W_2E_-Europe-Standard-Time")]
        [InlineData("a@b", "a_40_b")]
        public void GoPageFragmentFieldsAreEncodedWithoutTheSeparator(string value, string expected)
        {
            Assert.Equal(expected, EncodeHashParameter(value));
        }

        [Fact]
        public void QuickSearchTextIsUrlEncodedAsUtf8InTheRelativeAddress()
        {
            // CmdQuickSearch hands "quick-search/?q=" plus the UTF-8 URL-encoded text to the go
            // page, whose last fragment field carries it.
            string relativeUrl = "quick-search/?q=" + HttpUtility.UrlEncode("Müller & Co", Encoding.UTF8);

            Assert.Equal("quick-search/?q=M%c3%bcller+%26+Co", relativeUrl);
            // The URL-encoded text is encoded again for the fragment. '%' becomes "_25_", '+'
            // "_2B_", '?' "_3F_" and '=' "_3D_", while the '/' after quick-search becomes '$'.
            Assert.Equal("quick_2D_search$_3F_q_3D_M_25_c3_25_bcller_2B__25_26_2B_Co", EncodeHashParameter(relativeUrl));
        }

        [Fact]
        public void HtmlLinksStayAsTheyAreAndOnlyBareUrlsBecomeLinks()
        {
            // An existing anchor must not be wrapped a second time. Only the bare address after "
            // and " gains an anchor.
            const string link = "<a href=\"http://a.example/x\">http://a.example/x</a>";
            Assert.Equal(link + " and <a href=\"http://b.example/\">http://b.example/</a>",
                PlainTextHtml.MakeLinksClickable(link + " and http://b.example/", null));
        }

        /// <summary>
        /// With 401 or 440 the server rejects the keep-alive, the add-in drops its session, and the
        /// second CmdHelp signs in again, giving 2 log-ins. A dropped connection (-1) leaves the
        /// session in place, so the count stays 1.
        /// </summary>
        [Theory]
        [InlineData(401, 2)]
        [InlineData(440, 2)]
        [InlineData(-1, 1)]
        public void KeepAliveDropsTheSessionOnlyWhenTheServerRejectsIt(int keepAliveStatus, int expectedLogins)
        {
            using (var server = new LoopbackServer())
            {
                Addin addin = CreateLoggedInAddin(server);
                try
                {
                    addin.CmdHelp();
                    // The first command signs in exactly once.
                    Assert.Equal(1, server.Logins);

                    server.KeepAliveStatus = keepAliveStatus;
                    addin.CmdHelp();

                    Assert.Equal(expectedLogins, server.Logins);
                }
                finally
                {
                    // Uninitialize comes before Dispose, and both sit in finally so a failing
                    // assertion still releases the add-in.
                    addin.Uninitialize();
                    addin.Dispose();
                }
            }
        }

        [Theory]
        [InlineData("http://127.0.0.1/help/", true)]
        [InlineData("https://help.example/", true)]
        [InlineData("file:///etc/passwd", false)]
        [InlineData("javascript:alert(1)", false)]
        public void HelpAddressIsOpenedOnlyForHttpAndHttps(string helpUrl, bool opened)
        {
            var log = new LogCapture();
            // Registered before the server starts, so every line the add-in writes during CmdHelp
            // is captured.
            DebugLog.AddOutput(log);

            // HelpUrl is set just after the listener starts, before the add-in sends any request.
            using (var server = new LoopbackServer { HelpUrl = helpUrl })
            {
                Addin addin = CreateLoggedInAddin(server);
                try
                {
                    addin.CmdHelp();
                }
                finally
                {
                    addin.Uninitialize();
                    addin.Dispose();
                }
            }

            // This machine has no web browser to start, so every attempt to open one is logged.
            string text;
            lock (log.Text)
            {
                text = log.Text.ToString();
            }

            // The test takes "OpenInWebBrowser" in the log as the sign of an attempt to open the
            // help address. The file and javascript addresses must not produce it.
            Assert.Equal(opened, text.Contains("OpenInWebBrowser"));
        }

        [Fact]
        public void SettingsAreWrittenAndReadBack()
        {
            var settings = new AddinSettings
            {
                ServerName = "archive.example:8462",
                RememberPassword = true,
                WebAccessCulture = "de-CH",
                Language = "fr",
                ForceOpenWebpageViaOutlookToday = true,
            };
            // Write stores every listed value under SettingsKey, and a fresh AddinSettings then
            // reads them back.
            settings.Write();

            var read = new AddinSettings();
            read.Read();

            Assert.Equal("archive.example:8462", read.ServerName);
            Assert.True(read.RememberPassword);
            Assert.Equal("de-CH", read.WebAccessCulture);
            Assert.Equal("fr", read.Language);
            Assert.True(read.ForceOpenWebpageViaOutlookToday);

            settings.ForceOpenWebpageViaOutlookToday = false;
            // A server name without a port is expected to read back with ":8462" appended, so
            // "archive.example" returns as "archive.example:8462".
            settings.ServerName = "archive.example";
            settings.Write();
            read.Read();

            // Writing false must replace the earlier true rather than leave it behind.
            Assert.False(read.ForceOpenWebpageViaOutlookToday);
            Assert.Equal("archive.example:8462", read.ServerName);
        }

        [Fact]
        public void GroupPoliciesOverrideTheUsersSettings()
        {
            // The user chose a server, a language and a culture. The policies below set only the
            // server, the language and the authentication kind.
            new AddinSettings { ServerName = "mine.example:8462", Language = "fr", WebAccessCulture = "fr-FR" }.Write();
            using (RegistryKey policies = Registry.CurrentUser.CreateSubKey(PoliciesKey))
            {
                policies.SetValue("Server Name", "policy.example");
                // "(System)" is expected to read back as a null Language, and Auth "2" as
                // AuthenticationKind.Windows.
                policies.SetValue("Language", "(System)");
                policies.SetValue("Auth", "2");
            }

            // Built with a null module, unlike CreateLoggedInAddin. Initialize is the step that
            // applies the policies.
            var addin = new Addin(null, "outlook", new Version(16, 0));
            try
            {
                addin.Initialize();

                // The policy server name also gains the ":8462" port.
                Assert.Equal("policy.example:8462", addin.Settings.ServerName);
                Assert.Null(addin.Settings.Language);
                // WebAccessCulture has no policy value, so the user's "fr-FR" remains.
                Assert.Equal("fr-FR", addin.Settings.WebAccessCulture);
                Assert.Equal(AuthenticationKind.Windows, addin.Settings.Auth);

                // The policy values are written back, so they also hold for the next start.
                var stored = new AddinSettings();
                stored.Read();
                Assert.Equal("policy.example:8462", stored.ServerName);
            }
            finally
            {
                addin.Uninitialize();
                addin.Dispose();
            }
        }
    }
}
