/// <summary>
/// Guard methods that return silently on valid input and otherwise throw, mostly
/// ArgumentNullException for null and ArgumentOutOfRangeException for any other rejected value,
/// each naming the caller's parameter. The base String check (non-empty, no leading or trailing
/// whitespace, no control characters) is reused by the folder, user-name, message-ID, header-hash,
/// e-mail, server-name and path checks, each adding its own rule. Every OrNull variant accepts null
/// and otherwise delegates to its strict version.
/// </summary>
internal static class ArgumentValidator {
    public static void String(string str, string paramName) {
        if (str == null) {
            throw new System.ArgumentNullException(paramName);
        }
        if (str.Length == 0) {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
        // Only the two ends are tested: "a b" passes, while " ab" and "ab " fail.
        if (char.IsWhiteSpace(str[0]) || char.IsWhiteSpace(str[str.Length - 1])) {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
        foreach (char ch in str) {
            // IsControl covers tab, CR and LF, so a value with an embedded line break fails here
            // even though interior spaces are allowed.
            if (char.IsControl(ch)) {
                throw new System.ArgumentOutOfRangeException(paramName);
            }
        }
    }
    public static void StringOrNull(string str, string paramName) {
        if (str == null) {
            return;
        }
        String(str, paramName);
    }
    /// <summary>
    /// Unlike String, this allows surrounding whitespace and whitespace control characters such as
    /// '\t', '\r' and '\n', but still rejects others such as '\0'.
    /// </summary>
    public static void FormattedString(string str, string paramName) {
        if (str == null) {
            throw new System.ArgumentNullException(paramName);
        }
        if (str.Length == 0) {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
        foreach (char ch in str) {
            if (char.IsControl(ch) && !char.IsWhiteSpace(ch)) {
                throw new System.ArgumentOutOfRangeException(paramName);
            }
        }
    }
    public static void Folder(string folder, string paramName) {
        if (folder == null) {
            throw new System.ArgumentNullException(paramName);
        }
        string[] path = FolderPaths.ToPath(folder);
        if (path == null || path.Length == 0) {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
        // The string must rebuild to exactly itself from its split parts, so any spelling that
        // ToPath and FromPath would normalise differently is rejected; each part must then also
        // pass String.
        if (FolderPaths.FromPath(path) != folder) {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
        foreach (string part in path) {
            String(part, paramName);
        }
    }
    public static void FolderOrNull(string folder, string paramName) {
        if (folder == null) {
            return;
        }
        Folder(folder, paramName);
    }
    public static void UserName(string userName, string paramName) {
        String(userName, paramName);
        if (userName.IndexOfAny(new char[]{'\\', '/'}) != -1) {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
        // Only an already lower-case name passes: "alice" is accepted, "Alice" is rejected.
        if (userName != userName.ToLowerInvariant()) {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
    }
    public static void UserNameOrNull(string userName, string paramName) {
        if (userName == null) {
            return;
        }
        UserName(userName, paramName);
    }
    public static void MessageID(string messageID, string paramName) {
        String(messageID, paramName);
        // The base String check runs first, so a null ID raises ArgumentNullException before the
        // normalisation test.
        if (!MessageIdAndCryptoUtil.IsMessageIDNormalized(messageID)) {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
    }
    public static void MessageIDOrNull(string messageID, string paramName) {
        if (messageID == null) {
            return;
        }
        MessageID(messageID, paramName);
    }
    public static void HeaderHash(string headerHash, string paramName) {
        String(headerHash, paramName);
        if (!MessageIdAndCryptoUtil.IsHeaderHashNormalized(headerHash)) {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
    }
    public static void HeaderHashOrNull(string headerHash, string paramName) {
        if (headerHash == null) {
            return;
        }
        HeaderHash(headerHash, paramName);
    }
    public static void EmailAddress(string emailAddress, string paramName) {
        String(emailAddress, paramName);
        if (!MimeEntity2.IsEmailAddress(emailAddress)) {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
    }
    public static void EmailAddressOrNull(string emailAddress, string paramName) {
        if (emailAddress == null) {
            return;
        }
        EmailAddress(emailAddress, paramName);
    }
    /// <summary>
    /// The value must equal one of the enum's declared members; for a Flags enum an undeclared
    /// combination fails, e.g. MimeConversionOptions 3 is rejected because only 0, 1 and 2 are
    /// declared. A non-enum struct such as int is always rejected.
    /// </summary>
    public static void EnumValue<T>(T value, string paramName) where T : struct {
        if (!typeof(T).IsEnum) {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
        foreach (T candidate in System.Enum.GetValues(typeof(T))) {
            if (value.Equals(candidate)) {
                return;
            }
        }
        throw new System.ArgumentOutOfRangeException(paramName);
    }
    public static void Password(string password, string paramName) {
        if (password == null) {
            throw new System.ArgumentNullException(paramName);
        }
        // Only all-whitespace passwords are rejected ("  " trims to length 0); surrounding spaces
        // and control characters are kept and allowed.
        if (password.Trim().Length == 0) {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
    }
    public static void PasswordOrNull(string password, string paramName) {
        if (password == null) {
            return;
        }
        Password(password, paramName);
    }
    public static void ProfileType(char type, string paramName) {
        // The match is case-sensitive, so 'b' is rejected.
        switch (type) {
        case 'B':
        case 'E':
        case 'I':
            return;
        default:
            throw new System.ArgumentOutOfRangeException(paramName);
        }
    }
    public static void CloudInstanceID(string instanceID, string paramName) {
        if (instanceID == null) {
            throw new System.ArgumentNullException(paramName);
        }
        // No String check runs here, so the whole format rule rests on IsCloudInstanceID.
        if (!MessageIdAndCryptoUtil.IsCloudInstanceID(instanceID)) {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
    }
    public static void CloudInstanceIDOrNull(string instanceID, string paramName) {
        if (instanceID == null) {
            return;
        }
        CloudInstanceID(instanceID, paramName);
    }
    public static void CloudServerName(string serverName, string paramName) {
        String(serverName, paramName);
        if (serverName != serverName.ToLowerInvariant()) {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
    }
    public static void CloudServerNameOrNull(string serverName, string paramName) {
        if (serverName == null) {
            return;
        }
        CloudServerName(serverName, paramName);
    }
    public static void Port(int port, string paramName) {
        // Accepts 1 through 65534; zero, negatives and 65535 are rejected.
        if (port <= 0 || port >= 65535) {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
    }
    public static void CertificateThumbprint(string thumbprint, string paramName) {
        if (thumbprint == null) {
            throw new System.ArgumentNullException(paramName);
        }
        // Exactly 40 hex digits, i.e. 20 bytes.
        if (thumbprint.Length != 40) {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
        foreach (char ch in thumbprint) {
            // A character fails only when it is neither a digit nor 'A'–'F', so lower-case hex
            // such as 'a' is rejected.
            if (ch < '0' || ch > '9') {
                if (ch < 'A' || ch > 'F') {
                    throw new System.ArgumentOutOfRangeException(paramName);
                }
            }
        }
    }
    public static void CertificateThumbprintOrNull(string thumbprint, string paramName) {
        if (thumbprint == null) {
            return;
        }
        CertificateThumbprint(thumbprint, paramName);
    }
    public static void PositiveIntegerOrZero(long value, string paramName) {
        // Zero is accepted here, unlike in PositiveNonZeroInteger.
        if (value < 0L) {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
    }
    public static void PositiveNonZeroInteger(long value, string paramName) {
        if (value <= 0L) {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
    }
    public static void AbsolutePath(string path, string paramName) {
        String(path, paramName);
        if (!PathHelper.IsValidFolderPath(path) || !PathHelper.IsAbsolutePath(path)) {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
    }
    public static void AbsolutePathOrNull(string path, string paramName) {
        if (path == null) {
            return;
        }
        AbsolutePath(path, paramName);
    }
    public static void AbsoluteOrRelativePath(string path, string paramName) {
        String(path, paramName);
        // A path counted as relative by IsRelativePathMS returns early; anything else must pass
        // the absolute-path checks.
        if (PathHelper.IsRelativePathMS(path)) {
            return;
        }
        AbsolutePath(path, paramName);
    }
    public static void AbsoluteOrRelativePathOrNull(string path, string paramName) {
        if (path == null) {
            return;
        }
        AbsoluteOrRelativePath(path, paramName);
    }
    public static void Guid(string value, string paramName) {
        try {
            // Constructing the Guid throws for null or malformed text; both cases are rethrown as
            // ArgumentOutOfRangeException, so null does not give ArgumentNullException here.
            new System.Guid(value);
        } catch (System.Exception) {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
    }
    public static void Base64String(string value, string paramName) {
        try {
            // Null and invalid Base64 both end in ArgumentOutOfRangeException; an empty string
            // decodes to an empty array and passes.
            System.Convert.FromBase64String(value);
        } catch (System.Exception) {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
    }
    public static void Null(object value, string paramName) {
        // This is the inverse guard: the argument must be null.
        if (value != null) {
            throw new System.ArgumentOutOfRangeException(paramName);
        }
    }
}
