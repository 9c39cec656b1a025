// Stands in for the e-mail archive server the add-in talks to. Starts the replacement server
// (ArchiveServer.cs) with its settings and runs until Enter is pressed or the process is ended.
// Settings: --port N (or env ARCHIVE_SERVER_PORT, default 8462), --users FILE (default users.txt
// beside the program), --messages DIR (default messages/ beside the program), --session-minutes N
// (or env ARCHIVE_SERVER_SESSION_MINUTES, default 20).
using System;
using System.IO;
using System.Threading;

namespace ArchiveServer
{
	internal static class Program
	{
		private static int Main(string[] args)
		{
			string baseDir = AppDomain.CurrentDomain.BaseDirectory;
			int port = int.Parse(Setting(args, "--port", "ARCHIVE_SERVER_PORT", "8462"));
			string users = Setting(args, "--users", "ARCHIVE_SERVER_USERS", Path.Combine(baseDir, "users.txt"));
			string messages = Setting(args, "--messages", "ARCHIVE_SERVER_MESSAGES", Path.Combine(baseDir, "messages"));
			double minutes = double.Parse(Setting(args, "--session-minutes", "ARCHIVE_SERVER_SESSION_MINUTES", "20"), System.Globalization.CultureInfo.InvariantCulture);

			using (var server = new ArchiveHttpServer(port, UserStore.Load(users), messages, TimeSpan.FromMinutes(minutes)))
			{
				server.Start();
				Console.WriteLine("Archive server stand-in on {0}, users from {1}, messages from {2}", server.BaseUrl, users, messages);
				if (Console.IsInputRedirected)
				{
					Thread.Sleep(Timeout.Infinite);
				}
				Console.ReadLine();
			}
			return 0;
		}

		private static string Setting(string[] args, string name, string envName, string defaultValue)
		{
			int i = Array.IndexOf(args, name);
			if (i >= 0 && i + 1 < args.Length)
			{
				return args[i + 1];
			}
			return Environment.GetEnvironmentVariable(envName) ?? defaultValue;
		}
	}
}
