/*
 * Decodes one administration request from a binary stream and encodes its reply on another,
 * keeping no state between calls. Invoke switches on the method name, reads that method's
 * arguments in a fixed order, calls the matching IAdminApi member inside a try, and then writes
 * either an error record or the results. ServerLoginFailedException is the only exception rethrown
 * out of Invoke, so it leaves without any reply bytes. Every other exception thrown by the
 * implementation becomes an error record. Each MSMemoryStream and MimeEntity2 value decoded or
 * returned here is disposed before its case returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RalviRio.Common.Interfaces;
using RalviRio.Common.Search;
using RalviRio.Common.Types;
using RalviRio.Core;

/// <summary>
/// Maps an operation name read from the request onto one call of IAdminApi. For each call it
/// decodes the arguments from the reader and writes the outcome to the writer. Every response
/// starts with a bool error flag. True means a serialized exception follows. False means the
/// operation's results follow in a fixed order that the client must read back in the same order.
/// </summary>
internal static class RpcDispatcher
{
    /// <summary>
    /// The caller must leave the reader positioned just after the method name. Arguments are read
    /// in exactly the order they are declared here, so the order of reads in each case is part of
    /// the wire format. Changing it breaks every client that speaks the current layout.
    /// </summary>
    public static void Invoke(IAdminApi impl, string method, BinaryReader reader, BinaryWriter writer)
    {
        // The match is ordinal and case-sensitive. Any name not listed here falls through to the
        // default case, which writes a "method not found" error instead of throwing.
        switch (method)
        {
            // Takes no arguments, so nothing more is read after the method name. On success the
            // reply is false, then the sessions in the count and per-element flag layout. An empty
            // array gives false followed by a zero count, which is five bytes in all.
            case "ActiveSessionList":
            {
                SessionState[] sessions;

                // The call is wrapped so that failures become an error response rather than ending
                // the connection.
                try
                {
                    sessions = impl.ActiveSessionList();
                }
                catch (ServerLoginFailedException)
                {
                    // A bare throw keeps the original stack trace. Catch clauses are tried in
                    // order, so this more specific clause runs before the general one below and
                    // the login failure is never turned into an error record.
                    throw;
                }
                catch (Exception ex)
                {
                    // The error flag and the serialized exception make up the whole reply. The
                    // early return keeps the success path below from adding any further bytes to
                    // it.
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                // The success flag is written only after the call has returned. This means a
                // failure can never leave partial result data in front of an error record.
                writer.Write(false);

                // Array encoding: a count of -1 means a null array. Otherwise the length is
                // followed by one presence flag per element, and the element's data follows only
                // when its flag is true. For example, [a, null] is written as 2, true, a, false.
                if (sessions != null)
                {
                    writer.Write(sessions.Length);

                    for (var i = 0; i < sessions.Length; i++)
                    {
                        if (sessions[i] != null)
                        {
                            writer.Write(true);
                            sessions[i].Serialize(writer);
                        }
                        else
                        {
                            writer.Write(false);
                        }
                    }
                }
                else
                {
                    writer.Write(-1);
                }

                // Every case ends in return because C# does not allow control to fall from one
                // switch section into the next.
                return;
            }

            // Request: a 16-byte key, the method string, then a PropertyBag behind a presence
            // flag. Without a bag the request ends in a single false byte after the string. Reply
            // on success: false, then one string.
            case "ApiInvoke":
            {
                // A Guid travels as its 16-byte ToByteArray form. ReadBytes returns fewer bytes at
                // end of stream, and the Guid constructor throws unless it gets exactly 16, so a
                // truncated request fails here.
                var apiKey = new Guid(reader.ReadBytes(16));
                var apiMethod = BinaryStreamHelper.ReadString(reader);
                PropertyBag parameters = null;

                // Nullable objects are sent as a presence flag, followed by the object only when
                // the flag is true.
                if (reader.ReadBoolean())
                {
                    parameters = PropertyBag.Deserialize(reader);
                }

                string result;

                try
                {
                    result = impl.ApiInvoke(apiKey, apiMethod, parameters);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                BinaryStreamHelper.WriteString(writer, result);
                return;
            }

            // No arguments. The reply is false followed by the help string, or true followed by an
            // error record.
            case "ApiHelp":
            {
                string result;

                try
                {
                    result = impl.ApiHelp();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                BinaryStreamHelper.WriteString(writer, result);
                return;
            }

            // Request: a bool, one character, then two string arrays, each sent as a count (-1 for
            // null) followed by that many strings. The call returns nothing, so a successful reply
            // is the single false byte.
            case "AuditProfileRun":
            {
                var forceRun = reader.ReadBoolean();
                // ReadChar consumes as many bytes as the reader's encoding needs for one
                // character, so the client must encode this character with a matching encoding or
                // every later field shifts.
                var currentMode = reader.ReadChar();

                string[] allProfileNames = null;
                // Incoming string arrays use the same count convention: -1 stands for null. Any
                // other negative count skips the loop and yields an empty array.
                var allProfileNameCount = reader.ReadInt32();

                // Argument decoding happens outside the try below. A malformed request therefore
                // surfaces as an exception from Invoke rather than as a serialized error.
                if (allProfileNameCount != -1)
                {
                    var names = new List<string>();

                    for (var i = 0; i < allProfileNameCount; i++)
                    {
                        names.Add(BinaryStreamHelper.ReadString(reader));
                    }

                    allProfileNames = names.ToArray();
                }

                string[] profileNames = null;
                // The second array is read only after all of the first array's strings. A wrong
                // first count therefore misplaces every field after it, including this count.
                var profileNameCount = reader.ReadInt32();

                if (profileNameCount != -1)
                {
                    var names = new List<string>();

                    for (var i = 0; i < profileNameCount; i++)
                    {
                        names.Add(BinaryStreamHelper.ReadString(reader));
                    }

                    profileNames = names.ToArray();
                }

                try
                {
                    impl.AuditProfileRun(forceRun, currentMode, allProfileNames, profileNames);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a 16-byte id, two UTC DateTimes, two strings, an optional bool, and an
            // Int32 limit. The reply ends with the moreEventsAvailable bool, so a client that has
            // read all the events must still read one more byte.
            case "AuditLogReadEvents":
            {
                var gid = new Guid(reader.ReadBytes(16));
                var from = BinaryReadHelper.MSReadDateTimeUtc(reader);
                var to = BinaryReadHelper.MSReadDateTimeUtc(reader);
                var grepText = BinaryStreamHelper.ReadString(reader);
                var sortOrder = BinaryStreamHelper.ReadString(reader);
                // A nullable bool is sent as a presence flag followed by the value, so it takes
                // two bools on the wire when set and one when null.
                bool? noErrorsOnly = null;

                if (reader.ReadBoolean())
                {
                    noErrorsOnly = reader.ReadBoolean();
                }

                // The limit is read as a raw Int32 and passed on without a range check here, so
                // zero or a negative value reaches the implementation unchanged.
                var maximumCount = reader.ReadInt32();

                AuditEvent[] events;
                bool moreEventsAvailable;

                try
                {
                    events = impl.AuditLogReadEvents(gid, from, to, grepText, sortOrder, noErrorsOnly, maximumCount,
                        out moreEventsAvailable);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (events != null)
                {
                    writer.Write(events.Length);

                    for (var i = 0; i < events.Length; i++)
                    {
                        if (events[i] != null)
                        {
                            writer.Write(true);
                            events[i].Serialize(writer);
                        }
                        else
                        {
                            writer.Write(false);
                        }
                    }
                }
                else
                {
                    writer.Write(-1);
                }

                // The out value is written after the array, and this is always the last field of
                // the response.
                writer.Write(moreEventsAvailable);
                return;
            }

            // Request: a single Int32. A successful reply is two bytes, false and then the bool
            // result.
            case "AuditEnabled":
            {
                // The int is cast without any range check, so undefined enum values pass straight
                // through to the implementation.
                var eventType = (AuditEventType)reader.ReadInt32();
                bool result;

                try
                {
                    result = impl.AuditEnabled(eventType);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // Request: a 16-byte id and one UTC DateTime. Reply on success: false, then a presence
            // flag, then the stream's own serialized form when the flag is true.
            case "AuditLogGetExportDataForDate":
            {
                // The stream is declared outside the try so that the finally block can dispose it
                // on every path. That includes the early return after an error and any exception
                // thrown while serializing.
                MSMemoryStream result = null;

                try
                {
                    // Here the arguments are read inside the outer try. This is harmless, because
                    // no stream exists yet when they are read.
                    var gid = new Guid(reader.ReadBytes(16));
                    var date = BinaryReadHelper.MSReadDateTimeUtc(reader);

                    try
                    {
                        result = impl.AuditLogGetExportDataForDate(gid, date);
                    }
                    catch (ServerLoginFailedException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        writer.Write(true);
                        ServerException.Serialize(writer, ex);
                        // This return still runs the outer finally. result is still null at that
                        // point, because the assignment never completed when the call threw, so
                        // nothing is disposed.
                        return;
                    }

                    writer.Write(false);

                    if (result != null)
                    {
                        writer.Write(true);
                        result.Serialize(writer);
                    }
                    else
                    {
                        writer.Write(false);
                    }
                }
                finally
                {
                    // Disposing here is what releases the result after it has been written. The
                    // dispatcher treats the returned stream as its own to dispose.
                    DisposeHelper.SafeDisposeAndNull(ref result);
                }

                return;
            }

            // Request: a 16-byte id, a UTC DateTime and a lock path string, in that order. The
            // reply is the flag alone.
            case "AuditLogDeleteLogFilesForDate":
            {
                var gid = new Guid(reader.ReadBytes(16));
                var date = BinaryReadHelper.MSReadDateTimeUtc(reader);
                var lockPath = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.AuditLogDeleteLogFilesForDate(gid, date, lockPath);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a 16-byte id then an Int32, 20 bytes after the name. No range is checked
            // here, so a value such as 150 or -1 reaches the implementation unchanged.
            case "AuditLogSetPercentProgress":
            {
                var gid = new Guid(reader.ReadBytes(16));
                var percentProgress = reader.ReadInt32();

                try
                {
                    impl.AuditLogSetPercentProgress(gid, percentProgress);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // No arguments. DateTime is a value type, so a successful reply always carries a date
            // after false, with no presence flag in front of it.
            case "AuditLogGetOldestLogFileDate":
            {
                DateTime result;

                try
                {
                    result = impl.AuditLogGetOldestLogFileDate();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                // DateTimes are written with the project's UTC helper, which matches the
                // MSReadDateTimeUtc calls used for inputs.
                BinaryWriteHelper.MSWriteDateTimeUtc(writer, result);
                return;
            }

            // Request: one UTC DateTime. Reply: false, then the status object behind a presence
            // flag.
            case "DashboardGetInfo":
            {
                var serverDate = BinaryReadHelper.MSReadDateTimeUtc(reader);
                ServerStatus result;

                try
                {
                    result = impl.DashboardGetInfo(serverDate);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // No arguments. The reply uses the count and per-element flag layout: two groups with
            // the second one null give false, 2, true, the group data, false.
            case "DirectoryGetGroups":
            {
                UserGroupSummary[] groups;

                try
                {
                    groups = impl.DirectoryGetGroups();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (groups != null)
                {
                    writer.Write(groups.Length);

                    for (var i = 0; i < groups.Length; i++)
                    {
                        if (groups[i] != null)
                        {
                            writer.Write(true);
                            groups[i].Serialize(writer);
                        }
                        else
                        {
                            writer.Write(false);
                        }
                    }
                }
                else
                {
                    writer.Write(-1);
                }

                return;
            }

            // Request: one bool, so a full sync request is the method name followed by a single
            // byte of value 1. Reply: the users in the count and per-element flag layout.
            case "DirectorySync":
            {
                var performFullSync = reader.ReadBoolean();
                UserInfo2[] users;

                try
                {
                    users = impl.DirectorySync(performFullSync);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (users != null)
                {
                    writer.Write(users.Length);

                    for (var i = 0; i < users.Length; i++)
                    {
                        if (users[i] != null)
                        {
                            writer.Write(true);
                            users[i].Serialize(writer);
                        }
                        else
                        {
                            writer.Write(false);
                        }
                    }
                }
                else
                {
                    writer.Write(-1);
                }

                return;
            }

            // Request: user name, then password, both read as strings. The reply is false plus a
            // bool. Swapping the two reads would hand the password to the user name parameter.
            case "DirectoryTestAuthentication":
            {
                var userName = BinaryStreamHelper.ReadString(reader);
                var password = BinaryStreamHelper.ReadString(reader);
                bool result;

                try
                {
                    result = impl.DirectoryTestAuthentication(userName, password);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // Request: one URL string. Reply: false, then the challenge behind a presence flag.
            case "DirectoryInitOpenIDAuthenticationTest":
            {
                var baseUrl = BinaryStreamHelper.ReadString(reader);
                AuthenticationChallenge result;

                try
                {
                    result = impl.DirectoryInitOpenIDAuthenticationTest(baseUrl);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request order: domain string, bool, user name, password. The LDAP case below reads
            // an extra port string before the bool, so the two layouts differ only in that field.
            case "DirectoryGetADBaseDNBrowseTree":
            {
                var domainName = BinaryStreamHelper.ReadString(reader);
                var noSsl = reader.ReadBoolean();
                var userName = BinaryStreamHelper.ReadString(reader);
                var password = BinaryStreamHelper.ReadString(reader);
                Folder result;

                try
                {
                    result = impl.DirectoryGetADBaseDNBrowseTree(domainName, noSsl, userName, password);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // The port travels as a string, not an Int32, and is passed on to the implementation
            // unparsed.
            case "DirectoryGetLdapBaseDNBrowseTree":
            {
                var domainName = BinaryStreamHelper.ReadString(reader);
                var customPort = BinaryStreamHelper.ReadString(reader);
                var noSsl = reader.ReadBoolean();
                var userName = BinaryStreamHelper.ReadString(reader);
                var password = BinaryStreamHelper.ReadString(reader);
                Folder result;

                try
                {
                    result = impl.DirectoryGetLdapBaseDNBrowseTree(domainName, customPort, noSsl, userName, password);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // No arguments. A successful reply is two bytes: false, then the bool.
            case "UseOpenIDConnect":
            {
                bool result;

                try
                {
                    result = impl.UseOpenIDConnect();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // Request: one bool. The reply is the flag alone.
            case "StoreFreeze":
            {
                var enableFreeze = reader.ReadBoolean();

                try
                {
                    impl.StoreFreeze(enableFreeze);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // No arguments and no results, so a successful reply is a single false byte.
            case "StoreThaw":
            {
                try
                {
                    impl.StoreThaw();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a 16-byte id, the output path string, then the compression bool.
            case "StoreBackup":
            {
                var gid = new Guid(reader.ReadBytes(16));
                var outputPath = BinaryStreamHelper.ReadString(reader);
                var compressBackup = reader.ReadBoolean();

                try
                {
                    impl.StoreBackup(gid, outputPath, compressBackup);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a 16-byte home id, then two strings, with the home path read before the
            // output path.
            case "StoreBackupHome":
            {
                var homeId = new Guid(reader.ReadBytes(16));
                var homePath = BinaryStreamHelper.ReadString(reader);
                var outputPath = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.StoreBackupHome(homeId, homePath, outputPath);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: exactly 16 bytes after the method name. The reply is the flag alone.
            case "StoreRenewMasterKey":
            {
                var gid = new Guid(reader.ReadBytes(16));

                try
                {
                    impl.StoreRenewMasterKey(gid);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: the old password is read before the new one, both with
            // BinaryStreamHelper.ReadString.
            case "StoreChangeMasterKeyPassword":
            {
                var passwordOld = BinaryStreamHelper.ReadString(reader);
                var passwordNew = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.StoreChangeMasterKeyPassword(passwordOld, passwordNew);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // No arguments. The reply is false, then the bool.
            case "StoreMasterKeyIsPasswordProtected":
            {
                bool result;

                try
                {
                    result = impl.StoreMasterKeyIsPasswordProtected();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // Request: one bool. Unlike most object results, the credential is written directly
            // after false with no presence flag, so the client reads its data straight away.
            case "StoreGenerateRecoveryKey":
            {
                var isAsp = reader.ReadBoolean();
                PassphraseCredential result;

                try
                {
                    result = impl.StoreGenerateRecoveryKey(isAsp);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                result.Serialize(writer);
                return;
            }

            // No arguments. The reply is false, then the bool.
            case "StoreCanRunArchiveProfiles":
            {
                bool result;

                try
                {
                    result = impl.StoreCanRunArchiveProfiles();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // Request: an Int32 file group id, then the passphrase string. This id is an Int32,
            // unlike the Guid that several other file group calls take as their first argument.
            case "FileGroupEnsureKeyFileIsCurrent":
            {
                var fileGroupId = reader.ReadInt32();
                var passphrase = BinaryStreamHelper.ReadString(reader);
                bool result;

                try
                {
                    result = impl.FileGroupEnsureKeyFileIsCurrent(fileGroupId, passphrase);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // Request: one Int32. As with the recovery key reply, the result is serialized right
            // after false with no presence flag in front of it.
            case "FileGroupGetPassphraseDescription":
            {
                var fileGroupId = reader.ReadInt32();
                PassphraseReference result;

                try
                {
                    result = impl.FileGroupGetPassphraseDescription(fileGroupId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                result.Serialize(writer);
                return;
            }

            // Request: a path string, optional properties behind a flag, then an Int32 cast to
            // FileGroupState. Reply: false, then the Int32 returned by the call.
            case "FileGroupAttach":
            {
                var databasePath = BinaryStreamHelper.ReadString(reader);
                FileGroupProperties credentials = null;

                if (reader.ReadBoolean())
                {
                    credentials = FileGroupProperties.Deserialize(reader);
                }

                // The state comes after the optional object, so its position in the stream depends
                // on whether the properties flag was true.
                var requestedState = (FileGroupState)reader.ReadInt32();
                int result;

                try
                {
                    result = impl.FileGroupAttach(databasePath, credentials, requestedState);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // Request: optional properties. Reply: optional properties. Both directions use the
            // same flag-then-object form.
            case "FileGroupMaybeFixStandardStore":
            {
                FileGroupProperties credentials = null;

                if (reader.ReadBoolean())
                {
                    credentials = FileGroupProperties.Deserialize(reader);
                }

                FileGroupProperties result;

                try
                {
                    result = impl.FileGroupMaybeFixStandardStore(credentials);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: a 16-byte id and an Int32 mode, 20 bytes in all. The mode stays a plain int
            // and is not cast to an enum here.
            case "FileGroupCompact":
            {
                var fileGroupId = new Guid(reader.ReadBytes(16));
                var mode = reader.ReadInt32();

                try
                {
                    impl.FileGroupCompact(fileGroupId, mode);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: optional properties only. A null argument is sent as the method name
            // followed by one false byte.
            case "FileGroupCreate":
            {
                FileGroupProperties credentials = null;

                if (reader.ReadBoolean())
                {
                    credentials = FileGroupProperties.Deserialize(reader);
                }

                try
                {
                    impl.FileGroupCreate(credentials);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a single four-byte Int32 id. The reply is the flag alone.
            case "FileGroupDetach":
            {
                var fileGroupId = reader.ReadInt32();

                try
                {
                    impl.FileGroupDetach(fileGroupId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: optional properties. The reply is only the flag, so a successful check
            // carries nothing beyond false.
            case "FileGroupConnectivityCheck":
            {
                FileGroupProperties credentials = null;

                if (reader.ReadBoolean())
                {
                    credentials = FileGroupProperties.Deserialize(reader);
                }

                try
                {
                    impl.FileGroupConnectivityCheck(credentials);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: optional properties. Reply: false, then a count (-1 for null), then that
            // many strings.
            case "FileGroupListOfKnownDatabases":
            {
                FileGroupProperties credentials = null;

                if (reader.ReadBoolean())
                {
                    credentials = FileGroupProperties.Deserialize(reader);
                }

                string[] databases;

                try
                {
                    databases = impl.FileGroupListOfKnownDatabases(credentials);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (databases != null)
                {
                    writer.Write(databases.Length);

                    for (var i = 0; i < databases.Length; i++)
                    {
                        // String arrays carry no per-element presence flag. A null element is left
                        // for BinaryStreamHelper.WriteString to encode.
                        BinaryStreamHelper.WriteString(writer, databases[i]);
                    }
                }
                else
                {
                    writer.Write(-1);
                }

                return;
            }

            // Request: one bool. Reply: the list behind a presence flag.
            case "FileGroupList":
            {
                var includeNewGuidPasswords = reader.ReadBoolean();
                FileGroupList result;

                try
                {
                    result = impl.FileGroupList(includeNewGuidPasswords);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: an Int32 id, then an Int32 state, eight bytes in all. The state uses the
            // same unchecked enum cast as FileGroupAttach.
            case "FileGroupSetRequestedState":
            {
                var fileGroupId = reader.ReadInt32();
                var state = (FileGroupState)reader.ReadInt32();

                try
                {
                    impl.FileGroupSetRequestedState(fileGroupId, state);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: an Int32 id, then the new name string.
            case "FileGroupRename":
            {
                var fileGroupId = reader.ReadInt32();
                var newName = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.FileGroupRename(fileGroupId, newName);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: an Int32 id, then optional properties behind a flag.
            case "FileGroupSetProperties":
            {
                var fileGroupId = reader.ReadInt32();
                FileGroupProperties credentials = null;

                if (reader.ReadBoolean())
                {
                    credentials = FileGroupProperties.Deserialize(reader);
                }

                try
                {
                    impl.FileGroupSetProperties(fileGroupId, credentials);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // No arguments and no results.
            case "FileGroupSynchronize":
            {
                try
                {
                    impl.FileGroupSynchronize();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a 16-byte id and an Int32 mode, the same layout as FileGroupCompact.
            case "FileGroupUpgrade":
            {
                var targetFileGroupId = new Guid(reader.ReadBytes(16));
                var mode = reader.ReadInt32();

                try
                {
                    impl.FileGroupUpgrade(targetFileGroupId, mode);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a 16-byte id, an optional Int32 message id, then a bool. A message id of 7
            // gives 16 + 1 + 4 + 1 = 22 bytes, and a null message id gives 16 + 1 + 1 = 18 bytes.
            case "FileGroupVerify":
            {
                var fileGroupId = new Guid(reader.ReadBytes(16));
                int? messageId = null;

                if (reader.ReadBoolean())
                {
                    messageId = reader.ReadInt32();
                }

                var fullVerificationOfNewAttachments = reader.ReadBoolean();

                try
                {
                    impl.FileGroupVerify(fileGroupId, messageId, fullVerificationOfNewAttachments);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a 16-byte id then a bool, 17 bytes in all.
            case "FileGroupVerifyAll":
            {
                var targetFileGroupId = new Guid(reader.ReadBytes(16));
                var fullVerification = reader.ReadBoolean();

                try
                {
                    impl.FileGroupVerifyAll(targetFileGroupId, fullVerification);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a 16-byte id, then the source and target Int32 ids in that order, 24 bytes.
            // Reading them the other way round would swap the two values passed to FileGroupMerge.
            case "FileGroupMerge":
            {
                var fileGroupId = new Guid(reader.ReadBytes(16));
                var sourceFileGroupId = reader.ReadInt32();
                var targetFileGroupId = reader.ReadInt32();

                try
                {
                    impl.FileGroupMerge(fileGroupId, sourceFileGroupId, targetFileGroupId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a 16-byte id, an Int32 array, then three optional numbers. For ids [3, 5],
            // no source, target 9 and no maximum: 16 + 4 + 8 = 28, then a false flag gives 29,
            // then true and 9 give 34, then a false flag gives 35 bytes.
            case "FileGroupTransfer":
            {
                var fileGroupId = new Guid(reader.ReadBytes(16));
                int[] fileGroupIds = null;
                var fileGroupIdCount = reader.ReadInt32();

                if (fileGroupIdCount != -1)
                {
                    var ids = new List<int>();

                    for (var i = 0; i < fileGroupIdCount; i++)
                    {
                        ids.Add(reader.ReadInt32());
                    }

                    fileGroupIds = ids.ToArray();
                }

                // Each of the three optional numbers has its own flag, read in the order source,
                // target, maximum. The maximum is an Int64, so a set maximum adds nine bytes
                // rather than five.
                int? sourceFileGroupId = null;

                if (reader.ReadBoolean())
                {
                    sourceFileGroupId = reader.ReadInt32();
                }

                int? targetFileGroupId = null;

                if (reader.ReadBoolean())
                {
                    targetFileGroupId = reader.ReadInt32();
                }

                long? maximumMessageCount = null;

                if (reader.ReadBoolean())
                {
                    maximumMessageCount = reader.ReadInt64();
                }

                try
                {
                    impl.FileGroupTransfer(fileGroupId, fileGroupIds, sourceFileGroupId, targetFileGroupId,
                        maximumMessageCount);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: one path string. The reply is the flag alone.
            case "FileSystemCreateDir":
            {
                var path = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.FileSystemCreateDir(path);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a path string. Reply: false, then the single string returned by the
            // implementation.
            case "FileSystemGetSubdirs":
            {
                var path = BinaryStreamHelper.ReadString(reader);
                string result;

                try
                {
                    result = impl.FileSystemGetSubdirs(path);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                BinaryStreamHelper.WriteString(writer, result);
                return;
            }

            // Request: a base path string. The call returns nothing, so a failure reaches the
            // client only as the error record.
            case "FileSystemTestWrite":
            {
                var basePath = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.FileSystemTestWrite(basePath);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a path string, then a bool. Reply: false, then the bool result.
            case "FileSystemDirectoryIsEmpty":
            {
                var path = BinaryStreamHelper.ReadString(reader);
                var considerThumbsDbAsEmpty = reader.ReadBoolean();
                bool result;

                try
                {
                    result = impl.FileSystemDirectoryIsEmpty(path, considerThumbsDbAsEmpty);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // Request: the old name, then the new name. Reply: false, then a four-byte Int32
            // carrying the flags.
            case "ArchiveGetRenameWarnings":
            {
                var oldName = BinaryStreamHelper.ReadString(reader);
                var newName = BinaryStreamHelper.ReadString(reader);
                ArchiveReferenceFlags result;

                try
                {
                    result = impl.ArchiveGetRenameWarnings(oldName, newName);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                // Flag enums are sent as their underlying int value.
                writer.Write((int)result);
                return;
            }

            // Request: one folder path string. The reply is the flag alone.
            case "FolderCreate":
            {
                var folderPath = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.FolderCreate(folderPath);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a folder path string, then a bool.
            case "FolderDelete":
            {
                var folderPath = BinaryStreamHelper.ReadString(reader);
                var includeSubfolders = reader.ReadBoolean();

                try
                {
                    impl.FolderDelete(folderPath, includeSubfolders);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: one folder path string. The reply is the flag alone.
            case "FolderDeleteEmpty":
            {
                var folderPath = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.FolderDeleteEmpty(folderPath);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: the parent path, an Int32 maximum count, then a bool. Reply: the tree node
            // behind a presence flag.
            case "FolderGetChildFolders":
            {
                var parentFolderPath = BinaryStreamHelper.ReadString(reader);
                var maximumChildFolderCount = reader.ReadInt32();
                var includeCounts = reader.ReadBoolean();
                FolderTreeNode result;

                try
                {
                    result = impl.FolderGetChildFolders(parentFolderPath, maximumChildFolderCount, includeCounts);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Same layout as FolderGetChildFolders with one more bool at the end of the request.
            case "FolderGetChildFoldersGeneral":
            {
                var parentFolderPath = BinaryStreamHelper.ReadString(reader);
                var maximumChildFolderCount = reader.ReadInt32();
                var includeCounts = reader.ReadBoolean();
                var includeOnlyMboxesWithContent = reader.ReadBoolean();
                FolderTreeNode result;

                try
                {
                    result = impl.FolderGetChildFoldersGeneral(parentFolderPath, maximumChildFolderCount,
                        includeCounts, includeOnlyMboxesWithContent);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: a path string. Reply: false, then the bool result.
            case "FolderExists":
            {
                var folderPath = BinaryStreamHelper.ReadString(reader);
                bool result;

                try
                {
                    result = impl.FolderExists(folderPath);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // Request: a 16-byte id, the source path, then the target parent path.
            case "FolderMove":
            {
                var gid = new Guid(reader.ReadBytes(16));
                var sourcePath = BinaryStreamHelper.ReadString(reader);
                var targetParentPath = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.FolderMove(gid, sourcePath, targetParentPath);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // No arguments. Reply: the list behind a presence flag.
            case "IndexList":
            {
                SearchIndexInfoList result;

                try
                {
                    result = impl.IndexList();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: a 16-byte id, the index name string, then an Int32 timeout.
            case "IndexRebuild":
            {
                var gid = new Guid(reader.ReadBytes(16));
                var indexName = BinaryStreamHelper.ReadString(reader);
                var timeout = reader.ReadInt32();

                try
                {
                    impl.IndexRebuild(gid, indexName, timeout);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // No arguments. Int arrays have no per-element flag: [4, 9] is written as false, 2, 4,
            // 9, which is 13 bytes.
            case "IndexGetFileGroupsWithIndexesNeedingRebuild":
            {
                int[] fileGroupIds;

                try
                {
                    fileGroupIds = impl.IndexGetFileGroupsWithIndexesNeedingRebuild();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (fileGroupIds != null)
                {
                    writer.Write(fileGroupIds.Length);

                    for (var i = 0; i < fileGroupIds.Length; i++)
                    {
                        writer.Write(fileGroupIds[i]);
                    }
                }
                else
                {
                    writer.Write(-1);
                }

                return;
            }

            // No arguments and no results.
            case "IndexSelectAllForRebuild":
            {
                try
                {
                    impl.IndexSelectAllForRebuild();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a single 16-byte id.
            case "IndexRebuildSelected":
            {
                var gid = new Guid(reader.ReadBytes(16));

                try
                {
                    impl.IndexRebuildSelected(gid);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // No arguments. The reply is false, the string result, then the isOem out value. The
            // out value is written only on success.
            case "LicenseGetBasicInfo":
            {
                string result;
                bool isOem;

                try
                {
                    result = impl.LicenseGetBasicInfo(out isOem);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                BinaryStreamHelper.WriteString(writer, result);
                writer.Write(isOem);
                return;
            }

            // Same reply layout as LicenseGetBasicInfo: the string, then the bool.
            case "LicenseGetInfo":
            {
                string result;
                bool isOem;

                try
                {
                    result = impl.LicenseGetInfo(out isOem);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                BinaryStreamHelper.WriteString(writer, result);
                writer.Write(isOem);
                return;
            }

            // No arguments. Reply: false, then one string.
            case "LicenseGetMachineNameForActivation":
            {
                string result;

                try
                {
                    result = impl.LicenseGetMachineNameForActivation();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                BinaryStreamHelper.WriteString(writer, result);
                return;
            }

            // No arguments. Reply: false, then one string.
            case "LicenseGetVersionForActivation":
            {
                string result;

                try
                {
                    result = impl.LicenseGetVersionForActivation();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                BinaryStreamHelper.WriteString(writer, result);
                return;
            }

            // No arguments. Reply: false, then one string.
            case "LicenseGetOperatingSystemDisplayNameForActivation":
            {
                string result;

                try
                {
                    result = impl.LicenseGetOperatingSystemDisplayNameForActivation();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                BinaryStreamHelper.WriteString(writer, result);
                return;
            }

            // No arguments. Reply: false, then the bool.
            case "LicenseGetEffectiveIsLimitedTrial":
            {
                bool result;

                try
                {
                    result = impl.LicenseGetEffectiveIsLimitedTrial();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // Request: one string. The bool sent back is an out parameter of LicenseSetInfo, not
            // its return value, and it follows false on success.
            case "LicenseSetInfo":
            {
                var licenseKey = BinaryStreamHelper.ReadString(reader);
                bool result;

                try
                {
                    impl.LicenseSetInfo(licenseKey, out result);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // Request: an optional MIME stream, an array of jobs each with its own presence flag,
            // then an optional UTC DateTime. Reply: the references in the count and per-element
            // flag layout.
            case "MessageArchive":
            {
                // This request stream is owned by the dispatcher and is disposed in the finally
                // block below once the call has finished with it.
                MSMemoryStream mimeStream = null;

                try
                {
                    // Decoding starts inside the try, so a failure while reading the jobs or the
                    // date still disposes a stream that was already decoded.
                    if (reader.ReadBoolean())
                    {
                        mimeStream = MSMemoryStream.Deserialize(reader);
                    }

                    ArchiveJob[] metaData = null;
                    var metaDataCount = reader.ReadInt32();

                    if (metaDataCount != -1)
                    {
                        var items = new List<ArchiveJob>();

                        // Each element has its own presence flag, so null entries are preserved in
                        // the array passed to the implementation.
                        for (var i = 0; i < metaDataCount; i++)
                        {
                            ArchiveJob item = null;

                            if (reader.ReadBoolean())
                            {
                                item = ArchiveJob.Deserialize(reader);
                            }

                            items.Add(item);
                        }

                        metaData = items.ToArray();
                    }

                    DateTime? emlLastWriteTime = null;

                    if (reader.ReadBoolean())
                    {
                        emlLastWriteTime = BinaryReadHelper.MSReadDateTimeUtc(reader);
                    }

                    MessageReference[] references;

                    try
                    {
                        references = impl.MessageArchive(mimeStream, metaData, emlLastWriteTime);
                    }
                    catch (ServerLoginFailedException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        writer.Write(true);
                        ServerException.Serialize(writer, ex);
                        // Returning here runs the finally, so the request stream is disposed on
                        // the error path as well.
                        return;
                    }

                    writer.Write(false);

                    if (references != null)
                    {
                        writer.Write(references.Length);

                        for (var i = 0; i < references.Length; i++)
                        {
                            if (references[i] != null)
                            {
                                writer.Write(true);
                                references[i].Serialize(writer);
                            }
                            else
                            {
                                writer.Write(false);
                            }
                        }
                    }
                    else
                    {
                        writer.Write(-1);
                    }
                }
                finally
                {
                    DisposeHelper.SafeDisposeAndNull(ref mimeStream);
                }

                return;
            }

            // Request: one path string. The reply is the flag alone.
            case "MessageArchiveFinished":
            {
                var configFilePath = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.MessageArchiveFinished(configFilePath);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: an Int32 file group id, an Int64 message id, then the reason string. The
            // message id is eight bytes here, while FileGroupVerify sends its message id as an
            // Int32.
            case "MessageDelete":
            {
                var fileGroupId = reader.ReadInt32();
                var messageId = reader.ReadInt64();
                var deletionReason = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.MessageDelete(fileGroupId, messageId, deletionReason);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: three strings, a bool, an optional UTC date, two bools, an optional Int32
            // and an optional Int64, each optional value preceded by its own flag.
            case "MessageGetRequiredAction":
            {
                var configFilePath = BinaryStreamHelper.ReadString(reader);
                var configFileName = BinaryStreamHelper.ReadString(reader);
                var userName = BinaryStreamHelper.ReadString(reader);
                var forceDelta = reader.ReadBoolean();
                DateTime? forceLimitDate = null;

                if (reader.ReadBoolean())
                {
                    forceLimitDate = BinaryReadHelper.MSReadDateTimeUtc(reader);
                }

                var forceMbox = reader.ReadBoolean();
                var forceTotal = reader.ReadBoolean();
                int? forceMaxMessageCount = null;

                if (reader.ReadBoolean())
                {
                    forceMaxMessageCount = reader.ReadInt32();
                }

                long? forceMaxTotalArchiveSize = null;

                if (reader.ReadBoolean())
                {
                    forceMaxTotalArchiveSize = reader.ReadInt64();
                }

                // The three out values are filled in only when the call returns. On the error path
                // none of them is written.
                RequiredAction result;
                DateTime? deltaStart;
                int? deltaLimit;
                long? deltaLimitSize;

                try
                {
                    result = impl.MessageGetRequiredAction(configFilePath, configFileName, userName, forceDelta,
                        forceLimitDate, forceMbox, forceTotal, forceMaxMessageCount, forceMaxTotalArchiveSize,
                        out deltaStart, out deltaLimit, out deltaLimitSize);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                // The required action is written first. Each out value follows it as a presence
                // flag plus a value, in the order deltaStart, deltaLimit, deltaLimitSize.
                writer.Write((int)result);

                // With deltaStart null, deltaLimit 100 and deltaLimitSize null, the bytes after
                // the action are false, true, 100 as Int32, false.
                if (deltaStart.HasValue)
                {
                    writer.Write(true);
                    BinaryWriteHelper.MSWriteDateTimeUtc(writer, deltaStart.Value);
                }
                else
                {
                    writer.Write(false);
                }

                if (deltaLimit.HasValue)
                {
                    writer.Write(true);
                    writer.Write(deltaLimit.Value);
                }
                else
                {
                    writer.Write(false);
                }

                if (deltaLimitSize.HasValue)
                {
                    writer.Write(true);
                    writer.Write(deltaLimitSize.Value);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: an Int32 then an Int64, 12 bytes. Reply: false, then the bool.
            case "MessageIsAdminPreviewBlocked":
            {
                var fileGroupId = reader.ReadInt32();
                var messageId = reader.ReadInt64();
                bool result;

                try
                {
                    result = impl.MessageIsAdminPreviewBlocked(fileGroupId, messageId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // Request: the search string and two bools. Reply: the list behind a presence flag.
            case "MessageList":
            {
                var searchAttr = BinaryStreamHelper.ReadString(reader);
                var exactMatch = reader.ReadBoolean();
                var includeBlockedMessages = reader.ReadBoolean();
                MessageEntryList result;

                try
                {
                    result = impl.MessageList(searchAttr, exactMatch, includeBlockedMessages);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: a folder path string. Reply: the index behind a presence flag.
            case "MessageListImap":
            {
                var folderPath = BinaryStreamHelper.ReadString(reader);
                MessageIndex result;

                try
                {
                    result = impl.MessageListImap(folderPath);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: an Int32, an Int64, then the new full name string.
            case "MessageMove":
            {
                var fileGroupId = reader.ReadInt32();
                var messageId = reader.ReadInt64();
                var newFullName = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.MessageMove(fileGroupId, messageId, newFullName);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: an Int32, an Int64, then two bools. Reply: two optional objects, with the
            // archive info written before the MIME entity.
            case "MessageRetrieve":
            {
                // The out entity is disposed in the finally block. If the call throws before
                // assigning it, the variable stays null and nothing is disposed.
                MimeEntity2 mimeEntity = null;

                try
                {
                    var fileGroupId = reader.ReadInt32();
                    var messageId = reader.ReadInt64();
                    var includeMimeEntities = reader.ReadBoolean();
                    var forceReload = reader.ReadBoolean();
                    MessageArchiveInfo messageArchiveInfo;

                    try
                    {
                        impl.MessageRetrieve(fileGroupId, messageId, includeMimeEntities, forceReload,
                            out messageArchiveInfo, out mimeEntity);
                    }
                    catch (ServerLoginFailedException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        writer.Write(true);
                        ServerException.Serialize(writer, ex);
                        // If MessageRetrieve assigned mimeEntity before throwing, the out
                        // reference already holds it, so the finally still disposes it.
                        return;
                    }

                    writer.Write(false);

                    if (messageArchiveInfo != null)
                    {
                        writer.Write(true);
                        messageArchiveInfo.Serialize(writer);
                    }
                    else
                    {
                        writer.Write(false);
                    }

                    if (mimeEntity != null)
                    {
                        writer.Write(true);
                        mimeEntity.Serialize(writer);
                    }
                    else
                    {
                        writer.Write(false);
                    }
                }
                finally
                {
                    DisposeHelper.SafeDisposeAndNull(ref mimeEntity);
                }

                return;
            }

            // Request: an Int32, then two Int64 values, 20 bytes. The returned stream is disposed
            // once it has been written.
            case "MessageRetrieveAttachment":
            {
                MSMemoryStream result = null;

                try
                {
                    var fileGroupId = reader.ReadInt32();
                    var messageId = reader.ReadInt64();
                    var mimeEntityId = reader.ReadInt64();

                    try
                    {
                        result = impl.MessageRetrieveAttachment(fileGroupId, messageId, mimeEntityId);
                    }
                    catch (ServerLoginFailedException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        writer.Write(true);
                        ServerException.Serialize(writer, ex);
                        return;
                    }

                    writer.Write(false);

                    if (result != null)
                    {
                        writer.Write(true);
                        result.Serialize(writer);
                    }
                    else
                    {
                        writer.Write(false);
                    }
                }
                finally
                {
                    DisposeHelper.SafeDisposeAndNull(ref result);
                }

                return;
            }

            // Request: an Int32, an Int64, then a bool, 13 bytes.
            case "MessageRetrieveMimeStream":
            {
                MSMemoryStream result = null;

                try
                {
                    var fileGroupId = reader.ReadInt32();
                    var messageId = reader.ReadInt64();
                    var applyTransferEncoding = reader.ReadBoolean();

                    try
                    {
                        result = impl.MessageRetrieveMimeStream(fileGroupId, messageId, applyTransferEncoding);
                    }
                    catch (ServerLoginFailedException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        writer.Write(true);
                        ServerException.Serialize(writer, ex);
                        return;
                    }

                    writer.Write(false);

                    if (result != null)
                    {
                        writer.Write(true);
                        result.Serialize(writer);
                    }
                    else
                    {
                        writer.Write(false);
                    }
                }
                finally
                {
                    DisposeHelper.SafeDisposeAndNull(ref result);
                }

                return;
            }

            // Request: an Int32, then an Int64. Reply: false, then one string.
            case "MessageRetrieveHeaders":
            {
                var fileGroupId = reader.ReadInt32();
                var messageId = reader.ReadInt64();
                string result;

                try
                {
                    result = impl.MessageRetrieveHeaders(fileGroupId, messageId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                BinaryStreamHelper.WriteString(writer, result);
                return;
            }

            // Same request layout as MessageRetrieveAttachment. The returned stream is disposed
            // after it has been written.
            case "MessageRetrieveMimeEntityData":
            {
                MSMemoryStream result = null;

                try
                {
                    var fileGroupId = reader.ReadInt32();
                    var messageId = reader.ReadInt64();
                    var mimeEntityId = reader.ReadInt64();

                    try
                    {
                        result = impl.MessageRetrieveMimeEntityData(fileGroupId, messageId, mimeEntityId);
                    }
                    catch (ServerLoginFailedException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        writer.Write(true);
                        ServerException.Serialize(writer, ex);
                        return;
                    }

                    writer.Write(false);

                    if (result != null)
                    {
                        writer.Write(true);
                        result.Serialize(writer);
                    }
                    else
                    {
                        writer.Write(false);
                    }
                }
                finally
                {
                    DisposeHelper.SafeDisposeAndNull(ref result);
                }

                return;
            }

            // Same request layout as MessageRetrieveMimeEntityData. The reply is false followed by
            // an eight-byte Int64, nine bytes in all.
            case "MessageRetrieveMimeEntityDataLength":
            {
                var fileGroupId = reader.ReadInt32();
                var messageId = reader.ReadInt64();
                var mimeEntityId = reader.ReadInt64();
                long result;

                try
                {
                    result = impl.MessageRetrieveMimeEntityDataLength(fileGroupId, messageId, mimeEntityId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // Request: a 16-byte session id, optional criteria, then a bool.
            case "MessageSearch":
            {
                var sessionGuid = new Guid(reader.ReadBytes(16));
                MessageSearchCriteria searchCriteria = null;

                if (reader.ReadBoolean())
                {
                    searchCriteria = MessageSearchCriteria.Deserialize(reader);
                }

                var dismissOldSearch = reader.ReadBoolean();
                SearchResultCache result;

                try
                {
                    result = impl.MessageSearch(sessionGuid, searchCriteria, dismissOldSearch);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: five strings, then an optional MIME stream. The reply is the flag alone,
            // and the stream is disposed whatever the outcome.
            case "MessageSend":
            {
                MSMemoryStream mimeStream = null;

                try
                {
                    var smtpServer = BinaryStreamHelper.ReadString(reader);
                    var smtpUserName = BinaryStreamHelper.ReadString(reader);
                    var smtpPassword = BinaryStreamHelper.ReadString(reader);
                    var from = BinaryStreamHelper.ReadString(reader);
                    var to = BinaryStreamHelper.ReadString(reader);

                    if (reader.ReadBoolean())
                    {
                        mimeStream = MSMemoryStream.Deserialize(reader);
                    }

                    try
                    {
                        impl.MessageSend(smtpServer, smtpUserName, smtpPassword, from, to, mimeStream);
                    }
                    catch (ServerLoginFailedException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        writer.Write(true);
                        ServerException.Serialize(writer, ex);
                        return;
                    }

                    writer.Write(false);
                }
                finally
                {
                    DisposeHelper.SafeDisposeAndNull(ref mimeStream);
                }

                return;
            }

            // Request: three strings, then a count and that many identifiers. The identifiers are
            // read outside any try, so a malformed element surfaces as an exception from Invoke.
            case "MessageSendBulk":
            {
                var smtpServer = BinaryStreamHelper.ReadString(reader);
                var smtpUserName = BinaryStreamHelper.ReadString(reader);
                var smtpPassword = BinaryStreamHelper.ReadString(reader);
                MessageIdentifier[] messages = null;
                var messageCount = reader.ReadInt32();

                if (messageCount != -1)
                {
                    var items = new List<MessageIdentifier>();

                    for (var i = 0; i < messageCount; i++)
                    {
                        // Unlike most arrays, these elements have no presence flag, so the client
                        // must never send null entries.
                        items.Add(MessageIdentifier.Deserialize(reader));
                    }

                    messages = items.ToArray();
                }

                try
                {
                    impl.MessageSendBulk(smtpServer, smtpUserName, smtpPassword, messages);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: an Int32, an Int64, then a bool, 13 bytes.
            case "MessageSetSent":
            {
                var fileGroupId = reader.ReadInt32();
                var messageId = reader.ReadInt64();
                var hasBeenSent = reader.ReadBoolean();

                try
                {
                    impl.MessageSetSent(fileGroupId, messageId, hasBeenSent);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: the name string, one character, the trigger string, the key string, an
            // optional bag, then the file group name string.
            case "ProfileAdd":
            {
                var name = BinaryStreamHelper.ReadString(reader);
                var mode = reader.ReadChar();
                var trigger = BinaryStreamHelper.ReadString(reader);
                var publicConfigurationKey = BinaryStreamHelper.ReadString(reader);
                PropertyBag detailsXml = null;

                if (reader.ReadBoolean())
                {
                    detailsXml = PropertyBag.Deserialize(reader);
                }

                var mustBuildFileGroupName = BinaryStreamHelper.ReadString(reader);
                long result;

                try
                {
                    // The configuration key is passed by ref, and its possibly updated value is
                    // echoed back after the id.
                    result = impl.ProfileAdd(name, mode, trigger, ref publicConfigurationKey, detailsXml,
                        mustBuildFileGroupName);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                // The client reads the id and then the string, in that order.
                BinaryStreamHelper.WriteString(writer, publicConfigurationKey);
                return;
            }

            // Request: an Int64 id, the type name string, then an optional bag.
            case "ProfileConnectorChange":
            {
                var profileId = reader.ReadInt64();
                var connectorTypeName = BinaryStreamHelper.ReadString(reader);
                PropertyBag detailsXml = null;

                if (reader.ReadBoolean())
                {
                    detailsXml = PropertyBag.Deserialize(reader);
                }

                try
                {
                    impl.ProfileConnectorChange(profileId, connectorTypeName, detailsXml);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: an Int64 id, then a user name string.
            case "ProfileChangeUserName":
            {
                var profileId = reader.ReadInt64();
                var userName = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.ProfileChangeUserName(profileId, userName);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: an Int64 id only, eight bytes.
            case "ProfileDelete":
            {
                var profileId = reader.ReadInt64();

                try
                {
                    impl.ProfileDelete(profileId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: the key string, then an optional character. A null mode is one false byte,
            // and a set mode is true followed by the encoded character.
            case "ProfileList":
            {
                var currentWorkerPublicConfigurationKey = BinaryStreamHelper.ReadString(reader);
                char? requiredMode = null;

                if (reader.ReadBoolean())
                {
                    requiredMode = reader.ReadChar();
                }

                ProfileCollection result;

                try
                {
                    result = impl.ProfileList(currentWorkerPublicConfigurationKey, requiredMode);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: the key string, then a count and that many characters, read one at a time.
            // Reply: the statuses in the per-element flag layout.
            case "ProfileStatusList":
            {
                var currentWorkerPublicConfigurationKey = BinaryStreamHelper.ReadString(reader);
                char[] hiddenModes = null;
                var hiddenModeCount = reader.ReadInt32();

                if (hiddenModeCount != -1)
                {
                    var modes = new List<char>();

                    for (var i = 0; i < hiddenModeCount; i++)
                    {
                        modes.Add(reader.ReadChar());
                    }

                    hiddenModes = modes.ToArray();
                }

                ProfileStatus[] statuses;

                try
                {
                    statuses = impl.ProfileStatusList(currentWorkerPublicConfigurationKey, hiddenModes);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (statuses != null)
                {
                    writer.Write(statuses.Length);

                    for (var i = 0; i < statuses.Length; i++)
                    {
                        if (statuses[i] != null)
                        {
                            writer.Write(true);
                            statuses[i].Serialize(writer);
                        }
                        else
                        {
                            writer.Write(false);
                        }
                    }
                }
                else
                {
                    writer.Write(-1);
                }

                return;
            }

            // Request: an Int64 id. Reply: the info object behind a presence flag.
            case "ProfileGetInfo":
            {
                var profileId = reader.ReadInt64();
                ProfileInfo result;

                try
                {
                    result = impl.ProfileGetInfo(profileId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // No arguments. Reply: the dictionary behind a presence flag.
            case "ProfileDict":
            {
                LongStringDictionary result;

                try
                {
                    result = impl.ProfileDict();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: an Int64 id, an optional bag, then the file group name string.
            case "ProfileUpdate":
            {
                var profileId = reader.ReadInt64();
                PropertyBag detailsXml = null;

                if (reader.ReadBoolean())
                {
                    detailsXml = PropertyBag.Deserialize(reader);
                }

                var mustBuildFileGroupName = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.ProfileUpdate(profileId, detailsXml, mustBuildFileGroupName);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: an Int64 id and a name string. On error the name is not sent back, only the
            // error record.
            case "ProfileRename":
            {
                var profileId = reader.ReadInt64();
                var name = BinaryStreamHelper.ReadString(reader);

                try
                {
                    // The name may be changed by the call. The final value is returned so the
                    // client learns the name that was actually stored.
                    impl.ProfileRename(profileId, ref name);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                BinaryStreamHelper.WriteString(writer, name);
                return;
            }

            // Request: the name, a character, the trigger, an optional bag, then a bool. These are
            // ProfileAdd's fields without the key and without the file group name string.
            case "ProfileTest":
            {
                var name = BinaryStreamHelper.ReadString(reader);
                var mode = reader.ReadChar();
                var trigger = BinaryStreamHelper.ReadString(reader);
                PropertyBag detailsXml = null;

                if (reader.ReadBoolean())
                {
                    detailsXml = PropertyBag.Deserialize(reader);
                }

                var defaultMailbox = reader.ReadBoolean();

                try
                {
                    impl.ProfileTest(name, mode, trigger, detailsXml, defaultMailbox);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Same request layout as ProfileTest with a different final bool. Reply: a folder
            // behind a presence flag.
            case "ProfileGetFolders":
            {
                var name = BinaryStreamHelper.ReadString(reader);
                var mode = reader.ReadChar();
                var trigger = BinaryStreamHelper.ReadString(reader);
                PropertyBag detailsXml = null;

                if (reader.ReadBoolean())
                {
                    detailsXml = PropertyBag.Deserialize(reader);
                }

                var useDefaultForEmptyFolder = reader.ReadBoolean();
                Folder result;

                try
                {
                    result = impl.ProfileGetFolders(name, mode, trigger, detailsXml, useDefaultForEmptyFolder);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: one address string. Reply: the endpoint behind a presence flag.
            case "ProfileThunderbirdAutoConfig":
            {
                var address = BinaryStreamHelper.ReadString(reader);
                ServerEndpoint result;

                try
                {
                    result = impl.ProfileThunderbirdAutoConfig(address);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request order: address, password, user name, domain, then two bools. The password
            // comes before the user name here, unlike DirectoryTestAuthentication.
            case "ProfileEWSAutoConfig":
            {
                var address = BinaryStreamHelper.ReadString(reader);
                var password = BinaryStreamHelper.ReadString(reader);
                var userName = BinaryStreamHelper.ReadString(reader);
                var domain = BinaryStreamHelper.ReadString(reader);
                var usePowershellFirst = reader.ReadBoolean();
                var tryTrustAllRootCAs = reader.ReadBoolean();
                ProfileRecord result;

                try
                {
                    result = impl.ProfileEWSAutoConfig(address, password, userName, domain, usePowershellFirst,
                        tryTrustAllRootCAs);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: an Int64 id, then the password string.
            case "ProfileChangePasswordSilent":
            {
                var profileId = reader.ReadInt64();
                var password = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.ProfileChangePasswordSilent(profileId, password);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: an Int64 id. The reply is false, then the token.
            case "ProfileExecutionLockAcquire":
            {
                var profileId = reader.ReadInt64();
                MSBinaryString result;

                try
                {
                    result = impl.ProfileExecutionLockAcquire(profileId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                // The lock token is returned as a binary string. KeepAlive and Release read it
                // back with a 4096 limit, so a token longer than that could not be sent back.
                BinaryWriteHelper.MSWriteBinaryString(writer, result);
                return;
            }

            // Request: an Int64 id, then the token returned by ProfileExecutionLockAcquire.
            case "ProfileExecutionLockKeepAlive":
            {
                var profileId = reader.ReadInt64();
                // 4096 caps the accepted length of the token passed to MSReadBinaryString.
                var lockInfo = BinaryReadHelper.MSReadBinaryString(reader, 4096);

                try
                {
                    impl.ProfileExecutionLockKeepAlive(profileId, lockInfo);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Same request layout as ProfileExecutionLockKeepAlive.
            case "ProfileExecutionLockRelease":
            {
                var profileId = reader.ReadInt64();
                var lockInfo = BinaryReadHelper.MSReadBinaryString(reader, 4096);

                try
                {
                    impl.ProfileExecutionLockRelease(profileId, lockInfo);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // No arguments. Reply: the configuration behind a presence flag.
            case "ServerGetConfiguration":
            {
                ServerConfiguration result;

                try
                {
                    result = impl.ServerGetConfiguration();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // No arguments. Reply: the environment info behind a presence flag.
            case "ServerGetEnvironmentInfo":
            {
                EnvironmentInfo result;

                try
                {
                    result = impl.ServerGetEnvironmentInfo();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request and reply are both string arrays with a -1 count for null. A request of
            // ["a"] is the count 1 followed by one string.
            case "ServerGetMissingFilters":
            {
                string[] filters = null;
                var filterCount = reader.ReadInt32();

                if (filterCount != -1)
                {
                    var items = new List<string>();

                    for (var i = 0; i < filterCount; i++)
                    {
                        items.Add(BinaryStreamHelper.ReadString(reader));
                    }

                    filters = items.ToArray();
                }

                string[] missingFilters;

                try
                {
                    missingFilters = impl.ServerGetMissingFilters(filters);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (missingFilters != null)
                {
                    writer.Write(missingFilters.Length);

                    for (var i = 0; i < missingFilters.Length; i++)
                    {
                        BinaryStreamHelper.WriteString(writer, missingFilters[i]);
                    }
                }
                else
                {
                    writer.Write(-1);
                }

                return;
            }

            // Request: one bool. The reply is the flag alone.
            case "ServerLiveDebugLogSetEnabled":
            {
                var enabled = reader.ReadBoolean();

                try
                {
                    impl.ServerLiveDebugLogSetEnabled(enabled);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // No arguments. Reply: false, then the bool.
            case "ServerCheckForUpdates":
            {
                bool result;

                try
                {
                    result = impl.ServerCheckForUpdates();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // Request: the thumbprint string. The reply is the flag alone.
            case "ServerSetCertificateByThumbprint":
            {
                var certificateThumbPrint = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.ServerSetCertificateByThumbprint(certificateThumbPrint);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: the user name, then the new password. The call returns no value, so the
            // reply is the flag alone.
            case "PasswordPolicyCheck":
            {
                var userName = BinaryStreamHelper.ReadString(reader);
                var newPassword = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.PasswordPolicyCheck(userName, newPassword);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: the current password, then the new one.
            case "SessionChangePassword":
            {
                var password = BinaryStreamHelper.ReadString(reader);
                var passwordNew = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.SessionChangePassword(password, passwordNew);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // No arguments and no results.
            case "SessionKeepAlive":
            {
                try
                {
                    impl.SessionKeepAlive();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // No arguments and no results.
            case "SessionLogout":
            {
                try
                {
                    impl.SessionLogout();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // No arguments. Reply: false, then one string.
            case "SessionGetUserName":
            {
                string result;

                try
                {
                    result = impl.SessionGetUserName();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                BinaryStreamHelper.WriteString(writer, result);
                return;
            }

            // No arguments. Reply: false, then the bool.
            case "SessionGetUserIsAdmin":
            {
                bool result;

                try
                {
                    result = impl.SessionGetUserIsAdmin();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // No arguments. Reply: false, then one string.
            case "SessionGetAntiXsrfToken":
            {
                string result;

                try
                {
                    result = impl.SessionGetAntiXsrfToken();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                BinaryStreamHelper.WriteString(writer, result);
                return;
            }

            // Request: the user name, then the password. Reply: false, then the bool.
            case "SessionValidateCredentials":
            {
                var userName = BinaryStreamHelper.ReadString(reader);
                var password = BinaryStreamHelper.ReadString(reader);
                bool result;

                try
                {
                    result = impl.SessionValidateCredentials(userName, password);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // Same layout as SessionValidateCredentials.
            case "SessionValidateAppPassword":
            {
                var userName = BinaryStreamHelper.ReadString(reader);
                var password = BinaryStreamHelper.ReadString(reader);
                bool result;

                try
                {
                    result = impl.SessionValidateAppPassword(userName, password);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // Request: a name string. Reply: false, then the value string.
            case "StoreGetGlobalProperty":
            {
                var name = BinaryStreamHelper.ReadString(reader);
                string result;

                try
                {
                    result = impl.StoreGetGlobalProperty(name);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                BinaryStreamHelper.WriteString(writer, result);
                return;
            }

            // No arguments. Reply: false, then one string.
            case "StoreGetPath":
            {
                string result;

                try
                {
                    result = impl.StoreGetPath();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                BinaryStreamHelper.WriteString(writer, result);
                return;
            }

            // No arguments. The reply is false followed by an Int64, nine bytes.
            case "StoreGetNumberOfMessages":
            {
                long result;

                try
                {
                    result = impl.StoreGetNumberOfMessages();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // No arguments. The three out values follow false in the order logical, physical,
            // free, which is 1 + 24 = 25 bytes on success.
            case "StoreGetSize":
            {
                long logicalSize;
                long physicalSize;
                long physicalFreeSize;

                try
                {
                    impl.StoreGetSize(out logicalSize, out physicalSize, out physicalFreeSize);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(logicalSize);
                writer.Write(physicalSize);
                writer.Write(physicalFreeSize);
                return;
            }

            // Request: a 16-byte id, a bool, then an optional Int32 timeout. A timeout of 30 gives
            // 16 + 1 + 1 + 4 = 22 bytes.
            case "StoreGetFolderStatistics":
            {
                var gid = new Guid(reader.ReadBytes(16));
                var continuousUnreadMessageStreaks = reader.ReadBoolean();
                int? timeout = null;

                if (reader.ReadBoolean())
                {
                    timeout = reader.ReadInt32();
                }

                FolderStatisticList result;

                try
                {
                    result = impl.StoreGetFolderStatistics(gid, continuousUnreadMessageStreaks, timeout);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // No arguments and no results.
            case "StoreRefreshStatistics":
            {
                try
                {
                    impl.StoreRefreshStatistics();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: the name string, then the value string.
            case "StoreSetGlobalProperty":
            {
                var name = BinaryStreamHelper.ReadString(reader);
                var value = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.StoreSetGlobalProperty(name, value);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Same as StoreSetGlobalProperty with a reason string appended.
            case "StoreSetGlobalPropertyWithReason":
            {
                var name = BinaryStreamHelper.ReadString(reader);
                var value = BinaryStreamHelper.ReadString(reader);
                var reason = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.StoreSetGlobalPropertyWithReason(name, value, reason);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a single 16-byte id.
            case "StoreMaintainFileSystemDatabases":
            {
                var gid = new Guid(reader.ReadBytes(16));

                try
                {
                    impl.StoreMaintainFileSystemDatabases(gid);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a 16-byte id and an Int32, 20 bytes.
            case "StoreRecreateRecoveryRecord":
            {
                var gid = new Guid(reader.ReadBytes(16));
                var fileGroupId = reader.ReadInt32();

                try
                {
                    impl.StoreRecreateRecoveryRecord(gid, fileGroupId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a 16-byte id, an Int32, the key string, then a bool.
            case "StoreRecover":
            {
                var gid = new Guid(reader.ReadBytes(16));
                var fileGroupId = reader.ReadInt32();
                var recoveryKey = BinaryStreamHelper.ReadString(reader);
                var importOnly = reader.ReadBoolean();

                try
                {
                    impl.StoreRecover(gid, fileGroupId, recoveryKey, importOnly);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            case "StoreRecoverHome":
            {
                var homeId = new Guid(reader.ReadBytes(16));
                // Key bytes are read one at a time after an int count. A count of -1 means null.
                byte[] recoveryKey = null;
                // With a three-byte key, the request after the id is 3 as an Int32 followed by
                // three bytes, seven bytes in all.
                var recoveryKeyLength = reader.ReadInt32();

                if (recoveryKeyLength != -1)
                {
                    var bytes = new List<byte>();

                    // BinaryReader.ReadByte throws at end of stream, so a count larger than the
                    // bytes actually sent fails before StoreRecoverHome is called.
                    for (var i = 0; i < recoveryKeyLength; i++)
                    {
                        bytes.Add(reader.ReadByte());
                    }

                    recoveryKey = bytes.ToArray();
                }

                try
                {
                    impl.StoreRecoverHome(homeId, recoveryKey);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a 16-byte id and an Int32.
            case "StoreRepairDatabase":
            {
                var gid = new Guid(reader.ReadBytes(16));
                var fileGroupId = reader.ReadInt32();

                try
                {
                    impl.StoreRepairDatabase(gid, fileGroupId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // No arguments. Reply: the settings behind a presence flag.
            case "StoreGetAutoCreateConfiguration":
            {
                GarbageCollectionSettings result;

                try
                {
                    result = impl.StoreGetAutoCreateConfiguration();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: optional settings behind a flag. The reply is the flag alone.
            case "StoreSetAutoCreateConfiguration":
            {
                GarbageCollectionSettings configuration = null;

                if (reader.ReadBoolean())
                {
                    configuration = GarbageCollectionSettings.Deserialize(reader);
                }

                try
                {
                    impl.StoreSetAutoCreateConfiguration(configuration);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a single 16-byte id.
            case "HomeCompact":
            {
                var homeId = new Guid(reader.ReadBytes(16));

                try
                {
                    impl.HomeCompact(homeId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a single 16-byte id.
            case "MasterCompact":
            {
                var masterId = new Guid(reader.ReadBytes(16));

                try
                {
                    impl.MasterCompact(masterId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: an Int64 id and two bools, ten bytes. Reply: false, then a binary string.
            // The later worker calls read such a value back with a 4096 limit.
            case "ServerWorkerRunProfile":
            {
                var profileId = reader.ReadInt64();
                var forceRun = reader.ReadBoolean();
                var simulateOnly = reader.ReadBoolean();
                MSBinaryString result;

                try
                {
                    result = impl.ServerWorkerRunProfile(profileId, forceRun, simulateOnly);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                BinaryWriteHelper.MSWriteBinaryString(writer, result);
                return;
            }

            // Request: two strings, a character, an optional bag, then two bools.
            case "ServerWorkerRunTemporaryProfile":
            {
                var connectorTypeName = BinaryStreamHelper.ReadString(reader);
                var publicConfigurationKey = BinaryStreamHelper.ReadString(reader);
                var mode = reader.ReadChar();
                PropertyBag detailsXml = null;

                if (reader.ReadBoolean())
                {
                    detailsXml = PropertyBag.Deserialize(reader);
                }

                var forceRun = reader.ReadBoolean();
                var simulateOnly = reader.ReadBoolean();
                MSBinaryString result;

                try
                {
                    result = impl.ServerWorkerRunTemporaryProfile(connectorTypeName, publicConfigurationKey, mode,
                        detailsXml, forceRun, simulateOnly);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                BinaryWriteHelper.MSWriteBinaryString(writer, result);
                return;
            }

            // Request: one binary string, read with a 4096 cap.
            case "ServerWorkerCancelAsync":
            {
                var workerGuid = BinaryReadHelper.MSReadBinaryString(reader, 4096);

                try
                {
                    impl.ServerWorkerCancelAsync(workerGuid);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a binary string, an Int64 log position, then an Int32 maximum. Reply: the
            // snapshot behind a presence flag.
            case "ServerWorkerGetStatus":
            {
                var workerGuid = BinaryReadHelper.MSReadBinaryString(reader, 4096);
                var logFilePosition = reader.ReadInt64();
                var maximumTransferCount = reader.ReadInt32();
                JobStatusSnapshot result;

                try
                {
                    result = impl.ServerWorkerGetStatus(workerGuid, logFilePosition, maximumTransferCount);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: one binary string. It is read inside the try, so if the read fails the
            // finally still runs, with result still null.
            case "ServerWorkerDownloadDebugLog":
            {
                MSMemoryStream result = null;

                try
                {
                    var workerGuid = BinaryReadHelper.MSReadBinaryString(reader, 4096);

                    try
                    {
                        result = impl.ServerWorkerDownloadDebugLog(workerGuid);
                    }
                    catch (ServerLoginFailedException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        writer.Write(true);
                        ServerException.Serialize(writer, ex);
                        return;
                    }

                    writer.Write(false);

                    if (result != null)
                    {
                        writer.Write(true);
                        result.Serialize(writer);
                    }
                    else
                    {
                        writer.Write(false);
                    }
                }
                finally
                {
                    DisposeHelper.SafeDisposeAndNull(ref result);
                }

                return;
            }

            // Request: one binary string, read with a 4096 cap.
            case "ServerWorkerFree":
            {
                var workerGuid = BinaryReadHelper.MSReadBinaryString(reader, 4096);

                try
                {
                    impl.ServerWorkerFree(workerGuid);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // No arguments. Reply: the workers in the per-element flag layout.
            case "ServerWorkerList":
            {
                ServerWorkerInfo[] workers;

                try
                {
                    workers = impl.ServerWorkerList();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (workers != null)
                {
                    writer.Write(workers.Length);

                    for (var i = 0; i < workers.Length; i++)
                    {
                        if (workers[i] != null)
                        {
                            writer.Write(true);
                            workers[i].Serialize(writer);
                        }
                        else
                        {
                            writer.Write(false);
                        }
                    }
                }
                else
                {
                    writer.Write(-1);
                }

                return;
            }

            // Request: an optional Int64, the name string, a character, an Int32, two UTC
            // DateTimes, the status string, an Int32 count, then an optional report.
            case "WorkerResultAdd":
            {
                long? profileId = null;

                if (reader.ReadBoolean())
                {
                    profileId = reader.ReadInt64();
                }

                var profileName = BinaryStreamHelper.ReadString(reader);
                var profileMode = reader.ReadChar();
                var fileGroupId = reader.ReadInt32();
                var workerLastWriteTimeUtc = BinaryReadHelper.MSReadDateTimeUtc(reader);
                var serverLastWriteTimeUtc = BinaryReadHelper.MSReadDateTimeUtc(reader);
                var status = BinaryStreamHelper.ReadString(reader);
                var archivedMessageCount = reader.ReadInt32();
                WorkerReport errorInfo = null;

                if (reader.ReadBoolean())
                {
                    errorInfo = WorkerReport.Deserialize(reader);
                }

                try
                {
                    impl.WorkerResultAdd(profileId, profileName, profileMode, fileGroupId, workerLastWriteTimeUtc,
                        serverLastWriteTimeUtc, status, archivedMessageCount, errorInfo);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a date range, an optional Int64, then the sort order string.
            case "WorkerResultList":
            {
                // DateRange is read with no presence flag, so this argument is never null on the
                // wire.
                var filter = DateRange.Deserialize(reader);
                long? resultId = null;

                if (reader.ReadBoolean())
                {
                    resultId = reader.ReadInt64();
                }

                var sortOrder = BinaryStreamHelper.ReadString(reader);
                WorkerResultList result;

                try
                {
                    result = impl.WorkerResultList(filter, resultId, sortOrder);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: an Int64 id. Reply: the report behind a presence flag.
            case "WorkerResultDownloadReport":
            {
                var resultId = reader.ReadInt64();
                WorkerReport result;

                try
                {
                    result = impl.WorkerResultDownloadReport(resultId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: a single 16-byte id.
            case "TerminalCancelAsync":
            {
                var gid = new Guid(reader.ReadBytes(16));

                try
                {
                    impl.TerminalCancelAsync(gid);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a single 16-byte id.
            case "TerminalClose":
            {
                var gid = new Guid(reader.ReadBytes(16));

                try
                {
                    impl.TerminalClose(gid);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // No arguments. A successful reply is false plus 16 raw bytes, 17 bytes in all.
            // Write(byte[]) adds no length prefix.
            case "TerminalCreate":
            {
                Guid result;

                try
                {
                    result = impl.TerminalCreate();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                // The Guid goes out as its raw 16 bytes, which mirrors how Guid arguments are
                // read.
                writer.Write(result.ToByteArray());
                return;
            }

            // Request: a 16-byte id, an Int32, then a bool, 21 bytes. Reply: the messages in the
            // per-element flag layout.
            case "TerminalReadMessages":
            {
                var gid = new Guid(reader.ReadBytes(16));
                var ticks = reader.ReadInt32();
                var continuous = reader.ReadBoolean();
                WorkerMessage[] messages;

                try
                {
                    messages = impl.TerminalReadMessages(gid, ticks, continuous);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (messages != null)
                {
                    writer.Write(messages.Length);

                    for (var i = 0; i < messages.Length; i++)
                    {
                        if (messages[i] != null)
                        {
                            writer.Write(true);
                            messages[i].Serialize(writer);
                        }
                        else
                        {
                            writer.Write(false);
                        }
                    }
                }
                else
                {
                    writer.Write(-1);
                }

                return;
            }

            // Request: a single 16-byte id.
            case "TerminalTest":
            {
                var gid = new Guid(reader.ReadBytes(16));

                try
                {
                    impl.TerminalTest(gid);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a string, then two Int32 values. Reply: false, then one string.
            case "TestWait":
            {
                var message = BinaryStreamHelper.ReadString(reader);
                var interruptor = reader.ReadInt32();
                var sleep = reader.ReadInt32();
                string result;

                try
                {
                    result = impl.TestWait(message, interruptor, sleep);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                BinaryStreamHelper.WriteString(writer, result);
                return;
            }

            // Request: an optional stream, a string, then two Int64 values. Reply: the optional
            // return stream, then the string.
            case "TestRpc":
            {
                // Both streams are disposed in the finally block. This covers the input that was
                // received and the output returned by the implementation.
                MSMemoryStream inputStream = null;
                MSMemoryStream returnStream = null;

                try
                {
                    if (reader.ReadBoolean())
                    {
                        inputStream = MSMemoryStream.Deserialize(reader);
                    }

                    var text = BinaryStreamHelper.ReadString(reader);
                    var number = reader.ReadInt64();
                    var testNumber = reader.ReadInt64();
                    string returnString;

                    try
                    {
                        impl.TestRpc(inputStream, text, number, testNumber, out returnStream, out returnString);
                    }
                    catch (ServerLoginFailedException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        writer.Write(true);
                        ServerException.Serialize(writer, ex);
                        // If TestRpc set returnStream before throwing, the out reference still
                        // carries it to the finally, which disposes it.
                        return;
                    }

                    writer.Write(false);

                    if (returnStream != null)
                    {
                        writer.Write(true);
                        returnStream.Serialize(writer);
                    }
                    else
                    {
                        writer.Write(false);
                    }

                    // The return string follows the optional stream, so both outputs are written
                    // in the order of the out parameters.
                    BinaryStreamHelper.WriteString(writer, returnString);
                }
                finally
                {
                    // Each stream is disposed independently, so an input stream is released even
                    // when no return stream was produced.
                    DisposeHelper.SafeDisposeAndNull(ref inputStream);
                    DisposeHelper.SafeDisposeAndNull(ref returnStream);
                }

                return;
            }

            // Request: four strings, a bool, then three Int32 values cast to three different enum
            // types without range checks.
            case "UserAdd":
            {
                var name = BinaryStreamHelper.ReadString(reader);
                var domain = BinaryStreamHelper.ReadString(reader);
                var email = BinaryStreamHelper.ReadString(reader);
                var password = BinaryStreamHelper.ReadString(reader);
                var isAdmin = reader.ReadBoolean();
                var userProfileFlags = (UserRights)reader.ReadInt32();
                var folderAccessMode = (LoginPrivilege)reader.ReadInt32();
                var selfServicePortalAccessMode = (AuthenticationMode)reader.ReadInt32();

                try
                {
                    impl.UserAdd(name, domain, email, password, isAdmin, userProfileFlags, folderAccessMode,
                        selfServicePortalAccessMode);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: three strings, user name, domain and category in that order.
            case "UserDataDelete":
            {
                var userName = BinaryStreamHelper.ReadString(reader);
                var userDomain = BinaryStreamHelper.ReadString(reader);
                var category = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.UserDataDelete(userName, userDomain, category);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: the user name, then the domain. Reply: a string array with -1 for null.
            case "UserDataList":
            {
                var userName = BinaryStreamHelper.ReadString(reader);
                var userDomain = BinaryStreamHelper.ReadString(reader);
                string[] categories;

                try
                {
                    categories = impl.UserDataList(userName, userDomain);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (categories != null)
                {
                    writer.Write(categories.Length);

                    for (var i = 0; i < categories.Length; i++)
                    {
                        BinaryStreamHelper.WriteString(writer, categories[i]);
                    }
                }
                else
                {
                    writer.Write(-1);
                }

                return;
            }

            // Request: three strings. Reply: false, then one string.
            case "UserDataLoad":
            {
                var userName = BinaryStreamHelper.ReadString(reader);
                var userDomain = BinaryStreamHelper.ReadString(reader);
                var category = BinaryStreamHelper.ReadString(reader);
                string result;

                try
                {
                    result = impl.UserDataLoad(userName, userDomain, category);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                BinaryStreamHelper.WriteString(writer, result);
                return;
            }

            // Request: four strings, with the text last.
            case "UserDataSave":
            {
                var userName = BinaryStreamHelper.ReadString(reader);
                var userDomain = BinaryStreamHelper.ReadString(reader);
                var category = BinaryStreamHelper.ReadString(reader);
                var text = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.UserDataSave(userName, userDomain, category, text);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: three strings, user name, domain and description.
            case "UserDataSaveAppPassword":
            {
                var userName = BinaryStreamHelper.ReadString(reader);
                var userDomain = BinaryStreamHelper.ReadString(reader);
                var description = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.UserDataSaveAppPassword(userName, userDomain, description);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: the user name, then the domain.
            case "UserDataDeleteAppPassword":
            {
                var userName = BinaryStreamHelper.ReadString(reader);
                var userDomain = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.UserDataDeleteAppPassword(userName, userDomain);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: one name string.
            case "UserDelete":
            {
                var name = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.UserDelete(name);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: the original name, then the new name.
            case "UserRename":
            {
                var originalName = BinaryStreamHelper.ReadString(reader);
                var newName = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.UserRename(originalName, newName);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // No arguments. Reply: the dictionary behind a presence flag.
            case "UserDict":
            {
                LongStringDictionary result;

                try
                {
                    result = impl.UserDict();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: a user name string, then two bools. Reply: the info behind a presence flag.
            case "UserGetInfo":
            {
                var userName = BinaryStreamHelper.ReadString(reader);
                var includeAppPasswords = reader.ReadBoolean();
                var includeLastLogin = reader.ReadBoolean();
                UserInfo result;

                try
                {
                    result = impl.UserGetInfo(userName, includeAppPasswords, includeLastLogin);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: two bools, two bytes. Reply: the list behind a presence flag.
            case "UserList":
            {
                var includeAppPasswords = reader.ReadBoolean();
                var includeLastLogin = reader.ReadBoolean();
                UserInfoList result;

                try
                {
                    result = impl.UserList(includeAppPasswords, includeLastLogin);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // No arguments. Reply: false, then one string.
            case "UserPrimarySmtpMappingDict":
            {
                string result;

                try
                {
                    result = impl.UserPrimarySmtpMappingDict();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                BinaryStreamHelper.WriteString(writer, result);
                return;
            }

            // Request: two strings, then an Int32 cast to FolderAccessRights without a range
            // check.
            case "UserSetFolderAccess":
            {
                var name = BinaryStreamHelper.ReadString(reader);
                var reference = BinaryStreamHelper.ReadString(reader);
                var access = (FolderAccessRights)reader.ReadInt32();

                try
                {
                    impl.UserSetFolderAccess(name, reference, access);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: one name string.
            case "UserClearFolderAccess":
            {
                var name = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.UserClearFolderAccess(name);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: two strings, then a string array with a -1 count for null.
            case "UserSetMappings":
            {
                var name = BinaryStreamHelper.ReadString(reader);
                var domain = BinaryStreamHelper.ReadString(reader);
                string[] mappings = null;
                var mappingCount = reader.ReadInt32();

                if (mappingCount != -1)
                {
                    var items = new List<string>();

                    for (var i = 0; i < mappingCount; i++)
                    {
                        items.Add(BinaryStreamHelper.ReadString(reader));
                    }

                    mappings = items.ToArray();
                }

                try
                {
                    impl.UserSetMappings(name, domain, mappings);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: the name, then the password.
            case "UserSetPassword":
            {
                var name = BinaryStreamHelper.ReadString(reader);
                var password = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.UserSetPassword(name, password);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Same request layout as UserAdd without the email string.
            case "UserUpdate":
            {
                var name = BinaryStreamHelper.ReadString(reader);
                var domain = BinaryStreamHelper.ReadString(reader);
                var password = BinaryStreamHelper.ReadString(reader);
                var isAdmin = reader.ReadBoolean();
                var userProfileFlags = (UserRights)reader.ReadInt32();
                var folderAccessMode = (LoginPrivilege)reader.ReadInt32();
                var selfServicePortalAccessMode = (AuthenticationMode)reader.ReadInt32();

                try
                {
                    impl.UserUpdate(name, domain, password, isAdmin, userProfileFlags, folderAccessMode,
                        selfServicePortalAccessMode);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: one name string.
            case "UserInitializeMFA":
            {
                var name = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.UserInitializeMFA(name);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: one name string.
            case "UserDisableMFA":
            {
                var name = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.UserDisableMFA(name);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: one bool. The reply is the flag alone.
            case "CloudSetArchiveAdminEnabled":
            {
                var enabled = reader.ReadBoolean();

                try
                {
                    impl.CloudSetArchiveAdminEnabled(enabled);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // No arguments. Reply: false, then the bool.
            case "CloudGetArchiveAdminEnabled":
            {
                bool result;

                try
                {
                    result = impl.CloudGetArchiveAdminEnabled();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // No arguments. Reply: the statistics behind a presence flag.
            case "CloudGetProcessLiveStatistics":
            {
                ProcessStatistics result;

                try
                {
                    result = impl.CloudGetProcessLiveStatistics();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // No arguments. The two out values follow false, the admin count first, which is 1 + 4
            // + 4 = 9 bytes.
            case "CloudGetUserLicenseCount":
            {
                int adminLicences;
                int userLicences;

                try
                {
                    impl.CloudGetUserLicenseCount(out adminLicences, out userLicences);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(adminLicences);
                writer.Write(userLicences);
                return;
            }

            // No arguments. Reply: the list behind a presence flag.
            case "TimeZoneList":
            {
                TimeZoneList result;

                try
                {
                    result = impl.TimeZoneList();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: an Int64 id. Reply: the job behind a presence flag.
            case "JobGetInfo":
            {
                var jobId = reader.ReadInt64();
                ScheduledJob result;

                try
                {
                    result = impl.JobGetInfo(jobId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: an Int64 id only.
            case "JobDelete":
            {
                var jobId = reader.ReadInt64();

                try
                {
                    impl.JobDelete(jobId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: an Int64 id only.
            case "JobRun":
            {
                var jobId = reader.ReadInt64();

                try
                {
                    impl.JobRun(jobId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request and reply both carry an optional job behind a presence flag.
            case "JobAddOrUpdate":
            {
                ScheduledJob job = null;

                if (reader.ReadBoolean())
                {
                    job = ScheduledJob.Deserialize(reader);
                }

                ScheduledJob result;

                try
                {
                    result = impl.JobAddOrUpdate(job);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: an Int64 id only.
            case "JobCancelAsync":
            {
                var jobId = reader.ReadInt64();

                try
                {
                    impl.JobCancelAsync(jobId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a date range, then an optional Int64. Unlike WorkerResultList, no sort
            // order string follows.
            case "JobResultList":
            {
                var filter = DateRange.Deserialize(reader);
                long? resultId = null;

                if (reader.ReadBoolean())
                {
                    resultId = reader.ReadInt64();
                }

                JobResultList result;

                try
                {
                    result = impl.JobResultList(filter, resultId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // No arguments. Reply: the list behind a presence flag.
            case "JobStatusList":
            {
                JobScheduleList result;

                try
                {
                    result = impl.JobStatusList();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: an Int64 id. Reply: false, then one string.
            case "JobResultDownload":
            {
                var resultId = reader.ReadInt64();
                string result;

                try
                {
                    result = impl.JobResultDownload(resultId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                BinaryStreamHelper.WriteString(writer, result);
                return;
            }

            // Request: optional criteria, the token string, then an optional Int32.
            case "MessageSearchAsyncRun":
            {
                MessageSearchCriteria search = null;

                if (reader.ReadBoolean())
                {
                    search = MessageSearchCriteria.Deserialize(reader);
                }

                var msgToken = BinaryStreamHelper.ReadString(reader);
                int? maxMessageCount = null;

                if (reader.ReadBoolean())
                {
                    maxMessageCount = reader.ReadInt32();
                }

                AsyncSearchStatus result;

                try
                {
                    result = impl.MessageSearchAsyncRun(search, msgToken, maxMessageCount);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: the token string, then an optional Int32.
            case "MessageSearchAsyncGetStatus":
            {
                var searchToken = BinaryStreamHelper.ReadString(reader);
                int? loadItemCount = null;

                if (reader.ReadBoolean())
                {
                    loadItemCount = reader.ReadInt32();
                }

                AsyncSearchStatus result;

                try
                {
                    result = impl.MessageSearchAsyncGetStatus(searchToken, loadItemCount);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: one token string.
            case "MessageSearchAsyncCancelAsync":
            {
                var searchToken = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.MessageSearchAsyncCancelAsync(searchToken);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: the token, two optional Int32 values, then the sort order string. An offset
            // of 0 with no maximum is sent as true, 0, false.
            case "MessageSearchAsyncResultGetItems":
            {
                var resultToken = BinaryStreamHelper.ReadString(reader);
                int? offset = null;

                if (reader.ReadBoolean())
                {
                    offset = reader.ReadInt32();
                }

                int? maximumItemCount = null;

                if (reader.ReadBoolean())
                {
                    maximumItemCount = reader.ReadInt32();
                }

                var sortOrder = BinaryStreamHelper.ReadString(reader);
                SearchResultCache result;

                try
                {
                    result = impl.MessageSearchAsyncResultGetItems(resultToken, offset, maximumItemCount, sortOrder);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: the token, an Int32, an Int64, then the sort order string.
            case "MessageSearchAsyncResultFindItem":
            {
                var resultToken = BinaryStreamHelper.ReadString(reader);
                var fileGroupId = reader.ReadInt32();
                var messageId = reader.ReadInt64();
                var sortOrder = BinaryStreamHelper.ReadString(reader);
                SearchResultCache result;

                try
                {
                    result = impl.MessageSearchAsyncResultFindItem(resultToken, fileGroupId, messageId, sortOrder);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: one token string. Reply: false, then the bool.
            case "MessageSearchAsyncResultKeepAlive":
            {
                var resultToken = BinaryStreamHelper.ReadString(reader);
                bool result;

                try
                {
                    result = impl.MessageSearchAsyncResultKeepAlive(resultToken);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // Request: one token string. Reply: false, then the bool.
            case "MessageSearchAsyncResultFree":
            {
                var resultToken = BinaryStreamHelper.ReadString(reader);
                bool result;

                try
                {
                    result = impl.MessageSearchAsyncResultFree(resultToken);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // Request: the token string, then a count and that many identifiers, with no
            // per-element flag. Reply: false, then the bool.
            case "MessageSearchAsyncResultRemoveItems":
            {
                var resultToken = BinaryStreamHelper.ReadString(reader);
                MessageIdentifier[] messages = null;
                var messageCount = reader.ReadInt32();

                if (messageCount != -1)
                {
                    var items = new List<MessageIdentifier>();

                    for (var i = 0; i < messageCount; i++)
                    {
                        items.Add(MessageIdentifier.Deserialize(reader));
                    }

                    messages = items.ToArray();
                }

                bool result;

                try
                {
                    result = impl.MessageSearchAsyncResultRemoveItems(resultToken, messages);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // No arguments. Reply: false, then one string.
            case "TelemetryGenerateCurrentJSON":
            {
                string result;

                try
                {
                    result = impl.TelemetryGenerateCurrentJSON();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                BinaryStreamHelper.WriteString(writer, result);
                return;
            }

            // No arguments. Reply: false, then the bool.
            case "TelemetryGetEnabled":
            {
                bool result;

                try
                {
                    result = impl.TelemetryGetEnabled();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // Request: one bool. The reply is the flag alone.
            case "TelemetrySetEnabled":
            {
                var enabled = reader.ReadBoolean();

                try
                {
                    impl.TelemetrySetEnabled(enabled);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // No arguments. On success a null result takes two bytes, false then false, and a set
            // value takes three.
            case "UpdateCheckGetEnabled":
            {
                bool? result;

                try
                {
                    result = impl.UpdateCheckGetEnabled();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                // A nullable bool result uses the same presence flag convention as nullable
                // arguments.
                if (result.HasValue)
                {
                    writer.Write(true);
                    writer.Write(result.Value);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: one bool. The reply is the flag alone.
            case "UpdateCheckSetEnabled":
            {
                var value = reader.ReadBoolean();

                try
                {
                    impl.UpdateCheckSetEnabled(value);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // No arguments. Reply: false, then the bool.
            case "LicenseUpdateCheckGetEnabled":
            {
                bool result;

                try
                {
                    result = impl.LicenseUpdateCheckGetEnabled();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write(result);
                return;
            }

            // Request: one bool. The reply is the flag alone.
            case "LicenseUpdateCheckSetEnabled":
            {
                var value = reader.ReadBoolean();

                try
                {
                    impl.LicenseUpdateCheckSetEnabled(value);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: an optional Int32 enum, a string array, then an optional time zone entry.
            case "StatusReportSend":
            {
                DateRangeType? dateRangeType = null;

                if (reader.ReadBoolean())
                {
                    dateRangeType = (DateRangeType)reader.ReadInt32();
                }

                string[] settingsSections = null;
                var sectionCount = reader.ReadInt32();

                if (sectionCount != -1)
                {
                    var items = new List<string>();

                    for (var i = 0; i < sectionCount; i++)
                    {
                        items.Add(BinaryStreamHelper.ReadString(reader));
                    }

                    settingsSections = items.ToArray();
                }

                TimeZoneEntry configuration = null;

                if (reader.ReadBoolean())
                {
                    configuration = TimeZoneEntry.Deserialize(reader);
                }

                try
                {
                    impl.StatusReportSend(dateRangeType, settingsSections, configuration);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // No arguments. Reply: the list behind a presence flag.
            case "RetentionPoliciesGet":
            {
                RetentionPolicyList result;

                try
                {
                    result = impl.RetentionPoliciesGet();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: an optional list. RetentionPolicyList.Deserialize first requires the list's
            // signature and then reads an Int32 count.
            case "RetentionPoliciesSet":
            {
                RetentionPolicyList configuration = null;

                if (reader.ReadBoolean())
                {
                    configuration = RetentionPolicyList.Deserialize(reader);
                }

                try
                {
                    impl.RetentionPoliciesSet(configuration);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: a single 16-byte id.
            case "RetentionPoliciesProcess":
            {
                var fileGroupId = new Guid(reader.ReadBytes(16));

                try
                {
                    impl.RetentionPoliciesProcess(fileGroupId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: an Int32, then an Int64, 12 bytes.
            case "RetentionPoliciesGetRetentionDetails":
            {
                var fileGroupId = reader.ReadInt32();
                var messageId = reader.ReadInt64();
                RetentionPolicy messageAdd;
                RetentionPolicy messageExportAsEml;
                RetentionPolicy messageDelete;

                try
                {
                    impl.RetentionPoliciesGetRetentionDetails(fileGroupId, messageId, out messageAdd,
                        out messageExportAsEml, out messageDelete);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                // The three policies are written in a fixed order: add, export, delete. Each one
                // has its own presence flag.
                if (messageAdd != null)
                {
                    writer.Write(true);
                    messageAdd.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                if (messageExportAsEml != null)
                {
                    writer.Write(true);
                    messageExportAsEml.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                if (messageDelete != null)
                {
                    writer.Write(true);
                    messageDelete.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // No arguments. Reply: false, then an Int32.
            case "RetentionPoliciesGetErrors":
            {
                ArchiveProblemFlags result;

                try
                {
                    result = impl.RetentionPoliciesGetErrors();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                writer.Write((int)result);
                return;
            }

            // No arguments. Reply: the collection behind a presence flag.
            case "CredentialsGet":
            {
                CredentialCollection result;

                try
                {
                    result = impl.CredentialsGet();
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: an Int64 id. Reply: the credential behind a presence flag.
            case "CredentialGet":
            {
                var credentialId = reader.ReadInt64();
                Credential result;

                try
                {
                    result = impl.CredentialGet(credentialId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request and reply both carry an optional credential behind a presence flag.
            case "CredentialAdd":
            {
                Credential settings = null;

                if (reader.ReadBoolean())
                {
                    settings = Credential.Deserialize(reader);
                }

                Credential result;

                try
                {
                    result = impl.CredentialAdd(settings);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // Request: an Int64 id, then the description string.
            case "CredentialChangeDescription":
            {
                var credentialId = reader.ReadInt64();
                var description = BinaryStreamHelper.ReadString(reader);

                try
                {
                    impl.CredentialChangeDescription(credentialId, description);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: an Int64 id, then optional settings behind a flag.
            case "CredentialChangeSettings":
            {
                var credentialId = reader.ReadInt64();
                CredentialSettings settings = null;

                if (reader.ReadBoolean())
                {
                    settings = CredentialSettings.Deserialize(reader);
                }

                try
                {
                    impl.CredentialChangeSettings(credentialId, settings);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: an Int64 id only.
            case "CredentialDelete":
            {
                var credentialId = reader.ReadInt64();

                try
                {
                    impl.CredentialDelete(credentialId);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);
                return;
            }

            // Request: one binary string, read with a 4096 cap. Reply: the record behind a
            // presence flag.
            case "AuthenticationSessionGetState":
            {
                var uniqueSessionIdBase64 = BinaryReadHelper.MSReadBinaryString(reader, 4096);
                SessionStateRecord result;

                try
                {
                    result = impl.AuthenticationSessionGetState(uniqueSessionIdBase64);
                }
                catch (ServerLoginFailedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    writer.Write(true);
                    ServerException.Serialize(writer, ex);
                    return;
                }

                writer.Write(false);

                if (result != null)
                {
                    writer.Write(true);
                    result.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }

                return;
            }

            // An unknown name is reported as an ordinary serialized error, so clients see it
            // through the same path as any other failure. No arguments are consumed from the
            // reader in this case.
            default:
            {
                // A null method name also ends up here, because a switch on a string matches no
                // case constant when the value is null.
                writer.Write(true);
                ServerException.Serialize(writer, new Exception("Server method not found."));
                return;
            }
        }
    }
}
