/// <summary>
/// Shared constants for the archive code: a message ID length limit, an RSA public key in .NET XML
/// form, fixed user, folder and archive names, a pattern for index file names, retention defaults,
/// message-count thresholds, and a Windows-1252 encoding that writes '?' for characters the code
/// page lacks.
/// </summary>
internal static class ArchiveConstants {
    public const int MessageIDMaxLength = 200;
    public const string RSAPublicKey = "<RSAKeyValue><Modulus>wEE/vbMRmg8VokBNiFlcgoBS12eetgaXxpPYoKC+0f+yaO69/cx2QHhDwfQi9EejhL42BelQlU7LuRXNfVn/BvoWxDguCnlCr9QW91UblMH1VgswnCaF56l+eE0w0B8UkEu8gn6EzJxdTNK3s8ansR7QNv9/vPOE5jPCJTOu6WmowkU8b1NKAym7LKKSXV2MzN1tnFR+lmOE8/VQrw/O/84rVAjkcseoAess1E/fUYxWDuSf67WM9DfS4LxnbO25BlMvHLIQqWmNpqGuVHd9FRZTPwY+jU7ey4IZb4sqvi12Ljf+m37odXTMBg8LAKA3prlXkk6EwXFcZGnWZXC4vlHy3IQCn11PhsrCy/ykLyzotbe3DOyEVEUOu/l87AgoGbCTUlbJ+akM5/0g9Zh9tPv22hdtlDIJWE0vi52yTRSuA5ab8tOdYRfNJG59P/XvSGNsLuK8K6Qd5qC7dByaO7EymwFHg1RFYg968jjpripKsWzlT2hKsrqyQDotdnb7GluzrXwPees5ay4mnsVCwg+gKP2ZYKxtAlsop+DE672GJQyFTXcCcEpFOrOWNmFALeJ5ZwYHCfmHHQA6nGMI2PgS9oVXzTfTd4dlx/laqI0hlfahKJTL9L+iNAQEJyXa1CIxu6aJsspuhKnTl/3ZE1dDaORU+CNHjIlF6bOWhCc=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
    public const string CloudArchiveAdminUserName = "$archiveadmin";
    public const string CloudSysAdminUserName = "$sysadmin";
    /// <summary>
    /// The pattern is anchored, so "Index12.dat" matches with group id = "12", while "Index.dat"
    /// and "Index12.dat.bak" do not.
    /// </summary>
    public const string LuceneSearchIndexFileNameRegex = "^Index(?<id>\\d+)\\.dat$";
    public const string UserDataFolderAppPassword = "AppPassword";
    public const string PublicFolderMailboxIdentifier = "/public";
    private static System.Text.Encoding CreateEncoding() {
        // GetEncoding returns a shared read-only instance, so it is cloned first; setting
        // EncoderFallback on the original would throw InvalidOperationException.
        System.Text.Encoding encoding = (System.Text.Encoding)System.Text.Encoding.GetEncoding(1252).Clone();
        // Characters the code page lacks, such as 'Ω', become '?' through this fallback instead of
        // through the encoding's default fallback.
        encoding.EncoderFallback = new System.Text.EncoderReplacementFallback("?");
        return encoding;
    }
    public static readonly System.Text.Encoding Encoding = CreateEncoding();
    public static readonly string DefaultRecentWorkerResultsDeleteAfter = "90d";
    public static readonly string DefaultJobResultsDeleteAfter = "90d";
    public static readonly string CatchAllArchiveName = "@catchall";
    public static readonly int ErrorConnectionNoLongerValid = 1229;
    public static readonly int MinimumNumberOfMessagesThreshold = 5000000;
    public static readonly int MaximumNumberOfMessagesThreshold = 30000000;
    /// <summary>
    /// Flags values combine bitwise, so MIMECONV_FORCE_ICONVSESS | MIMECONV_FORCE_NOCONVERSION is
    /// 3.
    /// </summary>
    [System.Flags]
    public enum MimeConversionOptions : int {
        MIMECONV_NONE = 0,
        MIMECONV_FORCE_ICONVSESS = 1,
        MIMECONV_FORCE_NOCONVERSION = 2,
    }
}
