/*
 * Holds the result of an update check, filled from a SignedDictionary of Update-* keys by
 * FillFromPropertySet or by the FromPropertySet factory.
 */
using System;

internal sealed class UpdateInfo
{
	public UpdateInfo()
	{
	}

	public DateTime NextRun = DateTime.MinValue;
	/// <summary>
	/// Set to today's UTC date when the object is created, and kept if the property set has no
	/// build date.
	/// </summary>
	public DateTime BuildDate = DateTime.UtcNow.Date;

    public ContractExtensionAnswer UpdateAvailable;
	public string Version;
	public string DownloadUrl;
	public string DownloadHash;
	public string ChangelogUrl;
    public string UpdateNoticesUrl;
	public string WebsiteUrl;

    public void FillFromPropertySet(SignedDictionary propset)
    {
        // Example: Update-Available "1" with Update-ContractExtensionRequired "1" gives
        // ContractExtensionRequired; "1" alone gives Yes; a missing or other value gives No.
        if (propset.Get("Update-Available", "0") == "1")
        {
            if (propset.Get("Update-ContractExtensionRequired", "0") == "1")
            {
                this.UpdateAvailable = ContractExtensionAnswer.ContractExtensionRequired;
            }
            else
            {
                this.UpdateAvailable = ContractExtensionAnswer.Yes;
            }
        }
        else
        {
            this.UpdateAvailable = ContractExtensionAnswer.No;
        }

        // A missing key gives null, which replaces any earlier value when an instance is filled
        // twice.
        this.Version = propset.Get("Update-Version", null);

        string datestring = propset.Get("Update-BuildDate", null);
        if (!string.IsNullOrEmpty(datestring))
        {
            this.BuildDate = DateTimeConverter.DeserializeWithKind(datestring);
        }

        this.DownloadUrl = propset.Get("Update-Download-Url", null);
        this.DownloadHash = propset.Get("Update-Hash", null);

        this.ChangelogUrl = propset.Get("Update-Changelog-Url", null);
        this.UpdateNoticesUrl = propset.Get("Update-UpdateNotices-Url", null);

        this.WebsiteUrl = propset.Get("Update-Website-Url", null);
    }

    public static UpdateInfo FromPropertySet(SignedDictionary propset)
    {
        UpdateInfo result = new UpdateInfo();
        result.FillFromPropertySet(propset);
        return result;
    }
}
