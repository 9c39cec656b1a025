/*
 * Defines the records passed through the login flow: session state, client details, a password
 * step, MFA and plain login results, and an authentication session. Each type pairs a Serialize
 * method with a static Deserialize method. Serialize writes a fixed signature and then the fields
 * in a set order. Deserialize demands the same signature and reads the fields back in that same
 * order, so changing a field in one method means changing it in the other. The result types write
 * a success flag first, then either the success fields or an exception-presence flag followed by a
 * ServerException.
 */
using System;
using System.IO;
using RalviRio.Common.Interfaces;
using RalviRio.Core;
using Newtonsoft.Json;

/// <summary>
/// Holds the login state, session ID, user name and OpenID error, using one binary layout and
/// Newtonsoft JSON attributes.
/// </summary>
internal sealed class SessionStateRecord
{
	private const string Signature = "ASSR2";

	[Newtonsoft.Json.JsonConverter(typeof(DateIntervalJsonConverter))]
	public OpenIdLoginState State { get; set; }

	[Newtonsoft.Json.JsonConverter(typeof(MSBinaryStringConverter))]
	public MSBinaryString? SessionID { get; set; }

	public string UserName { get; set; }

	public string OpenIDError { get; set; }

	/// <summary>
	/// Writes the signature, then State as a variable-length int, the nullable session ID, the user
	/// name and the error text, in the order Deserialize expects.
	/// </summary>
	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, Signature);

		BinaryWriteHelper.MSWriteVInt32(writer, (int) State);
		BinaryWriteHelper.MSWriteNullableBinaryString(writer, SessionID);
		BinaryWriteHelper.MSWriteSafeShortString(writer, UserName);
		BinaryWriteHelper.MSWriteString(writer, OpenIDError);
	}

	public static SessionStateRecord Deserialize(BinaryReader reader)
	{
		SessionStateRecord instance = new SessionStateRecord();
		// Checks the signature before any field is read.
		BinaryStreamHelper.RequireSignature(reader, Signature);

		// The int is cast to OpenIdLoginState without a range check, so a number with no named
		// member still comes back as an enum value.
		instance.State = (OpenIdLoginState) BinaryReadHelper.MSReadVInt32(reader);
		instance.SessionID = BinaryReadHelper.MSReadNullableBinaryString(reader, int.MaxValue);
		instance.UserName = BinaryReadHelper.MSReadSafeShortString(reader);
		instance.OpenIDError = BinaryReadHelper.MSReadString(reader);

		return instance;
	}
}

internal sealed class MfaLoginResult
{
	private const string Signature = "CLRE2";

	public MSBinaryString? SessionID { get; private set; }

	public string UserName { get; private set; }

	public Exception LoginException { get; private set; }

	public bool MfaCodeRequired { get; private set; }

	public string MFASecret { get; private set; }

	/// <summary>
	/// Looks only at SessionID, so a result holding both a session ID and an exception reports
	/// success here.
	/// </summary>
	public bool LoginSucceeded
	{
		get { return SessionID.HasValue; }
	}

	public static MfaLoginResult Succeeded(MSBinaryString sessionID, string userName, bool mfaCodeRequired, string mfaSecret)
	{
		return new MfaLoginResult { SessionID = sessionID, UserName = userName, MfaCodeRequired = mfaCodeRequired, MFASecret = mfaSecret };
	}

