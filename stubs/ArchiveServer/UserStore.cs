// Stands in for the archive server's user store and session table: users and passwords from a
// small text file ("name:password" or "name:password:mfa-code"), sessions created on log-in that
// expire after a time without use, a growing delay after wrong passwords, trusted-device tokens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace ArchiveServer
{
	public sealed class ArchiveUser
	{
		public string Name;
		public string Password;
		public string MfaCode;
		public int FailedLogins;
		public DateTime NextAllowedLogin;
	}

	public sealed class ArchiveSession
	{
		public string Id;
		public ArchiveUser User;
		public DateTime LastUsed;
		public bool MfaPending;
	}

	public enum SessionState
	{
		Valid,
		Unknown,
		Expired,
	}

	public sealed class UserStore
	{
		private readonly Dictionary<string, ArchiveUser> users = new Dictionary<string, ArchiveUser>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, ArchiveSession> sessions = new Dictionary<string, ArchiveSession>();
		private readonly Dictionary<string, ArchiveUser> trustedDevices = new Dictionary<string, ArchiveUser>();
		private readonly object sync = new object();

		public TimeSpan SessionLifetime = TimeSpan.FromMinutes(20);

		public static UserStore Load(string path)
		{
			var store = new UserStore();
			foreach (string raw in File.ReadAllLines(path))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
				{
					continue;
				}
				string[] parts = line.Split(':');
				if (parts.Length < 2)
				{
					throw new FormatException("Users file line needs name:password: " + line);
				}
				store.users[parts[0]] = new ArchiveUser
				{
					Name = parts[0],
					Password = parts[1],
					MfaCode = parts.Length > 2 && parts[2].Length > 0 ? parts[2] : null,
				};
			}
			return store;
		}

		public bool HasUser(string name)
		{
			lock (sync)
			{
				return name != null && users.ContainsKey(name);
			}
		}

		/// <summary>
		/// Checks name and password. On success gives a session (pending when the user has a second
		/// factor and no trusted-device token of his was sent); on failure gives the seconds to wait
		/// before the next try, which doubles with each wrong password (1, 2, 4 ... 30).
		/// </summary>
		public ArchiveSession LogIn(string name, string password, string trustedDeviceToken, DateTime now, out int loginDelay)
		{
			lock (sync)
			{
				loginDelay = 0;
				ArchiveUser user;
				users.TryGetValue(name ?? string.Empty, out user);
				if (user != null && now < user.NextAllowedLogin)
				{
					loginDelay = (int)Math.Ceiling((user.NextAllowedLogin - now).TotalSeconds);
					return null;
				}
				if (user == null || user.Password != password)
				{
					if (user == null)
					{
						loginDelay = 1;
						return null;
					}
					user.FailedLogins++;
					loginDelay = Math.Min(30, 1 << Math.Min(user.FailedLogins - 1, 5));
					user.NextAllowedLogin = now.AddSeconds(loginDelay);
					return null;
				}
				user.FailedLogins = 0;
				ArchiveUser trusted;
				bool deviceTrusted = trustedDeviceToken != null && trustedDevices.TryGetValue(trustedDeviceToken, out trusted) && trusted == user;
				var session = new ArchiveSession
				{
					Id = NewToken(),
					User = user,
					LastUsed = now,
					MfaPending = user.MfaCode != null && !deviceTrusted,
				};
				sessions[session.Id] = session;
				return session;
			}
		}

		/// <summary>
		/// Finishes a pending session with the user's second-factor code; gives a trusted-device
		/// token when asked for one.
		/// </summary>
		public bool Unlock(string sessionId, string mfaCode, bool wantToken, DateTime now, out string token)
		{
			lock (sync)
			{
				token = null;
				ArchiveSession session;
				if (sessionId == null || !sessions.TryGetValue(sessionId, out session) || !session.MfaPending
					|| now - session.LastUsed > SessionLifetime || session.User.MfaCode != mfaCode)
				{
					return false;
				}
				session.MfaPending = false;
				session.LastUsed = now;
				if (wantToken)
				{
					token = NewToken();
					trustedDevices[token] = session.User;
				}
				return true;
			}
		}

		/// <summary>
		/// Looks a session up and, when valid, marks it used. An expired session is dropped.
		/// </summary>
		public SessionState Touch(string sessionId, DateTime now, out ArchiveSession session)
		{
			lock (sync)
			{
				if (sessionId == null || !sessions.TryGetValue(sessionId, out session) || session.MfaPending)
				{
					session = null;
					return SessionState.Unknown;
				}
				if (now - session.LastUsed > SessionLifetime)
				{
					sessions.Remove(sessionId);
					session = null;
					return SessionState.Expired;
				}
				session.LastUsed = now;
				return SessionState.Valid;
			}
		}

		private static string NewToken()
		{
			var bytes = new byte[16];
			using (var rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(bytes);
			}
			return BitConverter.ToString(bytes).Replace("-", string.Empty).ToLowerInvariant();
		}
	}
}
