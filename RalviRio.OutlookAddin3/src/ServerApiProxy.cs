/*
 * Turns every IAdminApi member into one synchronous request and reply exchange through a single
 * dispatcher delegate. That delegate is the only state the proxy holds, and it is fixed at
 * construction. The same encodings recur in all members: a Boolean presence flag before each
 * nullable object or Nullable<T> value, an Int32 count before each array with -1 standing for
 * null, enums as their Int32 value, Guids as 16 raw bytes with no length prefix, and strings,
 * dates and binary strings through the shared helper classes. Each reply is read the same way: an
 * error flag that becomes a thrown ServerException, then the return value, then any ref or out
 * values in declared order. Nothing is kept between calls beyond the delegate.
 */
using System;
using System.Runtime.CompilerServices;
using RalviRio.Common.Interfaces;

/// <summary>
/// Client proxy for IAdminApi. Each member writes its arguments to an in-memory request stream in a
/// fixed order and passes it, with the method name, to the dispatcher. It then reads the reply in a
/// fixed order. The field order on each side is the wire contract with the server. Reordering,
/// adding or removing a write or read here breaks the exchange unless the server changes the same
/// way.
/// </summary>
internal sealed class ServerApiProxy : IAdminApi
{
	/// <summary>
	/// Called once per API call with the method name and the filled request stream. The returned
	/// stream is disposed by the proxy after the reply is read. The request stream is disposed when
	/// the call returns, so the dispatcher must finish with it before returning.
	/// </summary>
	public delegate System.IO.Stream RequestDispatcher(string method, System.IO.Stream requestStream);
	/// <summary>
	/// Assigned only in the constructor and read by every interface member. No other code in this
	/// class writes it, so after construction every call goes to the same delegate for the life of
	/// the proxy.
	/// </summary>
	private RequestDispatcher _dispatch;

	/// <summary>
	/// Only stores the delegate and does not call it. No request is sent until a member is invoked,
	/// so building a proxy has no effect on the server side.
	/// </summary>
	public ServerApiProxy(RequestDispatcher dispatch)
	{
		// The dispatcher is required. Every member calls it without a null check.
		if (dispatch == null) throw new ArgumentNullException("dispatch");
		_dispatch = dispatch;
	}

