/*
 * Provides the shared client side of a server session. Every typed API call on Intf goes through a
 * proxy that hands serialized requests to the subclass's Dispatch transport. On top of that proxy
 * it keeps lazily fetched per-session data (user info and license) and typed wrappers over
 * server-wide global properties. It also offers thread-safe Disconnected and Reconnected events,
 * which subclasses raise through OnDisconnected and OnReconnected. Subclasses supply the
 * transport, disposal and server-side facts such as product type and rights.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using RalviRio.Common.Types;
using RalviRio.Core;

internal abstract class ClientSessionBase : IDisposable
{
	readonly ServerApiProxy _proxy;
	readonly ServiceGlobalPropertyStore _globalProperties;

	private RalviRio.Common.Types.UserInfo userInfo;

	/// <summary>
	/// The proxy is built around the Dispatch delegate, so both the property store and Intf send
	/// requests through whatever transport the subclass implements.
	/// </summary>
	public ClientSessionBase ()
	{
		this._proxy = new ServerApiProxy(Dispatch);
		this._globalProperties = new ServiceGlobalPropertyStore(this._proxy);
	}

	public abstract void Dispose ();

	protected abstract Stream Dispatch(string method, Stream requestStream);

	public IAdminApi Intf { get { return this._proxy; } }

	public PersistentSettings GlobalProperties { get { return _globalProperties; } }

	public enum AuthenticationMethod {
		Standard,
		Windows,
		ExternalAuth
	}

	private AuthenticationMethod _usedAuthentication;

	public AuthenticationMethod UsedAuthentication {
		get { return this._usedAuthentication; }
		protected set { this._usedAuthentication = value; }
	}

	public abstract ProductType ProductType { get; }

	/// <summary>
	/// Used as the account name when fetching UserInfo; subclasses override it.
	/// </summary>
	public virtual string UserName { get {
													return "default";

	                                            } }

	public RalviRio.Common.Types.UserInfo UserInfo
	{
		get
		{
			// Fetched from the server on first access and then cached for the session, so later
			// reads do not contact the server.
			if (this.userInfo == null)
			{
				var userInfo = this.Intf.UserGetInfo(this.UserName, true, false);

				// Cache result
				this.userInfo = userInfo;

				return userInfo;
			}

			return this.userInfo;
		}
	}

	public abstract EnvironmentInfo ServerEnvironmentInfo { get; }

	public abstract UserRights UserEffectiveRights { get; }

	public virtual bool IsLocal
	{
		get { return true; }
	}

	private EventHandler DisconnectedEvent;

	/// <summary>
	/// Handlers are added and removed with a compare-and-swap loop. The combined delegate is stored
	/// only if the field still holds the value it was built from; otherwise the step is retried, so
	/// concurrent subscriptions are not lost.
	/// </summary>
	public event EventHandler Disconnected {
		add {
			EventHandler oldValue;
			EventHandler newValue;
			do {
				oldValue = this.DisconnectedEvent;
				newValue = (EventHandler)Delegate.Combine(oldValue, value);
			} while (System.Threading.Interlocked.CompareExchange(ref this.DisconnectedEvent, newValue, oldValue) != oldValue);
		}
		remove {
			EventHandler oldValue;
			EventHandler newValue;
			do {
				oldValue = this.DisconnectedEvent;
				newValue = (EventHandler)Delegate.Remove(oldValue, value);
			} while (System.Threading.Interlocked.CompareExchange(ref this.DisconnectedEvent, newValue, oldValue) != oldValue);
		}
	}

	private EventHandler ReconnectedEvent;

	public event EventHandler Reconnected {
		add {
			EventHandler oldValue;
			EventHandler newValue;
			do {
				oldValue = this.ReconnectedEvent;
				newValue = (EventHandler)Delegate.Combine(oldValue, value);
			} while (System.Threading.Interlocked.CompareExchange(ref this.ReconnectedEvent, newValue, oldValue) != oldValue);
		}
		remove {
			EventHandler oldValue;
			EventHandler newValue;
			do {
				oldValue = this.ReconnectedEvent;
				newValue = (EventHandler)Delegate.Remove(oldValue, value);
			} while (System.Threading.Interlocked.CompareExchange(ref this.ReconnectedEvent, newValue, oldValue) != oldValue);
		}
	}

	private bool _terminateReconnect;

	public bool TerminateReconnect
	{
		get { return _terminateReconnect; }
		set { _terminateReconnect = value; }
	}

	protected void OnDisconnected()
	{
		if (this.DisconnectedEvent != null)
		{
			this.DisconnectedEvent(this, EventArgs.Empty);
		}
	}

	protected void OnReconnected()
	{
		// A successful reconnect clears any earlier request to stop reconnecting.
		this.TerminateReconnect = false;
		if (this.ReconnectedEvent != null)
		{
			this.ReconnectedEvent(this, EventArgs.Empty);
		}
	}

	public string StoreGetGlobalProperty (string name)
	{
		return this._globalProperties.ReadString (name);
	}

	/// <summary>
	/// Booleans are stored as 0 or 1. Any other number, or a missing property, yields null; for
	/// example, a stored 2 gives null.
	/// </summary>
	public bool? StoreGetGlobalPropertyBool (string name)
	{
		int? value = this._globalProperties.ReadInt32 (name);
		if (value == 0) {
			return false;
		} else if (value == 1) {
			return true;
		} else {
			return null;
		}
	}

	public int? StoreGetGlobalPropertyInt32 (string name)
	{
		return this._globalProperties.ReadInt32 (name);
	}

	public long? StoreGetGlobalPropertyInt64 (string name)
	{
		return this._globalProperties.ReadInt64 (name);
	}

	public void StoreSetGlobalProperty (string name, string value, string reason = null)
	{
		this._globalProperties.WriteWithReason (name, value, reason);
	}

	public void StoreSetGlobalProperty (string name, bool value, string reason = null)
	{
		this._globalProperties.WriteWithReason (name, value ? "1" : "0", reason);
	}

	public void StoreSetGlobalProperty (string name, long value, string reason = null)
	{
		// Invariant culture keeps the stored digits independent of the client's locale.
		this._globalProperties.WriteWithReason (name, value.ToString((IFormatProvider)CultureInfo.InvariantCulture), reason);
	}

	public void MessageRetrieveMimeStream(int gid, long mid, bool xralvirio, string path)
	{
		using (MSMemoryStream msgStream = this.Intf.MessageRetrieveMimeStream(gid, mid, xralvirio))
		{
			// The retrieved stream is rewound before copying, so the whole message is written to
			// the file wherever its position was left.
			msgStream.Seek(0, SeekOrigin.Begin);
			using (FileStream file = FileHelper.OpenCreate(path))
			{
				StreamUtil.CopyToEnd(msgStream, file);
			}
		}
	}

	public Dictionary<string, string> UserPrimarySmtpMappingDictByUserName()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		// The server returns alternating lines, a user name and then a primary SMTP address. A
		// name without a following address line throws InvalidDataException, and a repeated name
		// keeps its last address.
		StringReader r = new StringReader(this.Intf.UserPrimarySmtpMappingDict());
		string username;
		while ((username = r.ReadLine()) != null) {
			string primarySmtpAddress = r.ReadLine();
			if (primarySmtpAddress == null) {
				throw new InvalidDataException();
			}

			dict[username] = primarySmtpAddress;
		}
		return dict;
	}

	public Dictionary<string, string> UserPrimarySmtpMappingDictBySmtpAddress()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		StringReader r = new StringReader(this.Intf.UserPrimarySmtpMappingDict());
		string username;
		while ((username = r.ReadLine()) != null) {
			string primarySmtpAddress = r.ReadLine();
			if (primarySmtpAddress == null) {
				throw new InvalidDataException();
			}

			// Same parsing with key and value swapped; when two users share an address, the later
			// user wins.
			dict[primarySmtpAddress] = username;
		}
		return dict;
	}

	public bool IsFeatureLicensed(LicenseFeature feature)
	{
		License2 l = this.ValidLicense;
		return l != null && EnumExtensions.IsSet(l.Features, feature);
	}

	private volatile bool _licenseFetched;
	private volatile License2 _validLicense;

	public License2 ValidLicense
	{
		get
		{
			// The license is requested once per session, or again after InvalidateLicenseCache.
			// Administrators get the detailed license info and others get the basic info.
			if (!_licenseFetched)
			{
				bool fromCache;
				License2 l;
				bool detailedInfo = this.UserInfo.IsAdmin;
				string licBlob = detailedInfo ? this.Intf.LicenseGetInfo(out fromCache) : this.Intf.LicenseGetBasicInfo(out fromCache);
				if (fromCache)
				{
					l = new License2();
					l.FromString(licBlob);
					this._validLicense = l;
				}

				_licenseFetched = true;
			}

			return _validLicense;
		}
	}

	public void InvalidateLicenseCache()
	{
		this._licenseFetched = false;
		this._validLicense = null;
	}

}