	public static MfaLoginResult Failed(Exception exception)
	{
		return new MfaLoginResult { LoginException = exception };
	}

	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, Signature);

		// Requires a session ID and no exception, which is stricter than LoginSucceeded. A result
		// holding both is therefore written as a failure, and after a round trip it carries only
		// the exception.
		bool success = this.SessionID.HasValue && (this.LoginException == null);
		writer.Write(success);

		if (success)
		{
			BinaryWriteHelper.MSWriteString(writer, this.UserName);
			// SessionID.Value is safe to read here because success already checked HasValue.
			BinaryWriteHelper.MSWriteBinaryString(writer, this.SessionID.Value);
			writer.Write(this.MfaCodeRequired);
			BinaryWriteHelper.MSWriteString(writer, this.MFASecret);
		}
		else
		{
			bool hasException = (this.LoginException != null);
			writer.Write(hasException);

			// With Failed(null), only a false flag follows, and the result reads back with neither
			// a session ID nor an exception.
			if (hasException)
			{
				ServerException.Serialize(writer, this.LoginException);
			}
		}
	}

	public static MfaLoginResult Deserialize(BinaryReader reader)
	{
		MfaLoginResult instance = new MfaLoginResult();
		BinaryStreamHelper.RequireSignature(reader, Signature);

		bool success = reader.ReadBoolean();
		if (success)
		{
			instance.UserName = BinaryReadHelper.MSReadString(reader);
			// Only the success branch sets SessionID, so LoginSucceeded on the deserialized
			// instance matches the flag that was written.
			instance.SessionID = BinaryReadHelper.MSReadBinaryString(reader, int.MaxValue);
			instance.MfaCodeRequired = reader.ReadBoolean();
			instance.MFASecret = BinaryReadHelper.MSReadString(reader);
		}
		else
		{
			bool hasException = reader.ReadBoolean();
			if (hasException)
			{
				instance.LoginException = RalviRio.Common.Interfaces.ServerException.Deserialize(reader);
			}
		}

		return instance;
	}
}

/// <summary>
/// Client details. The binary layout is six strings, then SessionContext as a variable-length int,
/// then the redirect URL.
/// </summary>
internal sealed class ClientInfo
{
	private const string Signature = "ASCQ1";

	/// <summary>
	/// Required.Always makes Newtonsoft reject JSON in which this property is missing or null. The
	/// same holds for the five string properties after it, but not for SessionContext or
	/// WebAppRedirectUrl.
	/// </summary>
	[Newtonsoft.Json.JsonProperty(Required = Required.Always)]
	public string ClientVersion { get; set; }

	[Newtonsoft.Json.JsonProperty(Required = Required.Always)]
	public string Username { get; set; }

	[Newtonsoft.Json.JsonProperty(Required = Required.Always)]
	public string ClientCulture { get; set; }

	[Newtonsoft.Json.JsonProperty(Required = Required.Always)]
	public string ClientUICulture { get; set; }

	[Newtonsoft.Json.JsonProperty(Required = Required.Always)]
	public string UserAgent { get; set; }

	[Newtonsoft.Json.JsonProperty(Required = Required.Always)]
	public string MachineName { get; set; }

	[Newtonsoft.Json.JsonConverter(typeof(DateIntervalJsonConverter))]
	public ClientType SessionContext { get; set; }

	public string WebAppRedirectUrl { get; set; }

	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, Signature);

		BinaryWriteHelper.MSWriteSafeShortString(writer, ClientVersion);
		BinaryWriteHelper.MSWriteSafeShortString(writer, Username);
		BinaryWriteHelper.MSWriteSafeShortString(writer, ClientCulture);
		BinaryWriteHelper.MSWriteSafeShortString(writer, ClientUICulture);
		BinaryWriteHelper.MSWriteSafeShortString(writer, UserAgent);
		BinaryWriteHelper.MSWriteSafeShortString(writer, MachineName);

		// The enum is written as its int value, and Deserialize casts it back without validation.
		BinaryWriteHelper.MSWriteVInt32(writer, (int) SessionContext);
		BinaryWriteHelper.MSWriteSafeShortString(writer, WebAppRedirectUrl);
	}

	public static ClientInfo Deserialize(BinaryReader reader)
	{
		ClientInfo instance = new ClientInfo();
		BinaryStreamHelper.RequireSignature(reader, Signature);

		instance.ClientVersion = BinaryReadHelper.MSReadSafeShortString(reader);
		instance.Username = BinaryReadHelper.MSReadSafeShortString(reader);
		instance.ClientCulture = BinaryReadHelper.MSReadSafeShortString(reader);
		instance.ClientUICulture = BinaryReadHelper.MSReadSafeShortString(reader);
		instance.UserAgent = BinaryReadHelper.MSReadSafeShortString(reader);
		instance.MachineName = BinaryReadHelper.MSReadSafeShortString(reader);
		instance.SessionContext = (ClientType) BinaryReadHelper.MSReadVInt32(reader);
		instance.WebAppRedirectUrl = BinaryReadHelper.MSReadSafeShortString(reader);

		return instance;
	}
}

