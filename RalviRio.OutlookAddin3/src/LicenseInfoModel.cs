/*
 * Exposes a LicenseInfo and a count of active users as display values for notification mails:
 * license holder, expiry dates, user limits, version and server details. Each text property has a
 * matching state property, which maps the expiry checks of LicenseExpiryExtensions to None,
 * Warning, Error or Hidden, and the texts choose their wording from that state. All values are
 * computed on each read, so day counts follow the current clock.
 */
using System;

using RalviRio.Core;
using RalviRio.Common.NotificationsMails;

internal class LicenseInfoModel : MailBodyModel
{
    private readonly LicenseInfo _licenseInfo;

    /// <summary>
    /// The license is required; the user count is taken as given and may exceed the licensed
    /// maximum.
    /// </summary>
    public LicenseInfoModel(LicenseInfo licenseInfo, int actualUsers)
    {
        if (licenseInfo == null)
            throw new ArgumentNullException(nameof(licenseInfo));

        _licenseInfo = licenseInfo;
        ActualUsers = actualUsers;
    }

    public string LicensedTo { get { return _licenseInfo.CustomerName; } }
    public DateTime? LicenseExpiryDate { get { return _licenseInfo.ValidTo; } }
    public DateTime? SupportExpiryDate { get { return _licenseInfo.SupportExpiryDate; } }
    public int? MaxUsers { get { return _licenseInfo.MaxNamedUsers; } }
    public int ActualUsers { get; private set; }
    public string Version { get { return MSEnv.AppVersion; } }
    public string ServerName { get { return Environment.MachineName; } }
    public string ServerOperatingSystem { get { return SingletonOperatingSystemInformationProvider.Instance.OperatingSystem + " " + (MSEnv.Is64BitOperatingSystem ? "(64-bit)" : "(32-bit)"); } }

    public string NamedUsersText
    {
        get
        {
            // With a limit of 10 and 7 active users, the text reports 3 unused of 10; without a
            // limit, only the active count is shown.
            if (MaxUsers != null)
                return SR.LicenseUsersUnused(MaxUsers.Value - ActualUsers, MaxUsers.Value);

            return SR.LicenseUsersUsed(ActualUsers);
        }
    }

    public string LicenseExpiryDateText
    {
        get
        {
            if (LicenseExpiryDate == null)
                return null;

            // An expired license reuses the support past-due wording, with the license label and
            // no day count.
            if (LicenseExpiryState == ExpiryState.Error)
                return SR.SupportExpiryDatePast(SR.License, LicenseExpiryDate?.ToShortDateString());

            // Rounding up counts a partly elapsed day as a full one: 1.2 days left gives 2.
            var days = (int)Math.Ceiling((LicenseExpiryDate.Value - DateTime.Now).TotalDays);
            return SR.LicenseExpiryDateDesc(LicenseExpiryDate?.ToShortDateString(), days);
        }
    }

    public string SupportExpiryDateText
    {
        get
        {
            if (SupportExpiryDate == null)
                return null;

            // The support level name labels the text and falls back to Support when the license
            // has none.
            var supportLevel = _licenseInfo.SupportLevel ?? "Support";
            if (SupportExpiryState == ExpiryState.Error)
            {
                return SR.SupportExpiryDatePast(supportLevel, SupportExpiryDate?.ToShortDateString());
            }
            var days = (int)Math.Ceiling((SupportExpiryDate.Value - DateTime.Now).TotalDays);
            return SR.SupportExpiryDateFuture(supportLevel, SupportExpiryDate?.ToShortDateString(), days);
        }
    }

    public string VersionText
    {
        get
        {
            return SR.ServerServiceVersion(Version, MSEnv.Is64BitProcess ? "64-bit" : "32-bit", MSEnv.AppBuildDate.ToShortDateString());
        }
    }

    private static ExpiryState MapLicenseState(LicenseExpiryExtensions.ExpiryState state)
    {
        switch (state)
        {
            case LicenseExpiryExtensions.ExpiryState.Valid:
                return ExpiryState.None;
            case LicenseExpiryExtensions.ExpiryState.SoonExpiring:
                return ExpiryState.Warning;
            case LicenseExpiryExtensions.ExpiryState.Expired:
                return ExpiryState.Error;
            // Any state other than the three listed maps to Hidden.
            default:
                return ExpiryState.Hidden;
        }
    }

    public ExpiryState LicenseExpiryState
    {
        get
        {
            return MapLicenseState(LicenseExpiryExtensions.GetLicenseExpiryState(_licenseInfo));
        }
    }

    public ExpiryState SupportExpiryState
    {
        get
        {
            return MapLicenseState(LicenseExpiryExtensions.GetSupportExpiryState(_licenseInfo));
        }
    }

    public ExpiryState NamedUsersState
    {
        get
        {
            if (MaxUsers != null)
            {
                // Reaching the limit exactly already warns: 10 allowed and 10 active leaves 0,
                // which gives Warning; with no limit the state stays None.
                if (MaxUsers.Value - ActualUsers <= 0)
                {
                    return ExpiryState.Warning;
                }
            }

            return ExpiryState.None;
        }
    }

    public bool IsTrialProductKey
    {
        get
        {
            return _licenseInfo.IsTrialProductKey;
        }
    }
}
