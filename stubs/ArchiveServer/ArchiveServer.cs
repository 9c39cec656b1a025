// Stands in for the e-mail archive server's HTTP interface as the Outlook add-in uses it:
// authentication sessions (/outlook-auth), password log-in (/outlook-signin/) and second factor
// (/outlook-signin/mfaunlock), Windows log-in refused, keep-alive, message download from a folder
// of .eml files named "{gid}-{mid}.eml", the help address, the archive pages (/outlook-go-2/ ...).
// The session travels in the cookie MWA_SID; 401 means no such session, 440 an expired one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ArchiveServer
{
	public sealed class ArchiveHttpServer : IDisposable
	{
		private const int SessionExpiredStatus = 440;
		private const int AuthenticationSourceInternal = 1;
		private const int OpenIdLoginStateNotFound = 0;

		private readonly HttpListener listener = new HttpListener();
		private readonly UserStore users;
		private readonly string messageFolder;
		private Thread thread;

		public string BaseUrl { get; }

		public ArchiveHttpServer(int port, UserStore users, string messageFolder, TimeSpan sessionLifetime)
		{
			this.users = users;
			this.users.SessionLifetime = sessionLifetime;
			this.messageFolder = messageFolder;
			BaseUrl = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(BaseUrl);
		}

		public void Start()
		{
			listener.Start();
			thread = new Thread(Serve) { IsBackground = true, Name = "ArchiveServer" };
			thread.Start();
		}

		public void Dispose()
		{
			listener.Close();
		}

		private void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Handle(context));
			}
		}

		private void Handle(HttpListenerContext context)
		{
			var request = context.Request;
			var response = context.Response;
			try
			{
				string path = request.Url.AbsolutePath;
				Console.WriteLine("{0} {1}", request.HttpMethod, path);
				if (path == "/")
				{
					Html(response, "Archive server", "<p>The archive server stand-in is running.</p>");
				}
				else if (path == "/outlook-auth" && request.HttpMethod == "POST")
				{
					CreateAuthenticationSession(request, response);
				}
				else if (path.StartsWith("/outlook-auth/"))
				{
					// No OpenID Connect here: every sign-in state asked for is unknown.
					Json(response, 200, new JObject { ["State"] = OpenIdLoginStateNotFound });
				}
				else if (path.TrimEnd('/') == "/outlook-signin" && request.HttpMethod == "POST")
				{
					LogIn(request, response);
				}
				else if (path == "/outlook-signin/windows/")
				{
					// This server keeps its own users only.
					Text(response, 403, "Windows authentication is not enabled on this server.");
				}
				else if (path == "/outlook-signin/mfaunlock" && request.HttpMethod == "POST")
				{
					UnlockWithMfa(request, response);
				}
				else if (path == "/help/")
				{
					Html(response, "Help", "<p>Help for the archive: use Browse or Search on the ribbon to open the archive.</p>");
				}
				else
				{
					HandleAuthenticated(request, response, path);
				}
			}
			catch (Exception ex)
			{
				Text(response, 500, ex.Message);
			}
			finally
			{
				response.Close();
			}
		}

		private void HandleAuthenticated(HttpListenerRequest request, HttpListenerResponse response, string path)
		{
			bool known = path == "/keep-alive/" || path == "/outlook/download-message/" || path == "/outlook/get-help-url/"
				|| path == "/outlook-go-2/" || path == "/outlook-go/" || path == "/quick-search/";
			if (!known)
			{
				Text(response, 404, "Not found: " + path);
				return;
			}

			// The archive pages get the session in the address fragment, which browsers do not send:
			// the page itself is public and reads it there.
			if (path == "/outlook-go-2/" || path == "/outlook-go/")
			{
				ArchivePage(response);
				return;
			}

			ArchiveSession session;
			Cookie cookie = request.Cookies["MWA_SID"];
			SessionState state = users.Touch(cookie?.Value, DateTime.UtcNow, out session);
			if (state == SessionState.Expired)
			{
				Text(response, SessionExpiredStatus, "Your session has expired. Please log in again.");
				return;
			}
			if (state == SessionState.Unknown)
			{
				Text(response, 401, "You are not logged in.");
				return;
			}

			if (path == "/keep-alive/")
			{
				Text(response, 200, "OK");
			}
			else if (path == "/outlook/get-help-url/")
			{
				Text(response, 200, BaseUrl + "help/");
			}
			else if (path == "/outlook/download-message/")
			{
				DownloadMessage(request, response);
			}
			else
			{
				ArchivePage(response);
			}
		}

		private void CreateAuthenticationSession(HttpListenerRequest request, HttpListenerResponse response)
		{
			JObject clientInfo = ReadJson(request);
			string userName = (string)clientInfo["Username"];
			if (string.IsNullOrWhiteSpace(userName))
			{
				Text(response, 400, "The user name is missing.");
				return;
			}
			// Every user of this server signs in with a password.
			Json(response, 200, new JObject { ["AuthenticationType"] = AuthenticationSourceInternal, ["Username"] = userName });
		}

		private void LogIn(HttpListenerRequest request, HttpListenerResponse response)
		{
			JObject login = ReadJson(request);
			string userName = (string)login["Username"];
			string password = (string)login["Password"];
			if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
			{
				Text(response, 400, "User name and password are required.");
				return;
			}

			int loginDelay;
			ArchiveSession session = users.LogIn(userName, password, (string)login["TrustedDeviceToken"], DateTime.UtcNow, out loginDelay);
			if (session == null)
			{
				Json(response, 401, new JObject { ["LoginDelay"] = loginDelay });
				return;
			}
			Json(response, 200, new JObject
			{
				["SessionID"] = session.Id,
				["MfaCodeRequired"] = session.MfaPending,
				["MFASecret"] = null,
			});
		}

		private void UnlockWithMfa(HttpListenerRequest request, HttpListenerResponse response)
		{
			JObject verify = ReadJson(request);
			string token;
			bool success = users.Unlock((string)verify["SessionId"], (string)verify["MfaCode"],
				(bool?)verify["RequestTrustedDeviceToken"] ?? false, DateTime.UtcNow, out token);
			Json(response, 200, new JObject { ["Success"] = success, ["TrustedDeviceToken"] = token });
		}

		private void DownloadMessage(HttpListenerRequest request, HttpListenerResponse response)
		{
			int gid;
			long mid;
			if (!int.TryParse(request.QueryString["gid"], out gid) || !long.TryParse(request.QueryString["mid"], out mid))
			{
				Text(response, 400, "gid and mid must be numbers.");
				return;
			}
			string file = Path.Combine(messageFolder, gid + "-" + mid + ".eml");
			if (!File.Exists(file))
			{
				Text(response, 404, "The message was not found in the archive.");
				return;
			}
			byte[] body = File.ReadAllBytes(file);
			response.StatusCode = 200;
			response.ContentType = "message/rfc822";
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
		}

		/// <summary>
		/// The archive's page: the list of archived messages with their gid and mid.
		/// </summary>
		private void ArchivePage(HttpListenerResponse response)
		{
			var rows = new StringBuilder();
			string[] files = Directory.GetFiles(messageFolder, "*.eml");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				string[] ids = Path.GetFileNameWithoutExtension(file).Split('-');
				rows.AppendFormat("<tr><td>{0}</td><td>{1}</td><td>{2}</td></tr>", ids[0], ids.Length > 1 ? ids[1] : "",
					WebUtility.HtmlEncode(Header(file, "Subject")));
			}
			Html(response, "Archive", "<table><tr><th>gid</th><th>mid</th><th>Subject</th></tr>" + rows + "</table>");
		}

		private static string Header(string file, string name)
		{
			foreach (string line in File.ReadLines(file))
			{
				if (line.Length == 0)
				{
					break;
				}
				if (line.StartsWith(name + ":", StringComparison.OrdinalIgnoreCase))
				{
					return line.Substring(name.Length + 1).Trim();
				}
			}
			return string.Empty;
		}

		private static JObject ReadJson(HttpListenerRequest request)
		{
			using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				return JObject.Parse(reader.ReadToEnd());
			}
		}

		private static void Json(HttpListenerResponse response, int status, JObject body)
		{
			Write(response, status, "application/json; charset=utf-8", body.ToString(Formatting.None));
		}

		private static void Text(HttpListenerResponse response, int status, string text)
		{
			Write(response, status, "text/plain; charset=utf-8", text);
		}

		private static void Html(HttpListenerResponse response, string title, string body)
		{
			Write(response, 200, "text/html; charset=utf-8",
				"<!DOCTYPE html><html><head><title>" + title + "</title></head><body><h1>" + title + "</h1>" + body + "</body></html>");
		}

		private static void Write(HttpListenerResponse response, int status, string contentType, string text)
		{
			byte[] body = Encoding.UTF8.GetBytes(text);
			response.StatusCode = status;
			response.ContentType = contentType;
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
		}
	}
}