/// <summary>
/// Pairs an authentication session ID with a password. The ID is a non-nullable struct, so it is
/// always written.
/// </summary>
internal sealed class PasswordAuthRequest
{
	private const string Signature = "ASAQ1";

	public MSBinaryString AuthenticationSessionId { get; set; }

	public string Password { get; set; }


	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, Signature);

		BinaryWriteHelper.MSWriteBinaryString(writer, AuthenticationSessionId);
		BinaryWriteHelper.MSWriteSafeShortString(writer, Password);
	}

	public static PasswordAuthRequest Deserialize(BinaryReader reader)
	{
		PasswordAuthRequest instance = new PasswordAuthRequest();
		BinaryStreamHelper.RequireSignature(reader, Signature);

		instance.AuthenticationSessionId = BinaryReadHelper.MSReadBinaryString(reader, int.MaxValue);
		instance.Password = BinaryReadHelper.MSReadSafeShortString(reader);

		return instance;
	}
}

/// <summary>
/// Simple login result. Unlike MfaLoginResult, it carries no MFA fields.
/// </summary>
internal sealed class LoginResult
{
	private const string Signature = "ASAR1";

	public MSBinaryString? SessionID { get; private set; }

	public string UserName { get; private set; }

	public Exception LoginException { get; private set; }


	public bool LoginSucceeded
	{
		// Succeeds only with a session ID and no exception, so Serialize can use this property
		// directly as its success flag.
		get { return (SessionID != null) && (LoginException == null); }
	}

	public static LoginResult Succeeded(MSBinaryString sessionID, string userName)
	{
		return new LoginResult { SessionID = sessionID, UserName = userName };
	}

	public static LoginResult Failed(Exception exception)
	{
		return new LoginResult { LoginException = exception };
	}

	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, Signature);

		bool success = this.LoginSucceeded;
		writer.Write(success);

		if (success)
		{
			BinaryWriteHelper.MSWriteString(writer, this.UserName);
			// Reading .Value cannot fail here, because success implies SessionID is not null.
			BinaryWriteHelper.MSWriteBinaryString(writer, this.SessionID.Value);
		}
		else
		{
			bool hasException = (this.LoginException != null);
			writer.Write(hasException);

			if (hasException)
			{
				ServerException.Serialize(writer, this.LoginException);
			}
		}
	}

	public static LoginResult Deserialize(BinaryReader reader)
	{
		LoginResult instance = new LoginResult();
		BinaryStreamHelper.RequireSignature(reader, Signature);

		bool success = reader.ReadBoolean();
		if (success)
		{
			instance.UserName = BinaryReadHelper.MSReadString(reader);
			instance.SessionID = BinaryReadHelper.MSReadBinaryString(reader, int.MaxValue);
		}
		else
		{
			bool hasException = reader.ReadBoolean();
			if (hasException)
			{
				instance.LoginException = RalviRio.Common.Interfaces.ServerException.Deserialize(reader);
			}
		}

		return instance;
	}
}

/// <summary>
/// Outcome of starting authentication, either for an internal user or as an OpenID Connect session
/// waiting on a redirect. Username has a private setter, so outside this class it is set only
/// through the factories and Deserialize.
/// </summary>
internal sealed class AuthenticationSession
{
	private const string Signature = "ASCR1";

	[Newtonsoft.Json.JsonConverter(typeof(DateIntervalJsonConverter))]
	public AuthenticationSource AuthenticationType { get; set; }

	public SessionContextToken OpenIDState { get; set; }

	public DateTime? ValidUntil { get; set; }

	public string Username { get; private set; }

	public string OpenIDRedirectUrl { get; set; }

	public Exception LoginException { get; set; }

