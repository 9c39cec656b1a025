/*
 * Defines the add-in's shared data types: stored credentials and their per-type settings, storage
 * and garbage-collection settings, authentication and session tokens, JSON-shaped service
 * configuration, listener endpoints, and helpers that format warnings and classify exceptions.
 * Each type with a binary form writes a short signature string first, and its static Deserialize
 * checks that signature before reading the fields in the same order, so writer and reader must
 * change together field by field. Credential nests records: its own PropertyBag comes first, then
 * the record of a CredentialSettings subclass chosen by the credential's Type. The JSON-facing
 * classes depend on Newtonsoft attributes, whose key strings fix the names used in stored files.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Web;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Net;
using System.Resources;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using RalviRio.Core;
using RalviRio.Common;
using RalviRio.Common.Types;
using Rebex.Security.Certificates;
using System.Security;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// A list of credentials with a binary form: signature, a four-byte Int32 count, then each
/// credential's own record in list order.
/// </summary>
internal sealed class CredentialCollection : List<Credential> {

	private const string Signature = "CREDL1";

	public void Serialize(BinaryWriter writer) {
		BinaryStreamHelper.WriteSignature(writer, Signature);
		// The count is captured once, so the number written always matches the number of records
		// that follow it; an empty list writes the signature and a zero.
		int _countOfEntries = Count;
		writer.Write(_countOfEntries);
		for (int _index = 0; _index < _countOfEntries; _index++) {
			this[_index].Serialize(writer);
		}
	}

	public static CredentialCollection Deserialize(BinaryReader reader) {
		var _collection = new CredentialCollection();
		BinaryStreamHelper.RequireSignature(reader, Signature);
		// The count is read exactly as written by BinaryWriter.Write(int); a zero or negative
		// count leaves the loop unentered and returns an empty collection.
		int _countOfEntries = reader.ReadInt32();
		for (int _index = 0; _index < _countOfEntries; _index++) {
			_collection.Add(Credential.Deserialize(reader));
		}
		return _collection;
	}

}

/// <summary>
/// Base class for a credential's type-specific settings. All values live in the protected
/// PropertyBag, which has a text form without a signature and a binary form prefixed with the
/// signature.
/// </summary>
internal class CredentialSettings {

	private const string Signature = "CREDS1";

	/// <summary>
	/// Text form: only the bag's own serialization, read back by Deserialize&lt;T&gt;(string); it
	/// carries no signature, so nothing checks the text's origin.
	/// </summary>
	public string Serialize() {
		return propertyBag.Serialize();
	}

	public void Serialize(BinaryWriter writer) {
		BinaryStreamHelper.WriteSignature(writer, Signature);
		propertyBag.Serialize(writer);
	}

	public static CredentialSettings Deserialize(BinaryReader reader) {
		return Deserialize<CredentialSettings>(reader);
	}

	/// <summary>
	/// Every subclass shares the one signature, so the stream does not say which subclass follows;
	/// the caller picks T, which Credential.Deserialize does from the credential's Type. The new()
	/// constraint lets the subclass be built and then have its bag replaced.
	/// </summary>
	public static T Deserialize<T>(BinaryReader reader) where T : CredentialSettings, new() {
		BinaryStreamHelper.RequireSignature(reader, Signature);
		var _object = new T();
		_object.propertyBag = PropertyBag.Deserialize(reader);
		return _object;
	}

	public static T Deserialize<T>(string str) where T : CredentialSettings, new() {
		var _object = new T();
		_object.propertyBag = PropertyBag.Deserialize(str);
		return _object;
	}

	/// <summary>
	/// The single store for every subclass property; deserialization swaps in a whole new bag, so
	/// values set before that are lost.
	/// </summary>
	protected PropertyBag propertyBag = new PropertyBag();
}

/// <summary>
/// Settings that keep one certificate, stored as base64 text of its PFX bytes under the
/// "Certificate" key through the bag's password methods.
/// </summary>
internal sealed class CertificateSettings : CredentialSettings {

	public Certificate Certificate {
		get {
			// Decodes and loads on every read, so each get returns a fresh Certificate object; the
			// PFX is loaded with an empty password to match how the setter saves it.
			byte[] _pfxData = Convert.FromBase64String(propertyBag.ReadPassword("Certificate"));
			return Certificate.LoadPfx(_pfxData, string.Empty);
		}
		set {
			// A null value clears the key through the indexer instead of encoding anything.
			if (value == null) {
				propertyBag["Certificate"] = null;
				return;
			}
			using (var _memStream = new MemoryStream()) {
				// The certificate is saved as PFX with an empty password into memory, and the
				// resulting bytes are base64-encoded so they fit the string-valued bag.
				value.Save(_memStream, CertificateFormat.Pfx, string.Empty);
				propertyBag.WritePassword("Certificate", Convert.ToBase64String(_memStream.ToArray()));
			}
		}
	}

	public static CertificateSettings Deserialize(BinaryReader reader) {
		return Deserialize<CertificateSettings>(reader);
	}

	public static CertificateSettings Deserialize(string str) {
		return Deserialize<CertificateSettings>(str);
	}
}

/// <summary>
/// Settings for the Office365_Modern credential type: a tenant ID, an application ID and a
/// certificate, all kept in the shared bag; the certificate is stored and loaded exactly as in
/// CertificateSettings.
/// </summary>
internal sealed class Office365Settings : CredentialSettings {

	public string TenantId {
		get {
			return propertyBag["TenantId"];
		}
		set {
			propertyBag.Write("TenantId", value);
		}
	}

	public string ApplicationId {
		get {
			return propertyBag["ApplicationId"];
		}
		set {
			propertyBag.Write("ApplicationId", value);
		}
	}

	public Certificate Certificate {
		get {
			// Same PFX handling as CertificateSettings: base64 decoded and loaded with an empty
			// password on each read.
			byte[] _pfxData = Convert.FromBase64String(propertyBag.ReadPassword("Certificate"));
			return Certificate.LoadPfx(_pfxData, string.Empty);
		}
		set {
			if (value == null) {
				propertyBag["Certificate"] = null;
				return;
			}
			using (var _memStream = new MemoryStream()) {
				value.Save(_memStream, CertificateFormat.Pfx, string.Empty);
				// Stored as base64 of the PFX bytes saved with an empty password, which the getter
				// above expects.
				propertyBag.WritePassword("Certificate", Convert.ToBase64String(_memStream.ToArray()));
			}
		}
	}

	public static Office365Settings Deserialize(BinaryReader reader) {
		return Deserialize<Office365Settings>(reader);
	}

	public static Office365Settings Deserialize(string str) {
		return Deserialize<Office365Settings>(str);
	}
}

/// <summary>
/// One stored credential. Its ID, type and description live in a PropertyBag, while the
/// type-specific data is a separate CredentialSettings object written after the bag in the binary
/// form.
/// </summary>
internal sealed class Credential {

	private const string Signature = "CRED1";

	private CredentialSettings _setting;

	public long? CredentialId {
		get {
			// Returns null when no ID has been stored yet.
			return properties.ReadInt64("CredentialId");
		}
		set {
			properties.Write("CredentialId", value);
		}
	}

	public OfficeSignatureMode Type {
		get {
			// The stored value is cast to the enum without a range check; the .Value access
			// assumes a Type has been stored.
			return (OfficeSignatureMode)properties.ReadInt32("Type").Value;
		}
		set {
			// Written as a long and read back through ReadInt32.
			properties.Write("Type", (long)value);
		}
	}

	public string Description {
		get {
			return properties["Description"];
		}
		set {
			properties["Description"] = (value);
		}
	}

	public CredentialSettings Setting {
		get {
			return _setting;
		}
		set {
			_setting = value;
		}
	}

	/// <summary>
	/// Uses an "as" cast, so it returns null when the setting is absent or belongs to another
	/// subclass instead of throwing.
	/// </summary>
	public T SettingAs<T>() where T : CredentialSettings {
		return Setting as T;
	}

	public void Serialize(BinaryWriter writer) {
		BinaryStreamHelper.WriteSignature(writer, Signature);
		properties.Serialize(writer);
		// Setting must be assigned before serializing, since its record is written straight after
		// the bag and the reader expects it there.
		Setting.Serialize(writer);
	}

	public static Credential Deserialize(BinaryReader reader) {
		BinaryStreamHelper.RequireSignature(reader, Signature);
		var _collectionObject = new Credential();
		// The bag must be read first because the Type stored in it decides how the rest of the
		// record is read.
		_collectionObject.properties = PropertyBag.Deserialize(reader);
		// SignedEnvelope reads a CertificateSettings record and Office365_Modern reads an
		// Office365Settings record; any other type throws, so a new credential type needs its own
		// case here before it can be read.
		switch (_collectionObject.Type) {
			case OfficeSignatureMode.SignedEnvelope:
				_collectionObject.Setting = CertificateSettings.Deserialize(reader);
				break;
			case OfficeSignatureMode.Office365_Modern:
				_collectionObject.Setting = Office365Settings.Deserialize(reader);
				break;
			default: {
					throw new InvalidOperationException(string.Format("Unknown Credential Type {0}", _collectionObject.Type));
				}
		}
		return _collectionObject;
	}

	private PropertyBag properties = new PropertyBag();
}

internal static class MoveEffectTextFormatter {

	/// <summary>
	/// Generate text for a given combination of ArchiveReferenceFlags.
	/// </summary>
	public static string GenerateText(this ArchiveReferenceFlags moveEffects, string fromFolder, string toFolder) {
		// Builds the text as: title line, blank line, one bullet per set flag in the fixed order
		// below, blank line, then the continue prompt without a trailing newline. For
		// TargetArchiveExists plus SourceArchiveUsedInFolderPermission the text has two bullets,
		// the first about the existing target; with none of these flags it has no bullets at all.
		StringBuilder _text = new StringBuilder();

		_text.AppendLine(SR.ArchiveRenameWarningTitle(fromFolder, toFolder));
		_text.AppendLine();
		if (moveEffects.HasFlag(ArchiveReferenceFlags.TargetArchiveExists)) {
			_text.AppendLine("• " + SR.ArchiveRenameWarningTargetAchiveExists);
		}
		if (moveEffects.HasFlag(ArchiveReferenceFlags.SourceArchiveUsedInRetentionPolicy)) {
			_text.AppendLine("• " + SR.ArchiveRenameWarningSourceArchiveUsedInRetentionPolicy);
		}
		if (moveEffects.HasFlag(ArchiveReferenceFlags.TargetArchiveUsedInRetentionPolicy)) {
			_text.AppendLine("• " + SR.ArchiveRenameWarningTargetArchiveUsedInRetentionPolicy);
		}
		if (moveEffects.HasFlag(ArchiveReferenceFlags.SourceArchiveUsedInFolderPermission)) {
			_text.AppendLine("• " + SR.ArchiveRenameWarningSourceArchiveUsedInFolderPermission);
		}
		if (moveEffects.HasFlag(ArchiveReferenceFlags.TargetArchiveUsedInFolderPermission)) {
			_text.AppendLine("• " + SR.ArchiveRenameWarningTargetArchiveUsedInFolderPermission);
		}
		_text.AppendLine();
		_text.Append(SR.ArchiveRenameWarningContinue);

		return _text.ToString();
	}

}

/// <summary>
/// Storage locations and size threshold. OptIn means only members marked JsonProperty go into JSON,
/// and the binary form is the signature followed by the threshold and the three directories in the
/// order written below.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
internal class StorageSettings
{

private const string Signature = "ACSC1";

	/// <summary>
	/// Null means no threshold was set; ValidateObject checks it only when a value is present.
	/// </summary>
	private int? _SizeThreshold;
	private string _DatabaseBaseDirectory;
	private string _ContentBaseDirectory;
	private string _IndexBaseDirectory;

	/// <summary>
	/// Gets or sets the size threshold. A set value must be positive and non-zero.
	/// </summary>
	[JsonProperty("sizeThreshold")]
	public int? SizeThreshold {
		get {
			return _SizeThreshold;
		}
		set {
			_SizeThreshold = value;
		}
	}

	/// <summary>
	/// Gets or sets the base directory that contains parts of the RalviRio database.
	/// </summary>
	[JsonProperty("databaseBaseDirectory")]
	public string DatabaseBaseDirectory {
		get {
			return _DatabaseBaseDirectory;
		}
		set {
			_DatabaseBaseDirectory = value;
		}
	}

	/// <summary>
	/// Gets or sets the base directory that contains parts of the RalviRio archive.
	/// </summary>
	[JsonProperty("contentBaseDirectory")]
	public string ContentBaseDirectory {
		get {
			return _ContentBaseDirectory;
		}
		set {
			_ContentBaseDirectory = value;
		}
	}

	/// <summary>
	/// Gets or sets the base directory that contains parts of the RalviRio index.
	/// </summary>
	[JsonProperty("indexBaseDirectory")]
	public string IndexBaseDirectory {
		get {
			return _IndexBaseDirectory;
		}
		set {
			_IndexBaseDirectory = value;
		}
	}

	/// <summary>
	/// Serializes the specified instance of this type to a <see cref="BinaryWriter"/>.
	/// </summary>
	/// <param name="writer">Writer to write the serialized representation to.</param>
	public void Serialize(BinaryWriter writer) {
		BinaryStreamHelper.WriteSignature(writer, Signature);
		// The field order here must match Deserialize exactly, since the stream carries no field
		// names.
		BinaryWriteHelper.MSWriteNullableInt32(writer, SizeThreshold);
		BinaryWriteHelper.MSWriteString(writer, DatabaseBaseDirectory);
		BinaryWriteHelper.MSWriteString(writer, ContentBaseDirectory);
		BinaryWriteHelper.MSWriteString(writer, IndexBaseDirectory);
	}

	/// <summary>
	/// Deserializes an instance of this type from a <see cref="BinaryReader"/>.
	/// </summary>
	/// <param name="reader">Reader to read the serialized representation from.</param>
	/// <returns>Deserialized instance.</returns>
	public static StorageSettings Deserialize(BinaryReader reader) {
		var _result = new StorageSettings();
		BinaryStreamHelper.RequireSignature(reader, Signature);
		_result.SizeThreshold = BinaryReadHelper.MSReadNullableInt32(reader);
		_result.DatabaseBaseDirectory = BinaryReadHelper.MSReadString(reader);
		_result.ContentBaseDirectory = BinaryReadHelper.MSReadString(reader);
		_result.IndexBaseDirectory = BinaryReadHelper.MSReadString(reader);
		return _result;
	}

	/// <summary>
	/// Validates this instance and throws if any property is invalid.
	/// </summary>
	/// <param name="paramName">Prefix to be used in parameter names.</param>
	public void ValidateObject(string paramName) {
		// Null paths pass, so each directory is optional. The prefix names the failing field: with
		// paramName "storage" a zero threshold is reported as "storage.sizeThreshold".
		ArgumentValidator.AbsoluteOrRelativePathOrNull(DatabaseBaseDirectory, paramName + ".databaseBaseDirectory");
		ArgumentValidator.AbsoluteOrRelativePathOrNull(ContentBaseDirectory, paramName + ".contentBaseDirectory");
		ArgumentValidator.AbsoluteOrRelativePathOrNull(IndexBaseDirectory, paramName + ".indexBaseDirectory");
		if (SizeThreshold.HasValue) {
			ArgumentValidator.PositiveNonZeroInteger(SizeThreshold.Value, paramName + ".sizeThreshold");
		}
	}

}

/// <summary>
/// Garbage-collection settings that extend StorageSettings with their own signature and a longer
/// binary record. Its Serialize and Deserialize hide the base methods rather than overriding them,
/// so a call made through a StorageSettings reference writes the shorter base layout.
/// </summary>
internal sealed class GarbageCollectionSettings : StorageSettings
{

	private const string Signature = "ACGC1";

	private bool? _Enabled;
	private ReportPeriod? _Interval;
	private int? _NumberOfMessagesThreshold;
	private bool? _IsLegacyConfiguration;

	/// <summary>
	/// Gets or sets whether this instance is enabled.
	/// </summary>
	[JsonProperty("enabled", NullValueHandling = NullValueHandling.Ignore)]
	public bool? Enabled {
		get {
			return _Enabled;
		}
		set {
			_Enabled = value;
		}
	}

	/// <summary>
	/// Gets or sets the interval.
	/// </summary>
	[JsonProperty("interval", NullValueHandling = NullValueHandling.Ignore)]
	[JsonConverter(typeof(DateIntervalJsonConverter))]
	public ReportPeriod? Interval {
		get {
			return _Interval;
		}
		set {
			_Interval = value;
		}
	}

	/// <summary>
	/// Gets or sets the threshold of the number of messages.
	/// </summary>
	[JsonProperty("numberOfMessagesThreshold", NullValueHandling = NullValueHandling.Ignore)]
	public int? NumberOfMessagesThreshold {
		get {
			return _NumberOfMessagesThreshold;
		}
		set {
			_NumberOfMessagesThreshold = value;
		}
	}

	/// <summary>
	/// Gets or sets as to whether the configuration is legacy or newly generated.
	/// </summary>
	[JsonProperty("isLegacyConfiguration", NullValueHandling = NullValueHandling.Ignore)]
	public bool? IsLegacyConfiguration {
		get {
			return _IsLegacyConfiguration;
		}
		set {
			_IsLegacyConfiguration = value;
		}
	}

	/// <summary>
	/// Serializes the specified instance of this type to a <see cref="BinaryWriter"/>.
	/// </summary>
	/// <param name="writer">Writer to write the serialized representation to.</param>
	public void Serialize(BinaryWriter writer) {
		BinaryStreamHelper.WriteSignature(writer, Signature);
		// Enabled is written by hand as a presence flag followed by the value only when present;
		// Deserialize reads the flag first to decide whether a value byte follows.
		writer.Write(Enabled.HasValue);
		if (Enabled.HasValue) {
			writer.Write(Enabled.Value);
		}
		// The inherited storage fields come after Enabled in this layout, which differs from the
		// base record's order.
		BinaryWriteHelper.MSWriteNullableInt32(writer, SizeThreshold);
		BinaryWriteHelper.MSWriteString(writer, DatabaseBaseDirectory);
		BinaryWriteHelper.MSWriteString(writer, ContentBaseDirectory);
		BinaryWriteHelper.MSWriteString(writer, IndexBaseDirectory);
		// The interval enum travels as its integer value, or as null when unset.
		BinaryWriteHelper.MSWriteNullableInt32(writer, Interval.HasValue ? (int)Interval.Value : (int?)null);
		BinaryWriteHelper.MSWriteNullableInt32(writer, NumberOfMessagesThreshold);
		BinaryWriteHelper.MSWriteNullableBoolean(writer, IsLegacyConfiguration);
	}

	/// <summary>
	/// Deserializes an instance of this type from a <see cref="BinaryReader"/>.
	/// </summary>
	/// <param name="reader">Reader to read the serialized representation from.</param>
	/// <returns>Deserialized instance.</returns>
	public static GarbageCollectionSettings Deserialize(BinaryReader reader) {
		var _result = new GarbageCollectionSettings();
		BinaryStreamHelper.RequireSignature(reader, Signature);
		// A false presence flag leaves Enabled null, matching an unset value before writing.
		if (reader.ReadBoolean()) {
			_result.Enabled = reader.ReadBoolean();
		}
		_result.SizeThreshold = BinaryReadHelper.MSReadNullableInt32(reader);
		_result.DatabaseBaseDirectory = BinaryReadHelper.MSReadString(reader);
		_result.ContentBaseDirectory = BinaryReadHelper.MSReadString(reader);
		_result.IndexBaseDirectory = BinaryReadHelper.MSReadString(reader);
		// A stored integer is cast back to ReportPeriod without a range check; a stored null keeps
		// Interval null.
		_result.Interval = BinaryReadHelper.MSReadNullableInt32(reader) is int _value5 ? (ReportPeriod)_value5 : (ReportPeriod?)null;
		_result.NumberOfMessagesThreshold = BinaryReadHelper.MSReadNullableInt32(reader);
		_result.IsLegacyConfiguration = BinaryReadHelper.MSReadNullableBoolean(reader);
		return _result;
	}
}

/// <summary>
/// The result of an authentication attempt: the source type, an optional session ID, a sign-in URL
/// and an error message, with a binary record in that order after the signature.
/// </summary>
internal sealed class AuthenticationChallenge {

	private const string Signature = "DIAT2";

	private AuthenticationSource _authenticationType;

	private MSBinaryString? _authenticationSessionID;

	private string _signinUrl;

	private string _errorMessage;

	/// <summary>
	/// Type of authentication
	/// </summary>
	public AuthenticationSource AuthenticationType {
		get {
			return _authenticationType;
		}
		set {
			_authenticationType = value;
		}
	}

	/// <summary>
	/// Authentication Session ID
	/// </summary>
	public MSBinaryString? AuthenticationSessionID {
		get {
			return _authenticationSessionID;
		}
		set {
			_authenticationSessionID = value;
		}
	}

	/// <summary>
	/// URL to Signin.
	/// </summary>
	public string SigninUrl {
		get {
			return _signinUrl;
		}
		set {
			_signinUrl = value;
		}
	}

	/// <summary>
	/// Error Message
	/// </summary>
	public string ErrorMessage {
		get {
			return _errorMessage;
		}
		set {
			_errorMessage = value;
		}
	}

	public void Serialize(BinaryWriter writer) {
		BinaryStreamHelper.WriteSignature(writer, Signature);
		// The enum is written as a variable-length integer and read back by MSReadVInt32 in
		// Deserialize.
		BinaryWriteHelper.MSWriteVInt32(writer, (int)AuthenticationType);
		BinaryWriteHelper.MSWriteNullableBinaryString(writer, AuthenticationSessionID);
		BinaryWriteHelper.MSWriteSafeShortString(writer, SigninUrl);
		BinaryWriteHelper.MSWriteString(writer, ErrorMessage);
	}

	public static AuthenticationChallenge Deserialize(BinaryReader reader) {
		BinaryStreamHelper.RequireSignature(reader, Signature);
		// Object initializer assignments run in written order, so the fields are read from the
		// stream in the same order Serialize wrote them.
		return new AuthenticationChallenge {
			AuthenticationType = (AuthenticationSource)BinaryReadHelper.MSReadVInt32(reader),
			AuthenticationSessionID = BinaryReadHelper.MSReadNullableBinaryString(reader, int.MaxValue),
			SigninUrl = BinaryReadHelper.MSReadSafeShortString(reader),
			ErrorMessage = BinaryReadHelper.MSReadString(reader)
		};
	}

}

/// <summary>
/// Holds a content stream with its file name and MIME type, set once through the constructor; the
/// class keeps the stream without disposing it, so closing it is left to whoever uses it.
/// </summary>
internal sealed class FileContent {

	private string _fileName;
	private string _mimeType;
	private Stream _contentStream;

	public FileContent(Stream contentStream, string fileName, string mimeType) {
		ContentStream = contentStream;
		FileName = fileName;
		MimeType = mimeType;
	}

	public string FileName {
		get {
			return _fileName;
		}
		private set {
			_fileName = value;
		}
	}

	public string MimeType {
		get {
			return _mimeType;
		}
		private set {
			_mimeType = value;
		}
	}

	public Stream ContentStream {
		get {
			return _contentStream;
		}
		private set {
			_contentStream = value;
		}
	}
}

namespace RalviRio.Common.Types {
	/// <summary>
	/// Holds an error code and message for a web access error response.
	/// </summary>
	internal sealed class LegacyWebAccessErrorResponse {
		private int _errorCode;
		private string _errorMessage;

		public int ErrorCode {
			get {
				return _errorCode;
			}
			set {
				_errorCode = value;
			}
		}

		public string ErrorMessage {
			get {
				return _errorMessage;
			}
			set {
				_errorMessage = value;
			}
		}
	}

} // RalviRio.Common.Types

/// <summary>
/// Identifies a client session by session ID, UI culture and client type. It has two forms: a
/// URL-encoded text token built by Encode and read by Decode, and a binary record.
/// </summary>
internal sealed class SessionContextToken {

	private const string Signature = "OIDS1";

	private string _clientUICulture;
	private ClientType _context;
	private MSBinaryString _sessionId;

	/// <summary>
	/// Client UI culture.
	/// </summary>
	public string ClientUICulture {
		get {
			return _clientUICulture;
		}
		set {
			_clientUICulture = value;
		}
	}

	/// <summary>
	/// Context of the request.
	/// </summary>
	[JsonConverter(typeof(DateIntervalJsonConverter))]
	public ClientType Context {
		get {
			return _context;
		}
		set {
			_context = value;
		}
	}

	/// <summary>
	/// Session ID.
	/// </summary>
	[JsonConverter(typeof(MSBinaryStringConverter))]
	public MSBinaryString SessionId {
		get {
			return _sessionId;
		}
		set {
			_sessionId = value;
		}
	}

	public string Encode() {
		// Joins the three fields with '|' and URL-encodes the result. For session "abc", culture
		// "en-US" and Context 2, assuming no field contains '|', the joined text is "abc|en-US|2"
		// and the token is "abc%7cen-US%7c2". A null culture becomes an empty middle part.
		return HttpUtility.UrlEncode(StringUtil.SafeJoin(new[] { SessionId.ToString() ?? string.Empty, ClientUICulture ?? string.Empty, String.Format("{0}", (int)Context) }, '|', false));
	}

	public static SessionContextToken Decode(string encodedValue) {
		// Null and empty input are rejected with distinct exceptions before any decoding is done.
		if (encodedValue == null) {
			throw new ArgumentNullException(nameof(encodedValue));
		}
		if (encodedValue.Length == 0) {
			throw new ArgumentOutOfRangeException(nameof(encodedValue));
		}
		// The token must split into exactly three parts; anything else is reported as out of
		// range. The third part is parsed with int.Parse, so a non-numeric value throws
		// FormatException, and the number is cast to ClientType without a range check.
		var _decodedSplit = StringUtil.SafeSplit(HttpUtility.UrlDecode(encodedValue), '|');
		if (_decodedSplit.Length != 3) {
			throw new ArgumentOutOfRangeException(nameof(encodedValue));
		}
		return new SessionContextToken {
			SessionId = new MSBinaryString(_decodedSplit[0]),
			ClientUICulture = _decodedSplit[1],
			Context = (ClientType)int.Parse(_decodedSplit[2])
		};
	}

	/// <summary>
	/// The binary order is session ID, culture, then type, unlike the text token's layout;
	/// Deserialize reads them in this same order.
	/// </summary>
	public void Serialize(BinaryWriter writer) {
		BinaryStreamHelper.WriteSignature(writer, Signature);
		BinaryWriteHelper.MSWriteBinaryString(writer, SessionId);
		BinaryWriteHelper.MSWriteSafeShortString(writer, ClientUICulture);
		BinaryWriteHelper.MSWriteVInt32(writer, (int)Context);
	}

	public static SessionContextToken Deserialize(BinaryReader reader) {
		BinaryStreamHelper.RequireSignature(reader, Signature);
		return new SessionContextToken {
			SessionId = BinaryReadHelper.MSReadBinaryString(reader, int.MaxValue),
			ClientUICulture = BinaryReadHelper.MSReadSafeShortString(reader),
			Context = (ClientType)BinaryReadHelper.MSReadVInt32(reader)
		};
	}

}

/// <summary>
/// Maps a RetentionDateBasis to its display label or to the matching date of a message; null or
/// unlisted values throw InvalidEnumArgumentException.
/// </summary>
internal static class ReferenceDateHelper {

	/// <summary>
	/// Translates a value of the <see cref="RetentionDateBasis"/> type to the corresponding string value.
	/// </summary>
	/// <param name="referenceDateType">Value to translate.</param>
	/// <returns>Translated value.</returns>
	public static string Translate(RetentionDateBasis referenceDateType) {
		// Delegates to the nullable overload so the mapping and its error case are written only
		// once.
		return ReferenceDateHelper.Translate((RetentionDateBasis?)referenceDateType);
	}

	/// <summary>
	/// Translates a value of the <see cref="RetentionDateBasis"/> type to the corresponding string value.
	/// </summary>
	/// <param name="referenceDateType">Value to translate.</param>
	/// <returns>Translated value.</returns>
	public static string Translate(RetentionDateBasis? referenceDateType) {
		// A null value skips the switch and reaches the same throw as an unlisted value.
		if (referenceDateType != null) {
			switch (referenceDateType.Value) {
				case RetentionDateBasis.ArchiveDate:
					return SR.ArchiveDate;
				case RetentionDateBasis.MessageDate:
					return SR.MessageDate;
				default: {
						break;
					}
			}
		}
		throw new InvalidEnumArgumentException("referenceDateType");
	}

	/// <summary>
	/// ArchiveDate picks the archive timestamp and MessageDate the message's own timestamp, both in
	/// UTC; messageArchiveInfo is dereferenced only for those two cases.
	/// </summary>
	public static DateTime SelectDate(RetentionDateBasis? referenceDateType, MessageArchiveInfo messageArchiveInfo) {
		if (referenceDateType != null) {
			switch (referenceDateType.Value) {
				case RetentionDateBasis.ArchiveDate:
					return messageArchiveInfo.ArcDateUtc;
				case RetentionDateBasis.MessageDate:
					return messageArchiveInfo.DateUtc;
				default: {
						break;
					}
			}
		}
		throw new InvalidEnumArgumentException("referenceDateType");
	}

}

/// <summary>
/// Configuration of a server listener.
/// </summary>
internal sealed class ListenerConfig
{

	/// <summary>
	/// JSON keys come from the JsonProperty strings, so renaming a property in code does not change
	/// the stored key.
	/// </summary>
	private bool _Enabled;
	private string _Listen;

	/// <summary>
	/// Gets or sets whether this instance is enabled.
	/// </summary>
	[JsonProperty("Enabled")]
	public bool Enabled {
		get {
			return _Enabled;
		}
		set {
			_Enabled = value;
		}
	}

	[JsonProperty("Listen")]
	public string Listen {
		get {
			return _Listen;
		}
		set {
			_Listen = value;
		}
	}
}

/// <summary>
/// Configuration of available server components.
/// </summary>
internal sealed class NetworkSettings
{

	private string _CertificateThumbprint;
	private string _FastRpcListen;
	private string _SecureWebServerListen;
	private ListenerConfig _SecureApiWebServerConfig;
	private ListenerConfig _SecureImapServerConfig;
	private ListenerConfig _ImapServerConfig;

	/// <summary>
	/// The key string is matched exactly as written; changing it would leave existing files'
	/// thumbprint unread.
	/// </summary>
	[JsonProperty("Certifcate Thumbprint")]
	public string CertificateThumbprint {
		get {
			return _CertificateThumbprint;
		}
		set {
			_CertificateThumbprint = value;
		}
	}

	[JsonProperty("Fast RPC Listen")]
	public string FastRpcListen {
		get {
			return _FastRpcListen;
		}
		set {
			_FastRpcListen = value;
		}
	}

	[JsonProperty("Secure Web Server Listen")]
	public string SecureWebServerListen {
		get {
			return _SecureWebServerListen;
		}
		set {
			_SecureWebServerListen = value;
		}
	}

	[JsonProperty("API via HTTPS Configuration")]
	public ListenerConfig SecureApiWebServerConfig {
		get {
			return _SecureApiWebServerConfig;
		}
		set {
			_SecureApiWebServerConfig = value;
		}
	}

	[JsonProperty("Secure IMAP Server Configuration")]
	public ListenerConfig SecureImapServerConfig {
		get {
			return _SecureImapServerConfig;
		}
		set {
			_SecureImapServerConfig = value;
		}
	}

	[JsonProperty("IMAP Server Configuration")]
	public ListenerConfig ImapServerConfig {
		get {
			return _ImapServerConfig;
		}
		set {
			_ImapServerConfig = value;
		}
	}
}

/// <summary>
/// Volume Shadow Copy Service configuration.
/// </summary>
internal sealed class VssSettings
{

	/// <summary>
	/// Starts as false rather than null, and Newtonsoft leaves the initializer in place when the
	/// key is missing, so a file without this key yields false while an explicit null yields null.
	/// </summary>
	private bool? _VssWriterEnabled = false;
	private bool _VssWriterExcludeIndexes;

	/// <summary>
	/// Gets or sets whether the VSS writer is enabled.
	/// </summary>
	[JsonProperty("VSS Writer Enabled")]
	public bool? VssWriterEnabled {
		get {
			return _VssWriterEnabled;
		}
		set {
			_VssWriterEnabled = value;
		}
	}

	/// <summary>
	/// Gets or sets whether the VSS writer excludes indexes.
	/// </summary>
	[JsonProperty("VSS Writer Exclude Indexes")]
	public bool VssWriterExcludeIndexes {
		get {
			return _VssWriterExcludeIndexes;
		}
		set {
			_VssWriterExcludeIndexes = value;
		}
	}
}

/// <summary>
/// Configuration of Let's Encrypt.
/// </summary>
internal sealed class LetsEncryptSettings
{

	private bool _LetsEncryptEnabled;
	private string _LetsEncryptEmailAddress;
	private string _LetsEncryptHostname;
	/// <summary>
	/// Newtonsoft writes byte arrays as base64 strings and reads them back the same way.
	/// </summary>
	private byte[] _LetsEncryptAccountPrivateKeyStaging;
	private byte[] _LetsEncryptAccountPrivateKeyProduction;
	/// <summary>
	/// Null when no port has been configured.
	/// </summary>
	private int? _LetsEncryptHTTP01ChallengePort;

	/// <summary>
	/// Enable Let's Encrypt.
	/// </summary>
	[JsonProperty("Lets Encrypt Enabled")]
	public bool LetsEncryptEnabled {
		get {
			return _LetsEncryptEnabled;
		}
		set {
			_LetsEncryptEnabled = value;
		}
	}

	/// <summary>
	/// Email address used for Let's Encrypt registration and recovery contact.
	/// </summary>
	[JsonProperty("Lets Encrypt Email Address")]
	public string LetsEncryptEmailAddress {
		get {
			return _LetsEncryptEmailAddress;
		}
		set {
			_LetsEncryptEmailAddress = value;
		}
	}

	/// <summary>
	/// DNS name of server.
	/// </summary>
	[JsonProperty("Lets Encrypt Hostname")]
	public string LetsEncryptHostname {
		get {
			return _LetsEncryptHostname;
		}
		set {
			_LetsEncryptHostname = value;
		}
	}

	/// <summary>
	/// Account Private Key for Let's Encrypt Staging environment.
	/// </summary>
	[JsonProperty("Lets Encrypt Account Private Key Staging")]
	public byte[] LetsEncryptAccountPrivateKeyStaging {
		get {
			return _LetsEncryptAccountPrivateKeyStaging;
		}
		set {
			_LetsEncryptAccountPrivateKeyStaging = value;
		}
	}

	/// <summary>
	/// Account Private Key for Let's Encrypt Production environment.
	/// </summary>
	[JsonProperty("Lets Encrypt Account Private Key Production")]
	public byte[] LetsEncryptAccountPrivateKeyProduction {
		get {
			return _LetsEncryptAccountPrivateKeyProduction;
		}
		set {
			_LetsEncryptAccountPrivateKeyProduction = value;
		}
	}

	/// <summary>
	/// Port for the Let's Encrypt HTTP-01 challenge.
	/// </summary>
	[JsonProperty("Lets Encrypt HTTP-01 Challenge Port")]
	public int? LetsEncryptHTTP01ChallengePort {
		get {
			return _LetsEncryptHTTP01ChallengePort;
		}
		set {
			_LetsEncryptHTTP01ChallengePort = value;
		}
	}
}

/// <summary>
/// NetworkShare, a network share to create.
/// </summary>
internal sealed class NetworkShare
{

	private string _SharePath;
	private string _UserName;
	/// <summary>
	/// Serialized by Newtonsoft as a base64 string like other byte arrays.
	/// </summary>
	private byte[] _Password;

	[JsonProperty("Share Path")]
	public string SharePath {
		get {
			return _SharePath;
		}
		set {
			_SharePath = value;
		}
	}

	[JsonProperty("User Name")]
	public string UserName {
		get {
			return _UserName;
		}
		set {
			_UserName = value;
		}
	}

	[JsonProperty("Password")]
	public byte[] Password {
		get {
			return _Password;
		}
		set {
			_Password = value;
		}
	}
}

internal sealed class OutlookAppSettings
{

	/// <summary>
	/// Stays Guid.Empty unless assigned or read from JSON.
	/// </summary>
	private Guid _Id = Guid.Empty;
	private string _Version;
	private string _Host;
	private string _OptionalName;

	/// <summary>
	/// The ID of this configuration.
	/// </summary>
	[JsonProperty("Id")]
	public Guid Id {
		get {
			return _Id;
		}
		set {
			_Id = value;
		}
	}

	[JsonProperty("Version")]
	public string Version {
		get {
			return _Version;
		}
		set {
			_Version = value;
		}
	}

	/// <summary>
	/// Host to connect to.
	/// </summary>
	[JsonProperty("Host")]
	public string Host {
		get {
			return _Host;
		}
		set {
			_Host = value;
		}
	}

	/// <summary>
	/// A user specified name for this configuration.
	/// </summary>
	[JsonProperty("Optional Name")]
	public string OptionalName {
		get {
			return _OptionalName;
		}
		set {
			_OptionalName = value;
		}
	}
}

internal sealed class ServiceConfiguration
{

	/// <summary>
	/// New instances take the current schema version; Required.Always makes reading JSON fail when
	/// the "Configuration Version" key is missing.
	/// </summary>
	private int _ConfigVersion = ServerConfiguration.CurrentVersion;
	private bool _SafeMode;
	private string _InstallUser;
	private string _DataDirectory;
	private LogTarget _AuditLogType;
	private bool _ImapServerConnectionDebugLogEnabled;
	private VssSettings _VssWriterConfig;
	private NetworkSettings _NetworkConfig;
	private LetsEncryptSettings _LetsEncryptConfig;
	private List<NetworkShare> _NetworkShares;
	private OutlookAppSettings _OutlookAppConfig;

	/// <summary>
	/// The schema version number of this object. Indicating how it should be interpreted.
	/// </summary>
	[JsonProperty("Configuration Version", Required = Required.Always)]
	public int ConfigVersion {
		get {
			return _ConfigVersion;
		}
		set {
			_ConfigVersion = value;
		}
	}

	/// <summary>
	/// Whether the server is running in 'Safe Mode'.
	/// </summary>
	[JsonProperty("Safe Mode", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
	public bool SafeMode {
		get {
			return _SafeMode;
		}
		set {
			_SafeMode = value;
		}
	}

	[JsonProperty("Install User")]
	public string InstallUser {
		get {
			return _InstallUser;
		}
		set {
			_InstallUser = value;
		}
	}

	[JsonProperty("Data Directory")]
	public string DataDirectory {
		get {
			return _DataDirectory;
		}
		set {
			_DataDirectory = value;
		}
	}

	/// <summary>
	/// Where audit logs should be written to.
	/// </summary>
	[JsonProperty("Audit Log Type")]
	public LogTarget AuditLogType {
		get {
			return _AuditLogType;
		}
		set {
			_AuditLogType = value;
		}
	}

	/// <summary>
	/// Whether to show debug log messages for the IMAP Server connections
	/// </summary>
	[JsonProperty("IMAP Server Connection Debug Log Enabled")]
	public bool ImapServerConnectionDebugLogEnabled {
		get {
			return _ImapServerConnectionDebugLogEnabled;
		}
		set {
			_ImapServerConnectionDebugLogEnabled = value;
		}
	}

	/// <summary>
	/// VSS Writer Configuration options.
	/// </summary>
	[JsonProperty("Vss Writer Configuration")]
	public VssSettings VssWriterConfig {
		get {
			return _VssWriterConfig;
		}
		set {
			_VssWriterConfig = value;
		}
	}

	[JsonProperty("Network Configuration")]
	public NetworkSettings NetworkConfig {
		get {
			return _NetworkConfig;
		}
		set {
			_NetworkConfig = value;
		}
	}

	/// <summary>
	/// Let's Encrypt Configuration options.
	/// </summary>
	[JsonProperty("Lets Encrypt Configuration")]
	public LetsEncryptSettings LetsEncryptConfig {
		get {
			return _LetsEncryptConfig;
		}
		set {
			_LetsEncryptConfig = value;
		}
	}

	/// <summary>
	/// List of network shares.
	/// </summary>
	[JsonProperty("Network Shares")]
	public List<NetworkShare> NetworkShares {
		get {
			return _NetworkShares;
		}
		set {
			_NetworkShares = value;
		}
	}

	/// <summary>
	/// Configuration for use by the Outlook Add-in.
	/// </summary>
	[JsonProperty("Outlook App Configuration")]
	public OutlookAppSettings OutlookAppConfig {
		get {
			return _OutlookAppConfig;
		}
		set {
			_OutlookAppConfig = value;
		}
	}
}

/// <summary>
/// A Collection&lt;T&gt; that keeps a performance counter in step with its contents. Add and Insert
/// go through InsertItem, Remove and RemoveAt through RemoveItem, and Clear through ClearItems, so
/// every change in count updates the counter.
/// </summary>
internal sealed class PerformanceCounterCollection<T> : Collection<T> {

	private PerformanceCounterWrapper performanceCounter;

	public PerformanceCounterCollection(string categoryName, string performanceCounterName, string performanceCounterDescription, string performanceCounterInstanceName = null) {
		performanceCounter = new PerformanceCounterWrapper(categoryName, performanceCounterName, performanceCounterDescription, performanceCounterInstanceName);
	}

	protected override void ClearItems() {
		base.ClearItems();
		// The counter is reset only after the base has cleared the items.
		performanceCounter.Reset();
	}

	protected override void InsertItem(int index, T item) {
		base.InsertItem(index, item);
		performanceCounter.Increment();
	}

	protected override void RemoveItem(int index) {
		base.RemoveItem(index);
		performanceCounter.Decrement();
	}

	protected override void SetItem(int index, T item) {
		// Replacing an item leaves the count the same, so the counter is not touched.
		base.SetItem(index, item);
	}
}

/// <summary>
/// A network listening address with a fixed default port. Host and port are optional and fall back
/// to any address and the default port, and the binary record holds enabled, default port, host and
/// port after the signature.
/// </summary>
internal sealed class ListenerEndpoint
{
	private const string Signature = "ENDP4";

	private bool _enabled;
	private int _defaultPort;
	private string _host;
	private int _port;
	private string _certThumbprint;

	public ListenerEndpoint(int defaultPort) {
		// Endpoints built through this constructor start enabled; the private constructor used by
		// Deserialize leaves the flags at default until the stream sets them.
		_enabled = true;
		_defaultPort = defaultPort;
	}

	public int DefaultPort {
		get {
			return _defaultPort;
		}
	}

	public bool Enabled {
		get {
			return _enabled;
		}
		set {
			_enabled = value;
		}
	}

	public string Host {
		get {
			return _host;
		}
		set {
			_host = value;
		}
	}

	public int Port {
		get {
			return _port;
		}
		set {
			_port = value;
		}
	}

	public string CertThumbprint {
		get {
			return _certThumbprint;
		}
		set {
			_certThumbprint = value;
		}
	}

	public IPAddress GetHostAsIPAddress() {
		if (_host != null) {
			// The host must be an IP address literal; IPAddress.Parse throws FormatException for
			// names such as host names. A null host listens on all addresses.
			return IPAddress.Parse(_host);
		}
		return IPAddress.Any;
	}

	public int GetEffectivePort() {
		// Zero means no explicit port: with a default of 443, port 0 gives 443 and port 8443 gives
		// 8443.
		if (_port != 0) {
			return _port;
		}
		return _defaultPort;
	}

	public void Serialize(BinaryWriter writer) {
		// CertThumbprint is not part of this record, so an endpoint read back by Deserialize has
		// it null.
		BinaryStreamHelper.WriteSignature(writer, Signature);
		writer.Write(_enabled);
		BinaryWriteHelper.MSWriteVInt32(writer, _defaultPort);
		BinaryWriteHelper.MSWriteString(writer, _host);
		BinaryWriteHelper.MSWriteVInt32(writer, _port);
	}

	private ListenerEndpoint() {
	}

	public static ListenerEndpoint Deserialize(BinaryReader reader) {
		var _result = new ListenerEndpoint();
		BinaryStreamHelper.RequireSignature(reader, Signature);
		_result._enabled = reader.ReadBoolean();
		_result._defaultPort = BinaryReadHelper.MSReadVInt32(reader);
		_result._host = BinaryReadHelper.MSReadString(reader);
		_result._port = BinaryReadHelper.MSReadVInt32(reader);
		return _result;
	}
}

/// <summary>
/// Reduces an exception to a KeyFileStatus category plus a formatted message.
/// </summary>
internal sealed class ExceptionInfo {
	private KeyFileStatus _errorKind;
	private string _message;

	public KeyFileStatus Kind {
		get {
			return _errorKind;
		}
		private set {
			_errorKind = value;
		}
	}

	public string Message {
		get {
			return _message;
		}
		private set {
			_message = value;
		}
	}

	/// <summary>
	/// Creates a new instance describing the given exception.
	/// </summary>
	public ExceptionInfo(Exception ex) {
		// Undefined stays when no check below matches; the checks run in order and the first match
		// wins, so an InvalidPathException whose inner exception is EncryptionKeyMissingException
		// is still classified as InvalidProperties.
		_errorKind = KeyFileStatus.Undefined;

		if (ex is FileGroupProperties.InvalidPathException) {
			_errorKind = KeyFileStatus.InvalidProperties;
		}
		else if (ex is CryptoProvider.ForeignException) {
			_errorKind = KeyFileStatus.Foreign;
		}
		else if (ex.InnerException != null && ex.InnerException is CryptoProvider.EncryptionKeyMissingException) {
			_errorKind = KeyFileStatus.NoEncryptionKey;
		}

		// The message is formatted for every exception, whatever its category.
		_message = ExceptionFormatter.Format(ex);
	}

}
