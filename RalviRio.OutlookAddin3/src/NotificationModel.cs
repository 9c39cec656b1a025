/// <summary>
/// License-based mail model that each concrete notification extends by rendering itself as HTML and
/// as plain text.
/// </summary>
internal abstract class NotificationModel : LicenseInfoModel
{
    public abstract System.Web.IHtmlString CreateHtmlNotification();
    public abstract string CreatePlainTextNotification();

    public NotificationModel(LicenseInfo licenseInfo, int actualUsers) : base(licenseInfo, actualUsers)
    {
    }
}