	/// <summary>
	/// Reply layout: error flag, then an Int32 count. A count of -1 means a null array. Each
	/// element has its own presence flag, and a false flag leaves default(SessionState) in that
	/// slot.
	/// </summary>
	SessionState[] IAdminApi.ActiveSessionList()
	{
		// Each call creates a fresh request stream, so no buffer is shared between calls. The
		// using block also disposes the stream if writing an argument throws before the dispatcher
		// is reached.
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			// No arguments are written, but the writer is still created. The empty request stream
			// is what gets dispatched.
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			// The method name is passed as a string literal, not derived from the interface
			// member. Renaming a member here leaves the dispatch key unchanged, and changing the
			// literal without the server breaks only that one call.
			using (System.IO.Stream responseStream = _dispatch("ActiveSessionList", requestStream))
			{
				// The reader is not disposed on its own. The enclosing using disposes the response
				// stream it wraps once the result has been built.
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				// Every reply starts with a Boolean error flag. When it is true, the rest of the
				// stream is a serialized ServerException and is rethrown here, so no result field
				// is read.
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				SessionState[] result;
				// Reads the count as a signed Int32. Only -1 is treated as null. Any other
				// negative value makes the array allocation throw.
				int num = response.ReadInt32();
				// A reply of count 2, then a 1 byte plus a SessionState body, then a 0 byte,
				// yields a two-slot array whose second slot holds default(SessionState).
				if (num != -1)
				{
					// A count of 0 allocates a zero-length array, which is returned as a non-null
					// empty result, unlike the null produced by -1.
					result = new SessionState[num];
					// Elements are read strictly in index order, each flag before its body. A body
					// that consumes too few or too many bytes shifts every later element.
					for (int i = 0; i < num; i++)
					{
						if (response.ReadBoolean()) { result[i] = SessionState.Deserialize(response); }
						else { result[i] = default(SessionState); }
					}
				}
				else { result = null; }

				return result;
			}
		}
	}

	/// <summary>
	/// Arguments go as a 16-byte Guid, a string, then a presence flag. The PropertyBag body follows
	/// the flag only when args is non-null. The reply is a single string.
	/// </summary>
	string IAdminApi.ApiInvoke(System.Guid terminalID, string methodName, PropertyBag args)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// Guid.ToByteArray always yields 16 bytes. The server side must read exactly 16 to
			// stay aligned.
			request.Write(terminalID.ToByteArray());
			// The Guid bytes and this string have nothing between them. With args null the whole
			// request is 16 bytes, the methodName string, and a single 0 byte.
			BinaryStreamHelper.WriteString(request, methodName);
			// A leading Boolean marks a nullable object. True means its serialized body follows,
			// and false means nothing follows.
			if (args != null) { request.Write(true); args.Serialize(request); }
			else { request.Write(false); }

			// The dispatch key is the fixed name of this proxy method. The caller's methodName
			// argument travels only inside the request body, so the dispatcher never routes on it.
			using (System.IO.Stream responseStream = _dispatch("ApiInvoke", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				// No presence flag comes before the result string. Any distinction between null
				// and empty depends on how BinaryStreamHelper encodes strings.
				string result = BinaryStreamHelper.ReadString(response);

				return result;
			}
		}
	}

	/// <summary>
	/// Nothing is written to the request. The reply is the error flag followed by one string read
	/// with BinaryStreamHelper.
	/// </summary>
	string IAdminApi.ApiHelp()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("ApiHelp", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				string result = BinaryStreamHelper.ReadString(response);

				return result;
			}
		}
	}

	/// <summary>
	/// Each string array is sent as an Int32 length followed by that many strings, or as -1 alone
	/// for null. The props and values arrays are encoded independently, so their lengths are not
	/// checked against each other here.
	/// </summary>
	void IAdminApi.AuditProfileRun(bool success, char type, string[] props, string[] values)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// success goes first as one byte, 0 or 1, ahead of the type char, so the server must
			// read the Boolean before the char.
			request.Write(success);
			// BinaryWriter.Write(char) emits the char in the writer's encoding, UTF-8 by default,
			// so it takes 1 to 3 bytes rather than a fixed 2.
			request.Write(type);
			if (props != null)
			{
				// The length is written before the items. An empty array sends 0 with no items,
				// which stays distinct from null (-1).
				request.Write(props.Length);
				// Each entry goes through BinaryStreamHelper.WriteString. For example, props
				// {"a","b"} writes Int32 2 and then the two strings back to back, with no
				// separator beyond what the helper adds.
				for (int i = 0; i < props.Length; i++) BinaryStreamHelper.WriteString(request, props[i]);
			}
			else { request.Write(-1); }
			if (values != null)
			{
				// values uses the same length-then-items form and is written after props. The two
				// arrays must be read back in this order because neither carries a name or tag.
				request.Write(values.Length);
				for (int i = 0; i < values.Length; i++) BinaryStreamHelper.WriteString(request, values[i]);
			}
			else { request.Write(-1); }

			using (System.IO.Stream responseStream = _dispatch("AuditProfileRun", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				// Void call: only the error flag is read, and nothing else is expected after it.
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// The range runs from fromTimestampIncluding up to but not including toTimestampExcluding. The
	/// nullable filterSuccess is sent as a presence flag plus a value. The reply is the event array
	/// followed by one Boolean.
	/// </summary>
	AuditEvent[] IAdminApi.AuditLogReadEvents(System.Guid terminalID, System.DateTime fromTimestampIncluding, System.DateTime toTimestampExcluding, string filterEventType, string filterUserName, System.Nullable<bool> filterSuccess, int maxResults, out bool resultContainsAllResults)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// The request layout is 16 Guid bytes, the two timestamps, the two filter strings, the
			// optional success filter (1 or 2 bytes), and finally maxResults as 4 bytes.
			request.Write(terminalID.ToByteArray());
			// Both timestamps go through the UTC helper, so callers should pass times meant as
			// UTC.
			BinaryWriteHelper.MSWriteDateTimeUtc(request, fromTimestampIncluding);
			BinaryWriteHelper.MSWriteDateTimeUtc(request, toTimestampExcluding);
			BinaryStreamHelper.WriteString(request, filterEventType);
			BinaryStreamHelper.WriteString(request, filterUserName);
			// The presence flag lets "no filter" differ from an explicit false filter.
			if (filterSuccess.HasValue) { request.Write(true); request.Write(filterSuccess.Value); }
			else { request.Write(false); }
			// maxResults is sent as given with no range check. Zero or a negative value reaches
			// the server unchanged.
			request.Write(maxResults);

			using (System.IO.Stream responseStream = _dispatch("AuditLogReadEvents", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				AuditEvent[] result;
				// The same count-then-flagged-element layout as ActiveSessionList, here holding
				// AuditEvent bodies.
				int num = response.ReadInt32();
				if (num != -1)
				{
					result = new AuditEvent[num];
					for (int i = 0; i < num; i++)
					{
						if (response.ReadBoolean()) { result[i] = AuditEvent.Deserialize(response); }
						else { result[i] = default(AuditEvent); }
					}
				}
				else { result = null; }
				// This Boolean comes after the whole array has been read. It is read even when the
				// count was -1, so the reader must consume exactly the array bytes before it.
				resultContainsAllResults = response.ReadBoolean();

				// resultContainsAllResults is assigned on every path that reaches the return. On a
				// ServerException the method leaves through the throw, and the out value is never
				// set.
				return result;
			}
		}
	}

	/// <summary>
	/// Sends only the event type as 4 bytes and reads back one Boolean after the error flag.
	/// </summary>
	bool IAdminApi.AuditEnabled(RalviRio.Common.Types.AuditEventType eventType)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// The enum is sent as its Int32 value. Renumbering AuditEventType changes what the
			// server receives.
			request.Write((int)eventType);

			using (System.IO.Stream responseStream = _dispatch("AuditEnabled", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				// BinaryReader.ReadBoolean treats any nonzero byte as true, so a server byte of 2
				// also gives true here.
				bool result = response.ReadBoolean();

				return result;
			}
		}
	}

	/// <summary>
	/// Returns a stream the caller now owns, or null when the reply's presence flag is false.
	/// </summary>
	RalviRio.Core.MSMemoryStream IAdminApi.AuditLogGetExportDataForDate(System.Guid terminalID, System.DateTime date)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// The request is the 16 Guid bytes followed by the date through the UTC helper, with
			// no other fields.
			request.Write(terminalID.ToByteArray());
			BinaryWriteHelper.MSWriteDateTimeUtc(request, date);

			using (System.IO.Stream responseStream = _dispatch("AuditLogGetExportDataForDate", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				RalviRio.Core.MSMemoryStream result;
				// Deserializes the stream contents from the reply before the response stream is
				// disposed, so the result stays valid after the call returns.
				if (response.ReadBoolean()) { result = RalviRio.Core.MSMemoryStream.Deserialize(response); }
				else { result = null; }

				return result;
			}
		}
	}

	/// <summary>
	/// A void call whose request is the Guid, the UTC date and then the reason string. The reply
	/// carries only the error flag, so success is known only because no exception is thrown.
	/// </summary>
	void IAdminApi.AuditLogDeleteLogFilesForDate(System.Guid terminalID, System.DateTime date, string reason)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());
			BinaryWriteHelper.MSWriteDateTimeUtc(request, date);
			BinaryStreamHelper.WriteString(request, reason);

			using (System.IO.Stream responseStream = _dispatch("AuditLogDeleteLogFilesForDate", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// progress is written as a raw Int32 with no bounds check, so values outside 0 to 100 reach
	/// the server as given.
	/// </summary>
	void IAdminApi.AuditLogSetPercentProgress(System.Guid terminalID, int progress)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());
			request.Write(progress);

			using (System.IO.Stream responseStream = _dispatch("AuditLogSetPercentProgress", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Reply is a single UTC DateTime read by the matching helper, with no presence flag, so the
	/// server always sends a value here.
	/// </summary>
	System.DateTime IAdminApi.AuditLogGetOldestLogFileDate()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("AuditLogGetOldestLogFileDate", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				// Read with MSReadDateTimeUtc, the counterpart of the MSWriteDateTimeUtc calls
				// used for dates in requests, so both directions share one date encoding.
				System.DateTime result = BinaryReadHelper.MSReadDateTimeUtc(response);

				return result;
			}
		}
	}

	/// <summary>
	/// The caller supplies the reference date rather than the server computing it. A false presence
	/// flag yields default(ServerStatus).
	/// </summary>
	ServerStatus IAdminApi.DashboardGetInfo(System.DateTime sevenDaysAgoDateUtc)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// The date is sent exactly as received. Nothing here checks that it lies at any
			// particular distance from the current time.
			BinaryWriteHelper.MSWriteDateTimeUtc(request, sevenDaysAgoDateUtc);

			using (System.IO.Stream responseStream = _dispatch("DashboardGetInfo", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				ServerStatus result;
				// For reference types, default(T) is null, so a false flag means a null result.
				if (response.ReadBoolean()) { result = ServerStatus.Deserialize(response); }
				else { result = default(ServerStatus); }

				return result;
			}
		}
	}

	/// <summary>
	/// Same array layout as ActiveSessionList: a -1 count means null, and each element carries its
	/// own presence flag.
	/// </summary>
	UserGroupSummary[] IAdminApi.DirectoryGetGroups()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("DirectoryGetGroups", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				UserGroupSummary[] result;
				// A reply count of 0 gives an empty array while -1 gives null, so a caller can see
				// two different "no groups" results.
				int num = response.ReadInt32();
				if (num != -1)
				{
					result = new UserGroupSummary[num];
					for (int i = 0; i < num; i++)
					{
						if (response.ReadBoolean()) { result[i] = UserGroupSummary.Deserialize(response); }
						else { result[i] = default(UserGroupSummary); }
					}
				}
				else { result = null; }

				return result;
			}
		}
	}

	/// <summary>
	/// dryRun is sent as a single Boolean. The reply is a nullable array of nullable UserInfo2
	/// entries.
	/// </summary>
	UserInfo2[] IAdminApi.DirectorySync(bool dryRun)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// dryRun is the whole request: a single byte, 1 for true and 0 for false.
			request.Write(dryRun);

			using (System.IO.Stream responseStream = _dispatch("DirectorySync", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				UserInfo2[] result;
				int num = response.ReadInt32();
				if (num != -1)
				{
					result = new UserInfo2[num];
					for (int i = 0; i < num; i++)
					{
						if (response.ReadBoolean()) { result[i] = UserInfo2.Deserialize(response); }
						else { result[i] = default(UserInfo2); }
					}
				}
				else { result = null; }

				return result;
			}
		}
	}

	/// <summary>
	/// Both strings go in the request as written by BinaryStreamHelper. The reply is a single
	/// Boolean after the error flag.
	/// </summary>
	bool IAdminApi.DirectoryTestAuthentication(string userName, string password)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// userName is written before password. Swapping the two writes would put each value in
			// the other's slot, and nothing on this side would notice.
			BinaryStreamHelper.WriteString(request, userName);
			BinaryStreamHelper.WriteString(request, password);

			using (System.IO.Stream responseStream = _dispatch("DirectoryTestAuthentication", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				// The authentication outcome is this Boolean. A ServerException is a separate
				// path, thrown before this read.
				bool result = response.ReadBoolean();

				return result;
			}
		}
	}

	/// <summary>
	/// Sends one string and returns the challenge read after a presence flag, or
	/// default(AuthenticationChallenge) when that flag is 0.
	/// </summary>
	AuthenticationChallenge IAdminApi.DirectoryInitOpenIDAuthenticationTest(string userName)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, userName);

			using (System.IO.Stream responseStream = _dispatch("DirectoryInitOpenIDAuthenticationTest", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				AuthenticationChallenge result;
				if (response.ReadBoolean()) { result = AuthenticationChallenge.Deserialize(response); }
				else { result = default(AuthenticationChallenge); }

				return result;
			}
		}
	}

	/// <summary>
	/// Field order is serverName, ssl, userName, password. The LDAP variant below uses a different
	/// order with an extra protocol string, so the two must not be swapped.
	/// </summary>
	Folder IAdminApi.DirectoryGetADBaseDNBrowseTree(string serverName, bool ssl, string userName, string password)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, serverName);
			// ssl sits between two strings as a single byte. Moving it would misalign every field
			// after it.
			request.Write(ssl);
			BinaryStreamHelper.WriteString(request, userName);
			BinaryStreamHelper.WriteString(request, password);

			using (System.IO.Stream responseStream = _dispatch("DirectoryGetADBaseDNBrowseTree", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				Folder result;
				// The Folder body is read only when the flag byte is nonzero. Otherwise nothing
				// more is consumed and the default value is returned.
				if (response.ReadBoolean()) { result = Folder.Deserialize(response); }
				else { result = default(Folder); }

				return result;
			}
		}
	}

	/// <summary>
	/// Field order is serverName, protocol, ignoreSslPolicyErrors, userName, password.
	/// </summary>
	Folder IAdminApi.DirectoryGetLdapBaseDNBrowseTree(string serverName, string protocol, bool ignoreSslPolicyErrors, string userName, string password)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, serverName);
			BinaryStreamHelper.WriteString(request, protocol);
			// Here the Boolean is the third field, after two strings. The AD variant puts its
			// Boolean second, after only serverName.
			request.Write(ignoreSslPolicyErrors);
			BinaryStreamHelper.WriteString(request, userName);
			BinaryStreamHelper.WriteString(request, password);

			using (System.IO.Stream responseStream = _dispatch("DirectoryGetLdapBaseDNBrowseTree", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				Folder result;
				if (response.ReadBoolean()) { result = Folder.Deserialize(response); }
				else { result = default(Folder); }

				return result;
			}
		}
	}

	/// <summary>
	/// Empty request. The Boolean is read right after the error flag with no presence flag, so a
	/// value is always expected.
	/// </summary>
	bool IAdminApi.UseOpenIDConnect()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("UseOpenIDConnect", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				bool result = response.ReadBoolean();

				return result;
			}
		}
	}

	/// <summary>
	/// Sends one Boolean. The reply carries only the error flag.
	/// </summary>
	void IAdminApi.StoreFreeze(bool isLongRunning)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// The single byte is the whole request, so the server tells freeze requests apart only
			// by this flag's value.
			request.Write(isLongRunning);

			using (System.IO.Stream responseStream = _dispatch("StoreFreeze", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Empty request and an error-flag-only reply. Any failure the server reports arrives as a
	/// thrown ServerException.
	/// </summary>
	void IAdminApi.StoreThaw()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("StoreThaw", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// The layout is 16 Guid bytes, the target directory string, then excludeIndex as one byte.
	/// </summary>
	void IAdminApi.StoreBackup(System.Guid terminalID, string targetDirectory, bool excludeIndex)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());
			BinaryStreamHelper.WriteString(request, targetDirectory);
			request.Write(excludeIndex);

			using (System.IO.Stream responseStream = _dispatch("StoreBackup", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Two path strings follow the Guid, source first and target second. Only their position tells
	/// them apart.
	/// </summary>
	void IAdminApi.StoreBackupHome(System.Guid terminalID, string sourceDirectory, string targetDirectory)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());
			BinaryStreamHelper.WriteString(request, sourceDirectory);
			BinaryStreamHelper.WriteString(request, targetDirectory);

			using (System.IO.Stream responseStream = _dispatch("StoreBackupHome", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// The request is exactly the 16 Guid bytes.
	/// </summary>
	void IAdminApi.StoreRenewMasterKey(System.Guid terminalID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());

			using (System.IO.Stream responseStream = _dispatch("StoreRenewMasterKey", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Old password first, then new, both through BinaryStreamHelper. The proxy does no comparison
	/// or policy check of its own.
	/// </summary>
	void IAdminApi.StoreChangeMasterKeyPassword(string oldPassword, string newPassword)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, oldPassword);
			BinaryStreamHelper.WriteString(request, newPassword);

			using (System.IO.Stream responseStream = _dispatch("StoreChangeMasterKeyPassword", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// No arguments. Returns the single Boolean that follows the error flag.
	/// </summary>
	bool IAdminApi.StoreMasterKeyIsPasswordProtected()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("StoreMasterKeyIsPasswordProtected", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				bool result = response.ReadBoolean();

				return result;
			}
		}
	}

	/// <summary>
	/// The result is read without a presence flag, so the server must always send a
	/// PassphraseCredential body on success.
	/// </summary>
	PassphraseCredential IAdminApi.StoreGenerateRecoveryKey(bool storePassphrase)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// storePassphrase is the only request field, one byte.
			request.Write(storePassphrase);

			using (System.IO.Stream responseStream = _dispatch("StoreGenerateRecoveryKey", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				// Unlike most object results in this class, there is no Boolean flag before this
				// body.
				PassphraseCredential result = PassphraseCredential.Deserialize(response);

				return result;
			}
		}
	}

	/// <summary>
	/// Empty request with one Boolean in the reply, read without a presence flag.
	/// </summary>
	bool IAdminApi.StoreCanRunArchiveProfiles()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("StoreCanRunArchiveProfiles", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				bool result = response.ReadBoolean();

				return result;
			}
		}
	}

	/// <summary>
	/// The request is gid as a 4-byte Int32, then the passphrase string. The reply is one Boolean
	/// after the error flag.
	/// </summary>
	bool IAdminApi.FileGroupEnsureKeyFileIsCurrent(int gid, string passphrase)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(gid);
			BinaryStreamHelper.WriteString(request, passphrase);

			using (System.IO.Stream responseStream = _dispatch("FileGroupEnsureKeyFileIsCurrent", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				bool result = response.ReadBoolean();

				return result;
			}
		}
	}

	/// <summary>
	/// As with StoreGenerateRecoveryKey, the PassphraseReference body is read directly with no
	/// presence flag.
	/// </summary>
	PassphraseReference IAdminApi.FileGroupGetPassphraseDescription(int gid)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// The only request field is gid as a 4-byte little-endian Int32, the byte order
			// BinaryWriter always uses.
			request.Write(gid);

			using (System.IO.Stream responseStream = _dispatch("FileGroupGetPassphraseDescription", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				PassphraseReference result = PassphraseReference.Deserialize(response);

				return result;
			}
		}
	}

	/// <summary>
	/// Field order is name, flagged properties, then requestedState as Int32. The reply is an Int32
	/// read with no flag.
	/// </summary>
	int IAdminApi.FileGroupAttach(string name, FileGroupProperties properties, FileGroupState requestedState)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, name);
			// properties uses the common flag-then-body form. A null properties writes only a 0
			// byte before requestedState.
			if (properties != null) { request.Write(true); properties.Serialize(request); }
			else { request.Write(false); }
			// The FileGroupState enum goes as its Int32 value.
			request.Write((int)requestedState);

			using (System.IO.Stream responseStream = _dispatch("FileGroupAttach", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				// The Int32 result is read bare, so on success the server always writes four bytes
				// here.
				int result = response.ReadInt32();

				return result;
			}
		}
	}

	/// <summary>
	/// Sends properties and reads back a FileGroupProperties that may be null. The argument object
	/// is not updated in place.
	/// </summary>
	FileGroupProperties IAdminApi.FileGroupMaybeFixStandardStore(FileGroupProperties properties)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			if (properties != null) { request.Write(true); properties.Serialize(request); }
			else { request.Write(false); }

			using (System.IO.Stream responseStream = _dispatch("FileGroupMaybeFixStandardStore", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				FileGroupProperties result;
				if (response.ReadBoolean()) { result = FileGroupProperties.Deserialize(response); }
				else { result = default(FileGroupProperties); }

				return result;
			}
		}
	}

	/// <summary>
	/// The request is the Guid then gid, 16 + 4 = 20 bytes.
	/// </summary>
	void IAdminApi.FileGroupCompact(System.Guid terminalID, int gid)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());
			request.Write(gid);

			using (System.IO.Stream responseStream = _dispatch("FileGroupCompact", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// A null properties sends a single 0 byte and nothing else, so the request is then one byte
	/// long.
	/// </summary>
	void IAdminApi.FileGroupCreate(FileGroupProperties properties)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			if (properties != null) { request.Write(true); properties.Serialize(request); }
			else { request.Write(false); }

			using (System.IO.Stream responseStream = _dispatch("FileGroupCreate", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// The request is the 4-byte gid only.
	/// </summary>
	void IAdminApi.FileGroupDetach(int gid)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(gid);

			using (System.IO.Stream responseStream = _dispatch("FileGroupDetach", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Same one-object request shape as FileGroupCreate. The reply holds only the error flag, so
	/// any problem the server reports arrives as a thrown ServerException.
	/// </summary>
	void IAdminApi.FileGroupConnectivityCheck(FileGroupProperties properties)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			if (properties != null) { request.Write(true); properties.Serialize(request); }
			else { request.Write(false); }

			using (System.IO.Stream responseStream = _dispatch("FileGroupConnectivityCheck", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Reply is a string array: -1 means null, and the elements are plain strings with no per-item
	/// presence flag.
	/// </summary>
	string[] IAdminApi.FileGroupListOfKnownDatabases(FileGroupProperties properties)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			if (properties != null) { request.Write(true); properties.Serialize(request); }
			else { request.Write(false); }

			using (System.IO.Stream responseStream = _dispatch("FileGroupListOfKnownDatabases", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				string[] result;
				// A count of 3 reads three strings back to back. Nothing marks the end of the
				// array, so the count must match the strings the server wrote.
				int num = response.ReadInt32();
				if (num != -1)
				{
					result = new string[num];
					// String elements have no presence flag. Any null handling is left to
					// BinaryStreamHelper.ReadString.
					for (int i = 0; i < num; i++) result[i] = BinaryStreamHelper.ReadString(response);
				}
				else { result = null; }

				return result;
			}
		}
	}

	/// <summary>
	/// includeSize is the whole request. The reply is a flagged FileGroupList, so the result is
	/// default(FileGroupList) when the flag is 0.
	/// </summary>
	FileGroupList IAdminApi.FileGroupList(bool includeSize)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(includeSize);

			using (System.IO.Stream responseStream = _dispatch("FileGroupList", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				FileGroupList result;
				if (response.ReadBoolean()) { result = FileGroupList.Deserialize(response); }
				else { result = default(FileGroupList); }

				return result;
			}
		}
	}

	/// <summary>
	/// gid then the enum value as Int32, 8 bytes in all.
	/// </summary>
	void IAdminApi.FileGroupSetRequestedState(int gid, FileGroupState value)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(gid);
			request.Write((int)value);

			using (System.IO.Stream responseStream = _dispatch("FileGroupSetRequestedState", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// gid as 4 bytes, then the new name string.
	/// </summary>
	void IAdminApi.FileGroupRename(int gid, string name)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(gid);
			BinaryStreamHelper.WriteString(request, name);

			using (System.IO.Stream responseStream = _dispatch("FileGroupRename", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// gid comes before the flagged properties. With properties null the request is 5 bytes: 4 for
	/// gid and 1 for the 0 flag.
	/// </summary>
	void IAdminApi.FileGroupSetProperties(int gid, FileGroupProperties properties)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(gid);
			if (properties != null) { request.Write(true); properties.Serialize(request); }
			else { request.Write(false); }

			using (System.IO.Stream responseStream = _dispatch("FileGroupSetProperties", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Empty request, error-flag-only reply.
	/// </summary>
	void IAdminApi.FileGroupSynchronize()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("FileGroupSynchronize", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Guid plus gid, 20 bytes, the same shape as FileGroupCompact. Only the dispatch name differs.
	/// </summary>
	void IAdminApi.FileGroupUpgrade(System.Guid terminalID, int gid)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());
			request.Write(gid);

			using (System.IO.Stream responseStream = _dispatch("FileGroupUpgrade", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// A null gid is sent as a false flag with no Int32 after it. That keeps "no gid" distinct from
	/// gid 0.
	/// </summary>
	void IAdminApi.FileGroupVerify(System.Guid terminalID, System.Nullable<int> gid, bool includeIndexes)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());
			// With gid 7 the request is 16 + 1 + 4 + 1 = 22 bytes. With gid null it is 16 + 1 + 1
			// = 18 bytes, because includeIndexes follows directly after the 0 flag.
			if (gid.HasValue) { request.Write(true); request.Write(gid.Value); }
			else { request.Write(false); }
			request.Write(includeIndexes);

			using (System.IO.Stream responseStream = _dispatch("FileGroupVerify", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Guid then includeIndexes, 17 bytes. Unlike FileGroupVerify there is no gid slot, not even a
	/// flag.
	/// </summary>
	void IAdminApi.FileGroupVerifyAll(System.Guid terminalID, bool includeIndexes)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());
			request.Write(includeIndexes);

			using (System.IO.Stream responseStream = _dispatch("FileGroupVerifyAll", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Guid, gid, then sourceGid: 16 + 4 + 4 = 24 bytes. Both ids are bare Int32 values, so swapped
	/// arguments at a call site cannot be detected here.
	/// </summary>
	void IAdminApi.FileGroupMerge(System.Guid terminalID, int gid, int sourceGid)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());
			request.Write(gid);
			request.Write(sourceGid);

			using (System.IO.Stream responseStream = _dispatch("FileGroupMerge", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// sourceGids is sent as length plus Int32 items, or -1 for null. Then come three optional
	/// values, each a flag plus a value. startMid is written as Int64.
	/// </summary>
	void IAdminApi.FileGroupTransfer(System.Guid terminalID, int[] sourceGids, System.Nullable<int> targetGid, System.Nullable<int> startGid, System.Nullable<long> startMid)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());
			if (sourceGids != null)
			{
				request.Write(sourceGids.Length);
				// sourceGids {4, 7} writes Int32 2, then 4, then 7, twelve bytes in all. An empty
				// array writes only the 4-byte 0.
				for (int i = 0; i < sourceGids.Length; i++) request.Write(sourceGids[i]);
			}
			else { request.Write(-1); }
			// Each optional Int32 costs 1 byte when absent and 5 bytes when present, so the three
			// optionals together take 3 to 19 bytes.
			if (targetGid.HasValue) { request.Write(true); request.Write(targetGid.Value); }
			else { request.Write(false); }
			if (startGid.HasValue) { request.Write(true); request.Write(startGid.Value); }
			else { request.Write(false); }
			// startMid is a long, so this writes 8 bytes after the flag.
			if (startMid.HasValue) { request.Write(true); request.Write(startMid.Value); }
			else { request.Write(false); }

			using (System.IO.Stream responseStream = _dispatch("FileGroupTransfer", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Sends one directory string. The reply is the error flag only.
	/// </summary>
	void IAdminApi.FileSystemCreateDir(string directory)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, directory);

			using (System.IO.Stream responseStream = _dispatch("FileSystemCreateDir", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Returns one string read with BinaryStreamHelper. The proxy does not split or parse it.
	/// </summary>
	string IAdminApi.FileSystemGetSubdirs(string directory)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, directory);

			using (System.IO.Stream responseStream = _dispatch("FileSystemGetSubdirs", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				string result = BinaryStreamHelper.ReadString(response);

				return result;
			}
		}
	}

	/// <summary>
	/// One directory string in, error flag only out. A failed test is visible only as a thrown
	/// ServerException.
	/// </summary>
	void IAdminApi.FileSystemTestWrite(string directory)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, directory);

			using (System.IO.Stream responseStream = _dispatch("FileSystemTestWrite", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// The path string comes first, then missingAllowed as one byte. The proxy passes the path
	/// through without checking it.
	/// </summary>
	bool IAdminApi.FileSystemDirectoryIsEmpty(string directory, bool missingAllowed)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, directory);
			request.Write(missingAllowed);

			using (System.IO.Stream responseStream = _dispatch("FileSystemDirectoryIsEmpty", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				bool result = response.ReadBoolean();

				return result;
			}
		}
	}

	/// <summary>
	/// The reply is an Int32 cast to the flags enum. Bits the enum does not name are kept as they
	/// arrive.
	/// </summary>
	ArchiveReferenceFlags IAdminApi.ArchiveGetRenameWarnings(string sourceArchive, string targetArchive)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// sourceArchive is written before targetArchive. Both are plain strings, so argument
			// order alone decides which is which.
			BinaryStreamHelper.WriteString(request, sourceArchive);
			BinaryStreamHelper.WriteString(request, targetArchive);

			using (System.IO.Stream responseStream = _dispatch("ArchiveGetRenameWarnings", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				ArchiveReferenceFlags result = (ArchiveReferenceFlags)(response.ReadInt32());
				
				return result;
			}
		}
	}

	/// <summary>
	/// One folder string in, error flag only out.
	/// </summary>
	void IAdminApi.FolderCreate(string folder)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, folder);

			using (System.IO.Stream responseStream = _dispatch("FolderCreate", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// The folder string then ignoreNonEmptyFolders as one byte.
	/// </summary>
	void IAdminApi.FolderDelete(string folder, bool ignoreNonEmptyFolders)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, folder);
			request.Write(ignoreNonEmptyFolders);

			using (System.IO.Stream responseStream = _dispatch("FolderDelete", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// One folder string. This call has its own dispatch name, apart from FolderDelete, and carries
	/// no Boolean.
	/// </summary>
	void IAdminApi.FolderDeleteEmpty(string folder)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, folder);

			using (System.IO.Stream responseStream = _dispatch("FolderDeleteEmpty", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Returns null when the presence flag is false. maxLevels is passed through unchanged with no
	/// client-side range check.
	/// </summary>
	RalviRio.Common.Types.FolderTreeNode IAdminApi.FolderGetChildFolders(string folder, int maxLevels, bool filterIfAdminPreviewBlocked)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, folder);
			request.Write(maxLevels);
			// The Boolean comes after the 4-byte maxLevels. The General variant below appends one
			// more Boolean after this one.
			request.Write(filterIfAdminPreviewBlocked);

			using (System.IO.Stream responseStream = _dispatch("FolderGetChildFolders", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				RalviRio.Common.Types.FolderTreeNode result;
				if (response.ReadBoolean()) { result = RalviRio.Common.Types.FolderTreeNode.Deserialize(response); }
				else { result = null; }

				return result;
			}
		}
	}

	/// <summary>
	/// Same first three fields as FolderGetChildFolders plus dontFilterFirstLevel at the end. The
	/// dispatch names differ, so the server tells the two apart by name and not by request length.
	/// </summary>
	RalviRio.Common.Types.FolderTreeNode IAdminApi.FolderGetChildFoldersGeneral(string folder, int maxLevels, bool filterIfAdminPreviewBlocked, bool dontFilterFirstLevel)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, folder);
			request.Write(maxLevels);
			request.Write(filterIfAdminPreviewBlocked);
			request.Write(dontFilterFirstLevel);

			using (System.IO.Stream responseStream = _dispatch("FolderGetChildFoldersGeneral", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				RalviRio.Common.Types.FolderTreeNode result;
				if (response.ReadBoolean()) { result = RalviRio.Common.Types.FolderTreeNode.Deserialize(response); }
				else { result = null; }

				return result;
			}
		}
	}

	/// <summary>
	/// Sends one folder string and reads back one Boolean with no presence flag.
	/// </summary>
	bool IAdminApi.FolderExists(string folder)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, folder);

			using (System.IO.Stream responseStream = _dispatch("FolderExists", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				bool result = response.ReadBoolean();

				return result;
			}
		}
	}

	/// <summary>
	/// fromFolder comes before toFolder, both after the 16 Guid bytes.
	/// </summary>
	void IAdminApi.FolderMove(System.Guid terminalID, string fromFolder, string toFolder)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());
			BinaryStreamHelper.WriteString(request, fromFolder);
			BinaryStreamHelper.WriteString(request, toFolder);

			using (System.IO.Stream responseStream = _dispatch("FolderMove", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Empty request. The reply is a flagged SearchIndexInfoList, or its default value when the
	/// flag is 0.
	/// </summary>
	SearchIndexInfoList IAdminApi.IndexList()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("IndexList", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				SearchIndexInfoList result;
				if (response.ReadBoolean()) { result = SearchIndexInfoList.Deserialize(response); }
				else { result = default(SearchIndexInfoList); }

				return result;
			}
		}
	}

	/// <summary>
	/// Guid, folder string, then gid. The variable-length string sits between two fixed-size
	/// fields.
	/// </summary>
	void IAdminApi.IndexRebuild(System.Guid terminalID, string folder, int gid)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());
			BinaryStreamHelper.WriteString(request, folder);
			request.Write(gid);

			using (System.IO.Stream responseStream = _dispatch("IndexRebuild", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Int array reply: -1 means null, and each element is a bare Int32 with no presence flag.
	/// </summary>
	int[] IAdminApi.IndexGetFileGroupsWithIndexesNeedingRebuild()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("IndexGetFileGroupsWithIndexesNeedingRebuild", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				int[] result;
				// A reply of Int32 2, then 5, then 9 yields {5, 9}, which is 12 bytes after the
				// error flag.
				int num = response.ReadInt32();
				if (num != -1)
				{
					result = new int[num];
					for (int i = 0; i < num; i++)
					{
						result[i] = response.ReadInt32();
					}
				}
				else { result = null; }

				return result;
			}
		}
	}

	/// <summary>
	/// Empty request, error-flag-only reply.
	/// </summary>
	void IAdminApi.IndexSelectAllForRebuild()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("IndexSelectAllForRebuild", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Sends only the Guid. The proxy keeps no record of an earlier IndexSelectAllForRebuild call,
	/// so any link between the two exists only on the server.
	/// </summary>
	void IAdminApi.IndexRebuildSelected(System.Guid terminalID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());

			using (System.IO.Stream responseStream = _dispatch("IndexRebuildSelected", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// The string result is read first and then the out flag. The order matches the server's write
	/// order.
	/// </summary>
	string IAdminApi.LicenseGetBasicInfo(out bool valid)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("LicenseGetBasicInfo", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				string result = BinaryStreamHelper.ReadString(response);
				valid = response.ReadBoolean();
				return result;
			}
		}
	}

	/// <summary>
	/// Same reply layout as LicenseGetBasicInfo: the string result first, then the Boolean for
	/// valid, under a different dispatch name.
	/// </summary>
	string IAdminApi.LicenseGetInfo(out bool valid)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("LicenseGetInfo", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				string result = BinaryStreamHelper.ReadString(response);
				valid = response.ReadBoolean();
				return result;
			}
		}
	}

	/// <summary>
	/// Empty request. The result is a single string.
	/// </summary>
	string IAdminApi.LicenseGetMachineNameForActivation()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("LicenseGetMachineNameForActivation", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				string result = BinaryStreamHelper.ReadString(response);

				return result;
			}
		}
	}

	/// <summary>
	/// Empty request. The result is a single string read with BinaryStreamHelper.
	/// </summary>
	string IAdminApi.LicenseGetVersionForActivation()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("LicenseGetVersionForActivation", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				string result = BinaryStreamHelper.ReadString(response);

				return result;
			}
		}
	}

	/// <summary>
	/// Empty request. The result is a single string with no presence flag.
	/// </summary>
	string IAdminApi.LicenseGetOperatingSystemDisplayNameForActivation()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("LicenseGetOperatingSystemDisplayNameForActivation", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				string result = BinaryStreamHelper.ReadString(response);

				return result;
			}
		}
	}

	/// <summary>
	/// Empty request. One Boolean follows the error flag.
	/// </summary>
	bool IAdminApi.LicenseGetEffectiveIsLimitedTrial()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("LicenseGetEffectiveIsLimitedTrial", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				bool result = response.ReadBoolean();

				return result;
			}
		}
	}

	/// <summary>
	/// No return value. The only reply data after the error flag is the valid flag.
	/// </summary>
	void IAdminApi.LicenseSetInfo(string info, out bool valid)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, info);

			using (System.IO.Stream responseStream = _dispatch("LicenseSetInfo", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				// valid is assigned only when the error flag is 0. On a ServerException the method
				// leaves through the throw, and the out value stays unassigned.
				valid = response.ReadBoolean();
				return;
			}
		}
	}

	/// <summary>
	/// Arguments go in this order: the MIME stream (flagged), the jobs array (length, then a
	/// per-element presence flag and body, or -1 for null), then an optional UTC archive date.
	/// </summary>
	MessageReference[] IAdminApi.MessageArchive(RalviRio.Core.MSMemoryStream mimeStream, ArchiveJob[] jobs, System.Nullable<System.DateTime> arcDateUtc)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// The MIME stream goes inline through its own Serialize method after a 1 flag, ahead
			// of the jobs array. A null stream is a single 0 byte.
			if (mimeStream != null) { request.Write(true); mimeStream.Serialize(request); }
			else { request.Write(false); }
			if (jobs != null)
			{
				// jobs {J, null} writes Int32 2, then 1 plus J's body, then a single 0.
				request.Write(jobs.Length);
				for (int i = 0; i < jobs.Length; i++)
				{
					// Each job has its own presence flag, so null entries are allowed and the
					// array length is preserved.
					if (jobs[i] != null) { request.Write(true); jobs[i].Serialize(request); }
					else { request.Write(false); }
				}
			}
			else { request.Write(-1); }
			// A missing archive date is one 0 byte. A present one is a 1 byte followed by the UTC
			// helper's encoding.
			if (arcDateUtc.HasValue) { request.Write(true); BinaryWriteHelper.MSWriteDateTimeUtc(request, arcDateUtc.Value); }
			else { request.Write(false); }

			using (System.IO.Stream responseStream = _dispatch("MessageArchive", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				MessageReference[] result;
				// The reply uses the same flagged-element array layout as the jobs argument,
				// holding MessageReference bodies.
				int num = response.ReadInt32();
				if (num != -1)
				{
					result = new MessageReference[num];
					for (int i = 0; i < num; i++)
					{
						if (response.ReadBoolean()) { result[i] = MessageReference.Deserialize(response); }
						else { result[i] = default(MessageReference); }
					}
				}
				else { result = null; }

				return result;
			}
		}
	}

	/// <summary>
	/// One folder string in, error flag only out.
	/// </summary>
	void IAdminApi.MessageArchiveFinished(string folder)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, folder);

			using (System.IO.Stream responseStream = _dispatch("MessageArchiveFinished", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// gid as Int32 and mid as Int64 give 12 fixed bytes before the reason string.
	/// </summary>
	void IAdminApi.MessageDelete(int gid, long mid, string reason)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(gid);
			request.Write(mid);
			BinaryStreamHelper.WriteString(request, reason);

			using (System.IO.Stream responseStream = _dispatch("MessageDelete", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Sends eleven fields in this order. The optional date and hints are each a presence flag plus
	/// a value. The reply is the RequiredAction as Int32, followed by three optional outs in the
	/// order arcDate, gid, mid.
	/// </summary>
	RequiredAction IAdminApi.MessageGetRequiredAction(string folder, string messageID, string headerHash, bool headerHashMapi, System.Nullable<System.DateTime> date, bool sent, bool autoMove, System.Nullable<int> gidHint, System.Nullable<long> midHint, out System.Nullable<System.DateTime> arcDate, out System.Nullable<int> gid, out System.Nullable<long> mid)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// With no date and no hints, six single bytes follow the three strings:
			// headerHashMapi, a 0 date flag, sent, autoMove, and two 0 hint flags.
			BinaryStreamHelper.WriteString(request, folder);
			BinaryStreamHelper.WriteString(request, messageID);
			BinaryStreamHelper.WriteString(request, headerHash);
			request.Write(headerHashMapi);
			if (date.HasValue) { request.Write(true); BinaryWriteHelper.MSWriteDateTimeUtc(request, date.Value); }
			else { request.Write(false); }
			request.Write(sent);
			request.Write(autoMove);
			if (gidHint.HasValue) { request.Write(true); request.Write(gidHint.Value); }
			else { request.Write(false); }
			// midHint is an Int64, so when present it adds 1 + 8 bytes, against 1 + 4 for gidHint.
			if (midHint.HasValue) { request.Write(true); request.Write(midHint.Value); }
			else { request.Write(false); }

			using (System.IO.Stream responseStream = _dispatch("MessageGetRequiredAction", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				// The enum is read as Int32. Values the enum does not name are not rejected.
				RequiredAction result = (RequiredAction)(response.ReadInt32());
				// Each out parameter is assigned on both branches, so all three are set whenever
				// no exception is thrown.
				if (response.ReadBoolean()) { arcDate = BinaryReadHelper.MSReadDateTimeUtc(response); }
				else { arcDate = null; }
				// gid and mid come back in the same flag-then-value form as the hints that were
				// sent: 1 + 4 and 1 + 8 bytes when present.
				if (response.ReadBoolean()) { gid = response.ReadInt32(); }
				else { gid = null; }
				if (response.ReadBoolean()) { mid = response.ReadInt64(); }
				else { mid = null; }
				
				return result;
			}
		}
	}

	/// <summary>
	/// gid then mid, 4 + 8 = 12 bytes. This is the message address pair the other message calls
	/// use.
	/// </summary>
	bool IAdminApi.MessageIsAdminPreviewBlocked(int gid, long mid)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(gid);
			request.Write(mid);

			using (System.IO.Stream responseStream = _dispatch("MessageIsAdminPreviewBlocked", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				bool result = response.ReadBoolean();

				return result;
			}
		}
	}

	/// <summary>
	/// The folder string then two Booleans. The reply is a flagged MessageEntryList.
	/// </summary>
	MessageEntryList IAdminApi.MessageList(string folder, bool complete, bool checkBlockedAdminPreview)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, folder);
			request.Write(complete);
			request.Write(checkBlockedAdminPreview);

			using (System.IO.Stream responseStream = _dispatch("MessageList", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				MessageEntryList result;
				if (response.ReadBoolean()) { result = MessageEntryList.Deserialize(response); }
				else { result = default(MessageEntryList); }

				return result;
			}
		}
	}

	/// <summary>
	/// Sends one folder string and reads a flagged MessageIndex, or its default value when the flag
	/// is 0.
	/// </summary>
	MessageIndex IAdminApi.MessageListImap(string folder)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, folder);

			using (System.IO.Stream responseStream = _dispatch("MessageListImap", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				MessageIndex result;
				if (response.ReadBoolean()) { result = MessageIndex.Deserialize(response); }
				else { result = default(MessageIndex); }

				return result;
			}
		}
	}

	/// <summary>
	/// Same gid, mid, string shape as MessageDelete, but here the string is the destination folder.
	/// </summary>
	void IAdminApi.MessageMove(int gid, long mid, string folder)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(gid);
			request.Write(mid);
			BinaryStreamHelper.WriteString(request, folder);

			using (System.IO.Stream responseStream = _dispatch("MessageMove", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// The reply holds two optional objects in the order archiveInfo then mimeEntity. Each is null
	/// when its flag is false.
	/// </summary>
	void IAdminApi.MessageRetrieve(int gid, long mid, bool includeMimeEntity, bool includeMimeEntityBodyData, out RalviRio.Common.Types.MessageArchiveInfo archiveInfo, out MimeEntity2 mimeEntity)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(gid);
			request.Write(mid);
			// Both include flags are sent as given. The reply is parsed from its own presence
			// flags, not from these arguments.
			request.Write(includeMimeEntity);
			request.Write(includeMimeEntityBodyData);

			using (System.IO.Stream responseStream = _dispatch("MessageRetrieve", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				if (response.ReadBoolean()) { archiveInfo = RalviRio.Common.Types.MessageArchiveInfo.Deserialize(response); }
				else { archiveInfo = null; }
				if (response.ReadBoolean()) { mimeEntity = MimeEntity2.Deserialize(response); }
				else { mimeEntity = null; }
				
			}
		}
	}

	/// <summary>
	/// gid, mid and eid give 4 + 8 + 8 = 20 request bytes. The returned stream is built from the
	/// reply, so it stays usable after the response stream is disposed.
	/// </summary>
	RalviRio.Core.MSMemoryStream IAdminApi.MessageRetrieveAttachment(int gid, long mid, long eid)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(gid);
			request.Write(mid);
			request.Write(eid);

			using (System.IO.Stream responseStream = _dispatch("MessageRetrieveAttachment", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				RalviRio.Core.MSMemoryStream result;
				if (response.ReadBoolean()) { result = RalviRio.Core.MSMemoryStream.Deserialize(response); }
				else { result = null; }

				return result;
			}
		}
	}

	RalviRio.Core.MSMemoryStream IAdminApi.MessageRetrieveMimeStream(int gid, long mid, bool xralvirio)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(gid);
			request.Write(mid);
			// The trailing Boolean is sent as one byte. There is no eid here, so the request is 4
			// + 8 + 1 = 13 bytes.
			request.Write(xralvirio);

			using (System.IO.Stream responseStream = _dispatch("MessageRetrieveMimeStream", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				RalviRio.Core.MSMemoryStream result;
				if (response.ReadBoolean()) { result = RalviRio.Core.MSMemoryStream.Deserialize(response); }
				else { result = null; }

				return result;
			}
		}
	}

	/// <summary>
	/// gid and mid, 12 bytes. The headers come back as one string, not as a structured object.
	/// </summary>
	string IAdminApi.MessageRetrieveHeaders(int gid, long mid)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(gid);
			request.Write(mid);

			using (System.IO.Stream responseStream = _dispatch("MessageRetrieveHeaders", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				string result = BinaryStreamHelper.ReadString(response);

				return result;
			}
		}
	}

	/// <summary>
	/// Same 20-byte request shape as MessageRetrieveAttachment. Returns null when the reply flag is
	/// 0.
	/// </summary>
	RalviRio.Core.MSMemoryStream IAdminApi.MessageRetrieveMimeEntityData(int gid, long mid, long eid)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(gid);
			request.Write(mid);
			request.Write(eid);

			using (System.IO.Stream responseStream = _dispatch("MessageRetrieveMimeEntityData", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				RalviRio.Core.MSMemoryStream result;
				if (response.ReadBoolean()) { result = RalviRio.Core.MSMemoryStream.Deserialize(response); }
				else { result = null; }

				return result;
			}
		}
	}

	/// <summary>
	/// Reply is a bare Int64 with no presence flag.
	/// </summary>
	long IAdminApi.MessageRetrieveMimeEntityDataLength(int gid, long mid, long eid)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(gid);
			request.Write(mid);
			request.Write(eid);

			using (System.IO.Stream responseStream = _dispatch("MessageRetrieveMimeEntityDataLength", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				long result = response.ReadInt64();

				return result;
			}
		}
	}

	SearchResultCache IAdminApi.MessageSearch(System.Guid terminalID, RalviRio.Common.Types.MessageSearchCriteria criteria, bool idsOnly)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());
			// criteria sits between the Guid and idsOnly. A null criteria shrinks its slot to one
			// 0 byte.
			if (criteria != null) { request.Write(true); criteria.Serialize(request); }
			else { request.Write(false); }
			request.Write(idsOnly);

			using (System.IO.Stream responseStream = _dispatch("MessageSearch", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				SearchResultCache result;
				if (response.ReadBoolean()) { result = SearchResultCache.Deserialize(response); }
				else { result = default(SearchResultCache); }

				return result;
			}
		}
	}

	/// <summary>
	/// Five strings go in a fixed order before the optional attachment stream. attachmentFileName
	/// and attachmentMimeType are sent even when attachmentStream is null.
	/// </summary>
	void IAdminApi.MessageSend(string recipientEmailAddress, string subject, string bodyText, string attachmentFileName, string attachmentMimeType, RalviRio.Core.MSMemoryStream attachmentStream)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, recipientEmailAddress);
			BinaryStreamHelper.WriteString(request, subject);
			BinaryStreamHelper.WriteString(request, bodyText);
			BinaryStreamHelper.WriteString(request, attachmentFileName);
			BinaryStreamHelper.WriteString(request, attachmentMimeType);
			if (attachmentStream != null) { request.Write(true); attachmentStream.Serialize(request); }
			else { request.Write(false); }

			using (System.IO.Stream responseStream = _dispatch("MessageSend", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Identifiers are written with no per-element presence flag, so a null entry fails when
	/// Serialize is called on it. A null array is sent as -1.
	/// </summary>
	void IAdminApi.MessageSendBulk(string recipientEmailAddress, string subject, string bodyText, RalviRio.Common.Types.MessageIdentifier[] messageIdentifiers)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, recipientEmailAddress);
			BinaryStreamHelper.WriteString(request, subject);
			BinaryStreamHelper.WriteString(request, bodyText);
			if (messageIdentifiers != null)
			{
				// Two identifiers write Int32 2, then the two Serialize bodies back to back with
				// nothing between them.
				request.Write(messageIdentifiers.Length);
				for (int i = 0; i < messageIdentifiers.Length; i++) messageIdentifiers[i].Serialize(request);
			}
			else { request.Write(-1); }

			using (System.IO.Stream responseStream = _dispatch("MessageSendBulk", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// gid, mid, sent: 4 + 8 + 1 = 13 bytes.
	/// </summary>
	void IAdminApi.MessageSetSent(int gid, long mid, bool sent)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(gid);
			request.Write(mid);
			request.Write(sent);

			using (System.IO.Stream responseStream = _dispatch("MessageSetSent", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// name is sent as given, and the server's version of it is read back after the Int64 id. The
	/// caller's variable is only overwritten after a successful reply.
	/// </summary>
	long IAdminApi.ProfileAdd(string userName, char type, string connector, ref string name, PropertyBag properties, string serverSideExecution)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, userName);
			// type is a char between two strings, written in the writer's UTF-8 encoding. An ASCII
			// letter takes one byte.
			request.Write(type);
			BinaryStreamHelper.WriteString(request, connector);
			BinaryStreamHelper.WriteString(request, name);
			if (properties != null) { request.Write(true); properties.Serialize(request); }
			else { request.Write(false); }
			// serverSideExecution is the last request field, after the flagged properties.
			BinaryStreamHelper.WriteString(request, serverSideExecution);

			using (System.IO.Stream responseStream = _dispatch("ProfileAdd", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				long result = response.ReadInt64();
				// Read after the profile id because the server writes the id first.
				name = BinaryStreamHelper.ReadString(response);

				return result;
			}
		}
	}

	/// <summary>
	/// profileID is an Int64, 8 bytes, ahead of the connector string and the flagged properties.
	/// </summary>
	void IAdminApi.ProfileConnectorChange(long profileID, string connector, PropertyBag properties)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(profileID);
			BinaryStreamHelper.WriteString(request, connector);
			if (properties != null) { request.Write(true); properties.Serialize(request); }
			else { request.Write(false); }

			using (System.IO.Stream responseStream = _dispatch("ProfileConnectorChange", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// The 8-byte profileID then the new userName string.
	/// </summary>
	void IAdminApi.ProfileChangeUserName(long profileID, string userName)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(profileID);
			BinaryStreamHelper.WriteString(request, userName);

			using (System.IO.Stream responseStream = _dispatch("ProfileChangeUserName", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// The request is the 8-byte profileID only.
	/// </summary>
	void IAdminApi.ProfileDelete(long profileID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(profileID);

			using (System.IO.Stream responseStream = _dispatch("ProfileDelete", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// userName comes first, then the optional type. A null userName is left to
	/// BinaryStreamHelper's encoding.
	/// </summary>
	ProfileCollection IAdminApi.ProfileList(string userName, System.Nullable<char> type)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, userName);
			// A null type is sent as a false flag with no char after it, which differs from
			// sending any char value.
			if (type.HasValue) { request.Write(true); request.Write(type.Value); }
			else { request.Write(false); }

			using (System.IO.Stream responseStream = _dispatch("ProfileList", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				ProfileCollection result;
				if (response.ReadBoolean()) { result = ProfileCollection.Deserialize(response); }
				else { result = default(ProfileCollection); }

				return result;
			}
		}
	}

	/// <summary>
	/// The char array is sent as a length then raw chars, or -1 for null. Each char takes 1 to 3
	/// bytes in UTF-8.
	/// </summary>
	ProfileStatus[] IAdminApi.ProfileStatusList(string userName, char[] types)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, userName);
			if (types != null)
			{
				request.Write(types.Length);
				for (int i = 0; i < types.Length; i++) request.Write(types[i]);
			}
			else { request.Write(-1); }

			using (System.IO.Stream responseStream = _dispatch("ProfileStatusList", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				ProfileStatus[] result;
				// Same flagged-element array reply as ActiveSessionList, holding ProfileStatus
				// bodies.
				int num = response.ReadInt32();
				if (num != -1)
				{
					result = new ProfileStatus[num];
					for (int i = 0; i < num; i++)
					{
						if (response.ReadBoolean()) { result[i] = ProfileStatus.Deserialize(response); }
						else { result[i] = default(ProfileStatus); }
					}
				}
				else { result = null; }

				return result;
			}
		}
	}

	/// <summary>
	/// The 8-byte profileID in, a flagged ProfileInfo out.
	/// </summary>
	ProfileInfo IAdminApi.ProfileGetInfo(long profileID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(profileID);

			using (System.IO.Stream responseStream = _dispatch("ProfileGetInfo", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				ProfileInfo result;
				if (response.ReadBoolean()) { result = ProfileInfo.Deserialize(response); }
				else { result = default(ProfileInfo); }

				return result;
			}
		}
	}

	/// <summary>
	/// Empty request. A flagged LongStringDictionary comes back, or its default value when the flag
	/// is 0.
	/// </summary>
	LongStringDictionary IAdminApi.ProfileDict()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("ProfileDict", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				LongStringDictionary result;
				if (response.ReadBoolean()) { result = LongStringDictionary.Deserialize(response); }
				else { result = default(LongStringDictionary); }

				return result;
			}
		}
	}

	void IAdminApi.ProfileUpdate(long profileID, PropertyBag properties, string serverSideExecution)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// profileID, flagged properties, then serverSideExecution, the same tail order as
			// ProfileAdd.
			request.Write(profileID);
			if (properties != null) { request.Write(true); properties.Serialize(request); }
			else { request.Write(false); }
			BinaryStreamHelper.WriteString(request, serverSideExecution);

			using (System.IO.Stream responseStream = _dispatch("ProfileUpdate", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// The reply replaces the caller's name with the value returned by the server.
	/// </summary>
	void IAdminApi.ProfileRename(long profileID, ref string name)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(profileID);
			// The current name is sent. After a successful reply the caller's variable holds the
			// server's string. On a ServerException the throw comes before that assignment, so the
			// variable keeps its old value.
			BinaryStreamHelper.WriteString(request, name);

			using (System.IO.Stream responseStream = _dispatch("ProfileRename", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				name = BinaryStreamHelper.ReadString(response);

				return;
			}
		}
	}

	/// <summary>
	/// Uses ProfileAdd's userName, type, connector order but has no name field, so properties
	/// follows connector directly, and writeConnectionDebugLog ends the request.
	/// </summary>
	void IAdminApi.ProfileTest(string userName, char type, string connector, PropertyBag properties, bool writeConnectionDebugLog)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, userName);
			request.Write(type);
			BinaryStreamHelper.WriteString(request, connector);
			if (properties != null) { request.Write(true); properties.Serialize(request); }
			else { request.Write(false); }
			request.Write(writeConnectionDebugLog);

			using (System.IO.Stream responseStream = _dispatch("ProfileTest", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// The request has the same shape as ProfileTest. Only the dispatch name and the flagged Folder
	/// reply differ.
	/// </summary>
	Folder IAdminApi.ProfileGetFolders(string userName, char type, string connector, PropertyBag properties, bool writeConnectionDebugLog)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, userName);
			request.Write(type);
			BinaryStreamHelper.WriteString(request, connector);
			if (properties != null) { request.Write(true); properties.Serialize(request); }
			else { request.Write(false); }
			request.Write(writeConnectionDebugLog);

			using (System.IO.Stream responseStream = _dispatch("ProfileGetFolders", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				Folder result;
				if (response.ReadBoolean()) { result = Folder.Deserialize(response); }
				else { result = default(Folder); }

				return result;
			}
		}
	}

	/// <summary>
	/// Sends one address string and reads a flagged ServerEndpoint.
	/// </summary>
	ServerEndpoint IAdminApi.ProfileThunderbirdAutoConfig(string mailAddress)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, mailAddress);

			using (System.IO.Stream responseStream = _dispatch("ProfileThunderbirdAutoConfig", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				ServerEndpoint result;
				if (response.ReadBoolean()) { result = ServerEndpoint.Deserialize(response); }
				else { result = default(ServerEndpoint); }

				return result;
			}
		}
	}

	ProfileRecord IAdminApi.ProfileEWSAutoConfig(string owner, string mailAddress, string userName, string password, bool journalMailbox, bool ignoreSSLPolicyErrors)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// Four strings, then two Booleans. journalMailbox comes before ignoreSSLPolicyErrors.
			BinaryStreamHelper.WriteString(request, owner);
			BinaryStreamHelper.WriteString(request, mailAddress);
			BinaryStreamHelper.WriteString(request, userName);
			BinaryStreamHelper.WriteString(request, password);
			request.Write(journalMailbox);
			request.Write(ignoreSSLPolicyErrors);

			using (System.IO.Stream responseStream = _dispatch("ProfileEWSAutoConfig", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				ProfileRecord result;
				if (response.ReadBoolean()) { result = ProfileRecord.Deserialize(response); }
				else { result = default(ProfileRecord); }

				return result;
			}
		}
	}

	/// <summary>
	/// profileID as 8 bytes, then the password string. The reply carries only the error flag.
	/// </summary>
	void IAdminApi.ProfileChangePasswordSilent(long profileID, string password)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(profileID);
			BinaryStreamHelper.WriteString(request, password);

			using (System.IO.Stream responseStream = _dispatch("ProfileChangePasswordSilent", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Returns a binary handle read with a 4096 limit. Pass it to KeepAlive and Release together
	/// with the same profileID.
	/// </summary>
	RalviRio.Core.MSBinaryString IAdminApi.ProfileExecutionLockAcquire(long profileID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// The 8-byte profileID is the whole request.
			request.Write(profileID);

			using (System.IO.Stream responseStream = _dispatch("ProfileExecutionLockAcquire", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				// The helper gets 4096 as the maximum accepted length of the handle.
				RalviRio.Core.MSBinaryString result = BinaryReadHelper.MSReadBinaryString(response, 4096);

				return result;
			}
		}
	}

	void IAdminApi.ProfileExecutionLockKeepAlive(long profileID, RalviRio.Core.MSBinaryString handle)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// profileID comes before the handle, and Release below uses the same two-field shape.
			request.Write(profileID);
			// The handle is written with the helper that matches MSReadBinaryString.
			BinaryWriteHelper.MSWriteBinaryString(request, handle);

			using (System.IO.Stream responseStream = _dispatch("ProfileExecutionLockKeepAlive", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// The request layout is identical to KeepAlive. The server tells them apart only by the
	/// dispatch name.
	/// </summary>
	void IAdminApi.ProfileExecutionLockRelease(long profileID, RalviRio.Core.MSBinaryString handle)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(profileID);
			BinaryWriteHelper.MSWriteBinaryString(request, handle);

			using (System.IO.Stream responseStream = _dispatch("ProfileExecutionLockRelease", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Empty request. The reply is a flagged ServerConfiguration.
	/// </summary>
	ServerConfiguration IAdminApi.ServerGetConfiguration()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("ServerGetConfiguration", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				ServerConfiguration result;
				if (response.ReadBoolean()) { result = ServerConfiguration.Deserialize(response); }
				else { result = default(ServerConfiguration); }

				return result;
			}
		}
	}

	/// <summary>
	/// Empty request. The reply is a flagged EnvironmentInfo.
	/// </summary>
	EnvironmentInfo IAdminApi.ServerGetEnvironmentInfo()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("ServerGetEnvironmentInfo", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				EnvironmentInfo result;
				if (response.ReadBoolean()) { result = EnvironmentInfo.Deserialize(response); }
				else { result = default(EnvironmentInfo); }

				return result;
			}
		}
	}

	string[] IAdminApi.ServerGetMissingFilters(string[] extensions)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			if (extensions != null)
			{
				// extensions {"x","y"} writes Int32 2 and then the two strings. An empty array
				// writes only the 4-byte 0.
				request.Write(extensions.Length);
				for (int i = 0; i < extensions.Length; i++) BinaryStreamHelper.WriteString(request, extensions[i]);
			}
			else { request.Write(-1); }

			using (System.IO.Stream responseStream = _dispatch("ServerGetMissingFilters", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				string[] result;
				// The reply array uses the same string-array form as the request, with -1 standing
				// for null.
				int num = response.ReadInt32();
				if (num != -1)
				{
					result = new string[num];
					for (int i = 0; i < num; i++) result[i] = BinaryStreamHelper.ReadString(response);
				}
				else { result = null; }

				return result;
			}
		}
	}

	/// <summary>
	/// value is the whole request, one byte.
	/// </summary>
	void IAdminApi.ServerLiveDebugLogSetEnabled(bool value)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(value);

			using (System.IO.Stream responseStream = _dispatch("ServerLiveDebugLogSetEnabled", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Empty request. One Boolean follows the error flag.
	/// </summary>
	bool IAdminApi.ServerCheckForUpdates()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("ServerCheckForUpdates", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				bool result = response.ReadBoolean();

				return result;
			}
		}
	}

	void IAdminApi.ServerSetCertificateByThumbprint(string thumbprint)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// The thumbprint is sent as an ordinary string. The proxy checks nothing about its
			// format.
			BinaryStreamHelper.WriteString(request, thumbprint);

			using (System.IO.Stream responseStream = _dispatch("ServerSetCertificateByThumbprint", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	void IAdminApi.PasswordPolicyCheck(string password, string userName)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// password comes before userName here, the reverse of SessionValidateCredentials and
			// DirectoryTestAuthentication.
			BinaryStreamHelper.WriteString(request, password);
			BinaryStreamHelper.WriteString(request, userName);

			using (System.IO.Stream responseStream = _dispatch("PasswordPolicyCheck", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// oldPassword then newPassword, the same order as StoreChangeMasterKeyPassword but under a
	/// different dispatch name.
	/// </summary>
	void IAdminApi.SessionChangePassword(string oldPassword, string newPassword)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, oldPassword);
			BinaryStreamHelper.WriteString(request, newPassword);

			using (System.IO.Stream responseStream = _dispatch("SessionChangePassword", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Empty request, error-flag-only reply.
	/// </summary>
	void IAdminApi.SessionKeepAlive()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("SessionKeepAlive", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Empty request, error-flag-only reply. The proxy stays usable afterwards because it keeps no
	/// session state of its own.
	/// </summary>
	void IAdminApi.SessionLogout()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("SessionLogout", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Empty request. The result is one string.
	/// </summary>
	string IAdminApi.SessionGetUserName()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("SessionGetUserName", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				string result = BinaryStreamHelper.ReadString(response);

				return result;
			}
		}
	}

	/// <summary>
	/// Empty request. The result is one Boolean with no presence flag.
	/// </summary>
	bool IAdminApi.SessionGetUserIsAdmin()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("SessionGetUserIsAdmin", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				bool result = response.ReadBoolean();

				return result;
			}
		}
	}

	/// <summary>
	/// The token comes back as a plain string. The proxy does not keep it.
	/// </summary>
	string IAdminApi.SessionGetAntiXsrfToken()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("SessionGetAntiXsrfToken", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				string result = BinaryStreamHelper.ReadString(response);

				return result;
			}
		}
	}

	/// <summary>
	/// username then password as two strings. The reply is a single Boolean.
	/// </summary>
	bool IAdminApi.SessionValidateCredentials(string username, string password)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, username);
			BinaryStreamHelper.WriteString(request, password);

			using (System.IO.Stream responseStream = _dispatch("SessionValidateCredentials", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				bool result = response.ReadBoolean();

				return result;
			}
		}
	}

	/// <summary>
	/// Same request shape and reply as SessionValidateCredentials. Only the dispatch name differs.
	/// </summary>
	bool IAdminApi.SessionValidateAppPassword(string username, string password)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, username);
			BinaryStreamHelper.WriteString(request, password);

			using (System.IO.Stream responseStream = _dispatch("SessionValidateAppPassword", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				bool result = response.ReadBoolean();

				return result;
			}
		}
	}

	/// <summary>
	/// One name string in, one string out.
	/// </summary>
	string IAdminApi.StoreGetGlobalProperty(string name)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, name);

			using (System.IO.Stream responseStream = _dispatch("StoreGetGlobalProperty", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				string result = BinaryStreamHelper.ReadString(response);

				return result;
			}
		}
	}

	/// <summary>
	/// Empty request. The path comes back as one string.
	/// </summary>
	string IAdminApi.StoreGetPath()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("StoreGetPath", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				string result = BinaryStreamHelper.ReadString(response);

				return result;
			}
		}
	}

	long IAdminApi.StoreGetNumberOfMessages()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("StoreGetNumberOfMessages", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				// Read as a bare Int64, so counts beyond the Int32 range fit.
				long result = response.ReadInt64();

				return result;
			}
		}
	}

	/// <summary>
	/// Three Int64 values with no flags, read in the order database, content, index.
	/// </summary>
	void IAdminApi.StoreGetSize(out long databaseFileBytes, out long contentFileBytes, out long indexFileBytes)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("StoreGetSize", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				databaseFileBytes = response.ReadInt64();
				contentFileBytes = response.ReadInt64();
				indexFileBytes = response.ReadInt64();
				return;
			}
		}
	}

	FolderStatisticList IAdminApi.StoreGetFolderStatistics(System.Guid terminalID, bool withStatistics, System.Nullable<int> gid)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());
			// withStatistics comes before the optional gid, unlike FileGroupVerify, where the
			// Boolean follows the gid.
			request.Write(withStatistics);
			if (gid.HasValue) { request.Write(true); request.Write(gid.Value); }
			else { request.Write(false); }

			using (System.IO.Stream responseStream = _dispatch("StoreGetFolderStatistics", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				FolderStatisticList result;
				if (response.ReadBoolean()) { result = FolderStatisticList.Deserialize(response); }
				else { result = default(FolderStatisticList); }

				return result;
			}
		}
	}

	/// <summary>
	/// Empty request, error-flag-only reply.
	/// </summary>
	void IAdminApi.StoreRefreshStatistics()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("StoreRefreshStatistics", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// name then value as two strings.
	/// </summary>
	void IAdminApi.StoreSetGlobalProperty(string name, string value)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, name);
			BinaryStreamHelper.WriteString(request, value);

			using (System.IO.Stream responseStream = _dispatch("StoreSetGlobalProperty", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	void IAdminApi.StoreSetGlobalPropertyWithReason(string name, string value, string reason)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, name);
			BinaryStreamHelper.WriteString(request, value);
			// reason is appended after name and value. The StoreSetGlobalProperty request matches
			// the start of this one but goes to a different dispatch name.
			BinaryStreamHelper.WriteString(request, reason);

			using (System.IO.Stream responseStream = _dispatch("StoreSetGlobalPropertyWithReason", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// The request is the 16 Guid bytes only.
	/// </summary>
	void IAdminApi.StoreMaintainFileSystemDatabases(System.Guid terminalID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());

			using (System.IO.Stream responseStream = _dispatch("StoreMaintainFileSystemDatabases", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Guid then gid, 20 bytes.
	/// </summary>
	void IAdminApi.StoreRecreateRecoveryRecord(System.Guid terminalID, int gid)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());
			request.Write(gid);

			using (System.IO.Stream responseStream = _dispatch("StoreRecreateRecoveryRecord", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	void IAdminApi.StoreRecover(System.Guid terminalID, int gid, string encryptionKey, bool recoverDeletedMessages)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());
			request.Write(gid);
			// The encryptionKey string sits between gid and recoverDeletedMessages.
			BinaryStreamHelper.WriteString(request, encryptionKey);
			request.Write(recoverDeletedMessages);

			using (System.IO.Stream responseStream = _dispatch("StoreRecover", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// The byte array is sent as an Int32 length followed by one byte per Write call, or -1 for
	/// null. The bytes on the wire match a single block write.
	/// </summary>
	void IAdminApi.StoreRecoverHome(System.Guid terminalID, byte[] masterKeyPassword)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());
			if (masterKeyPassword != null)
			{
				request.Write(masterKeyPassword.Length);
				// A 3-byte array writes Int32 3 and then three single bytes, 7 bytes after the
				// Guid. A null array writes only Int32 -1.
				for (int i = 0; i < masterKeyPassword.Length; i++) request.Write(masterKeyPassword[i]);
			}
			else { request.Write(-1); }

			using (System.IO.Stream responseStream = _dispatch("StoreRecoverHome", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Guid then gid, 20 bytes, the same shape as StoreRecreateRecoveryRecord.
	/// </summary>
	void IAdminApi.StoreRepairDatabase(System.Guid terminalID, int gid)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());
			request.Write(gid);

			using (System.IO.Stream responseStream = _dispatch("StoreRepairDatabase", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Reads a GarbageCollectionSettings result. The matching setter below sends the same record.
	/// </summary>
	GarbageCollectionSettings IAdminApi.StoreGetAutoCreateConfiguration()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("StoreGetAutoCreateConfiguration", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				GarbageCollectionSettings result;
				if (response.ReadBoolean()) { result = GarbageCollectionSettings.Deserialize(response); }
				else { result = default(GarbageCollectionSettings); }

				return result;
			}
		}
	}

	/// <summary>
	/// A null config sends one 0 byte as the whole request.
	/// </summary>
	void IAdminApi.StoreSetAutoCreateConfiguration(GarbageCollectionSettings config)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			if (config != null) { request.Write(true); config.Serialize(request); }
			else { request.Write(false); }

			using (System.IO.Stream responseStream = _dispatch("StoreSetAutoCreateConfiguration", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// The 16 Guid bytes are the whole request.
	/// </summary>
	void IAdminApi.HomeCompact(System.Guid terminalID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());

			using (System.IO.Stream responseStream = _dispatch("HomeCompact", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Same 16-byte request as HomeCompact under a different dispatch name.
	/// </summary>
	void IAdminApi.MasterCompact(System.Guid terminalID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());

			using (System.IO.Stream responseStream = _dispatch("MasterCompact", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Returns the worker id as a binary string capped at 4096 bytes. It is used by the
	/// ServerWorker status, cancel, download and free calls.
	/// </summary>
	RalviRio.Core.MSBinaryString IAdminApi.ServerWorkerRunProfile(long profileID, bool debugLogEnabled, bool writeConnectionDebugLog)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(profileID);
			// profileID (8 bytes) then two Booleans, 10 bytes in all.
			request.Write(debugLogEnabled);
			request.Write(writeConnectionDebugLog);

			using (System.IO.Stream responseStream = _dispatch("ServerWorkerRunProfile", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				RalviRio.Core.MSBinaryString result = BinaryReadHelper.MSReadBinaryString(response, 4096);

				return result;
			}
		}
	}

	RalviRio.Core.MSBinaryString IAdminApi.ServerWorkerRunTemporaryProfile(string name, string connector, char type, PropertyBag properties, bool debugLogEnabled, bool writeConnectionDebugLog)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// The field order differs from ProfileAdd: name and connector come before type here.
			BinaryStreamHelper.WriteString(request, name);
			BinaryStreamHelper.WriteString(request, connector);
			request.Write(type);
			if (properties != null) { request.Write(true); properties.Serialize(request); }
			else { request.Write(false); }
			request.Write(debugLogEnabled);
			request.Write(writeConnectionDebugLog);

			using (System.IO.Stream responseStream = _dispatch("ServerWorkerRunTemporaryProfile", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				RalviRio.Core.MSBinaryString result = BinaryReadHelper.MSReadBinaryString(response, 4096);

				return result;
			}
		}
	}

	/// <summary>
	/// The worker id is written with the binary-string helper that matches how the run calls read
	/// it.
	/// </summary>
	void IAdminApi.ServerWorkerCancelAsync(RalviRio.Core.MSBinaryString serverWorkerID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryWriteHelper.MSWriteBinaryString(request, serverWorkerID);

			using (System.IO.Stream responseStream = _dispatch("ServerWorkerCancelAsync", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// fromVersion and millisecondsTimeout are passed through unchanged. A null result is possible
	/// when the flag is false.
	/// </summary>
	JobStatusSnapshot IAdminApi.ServerWorkerGetStatus(RalviRio.Core.MSBinaryString serverWorkerID, long fromVersion, int millisecondsTimeout)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryWriteHelper.MSWriteBinaryString(request, serverWorkerID);
			// fromVersion is an Int64 and millisecondsTimeout an Int32, both after the worker id.
			request.Write(fromVersion);
			request.Write(millisecondsTimeout);

			using (System.IO.Stream responseStream = _dispatch("ServerWorkerGetStatus", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				JobStatusSnapshot result;
				if (response.ReadBoolean()) { result = JobStatusSnapshot.Deserialize(response); }
				else { result = default(JobStatusSnapshot); }

				return result;
			}
		}
	}

	/// <summary>
	/// Sends the worker id and returns a stream built from the reply, or null when the flag is 0.
	/// </summary>
	RalviRio.Core.MSMemoryStream IAdminApi.ServerWorkerDownloadDebugLog(RalviRio.Core.MSBinaryString serverWorkerID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryWriteHelper.MSWriteBinaryString(request, serverWorkerID);

			using (System.IO.Stream responseStream = _dispatch("ServerWorkerDownloadDebugLog", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				RalviRio.Core.MSMemoryStream result;
				if (response.ReadBoolean()) { result = RalviRio.Core.MSMemoryStream.Deserialize(response); }
				else { result = null; }

				return result;
			}
		}
	}

	/// <summary>
	/// Sends only the worker id. The reply carries the error flag alone.
	/// </summary>
	void IAdminApi.ServerWorkerFree(RalviRio.Core.MSBinaryString serverWorkerID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryWriteHelper.MSWriteBinaryString(request, serverWorkerID);

			using (System.IO.Stream responseStream = _dispatch("ServerWorkerFree", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Empty request. The reply is a flagged-element ServerWorkerInfo array, with -1 for null.
	/// </summary>
	ServerWorkerInfo[] IAdminApi.ServerWorkerList()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("ServerWorkerList", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				ServerWorkerInfo[] result;
				int num = response.ReadInt32();
				if (num != -1)
				{
					result = new ServerWorkerInfo[num];
					for (int i = 0; i < num; i++)
					{
						if (response.ReadBoolean()) { result[i] = ServerWorkerInfo.Deserialize(response); }
						else { result[i] = default(ServerWorkerInfo); }
					}
				}
				else { result = null; }

				return result;
			}
		}
	}

	/// <summary>
	/// Field order is optional profileID, tempName, type, result, start and end times (UTC helper),
	/// machineName, itemsArchived, flagged report.
	/// </summary>
	void IAdminApi.WorkerResultAdd(System.Nullable<long> profileID, string tempName, char type, int result, System.DateTime startTime, System.DateTime completeTime, string machineName, int itemsArchived, WorkerReport report)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// profileID is optional: 1 byte when absent, 9 bytes when present.
			if (profileID.HasValue) { request.Write(true); request.Write(profileID.Value); }
			else { request.Write(false); }
			BinaryStreamHelper.WriteString(request, tempName);
			request.Write(type);
			// This result is a request field written as a bare Int32. It is not read back from the
			// reply.
			request.Write(result);
			BinaryWriteHelper.MSWriteDateTimeUtc(request, startTime);
			BinaryWriteHelper.MSWriteDateTimeUtc(request, completeTime);
			BinaryStreamHelper.WriteString(request, machineName);
			request.Write(itemsArchived);
			if (report != null) { request.Write(true); report.Serialize(request); }
			else { request.Write(false); }

			using (System.IO.Stream responseStream = _dispatch("WorkerResultAdd", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// dateRangeUtc is serialized directly with no presence flag, so a null value throws on this
	/// line.
	/// </summary>
	WorkerResultList IAdminApi.WorkerResultList(DateRange dateRangeUtc, System.Nullable<long> profileID, string userName)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			dateRangeUtc.Serialize(request);
			// profileID uses the flag-then-Int64 form, and userName follows it as a plain string.
			if (profileID.HasValue) { request.Write(true); request.Write(profileID.Value); }
			else { request.Write(false); }
			BinaryStreamHelper.WriteString(request, userName);

			using (System.IO.Stream responseStream = _dispatch("WorkerResultList", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				WorkerResultList result;
				if (response.ReadBoolean()) { result = WorkerResultList.Deserialize(response); }
				else { result = default(WorkerResultList); }

				return result;
			}
		}
	}

	/// <summary>
	/// The 8-byte workerResultID in. The reply is a WorkerReport, or null when its flag is 0.
	/// </summary>
	WorkerReport IAdminApi.WorkerResultDownloadReport(long workerResultID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(workerResultID);

			using (System.IO.Stream responseStream = _dispatch("WorkerResultDownloadReport", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				WorkerReport result;
				if (response.ReadBoolean()) { result = WorkerReport.Deserialize(response); }
				else { result = null; }

				return result;
			}
		}
	}

	/// <summary>
	/// The 16 Guid bytes only.
	/// </summary>
	void IAdminApi.TerminalCancelAsync(System.Guid terminalID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());

			using (System.IO.Stream responseStream = _dispatch("TerminalCancelAsync", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// The 16 Guid bytes only. The reply carries the error flag alone.
	/// </summary>
	void IAdminApi.TerminalClose(System.Guid terminalID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());

			using (System.IO.Stream responseStream = _dispatch("TerminalClose", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Reads exactly 16 bytes for the Guid. A shorter stream gives fewer bytes, and the Guid
	/// constructor then throws.
	/// </summary>
	System.Guid IAdminApi.TerminalCreate()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("TerminalCreate", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				System.Guid result = new System.Guid(response.ReadBytes(16));

				return result;
			}
		}
	}

	WorkerMessage[] IAdminApi.TerminalReadMessages(System.Guid terminalID, int waitMilliseconds, bool clear)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());
			// waitMilliseconds is sent as given. This method waits only as long as the dispatcher
			// call takes.
			request.Write(waitMilliseconds);
			request.Write(clear);

			using (System.IO.Stream responseStream = _dispatch("TerminalReadMessages", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				WorkerMessage[] result;
				int num = response.ReadInt32();
				if (num != -1)
				{
					result = new WorkerMessage[num];
					for (int i = 0; i < num; i++)
					{
						if (response.ReadBoolean()) { result[i] = WorkerMessage.Deserialize(response); }
						else { result[i] = default(WorkerMessage); }
					}
				}
				else { result = null; }

				return result;
			}
		}
	}

	/// <summary>
	/// The 16 Guid bytes only, with an error-flag-only reply.
	/// </summary>
	void IAdminApi.TerminalTest(System.Guid terminalID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());

			using (System.IO.Stream responseStream = _dispatch("TerminalTest", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	string IAdminApi.TestWait(string input, int waitSeconds, int level)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// input, then waitSeconds, then level. The string reply is returned as read.
			BinaryStreamHelper.WriteString(request, input);
			request.Write(waitSeconds);
			request.Write(level);

			using (System.IO.Stream responseStream = _dispatch("TestWait", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				string result = BinaryStreamHelper.ReadString(response);

				return result;
			}
		}
	}

	/// <summary>
	/// The reply holds the optional output stream first, then its hash string.
	/// </summary>
	void IAdminApi.TestRpc(RalviRio.Core.MSMemoryStream inputData, string inputDataHash, long outputCompressableBytes, long outputUncompressableBytes, out RalviRio.Core.MSMemoryStream outputData, out string outputDataHash)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			if (inputData != null) { request.Write(true); inputData.Serialize(request); }
			else { request.Write(false); }
			// inputDataHash is sent after the optional input stream. It is neither computed nor
			// checked here.
			BinaryStreamHelper.WriteString(request, inputDataHash);
			request.Write(outputCompressableBytes);
			request.Write(outputUncompressableBytes);

			using (System.IO.Stream responseStream = _dispatch("TestRpc", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				if (response.ReadBoolean()) { outputData = RalviRio.Core.MSMemoryStream.Deserialize(response); }
				else { outputData = null; }
				// outputDataHash is read even when outputData was null, so the server writes the
				// string in both cases.
				outputDataHash = BinaryStreamHelper.ReadString(response);
				
			}
		}
	}

	/// <summary>
	/// Field order is four strings, isAdmin, then three enums each sent as Int32. UserUpdate uses
	/// the same order without the password.
	/// </summary>
	void IAdminApi.UserAdd(string userName, string password, string distinguishedName, string fullName, bool isAdmin, UserRights rights, LoginPrivilege loginPrivileges, AuthenticationMode auth)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, userName);
			// The four strings go in this order, and UserUpdate drops only the password slot.
			BinaryStreamHelper.WriteString(request, password);
			BinaryStreamHelper.WriteString(request, distinguishedName);
			BinaryStreamHelper.WriteString(request, fullName);
			request.Write(isAdmin);
			request.Write((int)rights);
			request.Write((int)loginPrivileges);
			request.Write((int)auth);

			using (System.IO.Stream responseStream = _dispatch("UserAdd", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Three strings: userName, folder, name.
	/// </summary>
	void IAdminApi.UserDataDelete(string userName, string folder, string name)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, userName);
			BinaryStreamHelper.WriteString(request, folder);
			BinaryStreamHelper.WriteString(request, name);

			using (System.IO.Stream responseStream = _dispatch("UserDataDelete", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	string[] IAdminApi.UserDataList(string userName, string folder)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, userName);
			BinaryStreamHelper.WriteString(request, folder);

			using (System.IO.Stream responseStream = _dispatch("UserDataList", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				string[] result;
				// The same -1-for-null string array as ServerGetMissingFilters.
				int num = response.ReadInt32();
				if (num != -1)
				{
					result = new string[num];
					for (int i = 0; i < num; i++) result[i] = BinaryStreamHelper.ReadString(response);
				}
				else { result = null; }

				return result;
			}
		}
	}

	/// <summary>
	/// Three strings in, one string out.
	/// </summary>
	string IAdminApi.UserDataLoad(string userName, string folder, string name)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, userName);
			BinaryStreamHelper.WriteString(request, folder);
			BinaryStreamHelper.WriteString(request, name);

			using (System.IO.Stream responseStream = _dispatch("UserDataLoad", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				string result = BinaryStreamHelper.ReadString(response);

				return result;
			}
		}
	}

	void IAdminApi.UserDataSave(string userName, string folder, string name, string data)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, userName);
			BinaryStreamHelper.WriteString(request, folder);
			BinaryStreamHelper.WriteString(request, name);
			// data is the fourth string, after the three that name the item.
			BinaryStreamHelper.WriteString(request, data);

			using (System.IO.Stream responseStream = _dispatch("UserDataSave", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// No folder field here, unlike UserDataSave: userName, name, data.
	/// </summary>
	void IAdminApi.UserDataSaveAppPassword(string userName, string name, string data)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, userName);
			BinaryStreamHelper.WriteString(request, name);
			BinaryStreamHelper.WriteString(request, data);

			using (System.IO.Stream responseStream = _dispatch("UserDataSaveAppPassword", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// userName then name, with an error-flag-only reply.
	/// </summary>
	void IAdminApi.UserDataDeleteAppPassword(string userName, string name)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, userName);
			BinaryStreamHelper.WriteString(request, name);

			using (System.IO.Stream responseStream = _dispatch("UserDataDeleteAppPassword", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// One userName string in, error flag only out.
	/// </summary>
	void IAdminApi.UserDelete(string userName)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, userName);

			using (System.IO.Stream responseStream = _dispatch("UserDelete", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	void IAdminApi.UserRename(string oldUserName, string newUserName)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// oldUserName comes before newUserName.
			BinaryStreamHelper.WriteString(request, oldUserName);
			BinaryStreamHelper.WriteString(request, newUserName);

			using (System.IO.Stream responseStream = _dispatch("UserRename", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Empty request. The reply is a flagged LongStringDictionary, the same type ProfileDict
	/// returns.
	/// </summary>
	LongStringDictionary IAdminApi.UserDict()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("UserDict", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				LongStringDictionary result;
				if (response.ReadBoolean()) { result = LongStringDictionary.Deserialize(response); }
				else { result = default(LongStringDictionary); }

				return result;
			}
		}
	}

	RalviRio.Common.Types.UserInfo IAdminApi.UserGetInfo(string userName, bool includeFolderAccess, bool includeMappings)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, userName);
			// Two Booleans after the userName string. The reply is a UserInfo, or null when its
			// flag is 0.
			request.Write(includeFolderAccess);
			request.Write(includeMappings);

			using (System.IO.Stream responseStream = _dispatch("UserGetInfo", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				RalviRio.Common.Types.UserInfo result;
				if (response.ReadBoolean()) { result = RalviRio.Common.Types.UserInfo.Deserialize(response); }
				else { result = null; }

				return result;
			}
		}
	}

	UserInfoList IAdminApi.UserList(bool includeFolderAccess, bool includeMappings)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// Same two Booleans as UserGetInfo, without the userName in front.
			request.Write(includeFolderAccess);
			request.Write(includeMappings);

			using (System.IO.Stream responseStream = _dispatch("UserList", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				UserInfoList result;
				if (response.ReadBoolean()) { result = UserInfoList.Deserialize(response); }
				else { result = default(UserInfoList); }

				return result;
			}
		}
	}

	/// <summary>
	/// Empty request. The reply is read as one string, not as a dictionary type.
	/// </summary>
	string IAdminApi.UserPrimarySmtpMappingDict()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("UserPrimarySmtpMappingDict", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				string result = BinaryStreamHelper.ReadString(response);

				return result;
			}
		}
	}

	void IAdminApi.UserSetFolderAccess(string userName, string folder, FolderAccessRights access)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, userName);
			BinaryStreamHelper.WriteString(request, folder);
			// The rights enum travels as its Int32 value after the two strings.
			request.Write((int)access);

			using (System.IO.Stream responseStream = _dispatch("UserSetFolderAccess", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// One userName string in, error flag only out.
	/// </summary>
	void IAdminApi.UserClearFolderAccess(string userName)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, userName);

			using (System.IO.Stream responseStream = _dispatch("UserClearFolderAccess", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	void IAdminApi.UserSetMappings(string userName, string type, string[] objects)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, userName);
			BinaryStreamHelper.WriteString(request, type);
			// A null objects array sends -1. Each entry is a plain string with no presence flag.
			if (objects != null)
			{
				request.Write(objects.Length);
				for (int i = 0; i < objects.Length; i++) BinaryStreamHelper.WriteString(request, objects[i]);
			}
			else { request.Write(-1); }

			using (System.IO.Stream responseStream = _dispatch("UserSetMappings", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// userName then password.
	/// </summary>
	void IAdminApi.UserSetPassword(string userName, string password)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, userName);
			BinaryStreamHelper.WriteString(request, password);

			using (System.IO.Stream responseStream = _dispatch("UserSetPassword", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	void IAdminApi.UserUpdate(string userName, string distinguishedName, string fullName, bool isAdmin, UserRights rights, LoginPrivilege loginPrivileges, AuthenticationMode auth)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// The same order as UserAdd without the password, so both requests end with the 1-byte
			// Boolean and three Int32 enums (13 bytes).
			BinaryStreamHelper.WriteString(request, userName);
			BinaryStreamHelper.WriteString(request, distinguishedName);
			BinaryStreamHelper.WriteString(request, fullName);
			request.Write(isAdmin);
			request.Write((int)rights);
			request.Write((int)loginPrivileges);
			request.Write((int)auth);

			using (System.IO.Stream responseStream = _dispatch("UserUpdate", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// One userName string in, error flag only out.
	/// </summary>
	void IAdminApi.UserInitializeMFA(string userName)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, userName);

			using (System.IO.Stream responseStream = _dispatch("UserInitializeMFA", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Same request shape as UserInitializeMFA under a different dispatch name.
	/// </summary>
	void IAdminApi.UserDisableMFA(string userName)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, userName);

			using (System.IO.Stream responseStream = _dispatch("UserDisableMFA", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// enabled is the whole request, one byte.
	/// </summary>
	void IAdminApi.CloudSetArchiveAdminEnabled(bool enabled)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(enabled);

			using (System.IO.Stream responseStream = _dispatch("CloudSetArchiveAdminEnabled", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Empty request. One Boolean with no presence flag comes back.
	/// </summary>
	bool IAdminApi.CloudGetArchiveAdminEnabled()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("CloudGetArchiveAdminEnabled", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				bool result = response.ReadBoolean();

				return result;
			}
		}
	}

	/// <summary>
	/// Empty request. A flagged ProcessStatistics comes back.
	/// </summary>
	ProcessStatistics IAdminApi.CloudGetProcessLiveStatistics()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("CloudGetProcessLiveStatistics", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				ProcessStatistics result;
				if (response.ReadBoolean()) { result = ProcessStatistics.Deserialize(response); }
				else { result = default(ProcessStatistics); }

				return result;
			}
		}
	}

	/// <summary>
	/// Two bare Int32 values read in the order used licenses, then active users.
	/// </summary>
	void IAdminApi.CloudGetUserLicenseCount(out int usedLicenseCount, out int activeUserCount)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("CloudGetUserLicenseCount", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				usedLicenseCount = response.ReadInt32();
				activeUserCount = response.ReadInt32();
				return;
			}
		}
	}

	/// <summary>
	/// Empty request. A flagged TimeZoneList comes back.
	/// </summary>
	TimeZoneList IAdminApi.TimeZoneList()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("TimeZoneList", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				TimeZoneList result;
				if (response.ReadBoolean()) { result = TimeZoneList.Deserialize(response); }
				else { result = default(TimeZoneList); }

				return result;
			}
		}
	}

	/// <summary>
	/// The 8-byte jobID in, a flagged ScheduledJob out.
	/// </summary>
	ScheduledJob IAdminApi.JobGetInfo(long jobID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(jobID);

			using (System.IO.Stream responseStream = _dispatch("JobGetInfo", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				ScheduledJob result;
				if (response.ReadBoolean()) { result = ScheduledJob.Deserialize(response); }
				else { result = default(ScheduledJob); }

				return result;
			}
		}
	}

	/// <summary>
	/// The 8-byte jobID only.
	/// </summary>
	void IAdminApi.JobDelete(long jobID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(jobID);

			using (System.IO.Stream responseStream = _dispatch("JobDelete", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// The 8-byte jobID only, under the JobRun dispatch name.
	/// </summary>
	void IAdminApi.JobRun(long jobID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(jobID);

			using (System.IO.Stream responseStream = _dispatch("JobRun", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	ScheduledJob IAdminApi.JobAddOrUpdate(ScheduledJob job)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// The job is sent flagged, and the returned ScheduledJob is a separate object read
			// from the reply.
			if (job != null) { request.Write(true); job.Serialize(request); }
			else { request.Write(false); }

			using (System.IO.Stream responseStream = _dispatch("JobAddOrUpdate", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				ScheduledJob result;
				if (response.ReadBoolean()) { result = ScheduledJob.Deserialize(response); }
				else { result = default(ScheduledJob); }

				return result;
			}
		}
	}

	/// <summary>
	/// The 8-byte jobID only.
	/// </summary>
	void IAdminApi.JobCancelAsync(long jobID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(jobID);

			using (System.IO.Stream responseStream = _dispatch("JobCancelAsync", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// dateRangeUtc is serialized without a flag, the same as WorkerResultList. The optional jobID
	/// is a flag plus an Int64.
	/// </summary>
	JobResultList IAdminApi.JobResultList(DateRange dateRangeUtc, System.Nullable<long> jobID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// jobID uses the flag-then-Int64 form after the date range.
			dateRangeUtc.Serialize(request);
			if (jobID.HasValue) { request.Write(true); request.Write(jobID.Value); }
			else { request.Write(false); }

			using (System.IO.Stream responseStream = _dispatch("JobResultList", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				JobResultList result;
				if (response.ReadBoolean()) { result = JobResultList.Deserialize(response); }
				else { result = default(JobResultList); }

				return result;
			}
		}
	}

	/// <summary>
	/// Empty request. A flagged JobScheduleList comes back.
	/// </summary>
	JobScheduleList IAdminApi.JobStatusList()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("JobStatusList", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				JobScheduleList result;
				if (response.ReadBoolean()) { result = JobScheduleList.Deserialize(response); }
				else { result = default(JobScheduleList); }

				return result;
			}
		}
	}

	/// <summary>
	/// The 8-byte jobResultID in, one string out.
	/// </summary>
	string IAdminApi.JobResultDownload(long jobResultID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(jobResultID);

			using (System.IO.Stream responseStream = _dispatch("JobResultDownload", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				string result = BinaryStreamHelper.ReadString(response);

				return result;
			}
		}
	}

	/// <summary>
	/// waitForResult is optional. Without it only a false flag is sent. Returns null when the reply
	/// flag is false.
	/// </summary>
	RalviRio.Common.Search.AsyncSearchStatus IAdminApi.MessageSearchAsyncRun(RalviRio.Common.Types.MessageSearchCriteria criteria, string sortCriteria, System.Nullable<int> waitForResult)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			if (criteria != null) { request.Write(true); criteria.Serialize(request); }
			else { request.Write(false); }
			// sortCriteria is a plain string between the flagged criteria and the optional wait
			// value.
			BinaryStreamHelper.WriteString(request, sortCriteria);
			if (waitForResult.HasValue) { request.Write(true); request.Write(waitForResult.Value); }
			else { request.Write(false); }

			using (System.IO.Stream responseStream = _dispatch("MessageSearchAsyncRun", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				RalviRio.Common.Search.AsyncSearchStatus result;
				if (response.ReadBoolean()) { result = RalviRio.Common.Search.AsyncSearchStatus.Deserialize(response); }
				else { result = null; }

				return result;
			}
		}
	}

	RalviRio.Common.Search.AsyncSearchStatus IAdminApi.MessageSearchAsyncGetStatus(string searchID, System.Nullable<int> waitForResult)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, searchID);
			// searchID first, then the optional wait value as a flag plus an Int32.
			if (waitForResult.HasValue) { request.Write(true); request.Write(waitForResult.Value); }
			else { request.Write(false); }

			using (System.IO.Stream responseStream = _dispatch("MessageSearchAsyncGetStatus", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				RalviRio.Common.Search.AsyncSearchStatus result;
				if (response.ReadBoolean()) { result = RalviRio.Common.Search.AsyncSearchStatus.Deserialize(response); }
				else { result = null; }

				return result;
			}
		}
	}

	/// <summary>
	/// One searchID string in, error flag only out.
	/// </summary>
	void IAdminApi.MessageSearchAsyncCancelAsync(string searchID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, searchID);

			using (System.IO.Stream responseStream = _dispatch("MessageSearchAsyncCancelAsync", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// The start and count are optional and each flagged. sortCriteria follows them.
	/// </summary>
	SearchResultCache IAdminApi.MessageSearchAsyncResultGetItems(string cacheID, System.Nullable<int> messageIndexStart, System.Nullable<int> messageCount, string sortCriteria)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, cacheID);
			// Start 0 and count 50 write 1 + 4 and 1 + 4 bytes. Leaving both null writes two 0
			// bytes before sortCriteria.
			if (messageIndexStart.HasValue) { request.Write(true); request.Write(messageIndexStart.Value); }
			else { request.Write(false); }
			if (messageCount.HasValue) { request.Write(true); request.Write(messageCount.Value); }
			else { request.Write(false); }
			BinaryStreamHelper.WriteString(request, sortCriteria);

			using (System.IO.Stream responseStream = _dispatch("MessageSearchAsyncResultGetItems", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				SearchResultCache result;
				if (response.ReadBoolean()) { result = SearchResultCache.Deserialize(response); }
				else { result = default(SearchResultCache); }

				return result;
			}
		}
	}

	SearchResultCache IAdminApi.MessageSearchAsyncResultFindItem(string cacheID, int gid, long mid, string sortCriteria)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, cacheID);
			// cacheID, gid (4 bytes), mid (8 bytes), then sortCriteria.
			request.Write(gid);
			request.Write(mid);
			BinaryStreamHelper.WriteString(request, sortCriteria);

			using (System.IO.Stream responseStream = _dispatch("MessageSearchAsyncResultFindItem", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				SearchResultCache result;
				if (response.ReadBoolean()) { result = SearchResultCache.Deserialize(response); }
				else { result = default(SearchResultCache); }

				return result;
			}
		}
	}

	/// <summary>
	/// One cacheID string in, one Boolean out.
	/// </summary>
	bool IAdminApi.MessageSearchAsyncResultKeepAlive(string cacheID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, cacheID);

			using (System.IO.Stream responseStream = _dispatch("MessageSearchAsyncResultKeepAlive", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				bool result = response.ReadBoolean();

				return result;
			}
		}
	}

	/// <summary>
	/// Same shape as MessageSearchAsyncResultKeepAlive under a different dispatch name.
	/// </summary>
	bool IAdminApi.MessageSearchAsyncResultFree(string cacheID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, cacheID);

			using (System.IO.Stream responseStream = _dispatch("MessageSearchAsyncResultFree", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				bool result = response.ReadBoolean();

				return result;
			}
		}
	}

	/// <summary>
	/// Identifiers are serialized with no per-item flag, and a null array is sent as -1.
	/// </summary>
	bool IAdminApi.MessageSearchAsyncResultRemoveItems(string cacheID, RalviRio.Common.Types.MessageIdentifier[] messageList)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			BinaryStreamHelper.WriteString(request, cacheID);
			if (messageList != null)
			{
				request.Write(messageList.Length);
				// Each identifier's body follows the previous one directly. The count written
				// first is the only way to tell where the array ends.
				for (int i = 0; i < messageList.Length; i++) messageList[i].Serialize(request);
			}
			else { request.Write(-1); }

			using (System.IO.Stream responseStream = _dispatch("MessageSearchAsyncResultRemoveItems", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				bool result = response.ReadBoolean();

				return result;
			}
		}
	}

	/// <summary>
	/// Empty request. The JSON comes back as one string and is not parsed here.
	/// </summary>
	string IAdminApi.TelemetryGenerateCurrentJSON()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("TelemetryGenerateCurrentJSON", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				string result = BinaryStreamHelper.ReadString(response);

				return result;
			}
		}
	}

	/// <summary>
	/// Empty request, one Boolean reply.
	/// </summary>
	bool IAdminApi.TelemetryGetEnabled()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("TelemetryGetEnabled", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				bool result = response.ReadBoolean();

				return result;
			}
		}
	}

	/// <summary>
	/// value is the whole request, one byte.
	/// </summary>
	void IAdminApi.TelemetrySetEnabled(bool value)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(value);

			using (System.IO.Stream responseStream = _dispatch("TelemetrySetEnabled", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Three states come back: a false presence flag gives null, otherwise the next Boolean is the
	/// value.
	/// </summary>
	System.Nullable<bool> IAdminApi.UpdateCheckGetEnabled()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("UpdateCheckGetEnabled", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				System.Nullable<bool> result;
				// With no error, reply bytes 1 then 0 give false, while a single 0 gives null and
				// nothing more is read.
				if (response.ReadBoolean()) { result = response.ReadBoolean(); }
				else { result = null; }

				return result;
			}
		}
	}

	/// <summary>
	/// The setter takes a plain bool, so a null value cannot be sent even though the getter can
	/// return one.
	/// </summary>
	void IAdminApi.UpdateCheckSetEnabled(bool value)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(value);

			using (System.IO.Stream responseStream = _dispatch("UpdateCheckSetEnabled", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Empty request, one Boolean with no presence flag.
	/// </summary>
	bool IAdminApi.LicenseUpdateCheckGetEnabled()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("LicenseUpdateCheckGetEnabled", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				bool result = response.ReadBoolean();

				return result;
			}
		}
	}

	/// <summary>
	/// value is the whole request, one byte.
	/// </summary>
	void IAdminApi.LicenseUpdateCheckSetEnabled(bool value)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(value);

			using (System.IO.Stream responseStream = _dispatch("LicenseUpdateCheckSetEnabled", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// An optional enum is sent as a flag plus Int32, then recipients as a length plus strings (or
	/// -1), then an optional time zone.
	/// </summary>
	void IAdminApi.StatusReportSend(System.Nullable<RalviRio.Common.Types.DateRangeType> dateRange, string[] recipients, TimeZoneEntry timeZone)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// A null dateRange, recipients {"a"} and a null timeZone write 0, Int32 1, one string,
			// then 0.
			if (dateRange.HasValue) { request.Write(true); request.Write((int)dateRange.Value); }
			else { request.Write(false); }
			if (recipients != null)
			{
				request.Write(recipients.Length);
				for (int i = 0; i < recipients.Length; i++) BinaryStreamHelper.WriteString(request, recipients[i]);
			}
			else { request.Write(-1); }
			if (timeZone != null) { request.Write(true); timeZone.Serialize(request); }
			else { request.Write(false); }

			using (System.IO.Stream responseStream = _dispatch("StatusReportSend", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Empty request. A flagged RetentionPolicyList comes back.
	/// </summary>
	RetentionPolicyList IAdminApi.RetentionPoliciesGet()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("RetentionPoliciesGet", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				RetentionPolicyList result;
				if (response.ReadBoolean()) { result = RetentionPolicyList.Deserialize(response); }
				else { result = default(RetentionPolicyList); }

				return result;
			}
		}
	}

	/// <summary>
	/// A null list sends a single 0 byte as the whole request.
	/// </summary>
	void IAdminApi.RetentionPoliciesSet(RetentionPolicyList retentionPolicies)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			if (retentionPolicies != null) { request.Write(true); retentionPolicies.Serialize(request); }
			else { request.Write(false); }

			using (System.IO.Stream responseStream = _dispatch("RetentionPoliciesSet", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// The 16 Guid bytes only.
	/// </summary>
	void IAdminApi.RetentionPoliciesProcess(System.Guid terminalID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(terminalID.ToByteArray());

			using (System.IO.Stream responseStream = _dispatch("RetentionPoliciesProcess", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	/// <summary>
	/// Three optional policies read in the order keep, maximum keep, delete. Each is null when its
	/// flag is false.
	/// </summary>
	void IAdminApi.RetentionPoliciesGetRetentionDetails(int gid, long mid, out RetentionPolicy keepPolicy, out RetentionPolicy maximumKeepPolicy, out RetentionPolicy deletePolicy)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(gid);
			request.Write(mid);

			using (System.IO.Stream responseStream = _dispatch("RetentionPoliciesGetRetentionDetails", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				if (response.ReadBoolean()) { keepPolicy = RetentionPolicy.Deserialize(response); }
				else { keepPolicy = null; }
				if (response.ReadBoolean()) { maximumKeepPolicy = RetentionPolicy.Deserialize(response); }
				else { maximumKeepPolicy = null; }
				if (response.ReadBoolean()) { deletePolicy = RetentionPolicy.Deserialize(response); }
				else { deletePolicy = null; }
				
			}
		}
	}

	/// <summary>
	/// Flags enum read from an Int32 and not checked against the defined values.
	/// </summary>
	ArchiveProblemFlags IAdminApi.RetentionPoliciesGetErrors()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("RetentionPoliciesGetErrors", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				ArchiveProblemFlags result = (ArchiveProblemFlags)(response.ReadInt32());

				return result;
			}
		}
	}

	/// <summary>
	/// Empty request. A flagged CredentialCollection comes back.
	/// </summary>
	CredentialCollection IAdminApi.CredentialsGet()
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
		
			using (System.IO.Stream responseStream = _dispatch("CredentialsGet", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				CredentialCollection result;
				if (response.ReadBoolean()) { result = CredentialCollection.Deserialize(response); }
				else { result = default(CredentialCollection); }

				return result;
			}
		}
	}

	/// <summary>
	/// The 8-byte credentialID in, a flagged Credential out.
	/// </summary>
	Credential IAdminApi.CredentialGet(long credentialID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(credentialID);

			using (System.IO.Stream responseStream = _dispatch("CredentialGet", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				Credential result;
				if (response.ReadBoolean()) { result = Credential.Deserialize(response); }
				else { result = default(Credential); }

				return result;
			}
		}
	}

	Credential IAdminApi.CredentialAdd(Credential credential)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// The credential is sent flagged, and a separate Credential is read from the reply.
			if (credential != null) { request.Write(true); credential.Serialize(request); }
			else { request.Write(false); }

			using (System.IO.Stream responseStream = _dispatch("CredentialAdd", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				Credential result;
				if (response.ReadBoolean()) { result = Credential.Deserialize(response); }
				else { result = default(Credential); }

				return result;
			}
		}
	}

	void IAdminApi.CredentialChangeDescription(long credentialID, string description)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// credentialID as 8 bytes, then the description string.
			request.Write(credentialID);
			BinaryStreamHelper.WriteString(request, description);

			using (System.IO.Stream responseStream = _dispatch("CredentialChangeDescription", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	void IAdminApi.CredentialChangeSettings(long credentialID, CredentialSettings setting)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			request.Write(credentialID);
			// credentialID, then the flagged settings. With setting null the request is 9 bytes.
			if (setting != null) { request.Write(true); setting.Serialize(request); }
			else { request.Write(false); }

			using (System.IO.Stream responseStream = _dispatch("CredentialChangeSettings", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	void IAdminApi.CredentialDelete(long credentialID)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// The 8-byte credentialID only.
			request.Write(credentialID);

			using (System.IO.Stream responseStream = _dispatch("CredentialDelete", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				
			}
		}
	}

	SessionStateRecord IAdminApi.AuthenticationSessionGetState(RalviRio.Core.MSBinaryString sessionId)
	{
		using (RalviRio.Core.MSMemoryStream requestStream = new RalviRio.Core.MSMemoryStream())
		{
			System.IO.BinaryWriter request = new System.IO.BinaryWriter(requestStream);
			// The session id goes through the binary-string writer, the same helper used for
			// worker ids and lock handles.
			BinaryWriteHelper.MSWriteBinaryString(request, sessionId);

			using (System.IO.Stream responseStream = _dispatch("AuthenticationSessionGetState", requestStream))
			{
				System.IO.BinaryReader response = new System.IO.BinaryReader(responseStream);
				if (response.ReadBoolean()) throw RalviRio.Common.Interfaces.ServerException.Deserialize(response);
				SessionStateRecord result;
				if (response.ReadBoolean()) { result = SessionStateRecord.Deserialize(response); }
				else { result = default(SessionStateRecord); }

				return result;
			}
		}
	}
}
