using System;

/// <summary>
/// The facts of a licence that the notification mails and expiry states read: who holds it, until
/// when it and its support run, and how many named users it covers. It only carries what a licence
/// reader gives it.
/// </summary>
internal sealed class LicenseInfo
{
    public string CustomerName { get; set; }

    public DateTime? ValidTo { get; set; }

    public DateTime? SupportExpiryDate { get; set; }

    public int? MaxNamedUsers { get; set; }

    public string SupportLevel { get; set; }

    public bool IsTrialProductKey { get; set; }
}

/// <summary>
/// How many days before the licence or support end an expiry counts as soon (the same values as
/// LicenseSummary's).
/// </summary>
internal static class LicenseConstants
{
    public static readonly int SoonExpiringDaysLicense = 7;
    public static readonly int SoonExpiringDaysSupport = 30;
}
