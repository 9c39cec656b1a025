using System;

namespace Rebex.Net
{
	/// <summary>
	/// Provides data for <see cref="T:Rebex.Net.SshClient.FingerprintReceived"/> event.
	/// </summary>
	/// <threadsafety instance="false"/>
	[global::System.Serializable]
	[global::System.Runtime.InteropServices.ComVisible(false)]
	public class SshFingerprintEventArgs : EventArgs
	{
		private readonly SshFingerprint _fingerprint;
		private readonly SshPublicKey _serverKey;
		private readonly string _serverName;
		/// <summary>
		/// Defaults to false, so a handler that never sets Accept leaves the fingerprint
		/// unaccepted.
		/// </summary>
		private bool _accept = false;

		/// <summary>
		/// Gets a fingerprint (hash) of the public key.
		/// </summary>
		/// <value></value>
		public SshFingerprint Fingerprint
		{
			get { return _fingerprint; }
		}

		/// <summary>
		/// Gets the fingerprinted public key.
		/// </summary>
		/// <value></value>
		/// <remarks>
		/// This property is not set in events raised by <see cref="SshChecker"/> or <see cref="SshClient"/>
		/// as SSH2 protocol requires only fingerprints (hash values).
		/// </remarks>
		public SshPublicKey ServerKey
		{
			get { return _serverKey; }
		}

		/// <summary>
		/// Gets the server name.
		/// </summary>
		/// <value></value>
		/// <remarks>
		/// This property is set only in events raised by <see cref="SshChecker"/>, which does not work with fingerprints.
		/// </remarks>
		internal string ServerName
		{
			get { return _serverName; }
		}

		/// <summary>
		/// Gets or sets a value indicating, whether connection to server shall continue.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// <see langword="true"/> if client shall continue, otherwise <see langword="false"/>.
		/// </returns>
		public bool Accept
		{
			get { return _accept; }
			set { _accept = value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SshFingerprintEventArgs"/> class.
		/// </summary>
		/// <param name="fingerprint">The server fingerprint.</param>
		public SshFingerprintEventArgs(SshFingerprint fingerprint)
		{
			// Only the fingerprint is kept, so ServerKey and ServerName stay null for instances
			// built this way.
			_fingerprint = fingerprint;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SshFingerprintEventArgs"/> class.
		/// </summary>
		/// <param name="serverKey">The server public key.</param>
		public SshFingerprintEventArgs(SshPublicKey serverKey) : this(serverKey, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SshFingerprintEventArgs"/> class.
		/// </summary>
		/// <param name="serverKey">Server key.</param>
		/// <param name="serverName">Server name.</param>
		internal SshFingerprintEventArgs(SshPublicKey serverKey, string serverName)
		{
			_serverKey = serverKey;
			// The fingerprint is read from the key, so a null serverKey throws
			// NullReferenceException here rather than ArgumentNullException.
			_fingerprint = serverKey.Fingerprint;
			_serverName = serverName;
		}
	}
}
