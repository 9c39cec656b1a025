/*
 * Starts the real add-in in two ways. First, the OutlookHost test host loads the add-in assembly,
 * connects it to a fake Outlook and returns its ribbon XML. Second, an Addin is initialized and
 * logs in with basic authentication against an ArchiveHttpServer on a free local port, with a
 * one-user store.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ArchiveServer;
using OutlookHost;
using RalviRio.Common;
using RalviRio.OutlookAddin3;
using Xunit;

namespace RalviRio.OutlookAddin3.Tests
{
	public class StartTests
	{
		[Fact]
		public void AddinStartsLikeOutlookLoadsItAndShowsItsRibbonTab()
		{
			var host = new AddinHost();
			host.Create(typeof(AddinModule).Assembly);

			string xml = host.Connect(new OutlookApplication("anna@localhost"));
			// Separators are dropped before counting, so the nine below are all labelled controls.
			var controls = host.ParseRibbon(xml).Where(i => i.Kind != "separator").ToList();
			host.Disconnect();

			// All controls must sit on one tab, with exactly one edit box among them.
			Assert.Single(controls.Select(c => c.Tab).Distinct());
			Assert.Equal(9, controls.Count);
			Assert.Single(controls, c => c.Kind == "editBox");
			// Each control carries its localized caption, in the order the tab shows them.
			Assert.Equal(new[] { SR.BtnLogo, SR.EdtQuickSearch, SR.BtnSearch, SR.BtnBrowse, SR.BtnOpen, SR.BtnRestore, SR.BtnPrint, SR.BtnSettings, SR.BtnHelp },
				controls.Select(c => c.Label));
		}

		[Fact]
		public void BasicAuthenticationGivesASessionAndRefusesAWrongPassword()
		{
			// A fresh temp folder holds the user file, one "name:password" line per user, and is
			// also the server's folder.
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "users.txt"), "anna:anna123\n");
			int port = FreePort();
			using (var server = new ArchiveHttpServer(port, UserStore.Load(Path.Combine(folder, "users.txt")), folder, TimeSpan.FromMinutes(5)))
			{
				server.Start();
				string serverName = "http://127.0.0.1:" + port;
				// The add-in sets up its certificate check when it initializes, before any log-in.
				var addin = new Addin(new AddinModule(), "outlook", new Version(16, 0));
				addin.Initialize();

				var session = AddinUtils.BasicAuthentication(serverName, "en", "en-US", "anna", "anna123", null);
				var refused = AddinUtils.BasicAuthentication(serverName, "en", "en-US", "anna", "wrong", null);

				Assert.False(string.IsNullOrEmpty(Assert.IsType<SessionResult>(session).SessionId));
				// A wrong password gives a LoginDelayResult rather than an exception.
				Assert.IsType<LoginDelayResult>(refused);
				// This runs inside the using block, so the add-in shuts down while the server is
				// still running.
				addin.Uninitialize();
				addin.Dispose();
			}
		}

		private static int FreePort()
		{
			// Port 0 lets the system pick a free port, which is read back and released for the
			// server to bind.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}
}