	/// <summary>
	/// True only for OpenID Connect with a state token. Internal sessions and failures both report
	/// false.
	/// </summary>
	public bool SessionCreated
	{
		get { return ((AuthenticationType == AuthenticationSource.OpenIDConnect) && (OpenIDState != null)); }
	}

	/// <summary>
	/// Sets no ValidUntil, state or redirect URL, so Serialize writes this session through the
	/// not-created branch with a false exception flag.
	/// </summary>
	public static AuthenticationSession CreatedForInternalUser(string username)
	{
		return new AuthenticationSession
		{
			AuthenticationType = AuthenticationSource.Internal,
			Username = username,
		};
	}

	public static AuthenticationSession CreatedForOpenIDConnect(SessionContextToken openIDState, DateTime validUntil, string username, string redirectUrl)
	{
		return new AuthenticationSession
		{
			AuthenticationType = AuthenticationSource.OpenIDConnect,
			OpenIDState = openIDState,
			ValidUntil = validUntil,
			Username = username,
			OpenIDRedirectUrl = redirectUrl,
		};
	}

	/// <summary>
	/// Leaves AuthenticationType at the enum's default value and Username null. Both are still
	/// written before the flag.
	/// </summary>
	public static AuthenticationSession Failed(Exception exception)
	{
		return new AuthenticationSession { LoginException = exception };
	}

	public void Serialize(BinaryWriter writer)
	{
		BinaryStreamHelper.WriteSignature(writer, Signature);

		// The type and user name are written for every outcome, ahead of the branch flag.
		BinaryWriteHelper.MSWriteVInt32(writer, (int) this.AuthenticationType);

		BinaryWriteHelper.MSWriteSafeShortString(writer, this.Username);

		bool sessionCreated = this.SessionCreated;
		writer.Write(sessionCreated);

		if (sessionCreated)
		{
			// ValidUntil.Value throws InvalidOperationException if ValidUntil is null. The OpenID
			// factory always sets it, but setting the public properties directly may leave it
			// unset.
			BinaryWriteHelper.MSWriteDateTimeUtc(writer, this.ValidUntil.Value);
			BinaryWriteHelper.MSWriteSafeShortString(writer, this.OpenIDRedirectUrl);

			// Inside this branch SessionCreated has already guaranteed a non-null state, so this
			// flag is always true. Deserialize still reads it, and the layout must keep it.
			writer.Write(this.OpenIDState != null);
			if (this.OpenIDState != null)
			{
				this.OpenIDState.Serialize(writer);
			}
		}
		else
		{
			bool hasException = (this.LoginException != null);
			writer.Write(hasException);

			if (hasException)
			{
				ServerException.Serialize(writer, this.LoginException);
			}
		}
	}

	public static AuthenticationSession Deserialize(BinaryReader reader)
	{
		AuthenticationSession instance = new AuthenticationSession();
		BinaryStreamHelper.RequireSignature(reader, Signature);

		instance.AuthenticationType = (AuthenticationSource) BinaryReadHelper.MSReadVInt32(reader);

		instance.Username = BinaryReadHelper.MSReadSafeShortString(reader);

		// Mirrors the writer's branch. For an internal user, ValidUntil stays null and the
		// redirect URL and state are left unset.
		bool sessionCreated = reader.ReadBoolean();
		if (sessionCreated)
		{
			instance.ValidUntil = BinaryReadHelper.MSReadDateTimeUtc(reader);
			instance.OpenIDRedirectUrl = BinaryReadHelper.MSReadSafeShortString(reader);

			// Reading this flag keeps the stream aligned even though the writer only emits true
			// here.
			bool hasOpenIDState = reader.ReadBoolean();
			if (hasOpenIDState)
			{
				instance.OpenIDState = SessionContextToken.Deserialize(reader);
			}
		}
		else
		{
			bool hasException = reader.ReadBoolean();
			if (hasException)
			{
				instance.LoginException = RalviRio.Common.Interfaces.ServerException.Deserialize(reader);
			}
		}

		return instance;
	}
}
